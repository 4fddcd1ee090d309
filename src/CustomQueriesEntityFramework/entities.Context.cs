/*
 * Connects through the connection string named DbEntities; OnModelCreating throws, so the model
 * must come from that connection string rather than being built in code.
 */
namespace CustomQueriesEntityFramework
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class DbEntities : DbContext
    {
        public DbEntities()
            : base("name=DbEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<Address> Addresses { get; set; }
        public DbSet<Person> Persons { get; set; }
    }
}
