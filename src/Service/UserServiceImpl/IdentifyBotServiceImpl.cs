/*
 * Writes identifybotlist.rgjc into the rgjc column of the tb_userinfo row whose UserId matches.
 * Both values are turned into text with their single quotes doubled, and the method returns
 * MSSQLHelper.ExecuteSql's result.
 */
using System;
using System.Data.SqlClient;

namespace WELMETIA.Service.UserServiceImpl
{
    public class IdentifyBotServiceImpl : IdentifyBotService
    {
        /// <summary>
        /// 更新天气系统所选权重百分比
        /// </summary>
        /// <param name="identifybotlist"></param>
        /// <returns></returns>
        public int Update_Sky_rgjc(identifybotlist identifybotlist)
        {
            //保存之接字符串构建
            string sql = "update tb_userinfo " + " set rgjc='" + ("" + identifybotlist.rgjc).Replace("'", "''") + "' where UserId='" + ("" + identifybotlist.UserId).Replace("'", "''") + "'";
            return MSSQLHelper.ExecuteSql(sql);
        }

    }
}
