// A stand-in for the four WPF members that the view models use, compiled into the tests only
// (WPF does not load on Linux); the program itself builds against the real WPF.
#region Directives
using System;
#endregion

namespace System.Windows
{
    /// <summary>Stand-in: the running application, which holds the main window</summary>
    public class Application
    {
        /// <summary>The one application of the process</summary>
        public static Application Current { get; } = new Application();

        /// <summary>The window whose DataContext the page view models read</summary>
        public Window MainWindow { get; set; }
    }

    /// <summary>Stand-in: a window with a data context</summary>
    public class Window
    {
        public object DataContext { get; set; }
    }

    /// <summary>Stand-in: the visibility of an element</summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}

namespace System.Windows.Input
{
    /// <summary>Stand-in: WPF raises RequerySuggested to have the commands asked again; nothing raises it here</summary>
    public static class CommandManager
    {
        public static event EventHandler RequerySuggested { add { } remove { } }
    }
}
