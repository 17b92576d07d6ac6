/*
 * Write-only sink that receives log text while a job runs.
 */
namespace NanoTools.Models
{
    //実行中のログを受け取る
    public interface IAsyncLogger
    {
        string LogMessage { set; }
    }
}
