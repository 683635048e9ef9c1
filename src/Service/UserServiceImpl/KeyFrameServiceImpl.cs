/*
 * Looks up the Source column of the tb_MusicInfo row matching MusId. Errors raised while reading
 * rows fall back to a fixed default path.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace WELMETIA.Service.UserServiceImpl
{
    public class KeyFrameServiceImpl : KeyFrameService
    {
        public string getKeyFrameSourceByMusId(string MusId)
        {
            string sql = "select * from tb_MusicInfo where MusId='" + (MusId ?? "").Replace("'", "''") + "'";
            SqlDataReader sct = MSSQLHelper.ExecuteReader(sql);
            string source = "";
            try
            {
                // With several matching rows the last Source is kept, and with none the method
                // returns "".
                for (int i = 0; sct.Read(); i++)
                {
                    source = sct["Source"].ToString();
                }
            }
            catch (Exception)
            {
                sct.Close();
                // Reached if reading fails, for example when the row has no Source column; the
                // reader is closed here because the normal Close below is skipped.
                return "content/default.mp4";
            }
            sct.Close();//.NET规范
            return source;
        }

    }
}
