/*
 * A WPF dialog control that lets the user pick a folder, pick an existing file or name a file to
 * save, depending on the Browser mode, by hosting a MultiBrowser tree with select and cancel
 * buttons. Its dependency property callbacks do nothing until OnApplyTemplate has found the named
 * parts; after that, each FullPath or Text change is checked for the current mode and turns the
 * select button on or off. The user confirms through the buttons or the browser's DialogResult
 * event, and both paths end by setting IsCancelled. That setter stores the selected tree item
 * under PathTag in a static dictionary shared by every instance, so setting the same PathTag later
 * expands that item again. Turning CanFocus on and off saves and restores the keyboard focus
 * through a static field.
 */
using System;
using System.IO;
using System.Globalization;
using System.Security.AccessControl;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MimeTec.Applications.CEX.Managers;
using MimeTec.Applications.CEX.Utilities;
using MimeTec.Controls.MultiBrowse;

namespace MimeTec.Applications.CEX.Controls
{
    /// <summary>
    /// Interaction logic for MultiDialog.xaml
    /// </summary>
    public partial class MultiDialog
    {
        #region Fields
        /// <summary>
        /// These strings are the default Header and also the markers LoadDefaultHeader looks for to
        /// decide whether the header may be replaced by a localized one.
        /// </summary>
        private const string DEFAULT_FOLDER = "Select a Folder..";
        private const string DEFAULT_SELECT = "Select a File..";
        private const string DEFAULT_SAVE = "Save File As..";

        /// <summary>
        /// Static, so every MultiDialog shares it: whichever dialog last had CanFocus turned on
        /// decides where focus goes back when any dialog turns it off.
        /// </summary>
        private static IInputElement _focusedElement = null;
        /// <summary>
        /// Maps a PathTag to a tree item object, is static, and is shared by all dialogs for as
        /// long as the type is loaded; a repeated tag overwrites the earlier item.
        /// </summary>
        private static Dictionary<string, object> _pathMemory = new Dictionary<string, object>();
        #endregion

        #region Constructor
        /// <summary>
        /// MultiDialog constructor
        /// </summary>
        public MultiDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        #region Browser Property
        /// <summary>
        /// Gets or sets the current browser type
        /// </summary>
        public Browsers Browser
        {
            get { return (Browsers)GetValue(BrowserProperty); }
            set { SetValue(BrowserProperty, value); }
        }
        /// <remarks>BrowserProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty BrowserProperty = DependencyProperty.Register("Browser", typeof(Browsers), typeof(MultiDialog), new PropertyMetadata(Browsers.FolderSelect, new PropertyChangedCallback(OnBrowserChanged)));
        /// <summary>
        /// Reconfigures labels and read-only states when the mode changes, but only once the
        /// template parts exist; before that OnApplyTemplate calls LoadDefaults itself.
        /// </summary>
        private static void OnBrowserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiDialog mDialog = d as MultiDialog;

            if (mDialog._selectButton == null)
                return;

            mDialog.LoadDefaults();
        }
        #endregion

        #region CanFocus Property
        /// <summary>
        /// Gets or sets the can focus flag
        /// </summary>
        public bool CanFocus
        {
            get { return (bool)GetValue(CanFocusProperty); }
            set { SetValue(CanFocusProperty, value); }
        }
        /// <remarks>CanFocusProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty CanFocusProperty = DependencyProperty.Register("CanFocus", typeof(bool), typeof(MultiDialog), new PropertyMetadata(false, new PropertyChangedCallback(OnCanFocusChanged)));
        private static void OnCanFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiDialog mDialog = d as MultiDialog;
            bool canFocus = (bool)e.NewValue;

            // Before OnApplyTemplate has found the parts the value is only stored, and
            // OnApplyTemplate applies it.
            if (mDialog._selectButton == null)
                return;

            // The result box is tabbable only in FileSave mode, the only mode in which
            // LoadDefaults leaves it editable.
            mDialog._browserTree.IsTabStop = canFocus;
            mDialog._cancelButton.IsTabStop = canFocus;
            mDialog._selectButton.IsTabStop = canFocus;
            mDialog._resultBox.IsTabStop = (mDialog.Browser == Browsers.FileSave) ? canFocus : false;

            // In FileSelect mode Enter triggers cancel rather than select; in the other two modes
            // Enter triggers select.
            if (mDialog.Browser == Browsers.FileSelect)
                mDialog._cancelButton.IsDefault = true;
            else
                mDialog._selectButton.IsDefault = true;

            if (canFocus)
            {
                // The element focused before the dialog took focus is remembered here so that
                // turning CanFocus off can hand focus back to it.
                _focusedElement = Keyboard.FocusedElement;
                FocusManager.SetFocusedElement(mDialog, mDialog._browserTree);
            }
            else
            {
                if (_focusedElement != null)
                    Keyboard.Focus(_focusedElement);
            }
        }
        #endregion

        #region DriveFilter Property
        /// <summary>
        /// Gets or sets the drive filter flag
        /// </summary>
        public DriveFilters DriveFilter
        {
            get { return (DriveFilters)GetValue(DriveFilterProperty); }
            set { SetValue(DriveFilterProperty, value); }
        }
        /// <remarks>DriveFilterProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty DriveFilterProperty = DependencyProperty.Register("DriveFilter", typeof(DriveFilters), typeof(MultiDialog), new PropertyMetadata(DriveFilters.All));
        #endregion

        #region FullPath Property
        /// <summary>
        /// Gets or sets the browsers full path value
        /// </summary>
        public string FullPath
        {
            get { return (string)GetValue(FullPathProperty); }
            set { SetValue(FullPathProperty, value); }
        }
        /// <remarks>FullPathProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty FullPathProperty = DependencyProperty.Register("FullPath", typeof(string), typeof(MultiDialog), new PropertyMetadata("", new PropertyChangedCallback(OnFullPathChanged)));
        /// <summary>
        /// Validates the new path for the current mode and sets the select button's enabled state
        /// from the result; a path that fails also gets the read-only message.
        /// </summary>
        private static void OnFullPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiDialog mDialog = d as MultiDialog;

            if (mDialog._selectButton == null)
                return;

            string value = (string)e.NewValue;
            bool isValid = false;

            // A message left by an earlier path is cleared; the checks below show it again.
            mDialog._pathText.Text = String.Empty;
            // For example, "C:\data\report.txt" has the extension ".txt" and passes only if the
            // file exists, while "C:\data" has no extension, so isValid stays false and the button
            // is disabled with no message shown.
            if (mDialog.Browser == Browsers.FileSelect)
            {
                // validate file
                if (!Path.GetExtension(value).Equals(String.Empty))
                {
                    isValid = mDialog.ValidFile(value);

                    if (!isValid)
                        mDialog._pathText.Text = LanguageManager.GetMessage(Messages.DirectoryReadOnly);
                }
            }
            else if (mDialog.Browser == Browsers.FileSave)
            {
                // validate text
                isValid = (mDialog.Text.Length > 0 && mDialog.ValidPath(value));

                // The message depends only on the folder, not on the typed name, so OnTextChanged
                // can later enable the button from this message and the Text length alone.
                if (!mDialog.ValidPath(value))
                    mDialog._pathText.Text = LanguageManager.GetMessage(Messages.DirectoryReadOnly);
            }
            else if (mDialog.Browser == Browsers.FolderSelect)
            {
                // validate folder
                isValid = mDialog.ValidPath(value);

                // In this mode LoadDefaults collapses the path text, so the message is written
                // into the read-only result box instead.
                if (!isValid)
                    mDialog._resultBox.Text = LanguageManager.GetMessage(Messages.DirectoryReadOnly);
            }

            mDialog._selectButton.IsEnabled = isValid;
        }
        #endregion

        #region Header Property
        /// <summary>
        /// Gets or sets the header value
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        /// <remarks>HeaderProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(MultiDialog), new PropertyMetadata(DEFAULT_FOLDER));
        #endregion

        #region IsCancelled Property
        /// <summary>
        /// Gets or sets the IsCancelled flag
        /// </summary>
        public bool IsCancelled
        {
            get { return (bool)GetValue(IsCancelledProperty); }
            // The extra logic runs only when this CLR setter is called; a binding or a direct
            // SetValue call skips it, since WPF writes the dependency property without going
            // through the wrapper.
            set
            {
                if (_browserTree != null)
                {
                    // Confirming with a tree item selected stores that item under the current tag;
                    // cancelling, or confirming with nothing selected, clears the entered text and
                    // path.
                    if (!value && _browserTree.SelectedItem != null)
                    {
                        if (!String.IsNullOrEmpty(PathTag))
                            PathMemoryAdd(PathTag, _browserTree.SelectedItem);
                    }
                    else
                    {
                        Text = String.Empty;
                        FullPath = String.Empty;
                    }

                    // The tag is cleared after each use, so the next caller must set PathTag again
                    // to restore a remembered location; the cleared value reaches PathMemorySet,
                    // which ignores empty keys.
                    PathTag = String.Empty;
                }

                SetValue(IsCancelledProperty, value);
            }
        }
        /// <remarks>IsCancelledProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty IsCancelledProperty = DependencyProperty.Register("IsCancelled", typeof(bool), typeof(MultiDialog), new PropertyMetadata(false));
        #endregion

        #region Path Memory Tag Property
        /// <summary>
        /// Gets or sets the Path Memory Tag value, if the Tag has a match in the path list, it is used to set the existing path
        /// </summary>
        public string PathTag
        {
            get { return (string)GetValue(PathTagProperty); }
            set { SetValue(PathTagProperty, value); }
        }
        /// <remarks>PathTagProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty PathTagProperty = DependencyProperty.Register("PathTag", typeof(string), typeof(MultiDialog), new PropertyMetadata("", new PropertyChangedCallback(OnPathTagChanged)));
        private static void OnPathTagChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiDialog mDialog = d as MultiDialog;

            if (mDialog._selectButton == null)
                return;

            string value = (string)e.NewValue;

            mDialog.PathMemorySet(value);
        }
        /// <summary>
        /// Adds or replaces the remembered item for a key; an empty key or a null item is ignored,
        /// as is any call made before the template supplied the browser tree.
        /// </summary>
        private void PathMemoryAdd(string Key, object Item)
        {
            if (_browserTree == null)
                return;

            if (String.IsNullOrEmpty(Key))
                return;

            if (Item == null)
                return;

            if (!_pathMemory.ContainsKey(Key))
                _pathMemory.Add(Key, Item);
            else
                _pathMemory[Key] = Item;
        }
        /// <summary>
        /// Looks up the item stored for the key and asks the browser tree to expand it; an unknown
        /// or empty key leaves the tree as it is.
        /// </summary>
        private void PathMemorySet(string Key)
        {
            if (_browserTree == null)
                return;

            if (String.IsNullOrEmpty(Key))
                return;

            if (!_pathMemory.ContainsKey(Key))
                return;

            object item = _pathMemory[Key];

            _browserTree.ExpandItem(item);
        }
        #endregion

        #region Text Property
        /// <summary>
        /// Gets or sets the text displayed in the results box
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <remarks>TextProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MultiDialog), new PropertyMetadata("", new PropertyChangedCallback(OnTextChanged)));
        /// <summary>
        /// In FileSave mode the select button needs a non-empty name and a folder that did not
        /// produce the read-only message in OnFullPathChanged; in the other modes only FullPath
        /// controls the button.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiDialog mDialog = d as MultiDialog;

            if (mDialog._selectButton == null)
                return;

            string value = (string)e.NewValue;

            if (mDialog.Browser == Browsers.FileSave)
                mDialog._selectButton.IsEnabled = (value.Length > 0 && !mDialog._pathText.Text.Equals(LanguageManager.GetMessage(Messages.DirectoryReadOnly)));
        }
        #endregion

        #region SearchString Property
        /// <summary>
        /// Gets or sets the browsers search filter
        /// </summary>
        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }
        /// <remarks>SearchStringProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register("SearchString", typeof(string), typeof(MultiDialog), new PropertyMetadata(""));
        #endregion
        #endregion

        #region Private Methods
        private bool IsDirectoryReadable(string DirectoryPath)
        {
            // Asks for read permission on the directory, which is what FileSelect needs to open a
            // file.
            return FileUtilities.DirectoryHasPermission(DirectoryPath, FileSystemRights.Read);
        }
        private bool IsDirectoryWritable(string DirectoryPath)
        {
            // Saving and folder selection both require a writable directory.
            return FileUtilities.DirectoryIsWritable(DirectoryPath);
        }
        /// <summary>
        /// Replaces the header with the localized title for the current mode only while it still
        /// contains one of the default strings, so a header set by the caller is kept.
        /// </summary>
        private void LoadDefaultHeader()
        {
            if (this.Header.Contains(DEFAULT_FOLDER) ||
                    this.Header.Contains(DEFAULT_SELECT) ||
                    this.Header.Contains(DEFAULT_SAVE))
            {
                if (Browser == Browsers.FolderSelect)
                    Header = LanguageManager.GetMessage(Messages.FolderBrowserFolder);
                else if (Browser == Browsers.FileSelect)
                    Header = LanguageManager.GetMessage(Messages.FolderBrowserFile);
                else
                    Header = LanguageManager.GetMessage(Messages.FolderBrowserSave);
            }
        }
        /// <summary>
        /// Sets the select button label, whether the result box can be edited, and whether the path
        /// message is shown, all from the current mode; it does nothing until all three parts have
        /// been found.
        /// </summary>
        private void LoadDefaults()
        {
            if (_selectButton != null &&
                    _resultBox != null &&
                    _pathText != null)
            {
                LoadDefaultHeader();

                if (Browser == Browsers.FolderSelect)
                {
                    _selectButton.Content = LanguageManager.GetMessage(Messages.FolderBrowserSelect);
                    _resultBox.IsReadOnly = true;
                    _pathText.Visibility = Visibility.Collapsed;
                }
                else if (Browser == Browsers.FileSelect)
                {
                    _selectButton.Content = LanguageManager.GetMessage(Messages.FolderBrowserOpen);
                    _resultBox.IsReadOnly = true;
                    _pathText.Visibility = Visibility.Visible;
                }
                else
                {
                    _selectButton.Content = LanguageManager.GetMessage(Messages.FolderBrowserSaveAs);
                    _resultBox.IsReadOnly = false;
                    _pathText.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Needs a non-empty extension and an existing file.
        /// </summary>
        private bool ValidFile(string FilePath)
        {
            if (String.IsNullOrEmpty(FilePath))
                return false;

            if (String.IsNullOrEmpty(Path.GetExtension(FilePath)))
                return false;

            // File.Exists also returns false when the path is malformed or the caller cannot
            // access it, so those cases count as invalid too.
            if (!File.Exists(FilePath))
                return false;

            return true;
        }
        /// <summary>
        /// Checks the folder the path refers to: FileSelect needs it readable, while FileSave and
        /// FolderSelect need it writable.
        /// </summary>
        private bool ValidPath(string FolderPath)
        {
            if (Browser == Browsers.FileSelect)
            {
                if (!String.IsNullOrEmpty(Path.GetExtension(FolderPath)))
                {
                    string parentPath = Path.GetDirectoryName(FolderPath); // extension will fail if the folder name has a dot in it

                    // The parent is used only if it exists; otherwise the original string is
                    // checked as if it were a directory.
                    if (Directory.Exists(parentPath))
                        FolderPath = parentPath;
                }

                return IsDirectoryReadable(FolderPath);
            }
            else
            {
                return IsDirectoryWritable(FolderPath);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Both buttons share this handler, and the button's Name tells them apart: the cancel
        /// button sets IsCancelled to true and any other button sets it to false.
        /// </summary>
        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            if (btn != null)
            {
                // While CanFocus is false, clicks leave IsCancelled unchanged.
                if (CanFocus)
                    IsCancelled = (btn.Name == "CancelButton");
            }
        }

        #region Filename Event Handlers
        /// <summary>
        /// Typing is filtered only in FileSave mode, the only mode in which the result box is
        /// editable.
        /// </summary>
        private void OnPreviewText(object sender, TextCompositionEventArgs e)
        {
            if (Browser == Browsers.FileSave)
                e.Handled = !IsValidInput(e.Text);
        }
        /// <summary>
        /// Tests the Input path for valid characters
        /// </summary>
        /// 
        /// <param name="text">The input string</param>
        /// 
        /// <returns>Returns <value>True</value> if input string is valid</returns>
        public static bool IsValidInput(string text)
        {
            // Any single invalid character rejects the whole string; on Windows this includes
            // characters such as '\\' and '?', and an empty string passes.
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                if (text.Contains(c.ToString(CultureInfo.InvariantCulture)))
                    return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Raised by the browser tree when it reports a result; a valid choice confirms the dialog
        /// by setting IsCancelled to false, which stores the selected item under the current tag.
        /// </summary>
        private void OnBrowserResult(object sender, RoutedEventArgs e)
        {
            MultiBrowser browser = sender as MultiBrowser;
            string result = browser.FullPath;

            // An empty path from the browser is ignored, so nothing is confirmed.
            if (String.IsNullOrEmpty(result))
                return;

            // In FileSave mode a browser result never confirms the dialog; the user has to type a
            // name and press select.
            if (Browser == Browsers.FileSave)
                return;

            // Unlike the button handler, this does not depend on CanFocus.
            if (ValidPath(result))
                IsCancelled = false;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns null when there is no template or when FindName throws, so callers treat a
        /// missing part and a failed lookup the same way.
        /// </summary>
        private object FindElement(string Name)
        {
            try
            {
                if (Template != null)
                {
                    return FindName(Name);
                }
            }
            catch { }

            return null;
        }
        #endregion

        #region IControl
        /// <summary>
        /// Filled in by OnApplyTemplate; until then they are null, and the property callbacks test
        /// _selectButton to decide whether there is anything to update.
        /// </summary>
        private MimeTec.Controls.MultiBrowse.MultiBrowser _browserTree;
        private System.Windows.Controls.Button _cancelButton;
        private System.Windows.Controls.TextBlock _pathText;
        private System.Windows.Controls.TextBox _resultBox;
        private System.Windows.Controls.Button _selectButton;

        /// <summary>
        /// Finds the named parts, wires their events and then applies the current property values,
        /// because callbacks fired before this point returned early.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A cast of a null result stays null, but a part with the right name and the wrong
            // type makes the cast throw.
            _browserTree = (MultiBrowser)FindElement("BrowserTree");
            _cancelButton = (Button)FindElement("CancelButton");
            _pathText = (TextBlock)FindElement("PathText");
            _resultBox = (TextBox)FindElement("ResultBox");
            _selectButton = (Button)FindElement("SelectButton");

            if (_browserTree != null)
                _browserTree.DialogResult += new RoutedEventHandler(OnBrowserResult);

            if (_resultBox != null)
                _resultBox.PreviewTextInput += new TextCompositionEventHandler(OnPreviewText);

            if (_cancelButton != null)
                _cancelButton.Click += new RoutedEventHandler(OnButtonClick);

            if (_selectButton != null)
                _selectButton.Click += new RoutedEventHandler(OnButtonClick);

            // Runs after the parts are found, because the Browser and CanFocus callbacks skipped
            // their work while the buttons were still null.
            LoadDefaults();
            // A CanFocus value of true set before the template existed is applied here by running
            // the callback as if the value had just changed from false to true.
            if (CanFocus)
                OnCanFocusChanged(this, new DependencyPropertyChangedEventArgs(CanFocusProperty, false, true));
        }
        #endregion
    }
}
