/*
 * Read-only pair of a genome database name and its URL, fixed once by the constructor.
 */
namespace NanoTools.Models
{
    //data/snpeff.databases.txt の一行 (データベース名とダウンロード URL)
    public class SnpEffDatabaseInfo
    {
        public SnpEffDatabaseInfo(string genome, string url)
        {
            Genome = genome;
            Url = url;
        }

        public string Genome { get; }

        public string Url { get; }
    }
}
