namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A <see cref="ViewModelBase"/> implementation for hosting the home page associated view</summary>
    public sealed class HomePageViewModel : ViewModelBase, IViewModelInterface
    {
        #region IViewModelInterface
        public string Name
        {
            get { return "HomePage"; }
        }

        void IViewModelInterface.Loaded()
        {
        }

        void IViewModelInterface.Reset()
        {
        }
        #endregion
    }
}
