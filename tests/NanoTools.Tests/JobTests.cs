using NanoTools.Proc.Utils;
using NanoTools.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.IO;
using Xunit;

namespace NanoTools.Tests
{
    //一つの解析ごとに、サイドメニューからファイル選択・ツールの画面を経て実行画面が持つコマンドまで
    //(ツール画面の Next は保存フォルダのダイアログを出すので、その後と同じ道の NextExecute を呼ぶ)
    [Collection("CurrentDirectory")] //カレントフォルダを変えるテストは同時に走らせない
    public class JobTests : IClassFixture<Samples>
    {
        private readonly Samples samples;
        private readonly RecordingRegionManager navigation = new RecordingRegionManager();

        public JobTests(Samples samples)
        {
            this.samples = samples;
        }

        private string Fast5 => samples.Fast5Folder;

        [Fact]
        public void PoretoolsConvertWithNanoporeIndex()
        {
            var currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = samples.Root; //porechop の出力フォルダを作る場所
            try
            {
                navigation.OpenSideMenu().ConvertFastqViewCommand.Execute(null);
                var files = navigation.At<ConvertFileSelectViewModel>();
                files.Folders = new ObservableCollection<string> { Fast5 };
                files.IsNanoporeIndex = true;
                files.ConvertFileSelectNextCommand.Execute(null);
                var poretools = navigation.At<PoretoolsViewModel>();
                poretools.MinLength = "100";
                poretools.NextExecute();

                var process = navigation.At<ProcessViewModel>();
                var fastq = Samples.Documents("fastq/run1.fastq");
                Assert.Equal(new[] {
                    ToolsUtil.PoretoolsPath + " fastq --min-length 100 " + Fast5 + "  >  " + fastq,
                    ToolsUtil.PorechopPath + " --input " + fastq + " -b " + Samples.Documents("fastq/run1") },
                    process.dat.Commands);
                Assert.Contains("Program: poretools", process.InfoMessage);
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
            }
        }

        [Fact]
        public void NanopolishConvert()
        {
            navigation.OpenSideMenu().ConvertFastqViewCommand.Execute(null);
            var files = navigation.At<ConvertFileSelectViewModel>();
            files.Folders = new ObservableCollection<string> { Fast5 };
            files.SelectedTool = "nanopolish";
            files.ConvertFileSelectNextCommand.Execute(null);
            navigation.At<NanopolishViewModel>().NextExecute();

            Assert.Equal(new[] { ToolsUtil.NanopolishPath + " extract -q  -t 2d-or-template " + Fast5 + " -o " + Samples.Documents("fastq/run1.fastq") },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        [Fact]
        public void CanuAssemblyAndBackFromTheProcessScreen()
        {
            navigation.OpenSideMenu().AssemblyViewCommand.Execute(null);
            var files = navigation.At<AssemblyFileSelectViewModel>();
            files.FastqFiles = Samples.Files("/data/a.fastq");
            files.AssemblySelectNextCommand.Execute(null);
            var canu = navigation.At<CanuViewModel>();
            canu.GenomeSize = "4.8m";
            canu.MinReadLength = "1000";
            canu.NextExecute();

            var process = navigation.At<ProcessViewModel>();
            Assert.Equal(new[] {
                ToolsUtil.CanuPath + " java=" + ToolsUtil.JavaPath + " gnuplot=" + ToolsUtil.GnuplotPath + " gnuplotTested=true -p a -d "
                + Samples.Documents("assemble") + " genomeSize=4.8m minReadLength=1000 -nanopore-raw /data/a.fastq" },
                process.dat.Commands);

            process.ProcessViewBackCommand.Execute(null);
            Assert.Same(canu, navigation.Current);
        }

        [Fact]
        public void BwaMappingAfterTheWorkflowScreen()
        {
            var side = navigation.OpenSideMenu();
            side.SelectViewCommand.Execute(null);
            side.MappingViewCommand.Execute(null);
            var files = navigation.At<MappingFileSelectViewModel>();
            Assert.True(files.IsCheckEnable); //ワークフローでないのでツールを選べる
            files.FastqFiles = Samples.Files("/data/a.fastq");
            files.SelectedTool = "BWA";
            files.MappingFileSelectNextCommand.Execute(null);
            var bwa = navigation.At<BwaViewModel>();
            samples.ChooseReference(bwa);
            bwa.SelectedCpuCores = "4";
            bwa.NextExecute();

            var sam = Samples.Documents("mapping/a.sam");
            Assert.Equal(new[] {
                ToolsUtil.BWApath + " index " + samples.Reference,
                ToolsUtil.BWApath + " mem -x ont2d -t 4 -o " + sam + " " + samples.Reference + " /data/a.fastq",
                ToolsUtil.SamtoolsPath + "  view  -o " + Samples.Documents("mapping/a.bam") + "  -Sb " + sam },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        [Fact]
        public void GraphMapMapping()
        {
            navigation.OpenSideMenu().MappingViewCommand.Execute(null);
            var files = navigation.At<MappingFileSelectViewModel>();
            files.FastqFiles = Samples.Files("/data/a.fastq");
            files.MappingFileSelectNextCommand.Execute(null);
            var graphMap = navigation.At<GraphMapViewModel>();
            samples.ChooseReference(graphMap);
            graphMap.IsCircular = true;
            graphMap.NextExecute();

            var sam = Samples.Documents("mapping/a.sam");
            Assert.Equal(new[] {
                ToolsUtil.GraphmapPath + " align -t 2 -C -r " + samples.Reference + " --fly-index --evalue 0.001 -d /data/a.fastq -o " + sam,
                ToolsUtil.SamtoolsPath + "  view  -o " + Samples.Documents("mapping/a.bam") + "  -Sb " + sam },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        private T DetectTool<T>(string tool) where T : NanoTools.ViewModels.Common.ViewModelBase
        {
            navigation.OpenSideMenu().DetectViewCommand.Execute(null);
            var files = navigation.At<DetectFileSelectViewModel>();
            files.BamFiles = Samples.Files("/data/a.bam");
            files.SelectedTool = tool;
            files.DetectFileSelectNextCommand.Execute(null);
            return navigation.At<T>();
        }

        private static string SortCommand => ToolsUtil.SamtoolsPath + "  sort  /data/a.bam  -o /data/a_sorted.bam";

        [Fact]
        public void SnifflesDetect()
        {
            DetectTool<SnifflesViewModel>("Sniffles").NextExecute();

            var process = navigation.At<ProcessViewModel>();
            Assert.Equal(new[] { SortCommand, ToolsUtil.SnifflesPath + " -t 2 -m /data/a_sorted.bam -v " + Samples.Documents("vcfs/a.vcf") },
                process.dat.Commands);
            Assert.Contains("Sniffles", process.InfoMessage);
        }

        [Fact]
        public void NanoSVDetect()
        {
            DetectTool<NanoSVViewModel>("NanoSV").NextExecute();

            Assert.Equal(new[] { SortCommand, ToolsUtil.NanoSvPath + " -t 2 -s " + ToolsUtil.SamtoolsPath + " -o " + Samples.Documents("vcfs/a.vcf") + " /data/a_sorted.bam" },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        [Fact]
        public void PlatypusDetect()
        {
            var platypus = DetectTool<PlatypusViewModel>("Platypus");
            samples.ChooseReference(platypus);
            platypus.SelectedCpuCores = "4";
            platypus.MinReads = "3";
            platypus.NextExecute();

            Assert.Equal(new[] {
                ToolsUtil.SamtoolsPath + "  faidx  " + samples.Reference,
                SortCommand,
                ToolsUtil.SamtoolsPath + "  index  /data/a_sorted.bam",
                "export LD_LIBRARY_PATH=" + ToolsUtil.ToolsDirectory + "/samtools/lib;  " + ToolsUtil.Python2Path + " " + ToolsUtil.PlatypusPath
                + " callVariants --bamFiles=/data/a_sorted.bam --refFile=" + samples.Reference + " --output=" + Samples.Documents("vcfs/a.vcf")
                + " --nCPU 4 --minReads  3" },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        [Fact]
        public void SNVSnifferDetect()
        {
            var snvSniffer = DetectTool<SNVSnifferViewModel>("SNVSniffer");
            snvSniffer.SNVSnifferBackCommand.Execute(null);
            navigation.At<DetectFileSelectViewModel>().DetectFileSelectNextCommand.Execute(null); //選んだファイルは残っている
            Assert.Same(snvSniffer, navigation.Current);
            samples.ChooseReference(snvSniffer);
            snvSniffer.MinCover = "5";
            snvSniffer.NextExecute();

            Assert.Equal(new[] {
                SortCommand,
                ToolsUtil.SamtoolsPath + "  view -H  /data/a_sorted.bam  -o  /data/a_sorted_header.sam",
                ToolsUtil.SNVSnifferPath + " snp -min_cov 5 -f 2 /data/a_sorted_header.sam -g " + samples.Reference + " -o " + Samples.Documents("vcfs/a.vcf") + " /data/a_sorted.bam" },
                navigation.At<ProcessViewModel>().dat.Commands);
        }

        [Fact]
        public void SnpEffAnnotationWithAnInstalledDatabase()
        {
            using (var tools = new ToolsFolder())
            {
                tools.CreateFolder(Path.GetDirectoryName(ToolsUtil.SnpEffPath) + "/data/GRCh38.86");
                navigation.OpenSideMenu().AnnotationViewCommand.Execute(null);
                var files = navigation.At<AnnotationFileSelectViewModel>();
                files.VcfFiles = Samples.Files("/data/a.vcf");
                files.AnnotationFileSelectNextCommand.Execute(null);
                var snpEff = navigation.At<SnpEffViewModel>();
                Assert.Equal(new[] { "GRCh38.86" }, snpEff.SnpEffData);
                snpEff.SelectedSnpEffData = "GRCh38.86";
                snpEff.NextExecute();

                Assert.Equal(new[] { SnpEffCommand("/data/a.vcf", Samples.Documents("annotate/a_GRCh38.86_.vcf")) },
                    navigation.At<ProcessViewModel>().dat.Commands);
            }
        }
    

        //ワークフロー: SelectView で選んだ画面を順にたどり、実行画面が全体のコマンドを組み立てる
        //(最後のツール画面の Next は保存フォルダのダイアログを出すので、選んだフォルダを入れて NextExecute を呼ぶ)
        private SelectViewModel OpenWorkflow()
        {
            navigation.OpenSideMenu().SelectViewCommand.Execute(null);
            return navigation.At<SelectViewModel>();
        }

        private string[] RunLastScreen(NanoTools.ViewModels.Common.ViewModelBase last)
        {
            last.dat.SaveDirectory = samples.SaveFolder;
            last.NextExecute();
            return navigation.At<ProcessViewModel>().dat.Commands;
        }

        private string Saved(string file) => samples.SaveFolder + "/" + file;

        private string SnpEffCommand(string vcf, string annotated) =>
            ToolsUtil.JavaPath + " -Xmx4g -jar " + ToolsUtil.SnpEffPath + " GRCh38.86 " + vcf + " > " + annotated;

        [Fact]
        public void WorkflowFromConvert()
        {
            var select = OpenWorkflow(); //poretools, GraphMap, SNVSniffer
            select.NextCommand.Execute(null);
            var files = navigation.At<ConvertFileSelectViewModel>();
            files.Folders = new ObservableCollection<string> { Fast5 };
            files.ConvertFileSelectNextCommand.Execute(null);
            navigation.At<PoretoolsViewModel>().PoretoolsNextCommand.Execute(null);
            var graphMap = navigation.At<GraphMapViewModel>();
            samples.ChooseReference(graphMap);
            graphMap.GraphMapNextCommand.Execute(null);

            Assert.Equal(new[] {
                ToolsUtil.PoretoolsPath + " fastq " + Fast5 + "  >  " + Saved("fastq/run1.fastq"),
                ToolsUtil.GraphmapPath + " align -t 2 -r " + samples.Reference + " --fly-index --evalue 0.001 -d " + Saved("fastq/run1.fastq") + " -o " + Saved("mapping/run1.sam"),
                ToolsUtil.SamtoolsPath + "  view  -o " + Saved("mapping/run1.bam") + "  -Sb " + Saved("mapping/run1.sam"),
                ToolsUtil.SamtoolsPath + "  sort  " + Saved("mapping/run1.bam") + "  -o " + Saved("mapping/run1_sorted.bam"),
                ToolsUtil.SamtoolsPath + "  view -H  " + Saved("mapping/run1_sorted.bam") + "  -o  " + Saved("mapping/run1_sorted_header.sam"),
                ToolsUtil.SNVSnifferPath + " snp -f 2 " + Saved("mapping/run1_sorted_header.sam") + " -g " + samples.Reference + " -o " + Saved("vcfs/run1.vcf") + " " + Saved("mapping/run1_sorted.bam") },
                RunLastScreen(navigation.At<SNVSnifferViewModel>()));
        }

        [Fact]
        public void WorkflowFromDetect()
        {
            using (var tools = new ToolsFolder())
            {
                tools.CreateFolder(Path.GetDirectoryName(ToolsUtil.SnpEffPath) + "/data/GRCh38.86");
                var select = OpenWorkflow();
                select.IsConvert = false;
                select.IsMapping = false;
                select.SelectedDetect = "Sniffles";
                select.IsAnnotate = true;
                select.NextCommand.Execute(null);
                var files = navigation.At<DetectFileSelectViewModel>();
                files.BamFiles = Samples.Files("/data/a.bam");
                files.DetectFileSelectNextCommand.Execute(null);
                navigation.At<SnifflesViewModel>().SnifflesNextCommand.Execute(null);
                var snpEff = navigation.At<SnpEffViewModel>();
                snpEff.SelectedSnpEffData = "GRCh38.86";

                Assert.Equal(new[] {
                    SortCommand,
                    ToolsUtil.SamtoolsPath + "  index  /data/a_sorted.bam",
                    ToolsUtil.SnifflesPath + " -t 2 -m /data/a_sorted.bam -v " + Saved("vcfs/a.vcf"),
                    SnpEffCommand(Saved("vcfs/a.vcf"), Saved("annotate/a_annotate.vcf")) },
                    RunLastScreen(snpEff));
            }
        }

        [Fact]
        public void WorkflowFromAnnotate()
        {
            using (var tools = new ToolsFolder())
            {
                tools.CreateFolder(Path.GetDirectoryName(ToolsUtil.SnpEffPath) + "/data/GRCh38.86");
                var select = OpenWorkflow();
                select.IsConvert = false;
                select.IsMapping = false;
                select.IsDetect = false;
                select.IsAnnotate = true;
                select.NextCommand.Execute(null);
                var files = navigation.At<AnnotationFileSelectViewModel>();
                files.VcfFiles = Samples.Files("/data/a.vcf");
                files.AnnotationFileSelectNextCommand.Execute(null);
                var snpEff = navigation.At<SnpEffViewModel>();
                snpEff.SelectedSnpEffData = "GRCh38.86";

                Assert.Equal(new[] { SnpEffCommand("/data/a.vcf", Saved("annotate/a_annotate.vcf")) }, RunLastScreen(snpEff));
            }
        }

        [Fact]
        public void CloseTakesTheScreenOutOfTheMainRegion()
        {
            navigation.OpenSideMenu().AssemblyViewCommand.Execute(null);
            var files = navigation.At<AssemblyFileSelectViewModel>();
            files.CloseCommand.Execute(null);

            Assert.Null(navigation.Current);
            Assert.False(files.KeepAlive);
        }
    }
}
