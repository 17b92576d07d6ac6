/*
 * Backs the screen where the user picks BAM files and a variant-detection tool, then opens that
 * tool's settings view. The overrides split the work: CheckParameterImplement checks the BAM
 * selection, SetParameterImplement copies the files' full paths into the shared dat object, and
 * ProcExecuteImplement chooses the next view from the selected tool name. On load, a workflow run
 * takes the tool from dat.DetectTool. The BAM list is created only on this type's first load,
 * which is recorded in dat.InitFileSelect, so later visits keep the earlier selection.
 */
namespace NanoTools.ViewModels
{
    using System;
    using System.Linq;
    using System.Collections.ObjectModel;

    using Prism.Commands;

    using Microsoft.WindowsAPICodePack.Dialogs;

    using ViewModels.Common;
    using Views;
    using Proc;
    using Model;

    internal class DetectFileSelectViewModel : ViewModelBase
    {

        public DelegateCommand DetectFileSelectBackCommand { get; }
        public DelegateCommand DetectFileSelectNextCommand { get; }

        public DetectFileSelectViewModel()
        {
            this.DetectFileSelectBackCommand = this.BackCommand;
            this.DetectFileSelectNextCommand = this.NextCommand;
            this.SelectTools = new ObservableCollection<string> { "Sniffles", "SNVSniffer", "Platypus" };
            // SNVSniffer is preselected, so unless a workflow value replaces it,
            // ProcExecuteImplement goes to SNVSnifferView.
            this.SelectedTool = "SNVSniffer";
        }
        public override void CheckParameterImplement()
        {
            this.DetectSelectValidateProperty(BamFilesName, this.BamFiles);
        }
        protected void DetectSelectValidateProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case BamFilesName:
                    // The cast relies on the only caller in this class passing BamFiles under
                    // BamFilesName.
                    IsFileListNoneValidateProperty(propertyName, (ObservableCollection<SelectFilePath>)value);
                    break;

                default:
                    break;
            }
        }

        public override void SetParameterImplement()
        {
            // Projects each selected entry to its FullPath, so dat holds plain strings in the
            // list's order.
            dat.BamFullpaths = BamFiles.Select(f => f.FullPath).ToArray();
        }

        public override void ProcExecuteImplement()
        {
            // Any name without a case, including null, falls back to SelectView.
            switch (selectedTool)
            {
                case "NanoSV":
                    NextView(typeof(NanoSVView).Name);
                    break;

                case "Sniffles":
                    NextView(typeof(SnifflesView).Name);
                    break;

                case "Platypus":
                    NextView(typeof(PlatypusView).Name);
                    break;

                case "SNVSniffer":
                    NextView(typeof(SNVSnifferView).Name);
                    break;

                default:
                    NextView(typeof(SelectView).Name);
                    break;
            }
        }

        public override void OnloadViewImplement()
        {
            if (dat.IsFlow)
                SelectedTool = dat.DetectTool;
            // The key is the runtime type name, so the list is reset only on the first load of
            // this view model type.
            if (!dat.InitFileSelect.Contains(GetType().Name))
            {
                dat.InitFileSelect.Add(GetType().Name);
                this.BamFiles = new ObservableCollection<SelectFilePath>();
            }
        }

        public override string BackViewName()
        {
            // In a workflow the back target comes from the base class's workflow logic; otherwise
            // Back returns to MenuView.
            if (dat.IsFlow)
                return base.WorkFlowBackView();
            else
                return typeof(MenuView).Name;
        }
    }
}
