namespace NGSolutionGlobals
{
	/// <summary>
	/// A scanner as the driver reports it, with the plug-in of its model and firmware (null when
	/// there is none) and the newest plug-in of its model.
	/// </summary>
	public class RSMScanner
	{
		public string Model { get; set; }
		public string SerialNumber { get; set; }
		public string Firmware { get; set; }
		public string Configuration { get; set; }
		public ScannerPlugInVersion PlugIn { get; set; }
		public ScannerPlugInVersion LatestPlugIn { get; set; }
	}
}
