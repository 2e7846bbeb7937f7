using System.Windows.Controls;

namespace MimeTec.Applications.CEX.Controls
{
    /// <summary>
    /// The text box of the program's pages
    /// </summary>
    public class SmartBox : TextBox
    {
    }
}
