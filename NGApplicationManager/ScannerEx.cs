using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace NGSolutionGlobals
{
	/// <summary>
	/// An online list entry: the scanner, whether a job works on it, and whether it is checked in
	/// the online list.
	/// </summary>
	public class ScannerEx : INotifyPropertyChanged
	{
		private RSMScanner _scanner;
		private bool _isBusy;
		private bool _isSelected;

		public event PropertyChangedEventHandler PropertyChanged;

		public RSMScanner Scanner
		{
			get { return _scanner; }
			set { Set(ref _scanner, value); }
		}

		public bool IsBusy
		{
			get { return _isBusy; }
			set { Set(ref _isBusy, value); }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { Set(ref _isSelected, value); }
		}

		private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
		{
			field = value;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
