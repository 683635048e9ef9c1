/*
 * Checks PageChange paging. count turns a row total and a page size into a page count, and next
 * and pre move one page but stay between the first and the last page. A source with no rows gives
 * zero rows and zero pages.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The paging rules every list rests on.</summary>
    [Collection("database")]
    public class PagingTests
    {
        public PagingTests()
        {
            Db.Clear();
        }

        static string[] Contents(DataTable dt) => dt.Rows.Cast<DataRow>().Select(r => r["content_check"].ToString()).ToArray();

        [Fact]
        public void NextAndPreStayBetweenTheFirstAndTheLastPage()
        {
            // Fifteen items at 13 per page give two pages: items 1 to 13 on the first, and items
            // 14 and 15 on the second.
            for (int i = 1; i <= 15; i++)
                Db.Insert("WELMETIA_FakeInfo", "Id", i, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(i), "Fake_Content", "条目" + i, "Fake_Flag", 0);
            int pagecount = PageChange.count(15, 13);

            DataTable second = PageChange.next(1, 15, pagecount, 13, "上海辟谣");
            // next from the last page returns that last page again, not an empty table; likewise
            // pre from page 1 returns page 1.
            DataTable stillLast = PageChange.next(2, 15, pagecount, 13, "上海辟谣");
            DataTable stillFirst = PageChange.pre(1, 15, pagecount, 13, "上海辟谣");
            DataTable back = PageChange.pre(2, 15, pagecount, 13, "上海辟谣");

            Assert.Equal(2, pagecount);
            Assert.Equal(new[] { "条目14", "条目15" }, Contents(second));
            Assert.Equal(Contents(second), Contents(stillLast));
            Assert.Equal(13, stillFirst.Rows.Count);
            Assert.Equal("条目1", stillFirst.Rows[0]["content_check"]);
            Assert.Equal(Contents(stillFirst), Contents(back));
        }

        [Fact]
        public void NoRowsGiveNoPages()
        {
            Assert.Equal(0, PageChange.Getcount("上海辟谣"));
            Assert.Equal(0, PageChange.count(0, 13));
            // An exact multiple adds no page: 13 rows give 1 page, and 0 rows give 0.
            Assert.Equal(1, PageChange.count(13, 13));
        }
    }
}
