using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BoomTests
{
    /// <summary>
    /// The tests' own connection to the database that both programs use, for putting in and
    /// reading back the rows that a test needs.
    /// </summary>
    static class Database
    {
        const string ConnectionString = "Server=localhost;Port=5432;User Id=boom;Password=boom;Database=boom;";

        /// <summary>
        /// Empties every table and puts in the rows that the tests share: two storages with an
        /// action each way between them, one explosive with its manufacturer, and one user.
        /// </summary>
        public static void Reset()
        {
            Execute(@"TRUNCATE ""Roles"", ""Users"", ""Warehouses"", ""Actions"", ""Manufactures"", ""Explosives"", ""Items"", ""Moves"" RESTART IDENTITY;
                INSERT INTO ""Roles"" VALUES (1, 'Sklad', 'Storage');
                INSERT INTO ""Warehouses"" VALUES (1, 'Sklad A', 50.1, 14.4, 1, NULL), (2, 'Sklad B', NULL, NULL, 1, NULL);
                INSERT INTO ""Actions"" VALUES (1, 'Presun A-B', 1, 2), (2, 'Presun B-A', 2, 1);
                INSERT INTO ""Manufactures"" VALUES (1, 'PSN1', 'Explosia');
                INSERT INTO ""Explosives"" VALUES (1, 'Semtex', 'Plastic explosive', false, NULL, 1);
                INSERT INTO ""Users"" VALUES (1, 'jan', 'heslo', 'jan@example.com', 'Jan Novak', 123456789);");
        }

        public static void Execute(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                new NpgsqlCommand(sql, conn).ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(ConnectionString))
            {
                conn.Open();
                return new NpgsqlCommand(sql, conn).ExecuteScalar();
            }
        }
    }
}
