using System.Windows.Controls;

namespace NGDialogs
{
	/// <summary>
	/// Shown while the scanner list refreshes; the tab closes it when the refresh is done.
	/// </summary>
	public class WaitAnimationDialog : DialogWindow
	{
		public WaitAnimationDialog()
		{
			Title = "Please wait";
			StackPanel body = new StackPanel();
			body.Children.Add(new TextBlock { Text = "Looking for scanners..." });
			body.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 240, Height = 14 });
			SetBody(body);
		}
	}
}
