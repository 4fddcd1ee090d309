/*
 * Maps one row of the persons table and its addresses; the constructor gives each new person an
 * empty address set, so Addresses starts empty rather than null.
 */
namespace CustomQueriesEntityFramework
{
    using System;
    using System.Collections.Generic;
    
    public class Person
    {
        public Person()
        {
            this.Addresses = new HashSet<Address>();
        }
    
        public int ID { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public Nullable<System.DateTime> BirthDate { get; set; }
        public string Email { get; set; }
        public Nullable<int> IDNumber { get; set; }
        public string Nationalty { get; set; }
    
        public virtual ICollection<Address> Addresses { get; set; }
    }
}
