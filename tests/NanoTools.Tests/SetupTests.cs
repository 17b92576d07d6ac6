/*
 * Checks the two start-up probes in ProvideTools: IsUbuntuDownloaded against the machine's shell,
 * and IsToolInstalled against files made in the tools folder.
 */
using NanoTools.Proc.Approbate;
using NanoTools.Proc.Utils;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace NanoTools.Tests
{
    //起動時の確認: WSL の Linux シェルが答えるか、ToolsUtil のツールが揃っているか
    public class SetupTests
    {
        [Fact]
        public void IsUbuntuDownloadedWhereTheShellAnswers()
        {
            Assert.True(ProvideTools.IsUbuntuDownloaded());
        }

        [Fact]
        public void IsToolInstalledOnlyWhenEveryToolPathExists()
        {
            // Every public static property of ToolsUtil is read as a string path; all of them must
            // exist for the installed check to pass.
            var paths = typeof(ToolsUtil).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Select(p => (string)p.GetValue(null)).ToList();
            using (var tools = new ToolsFolder())
            {
                // Assumes the machine does not already hold the full tool set before the files are
                // created.
                Assert.False(ProvideTools.IsToolInstalled());
                paths.ForEach(tools.CreateFile);
                Assert.True(ProvideTools.IsToolInstalled());

                // Moving one file away at a time, then back, shows that any single missing path
                // makes the check false; the path is the failure message.
                foreach (var path in paths)
                {
                    File.Move(path, path + ".moved");
                    Assert.False(ProvideTools.IsToolInstalled(), path);
                    File.Move(path + ".moved", path);
                }
            }
        }
    }
}
