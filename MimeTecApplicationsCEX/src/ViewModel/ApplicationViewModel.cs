#region Directives
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MimeTec.Applications.CEX.Managers;
#endregion

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>
    /// The main window's view model: holds the pages, shows one at a time and carries the
    /// notification line
    /// </summary>
    public sealed class ApplicationViewModel : ViewModelBase
    {
        #region Fields
        private IViewModelInterface _currentPageViewModel;
        private string _notificationText = string.Empty;
        private RelayCommand _changePageCommand;
        private readonly List<IViewModelInterface> _pageViewModels;
        #endregion

        #region Constructor
        public ApplicationViewModel()
        {
            _pageViewModels = new List<IViewModelInterface>
            {
                new WizardViewModel(),
                new LoginViewModel(),
                new HomePageViewModel(),
                new AdvancedViewModel(),
                new HelpViewModel()
            };
            Logger.Notification += text => NotificationText = text;

            // the wizard runs until a login password is saved, then login guards the start when it is on
            if (string.IsNullOrEmpty(StorageManager.LoginHash))
                ChangeViewRequest("Wizard");
            else if (StorageManager.EnableLogin)
                ChangeViewRequest("Login");
            else
                ChangeViewRequest("HomePage");
        }
        #endregion

        #region Properties
        /// <summary>The page the main window shows</summary>
        public IViewModelInterface CurrentPageViewModel
        {
            get { return _currentPageViewModel; }
            private set
            {
                if (_currentPageViewModel != value)
                {
                    _currentPageViewModel = value;
                    RaisePropertyChanged("CurrentPageViewModel");
                }
            }
        }

        /// <summary>The last message raised through Logger.Message</summary>
        public string NotificationText
        {
            get { return _notificationText; }
            private set
            {
                if (_notificationText != value)
                {
                    _notificationText = value;
                    RaisePropertyChanged("NotificationText");
                }
            }
        }
        #endregion

        #region Commands
        /// <summary>Shows the page named by the command parameter; disabled while the Wizard or Login page shows</summary>
        public ICommand ChangePageCommand
        {
            get { return _changePageCommand ?? (_changePageCommand = new RelayCommand(param => ChangeViewRequest((string)param), param => CanChangePage)); }
        }

        private bool CanChangePage
        {
            get { return CurrentPageViewModel != null && CurrentPageViewModel.Name != "Wizard" && CurrentPageViewModel.Name != "Login"; }
        }
        #endregion

        #region Methods
        /// <summary>Shows the page whose Name matches and calls its Loaded</summary>
        public void ChangeViewRequest(string Name)
        {
            IViewModelInterface page = _pageViewModels.FirstOrDefault(p => p.Name == Name);

            if (page == null)
                return;

            CurrentPageViewModel = page;
            page.Loaded();
        }

        /// <summary>Resets every page and loads the current one again, such as after a language change</summary>
        public void Reset()
        {
            foreach (IViewModelInterface page in _pageViewModels)
                page.Reset();

            CurrentPageViewModel.Loaded();
        }
        #endregion
    }
}
