/*
 * Sets the wizard's starting keyboard focus: after the template is applied, the element named
 * ForwardButton takes focus if it can be found, and on load focus moves to the next focusable
 * element.
 */
#region Directives
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MimeTec.Applications.CEX.Controls;
using MimeTec.Applications.CEX.Managers;
#endregion

namespace MimeTec.Applications.CEX.View
{
    #region Wizard
    public partial class Wizard : UserControl
    {
        #region Constructor
        public Wizard()
        {
            InitializeComponent();

            this.Loaded += (sender, e) => { this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Button btn = (Button)FindElement("ForwardButton");
            if (btn != null)
                btn.Focus();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns null when there is no template or the name lookup throws, which OnApplyTemplate
        /// treats as no button.
        /// </summary>
        private object FindElement(string Name)
        {
            try
            {
                if (this.Template != null)
                    return this.FindName(Name);
            }
            catch { }

            return null;
        }
        #endregion
    }
    #endregion
}
