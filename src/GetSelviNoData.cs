/*
 * Builds and runs paged list queries for two list kinds chosen by a flag string, "selvinolist" and
 * "userlist". Getcount returns the total row count for a flag, count turns that total into a page
 * count, and GetData fetches one page by numbering rows with ROW_NUMBER and keeping a between
 * range. next and pre move the page number one step within 1..pagecount and then call GetData. No
 * state is kept between calls, so callers pass the same sqlcount, pagecount, listnum, flag and
 * condition every time. The optional condition is raw SQL text placed into the where clauses.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Data;
using System.Security.Cryptography;

namespace WELMETIA
{
    class GetSelviNoData
    {
        /// <summary>
        /// Moves to the following page but stays on the last one: with num 3 and pagecount 3 the
        /// call reloads page 3. A num above pagecount is passed on unchanged.
        /// </summary>
        public static DataTable next(int num,int  sqlcount,int pagecount,int listnum,string selectweb, int type = 0, string ControlId = "0", string condition = "")
        {
            int newnum=0;
            if(num<pagecount){
                newnum = num + 1;
            }
            else
            {
                newnum = num;
            }
            return GetData(newnum ,  sqlcount, pagecount,  listnum,  selectweb, type, ControlId, condition);
        }

         /// <summary>
         /// Steps back one page and stops at page 1: num 1, 0 or any negative value all load page
         /// 1.
         /// </summary>
         public static DataTable pre(int num, int sqlcount, int pagecount, int listnum, string selectweb, int type = 0, string ControlId = "0", string condition = "")
        {
            int newnum=0;
            if(num>1){
                 newnum = num - 1;
            }
            else
            {
                newnum = 1;
            }
              return GetData(newnum ,  sqlcount, pagecount,  listnum,  selectweb, type, ControlId, condition);
        }
         /// <summary>
         /// The flag parameter selects the query. Numbering is 1-based, so page num covers rows n
         /// to z, and the table DBhelp.Getdt gives for the built SQL is returned as is.
         /// </summary>
         public static DataTable GetData(int  num, int sqlcount, int pagecount, int listnum, string flag, int type = 0, string ControlId = "0", string condition = "")
         {
             string sql = "";
             int m = num- 1;
             // First row of the page: num 3 with listnum 10 gives m 2 and n 21.
             int n = m * listnum + 1;
             int z;
             // On the last page the upper bound is the total count, so with sqlcount 25 page 3
             // asks for rows 21 to 25; otherwise z is n + listnum - 1, here 30.
             if (num == pagecount)
             {
                 z = sqlcount;
             }
             else
             {
                 z = n + listnum - 1;
             }
             // Single quotes are doubled because ControlId is placed inside quoted SQL literals
             // below; a null value stays null and concatenates as empty text.
             ControlId = ControlId == null ? null : ControlId.Replace("'", "''");
             if (string.IsNullOrWhiteSpace(condition))
             {
                 // A flag that matches no case leaves sql as the empty string, which is still
                 // passed to DBhelp.Getdt.
                 switch (flag)
                 {

                     case "selvinolist":
                         // Keeps rows whose updatetime2 falls in the last 90 days by the local
                         // clock, numbers them newest first, then keeps the Num window n..z.
                         sql = "select * from (select [MusId],[MusName],[updatetime2],[SecondName],ROW_NUMBER() over(order by [updatetime2] desc) as Num from[tb_MusicInfo] M left join tb_SecondInfo S on M.SecondId= S.SecondId where updatetime2>'" + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff") + "')A where A.Num between " + n.ToString() + " and " + z.ToString();
                         break;
                     case "userlist":
                         // The first branch numbers the active users linked to ControlId with the
                         // given type from 1. The second numbers the other active users and adds
                         // the count of those links, so linked users come first in one continuous
                         // numbering.
                         sql = "select * from(select ROW_NUMBER() over(order by U.UserId desc) as Num,U.[UserId],[UserName],[Email],[RegPhone],M.Type from tb_userinfo U left join (select * from tb_Mus_User where MusId = '" + ControlId + "') M on U.UserId = M.UserId where jihuostate = 1 and Type =" + type.ToString() + " and MusId = '" + ControlId + "' union all select ROW_NUMBER() over(order by U.UserId desc) + (select count(1) from tb_Mus_User a left join tb_userinfo b on a.UserId = b.UserId where jihuostate = 1 and Type =" + type.ToString() + " and MusId = '" + ControlId + "') as Num,U.[UserId],[UserName],[Email],[RegPhone],Type from tb_userinfo U left join (select * from tb_Mus_User where MusId = '" + ControlId + "') M on U.UserId = M.UserId where jihuostate = 1 and(Type is Null or Type !=" + type.ToString() + "))A where Num between " + n.ToString() + " and " + z.ToString();
                         break;
                 }
             }
             else
             {
                 switch (flag)
                 {

                     case "selvinolist":
                         // The condition goes after the date test inside the inner query, so it
                         // must start with a connective such as and.
                         sql = "select * from (select [MusId],[MusName],[updatetime2],[SecondName],ROW_NUMBER() over(order by [updatetime2] desc) as Num from[tb_MusicInfo] M left join tb_SecondInfo S on M.SecondId= S.SecondId where updatetime2>'" + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff") + "' " + condition + ")A where A.Num between " + n.ToString() + " and " + z.ToString();
                         break;
                     case "userlist":
                         // The condition is repeated in the linked branch, in the offset count and
                         // in the other branch, so the numbering and the offset are filtered by
                         // the same text.
                         sql = "select * from(select ROW_NUMBER() over(order by U.UserId desc) as Num,U.[UserId],[UserName],[Email],[RegPhone],M.Type from tb_userinfo U left join (select * from tb_Mus_User where MusId = '" + ControlId + "') M on U.UserId = M.UserId where jihuostate = 1 and Type =" + type.ToString() + " " + condition + " and MusId = '" + ControlId + "' union all select ROW_NUMBER() over(order by U.UserId desc) + (select count(1) from tb_Mus_User a left join tb_userinfo b on a.UserId = b.UserId where jihuostate = 1 and Type =" + type.ToString() + " and MusId = '" + ControlId + "' " + condition + ") as Num,U.[UserId],[UserName],[Email],[RegPhone],Type from tb_userinfo U left join (select * from tb_Mus_User where MusId = '" + ControlId + "') M on U.UserId = M.UserId where jihuostate = 1 " + condition + " and(Type is Null or Type !=" + type.ToString() + "))A where Num between " + n.ToString() + " and " + z.ToString();
                         break;
                 }
             }

            DataTable dt = DBhelp.Getdt(sql);
            return dt;
        }
         public static int count(int sqlcount,int listnum)
         {
             // Rounds up so a partial last page counts: sqlcount 25 and listnum 10 give 2.5, hence
             // 3 pages, and sqlcount 0 gives 0. A listnum of 0 makes the quotient infinite or NaN,
             // and Convert.ToInt32 throws OverflowException.
             double count = (double)sqlcount / (double)listnum;
             int a =Convert.ToInt32(Math.Ceiling(count));
             return a;

         }
         /// <summary>
         /// The scalar from MSSQLHelper.GetSingle is converted to int and is meant to feed count
         /// and the sqlcount argument of GetData.
         /// </summary>
         public static int Getcount(string flag, string condition = "")
         {
             string sql = "";
             switch (flag)
             {
                
                 case "selvinolist":
                     // The condition is appended straight after the closing quote with no space,
                     // so it must begin with its own leading space.
                     sql = "select count(1) from[tb_MusicInfo] M left join tb_SecondInfo S on M.SecondId= S.SecondId where updatetime2>'" + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff") + "'" + condition;
                     break;
                 case "userlist":
                     // Counts active users from tb_userinfo alone, without the tb_Mus_User join
                     // used by GetData.
                     sql = "select count(1) from tb_userinfo where jihuostate = 1 " + condition;
                     break;
             }
             return Convert.ToInt32(MSSQLHelper.GetSingle(sql));
         }
    }
}
