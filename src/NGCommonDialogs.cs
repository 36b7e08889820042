using Microsoft.Win32;

using NGApplicationManager;

namespace NGSolutionGlobals
{
	public static class NGCommonDialogs
	{
		/// <summary>
		/// Asks for configuration files, starting in location (relative to the program's folder);
		/// the chosen files, or null when none was chosen.
		/// </summary>
		public static string[] OpenConfiguration(string location, string filter, bool multiSelect)
		{
			OpenFileDialog dialog = new OpenFileDialog
			{
				InitialDirectory = SettingsReader.GetPath(location),
				Filter = "Configuration (" + filter + ")|" + filter,
				Multiselect = multiSelect
			};
			return dialog.ShowDialog() == true ? dialog.FileNames : null;
		}
	}
}
