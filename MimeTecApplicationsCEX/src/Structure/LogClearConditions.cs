namespace MimeTec.Applications.CEX.Structure
{
    /// <summary>When the user log is cleared automatically</summary>
    public enum LogClearConditions
    {
        /// <summary>After a number of days</summary>
        Time,
        /// <summary>After the log has been viewed</summary>
        Viewing,
        /// <summary>When the log grows past a size</summary>
        Size
    }
}
