/*
 * Prints persons and their addresses to the console in several ways, all against one shared
 * context: LINQ over the Persons set, filtered LINQ, raw SQL into entity types, and raw SQL into a
 * flat join row. Each method writes a heading, prints each person's details followed by address
 * details, then waits for a key. The LINQ methods reach addresses through the Person navigation
 * collection. RawSQLQuery fetches them with a second parameterised query, and the custom-object
 * methods get them from a LEFT JOIN.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace CustomQueriesEntityFramework
{
    class EFQueryTest
    {
        /// <summary>
        /// One context serves every method of an instance, so persons loaded by an earlier query
        /// stay attached to it while later ones run.
        /// </summary>
        DbEntities entities = new DbEntities();

        /// <summary>
        /// Enumerating the Persons set runs a query for all persons. Each person's Addresses
        /// collection is read inside the loop, so address data comes through the navigation
        /// property rather than from this query.
        /// </summary>
        public void NormalQuery()
        {
            Console.WriteLine("List ALL Persons in the database:");
            Console.WriteLine("");

            foreach (var person in entities.Persons)
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    person.Firstname,
                    person.Lastname,
                    person.BirthDate.Value.ToShortDateString(),
                    person.Nationalty);

                // First or default because there can be a person without an address
                var firstAddress = person.Addresses.FirstOrDefault();
                // Only the first address is shown, so a person with several addresses prints just
                // one, in whatever order the collection yields them.
                if (firstAddress != null)
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    firstAddress.Street,
                    firstAddress.City,
                    firstAddress.ZIP);
            }

            // Blocks until a key is pressed, so each section's output stays on screen before the
            // next one starts.
            Console.ReadKey();
        }

        /// <summary>
        /// The Where lambda is part of the LINQ query, so Entity Framework turns it into a SQL
        /// filter and reads only matching persons; the comparison is an exact match against the
        /// text British.
        /// </summary>
        public void NormalQueryWithLinqSearch()
        {
            Console.WriteLine("List ALL Persons in the database who is British (LINQ query):");
            Console.WriteLine("");

            foreach (var person in entities.Persons.Where(x => x.Nationalty == "British"))
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    person.Firstname,
                    person.Lastname,
                    person.BirthDate.Value.ToShortDateString(),
                    person.Nationalty);

                // First or default because there can be a person without an address
                var firstAddress = person.Addresses.FirstOrDefault();
                if (firstAddress != null)
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    firstAddress.Street,
                    firstAddress.City,
                    firstAddress.ZIP);
            }

            Console.ReadKey();
        }

        public void RawSQLQueryFailing()
        {
            Console.WriteLine("List ALL Persons in the database (raw sql query (failing)):");
            Console.WriteLine("");
            
            foreach (var person in entities.Database.SqlQuery<Person>("SELECT * FROM dbo.Persons"))
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    person.Firstname,
                    person.Lastname,
                    person.BirthDate.Value.ToShortDateString(),
                    person.Nationalty);

                // First or default because there can be a person without an address
                var firstAddress = person.Addresses.FirstOrDefault();
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    firstAddress.Street,
                    firstAddress.City,
                    firstAddress.ZIP);
            }

            Console.ReadKey();
        }
        
        /// <summary>
        /// Database.SqlQuery maps each column to the Person property of the same name and returns
        /// objects the context does not track. Addresses are therefore fetched by a separate query
        /// for each person instead of through the navigation collection.
        /// </summary>
        public void RawSQLQuery()
        {
            Console.WriteLine("List ALL Persons in the database (raw sql query):");
            Console.WriteLine("");

            foreach (var person in entities.Database.SqlQuery<Person>("SELECT * FROM dbo.Persons"))
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    person.Firstname,
                    person.Lastname,
                    person.BirthDate.Value.ToShortDateString(),
                    person.Nationalty);


                // First or default because there can be a person without an address
                var firstAddress = entities.Database
                    .SqlQuery<Address>("SELECT * FROM dbo.Addresses AS a WHERE a.PersonID = @p0", person.ID)
                    .FirstOrDefault();
                
                // The person's ID is passed as parameter @p0 rather than spliced into the SQL
                // text; FirstOrDefault yields null when the person has no address rows, and this
                // check skips those persons.
                if (firstAddress != null)
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    firstAddress.Street,
                    firstAddress.City,
                    firstAddress.ZIP);
            }

            Console.ReadKey();
        }
        
        /// <summary>
        /// The column aliases match CustomQueryObject's property names, which is how SqlQuery fills
        /// each object. The LEFT JOIN keeps persons without addresses and yields one row per
        /// address, so a person with two addresses gives two rows and their name line prints twice.
        /// </summary>
        public void RawSQLQueryWithCustomObject()
        {
            Console.WriteLine("List ALL Persons in the database (raw sql query with custom object):");
            Console.WriteLine("");
            
            foreach (var customPerson in entities.Database.SqlQuery<CustomQueryObject>(
                @"SELECT  
            p.Firstname as PersonFirstname,
            p.Lastname as PersonLastname,
            p.BirthDate as PersonBirthDate,
            p.Nationalty as PersonNationality,
            a.City as AddressCity,
            a.ZIP as AddressZIP,
            a.Street as AddressStreet
            FROM dbo.Persons as p
            LEFT JOIN dbo.Addresses as a on a.PersonID = p.ID"))
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    customPerson.PersonFirstname,
                    customPerson.PersonLastname,
                    customPerson.PersonBirthdate.ToShortDateString(),
                    customPerson.PersonNationality);

                
                // Printed for every row; for a person with no address the joined columns are null,
                // and the placeholders format as empty text.
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    customPerson.AddressStreet,
                    customPerson.AddressCity,
                    customPerson.AddressZIP);
            }

            Console.ReadKey();
        }
        
        /// <summary>
        /// Same projection as RawSQLQueryWithCustomObject, with the nationality filter written into
        /// the SQL text, so the database filters before any row is mapped; a person with several
        /// addresses still appears once per address.
        /// </summary>
        public void RawSQLQueryWithCustomObjectWithWhere()
        {
            Console.WriteLine("List ALL Persons in the database who is British (raw sql query with custom object with WHERE statement):");
            Console.WriteLine("");

            foreach (var customPerson in entities.Database.SqlQuery<CustomQueryObject>(
                @"SELECT  
            p.Firstname as PersonFirstname,
            p.Lastname as PersonLastname,
            p.BirthDate as PersonBirthDate,
            p.Nationalty as PersonNationality,
            a.City as AddressCity,
            a.ZIP as AddressZIP,
            a.Street as AddressStreet
            FROM dbo.Persons as p
            LEFT JOIN dbo.Addresses as a on a.PersonID = p.ID
            WHERE p.Nationalty = 'British' "))
            {
                Console.WriteLine(
                    "Name: {0} {1} ; Birthdate: {2}; Nationality: {3} ",
                    customPerson.PersonFirstname,
                    customPerson.PersonLastname,
                    customPerson.PersonBirthdate.ToShortDateString(),
                    customPerson.PersonNationality);

                
                Console.WriteLine(
                    "Address: {0}, {1} {2} ",
                    customPerson.AddressStreet,
                    customPerson.AddressCity,
                    customPerson.AddressZIP);
            }

            // Main calls this method last, so the program ends once this key press returns.
            Console.ReadKey();
        }
    }
}
