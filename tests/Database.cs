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
