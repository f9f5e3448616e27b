using Newtonsoft.Json;
using NuGet.Versioning;
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using MITEVEX.Models.UtilitiesModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.Forms.TaskManager;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.Testing;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Sandbox;
using Sandwich.SupportTools.Utilities;
using Sandwich.SupportTools.Authentication.Forms;
using DeserializeDockContent = WeifenLuo.WinFormsUI.Docking.DeserializeDockContent;
using Timer = System.Windows.Forms.Timer;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich
    {
        private frmBinanceFeeBurn? _frmBinanceFeeBurn;
        private frmOrderReconTesting? _frmOrderReconTesting;
        private frmCustomTradeTesting? _frmCustomTradeTesting;
        private frmBuilderCodesTesting? _frmBuilderCodesTesting;

        /// <summary>
        /// Docking defaults of windows this tree does not hold (the log goes to the Task Manager's Logs).
        /// </summary>
        private List<DockingFormDefault> _olderDockingFormDefaults = new List<DockingFormDefault>
        {
                new DockingFormDefault { MenuItem = miLog,                              FormType = typeof(frmSWLog),                            DockingState = DockState.DockBottom,ShowFormOnInitialShow = true },
                new DockingFormDefault { MenuItem = miWebsocketSummary,                 FormType = typeof(frmWebsocketSummary),                 DockingState = DockState.Document,  ShowFormOnInitialShow = false },
                new DockingFormDefault { MenuItem = spreaderBotToolStripMenuItem,       FormType = typeof(frmSpreaderBot),                      DockingState = DockState.Document,  CloseOnExit = true },
                new DockingFormDefault { MenuItem = miVanillaArbitrage,                 FormType = typeof(frmVanillaArbHolder),                 DockingState = DockState.Document,  CloseOnExit = true },
                new DockingFormDefault { MenuItem = miOrderbookFileViewer,              FormType = typeof(frmOrderBookFileViewer),              DockingState = DockState.Document,  CloseOnExit = true },
                new DockingFormDefault { MenuItem = miOrderbookViewer,                  FormType = typeof(frmOrderBookViewer),                  DockingState = DockState.Document,  CloseOnExit = true },
                new DockingFormDefault { MenuItem = miZAPremium,                        FormType = typeof(frmZAPremium),                        DockingState = DockState.Document,  CloseOnExit = true },
        };

        /// <inheritdoc cref="IEngineRequiredUserInterface.EngineReady"/>
        public void EngineReady()
        {
            // START DEV OPTIONS

            miClientSideLoadKeys.Visible = swConstants.Instance.ClientSideLoadKeys;

            // Only developers may use the API
            miAPIDebugging.Visible = swConstants.Instance.IsDeveloper;
            // END

            prototypingToolStripMenuItem.Visible = swConstants.Instance.DevUser;
            miTWAP2.Visible = swConstants.Instance.DevUser;

            // Suffixes stack. A test-server simulator account shows both labels, in this order.
            if (swConstants.Instance.TestServer)
            {
                this.Text = $"{this.Text} (TelriRa Test Server)"; // Explicitly state this is test data in title bar
            }

            // The simulator shows the User menu header but hides every entry under it. The
            // subscription switch below is skipped entirely.
            if (swConstants.Instance.SimulatorAccount)
            {
                this.Text = $"{this.Text} (Simulator Account)"; // Explicitly state this is simulated in title bar
                userToolStripMenuItem.Enabled = true;
                userToolStripMenuItem.Visible = true;
                foreach (ToolStripItem item in userToolStripMenuItem.DropDown.Items)
                    item.Visible = false;
            }
            else
            {
                // Only Demo changes menus. Other subscription types keep the designer defaults,
                // and unlisted types change nothing.
                switch (swConstants.Instance.EngineUser.SubscriptionType)
                {
                    case Models.SubscriptionTypes.Demo:
                        this.Text = $"{this.Text} (Demo Account)";
                        securityToolStripMenuItem.Enabled = true;
                        securityToolStripMenuItem.Visible = true;

                        portfolioToolStripMenuItem.Visible = false;
                        tradingToolStripMenuItem.Visible = false;
                        exchangeAppsToolStripMenuItem.Visible = false;
                        break;
                    case Models.SubscriptionTypes.Trial:
                        this.Text = $"{this.Text} (Trial Account)";
                        break;
                    case Models.SubscriptionTypes.Developer:
                        this.Text = $"{this.Text} (Developer Account)";
                        break;
                }
            }

            // A failure in this popup is only logged, because the title and menus above are
            // already applied.
            try
            {
                // Potentially show leverage and  margin window.
                if ((swEngine.Instance.EngineUser.ShowLeverageAndMarginMode ?? false) && swEngine.Instance.OrderBook.Count > 0)
                {
                    // True means a new window was created and shown.
                    if (ShowChildForm(new ucLeverageMarginMode(), _frmLeverageMarginMode, this))
                        _frmLeverageMarginMode?.BringToFront();
                }

            }
            catch (Exception ex)
            {
                LogIt.LogError(ex);
            }
        }

        #region Initiate first time (set default button values)

        /// <summary>
        /// Update the OTP status (red/not red)
        /// </summary>
        /// <param name="id"></param>
        private void UpdateOTPStatus(OTPType id)
        {
            // Only a default branch exists, so every id turns the reset item red.
            switch (id)
            {
                default:
                    miResetOTP.ForeColor = Color.Red;
                    break;
            }
        }
        #endregion

        #region Dock out and back in

        /// <summary>
        /// Dock out the form
        /// </summary>
        /// <param name="form"></param>
        private void DockChildOutForm(Form? form)
        {
            // Null means there is nothing to show. The form must implement IDockContent or the
            // cast throws.
            if (form == null)
                return;

            ((IDockContent)form).DockHandler.Show();
        }

        /// <summary>
        /// Undock a form from the mainframe.
        /// </summary>
        /// <param name="DUC"></param>
        /// <param name="newInstance"></param>
        /// <param name="parentForm"></param>
        /// <returns></returns>
        private bool ShowChildForm(DockableUserControl DUC, Form? newInstance, Form? parentForm)
        {
            // A live instance is only shown again and false is returned. The passed control is not
            // used in that case.
            if (newInstance != null && !newInstance.IsDisposed)
            {
                DockChildOutForm(newInstance);
                return false;
            }
            else
            {
                // Auto create from parentform
                if (parentForm != null && newInstance == null)
                {
                    //lets arter for defaults if needed
                    LoadDockingFormDefault(DUC);
                    // Any saved size for this title is applied before CreateForm, so the new form
                    // opens at that size.
                    newInstance = DUC.CreateForm(parentForm);
                }

                if (newInstance != null)
                {
                    // The column list is hidden when the form is disposed, whether or not it was
                    // closed normally.
                    newInstance.Disposed += (_, _) => DUC.HideColumnList();
                    // DefaultFloatWindowSize applies to the whole panel. It is set before Show so
                    // this form floats at its own size, and it stays in place for later floats.
                    dockPanel1.DefaultFloatWindowSize = DUC.FormSize;

                    //showdialogs
                    if (DUC.AsDockingForm())
                        newInstance.Show(dockPanel1, DockState.Document);
                    else
                        newInstance.Show(dockPanel1);

                    // This is subscribed after Show. Closing the form records its final size under
                    // its title.
                    newInstance.FormClosed += (_, _) => SaveDockingFormDefault(DUC);
                }

                // True means a creation path was taken. It is also returned when parentForm is
                // null and nothing was shown.
                return true;
            }
        }
        #endregion

        #region FORM DOCKING

        /// <summary>
        /// Load default size from XML file
        /// </summary>
        /// <param name="DUC"></param>
        private void LoadDockingFormDefault(DockableUserControl DUC)
        {
            // The lookup is an exact, case-sensitive title match that takes the first entry. With
            // no match, the control keeps its own FormSize.
            var tempDockingFormDefault = _dockingFormDefaults.Find(o => o.FormName == DUC.GetTitle());
            if (tempDockingFormDefault != null)
            {
                DUC.FormSize = tempDockingFormDefault.FormSize;
            }
        }

        /// <summary>
        /// save to formdefault list and write XML
        /// </summary>
        /// <param name="DUC"></param>
        private void SaveDockingFormDefault(DockableUserControl DUC)
        {
            // Errors are logged rather than thrown, because this runs from FormClosed.
            try
            {
                //add to list
                var tempDockingFormDefault = _dockingFormDefaults.Find(o => o.FormName == DUC.GetTitle());
                // This upsert on the title keeps at most one entry per title.
                if (tempDockingFormDefault is null)
                {
                    // Save size here
                    _dockingFormDefaults.Add(new DockingFormDefault() { FormName = DUC.GetTitle(), FormSize = DUC.FormSize });
                }
                else
                {
                    tempDockingFormDefault.FormName = DUC.GetTitle();
                    tempDockingFormDefault.FormSize = DUC.FormSize;
                }

                // The whole list is rewritten as JSON to FormDefaults.txt on every close.
                var jsonData = JsonConvert.SerializeObject(_dockingFormDefaults);
                _ = FileSystemHelper.WriteTextFile("FormDefaults.txt", jsonData);
            }
            catch (Exception ex)
            {
                LogIt.LogError(ex);
            }
        }

        /// <summary>
        /// Get form back out of serialization.
        /// </summary>
        /// <param name="persistString"></param>
        /// <returns></returns>
        private IDockContent? GetPersistForm(string persistString)
        {
            // Saved layouts are matched by full type name, so renaming or moving one of these
            // classes stops it from being restored. A new dockable type needs an entry here to
            // come back from a saved layout.
            if (persistString == typeof(ucGlobalOrderbook).ToString())
            {
                return new ucGlobalOrderbook();
            }
            if (persistString == typeof(frmGlobalBooked).ToString())
            {
                return new frmGlobalBooked();
            }
            if (persistString == typeof(ucTickets).ToString())
            {
                return new ucTickets();
            }
            if (persistString == typeof(ucWatchList).ToString())
            {
                return new ucWatchList();
            }
            if (persistString == typeof(ucAlgoDetailGrid).ToString())
            {
                return new ucAlgoDetailGrid();
            }
            if (persistString == typeof(ucCli).ToString())
            {
                return new ucCli();
            }
            if (persistString == typeof(ucWebsocketSummary).ToString())
            {
                return new ucWebsocketSummary();
            }
            if (persistString == typeof(ucRelativePositionValues).ToString())
            {
                return new ucRelativePositionValues();
            }
            if (persistString == typeof(ucLimits).ToString())
            {
                return new ucLimits();
            }
            if (persistString == typeof(ucVanillaArbitrageStatusGrid).ToString())
            {
                return new ucVanillaArbitrageStatusGrid();
            }
            if (persistString == typeof(ucDriftTrackerStatusGrid).ToString())
            {
                return new ucDriftTrackerStatusGrid();
            }
            if (persistString == typeof(ucSpreaderBotStatusGrid).ToString())
            {
                return new ucSpreaderBotStatusGrid();
            }
            if (persistString == typeof(frmVanillaCandleChart).ToString())
            {
                // This chart is restored with a null argument.
                return new frmVanillaCandleChart(null);
            }
            if (persistString == typeof(ucVanillaSpreadChart).ToString())
            {
                return new ucVanillaSpreadChart();
            }
            if (persistString == typeof(ucDepth).ToString())
            {
                return new ucDepth();
            }
            if (persistString == typeof(ucHedgingDeltaView).ToString())
            {
                return new ucHedgingDeltaView();
            }
            if (persistString == typeof(ucDriftContribs).ToString())
            {
                return new ucDriftContribs();
            }
            if (persistString == typeof(ucBBO).ToString())
            {
                return new ucBBO();
            }
            if (persistString == typeof(ucBidAskIndicatorLine).ToString())
            {
                return new ucBidAskIndicatorLine();
            }
            if (persistString == typeof(ucVGTSpread).ToString())
            {
                return new ucVGTSpread();
            }
            if (persistString == typeof(ucAPILog).ToString())
            {
                return new ucAPILog();
            }
            if (persistString == typeof(ucPositionSummaryGrid).ToString())
            {
                return new ucPositionSummaryGrid();
            }
            // Any name not listed returns null.
            return null;
        }

        #endregion

        #region Form level events (resize, closing, etc...)

        /// <summary>
        /// Resize, position the online popup.
        /// </summary>
        /// <param name="sender">the object raising the event</param>
        /// <param name="e">the event arguments</param>
        private void frmSandwich_Resize(object sender, EventArgs e)
        {
            // This keeps the popup at the top-right on every resize.
            pnlPopUp.Left = this.Width - pnlPopUp.Width;
            pnlPopUp.Top = 0;
        }

        #endregion

        #region MenuItems on form

        #region Cashier / Transfers / Withdrawal


        /// <summary>
        /// transfers form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trasnfersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var Transfersfrm = new frmTransfers();
            Transfersfrm.StartPosition = FormStartPosition.CenterParent;
            Transfersfrm.ShowDialog();
        }

        /// <summary>
        /// Withdrawals form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void withdrawalsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var Withdrawfrm = new frmWithdraw();
            Withdrawfrm.StartPosition = FormStartPosition.CenterParent;
            Withdrawfrm.ShowDialog(this);
        }
        #endregion
        #endregion

        #region Buttons on toolstrip


        /// <summary>
        /// log out confirmation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miLogout_Click(object sender, EventArgs e)
        {
            if (DialogResult.Yes == swMessageHelper.ShowMessageQuestionYesNo("Are you sure you wish to logout?"))
            {
                logoutToolStripMenuItem_Click(sender, e);
            }
        }
        #endregion

        #region Items in userToolStripMenuItem (settings, webviews, etc etc)

        /// <summary>
        /// feedback form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miFeedback_Click(object sender, EventArgs e)
        {
            LogIt.LogEntry("feedback form opened");
            var feedbackForm = new frmFeedback();
            _ = feedbackForm.ShowDialog();

            // Null or empty remarks are treated as cancelled, so nothing is logged and no toast is
            // shown.
            if (string.IsNullOrEmpty(feedbackForm.Remarks))
            {
                return;
            }
            else
            {
                // Sent feedback of any and all messages to the logger
                LogIt.LogEntry($"FEEDBACK MESSAGE: {feedbackForm.Remarks}");
                ShowToastMessage("Thank you! We have received your feedback and we'll be delighted to attend to it.");
            }
        }

        /// <summary>
        /// Internal transfers form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miInternalTransfer_Click(object sender, EventArgs e)
        {
            var frmInternalTransfer = new frmInternalTransfer();
            frmInternalTransfer.ShowDialog(this);
        }

        /// <summary>
        /// Withdrawal form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miWithdraw_Click(object sender, EventArgs e)
        {
            var frmWithdraw = new frmWithdraw();
            frmWithdraw.ShowDialog(this);
        }

        #endregion

        #region ExchangeApps

        /// <summary>
        /// WatchList Form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miWatchList_Click(object sender, EventArgs e)
        {
            frmWatchList.Instance.Show();
            frmWatchList.Instance.BringToFront();
        }

        #endregion

        #region Trade


        /// <summary>
        /// Reset OTP form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miResetOTP_Click(object sender, EventArgs e)
        {
            _ = new frmResetOTP().ShowDialog(this);
        }

        #endregion

        #region Online Status - Check Passed CTD


        /// <summary>
        /// Show or hide the online panel on click/blur
        /// </summary>
        /// <param name="sender">the item raising the event</param>
        /// <param name="e">the event arguments</param>
        private void miOnlineStatus_Click(object sender, EventArgs e)
        {
            // This acts only when the check state and panel visibility agree, then sets the panel
            // to the opposite of the check. For example, checked and shown becomes hidden.
            if (miOnlineStatus.Checked == pnlPopUp.Visible)
            {
                pnlPopUp.Visible = !miOnlineStatus.Checked;
            }
        }
        #endregion

        #region Specific business/functionality (Online status, DOM)

        #region DOM

        /// <summary>
        /// Show DMA but hide Advanced DOM.
        /// </summary>
        private void frmDMA_Shown()
        {
            // Show DMA but hide Advanced DOM.
            if (_lastShownDMAwindow != null && !_lastShownDMAwindow.IsDisposed)
            {
                // This acts only when a live DMA window exists, so it is re-shown rather than
                // recreated.
                _ = ShowChildForm(ucSWTradeDMA.CreateInstance(), _lastShownDMAwindow, this);
            }
        }
        #endregion

        #region implementation of onlinestatus

        /// <summary>
        /// Adds a connectivity notification to the connectivity queue.
        /// </summary>
        /// <param name="guid">the guid of the exception</param>
        /// <param name="title">the title of the notification</param>
        private void AddConnectionNotification(Guid guid, string title, string notification, DateTime expiry, OnlineStatusPopType popType)
        {
            // Only an existing pop-type control that has newly tipped over its threshold reaches
            // the branch below. When no matching control exists the pair is (null, true), and the
            // null control skips all signalling; only the layout pass runs.
            var (countdownControl, add) = GetConnectionCountdownControl(guid, title, notification);

            if (add && countdownControl != null)
            {
                if (popType == OnlineStatusPopType.Consistent)
                {
                    switch (countdownControl.GetTitle())
                    {
                        case "Connection Losses":
                        case "Connection Errors":
                        case "Connection Closes":
                        case "Connection Delays":
                        case "Connection Timeouts":
                            // These five titles add to the counter at most once every 5 minutes.
                            // For example, one shown at 10:00 blocks 10:03 and lets 10:06 through.
                            // The LED signal still fires on every call.
                            if (_connectionVolatileMessageLastShown.AddMinutes(5).CompareTo(DateTime.Now) < 0)
                            {
                                ShowNotificationMessage();
                                _connectionVolatileMessageLastShown = DateTime.Now;
                            }
                            TriggerConnectionLedSignal(true, false);
                            break;
                        case "Connection Volatility":
                            // Volatility uses its own timestamp and a 30-minute window, so it
                            // never blocks the five titles above.
                            if (_connectionVolatileToastLastShown.AddMinutes(30).CompareTo(DateTime.Now) < 0)
                            {
                                ShowNotificationMessage();
                                _connectionVolatileToastLastShown = DateTime.Now;
                            }
                            TriggerConnectionLedSignal(false, false);
                            break;
                        default:
                            TriggerConnectionLedSignal(false, false);
                            break;
                    }
                }
                else
                {
                    // Non-consistent notifications always add to the counter and flash only the
                    // connectivity controls.
                    ShowNotificationMessage();
                    TriggerConnectionLedSignal(false, true);
                }
            }

            // Layout is redone on every call, even when nothing was added.
            AdjustControls();
        }

        /// <summary>
        /// Gets the next available title for connection notifications.
        /// </summary>
        /// <param name="title">the next attempted title</param>
        /// <returns>the next availabe title</returns>
        private (ucOnlineStatus?, bool) GetConnectionCountdownControl(Guid guid, string title, string notification)
        {
            // Check if there is a control with the title we are trying to add
            var status = pnlPopUp.Controls
                .Cast<Control>()
                .Where(control => control.GetType() == typeof(ucOnlineStatus))
                .Select(control => (ucOnlineStatus)control)
                .FirstOrDefault(control => control.GetTitle().Contains(title));

            // Not possible to find, just return the title
            if (status is null)
            {
                return (null, true);
            }
            // Notifications are required (Currently only Pop)
            else if (status.GetStatusType() == OnlineStatusPopType.Pop)
            {
                // Exception is already counted, no need to restart
                if (status.ContainsGUID(guid))
                {
                    // A guid already counted on this control returns false, so repeating the same
                    // exception never counts twice.
                    return (status, false);
                }
                // Exception is didn't exist before, lets start counting for it
                else
                {
                    status.AddGUID(guid);
                    // Returns false once this new guid pops the control or it is already showing,
                    // so the caller does not signal again.
                    if (status.PopStatus() || status.Visible == true)
                    {
                        return (status, false); // Count this error being the one that pushes it up
                    }
                }
            }
            // Not popped on ticker and not visible, no need to change anything
            return (status, true);
        }

        /// <summary>
        /// Use the engine to get a new guid for a connectivity notification.
        /// </summary>
        /// <returns>a new guid for the connectivity notification</returns>
        private Guid NewNotificationGuid()
        {
            return swEngine.Instance._NextExceptionId();
        }

        /// <summary>
        /// a hacked function to easily update the event buffer for the algo manager
        /// </summary>
        private void AddEventBufferForAlgoManager()
        {
            // Start buffering algo things
            var eventBuffer =
                swEngine.Instance.OpenEventBufferNow(StartMemberType.AlgoStart, TimeSpan.FromSeconds(5));

            // Update the guid for buffering algo manager
            _algoManagerEventBufferId = eventBuffer?.BufferId;
        }

        /// <summary>
        /// a hacked function to easily update the event buffer for the algo manager
        /// </summary>
        private void RemoveEventBufferForAlgoManager()
        {
            // With no buffer open this does nothing. The id is cleared after cancelling, so a
            // second call is also a no-op.
            if (_algoManagerEventBufferId == null)
                return;

            swEngine.Instance.CancelEventBuffer(_algoManagerEventBufferId.Value);
            _algoManagerEventBufferId = null;
        }

        /// <summary>
        /// Trigger connection led popups.
        /// </summary>
        /// <param name="showAll">if to flash all errors (True) or just ErrorType.Error (False)</param>
        /// <param name="showConnectivity">if to flash only the connectity error</param>
        private void TriggerConnectionLedSignal(bool showAll, bool showConnectivity)
        {
            // Start up the timer for signaling the connection status volitility
            var connectionControls = pnlPopUp.Controls
                .Cast<Control>()
                .Select(control => control as ucOnlineStatus)
                .Where(connectionControl => connectionControl is not null && connectionControl.CountdownIsCancellable()
                    && (connectionControl.GetStatusType() == OnlineStatusPopType.Consistent)
                    && ((connectionControl.TypeForStatus(OnlineStatusType.Error) == connectionControl.Type && showAll)
                        || (connectionControl.GetTitle().Contains("Connections") && showConnectivity)));

            foreach (var control in connectionControls)
            {
                var countdownControl = (ucOnlineStatus?)control;
                // The running countdown is cancelled before it is restarted, so each signal starts
                // the flash from the beginning.
                countdownControl?.CancelPopCountdown();
                // Cancelling the countdown text is handed to the engine as an event instead of
                // being awaited here.
                swEngine.Instance.RaiseEvent(async () => await countdownControl.CancelPopCountdownTextAsync());
                countdownControl.StartPopCountdown();
            }
        }

        /// <summary>
        /// A function that creates an ucOnlineStatus and adds it to the panel. Did not want to have
        /// to use copies of this line all over the place.
        /// </summary>
        /// <param name="title">the title of the notification</param>
        /// <param name="notification">the notification text</param>
        /// <param name="expiry">the time of the notification to expire</param>
        /// <param name="popType">the type of pop that is appropriate to show</param>
        private void AddConnectionStatusControl(string title, string notification, DateTime expiry, OnlineStatusPopType popType)
        {
            // The control is created as an Error-type status and is sized to the panel width.
            var statusControl =
                new ucOnlineStatus(title, notification, OnlineStatusType.Error, expiry, popType, pnlPopUp.Width);

            // Run missed functionality when a notification control is made visible/hidden
            statusControl.ControlVisibilityChanged += delegate (object? sender, EventArgs e)
            {
                // Case of a new notification becoming visible, that is not these notificaitons.
                if (sender != null && typeof(ucOnlineStatus).Equals(sender.GetType()))
                {
                    AdjustControls();
                }
            };

            // The control is added to the panel before ShowStatusAsync, so it already has its
            // parent when it shows.
            pnlPopUp.Controls.Add(statusControl); // Add to control list
            _ = statusControl.ShowStatusAsync(); // Show
        }
        #endregion

        #region Missed functionality from control

        /// <summary>
        /// Update the count for new notifications.
        /// </summary>
        private void ShowNotificationMessage()
        {
            swMessageHelper.RunActionOnUiThread(() =>
            {
                // The counter is changed inside the UI-thread action, so every update to it and to
                // the label happens on that thread.
                _notificationCount += 1;
                // Example: a count of 1 reads " 1 notification" and a count of 12 reads " 9+
                // notifications".
                var countString = _notificationCount > 9 ? $" 9+" : $" {_notificationCount}";
                var suffix = _notificationCount == 1 ? $"notification" : $"notifications";

                miOnlineStatus.Text = $"{countString} {suffix}";
            });
        }

        /// <summary>
        /// Perfom formatting for a non-bold status
        /// </summary>
        private void ShowResetStatus()
        {
            swMessageHelper.RunActionOnUiThread(() =>
            {
                _notificationCount = 0;
                miOnlineStatus.Text = "0 notifications";
            });
        }

        /// <summary>
        /// A method that organizes control positions within the notification popup panel.
        /// </summary>
        private void AdjustControls()
        {
            swMessageHelper.RunActionOnUiThread(() =>
            {
                var top = pnlPopUp.Top + 10;
                // One slot per notification type. Type is used directly as an index, so it must
                // stay within 0 to 2; any other value throws IndexOutOfRangeException.
                var drawerControls = new int[] { 0, 0, 0 };
                var controls = new List<ucOnlineStatus?>[] { new List<ucOnlineStatus?>(), new List<ucOnlineStatus?>(), new List<ucOnlineStatus?>() };

                // Need to grab the list of notification controls, grouped by error level into priority queues.
                var notificationControls = GetNotificationControls();

                // Create a list for each notification type
                for (var i = (int)OnlineStatusType.Error; i <= (int)OnlineStatusType.Info; i++)
                {
                    // The newest expiry comes first within each type.
                    controls[i] = notificationControls.Where(nc => (nc != null) && (nc.Type == i))
                                .OrderByDescending(s => s?.GetExpiry())
                                .ToList();
                }

                // For each status type
                for (var i = (int)OnlineStatusType.Error; i <= (int)OnlineStatusType.Info; i++)
                {
                    var items = controls[i]; // Get the next error type

                    // For each control
                    for (var j = 0; j < items.Count; j++)
                    {
                        var control = items[j]; // Get the current control
                        var visibility = control != null && control.Visible;

                        // If there is no control or it is not supposed to be visible, skip it
                        if ((control == null || !visibility) && control?.GetStatusType() != OnlineStatusPopType.Consistent)
                        {
                            continue;
                        }

                        var add = top + control.Height + drawerControls[control.Type];

                        // Drawer controls will overlap
                        control.Top = (pnlPopUp.Visible ? (control.Visible ? top : add) : top) - 5 - drawerControls[control.Type];
                        control.Left = pnlPopUp.Width - control.Width;

                        // Drawer controls don't grow from each other, but it grows from consistent controls
                        if (visibility) drawerControls[control.Type] += (control.Height + 10);
                        else top = (control.Visible ? control.Top : add) + 5;
                    }
                }
            });
        }

        /// <summary>
        /// Get a list of the notification controls. 
        /// </summary>
        /// <returns>list of notification controls</returns>
        private List<ucOnlineStatus?> GetNotificationControls()
        {
            // Matches the exact type, so subclasses are left out. Zero-width controls are dropped
            // before layout.
            return pnlPopUp.Controls
                .Cast<Control>()
                .Where(control => typeof(ucOnlineStatus).Equals(control.GetType()))
                .Select(control => control as ucOnlineStatus)
                .Where(onlineStatusControl => onlineStatusControl != null && onlineStatusControl.Width > 0).ToList();
        }
        #endregion

        #region e-status

        /// <summary>
        /// Export candleticks to file
        /// </summary>
        /// <returns></returns>
        private bool LoadCandleTicksFromHistory()
        {
            var content = swEngine.Instance.ShowCandleTicks();
            // Empty content writes no file. The result is always true.
            if (!string.IsNullOrEmpty(content))
            {
                _ = FileSystemHelper.WriteTextFile("candleticks.txt", content);
            }

            return true;
        }

        /// <summary>
        /// Reporting instrument form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miCurrencyConverterExchangeRates_Click(object sender, EventArgs e)
        {
            _ = new frmInstrumentConversions(swEngine.Instance.CurrencyConverter.Prices, swEngine.Instance.CurrencyConverter.GetInstruments()).ShowDialog(this);
        }

        /// <summary>
        /// Reporting currency form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miSWCurrencies_Click(object sender, EventArgs e)
        {
            var frmcurrencies = new frmReportingCurrency();
            frmcurrencies.ShowDialog();

        }
        /// <summary>
        /// Shows cashier form in autoupdate mode
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cashierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click creates a separate cashier window with no owner.
            var CashierUC = new ucCashier(ucCashier.CashierFormType.AutoAllocatorCashier);
            var frmCashier = CashierUC.CreateForm();
            frmCashier.Show();
            frmCashier.BringToFront();
        }

        /// <summary>
        /// Binance fee burning form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miFeeBurn_Click(object sender, EventArgs e)
        {
            // A disposed form cannot be reactivated, so it is replaced with a new one.
            if (_frmBinanceFeeBurn != null && !_frmBinanceFeeBurn.IsDisposed)
                _frmBinanceFeeBurn.ActivateFromParent();
            else
                _frmBinanceFeeBurn = new frmBinanceFeeBurn(this);
        }

        private void algoManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The buffer opens before the prompt, so the 5 seconds promised in the message run
            // from the menu click; time spent reading and answering the dialog uses up that
            // window.
            AddEventBufferForAlgoManager();

            // Prompt
            if (DialogResult.Yes == swMessageHelper.ShowMessageQuestionYesNo("Any algo run on Sandwich started within 5 seconds of this \"Start Algo\" click will be saved. Any other manually started algo will be " +
                    "ignored. Continue?", "ATTENTION!"))
            {
                // This picks the selector whose Id is Guid.Empty, or null if there is none.
                swEngine.Instance.CurrentAlgoSelector = swEngine.Instance.AlgoSelectors.FirstOrDefault(algoSelector => algoSelector.Id == Guid.Empty);
                swEngine.Instance.SwitchAlg();
                swMessageHelper.Refresh();
            }
            else
            {
                // Drop the event buffer
                RemoveEventBufferForAlgoManager();
            }
        }

        /// <summary>
        /// clears all the rows grouped by type
        /// </summary>
        /// <param name="sender">the item raising the event</param>
        /// <param name="e">the event arguments</param>
        private void miClearAll_Click(object sender, EventArgs e)
        {
            // This resets the count but leaves the menu text unchanged.
            _notificationCount = 0;

            swMessageHelper.RunActionOnUiThread(() =>
            {
                // Only types 0 and 1 are cleared; type 2 controls stay.
                for (var type = 0; type < 2; type++)
                {
                    // The type filter only matches ucOnlineStatus, because any other control
                    // yields null and never equals the type, so the cast below cannot fail. ToList
                    // copies the matches before any control is hidden.
                    pnlPopUp.Controls
                        .Cast<Control>()
                        .Where(control => (control as ucOnlineStatus)?.Type == type)
                        .ToList()
                        .ForEach(control =>
                        {
                            var statusControl = (ucOnlineStatus)control;
                            statusControl.CancelPopCountdown();
                            _ = statusControl.CancelPopCountdownTextAsync();
                            statusControl.HideStatus();
                        });
                }
                // Positions are recomputed after hiding so the remaining controls close up.
                AdjustControls();
            });
        }

    private async void customTradeTestingToolStripMenuItem_Click(object sender, EventArgs e) {
        try {
            // A form opened with Show is disposed when closed, so a new one is created after that.
            // Otherwise the existing instance is shown again, keeping a single window.
            if (this._frmCustomTradeTesting == null || this._frmCustomTradeTesting.IsDisposed || this._frmCustomTradeTesting.Disposing) {
                this._frmCustomTradeTesting = new frmCustomTradeTesting();
            }
            // Passing this makes the main window the owner, so the tool window stays in front of
            // it and closes with it.
            this._frmCustomTradeTesting.Show(this);
        }
        catch (Exception ex) {
            try {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, nameof(customTradeTestingToolStripMenuItem_Click));
            }
            catch (Exception) {
            }
        }
    }

    private void miOrderReconTesting_Click(object sender, EventArgs e) {
        try {
            if (this._frmOrderReconTesting == null || this._frmOrderReconTesting.IsDisposed || this._frmOrderReconTesting.Disposing) {
                this._frmOrderReconTesting = new frmOrderReconTesting();
            }
            this._frmOrderReconTesting.Show(this);
        }
        catch (Exception) {
        }
    }

    private void builderCodesToolStripMenuItem_Click(object sender, EventArgs e) {
        try {
            if (this._frmBuilderCodesTesting == null || this._frmBuilderCodesTesting.IsDisposed || this._frmBuilderCodesTesting.Disposing) {
                this._frmBuilderCodesTesting = new frmBuilderCodesTesting();
            }
            this._frmBuilderCodesTesting.Show(this);
        }
        catch (Exception) {
        }
    }

        private void miTradeHelpers_Click(object sender, EventArgs e)
        {
            try
            {
                frmTradeHelperViewer frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miTradeHelpers_Click)); }
        }

        private void miPhantomFinder_Click(object sender, EventArgs e)
        {
            try
            {
                frmPhantom frm = new();
                frm.Show();
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miPhantomFinder_Click)); }
        }

        private void miSWCurrencies_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                // The items are rebuilt on every opening, so the list follows whatever is
                // initialised at that moment. Clearing first stops items piling up across
                // openings.
                this.miSWCurrencies.DropDownItems.Clear();
                // Only initialised entries are listed. Distinct works here because Tuple compares
                // by value, so several entries with the same exchange and site give a single menu
                // item. The same rule is used by the instruments, prices and subscriptions menus
                // below.
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miSWCurrencies.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miSWCurrenciesDropdown_click);
                    // The tuple stored in Tag is read back by the click handler, which casts it.
                    // The two must keep the same type.
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miSWCurrencies_DropDownOpening)); }

        }

        private async void miSWCurrenciesDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (Sandwich.Forms.CurrencyDisplay.frmCurrencyDisplay frm = new Sandwich.Forms.CurrencyDisplay.frmCurrencyDisplay((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miSWCurrenciesDropdown_click)); }
        }

        private void miSWInstruments_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miSWInstruments.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miSWInstruments.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miSWInstrumentsDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miSWInstruments_DropDownOpening)); }

        }

        private async void miSWInstrumentsDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.PortfolioManager.Forms.Instruments.frmSWCurrencyPairs((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miSWInstrumentsDropdown_click)); }
        }

        private void miCurrencyConverterPrices_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miCurrencyConverterPrices.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miCurrencyConverterPrices.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miCurrencyConverterPricesDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miCurrencyConverterPrices_DropDownOpening)); }

        }

        private async void miCurrencyConverterPricesDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.PortfolioManager.Forms.Instruments.frmSWCurrencyPairPrices((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miCurrencyConverterPricesDropdown_click)); }
        }

        private void miViewSubscriptions_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                this.miViewSubscriptions.DropDownItems.Clear();
                foreach (Tuple<ExchangeName, ExchangeSite> item in (from a in ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs() where a.Initialised select new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite)).Distinct().ToList())
                {
                    ToolStripItem newItem = this.miViewSubscriptions.DropDownItems.Add(item.Item1.ToString() + " | " + item.Item2.ToString());
                    newItem.Click += new EventHandler(this.miViewSubscriptionsDropdown_click);
                    newItem.Tag = item;
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error(ex, nameof(miViewSubscriptions_DropDownOpening)); }

        }

        private async void miViewSubscriptionsDropdown_click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new Sandwich.Forms.Subscriptions.frmViewSubscription((Tuple<ExchangeName, ExchangeSite>)((ToolStripItem)sender).Tag))
                {
                    frm.ShowInTaskbar = false;
                    frm.StartPosition = FormStartPosition.CenterParent;
                    frm.ShowDialog();
                }
            }
            catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miViewSubscriptionsDropdown_click)); }
        }

        protected async void automationsPopupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // GetInstance is awaited, so the popup check runs after the manager is available. Any
            // exception from this async void handler is not caught.
            AutomationManager automationManager = await AutomationManager.GetInstance();
            automationManager.ShowPopupIfNecessary();
        }

        private async void miBalancesPage_Click(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() =>
                {
                    new frmViewBalanceHistory().ShowDialog();
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private async void miACT_Click(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() =>
                {
                    new frmACT().ShowFormMaximized();
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

      private async void miAlgoHistoryTemp_Click(object sender, EventArgs e)
      {
         try
         {
            frmAlgoHistoryTemp frm = new frmAlgoHistoryTemp();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      private async void miThreadPerformance_Click(object sender, EventArgs e)
      {
         try
         {
            frmThreadPerformanceMeasurer frm = new frmThreadPerformanceMeasurer();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      private async void miClientSideLoadKeys_Click(object sender, EventArgs e)
      {
         try
         {
            frmClientSideLoadKeys frm = new frmClientSideLoadKeys();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex.Message, GetMethodName()); } catch { }
         }
      }

      private async void miAPIDebugging_Click(object sender, EventArgs e)
      {
         try
         {
            frmAPIDebugging frm = new frmAPIDebugging();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      private async void theBusyBastardToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            frmBusyBastard frm = new frmBusyBastard();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }

        private async void miMarketCandleHistoryToDb_Click(object sender, EventArgs e)
        {
            try
            {
                var frm = new Sandwich.PortfolioManager.Forms.Testing.frmMarketCandleHistory();
                frm.Show();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miMarketCandleHistoryToDb_Click");
                }
                catch (Exception)
                {

                }
            }
        }

    private async void miGenerateAPIKeysClick(object sender, EventArgs e)
    {
        try
        {
            new frmGenerateAPIKeys().Show(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miGenerateAPIKeysClick)); } catch (Exception) { }
        }
    }

        /// <summary>
        /// This is an async void event handler, so an exception escaping it would not return to the
        /// caller and would surface on the UI thread. Every step stays inside the try, and failures
        /// are only logged.
        /// </summary>
        private async void miLoadSWExchangeProfiles_Click(object sender, EventArgs e) {
            try {


                // Only keys stored under the current tag are loaded. Each is turned into a DTO
                // before being handed to the manager.
                var accountCredentialsList = KeyFileManager.Instance.GetKeysByTag(_tagName);
                await SandwichManager.Instance.LoadKeys(accountCredentialsList.Select(x => {
                    return x.GetDTO();
                }).ToList());


                // Accounts are read back after LoadKeys completes, so this loop sees whatever the
                // manager ended up holding, including any failed loads.
                foreach (var item in SandwichManager.Instance.GetAccounts()) {
                    // A failed exchange is logged and the loop moves on, so one bad key does not
                    // stop the others from being recorded.
                    if (item.SWExchange == null) {
                        Loggers.Instance?.LoggerSync?.Info("SWExchange " + item.Key.ExchangeName.ToString() + " did not load properly. Go check it out.");
                    }


                    // Both lists get one entry per account, in the same order, even when
                    // SWExchange is null, so a name and its reference share an index. The weak
                    // reference does not keep the exchange alive, so it can be collected once the
                    // manager drops it.
                    WeakReference swExchangeReferenceObject = new WeakReference(item.SWExchange);

                    _weakSWExchangeReferences.Add(swExchangeReferenceObject);

                    _swExchangeNames.Add(item.Key.ExchangeName);

                }

                Loggers.Instance?.LoggerSync?.Info("SandiwchManager Created all the SWEchanges.");



            } catch (Exception ex) {

                Loggers.Instance?.LoggerSync?.Error(ex, "miCreateSWExchangeWeakReferences_Click");
            }


        }

        #endregion
        #endregion
    }
}

namespace Sandwich.PortfolioManager.Forms.Debugging.Bots
{
    public partial class frmBotFather
    {
        private async void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                // The combo holds BotName values, so the selected item's text parses back to one.
                // Only Spreader has a creation path; every other name is logged as an error.
                if(!Enum.TryParse< BotName>(cbxBots.SelectedItem.ToString(), out BotName botName))
                {
                    throw new Exception("Unable to parse bot name from selected item.");
                }
                switch (botName)
                {
                    case BotName.Spreader:
                        frmSandwich.RunningInstance.CreateNewSpreaderBotForm();
                        break;
                    default:
                        throw new Exception("Unable to create selected bot.");
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnGo_Click)); }
                catch (Exception) { }
            }
        }
    }
}
