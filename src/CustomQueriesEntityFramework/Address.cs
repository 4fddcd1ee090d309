/*
 * Maps one row of the addresses table; PersonID may be null, and Person navigates back to its
 * owner.
 */
namespace CustomQueriesEntityFramework
{
    using System;
    
    public class Address
    {
        public int ID { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZIP { get; set; }
        public Nullable<int> PersonID { get; set; }
    
        public virtual Person Person { get; set; }
    }
}
