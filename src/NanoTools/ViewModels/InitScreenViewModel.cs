/*
 * Drives the license activation dialog, where the user enters a mail address and a license key.
 * ActivateCode passes both to Approbate.Decode and treats an empty result as a mismatch. Otherwise
 * it registers the pair and parses the result as a date. If DateConvert.IsStack accepts that date,
 * it saves the mail and license text through ApprobateFromFile, sets isActivated and closes every
 * window bound to this view model. The caller reads isActivated after the dialog closes. Back and
 * CloseWindow both end the process with exit code 1.
 */
using NanoTools.ViewModels.Common;
using Prism.Commands;
using NanoTools.Models;
using System.Diagnostics;
using System.Windows;
using NanoTools.Views;
using NanoTools.Proc.Approbate;
using System;
using NanoTools.Proc.Utils;

namespace NanoTools.ViewModels
{
    class InitScreenViewModel : ViewModelBase, IAsyncLogger
    {
        private string licenseKey;
        public string LicenseKey
        {
            get { return licenseKey; }
            set
            {
                // SetProperty returns true only when the value changed, so editing either field
                // clears a stale status message.
                if ( SetProperty(ref licenseKey, value) )
                    Message = string.Empty;
            }
        }

        private string mailAdress;
        public string MailAdress
        {
            get { return mailAdress; }
            set
            {
                if (SetProperty(ref mailAdress, value))
                    Message = string.Empty;
            }
        }

        private string message;
        public string Message
        {
            get { return message; }
            set { SetProperty(ref message, value); }
        }

        public DelegateCommand ActivateCommand { get; }

        public DelegateCommand OpenMainUrlCommand { get; }
        public DelegateCommand OpenDemoUrlCommand { get; }

        private void MainUrl()
        {
            Process p = new Process
            {
                StartInfo = new ProcessStartInfo("https://www.vendor.example/")
            };
            p.Start();
        }

        private void DemoUrl()
        {
            Process p = new Process
            {
                StartInfo = new ProcessStartInfo("http://registration.vendor.example/registration/")
            };
            p.Start();
        }




        /// <summary>
        /// Public field that the code opening this dialog reads afterwards to decide whether the
        /// program may continue.
        /// </summary>
        public bool isActivated = false;

        public InitScreenViewModel()
        {

            ActivateCommand = new DelegateCommand(ActivateCode);

            OpenMainUrlCommand = new DelegateCommand(MainUrl);
            OpenDemoUrlCommand = new DelegateCommand(DemoUrl);
        }

        private void ActivateCode()
        {
            var date = Approbate.Decode(mailAdress, licenseKey);
            // Decode yields an empty string or null when the mail and key do not match, and only
            // then is the mismatch message shown.
            if (string.IsNullOrEmpty(date))
            {
                Message = "LicenseKey does not much, ";
            }
            else
            {
                // Registration runs before the date check, and its result only decides whether the
                // license text is written to file.
                bool reg = Register.RegisterDat(this.mailAdress, this.licenseKey);
                var et = Models.DateConvert.String2DateTime(date);
                if (DateConvert.IsStack(et))
                {
                    if (reg)
                    {
                        // Stored as two lines, mail first and license second, joined with the
                        // platform newline.
                        string msg = "mail:" + this.mailAdress + Environment.NewLine + "license:" + this.licenseKey;
                        var a = new ApprobateFromFile();
                        a.SaveLicense(msg);
                    }
                    this.isActivated = true;
                    // Closing goes through Application.Current.Windows, so this view model needs
                    // no reference to its own window.
                    LicenseActivated();
                }

                Message = "License has expired.";
            }
        }
        public string LogMessage { get; set; }
        public override string BackViewName()
        {
            // Back does not navigate here: it ends the program with exit code 1, and the return
            // after Exit is never reached.
            Console.WriteLine("non-Activate end.");
            System.Environment.Exit(1);
            return null;
        }

        private void CloseWindow()
        {
            Console.WriteLine("non-Activate end.");
            System.Environment.Exit(1);
        }
        public override void CheckParameterImplement()
        {
            // Whitespace-only input counts as missing; each field's error is added or cleared on
            // its own, so both can show at once.
            if (string.IsNullOrWhiteSpace(this.licenseKey))
                AddError(nameof(LicenseKey), "no input License-Key");
            else
                RemoveError(nameof(LicenseKey));

            if (string.IsNullOrWhiteSpace(this.mailAdress))
                AddError(nameof(MailAdress), "no input MailAdress");
            else
                RemoveError(nameof(MailAdress));
        }

        private void LicenseActivated()
        {
            foreach (System.Windows.Window window in Application.Current.Windows)
            {
                // Matches DataContext by reference, so only windows bound to this exact instance
                // close.
                if (window.DataContext == this)
                    window.Close();
            }
        }

        public override void OnloadViewImplement()
        {
            CreateShortcut.Create();
        }

        /// <summary>
        /// Activation runs through ActivateCommand, so the base-class execute and parameter steps
        /// are left empty.
        /// </summary>
        public override void ProcExecuteImplement()
        {

        }

        public override void SetParameterImplement()
        {

        }
    }
}
