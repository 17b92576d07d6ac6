using NanoTools.ViewModels;
using System.Linq;
using Xunit;

namespace NanoTools.Tests
{
    //snpEff のデータベースをダウンロードする画面 (data/snpeff.databases.txt を読む。テストはプログラムのフォルダで走る)
    public class SnpEffDownloadTests
    {
        [Fact]
        public void TypingNarrowsTheListAndEnablesTheDownloadOnlyForAnExactName()
        {
            var window = new SnpEffDownloadViewModel();
            var all = window.SnpEffDbList.Count;
            Assert.Contains(window.SnpEffDbList, d => d.Genome == "GRCh38.86");
            Assert.False(window.IsExecuteEnable);

            window.SnpEffDatabaseName = "GRCh";
            Assert.Equal(new[] { "GRCh37.75", "GRCh38.86" }, window.SnpEffDbList.Select(d => d.Genome));
            Assert.False(window.IsExecuteEnable);

            window.SnpEffDatabaseName = "grcm";
            Assert.Equal(new[] { "GRCm38.86" }, window.SnpEffDbList.Select(d => d.Genome));

            window.SelectSnpEffName = window.SnpEffDbList.Single();
            Assert.Equal("GRCm38.86", window.SnpEffDatabaseName);
            Assert.True(window.IsExecuteEnable);

            window.ClearCommand.Execute(null);
            Assert.Equal(all, window.SnpEffDbList.Count);
            Assert.False(window.IsExecuteEnable);
        }
    }
}
