using NanoTools.Models;
using NanoTools.Proc.Approbate;
using NanoTools.ViewModels;
using System;
using System.IO;
using Xunit;

namespace NanoTools.Tests
{
    //ライセンスの確認は外せない: 正しいキーはどこにもないので、テストは確認の手前か、確認そのものを通る
    public class LicenceTests : IDisposable
    {
        private static readonly string LicensePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NanoTools", "license.txt");

        private readonly string savedLicense;
        private readonly bool folderExisted = Directory.Exists(Path.GetDirectoryName(LicensePath));

        //このユーザーのライセンスを一時的にどけて、終わったら戻す
        public LicenceTests()
        {
            if (!File.Exists(LicensePath)) return;

            savedLicense = File.ReadAllText(LicensePath);
            File.Delete(LicensePath);
        }

        public void Dispose()
        {
            if (savedLicense != null) File.WriteAllText(LicensePath, savedLicense);
            else if (!folderExisted && Directory.Exists(Path.GetDirectoryName(LicensePath))) Directory.Delete(Path.GetDirectoryName(LicensePath), true);
            else if (File.Exists(LicensePath)) File.Delete(LicensePath);
        }

        [Fact]
        public void ActivateRefusesEmptyFieldsAndWrongKeysAndSavesNothing()
        {
            var window = new InitScreenViewModel();
            foreach (var (mail, key) in new[] {
                (null, null),
                ("user@example.com", ""),
                ("user@example.com", "20991231"),
                ("user@example.com", "20991231-not base64"),
                ("user@example.com", "20991231-" + Convert.ToBase64String(new byte[256])) })
            {
                window.MailAdress = mail;
                window.LicenseKey = key;
                window.ActivateCommand.Execute(null);

                Assert.Equal("LicenseKey does not much, ", window.Message);
                Assert.False(window.isActivated);
            }
            Assert.False(File.Exists(LicensePath));
        }

        [Fact]
        public void IsPermitNeedsASavedLicenceThatDecodes()
        {
            var licence = new ApprobateFromFile();
            Assert.NotEqual(0, licence.IsPermit());

            licence.SaveLicense("mail:user@example.com" + Environment.NewLine + "license:20991231-" + Convert.ToBase64String(new byte[256]));
            Assert.True(File.Exists(LicensePath));
            Assert.NotEqual(0, licence.IsPermit());
        }

        [Fact]
        public void IsStackRefusesAPassedDate()
        {
            Assert.False(DateConvert.IsStack(DateTime.Today.AddDays(-1)));
            Assert.True(DateConvert.IsStack(DateTime.Today));
            Assert.Equal(new DateTime(2099, 12, 31), DateConvert.String2DateTime("20991231"));
        }
    }
}
