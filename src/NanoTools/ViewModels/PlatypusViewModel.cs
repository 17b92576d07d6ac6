/*
 * Configures the Platypus variant-calling step. MinReads and the reference FASTA are checked
 * through the base error store. SetParameterImplement copies the CPU count and MinReads into the
 * shared dat. ProcExecuteImplement writes a summary, sets the vcfs output folder, queues shell
 * commands and switches to ProcessView, which runs them.
 */
using NanoTools.Proc;
using NanoTools.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using NanoTools.ViewModels.Common;

namespace NanoTools.ViewModels
{
    class PlatypusViewModel : ViewModelBase
    {
        private const string MinReadsName = nameof(MinReads);
        private string minReads;
        public DelegateCommand PlatypusNextCommand { get; }
        public DelegateCommand PlatypusBackCommand { get; }

        public string MinReads { get { return minReads;} set { SetProperty(ref minReads, value, MinReadsName); } }
        public PlatypusViewModel()
        {
            PlatypusBackCommand = BackCommand;
            PlatypusNextCommand = ExecuteCommand;
            CpuCore = CpuCoreCollection();
            selectedCpuCores = DefaultUseCpu;
            // MinReads stays a string so the text box can hold any input and validation can report
            // non-numeric text.
            MinReads = "2";
        }

        public override void CheckParameterImplement()
        {
            PlatypusValidateProperty(MinReadsName, MinReads);
            PlatypusValidateProperty(ReferenceFastaName, ReferenceFasta);
        }
        /// <summary>
        /// Only the two names below are handled; any other property name falls through without
        /// touching the error list.
        /// </summary>
        protected void PlatypusValidateProperty(string propertyName, Object value)
        {
            switch (propertyName)
            {
                case MinReadsName:
                    var svalue = value != null ? value.ToString().Trim() : null;
                    // A blank MinReads is accepted and clears its error, so only non-integer text
                    // is rejected: "2" and "-1" pass, while "2.5" fails because int.TryParse takes
                    // whole numbers only.
                    if (string.IsNullOrWhiteSpace(svalue))
                    {
                        RemoveError(propertyName);
                        return;
                    }
                    int intvalue;
                    if (!int.TryParse(svalue, out intvalue))
                    {
                        AddError(propertyName, "Not numeric value. ");
                        return;
                    }
                    RemoveError(propertyName);
                    break;
                case ReferenceFastaName:
                    // Unlike MinReads, the reference is required: a blank value is an error, and
                    // otherwise the file named in dat.ReferenceFasta must exist on disk.
                    if (string.IsNullOrWhiteSpace(ReferenceFasta))
                    {
                        AddError(ReferenceFastaName,"Required Reference fasta-file. plsease select fasta-file ");
                        return;
                    }
                    if (!File.Exists(dat.ReferenceFasta))
                    {
                        AddError(ReferenceFastaName,"Not found file. plsease select select fasta-file. ");
                        return;
                    }
                    RemoveError(ReferenceFastaName);
                    break;
            }
        }

        public override void SetParameterImplement()
        {
            dat.PlatypusCpuCore =  selectedCpuCores;
            dat.PlatypusMinReads = MinReads;
        }

        public override void ProcExecuteImplement()
        {
            dat.IsDetect = true;
            dat.ProcViewDetectCommands = "Program: Platypus " +
                "\n  nCPU : " + selectedCpuCores +
                "\n  minReads  : " + MinReads + "\n";
            dat.OutDirectory = Path.Combine(SaveDir, "vcfs");
            BatchProcess();
            NextView("ProcessView");
        }
        /// <summary>
        /// Queues the FASTA index command once, then sort, index and Platypus for each BAM, so two
        /// BAMs give seven commands. The sorted name comes back through the out parameter, and the
        /// VCF keeps the original BAM's base name.
        /// </summary>
        protected void BatchProcess()
        {
            List<string> commands = new List<string>();
            
            commands.Add(FastaIndexArgsString(dat.ReferenceFastaLinuxPath));
            foreach (var bamfile in dat.BamFullpaths)
            {
                string sortbam = string.Empty;
                var sortCommand = BamSortArgsString(bamfile, out sortbam, "1");
                var idxCommand = BamIndexArgsString(sortbam, "1");
                var outfile = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                    this.dat.OutDirectory, Path.GetFileNameWithoutExtension(bamfile)+".vcf"));
                commands.Add(sortCommand);
                commands.Add(idxCommand);
                commands.Add(PlatypusCommandArgsString(sortbam, outfile));
                // Reassigned after every BAM, so the array ends up holding all commands; with no
                // BAM paths the loop never runs and dat.Commands keeps its earlier value.
                dat.Commands = commands.ToArray();
            }
        }

        public override void OnloadViewImplement()
        {
            IsBatch = true;
        }

        public override string BackViewName()
        {
            if (dat.IsFlow) return WorkFlowBackView();
            else return nameof(DetectFileSelectView);
        }

    }
}
