/*
 * Checks the ISC, WUC and IdentifyBots lists that PageChange builds over the user table. The
 * constructor adds four users, and only ids 1 and 2 are expected to be listed: user 3 has an empty
 * registerTime and user 4 has jihuostate 0. Each test adds rows for spread, predictions or
 * activity and checks the per-user columns, with id 2 before id 1. The IdentifyBots test also
 * stores a manual label through IdentifyBotServiceImpl and reads the list again to see it.
 */
using System.Data;
using WELMETIA.Service.UserServiceImpl;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The ISC, WUC and IdentifyBots user lists: activated, registered users, newest id first.</summary>
    [Collection("database")]
    public class UserListTests
    {
        public UserListTests()
        {
            Db.Clear();
            Db.Insert("tb_userinfo", "UserId", 1, "UserName", "甲", "Email", "a@x.example", "RegPhone", "13800000001", "registerTime", "2026-01-01", "jihuostate", 1);
            Db.Insert("tb_userinfo", "UserId", 2, "UserName", "乙", "Email", "b@x.example", "RegPhone", "13800000002", "registerTime", "2026-01-02", "jihuostate", 1);
            Db.Insert("tb_userinfo", "UserId", 3, "UserName", "丙", "registerTime", "", "jihuostate", 1);
            Db.Insert("tb_userinfo", "UserId", 4, "UserName", "丁", "registerTime", "2026-01-04", "jihuostate", 0);
        }

        static DataTable List(string name)
        {
            // Getcount must give 2, so the two excluded users are left out of the count as well as
            // the rows; with 2 rows and a page size of 13 the list has one page.
            int sqlcount = PageChange.Getcount(name);
            Assert.Equal(2, sqlcount);
            return PageChange.GetData(1, sqlcount, PageChange.count(sqlcount, 13), 13, name);
        }

        [Fact]
        public void IscShowsTheSpreadOfEachUser()
        {
            // Only user 2 gets a spread row, a tagged post and a like, while user 1's only post
            // has Tag 0 and no like, so row 0 shows nonzero active and notice values and row 1
            // shows zeros.
            Db.Insert("[chuanbo$$]", "id", 2, "isCross", 1, "level", 3);
            Db.Insert("tb_Dynamic", "DynamicId", 1, "UserId", 2, "Tag", 3, "ReleaseTime", Db.DaysAgo(1));
            Db.Insert("tb_Dynamic", "DynamicId", 2, "UserId", 1, "Tag", 0, "ReleaseTime", Db.DaysAgo(1));
            Db.Insert("tb_DynamicLike", "DynamicId", 1, "UserId", 2);

            DataTable dt = List("ISC");

            Assert.Equal("乙", dt.Rows[0]["UserName"]);
            Assert.Equal("3", dt.Rows[0]["level"].ToString());
            Assert.Equal("1", dt.Rows[0]["isCross"].ToString());
            Assert.NotEqual("0", dt.Rows[0]["active"].ToString());
            Assert.NotEqual("0", dt.Rows[0]["notice"].ToString());
            Assert.Equal("甲", dt.Rows[1]["UserName"]);
            Assert.Equal("0", dt.Rows[1]["active"].ToString());
            Assert.Equal("0", dt.Rows[1]["notice"].ToString());
            Assert.Equal("a@x.example", dt.Rows[1]["Email"]);
        }

        [Fact]
        public void WucShowsThePredictionWhereThereIsOne()
        {
            // Only user 2 has a prediction, yet user 1 is still listed with an empty
            // predict_score, so users without a prediction are kept.
            Db.Insert("[output_data$$]", "ID", 2, "predict_score", 0.87, "predict_result", 1);

            DataTable dt = List("WUC");

            Assert.Equal("2", dt.Rows[0]["UserId"].ToString());
            // The score is compared to six decimal places because it comes back as a double.
            Assert.Equal(0.87, (double)dt.Rows[0]["predict_score"], 6);
            Assert.Equal("1", dt.Rows[0]["predict_result"].ToString());
            Assert.Equal("", dt.Rows[1]["predict_score"].ToString());
            Assert.Equal("13800000001", dt.Rows[1]["RegPhone"]);
        }

        [Fact]
        public void IdentifyBotsCountsActivityAndKeepsTheManualLabel()
        {
            Db.Insert("tb_Dynamic", "DynamicId", 1, "UserId", 2, "ReleaseTime", Db.DaysAgo(1));
            Db.Insert("tb_Dynamic", "DynamicId", 2, "UserId", 2, "ReleaseTime", Db.DaysAgo(2));
            Db.Insert("tb_DynamicComment", "DynamicId", 1, "UserId", 2);
            Db.Insert("tb_Friend", "UserID", 2);

            DataRow row = List("IdentifyBots").Rows[0];
            // The label update runs after row was read, so row still holds the old label and the
            // fresh List call below shows the new one.
            int updated = new IdentifyBotServiceImpl().Update_Sky_rgjc(new identifybotlist { UserId = "2", rgjc = "1" });

            // User 2 has two posts, one comment and one friend row but no like, giving counts of
            // 2, 0, 1 and 1.
            Assert.Equal("2", row["postcount"].ToString());
            Assert.Equal("0", row["likecount"].ToString());
            Assert.Equal("1", row["commentnum"].ToString());
            Assert.Equal("1", row["friendnum"].ToString());
            Assert.Equal("0", row["rgjc"]);
            Assert.Equal(1, updated);
            Assert.Equal("1", List("IdentifyBots").Rows[0]["rgjc"]);
        }
    }
}
