using System.Collections.Generic;

namespace NGSolutionGlobals
{
	/// <summary>
	/// A configuration load or firmware update on a set of scanners, or the reason it cannot run.
	/// What a run needs is kept, so the job can run again as a hot-swap job on replacement scanners.
	/// </summary>
	public class DSLScannerJob
	{
		public bool IsError { get; set; }
		public GlobalEnumerations.DSLScannerJobErrorTypes ErrorType { get; set; }
		public RSMScanner RSMScannerObject { get; set; }
		public ScannerPlugIn ScannerPlugInObject { get; set; }
		public List<ScannerEx> TargetScannerList { get; set; }
		public bool IsMultipleScanners { get; set; }
		public bool LoadToAllChildren { get; set; }
		public string ConfigurationFile { get; set; }
		public bool CustomDefaults { get; set; }
		public FirmwareUpdateItem FirmwareItem { get; set; }
	}
}
