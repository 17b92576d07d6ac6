/*
 * Saves the mail and key as two string values under HKCU\Software\NanoTools, creating the key when
 * it is absent.
 */
using Microsoft.Win32;
using System;

namespace NanoTools.Proc.Approbate
{
    public static class Register
    {
        //アクティベーション (メールアドレスとキー) をこのユーザーのレジストリに記録し、できたかを返す
        public static bool RegisterDat(string mail, string key)
        {
            try
            {
                using (var regKey = Registry.CurrentUser.CreateSubKey(@"Software\NanoTools"))
                {
                    regKey.SetValue("mail", mail);
                    regKey.SetValue("license", key);
                }
                return true;
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is System.Security.SecurityException || e is System.IO.IOException)
            {
                return false;
            }
        }
    }
}
