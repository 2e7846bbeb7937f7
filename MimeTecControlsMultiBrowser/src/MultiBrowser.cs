#region Directives
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
#endregion

namespace MimeTec.Controls.MultiBrowse
{
    /// <summary>
    /// A tree of drives and folders, and of files unless it selects folders. Each item's Tag holds
    /// its full path; folders are filled when they are first expanded.
    /// </summary>
    public class MultiBrowser : TreeView
    {
        #region Fields
        /// <summary>Marks a folder whose children have not been read yet</summary>
        private const string PLACEHOLDER = "...";
        #endregion

        #region Constructor
        public MultiBrowser()
        {
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(OnItemExpanded));
            Loaded += (sender, e) => { if (Items.Count == 0) LoadDrives(); };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the browser type; a change reloads the tree
        /// </summary>
        public Browsers Browser
        {
            get { return (Browsers)GetValue(BrowserProperty); }
            set { SetValue(BrowserProperty, value); }
        }
        /// <remarks>BrowserProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty BrowserProperty = DependencyProperty.Register("Browser", typeof(Browsers), typeof(MultiBrowser), new PropertyMetadata(Browsers.FolderSelect, OnFilterChanged));

        /// <summary>
        /// Gets or sets the file filter, such as "*.txt" or "*.txt;*.doc"; empty lists every file
        /// </summary>
        public string SearchString
        {
            get { return (string)GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }
        /// <remarks>SearchStringProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register("SearchString", typeof(string), typeof(MultiBrowser), new PropertyMetadata("", OnFilterChanged));

        /// <summary>
        /// Gets the full path of the selected item
        /// </summary>
        public string FullPath
        {
            get { return (string)GetValue(FullPathProperty); }
            set { SetValue(FullPathProperty, value); }
        }
        /// <remarks>FullPathProperty DependencyProperty definition</remarks>
        public static readonly DependencyProperty FullPathProperty = DependencyProperty.Register("FullPath", typeof(string), typeof(MultiBrowser), new PropertyMetadata(""));

        private static void OnFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiBrowser browser = d as MultiBrowser;

            if (browser.IsLoaded)
                browser.LoadDrives();
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised when an item is chosen by a double click or the Enter key
        /// </summary>
        public event RoutedEventHandler DialogResult
        {
            add { AddHandler(DialogResultEvent, value); }
            remove { RemoveHandler(DialogResultEvent, value); }
        }
        /// <remarks>DialogResultEvent RoutedEvent definition</remarks>
        public static readonly RoutedEvent DialogResultEvent = EventManager.RegisterRoutedEvent("DialogResult", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MultiBrowser));
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens the tree down to the path of a stored item and selects it. The item may come from
        /// another MultiBrowser: only its path is used.
        /// </summary>
        public void ExpandItem(object Item)
        {
            TreeViewItem stored = Item as TreeViewItem;
            string path = (stored != null) ? stored.Tag as string : null;

            if (String.IsNullOrEmpty(path))
                return;

            ItemsControl parent = this;
            TreeViewItem found;

            // walk down one level at a time, each folder is read as it is expanded
            while ((found = parent.Items.OfType<TreeViewItem>().FirstOrDefault(i => IsOnPath((string)i.Tag, path))) != null)
            {
                if (IsSamePath((string)found.Tag, path))
                {
                    found.IsSelected = true;
                    found.BringIntoView();
                    return;
                }

                found.IsExpanded = true;
                parent = found;
            }
        }
        #endregion

        #region Overrides
        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);

            TreeViewItem item = e.NewValue as TreeViewItem;
            FullPath = (item != null) ? item.Tag as string : String.Empty;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (SelectedItem != null)
                RaiseEvent(new RoutedEventArgs(DialogResultEvent, this));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Key == Key.Enter && SelectedItem != null)
            {
                e.Handled = true;
                RaiseEvent(new RoutedEventArgs(DialogResultEvent, this));
            }
        }
        #endregion

        #region Private Methods
        private static TreeViewItem CreateItem(string Header, string FullName, bool IsFolder)
        {
            TreeViewItem item = new TreeViewItem { Header = Header, Tag = FullName };

            // a folder gets a placeholder child, so it shows an expander before it is read
            if (IsFolder)
                item.Items.Add(PLACEHOLDER);

            return item;
        }

        private static bool IsSamePath(string ItemPath, string Path)
        {
            return ItemPath.TrimEnd(System.IO.Path.DirectorySeparatorChar).Equals(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets whether an item is the path itself or one of the folders above it
        /// </summary>
        private static bool IsOnPath(string ItemPath, string Path)
        {
            return IsSamePath(ItemPath, Path) ||
                Path.StartsWith(ItemPath.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private void LoadDrives()
        {
            Items.Clear();
            FullPath = String.Empty;

            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady))
                Items.Add(CreateItem(drive.Name, drive.RootDirectory.FullName, true));
        }

        private void LoadFolder(TreeViewItem Item)
        {
            Item.Items.Clear();
            DirectoryInfo folder = new DirectoryInfo((string)Item.Tag);

            try
            {
                foreach (DirectoryInfo child in folder.GetDirectories().OrderBy(f => f.Name))
                    Item.Items.Add(CreateItem(child.Name, child.FullName, true));

                if (Browser == Browsers.FolderSelect)
                    return;

                string[] patterns = String.IsNullOrEmpty(SearchString) ? new[] { "*" } : SearchString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (FileInfo file in patterns.SelectMany(p => folder.GetFiles(p.Trim())).GroupBy(f => f.FullName).Select(g => g.First()).OrderBy(f => f.Name))
                    Item.Items.Add(CreateItem(file.Name, file.FullName, false));
            }
            catch (UnauthorizedAccessException) { }
            catch (IOException) { }
        }
        #endregion

        #region Event Handlers
        private void OnItemExpanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = e.OriginalSource as TreeViewItem;

            if (item != null && item.Items.Count == 1 && PLACEHOLDER.Equals(item.Items[0]))
                LoadFolder(item);
        }
        #endregion
    }
}
