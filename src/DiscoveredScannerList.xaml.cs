/*
 * Hosts the discovered-scanner tab: an online and an offline scanner tree bound to the DSL object
 * held by ApplicationManager, a menu bar, hot-swap controls and an offline-list toggle. The
 * constructor subscribes to menu-bar, online-list and DSL events, then calls InitDSL. The first
 * Loaded event binds the trees, starts an online refresh and opens a session. Menu actions ask DSL
 * to build a DSLScannerJob from the current selection, turn any job error into a modal message
 * dialog, and otherwise hand the job back to DSL to load a configuration or firmware, or cancel
 * it. DSL handlers go through Dispatcher.Invoke, and RemoveEventHandlers must run before the tab
 * is discarded, because DSL outlives this control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;

using NGSolutionGlobals;
using NGApplicationManager;
using NGDialogs;
using System.Threading;
using NGHelp;

namespace NGDiscoveredScannerListContent
{
	public partial class DiscoveredScannerList : UserControl
	{
		#region Variabledeclaration

		/// <summary>
		/// Identifies this tab to the parent NGCustomCloseTabPage when DSL_ExitDSLTab asks it to
		/// close; it stays Guid.Empty until the host assigns TabGUID.
		/// </summary>
		private Guid _tabGUID = System.Guid.Empty;
		
		private List<RSMScanner> _ScannerList = new List<RSMScanner>();
		private FirmwareUpdateItem FirmwareBundle = new FirmwareUpdateItem();
		private BackgroundWorker getScannersAsync = new BackgroundWorker();

        /// <summary>
        /// Guards DiscoveredScannerList_Loaded, because WPF raises Loaded again each time the
        /// control re-enters the visual tree; binding, the first refresh and the session start
        /// happen only once per instance.
        /// </summary>
        private bool _IsInitialized = false;

		/// <summary>
		/// Created fresh by every ucMenuBar_Refresh call and closed from
		/// DSL_DSLAsyncCommandCompleted, which checks IsWaitDialogActive before touching it.
		/// </summary>
		private WaitAnimationDialog waitDialog;

		/// <summary>
		/// Set by ucMenuBar_Refresh while waitDialog is shown; reset when a completion closes it.
		/// </summary>
		private bool IsWaitDialogActive = false;

		#endregion

		public DiscoveredScannerList()
		{
			// Must run first, so that ucMenuBar, ucOnlineList and gdContentFindScannerMulti exist
			// before the next two calls use them.
			InitializeComponent();

			// Also calls DSL.InitDSL after subscribing, so events raised during DSL initialisation
			// already reach this control.
			GenerateEventHandlers();
            
            ShowOfflineList();
		}

        // Start with the offline list visible and the hide button shown
        private void ShowOfflineList()
        {
            // Row 4 is the row btnShowOfflineList_Click collapses; starting at Auto height with
            // the hide text keeps the button label in step with the row's state.
            gdContentFindScannerMulti.RowDefinitions[4].Height = System.Windows.GridLength.Auto;
            btnShowOfflineList.Content = NGDiscoveredScannerListContent.Properties.NGDiscoveredScannerListContentRes.HideOfflineScanner_Message;
        }

        #region EventHandling

        /// <summary>
        /// Where the menu bar and the online list raise the same action, both events share one
        /// handler; for example, both LoadConfiguration events go to ucMenuBar_LoadConfiguration,
        /// so either entry point behaves the same. Every subscription here is mirrored in
        /// RemoveEventHandlers, and a new one must be added there too.
        /// </summary>
        private void GenerateEventHandlers()
        {
			this.ucMenuBar.LoadConfiguration += new DiscoveredScannerListMenu.LoadConfigurationDelegate(ucMenuBar_LoadConfiguration);
			this.ucMenuBar.UpdateFirmware += new DiscoveredScannerListMenu.UpdateFirmwareDelegate(ucMenuBar_UpdateFirmware);
			this.ucMenuBar.PrintActivityReport += new DiscoveredScannerListMenu.PrintActivityReportDelegate(ucMenuBar_PrintActivityReport);
			this.ucMenuBar.PrintInventoryReport += new DiscoveredScannerListMenu.PrintInventoryReportDelegate(ucMenuBar_PrintInventoryReport);
            this.ucMenuBar.PrintInventoryReportOnline += new DiscoveredScannerListMenu.PrintInventoryReportOnlineDelegate(ucMenuBar_PrintInventoryReportOnline);
            this.ucMenuBar.PrintInventoryReportOffline += new DiscoveredScannerListMenu.PrintInventoryReportOfflineDelegate(ucMenuBar_PrintInventoryReportOffline);
            this.ucMenuBar.Refresh += new DiscoveredScannerListMenu.RefreshDelegate(ucMenuBar_Refresh);
			this.ucMenuBar.FlashAll += new DiscoveredScannerListMenu.FlashAllDelegate(ucMenuBar_FlashAll);
			this.ucMenuBar.StopFlash += new DiscoveredScannerListMenu.StopFlashDelegate(ucMenuBar_StopFlash);

			this.ucOnlineList.LoadConfiguration += new OnlineList.LoadConfigurationDelegate(ucMenuBar_LoadConfiguration);
			this.ucOnlineList.UpdateFirmware += new OnlineList.UpdateFirmwareDelegate(ucMenuBar_UpdateFirmware);
			this.ucOnlineList.Refresh += new OnlineList.RefreshDelegate(ucMenuBar_Refresh);
			this.ucOnlineList.FlashBeep += new OnlineList.FlashBeepDelegate(ucOnlineList_FlashBeep);
			this.ucOnlineList.StopFlashBeep += new OnlineList.StopFlashBeepDelegate(ucOnlineList_StopFlashBeep);
			this.ucOnlineList.TVSelectionChanged += new OnlineList.TreeViewSelectionChanged(ucOnlineList_TVSelectionChanged);
			this.ucOnlineList.NoTreeViewItemInSelection += new OnlineList.NoTreeViewItemSelected(ucOnlineList_NoTreeViewItemInSelection);
			this.ucOnlineList.CancelUpdateFirmware += new OnlineList.CancelUpdateFirmwareDelegate(ucOnlineList_CancelUpdateFirmware);

			this.Loaded += DiscoveredScannerList_Loaded;

			// DSL belongs to ApplicationManager rather than to this control, so these handlers
			// stay attached, and keep this instance reachable, until RemoveEventHandlers detaches
			// them.
			ApplicationManager.GetManager().DSL.DSLAsyncCommandCompleted += DSL_DSLAsyncCommandCompleted;
            ApplicationManager.GetManager().DSL.SlowProcessStarted += DSLManager_SlowProcessStarted;
            ApplicationManager.GetManager().DSL.SlowProcessFinishied += DSLManager_SlowProcessFinishied;
            ApplicationManager.GetManager().DSL.RaiseExitDSLTab += DSL_ExitDSLTab;
            ApplicationManager.GetManager().DSL.RaiseExcessRegistryEntryWarning += DSL_ResgistryCleanUp;

            // Called only after all DSL subscriptions are in place, so none of its events are
            // missed.
            ApplicationManager.GetManager().DSL.InitDSL();
		}

        void DSLManager_SlowProcessFinishied(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the action synchronously on this control's thread, so the
            // raising thread waits until the cursor is changed; Mouse.OverrideCursor belongs to
            // the UI thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// Sets an application-wide wait cursor that stays until SlowProcessFinishied,
        /// DSL_ExitDSLTab or ShowOutdatedConfigError sets Arrow again.
        /// </summary>
        void DSLManager_SlowProcessStarted(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }));
        }

		/// <summary>
		/// Each -= builds a new delegate, which still removes the earlier subscription because
		/// delegates compare equal by target and method. This runs from DSL_ExitDSLTab and from the
		/// public RemoveDSLHandlers.
		/// </summary>
		private void RemoveEventHandlers()
		{
			this.ucMenuBar.LoadConfiguration -= new DiscoveredScannerListMenu.LoadConfigurationDelegate(ucMenuBar_LoadConfiguration);
			this.ucMenuBar.UpdateFirmware -= new DiscoveredScannerListMenu.UpdateFirmwareDelegate(ucMenuBar_UpdateFirmware);
			this.ucMenuBar.PrintActivityReport -= new DiscoveredScannerListMenu.PrintActivityReportDelegate(ucMenuBar_PrintActivityReport);
			this.ucMenuBar.PrintInventoryReport -= new DiscoveredScannerListMenu.PrintInventoryReportDelegate(ucMenuBar_PrintInventoryReport);
            this.ucMenuBar.PrintInventoryReportOnline -= new DiscoveredScannerListMenu.PrintInventoryReportOnlineDelegate(ucMenuBar_PrintInventoryReportOnline);
            this.ucMenuBar.PrintInventoryReportOffline -= new DiscoveredScannerListMenu.PrintInventoryReportOfflineDelegate(ucMenuBar_PrintInventoryReportOffline);
            this.ucMenuBar.Refresh -= new DiscoveredScannerListMenu.RefreshDelegate(ucMenuBar_Refresh);
			this.ucMenuBar.FlashAll -= new DiscoveredScannerListMenu.FlashAllDelegate(ucMenuBar_FlashAll);
			this.ucMenuBar.StopFlash -= new DiscoveredScannerListMenu.StopFlashDelegate(ucMenuBar_StopFlash);

			this.ucOnlineList.LoadConfiguration -= new OnlineList.LoadConfigurationDelegate(ucMenuBar_LoadConfiguration);
			this.ucOnlineList.UpdateFirmware -= new OnlineList.UpdateFirmwareDelegate(ucMenuBar_UpdateFirmware);
			this.ucOnlineList.Refresh -= new OnlineList.RefreshDelegate(ucMenuBar_Refresh);
			this.ucOnlineList.FlashBeep -= new OnlineList.FlashBeepDelegate(ucOnlineList_FlashBeep);
			this.ucOnlineList.StopFlashBeep -= new OnlineList.StopFlashBeepDelegate(ucOnlineList_StopFlashBeep);
			this.ucOnlineList.TVSelectionChanged -= new OnlineList.TreeViewSelectionChanged(ucOnlineList_TVSelectionChanged);
			this.ucOnlineList.NoTreeViewItemInSelection -= new OnlineList.NoTreeViewItemSelected(ucOnlineList_NoTreeViewItemInSelection);
			this.ucOnlineList.CancelUpdateFirmware -= new OnlineList.CancelUpdateFirmwareDelegate(ucOnlineList_CancelUpdateFirmware);

			this.Loaded -= DiscoveredScannerList_Loaded;

			ApplicationManager.GetManager().DSL.DSLAsyncCommandCompleted -= DSL_DSLAsyncCommandCompleted;
            ApplicationManager.GetManager().DSL.SlowProcessStarted -= DSLManager_SlowProcessStarted;
            ApplicationManager.GetManager().DSL.SlowProcessFinishied -= DSLManager_SlowProcessFinishied;
            ApplicationManager.GetManager().DSL.RaiseExitDSLTab -= DSL_ExitDSLTab;
            ApplicationManager.GetManager().DSL.RaiseExcessRegistryEntryWarning -= DSL_ResgistryCleanUp;
		}

		/// <summary>
		/// If there is no item selected, all menu options will be disabled
		/// </summary>
		private void ucOnlineList_NoTreeViewItemInSelection()
		{
			//In case something went wrong with the collapsing, deselect all TreeViewItems in the tree
			this.ucOnlineList.DeselectAllTreeViewItems();
			// With no tree item selected, neither the configuration menu nor the firmware menu may
			// be used.
			SetLoadconfigFWUpdateEnability(false, false);
		}

		private void DSL_ResgistryCleanUp(object sender, EventArgs e)
		{
			// ShowDialog inside a synchronous Invoke keeps the thread that raised
			// RaiseExcessRegistryEntryWarning blocked until the user dismisses the dialog.
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				MessageDialog dlg = new MessageDialog();
				dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Offline_Scanner_Registry_Entries_Found);
                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                dlg.ShowDialog();
				
			}));
		}

		void DSL_ExitDSLTab(object sender, EventArgs e)
		{
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				// Handlers are detached before the close request, so no DSL event reaches this
				// control while its tab is being removed.
				this.RemoveEventHandlers();

				Grid parent = this.Parent as Grid;

				// A close is requested only when the visual parent is a Grid inside an
				// NGCustomCloseTabPage; in any other layout the handlers are still detached and
				// the cursor is still reset, but the tab stays open.
				if (parent != null)
				{
					NGCustomControls.NGCustomCloseTabPage page = parent.Parent as NGCustomControls.NGCustomCloseTabPage;

					if (page != null)
					{
						page.CallTabCloseRequestedEvent(this.TabGUID);
					}
				}

				// Runs whether or not a page was found, clearing any wait cursor left by
				// SlowProcessStarted.
				Mouse.OverrideCursor = Cursors.Arrow;
			}));
		}

		private void DiscoveredScannerList_Loaded(object sender, RoutedEventArgs e)
		{
			// Steps run in order: bind the trees to DSL data, start an online refresh, then start
			// the session.
			if (!this._IsInitialized)
			{
				this._IsInitialized = true;
				this.InitDSLData();

				// Unlike ucMenuBar_Refresh, no wait dialog or busy animation is started here;
				// IsWaitDialogActive stays false, so DSL_DSLAsyncCommandCompleted will not try to
				// close waitDialog for this refresh.
				ApplicationManager.GetManager().DSL.RefreshOnlineScannerListAsync(true);
                // Start core session 
                ApplicationManager.GetManager().DSL.InitSession();
			}
		}

		private void DSL_DSLAsyncCommandCompleted(object sender, EventArgs e)
		{
			// The flag is read on the raising thread; the close and the reset then happen together
			// on the UI thread. Closing the dialog ends the blocking ShowDialog call in
			// ucMenuBar_Refresh.
			if (IsWaitDialogActive)
			{
				// DispatcherPriority.Send is the highest priority, so the close runs ahead of
				// other queued UI work.
				this.Dispatcher.Invoke(DispatcherPriority.Send, 
					new Action(() => 
					{
						waitDialog.Close();
						IsWaitDialogActive = false;
					}));
			}

			// The busy indicator is stopped on every completion, whether or not a wait dialog was
			// open.
			this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => 
			{ 
				ucBusyIndicator.StopAnimation(); 
			}));

		}

		#endregion

		#region TreeViewHandling

		private void InitDSLData()
		{
            // DSL receives the online tree's dispatcher before either tree is bound to its
            // collections.
            ApplicationManager.GetManager().DSL.SetDispatcher(this.ucOnlineList.treeView1.Dispatcher);

            // Bindings inside the grid resolve against the DSL object itself.
            this.gdContentFindScannerMulti.DataContext = ApplicationManager.GetManager().DSL;
            
            this.SetOnlineListView();
            this.SetOfflineListView();
		}

        public void SetOnlineListView()
        {
            // Called from InitDSLData and public, so a host can rebind the online tree to DSL's
            // current OnlineScannerTree.
            this.ucOnlineList.treeView1.ItemsSource = ApplicationManager.GetManager().DSL.OnlineScannerTree;
        }

        public void SetOfflineListView()
        {
            this.ucOfflineList.treeView1.ItemsSource = ApplicationManager.GetManager().DSL.OfflineScannerTree;
        }

		#endregion

		#region ErrorDialogs

		/// <summary>
		/// Shows only the last backslash-separated part of the path; for example,
		/// "C:\cfg\store.xml" splits into "C:", "cfg" and "store.xml", and "store.xml" is passed to
		/// the ConfigurationFileInvalid dialog. A null filename gives an empty name.
		/// </summary>
		private void ShowInvalidConfiguratinError(string filename)
		{
			string name = string.Empty;

			if (filename != null && filename.Contains("\\"))
			{
				string[] pathParts = filename.Split('\\');

				if (pathParts.Length > 0)
				{
					name = pathParts[pathParts.Length - 1];
				}
			}
			else
			{
				name = "";
			}

			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigurationFileInvalid, name);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            dlg.ShowDialog();
		}

		private void ShowConfigurationPluginNotFoundError(string filename)
		{
			string name = string.Empty;
			// There is no backslash check here: Split always returns at least one element, so a
			// name without a backslash is passed whole. The filename must not be null.
			string[] pathParts = filename.Split('\\');

			if (pathParts.Length > 0)
			{
				name = pathParts[pathParts.Length - 1];
			}

			MessageDialog dlg = new MessageDialog();

            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigPluginUnknown, name);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            dlg.ShowDialog();
		}

		#endregion

		#region Menue Option Methods

		void ucOnlineList_CancelUpdateFirmware(ScannerEx scanner)
		{
			ApplicationManager.GetManager().DSL.CancelFirmwareUpdate(scanner);
		}

		/// <summary>
		/// Handles the upload of the firmware.
		/// Calls all methods of the DSLManager for preparing the data, shows error dialogs if 
		/// something needs to be fixed, sets the firmware path and then
		/// starts the jobs.
		/// </summary>
		private void ucMenuBar_UpdateFirmware()
		{
            // The job is built from the online list's current selection. An error job never
            // reaches SelectFirmware.
            DSLScannerJob scannerJob = ApplicationManager.GetManager().DSL.CheckScannerListAndCreateJobForFWDownload(this.ucOnlineList.SelectedItems);

            if (scannerJob.IsError)
            {
                switch (scannerJob.ErrorType)
                {
                    case GlobalEnumerations.DSLScannerJobErrorTypes.NoPlugInAvailable:
                        // NoPlugInAvailable is the only error passed the job's RSMScannerObject,
                        // which ShowMessageDialog needs for the ConfigPluginUnavailable dialog.
                        // Other errors get null, so cases that test their data show no dialog from
                        // here.
                        ShowMessageDialog(scannerJob.ErrorType, scannerJob.RSMScannerObject);
                        break;

                    default:
                        ShowMessageDialog(scannerJob.ErrorType, null);
                        break;
                }
                return;
            }

			// AutoPushScannerUpgrade returns at once unless hot swap is on and DSL still holds a
			// SwapJob.
			SelectFirmware(scannerJob);
			AutoPushScannerUpgrade();
		}

		private void SelectFirmware(DSLScannerJob scannerJob)
		{
			// Taken from the job rather than the live selection; after the modal dialog closes it
			// is compared with ucOnlineList.SelectedItems.Count.
			int scannerCount = scannerJob.TargetScannerList.Count;

			// If no version in the job's plug-in offers bundle download, the user gets an error
			// instead of a file dialog, and the job is cancelled.
			if (SupportsFirmwareDownload(scannerJob.ScannerPlugInObject))
			{
				ConfigPopupDialog dlg = new ConfigPopupDialog();

                // The multi-scanner variant of the load dialog is used when the job targets
                // several scanners.
                dlg.SetDialogDisplayType(scannerJob.IsMultipleScanners ? GlobalEnumerations.LoadDialogType.LoadFirmwareMulti : GlobalEnumerations.LoadDialogType.LoadFirmware, 
                                            scannerJob.RSMScannerObject, scannerJob.ScannerPlugInObject);

                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
				dlg.ShowDialog();
				
				// in multi dialog, after clicking cancel dialog return is null.
				if (scannerCount > 0)
				{
                    // A firmware choice only counts when the returned object's full type name ends
                    // in FirmwareUpdateItem. Example: the job targets 3 scanners but only 2 are
                    // still selected; the user picks a file, so a selection error is shown and the
                    // job is cancelled instead of updated.
                    if (scannerCount > this.ucOnlineList.SelectedItems.Count &&
                        dlg.ReturnDataObject != null && dlg.ReturnDataObject.GetType().ToString().EndsWith("FirmwareUpdateItem"))
					{
						ShowScannerSelectionError();

						ApplicationManager.GetManager().DSL.CancelJob(scannerJob);
					}
                    else if (dlg.ReturnDataObject != null && dlg.ReturnDataObject.GetType().ToString().EndsWith("FirmwareUpdateItem"))
					{
						// The counts match, so the hot-swap "first" flag is cleared before the
						// update starts, as the other scanner actions do.
						ucOnlineList.SetHotSwapModeIsFirstOn(false);

						FirmwareUpdateItem fwFile = dlg.ReturnDataObject as FirmwareUpdateItem;

						ApplicationManager.GetManager().DSL.UpdateFirmware(scannerJob, fwFile);
					}
                    else // This clause runs when the user clicks on "cancel" or X.
					{
						ApplicationManager.GetManager().DSL.CancelJob(scannerJob);
					}
				}
                else
                {
                    // With no target scanners, a chosen firmware file only produces the selection
                    // error. The job is cancelled whether the user chose a file or dismissed the
                    // dialog.
                    if (dlg.ReturnDataObject != null && dlg.ReturnDataObject.GetType().ToString().EndsWith("FirmwareUpdateItem"))
                    {
                        ShowScannerSelectionError();
                    }
                    ApplicationManager.GetManager().DSL.CancelJob(scannerJob); // cancel startloading dlg
                }
			}
			else
			{
				ShowFirmwareDownloadNotSupportedError();
				ApplicationManager.GetManager().DSL.CancelJob(scannerJob);
			}
		}

		/// <summary>
		/// This overload takes a MessageDialogType and shows it directly.
		/// ucMenuBar_LoadConfiguration uses it for outcomes that have no case in the job-error
		/// overload below, such as ConfigScannerUnknown.
		/// </summary>
		private void ShowMessageDialog(GlobalEnumerations.MessageDialogType messageDialogType, object obj)
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(messageDialogType, obj);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		/// <summary>
		/// Maps a job error to its dialog. It returns OK except for
		/// WrongCordlessScannerPairedForConfigLoad, whose dialog answer the caller uses to decide
		/// ApplyToAll. Error types with no case here, such as UnknownScannerTypes, show nothing and
		/// return OK.
		/// </summary>
		private GlobalEnumerations.MessageActionType ShowMessageDialog(GlobalEnumerations.DSLScannerJobErrorTypes DialogType, object DialogData)
		{
			GlobalEnumerations.MessageActionType actionType = GlobalEnumerations.MessageActionType.OK;

			switch (DialogType)
			{

				case GlobalEnumerations.DSLScannerJobErrorTypes.OutdatedConfiguration:
					this.ShowOutdatedConfigError();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.SelectionContainsDissimilarCordlessScanners:
					this.ShowDissimilarCordlessScannersMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.NoCordlessScannerPaired:
					this.ShowNoScannerPairedMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.ReadConfigurationDissimilarScanner:
					this.ShowDissimilarCordlessScannersMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.WrongCordlessScannerPairedForConfigLoad:
					actionType = this.ShowIdenticalCordlessMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.InvalidFile:
					this.ShowDSLGenericError(GlobalEnumerations.RSMErrorMessageText["FileNotFound"]);
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleConfiguration:
					// IncompatibleConfiguration, PluginNotFound, MultipleToOneDownload and
					// NoPlugInAvailable show their dialog only when DialogData is given; with null
					// they show nothing.
					if (DialogData != null)
					{
						this.ShowInvalidConfiguratinError(DialogData as string);
					}
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleScannerSelection:
					this.ShowIncompatibleScannerSelectionForConfigMessage(DialogData as string);
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.WrongFirmwareDownloadScannerType:
					this.ShowWrongComponentSelectedMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.NoCordlessScannerPairedForConfigLoad:
					this.ShowOpenConfigNoScannerPairedMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.PluginNotFound:
					if (DialogData != null)
					{
						this.ShowConfigurationPluginNotFoundError(DialogData as string);
					}
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.MultipleToOneDownload:
					if (DialogData != null)
					{
						this.ShowOtherMatchingPluginAvailableMessage(DialogData as RSMScanner);
					}
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.ExclusionWarning:
					this.ShowExclusivityWarning();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.BluetoothMultipointDownload:
					this.ShowFWBluetoothMultipointMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.NoCordlessScannerPairedForFirmwareDownload:
					this.ShowFirmwareDownloadNoPairedScannerError();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.FirmwareDownloadRestriction:
					this.ShowFirmwareDownloadRestrictionWarning();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleRSMPluginExist:
					this.ShowIncompatibleScannerSelectionMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.NoPlugInAvailable:
					if (DialogData != null)
					{
						ShowNoPlugInAvailable(DialogData as RSMScanner);
					}
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.FirmwareDownloadNotSupported:
					this.ShowFirmwareDownloadNotSupportedError();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.SelectionNotWorkingForSpecificOption:
					this.ShowDSLGenericError(GlobalEnumerations.RSMErrorMessageText["UnknownErrorOccurred"]);
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.BundleSentToDiffScanners:
					this.ShowDissimilarCordlessScannersReadMessage();
					break;

				case GlobalEnumerations.DSLScannerJobErrorTypes.BundleSentToMoreScanners:
					this.ShowDissimilarCordlessScannersReadMessage();
					break;
			}

			return actionType;
		}

		private void ShowFirmwareDownloadRestrictionWarning()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Download_NotPossible);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowFirmwareDownloadNotSupportedError()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Firmware_Download_NotSupported);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowFirmwareDownloadNoPairedScannerError()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Skip_Firmware_Download);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowScannerSelectionError()
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Firmware_Wrong_ComponentSelectedForSending);            
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowNoPlugInAvailable(RSMScanner scanner)
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigPluginUnavailable, scanner);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		/// <summary>
		/// Returns the user's choice; in ucMenuBar_LoadConfiguration only Yes lets a custom
		/// configuration load, and anything else cancels the job.
		/// </summary>
		private GlobalEnumerations.MessageActionType ShowCustomDefaultsWarning(ScannerEx Scanner)
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Restore_Custom_Config, Scanner);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();

			return dlg.ActionType;
		}

		private void ShowExclusivityWarning()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Warning_Using_Exclusively);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowWhatIsHotSwap()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_HotSwapInfo);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowDSLNoScannerFound()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_No_Cordless_Scanners);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();

			// The dialog's answer picks the follow-up: print the USB OPOS barcode report, open
			// help, or, on Yes, run a refresh, which opens its own modal wait dialog. Any other
			// answer does nothing.
			if (dlg.ActionType == GlobalEnumerations.MessageActionType.OpenConfigViaEvsanixUSBOPOS)
			{
				PrintUSBOPOSBarcode();
			}
            else if (dlg.ActionType == GlobalEnumerations.MessageActionType.OpenEvsanixHelpAbout)
			{
				NGHelpProvider.ShowMainHelpAbout();
			}
			else if (dlg.ActionType == GlobalEnumerations.MessageActionType.Yes)
			{
				ucMenuBar_Refresh();
			}
		}

		private void ShowOutdatedConfigError()
		{
			// Forces the arrow cursor before the modal dialog, overriding a wait cursor from
			// SlowProcessStarted, and leaves it as Arrow afterwards.
			Mouse.OverrideCursor = Cursors.Arrow;
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_DownloadCancelledConsistencyCheckFailure);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowDissimilarCordlessScannersMessage()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_CheckScanner_DissimilarCordlessScanners);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowDissimilarCordlessScannersReadMessage()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_CheckScanner_DissimilarCordlessScanners_Reading);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowNoScannerPairedMessage()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Miscellaneous_CheckScanner_NoScanner);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private GlobalEnumerations.MessageActionType ShowIdenticalCordlessMessage()
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Wrong_CordlessScanner);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();

			return dlg.ActionType;
		}

		private void ShowWrongComponentSelectedMessage()
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Wrong_ComponentSelected);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowFWBluetoothMultipointMessage()
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_FirmwareDownload_Bluetooth_Multipoint);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowDSLGenericError(string ErrorText)
		{
			MessageDialog dlg = new MessageDialog();
			dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.Error_Unkown, ErrorText);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowIncompatibleScannerSelectionMessage()
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Failure_Wrong_ScannerSelected);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowIncompatibleScannerSelectionForConfigMessage(string filename)
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.DSL_Main_Wrong_ScannerSelected);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

		private void ShowOtherMatchingPluginAvailableMessage(RSMScanner scanner)
		{
			MessageDialog dlg = new MessageDialog();
			// Builds the dialog data from the scanner's own firmware and its LatestPlugIn's
			// firmware, including their comparison, so scanner.LatestPlugIn must be set.
			IncompatiblePluginDialogData data = new IncompatiblePluginDialogData(ApplicationManager.GetManager().CompareFirmware(scanner.Firmware, scanner.LatestPlugIn.Firmware), scanner.Model, scanner.LatestPlugIn.FullNameEx, scanner.Firmware, scanner.LatestPlugIn.Firmware);
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.ConfigPluginIncompatible, data);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}
		
		private void ShowOpenConfigNoScannerPairedMessage()
		{
			MessageDialog dlg = new MessageDialog();
            dlg.SetMessageDialogType(GlobalEnumerations.MessageDialogType.Error_DSL_Single_Config_Loading_Missed);
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
			dlg.ShowDialog();
		}

        /// <summary>
        /// Returns true when any version in the plug-in's version list has Bundle or SBundle
        /// capability; an empty version list gives false. CheckFirwareDownloadCapability applies
        /// the same test to a single version.
        /// </summary>
        private bool SupportsFirmwareDownload(ScannerPlugIn plugin)
        {
            return plugin.ScannerPlugInVersionList.Values.Any(item => (item.FirmwareDownloadCapability == GlobalEnumerations.FirmwareDownloadCapabilities.Bundle
                                                                                                       || item.FirmwareDownloadCapability == GlobalEnumerations.FirmwareDownloadCapabilities.SBundle));
    
		}


		#endregion

		#region MenuOptionEvents

		/// <summary>
		/// Handles the loading of the configuration.
		/// Calls all methods of the DSLManager for preparing the data, shows error dialogs if 
		/// something needs to be fixed, sets the configuration path and then
		/// starts the jobs.
		/// </summary>
		private void ucMenuBar_LoadConfiguration()
		{
            // Snapshot taken before hot-swap widening can change the selection, so the original
            // items can be put back if the widened selection turns out empty.
            Collection<ScannerEx> previousSelection = new Collection<ScannerEx>(this.ucOnlineList.SelectedItems.ToList<ScannerEx>());

		    ObservableCollection<ScannerEx> restoredSelection = new ObservableCollection<ScannerEx>();

			// With nothing selected, the method returns before any file dialog opens.
			if (ucOnlineList.SelectedItems.Count == 0) // sometimes critical Execution error if call hotswap with out selection
			{
				return;
			}

			if (ucOnlineList.SelectedItems.Count != 0)
			{
				// The start location and file filter come from the settings nodes. A null result
				// means the user cancelled, and only the first returned path is used below.
				string[] configfile = NGSolutionGlobals.NGCommonDialogs.OpenConfiguration(
					ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/location"),
                    ApplicationManager.GetManager().Resources.GetSettingNode("/appconfig/settings/file/configuration/filter"),
					false);

				if (configfile == null)
				{
					return;
				}

				// In hot-swap mode the selection is widened to all similar items before the job is
				// built, so the configuration goes to every matching scanner.
				if (this.ucOnlineList.IsHotSwapOn)
				{
                    this.ucOnlineList.SelectAllSimilarTreeViewItems();

                    if (ucOnlineList.SelectedItems.Count == 0) // sometimes critical Execution error if call hotswap with out selection
                    {
                        foreach (ScannerEx scanner in previousSelection)
                        {
                            restoredSelection.Add(scanner);
                        }

                        // If widening left nothing selected, the earlier items are restored, so
                        // the job below still has a selection to work on.
                        ucOnlineList.SelectedItems = restoredSelection;
                    }
				}

				// Built against the possibly widened selection and the chosen file.
				DSLScannerJob scannerJob = ApplicationManager.GetManager().DSL.CheckScannerListAndCreateJobForConfigLoad(this.ucOnlineList.SelectedItems, configfile[0]);

				if (scannerJob.IsError)
				{
					switch (scannerJob.ErrorType)
					{
						// MultipleToOneDownload goes on to the load with no dialog.
						// WrongCordlessScannerPairedForConfigLoad also goes on, setting
						// LoadToAllChildren only when the user answers ApplyToAll. Every other
						// error shows a dialog and returns.
						case GlobalEnumerations.DSLScannerJobErrorTypes.MultipleToOneDownload:
							break;
						case GlobalEnumerations.DSLScannerJobErrorTypes.WrongCordlessScannerPairedForConfigLoad:
							if (this.ShowMessageDialog(scannerJob.ErrorType, null) == GlobalEnumerations.MessageActionType.ApplyToAll)
							{
								scannerJob.LoadToAllChildren = true;
							}
							break;

						case GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleConfiguration:
							this.ShowMessageDialog(scannerJob.ErrorType, configfile[0]);
							return;

						case GlobalEnumerations.DSLScannerJobErrorTypes.PluginNotFound:
							this.ShowMessageDialog(scannerJob.ErrorType, configfile[0]);
							return;

						case GlobalEnumerations.DSLScannerJobErrorTypes.OutdatedConfiguration:
							this.ShowMessageDialog(scannerJob.ErrorType, null);
							return;

						case GlobalEnumerations.DSLScannerJobErrorTypes.IncompatibleScannerSelection:
							string filename = string.Empty;

							// Reduces the path to its last part for the dialog; for example,
							// "D:\configs\lane1.xml" gives "lane1.xml".
							if (configfile[0].Contains('\\'))
							{
								string[] pathParts = configfile[0].Split('\\');

								if (pathParts.Length > 0)
								{
									filename = pathParts[pathParts.Length - 1];
								}
							}
							this.ShowMessageDialog(scannerJob.ErrorType, filename);
							return;

						case GlobalEnumerations.DSLScannerJobErrorTypes.UnknownScannerTypes:
							this.ShowMessageDialog(GlobalEnumerations.MessageDialogType.ConfigScannerUnknown, null);
							return;

						case GlobalEnumerations.DSLScannerJobErrorTypes.UnsupportedConfigurationVersion:
							this.ShowMessageDialog(GlobalEnumerations.MessageDialogType.DSL_DownloadCancelledUnsupportedConfiguration, null);
							return;

						default:
							this.ShowMessageDialog(scannerJob.ErrorType, null);
							return;
					}
				}

				if (configfile.Length > 0)
				{
					bool IsCustom = false;
					// IsCustomConfiguration reports through its return code whether the file could
					// be read, and through IsCustom whether it is custom. Only FileOK continues to
					// a load.
					GlobalEnumerations.IOReturnCodes retcode = ApplicationManager.GetManager().DSL.IsCustomConfiguration(configfile[0], out IsCustom);

					if (retcode == GlobalEnumerations.IOReturnCodes.FileOK)
					{
						if (IsCustom)
						{
							// A custom configuration needs confirmation, asked once for the first
							// selected scanner. Yes loads with the custom flag true; any other
							// answer cancels the job.
							if (this.ShowCustomDefaultsWarning(this.ucOnlineList.SelectedItems[0]) == GlobalEnumerations.MessageActionType.Yes)
							{
								ApplicationManager.GetManager().DSL.LoadConfiguration(configfile[0], scannerJob, true);
							}
							else
							{
								ApplicationManager.GetManager().DSL.CancelJob(scannerJob);
							}
						}
						else
						{
							ApplicationManager.GetManager().DSL.LoadConfiguration(configfile[0], scannerJob, false);
						}
					}
					else
					{
						// The job is cancelled before the error dialog, so it does not stay
						// pending while the modal dialog is open.
						ApplicationManager.GetManager().DSL.CancelJob(scannerJob);
						this.ShowInvalidConfiguratinError(configfile[0]);
					}

					// Reached after a load, a cancelled custom load or a file error; in each case
					// hot swap stops counting as being in its first pass.
					ucOnlineList.SetHotSwapModeIsFirstOn(false);
				}
			}
		}

		private void ucMenuBar_PrintActivityReport()
		{
				ConfigPopupDialog dlg = new ConfigPopupDialog();
				// Each report handler gets its data from DSL when it runs and shows it in a modal
				// ConfigPopupDialog of the matching report type; this one covers activity.
				dlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.ReportActivity, ApplicationManager.GetManager().DSL.GetActivityData());
                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
				dlg.ShowDialog();
		}

        private void ucMenuBar_PrintInventoryReportOnline()
        {
                ConfigPopupDialog dlg = new ConfigPopupDialog();
                dlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.ReportOnlineInventory, ApplicationManager.GetManager().DSL.GetOnlineInventoryData());
                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
                dlg.ShowDialog();
        }

        private void ucMenuBar_PrintInventoryReportOffline()
        {
            ConfigPopupDialog dlg = new ConfigPopupDialog();
            dlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.ReportOfflineInventory, ApplicationManager.GetManager().DSL.GetOfflineInventoryData());
            dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
            dlg.ShowDialog();
        }

		private void ucMenuBar_PrintInventoryReport()
		{
				ConfigPopupDialog dlg = new ConfigPopupDialog();
				dlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.ReportInventory, ApplicationManager.GetManager().DSL.GetAllInventoryData());
                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
				dlg.ShowDialog();
		}

		/// <summary>
		/// The modal wait dialog blocks here until DSL_DSLAsyncCommandCompleted closes it.
		/// IsWaitDialogActive and waitDialog are set before the refresh starts, so a completion
		/// that arrives early still finds the dialog to close.
		/// </summary>
		private void ucMenuBar_Refresh()
		{
				// DSL_DSLAsyncCommandCompleted stops this animation. The wait cursor set next is
				// not reset by that handler; it returns to Arrow through SlowProcessFinishied,
				// DSL_ExitDSLTab or ShowOutdatedConfigError.
				ucBusyIndicator.StartAnimation();
				
				Mouse.OverrideCursor = Cursors.Wait;
				
				this.IsWaitDialogActive = true;

                waitDialog = new WaitAnimationDialog();

                waitDialog.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
				// The refresh must start before ShowDialog, because ShowDialog blocks until the
				// dialog is closed; started afterwards, it would only begin once the dialog had
				// already gone.
				ApplicationManager.GetManager().DSL.RefreshOnlineScannerListAsync();
                waitDialog.ShowDialog();
		}

		private void ucMenuBar_FlashAll()
		{
				ApplicationManager.GetManager().DSL.FlashAllScanners();
		}

		private void ucMenuBar_StopFlash()
		{
				ApplicationManager.GetManager().DSL.StopFlashAll();
		}

		private void ucOnlineList_FlashBeep()
		{
				// Clearing the "first" flag means that, in hot-swap mode, the next selection
				// change disables the configuration and firmware menus until hot swap is switched
				// on again.
				ucOnlineList.SetHotSwapModeIsFirstOn(false);
                ApplicationManager.GetManager().DSL.FlashBeepSelectedScanners(this.ucOnlineList.SelectedItems);
		}

		private void ucOnlineList_StopFlashBeep()
		{
				ucOnlineList.SetHotSwapModeIsFirstOn(false);
                ApplicationManager.GetManager().DSL.StopFlashBeepSelectedScanners(this.ucOnlineList.SelectedItems);
		}

		private void ucOnlineList_TVSelectionChanged()
		{
			// Outside hot swap, or during its first pass, the menus follow the selected scanners;
			// later in hot swap, or with nothing selected, both stay disabled. Example: hot swap
			// on after FlashBeep cleared the "first" flag gives both menus off.
			if (this.ucOnlineList.SelectedItems.Count > 0)
			{
				if (!this.ucOnlineList.IsHotSwapOn)
				{
					SetMenuOptionActivation();
				}
				else if (ucOnlineList.IsHotSwapOn && ucOnlineList.IsHotSwapOnFirst)
				{
					SetMenuOptionActivation();
				}
				else
				{
					SetLoadconfigFWUpdateEnability(false, false);
				}
			}
			else
			{
				SetLoadconfigFWUpdateEnability(false, false);
			}
		}

		/// <summary>
		/// Both menus start enabled; any busy scanner disables both, and any scanner whose plug-in
		/// cannot download firmware disables the firmware menu.
		/// </summary>
		private void SetMenuOptionActivation()
		{
				// Both menus start enabled. The loop can only disable:
				// CheckFirwareDownloadCapability carries over the firmware menu's current state,
				// so once one scanner turns firmware off, a later capable scanner does not turn it
				// back on. Example: three scanners where the second's plug-in lacks bundle
				// capability leave configuration on and firmware off. The first busy scanner ends
				// the loop with both menus off.
				this.SetLoadconfigFWUpdateEnability(true, true);
				foreach (ScannerEx scanner in this.ucOnlineList.SelectedItems)
				{
					if (scanner.IsBusy)
					{
						this.SetLoadconfigFWUpdateEnability(false, false);
						return;
					}
					else
					{
						// The scanner's own plug-in is preferred when available; otherwise
						// LatestPlugIn is tried. A scanner with neither available leaves both
						// menus as they are.
						if (scanner.Scanner.PlugIn != null && scanner.Scanner.PlugIn.IsAvailable)
						{ 
							CheckFirwareDownloadCapability(scanner.Scanner.PlugIn); 
						}
						else if (scanner.Scanner.LatestPlugIn != null && scanner.Scanner.LatestPlugIn.IsAvailable)
						{
							CheckFirwareDownloadCapability(scanner.Scanner.LatestPlugIn);
						}
					}
				}
		}

		private void SetLoadconfigFWUpdateEnability(bool isConfigMenuEnbale, bool isFirmwareMenuEnable)
		{
			// Every enable or disable of the two menus in this control goes through this method.
			ucMenuBar.ToggleConfigurationMenu(isConfigMenuEnbale);
			ucMenuBar.ToggleFirmwareMenu(isFirmwareMenuEnable);
		}

		private void CheckFirwareDownloadCapability(ScannerPlugInVersion plugin)
		{
			// Configuration stays enabled either way. A bundle-capable version keeps the firmware
			// menu as it already is, by reading miUpdateFirmware.IsEnabled; any other capability
			// disables it.
			if (plugin.FirmwareDownloadCapability == GlobalEnumerations.FirmwareDownloadCapabilities.Bundle
			|| plugin.FirmwareDownloadCapability == GlobalEnumerations.FirmwareDownloadCapabilities.SBundle)
			{
				SetLoadconfigFWUpdateEnability(true, ucMenuBar.miUpdateFirmware.IsEnabled);
			}
			else
			{
				SetLoadconfigFWUpdateEnability(true, false);
			}
		}

		#endregion

		#region ButtonEvents

		private void btnSelectAllSimilar_Click(object sender, RoutedEventArgs e)
		{
			this.ucOnlineList.SelectAllSimilarTreeViewItems();
		}

		private void btnDeselectAll_Click(object sender, RoutedEventArgs e)
		{
			// Menus are disabled right here along with the deselection, rather than through a
			// selection-changed handler.
			this.ucOnlineList.DeselectAllTreeViewItems();

			this.SetLoadconfigFWUpdateEnability(false, false);
		}

		private void cbEnableHotSwap_Checked(object sender, RoutedEventArgs e)
		{
			// A leftover swap job is cleared first, but only if no scanner is busy, so the SwapJob
			// test below sees whether a pending job survived.
			ApplicationManager.GetManager().DSL.ClearSwapJobIfNoBusyScanners();

			if (ucOnlineList.SelectedItems.Count > 0)
			{
				// Enables both menus whenever something is selected, without the per-scanner
				// checks in SetMenuOptionActivation.
				this.SetLoadconfigFWUpdateEnability(true, true);
			}

			this.ucOnlineList.SetHotSwapMode(true);

			if (ApplicationManager.GetManager().DSL.SwapJob == null)
			{
				// With no pending swap job, hot swap starts in its first pass, which lets
				// ucOnlineList_TVSelectionChanged enable the menus for the next selection.
				this.ucOnlineList.SetHotSwapModeIsFirstOn(true);
			}

			// If a swap job survived, the upgrade is pushed to matching scanners right away.
			this.AutoPushScannerUpgrade();			
		}

		private void AutoPushScannerUpgrade()
		{
			// Needs both a pending SwapJob and hot-swap mode; called after SelectFirmware and when
			// hot swap is switched on.
			if (ApplicationManager.GetManager().DSL.SwapJob == null || !this.ucOnlineList.IsHotSwapOn)
			{
				return;
			}

			// Replaces the selection with similar items in scanner-busy mode; if that yields
			// nothing, no thread is started.
			this.ucOnlineList.SelectAllSimilarItemsInScannerBusyMode();

			if (this.ucOnlineList.SelectedItems.Count <= 0)
			{
				return;
			}

			// The HotSwap flag is raised before the worker starts, and cbEnableHotSwap_Unchecked
			// lowers it again.
			ApplicationManager.GetManager().DSL.HotSwap = true;

			// ProcessAutomaticHotSwapAsync runs on a dedicated thread that receives the selected
			// items as its start parameter. A new Thread is a foreground thread by default, so it
			// keeps the process alive until it finishes.
			Thread thread = new Thread(ApplicationManager.GetManager().DSL.ProcessAutomaticHotSwapAsync);
			thread.Name = "ProcessAutoHotSwapForScanners";
            // The UI thread's culture is copied because a new thread does not take it over by
            // default; without this, culture-dependent formatting on the worker could differ from
            // the UI.
            thread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            thread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
			thread.Start(this.ucOnlineList.SelectedItems);
		}

		private void cbEnableHotSwap_Unchecked(object sender, RoutedEventArgs e)
		{
		    // The HotSwap flag is lowered before the menus and list modes are reset.
		    ApplicationManager.GetManager().DSL.HotSwap = false;
			
			if (ucOnlineList.SelectedItems.Count > 0)
			{
				this.SetLoadconfigFWUpdateEnability(true, true);
			}
			else
			{
			    this.SetLoadconfigFWUpdateEnability(false, false);
			}

			// Both list flags are cleared, so the next time hot swap is switched on it decides its
			// first pass afresh.
			this.ucOnlineList.SetHotSwapMode(false);
			this.ucOnlineList.SetHotSwapModeIsFirstOn(false);
		}

		private void btnWhatIsThis_Click(object sender, RoutedEventArgs e)
		{
			ShowWhatIsHotSwap();
		}

		private void btnTroubleshoot_Click(object sender, RoutedEventArgs e)
		{
			// The troubleshooting dialog can also trigger a refresh, a help page or a barcode
			// report, depending on the user's answer.
			ShowDSLNoScannerFound();
		}

		private void PrintUSBOPOSBarcode()
		{
				ConfigPopupDialog dlg = new ConfigPopupDialog();
                // The barcode report is shown in the same modal popup as the other reports, with
                // an empty data argument.
                dlg.SetReportDialogDisplayType(GlobalEnumerations.LoadDialogType.ReportUSBOPOSBarcode, "");
                dlg.Owner = ApplicationManager.GetManager().MainWindowObject as Window;
				dlg.ShowDialog();
		}

		#endregion

		#region GettersAndSetters

		public Guid TabGUID
		{
			get { return this._tabGUID; }
			set { this._tabGUID = value; }
		}

		public bool IsBusy()
		{
			return false;
		}

		/// <summary>
		/// When the application is not exiting, only the actions of this DSL tab are aborted; on
		/// exit, every DSL action is. The result comes straight from DSL.
		/// </summary>
		public bool AbortAll(bool IsExitApplication)
		{
			if (!IsExitApplication)
			{
				return ApplicationManager.GetManager().DSL.AbortActionsDSLTab();
			}

			return ApplicationManager.GetManager().DSL.AbortAllActions();
		}

		/// <summary>
		/// Public entry point for the host: it detaches this control from DSL and from its child
		/// controls, after which menu, list and DSL events no longer reach it.
		/// </summary>
		public void RemoveDSLHandlers()
		{
			RemoveEventHandlers();
		}
		#endregion

        private void btnShowOfflineList_Click(object sender, RoutedEventArgs e)
        {
            // GridLength.Auto has a Value of 1, so a visible row takes the else branch; a row set
            // to 0 shows again at Auto height. Example: starting visible, the first click sets the
            // height to 0 and the label to the show text, and the second click restores both.
            if (gdContentFindScannerMulti.RowDefinitions[4].Height.Value == 0)
            {
                gdContentFindScannerMulti.RowDefinitions[4].Height = System.Windows.GridLength.Auto;
                btnShowOfflineList.Content = NGDiscoveredScannerListContent.Properties.NGDiscoveredScannerListContentRes.HideOfflineScanner_Message;
            }
            else
            {
                gdContentFindScannerMulti.RowDefinitions[4].Height = new System.Windows.GridLength(0);
                btnShowOfflineList.Content = NGDiscoveredScannerListContent.Properties.NGDiscoveredScannerListContentRes.ShowOfflineScanner_Message;
            }
        }

        private void btnClearOfflineList_Click(object sender, RoutedEventArgs e)
        {
            // Clears the data behind the offline tree; that tree is bound to
            // DSL.OfflineScannerTree, so it shows whatever remains there.
            ApplicationManager.GetManager().DSL.ClearOfflineList();
        }
	}
}
