/*
 * Shared enumerations and one message table: why a scanner job cannot run, which report or
 * firmware dialog to show, a plug-in version's download capability, and what reading a
 * configuration file found.
 */
using System.Collections.Generic;

namespace NGSolutionGlobals
{
	public static class GlobalEnumerations
	{
		public enum MessageDialogType
		{
			ConfigPluginIncompatible, ConfigPluginUnavailable, ConfigPluginUnknown, ConfigScannerUnknown, ConfigurationFileInvalid,
			DSL_DownloadCancelledConsistencyCheckFailure, DSL_DownloadCancelledUnsupportedConfiguration, DSL_FirmwareDownload_Bluetooth_Multipoint,
			DSL_Main_CheckScanner_DissimilarCordlessScanners, DSL_Main_CheckScanner_DissimilarCordlessScanners_Reading, DSL_Main_Download_NotPossible,
			DSL_Main_Failure_Wrong_ScannerSelected, DSL_Main_Firmware_Download_NotSupported, DSL_Main_Firmware_Wrong_ComponentSelectedForSending,
			DSL_Main_HotSwapInfo, DSL_Main_No_Cordless_Scanners, DSL_Main_Offline_Scanner_Registry_Entries_Found, DSL_Main_Restore_Custom_Config,
			DSL_Main_Skip_Firmware_Download, DSL_Main_Warning_Using_Exclusively, DSL_Main_Wrong_ComponentSelected, DSL_Main_Wrong_CordlessScanner,
			DSL_Main_Wrong_ScannerSelected, DSL_Miscellaneous_CheckScanner_NoScanner, Error_DSL_Single_Config_Loading_Missed, Error_Unkown
		}

		/// <summary>
		/// Why a DSLScannerJob cannot run. ErrorType means something only when the job's IsError is
		/// true, because a job without an error keeps the default, the first member.
		/// </summary>
		public enum DSLScannerJobErrorTypes
		{
			BluetoothMultipointDownload, BundleSentToDiffScanners, BundleSentToMoreScanners, ExclusionWarning, FirmwareDownloadNotSupported,
			FirmwareDownloadRestriction, IncompatibleConfiguration, IncompatibleRSMPluginExist, IncompatibleScannerSelection, InvalidFile,
			MultipleToOneDownload, NoCordlessScannerPaired, NoCordlessScannerPairedForConfigLoad, NoCordlessScannerPairedForFirmwareDownload,
			NoPlugInAvailable, OutdatedConfiguration, PluginNotFound, ReadConfigurationDissimilarScanner, SelectionContainsDissimilarCordlessScanners,
			SelectionNotWorkingForSpecificOption, UnknownScannerTypes, UnsupportedConfigurationVersion, WrongCordlessScannerPairedForConfigLoad,
			WrongFirmwareDownloadScannerType
		}

		public enum MessageActionType { OK, Yes, No, Cancel, ApplyToAll, OpenConfigViaEvsanixUSBOPOS, OpenEvsanixHelpAbout }

		/// <summary>
		/// Picks the title and layout of ConfigPopupDialog, which looks each title up by this
		/// value.
		/// </summary>
		public enum LoadDialogType
		{
			LoadFirmware, LoadFirmwareMulti, ReportActivity, ReportInventory, ReportOnlineInventory, ReportOfflineInventory, ReportUSBOPOSBarcode
		}

		/// <summary>
		/// Parsed by name from each plug-in version's capability attribute, so a renamed member
		/// breaks reading the plug-in file. None keeps a version out of the firmware download list.
		/// </summary>
		public enum FirmwareDownloadCapabilities { None, Bundle, SBundle }

		/// <summary>
		/// What IsCustomConfiguration found. It returns FileOK only when the file exists and its
		/// root is a configuration element.
		/// </summary>
		public enum IOReturnCodes { FileOK, FileNotFound, FileInvalid }

		/// <summary>
		/// Message texts by key. The indexer throws KeyNotFoundException for an unlisted key, while
		/// TryGetValue does not.
		/// </summary>
		public static readonly Dictionary<string, string> RSMErrorMessageText = new Dictionary<string, string>
		{
			{ "FileNotFound", "The file could not be found." },
			{ "UnknownErrorOccurred", "An unknown error occurred." }
		};
	}
}
