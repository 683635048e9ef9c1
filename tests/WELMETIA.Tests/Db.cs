/*
 * Test support for the database. A shared xUnit collection keeps the database tests from running
 * in parallel, and a static helper empties a fixed list of tables and inserts rows. Each call
 * opens and disposes its own SqlConnection, built from MSSQLHelper.connectionString. Values always
 * go in as parameters named after their columns.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>Every test that uses the database runs in this collection, one at a time.</summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection
    {
    }

    /// <summary>Empties the tables and puts rows into them, through the program's own connection string.</summary>
    static class Db
    {
        /// <summary>
        /// Clear deletes from each of these tables in turn, so any table a test fills has to be
        /// listed here. The names are pasted into SQL as written, brackets included.
        /// </summary>
        static readonly string[] Tables =
        {
            "WELMETIA_User", "tb_userinfo", "tb_Dynamic", "tb_DynamicShare", "tb_DynamicLike", "tb_DynamicComment",
            "tb_Friend", "Image_Text_Check", "WELMETIA_FakeInfo", "[chuanbo$$]", "[output_data$$]", "tb_MusicInfo",
            "tb_SecondInfo", "tb_Mus_User", "tb_Word_Social", "SNSGversion"
        };

        public static void Clear()
        {
            foreach (string table in Tables)
                Run("delete from " + table);
        }

        /// <summary>Insert("t", "a", 1, "b", "x") inserts a = 1, b = 'x' into t.</summary>
        public static void Insert(string table, params object[] pairs)
        {
            // Column names sit at the even positions. For example, Insert("t", "a", 1, "b", "x")
            // builds "insert into t (a,b) values (@a,@b)".
            var columns = Enumerable.Range(0, pairs.Length / 2).Select(i => (string)pairs[2 * i]).ToArray();
            string sql = "insert into " + table + " (" + string.Join(",", columns) + ") values ("
                + string.Join(",", columns.Select(c => "@" + c)) + ")";
            Run(sql, pairs);
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row.
        /// </summary>
        public static object Scalar(string sql, params object[] pairs)
        {
            using (var connection = new SqlConnection(MSSQLHelper.connectionString))
            using (var command = Command(sql, connection, pairs))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        static void Run(string sql, params object[] pairs)
        {
            using (var connection = new SqlConnection(MSSQLHelper.connectionString))
            using (var command = Command(sql, connection, pairs))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        static SqlCommand Command(string sql, SqlConnection connection, object[] pairs)
        {
            var command = new SqlCommand(sql, connection);
            for (int i = 0; i < pairs.Length; i += 2)
                command.Parameters.AddWithValue("@" + pairs[i], pairs[i + 1] ?? DBNull.Value);
            return command;
        }

        /// <summary>
        /// Local time now minus the given days; fractions of a day are allowed.
        /// </summary>
        public static DateTime DaysAgo(double days) => DateTime.Now.AddDays(-days);
    }
}
