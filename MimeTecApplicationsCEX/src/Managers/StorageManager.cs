/*
 * Every setting property passes to Read or Write, which get the property's own name through
 * CallerMemberName and use it as the key in the shared _settings dictionary. Read converts the
 * stored text back to the property's type. Write turns the value into invariant text, skips
 * unchanged values and otherwise rewrites the whole file. A later call to Load replaces the
 * in-memory values with what is on disk.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using MimeTec.Applications.CEX.Model;
using MimeTec.Applications.CEX.Structure;
#endregion

namespace MimeTec.Applications.CEX.Managers
{
    /// <summary>
    /// Keeps the program's settings in one file in the user's application-data folder, as one
    /// Name=Value line each. The file is read on first use and written again whenever a value
    /// changes. A value never written reads as its default, which for the security settings is
    /// the Low preset.
    /// </summary>
    public static class StorageManager
    {
        #region Fields
        private const string SETTINGS_FILE = "settings.ini";
        /// <summary>
        /// Null until the first Read, Write or Load; after that, the in-memory copy of every stored
        /// name and its text.
        /// </summary>
        private static Dictionary<string, string> _settings;
        #endregion

        #region Properties
        /// <summary>The folder that holds the settings file and the user log</summary>
        public static string DataFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MimeTec", "CEX"); }
        }

        /// <summary>The full path of the settings file</summary>
        internal static string SettingsPath
        {
            get { return Path.Combine(DataFolder, SETTINGS_FILE); }
        }

        /// <summary>
        /// The key of each setting is its property name, so renaming a property makes its stored
        /// value read back as the default.
        /// </summary>
        public static bool DeleteEncryptedMessage { get { return Read(false); } set { Write(value); } }
        public static bool EnableLogin { get { return Read(false); } set { Write(value); } }
        public static bool EnableProbeDetection { get { return Read(false); } set { Write(value); } }
        public static bool EncryptLogs { get { return Read(false); } set { Write(value); } }
        public static bool EncryptProfiles { get { return Read(false); } set { Write(value); } }
        public static bool EncryptSettings { get { return Read(false); } set { Write(value); } }
        public static bool EraseKeys { get { return Read(false); } set { Write(value); } }
        public static bool EraseLogs { get { return Read(false); } set { Write(value); } }
        public static bool EraseOnCommand { get { return Read(false); } set { Write(value); } }
        public static bool EraseOnFailedLogin { get { return Read(false); } set { Write(value); } }
        public static bool EraseOnKeyPress { get { return Read(false); } set { Write(value); } }
        public static bool EraseSettings { get { return Read(false); } set { Write(value); } }
        public static int FailedLoginMaximum { get { return Read(3); } set { Write(value); } }
        public static bool ImportDeleteCopy { get { return Read(false); } set { Write(value); } }
        public static int KeyMaximumValidTime { get { return Read(0); } set { Write(value); } }
        public static bool KeyHasValidTime { get { return Read(false); } set { Write(value); } }
        /// <summary>
        /// Enum settings are stored by member name, such as Language=German, so a stored name
        /// missing from the enum makes Enum.Parse throw.
        /// </summary>
        public static Languages Language { get { return Read(Languages.English); } set { Write(value); } }
        public static bool LanguageAutoSelect { get { return Read(false); } set { Write(value); } }
        public static bool LogClear { get { return Read(false); } set { Write(value); } }
        public static LogClearConditions LogClearCondition { get { return Read(LogClearConditions.Time); } set { Write(value); } }
        public static bool LogErrors { get { return Read(false); } set { Write(value); } }
        public static int LogMaximumValidSize { get { return Read(0); } set { Write(value); } }
        public static int LogMaximumValidTime { get { return Read(0); } set { Write(value); } }
        public static bool LogUser { get { return Read(false); } set { Write(value); } }
        public static bool LoginEscape { get { return Read(false); } set { Write(value); } }
        public static int LoginEscapeTime { get { return Read(0); } set { Write(value); } }
        /// <summary>The Base64 SHA-256 hash of the login password; empty until one is saved</summary>
        public static string LoginHash { get { return Read(string.Empty); } set { Write(value); } }
        public static bool LoginRetry { get { return Read(false); } set { Write(value); } }
        public static int LoginRetryMaximum { get { return Read(0); } set { Write(value); } }
        public static bool UseLocalExport { get { return Read(false); } set { Write(value); } }
        public static bool UseSecureErase { get { return Read(false); } set { Write(value); } }
        #endregion

        #region Methods
        /// <summary>
        /// Reads the settings file into memory; a missing file gives no stored values
        /// </summary>
        internal static Dictionary<string, string> Load()
        {
            // A new dictionary each time, so a second call drops the in-memory values and keeps
            // only what the file holds.
            _settings = new Dictionary<string, string>();

            // Lines with no '=' or starting with it are skipped; when a name appears twice, the
            // later line wins.
            if (File.Exists(SettingsPath))
            {
                // split at the first '=' only, a Base64 hash ends with '='
                foreach (string line in File.ReadAllLines(SettingsPath).Where(l => l.IndexOf('=') > 0))
                    _settings[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }

            return _settings;
        }

        private static T Read<T>(T Default, [CallerMemberName] string Name = null)
        {
            string text;

            // Loads the file on the first access of any setting; a key not in the file, such as
            // EraseKeys before anything is saved, returns the given default.
            if (!(_settings ?? Load()).TryGetValue(Name, out text))
                return Default;

            // Enums go through Enum.Parse because Convert.ChangeType cannot turn text into an enum
            // type.
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), text);

            // Parses with the invariant culture to match Write: "5" becomes 5 and "True" becomes
            // true; text that does not parse makes ChangeType throw.
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        private static void Write<T>(T Value, [CallerMemberName] string Name = null)
        {
            // Invariant formatting reads back the same in any locale; a bool is written as True or
            // False and an enum as its member name.
            string text = Convert.ToString(Value, CultureInfo.InvariantCulture);
            string stored;

            // Setting EnableLogin to false while the file holds EnableLogin=False returns here;
            // with no stored entry, even the default value is written out.
            if ((_settings ?? Load()).TryGetValue(Name, out stored) && stored == text)
                return;

            _settings[Name] = text;
            Directory.CreateDirectory(DataFolder);
            // Writes out every stored setting, not just this one, so after each write the file
            // matches the dictionary; line order follows the dictionary's enumeration.
            File.WriteAllLines(SettingsPath, _settings.Select(s => s.Key + "=" + s.Value));
        }
        #endregion
    }
}
