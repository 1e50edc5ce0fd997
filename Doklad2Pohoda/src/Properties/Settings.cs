/*
 * Exposes the program's settings as typed properties; each one reads and writes the base class's
 * store under a string key equal to its own name. The user-scoped values (the Pohoda path,
 * database file name and user, accounting and VAT classifications, and ExportAgain) start empty or
 * false until saved values are loaded.
 */
namespace Doklad2Pohoda.Properties
{
    using System.Configuration;

    /// <summary>
    /// The program's settings; the user settings are read at start and saved when the main window
    /// closes, the update feed's address is set in App.config.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Every caller shares this one instance, which Synchronized wraps so that access from
        /// several threads is serialized.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The indexer key must match the property name, because the base class finds the setting
        /// by that name.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PohodaPath
        {
            get { return (string)this["PohodaPath"]; }
            set { this["PohodaPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PohodaDBFileName
        {
            get { return (string)this["PohodaDBFileName"]; }
            set { this["PohodaDBFileName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string PohodaUser
        {
            get { return (string)this["PohodaUser"]; }
            set { this["PohodaUser"] = value; }
        }

        /// <summary>
        /// DefaultSettingValue is a string converted to the property type, so "False" yields false
        /// until the user changes it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ExportAgain
        {
            get { return (bool)this["ExportAgain"]; }
            set { this["ExportAgain"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Accounting
        {
            get { return (string)this["Accounting"]; }
            set { this["Accounting"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ClassificationVAT
        {
            get { return (string)this["ClassificationVAT"]; }
            set { this["ClassificationVAT"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string RPDPClassificationVAT
        {
            get { return (string)this["RPDPClassificationVAT"]; }
            set { this["RPDPClassificationVAT"] = value; }
        }

        /// <summary>
        /// As an application-scoped setting it has only a getter and is not written back when the
        /// user settings are saved; the attribute value applies when the configuration supplies
        /// none.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8080/appcast.xml")]
        public string UpdateFeedUrl
        {
            get { return (string)this["UpdateFeedUrl"]; }
        }
    }
}
