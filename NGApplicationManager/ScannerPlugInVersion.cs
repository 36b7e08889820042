/*
 * One firmware version of a model's plug-in, as read from the plug-in list file.
 */
namespace NGSolutionGlobals
{
	public class ScannerPlugInVersion
	{
		public string Firmware { get; set; }
		public string FullNameEx { get; set; }
		public bool IsAvailable { get; set; }
		public GlobalEnumerations.FirmwareDownloadCapabilities FirmwareDownloadCapability { get; set; }
	}
}
