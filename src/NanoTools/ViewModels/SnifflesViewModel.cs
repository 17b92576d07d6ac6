/*
 * Prepares Sniffles variant-detection jobs from the BAM files already held in the shared data
 * object. The chosen thread count is copied into that data. On execute, the view model records
 * display text, points the output folder at a vcfs subfolder of the save directory, builds the
 * command list and moves to the process view.
 */
using Unity;
using Prism.Commands;
using NanoTools.ViewModels.Common;
using NanoTools.Views;
using Prism;
using NanoTools.Proc.Utils;
using System.Collections.Generic;
using System.IO;
using NanoTools.Proc;
using NanoTools.Proc.Models;

namespace NanoTools.ViewModels
{
    class SnifflesViewModel : ViewModelBase
    {
        public SnifflesViewModel()
        {
            SnifflesBackCommand = BackCommand;
            SnifflesNextCommand = ExecuteCommand;

            CpuCore = CpuCoreCollection();
            selectedCpuCores = DefaultUseCpu;
        }

        public DelegateCommand SnifflesNextCommand { get; }
        public DelegateCommand SnifflesBackCommand { get; }

        public override void CheckParameterImplement()
        {

        }

        public override void SetParameterImplement()
        {
            dat.SnifflesCpuCores = selectedCpuCores;
        }

        public override void ProcExecuteImplement()
        {
            dat.IsDetect = true;
            dat.ProcViewDetectCommands = "Sniffles \n  Threads : " + selectedCpuCores + "\n";

            // Must be set before BatchProcess, which builds each VCF path from it.
            dat.OutDirectory = Path.Combine(SaveDir, "vcfs");

            BatchProcess();

            NextView(nameof(ProcessView));
        }

        protected void BatchProcess()
        {
            var commands = new List<string>();
            // Each BAM adds two commands in order: a sort, then Sniffles on the sorted file
            // returned through the out parameter. For example, C:\d\s1.bam yields s1.vcf under the
            // output folder, given as a Linux path. With no BAMs the command array is empty.
            foreach (var fullpath in dat.BamFullpaths)
            {
                var bamAfterFullpath = string.Empty;

                var bamSortCommands = BamSortArgsString(fullpath, out bamAfterFullpath, "1");

                var vcfFullpath = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(fullpath) + ".vcf"));

                commands.Add(bamSortCommands);
                commands.Add(SnifflesCommandArgsString(bamAfterFullpath, vcfFullpath));
            }

            dat.Commands = commands.ToArray();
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
                return nameof(DetectFileSelectView);
            }
        }
    }
}
