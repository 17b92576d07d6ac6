/*
 * Checks the Linux side before tools run: whether a shell answers at all, and whether every tool
 * path from ToolsUtil exists there.
 */
using NanoTools.Proc.Utils;
using System.ComponentModel;
using System.Threading;

namespace NanoTools.Proc.Approbate
{
    //WSL の Ubuntu とツールが揃っているかを調べる
    public static class ProvideTools
    {
        //Linux のシェルが答えるか
        public static bool IsUbuntuDownloaded()
        {
            try
            {
                // A shell that runs but prints anything other than ok, after trimming, also counts
                // as not downloaded.
                return ExecuteProc.ExecCommandPlain("echo ok", null).Trim() == "ok";
            }
            catch (Win32Exception)
            {
                //bash.exe がない
                return false;
            }
        }

        //ToolsUtil のパスがすべてあるか
        public static bool IsToolInstalled()
        {
            var paths = new[]
            {
                ToolsUtil.BWApath, ToolsUtil.CanuPath, ToolsUtil.GnuplotPath, ToolsUtil.GraphmapPath, ToolsUtil.JavaPath,
                ToolsUtil.NanoSvPath, ToolsUtil.NanopolishPath, ToolsUtil.PlatypusPath, ToolsUtil.PorechopPath, ToolsUtil.PoretoolsPath,
                ToolsUtil.Python2Path, ToolsUtil.SNVSnifferPath, ToolsUtil.SamtoolsPath, ToolsUtil.SnifflesPath, ToolsUtil.SnpEffPath,
            };
            // ls fails if any listed path is missing, and all its output is thrown away, so only
            // the exit status decides; 0 means every path is present.
            return ExecuteProc.ExecCommand("ls " + string.Join(" ", paths) + " > /dev/null 2>&1", line => { }, CancellationToken.None) == 0;
        }
    }
}
