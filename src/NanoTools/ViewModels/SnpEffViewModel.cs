/*
 * Chooses an installed snpEff database and turns every VCF in the shared data into an annotation
 * command. The installed names come from the subfolders of snpEff's data directory, listed through
 * a Linux-side call. The list is rebuilt after the download dialog closes so that new databases
 * appear. Validation accepts only a non-blank name present in that list. On execute, the choice is
 * recorded, the output folder becomes an annotate subfolder of the save directory, the commands
 * are built and the process view is shown.
 */
using Unity;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.IO;
using NanoTools.ViewModels.Common;
using NanoTools.Views;
using Prism;
using NanoTools.Proc.Utils;
using System.Collections.Generic;
using NanoTools.Proc;

namespace NanoTools.ViewModels
{
    class SnpEffViewModel : ViewModelBase
    {
        protected ObservableCollection<string> snpEffData;
        private const string SelectedSnpEffDataName = nameof(SelectedSnpEffData);
        protected string selectedSnpEffData;

        public SnpEffViewModel()
        {
            SnpEffNextCommand = ExecuteCommand;
            SnpEffBackCommand = BackCommand;
            SnpEffDownloadCommand = new DelegateCommand(AddSnpEffData);

            SnpEffData = SetSnpEffData();
            // Execute starts enabled only when at least one database is installed.
            IsExecuteEnable = SnpEffData.Count > 0;
        }

        public DelegateCommand SnpEffNextCommand { get; }
        public DelegateCommand SnpEffBackCommand { get; }
        public DelegateCommand SnpEffDownloadCommand { get; }

        public ObservableCollection<string> SnpEffData
        {
            get
            {
                return snpEffData;
            }
            set
            {
                SetProperty(ref snpEffData, value);
            }
        }
        public string SelectedSnpEffData
        {
            get
            {
                return selectedSnpEffData;
            }
            set
            {
                SetProperty(ref selectedSnpEffData, value, SelectedSnpEffDataName);
                // A non-blank choice enables execute; a blank one leaves it unchanged.
                if (!string.IsNullOrWhiteSpace(selectedSnpEffData))
                    IsExecuteEnable = true;
            }
        }

        private ObservableCollection<string> SetSnpEffData()
        {
            // The data folder beside the snpEff path, converted to a Linux path so it can be
            // listed and stripped from each result.
            var dbDir = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(Path.GetDirectoryName(ToolsUtil.SnpEffPath), "data"));
            var dirs = ExecuteProc.UnderDirectories(dbDir);
            var lines = new List<string>();

            // Each output line is one directory. Removing the data-folder prefix and all slashes
            // leaves its name, so /x/snpEff/data/GRCh38.99/ becomes GRCh38.99. Blank results are
            // dropped.
            foreach (var l in dirs.Split(new[] { '\n' }))
            {
                var t = l.Trim();
                var dbName = t.Replace(dbDir, "");
                dbName = dbName.Replace("/", "");
                dbName = dbName.Trim();
                if (!string.IsNullOrWhiteSpace(dbName))
                    lines.Add(dbName);
            }
            return new ObservableCollection<string>(lines);
        }

        protected void AddSnpEffData()
        {
            var vm = new SnpEffDownloadViewModel();
            var view = new SnpEffDownloadView()
            {
                DataContext = vm
            };
            // Blocks until the download window closes.
            view.ShowDialog();

            SnpEffData = SetSnpEffData();
            // Preselects the genome picked in the dialog. Validation still rejects it unless it
            // now appears among the installed folders.
            if(vm.SelectSnpEffName!= null)
                SelectedSnpEffData = vm.SelectSnpEffName.Genome;
        }
        
        public override void ProcExecuteImplement()
        {
            dat.IsAnnotate = true;
            dat.ProcViewAnnotateCommands = "snpEff " + "\n" +
                                           "database :" + selectedSnpEffData + "\n";

            // Set before BatchProcess, which builds the output paths from it.
            dat.OutDirectory = Path.Combine(SaveDir, "annotate");

            BatchProcess();

            NextView(nameof(ProcessView));
        }

        protected void BatchProcess()
        {
            var commands = new List<string>();

            foreach (var fullpath in dat.VcfFullpaths)
            {
                var linuxPath = ExecuteProc.WindowsPath2LinuxPath(fullpath);
                // The output name is the input base name, then the database, joined and ended by
                // underscores: s1.vcf with GRCh38.99 becomes s1_GRCh38.99_.vcf in the output
                // folder.
                var outFilePath = ExecuteProc.WindowsPath2LinuxPath(Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(fullpath) + "_" +selectedSnpEffData +"_"  + ".vcf"));

                commands.Add(SnpEffCommandArgsString(linuxPath,outFilePath));
            }

            dat.Commands = commands.ToArray();
        }

        public override void CheckParameterImplement()
        {
            SnpEffValidateProperty(SelectedSnpEffDataName, selectedSnpEffData);
        }

        protected void SnpEffValidateProperty(string propertyName, object value)
        {
            // Only the selected-database property is validated; any other name is ignored.
            if (propertyName != SelectedSnpEffDataName)
            {
                return;
            }

            // Trimmed before it is compared with the installed names.
            string currentValue = (value != null) ? value.ToString().Trim() : null;
            if (string.IsNullOrWhiteSpace(currentValue))
            {
                AddError(propertyName, "not select snpEff-database");
            }
            else if (snpEffData.Count == 0)
            {
                AddError(propertyName, "not select snpEff-database");
            }
            else if (!snpEffData.Contains(currentValue))
            {
                AddError(propertyName, "not select snpEff-database");
            }
            else
                RemoveError(propertyName);
        }

        public override void SetParameterImplement()
        {
                dat.SnpEffData = selectedSnpEffData;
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
                return nameof(MenuView);
            }
        }
    }
}
