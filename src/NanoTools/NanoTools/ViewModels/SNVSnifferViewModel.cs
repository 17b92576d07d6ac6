/*
 * Collects the SNVSniffer options as text, checks them, copies them into the shared dat object and
 * turns each selected BAM file into shell commands before moving to the process view. The base
 * class calls the steps in order: CheckParameterImplement validates, SetParameterImplement stores,
 * and ProcExecuteImplement builds the commands and navigates on. Blank options pass validation and
 * are left out of the summary text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Commands;
using NanoTools.ViewModels.Common;
using NanoTools.Models;
using NanoTools.Views;
using NanoTools.Proc;

namespace NanoTools.ViewModels
{
    class SNVSnifferViewModel : ViewModelBase
    {

        public DelegateCommand SNVSnifferNextCommand { get; private set; }
        public DelegateCommand SNVSnifferBackCommand { get; private set; }
        /// <summary>
        /// Each name constant is both the change-notification name given to SetProperty and the key
        /// for AddError and RemoveError, so it must stay equal to its property's name.
        /// </summary>
        private const string MinCoverName = "MinCover";
        private string minCover;
        public string MinCover
        {
            get { return minCover; }
            set { SetProperty(ref minCover, value, MinCoverName); }
        }
        private const string MinAlleleFreqName = "MinAlleleFreq";
        private string minAlleleFreq;
        public string MinAlleleFreq
        {
            get { return minAlleleFreq; }
            set { SetProperty(ref minAlleleFreq, value, MinAlleleFreqName); }
        }
        private const string PvalueName = "Pvalue";
        private string pvalue;
        public string Pvalue
        {
            get { return pvalue; }
            set { SetProperty(ref pvalue, value, PvalueName); }
        }
        public SNVSnifferViewModel() : base()
        {
            SNVSnifferBackCommand = BackCommand;
            SNVSnifferNextCommand = ExecuteCommand;
        }

        public override void CheckParameterImplement()
        {
            // Every option is checked again on each call, so an error from an earlier check is
            // cleared once the value is fixed or blanked.
            SNVSnifferValidateProperty(MinCoverName, MinCover);
            SNVSnifferValidateProperty(MinAlleleFreqName, MinAlleleFreq);
            SNVSnifferValidateProperty(PvalueName, Pvalue);
            SNVSnifferValidateProperty(ReferenceFastaName, ReferenceFasta);
        }

        protected void SNVSnifferValidateProperty(string propertyName, Object value)
        {
            switch (propertyName)
            {
                case MinCoverName:
                    {
                        // Null or whitespace means "not set" and clears any earlier error. Only a
                        // non-blank value must parse, here as a 32-bit integer: "10" passes, while
                        // "10.5" or "3000000000" is reported as not numeric.
                        var fill = value == null ? null : value.ToString().Trim();
                        if (string.IsNullOrWhiteSpace(fill))
                        {
                            RemoveError(propertyName);
                        }
                        else
                        {
                            int cnt;
                            if (!Int32.TryParse(fill, out cnt))
                            {
                                AddError(propertyName, "Not numeric value. ");
                            }
                            else
                            {
                                RemoveError(propertyName);
                            }
                        }
                        break;
                    }
                case MinAlleleFreqName:
                    {
                        var fill = value == null ? null : value.ToString().Trim();
                        if (string.IsNullOrWhiteSpace(fill))
                        {
                            RemoveError(propertyName);
                        }
                        else
                        {
                            // Any text that parses as a float is accepted, such as "0.2", "1e-3"
                            // or a negative number; no range is checked.
                            float cnt;
                            if (!float.TryParse(fill, out cnt))
                            {
                                AddError(propertyName, "Not numeric value. ");
                            }
                            else
                            {
                                RemoveError(propertyName);
                            }
                        }
                        break;
                    }
                case PvalueName:
                    {
                        var fill = value == null ? null : value.ToString().Trim();
                        if (string.IsNullOrWhiteSpace(fill))
                        {
                            RemoveError(propertyName);
                        }
                        else
                        {
                            float cnt;
                            if (!float.TryParse(fill, out cnt))
                            {
                                AddError(propertyName, "Not numeric value. ");
                            }
                            else
                            {
                                RemoveError(propertyName);
                            }
                        }
                        break;
                    }
                case ReferenceFastaName:
                    {
                        // Unlike the numeric options, the reference FASTA is required. A blank
                        // value and a path with no file behind it each raise their own error.
                        if (string.IsNullOrWhiteSpace(ReferenceFasta))
                        {
                            AddError(ReferenceFastaName, "Required Reference fasta-file. plsease select fasta-file ");
                        }
                        else if (!File.Exists(dat.ReferenceFasta))
                        {
                            AddError(ReferenceFastaName, "Not found file. plsease select select fasta-file. ");
                        }
                        else
                        {
                            RemoveError(ReferenceFastaName);
                        }
                        break;
                    }
            }
        }
        
        public override void SetParameterImplement()
        {
            // The raw text is stored, blanks included, without parsing.
            dat.SNVSnifferMinAlleleFreq = minAlleleFreq;
            dat.SNVSnifferMinCover = minCover;
            dat.SNVSnifferMinPvalue = pvalue;
        }

        public override void ProcExecuteImplement()
        {
            dat.IsDetect = true;
            List<string> tempCommands = new List<string>();
            // The summary is a header line plus one indented line for each option that was filled
            // in. For example, coverage "10" with nothing else gives two lines joined by "\n".
            tempCommands.Add("Program: SNVSniffer");

            if(!(string.IsNullOrWhiteSpace(minCover))) tempCommands.Add("  minimum coverage  : " + minCover);
            if (!(string.IsNullOrWhiteSpace(minAlleleFreq))) tempCommands.Add("  minimum allele frequency  : " + minAlleleFreq);
            if (!(string.IsNullOrWhiteSpace(pvalue))) tempCommands.Add("  P value threshold for variant calling  : " + pvalue);
            
            dat.ProcViewDetectCommands = string.Join("\n", tempCommands);

            // OutDirectory must be set before BatchProcess, which builds every VCF path from it.
            // With SaveDir "C:\out", the VCFs go under "C:\out\vcfs".
            dat.OutDirectory = System.IO.Path.Combine(SaveDir, "vcfs");
            BatchProcess();
            NextView(nameof(ProcessView));
        }

        /// <summary>
        /// For each BAM, three commands are queued in order: sort it, write a SAM header from the
        /// sorted output, then run SNVSniffer on the sorted BAM and header. Two inputs therefore
        /// give six commands. dat.Commands is rewritten from the growing list on each pass, so
        /// after the loop it holds all of them. With no BAM paths, dat.Commands is left as it was.
        /// </summary>
        protected void BatchProcess()
        {
            List<string> commands = new List<string>();
            foreach(string input in dat.BamFullpaths)
            {
                string outSamHeaderFullpath = string.Empty;
                string inBAMsubFullpath = ExecuteProc.WindowsPath2LinuxPath(input);
                string outBAMsubFullpath = string.Empty;
                // sample1.bam becomes sample1.vcf inside OutDirectory, converted to a Linux-style
                // path.
                string outVcfFullpath = ExecuteProc.WindowsPath2LinuxPath(System.IO.Path.Combine(dat.OutDirectory, System.IO.Path.GetFileNameWithoutExtension(inBAMsubFullpath) + ".vcf"));
                // The sorted path returned here, not the original input, feeds both later
                // commands.
                string bamsortcommand = BamSortArgsString(inBAMsubFullpath, out outBAMsubFullpath, "1");
                string samHeaderCommand = SamHeaderArgsString(outBAMsubFullpath, out outSamHeaderFullpath);
                commands.Add(bamsortcommand);
                commands.Add(samHeaderCommand);
                commands.Add(SNVSnifferCommandArgsString(outBAMsubFullpath, outSamHeaderFullpath, outVcfFullpath));
                dat.Commands = commands.ToArray();
            }
        }

        public override void OnloadViewImplement()
        {
            IsBatch = true;
        }

        public override string BackViewName()
        {
            // Inside a workflow, Back follows the workflow's own order; otherwise it returns to
            // detection file selection.
            if (dat.IsFlow) return WorkFlowBackView();
            return nameof(DetectFileSelectView);
        }
    }
}
