namespace NanoTools.Proc
{
    //実行の進み具合 (Value: 終わった割合) と、その時のメッセージ
    public class ProgressInfo
    {
        public double Value { get; set; }

        public string Message { get; set; }
    }
}
