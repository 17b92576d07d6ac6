// Stand-in for Microsoft.WindowsAPICodePack.Dialogs (Windows API Code Pack), which no package registry here serves.
// It hands on to WinForms' FolderBrowserDialog, which picks one folder.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public CommonOpenFileDialog()
        {
        }

        public CommonOpenFileDialog(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public bool IsFolderPicker { get; set; }
        public string InitialDirectory { get; set; }
        public bool AddToMostRecentlyUsedList { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public string DefaultDirectory { get; set; }
        public bool EnsureFileExists { get; set; }
        public bool EnsurePathExists { get; set; }
        public bool EnsureReadOnly { get; set; }
        public bool EnsureValidNames { get; set; }
        public bool Multiselect { get; set; }
        public bool ShowPlacesList { get; set; }

        public string FileName { get; private set; }

        public IEnumerable<string> FileNames => new[] { FileName };

        /// <summary>
        /// This stub always shows WinForms' single-folder picker and ignores IsFolderPicker,
        /// Multiselect and the Ensure flags, while the Code Pack dialog honors them and can pick
        /// files.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog { Description = Title, SelectedPath = InitialDirectory ?? DefaultDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return CommonFileDialogResult.Cancel;

                FileName = dialog.SelectedPath;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
