namespace MimeTec.Applications.CEX.ViewModel
{
    /// <summary>A page that the main window can show</summary>
    public interface IViewModelInterface
    {
        /// <summary>The page's name, as ChangeViewRequest asks for it</summary>
        string Name { get; }

        /// <summary>Called each time the page is shown</summary>
        void Loaded();

        /// <summary>Called when the program's state changes, such as after a language change</summary>
        void Reset();
    }
}
