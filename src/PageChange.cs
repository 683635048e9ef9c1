/*
 * Builds paged SQL Server queries for one chosen source or user view and returns either a page of
 * rows as a DataTable or the matching row total. A caller gets the total from Getcount with the
 * same source name and search text, and turns it into a page total with count. It then requests a
 * 1-based page from GetData, directly or through next and pre, which clamp the page number first.
 * Each page query numbers rows with ROW_NUMBER and keeps those whose number lies between the
 * page's start and end index. No state is kept between calls, and each query is rebuilt from the
 * current time.
 */
using System;
using System.Linq;
using System.Data;

namespace WELMETIA
{
    /// <summary>
    /// Holds only static methods and no fields, so each call works only from its arguments and the
    /// database.
    /// </summary>
    class PageChange
    {
        /// <summary>
        /// Moves one page forward but never past pagecount. sqlcount and pagecount must come from
        /// Getcount and count for the same selectweb and condition, because GetData uses them to
        /// size the last page.
        /// </summary>
        public static DataTable next(int num, int sqlcount, int pagecount, int listnum, string selectweb,string condition="")
        {
            int pagenum;
            // Example: with pagecount 5, num 3 gives page 4 and num 5 stays on 5. When pagecount
            // is 0 (no rows) and num is 0, the page stays 0, and GetData gets a range ending at 0,
            // which matches no row number.
            if (num < pagecount)
            {
                pagenum = num + 1;
            }
            else
            {
                pagenum = num;
            }
            return GetData(pagenum, sqlcount, pagecount, listnum, selectweb,condition);
        }
        /// <summary>
        /// Moves one page back and stops at page 1, so num 1 or any smaller value, including 0 or
        /// negatives, yields page 1.
        /// </summary>
        public static DataTable pre(int num, int sqlcount, int pagecount, int listnum,string selectweb,string condition="")
        {

            int pagenum;
            if (num > 1)
            {
                pagenum = num - 1;
            }
            else
            {
                pagenum = 1;
            }
            return GetData(pagenum, sqlcount, pagecount, listnum, selectweb,condition);
        }

        /// <summary>
        /// 转义拼接进SQL的文本中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // A null value becomes empty, so the pattern '%%' matches any non-null text. Each
            // single quote is doubled so the text stays inside its SQL string literal.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a 1-based page number into a row-number range and runs the query picked by
        /// selectweb. Where the chosen query filters on it, condition is matched as a substring of
        /// the content text; the ISC, WUC and IdentifyBots views ignore it.
        /// </summary>
        public static DataTable GetData(int num, int sqlcount, int pagecount, int listnum, string selectweb,string condition="")
        {

            //第几页
            int pagenum = num - 1;
            // Example: num 3 with listnum 10 gives pagenum 2 and startindex 21, so a middle page
            // covers rows 21 to 30.
            int startindex = (pagenum) * listnum + 1;
            int endindex;
            // On the last page the range ends at the total row count instead of a full page:
            // sqlcount 47, listnum 10 and pagecount 5 give rows 41 to 47. With the same figures,
            // num 6 takes the else branch, asks for rows 51 to 60 and gets no rows.
            if (num == pagecount)
            {
                endindex = sqlcount;
            }
            else
            {
                endindex = startindex + listnum - 1;
            }

            string strSql = "";
            string strDynamic = "";
            // Each label here has a counterpart in Getcount, whose total sets pagecount and the
            // last page's end index. A label or filter changed here needs the same change there.
            switch (selectweb)
            {
                case "晒科网":
                    // Reads posts from the last 30 days, measured from DateTime.Now when the
                    // string is built, joined to their share records. content_check takes the
                    // share title when the post body is the app-version placeholder text, the
                    // literal text 'null', or empty. original_link falls back to a detail-page
                    // link built from DynamicId when ShareUrl is null, and a missing rgjc_answer
                    // becomes '0'.
                    strDynamic = "select * from(SELECT a.DynamicId as id,'晒科网'as release_source,a.ReleaseTime as release_time,check_flag,case  when ShareUrl is null then 'http://www.postboard.example/newweb/web/dynamicinfo.aspx?id='+CAST(a.DynamicId as varchar) else s.ShareUrl end as original_link,case when a.Contents  like '分享内容，请在%及以上版本查看' or Contents ='null' or Contents ='' then s.ShareTitle else a.Contents end as content_check,case when a.rgjc_answer is null then '0' else a.rgjc_answer end as rgjc_answer,ROW_NUMBER() OVER(ORDER BY a.ReleaseTime desc) as Num FROM (select * from [tb_Dynamic] where ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "') a  "
                                + "left join tb_DynamicShare s on a.DynamicId = s.DynamicId)b where  content_check like '%"
                                + SqlText(condition) + "%' "
                                + " and  Num between " + startindex + " and " + endindex + "";
                    break;
                case "晒科网_DFI":
                    // Uses the same posts, window and link rules as the case above. It returns the
                    // fake-detection model result (null shown as '0') and the first annotation
                    // column in place of check_flag and rgjc_answer.
                    strDynamic = "select * from(SELECT a.DynamicId as id,'晒科网'as release_source,a.ReleaseTime as release_time,case when Fakedetec_model is null then '0' else Fakedetec_model end as [Fakedetec_model],case  when ShareUrl is null then 'http://www.postboard.example/newweb/web/dynamicinfo.aspx?id='+CAST(a.DynamicId as varchar) else s.ShareUrl end as original_link,case when a.Contents  like '分享内容，请在%及以上版本查看' or Contents ='null' or Contents ='' then s.ShareTitle else a.Contents end as content_check,Fakedetec_annotation1,ROW_NUMBER() OVER(ORDER BY a.ReleaseTime desc) as Num FROM (select * from [tb_Dynamic] where ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "') a  "
                                + "left join tb_DynamicShare s on a.DynamicId = s.DynamicId)b where  content_check like '%"
                                + SqlText(condition) + "%' "
                                + " and  Num between " + startindex + " and " + endindex + "";
                    break;
                case "ISC":
                    // Lists activated users (jihuostate 1, non-empty registerTime), newest UserId
                    // first, joined to chuanbo$$ for isCross and level. notice is the user's Tag 3
                    // post count divided by the count of all tb_Dynamic rows, and is '0' when the
                    // user has none. lnnum is the log of the user's Tag 3 posts plus their like
                    // and comment rows on Tag 3 posts, divided by the sum of that log over all
                    // such users. A user with one post and nothing else gets log(1) = 0. active
                    // and notice are cut to 8 characters.
                    strDynamic = "select * from(select ROW_NUMBER() over(order by a.UserId desc) as Num,a.UserId,UserName,Email,RegPhone,registerTime,left(i.lnnum,8) as active,b.isCross,b.level,left(n.notice,8) as notice,i.lnnum from tb_userinfo a  left join chuanbo$$ b on a.UserId = b.id left join(select UserId,case when w.notice is null then '0' else w.notice end as notice from(select u.*, n.notice from tb_userinfo u left join (select UserId, CAST(CAST(count(1) AS decimal(18, 0)) / (select count(1) from tb_Dynamic) as varchar) as notice from tb_Dynamic where Tag = 3 group by UserId)n on u.UserId = n.UserId)w)n on a.UserId = n.UserId left join(select u.UserId, CASE WHEN  w.lnnum is null THEN 0 ELSE w.lnnum END as lnnum from tb_userinfo u left join (SELECT[UserId], log(count(1) + (select count(1) from tb_DynamicLike L left join tb_Dynamic nD on nD.DynamicId = L.DynamicId where Tag = 3 and L.UserId = D.UserId)+(select count(1) from tb_DynamicComment C left join tb_Dynamic nD on nD.DynamicId = C.DynamicId where Tag = 3 and C.UserId = D.UserId))/ (select sum(lnnum) as num from(SELECT[UserId], log(count(1) + (select count(1) from tb_DynamicLike L left join tb_Dynamic nD on nD.DynamicId = L.DynamicId where Tag = 3 and L.UserId = D.UserId) + (select count(1) from tb_DynamicComment C left join tb_Dynamic nD on nD.DynamicId = C.DynamicId where Tag = 3 and C.UserId = D.UserId)) as lnnum FROM[cyvodDB].[dbo].[tb_Dynamic] D where Tag = 3 group by UserId)d) as lnnum FROM[cyvodDB].[dbo].[tb_Dynamic] D where Tag = 3 group by UserId)w on u.UserId = w.UserId)i on i.UserId = a.UserId where a.registerTime != '' and a.jihuostate = 1)b where Num between " + startindex + " and " + endindex + " order by Num";
                    break;
                case "WUC":
                    // Lists activated users, newest UserId first. The right join keeps users with
                    // no row in output_data$$, and for them predict_score and predict_result come
                    // back null.
                    strDynamic = "select * from ( SELECT  ROW_NUMBER() over(order by b.UserId desc) as Num,b.registerTime,a.predict_score,b.UserID,a.predict_result,b.UserName,b.Email,b.RegPhone,Role FROM [cyvodDB].[dbo].[output_data$$] a right join tb_userinfo b on a.ID = b.UserId where  b.registerTime !='' and b.jihuostate=1)o where Num between " + startindex + " and " + endindex + "  order by Num";
                    break;
                case "IdentifyBots":
                    // Lists activated users, newest UserId first, with per-user figures from
                    // correlated subqueries: post count, time of the latest post (null with no
                    // posts), like rows, comment rows and friend rows. A null rgjc becomes '0'.
                    strDynamic = "select * from ( SELECT  ROW_NUMBER() over(order by b.UserId desc) as Num,b.UserId,b.UserName,b.registerTime,b.Email,b.RegPhone,b.BotTag,b.warnning,b.isBot,(select count(1) from tb_Dynamic a where a.UserId=b.UserId) as postcount,(select max(a.ReleaseTime)from tb_Dynamic a where a.UserId=b.UserId) as lastReleaseTime,(select count(1) from tb_DynamicLike L where L.UserId=b.UserId)as likecount,(select count(1) from tb_DynamicComment C where C.UserId=b.UserId)as commentnum,(select count(1) from tb_Friend F where F.UserID=b.UserId)as friendnum,case when b.rgjc is null then '0' else b.rgjc end as rgjc from tb_userinfo b  where  b.registerTime !='' and b.jihuostate=1)o where Num between " + startindex + " and " + endindex + "  order by Num";
                    break;
                case "所有网站":
                    // Merges three sources with union all: Image_Text_Check items from the last 30
                    // days, the 200 newest posts in the same window, and WELMETIA_FakeInfo entries
                    // from 30 days with non-empty content and Fake_Flag other than 2. The text
                    // filter runs on the merged rows before they are numbered by release_time, so
                    // paging covers matches only. All three selects must keep the same seven
                    // columns in the same order for union all to line up.
                    strDynamic = "select *  from (SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) as Num FROM(select id,release_source,release_time,check_flag,original_link,content_check,case when rgjc_answer is null then '0' else rgjc_answer end as [rgjc_answer]from Image_Text_Check where release_time >'"
                                + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "'" +
                                "union all select * from (SELECT top 200  a.DynamicId as id,'晒科网' as release_source, a.ReleaseTime as release_time, check_flag,case when ShareUrl is null then 'http://www.postboard.example/newweb/web/dynamicinfo.aspx?id=' + CAST(a.DynamicId as varchar) else s.ShareUrl end as original_link,case when a.Contents like '分享内容，请在%及以上版本查看' or Contents = 'null' or Contents = '' then s.ShareTitle else a.Contents end as content_check,case when a.rgjc_answer is null then '0' else a.rgjc_answer end as [rgjc_answer]FROM (select * from[tb_Dynamic] where ReleaseTime>'"
                                + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "')a left join tb_DynamicShare s on a.DynamicId = s.DynamicId order by release_time desc)t " +
                                "union all select f.Id as id ,f.Fabu_Source as release_source,f.Fabu_Time as release_time,'0' as check_flag,f.Fake_Url as original_link,f.Fake_Content as content_check , case when f.rgjc_answer is null then '0' else rgjc_answer end as [rgjc_answer] from WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) != '' and f.Fake_Flag!=2  and f.Fabu_Time >'"
                                   + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff") + "')p where p.content_check like '%"
                                   + SqlText(condition) + "%' )b where b.Num between " + startindex + " and " + endindex + " order by b.release_time desc";
                    break;
                case "所有网站_DFI":
                    // Uses the same three sources and filters as the case above. It returns the
                    // fake-detection model result (null shown as -1) and the first annotation
                    // column in place of check_flag and rgjc_answer.
                    strDynamic = "select *  from (SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) as Num FROM(select id,release_source,release_time,case when Fakedetec_model is null then -1 else Fakedetec_model end as [Fakedetec_model],original_link,content_check,Fakedetec_annotation1 from Image_Text_Check where release_time >'"
                                + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "'" +
                                "union all select * from (SELECT top 200  a.DynamicId as id,'晒科网' as release_source, a.ReleaseTime as release_time, case when Fakedetec_model is null then -1 else Fakedetec_model end as [Fakedetec_model],case when ShareUrl is null then 'http://www.postboard.example/newweb/web/dynamicinfo.aspx?id=' + CAST(a.DynamicId as varchar) else s.ShareUrl end as original_link,case when a.Contents like '分享内容，请在%及以上版本查看' or Contents = 'null' or Contents = '' then s.ShareTitle else a.Contents end as content_check,a.Fakedetec_annotation1 as Fakedetec_annotation1 FROM (select * from[tb_Dynamic] where ReleaseTime>'"
                                + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "')a left join tb_DynamicShare s on a.DynamicId = s.DynamicId order by release_time desc)t " +
                                "union all select f.Id as id ,f.Fabu_Source as release_source,f.Fabu_Time as release_time, case when f.Fakedetec_model is null then -1 else Fakedetec_model end as Fakedetec_model,f.Fake_Url as original_link,f.Fake_Content as content_check , f.Fakedetec_annotation1 as Fakedetec_annotation1 from WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) != '' and f.Fake_Flag!=2  and f.Fabu_Time >'"
                                   + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff") + "')p where p.content_check like '%"
                                   + SqlText(condition) + "%' )b where b.Num between " + startindex + " and " + endindex + " order by b.release_time desc";
                    break;
                case "知乎热榜":
                case "豆瓣影评":
                case "百度贴吧":
                case "豆瓣书评":
                case "微博热榜":
                    // Reads one site's items from Image_Text_Check, where release_source equals
                    // the case label itself, over a 90-day window. The text filter is applied
                    // before numbering, so a new site needs a label here and in Getcount.
                    strDynamic = "select * from(SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (SELECT id, [release_source],[release_time],[check_flag],[original_link],[content_check],case when rgjc_answer is null then '0' else rgjc_answer end as rgjc_answer FROM Image_Text_Check where release_source = '"
                                + SqlText(selectweb)
                                + "' and release_time>'"
                                + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "'  and content_check like '%"
                                + SqlText(condition)
                                + "%')z )w where Num between " + startindex + " and " + endindex + " order by w.release_time desc";
                    break;
                case "知乎热榜_DFI":
                case "豆瓣影评_DFI":
                case "百度贴吧_DFI":
                case "豆瓣书评_DFI":
                case "微博热榜_DFI":
                    // Split('_')[0] removes the suffix so that the source compared is the bare
                    // site name. The columns are the fake-detection result (null shown as '0') and
                    // the first annotation.
                    strDynamic = "select * from(SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (SELECT id, [release_source],[release_time],case when Fakedetec_model is null then '0' else Fakedetec_model end as [Fakedetec_model],[original_link],[content_check],[Fakedetec_annotation1] FROM Image_Text_Check where release_source = '"
                                + SqlText(selectweb.Split('_')[0])
                                + "' and release_time>'"
                                + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff")
                                + "'  and content_check like '%"
                                + SqlText(condition)
                                + "%')z )w where Num between " + startindex + " and " + endindex + " order by w.release_time desc";
                    break;
                // Fabu_Source is compared with the label text exactly as written, so each label
                // must match the stored source name. A null rgjc_answer becomes '0'.
                case "河南省网络辟谣平台":
                case "中国互联网联合辟谣平台":
                case "河北网络辟谣平台":
                case "北京市网站联合辟谣平台":
                case "上海辟谣":
                case "浙江媒体网站联合辟谣平台":
                case "青岛市网上辟谣平台":
                case "内蒙古新闻网辟谣网站":
                case "温州辟谣举报网":
                case "四川互联网联合辟谣":
                    // Debunking platforms have no time window and keep every non-empty entry for
                    // the chosen Fabu_Source. check_flag is fixed at 0 because WELMETIA_FakeInfo
                    // has no such column in this query.
                    strDynamic = "select * from(SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (select f.Id as id, f.Fabu_Source as release_source,f.Fabu_Time as release_time, 0 as check_flag,f.Fake_Url as original_link,f.Fake_Content as content_check, case when f.rgjc_answer is null then '0' else rgjc_answer end as rgjc_answer from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='' and f.Fabu_Source = '"
                                + SqlText(selectweb)
                                + "' and f.Fake_Content  like '%"
                                + SqlText(condition)
                                + "%')z )w where Num between " + startindex + " and " + endindex + " order by w.release_time desc";
                    break;
                case "河南省网络辟谣平台_DFI":
                case "中国互联网联合辟谣平台_DFI":
                case "河北网络辟谣平台_DFI":
                case "北京市网站联合辟谣平台_DFI":
                case "上海辟谣_DFI":
                case "浙江媒体网站联合辟谣平台_DFI":
                case "青岛市网上辟谣平台_DFI":
                case "内蒙古新闻网辟谣网站_DFI":
                case "温州辟谣举报网_DFI":
                case "四川互联网联合辟谣_DFI":
                    // The suffix is removed the same way as in the site _DFI cases.
                    // Fakedetec_model is returned as stored, together with the first annotation
                    // column.
                    strDynamic = "select * from(SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (select f.Id as id, f.Fabu_Source as release_source,f.Fabu_Time as release_time,Fakedetec_model,f.Fake_Url as original_link,f.Fake_Content as content_check, f.Fakedetec_annotation1 as Fakedetec_annotation1 from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='' and f.Fabu_Source = '"
                                + SqlText(selectweb.Split('_')[0])
                                + "' and f.Fake_Content  like '%"
                                + SqlText(condition)
                                + "%')z )w where Num between " + startindex + " and " + endindex + " order by w.release_time desc";
                    break;

                default:
                    // Any name not listed above is treated as a Fabu_Source in WELMETIA_FakeInfo,
                    // with check_flag fixed at 99. This query has no id column, so callers that
                    // read id cannot use rows from this branch.
                    strDynamic = "select * from(SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (select f.Fabu_Source as release_source,f.Fabu_Time as release_time,99 as check_flag,f.Fake_Url as original_link,f.Fake_Content as content_check from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='' and f.Fabu_Source = '"
                                + SqlText(selectweb)
                                + "' and f.Fake_Content like '%"
                                + SqlText(condition)
                                + "%')z )w where Num between " + startindex + " and " + endindex + " order by w.release_time desc";
                    break;
            }
            strSql = strDynamic;
            DataTable dt = DBhelp.Getdt(strSql);
            return dt;
        }

        /// <summary>
        /// Example: 47 rows at 10 per page give 4.7, rounded up to 5 pages; 40 rows give exactly 4,
        /// and 0 rows give 0 pages. A listnum of 0 makes the division infinite or NaN, and
        /// Convert.ToInt32 then throws OverflowException.
        /// </summary>
        public static int count(int sqlcount, int listnum)
        {
            //sqlcount为数据库总数据条数，listnum为每页显示数据条数，两数相除，向上取整即为总页数
            double sum = (double)sqlcount / (double)listnum;

            int pagecount = Convert.ToInt32(Math.Ceiling(sum));

            return pagecount;
        }

        /// <summary>
        /// Counts the rows for the source and search text that GetData pages through, built by the
        /// same kind of switch on selectweb. The result feeds count and the last-page end index in
        /// GetData.
        /// </summary>
        public static int Getcount(string selectweb,string condition="")
        {
            string strSql = "";
            switch (selectweb)
            {
                case "晒科网":
                    // Counts by the same text GetData filters: placeholder posts are searched by
                    // their share title. Both use the same 30-day window.
                    strSql = "SELECT count(1) FROM [tb_Dynamic] a left join tb_DynamicShare s on a.DynamicId = s.DynamicId where ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "'" +
                        "  and case when a.Contents  like '分享内容，请在%及以上版本查看' or Contents ='null' or Contents ='' then s.ShareTitle else a.Contents end like '%"
                          + SqlText(condition)
                          + "%'";
                    break;
                case "晒科网_DFI":
                    // Runs the same text as the case above, because the _DFI variant changes only
                    // the columns GetData returns.
                    strSql = "SELECT count(1) FROM [tb_Dynamic] a left join tb_DynamicShare s on a.DynamicId = s.DynamicId where ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "'" +
                        "  and case when a.Contents  like '分享内容，请在%及以上版本查看' or Contents ='null' or Contents ='' then s.ShareTitle else a.Contents end like '%"
                        + SqlText(condition)
                        + "%'";
                    break;
                case "ISC":
                    // Counts activated users joined to chuanbo$$; the search text is not used.
                    strSql = "select COUNT(1) from(select ROW_NUMBER() over (order by UserId desc) as Num,UserId,UserName,Email,RegPhone,registerTime,b.active,b.isCross,b.level,b.notice from tb_userinfo a  left join chuanbo$$ b on a.UserId=b.id where a.registerTime !='' and a.jihuostate=1)b ";

                    break;
                case "WUC":
                    // Counts activated users through the same right join to output_data$$ as the
                    // WUC page query; the search text is not used.
                    strSql = "select count(1)from( SELECT b.UserID,a.predict_result,b.UserName,b.Email,b.Telephone,Role FROM [cyvodDB].[dbo].[output_data$$] a right join tb_userinfo b on a.ID = b.UserId  where registerTime !='' and jihuostate=1)a";

                    break;
                case "IdentifyBots":
                    // Counts activated users. The per-user scalar subqueries add columns but not
                    // rows, and the search text is not used.
                    strSql = "select count(1)from( SELECT b.UserID,b.UserName,b.registerTime,b.Email,b.RegPhone,b.BotTag,b.warnning,b.isBot,(select count(1) from tb_Dynamic a where a.UserId=b.UserId) as postcount,(select max(a.ReleaseTime)from tb_Dynamic a where a.UserId=b.UserId) as lastReleaseTime,(select count(1) from tb_DynamicLike L where L.UserId=b.UserId)as likecount,(select count(1) from tb_DynamicComment C where C.UserId=b.UserId)as commentnum,(select count(1) from tb_Friend F where F.UserID=b.UserId)as friendnum,case when b.rgjc is null then '0' else b.rgjc end as rgjc from tb_userinfo b where b.registerTime !='' and b.jihuostate=1 )b;";
                    break;
                case "知乎热榜":
                case "豆瓣影评":
                case "百度贴吧":
                case "豆瓣书评":
                case "微博热榜":
                    // Uses the same source, 90-day window and text filter as the matching GetData
                    // case.
                    strSql = "select count(1) from(SELECT * FROM (SELECT [release_source],[release_time],[check_flag],[original_link],[content_check] FROM Image_Text_Check where release_source = '"
                               + SqlText(selectweb)
                               + "' and release_time>'"
                               + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff")
                               + "' and content_check like '%"
                               + SqlText(condition)
                               + "%')z  )w";
                    break;
                case "知乎热榜_DFI":
                case "豆瓣影评_DFI":
                case "百度贴吧_DFI":
                case "豆瓣书评_DFI":
                case "微博热榜_DFI":
                    // Split('_')[0] gives the bare site name, as in GetData. The selected column
                    // list does not affect the count.
                    strSql = "select count(1) from(SELECT * FROM (SELECT [release_source],[release_time],[Fakedetec_model],[original_link],[content_check] FROM Image_Text_Check where release_source = '"
                               + SqlText(selectweb.Split('_')[0])
                               + "' and release_time>'"
                               + DateTime.Now.AddDays(-90).ToString("yyyy-MM-dd HH:mm:ss:fff")
                               + "' and content_check like '%"
                               + SqlText(condition)
                               + "%')z  )w";
                    break;
                case "河南省网络辟谣平台":
                case "中国互联网联合辟谣平台":
                case "河北网络辟谣平台":
                case "北京市网站联合辟谣平台":
                case "上海辟谣":
                case "浙江媒体网站联合辟谣平台":
                case "青岛市网上辟谣平台":
                case "内蒙古新闻网辟谣网站":
                case "温州辟谣举报网":
                case "四川互联网联合辟谣":
                    // Counts non-empty entries for the platform named by the label, with the
                    // search text applied to Fake_Content.
                    strSql = "select count(1) from(SELECT * FROM (select * from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='' and f.Fabu_Source = '" + SqlText(selectweb) + "' and f.Fake_Content like '%"
                               + SqlText(condition)
                               + "%')z )w";
                    break;
                case "河南省网络辟谣平台_DFI":
                case "中国互联网联合辟谣平台_DFI":
                case "河北网络辟谣平台_DFI":
                case "北京市网站联合辟谣平台_DFI":
                case "上海辟谣_DFI":
                case "浙江媒体网站联合辟谣平台_DFI":
                case "青岛市网上辟谣平台_DFI":
                case "内蒙古新闻网辟谣网站_DFI":
                case "温州辟谣举报网_DFI":
                case "四川互联网联合辟谣_DFI":
                    // Gives the same count as the case above once the _DFI suffix is removed.
                    strSql = "select count(1) from(SELECT * FROM (select * from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='' and f.Fabu_Source = '" + SqlText(selectweb.Split('_')[0]) + "' and f.Fake_Content like '%"
                              + SqlText(condition)
                              + "%')z )w";
                    break;
                case "所有网站":
                    // Counts the union of the three 30-day sources after the text filter, with the
                    // same Fake_Flag rule as the page query. The post part keeps at most 200 rows
                    // and uses a fixed link. Its columns only need to line up with the other union
                    // branches, since only the row total is read.
                    strSql = "select count(1)from ( SELECT * FROM ( select [release_source],[release_time],[check_flag] ,[original_link],[content_check] from Image_Text_Check  where release_time>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "'" +
                        "  union all" +
                        "(SELECT top 200 '晒科网'as release_source,a.ReleaseTime as release_time,check_flag,'www.postboard.example' as original_link, case when a.Contents like '分享内容，请在%及以上版本查看' or Contents = 'null' or Contents = '' then s.ShareTitle else a.Contents end as content_check FROM [tb_Dynamic] a left join tb_DynamicShare s on a.DynamicId = s.DynamicId where   ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "' union  all select f.Fabu_Source as release_source,f.Fabu_Time as release_time,99 as check_flag,f.Fake_Url as original_link,f.Fake_Content as content_check from  WELMETIA_FakeInfo f where  cast(f.Fake_Content as varchar(max)) !='' and f.Fake_Flag!=2  and f.Fabu_Time>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "') )p  where p.content_check like '%"
                        + SqlText(condition)
                        + "%' )b";
                    break;

                case "所有网站_DFI":
                    // Gives the same total as the case above, with Fakedetec_model in place of
                    // check_flag, which does not change the number of rows.
                    strSql = "select count(1)from ( SELECT * FROM ( select [release_source],[release_time],[Fakedetec_model] ,[original_link],[content_check] from Image_Text_Check  where release_time>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "'" +
                        "  union all" +
                        "(SELECT top 200 '晒科网'as release_source,a.ReleaseTime as release_time,Fakedetec_model,'www.postboard.example' as original_link, case when a.Contents like '分享内容，请在%及以上版本查看' or Contents = 'null' or Contents = '' then s.ShareTitle else a.Contents end as content_check FROM [tb_Dynamic] a left join tb_DynamicShare s on a.DynamicId = s.DynamicId where   ReleaseTime>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "' union  all select f.Fabu_Source as release_source,f.Fabu_Time as release_time,99 as Fakedetec_model,f.Fake_Url as original_link,f.Fake_Content as content_check from  WELMETIA_FakeInfo f where  cast(f.Fake_Content as varchar(max)) !='' and f.Fake_Flag!=2  and f.Fabu_Time>'"
                        + DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss:fff")
                        + "') )p  where p.content_check like '%"
                        + SqlText(condition)
                        + "%' )b";
                    break;
                default:
                    // Unlisted names are counted over WELMETIA_FakeInfo without a time window, the
                    // table the matching GetData branch reads.
                    strSql = "select count(1) from( SELECT *,ROW_NUMBER() OVER(ORDER BY release_time desc) AS Num FROM (select f.Fabu_Source as release_source,f.Fabu_Time as release_time,99 as check_flag,f.Fake_Url as original_link,f.Fake_Content as content_check from  WELMETIA_FakeInfo f where cast(f.Fake_Content as varchar(max)) !='')z where release_source = '"
                               + SqlText(selectweb)
                               + "' and content_check like '%"
                               + SqlText(condition)
                               + "%')w";
                    break;
            }


            // count(1) yields one value. Convert.ToInt32 turns the returned object into the int
            // that count and GetData use.
            return Convert.ToInt32(MSSQLHelper.GetSingle(strSql));
        }
    }
}
