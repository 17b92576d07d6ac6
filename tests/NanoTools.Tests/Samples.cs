/*
 * Each instance builds its own input tree under the temp folder: a run1 folder holding an empty
 * read1.fast5, and a one-record ref.fasta. Dispose deletes the tree recursively. Static helpers
 * build the expected Linux output path and file-list collections. ChooseReference fills a view
 * model's reference fields the way the dialog would.
 */
using NanoTools.Model;
using NanoTools.Proc;
using NanoTools.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace NanoTools.Tests
{
    //テストの入力: fast5 を持つフォルダ run1 と参照配列 ref.fasta。終わったら消す
    public class Samples : IDisposable
    {
        public Samples()
        {
            // A new GUID in "N" format gives every instance a separate folder, named
            // nanotools-tests- followed by 32 hex digits.
            Root = Path.Combine(Path.GetTempPath(), "nanotools-tests-" + Guid.NewGuid().ToString("N"));
            Fast5Folder = Path.Combine(Root, "run1");
            Directory.CreateDirectory(Fast5Folder);
            File.WriteAllText(Path.Combine(Fast5Folder, "read1.fast5"), "");
            Reference = Path.Combine(Root, "ref.fasta");
            File.WriteAllText(Reference, ">chr1\nACGT\n");
            // Only the path is built here; the save folder itself is not created.
            SaveFolder = Path.Combine(Root, "save");
        }

        public string Root { get; }
        public string Fast5Folder { get; }
        public string Reference { get; }
        public string SaveFolder { get; }

        //保存フォルダのダイアログを選ばなかったときの出力先 (ViewModelBase.SaveDir) の Linux パス
        public static string Documents(string folder)
        {
            // Builds the Windows Documents path for the current user, then converts it with
            // ExecuteProc.WindowsPath2LinuxPath.
            return ExecuteProc.WindowsPath2LinuxPath(Path.Combine(@"C:\Users", Environment.UserName, "Documents", folder));
        }

        internal static ObservableCollection<SelectFilePath> Files(params string[] paths)
        {
            // Each path becomes one entry, holding its full path and bare file name, in argument
            // order; no arguments gives an empty collection.
            return new ObservableCollection<SelectFilePath>(paths.Select(p => new SelectFilePath { FullPath = p, FileName = Path.GetFileName(p) }));
        }

        //参照配列のダイアログ (SelectReference) が選んだときと同じにする: 画面にはファイル名、dat にはフルパス。
        //カレントフォルダは参照配列のフォルダではない
        internal void ChooseReference(ViewModelBase viewModel, string reference = null)
        {
            // A null argument falls back to the sample ref.fasta.
            reference = reference ?? Reference;
            viewModel.ReferenceFasta = Path.GetFileName(reference);
            viewModel.dat.ReferenceFasta = reference;
            viewModel.dat.ReferenceFastaLinuxPath = ExecuteProc.WindowsPath2LinuxPath(reference);
        }

        public void Dispose()
        {
            // The recursive delete also removes anything a test wrote under Root, such as the save
            // folder.
            Directory.Delete(Root, true);
        }
    }
}
