/*
 * Tests the static managers against the empty data folder: StorageManager keeps settings as
 * Name=Value lines in its settings file, SecurityManager hashes and rates passwords,
 * LanguageManager chooses message texts, and Logger notifies and writes its log. State carries
 * over between tests, so tests set what they depend on.
 */
using System;
using System.Globalization;
using System.IO;
using MimeTec.Applications.CEX.Managers;
using MimeTec.Applications.CEX.Model;
using MimeTec.Applications.CEX.Structure;
using Xunit;

namespace CEX.Tests
{
    public class StorageManagerTests
    {
        [Fact]
        public void AValueWrittenIsInTheSettingsFileAndReadBackFromIt()
        {
            // Setting a property writes the file at once; no save call comes between these
            // assignments and the read below.
            StorageManager.LoginRetryMaximum = 7;
            StorageManager.LogClearCondition = LogClearConditions.Size;

            string[] lines = File.ReadAllLines(StorageManager.SettingsPath);
            Assert.Contains("LoginRetryMaximum=7", lines);
            Assert.Contains("LogClearCondition=Size", lines);

            // Load replaces the in-memory values from the file; the hash value holds '='
            // characters and still comes back whole, so only the first '=' of a line splits the
            // name from the value.
            File.WriteAllLines(StorageManager.SettingsPath, new[] { "LoginRetryMaximum=9", "LogClearCondition=Viewing", "LoginHash=ab+c==" });
            StorageManager.Load();

            Assert.Equal(9, StorageManager.LoginRetryMaximum);
            Assert.Equal(LogClearConditions.Viewing, StorageManager.LogClearCondition);
            Assert.Equal("ab+c==", StorageManager.LoginHash);
        }
    }

    public class StorageManagerDefaultTests
    {
        [Fact]
        public void WithNothingStoredTheSecuritySettingsAreTheLowPreset()
        {
            // WriteAllText needs the folder to exist; an empty file stands for no stored setting.
            Directory.CreateDirectory(StorageManager.DataFolder);
            File.WriteAllText(StorageManager.SettingsPath, string.Empty);
            StorageManager.Load();

            // The low preset allows three failed logins and turns off the login, probe detection,
            // erase and encryption switches checked here.
            Assert.Equal(3, StorageManager.FailedLoginMaximum);
            Assert.False(StorageManager.EnableLogin || StorageManager.LoginEscape || StorageManager.EnableProbeDetection);
            Assert.False(StorageManager.EraseOnKeyPress || StorageManager.EraseOnCommand || StorageManager.EraseOnFailedLogin);
            Assert.False(StorageManager.EraseKeys || StorageManager.EraseSettings || StorageManager.EraseLogs);
            Assert.False(StorageManager.EncryptProfiles || StorageManager.EncryptSettings || StorageManager.EncryptLogs);
        }
    }

    public class SecurityManagerTests
    {
        [Fact]
        public void OnlyTheSavedPasswordIsValid()
        {
            // With no saved hash no password is valid, not even the empty one.
            StorageManager.LoginHash = string.Empty;
            Assert.False(SecurityManager.PasswordValid(""));
            Assert.False(SecurityManager.PasswordValid("Secret12!"));

            StorageManager.LoginHash = SecurityManager.GenerateKeyHash("Secret12!");

            Assert.True(SecurityManager.PasswordValid("Secret12!"));
            // A change of case alone makes the check fail.
            Assert.False(SecurityManager.PasswordValid("secret12!"));
            // The stored hash is the Base64 text of the SHA-256 digest of the password's UTF-8
            // bytes.
            Assert.Equal(Convert.ToBase64String(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("Secret12!"))), StorageManager.LoginHash);
        }

        [Fact]
        public void StrengthGrowsWithLengthAndVarietyUpTo100()
        {
            Assert.Equal(0, SecurityManager.PasswordStrength(""));
            // Length raises the score, and each further kind of character, upper case and then
            // digits and symbols, raises it again.
            Assert.True(SecurityManager.PasswordStrength("abcd") < SecurityManager.PasswordStrength("abcdefgh"));
            Assert.True(SecurityManager.PasswordStrength("abcdefgh") < SecurityManager.PasswordStrength("abcdEFGH"));
            Assert.True(SecurityManager.PasswordStrength("abcdEFGH") < SecurityManager.PasswordStrength("abcdEF1!"));
            // Sixteen characters of all four kinds reach 100.
            Assert.Equal(100, SecurityManager.PasswordStrength("abcdEFGH1234!?%&"));
        }
    }

    public class LanguageManagerTests
    {
        [Fact]
        public void EveryMessageHasATextInEveryLanguage()
        {
            // The language is stored in the settings, so it is put back at the end.
            Languages current = LanguageManager.Language;

            foreach (Languages language in Enum.GetValues(typeof(Languages)))
            {
                // Each language is checked against each Messages value; a blank text for any pair
                // fails.
                LanguageManager.SetLanguage(language);

                foreach (Messages message in Enum.GetValues(typeof(Messages)))
                    Assert.False(string.IsNullOrWhiteSpace(LanguageManager.GetMessage(message)));
            }

            LanguageManager.SetLanguage(current);
        }

        [Fact]
        public void SetLanguageChangesTheMessagesAndIsStored()
        {
            LanguageManager.SetLanguage(Languages.English);
            string english = LanguageManager.GetMessage(Messages.TitlePassword);

            LanguageManager.SetLanguage(Languages.German);

            Assert.NotEqual(english, LanguageManager.GetMessage(Messages.TitlePassword));
            // SetLanguage also stores the choice, and GetLanguageKey turns GetLanguageIndex back
            // into the current language.
            Assert.Equal(Languages.German, StorageManager.Language);
            Assert.Equal(Languages.German, LanguageManager.GetLanguageKey(LanguageManager.GetLanguageIndex));
            LanguageManager.SetLanguage(Languages.English);
            Assert.Equal(Languages.English, LanguageManager.GetLanguageKey(LanguageManager.GetLanguageIndex));
        }

        [Fact]
        public void NativeLanguageFollowsTheInterfaceCultureAndIsEnglishWhenUnlisted()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;

            try
            {
                // A regional culture maps through its language, so de-AT gives German; a culture
                // with no listed language gives English.
                CultureInfo.CurrentUICulture = new CultureInfo("de-AT");
                Assert.Equal(Languages.German, LanguageManager.NativeLanguage);

                CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
                Assert.Equal(Languages.English, LanguageManager.NativeLanguage);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void MessageNotifiesAndIsLoggedOnlyWhileLogDetailIsOn()
        {
            string received = null;
            Action<string> handler = text => received = text;
            Logger.Notification += handler;

            // start with no log, whatever an earlier test wrote
            if (File.Exists(Logger.LogPath))
                File.Delete(Logger.LogPath);

            try
            {
                // With LogDetail off a message still reaches the Notification handlers, but no log
                // file is created.
                Logger.LogDetail = false;
                Logger.Message("first");
                Assert.Equal("first", received);
                Assert.False(File.Exists(Logger.LogPath));

                Logger.LogDetail = true;
                Logger.Message("second");
                Assert.Equal("second", received);
                // The logged line ends in a space and the text, and the first message was not
                // written afterwards.
                Assert.EndsWith(" second", File.ReadAllText(Logger.LogPath).TrimEnd());
                Assert.DoesNotContain("first", File.ReadAllText(Logger.LogPath));
            }
            finally
            {
                Logger.Notification -= handler;
                Logger.LogDetail = false;
            }
        }
    }
}
