/*
 * Checks how the manager lists scanners written to Scanners.xml: counts and plug-ins, absent
 * scanners moving to the offline list and its registry copy, and flash and beep reaching the
 * driver file. It also covers the session's reaction to file changes and to a missing file, and
 * the warning for many offline registry entries. Each test starts from the base class's empty
 * state and sets up what it needs through Attach or the registry key directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using NGSolutionGlobals;
using Xunit;

public class ScannerListTests : DSLTestBase
{
	/// <summary>
	/// Offline scanners are kept as values under this current-user key, named by serial, with
	/// "model;firmware" as data.
	/// </summary>
	private const string OfflineScannersKey = @"Software\NGSolution\DSL\OfflineScanners";

	[Fact]
	public void RefreshListsAttachedScannersWithCountAndPlugIns()
	{
		Attach("A1 HS-100 HS100-A10", "A2 HS-100 HS100-X99", "A3 XX-900 X1");

		Assert.Equal(3, DSL.ScannerCount);
		Assert.Equal("HS100-A10", Online("A1").Scanner.PlugIn.Firmware);
		Assert.Equal("HS100-A20", Online("A1").Scanner.LatestPlugIn.Firmware);
		// A2's firmware matches no plug-in, so PlugIn is null while LatestPlugIn still gives the
		// model's newest one. XX-900 has neither.
		Assert.Null(Online("A2").Scanner.PlugIn);
		Assert.Equal("HS100-A20", Online("A2").Scanner.LatestPlugIn.Firmware);
		Assert.Null(Online("A3").Scanner.LatestPlugIn);
	}

	[Fact]
	public void ScannerThatWentAwayIsOfflineUntilItComesBackAndClearEmptiesTheOfflineList()
	{
		Attach("B1 HS-100 HS100-A10", "B2 PR-200 PR200-B10");
		ScannerEx listed = Online("B1");

		Attach("B1 HS-100 HS100-A20");
		// A scanner that stays attached keeps its ScannerEx object, and only its data changes.
		Assert.Same(listed, Online("B1"));
		Assert.Equal("HS100-A20", listed.Scanner.Firmware);
		Assert.Equal(1, DSL.ScannerCount);
		Assert.Equal("B2", DSL.OfflineScannerTree.Single().SerialNumber);
		Assert.Equal("PR-200;PR200-B10", Registry.CurrentUser.OpenSubKey(OfflineScannersKey).GetValue("B2"));

		Attach("B1 HS-100 HS100-A20", "B2 PR-200 PR200-B10");
		Assert.Empty(DSL.OfflineScannerTree);
		Assert.Null(Registry.CurrentUser.OpenSubKey(OfflineScannersKey).GetValue("B2"));

		// Attaching nothing puts both serials offline. Clearing then removes the registry key
		// itself, not only its values.
		Attach();
		Assert.Equal(2, DSL.OfflineScannerTree.Count);
		DSL.ClearOfflineList();
		Assert.Empty(DSL.OfflineScannerTree);
		Assert.Null(Registry.CurrentUser.OpenSubKey(OfflineScannersKey));
	}

	[Fact]
	public void FlashBeepOnAndOffReachTheScanners()
	{
		Attach("C1 HS-100 HS100-A10", "C2 PR-200 PR200-B10");

		DSL.FlashAllScanners();
		DSL.StopFlashBeepSelectedScanners(new[] { Online("C1") });
		Assert.Equal("false", Driver("C1", "flashing"));
		Assert.Equal("true", Driver("C2", "flashing"));

		DSL.StopFlashAll();
		DSL.FlashBeepSelectedScanners(new[] { Online("C1") });
		Assert.Equal("true", Driver("C1", "flashing"));
		Assert.Equal("false", Driver("C2", "flashing"));
	}

	[Fact]
	public void OpenSessionRefreshesOnChangeAndOneThatCannotOpenEndsTheTab()
	{
		int exits = 0;
		EventHandler exit = (sender, e) => exits++;
		DSL.RaiseExitDSLTab += exit;

		DSL.InitSession();
		// With the session open, only the file write brings the refresh that RunAndWait awaits.
		RunAndWait(() => WriteScanners("D1 HS-100 HS100-A10"));
		Assert.Equal(1, DSL.ScannerCount);
		DSL.AbortAllActions();
		// Lets the refreshes of the last change end before the next test.
		Thread.Sleep(1000);

		// With the file gone, the session cannot open, and RaiseExitDSLTab is raised once.
		File.Delete(ScannersFile);
		DSL.InitSession();
		DSL.RaiseExitDSLTab -= exit;
		Assert.Equal(1, exits);
	}

	[Fact]
	public void TooManyOfflineEntriesRaiseTheWarning()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(OfflineScannersKey))
		{
			// Fifty-one offline entries are written straight to the registry before InitDSL reads
			// them.
			Enumerable.Range(1, 51).ToList().ForEach(i => key.SetValue("E" + i, "HS-100;HS100-A10"));
		}
		int warnings = 0;
		EventHandler warn = (sender, e) => warnings++;
		DSL.RaiseExcessRegistryEntryWarning += warn;

		DSL.InitDSL();
		Assert.Equal(51, DSL.OfflineScannerTree.Count);
		Assert.Equal(1, warnings);

		DSL.ClearOfflineList();
		// After clearing, a second InitDSL raises no further warning, so the count stays at one.
		DSL.InitDSL();
		DSL.RaiseExcessRegistryEntryWarning -= warn;
		Assert.Equal(1, warnings);
	}
}
