using System.ComponentModel;

namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>The base of the page view models: raises their property change notifications</summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Methods
        /// <summary>Tells the views that a property's value has changed</summary>
        protected void RaisePropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
    }
}
