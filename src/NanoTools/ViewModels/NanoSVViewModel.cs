/*
 * Builds the NanoSV structural-variant detection step. The constructor binds the base back and
 * execute commands and fills the CPU choices. SetParameterImplement copies the chosen thread count
 * into the shared dat. ProcExecuteImplement writes a summary, points the output at the vcfs folder
 * under SaveDir, queues shell commands into dat.Commands and switches to ProcessView, which runs
 * them.
 */
using NanoTools.Proc;
using NanoTools.Views;
using Prism.Commands;
using System.IO;
using NanoTools.ViewModels.Common;
using System.Collections.Generic;

namespace NanoTools.ViewModels
{
    class NanoSVViewModel : ViewModelBase
    {
        public DelegateCommand NanoSVNextCommand { get; }
        public DelegateCommand NanoSVBackCommand { get; }

        public NanoSVViewModel()
        {
            NanoSVBackCommand = BackCommand;
            NanoSVNextCommand = ExecuteCommand;
            CpuCore = CpuCoreCollection();
            selectedCpuCores = DefaultUseCpu;
        }

        public override void CheckParameterImplement()
        {

        }

        public override void SetParameterImplement()
        {
            dat.NanoSvCpuCores = selectedCpuCores;
        }
        public override void ProcExecuteImplement()
        {
            dat.IsDetect = true;
            dat.ProcViewDetectCommands = "NanoSV \n  Threads : " + selectedCpuCores + "\n";
            // Must be set before BatchProcess, which derives every output path from it.
            dat.OutDirectory = Path.Combine(SaveDir, "vcfs");
            BatchProcess();
            NextView("ProcessView");
        }
        /// <summary>
        /// Queues two commands per BAM: a sort, whose out parameter returns the sorted file name,
        /// then NanoSV on that sorted file. The VCF keeps the unsorted BAM's base name, so
        /// sample.bam gives vcfs/sample.vcf as a Linux path.
        /// </summary>
        protected void BatchProcess() {
            List<string> commands = new List<string>();
            foreach(var bamfile in dat.BamFullpaths) {
                string sortbam = string.Empty;
                var sortCommand = BamSortArgsString(bamfile, out sortbam, "1");
                var outfile = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                    dat.OutDirectory, Path.GetFileNameWithoutExtension(bamfile)+".vcf")) ;
                commands.Add(sortCommand);
                commands.Add(NanoSvCommandArgsString(sortbam, outfile));
            }
            dat.Commands = commands.ToArray();
        }
        public override void OnloadViewImplement()
        {

        }

        public override string BackViewName()
        {
            if (dat.IsFlow) return WorkFlowBackView();
            else return nameof(DetectFileSelectView);
        }
    }
}
