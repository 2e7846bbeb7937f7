/*
 * Shows a help menu as a tree and keeps its selection in step, in both directions, with a
 * SelectedItem and SelectedText pair bound to the DataContext. When the user picks a tree node,
 * the event handler writes the node's Name and header text out through the two dependency
 * properties. When SelectedItem changes from the bound source, the change callback looks up a node
 * with that Name and selects it. The tree is located only after the template is applied, so
 * incoming selections before then are ignored.
 */
#region Directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MimeTec.Applications.CEX.Controls;
#endregion

namespace MimeTec.Applications.CEX.View
{
    #region Help
    public partial class Help : UserControl
    {
        #region Fields
        /// <summary>
        /// Null until OnApplyTemplate finds the element named MenuTree; the change callback skips
        /// all work while it is null.
        /// </summary>
        private TreeView _tvwMenu;
        #endregion

        #region Dependency Properies
        /// <summary>
        /// Defaults to the empty string, which the change callback treats as nothing to select.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(string),
            typeof(Help), new PropertyMetadata("", new PropertyChangedCallback(OnSelectedItemChanged)));

        public static readonly DependencyProperty SelectedTextProperty = DependencyProperty.Register("SelectedText", typeof(string),
            typeof(Help), new PropertyMetadata(""));
        #endregion

        #region Constructor
        public Help()
        {
            InitializeComponent();
            // Binds both properties two-way to same-named properties of the DataContext, so the
            // host view model can read and drive the selection.
            SetBindings();

            // Once loaded, moves keyboard focus to the next focusable element.
            this.Loaded += (sender, e) => { this.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _tvwMenu = (TreeView)FindElement("MenuTree");
        }
        #endregion

        #region Accessors
        public string SelectedItem
        {
            get { return (string)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Help help = d as Help;
            string item = (string)e.NewValue;

            // Nothing is done before the tree is found, for an empty name, or while no tree node
            // is selected yet, since the current node's name is needed for the comparison.
            if (help._tvwMenu == null || string.IsNullOrEmpty(item))
                return;

            if (help._tvwMenu.SelectedItem == null)
                return;

            TreeViewItem current = (TreeViewItem)help._tvwMenu.SelectedItem;
            // If the selected node already has the wanted name the tree is left alone; this also
            // ends the round trip where selecting a node raises the tree event that sets
            // SelectedItem again.
            if (current.Name.Equals(item) == false)
            {
                // Searches only top-level nodes and their direct children, in order; a deeper node
                // or a name that matches nothing leaves the selection unchanged. Every item must
                // be a TreeViewItem or the cast throws.
                foreach (TreeViewItem tvi in help._tvwMenu.Items)
                {
                    if (tvi.Name.Equals(item))
                    {
                        tvi.IsSelected = true;
                        return;
                    }
                    if (tvi.HasItems)
                    {
                        foreach (TreeViewItem child in tvi.Items)
                        {
                            if (child.Name.Equals(item))
                            {
                                // A matched child is made visible by expanding its parent before
                                // it is selected.
                                if (tvi.IsExpanded == false)
                                    tvi.IsExpanded = true;
                                child.IsSelected = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            set { SetValue(SelectedTextProperty, value); }
        }
        /// <summary>
        /// Returns null when the control has no template or the lookup throws, so callers must test
        /// the result.
        /// </summary>
        private object FindElement(string Name)
        {
            try
            {
                if (this.Template != null)
                    return this.FindName(Name);
            }
            catch { }

            return null;
        }
        private void SetBindings()
        {
            Binding binding = new Binding("SelectedItem") { Mode = BindingMode.TwoWay };
            this.SetBinding(SelectedItemProperty, binding);

            binding = new Binding("SelectedText") { Mode = BindingMode.TwoWay };
            this.SetBinding(SelectedTextProperty, binding);
        }
        #endregion

        #region Events
        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = ((TreeViewItem)((TreeView)sender).SelectedItem).Name;
            // Header yields null here when the node's header is not a string.
            SelectedText = ((TreeViewItem)((TreeView)sender).SelectedItem).Header as string;
        }
        #endregion
    }
    #endregion
}
