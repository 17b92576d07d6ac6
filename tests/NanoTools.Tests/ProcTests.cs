using NanoTools.Proc;
using NanoTools.Proc.Models;
using NanoTools.Proc.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace NanoTools.Tests
{
    //実行画面 (ProcessViewModel) と同じように ProcBase でコマンドを走らせる
    public class ProcTests
    {
        /// <summary>
        /// Reports can come in from other threads, so adding and reading both lock the list, and
        /// Messages returns a copy that later reports cannot change.
        /// </summary>
        private class RecordingProgress : IProgress<ProgressInfo>
        {
            public List<ProgressInfo> Reports { get; } = new List<ProgressInfo>();

            public List<string> Messages
            {
                get { lock (Reports) return Reports.Select(r => r.Message).ToList(); }
            }

            public void Report(ProgressInfo value)
            {
                lock (Reports) Reports.Add(value);
            }
        }

        [Fact]
        public async Task CommandsRunInOrderAndTheirOutputAndStatusReachProgressAndLog()
        {
            // The marker puts this run's log apart from logs of other runs, so the Single below
            // finds exactly one file.
            var marker = Guid.NewGuid().ToString("N");
            var progress = new RecordingProgress();
            // The second command writes to stderr and exits with 3, which must still be reported
            // and must not stop the third command.
            var dat = new CommonDat { Commands = new[] { "echo one " + marker, "echo two >&2; exit 3", "echo \"three\"" } };

            await new ProcBase(progress, dat).ProcessStart();

            // Each command gives its "$ " line, then its output, then its exit status, in command
            // order.
            var expected = new[] {
                "$ echo one " + marker, "one " + marker, "exit status: 0",
                "$ echo two >&2; exit 3", "two", "exit status: 3",
                "$ echo \"three\"", "three", "exit status: 0" };
            Assert.Equal(expected, progress.Messages);
            Assert.Equal(1.0, progress.Reports.Last().Value);

            var log = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"))
                .Single(f => File.ReadAllText(f).Contains(marker));
            // The log file holds exactly the same lines as the progress messages.
            Assert.Equal(expected, File.ReadAllLines(log));
            File.Delete(log);
        }

        [Fact]
        public async Task CancelStopsEverythingTheRunningCommandStartedAndTheRun()
        {
            var file = Path.Combine(Path.GetTempPath(), "nanotools-tests-" + Guid.NewGuid().ToString("N"));
            // The random suffix makes the command line unique, so pgrep -fx below can match only
            // this test's sleep.
            var sleep = "sleep 30." + new Random().Next(100000, 999999); //このテストだけのプロセス
            var step = sleep + " > " + file + "; echo after";
            var progress = new RecordingProgress();
            var proc = new ProcBase(progress, new CommonDat { Commands = new[] { step, "echo never" } });

            var run = proc.ProcessStart();
            while (!File.Exists(file)) await Task.Delay(10);
            proc.cancellationTokenSource.Cancel(false);

            // The run must end within 5 s, long before the 30 s sleep would finish by itself.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(5000)));
            await run;
            Assert.Equal("Cancelled.", progress.Messages.Last());
            Assert.DoesNotContain("after", progress.Messages);
            Assert.DoesNotContain("$ echo never", progress.Messages);
            // An exact full-command match that prints nothing means the sleep was killed along
            // with the shell.
            Assert.Equal("", ExecuteProc.ExecCommandPlain("pgrep -fx '" + sleep + "'", null));
            File.Delete(file);
            // This run has no marker, so its log is found by the echoed step line.
            File.Delete(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"))
                .Single(f => File.ReadAllText(f).Contains("$ " + step)));
        }

        /// <summary>
        /// A drive letter in either case becomes /mnt/ plus the lowercase letter, backslashes
        /// become slashes, and spaces are kept.
        /// </summary>
        [Theory]
        [InlineData(@"C:\Users\me\run1", "/mnt/c/Users/me/run1")]
        [InlineData(@"d:\data set\a.fastq", "/mnt/d/data set/a.fastq")]
        [InlineData("/home/me/a.fastq", "/home/me/a.fastq")]
        [InlineData(@"\home\me\snpEff\data", "/home/me/snpEff/data")]
        public void WindowsPath2LinuxPathMovesDrivesUnderMnt(string windowsPath, string linuxPath)
        {
            Assert.Equal(linuxPath, ExecuteProc.WindowsPath2LinuxPath(windowsPath));
        }

        [Fact]
        public void FastqNameModifyNamesPorechopOutputAfterItsFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "nanotools-tests-" + Guid.NewGuid().ToString("N"), "run1");
            Directory.CreateDirectory(dir);
            try
            {
                // An empty folder and a folder that does not exist both give an empty result
                // rather than an exception.
                Assert.Empty(FastqUtil.FastqNameModify(dir));
                Assert.Empty(FastqUtil.FastqNameModify(dir + "-missing"));

                // Each file holds its own name, so a renamed file can be traced back to where it
                // came from.
                foreach (var name in new[] { "BC01.fastq", "none.fastq", "summary.txt" }) File.WriteAllText(Path.Combine(dir, name), name);
                var renamed = FastqUtil.FastqNameModify(dir);

                // Only .fastq files get the folder name and "_" as a prefix; other files keep
                // their names.
                Assert.Equal(new[] { "run1_BC01.fastq", "run1_none.fastq" }, renamed.Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal("BC01.fastq", File.ReadAllText(Path.Combine(dir, "run1_BC01.fastq")));
                Assert.Equal(new[] { "run1_BC01.fastq", "run1_none.fastq", "summary.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
            }
            finally
            {
                // This deletes the unique parent folder, not only run1.
                Directory.Delete(Path.GetDirectoryName(dir), true);
            }
        }
    }
}
