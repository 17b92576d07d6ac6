/*
 * Reads the saved license from the user's application-data folder, verifies it with
 * Approbate.Decode, and reduces the outcome to a status code. SaveLicense writes the text that
 * IsPermit later parses line by line.
 */
using NanoTools.Models;
using System;
using System.IO;
using System.Linq;

namespace NanoTools.Proc.Approbate
{
    //保存したライセンス ("mail:..." と "license:..." の行) を扱う
    public class ApprobateFromFile
    {
        private readonly string licensePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NanoTools", "license.txt");

        //0: 保存したライセンスが正しく期限内。1: ライセンスがない。2: キーが正しくない。3: 期限切れ
        public int IsPermit()
        {
            if (!File.Exists(licensePath)) return 1;

            var lines = File.ReadAllLines(licensePath);
            var date = Approbate.Decode(Value(lines, "mail:"), Value(lines, "license:"));
            if (string.IsNullOrEmpty(date)) return 2;

            return DateConvert.IsStack(DateConvert.String2DateTime(date)) ? 0 : 3;
        }

        public void SaveLicense(string license)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(licensePath));
            File.WriteAllText(licensePath, license);
        }

        private static string Value(string[] lines, string name)
        {
            // The first line with the prefix wins; with no such line the result is null, which
            // Decode rejects, giving code 2.
            return lines.Where(l => l.StartsWith(name)).Select(l => l.Substring(name.Length)).FirstOrDefault();
        }
    }
}
