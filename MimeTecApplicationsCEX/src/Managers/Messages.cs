namespace MimeTec.Applications.CEX.Managers
{
    /// <summary>The program's localized messages; LanguageManager holds a text for each in every language</summary>
    public enum Messages
    {
        DirectoryReadOnly,
        FolderBrowserFolder,
        FolderBrowserFile,
        FolderBrowserSave,
        FolderBrowserSelect,
        FolderBrowserOpen,
        FolderBrowserSaveAs,
        TitleOldPassword,
        TitleNewPassword,
        TitlePassword,
        LoginReset,
        LoginFailed
    }
}
