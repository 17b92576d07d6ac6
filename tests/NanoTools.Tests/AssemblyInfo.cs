using Xunit;

//テストはツールフォルダ、ライセンスファイル、カレントディレクトリを共有するので順に走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]
