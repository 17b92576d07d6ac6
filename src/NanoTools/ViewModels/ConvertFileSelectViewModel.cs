/*
 * Lets the user choose fast5 folders and a conversion tool (nanopolish or poretools). It requires
 * at least one folder that contains a .fast5 file, then stores the choice in the shared dat object
 * and opens the chosen tool's view. The folder list is reset only on the first visit, which is
 * tracked by this type's name in dat.InitFileSelect, so later visits keep the earlier selection.
 */
namespace NanoTools.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.IO;

    using Prism.Commands;
    using Microsoft.WindowsAPICodePack.Dialogs;

    using ViewModels.Common;
    using Views;
    using Proc;
    using Models;

    internal class ConvertFileSelectViewModel : ViewModelBase
    {
        public DelegateCommand ConvertFileSelectBackCommand { get; }
        public DelegateCommand ConvertFileSelectNextCommand { get; }

        public ConvertFileSelectViewModel()
        {
            this.ConvertFileSelectBackCommand = this.BackCommand;
            // Next uses the inherited NextCommand rather than ExecuteCommand, because this view
            // only selects input and navigates.
            this.ConvertFileSelectNextCommand = this.NextCommand;
            this.SelectTools = new ObservableCollection<string> { "nanopolish", "poretools" };
            // Defaults to poretools unless selectedTool already holds a value.
            this.SelectedTool = string.IsNullOrWhiteSpace(selectedTool) ? "poretools" : selectedTool;
        }

        public override void CheckParameterImplement()
        {
            if (ConvertFast5SelectValidateProperty(FoldersName, folders))
            {
                RemoveError(FoldersName);
            }
            else
            {
                AddError(FoldersName, "not select or no include fast5");
            }
        }

        /// <summary>
        /// Returns true only when the folder list passes IsFolderListNoneValidateProperty and a
        /// .fast5 file is found. Any other property name yields false.
        /// </summary>
        protected bool ConvertFast5SelectValidateProperty(string propertyName, object value)
        {
            var isIncludeFast5 = false;
            switch (propertyName)
            {
                case FoldersName:
                    if (IsFolderListNoneValidateProperty(propertyName, (ObservableCollection<string>)value))
                    {
                        isIncludeFast5 = IsIncludeFast5((ObservableCollection<string>)value);
                    }
                    break;
                default:
                    break;
            }

            return isIncludeFast5;
        }

        /// <summary>
        /// Searches each folder recursively and returns at the first one that contains a .fast5
        /// file; an empty list returns false.
        /// </summary>
        protected bool IsIncludeFast5(ObservableCollection<string> folders)
        {
            foreach (string folder in folders)
            {
                var di = new DirectoryInfo(folder);
                var fil = di.EnumerateFiles("*.fast5", SearchOption.AllDirectories);
                if (fil != null && fil.Count() > 0)
                    return true;
            }
            return false;
        }

        public override void SetParameterImplement()
        {
            dat.ConvertTool = selectedTool;
            // Folder paths, not individual file paths, are stored in Fast5Fullpaths.
            dat.Fast5Fullpaths = Folders.ToArray();
            dat.IsNanoporeIndex = isNanoporeIndex;
        }

        public override void ProcExecuteImplement()
        {
            // Any tool name other than the two listed falls back to the menu view.
            switch (selectedTool)
            {
                case "nanopolish":
                    this.NextView(typeof(NanopolishView).Name);
                    break;

                case "poretools":
                    this.NextView(typeof(PoretoolsView).Name);
                    break;

                default:
                    this.NextView(typeof(MenuView).Name);
                    break;
            }
        }

        public override void OnloadViewImplement()
        {
            if (dat.IsFlow)
                SelectedTool = dat.ConvertTool;
            // On the first visit this type is registered in dat.InitFileSelect and given an empty
            // folder list; later visits keep the existing Folders.
            if (!dat.InitFileSelect.Contains(GetType().Name))
            {
                dat.InitFileSelect.Add(GetType().Name);
                this.Folders = new ObservableCollection<string>();
            }
            this.IsNanoporeIndex = dat.IsNanoporeIndex;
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
