#region Directives
using System;
using System.Globalization;
using System.IO;
#endregion

namespace MimeTec.Applications.CEX.Managers
{
    /// <summary>
    /// Shows messages on the main window's notification line and, with detail logging on,
    /// keeps them in the user log beside the settings file
    /// </summary>
    public static class Logger
    {
        #region Events
        /// <summary>Raised with the text of each message; the main window shows it</summary>
        public static event Action<string> Notification;
        #endregion

        #region Properties
        /// <summary>Gets or sets whether errors are logged</summary>
        public static bool LogError { get; set; } = StorageManager.LogErrors;

        /// <summary>Gets or sets whether messages are written to the user log</summary>
        public static bool LogDetail { get; set; } = StorageManager.LogUser;

        /// <summary>The full path of the user log</summary>
        public static string LogPath
        {
            get { return Path.Combine(StorageManager.DataFolder, "user.log"); }
        }
        #endregion

        #region Methods
        /// <summary>Shows a message, and logs it with its time while LogDetail is on</summary>
        public static void Message(string Text)
        {
            Notification?.Invoke(Text);

            if (LogDetail)
            {
                Directory.CreateDirectory(StorageManager.DataFolder);
                File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + Text + Environment.NewLine);
            }
        }
        #endregion
    }
}
