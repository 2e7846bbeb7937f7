/*
 * Backs the login page: it holds the typed password, enables the Login command only when real
 * input is present, and on Login either asks the main view model to switch to the home page or
 * logs a localized failure message.
 */
using System.Windows;
using System.Windows.Input;
using MimeTec.Applications.CEX.Managers;

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A <see cref="ViewModelBase"/> implementation for hosting the login page associated view</summary>
    public sealed class LoginViewModel : ViewModelBase, IViewModelInterface
    {
        #region Fields
        /// <summary>
        /// Starts as the localized password title so the box shows it as a prompt; LoginCanFire
        /// treats that text as no input.
        /// </summary>
        private string _loginPassword = Managers.LanguageManager.GetMessage(Managers.Messages.TitlePassword);
        private RelayCommand _loginCommand;
        #endregion

        #region Properties
        public string DefaultLoginPassword
        {
            get { return Managers.LanguageManager.GetMessage(Managers.Messages.TitlePassword); } 
        }

        public string LoginPassword
        {
            get { return _loginPassword; }
            set
            {
                if (_loginPassword != value)
                {
                    _loginPassword = value;
                    this.RaisePropertyChanged("LoginPassword");
                }
            }
        }
        #endregion

        #region IViewModelInterface
        public string Name
        {
            get { return "Login"; }
        }

        void IViewModelInterface.Loaded()
        {
        }

        /// <summary>Reference to the current <see cref="ApplicationViewModel"/></summary>
        public ApplicationViewModel MainViewModel
        {
            // Read from the main window's DataContext on every access, so that DataContext must be
            // an ApplicationViewModel or the cast throws.
            get { return ((ApplicationViewModel)Application.Current.MainWindow.DataContext); }
        }

        void IViewModelInterface.Reset()
        {
        }
        #endregion

        #region Public Members
        #region Login Command
        public ICommand LoginCommand
        {
            // Built once on first read; both delegates ignore the command parameter, and
            // CanExecute defers to CanLogin.
            get { return _loginCommand ?? (_loginCommand = new RelayCommand(param => this.Login(), param => this.CanLogin)); }
        }

        public bool CanLogin
        {
            get { return LoginCanFire(); }
        }

        /// <summary>The method that executes the Login command</summary>
        public void Login()
        {
            if (SecurityManager.PasswordValid(LoginPassword))
                MainViewModel.ChangeViewRequest("HomePage");
            else
                Logger.Message(Managers.LanguageManager.GetMessage(Managers.Messages.LoginFailed));
        }

        /// <summary>The predicate that defines if the Login command can execute</summary>
        private bool LoginCanFire()
        {
            // Example: an empty box, or one still holding the localized title, gives false; any
            // other text gives true.
            if (!string.IsNullOrEmpty(LoginPassword) && LoginPassword != DefaultLoginPassword)
                return true;
            else
                return false;
        }
        #endregion
        #endregion
    }
}
