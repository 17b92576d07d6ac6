/*
 * Base view model for the analysis pages hosted in the "MainRegion" Prism region. On arrival it
 * takes a shared CommonDat from the navigation parameters, sets flow and batch display state, and
 * then calls the subclass's OnloadViewImplement. The Execute and Next commands run the subclass
 * hooks in a fixed order: CheckParameterImplement, then SetParameterImplement only if no errors
 * were recorded, then either navigate to the next entry of dat.FlowView or run
 * ProcExecuteImplement. The rest builds shell command lines for external tools from dat and holds
 * file and folder selections that are copied into dat. Chosen directories are persisted in the
 * application settings.
 */
using Unity;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using NanoTools.Model;
using NanoTools.Proc;
using NanoTools.Proc.Models;
using NanoTools.Proc.Utils;
using NanoTools.Views;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace NanoTools.ViewModels.Common
{
    /// <summary>
    /// Abstract base: each page supplies the five abstract hooks below, and the base decides when
    /// they run. Error state (AddError, RemoveError, HasErrors) comes from
    /// ViewModelNotifyDataError.
    /// </summary>
    abstract class ViewModelBase : ViewModelNotifyDataError, IRegionMemberLifetime, INavigationAware
    {
        /// <summary>
        /// Prism reads this through IRegionMemberLifetime: while true, a deactivated view stays in
        /// the region. CloseCommand sets it to false before deactivating, so the closed view is
        /// removed rather than kept.
        /// </summary>
        public bool KeepAlive { get; set; } = true;
        /// <summary>
        /// Holds the context from the latest OnNavigatedTo.
        /// </summary>
        protected NavigationContext navigationContext;

        //遷移元から渡されたパラメタ格納格納クラス
        public CommonDat dat;

        protected string selectedType;

        #region filesプロパティ

        /// <summary>
        /// RegionManager is injected as a property after construction, so the close lambda reads it
        /// only when the command executes, never here.
        /// </summary>
        public ViewModelBase()
        {
            CloseCommand = new DelegateCommand(() =>
            {
                this.KeepAlive = false;
                // Finds the active view whose view model is this instance. First throws if no
                // active view matches, for example when the command runs after the view was
                // already deactivated.
                var view = RegionManager.Regions["MainRegion"].ActiveViews.Where(x => MvvmHelpers.GetImplementerFromViewOrViewModel<ViewModelBase>(x) == this).First();
                RegionManager.Regions["MainRegion"].Deactivate(view);
            });
        }
        
        /// <summary>
        /// These names are passed to SetProperty and double as the keys for validation errors on
        /// the matching collections.
        /// </summary>
        public const string FastqFilesName = "FastqFiles";
        protected ObservableCollection<SelectFilePath> fastqFiles;

        public const string BamFilesName = "BamFiles";
        protected ObservableCollection<SelectFilePath> bamFiles;

        public const string VcfFilesName = "VcfFiles";
        protected ObservableCollection<SelectFilePath> vcfFiles;

        public const string FoldersName = "Folders";
        protected ObservableCollection<string> folders;

        //トップ画面で使うファイル選択ラベル等の文言をセットするところ
        public abstract void OnloadViewImplement();

        //入力値チェック
        public abstract void CheckParameterImplement();

        //入力値をフィールド変数に詰めます。
        public abstract void SetParameterImplement();

        //解析実行
        public abstract void ProcExecuteImplement();

        //戻るボタン遷移元view名
        public abstract string BackViewName();

        #endregion

        /// <summary>
        /// Unity property injection: the container fills this after constructing the subclass.
        /// </summary>
        [Dependency]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// The cast throws if "Parameters" holds another type. If the entry is missing, dat becomes
        /// null and the next line throws.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            this.navigationContext = navigationContext;

            //パラメタを格納
            dat = (CommonDat)navigationContext.Parameters["Parameters"];

            // This is copied before the menu reset below, so when arriving from a menu the view's
            // IsFlow keeps dat's incoming value even though dat.IsFlow is then set to false.
            IsFlow = dat.IsFlow;
            //一連フローの画面設定
            if (dat.IsFlow)
            {
                IsBatch = true;
                IsCheckEnable = false;
                // Only the file name is displayed; the full path stays in dat.ReferenceFasta.
                if (!string.IsNullOrWhiteSpace(dat.ReferenceFasta)) ReferenceFasta = Path.GetFileName(dat.ReferenceFasta) ;
            }
            else
            {
                IsCheckEnable = true;
            }

            //メニューから遷移してきた時に、初期化する
            //other tools のメニューは、MenuView から遷移してくる。
            if (dat.FromViewName == typeof(MenuView).Name || dat.FromViewName == typeof(SideMenuView).Name) 
            {
                // The names compared above match because NextView stores the sender's class name
                // with "Model" removed (for example "MenuViewModel" becomes "MenuView"). Arriving
                // from either menu clears the file-selection set and leaves flow mode.
                dat.InitFileSelect = new HashSet<string>();
                dat.IsFlow = false;
            }

            //オンロード
            OnloadViewImplement();
        }

        /// <summary>
        /// Nothing to save on leaving, because every value that later views need is already written
        /// into dat.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true makes Prism reuse an existing instance of this view instead of creating a
        /// new one, so fields survive between visits unless KeepAlive was cleared.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Derives the sender name from the concrete type. For example, "FilterViewModel" becomes
        /// "FilterView". Replace removes every occurrence of "Model", not only a trailing one. The
        /// same dat object is passed on, so it is shared rather than copied.
        /// </summary>
        protected void NextView(string nextView)
        {
            //遷移先にデータを渡すための準備
            dat.FromViewName = this.GetType().Name.Replace("Model", "");
            var parameters = new NavigationParameters();
            parameters.Add("Parameters", dat);

            //遷移先
            RegionManager.RequestNavigate("MainRegion", nextView, parameters);
        }

        /// <summary>
        /// A new command is built on each read and has no CanExecute, so the button is always
        /// enabled.
        /// </summary>
        public DelegateCommand ExecuteCommand
        {
            get
            {
                return new DelegateCommand(() => ProcExecute());
            }
        }

        /// <summary>
        /// In flow mode, unless the next view is ProcessView, this skips the save-directory dialog
        /// and behaves like NextExecute. Otherwise the user must pick a save directory before
        /// anything runs.
        /// </summary>
        protected void ProcExecute()
        {
            //実行ボタンの場合

            //一連フローの場合
            if (dat.IsFlow && WorkFlowNextView() != typeof(ProcessView).Name)
            {
                //一連フローでつかわない画面の場合 NextExecuteを実施
                //WorkFlowNextView()が、ProcessViewになるのは、ProcessViewの戻るボタンのとき。
                NextExecute();
            }
            else
            {
                //通常の解析
                //入力チェック
                CheckParameterImplement();
                // Stops when CheckParameterImplement recorded any error, so SetParameterImplement
                // never sees input that failed validation.
                if (HasErrors) return;

                //入力をフィールド変数につめる
                SetParameterImplement();

                //初期パスを変える
                SaveDir = string.IsNullOrWhiteSpace(Properties.Settings.Default.saveDir) ? Path.Combine(@"C:\Users", Environment.UserName, "Documents") : Properties.Settings.Default.saveDir;

                //保存ディレクトリを取得
                var dialog = new CommonOpenFileDialog()
                {
                    Title = "保存ディレクトリ",
                    IsFolderPicker = true, // This property enables you to choose the folder.
                    InitialDirectory = SaveDir,
                    AddToMostRecentlyUsedList = false,
                    AllowNonFileSystemItems = false,
                    DefaultDirectory = Path.Combine(@"C:\Users", Environment.UserName, "Documents"),
                    EnsureFileExists = true,
                    EnsurePathExists = true,
                    EnsureReadOnly = false,
                    EnsureValidNames = true,
                    Multiselect = false,
                    ShowPlacesList = false,
                };

                // If the dialog is cancelled nothing else happens, although SetParameterImplement
                // has already written the inputs into dat.
                if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    //選択したディレクトリを初期パスにする
                    SaveDir = dialog.FileName;
                    dat.SaveDirectory = SaveDir;
                    DirectoryInfo directoryInfo = new DirectoryInfo(SaveDir);
                    // The parent of the chosen folder is stored, so the next dialog opens one
                    // level up. For example, picking C:\work\run1 saves C:\work. For a drive root,
                    // Parent is null and the root itself is saved.
                    Properties.Settings.Default.saveDir = (directoryInfo.Parent ?? directoryInfo).FullName;
                    Properties.Settings.Default.Save();

                    //一連フローに含んでいたら、次の処理をセットする
                    if (dat.IsFlow)
                    {
                        // In a flow, execution is left to the later page; this only advances to
                        // the next step.
                        NextView(WorkFlowNextView());
                    }
                    else ProcExecuteImplement();
                }
            }
        }

        public DelegateCommand NextCommand
        {
            get
            {
                return new DelegateCommand(() => NextExecute());
            }
        }

        /// <summary>
        /// Same check and set sequence as ProcExecute, but with no save-directory dialog. The dat
        /// null check comes only after both subclass hooks have run.
        /// </summary>
        public void NextExecute()
        {
            //入力チェック
            CheckParameterImplement();
            if (HasErrors) return;

            SetParameterImplement();
            if (dat != null && dat.IsFlow)
            {
                NextView(WorkFlowNextView());
            }
            else ProcExecuteImplement();
        }

        public DelegateCommand BackCommand
        {
            get
            {
                return new DelegateCommand(() => BackExecute());
            }
        }

        public void BackExecute()
        {
            // Navigates to whatever the subclass names. WorkFlowBackView is available to
            // subclasses for flow mode.
            NextView(BackViewName());
        }

        /// <summary>
        /// Looks up this view's position in dat.FlowView and returns the entry after it, or
        /// MenuView when it is last. Example with 3 entries: index 2 gives 3 &lt;= 3, so MenuView
        /// is returned. If this view is not in the list, IndexOf gives -1, and the first entry is
        /// returned when the list is not empty.
        /// </summary>
        protected string WorkFlowNextView()
        {
            int index = dat.FlowView.IndexOf(GetType().Name.Replace("Model", ""));
            if (dat.FlowView.Count <= index + 1) return typeof(MenuView).Name;

            return dat.FlowView[index + 1];
        }

        /// <summary>
        /// Returns the previous entry of dat.FlowView. MenuView is returned when this view is first
        /// (index 0) or absent (-1). For example, with index 2 the result is FlowView[1].
        /// </summary>
        protected string WorkFlowBackView()
        {
            int index = dat.FlowView.IndexOf(GetType().Name.Replace("Model", ""));
            if (index <= 0 || dat.FlowView.Count <= index) return typeof(MenuView).Name;

            return dat.FlowView[index - 1];
        }

        /// <summary>
        /// Resets every step flag and command text that the process view reads from dat, so a new
        /// run starts without the previous run's steps.
        /// </summary>
        protected void ClearMessage()
        {
            dat.IsAnnotate = false;
            dat.IsAssemble = false;
            dat.IsMapping = false;
            dat.IsConvert = false;
            dat.IsDetect = false;
            dat.IsNanoporeIndex = false;
            dat.ProcViewMappingCommands = string.Empty;
            dat.ProcViewAnnotateCommands = string.Empty;
            dat.ProcViewAssembleCommands = string.Empty;
            dat.ProcViewConvertCommands = string.Empty;
            dat.ProcViewDetectCommands = string.Empty;
        }

        /// <summary>
        /// Fails when the collection is null or has no entry with a non-empty FullPath. Null
        /// entries are tolerated by the ?. access. On success, any earlier error under propertyName
        /// is removed, so the UI clears its message.
        /// </summary>
        protected bool IsFileListNoneValidateProperty(string propertyName, ObservableCollection<SelectFilePath> SelectedFiles)
        {
            if (SelectedFiles == null)
            {
                AddError(propertyName, "file is not select?");
                return false;
            }
            if (!SelectedFiles.Any(f => !string.IsNullOrEmpty(f?.FullPath)))
            {
                AddError(propertyName, "file is not select?");
                return false;
            }

            RemoveError(propertyName);
            return true;
        }

        /// <summary>
        /// Only emptiness is checked here, so a list containing a blank string still passes.
        /// </summary>
        protected bool IsFolderListNoneValidateProperty(string propertyName, ObservableCollection<string> SelectedFiles)
        {
            if (SelectedFiles == null)
            {
                AddError(propertyName, "file is not select?");
                return false;
            }
            if (SelectedFiles.Count == 0)
            {
                AddError(propertyName, "file is not select?");
                return false;
            }

            RemoveError(propertyName);
            return true;
        }

        public string SelectedType
        {
            get { return selectedType; }
            set { SetProperty(ref selectedType, value); }
        }

        #region Command文字列を生成

        //nanopolish
        protected string NanopolishCommandArgsString(string fast5path, string outFastqPath)
        {
            // The parts are joined with single spaces and none is quoted, so paths must already be
            // in the form the target shell expects. The " -t " part carries its own leading space,
            // which produces a double space in the output.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.NanopolishPath);
            args.Add("extract");
            args.Add("-q");
            if (!string.IsNullOrWhiteSpace(dat.NanopolishType)) args.Add(" -t " + dat.NanopolishType);
            args.Add(fast5path);
            args.Add("-o " + outFastqPath);

            return string.Join(" ", args);
        }

        //poretools
        protected string PoretoolsCommandArgsString(string fast5path, string outFastqPath)
        {
            // The trailing "> file" is a shell redirection, so the string only works when run
            // through a shell. Any non-blank PoretoolsQuality adds --high-quality; the value
            // itself is never emitted.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.PoretoolsPath);
            args.Add("fastq");
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsType)) args.Add("--type " + dat.PoretoolsType);
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsQuality)) args.Add("--high-quality ");
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsMinLength)) args.Add("--min-length " + dat.PoretoolsMinLength);
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsMaxLength)) args.Add("--max-length " + dat.PoretoolsMaxLength);
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsStartTime)) args.Add("--start " + dat.PoretoolsStartTime);
            if (!string.IsNullOrWhiteSpace(dat.PoretoolsEndTime)) args.Add("--end " + dat.PoretoolsEndTime);

            args.Add(fast5path);
            args.Add(" > ");
            args.Add(outFastqPath);

            return string.Join(" ", args);
        }

        protected string Fast5DirectoryCommandLinuxStr(string fast5dir)
        {
            if(FileUtils.IsDirectorySublayer(fast5dir)) return ExecuteProc.WindowsPath2LinuxPath(fast5dir + "/*/*");
            return ExecuteProc.WindowsPath2LinuxPath(fast5dir);
        }

        //porechop
        protected string PorechopCommandArgsString(string fastqPath, string outDir)
        {
            // Porechop reads the given fastq and writes its output into outDir using the -b
            // option.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.PorechopPath);
            args.Add("--input");
            args.Add(fastqPath);
            args.Add("-b");
            args.Add(outDir);

            return string.Join(" ", args);
        }

        //canu
        protected string CanuCommandArgsString(string inputFile, string outPath)
        {
            // The run prefix comes from the input file name, so "reads.fastq" gives "-p reads".
            // genomeSize is always emitted, even when dat.CanuGenomeSize is blank; the two length
            // options appear only when set.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.CanuPath);
            args.Add("java=" + ToolsUtil.JavaPath);
            args.Add("gnuplot=" + ToolsUtil.GnuplotPath);
            args.Add("gnuplotTested=true");
            args.Add("-p " + Path.GetFileNameWithoutExtension(inputFile));
            args.Add("-d " + outPath);
            args.Add("genomeSize=" + dat.CanuGenomeSize);

            if (!string.IsNullOrWhiteSpace(dat.CanuMinReadLength)) args.Add("minReadLength=" + dat.CanuMinReadLength);
            if (!string.IsNullOrWhiteSpace(dat.CanuMinOverlapLength)) args.Add("minOverlapLength=" + dat.CanuMinOverlapLength);

            args.Add("-nanopore-raw");
            args.Add(inputFile);

            return string.Join(" ", args);
        }

        //bwa index
        protected string BwaIndexCommandArgsString(string referenceFasta)
        {
            // Builds the bwa index step for a reference path; no path conversion is done here.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.BWApath);
            args.Add("index");
            args.Add(referenceFasta);

            return string.Join(" ", args);
        }

        //bwa mem
        protected string BwaCommandArgsString(string inputFile, string outFile)
        {
            // The reference comes from dat.ReferenceFastaLinuxPath, which SelectReference sets, so
            // a reference must have been chosen for this command to be complete.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.BWApath);
            args.Add("mem");
            args.Add("-x ont2d");
            args.Add("-t " + dat.BwaCpuCore);
            args.Add("-o " + outFile);
            args.Add(dat.ReferenceFastaLinuxPath);
            args.Add(inputFile);

            return string.Join(" ", args);
        }

        //GraphMap
        protected string GraphMapCommandArgsString(string inputFile, string outFile)
        {
            // -C is added only for circular references. --evalue is emitted whatever the value of
            // dat.GraphMapEvalue.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.GraphmapPath);
            args.Add("align");
            args.Add("-t " + dat.GraphMapCpuCores);
            if (dat.GraphMapIsCircular) args.Add("-C");
            args.Add("-r " + dat.ReferenceFastaLinuxPath);
            args.Add("--fly-index");

            args.Add("--evalue " + dat.GraphMapEvalue);
            
            args.Add("-d " + inputFile);
            args.Add("-o " + outFile);

            return string.Join(" ", args);
        }

        //NanoSv
        protected string NanoSvCommandArgsString(string inputFile, string outFile)
        {
            // samtools is passed to NanoSV through its own path, not through PATH.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.NanoSvPath);
            args.Add("-t " + dat.NanoSvCpuCores);
            args.Add("-s " + ToolsUtil.SamtoolsPath);
            args.Add("-o " + outFile);
            args.Add(inputFile);

            return string.Join(" ", args);
        }

        //sniffles
        protected string SnifflesCommandArgsString(string inputFile, string outFile)
        {
            // Sniffles reads inputFile through -m and writes its result to outFile through -v.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.SnifflesPath);
            args.Add("-t " + dat.SnifflesCpuCores);
            args.Add("-m " + inputFile);
            args.Add("-v " + outFile);

            return string.Join(" ", args);
        }

        //SnpEff
        protected string SnpEffCommandArgsString(string inputFile, string outFile)
        {
            // Runs the SnpEff jar with a 4 GB Java heap. The result goes to outFile through a
            // shell redirection, so a shell is needed here too.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.JavaPath);
            args.Add("-Xmx4g");
            args.Add("-jar " + ToolsUtil.SnpEffPath);
            args.Add(dat.SnpEffData);
            args.Add(inputFile);
            args.Add(">");
            args.Add(outFile);

            return string.Join(" ", args);
        }
        
        //platypus
        protected string PlatypusCommandArgsString(string sortedBam, string outVcf)
        {
            // A failed parse leaves 0, so blank or non-numeric input, like "1", omits --nCPU and
            // --minReads and leaves the tool's defaults.
            int.TryParse(dat.PlatypusCpuCore, out int cpu);
            int.TryParse(dat.PlatypusMinReads, out int minReads);

            List<string> args = new List<string>();
            // The export ends with "; ", so the library path is set in the same shell line before
            // Python runs Platypus.
            args.Add("export LD_LIBRARY_PATH=" + ToolsUtil.ToolsDirectory + "/samtools/lib; ");
            args.Add(ToolsUtil.Python2Path);
            args.Add(ToolsUtil.PlatypusPath);
            args.Add("callVariants");
            args.Add("--bamFiles=" + sortedBam);
            args.Add("--refFile=" + dat.ReferenceFastaLinuxPath);
            args.Add("--output=" + outVcf);
            if (cpu > 1) args.Add("--nCPU " + cpu);
            if (minReads > 1) args.Add("--minReads  " + minReads);

            return string.Join(" ", args);
        }

        //snvSniffer
        protected string SNVSnifferCommandArgsString(string inputBam, string samHeader, string outVcf)
        {
            // The three filter options appear only when set. The sam header path is placed as a
            // bare argument before -g.
            List<string> args = new List<string>();
            args.Add(ToolsUtil.SNVSnifferPath);
            args.Add("snp");
            if(!string.IsNullOrWhiteSpace(dat.SNVSnifferMinAlleleFreq)) args.Add("-min_allele_freq " + dat.SNVSnifferMinAlleleFreq);
            if (!string.IsNullOrWhiteSpace(dat.SNVSnifferMinCover)) args.Add("-min_cov " + dat.SNVSnifferMinCover);
            if (!string.IsNullOrWhiteSpace(dat.SNVSnifferMinPvalue)) args.Add("-pvalue  " + dat.SNVSnifferMinPvalue);
            args.Add("-f 2");
            args.Add(samHeader);
            args.Add("-g " + dat.ReferenceFastaLinuxPath);
            args.Add("-o " + outVcf);
            args.Add(inputBam);

            return string.Join(" ", args);
        }

        //convert sam to bam
        protected string Sam2BamArgsString(string samFile, string outbam, string cpuCores = "1")
        {
            // The output path is derived from samFile: C:\data\a.sam gives the converted form of
            // C:\data\a.bam. --threads is added only when cpuCores parses to more than 1. Parts
            // are joined with two spaces.
            int.TryParse(cpuCores, out int cpu);
            outbam = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(Path.GetDirectoryName(samFile), Path.GetFileNameWithoutExtension(samFile) + ".bam"));

            List<string> args = new List<string>();
            args.Add(ToolsUtil.SamtoolsPath);
            args.Add("view");
            if(cpu > 1) args.Add("--threads " +cpuCores);
            args.Add("-o " + outbam);
            args.Add("-Sb " + samFile);

            return string.Join("  ", args);
        }

        //convert bam to sorted bam
        protected string BamSortArgsString(string bamFile, out string outbam, string cpuCores = "1")
        {
            // Returns the sorted-file path through outbam in converted form, so callers can chain
            // it into the index step. For example, C:\data\a.bam gives the converted form of
            // C:\data\a_sorted.bam.
            int.TryParse(cpuCores, out int cpu);
            outbam = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(Path.GetDirectoryName(bamFile), Path.GetFileNameWithoutExtension(bamFile) + "_sorted.bam" ));
            bamFile = ExecuteProc.WindowsPath2LinuxPath(bamFile);

            List<string> args = new List<string>();
            args.Add(ToolsUtil.SamtoolsPath);
            args.Add("sort");
            if (cpu > 1) args.Add("--threads " + cpuCores);
            args.Add(bamFile);
            args.Add("-o " + outbam);

            return string.Join("  ", args);
        }

        //index bam
        protected string BamIndexArgsString(string bamFile, string cpuCores = "1")
        {
            int.TryParse(cpuCores, out int cpu);
            // Converting the path is the only preparation; the cpuCores value plays no part in the
            // built string.
            bamFile = ExecuteProc.WindowsPath2LinuxPath(bamFile);

            List<string> args = new List<string>();
            args.Add(ToolsUtil.SamtoolsPath);
            args.Add("index");
            args.Add(bamFile);

            return string.Join("  ", args);
        }

        //extract header file of bam
        protected string SamHeaderArgsString(string bamFile, out string samHeader)
        {
            // The header path is built from the already converted bam path, by adding
            // "_header.sam" to the bam file name in the same directory. The caller receives it
            // through samHeader.
            bamFile = ExecuteProc.WindowsPath2LinuxPath(bamFile);
            samHeader = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(Path.GetDirectoryName(bamFile), Path.GetFileNameWithoutExtension(bamFile) + "_header.sam"));

            List<string> args = new List<string>();
            args.Add(ToolsUtil.SamtoolsPath);
            args.Add("view -H");
            args.Add(bamFile);
            args.Add("-o");
            args.Add(samHeader);

            return string.Join("  ", args);
        }

        //faidx
        protected string FastaIndexArgsString(string fastaFile)
        {
            // Converts the fasta path, then builds a samtools faidx command on it.
            fastaFile = ExecuteProc.WindowsPath2LinuxPath(fastaFile);

            List<string> args = new List<string>();
            args.Add(ToolsUtil.SamtoolsPath);
            args.Add("faidx");
            args.Add(fastaFile);

            return string.Join("  ", args);
        }

        //fastq複数ファイルを一つに結合する
        protected string CatBoundFiles(string[] filePaths,  string outFilePath)
        {
            // The input paths are joined with spaces and redirected into one file, so the order of
            // filePaths is the order of the concatenated content.
            List<string> args = new List<string>();
            args.Add("cat");
            args.Add(string.Join(" ", filePaths));
            args.Add(">");
            args.Add(outFilePath);

            return string.Join(" ", args);
        }

        #endregion

        #region property
        protected bool isFlow = false;
        /// <summary>
        /// Bound to the UI. OnNavigatedTo sets it from dat.
        /// </summary>
        public bool IsFlow
        {
            get { return isFlow; }
            set { SetProperty(ref isFlow, value); }
        }

        protected bool isExecuteEnable = true;
        public bool IsExecuteEnable
        {
            get { return isExecuteEnable; }
            set { SetProperty(ref isExecuteEnable, value); }
        }

        protected bool isBatch = false;
        public bool IsBatch
        {
            get { return isBatch; }
            set { SetProperty(ref isBatch, value); }
        }

        protected bool isCheckEnable = true;
        public bool IsCheckEnable
        {
            get { return isCheckEnable; }
            set { SetProperty(ref isCheckEnable, value); }
        }

        /// <summary>
        /// Setting this to true, when the value actually changes, also switches SelectedTool to
        /// "poretools". Setting it to false leaves the current tool alone.
        /// </summary>
        protected bool isNanoporeIndex = false;
        public bool IsNanoporeIndex
        {
            get { return isNanoporeIndex; }
            set { 
                if(SetProperty(ref isNanoporeIndex, value))
                {
                    if(isNanoporeIndex) SelectedTool = "poretools";
                }
            }
        }

        public ObservableCollection<SelectFilePath> FastqFiles
        {
            get { return fastqFiles; }
            set {
                // After the change notification, the paths are copied into dat. Assigning null
                // throws at Select. Adding to or removing from the collection in place does not
                // update dat; only replacing the whole collection does.
                SetProperty(ref fastqFiles, value, FastqFilesName);
                dat.FastqFullpaths = FastqFiles.Select(f => f.FullPath).ToArray();
            }
        }

        public ObservableCollection<SelectFilePath> BamFiles
        {
            get { return bamFiles; }
            set {
                // Same mirroring as FastqFiles, into dat.BamFullpaths.
                SetProperty(ref bamFiles, value, BamFilesName);
                dat.BamFullpaths = BamFiles.Select(f => f.FullPath).ToArray();
            }
        }

        public ObservableCollection<SelectFilePath> VcfFiles
        {
            get { return vcfFiles; }
            set {
                // Same mirroring, into dat.VcfFullpaths.
                SetProperty(ref vcfFiles, value, VcfFilesName);
                dat.VcfFullpaths = VcfFiles.Select(f => f.FullPath).ToArray();
            }
        }

        public ObservableCollection<string> Folders
        {
            get { return folders; }
            set
            {
                SetProperty(ref folders, value, FoldersName);
                // The folder strings are copied as they are into dat.Fast5Fullpaths. A null
                // assignment throws here.
                dat.Fast5Fullpaths = Folders.ToArray();
            }
        }

        /// <summary>
        /// Copies the sequence into a new collection, so assigning the result to Folders goes
        /// through its setter.
        /// </summary>
        protected ObservableCollection<string> CreateSelectFolderList(IEnumerable<string> folders)
        {
            ObservableCollection<string> items = new ObservableCollection<string>();
            foreach (var file in folders)
            {
                items.Add(file);
            }
            return items;
        }

        protected ObservableCollection<SelectFilePath> CreateSelectFilePathList(string[] files)
        {
            ObservableCollection<SelectFilePath> items = new ObservableCollection<SelectFilePath>();
            foreach (var file in files)
            {
                // FileName is the display name. For example, C:\data\a.fastq gives "a.fastq",
                // while FullPath keeps the whole path.
                items.Add(new SelectFilePath() { FullPath = file, FileName = Path.GetFileName(file) });
            }
            return items;
        }

        protected ObservableCollection<string> selectTools;
        public ObservableCollection<string> SelectTools
        {
            get { return selectTools; }
            set { SetProperty(ref selectTools, value); }
        }

        protected string selectedTool;
        public string SelectedTool
        {
            get { return selectedTool; }
            set { SetProperty(ref selectedTool, value); }
        }

        #region CPU性能
        //選択可能なCpu個数: VM搭載PCを考慮しておく
        protected const string DefaultUseCpu = "2";

        protected ObservableCollection<string> cpuCore;
        public ObservableCollection<string> CpuCore
        {
            get { return cpuCore; }
            set { SetProperty(ref cpuCore, value); }
        }

        protected string selectedCpuCores;
        public string SelectedCpuCores
        {
            get { return selectedCpuCores; }
            set { SetProperty(ref selectedCpuCores, value); }
        }

        /// <summary>
        /// Produces "1" up to the processor count. For example, 4 logical processors give
        /// "1","2","3","4".
        /// </summary>
        protected ObservableCollection<string> CpuCoreCollection()
        {
            ObservableCollection < string > items = new ObservableCollection<string>();
            
            foreach (int i in Enumerable.Range(1, Environment.ProcessorCount))
            {
                items.Add(i.ToString());
            }
            return items;
        }
        #endregion

        /// <summary>
        /// Created once in the constructor, unlike the other commands, which are rebuilt on each
        /// read.
        /// </summary>
        public DelegateCommand CloseCommand { get; }

        #endregion

        #region ファイル選択ボタン

        /// <summary>
        /// Fallback start folder; ProcExecute replaces it from the saveDir setting before opening
        /// its dialog.
        /// </summary>
        protected string SaveDir = Path.Combine(@"C:\Users", Environment.UserName, "Documents");

        public DelegateCommand SelectFastqCommand
        {
            get
            {
                return new DelegateCommand(() => SelectFileFastq());
            }
        }

        /// <summary>
        /// Selecting files replaces the whole list rather than appending, which also refreshes dat
        /// through the setter.
        /// </summary>
        private void SelectFileFastq()
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.InitialDirectory = SelectedDir;
            dialog.Filter = "すべてのファイル|*.*|fastq ファイル|*.fastq" ;
            dialog.FilterIndex = 2;
            
            if (dialog.ShowDialog() == true)
            {
                FastqFiles = CreateSelectFilePathList(dialog.FileNames);
                // Passing the first file makes the SelectedDir setter store that file's directory.
                SelectedDir = dialog.FileNames.First();
            }
        }

        public DelegateCommand SelectBamCommand
        {
            get
            {
                return new DelegateCommand(() => SelectFileBam());
            }
        }

        /// <summary>
        /// Same flow as the fastq picker, with a bam filter.
        /// </summary>
        private void SelectFileBam()
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.InitialDirectory = SelectedDir;
            dialog.Filter = "すべてのファイル|*.*|bam ファイル|*.bam";
            dialog.FilterIndex = 2;

            if (dialog.ShowDialog() == true)
            {
                BamFiles = CreateSelectFilePathList(dialog.FileNames);
                SelectedDir = dialog.FileNames.First();
            }
        }

        public DelegateCommand SelectVcfCommand
        {
            get
            {
                return new DelegateCommand(() => SelectFileVcf());
            }
        }

        /// <summary>
        /// Same flow as the fastq picker, with a vcf filter.
        /// </summary>
        private void SelectFileVcf()
        {
            var dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.InitialDirectory = SelectedDir;
            dialog.Filter = "すべてのファイル|*.*|vcf ファイル|*.vcf";
            dialog.FilterIndex = 2;

            if (dialog.ShowDialog() == true)
            {
                VcfFiles = CreateSelectFilePathList(dialog.FileNames);
                SelectedDir = dialog.FileNames.First();
            }
        }

        public DelegateCommand SelectFolderCommand
        {
            get
            {
                return new DelegateCommand(() => SelectFolder());
            }
        }

        /// <summary>
        /// Several Fast5 folders can be picked at once.
        /// </summary>
        private void SelectFolder()
        {
            var dialog = new CommonOpenFileDialog("Fast5フォルダ選択");
            
            dialog.IsFolderPicker = true;
            dialog.Multiselect = true;
            dialog.InitialDirectory = SelectedDir;
            var result = dialog.ShowDialog();

            if (result == CommonFileDialogResult.Ok)
            {
                Folders = CreateSelectFolderList(dialog.FileNames);
                // A folder path is passed here, so the setter stores its parent. The next dialog
                // opens one level above the chosen folder.
                SelectedDir = dialog.FileNames.First();
            }
        }

        protected const string ReferenceFastaName = "ReferenceFasta";
        /// <summary>
        /// Holds only the displayed file name; the full and converted paths live in dat.
        /// </summary>
        protected string referenceFasta;
        public string ReferenceFasta
        {
            get { return referenceFasta; }
            set { SetProperty(ref referenceFasta, value, ReferenceFastaName); }
        }

        public DelegateCommand SelectRefarenceCommand
        {
            get
            {
                return new DelegateCommand(() => SelectReference());
            }
        }

        /// <summary>
        /// Keeps three forms of the choice: the bare name for display, the full Windows path, and
        /// its converted form that the command builders use.
        /// </summary>
        protected void SelectReference()
        {
            var dialog = new OpenFileDialog();
            dialog.InitialDirectory = SelectedDir;
            dialog.Filter = "すべてのファイル|*.*|fasta ファイル|*.fasta;*.fa";
            dialog.FilterIndex = 2;

            if (dialog.ShowDialog() == true)
            {
                ReferenceFasta = Path.GetFileName(dialog.FileName);
                dat.ReferenceFasta = dialog.FileName;
                dat.ReferenceFastaLinuxPath = ExecuteProc.WindowsPath2LinuxPath(dat.ReferenceFasta);
                SelectedDir = dialog.FileName;
            }
        }

        public DelegateCommand SelectFolderClearCommand
        {
            get
            {
                return new DelegateCommand(() => 
                {
                    // Clear empties the collection in place and does not go through the Folders
                    // setter, so dat.Fast5Fullpaths is not rewritten by this command.
                    if (Folders != null) Folders.Clear();
                });
            }
        }

        private string selectedDir;
        /// <summary>
        /// The getter reloads the value from settings on every read. The setter keeps only the
        /// directory part. For example, C:\data\a.fastq stores C:\data. A root such as C:\ has no
        /// directory part and falls back to Documents. Every set writes the settings file.
        /// </summary>
        protected string SelectedDir
        {
            get
            {
                selectedDir = string.IsNullOrWhiteSpace(Properties.Settings.Default.selectDir) ? Path.Combine(@"C:\Users", Environment.UserName, "Documents") : Properties.Settings.Default.selectDir;
                return selectedDir ;
            }
            set
            {
                selectedDir = string.IsNullOrWhiteSpace(Path.GetDirectoryName(value)) ? Path.Combine( @"C:\Users", Environment.UserName, "Documents" ) : Path.GetDirectoryName(value);
                Properties.Settings.Default.selectDir = selectedDir;
                Properties.Settings.Default.Save();
            }
        }
        #endregion
    }
}
