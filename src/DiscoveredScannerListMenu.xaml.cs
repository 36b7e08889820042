/*
 * Menu bar of the discovered scanner list. Each item's Click handler raises one parameterless
 * event, and the owning tab subscribes to the events it handles and switches two items on or off.
 * The mi-named items come from the XAML half of this partial class, which InitializeComponent
 * builds.
 */
using System.Windows;
using System.Windows.Controls;

namespace NGDiscoveredScannerListContent
{
	/// <summary>
	/// The tab's menu bar; each item raises its event. Loading a configuration and updating a
	/// firmware stay disabled until the tab enables them.
	/// </summary>
	public partial class DiscoveredScannerListMenu : UserControl
	{
		/// <summary>
		/// There is one delegate type per event, each taking and returning nothing. A subscriber
		/// gets no sender or arguments, so it knows which item was clicked only from the event it
		/// subscribed to.
		/// </summary>
		public delegate void LoadConfigurationDelegate();
		public delegate void UpdateFirmwareDelegate();
		public delegate void PrintActivityReportDelegate();
		public delegate void PrintInventoryReportDelegate();
		public delegate void PrintInventoryReportOnlineDelegate();
		public delegate void PrintInventoryReportOfflineDelegate();
		public delegate void RefreshDelegate();
		public delegate void FlashAllDelegate();
		public delegate void StopFlashDelegate();

		public event LoadConfigurationDelegate LoadConfiguration;
		public event UpdateFirmwareDelegate UpdateFirmware;
		public event PrintActivityReportDelegate PrintActivityReport;
		public event PrintInventoryReportDelegate PrintInventoryReport;
		public event PrintInventoryReportOnlineDelegate PrintInventoryReportOnline;
		public event PrintInventoryReportOfflineDelegate PrintInventoryReportOffline;
		public event RefreshDelegate Refresh;
		public event FlashAllDelegate FlashAll;
		public event StopFlashDelegate StopFlash;

		public DiscoveredScannerListMenu()
		{
			// Creates the menu items. The item fields are null until this has run, so the toggle
			// methods depend on it.
			InitializeComponent();
		}

		/// <summary>
		/// Only sets IsEnabled. A disabled item raises no Click, so LoadConfiguration is not raised
		/// while the item is off.
		/// </summary>
		public void ToggleConfigurationMenu(bool isEnabled)
		{
			miLoadConfiguration.IsEnabled = isEnabled;
		}

		public void ToggleFirmwareMenu(bool isEnabled)
		{
			miUpdateFirmware.IsEnabled = isEnabled;
		}

		/// <summary>
		/// With no subscriber the click does nothing. Subscribers run on the UI thread before the
		/// handler returns.
		/// </summary>
		private void miLoadConfiguration_Click(object sender, RoutedEventArgs e) { LoadConfiguration?.Invoke(); }

		private void miUpdateFirmware_Click(object sender, RoutedEventArgs e) { UpdateFirmware?.Invoke(); }

		private void miPrintActivityReport_Click(object sender, RoutedEventArgs e) { PrintActivityReport?.Invoke(); }

		private void miPrintInventoryReport_Click(object sender, RoutedEventArgs e) { PrintInventoryReport?.Invoke(); }

		private void miPrintInventoryReportOnline_Click(object sender, RoutedEventArgs e) { PrintInventoryReportOnline?.Invoke(); }

		private void miPrintInventoryReportOffline_Click(object sender, RoutedEventArgs e) { PrintInventoryReportOffline?.Invoke(); }

		private void miRefresh_Click(object sender, RoutedEventArgs e) { Refresh?.Invoke(); }

		private void miFlashAll_Click(object sender, RoutedEventArgs e) { FlashAll?.Invoke(); }

		private void miStopFlash_Click(object sender, RoutedEventArgs e) { StopFlash?.Invoke(); }
	}
}
