/*
 * Checks the music list and the per-item user list that GetSelviNoData returns against a database
 * emptied before each test. Each test first gets a row count from Getcount and then passes that
 * count, and count(sqlcount, 16), to GetData. Search conditions are passed as raw SQL fragments
 * that begin with "and".
 */
using System.Data;
using System.Linq;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>AlsatiaControl's music list and SelvinoUserControl's per-item ban list, through GetSelviNoData.</summary>
    [Collection("database")]
    public class AlsatiaControlTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the tables are emptied before each one.
        /// </summary>
        public AlsatiaControlTests()
        {
            Db.Clear();
        }

        [Fact]
        public void MusicListSearchesByNameWithinNinetyDays()
        {
            // Songs 100 and 101 match "的歌", but 101 is 120 days old, so only 100 should pass both
            // the search and the 90-day window.
            Db.Insert("tb_SecondInfo", "SecondId", 1, "SecondName", "流行");
            Db.Insert("tb_MusicInfo", "MusId", 100, "MusName", "夏天的歌", "updatetime2", Db.DaysAgo(1), "SecondId", 1);
            Db.Insert("tb_MusicInfo", "MusId", 101, "MusName", "冬天的歌", "updatetime2", Db.DaysAgo(120), "SecondId", 1);
            Db.Insert("tb_MusicInfo", "MusId", 102, "MusName", "夏天的诗", "updatetime2", Db.DaysAgo(2), "SecondId", 1);
            string condition = "and MusName like '%的歌%' ";

            int sqlcount = GetSelviNoData.Getcount("selvinolist", condition);
            DataTable dt = GetSelviNoData.GetData(1, sqlcount, GetSelviNoData.count(sqlcount, 16), 16, "selvinolist", 0, "0", condition);

            Assert.Equal(1, sqlcount);
            Assert.Equal("100", dt.Rows.Cast<DataRow>().Single()["MusId"].ToString());
            Assert.Equal("流行", dt.Rows[0]["SecondName"]);
            // With no search, the 120-day-old song 101 is still expected to be left out, leaving
            // songs 100 and 102.
            Assert.Equal(2, GetSelviNoData.Getcount("selvinolist"));
        }

        [Fact]
        public void UserListPutsTheUsersBannedForTheItemAndActionFirst()
        {
            for (int id = 1; id <= 3; id++)
                Db.Insert("tb_userinfo", "UserId", id, "UserName", "用户" + id, "jihuostate", 1);
            // User 4 is not activated (jihuostate 0) and is expected to be missing, so the count
            // is 3.
            Db.Insert("tb_userinfo", "UserId", 4, "UserName", "用户4", "jihuostate", 0);
            Db.Insert("tb_Mus_User", "MusId", 100, "UserId", 2, "Type", 1);
            Db.Insert("tb_Mus_User", "MusId", 100, "UserId", 3, "Type", 2);
            // The ban on user 1 is for item 200, so it must not move user 1 ahead for item 100.
            Db.Insert("tb_Mus_User", "MusId", 200, "UserId", 1, "Type", 1);

            int sqlcount = GetSelviNoData.Getcount("userlist");
            // Select with an empty filter and "Num" as the sort returns every row ordered by the
            // Num column.
            DataRow[] likes = GetSelviNoData.GetData(1, sqlcount, 1, 16, "userlist", 1, "100").Select("", "Num");
            DataRow[] comments = GetSelviNoData.GetData(1, sqlcount, 1, 16, "userlist", 2, "100").Select("", "Num");

            Assert.Equal(3, sqlcount);
            Assert.Equal(new[] { "2", "3", "1" }, likes.Select(r => r["UserId"].ToString()));
            // User 1's Type is empty because DBNull prints as "", while user 3 keeps its stored
            // Type 2 even in the list for action 1.
            Assert.Equal(new[] { "1", "2", "" }, likes.Select(r => r["Type"].ToString()));
            Assert.Equal(new[] { "3", "2", "1" }, comments.Select(r => r["UserId"].ToString()));
            Assert.Equal("2", comments[0]["Type"].ToString());

            // a search that leaves out the banned user numbers the others from 1
            string condition = "and UserName like '%3%' ";
            int found = GetSelviNoData.Getcount("userlist", condition);
            DataTable searched = GetSelviNoData.GetData(1, found, GetSelviNoData.count(found, 16), 16, "userlist", 1, "100", condition);
            Assert.Equal(new[] { "3" }, searched.Rows.Cast<DataRow>().Select(r => r["UserId"].ToString()));
        }
    }
}
