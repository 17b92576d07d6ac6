/*
 * Lets the user pick a snpEff genome database from a bundled list and downloads it by running
 * snpEff through Java. The full list is read once from a tab-separated data file. Typing a name
 * filters the displayed copy, and selecting an entry copies its genome back into the name, which
 * filters again. Executing locks the execute and close controls and starts the download on a
 * worker thread without awaiting it. It then reports the result in a message box and in a log that
 * grows with the newest text first.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using NanoTools.Models;
using NanoTools.Proc;
using NanoTools.ViewModels.Common;

namespace NanoTools.ViewModels
{
    class SnpEffDownloadViewModel : ViewModelBase, IAsyncLogger
    {
        /// <summary>
        /// Full list parsed from the data file. Every filter runs against it, while snpEffDbList
        /// holds what is shown.
        /// </summary>
        public List<SnpEffDatabaseInfo> _snpEffDbList;
        public List<SnpEffDatabaseInfo> snpEffDbList;
        protected string snpEffDatabaseName;
        protected SnpEffDatabaseInfo selectSnpEffName;
        protected bool isCloseEnable = true;
        protected string plainLog;

        public SnpEffDownloadViewModel()
        {
            // Each line is a genome name, optionally followed by a tab and a URL. Blank lines and
            // lines with a blank name are skipped, and a missing or blank second field leaves the
            // URL empty.
            var lines = ReadFile.File2Array(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "snpeff.databases.txt"));

            _snpEffDbList = new List<SnpEffDatabaseInfo>();
            foreach (var line in lines)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                var lineSplit = line.Split('\t');
                var name = lineSplit[0].Trim();
                var url = string.Empty;

                if (lineSplit.Length > 1 && !string.IsNullOrWhiteSpace(lineSplit[1]))
                {
                    url = lineSplit[1];
                }
                
                if (!string.IsNullOrWhiteSpace(name))
                {
                    _snpEffDbList.Add(new SnpEffDatabaseInfo(name, url));
                }
            }

            snpEffDbList = _snpEffDbList;

            IsExecuteEnable = false;
            // command
            CloseWindowCommand = new DelegateCommand(CloseWindow);
            OpenUrlCommand = new DelegateCommand(OpenUrl);
            ClearCommand = new DelegateCommand(ClearList);
        }

        
        public DelegateCommand CloseWindowCommand { get; }
        public DelegateCommand ClearCommand { get; }
        public DelegateCommand OpenUrlCommand { get; }
        public List<SnpEffDatabaseInfo> SnpEffDbList
        {
            get
            {
                return snpEffDbList;
            }
            set
            {
                SetProperty(ref snpEffDbList, value);
            }
        }
        public string SnpEffDatabaseName
        {
            get
            {
                return snpEffDatabaseName;
            }
            set
            {
                // Filtering runs only when the text actually changes.
                if (SetProperty(ref snpEffDatabaseName, value))
                {
                    SelectSnpEffDatabase(value);
                }
            }
        }
        public SnpEffDatabaseInfo SelectSnpEffName
        {
            get
            {
                return selectSnpEffName;
            }
            set
            {
                if (SetProperty(ref selectSnpEffName, value))
                {
                    // A null selection leaves the typed name as it is.
                    if (value != null)
                        SnpEffDatabaseName = value.Genome;
                }
            }
        }

        /// <summary>
        /// Shows genomes that start with the text, matched case-sensitively. If the text is not an
        /// exact genome name, it falls back to a case-insensitive substring match, so typing grch
        /// also finds GRCh entries. Execute is enabled only when the text equals a genome in the
        /// full list.
        /// </summary>
        private void SelectSnpEffDatabase(string initName)
        {
            SnpEffDbList = _snpEffDbList.FindAll(n => n.Genome.StartsWith(initName));

            IsExecuteEnable = _snpEffDbList.Exists(n => n.Genome == snpEffDatabaseName);
            if (!IsExecuteEnable)
            {
                SnpEffDbList = _snpEffDbList.FindAll(n => n.Genome.ToLower().Contains(initName.ToLower()));
                IsExecuteEnable = _snpEffDbList.Exists(n => n.Genome == snpEffDatabaseName);
            }
        }

        public string PlainLog
        {
            get { return plainLog; }
            set
            {
                // A non-blank value is placed in front of the existing log, so the newest message
                // appears at the top. A blank value replaces the log, which is how it gets
                // cleared.
                if (!string.IsNullOrWhiteSpace(value))
                    value += plainLog;
                SetProperty(ref plainLog, value);
            }
        }

        public bool IsCloseEnable
        {
            get
            {
                return isCloseEnable;
            }
            set
            {
                SetProperty(ref isCloseEnable, value);
            }
        }

        public string LogMessage
        {
            set
            {
                PlainLog = value + "\n";
            }
        }

        private void ClearList()
        {
            // Re-filters with an empty name, which shows every genome again and disables execute,
            // since no parsed name is blank.
            SnpEffDatabaseName = string.Empty;
        }

        private void CloseWindow()
        {
            // Closes every open window whose data context is this instance.
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                if (window.DataContext == this)
                    window.Close();
            }
        }

        private void OpenUrl()
        {
            Process p = new Process();
            p.StartInfo = new ProcessStartInfo("https://sourceforge.net/projects/snpeff/files/databases/v4_3/");
            p.Start();
            p.Dispose();
        }
        
        public override void CheckParameterImplement()
        {
            // Checks the selected list entry, not the typed text.
            if (selectSnpEffName == null || string.IsNullOrWhiteSpace(SelectSnpEffName.Genome))
                AddError(nameof(SelectSnpEffName),"not found database name");
            else RemoveError(nameof(SelectSnpEffName));
        }

        public override void ProcExecuteImplement()
        {
            IsExecuteEnable = false;
            IsCloseEnable = false;
            // Clears the log first, because the next non-blank assignment would otherwise be
            // placed before old output.
            PlainLog = string.Empty;
            PlainLog = "Download : " + selectSnpEffName.Genome + "\n" + "終了時にログが表示されます。" + "\n" + "ダウンロード終了までお待ちください。" + "\n";

            var commandArgs = CommandArgsString(selectSnpEffName.Genome);

            // The task is discarded, so this method returns at once while the download runs;
            // DownloadDatabase catches its own failures.
            _ = DownloadDatabase(commandArgs);
        }

        protected async Task<string> DownloadDatabase(string args)
        {
            var status = string.Empty;
            try
            {
                // Any exception from the command is caught, and its message becomes the status
                // written to the log.
                await Task.Run(() => status = ExecuteProc.ExecCommandPlain(args, null));
            }
            catch (Exception e)
            {
                status = e.Message;
            }
            // The message box blocks until it is dismissed, so the command output reaches the log
            // only afterwards.
            CallProcEnd();

            PlainLog = status;

            return status;
        }

        protected void CallProcEnd()
        {
            MessageBox.Show("処理が終了しました。",
                            "download end.");
            ClearList();
            IsCloseEnable = true;
        }

        protected string CommandArgsString(string dbName)
        {
            var toolPath = ExecuteProc.JavaPath;
            var snpEffJarPath = ExecuteProc.FindFile("snpEff.jar");

            var commands = new List<string>();
            commands.Add(toolPath);
            commands.Add("-jar");
            commands.Add(snpEffJarPath);
            commands.Add("download");
            commands.Add("-v");
            commands.Add(dbName);

            // For genome G this gives JavaPath, -jar, the snpEff.jar path, download, -v and G,
            // joined with single spaces.
            return string.Join(" ", commands);
        }

        public override void SetParameterImplement()
        {
        }

        public override void OnloadViewImplement()
        {


        }

        public override string BackViewName()
        {
            if (dat.IsFlow)
            {
                return WorkFlowBackView();
            }
            else
            {
                return nameof(Views.SnpEffView);
            }
        }
    }
}
