/*
 * Checks the DFI page's lists, whose sources end in "_DFI", for how they report the fake-detection
 * columns. A post, a hot-list item and a rumour-platform entry are each inserted, with or without
 * a Fakedetec_model value. The tests expect a missing model value to read as -1 in the all-sites
 * list and as 0 in the single-site lists. A rumour platform keeps its stored value. Each test
 * empties the tables first.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The DFI page's lists: the _DFI names give the detection columns.</summary>
    [Collection("database")]
    public class DfiListTests
    {
        /// <summary>The columns DFI.load reads from each row.</summary>
        static readonly string[] LoadColumns = { "id", "release_source", "release_time", "Fakedetec_model", "original_link", "content_check", "Fakedetec_annotation1" };

        public DfiListTests()
        {
            Db.Clear();
        }

        /// <summary>
        /// Fetches the first page with the page count from count(sqlcount, 13), and checks that the
        /// rows returned equal the count and that every column DFI.load reads is present.
        /// </summary>
        static DataTable List(string source, string keyword = "")
        {
            int sqlcount = PageChange.Getcount(source, keyword);
            DataTable dt = PageChange.GetData(1, sqlcount, PageChange.count(sqlcount, 13), 13, source, keyword);
            Assert.Equal(sqlcount, dt.Rows.Count);
            Assert.All(LoadColumns, c => Assert.True(dt.Columns.Contains(c), c));
            return dt;
        }

        static string[] Column(DataTable dt, string name) => dt.Rows.Cast<DataRow>().Select(r => r[name].ToString()).ToArray();

        [Fact]
        public void AllSitesShowsUncheckedItemsAsMinusOne()
        {
            // The hot-list item has no model value, the post has 1 and the rumour entry has 0.
            // Newest first, this gives -1, 1, 0 in the all-sites list, and only the post shows an
            // annotation.
            Db.Insert("Image_Text_Check", "id", 1, "release_source", "知乎热榜", "release_time", Db.DaysAgo(1), "content_check", "虚假甲");
            Db.Insert("tb_Dynamic", "DynamicId", 10001, "ReleaseTime", Db.DaysAgo(2), "Contents", "虚假乙", "Fakedetec_model", 1, "Fakedetec_annotation1", "4");
            Db.Insert("WELMETIA_FakeInfo", "Id", 7, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(3), "Fake_Content", "虚假丙", "Fake_Flag", 0, "Fakedetec_model", 0);

            DataTable dt = List("所有网站_DFI", "虚假");

            Assert.Equal(new[] { "-1", "1", "0" }, Column(dt, "Fakedetec_model"));
            Assert.Equal(new[] { "", "4", "" }, Column(dt, "Fakedetec_annotation1"));
        }

        [Fact]
        public void SingleSitesShowUncheckedItemsAsZero()
        {
            // The post has no model value and is expected to read 0. In the hot list, id 1 with
            // model 1 comes before the older id 2, which has none and reads 0.
            Db.Insert("tb_Dynamic", "DynamicId", 10001, "ReleaseTime", Db.DaysAgo(1), "Contents", "帖子");
            Db.Insert("Image_Text_Check", "id", 1, "release_source", "知乎热榜", "release_time", Db.DaysAgo(1), "content_check", "热点", "Fakedetec_model", 1);
            Db.Insert("Image_Text_Check", "id", 2, "release_source", "知乎热榜", "release_time", Db.DaysAgo(2), "content_check", "热点二");

            Assert.Equal(new[] { "0" }, Column(List("晒科网_DFI"), "Fakedetec_model"));
            Assert.Equal(new[] { "1", "0" }, Column(List("知乎热榜_DFI", "热点"), "Fakedetec_model"));
        }

        [Fact]
        public void RumourPlatformKeepsItsModelResult()
        {
            // Entry 1 is 200 days old and still expected, and the Shanghai entry must not show
            // under the Wenzhou platform.
            Db.Insert("WELMETIA_FakeInfo", "Id", 1, "Fabu_Source", "温州辟谣举报网", "Fabu_Time", Db.DaysAgo(200), "Fake_Content", "辟谣", "Fake_Flag", 0, "Fakedetec_model", 1, "Fakedetec_annotation1", "1");
            Db.Insert("WELMETIA_FakeInfo", "Id", 2, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(1), "Fake_Content", "辟谣", "Fake_Flag", 0);

            DataTable dt = List("温州辟谣举报网_DFI");

            Assert.Equal(new[] { "1" }, Column(dt, "Fakedetec_model"));
            Assert.Equal(new[] { "1" }, Column(dt, "Fakedetec_annotation1"));
        }
    }
}
