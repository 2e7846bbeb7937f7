/*
 * Drives the page view models through the commands and properties that the views bind, starting
 * from an ApplicationViewModel set as the main window's DataContext. The first page depends on the
 * stored settings: with no login hash the wizard, with a hash and EnableLogin the login page, and
 * with a hash and login off the home page. From home, ChangePageCommand opens Advanced or Help by
 * name.
 */
using System.IO;
using System.Windows;
using MimeTec.Applications.CEX.Managers;
using MimeTec.Applications.CEX.Model;
using MimeTec.Applications.CEX.State;
using MimeTec.Applications.CEX.ViewModel;
using Xunit;

namespace CEX.Tests
{
    /// <summary>
    /// The page jobs, started as MainWindow starts them and driven through the commands and
    /// properties that the views bind
    /// </summary>
    public class PageTests
    {
        /// <summary>
        /// English first, since the texts asserted below are the English ones.
        /// </summary>
        private static ApplicationViewModel Start()
        {
            LanguageManager.SetLanguage(Languages.English);
            Application.Current.MainWindow = new Window { DataContext = new ApplicationViewModel() };

            return (ApplicationViewModel)Application.Current.MainWindow.DataContext;
        }

        private static ApplicationViewModel StartAtHome()
        {
            // A saved hash with login off opens at home; this password is the current one that the
            // Advanced test must type.
            StorageManager.LoginHash = SecurityManager.GenerateKeyHash("Old1!pass");
            StorageManager.EnableLogin = false;

            return Start();
        }

        [Fact]
        public void FirstStartRunsTheWizardUntilAPasswordIsSavedThenFinishShowsHome()
        {
            StorageManager.LoginHash = string.Empty;
            StorageManager.EnableLogin = false;
            ApplicationViewModel main = Start();
            WizardViewModel wizard = Assert.IsType<WizardViewModel>(main.CurrentPageViewModel);
            // While the wizard runs, the other pages can't be opened.
            Assert.False(main.ChangePageCommand.CanExecute("Advanced"));

            // Two steps forward reach the step where the features animate and Forward can go no
            // further.
            wizard.ForwardCommand.Execute(null);
            wizard.ForwardCommand.Execute(null);
            Assert.True(wizard.AnimateFeatures);
            Assert.False(wizard.ForwardCommand.CanExecute(null));

            wizard.SecurityLevel = SecurityLevels.High;
            // Choosing a security level writes its settings at once; High turns login on.
            Assert.True(StorageManager.EnableLogin);

            wizard.SecurePassword = "a";
            // The test sets the strength itself alongside the password.
            wizard.PasswordStrength = SecurityManager.PasswordStrength("a");
            Assert.Equal("poor", wizard.PasswordStrengthText);
            Assert.False(wizard.SavePasswordCommand.CanExecute(null));

            wizard.SecurePassword = "Str0ng!Passw0rd";
            wizard.PasswordStrength = SecurityManager.PasswordStrength("Str0ng!Passw0rd");
            Assert.True(wizard.SavePasswordCommand.CanExecute(null));
            wizard.SavePasswordCommand.Execute(null);
            Assert.True(SecurityManager.PasswordValid("Str0ng!Passw0rd"));
            // Saving stores the new hash and shows the LoginReset message on the main model.
            Assert.Equal(LanguageManager.GetMessage(Messages.LoginReset), main.NotificationText);

            wizard.FinishWizardCommand.Execute(null);
            Assert.IsType<HomePageViewModel>(main.CurrentPageViewModel);
            // Finishing opens home and unlocks page changes.
            Assert.True(main.ChangePageCommand.CanExecute("Advanced"));
        }

        [Fact]
        public void LoginShowsHomeOnlyForTheSavedPassword()
        {
            StorageManager.LoginHash = SecurityManager.GenerateKeyHash("Secret12!");
            StorageManager.EnableLogin = true;
            ApplicationViewModel main = Start();
            LoginViewModel login = Assert.IsType<LoginViewModel>(main.CurrentPageViewModel);
            // The command is disabled with no password typed and with an empty one.
            Assert.False(login.LoginCommand.CanExecute(null));

            login.LoginPassword = string.Empty;
            Assert.False(login.LoginCommand.CanExecute(null));

            login.LoginPassword = "Secret12?";
            login.LoginCommand.Execute(null);
            // A wrong password keeps the same login model in place and shows LoginFailed.
            Assert.Same(login, main.CurrentPageViewModel);
            Assert.Equal(LanguageManager.GetMessage(Messages.LoginFailed), main.NotificationText);

            login.LoginPassword = "Secret12!";
            login.LoginCommand.Execute(null);
            Assert.IsType<HomePageViewModel>(main.CurrentPageViewModel);
        }

        [Fact]
        public void AdvancedStoresSettingsChecksTheOldPasswordSavesANewOneAndSwitchesLanguage()
        {
            ApplicationViewModel main = StartAtHome();
            main.ChangePageCommand.Execute("Advanced");
            AdvancedViewModel advanced = Assert.IsType<AdvancedViewModel>(main.CurrentPageViewModel);
            // Until typed into, the password fields hold prompt texts in the current language.
            Assert.Equal("New Password", advanced.SecurePassword);
            Assert.Equal("Current Password", advanced.SecureLogin);

            // One more than the stored maximum, so the set is a real change, and it reaches the
            // settings file at once.
            int retries = StorageManager.LoginRetryMaximum + 1;
            advanced.LoginRetryMaximum = retries;
            Assert.Contains("LoginRetryMaximum=" + retries, File.ReadAllLines(StorageManager.SettingsPath));

            advanced.SecurePassword = "N3w!Password";
            advanced.PasswordStrength = SecurityManager.PasswordStrength("N3w!Password");
            // One character short of the current password: the check mark stays hidden and saving
            // is refused.
            advanced.SecureLogin = "Old1!pas";
            Assert.Equal(Visibility.Hidden, advanced.PasswordCheckVisible);
            Assert.False(advanced.SavePasswordCommand.CanExecute(null));
            advanced.SecureLogin = "Old1!pass";
            Assert.Equal(Visibility.Visible, advanced.PasswordCheckVisible);

            advanced.SavePasswordCommand.Execute(null);
            Assert.True(SecurityManager.PasswordValid("N3w!Password"));
            Assert.False(SecurityManager.PasswordValid("Old1!pass"));

            // Index 1 is German: the prompts change with the language, and index 0 puts English
            // back for later tests.
            advanced.LanguageIndex = 1;
            Assert.Equal("Neues Passwort", advanced.SecurePassword);
            Assert.Equal("Aktuelles Passwort", advanced.SecureLogin);
            advanced.LanguageIndex = 0;
        }

        [Fact]
        public void HelpShowsTheSelectedTopicTheUserLogAndGoesHome()
        {
            ApplicationViewModel main = StartAtHome();
            main.ChangePageCommand.Execute("Help");
            HelpViewModel help = Assert.IsType<HelpViewModel>(main.CurrentPageViewModel);
            // Help opens at the intro topic.
            Assert.Equal("intro", help.SelectedItem);
            Assert.StartsWith("CEX protects files with keys.", help.TopicText);

            help.SelectedItem = "advanced_1";
            Assert.StartsWith("Files: delete imported files", help.TopicText);

            try
            {
                Logger.LogDetail = true;
                Logger.Message("help page line");
                // The log topic shows the Logger's file, so the line just logged ends its text.
                help.SelectedItem = "log";
                Assert.EndsWith(" help page line", help.TopicText.TrimEnd());
            }
            finally
            {
                Logger.LogDetail = false;
            }

            // Home goes back to the intro topic and its text.
            help.HomeCommand.Execute(null);
            Assert.Equal("intro", help.SelectedItem);
            Assert.StartsWith("CEX protects files with keys.", help.TopicText);
        }
    }
}
