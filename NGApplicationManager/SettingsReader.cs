using System;
using System.IO;
using System.Xml;

namespace NGApplicationManager
{
	/// <summary>
	/// Reads the settings of appconfig.xml, which lies beside the program.
	/// </summary>
	public class SettingsReader
	{
		private readonly XmlDocument _settings = new XmlDocument();

		public SettingsReader(string file)
		{
			_settings.Load(GetPath(file));
		}

		/// <summary>
		/// The inner text of the node at xpath.
		/// </summary>
		public string GetSettingNode(string xpath)
		{
			return _settings.SelectSingleNode(xpath).InnerText;
		}

		/// <summary>
		/// A path of the settings, relative ones taken from the program's folder.
		/// </summary>
		public static string GetPath(string path)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
		}
	}
}
