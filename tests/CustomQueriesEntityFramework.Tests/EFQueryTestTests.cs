/*
 * Tests the EFQueryTest listings by seeding a fixed set of persons and addresses, running each
 * listing with console output captured, and comparing the printed person blocks with expected
 * text. The constructor resets both tables before every test, so identity keys restart at 1 and
 * the two address rows belong to John (1) and Hans (3), leaving Mary without one. Expected blocks
 * use the same name format the listings print, including the culture's short date and a trailing
 * newline.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CustomQueriesEntityFramework.Tests
{
    // Each listing runs against rows put in here; it ends in Console.ReadKey, which throws once standard input is redirected.
    public class EFQueryTestTests
    {
        static readonly string NL = Environment.NewLine;

        static string Name(string name, DateTime birth, string nationality) =>
            $"{name} ; Birthdate: {birth.ToShortDateString()}; Nationality: {nationality} {NL}";

        static readonly string JohnName = Name("John Smith", new DateTime(1980, 5, 17), "British");
        static readonly string John = JohnName + $"Address: Baker Street, London NW1 {NL}";
        static readonly string Mary = Name("Mary Jones", new DateTime(1975, 1, 2), "British");
        /// <summary>
        /// Mary has no address row, so listings that join addresses print her block with the
        /// address fields empty around the fixed separators.
        /// </summary>
        static readonly string MaryJoined = Mary + $"Address: ,   {NL}";
        static readonly string Hans = Name("Hans Schmidt", new DateTime(1990, 12, 24), "German") + $"Address: Hauptstrasse, Berlin 10115 {NL}";

        public EFQueryTestTests()
        {
            new DbEntities().Database.ExecuteSqlCommand(
                @"TRUNCATE dbo.Addresses, dbo.Persons RESTART IDENTITY;
                INSERT INTO dbo.Persons (Firstname, Lastname, BirthDate, Nationalty) VALUES
                ('John', 'Smith', '1980-05-17', 'British'), ('Mary', 'Jones', '1975-01-02', 'British'), ('Hans', 'Schmidt', '1990-12-24', 'German');
                INSERT INTO dbo.Addresses (Street, City, ZIP, PersonID) VALUES ('Baker Street', 'London', 'NW1', 1), ('Hauptstrasse', 'Berlin', '10115', 3);");
        }

        // Runs a listing, expects it to end in TException, and compares the persons it printed in any order.
        static void Check<TException>(Action<EFQueryTest> listing, params string[] persons) where TException : Exception
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // IsType demands the exact exception type, not a subclass; output is restored in
                // finally so a failed assert does not leave later tests writing into this buffer.
                Assert.IsType<TException>(Record.Exception(() => listing(new EFQueryTest())));
            }
            finally
            {
                Console.SetOut(console);
            }
            // Splitting on the marker leaves whatever precedes the first person as element zero,
            // so Skip(1) drops it; sorting both sides makes the check order-free but still exact
            // on count and text.
            Assert.Equal(persons.OrderBy(p => p), output.ToString().Split("Name: ").Skip(1).OrderBy(p => p));
        }

        [Fact]
        public void NormalQuery() => Check<InvalidOperationException>(q => q.NormalQuery(), John, Mary, Hans);

        [Fact]
        public void NormalQueryWithLinqSearch() => Check<InvalidOperationException>(q => q.NormalQueryWithLinqSearch(), John, Mary);

        [Fact]
        public void RawSQLQuery() => Check<InvalidOperationException>(q => q.RawSQLQuery(), John, Mary, Hans);

        [Fact]
        public void RawSQLQueryWithCustomObject() => Check<InvalidOperationException>(q => q.RawSQLQueryWithCustomObject(), John, MaryJoined, Hans);

        [Fact]
        public void RawSQLQueryWithCustomObjectWithWhere() => Check<InvalidOperationException>(q => q.RawSQLQueryWithCustomObjectWithWhere(), John, MaryJoined);

        /// <summary>
        /// Only John's name line is expected, without his address, because the listing prints it
        /// and then throws NullReferenceException.
        /// </summary>
        [Fact]
        public void RawSQLQueryFailing() => Check<NullReferenceException>(q => q.RawSQLQueryFailing(), JohnName);
    }
}
