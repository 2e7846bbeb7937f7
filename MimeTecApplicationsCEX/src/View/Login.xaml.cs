/*
 * Loads the login view's XAML and, once loaded, moves keyboard focus to the next element in tab
 * order.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace MimeTec.Applications.CEX.View
{
    public partial class Login : UserControl
    {
        public Login()
        {
            InitializeComponent();
            this.Loaded += (sender, e) => { this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };
        }
    }
}
