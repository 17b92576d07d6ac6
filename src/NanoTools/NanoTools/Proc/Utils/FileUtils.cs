/*
 * True when any direct subfolder holds a .fast5 file; files in the folder itself are not counted.
 */
using System.IO;
using System.Linq;

namespace NanoTools.Proc.Utils
{
    public static class FileUtils
    {
        //fast5 をサブフォルダに分けて持つフォルダか (そのときコマンドは dir/*/* を取る)
        public static bool IsDirectorySublayer(string dir)
        {
            return Directory.GetDirectories(dir).Any(sub => Directory.EnumerateFiles(sub, "*.fast5").Any());
        }
    }
}
