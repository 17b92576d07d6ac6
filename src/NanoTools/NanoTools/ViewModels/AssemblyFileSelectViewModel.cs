/*
 * Backs the screen where the user picks FASTQ files and an assembly tool, then passes them on and
 * opens that tool's settings view. It overrides base-class hooks. CheckParameterImplement checks
 * the FASTQ list. SetParameterImplement writes the tool name, the file paths and the batch flag
 * into the shared dat object. ProcExecuteImplement picks the next view by tool name. The file list
 * is created only the first time this type is recorded in dat.InitFileSelect. The batch flag is
 * reset to true on every load.
 */
using NanoTools.Model;
using NanoTools.ViewModels.Common;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NanoTools.Views;

namespace NanoTools.ViewModels
{
    class AssemblyFileSelectViewModel : ViewModelBase
    {

        /*******************************************************
         *　  コマンド
         * ****************************************************/
        public DelegateCommand AssemblySelectNextCommand { get; }
        public DelegateCommand AssemblySelectBackCommand { get; }
        public override void CheckParameterImplement()
        {
            // The FASTQ list is the only input this screen checks.
            AssemblyFastqSelectValidateProperty(FastqFilesName, FastqFiles);
        }
        protected void AssemblyFastqSelectValidateProperty(string propertyName, Object value)
        {
            switch (propertyName)
            {
                case FastqFilesName:
                    {
                        // The cast assumes the caller passes the FASTQ collection, as
                        // CheckParameterImplement does.
                        IsFileListNoneValidateProperty(propertyName, (ObservableCollection<SelectFilePath>)value);
                        break;
                    }
            }
        }
        
        public AssemblyFileSelectViewModel()
        {
            // Screen-specific command names map to the base Back and Next commands for view
            // binding.
            AssemblySelectBackCommand = BackCommand;
            AssemblySelectNextCommand = NextCommand;
            // canu is the only assembler offered, and it starts selected.
            selectTools = new ObservableCollection<string> { "canu"};
            selectedTool = "canu";
        }
        public override void SetParameterImplement()
        {
            dat.AssembleTool = selectedTool;
            dat.FastqFullpaths = FastqFiles.Select(f => f.FullPath).ToArray();
            // Whatever IsBatch holds here goes to dat; each load sets it to true first.
            dat.IsBatch      = IsBatch;
        }
        public override void ProcExecuteImplement()
        {
            switch(selectedTool)
            {
                case "canu":
                    {
                        NextView(nameof(CanuView));
                        break;
                    }
                // Any tool name other than canu falls back to the generic selection view.
                default :
                    {
                        NextView(nameof(SelectView));
                        break;
                    }
            }
        }


        public override void OnloadViewImplement()
        {
            // Inside a workflow, the assembler stored earlier in dat is restored.
            if (dat.IsFlow) SelectedTool = dat.AssembleTool;
            // The runtime type name marks the first visit, so later visits keep the earlier file
            // list.
            if( !dat.InitFileSelect.Contains(this.GetType().Name))
            {
                dat.InitFileSelect.Add(this.GetType().Name);
                FastqFiles = new ObservableCollection<SelectFilePath>();
            }
            // This runs on every load, so a batch choice made earlier does not survive returning
            // to this screen.
            IsBatch = true;
        }
        public override string BackViewName()
        {
            // A workflow steps back through its sequence; otherwise Back returns to the menu.
            if (dat.IsFlow)
                return WorkFlowBackView();
            else
                return nameof(MenuView);
        }
    }

}
