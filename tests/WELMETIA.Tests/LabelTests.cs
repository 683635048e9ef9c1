/*
 * Checks that the CSI and DFI label services write a manual label into the table behind each
 * item's source, and that PageChange.GetData then shows it. CSI labels appear in rgjc_answer, and
 * DFI labels appear in Fakedetec_annotation1 under the source name with a _DFI suffix. A third
 * test reads a video item's check value and file path through the CSI, DFI and key-frame services.
 * Every test starts from the three items the constructor adds, one per source table.
 */
using WELMETIA.Service;
using WELMETIA.Service.UserServiceImpl;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>Manual labels from the CSI and DFI label combos, and the video results they show.</summary>
    [Collection("database")]
    public class LabelTests
    {
        public LabelTests()
        {
            Db.Clear();
            Db.Insert("tb_Dynamic", "DynamicId", 10001, "ReleaseTime", Db.DaysAgo(1), "Contents", "帖子");
            Db.Insert("Image_Text_Check", "id", 5, "release_source", "知乎热榜", "release_time", Db.DaysAgo(1), "content_check", "热点");
            Db.Insert("WELMETIA_FakeInfo", "Id", 7, "Fabu_Source", "上海辟谣", "Fabu_Time", Db.DaysAgo(1), "Fake_Content", "辟谣", "Fake_Flag", 0);
        }

        /// <summary>
        /// Reads row 0 of page 1 for a source, with a total of 1 row and a page size of 13, so it
        /// relies on a single item sitting behind each source.
        /// </summary>
        static object Shown(string source, string column) => PageChange.GetData(1, 1, 1, 13, source).Rows[0][column];

        [Fact]
        public void CsiLabelIsStoredInTheTableOfItsSource()
        {
            CSIService service = new CSIServiceImpl();

            // Each update is expected to return 1, which needs its id to match the one item added
            // for that source: 10001, 5 and 7.
            Assert.Equal(1, service.Update_Sky_RgjcAnswer(new listInfo { Id = 10001, Rgjc_Answer = "1" }));
            Assert.Equal(1, service.Update_WbrsEtc_RgjcAnswer(new listInfo { Id = 5, Rgjc_Answer = "2" }));
            Assert.Equal(1, service.Update_Pypt_RgjcAnswer(new listInfo { Id = 7, Rgjc_Answer = "4" }));

            // Labels are written and read back as strings, so the values are compared as text.
            Assert.Equal("1", Shown("晒科网", "rgjc_answer"));
            Assert.Equal("2", Shown("知乎热榜", "rgjc_answer"));
            Assert.Equal("4", Shown("上海辟谣", "rgjc_answer"));
        }

        [Fact]
        public void DfiLabelIsStoredAsTheAnnotation()
        {
            DFIService service = new DFIServiceImpl();

            Assert.Equal(1, service.Update_Sky_RgjcAnswer_DFI(new listInfo { Id = 10001, Rgjc_Answer = "4" }));
            Assert.Equal(1, service.Update_WbrsEtc_RgjcAnswer_DFI(new listInfo { Id = 5, Rgjc_Answer = "0" }));
            Assert.Equal(1, service.Update_Pypt_RgjcAnswer_DFI(new listInfo { Id = 7, Rgjc_Answer = "4" }));

            // The same ids, read through the _DFI source names, carry the label in
            // Fakedetec_annotation1 rather than rgjc_answer.
            Assert.Equal("4", Shown("晒科网_DFI", "Fakedetec_annotation1"));
            Assert.Equal("0", Shown("知乎热榜_DFI", "Fakedetec_annotation1"));
            Assert.Equal("4", Shown("上海辟谣_DFI", "Fakedetec_annotation1"));
        }

        [Fact]
        public void VideoCheckAndKeyFrameSourceComeFromTheMusicItem()
        {
            Db.Insert("tb_MusicInfo", "MusId", 12345, "MusName", "视频", "video_check", "02", "Source", "content/videos/v12345.mp4");

            Assert.Equal("02", new CSIServiceImpl().getVideoCheck("12345"));
            Assert.Equal("02", new DFIServiceImpl().getVideoCheck_DFI("12345"));
            // An id with no matching item gives an empty string, not null.
            Assert.Equal("", new CSIServiceImpl().getVideoCheck("54321"));
            Assert.Equal("content/videos/v12345.mp4", new KeyFrameServiceImpl().getKeyFrameSourceByMusId("12345"));
        }
    }
}
