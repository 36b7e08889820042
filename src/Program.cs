using System;
using System.Windows;
using System.Windows.Controls;

using NGApplicationManager;
using NGCustomControls;

namespace NGDiscoveredScannerListContent
{
	/// <summary>
	/// The start: a main window whose tab control holds the discovered scanner list.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static void Main()
		{
			Application application = new Application();
			Window window = new Window { Title = "NGSolution", Width = 800, Height = 600 };
			ApplicationManager.GetManager().MainWindowObject = window;

			// The tab is made once the window is shown, since it may open a dialog owned by it.
			window.Loaded += (sender, e) =>
			{
				DiscoveredScannerList scannerList = new DiscoveredScannerList { TabGUID = Guid.NewGuid() };
				Grid grid = new Grid();
				grid.Children.Add(scannerList);
				NGCustomCloseTabPage page = new NGCustomCloseTabPage { Header = "Discovered scanners", Content = grid };
				TabControl tabs = new TabControl();
				tabs.Items.Add(page);

				page.TabCloseRequested += tabGUID => tabs.Items.Remove(page);
				window.Closing += (closingSender, closingArgs) => scannerList.AbortAll(true);
				window.Content = tabs;
			};

			application.Run(window);
		}
	}
}
