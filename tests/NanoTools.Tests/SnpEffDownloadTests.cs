/*
 * Drives SnpEffDownloadViewModel through filtering, selecting and clearing. Typed text narrows
 * SnpEffDbList regardless of case, and execution turns on only once an entry is picked from the
 * list. The CurrentDirectory collection stops xUnit from running this test in parallel with others
 * that change Environment.CurrentDirectory.
 */
using NanoTools.ViewModels;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace NanoTools.Tests
{
    //snpEff のデータベースをダウンロードする画面 (プログラムのフォルダの data/snpeff.databases.txt を読む)
    [Collection("CurrentDirectory")]
    public class SnpEffDownloadTests
    {
        [Fact]
        public void TypingNarrowsTheListAndEnablesTheDownloadOnlyForAnExactName()
        {
            var currentDirectory = Environment.CurrentDirectory;
            // The try/finally puts the directory back even if the constructor throws; the later
            // asserts need the list loaded while the current directory was elsewhere.
            Environment.CurrentDirectory = Path.GetTempPath(); //プログラムのフォルダの外から起動したとき
            SnpEffDownloadViewModel window;
            try
            {
                window = new SnpEffDownloadViewModel();
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
            var all = window.SnpEffDbList.Count;
            Assert.Contains(window.SnpEffDbList, d => d.Genome == "GRCh38.86");
            Assert.False(window.IsExecuteEnable);

            // A partial name lists both GRCh entries, but execution stays disabled.
            window.SnpEffDatabaseName = "GRCh";
            Assert.Equal(new[] { "GRCh37.75", "GRCh38.86" }, window.SnpEffDbList.Select(d => d.Genome));
            Assert.False(window.IsExecuteEnable);

            // Lower-case input still matches GRCm38.86, so the filter ignores case.
            window.SnpEffDatabaseName = "grcm";
            Assert.Equal(new[] { "GRCm38.86" }, window.SnpEffDbList.Select(d => d.Genome));

            window.SnpEffDatabaseName = "GRCm38.86"; //名前を打ち込んだだけでは一覧の選択はない
            // With no entry selected, NextExecute reports an error even though the text equals an
            // entry's name.
            window.NextExecute();
            Assert.True(window.HasErrors);

            // Selecting the single remaining entry copies its genome name into the text and
            // enables execution.
            window.SelectSnpEffName = window.SnpEffDbList.Single();
            Assert.Equal("GRCm38.86", window.SnpEffDatabaseName);
            Assert.True(window.IsExecuteEnable);
            window.CheckParameterImplement();
            Assert.False(window.HasErrors);

            // Clearing restores the full count recorded at construction and disables execution
            // again.
            window.ClearCommand.Execute(null);
            Assert.Equal(all, window.SnpEffDbList.Count);
            Assert.False(window.IsExecuteEnable);
        }
    }
}
