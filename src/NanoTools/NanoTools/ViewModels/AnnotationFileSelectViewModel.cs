/*
 * Backs the screen where the user picks VCF files and an annotation tool, then passes both on and
 * opens that tool's settings view. Each member overrides a base-class hook.
 * CheckParameterImplement checks the VCF list. SetParameterImplement copies the tool name and file
 * paths into the shared dat object. ProcExecuteImplement chooses the next view. On load, the file
 * list is created only on this type's first visit, so later visits keep earlier picks.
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
    class AnnotationFileSelectViewModel : ViewModelBase
    {
        /*******************************************************
         *　  コマンド
         * ****************************************************/
        public DelegateCommand AnnotationFileSelectNextCommand { get; }
        public DelegateCommand AnnotationFileSelectBackCommand { get; }
        public override void CheckParameterImplement()
        {
            // The VCF list is the only input this screen checks.
            AnnotationFileSelectValidateProperty(VcfFilesName, vcfFiles);
        }
        protected void AnnotationFileSelectValidateProperty(string propertyName, Object value)
        {
            switch (propertyName)
            {
                case VcfFilesName:
                    {
                        // The cast assumes the caller passes the file collection, as
                        // CheckParameterImplement does.
                        IsFileListNoneValidateProperty(propertyName, (ObservableCollection<SelectFilePath>)value);
                        break;
                    }
            }
        }
        public AnnotationFileSelectViewModel()
        {
            // Screen-specific names point at the base commands, so the view can bind to them under
            // its own names.
            AnnotationFileSelectBackCommand = BackCommand;
            AnnotationFileSelectNextCommand = NextCommand;
            // snpEff is the only tool offered, and it is preselected.
            selectTools = new ObservableCollection<string> { "snpEff" };
            selectedTool = "snpEff";
        }
        public override void ProcExecuteImplement()
        {
            switch (selectedTool)
            {
                case "snpEff":
                    {
                        NextView(nameof(SnpEffView));
                        break;
                    }
                // Any other tool name falls back to the generic selection view.
                default:
                    {
                        NextView(nameof(SelectView));
                        break;
                    }
            }
        }

        public override void SetParameterImplement()
        {
            dat.AnnotateTool = selectedTool;
            // An empty list yields an empty array.
            dat.VcfFullpaths = VcfFiles.Select(f => f.FullPath).ToArray();
        }
        public override void OnloadViewImplement()
        {
            // Inside a workflow, the tool stored earlier in dat is restored.
            if (dat.IsFlow) SelectedTool = dat.AnnotateTool;
            // The key is the runtime type name, so each screen type starts with a fresh list once.
            if (!dat.InitFileSelect.Contains(this.GetType().Name))
            {
                dat.InitFileSelect.Add(this.GetType().Name);
                VcfFiles = new ObservableCollection<SelectFilePath>();
            }
        }
        public override string BackViewName()
        {
            // A workflow steps back through its own sequence; otherwise Back returns to the menu.
            if (dat.IsFlow)
                return WorkFlowBackView();
            else
                return nameof(MenuView);
        }
    }
}
