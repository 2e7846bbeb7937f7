/*
 * Code-behind for a WPF user control that builds its XAML content and, once loaded, moves keyboard
 * focus forward.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

using MimeTec.Applications.CEX.Controls;

namespace MimeTec.Applications.CEX.View
{
    public partial class Advanced : UserControl
    {
        public Advanced()
        {
            this.InitializeComponent();
            // Waiting for Loaded means the control is in the visual tree, so a focusable element
            // can actually receive focus.
            this.Loaded += (sender, e) => { this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };
        }
    }
}
