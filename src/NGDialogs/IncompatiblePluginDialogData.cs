namespace NGDialogs
{
	/// <summary>
	/// What the message on a scanner whose firmware differs from its model's newest plug-in shows.
	/// </summary>
	public class IncompatiblePluginDialogData
	{
		private readonly string _text;

		/// <param name="comparison">The scanner's firmware compared with the plug-in's.</param>
		public IncompatiblePluginDialogData(int comparison, string model, string plugInName, string scannerFirmware, string plugInFirmware)
		{
			_text = string.Format("{0}: firmware {1} is {2} than {3}, which the plug-in {4} knows.",
				model, scannerFirmware, comparison < 0 ? "older" : "newer", plugInFirmware, plugInName);
		}

		public override string ToString()
		{
			return _text;
		}
	}
}
