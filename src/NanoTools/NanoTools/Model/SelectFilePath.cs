/*
 * Plain holder pairing a full path with a file name, both settable.
 */
namespace NanoTools.Model
{
    //ファイル選択リストの一行
    public class SelectFilePath
    {
        public string FullPath { get; set; }

        public string FileName { get; set; }
    }
}
