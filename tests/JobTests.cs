/*
 * Drives the manager's job creation and job runs against scanners written to Scanners.xml. It
 * checks both the error a job reports before it runs and what reaches the driver file afterwards.
 * Each test attaches its own serials, builds a job with one of the CheckScannerListAndCreateJob
 * methods, and runs it through RunAndWait so the asynchronous completion is awaited. It then reads
 * back driver attributes or the refreshed online tree. CancelWhenDone hooks a scanner's IsBusy
 * change, so a cancel or abort lands between two scanners of one job.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using NGSolutionGlobals;
using Xunit;

public class JobTests : DSLTestBase
{
	/// <summary>
	/// Written once for the class into the temp folder: a custom configuration for model HS-100.
	/// After it is loaded, the driver's configuration attribute is expected to read Counter.
	/// </summary>
	private static readonly string Configuration = WriteFile("Counter.xml", "<configuration model=\"HS-100\" custom=\"true\"><parameter name=\"beep\" value=\"off\"/></configuration>");

	[Fact]
	public void ConfigurationLoadJobErrors()
	{
		Attach("F1 HS-100 HS100-A10", "F2 PR-200 PR200-B10");
		ScannerEx[] both = { Online("F1"), Online("F2") };
		bool isCustom;

		// These checks cover a missing file, text that is not XML, XML with another root, a model
		// no plug-in knows, and a selection mixing models. F2's PR-200 makes the last one fail,
		// while F1 alone passes.
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.InvalidFile, DSL.CheckScannerListAndCreateJobForConfigLoad(both, "missing.xml").ErrorType);
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleConfiguration, DSL.CheckScannerListAndCreateJobForConfigLoad(both, WriteFile("text.xml", "no xml")).ErrorType);
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleConfiguration, DSL.CheckScannerListAndCreateJobForConfigLoad(both, WriteFile("other.xml", "<scanners/>")).ErrorType);
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.PluginNotFound, DSL.CheckScannerListAndCreateJobForConfigLoad(both, WriteFile("unknown.xml", "<configuration model=\"XX-900\"/>")).ErrorType);
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleScannerSelection, DSL.CheckScannerListAndCreateJobForConfigLoad(both, Configuration).ErrorType);
		Assert.False(DSL.CheckScannerListAndCreateJobForConfigLoad(both.Take(1), Configuration).IsError);

		// isCustom is read only after FileOK, and the file's custom attribute makes it true.
		Assert.Equal(GlobalEnumerations.IOReturnCodes.FileNotFound, DSL.IsCustomConfiguration("missing.xml", out isCustom));
		Assert.Equal(GlobalEnumerations.IOReturnCodes.FileInvalid, DSL.IsCustomConfiguration(WriteFile("text.xml", "no xml"), out isCustom));
		Assert.Equal(GlobalEnumerations.IOReturnCodes.FileOK, DSL.IsCustomConfiguration(Configuration, out isCustom));
		Assert.True(isCustom);
	}

	[Fact]
	public void FirmwareJobErrors()
	{
		Attach("G1 HS-100 HS100-A10", "G2 HS-100 HS100-A10", "G3 PR-200 PR200-B10", "G4 XX-900 X1");

		// Mixing HS-100 with PR-200 is refused as a wrong type. XX-900, which no plug-in knows,
		// reports NoPlugInAvailable and carries the scanner that caused it.
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.WrongFirmwareDownloadScannerType, DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("G1"), Online("G3") }).ErrorType);
		DSLScannerJob job = DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("G4") });
		Assert.Equal(GlobalEnumerations.DSLScannerJobErrorTypes.NoPlugInAvailable, job.ErrorType);
		Assert.Same(Online("G4").Scanner, job.RSMScannerObject);

		// Two scanners of one model give a valid multi-scanner job whose plug-in is that model's.
		job = DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("G1"), Online("G2") });
		Assert.False(job.IsError);
		Assert.True(job.IsMultipleScanners);
		Assert.Equal("HS-100", job.ScannerPlugInObject.Model);
	}

	[Fact]
	public void ConfigurationLoadReachesTheScanners()
	{
		Attach("H1 HS-100 HS100-A10");
		DSLScannerJob job = DSL.CheckScannerListAndCreateJobForConfigLoad(new[] { Online("H1") }, Configuration);

		// The last argument, true, is expected back as customdefaults "true" in the driver file.
		// The scanner is no longer busy once the completion is seen.
		RunAndWait(() => DSL.LoadConfiguration(Configuration, job, true));
		Assert.Equal("Counter", Driver("H1", "configuration"));
		Assert.Equal("true", Driver("H1", "customdefaults"));
		Assert.False(Online("H1").IsBusy);

		// The online tree shows the new configuration only after a refresh reads the driver file
		// again.
		RunAndWait(() => DSL.RefreshOnlineScannerListAsync());
		Assert.Equal("Counter", Online("H1").Scanner.Configuration);
	}

	[Fact]
	public void FirmwareUpdateReachesTheScannersButACancelledOne()
	{
		Attach("I1 HS-100 HS100-A10", "I2 HS-100 HS100-A10");
		DSLScannerJob job = DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("I1"), Online("I2") });
		// I1 is finished before the cancel for I2 is requested, so only I1 gets HS100-A20 and the
		// activity log holds a cancelled line for I2.
		CancelWhenDone(Online("I1"), () => DSL.CancelFirmwareUpdate(Online("I2")));

		RunAndWait(() => DSL.UpdateFirmware(job, new FirmwareUpdateItem { Firmware = "HS100-A20" }));
		RunAndWait(() => DSL.RefreshOnlineScannerListAsync());
		Assert.Equal("HS100-A20", Online("I1").Scanner.Firmware);
		// After the download, I1's current plug-in matches its new firmware.
		Assert.Equal("HS100-A20", Online("I1").Scanner.PlugIn.Firmware);
		Assert.Equal("HS100-A10", Online("I2").Scanner.Firmware);
		Assert.False(Online("I1").IsBusy || Online("I2").IsBusy);
		Assert.Contains("I2\tcancelled", DSL.GetActivityData());
	}

	[Fact]
	public void SwapJobReachesNewSimilarScannersOnlyWithHotSwapOn()
	{
		Attach("J1 HS-100 HS100-A10", "J2 PR-200 PR200-B10");
		DSLScannerJob job = DSL.CheckScannerListAndCreateJobForConfigLoad(new[] { Online("J1") }, Configuration);
		// A configuration load becomes the manager's SwapJob, the job that hot swap repeats.
		RunAndWait(() => DSL.LoadConfiguration(Configuration, job, false));
		Assert.Same(job, DSL.SwapJob);

		// With hot swap off, the new HS-100 J3 keeps its empty configuration.
		Attach("J1 HS-100 HS100-A10", "J2 PR-200 PR200-B10", "J3 HS-100 HS100-A10");
		Assert.Equal("", Driver("J3", "configuration"));

		DSL.HotSwap = true;
		WriteScanners("J1 HS-100 HS100-A10", "J2 PR-200 PR200-B10", "J3 HS-100 HS100-A10", "J4 HS-100 HS100-A10");
		// Two completions are awaited here. Once both are in, J4, a new HS-100 seen with hot swap
		// on, carries Counter.
		RunAndWait(() => DSL.RefreshOnlineScannerListAsync(), 2);
		Assert.Equal("Counter", Driver("J4", "configuration"));

		// Hot swap over the whole tree reaches J3, still unconfigured, but not J2, whose model
		// differs. The job's targets grow in the order the scanners were reached: J1, J4, then J3.
		RunAndWait(() => DSL.ProcessAutomaticHotSwapAsync(DSL.OnlineScannerTree));
		Assert.Equal("Counter", Driver("J3", "configuration"));
		Assert.Equal("", Driver("J2", "configuration"));
		Assert.Equal(new[] { "J1", "J4", "J3" }, job.TargetScannerList.Select(s => s.Scanner.SerialNumber));
	}

	[Fact]
	public void AbortStopsTheRunningJobAndTheReportsHoldWhatHappened()
	{
		Attach("K1 HS-100 HS100-A10", "K2 HS-100 HS100-A10", "K3 PR-200 PR200-B10");
		// A job that is cancelled without running still leaves a cancelled line for K3.
		DSL.CancelJob(DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("K3") }));
		DSLScannerJob job = DSL.CheckScannerListAndCreateJobForFWDownload(new[] { Online("K1"), Online("K2") });
		// Aborting once K1 is done leaves K1 with the new firmware and K2 untouched, and K2 is
		// logged as aborted.
		CancelWhenDone(Online("K1"), () => DSL.AbortActionsDSLTab());

		RunAndWait(() => DSL.UpdateFirmware(job, new FirmwareUpdateItem { Firmware = "HS100-A20" }));
		Assert.Equal("HS100-A20", Driver("K1", "firmware"));
		Assert.Equal("HS100-A10", Driver("K2", "firmware"));
		// Attaching without K3 makes it offline. Then K3 is the whole offline inventory, ending in
		// a tab, and the full inventory splits into three lines.
		Attach("K1 HS-100 HS100-A20", "K2 HS-100 HS100-A10");

		string activity = DSL.GetActivityData();
		Assert.Contains("K3\tcancelled", activity);
		Assert.Contains("K1\tfirmware HS100-A20 downloaded", activity);
		Assert.Contains("K2\taborted", activity);
		Assert.Contains("Online\tHS-100\tK1\tHS100-A20", DSL.GetOnlineInventoryData());
		Assert.Equal("Offline\tPR-200\tK3\tPR200-B10\t", DSL.GetOfflineInventoryData());
		Assert.Equal(3, DSL.GetAllInventoryData().Split('\n').Length);
	}

	/// <summary>
	/// Runs the action once the scanner's turn is over, before the job goes on to the next.
	/// </summary>
	private static void CancelWhenDone(ScannerEx scanner, System.Action action)
	{
		// The handler is declared before it is assigned so it can unsubscribe itself, which makes
		// the action run once, on the first change of IsBusy to false.
		PropertyChangedEventHandler handler = null;
		handler = (sender, e) =>
		{
			if (e.PropertyName == nameof(ScannerEx.IsBusy) && !scanner.IsBusy)
			{
				scanner.PropertyChanged -= handler;
				action();
			}
		};
		scanner.PropertyChanged += handler;
	}
}
