using System.Windows;
using System.Windows.Controls;

namespace NGCompositeControls
{
	/// <summary>
	/// An indeterminate progress bar, shown while its animation runs.
	/// </summary>
	public class NGBusyIndicator : UserControl
	{
		public NGBusyIndicator()
		{
			Content = new ProgressBar { IsIndeterminate = true, Width = 100, Height = 12 };
			Visibility = Visibility.Collapsed;
		}

		public void StartAnimation()
		{
			Visibility = Visibility.Visible;
		}

		public void StopAnimation()
		{
			Visibility = Visibility.Collapsed;
		}
	}
}
