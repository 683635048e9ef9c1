/*
 * Reads and updates WELMETIA_User rows through MSSQLHelper with concatenated SQL, doubling single
 * quotes in string values. getUserByTelOrEmail turns a matching row into a User, and Update writes
 * the editable fields back by UserId.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace WELMETIA.Service.UserServiceImpl
{
    public class UserServiceImpl : UserService
    {
        /// <summary>
        /// 根据电话号码(邮箱),查询用户的账户信息
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public User getUserByTelOrEmail(string content)
        {
            //SQL查询语句构建
            string safeContent = (content ?? "").Replace("'", "''");
            // The same input is compared against both TelePhone and Email, so a single box can
            // accept either one.
            string sql = "select * from WELMETIA_User" + " where TelePhone='" + safeContent + "'"+" or Email='"+ safeContent +"'";
            SqlDataReader sct = MSSQLHelper.ExecuteReader(sql);
            // Starts from a default User, which is what the caller gets when nothing matches; with
            // several matches, the last row read replaces it.
            User user = new User();
            for (int i = 0; sct.Read(); i++) { 
                // UserId and Role are unboxed directly as int, so those columns must hold int
                // values or the cast throws.
                user = new User((int)sct["UserId"], sct["UserName"].ToString(), sct["TelePhone"].ToString(), sct["Email"].ToString(), sct["PassWord"].ToString(), (int)sct["Role"]);
            }
            sct.Close();//.NET规范
            return user;
        }

        /// <summary>
        /// 更新用户信息
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public int Update(User user)
        {
            //保存之接字符串构建
            string sql = "update WELMETIA_User " + " set UserName ='" + (user.UserName ?? "").Replace("'", "''") + "',Email='" + (user.Email ?? "").Replace("'", "''") + "',PassWord='" + (user.PassWord ?? "").Replace("'", "''") + "' where UserId=" + user.UserId;
            // Only UserName, Email and PassWord are written, with nulls stored as empty strings;
            // TelePhone and Role stay as they are.
            return MSSQLHelper.ExecuteSql(sql);
        }

    }
}
