using System;
using System.Windows.Controls;

namespace NGCustomControls
{
	/// <summary>
	/// A tab page whose content can ask for it to be closed; the tab control's owner removes it.
	/// </summary>
	public class NGCustomCloseTabPage : TabItem
	{
		public event Action<Guid> TabCloseRequested;

		public void CallTabCloseRequestedEvent(Guid tabGUID)
		{
			TabCloseRequested?.Invoke(tabGUID);
		}
	}
}
