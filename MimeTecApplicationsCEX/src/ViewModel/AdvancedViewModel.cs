/*
 * Backs the advanced settings page: most properties read and write settings held by StorageManager
 * or LanguageManager directly, raising a change notification only when the value really changes. A
 * password change runs through several properties: SecureLogin shows a check mark when
 * SecurityManager accepts the current password, and SecurePassword reveals the strength panel once
 * something other than the placeholder is entered. PasswordStrength then maps the reported
 * strength to an indicator width and a label. SavePassword stores a hash of the new password and
 * puts both fields back to their placeholders, which Loaded also does through ResetData.
 */
#region Directives
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using MimeTec.Applications.CEX.Managers;
using MimeTec.Applications.CEX.State;
using MimeTec.Applications.CEX.Structure;
using MimeTec.Applications.CEX.Model;
#endregion

namespace MimeTec.Applications.CEX.ViewModel
{
    #region AdvancedViewModel
    public sealed class AdvancedViewModel : ViewModelBase, IViewModelInterface, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Shared by all instances; it is 1 while Loaded is running, so a call that overlaps
        /// another finds 1 and returns without resetting anything.
        /// </summary>
        private static long _Locked = 0L;
        /// <summary>
        /// Taken from LanguageManager when the instance is created, and afterwards changed only
        /// through the LanguageIndex setter.
        /// </summary>
        private int _languageIndex = LanguageManager.GetLanguageIndex;
        private bool _passwordFocus;
        private int _passwordStrength;
        private int _passwordIndicatorWidth;
        private int _passwordPanelOpacity;
        private string _passwordStrengthText = string.Empty;
        private Visibility _passwordCheckVisible = Visibility.Hidden;
        /// <summary>
        /// Starts null, so the check mark stays hidden until a login value is set.
        /// </summary>
        private object _secureLogin;
        private object _securePassword = string.Empty;
        private RelayCommand _savePasswordCommand;
        /// <summary>
        /// Selects what ResetData does; it acts only on Reset and Storage.
        /// </summary>
        private enum CommandTags { DeleteFile = 0, Reset = 1, Storage = 2, Success = 3, Waiting = 4 };
        #endregion

        #region Accessors
        #region Views
        public string Name { get { return "Advanced"; } }
        void IViewModelInterface.Loaded()
        {
            // normally synchronous, but left here as a failsafe
            if (0L == Interlocked.Exchange(ref _Locked, 1L))
            {
                // The flag is cleared in finally, so an exception in ResetData does not leave
                // every later Loaded call blocked.
                try
                {
                    // load current settings
                    ResetData(CommandTags.Reset);
                }
                finally
                {
                    Interlocked.Exchange(ref _Locked, 0L);
                }
            }
        }
        /// <summary>
        /// Cast from the main window's DataContext on each access, so that context must be an
        /// ApplicationViewModel or the cast throws.
        /// </summary>
        public ApplicationViewModel MainViewModel { get { return (ApplicationViewModel)Application.Current.MainWindow.DataContext; } }
        /// <summary>
        /// Has no body, so a reset request leaves this view model unchanged.
        /// </summary>
        void IViewModelInterface.Reset() { }

        #endregion

        #region Properties
        /// <summary>
        /// Each settings property reads the manager on get and writes only on change, so assigning
        /// the same value raises no notification.
        /// </summary>
        public bool DeleteEncryptedMessage
        {
            get { return StorageManager.DeleteEncryptedMessage; }
            set { if (StorageManager.DeleteEncryptedMessage != value) { StorageManager.DeleteEncryptedMessage = value; RaisePropertyChanged("DeleteEncryptedMessage"); } }
        }
        public bool EnableLogin
        {
            get { return StorageManager.EnableLogin; }
            set { if (StorageManager.EnableLogin != value) { StorageManager.EnableLogin = value; RaisePropertyChanged("EnableLogin"); } }
        }
        public bool ImportDeleteCopy
        {
            get { return StorageManager.ImportDeleteCopy; }
            set { if (StorageManager.ImportDeleteCopy != value) { StorageManager.ImportDeleteCopy = value; RaisePropertyChanged("ImportDeleteCopy"); } }
        }
        public int KeyMaximumValidTime
        {
            get { return StorageManager.KeyMaximumValidTime; }
            set { if (StorageManager.KeyMaximumValidTime != value) { StorageManager.KeyMaximumValidTime = value; RaisePropertyChanged("KeyMaximumValidTime"); } }
        }
        public bool KeyHasValidTime
        {
            get { return StorageManager.KeyHasValidTime; }
            set { if (StorageManager.KeyHasValidTime != value) { StorageManager.KeyHasValidTime = value; RaisePropertyChanged("KeyHasValidTime"); } }
        }
        public int LanguageIndex
        {
            get { return _languageIndex; }
            set
            {
                // Negative indexes and repeats are ignored. Example: choosing index 2 while auto
                // selection is on first stores 2, then turning auto selection off applies the
                // language for index 2, and the language is set once more below before
                // MainViewModel.Reset is called.
                if (value > -1 && _languageIndex != value)
                {
                    _languageIndex = value;
                    Languages language = LanguageManager.GetLanguageKey(value);
                    if (LanguageAutoSelect)
                        LanguageAutoSelect = false;
                    LanguageManager.SetLanguage(language);
                    MainViewModel.Reset();
                    RaisePropertyChanged("LanguageIndex");
                }
            }
        }
        public bool LanguageAutoSelect
        {
            get { return LanguageManager.AutoSelect; }
            set
            {
                if (LanguageManager.AutoSelect != value)
                {
                    // AutoSelect is assigned only after this branch, so the nested LanguageIndex
                    // setter still reads it as false and does not turn auto selection back off.
                    if (value == true)
                    {
                        LanguageManager.Language = LanguageManager.NativeLanguage;
                        LanguageIndex = LanguageManager.GetLanguageIndex;
                    }
                    else
                    {
                        // Turning auto selection off keeps the language that LanguageIndex points
                        // to by applying it explicitly.
                        if (LanguageIndex > -1)
                        {
                            Languages language = LanguageManager.GetLanguageKey(LanguageIndex);
                            LanguageManager.SetLanguage(language);
                        }
                    }
                    LanguageManager.AutoSelect = value;
                    RaisePropertyChanged("LanguageAutoSelect");
                }
            }
        }
        public bool LogClear
        {
            get { return StorageManager.LogClear; }
            set { if (StorageManager.LogClear != value) { StorageManager.LogClear = value; RaisePropertyChanged("LogClear"); } }
        }
        public LogClearConditions LogClearCondition
        {
            get { return StorageManager.LogClearCondition; }
            set { if (StorageManager.LogClearCondition != value) { StorageManager.LogClearCondition = value; RaisePropertyChanged("LogClearCondition"); } }
        }
        public bool LogErrors
        {
            get { return StorageManager.LogErrors; }
            // Also copies the value to Logger.LogError, keeping the logger in step with the stored
            // setting.
            set { if (StorageManager.LogErrors != value) { StorageManager.LogErrors = value; Logger.LogError = value; RaisePropertyChanged("LogErrors"); } }
        }
        public int LogMaximumValidSize
        {
            get { return StorageManager.LogMaximumValidSize; }
            set { if (StorageManager.LogMaximumValidSize != value) { StorageManager.LogMaximumValidSize = value; RaisePropertyChanged("LogMaximumValidSize"); } }
        }
        public int LogMaximumValidTime
        {
            get { return StorageManager.LogMaximumValidTime; }
            set { if (StorageManager.LogMaximumValidTime != value) { StorageManager.LogMaximumValidTime = value; RaisePropertyChanged("LogMaximumValidTime"); } }
        }
        public bool LogUser
        {
            get { return StorageManager.LogUser; }
            // Also copies the value to Logger.LogDetail, keeping the logger in step with the
            // stored setting.
            set { if (StorageManager.LogUser != value) { StorageManager.LogUser = value; Logger.LogDetail = value; RaisePropertyChanged("LogUser"); } }
        }
        public bool LoginEscape
        {
            get { return StorageManager.LoginEscape; }
            set { if (StorageManager.LoginEscape != value) { StorageManager.LoginEscape = value; RaisePropertyChanged("LoginEscape"); } }
        }
        public int LoginEscapeTime
        {
            get { return StorageManager.LoginEscapeTime; }
            set { if (StorageManager.LoginEscapeTime != value) { StorageManager.LoginEscapeTime = value; RaisePropertyChanged("LoginEscapeTime"); } }
        }
        public bool LoginRetry
        {
            get { return StorageManager.LoginRetry; }
            set { if (StorageManager.LoginRetry != value) { StorageManager.LoginRetry = value; RaisePropertyChanged("LoginRetry"); } }
        }
        public int LoginRetryMaximum
        {
            get { return StorageManager.LoginRetryMaximum; }
            set { if (StorageManager.LoginRetryMaximum != value) { StorageManager.LoginRetryMaximum = value; RaisePropertyChanged("LoginRetryMaximum"); } }
        }

        /// <summary>
        /// Localized placeholder texts; the password properties compare against these to tell a
        /// real entry from an untouched field.
        /// </summary>
        public string DefaultSecureLogin { get { return LanguageManager.GetMessage(Messages.TitleOldPassword); } }
        public string DefaultSecurePassword { get { return LanguageManager.GetMessage(Messages.TitleNewPassword); } }
        public object SecurePassword
        {
            get { return _securePassword; }
            set 
            { 
                // A null value or the placeholder hides the strength panel (opacity 0); any other
                // value shows it, and the notification is raised in every case.
                _securePassword = value;
                if (_securePassword != null)
                {
                    if (_securePassword.Equals(DefaultSecurePassword) == false)
                        PasswordPanelOpacity = 1;
                    else
                        PasswordPanelOpacity = 0;
                }
                else
                    PasswordPanelOpacity = 0;
                RaisePropertyChanged("SecurePassword"); 
            }
        }
        public object SecureLogin
        {
            get { return _secureLogin; }
            set 
            { 
                _secureLogin = value;
                // A null value is stored but raises no notification and leaves the check mark and
                // focus flag as they were.
                if (_secureLogin != null)
                {
                    // When the current password is accepted, the check mark shows and
                    // PasswordFocus is set true; a wrong or partial entry hides the mark and
                    // clears the flag.
                    if (SecurityManager.PasswordValid(_secureLogin))
                    {
                        PasswordCheckVisible = Visibility.Visible;
                        PasswordFocus = true;
                    }
                    else
                    {
                        PasswordCheckVisible = Visibility.Hidden;
                        PasswordFocus = false;
                    }
                    RaisePropertyChanged("SecureLogin"); 
                }
            }
        }
        public bool PasswordFocus
        {
            get { return _passwordFocus; }
            // Raises a notification even when the value is unchanged, so setting true again is
            // still seen by bindings.
            set { _passwordFocus = value; RaisePropertyChanged("PasswordFocus"); }
        }
        public int PasswordStrength
        {
            set
            {
                // With no password value the strength is dropped entirely: it is not stored and
                // neither the panel nor the label changes.
                if (SecurePassword != null)
                {                    
                    _passwordStrength = value;
                    if (SecurePassword.Equals(DefaultSecurePassword) == true)
                        PasswordPanelOpacity = 0;
                    else
                        PasswordPanelOpacity = 1;

                    // Scales strength by 0.36 and truncates: 100 gives 36, 55 gives (int)19.8 = 19
                    // with the label med, and 80 gives 28 with the label best.
                    PasswordIndicatorWidth = (int)(_passwordStrength * 0.36);
                    // Bands of 20: below 20 is poor, then low, med and good, and 80 or more is
                    // best; negatives count as poor, and the last test is always true when
                    // reached.
                    if (_passwordStrength < 20) 
                        PasswordStrengthText = "poor";
                    else if (_passwordStrength < 40)
                        PasswordStrengthText = "low";
                    else if (_passwordStrength < 60)
                        PasswordStrengthText = "med";
                    else if (_passwordStrength < 80)
                        PasswordStrengthText = "good";
                    else if (_passwordStrength >= 80)
                        PasswordStrengthText = "best";
                    RaisePropertyChanged("PasswordStrength");
                }
            }
            get { return _passwordStrength; }
        }
        public int PasswordIndicatorWidth
        {
            get { return _passwordIndicatorWidth; }
            set { if (_passwordIndicatorWidth != value) { _passwordIndicatorWidth = value; RaisePropertyChanged("PasswordIndicatorWidth"); } }
        }
        public int PasswordPanelOpacity
        {
            get { return _passwordPanelOpacity; }
            set { if (_passwordPanelOpacity != value) { _passwordPanelOpacity = value; RaisePropertyChanged("PasswordPanelOpacity"); } }
        }
        public string PasswordStrengthText
        {
            get { return _passwordStrengthText; }
            set { if (_passwordStrengthText != value) { _passwordStrengthText = value; RaisePropertyChanged("PasswordStrengthText"); } }
        }
        public Visibility PasswordCheckVisible
        {
            get { return _passwordCheckVisible; }
            set { if (_passwordCheckVisible != value) { _passwordCheckVisible = value; RaisePropertyChanged("PasswordCheckVisible"); } }
        }
        public bool UseLocalExport
        {
            get { return StorageManager.UseLocalExport; }
            set { if (StorageManager.UseLocalExport != value) { StorageManager.UseLocalExport = value; RaisePropertyChanged("UseLocalExport"); } }
        }
        public bool UseSecureErase
        {
            get { return StorageManager.UseSecureErase; }
            set { if (StorageManager.UseSecureErase != value) { StorageManager.UseSecureErase = value; RaisePropertyChanged("UseSecureErase"); } }
        }
        #endregion

        #region Commands
        public ICommand SavePasswordCommand
        {
            get
            {
                // Created once and reused; the can-execute test evaluates CanSavePassword again
                // each time the command is queried.
                if (_savePasswordCommand == null)
                    _savePasswordCommand = new RelayCommand(param => this.SavePassword(), param => this.CanSavePassword);

                return _savePasswordCommand;
            }
        }
        #endregion

        #region CanFire
        public bool CanSavePassword { get { return SavePasswordCanFire();}}

        #endregion

        #endregion

        #region Constructor
        // Need a static constructor to prevent beforefieldinit, thus allowing correct lazy init.
        static AdvancedViewModel() {}

        #region Set Commands
        public void SavePassword()
        {
            // The hash replaces the stored login hash at once; the plain new password is then
            // overwritten by the placeholder.
            StorageManager.LoginHash = SecurityManager.GenerateKeyHash(SecurePassword);
            SecurePassword = DefaultSecurePassword;
            SecureLogin = DefaultSecureLogin;
            // The SecurePassword setter already drops the opacity to 0 for the placeholder;
            // setting it here keeps the save gate closed whatever that setter did.
            PasswordPanelOpacity = 0;
            Logger.Message(LanguageManager.GetMessage(Messages.LoginReset));
        }
        #endregion

        #region SavePasswordCanFire
        /// <summary>
        /// Saving needs a strength of at least 20 ("low" or better), a real entry rather than
        /// the placeholder and the check mark that SecureLogin shows for the right current
        /// password. The strength itself is not cleared after a save; the opacity gate is what
        /// blocks a second save.
        /// </summary>
        private bool SavePasswordCanFire() { return (PasswordStrength >= 20 && PasswordPanelOpacity > 0 && PasswordCheckVisible == Visibility.Visible); }
        #endregion

        #endregion

        #region Interface
        #region Error
        /// <summary>
        /// The indexer returns the empty string for every column, so IDataErrorInfo reports no
        /// validation errors for any property.
        /// </summary>
        public string Error { get { return this[string.Empty]; } }
        public string this[string columnName] { get { return string.Empty; } }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Reset and Storage both restore the two password fields to their placeholders, which
        /// hides the strength panel; any other tag does nothing.
        /// </summary>
        private void ResetData(CommandTags currentTask)
        {
            switch (currentTask)
            {
                case CommandTags.Reset:
                {
                    SecurePassword = DefaultSecurePassword;
                    SecureLogin = DefaultSecureLogin;
                    break;
                }
                case CommandTags.Storage:
                {
                    SecurePassword = DefaultSecurePassword;
                    SecureLogin = DefaultSecureLogin;
                    break;
                }
            }
        }
        #endregion
    }
    #endregion
}
