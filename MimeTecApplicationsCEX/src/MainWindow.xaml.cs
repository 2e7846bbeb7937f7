using System.Windows;
using MimeTec.Applications.CEX.ViewModel;

namespace MimeTec.Applications.CEX
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Constructor
        public MainWindow()
        {
            InitializeComponent();
            // the page view models reach this through Application.Current.MainWindow.DataContext
            DataContext = new ApplicationViewModel();
        }
        #endregion
    }
}
