namespace NGSolutionGlobals
{
	/// <summary>
	/// The firmware chosen to download.
	/// </summary>
	public class FirmwareUpdateItem
	{
		public string Firmware { get; set; }
	}
}
