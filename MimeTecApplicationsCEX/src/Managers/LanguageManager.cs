#region Directives
using System;
using System.Collections.Generic;
using System.Globalization;
using MimeTec.Applications.CEX.Model;
#endregion

namespace MimeTec.Applications.CEX.Managers
{
    /// <summary>
    /// Gives the program's messages in the chosen language. The language and the auto-select
    /// flag are kept by StorageManager; with auto-select on, the program starts in the language
    /// of the user's interface culture.
    /// </summary>
    public static class LanguageManager
    {
        #region Fields
        /// <summary>The interface culture's two letter name of each language, in Languages order</summary>
        private static readonly string[] _cultureNames = { "en", "de" };
        /// <summary>The texts of each language, in Messages order</summary>
        private static readonly Dictionary<Languages, string[]> _messages = new Dictionary<Languages, string[]>
        {
            {
                Languages.English, new[]
                {
                    "The folder can not be accessed",
                    "Select a Folder..",
                    "Select a File..",
                    "Save File As..",
                    "Select",
                    "Open",
                    "Save",
                    "Current Password",
                    "New Password",
                    "Password",
                    "The login password has been saved",
                    "The password is not valid"
                }
            },
            {
                Languages.German, new[]
                {
                    "Auf den Ordner kann nicht zugegriffen werden",
                    "Ordner auswählen..",
                    "Datei auswählen..",
                    "Datei speichern unter..",
                    "Auswählen",
                    "Öffnen",
                    "Speichern",
                    "Aktuelles Passwort",
                    "Neues Passwort",
                    "Passwort",
                    "Das Anmeldepasswort wurde gespeichert",
                    "Das Passwort ist nicht gültig"
                }
            }
        };
        private static Languages _language = AutoSelect ? NativeLanguage : StorageManager.Language;
        #endregion

        #region Properties
        /// <summary>Gets or sets whether the language follows the user's interface culture</summary>
        public static bool AutoSelect
        {
            get { return StorageManager.LanguageAutoSelect; }
            set { StorageManager.LanguageAutoSelect = value; }
        }

        /// <summary>Gets the index of the current language in Languages order</summary>
        public static int GetLanguageIndex
        {
            get { return (int)_language; }
        }

        /// <summary>Gets or sets the current language</summary>
        public static Languages Language
        {
            get { return _language; }
            set { SetLanguage(value); }
        }

        /// <summary>Gets the language of the user's interface culture, English when it is not listed</summary>
        public static Languages NativeLanguage
        {
            get
            {
                int index = Array.IndexOf(_cultureNames, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

                return index < 0 ? Languages.English : (Languages)index;
            }
        }
        #endregion

        #region Methods
        /// <summary>Gets the language at an index of the language list</summary>
        public static Languages GetLanguageKey(int Index)
        {
            return (Languages)Index;
        }

        /// <summary>Gets a message's text in the current language</summary>
        public static string GetMessage(Messages Message)
        {
            return _messages[_language][(int)Message];
        }

        /// <summary>Makes a language the current one and stores it</summary>
        public static void SetLanguage(Languages Language)
        {
            _language = Language;
            StorageManager.Language = Language;
        }
        #endregion
    }
}
