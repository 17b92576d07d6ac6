/*
 * Derives every external tool's Linux path from one root, so relocating the installation means
 * changing only ToolsDirectory.
 */
namespace NanoTools.Proc.Utils
{
    //ツールはすべて /home/<Linux ユーザー名>/nanotools の下にある (data/lib_install.bat がそこに入れる)
    public static class ToolsUtil
    {
        /// <summary>
        /// Computed once, when the class is first used, by asking the Linux side for its user name;
        /// if that throws, every member of this class fails with TypeInitializationException.
        /// </summary>
        public static readonly string ToolsDirectory = "/home/" + ExecuteProc.LinuxUserName() + "/nanotools";

        /// <summary>
        /// Paths are rebuilt on each read; e.g. user u gives /home/u/nanotools/bin/bwa.
        /// </summary>
        public static string BWApath => ToolsDirectory + "/bin/bwa";
        public static string CanuPath => ToolsDirectory + "/bin/canu";
        public static string GnuplotPath => ToolsDirectory + "/bin/gnuplot";
        public static string GraphmapPath => ToolsDirectory + "/bin/graphmap";
        public static string JavaPath => ToolsDirectory + "/bin/java";
        public static string NanoSvPath => ToolsDirectory + "/bin/NanoSV";
        public static string NanopolishPath => ToolsDirectory + "/bin/nanopolish";
        public static string PlatypusPath => ToolsDirectory + "/Platypus/bin/Platypus.py";
        public static string PorechopPath => ToolsDirectory + "/bin/porechop";
        public static string PoretoolsPath => ToolsDirectory + "/bin/poretools";
        public static string Python2Path => ToolsDirectory + "/bin/python2";
        public static string SNVSnifferPath => ToolsDirectory + "/bin/SNVSniffer";
        public static string SamtoolsPath => ToolsDirectory + "/samtools/bin/samtools";
        public static string SnifflesPath => ToolsDirectory + "/bin/sniffles";
        public static string SnpEffPath => ToolsDirectory + "/snpEff/snpEff.jar";
    }
}
