using System.Windows.Controls;

namespace MimeTec.Applications.CEX.Controls
{
    /// <summary>
    /// A read-only, wrapping text view for the help page's topics
    /// </summary>
    public class SmartBrowser : TextBox
    {
        #region Constructor
        public SmartBrowser()
        {
            IsReadOnly = true;
            TextWrapping = System.Windows.TextWrapping.Wrap;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
        #endregion
    }
}
