namespace NGApplicationManager
{
	/// <summary>
	/// The one instance that the program's parts share: the settings, the discovered scanner list
	/// manager and the main window.
	/// </summary>
	public class ApplicationManager
	{
		private static readonly ApplicationManager _manager = new ApplicationManager();

		private ApplicationManager()
		{
			Resources = new SettingsReader("appconfig.xml");
			DSL = new DSLManager(Resources);
		}

		public static ApplicationManager GetManager()
		{
			return _manager;
		}

		public SettingsReader Resources { get; }

		public DSLManager DSL { get; }

		public object MainWindowObject { get; set; }

		public int CompareFirmware(string firmware1, string firmware2)
		{
			return string.CompareOrdinal(firmware1, firmware2);
		}
	}
}
