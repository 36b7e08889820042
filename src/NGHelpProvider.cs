/*
 * Shows an About message box with the entry assembly's name and version, owned by the main window
 * that ApplicationManager holds.
 */
using System.Reflection;
using System.Windows;

using NGApplicationManager;

namespace NGHelp
{
	public static class NGHelpProvider
	{
		/// <summary>
		/// Shows the program's name and version.
		/// </summary>
		public static void ShowMainHelpAbout()
		{
			AssemblyName program = Assembly.GetEntryAssembly().GetName();
			MessageBox.Show(ApplicationManager.GetManager().MainWindowObject as Window, program.Name + " " + program.Version, "About");
		}
	}
}
