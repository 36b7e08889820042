/*
 * Keeps a collection of the checked scanners of the tree view in step with their IsSelected flags,
 * and forwards the buttons' clicks as events for the host to handle. A checkbox click, a right
 * click, a change of the tree's items and each Select method all end in UpdateSelection.
 * UpdateSelection rebuilds SelectedItems from the tree and raises TVSelectionChanged while
 * anything is selected. It raises NoTreeViewItemInSelection when the selection has just become
 * empty. The hot swap flags are only stored here for the host to read.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using NGSolutionGlobals;

namespace NGDiscoveredScannerListContent
{
	/// <summary>
	/// The online scanners; the checked ones are the selection that the jobs work on. A right
	/// click on a scanner outside the selection selects that scanner alone.
	/// </summary>
	public partial class OnlineList : UserControl
	{
		public delegate void LoadConfigurationDelegate();
		public delegate void UpdateFirmwareDelegate();
		public delegate void RefreshDelegate();
		public delegate void FlashBeepDelegate();
		public delegate void StopFlashBeepDelegate();
		public delegate void TreeViewSelectionChanged();
		public delegate void NoTreeViewItemSelected();
		public delegate void CancelUpdateFirmwareDelegate(ScannerEx scanner);

		public event LoadConfigurationDelegate LoadConfiguration;
		public event UpdateFirmwareDelegate UpdateFirmware;
		public event RefreshDelegate Refresh;
		public event FlashBeepDelegate FlashBeep;
		public event StopFlashBeepDelegate StopFlashBeep;
		public event TreeViewSelectionChanged TVSelectionChanged;
		public event NoTreeViewItemSelected NoTreeViewItemInSelection;
		public event CancelUpdateFirmwareDelegate CancelUpdateFirmware;

		/// <summary>
		/// This collection is rebuilt in place and never replaced, so the SelectedItems getter
		/// always returns this same instance, which raises Clear and Add notifications on each
		/// rebuild.
		/// </summary>
		private readonly ObservableCollection<ScannerEx> _selectedItems = new ObservableCollection<ScannerEx>();

		public OnlineList()
		{
			InitializeComponent();

			// A scanner that goes offline leaves the selection.
			((INotifyCollectionChanged)treeView1.Items).CollectionChanged += (sender, e) => UpdateSelection();
		}

		public ObservableCollection<ScannerEx> SelectedItems
		{
			get { return _selectedItems; }
			// The given collection is not kept: tree items whose scanner it contains are checked
			// and all others are unchecked. Its scanners that are absent from the tree are
			// ignored.
			set { Select(scanner => value.Contains(scanner)); }
		}

		public bool IsHotSwapOn { get; private set; }

		public bool IsHotSwapOnFirst { get; private set; }

		public void SetHotSwapMode(bool isOn)
		{
			IsHotSwapOn = isOn;
		}

		public void SetHotSwapModeIsFirstOn(bool isOn)
		{
			IsHotSwapOnFirst = isOn;
		}

		/// <summary>
		/// Selects every scanner of the selected models.
		/// </summary>
		public void SelectAllSimilarTreeViewItems()
		{
			// The models are copied before Select rebuilds _selectedItems. With nothing selected
			// there are no models, so every scanner ends up unchecked.
			string[] models = _selectedItems.Select(s => s.Scanner.Model).ToArray();
			Select(scanner => models.Contains(scanner.Scanner.Model));
		}

		/// <summary>
		/// Selects every scanner of the selected models that no job works on.
		/// </summary>
		public void SelectAllSimilarItemsInScannerBusyMode()
		{
			string[] models = _selectedItems.Select(s => s.Scanner.Model).ToArray();
			// Busy scanners end up unchecked here, even those that were already selected.
			Select(scanner => !scanner.IsBusy && models.Contains(scanner.Scanner.Model));
		}

		public void DeselectAllTreeViewItems()
		{
			Select(scanner => false);
		}

		/// <summary>
		/// Sets every item's flag from the predicate and then rebuilds the selection once, so the
		/// events fire once per call rather than once per item.
		/// </summary>
		private void Select(Func<ScannerEx, bool> isSelected)
		{
			foreach (ScannerEx scanner in treeView1.Items)
			{
				scanner.IsSelected = isSelected(scanner);
			}
			UpdateSelection();
		}

		private void UpdateSelection()
		{
			// This value is taken before clearing, so NoTreeViewItemInSelection fires only on a
			// change from some selection to none. For example, deselecting all when nothing was
			// checked raises no event.
			bool wasEmpty = _selectedItems.Count == 0;
			_selectedItems.Clear();
			foreach (ScannerEx scanner in treeView1.Items.Cast<ScannerEx>().Where(s => s.IsSelected))
			{
				_selectedItems.Add(scanner);
			}

			if (_selectedItems.Count > 0)
			{
				// Raised on every rebuild that leaves at least one scanner, even when the same
				// scanners stay selected.
				TVSelectionChanged?.Invoke();
			}
			else if (!wasEmpty)
			{
				NoTreeViewItemInSelection?.Invoke();
			}
		}

		private static ScannerEx ScannerOf(object sender)
		{
			// Casts the sender's DataContext to ScannerEx, which throws InvalidCastException for
			// any other data context.
			return (ScannerEx)((FrameworkElement)sender).DataContext;
		}

		private void CheckBox_Click(object sender, RoutedEventArgs e) { UpdateSelection(); }

		private void Item_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			ScannerEx clicked = ScannerOf(sender);
			// A right click on an already selected scanner keeps the whole selection, so the
			// following menu acts on all checked scanners.
			if (!clicked.IsSelected)
			{
				Select(scanner => scanner == clicked);
			}
		}

		private void LoadConfiguration_Click(object sender, RoutedEventArgs e) { LoadConfiguration?.Invoke(); }

		private void UpdateFirmware_Click(object sender, RoutedEventArgs e) { UpdateFirmware?.Invoke(); }

		/// <summary>
		/// Unlike the other buttons, this one passes the clicked item's scanner and not the
		/// selection.
		/// </summary>
		private void CancelUpdateFirmware_Click(object sender, RoutedEventArgs e) { CancelUpdateFirmware?.Invoke(ScannerOf(sender)); }

		private void FlashBeep_Click(object sender, RoutedEventArgs e) { FlashBeep?.Invoke(); }

		private void StopFlashBeep_Click(object sender, RoutedEventArgs e) { StopFlashBeep?.Invoke(); }

		private void Refresh_Click(object sender, RoutedEventArgs e) { Refresh?.Invoke(); }
	}
}
