/*
 * Collects Canu assembly parameters (genome size, minimum read length and minimum overlap length),
 * validates them, stores them in the shared dat object and builds the Canu command list before
 * moving to the process view. Genome size is required and must be a number followed by k, m or g.
 * The two lengths are optional integers, and when both are given the read length must not be below
 * the overlap length. Commands are built per FASTQ in batch mode, or once over a concatenation of
 * all inputs otherwise. All output goes to an "assemble" folder.
 */
namespace NanoTools.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Prism.Commands;
    using ViewModels.Common;
    using Views;
    using Proc;
    using Proc.Utils;
    using Models;
    using System.IO;
    using Microsoft.WindowsAPICodePack.Dialogs;


    internal class CanuViewModel : ViewModelBase
    {
        /// <summary>
        /// Each name constant is used both as the error key for AddError and RemoveError and as the
        /// property name passed to SetProperty.
        /// </summary>
        private const string GenomeSizeName = "GenomeSize";
        private string genomeSize;

        private const string MinReadLengthName = "MinReadLength";
        private string minReadLength;

        private const string MinOverlapLengthName = "MinOverlapLength";
        private string minOverlapLength;


        /// <summary>
        /// Values stay as raw strings; they are checked in CheckParameterImplement and handed to
        /// dat unchanged.
        /// </summary>
        public string GenomeSize { get => genomeSize; set => SetProperty(ref genomeSize, value, GenomeSizeName); }
        public string MinReadLength { get => minReadLength; set => SetProperty(ref minReadLength, value, MinReadLengthName); }
        public string MinOverlapLength { get => minOverlapLength; set => SetProperty(ref minOverlapLength, value, MinOverlapLengthName); }


        public DelegateCommand CanuNextCommand { get; }
        public DelegateCommand CanuBackCommand { get; }

        public CanuViewModel()
        {
            this.CanuBackCommand = this.BackCommand;
            this.CanuNextCommand = this.ExecuteCommand;
            IsBatch = true;
        }

        /// <summary>
        /// Each field is first checked on its own; the cross-check between the two lengths only
        /// runs when none of those checks failed.
        /// </summary>
        public override void CheckParameterImplement()
        {
            this.CanuValidateProperty(GenomeSizeName, GenomeSize);
            this.CanuValidateProperty(MinReadLengthName, MinReadLength);
            this.CanuValidateProperty(MinOverlapLengthName, MinOverlapLength);

            System.Console.WriteLine("-----" + HasErrors.ToString());
            if (this.HasErrors) { return; }

            // The comparison runs only when both lengths are filled. For example, read 500 with
            // overlap 1000 flags both fields, while read 1000 with overlap 500 leaves them as the
            // single-field checks set them.
            if (!string.IsNullOrEmpty(minReadLength) && !string.IsNullOrWhiteSpace(minOverlapLength))
            {
                int.TryParse(MinReadLength, out int readLength);
                int.TryParse(MinOverlapLength, out int overLapLength);
                if (readLength < overLapLength)
                {
                    AddError(MinReadLengthName, "invalid length. <number>");
                    AddError(MinOverlapLengthName, "invalid length. <number>");
                }
            }
            else
            {
                // This branch runs when one or both lengths are empty. The single-field checks
                // have already passed, so both fields end without errors.
                RemoveError(MinReadLengthName);
                RemoveError(MinOverlapLengthName);
            }
        }
        protected void CanuValidateProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case GenomeSizeName:
                    var genomeStr = value?.ToString().Trim();
                    if (string.IsNullOrWhiteSpace(genomeStr))
                    {
                        AddError(propertyName, "Required GenomeSize. <number>[g|m|k] ");
                        return;
                    }
                    else
                    {
                        // Accepts digits with an optional decimal part and exactly one trailing k,
                        // m or g, ignoring case. "4.6m" and "100K" match; "4.6", "m" and "5mb" do
                        // not.
                        var regex = new Regex("(?<Len>^[0-9]+(\\.[0-9]*)?)(?<Unit>[kmg]$)", RegexOptions.IgnoreCase);
                        var match = regex.Match(genomeStr);

                        if (!match.Success)
                        {
                            AddError(propertyName, "Required GenomeSize. <number>[g|m|k] ");
                            return;
                        }

                        RemoveError(propertyName);
                        return;
                    }

                case MinReadLengthName:
                case MinOverlapLengthName:
                    // An empty length clears its error because the field is optional. Any other
                    // text must parse as an int, so "1e3" or "2.5" is rejected.
                    var readStr = value?.ToString().Trim();
                    if (string.IsNullOrEmpty(readStr))
                    {
                        RemoveError(propertyName);
                    }
                    else
                    {
                        if (!int.TryParse(readStr, out int i))
                        {
                            AddError(propertyName, $"invalid length. <number>");
                        }
                        else
                        {
                            RemoveError(propertyName);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public override void SetParameterImplement()
        {
            // The raw strings are copied as they are, including empty lengths.
            dat.CanuGenomeSize = genomeSize;
            dat.CanuMinReadLength = minReadLength;
            dat.CanuMinOverlapLength = minOverlapLength;
        }

        public override void ProcExecuteImplement()
        {
            // Marks dat as holding an assembly job and sets the one-line summary shown in the
            // process view.
            dat.ProcViewAssembleCommands = "Program: canu " + "\n";
            dat.IsAssemble = true;

            // This must be set before the command builders run, because they derive the Canu
            // output directory from it.
            dat.OutDirectory = System.IO.Path.Combine(SaveDir, "assemble");
            if (dat.IsBatch) BatchProcess();
            else UnifyProcess();

            base.NextView("ProcessView");
        }

        /// <summary>
        /// Adds one Canu command per FASTQ, and every command gets the same output directory in
        /// Linux form.
        /// </summary>
        protected void BatchProcess()
        {
            var commands = new List<string>();

            foreach (string path in dat.FastqFullpaths)
            {
                var inFastq = ExecuteProc.WindowsPath2LinuxPath(path);
                var outDir = ExecuteProc.WindowsPath2LinuxPath(dat.OutDirectory);

                commands.Add(CanuCommandArgsString(inFastq, outDir));
            }
            dat.Commands = commands.ToArray();
        }

        /// <summary>
        /// Concatenates all FASTQ files into &lt;first name&gt;_catup.fastq inside the output
        /// directory, then runs Canu once on that file. First() throws if no files are selected.
        /// </summary>
        protected void UnifyProcess()
        {
            var fastqPath = this.dat.FastqFullpaths.Select(f => ExecuteProc.WindowsPath2LinuxPath(f)).ToArray();
            var catupPath = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                this.dat.OutDirectory,
                Path.GetFileNameWithoutExtension(this.dat.FastqFullpaths.First()) + "_catup.fastq"));
            var outDir = ExecuteProc.WindowsPath2LinuxPath(dat.OutDirectory);

            this.dat.Commands = new string[] { CatBoundFiles(fastqPath, catupPath), CanuCommandArgsString(catupPath, outDir) };
        }

        public override void OnloadViewImplement()
        {

        }

        /// <summary>
        /// In workflow mode the base class decides; otherwise the user returns to assembly file
        /// selection.
        /// </summary>
        public override string BackViewName()
        {
            if (dat.IsFlow)
                return base.WorkFlowBackView();
            else
                return typeof(AssemblyFileSelectView).Name;
        }
    }
}
