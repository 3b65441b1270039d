/*
 * Keeps per-user preferences in the .NET application settings store. Each property reads or writes
 * a keyed slot in that store, and the DefaultSettingValue attribute supplies the value until one
 * is saved. All callers share one synchronized instance through Default. Changes stay in memory
 * until Save is called on it.
 */
namespace DeviceInternetUpdate_Net2.Properties
{
    using System.Configuration;

    /// <summary>
    /// The user's preferences (e-mail, registration prompt, proxy and network settings), kept per
    /// user; the defaults are the DefaultSettingValue attributes below.
    /// </summary>
    public sealed partial class Preferences : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance, so reads and writes from several threads lock on
        /// the same object.
        /// </summary>
        private static Preferences defaultInstance = ((Preferences)(ApplicationSettingsBase.Synchronized(new Preferences())));

        public static Preferences Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// This is true in a store that has no saved value for it yet.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            // The indexer key must match the property name exactly. A mismatch throws when the
            // property is first read, not at compile time.
            get { return ((bool)(this["UpgradeRequired"])); }
            set { this["UpgradeRequired"] = value; }
        }

        /// <summary>
        /// Unlike the other settings, this one has no DefaultSettingValue, so no starting address
        /// is defined here.
        /// </summary>
        [UserScopedSetting()]
        public string DefaultEmail
        {
            get { return ((string)(this["DefaultEmail"])); }
            set { this["DefaultEmail"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool UseDefaultEmail
        {
            get { return ((bool)(this["UseDefaultEmail"])); }
            set { this["UseDefaultEmail"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool HideRegistrationPrompt
        {
            get { return ((bool)(this["HideRegistrationPrompt"])); }
            set { this["HideRegistrationPrompt"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool DefaultProxyUseDefaultCredentials
        {
            get { return ((bool)(this["DefaultProxyUseDefaultCredentials"])); }
            set { this["DefaultProxyUseDefaultCredentials"] = value; }
        }

        /// <summary>
        /// By default the proxy is enabled and default credentials are not sent. The two flags are
        /// set independently.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool DefaultProxyEnable
        {
            get { return ((bool)(this["DefaultProxyEnable"])); }
            set { this["DefaultProxyEnable"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool Expect100Continue
        {
            get { return ((bool)(this["Expect100Continue"])); }
            set { this["Expect100Continue"] = value; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool InlineSpdometerClearSettings
        {
            get { return ((bool)(this["InlineSpdometerClearSettings"])); }
            set { this["InlineSpdometerClearSettings"] = value; }
        }
    }
}
