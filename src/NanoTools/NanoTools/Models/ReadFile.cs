/*
 * Reads a whole text file at once into an array of its lines.
 */
using System.IO;

namespace NanoTools.Models
{
    public static class ReadFile
    {
        //テキストファイルを行の配列で返す
        public static string[] File2Array(string path)
        {
            return File.ReadAllLines(path);
        }
    }
}
