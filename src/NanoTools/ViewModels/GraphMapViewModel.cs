/*
 * Collects GraphMap mapping settings (reference, E-value, circular flag and thread count),
 * validates them and builds the shell command list that aligns FASTQ reads and converts each SAM
 * output to BAM. The settings are copied into the shared dat object, which also receives a summary
 * text, the output folder "mapping" and the commands before the view moves to the process view.
 * Batch mode maps each FASTQ separately; otherwise all inputs are concatenated and mapped once.
 */
namespace NanoTools.ViewModels
{
    using System;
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

    internal class GraphMapViewModel : ViewModelBase
    {
        private const string EvalueName = "Evalue";
        private string evalue;

        /// <summary>
        /// Passed to dat as GraphMapIsCircular; it starts false.
        /// </summary>
        private bool isCircular;

        public DelegateCommand GraphMapNextCommand { get; }
        public DelegateCommand GraphMapBackCommand { get; }

        public string Evalue { get => evalue; set => SetProperty(ref evalue, value, EvalueName); }
        public bool IsCircular { get => isCircular; set => SetProperty(ref isCircular, value); }
        public GraphMapViewModel()
        {
            this.GraphMapBackCommand = this.BackCommand;
            this.GraphMapNextCommand = this.ExecuteCommand;

            this.CpuCore = this.CpuCoreCollection();

            // The defaults are the standard CPU count, batch mode on, a non-circular reference and
            // an E-value of "0.001".
            this.selectedCpuCores = DefaultUseCpu;
            this.isBatch = true;
            this.IsCircular = false;
            this.evalue = "0.001";
        }
        public override void CheckParameterImplement()
        {
            this.GraphMapValidateProperty(EvalueName, this.Evalue);
            this.GraphMapValidateProperty(ReferenceFastaName, this.ReferenceFasta);
        }

        /// <summary>
        /// The reference check matches the BWA view: empty gives "Required" and a missing file
        /// gives "Not found".
        /// </summary>
        protected void GraphMapValidateProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case ReferenceFastaName:
                    if (string.IsNullOrWhiteSpace(this.ReferenceFasta))
                    {
                        AddError(ReferenceFastaName, "Required Reference fasta-file. plsease select mapping reference. ");
                    }
                    else if (!File.Exists(dat.ReferenceFasta))
                    {
                        AddError(ReferenceFastaName, "Not found file. plsease select mapping reference. ");
                    }
                    else
                    {
                        RemoveError(ReferenceFastaName);
                    }
                    break;

                case EvalueName:
                    var eStr = value?.ToString().Trim();
                    // The E-value must parse as a float, so "0.001" and "1e-5" pass and "abc" or
                    // an empty string fails.
                    if (!float.TryParse(eStr, out float i))
                    {
                        AddError(propertyName, $"invalid format E-value. <float>");
                    }
                    else
                    {
                        RemoveError(propertyName);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the E-value string, thread count and circular flag into dat for the command
        /// builders.
        /// </summary>
        public override void SetParameterImplement()
        {
            dat.GraphMapEvalue = evalue;
            dat.GraphMapCpuCores = selectedCpuCores;
            dat.GraphMapIsCircular = isCircular;
        }

        public override void ProcExecuteImplement()
        {
            // Marks dat as holding a mapping job and records the settings summary shown in the
            // process view.
            dat.IsMapping = true;
            dat.ProcViewMappingCommands =
                   "GraphMap \n"
                 + $"  Reference : {dat.ReferenceFasta}\n"
                 + $"  E-value : {evalue}\n"
                 + $"  Threads : {selectedCpuCores}\n";

            // This must be set before the command builders run, because output SAM paths are built
            // from it.
            dat.OutDirectory = Path.Combine(SaveDir, "mapping");

            if (dat.IsBatch) BatchProcess();
            else UnifyProcess();

            base.NextView("ProcessView");

        }

        /// <summary>
        /// Adds two commands per FASTQ: GraphMap writing &lt;name&gt;.sam, then the SAM-to-BAM
        /// conversion. No index command is added. For example, a.fastq and b.fastq give four
        /// commands.
        /// </summary>
        protected void BatchProcess()
        {
            var commands = new List<string>();

            foreach (string path in dat.FastqFullpaths)
            {
                var inFastq = ExecuteProc.WindowsPath2LinuxPath(path);
                var outSam = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(path) + ".sam"));

                // GraphMap
                commands.Add(GraphMapCommandArgsString(inFastq, outSam));
                // Sam 2 Bam
                commands.Add(Sam2BamArgsString(outSam, selectedCpuCores, "1"));
            }
            dat.Commands = commands.ToArray();
        }

        /// <summary>
        /// Concatenates all inputs into &lt;first name&gt;_catup.fastq, aligns it once and converts
        /// the result, giving three commands in that order. First() throws if the list is empty.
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

            this.dat.Commands = new string[] {
                CatBoundFiles(fastqPath, catupPath),
                GraphMapCommandArgsString(catupPath, outSam),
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
                return typeof(MappingFileSelectView).Name;
        }
    }
}
