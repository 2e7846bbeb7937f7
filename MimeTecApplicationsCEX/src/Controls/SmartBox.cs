#region Directives
using System.Windows;
using System.Windows.Controls;
using MimeTec.Applications.CEX.Managers;
#endregion

namespace MimeTec.Applications.CEX.Controls
{
    /// <summary>
    /// The text box of the program's pages; it rates its text as a password in PasswordStrength
    /// </summary>
    public class SmartBox : TextBox
    {
        #region Properties
        /// <summary>
        /// Gets the strength of the text as a password, from 0 to 100
        /// </summary>
        public int PasswordStrength
        {
            get { return (int)GetValue(PasswordStrengthProperty); }
            set { SetValue(PasswordStrengthProperty, value); }
        }
        /// <remarks>PasswordStrengthProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty PasswordStrengthProperty = DependencyProperty.Register("PasswordStrength", typeof(int), typeof(SmartBox), new PropertyMetadata(0));
        #endregion

        #region Overrides
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // SetCurrentValue keeps a binding on the property in place
            SetCurrentValue(PasswordStrengthProperty, SecurityManager.PasswordStrength(Text));
        }
        #endregion
    }
}
