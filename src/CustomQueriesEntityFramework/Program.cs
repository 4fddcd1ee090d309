/*
 * Runs five query demonstrations in order on one EFQueryTest, so they share its context, with two
 * blank lines between sections; each waits for a key before the next starts.
 */
using System;

namespace CustomQueriesEntityFramework
{
    class Program
    {
        static void Main(string[] args)
        {
            var query = new EFQueryTest();

            query.NormalQuery();
            Console.WriteLine();
            Console.WriteLine();
            query.NormalQueryWithLinqSearch();
            Console.WriteLine();
            Console.WriteLine();
            query.RawSQLQuery();
            Console.WriteLine();
            Console.WriteLine();
            query.RawSQLQueryWithCustomObject();
            Console.WriteLine();
            Console.WriteLine();
            query.RawSQLQueryWithCustomObjectWithWhere();
        }
    }
}
