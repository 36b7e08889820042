/*
 * Shows one fixed message for each MessageDialogType, optionally followed by a detail, with a set
 * of buttons chosen by that type. The button pressed is recorded in ActionType before the window
 * closes. A caller creates the dialog and calls SetMessageDialogType, which fills the body and
 * adds the buttons through the base window's SetBody and AddButton. Once the dialog has closed,
 * the caller reads ActionType. If the window is closed without a button, ActionType keeps its
 * initial Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using NGSolutionGlobals;
using DialogType = NGSolutionGlobals.GlobalEnumerations.MessageDialogType;

namespace NGDialogs
{
	/// <summary>
	/// A message of the tab, with the buttons its type offers; ActionType tells which one closed
	/// it (Cancel when the window was closed).
	/// </summary>
	public class MessageDialog : DialogWindow
	{
		/// <summary>
		/// Maps each dialog type to its message text. SetMessageDialogType reads it through the
		/// indexer, so a type with no entry here throws KeyNotFoundException rather than showing an
		/// empty message.
		/// </summary>
		private static readonly Dictionary<DialogType, string> Texts = new Dictionary<DialogType, string>
		{
			{ DialogType.ConfigPluginIncompatible, "The scanner's firmware does not match its plug-in." },
			{ DialogType.ConfigPluginUnavailable, "No plug-in is available for this scanner." },
			{ DialogType.ConfigPluginUnknown, "No plug-in knows the scanner model of this configuration." },
			{ DialogType.ConfigScannerUnknown, "The scanner type is unknown." },
			{ DialogType.ConfigurationFileInvalid, "The file is not a valid configuration." },
			{ DialogType.DSL_DownloadCancelledConsistencyCheckFailure, "The download was cancelled: the configuration is outdated." },
			{ DialogType.DSL_DownloadCancelledUnsupportedConfiguration, "The download was cancelled: this configuration version is not supported." },
			{ DialogType.DSL_FirmwareDownload_Bluetooth_Multipoint, "Firmware cannot be downloaded to scanners paired in multipoint mode." },
			{ DialogType.DSL_Main_CheckScanner_DissimilarCordlessScanners, "The selection holds different cordless scanners." },
			{ DialogType.DSL_Main_CheckScanner_DissimilarCordlessScanners_Reading, "The selection holds different cordless scanners; their data cannot be read together." },
			{ DialogType.DSL_Main_Download_NotPossible, "A download is not possible now." },
			{ DialogType.DSL_Main_Failure_Wrong_ScannerSelected, "The selected scanners cannot be used for this." },
			{ DialogType.DSL_Main_Firmware_Download_NotSupported, "The selected scanners do not support a firmware download." },
			{ DialogType.DSL_Main_Firmware_Wrong_ComponentSelectedForSending, "The selection changed; select the scanners again." },
			{ DialogType.DSL_Main_HotSwapInfo, "With hot swap on, the last configuration or firmware job runs again on each new scanner of the same model, so that replacement scanners are set up like the ones they replace." },
			{ DialogType.DSL_Main_No_Cordless_Scanners, "No scanner found? Scan the USB OPOS barcode with the scanner, then refresh the list." },
			{ DialogType.DSL_Main_Offline_Scanner_Registry_Entries_Found, "Many offline scanners are kept; clear the offline list if you no longer need it." },
			{ DialogType.DSL_Main_Restore_Custom_Config, "This configuration holds custom defaults, which replace the scanner's. Load it?" },
			{ DialogType.DSL_Main_Skip_Firmware_Download, "No paired scanner: the firmware download is skipped." },
			{ DialogType.DSL_Main_Warning_Using_Exclusively, "The scanners are used exclusively by this program while it works on them." },
			{ DialogType.DSL_Main_Wrong_ComponentSelected, "Select scanners of one model only to update their firmware." },
			{ DialogType.DSL_Main_Wrong_CordlessScanner, "The paired cordless scanner differs from the configuration's." },
			{ DialogType.DSL_Main_Wrong_ScannerSelected, "The configuration is for another scanner model than the selected ones." },
			{ DialogType.DSL_Miscellaneous_CheckScanner_NoScanner, "No scanner is paired." },
			{ DialogType.Error_DSL_Single_Config_Loading_Missed, "No scanner is paired: the configuration was not loaded." },
			{ DialogType.Error_Unkown, "An error occurred." }
		};

		public MessageDialog()
		{
			Title = "Discovered scanners";
		}

		/// <summary>
		/// Only a button's handler changes this value, so closing the window any other way leaves
		/// it at Cancel.
		/// </summary>
		public GlobalEnumerations.MessageActionType ActionType { get; private set; } = GlobalEnumerations.MessageActionType.Cancel;

		public void SetMessageDialogType(DialogType type)
		{
			// Null data makes Convert.ToString return an empty string, so only the message text is
			// shown, with no blank line after it.
			SetMessageDialogType(type, null);
		}

		/// <summary>
		/// The data, where given, is shown below the text: a file name, an error text, a scanner or
		/// an IncompatiblePluginDialogData.
		/// </summary>
		public void SetMessageDialogType(DialogType type, object data)
		{
			// An RSMScanner is used as it is, and a ScannerEx is unwrapped to its Scanner. Any
			// other data, such as a file name or an error text, leaves scanner null.
			RSMScanner scanner = data as RSMScanner ?? (data as ScannerEx)?.Scanner;
			// For a scanner, the detail is model, serial and firmware, for example "HS-100 F1
			// (HS100-A10)". Any other data becomes its string form.
			string detail = scanner != null ? scanner.Model + " " + scanner.SerialNumber + " (" + scanner.Firmware + ")" : Convert.ToString(data);

			// A blank line separates the detail from the message, and the detail is left out when
			// empty. Wrapping at 420 pixels holds long texts, such as the hot swap explanation, to
			// that width.
			SetBody(new TextBlock { Text = Texts[type] + (string.IsNullOrEmpty(detail) ? "" : "\n\n" + detail), TextWrapping = TextWrapping.Wrap, MaxWidth = 420 });

			// Each button stores its own MessageActionType, so callers tell the choices apart by
			// ActionType and not by caption.
			switch (type)
			{
				case DialogType.DSL_Main_Restore_Custom_Config:
					AddAction("Yes", GlobalEnumerations.MessageActionType.Yes);
					AddAction("No", GlobalEnumerations.MessageActionType.No);
					break;
				case DialogType.DSL_Main_Wrong_CordlessScanner:
					AddAction("Apply to all", GlobalEnumerations.MessageActionType.ApplyToAll);
					AddAction("OK", GlobalEnumerations.MessageActionType.OK);
					break;
				case DialogType.DSL_Main_No_Cordless_Scanners:
					// Here Refresh reports Yes and Close reports Cancel, which is the same value a
					// close of the window itself leaves, so those two outcomes read alike.
					AddAction("Print barcode", GlobalEnumerations.MessageActionType.OpenConfigViaEvsanixUSBOPOS);
					AddAction("Help", GlobalEnumerations.MessageActionType.OpenEvsanixHelpAbout);
					AddAction("Refresh", GlobalEnumerations.MessageActionType.Yes);
					AddAction("Close", GlobalEnumerations.MessageActionType.Cancel);
					break;
				default:
					AddAction("OK", GlobalEnumerations.MessageActionType.OK);
					break;
			}
		}

		/// <summary>
		/// A click first records the action and then closes the window, so ActionType is already
		/// final when the close is observed.
		/// </summary>
		private void AddAction(string caption, GlobalEnumerations.MessageActionType action)
		{
			AddButton(caption, () =>
			{
				ActionType = action;
				Close();
			});
		}
	}
}
