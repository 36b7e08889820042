// Stand-in for the scanner driver. The scanners attached over USB are the <scanner> entries of
// Scanners.xml; a person attaches or removes a scanner by editing that file, and every write of
// the driver (flash/beep, firmware, configuration) goes back to it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace ScannerDriver
{
	public class ScannerSession
	{
		private readonly string _file;
		private FileSystemWatcher _watcher;

		public ScannerSession(string file)
		{
			_file = Path.GetFullPath(file);
		}

		/// <summary>
		/// Raised, on a thread of its own, when Scanners.xml changes while the session is open.
		/// </summary>
		public event EventHandler ScannersChanged;

		public bool Open()
		{
			if (!File.Exists(_file))
			{
				return false;
			}

			Close();
			_watcher = new FileSystemWatcher(Path.GetDirectoryName(_file), Path.GetFileName(_file));
			_watcher.Changed += (sender, e) => ScannersChanged?.Invoke(this, EventArgs.Empty);
			_watcher.EnableRaisingEvents = true;
			return true;
		}

		public void Close()
		{
			_watcher?.Dispose();
			_watcher = null;
		}

		/// <summary>
		/// The attached scanners, each with the attributes serial, model, firmware, configuration,
		/// customdefaults and flashing.
		/// </summary>
		public List<XElement> GetScanners()
		{
			lock (this)
			{
				return File.Exists(_file) ? Load().Root.Elements("scanner").ToList() : new List<XElement>();
			}
		}

		public void SetFlash(IEnumerable<string> serials, bool on)
		{
			Update(serials, scanner => scanner.SetAttributeValue("flashing", on));
		}

		public bool DownloadFirmware(string serial, string firmware)
		{
			return Update(new[] { serial }, scanner => scanner.SetAttributeValue("firmware", firmware));
		}

		public bool LoadConfiguration(string serial, string configuration, bool customDefaults)
		{
			return Update(new[] { serial }, scanner =>
			{
				scanner.SetAttributeValue("configuration", configuration);
				scanner.SetAttributeValue("customdefaults", customDefaults);
			});
		}

		/// <summary>
		/// Changes the scanners of the given serials and writes the file back; false when none of
		/// them is attached.
		/// </summary>
		private bool Update(IEnumerable<string> serials, Action<XElement> change)
		{
			lock (this)
			{
				if (!File.Exists(_file))
				{
					return false;
				}

				XDocument document = Load();
				List<XElement> scanners = document.Root.Elements("scanner").Where(s => serials.Contains((string)s.Attribute("serial"))).ToList();
				scanners.ForEach(change);
				document.Save(_file);
				return scanners.Count > 0;
			}
		}

		/// <summary>
		/// Tries again for a moment while the file is being written by someone else.
		/// </summary>
		private XDocument Load()
		{
			for (int attempt = 1; ; attempt++)
			{
				try
				{
					return XDocument.Load(_file);
				}
				catch (Exception e) when ((e is IOException || e is XmlException) && attempt < 10)
				{
					Thread.Sleep(100);
				}
			}
		}
	}
}
