/*
 * Runs the queued shell commands for a single step or a chained workflow and shows their progress.
 * The execute command starts ProcessAsync, which hands dat to a ProcBase, appends its progress
 * messages to InfoMessage and ends in CallEndProc. ProcessWorkFlow chains stages through fastqTbd,
 * bamsTbd and vcfsTbd, each stage reading the files the previous stage will produce. With nanopore
 * indexing on, a run has two passes: first conversion and splitting, then the remaining stages on
 * the split FASTQs.
 */
using NanoTools.Model;
using NanoTools.Proc;
using NanoTools.Proc.Utils;
using NanoTools.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using NanoTools.ViewModels.Common;

namespace NanoTools.ViewModels
{
    class ProcessViewModel : ViewModelBase
    {
        /// <summary>
        /// Created per run in ProcessAsync; because it is constructed on the UI thread,
        /// Progress&lt;T&gt; posts each report back to that thread before the handler updates the
        /// bound text.
        /// </summary>
        protected Progress<ProgressInfo> progress;
        protected double progressState;
        private string infoMessage;
        public string InfoMessage { get { return infoMessage; } set { SetProperty(ref infoMessage, value); } }
        protected string message;
        public String Message
        {
            get { return message; }
            set
            {
                // A message equal to the previous one is ignored, so consecutive duplicate reports
                // appear once; each new message is appended as a line of InfoMessage, whose setter
                // raises the notification the view binds to.
                if (message == value) return;
                message = value;
                InfoMessage = InfoMessage + value + "\n";
            }
        }
        private string saveDirectory;
        public string SaveDirectory { get { return saveDirectory; } set { SetProperty(ref saveDirectory, value); } }
        private bool isCancelEnable;
        public bool IsCancelEnable { get { return isCancelEnable; } set { SetProperty(ref isCancelEnable, value); } }

        private bool isBacklEnable;
        public bool IsBacklEnable { get { return isBacklEnable; } set { SetProperty(ref isBacklEnable, value); } }

        public DelegateCommand CancelCommand { get => new DelegateCommand(ProcessCancel); }

        private void ProcessCancel()
        {
            // Disabled at once so a second click cannot request cancellation again; proc is null
            // when no run is active.
            IsCancelEnable = false;
            if (proc != null)
                proc.cancellationTokenSource.Cancel(false);
        }

        public ProcessViewModel()
        {

        }

        public DelegateCommand ProcessViewBackCommand { get => new DelegateCommand(ProcessViewBack); }
        private void ProcessViewBack()
        {
            // isExecuteEnable is true only before a run starts, so Back then returns to the view
            // that opened this one; after a run it goes to the menu.
            if (isExecuteEnable)
            {
                NextView(dat.FromViewName);
            }
            else
            {
                NextView("MenuView");
            }


        }

        public DelegateCommand ProcessViewExecuteCommand { get => new DelegateCommand(ProcExecuteImplement); }

        public override void CheckParameterImplement()
        {

        }

        public override void SetParameterImplement()
        {

        }

        protected ProcBase proc;

        public override void ProcExecuteImplement()
        {
            // Not awaited: ProcessAsync catches exceptions from the run itself and then calls
            // CallEndProc, so the command handler returns at once.
            _ = ProcessAsync();

        }
        /// <summary>
        /// Per-run pipeline state: commands grows in execution order, and each list ending in Tbd
        /// holds the files the next stage will read.
        /// </summary>
        private List<string> commands;
        private List<string> fastqTbd;
        private List<string> separateFastqDirs;
        private List<string> bamsTbd;
        private List<string> vcfsTbd;
        /// <summary>
        /// Set during the second nanopore-index pass so ProcessWorkFlow skips the split branch, and
        /// cleared in CallEndProc for the next run.
        /// </summary>
        private bool IsNanoporeIndexProcCompleted = false;

        private async Task ProcessAsync()
        {
            try
            {
                IsCancelEnable = true;
                IsBacklEnable = false;
                IsExecuteEnable = false;
                if (!Directory.Exists(SaveDirectory)) Directory.CreateDirectory(SaveDirectory);
                if (!Directory.Exists(dat.OutDirectory)) Directory.CreateDirectory(dat.OutDirectory);

                progress = new Progress<ProgressInfo>(e => {
                    progressState = e.Value;
                    Message = e.Message;
                });

                IsCancelEnable = true;
                IsExecuteEnable = false;
                IsBacklEnable = false;

                proc = new ProcBase(progress, dat);
                await proc.ProcessStart();

                await ProceedProcess();
            }
            catch (Exception e)
            {
                //失敗しても画面に知らせて、実行を終わらせる
                Message = e.Message;
            }

            // Reached after success, cancellation or a caught error, so the buttons are reset in
            // every case.
            CallEndProc();
        }

        private async Task ProceedProcess() {
            // Second pass of a nanopore-index run, skipped if cancellation was requested during
            // the first. Clearing IsConvert and setting the completed flag make ProcessWorkFlow
            // take its normal branch. The split FASTQs are published through dat.FastqFullpaths
            // because that branch resets fastqTbd and, with conversion off, reloads it from there.
            if (dat.IsNanoporeIndex && !proc.cancellationTokenSource.IsCancellationRequested) {
                dat.IsConvert = false;
                IsNanoporeIndexProcCompleted = true;
                var proceedFastqs = new List<string>();
                foreach (var fastqDir in dat.SeparatedFastqDirFullpaths) {
                    var fastqs = FastqUtil.FastqNameModify(fastqDir);
                    // Folders for which FastqNameModify returns no files are skipped.
                    if (fastqs.Count == 0) {
                        continue;
                    }
                    proceedFastqs.AddRange(fastqs);
                }
                this.fastqTbd = proceedFastqs;
                dat.FastqFullpaths = proceedFastqs.ToArray();
                ProcessWorkFlow();
                // A fresh ProcBase picks up the rebuilt dat.Commands and reuses the same progress
                // handler.
                proc = new ProcBase(progress, dat);
                await proc.ProcessStart();
            }
        }

        public override void OnloadViewImplement()
        {
            // In workflow mode the commands are built here, before the summary below, which reads
            // the ProcView texts this sets.
            if (dat.IsFlow)
                ProcessWorkFlow();

            SaveDirectory = dat.OutDirectory;
            InfoMessage = string.Empty;
            if (dat.IsConvert) InfoMessage += dat.ProcViewConvertCommands + "\n\n";
            if (dat.IsAssemble) InfoMessage += dat.ProcViewAssembleCommands + "\n\n";
            if (dat.IsMapping) InfoMessage += dat.ProcViewMappingCommands + "\n\n";
            if (dat.IsDetect) InfoMessage += dat.ProcViewDetectCommands + "\n\n";
            if (dat.IsAnnotate) InfoMessage += dat.ProcViewAnnotateCommands + "\n\n";
            IsCancelEnable = false;
            IsExecuteEnable = true;
            IsBacklEnable = true;
        }        

        protected void CallEndProc()
        {
            // Shown on every completion; the output folder is then opened through the shell if it
            // exists.
            MessageBox.Show("処理が終了しました。", "Process end.");
            if (Directory.Exists(dat.OutDirectory)) System.Diagnostics.Process.Start(dat.OutDirectory);

            IsCancelEnable = false;
            IsExecuteEnable = false;
            IsBacklEnable = true;
            IsNanoporeIndexProcCompleted = false;
            proc = null;
            ClearMessage();
        }
        public override string BackViewName()
        {
            // Clears the file selection kept for the previous view before returning to it.
            dat.InitFileSelect = new HashSet<string>();
            return dat.FromViewName;
        }
        /// <summary>
        /// Builds dat.Commands in stage order. A tool name matching no case adds nothing. A stage
        /// that runs replaces the list the next stage reads; when it is off, the next stage starts
        /// from files the user picked, held in dat.
        /// </summary>
        private void ProcessWorkFlow()
        {
            // Every stage folder is made under dat.SaveDirectory, and the output folder shown to
            // the user becomes that root.
            dat.OutDirectory = dat.SaveDirectory;

            commands = new List<string>();
            fastqTbd = new List<string>();

            if (dat.IsConvert)
            {
                switch (dat.ConvertTool)
                {
                    case "nanopolish":
                        dat.ProcViewConvertCommands = "Convert tool : nanopolish " + "\n";
                        ConvertCommand(NanopolishCommandArgsString);
                        break;
                    case "poretools":
                        dat.ProcViewConvertCommands = "Convert tool: poretools " + "\n";
                        ConvertCommand(PoretoolsCommandArgsString);
                        break;
                }
            }
            // First pass of a nanopore-index run: only conversion and porechop splitting are
            // queued, and later stages are just listed in the summary, because their inputs exist
            // only after splitting. fastqTbd is filled only by ConvertCommand, so with conversion
            // off this queues no split commands.
            if (dat.IsNanoporeIndex && !IsNanoporeIndexProcCompleted)
            {
                SeparateTrimCommand(PorechopCommandArgsString);
                dat.ProcViewConvertCommands += "    After this, more processing is conducted. " + "\n";
                if (dat.IsAssemble) dat.ProcViewConvertCommands += "    ---- Assembly. " + "\n";
                if (dat.IsMapping) dat.ProcViewConvertCommands += "    ---- Mapping. " + "\n";
                if (dat.IsDetect) dat.ProcViewConvertCommands += "    ---- Detect. " + "\n";
                if (dat.IsAnnotate) dat.ProcViewConvertCommands += "   ----  Annotate. " + "\n";
                dat.Commands = commands.ToArray();
            }
            else
            {
                if (dat.IsAssemble)
                {

                    // With conversion on, ConvertCommand has already filled fastqTbd; otherwise
                    // the user's FASTQ selection feeds assembly.
                    if (!dat.IsConvert) fastqTbd = dat.FastqFullpaths.ToList();
                    switch (dat.AssembleTool)
                    {
                        case "canu":
                            dat.ProcViewAssembleCommands = "Assembly tool: canu " + "\n";
                            AssembleCommand(CanuCommandArgsString);
                            break;
                    }
                }
                if (dat.IsMapping)
                {
                    // Mapping reads assembled contigs after assembly, converted FASTQs after
                    // conversion, and otherwise the user's FASTQs.
                    if (!dat.IsConvert && !dat.IsAssemble) fastqTbd = dat.FastqFullpaths.ToList();
                    bamsTbd = new List<string>();
                    switch (dat.MappingTool)
                    {
                        case "BWA":
                            dat.ProcViewMappingCommands = "Mapping tool: BWA " + "\n";
                            // BWA needs the reference indexed once before any read set is aligned.
                            commands.Add(BwaIndexCommandArgsString(dat.ReferenceFastaLinuxPath));
                            MappingCommand(BwaCommandArgsString, dat.BwaCpuCore);
                            break;
                        case "GraphMap":
                            dat.ProcViewMappingCommands = "Mapping tool: GraphMap " + "\n";
                            MappingCommand(GraphMapCommandArgsString, dat.GraphMapCpuCores);
                            break;
                    }
                }

                if (dat.IsDetect)
                {
                    vcfsTbd = new List<string>();
                    // Detection reads the BAMs from mapping when mapping ran, and otherwise the
                    // user's BAMs.
                    if (!dat.IsMapping) bamsTbd = dat.BamFullpaths.ToList();
                    switch (dat.DetectTool)
                    {
                        case "NanoSV":
                            dat.ProcViewDetectCommands = "Detect tool: NanoSV " + "\n";
                            DetectCommand(NanoSvCommandArgsString);
                            break;
                        case "Sniffles":
                            dat.ProcViewDetectCommands = "Detect tool: Sniffles " + "\n";
                            DetectCommand(SnifflesCommandArgsString);
                            break;
                        case "Platypus":
                            dat.ProcViewDetectCommands = "Detect tool: " + " Platypus" + "\n";
                            // Platypus needs the reference FASTA index, queued once ahead of the
                            // per-BAM commands.
                            commands.Add(FastaIndexArgsString(dat.ReferenceFastaLinuxPath));
                            DetectCommand(PlatypusCommandArgsString);
                            break;
                        case "SNVSniffer":
                            dat.ProcViewDetectCommands = "Detect tool: " + " SNVSniffer" + "\n";
                            DetectCommandSNVSniffer();
                            break;
                    }
                }
                if (dat.IsAnnotate)
                {
                    if (!dat.IsDetect) vcfsTbd = dat.VcfFullpaths.ToList();
                    switch (dat.AnnotateTool)
                    {
                        case "snpEff":
                            dat.ProcViewAnnotateCommands = "Annotation tool: SnpEff " + "\n";
                            AnnotateCommand(SnpEffCommandArgsString);
                            break;
                    }
                }

                dat.Commands = commands.ToArray();
            }
        }
        /// <summary>
        /// Shape of the argument builders passed in as stage callbacks: input path and output path
        /// in, command string out.
        /// </summary>
        delegate string CommandFunc(string input, string output);
        /// <summary>
        /// One command per FAST5 entry writing fastq/&lt;name&gt;.fastq; the Linux output paths go
        /// into fastqTbd for the next stage.
        /// </summary>
        private void ConvertCommand(CommandFunc CommandArgsString)
        {
            var outdir = Path.Combine(dat.SaveDirectory, "fastq");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var fast5 in dat.Fast5Fullpaths)
            {
                var outfastq = ExecuteProc.WindowsPath2LinuxPath(
                    Path.Combine(outdir, Path.GetFileNameWithoutExtension(fast5) + ".fastq"));
                var argstr = CommandArgsString(Fast5DirectoryCommandLinuxStr(fast5), outfastq);
                fastqTbd.Add(outfastq); commands.Add(argstr);
            }
        }
        /// <summary>
        /// One command per FASTQ, writing into a folder named after it directly under
        /// dat.OutDirectory (here the save root), so run1.fastq gives &lt;SaveDirectory&gt;/run1;
        /// the folder is created before any command runs.
        /// </summary>
        private void SeparateTrimCommand(CommandFunc CommandArgsString)
        {
            separateFastqDirs = new List<string>();
            foreach (var fastq in fastqTbd)
            {
                var fastqDir = Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(fastq));
                var fastqDirLinux = ExecuteProc.WindowsPath2LinuxPath(fastqDir);
                if (!Directory.Exists(fastqDir)) Directory.CreateDirectory(fastqDir);

                separateFastqDirs.Add(fastqDir);
                commands.Add(CommandArgsString(fastq, fastqDirLinux));
            }
            dat.SeparatedFastqDirFullpaths = separateFastqDirs.ToArray();
        }
        /// <summary>
        /// Replaces fastqTbd with the contig files the assembler is expected to write, so mapping
        /// aligns contigs instead of reads: reads.fastq gives assemble/reads.contigs.fasta.
        /// </summary>
        private void AssembleCommand(CommandFunc CommandArgsString)
        {
            var tdb = new List<string>();
            var outdir = Path.Combine(dat.SaveDirectory, "assemble");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var fastq in fastqTbd)
            {
                var fastqLinux = ExecuteProc.WindowsPath2LinuxPath(fastq);
                var outdirLinux = ExecuteProc.WindowsPath2LinuxPath(outdir);
                commands.Add(CommandArgsString(fastqLinux, outdirLinux));
                tdb.Add(Path.Combine(outdir, Path.GetFileNameWithoutExtension(fastqLinux) + ".contigs.fasta"));
            }
            fastqTbd = tdb;
        }
        /// <summary>
        /// Two commands per input: the aligner writes mapping/&lt;name&gt;.sam, then Sam2Bam
        /// converts it using useCpuCores. The matching .bam path beside the SAM goes into bamsTbd,
        /// so x.fastq ends as mapping/x.bam.
        /// </summary>
        private void MappingCommand(CommandFunc CommandArgsString, string useCpuCores)
        {
            var outdir = Path.Combine(dat.SaveDirectory, "mapping");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var fastq in fastqTbd)
            {
                var fastqLinux = ExecuteProc.WindowsPath2LinuxPath(fastq);
                var saveFile = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                    outdir, Path.GetFileNameWithoutExtension(fastq) + ".sam"));
                commands.Add(CommandArgsString(fastqLinux, saveFile));
                commands.Add(Sam2BamArgsString(saveFile, useCpuCores));
                bamsTbd.Add(Path.Combine(Path.GetDirectoryName(saveFile), Path.GetFileNameWithoutExtension(saveFile) + ".bam"));
            }
        }
        private string OutVcfFile(string outdir, string bamFile)
        {
            return ExecuteProc.WindowsPath2LinuxPath(Path.Combine(outdir, Path.GetFileNameWithoutExtension(bamFile) + ".vcf"));
        }
        /// <summary>
        /// Three commands per BAM: sort, index the sorted file, then run the caller on it. The VCF
        /// is named after the unsorted BAM and recorded in vcfsTbd for annotation.
        /// </summary>
        private void DetectCommand(CommandFunc CommandArgsString)
        {
            var outdir = Path.Combine(dat.SaveDirectory, "vcfs");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var bamfile in bamsTbd)
            {
                string sortBamFile = string.Empty;
                var sortCommand = BamSortArgsString(bamfile, out sortBamFile);
                var idxCommand = BamIndexArgsString(sortBamFile);
                var outfile = OutVcfFile(outdir, bamfile);
                commands.Add(sortCommand);
                commands.Add(idxCommand);
                commands.Add(CommandArgsString(sortBamFile, outfile));
                vcfsTbd.Add(outfile);
            }
        }
        /// <summary>
        /// No index is built here; instead a SAM header is extracted from the sorted BAM and passed
        /// to SNVSniffer along with it.
        /// </summary>
        private void DetectCommandSNVSniffer()
        {
            var outdir = Path.Combine(dat.SaveDirectory, "vcfs");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var bamfile in bamsTbd)
            {
                string samHeaderFile = string.Empty;
                string sortFile = string.Empty;
                var outfile = OutVcfFile(outdir, bamfile);
                var sortCommand = BamSortArgsString(bamfile, out sortFile);
                var samheaderCommand = SamHeaderArgsString(sortFile, out samHeaderFile);
                commands.Add(sortCommand);
                commands.Add(samheaderCommand);

                commands.Add(SNVSnifferCommandArgsString(sortFile, samHeaderFile, outfile));
                vcfsTbd.Add(outfile);
            }
        }
        /// <summary>
        /// The output gets a suffix, "_annotate" by default or "_" plus annotateDat, so x.vcf
        /// becomes annotate/x_annotate.vcf.
        /// </summary>
        private void AnnotateCommand(CommandFunc CommandArgsString, string annotateDat = "")
        {
            annotateDat = string.IsNullOrWhiteSpace(annotateDat) ? "_annotate" : "_" + annotateDat;
            var outdir = Path.Combine(dat.SaveDirectory, "annotate");
            if (!Directory.Exists(outdir)) Directory.CreateDirectory(outdir);
            foreach (var vcfFile in vcfsTbd)
            {
                var vcfFileLinux = ExecuteProc.WindowsPath2LinuxPath(vcfFile);
                var saveFile = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(
                    outdir, Path.GetFileNameWithoutExtension(vcfFile) + annotateDat + ".vcf"));
                commands.Add(SnpEffCommandArgsString(vcfFileLinux, saveFile));
            }
        }


    }
}
