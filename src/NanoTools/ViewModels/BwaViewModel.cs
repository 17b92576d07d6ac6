/*
 * Builds the shell command list that maps nanopore FASTQ reads to a reference with BWA mem and
 * converts each resulting SAM file to BAM, then moves to the process view. CheckParameterImplement
 * validates the reference. SetParameterImplement copies the thread count into the shared dat
 * object. ProcExecuteImplement writes a summary, an output folder and the command array into dat
 * before navigating. dat.IsBatch decides between one command set per FASTQ and a single run over
 * all inputs merged into one file.
 */
namespace NanoTools.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Prism.Commands;
    using ViewModels.Common;
    using Views;
    using Proc;
    using Proc.Utils;
    using Models;
    using System.IO;

    using Microsoft.WindowsAPICodePack.Dialogs;

    internal class BwaViewModel : ViewModelBase
    {
        public DelegateCommand BwaNextCommand { get; }
        public DelegateCommand BwaBackCommand { get; }

        public BwaViewModel()
        {
            // Both view commands reuse the inherited back and execute commands, so navigation and
            // run behaviour come from ViewModelBase.
            this.BwaBackCommand = this.BackCommand;
            this.BwaNextCommand = this.ExecuteCommand;

            // Fills the CPU choice list, preselects the default core count and starts in batch
            // mode.
            this.CpuCore = this.CpuCoreCollection();

            this.SelectedCpuCores = DefaultUseCpu;
            this.IsBatch = true;
        }
        public override void CheckParameterImplement()
        {
            this.MappingFileSelectFilesValidateProperty(ReferenceFastaName, this.ReferenceFasta);
        }

        /// <summary>
        /// An empty or whitespace reference gives a "Required" error and a path not found on disk
        /// gives "Not found". Otherwise the error is cleared. Any other property name is ignored.
        /// </summary>
        protected void MappingFileSelectFilesValidateProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case ReferenceFastaName:
                    if (string.IsNullOrWhiteSpace(this.ReferenceFasta))
                    {
                        AddError(ReferenceFastaName, "Required Reference fasta-file. plsease select mapping reference. ");
                    }
                    else if (!System.IO.File.Exists(dat.ReferenceFasta))
                    {
                        AddError(ReferenceFastaName, "Not found file. plsease select mapping reference. ");
                    }
                    else
                    {
                        RemoveError(ReferenceFastaName);
                    }
                    break;
                default:
                    break;
            }
        }
        public override void SetParameterImplement()
        {
            // Only the thread count is copied here; the reference is read from dat directly when
            // the commands are built.
            dat.BwaCpuCore = selectedCpuCores;
        }

        public override void ProcExecuteImplement()
        {
            dat.IsMapping = true;
            dat.ProcViewMappingCommands =
                   "BWA mem (-x ont2D)\n"
                 + $"  Redference : {dat.ReferenceFasta}\n"
                 + $"  Threads : {selectedCpuCores}\n";

            // This must be set before BatchProcess or UnifyProcess runs, because both build their
            // output paths from dat.OutDirectory.
            dat.OutDirectory = System.IO.Path.Combine(SaveDir, "mapping");

            if (dat.IsBatch) BatchProcess();
            else UnifyProcess();

            base.NextView("ProcessView");
        }

        /// <summary>
        /// Produces one index command, then two commands per FASTQ. For example, a.fastq and
        /// b.fastq give five commands: index, bwa a, bam a, bwa b, bam b.
        /// </summary>
        protected void BatchProcess()
        {
            var commands = new List<string>();

            // The reference is indexed once, first, so every alignment after it can use the index.
            commands.Add(BwaIndexCommandArgsString(dat.ReferenceFastaLinuxPath));
            foreach (string path in dat.FastqFullpaths)
            {
                var inFastQ = ExecuteProc.WindowsPath2LinuxPath(path);
                var outSam = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(path) + ".sam"));

                // BWA
                commands.Add(BwaCommandArgsString(inFastQ, outSam));
                // Sam 2 Bam
                commands.Add(Sam2BamArgsString(outSam, selectedCpuCores, "1"));
            }
            dat.Commands = commands.ToArray();
        }

        /// <summary>
        /// Merges all FASTQ files into &lt;first name&gt;_catup.fastq and maps that one file, so
        /// the SAM is named after the first input. First() throws if the list is empty.
        /// </summary>
        protected void UnifyProcess()
        {
            var fastqPath = this.dat.FastqFullpaths.Select(f => ExecuteProc.WindowsPath2LinuxPath(f)).ToArray();
            var catupPath = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                this.dat.OutDirectory,
                Path.GetFileNameWithoutExtension(this.dat.FastqFullpaths.First()) + "_catup.fastq"));
            var outSam = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                this.dat.OutDirectory,
                Path.GetFileNameWithoutExtension(this.dat.FastqFullpaths.First()) + ".sam"));

            // Order matters: index, concatenate, align the merged file, then convert the SAM that
            // step wrote.
            this.dat.Commands = new string[] {
                BwaIndexCommandArgsString(dat.ReferenceFastaLinuxPath),
                CatBoundFiles(fastqPath, catupPath),
                BwaCommandArgsString(catupPath, outSam),
                Sam2BamArgsString(outSam, selectedCpuCores, "1")
            };
        }

        public override void OnloadViewImplement()
        {
        }

        /// <summary>
        /// In workflow mode the base class picks the previous view; otherwise the user returns to
        /// mapping file selection.
        /// </summary>
        public override string BackViewName()
        {
            if (dat.IsFlow)
                return base.WorkFlowBackView();
            else
                return  typeof(MappingFileSelectView).Name;
        }
    }
}
