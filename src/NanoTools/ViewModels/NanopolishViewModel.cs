/*
 * Backs the Nanopolish options screen that turns FAST5 input into FASTQ conversion commands. The
 * constructor offers five read-type values and preselects 2d-or-template, and
 * SetParameterImplement saves the chosen value to dat.NanopolishType. ProcExecuteImplement points
 * the output folder at a fastq subfolder of SaveDir, marks the run as a conversion, builds one
 * command per FAST5 path into dat.Commands and moves to ProcessView. Back leads to
 * ConvertFileSelectView, or to the previous workflow view when a workflow is running.
 */
namespace NanoTools.ViewModels
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using Prism.Commands;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using ViewModels.Common;
    using Views;
    using Proc;
    using Proc.Utils;
    using Models;


    internal class NanopolishViewModel : ViewModelBase
    {
        #region -- Fields --
        /// <summary>
        /// These strings are the values offered in Type and stored as the selected read type.
        /// </summary>
        private const string TypeNone = "2d-or-template";
        private const string TypeTemplate = "template";
        private const string TypeComplement = "complement";
        private const string TypeAny = "any";
        private const string Type2d = "2d";

        private ObservableCollection<string> type;
        #endregion // !--Fields --

        public ObservableCollection<string> Type { get => type; set => SetProperty(ref type, value); }
        public DelegateCommand NanopolishViewNextCommand { get; }
        public DelegateCommand NanopolishViewBackCommand { get; }

        public NanopolishViewModel()
        {
            NanopolishViewBackCommand = new DelegateCommand(() =>
            {
                NextView(typeof(ConvertFileSelectView).Name);
            });

            NanopolishViewNextCommand = this.ExecuteCommand;

            this.type = new ObservableCollection<string> { TypeNone, TypeTemplate, TypeComplement, TypeAny, Type2d };
            this.SelectedType = TypeNone;
        }

        public override void CheckParameterImplement()
        {
        }

        public override void SetParameterImplement()
        {
            dat.NanopolishType = selectedType;
        }

        public override void ProcExecuteImplement()
        {
            // Must be set before BatchProcess, which builds every output path under it; for a
            // SaveDir of C:\out the folder is C:\out\fastq.
            dat.OutDirectory = Path.Combine(SaveDir, "fastq");

            dat.IsConvert = true;
            dat.ProcViewConvertCommands = "NanoPolish";

            BatchProcess();

            base.NextView("ProcessView");
        }

        /// <summary>
        /// Produces one command per entry in dat.Fast5Fullpaths, in the same order; an empty list
        /// gives an empty command array.
        /// </summary>
        private void BatchProcess()
        {
            var commands = new List<string>();
            foreach (string path in dat.Fast5Fullpaths)
            {
                // Each output file is named after its input, so reads1.fast5 becomes
                // OutDirectory\reads1.fastq before the path is converted to Linux form for the
                // command.
                var outWinDir = Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(path) + ".fastq");
                var outLinuxDir = ExecuteProc.WindowsPath2LinuxPath(outWinDir);
                commands.Add(
                    NanopolishCommandArgsString(Fast5DirectoryCommandLinuxStr(path), outLinuxDir));
            }
            dat.Commands = commands.ToArray();
        }

        private void UnifyProcess()
        {
            // Builds a single command over the folder of the first FAST5 path and names the output
            // after that first file; First throws if the list is empty.
            var dir = ExecuteProc.WindowsPath2LinuxPath(Path.GetDirectoryName(dat.Fast5Fullpaths.First()));
            var outWinDir = Path.Combine(dat.OutDirectory, Path.GetFileNameWithoutExtension(dat.Fast5Fullpaths.First()) + ".fastq");
            var outLinuxDir = ExecuteProc.WindowsPath2LinuxPath(outWinDir);
            dat.Commands = new string[]
            {
                NanopolishCommandArgsString(dir, outLinuxDir)
            };
        }

        public override void OnloadViewImplement()
        {

        }

        public override string BackViewName()
        {
            // In a workflow, the base class picks the back target; otherwise Back returns to the
            // convert file selection.
            if (dat.IsFlow)
                return base.WorkFlowBackView();
            else
                return typeof(ConvertFileSelectView).Name;
        }
    }
}
