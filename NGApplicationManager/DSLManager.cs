using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;

using NGSolutionGlobals;
using ScannerDriver;

namespace NGApplicationManager
{
	/// <summary>
	/// Keeps the discovered scanner list: the scanners attached now (online), those seen before
	/// and gone now (offline, kept in the registry), and the jobs that load a configuration or
	/// a firmware into them. The trees are changed on the dispatcher given by SetDispatcher.
	/// </summary>
	public class DSLManager : INotifyPropertyChanged
	{
		private const string OfflineScannersKey = @"Software\NGSolution\DSL\OfflineScanners";

		/// <summary>
		/// More offline entries than this raise RaiseExcessRegistryEntryWarning.
		/// </summary>
		private const int MaxOfflineEntries = 50;

		private readonly SettingsReader _settings;
		private readonly ScannerSession _session;
		private readonly Dictionary<string, ScannerPlugIn> _plugIns = new Dictionary<string, ScannerPlugIn>();
		private readonly List<string> _activity = new List<string>();

		/// <summary>
		/// Scanners to skip when their turn comes; its lock also guards _abortCount, which each
		/// abort raises, so that a job that started under another count stops.
		/// </summary>
		private readonly HashSet<ScannerEx> _cancelled = new HashSet<ScannerEx>();
		private int _abortCount;

		private Dispatcher _dispatcher;
		private int _scannerCount;

		public DSLManager(SettingsReader settings)
		{
			_settings = settings;
			_session = new ScannerSession(SettingsReader.GetPath(settings.GetSettingNode("/appconfig/settings/file/scanners/location")));
			_session.ScannersChanged += (sender, e) => RefreshOnlineScannerListAsync();
		}

		public event EventHandler DSLAsyncCommandCompleted;
		public event EventHandler SlowProcessStarted;
		public event EventHandler SlowProcessFinishied;
		public event EventHandler RaiseExitDSLTab;
		public event EventHandler RaiseExcessRegistryEntryWarning;
		public event PropertyChangedEventHandler PropertyChanged;

		public ObservableCollection<ScannerEx> OnlineScannerTree { get; } = new ObservableCollection<ScannerEx>();

		public ObservableCollection<RSMScanner> OfflineScannerTree { get; } = new ObservableCollection<RSMScanner>();

		public int ScannerCount
		{
			get { return _scannerCount; }
			private set
			{
				_scannerCount = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ScannerCount)));
			}
		}

		/// <summary>
		/// The job started last; with HotSwap on it runs again on new scanners of its model.
		/// </summary>
		public DSLScannerJob SwapJob { get; private set; }

		public bool HotSwap { get; set; }

		#region Scanner lists

		/// <summary>
		/// Loads the plug-ins and the offline list.
		/// </summary>
		public void InitDSL()
		{
			SlowProcessStarted?.Invoke(this, EventArgs.Empty);

			_plugIns.Clear();
			foreach (XElement plugInNode in XDocument.Load(SettingsReader.GetPath(_settings.GetSettingNode("/appconfig/settings/file/plugin/location"))).Root.Elements("plugin"))
			{
				ScannerPlugIn plugIn = new ScannerPlugIn { Model = (string)plugInNode.Attribute("model") };
				foreach (XElement version in plugInNode.Elements("version"))
				{
					string firmware = (string)version.Attribute("firmware");
					plugIn.ScannerPlugInVersionList[firmware] = new ScannerPlugInVersion
					{
						Firmware = firmware,
						FullNameEx = plugIn.Model + " " + firmware,
						IsAvailable = (bool)version.Attribute("available"),
						FirmwareDownloadCapability = (GlobalEnumerations.FirmwareDownloadCapabilities)Enum.Parse(typeof(GlobalEnumerations.FirmwareDownloadCapabilities), (string)version.Attribute("capability"))
					};
				}
				_plugIns[plugIn.Model] = plugIn;
			}

			OfflineScannerTree.Clear();
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OfflineScannersKey))
			{
				foreach (string serial in key.GetValueNames())
				{
					string[] modelAndFirmware = ((string)key.GetValue(serial)).Split(';');
					OfflineScannerTree.Add(new RSMScanner { SerialNumber = serial, Model = modelAndFirmware[0], Firmware = modelAndFirmware[1] });
				}
			}

			SlowProcessFinishied?.Invoke(this, EventArgs.Empty);

			if (OfflineScannerTree.Count > MaxOfflineEntries)
			{
				RaiseExcessRegistryEntryWarning?.Invoke(this, EventArgs.Empty);
			}
		}

		public void SetDispatcher(Dispatcher dispatcher)
		{
			_dispatcher = dispatcher;
		}

		/// <summary>
		/// Opens the driver session, after which a change of the attached scanners refreshes the
		/// list. A session that cannot open ends the tab.
		/// </summary>
		public void InitSession()
		{
			if (!_session.Open())
			{
				RaiseExitDSLTab?.Invoke(this, EventArgs.Empty);
			}
		}

		public void RefreshOnlineScannerListAsync(bool first = false)
		{
			if (first)
			{
				SlowProcessStarted?.Invoke(this, EventArgs.Empty);
			}

			ThreadPool.QueueUserWorkItem(state =>
			{
				List<RSMScanner> found = _session.GetScanners().Select(CreateScanner).ToList();
				_dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => UpdateScannerTrees(found)));
			});
		}

		private RSMScanner CreateScanner(XElement node)
		{
			RSMScanner scanner = new RSMScanner
			{
				SerialNumber = (string)node.Attribute("serial"),
				Model = (string)node.Attribute("model"),
				Firmware = (string)node.Attribute("firmware"),
				Configuration = (string)node.Attribute("configuration")
			};
			ScannerPlugIn plugIn;
			if (_plugIns.TryGetValue(scanner.Model, out plugIn))
			{
				ScannerPlugInVersion version;
				plugIn.ScannerPlugInVersionList.TryGetValue(scanner.Firmware, out version);
				scanner.PlugIn = version;
				scanner.LatestPlugIn = plugIn.ScannerPlugInVersionList.Values
					.OrderBy(v => v.Firmware, Comparer<string>.Create(ApplicationManager.GetManager().CompareFirmware)).LastOrDefault();
			}
			return scanner;
		}

		/// <summary>
		/// Keeps the entry of a scanner already listed; scanners that went away move to the
		/// offline list and the registry, and out of them when they come back.
		/// </summary>
		private void UpdateScannerTrees(List<RSMScanner> found)
		{
			List<ScannerEx> attached = new List<ScannerEx>();

			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OfflineScannersKey))
			{
				foreach (ScannerEx gone in OnlineScannerTree.Where(s => !found.Any(f => f.SerialNumber == s.Scanner.SerialNumber)).ToList())
				{
					OnlineScannerTree.Remove(gone);
					OfflineScannerTree.Add(gone.Scanner);
					key.SetValue(gone.Scanner.SerialNumber, gone.Scanner.Model + ";" + gone.Scanner.Firmware);
				}

				foreach (RSMScanner scanner in found)
				{
					ScannerEx listed = OnlineScannerTree.FirstOrDefault(s => s.Scanner.SerialNumber == scanner.SerialNumber);
					if (listed == null)
					{
						listed = new ScannerEx { Scanner = scanner };
						OnlineScannerTree.Add(listed);
						attached.Add(listed);
					}
					else
					{
						listed.Scanner = scanner;
					}

					// The offline tree holds what the registry holds, so only a scanner coming back
					// from it has a registry entry to remove.
					foreach (RSMScanner offline in OfflineScannerTree.Where(s => s.SerialNumber == scanner.SerialNumber).ToList())
					{
						OfflineScannerTree.Remove(offline);
						key.DeleteValue(scanner.SerialNumber, false);
					}
				}
			}

			if (HotSwap && SwapJob != null)
			{
				RunSwapJob(attached);
			}

			ScannerCount = OnlineScannerTree.Count;
			SlowProcessFinishied?.Invoke(this, EventArgs.Empty);
			DSLAsyncCommandCompleted?.Invoke(this, EventArgs.Empty);
		}

		public void ClearOfflineList()
		{
			OfflineScannerTree.Clear();
			Registry.CurrentUser.DeleteSubKey(OfflineScannersKey, false);
		}

		public void FlashAllScanners()
		{
			FlashBeepSelectedScanners(OnlineScannerTree);
		}

		public void StopFlashAll()
		{
			StopFlashBeepSelectedScanners(OnlineScannerTree);
		}

		public void FlashBeepSelectedScanners(IEnumerable<ScannerEx> scanners)
		{
			_session.SetFlash(scanners.Select(s => s.Scanner.SerialNumber).ToList(), true);
		}

		public void StopFlashBeepSelectedScanners(IEnumerable<ScannerEx> scanners)
		{
			_session.SetFlash(scanners.Select(s => s.Scanner.SerialNumber).ToList(), false);
		}

		#endregion

		#region Jobs

		/// <summary>
		/// A firmware job needs scanners of one model that has a plug-in.
		/// </summary>
		public DSLScannerJob CheckScannerListAndCreateJobForFWDownload(IEnumerable<ScannerEx> scanners)
		{
			DSLScannerJob job = CreateJob(scanners);
			ScannerPlugIn plugIn;

			if (job.TargetScannerList.Any(s => s.Scanner.Model != job.RSMScannerObject.Model))
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.WrongFirmwareDownloadScannerType);
			}
			if (!_plugIns.TryGetValue(job.RSMScannerObject.Model, out plugIn))
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.NoPlugInAvailable);
			}

			job.ScannerPlugInObject = plugIn;
			return job;
		}

		/// <summary>
		/// A configuration job needs a configuration file of a model that has a plug-in, and
		/// only scanners of that model.
		/// </summary>
		public DSLScannerJob CheckScannerListAndCreateJobForConfigLoad(IEnumerable<ScannerEx> scanners, string file)
		{
			DSLScannerJob job = CreateJob(scanners);
			ScannerPlugIn plugIn;

			if (!File.Exists(file))
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.InvalidFile);
			}

			XElement configuration = ReadConfiguration(file);
			if (configuration == null)
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleConfiguration);
			}
			if (!_plugIns.TryGetValue((string)configuration.Attribute("model") ?? string.Empty, out plugIn))
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.PluginNotFound);
			}
			if (job.TargetScannerList.Any(s => s.Scanner.Model != plugIn.Model))
			{
				return Fail(job, GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleScannerSelection);
			}

			job.ScannerPlugInObject = plugIn;
			return job;
		}

		public GlobalEnumerations.IOReturnCodes IsCustomConfiguration(string file, out bool isCustom)
		{
			isCustom = false;

			if (!File.Exists(file))
			{
				return GlobalEnumerations.IOReturnCodes.FileNotFound;
			}

			XElement configuration = ReadConfiguration(file);
			if (configuration == null)
			{
				return GlobalEnumerations.IOReturnCodes.FileInvalid;
			}

			isCustom = (bool?)configuration.Attribute("custom") ?? false;
			return GlobalEnumerations.IOReturnCodes.FileOK;
		}

		/// <summary>
		/// The root of a configuration file, or null when the file is not one.
		/// </summary>
		private static XElement ReadConfiguration(string file)
		{
			try
			{
				XElement root = XElement.Load(file);
				return root.Name == "configuration" ? root : null;
			}
			catch (XmlException)
			{
				return null;
			}
		}

		private static DSLScannerJob CreateJob(IEnumerable<ScannerEx> scanners)
		{
			List<ScannerEx> targets = scanners.ToList();
			return new DSLScannerJob { TargetScannerList = targets, IsMultipleScanners = targets.Count > 1, RSMScannerObject = targets.FirstOrDefault()?.Scanner };
		}

		private static DSLScannerJob Fail(DSLScannerJob job, GlobalEnumerations.DSLScannerJobErrorTypes errorType)
		{
			job.IsError = true;
			job.ErrorType = errorType;
			return job;
		}

		public void LoadConfiguration(string file, DSLScannerJob job, bool customDefaults)
		{
			job.ConfigurationFile = file;
			job.CustomDefaults = customDefaults;
			RunJob(job, job.TargetScannerList.ToList());
		}

		public void UpdateFirmware(DSLScannerJob job, FirmwareUpdateItem firmware)
		{
			job.FirmwareItem = firmware;
			RunJob(job, job.TargetScannerList.ToList());
		}

		/// <summary>
		/// Runs the job on a worker, one target after the other; a target is busy until its turn
		/// is over. The job becomes the swap job.
		/// </summary>
		private void RunJob(DSLScannerJob job, List<ScannerEx> targets)
		{
			int abortCount;
			lock (_cancelled)
			{
				abortCount = _abortCount;
				_cancelled.ExceptWith(targets);
			}
			SwapJob = job;
			targets.ForEach(s => s.IsBusy = true);

			new Thread(() =>
			{
				foreach (ScannerEx target in targets)
				{
					string result;
					lock (_cancelled)
					{
						result = abortCount != _abortCount ? "aborted" : _cancelled.Remove(target) ? "cancelled" : null;
					}

					Log(target.Scanner, result ?? RunStep(job, target.Scanner.SerialNumber));
					target.IsBusy = false;
				}

				_dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => DSLAsyncCommandCompleted?.Invoke(this, EventArgs.Empty)));
			}) { IsBackground = true }.Start();
		}

		/// <summary>
		/// The driver call of one target; what came of it, for the activity log.
		/// </summary>
		private string RunStep(DSLScannerJob job, string serial)
		{
			if (job.FirmwareItem != null)
			{
				return _session.DownloadFirmware(serial, job.FirmwareItem.Firmware) ? "firmware " + job.FirmwareItem.Firmware + " downloaded" : "firmware download failed";
			}

			string configuration = Path.GetFileNameWithoutExtension(job.ConfigurationFile);
			return _session.LoadConfiguration(serial, configuration, job.CustomDefaults) ? "configuration " + configuration + " loaded" : "configuration load failed";
		}

		/// <summary>
		/// For a job created and not run.
		/// </summary>
		public void CancelJob(DSLScannerJob job)
		{
			job.TargetScannerList.ForEach(s => Log(s.Scanner, "cancelled"));
		}

		/// <summary>
		/// The scanner is skipped if its turn in a running job has not come yet.
		/// </summary>
		public void CancelFirmwareUpdate(ScannerEx scanner)
		{
			lock (_cancelled)
			{
				_cancelled.Add(scanner);
			}
		}

		public bool AbortActionsDSLTab()
		{
			lock (_cancelled)
			{
				_abortCount++;
			}
			return true;
		}

		public bool AbortAllActions()
		{
			_session.Close();
			return AbortActionsDSLTab();
		}

		public void ClearSwapJobIfNoBusyScanners()
		{
			if (!OnlineScannerTree.Any(s => s.IsBusy))
			{
				SwapJob = null;
			}
		}

		/// <summary>
		/// Thread start of the hot swap: runs the swap job on each of the given scanners of its
		/// model that is not yet among its targets.
		/// </summary>
		public void ProcessAutomaticHotSwapAsync(object scanners)
		{
			RunSwapJob(new List<ScannerEx>((IEnumerable<ScannerEx>)scanners));
		}

		private void RunSwapJob(List<ScannerEx> scanners)
		{
			DSLScannerJob job = SwapJob;
			List<ScannerEx> added = scanners.Where(s => s.Scanner.Model == job.ScannerPlugInObject.Model && !job.TargetScannerList.Contains(s)).ToList();

			if (added.Count > 0)
			{
				job.TargetScannerList.AddRange(added);
				RunJob(job, added);
			}
		}

		#endregion

		#region Reports

		private void Log(RSMScanner scanner, string text)
		{
			lock (_activity)
			{
				_activity.Add(string.Join("\t", DateTime.Now.ToString("G"), scanner.Model, scanner.SerialNumber, text));
			}
		}

		public string GetActivityData()
		{
			lock (_activity)
			{
				return string.Join(Environment.NewLine, _activity);
			}
		}

		public string GetAllInventoryData()
		{
			return string.Join(Environment.NewLine, new[] { GetOnlineInventoryData(), GetOfflineInventoryData() }.Where(report => report.Length > 0));
		}

		public string GetOnlineInventoryData()
		{
			return Inventory("Online", OnlineScannerTree.Select(s => s.Scanner));
		}

		public string GetOfflineInventoryData()
		{
			return Inventory("Offline", OfflineScannerTree);
		}

		private static string Inventory(string state, IEnumerable<RSMScanner> scanners)
		{
			return string.Join(Environment.NewLine, scanners.Select(s => string.Join("\t", state, s.Model, s.SerialNumber, s.Firmware, s.Configuration)));
		}

		#endregion
	}
}
