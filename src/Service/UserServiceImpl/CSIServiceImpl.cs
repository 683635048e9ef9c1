/*
 * Implements CSIService on SQL Server through MSSQLHelper. Three methods write
 * listinfo.Rgjc_Answer into the rgjc_answer column of tb_Dynamic, Image_Text_Check or
 * WELMETIA_FakeInfo, picking the row by listinfo.Id. getVideoCheck reads video_check from
 * tb_MusicInfo. Each method builds one SQL string, doubling every single quote in the values it
 * inserts so each value stays inside its quoted literal. No state is kept between calls, so they
 * can be made in any order.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace WELMETIA.Service.UserServiceImpl
{
    public class CSIServiceImpl : CSIService
    {
        /// <summary>
        /// 更新用户的认知解译答案 - 文字
        /// </summary>
        /// <param name="listinfo"></param>
        /// <returns></returns>
        public int Update_Sky_RgjcAnswer(listInfo listinfo)
        {
            //保存之接字符串构建
            string sql = "update tb_Dynamic " + " set rgjc_answer ='" + (listinfo.Rgjc_Answer ?? "").Replace("'", "''") + "' where DynamicId='" + ("" + listinfo.Id).Replace("'", "''") + "'";
            // A null Rgjc_Answer is written as an empty string, and Id becomes text through
            // concatenation, so a null Id turns into ''; the return value is whatever
            // MSSQLHelper.ExecuteSql gives back.
            return MSSQLHelper.ExecuteSql(sql);
        }

        /// <summary>
        /// 更新用户的认知解译答案 - 图片、视频
        /// </summary>
        /// <param name="listinfo"></param>
        /// <returns></returns>
        public int Update_WbrsEtc_RgjcAnswer(listInfo listinfo)
        {
            //保存之接字符串构建
            string sql = "update Image_Text_Check " + " set rgjc_answer ='" + (listinfo.Rgjc_Answer ?? "").Replace("'", "''") + "' where id='" + ("" + listinfo.Id).Replace("'", "''") + "'";
            // Same pattern as the text update, but the row is matched on Image_Text_Check.id
            // instead of tb_Dynamic.DynamicId.
            return MSSQLHelper.ExecuteSql(sql);
        }

        /// <summary>
        ///查询影视文件的检测结果
        /// </summary>
        /// <param name="MusId"></param>
        /// <returns></returns>
        public string getVideoCheck(string MusId)
        {
            //SQL查询语句构建
            string sql = "select video_check from tb_MusicInfo " + " where MusId ='" + (MusId ?? "").Replace("'", "''") + "'";
            SqlDataReader sct = MSSQLHelper.ExecuteReader(sql);
            string check = "";
            // Every row overwrites check, so when several rows share the MusId the last one read
            // wins; with no matching row the method returns "".
            for (int i = 0; sct.Read(); i++)
            {
                check = sct["video_check"].ToString();
            }
            // The reader is closed only after the loop has read every row, so the value is already
            // in check before the reader is released.
            sct.Close();//.NET规范
            return check;
        }

        /// <summary>
        /// 更新用户的认知解译答案 - 文字
        /// </summary>
        /// <param name="listinfo"></param>
        /// <returns></returns>
        public int Update_Pypt_RgjcAnswer(listInfo listinfo)
        {
            //保存之接字符串构建
            string sql = "update WELMETIA_FakeInfo " + " set rgjc_answer ='" + (listinfo.Rgjc_Answer ?? "").Replace("'", "''") + "' where id='" + ("" + listinfo.Id).Replace("'", "''") + "'";
            // Matches on WELMETIA_FakeInfo.id, the same key form used for Image_Text_Check.
            return MSSQLHelper.ExecuteSql(sql);
        }

    }
}
