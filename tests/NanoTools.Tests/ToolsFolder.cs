/*
 * Creates files and folders under ToolsUtil.ToolsDirectory for a test and removes them on Dispose.
 * The constructor finds the topmost missing folder on that path. If there is one, Dispose deletes
 * it whole; otherwise it removes only the paths recorded by CreateFile and CreateFolder.
 */
using NanoTools.Proc.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace NanoTools.Tests
{
    //ツールフォルダ (/home/<user>/nanotools) にファイルやフォルダを作り、終わったら作ったものを消す
    class ToolsFolder : IDisposable
    {
        private readonly string createdTop;
        private readonly List<string> created = new List<string>();

        public ToolsFolder()
        {
            var top = ToolsUtil.ToolsDirectory;
            while (!Directory.Exists(Path.GetDirectoryName(top))) top = Path.GetDirectoryName(top);
            // Null when the tools folder already exists, so Dispose leaves that folder and removes
            // only what this instance made.
            createdTop = Directory.Exists(top) ? null : top;
        }

        public void CreateFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            created.Add(path);
        }

        public void CreateFolder(string path)
        {
            Directory.CreateDirectory(path);
            created.Add(path);
        }

        public void Dispose()
        {
            if (createdTop != null)
            {
                Directory.Delete(createdTop, true);
                return;
            }
            foreach (var path in created)
            {
                // A folder is removed with its contents; any other path is deleted as a file.
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else File.Delete(path);
            }
        }
    }
}
