/*
 * Lets the user pick one KeyData entry from a list, with a Select and a Cancel button, and report
 * the outcome through dependency properties. OnApplyTemplate looks up the list and both buttons by
 * name and stores them in fields. The property callbacks then act on those fields: ItemData fills
 * the list and enables Select, and CanFocus sets tab stops, the default button and focus. Both
 * callbacks do nothing until the fields are set, so OnApplyTemplate replays any values set
 * earlier. Select or a double-click writes the current item's KeyName to DialogResult, and Cancel
 * sets IsCancelled.
 */
#region Directives
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MimeTec.Applications.CEX.Data;
#endregion

namespace MimeTec.Applications.CEX.Controls
{
	/// <summary>
	/// Interaction logic for KeyDialog.xaml
	/// </summary>
	public partial class KeyDialog : UserControl
	{
		#region Private Fields
		/// <summary>
		/// Static, so it is shared by every KeyDialog instance. It holds the element that had
		/// keyboard focus when CanFocus last turned on, so focus can go back there when CanFocus
		/// turns off.
		/// </summary>
		private static IInputElement _focusedElement = null;
		private Button _cancelButton;
		private Button _selectButton;
		private ListBox _detailsList;
		#endregion

		#region Constructor
		public KeyDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Events
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// FindElement resolves names with FindName and returns null when no template is
			// applied; the result is cast directly to the control type.
			_detailsList = (ListBox)this.FindElement("KeyList");
			_detailsList.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChanged);

			_selectButton = (Button)this.FindElement("SelectButton");
			_cancelButton = (Button)this.FindElement("CancelButton");

			// ItemData and CanFocus set before the controls were found are applied now, the list
			// first, because CanFocus reads whether it has items.
			if (ItemData != null)
				OnItemDataChanged(this, new DependencyPropertyChangedEventArgs(ItemDataProperty, null, ItemData));
			if (CanFocus)
				OnCanFocusChanged(this, new DependencyPropertyChangedEventArgs(CanFocusProperty, false, true));
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Turn the Tab key allowance on/off
		/// </summary>
		public bool CanFocus
		{
			get { return (bool)GetValue(CanFocusProperty); }
			set { SetValue(CanFocusProperty, value); }
		}

		/// <summary>
		/// Gets or sets whether the dialog was cancelled
		/// </summary>
		public bool IsCancelled
		{
			get { return (bool)GetValue(IsCancelledProperty); }
			set { SetValue(IsCancelledProperty, value); }
		}

		/// <summary>
		/// Holds the chosen item's KeyName as a string, starting empty; only GetResult sets it.
		/// </summary>
		public string DialogResult
		{
			get { return (string)GetValue(DialogResultProperty); }
			set { SetValue(DialogResultProperty, value); }
		}

		public ObservableCollection<KeyData> ItemData
		{
			get { return (ObservableCollection<KeyData>)GetValue(ItemDataProperty); }
			set { SetValue(ItemDataProperty, value); }
		}

		public static readonly DependencyProperty CanFocusProperty =
			DependencyProperty.Register("CanFocus", typeof(bool), typeof(KeyDialog),
			new PropertyMetadata(false, new PropertyChangedCallback(OnCanFocusChanged)));

		public static readonly DependencyProperty IsCancelledProperty =
			DependencyProperty.Register("IsCancelled", typeof(bool), typeof(KeyDialog),
			new PropertyMetadata(false));

		public static readonly DependencyProperty DialogResultProperty =
			DependencyProperty.Register("DialogResult", typeof(string), typeof(KeyDialog),
			new PropertyMetadata(string.Empty));

		public static readonly DependencyProperty ItemDataProperty =
			DependencyProperty.Register("ItemData", typeof(ObservableCollection<KeyData>), typeof(KeyDialog),
			new PropertyMetadata(null, new PropertyChangedCallback(OnItemDataChanged)));
		#endregion

		#region Property Callback Methods
		/// <summary>
		/// Enables or disables keyboard control of the dialog
		/// </summary>
		private static void OnCanFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Uses the fields set in OnApplyTemplate; until then the value is only stored, and
			// OnApplyTemplate applies it.
			KeyDialog dialog = d as KeyDialog;
			bool val = (bool)e.NewValue;

			if (dialog._detailsList == null)
				return;

			// The Cancel button's tab stop always follows CanFocus, so it stays reachable even
			// when the list is empty.
			dialog._cancelButton.IsTabStop = val;
			
			// With items, Enter triggers Select; with an empty list, Cancel becomes the default
			// and the list and Select leave the tab order. For example, with CanFocus true and 0
			// items, only Cancel is a tab stop, and it is both the default and the focused
			// control.
			if (dialog._detailsList.HasItems)
			{
				dialog._selectButton.IsTabStop = val;
				dialog._detailsList.IsTabStop = val;
				dialog._selectButton.IsDefault = true;
				dialog._cancelButton.IsDefault = false;
			}
			else
			{
				dialog._selectButton.IsTabStop = false;
				dialog._detailsList.IsTabStop = false;
				dialog._cancelButton.IsDefault = true;
				dialog._selectButton.IsDefault = false;
			}

			if (val)
			{
				// The current focus is saved before the dialog takes focus, and it is restored
				// when CanFocus goes false; the saved element is never cleared.
				_focusedElement = Keyboard.FocusedElement;

				if (dialog._detailsList.IsTabStop)
					FocusManager.SetFocusedElement(dialog, dialog._detailsList);
				else
					FocusManager.SetFocusedElement(dialog, dialog._cancelButton);
			}
			else if (_focusedElement != null)
			{
				// Focus returns to whatever element was saved by the most recent turn-on, even if
				// that turn-on came from another instance.
				Keyboard.Focus(_focusedElement);
			}
		}

		/// <summary>
		/// Item Data property changed callback
		/// </summary>
		private static void OnItemDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			KeyDialog dialog = d as KeyDialog;

			// ItemData may be set before OnApplyTemplate finds the controls; in that case the
			// value is stored, and OnApplyTemplate pushes it to the list.
			if (dialog._detailsList != null && dialog._cancelButton != null)
			{
				ObservableCollection<KeyData> data = e.NewValue as ObservableCollection<KeyData>;

				if (data != null)
				{
					dialog._detailsList.ItemsSource = data;
					dialog._detailsList.DataContext = data;
					// Select is enabled only when the collection has items and the list's view has
					// a current item; an empty collection leaves it disabled.
					dialog._selectButton.IsEnabled = data.Count > 0 && dialog._detailsList.Items.CurrentItem != null;
				}
				else
				{
					dialog._detailsList.ItemsSource = null;
					dialog._detailsList.DataContext = null;
					dialog._selectButton.IsEnabled = false;
				}
			}
		}
		#endregion

		#region Button Events
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Button btn = sender as Button;
			// IsCancelled is reset on every click, so a Select after an earlier Cancel reports not
			// cancelled.
			IsCancelled = false;

			// Buttons are told apart by their Name, and any sender not named "SelectButton" counts
			// as a cancel.
			if (btn.Name == "SelectButton")
			{
				this.GetResult();
			}
			else
			{
				IsCancelled = true;
			}
		}
		#endregion

		#region ListBox Events
		/// <summary>
		/// A double-click has the same effect as Select but leaves IsCancelled unchanged.
		/// </summary>
		private void OnItemDoubleClick(object sender, RoutedEventArgs e)
		{
			this.GetResult();
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox lstSender = sender as ListBox;

			if (lstSender == null || _selectButton == null)
			{
				return;
			}

			// Uses the same enable rule as OnItemDataChanged and re-evaluates it on every
			// selection change.
			_selectButton.IsEnabled = lstSender.HasItems && lstSender.Items.CurrentItem != null;
		}
		#endregion

		#region Private Methods
		private object FindElement(string name)
		{
			try
			{
				if (this.Template != null)
				{
					return this.FindName(name);
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Follows the same pattern as FindElement: it returns null when no template is applied or
		/// the lookup throws.
		/// </summary>
		private object FindResource(string Name)
		{
			try
			{
				if (this.Template != null)
				{
					return this.TryFindResource(Name);
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Send the selected item to the parent form
		/// </summary>
		private void GetResult()
		{
			// If there is no current item, DialogResult keeps whatever value it held before.
			if (_detailsList != null && _detailsList.Items.CurrentItem != null)
			{
				KeyData data = (KeyData)_detailsList.Items.CurrentItem;
				// The key name is formatted with the invariant culture, so the result does not
				// vary with the user's locale.
				this.DialogResult = data.KeyName.ToString(CultureInfo.InvariantCulture);
			}
		}
		#endregion
	}
}
