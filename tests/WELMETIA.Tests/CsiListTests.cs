/*
 * Checks the CSI page's lists as PageChange counts and pages them: the merged all-sites list, the
 * share-site posts, a hot list and a single rumour platform. Each test empties the tables in its
 * constructor, inserts rows, calls Getcount, and then passes that count to GetData. Every list
 * must also carry all the columns in LoadColumns. Missing values read back as empty strings
 * through the Column helper.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The CSI page's lists, as its loadlist and paging handlers ask PageChange for them.</summary>
    [Collection("database")]
    public class CsiListTests
    {
        /// <summary>The columns CSI.load reads from each row.</summary>
        static readonly string[] LoadColumns = { "id", "release_source", "release_time", "check_flag", "original_link", "content_check", "rgjc_answer" };

        public CsiListTests()
        {
            Db.Clear();
        }

        /// <summary>
        /// DBNull prints as an empty string, so missing values show as "".
        /// </summary>
        static string[] Column(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();

        [Fact]
        public void AllSitesMergesPostsHotListsAndRumourPlatformsNewestFirst()
        {
            // Of these six rows, the one with id 3 lacks "谣言", the one with id 2 is 40 days old,
            // and entry 8 has Fake_Flag 2. All three are expected to be dropped, which leaves
            // three rows ordered by age: one day, two days, then three days.
            Db.Insert("Image_Text_Check", "id", 1, "release_source", "知乎热榜", "release_time", Db.DaysAgo(1), "check_flag", "01", "original_link", "https://z.example/1", "content_check", "谣言甲");
            Db.Insert("tb_Dynamic", "DynamicId", 10001, "ReleaseTime", Db.DaysAgo(2), "Contents", "谣言乙", "check_flag", "0");
            Db.Insert("WELMETIA_FakeInfo", "Id", 7, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(3), "Fake_Url", "https://f.example/7", "Fake_Content", "谣言丙", "Fake_Flag", 0, "rgjc_answer", "4");
            Db.Insert("WELMETIA_FakeInfo", "Id", 8, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(3), "Fake_Content", "谣言丁", "Fake_Flag", 2);
            Db.Insert("Image_Text_Check", "id", 2, "release_source", "微博热榜", "release_time", Db.DaysAgo(40), "content_check", "谣言戊");
            Db.Insert("Image_Text_Check", "id", 3, "release_source", "微博热榜", "release_time", Db.DaysAgo(1), "content_check", "别的");

            int sqlcount = PageChange.Getcount("所有网站", "谣言");
            DataTable dt = PageChange.GetData(1, sqlcount, PageChange.count(sqlcount, 13), 13, "所有网站", "谣言");

            Assert.Equal(3, sqlcount);
            Assert.Equal(new[] { "知乎热榜", "晒科网", "上海辟谣" }, Column(dt, "release_source"));
            Assert.All(LoadColumns, c => Assert.True(dt.Columns.Contains(c), c));
            // The post and the hot-list item have no rgjc_answer, and both are expected to show
            // "0".
            Assert.Equal(new[] { "0", "0", "4" }, Column(dt, "rgjc_answer"));
            Assert.EndsWith("dynamicinfo.aspx?id=10001", dt.Rows[1]["original_link"].ToString());
        }

        [Fact]
        public void ShaikewangLastPageEndsAtTheCountedRows()
        {
            // Post 10001 has the text "null" and a share row, so the list is expected to show the
            // share's title and URL in its place.
            Db.Insert("tb_Dynamic", "DynamicId", 10001, "ReleaseTime", Db.DaysAgo(1), "Contents", "null", "check_flag", "00");
            Db.Insert("tb_DynamicShare", "DynamicId", 10001, "ShareUrl", "https://share.example/10001", "ShareTitle", "分享标题");
            for (int i = 2; i <= 16; i++)
                Db.Insert("tb_Dynamic", "DynamicId", 10000 + i, "ReleaseTime", Db.DaysAgo(i), "Contents", "帖子" + i, "check_flag", "00");

            // counted when there were 15 posts: the last page still ends at row 15
            DataTable last = PageChange.GetData(2, 15, 2, 13, "晒科网");
            DataTable first = PageChange.GetData(1, 15, 2, 13, "晒科网");

            Assert.Equal(16, PageChange.Getcount("晒科网"));
            // a keyword found only in a placeholder post's share title is counted as it is listed
            Assert.Equal(1, PageChange.Getcount("晒科网", "分享"));
            Assert.Equal(1, PageChange.Getcount("所有网站", "分享"));
            Assert.Equal(new[] { "帖子14", "帖子15" }, Column(last, "content_check"));
            Assert.Equal("分享标题", first.Rows[0]["content_check"]);
            Assert.Equal("https://share.example/10001", first.Rows[0]["original_link"]);
            Assert.All(LoadColumns, c => Assert.True(first.Columns.Contains(c), c));
        }

        [Fact]
        public void HotListKeepsItsOwnSourceForNinetyDaysAndSearchesWithAQuote()
        {
            // Only id 1 fits: id 2 is older than 90 days, id 3 is from another hot list, and id 4
            // lacks the keyword. The apostrophe in "it's" must survive inside the search.
            Db.Insert("Image_Text_Check", "id", 1, "release_source", "知乎热榜", "release_time", Db.DaysAgo(60), "check_flag", "1", "original_link", "https://z.example/1", "content_check", "it's 热点");
            Db.Insert("Image_Text_Check", "id", 2, "release_source", "知乎热榜", "release_time", Db.DaysAgo(100), "content_check", "it's 旧闻");
            Db.Insert("Image_Text_Check", "id", 3, "release_source", "微博热榜", "release_time", Db.DaysAgo(1), "content_check", "it's 微博");
            Db.Insert("Image_Text_Check", "id", 4, "release_source", "知乎热榜", "release_time", Db.DaysAgo(1), "content_check", "无关");

            int sqlcount = PageChange.Getcount("知乎热榜", "it's");
            DataTable dt = PageChange.GetData(1, sqlcount, 1, 13, "知乎热榜", "it's");

            Assert.Equal(1, sqlcount);
            Assert.Equal(new[] { "1" }, Column(dt, "id"));
            Assert.All(LoadColumns, c => Assert.True(dt.Columns.Contains(c), c));
        }

        [Fact]
        public void RumourPlatformListsAllItsNonEmptyEntries()
        {
            // Entry 1 is 400 days old and has Fake_Flag 2, yet it is expected in this list. Entry
            // 2 is expected to be dropped for its empty content, and entry 3 belongs to another
            // platform.
            Db.Insert("WELMETIA_FakeInfo", "Id", 1, "Fabu_Source", "河南省网络辟谣平台", "Fabu_Time", Db.DaysAgo(400), "Fake_Url", "https://h.example/1", "Fake_Content", "辟谣一", "Fake_Flag", 2);
            Db.Insert("WELMETIA_FakeInfo", "Id", 2, "Fabu_Source", "河南省网络辟谣平台", "Fabu_Time", Db.DaysAgo(1), "Fake_Content", "", "Fake_Flag", 0);
            Db.Insert("WELMETIA_FakeInfo", "Id", 3, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(1), "Fake_Content", "辟谣三", "Fake_Flag", 0);

            int sqlcount = PageChange.Getcount("河南省网络辟谣平台");
            DataTable dt = PageChange.GetData(1, sqlcount, 1, 13, "河南省网络辟谣平台");

            Assert.Equal(1, sqlcount);
            Assert.Equal(new[] { "辟谣一" }, Column(dt, "content_check"));
            Assert.All(LoadColumns, c => Assert.True(dt.Columns.Contains(c), c));
        }
    }
}
