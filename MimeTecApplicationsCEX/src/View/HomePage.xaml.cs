/*
 * Code-behind for the home page view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace MimeTec.Applications.CEX.View
{
    public partial class HomePage : UserControl
    {
        public HomePage()
        {
            InitializeComponent();
        }
    }
}
