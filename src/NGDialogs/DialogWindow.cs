/*
 * Base window that lays out a body above a right-aligned button row, sized to its content and
 * centred on its owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NGDialogs
{
	/// <summary>
	/// A dialog: its body above a row of buttons.
	/// </summary>
	public class DialogWindow : Window
	{
		private readonly DockPanel _panel = new DockPanel { Margin = new Thickness(12) };
		private readonly StackPanel _buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

		public DialogWindow()
		{
			// The button row is added first and docked at the bottom. This makes the body that
			// SetBody adds later the DockPanel's last child, so it fills the rest.
			DockPanel.SetDock(_buttons, Dock.Bottom);
			_panel.Children.Add(_buttons);
			Content = _panel;
			SizeToContent = SizeToContent.WidthAndHeight;
			ResizeMode = ResizeMode.NoResize;
			ShowInTaskbar = false;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		protected void SetBody(UIElement body)
		{
			_panel.Children.Add(body);
		}

		protected void AddButton(string caption, Action click)
		{
			Button button = new Button { Content = caption, MinWidth = 80, Margin = new Thickness(8, 12, 0, 0) };
			// The button only runs its action; closing the dialog is left to that action.
			button.Click += (sender, e) => click();
			_buttons.Children.Add(button);
		}
	}
}
