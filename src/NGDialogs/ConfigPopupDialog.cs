/*
 * Fills a DialogWindow for one of two uses: a read-only report with Print and Close, or a list of
 * downloadable firmware versions with OK and Cancel. The caller calls one of the two setup methods
 * before showing the dialog and then reads ReturnDataObject, which only OK with a selected version
 * sets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using NGSolutionGlobals;
using LoadDialogType = NGSolutionGlobals.GlobalEnumerations.LoadDialogType;

namespace NGDialogs
{
	/// <summary>
	/// Shows a report to print, or lets the user choose the firmware to download; the choice is
	/// a FirmwareUpdateItem in ReturnDataObject, null when cancelled.
	/// </summary>
	public class ConfigPopupDialog : DialogWindow
	{
		/// <summary>
		/// Every LoadDialogType has a title here. A type without one makes both setup methods throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<LoadDialogType, string> Titles = new Dictionary<LoadDialogType, string>
		{
			{ LoadDialogType.ReportActivity, "Activity report" },
			{ LoadDialogType.ReportInventory, "Inventory report" },
			{ LoadDialogType.ReportOnlineInventory, "Inventory of online scanners" },
			{ LoadDialogType.ReportOfflineInventory, "Inventory of offline scanners" },
			{ LoadDialogType.ReportUSBOPOSBarcode, "USB OPOS barcode" },
			{ LoadDialogType.LoadFirmware, "Update firmware" },
			{ LoadDialogType.LoadFirmwareMulti, "Update firmware of the selected scanners" }
		};

		private const string USBOPOSInstructions = "To make a scanner that is not found visible to this program:\n" +
			"1. Print this page together with the USB OPOS barcode of the scanner's guide.\n" +
			"2. Scan the USB OPOS barcode with the scanner.\n" +
			"3. Refresh the list of discovered scanners.";

		public object ReturnDataObject { get; private set; }

		public void SetReportDialogDisplayType(LoadDialogType type, string data)
		{
			Title = Titles[type];
			// For the barcode page the data argument is ignored, and the fixed instructions are
			// both shown and printed.
			string text = type == LoadDialogType.ReportUSBOPOSBarcode ? USBOPOSInstructions : data;

			SetBody(new TextBox
			{
				Text = text, IsReadOnly = true, FontFamily = new FontFamily("Consolas"), Width = 640, Height = 360,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Auto, VerticalScrollBarVisibility = ScrollBarVisibility.Auto
			});
			// The lambda captures text, so Print prints exactly what the box shows.
			AddButton("Print", () => Print(text));
			AddButton("Close", Close);
		}

		public void SetDialogDisplayType(LoadDialogType type, RSMScanner scanner, ScannerPlugIn plugIn)
		{
			Title = Titles[type];
			// Only versions marked available with a capability other than None are offered. When a
			// model has none, the list is empty and only Cancel closes the dialog.
			ListBox versions = new ListBox
			{
				ItemsSource = plugIn.ScannerPlugInVersionList.Values.Where(v => v.IsAvailable && v.FirmwareDownloadCapability != GlobalEnumerations.FirmwareDownloadCapabilities.None).ToList(),
				DisplayMemberPath = "FullNameEx", Height = 160
			};
			StackPanel body = new StackPanel { Width = 360 };
			body.Children.Add(new TextBlock { Text = scanner.Model + ", firmware now " + scanner.Firmware + ". Download:" });
			body.Children.Add(versions);
			SetBody(body);

			AddButton("OK", () =>
			{
				ScannerPlugInVersion chosen = versions.SelectedItem as ScannerPlugInVersion;
				// OK with no selection leaves the dialog open and ReturnDataObject null.
				if (chosen != null)
				{
					ReturnDataObject = new FirmwareUpdateItem { Firmware = chosen.Firmware };
					Close();
				}
			});
			AddButton("Cancel", Close);
		}

		private void Print(string text)
		{
			PrintDialog printDialog = new PrintDialog();
			// ShowDialog returns a nullable bool, and only true, the user confirming, prints. The
			// window title becomes the print job's description.
			if (printDialog.ShowDialog() == true)
			{
				FlowDocument document = new FlowDocument(new Paragraph(new Run(text))) { FontFamily = new FontFamily("Consolas"), FontSize = 11 };
				printDialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, Title);
			}
		}
	}
}
