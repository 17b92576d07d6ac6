using NanoTools.Proc.Models;
using NanoTools.ViewModels;
using NanoTools.ViewModels.Common;
using System.Collections.ObjectModel;
using System.IO;
using Xunit;

namespace NanoTools.Tests
{
    //入力チェックで止まる画面: エラーが付き、次の画面へ進まない
    public class CheckTests : IClassFixture<Samples>
    {
        private readonly Samples samples;
        private readonly RecordingRegionManager navigation = new RecordingRegionManager();

        public CheckTests(Samples samples)
        {
            this.samples = samples;
        }

        private void AssertStopped(ViewModelBase viewModel, params string[] properties)
        {
            var requests = navigation.Requests.Count;
            viewModel.NextExecute();
            Assert.True(viewModel.HasErrors);
            foreach (var property in properties) Assert.NotNull(viewModel.GetErrors(property));
            Assert.Equal(requests, navigation.Requests.Count);
        }

        [Theory]
        [InlineData(null, null, null, "GenomeSize")]
        [InlineData("4.8x", null, null, "GenomeSize")]
        [InlineData("4.8m", "long", null, "MinReadLength")]
        [InlineData("4.8m", "500", "1000", "MinReadLength", "MinOverlapLength")]
        public void CanuNeedsGenomeSizeAndReadsNotShorterThanOverlaps(string genomeSize, string minReadLength, string minOverlapLength, params string[] wrong)
        {
            var canu = new CanuViewModel { GenomeSize = genomeSize, MinReadLength = minReadLength, MinOverlapLength = minOverlapLength };
            AssertStopped(canu, wrong);
        }

        [Fact]
        public void NumericFieldsRefuseText()
        {
            AssertStopped(new PoretoolsViewModel { MinLength = "ten" }, "MinLength");
            AssertStopped(new PlatypusViewModel { MinReads = "two" }, "MinReads");
            AssertStopped(new SNVSnifferViewModel { MinCover = "1.5", MinAlleleFreq = "0.2", Pvalue = "p" }, "MinCover", "Pvalue");
            var graphMap = new GraphMapViewModel { Evalue = "e", dat = new CommonDat() };
            samples.ChooseReference(graphMap);
            AssertStopped(graphMap, "Evalue");
            Assert.Null(graphMap.GetErrors("ReferenceFasta"));
        }

        [Fact]
        public void ReferenceScreensNeedAnExistingReference()
        {
            AssertStopped(new BwaViewModel(), "ReferenceFasta");
            var gone = Path.Combine(samples.Root, "gone.fasta");
            File.WriteAllText(gone, ">chr1\nACGT\n");
            var screens = new ViewModelBase[] { new BwaViewModel(), new GraphMapViewModel(), new PlatypusViewModel(), new SNVSnifferViewModel() };
            foreach (var screen in screens)
            {
                screen.dat = new CommonDat();
                samples.ChooseReference(screen, gone);
            }
            File.Delete(gone); //選んだ後で消えた参照配列
            foreach (var screen in screens) AssertStopped(screen, "ReferenceFasta");
        }

        [Fact]
        public void FileSelectScreensNeedFiles()
        {
            var side = navigation.OpenSideMenu();
            side.ConvertFastqViewCommand.Execute(null);
            var convert = navigation.At<ConvertFileSelectViewModel>();
            AssertStopped(convert, "Folders");
            System.IO.Directory.CreateDirectory(samples.SaveFolder);
            convert.Folders = new ObservableCollection<string> { samples.SaveFolder };
            AssertStopped(convert, "Folders"); //fast5 のないフォルダ

            side.AssemblyViewCommand.Execute(null);
            AssertStopped(navigation.At<AssemblyFileSelectViewModel>(), "FastqFiles");
            side.MappingViewCommand.Execute(null);
            AssertStopped(navigation.At<MappingFileSelectViewModel>(), "FastqFiles");
            side.DetectViewCommand.Execute(null);
            AssertStopped(navigation.At<DetectFileSelectViewModel>(), "BamFiles");
            side.AnnotationViewCommand.Execute(null);
            AssertStopped(navigation.At<AnnotationFileSelectViewModel>(), "VcfFiles");
        }

        [Fact]
        public void WorkflowNeedsAStepAndTheStepsBetween()
        {
            navigation.OpenSideMenu().SelectViewCommand.Execute(null);
            var select = navigation.At<SelectViewModel>();
            select.IsConvert = select.IsMapping = select.IsDetect = false;
            AssertStopped(select, "IsConvert", "IsAssemble", "IsMapping", "IsDetect", "IsAnnotate");

            select.IsConvert = select.IsDetect = true; //変換から検出へはマッピングが要る
            AssertStopped(select, "IsMapping");

            select.IsDetect = false;
            select.IsMapping = select.IsAnnotate = true; //アノテーションには検出が要る
            AssertStopped(select, "IsDetect");
        }

        [Fact]
        public void SnpEffNeedsAnInstalledDatabase()
        {
            var snpEff = new SnpEffViewModel();
            Assert.False(snpEff.IsExecuteEnable);
            AssertStopped(snpEff, "SelectedSnpEffData");
            snpEff.SelectedSnpEffData = "GRCh38.86";
            AssertStopped(snpEff, "SelectedSnpEffData");
        }
    }
}
