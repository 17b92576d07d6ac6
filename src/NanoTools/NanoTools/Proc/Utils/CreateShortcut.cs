/*
 * Writes a desktop .url file whose target is the running executable's file URI and whose icon
 * comes from that executable. An existing file of that name is never overwritten.
 */
using System;
using System.IO;
using System.Reflection;

namespace NanoTools.Proc.Utils
{
    public static class CreateShortcut
    {
        //デスクトップにプログラムへのショートカットを一度だけ作る
        public static void Create()
        {
            var shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "NanoTools.url");
            if (File.Exists(shortcut)) return;

            var exe = Assembly.GetEntryAssembly().Location;
            File.WriteAllText(shortcut, "[InternetShortcut]\r\nURL=" + new Uri(exe).AbsoluteUri + "\r\nIconFile=" + exe + "\r\nIconIndex=0\r\nWorkingDirectory=" + Path.GetDirectoryName(exe) + "\r\n");
        }
    }
}
