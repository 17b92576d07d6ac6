/*
 * Collects options for converting FAST5 reads to FASTQ with poretools and, when
 * dat.IsNanoporeIndex is set, for splitting each FASTQ with porechop. Read type and quality come
 * from fixed drop-down lists, while the length and time limits are free text checked for integers.
 * SetParameterImplement copies every option into the shared dat. ProcExecuteImplement sets the
 * fastq output folder, builds dat.Commands and dat.SeparatedFastqDirFullpaths, then switches to
 * ProcessView, which runs the commands and later reads the split folders.
 */
using NanoTools.Proc;
using NanoTools.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using NanoTools.ViewModels.Common;

namespace NanoTools.ViewModels
{
    class PoretoolsViewModel : ViewModelBase
    {
        /// <summary>
        /// The empty first entry stands for no read-type filter and is the initial selection.
        /// </summary>
        private const string TypeNone = "";
        private const string TypeBest = "best";
        private const string TypeAll = "all";
        private const string TypeFwd = "fwd";
        private const string TypeRev = "rev";
        private const string Type2d = "2D";

        private ObservableCollection<string> type;
        public ObservableCollection<string> Type { get { return type; } set { SetProperty(ref type, value); } }

        /// <summary>
        /// Same pattern for quality: an empty string means no quality filter.
        /// </summary>
        private const string QualityNone = "";
        private const string QualityHigh = "high-quality";

        private ObservableCollection<string> quality;
        public ObservableCollection<string> Quality { get { return quality; } set { SetProperty(ref quality, value); } }

        private string selectedQuality;
        public string SelectedQuality { get { return selectedQuality; } set { SetProperty(ref selectedQuality, value); } }
        
        private const string MinLengthName = nameof(MinLength);
        private string minLength;
        public string MinLength { get { return minLength; } set { SetProperty(ref minLength, value, MinLengthName); } }

        private const string MaxLengthName = nameof(MaxLength);
        private string maxLength;
        public string MaxLength { get { return maxLength; } set { SetProperty(ref maxLength, value, MaxLengthName); } }

        private const string StartTimeName = nameof(StartTime);
        private string startTime;
        public string  StartTime { get { return startTime; } set { SetProperty(ref startTime, value, StartTimeName); } }

        private const string EndTimeName = nameof(EndTime);
        private string endTime;
        public string EndTime { get { return endTime; } set { SetProperty(ref endTime, value, EndTimeName); } }

        public DelegateCommand PoretoolsNextCommand { get; }
        public DelegateCommand PoretoolsBackCommand { get; }

        public PoretoolsViewModel()
        {
            PoretoolsBackCommand = BackCommand;
            PoretoolsNextCommand = ExecuteCommand;

            // The backing fields are assigned directly, so no change notification is raised during
            // construction.
            type = new ObservableCollection<string>()
            {
                TypeNone,
                TypeBest,
                TypeAll,
                TypeFwd,
                TypeRev,
                Type2d
            };
            selectedType = TypeNone;

            quality = new ObservableCollection<string>()
            {
                QualityNone,
                QualityHigh
            };
            selectedQuality = QualityNone;
        }

        /// <summary>
        /// All four numeric fields share one rule and are checked independently, so each keeps its
        /// own error entry.
        /// </summary>
        public override void CheckParameterImplement()
        {
            PoretoolsValidateProperty(MinLengthName, MinLength);
            PoretoolsValidateProperty(MaxLengthName, MaxLength);
            PoretoolsValidateProperty(StartTimeName, StartTime);
            PoretoolsValidateProperty(EndTimeName, EndTime);
        }

        public override void SetParameterImplement()
        {
            dat.PoretoolsQuality = selectedQuality;
            dat.PoretoolsType = selectedType;
            dat.PoretoolsMinLength = minLength;
            dat.PoretoolsMaxLength = maxLength;
            dat.PoretoolsStartTime = startTime;
            dat.PoretoolsEndTime = endTime;
    }

        protected void PoretoolsValidateProperty(string propertyName, Object value)
        {
            switch (propertyName)
            {
                case MinLengthName:
                case MaxLengthName:
                case StartTimeName:
                case EndTimeName:
                    // Null or blank input means the limit is unset and clears any earlier error.
                    // Otherwise only whole numbers pass, so "500" and "-1" are accepted while
                    // "1.5" or "5e2" are flagged.
                    var svalue = value != null ? value.ToString().Trim() : null;
                    if (string.IsNullOrWhiteSpace(svalue))
                    {
                        RemoveError(propertyName);
                        break;
                    }
                    int intvalue;
                    if (!int.TryParse(svalue, out intvalue))
                    {
                        AddError(propertyName, "Not numeric value. ");
                        break;
                    }
                    RemoveError(propertyName);
                    break;

            }
        }

        public override void ProcExecuteImplement()
        {
            dat.IsConvert = true;
            dat.ProcViewConvertCommands = "Program: poretools ";
            // Must precede BatchProcess, which derives every output path from it.
            dat.OutDirectory = Path.Combine(SaveDir, "fastq");
            BatchProcess();
            NextView("ProcessView");
        }
        /// <summary>
        /// For each FAST5 entry, one poretools command writes
        /// &lt;OutDirectory&gt;/&lt;name&gt;.fastq. With nanopore indexing on, a porechop command
        /// follows that reads this FASTQ and writes into &lt;OutDirectory&gt;/&lt;name&gt;, so run1
        /// yields fastq/run1.fastq and the folder fastq/run1.
        /// </summary>
        protected void BatchProcess()
        {
            var commands = new List<string>();
            var separateFastqDirs = new List<string>();
            foreach (var fast5 in dat.Fast5Fullpaths)
            {
                var fastqFullPath = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                                                dat.OutDirectory, Path.GetFileNameWithoutExtension(fast5)+".fastq"));
                commands.Add(PoretoolsCommandArgsString(Fast5DirectoryCommandLinuxStr(fast5), fastqFullPath));

                if (dat.IsNanoporeIndex)
                {
                    var fastqDir = Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(fast5));
                    var fastqDirLinux = ExecuteProc.WindowsPath2LinuxPath(fastqDir);
                    // Created on the Windows side now, before any command runs, so the folder
                    // exists when porechop writes into it.
                    if (!Directory.Exists(fastqDir)) Directory.CreateDirectory(fastqDir);
                    // The Windows paths are kept so ProcessViewModel can scan these folders after
                    // the commands finish and feed their FASTQs to later steps.
                    separateFastqDirs.Add(fastqDir);
                    commands.Add(PorechopCommandArgsString(fastqFullPath, fastqDirLinux));
                }
            }
            dat.Commands = commands.ToArray();
            dat.SeparatedFastqDirFullpaths = separateFastqDirs.ToArray();
        }


        public override void OnloadViewImplement()
        {

        }

        public override string BackViewName()
        {
            if (dat.IsFlow) return WorkFlowBackView();
            else return nameof(ConvertFileSelectView);
        }

    }
}
