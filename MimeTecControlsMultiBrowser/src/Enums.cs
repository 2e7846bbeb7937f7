namespace MimeTec.Controls.MultiBrowse
{
    /// <summary>The kind of browsing the tree serves</summary>
    public enum Browsers
    {
        /// <summary>Folders only</summary>
        FolderSelect,
        /// <summary>Folders and the files that match the search string</summary>
        FileSelect,
        /// <summary>Folders and files, for a file name to be typed</summary>
        FileSave
    }

    /// <summary>The drives the tree lists</summary>
    public enum DriveFilters
    {
        /// <summary>Every ready drive</summary>
        All
    }
}
