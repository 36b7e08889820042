using System.Windows.Controls;

namespace NGDiscoveredScannerListContent
{
	/// <summary>
	/// The scanners seen before and gone now.
	/// </summary>
	public partial class OfflineList : UserControl
	{
		public OfflineList()
		{
			InitializeComponent();
		}
	}
}
