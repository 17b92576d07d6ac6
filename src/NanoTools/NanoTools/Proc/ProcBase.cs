/*
 * Runs the shared command list on a worker thread, one command at a time. Each command, every
 * output line and each exit status go both to the progress sink and to a new timestamped log file.
 * Cancellation is checked between commands and is also passed into each execution.
 */
using NanoTools.Proc.Models;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace NanoTools.Proc
{
    //dat.Commands を順に実行し、コマンド・出力・終了ステータスを画面とログファイルに送る
    public class ProcBase
    {
        /// <summary>
        /// Once cancelled it stays cancelled, so a later ProcessStart on the same instance runs no
        /// command.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        private readonly IProgress<ProgressInfo> progress;
        private readonly CommonDat dat;

        public ProcBase(IProgress<ProgressInfo> progress, CommonDat dat)
        {
            this.progress = progress;
            this.dat = dat;
        }

        public Task ProcessStart()
        {
            var token = cancellationTokenSource.Token;
            return Task.Run(() =>
            {
                //実行ごとのログはプログラムの横の logs に書く
                var logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                Directory.CreateDirectory(logDir);
                using (var log = new StreamWriter(Path.Combine(logDir, DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".log")))
                {
                    var commands = dat.Commands;
                    for (int i = 0; i < commands.Length && !token.IsCancellationRequested; i++)
                    {
                        // Share finished before this command: with 4 commands, the third reports
                        // 0.5 for its lines, then 0.75 with its exit status.
                        double done = (double)i / commands.Length;
                        Report(log, done, "$ " + commands[i]);
                        var status = ExecuteProc.ExecCommand(commands[i], line => Report(log, done, line), token);
                        // A non-zero status does not stop the loop.
                        Report(log, (double)(i + 1) / commands.Length, "exit status: " + status);
                    }
                    if (token.IsCancellationRequested) Report(log, 1, "Cancelled.");
                }
            });
        }

        private void Report(StreamWriter log, double value, string message)
        {
            log.WriteLine(message);
            progress.Report(new ProgressInfo { Value = value, Message = message });
        }
    }
}
