/*
 * Backs the screen where FASTQ files and a mapping tool, BWA or GraphMap, are chosen before that
 * tool's settings view opens. CheckParameterImplement checks the FASTQ selection.
 * SetParameterImplement stores the tool, the files' full paths and the batch flag in the shared
 * dat object. ProcExecuteImplement navigates by tool name. The FASTQ list is created only on this
 * type's first load, which is tracked in dat.InitFileSelect.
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

    internal class MappingFileSelectViewModel : ViewModelBase
    {

        public DelegateCommand MappingFileSelectNextCommand { get; }
        public DelegateCommand MappingFileSelectBackCommand { get; }

        public MappingFileSelectViewModel()
        {
            // Sets the backing fields directly, so no change notification is raised during
            // construction; GraphMap is the default.
            selectTools = new ObservableCollection<string> { "BWA", "GraphMap" };
            selectedTool = "GraphMap";

            this.MappingFileSelectNextCommand = this.NextCommand;
            this.MappingFileSelectBackCommand = this.BackCommand;
        }
        public override void CheckParameterImplement()
        {
            this.MappingFileSelectFilesValidateProperty(FastqFilesName, fastqFiles);
        }

        protected void MappingFileSelectFilesValidateProperty(string propertyName, object value)
        {
            switch (propertyName)
            {
                case FastqFilesName:
                    IsFileListNoneValidateProperty(propertyName,(ObservableCollection<SelectFilePath>) value);
                    break;
                default:
                    break;
            }
        }

        public override void SetParameterImplement()
        {
            // Saving the tool lets a later workflow load restore it in OnloadViewImplement from
            // dat.MappingTool.
            dat.MappingTool = selectedTool;
            // Keeps only each entry's FullPath, in list order.
            dat.FastqFullpaths = FastqFiles.Select(f => f.FullPath).ToArray();
            dat.IsBatch = IsBatch;
        }
    
        public override void ProcExecuteImplement()
        {
            switch (selectedTool)
            {
                case "BWA":
                    this.NextView(typeof(BwaView).Name);
                    break;

                case "GraphMap":
                    this.NextView(typeof(GraphMapView).Name);
                    break;

                // Any other name, including null, falls back to SelectView.
                default:
                    this.NextView(typeof(SelectView).Name);
                    break;
            }
        }

        public override void OnloadViewImplement()
        {
            if(dat.IsFlow)
                SelectedTool = dat.MappingTool;
            if (!dat.InitFileSelect.Contains(GetType().Name))
            {
                dat.InitFileSelect.Add(GetType().Name);
                this.FastqFiles = new ObservableCollection<SelectFilePath>();
            }
            // Runs on every load after the list handling, so IsBatch starts as true each time
            // unless it is changed on screen before the parameters are set.
            this.IsBatch = true;
        }

        public override string BackViewName()
        {
            if (dat.IsFlow)
                return base.WorkFlowBackView();
            else
                return typeof(MenuView).Name;
        }
    }
}
