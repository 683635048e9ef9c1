/*
 * Checks that getKeyWordsList returns the ten newest keywords, newest first.
 */
using System.Linq;
using WELMETIA.Service.UserServiceImpl;
using Xunit;

namespace WELMETIA.Tests
{
    /// <summary>The ten keyword buttons of the WordImg page.</summary>
    [Collection("database")]
    public class WordImgTests
    {
        [Fact]
        public void KeywordsAreTheNewestTen()
        {
            Db.Clear();
            // The expected list keeps keywords 1 to 10 in rising order and drops 11 and 12, the
            // two with the largest DaysAgo argument.
            for (int i = 12; i >= 1; i--)
                Db.Insert("tb_Word_Social", "keyword", "词" + i, "wordTime", Db.DaysAgo(i));

            Assert.Equal(Enumerable.Range(1, 10).Select(i => "词" + i), new WordImgServiceImpl().getKeyWordsList());
        }
    }
}
