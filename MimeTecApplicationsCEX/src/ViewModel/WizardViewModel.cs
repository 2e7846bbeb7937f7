/*
 * Drives the first-run wizard through three kinds of state. The Animate flags record how far the
 * user has stepped, and the Forward and Backward commands move them. The password properties turn
 * a strength score into a label, an indicator width and a panel opacity, and together they decide
 * whether SavePassword may run. SavePassword stores a hash in StorageManager.LoginHash, which in
 * turn enables FinishWizard, and choosing a SecurityLevel writes a whole preset of settings into
 * StorageManager. The IDataErrorInfo members return an empty string for every query, so the view
 * never sees a validation error from here.
 */
using System.Windows;
using System.Windows.Input;
using MimeTec.Applications.CEX.Managers;
using MimeTec.Applications.CEX.State;

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A <see cref="ViewModelBase"/> implementation for hosting the initialization wizard page associated view</summary>
    public sealed class WizardViewModel : ViewModelBase, IViewModelInterface, System.ComponentModel.IDataErrorInfo
    {
        #region Fields
        private bool _animateFeatures;
        private bool _animateIntroduction;
        private bool _animateSettings;
        private string _passwordStrengthText = string.Empty;
        /// <summary>
        /// Held as object because SavePassword treats a string and a non-string value differently.
        /// </summary>
        private object _securePassword;
        private int _passwordStrength;
        private int _passwordIndicatorWidth;
        /// <summary>
        /// Used as 0 or 1: 0 hides the strength panel and also disables SavePassword.
        /// </summary>
        private int _passwordPanelOpacity;
        private SecurityLevels _securityLevel;
        private RelayCommand _backwardCommand;
        private RelayCommand _finishWizardCommand;
        private RelayCommand _forwardCommand;
        private RelayCommand _savePasswordCommand;
        #endregion

        #region Properties
        public bool AnimateFeatures
        {
            get { return _animateFeatures; }
            set 
            {
                if (_animateFeatures != value)
                {
                    _animateFeatures = value;
                    this.RaisePropertyChanged("AnimateFeatures");
                }
            }
        }

        public bool AnimateIntroduction
        {
            get { return _animateIntroduction; }
            set 
            {
                if (_animateIntroduction != value)
                {
                    _animateIntroduction = value;
                    this.RaisePropertyChanged("AnimateIntroduction");
                }
            }
        }

        public bool AnimateSettings
        {
            get { return _animateSettings; }
            set 
            {
                if (_animateSettings != value)
                {
                    _animateSettings = value;
                    this.RaisePropertyChanged("AnimateSettings");
                }
            }
        }

        public static string DefaultPassword
        {
            // Read from LanguageManager on every access; PasswordStrength compares the password
            // with this text, and SavePassword resets a string password back to it.
            get { return Managers.LanguageManager.GetMessage(Managers.Messages.TitleNewPassword); } 
        }

        public object SecurePassword
        {
            get { return _securePassword; }
            // Unlike the other setters, this one has no equality check, so it always raises the
            // notification and always resets the opacity, even when the same value is assigned
            // again.
            set
            {
                // Any non-null value, including the placeholder text itself, shows the panel;
                // PasswordStrength and SavePassword hide it again where needed.
                if (value != null)
                    PasswordPanelOpacity = 1;
                else
                    PasswordPanelOpacity = 0;
                
                _securePassword = value;
                this.RaisePropertyChanged("SecurePassword");
            }
        }

        public int PasswordStrength
        {
            get { return _passwordStrength; }
            set 
            {
                // While no password is held, the assigned value is dropped and no notification is
                // raised, so the strength keeps its previous value.
                if (SecurePassword != null)
                {
                    _passwordStrength = value;

                    // The placeholder text counts as no password, so its score never shows the
                    // panel.
                    if (SecurePassword.Equals(DefaultPassword))
                        PasswordPanelOpacity = 0;
                    else
                        PasswordPanelOpacity = 1;

                    // The indicator spans 0 to 36 for scores of 0 to 100, truncated toward zero: a
                    // score of 50 gives 18, and 99 gives 35.
                    PasswordIndicatorWidth = (int)(_passwordStrength * 0.36);
                    // Bands: below 20 poor, 20–39 low, 40–59 med, 60–79 good, 80 and up best.
                    if (_passwordStrength < 20)
                    {
                        this.PasswordStrengthText = "poor";
                    }
                    else if (_passwordStrength < 40)
                    {
                        this.PasswordStrengthText = "low";
                    }
                    else if (_passwordStrength < 60)
                    {
                        this.PasswordStrengthText = "med";
                    }
                    else if (_passwordStrength < 80)
                    {
                        this.PasswordStrengthText = "good";
                    }
                    else if (_passwordStrength >= 80)
                    {
                        this.PasswordStrengthText = "best";
                    }

                    // The label, width and opacity notifications are raised before this one, so a
                    // handler for PasswordStrength already sees all three updated.
                    this.RaisePropertyChanged("PasswordStrength");
                }
            }
        }

        public int PasswordIndicatorWidth
        {
            get { return _passwordIndicatorWidth; }
            set
            {
                if (_passwordIndicatorWidth != value)
                {
                    _passwordIndicatorWidth = value;
                    this.RaisePropertyChanged("PasswordIndicatorWidth");
                }
            }
        }

        public int PasswordPanelOpacity
        {
            get { return _passwordPanelOpacity; }
            set
            {
                if ( _passwordPanelOpacity != value)
                {
                    _passwordPanelOpacity = value;
                    this.RaisePropertyChanged("PasswordPanelOpacity");
                }
            }
        }

        public string PasswordStrengthText
        {
            get { return _passwordStrengthText; }
            set
            {
                if (_passwordStrengthText != value)
                {
                    _passwordStrengthText = value;
                    this.RaisePropertyChanged("PasswordStrengthText");
                }
            }
        }

        public SecurityLevels SecurityLevel
        {
            get { return _securityLevel; }
            set
            {
                // The preset is written only when the level actually changes; choosing the current
                // level again leaves any hand-edited StorageManager settings in place.
                if (_securityLevel != value)
                {
                    _securityLevel = value;
                    SetSecurityLevel(value);
                    this.RaisePropertyChanged("SecurityLevel");
                }
            }
        }

        /// <summary>
        /// Each preset writes its settings straight into StorageManager. Only High turns
        /// EnableProbeDetection on; Medium and Low turn it off again.
        /// </summary>
        private void SetSecurityLevel(SecurityLevels Level)
        {
            // A level outside these three cases writes nothing. FailedLoginMaximum is 3 in every
            // preset. Medium keeps key erasure, encryption and login but drops the other erase
            // triggers and LoginEscape, while Low turns every flag off, including EnableLogin.
            switch (Level)
            {
                case SecurityLevels.High:
                    StorageManager.EnableProbeDetection = true;
                    StorageManager.EraseOnKeyPress = true;
                    StorageManager.EraseOnCommand = true;
                    StorageManager.EraseOnFailedLogin = true;
                    StorageManager.FailedLoginMaximum = 3;
                    StorageManager.EraseKeys = true;
                    StorageManager.EraseSettings = true;
                    StorageManager.EraseLogs = true;
                    StorageManager.EncryptProfiles = true;
                    StorageManager.EncryptSettings = true;
                    StorageManager.EncryptLogs = true;
                    StorageManager.EnableLogin = true;
                    StorageManager.LoginEscape = true;
                    break;

                case SecurityLevels.Medium:
                    StorageManager.EnableProbeDetection = false;
                    StorageManager.EraseOnKeyPress = false;
                    StorageManager.EraseOnCommand = false;
                    StorageManager.EraseOnFailedLogin = false;
                    StorageManager.FailedLoginMaximum = 3;
                    StorageManager.EraseKeys = true;
                    StorageManager.EraseSettings = false;
                    StorageManager.EraseLogs = false;
                    StorageManager.EncryptProfiles = true;
                    StorageManager.EncryptSettings = true;
                    StorageManager.EncryptLogs = true;
                    StorageManager.EnableLogin = true;
                    StorageManager.LoginEscape = false;
                    break;

                case SecurityLevels.Low:
                    StorageManager.EnableProbeDetection = false;
                    StorageManager.EraseOnKeyPress = false;
                    StorageManager.EraseOnCommand = false;
                    StorageManager.EraseOnFailedLogin = false;
                    StorageManager.FailedLoginMaximum = 3;
                    StorageManager.EraseKeys = false;
                    StorageManager.EraseSettings = false;
                    StorageManager.EraseLogs = false;
                    StorageManager.EncryptProfiles = false;
                    StorageManager.EncryptSettings = false;
                    StorageManager.EncryptLogs = false;
                    StorageManager.EnableLogin = false;
                    StorageManager.LoginEscape = false;
                    break;
            }
        }
        #endregion

        #region IViewModelInterface
        public string Name
        {
            get { return "Wizard"; }
        }

        void IViewModelInterface.Loaded()
        {
        }

        /// <summary>Static reference to the current <see cref="ApplicationViewModel"/></summary>
        public static ApplicationViewModel MainViewModel
        {
            // Static here, so FinishWizard reaches the main view model through the main window's
            // DataContext, which must be an ApplicationViewModel or the cast throws.
            get { return ((ApplicationViewModel)Application.Current.MainWindow.DataContext); }
        }

        /// <summary>
        /// Neither Loaded nor Reset touches the step flags or the password, so the wizard keeps its
        /// state for as long as this instance lives.
        /// </summary>
        void IViewModelInterface.Reset()
        {
        }
        #endregion

        #region Public Members
        #region Backward Command
        public ICommand BackwardCommand
        {
            get { return _backwardCommand ?? (_backwardCommand = new RelayCommand(param => this.Backward(), param => this.CanGoBackward)); }
        }

        private bool CanGoBackward
        {
            get { return BackwardCanFire(); }
        }

        /// <summary>The method that executes the Backward command</summary>
        private void Backward()
        {
            // Undoes the latest step: features first, then the introduction.
            if (AnimateFeatures)
                AnimateFeatures = false;
            else
                AnimateIntroduction = false;
        }

        /// <summary>The predicate that defines if the Backward command can execute</summary>
        private bool BackwardCanFire()
        {
            // False at the start, when both flags are off, so the first page cannot step back.
            return (AnimateFeatures || AnimateIntroduction);
        }
        #endregion

        #region Forward Command
        public ICommand ForwardCommand
        {
            get { return _forwardCommand ?? (_forwardCommand = new RelayCommand(param => this.Forward(), param => this.CanGoForward)); }
        }

        private bool CanGoForward
        {
            get { return ForwardCanFire(); }
        }

        /// <summary>The method that executes the Forward command</summary>
        private void Forward()
        {
            // From the start, the first call shows the introduction and the second shows the
            // features; after that, ForwardCanFire disables the command.
            if (AnimateIntroduction)
            {
                AnimateFeatures = true;
            }
            else
            {
                AnimateIntroduction = true;
            }
        }

        /// <summary>The predicate that defines if the Forward command can execute</summary>
        private bool ForwardCanFire()
        {
            // The full sequence runs like this: start (off, off), Forward gives the introduction,
            // Forward gives the features and then blocks, Backward clears the features, and
            // Backward clears the introduction.
            return !AnimateFeatures;
        }
        #endregion

        #region FinishWizard Command
        public ICommand FinishWizardCommand
        {
            get { return _finishWizardCommand ?? (_finishWizardCommand = new RelayCommand(param => this.FinishWizard(), param => this.CanFinishWizard)); }
        }

        private bool CanFinishWizard
        {
            // Enabled once any login hash is stored, either by SavePassword in this session or by
            // a value already present in StorageManager.
            get { return !string.IsNullOrEmpty(StorageManager.LoginHash); }
        }

        /// <summary>The method that executes the FinishWizard command</summary>
        private void FinishWizard()
        {
            // go to homepage
            MainViewModel.ChangeViewRequest("HomePage");
        }
        #endregion

        #region SavePassword Command
        public ICommand SavePasswordCommand
        {
            get { return _savePasswordCommand ?? (_savePasswordCommand = new RelayCommand(param => this.SavePassword(), param => this.CanSavePassword)); }
        }

        private bool CanSavePassword
        {
            get { return SavePasswordCanFire(); }
        }

        /// <summary>The method that executes the SavePassword command</summary>
        private void SavePassword()
        {
            // The hash is computed before the value is cleared; a string password is then replaced
            // by the placeholder text and any other value by null.
            StorageManager.LoginHash = SecurityManager.GenerateKeyHash(SecurePassword);
            // restore default
            if (SecurePassword.GetType().Equals(typeof(string)))
                SecurePassword = DefaultPassword;
            else
                SecurePassword = null;

            // Needed after the reset: assigning the non-null placeholder sets the opacity back to
            // 1, and without this line the panel would stay visible and SavePassword would remain
            // enabled.
            PasswordPanelOpacity = 0;

            // raise notification bar
            Logger.Message(Managers.LanguageManager.GetMessage(Managers.Messages.LoginReset));
        }

        /// <summary>The predicate that defines if the SavePassword command can execute</summary>
        private bool SavePasswordCanFire()
        {
            // Needs a score in the low band or above and a visible panel; for example, a score of
            // 19 gives false, and so does any score right after a save, since the save sets the
            // opacity to 0.
            return (PasswordStrength >= 20 && PasswordPanelOpacity > 0);
        }
        #endregion
        #endregion

        #region IDataErrorInfo
        public string Error
        {
            // Always empty, so the object as a whole never reports an error.
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            // Returns an empty string for every column name, so no bound property is ever flagged
            // as invalid.
            get { return string.Empty; }
        }
        #endregion
    }
}
