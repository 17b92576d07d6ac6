/*
 * Keeps two per-user folder paths through .NET application settings, each empty until set. Changes
 * persist across runs only after Save is called.
 */
using System.Configuration;

namespace NanoTools.Properties
{
    //ユーザーごとに覚えておくフォルダ
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that calls from several threads take a
        /// lock.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string saveDir
        {
            get { return (string)this[nameof(saveDir)]; }
            set { this[nameof(saveDir)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string selectDir
        {
            get { return (string)this[nameof(selectDir)]; }
            set { this[nameof(selectDir)] = value; }
        }
    }
}
