namespace MimeTec.Applications.CEX.Model
{
    /// <summary>The languages of the program's messages, in the order the language list shows them</summary>
    public enum Languages
    {
        English,
        German
    }
}
