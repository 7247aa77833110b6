/*
 * Keeps per-user settings and two service addresses through ApplicationSettingsBase, which stores
 * each value under a string key and falls back to the DefaultSettingValue text when nothing is
 * saved. Everything goes through the one shared instance reached by Default. The four user-scoped
 * values can be set and are kept once Save is called. The two application-scoped addresses have no
 * setter here.
 */
using System.Configuration;

namespace galroVex.Properties
{
    /// <summary>
    /// The program's own user settings (port caches, last ROM folder, peak display) and the two
    /// service URLs, which default to the stand-ins on this machine.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes of its values are locked.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Each indexer key must match its property name, or the lookup finds no defined setting
        /// and throws. The default text "0" is converted to int.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int emuCommCache
        {
            get { return (int)this["emuCommCache"]; }
            set { this["emuCommCache"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int dtCommCache
        {
            get { return (int)this["dtCommCache"]; }
            set { this["dtCommCache"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string romFilePath
        {
            get { return (string)this["romFilePath"]; }
            set { this["romFilePath"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool dtPeakShown
        {
            get { return (bool)this["dtPeakShown"]; }
            set { this["dtPeakShown"] = value; }
        }

        /// <summary>
        /// The default address applies unless configuration supplies another.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8801/LicenseWebSrv.asmx")]
        public string galroVex_LicenseWebSrv_LicenseWebSrv
        {
            get { return (string)this["galroVex_LicenseWebSrv_LicenseWebSrv"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8802/Service.asmx")]
        public string galroVex_galroVexWeb_Service
        {
            get { return (string)this["galroVex_galroVexWeb_Service"]; }
        }
    }
}
