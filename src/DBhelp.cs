using System.Data;
using System.Data.SqlClient;



namespace WELMETIA
{    //  数据库操作类
    class DBhelp
    {
        /// <summary>
        /// Every method opens its own connection with this string, so pool size and timeout here
        /// apply to all queries. It is the connectionString setting (App.config); MSSQLHelper uses it too.
        /// </summary>
        public static string constr = Properties.Settings.Default.connectionString;

        /// <summary>
        /// 从数据库中取得一个数据集
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <returns>符合条件的数据集</returns>
        public static DataSet Getds(string sql)
        {
            DataSet ds = new DataSet();
            SqlConnection CN = new SqlConnection(constr);            //创建连接
            SqlCommand CM = new SqlCommand(sql, CN);                 //创建命令
            SqlDataAdapter MyDA = new SqlDataAdapter(CM);            //创建数据适配器
            // Any failure is caught below, so callers never get an exception; they receive an
            // empty or partly filled set instead.
            try
            {
                //打开连接
                CN.Open();
                //将数据填充到指定数据集中
                MyDA.Fill(ds);
                //关闭
                CN.Close();
                CN.Dispose();
                CM.Dispose();
                MyDA.Dispose();
            }
            catch         //处理异常情况
            {
                // Close does nothing if Open itself failed, so this cleanup runs the same either
                // way.
                CN.Close();
                CN.Dispose();
                CM.Dispose();
                MyDA.Dispose();
            }
            //返回数据集
            return ds;
        }
        /// <summary>
        ///从数据库中取得一个数据表
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <returns>符合条件的数据表</returns>
        public static DataTable Getdt(string sql)
        {
            DataTable dt = new DataTable();
            SqlConnection CN = new SqlConnection(constr);            //创建连接
            SqlCommand CM = new SqlCommand(sql, CN);                 //创建命令
            SqlDataAdapter MyDA = new SqlDataAdapter(CM);            //创建数据适配器
            // As in Getds, errors are caught and an empty or partly filled table is returned.
            try
            {
                //打开连接
                CN.Open();
                //将数据填充到指定数据集中
                MyDA.Fill(dt);
                //关闭
                CN.Close();
                CN.Dispose();
                CM.Dispose();
                MyDA.Dispose();
            }
            catch         //处理异常情况
            {
                CN.Close();
                CN.Dispose();
                CM.Dispose();
                MyDA.Dispose();
            }
            //返回数据集
            return dt;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="sql">需要执行的sql语句</param>
        /// <returns>操作是否成功</returns>
        public static bool  SaveSql(string sql)
        {
            bool bRet = false;
            SqlConnection CN = new SqlConnection(constr);            //创建连接
            SqlCommand CM = new SqlCommand(sql, CN);                 //创建命令
            try
            {
                //打开连接
                CN.Open();
                //执行sql语句
                CM.ExecuteNonQuery();
                //关闭
                CN.Close();
                CN.Dispose();
                CM.Dispose();

                // Reached only when ExecuteNonQuery did not throw; a statement that changes zero
                // rows still counts as success.
                bRet = true;
            }
            catch         //处理异常情况
            {
                CN.Close();
                CN.Dispose();
                CM.Dispose();
            }
            return bRet;
        }
    }
}
