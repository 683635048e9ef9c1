/*
 * Static helpers that send a raw SQL string to the database named by DBhelp.constr and return a
 * scalar, a row count, an open reader or a filled DataSet. Each helper other than ExecuteReader
 * opens and disposes its own connection, so the calls share no state, and any SqlException reaches
 * the caller.
 */
using System.Data;
using System.Data.SqlClient;

namespace WELMETIA
{
    //  数据库操作类：与DBhelp共用一个连接字符串，出错时抛出SqlException由调用方处理
    class MSSQLHelper
    {
        /// <summary>
        /// 连接字符串，即DBhelp.constr
        /// </summary>
        public static string connectionString
        {
            get { return DBhelp.constr; }
        }

        /// <summary>
        /// 执行查询，返回第一行第一列；没有结果时返回null
        /// </summary>
        public static object GetSingle(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                object obj = cmd.ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull.Value when the first
                // column is NULL; both become null here, so callers need only one check.
                return (obj == null || obj == System.DBNull.Value) ? null : obj;
            }
        }

        /// <summary>
        /// 执行增删改语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand(SQLString, connection))
            {
                connection.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行查询，返回SqlDataReader；调用方关闭它时连接随之关闭
        /// </summary>
        public static SqlDataReader ExecuteReader(string strSQL)
        {
            // No using here: the connection must stay open after the method returns, and
            // CommandBehavior.CloseConnection closes it when the caller closes the reader.
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(strSQL, connection);
            try
            {
                connection.Open();
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // When Open or ExecuteReader throws there is no reader to close the connection, so
                // it is closed here before the rethrow.
                connection.Close();
                throw;
            }
        }

        /// <summary>
        /// 执行查询，返回数据集
        /// </summary>
        public static DataSet Query(string SQLString)
        {
            DataSet ds = new DataSet();
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlDataAdapter command = new SqlDataAdapter(SQLString, connection))
            {
                connection.Open();
                // The rows land in one table named ds inside the returned set.
                command.Fill(ds, "ds");
                return ds;
            }
        }
    }
}
