/*
 * Holds one run's state as plain settable properties: navigation bookkeeping, input and output
 * paths, the chosen steps and tools, the command text shown while running, and per-tool options.
 * Nothing here validates or fills values, so every array, list and set starts out null.
 */
using System.Collections.Generic;

namespace NanoTools.Proc.Models
{
    //画面間で受け渡す解析パラメタ (すべての画面が一つの CommonDat を共有する)
    public class CommonDat
    {
        #region 画面遷移
        public string FromViewName { get; set; }
        public bool IsFlow { get; set; }
        public List<string> FlowView { get; set; }
        /// <summary>
        /// Being a set, adding the same name twice keeps a single entry.
        /// </summary>
        public HashSet<string> InitFileSelect { get; set; }
        #endregion

        #region 入出力
        public string[] Fast5Fullpaths { get; set; }
        public string[] FastqFullpaths { get; set; }
        public string[] BamFullpaths { get; set; }
        public string[] VcfFullpaths { get; set; }
        public string[] SeparatedFastqDirFullpaths { get; set; }
        public string ReferenceFasta { get; set; }
        public string ReferenceFastaLinuxPath { get; set; }
        public string SaveDirectory { get; set; }
        public string OutDirectory { get; set; }
        /// <summary>
        /// ProcBase runs these in order and reads Length first, so the array must be set, even if
        /// empty, before a run starts.
        /// </summary>
        public string[] Commands { get; set; }
        public bool IsBatch { get; set; }
        #endregion

        #region 解析の種類とツール
        /// <summary>
        /// Each step flag defaults to false, and the matching tool name is separate, so it may be
        /// set even while its flag is off.
        /// </summary>
        public bool IsConvert { get; set; }
        public bool IsAssemble { get; set; }
        public bool IsMapping { get; set; }
        public bool IsDetect { get; set; }
        public bool IsAnnotate { get; set; }
        public bool IsNanoporeIndex { get; set; }
        public string ConvertTool { get; set; }
        public string AssembleTool { get; set; }
        public string MappingTool { get; set; }
        public string DetectTool { get; set; }
        public string AnnotateTool { get; set; }
        #endregion

        #region 実行画面の表示
        /// <summary>
        /// One string per analysis step, unlike Commands, which holds one entry per command.
        /// </summary>
        public string ProcViewConvertCommands { get; set; }
        public string ProcViewAssembleCommands { get; set; }
        public string ProcViewMappingCommands { get; set; }
        public string ProcViewDetectCommands { get; set; }
        public string ProcViewAnnotateCommands { get; set; }
        #endregion

        #region ツールのパラメタ
        /// <summary>
        /// Options are kept as text, so nothing here checks that counts or thresholds are numbers
        /// or in range.
        /// </summary>
        public string PoretoolsType { get; set; }
        public string PoretoolsQuality { get; set; }
        public string PoretoolsMinLength { get; set; }
        public string PoretoolsMaxLength { get; set; }
        public string PoretoolsStartTime { get; set; }
        public string PoretoolsEndTime { get; set; }
        public string NanopolishType { get; set; }
        public string CanuGenomeSize { get; set; }
        public string CanuMinReadLength { get; set; }
        public string CanuMinOverlapLength { get; set; }
        public string BwaCpuCore { get; set; }
        public string GraphMapCpuCores { get; set; }
        public string GraphMapEvalue { get; set; }
        /// <summary>
        /// The only tool option stored as a bool; it defaults to false.
        /// </summary>
        public bool GraphMapIsCircular { get; set; }
        public string SnifflesCpuCores { get; set; }
        public string NanoSvCpuCores { get; set; }
        public string PlatypusCpuCore { get; set; }
        public string PlatypusMinReads { get; set; }
        public string SNVSnifferMinCover { get; set; }
        public string SNVSnifferMinAlleleFreq { get; set; }
        public string SNVSnifferMinPvalue { get; set; }
        public string SnpEffData { get; set; }
        #endregion
    }
}
