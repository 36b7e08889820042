using System.Collections.Generic;

namespace NGSolutionGlobals
{
	/// <summary>
	/// The plug-in of one scanner model: its versions by firmware, as PlugIns.xml lists them.
	/// </summary>
	public class ScannerPlugIn
	{
		public string Model { get; set; }
		public Dictionary<string, ScannerPlugInVersion> ScannerPlugInVersionList { get; } = new Dictionary<string, ScannerPlugInVersion>();
	}
}
