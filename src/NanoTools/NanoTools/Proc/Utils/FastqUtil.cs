/*
 * Prefixes each .fastq file directly inside a folder with the folder's name, renaming it on disk,
 * and returns the new paths. A missing folder gives an empty list.
 */
using System.Collections.Generic;
using System.IO;

namespace NanoTools.Proc.Utils
{
    public static class FastqUtil
    {
        //porechop が一つのフォルダに書いた fastq (BC01.fastq など) をフォルダ名付きの名前に変えて返す
        public static List<string> FastqNameModify(string dir)
        {
            var fastqs = new List<string>();
            if (!Directory.Exists(dir)) return fastqs;

            var folderName = new DirectoryInfo(dir).Name;
            foreach (var fastq in Directory.GetFiles(dir, "*.fastq"))
            {
                // E.g. in folder run1, BC01.fastq becomes run1_BC01.fastq; a second call prefixes
                // the files again.
                var renamed = Path.Combine(dir, folderName + "_" + Path.GetFileName(fastq));
                File.Move(fastq, renamed);
                fastqs.Add(renamed);
            }
            return fastqs;
        }
    }
}
