/*
 * Holds one row of the raw person-address join; its property names match the SQL column aliases,
 * which is how SqlQuery fills each property.
 */
namespace CustomQueriesEntityFramework
{
    using System;
    
    public class CustomQueryObject
    {
        public string PersonFirstname { get; set; }
        public string PersonLastname { get; set; }
        public DateTime PersonBirthdate { get; set; }
        public string PersonNationality { get; set; }
        public string AddressStreet { get; set; }
        public string AddressCity { get; set; }
        public string AddressZIP { get; set; }
    }
}
