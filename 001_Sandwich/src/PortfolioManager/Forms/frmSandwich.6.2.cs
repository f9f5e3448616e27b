using Google.Authenticator;
using HighCharts.UI.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using Sandwich.Announcements;
using Sandwich.Common;
using Sandwich.Forms.Controls.Popups;
using Sandwich.Forms.Forms;
using Sandwich.Helpers;
using Sandwich.Launcher;
using Sandwich.Models;
using Sandwich.Models.DeepLinking;
using Sandwich.Trading.DTOs;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Spoof;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Constants;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Extensions;
using MITEVEX.Engine.Http.Api;
using MITEVEX.Engine.Http.Api.Tasks.Preview;
using MITEVEX.Engine.Http.DTOs.Payments;
using MITEVEX.Engine.Logging.Excel;
using MITEVEX.Engine.Monitoring;
using MITEVEX.Engine.OnlineMonitors;
using MITEVEX.Engine.PnL;
using MITEVEX.Engine.Renderables;
using Sandwich.Forms;
using Sandwich.Forms.Controls;
using Sandwich.Forms.Controls.Chart;
using Sandwich.Forms.Controls.Radar;
using Sandwich.Logging;
using Sandwich.Logging.Excel;
using Sandwich.Theming;
using MITEVEX.Engine.Util;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Enums;
using MITEVEX.Engine;
using MITEVEX.Engine.Monitoring.Checks;
using System.Net.NetworkInformation;
using Microsoft.Web.WebView2.Core;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Models.Monitoring;
using MITEVEX.Engine.ExchangeClient;
using Sandwich.Forms.Controls.Popups.RiskManagement;
using System.Security.Cryptography;
using MITEVEX.Engine.Risk;
using System.Threading.Channels;
using Newtonsoft.Json.Linq;
using MITEVEX.Engine.TelegramBot;
using Telegram.BotAPI;
using MITEVEX.Models.AccountsDB;
using MITEVEX.Models.AccountsDB.DTO;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : System.Windows.Forms.Form
    {
        /// <summary>
        /// Opens or reuses a docked trade window, then selects the given account and instrument.
        /// When reuse is on, the search order is: the active trade window, then a window already
        /// showing the same instrument and account, then the last shown window (or the next one
        /// after it), then any trade window. If none is found, a new window is created.
        /// </summary>
        public async Task ShowTradeDMA(ApiKeyDTO? keyDTO = null, string? symbolExchange = null, InstrumentKind instrumentKind = InstrumentKind.None, bool useExistingDMA = true)
        {
            try
            {
                // SingleOrDefault throws if more than one default is registered for this form
                // type. That exception, like the missing-defaults one, ends in the outer catch and
                // is only logged as a warning.
                var defaults = _dockingFormDefaults.SingleOrDefault(x => x.FormType == typeof(frmSWTradeDMA));
                if (defaults == null)
                {
                    throw new Exception("Could not find defaults for frmSWTradeDMA");
                }

                DockContent? dma = null;
                try
                {
                    if (useExistingDMA)
                    {
                        // The active window is taken only when account, symbol and kind are all
                        // given, so a call without a target does not simply re-show whatever is
                        // focused.
                        if (keyDTO != null && !string.IsNullOrWhiteSpace(symbolExchange) && instrumentKind != InstrumentKind.None)
                        {
                            if (dockPanel1.ActiveContent is frmSWTradeDMA activeContent)
                            {
                                dma = activeContent;
                            }
                        }

                        if (dma == null && keyDTO != null && !string.IsNullOrWhiteSpace(symbolExchange) && instrumentKind != InstrumentKind.None)
                        {
                            foreach (frmSWTradeDMA frmSWTradeDMA in dockPanel1.Contents.Where(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA)))
                            {
                                // A window matches only if both the symbol and the account's
                                // UniqueId agree. Windows with no instrument or account selected
                                // are skipped.
                                if (frmSWTradeDMA.SelectedInstrumnet?.SymbolExchange == symbolExchange)
                                {
                                    if (frmSWTradeDMA.SelectedAccount?.Key.UniqueId == keyDTO.UniqueId)
                                    {
                                        dma = frmSWTradeDMA;
                                        break;
                                    }
                                }
                            }
                        }

                        // If the last shown window is already active, the next trade window after
                        // it in dock order is taken instead. This lets repeated calls cycle
                        // through the open trade windows.
                        if (dma == null && _lastShownDMAwindow != null)
                        {
                            if (_lastShownDMAwindow != dockPanel1.ActiveContent)
                            {
                                dma = _lastShownDMAwindow;
                            }
                            else
                            {
                                // Example: if the last shown window sits at index 2, Skip(3)
                                // searches from index 3 onward. If no trade window follows it, dma
                                // stays null and the first trade window in the panel is used
                                // instead.
                                var indexLastShownDMA = dockPanel1.Contents.IndexOf(_lastShownDMAwindow);
                                dma = (DockContent?)dockPanel1.Contents.Skip(++indexLastShownDMA).FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                            }
                        }

                        if (dma == null)
                        {
                            dma = (DockContent?)dockPanel1.Contents.FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "TradeDMA");
                }

                // A disposed window cannot be shown again, so it is treated as not found and a new
                // one is created.
                if (dma != null && !dma.IsDisposed)
                {
                    var form = dma.TopLevelControl as System.Windows.Forms.Form;
                    if (form != null)
                    {
                        form.Restore();
                        form.Restore();
                    }

                    // A window with no DockPanel is not attached to the main panel. It is docked
                    // back in using the default docking state.
                    if (dma.DockPanel == null)
                    {
                        dma.Show(dockPanel1, defaults.DockingState);
                    }
                    else
                    {
                        dma.Show();
                    }
                }
                else
                {
                    dma = await CreateNewDMAWindow();
                    dma.Show(dockPanel1, defaults.DockingState);
                }

                // Remember this window so that the next call can prefer it or skip past it.
                if (dma is frmSWTradeDMA tradeDMA)
                {
                    _lastShownDMAwindow = tradeDMA;
                }

                // Without an account, nothing is selected. A blank symbol selects only the
                // account, leaving the instrument unchanged.
                if (keyDTO != null)
                {
                    if (string.IsNullOrWhiteSpace(symbolExchange))
                    {
                        await ((frmSWTradeDMA)dma).SelectAccount(keyDTO);
                    }
                    else
                    {
                        await ((frmSWTradeDMA)dma).SelectAccountAndInstrument(keyDTO, symbolExchange, instrumentKind);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the overload above, reuse always picks the first trade window in dock order. No
        /// account or last-shown matching is done.
        /// </summary>
        public async Task ShowTradeDMA(SWInstrument instrumnet, bool useExistingDMA = true)
        {
            try
            {
                var defaults = _dockingFormDefaults.SingleOrDefault(x => x.FormType == typeof(frmSWTradeDMA));
                if (defaults == null)
                {
                    throw new Exception("Could not find defaults for frmSWTradeDMA");
                }

                DockContent? dma = null;
                if (useExistingDMA)
                {
                    dma = (DockContent?)dockPanel1.Contents.FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                }

                if (dma != null && !dma.IsDisposed)
                {
                    var form = dma.TopLevelControl as System.Windows.Forms.Form;
                    if (form != null)
                    {
                        form.Restore();
                        form.Restore();
                    }

                    if (dma.DockPanel == null)
                    {
                        dma.Show(dockPanel1, defaults.DockingState);
                    }
                    else
                    {
                        dma.Show();
                    }
                }
                else
                {
                    dma = await CreateNewDMAWindow();
                    dma.Show(dockPanel1, defaults.DockingState);
                }

                await ((frmSWTradeDMA)dma).TrySelectInstrument(instrumnet);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Timer handlers are async void, so any exception that escapes would be raised on the UI
        /// thread. Everything is caught and logged here instead.
        /// </summary>
        private async void _paymentDueBannerTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                await UpdateMinPaymentDueBanner();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_paymentDueBannerTimer_Tick));
            }
        }

        private async void _timeSyncTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                await CheckTimeSyncPopup();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_timeSyncTimer_Tick));
            }
        }

        private async void frmSandwich_FormClosing(object? sender, FormClosingEventArgs e)
        {
            try
            {
                if (!await ContinueToCloseApplication())
                {
                    e.Cancel = true;
                }

                // Handlers are detached so that the singletons stop calling into this form once it
                // closes.
                SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
                OnlineMonitor.Instance.OnlineStatusChanged -= Instance_OnlineStatusChanged;

                SandwichManager.Instance.OnFills -= SandwichManager_OnFills;

                // The buffer id is set only if algo events were subscribed, so unsubscribe only
                // then.
                if (_algoManagerEventBufferId != null)
                {
                    ExecutionAlgoManager.Instance.UnSubscribeFromAlgoEvents(_algoManagerEventBufferId.Value);
                }

                if (ApplicationLayoutManager.Instance.SaveLayout)
                {
                    SaveFormLayout();
                }

                // Marks the exit as clean. On load, a false value means the previous run ended
                // without reaching this point.
                UserSettings.Instance.SafeShutDown = true;
                UserSettings.Instance.Save();

                var telegramBot = SWTelegramBot.Instance;
                if (telegramBot != null)
                {
                    // Awaited last, so settings and layout are already saved even if sending the
                    // message fails.
                    await telegramBot.SendShutdownMessage();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmSandwich_FormClosing));
            }
        }

        private async void frmSandwich_Load(object? sender, EventArgs e)
        {
            try
            {
                pnlPopUp.Visible = false;
                if (UserSettings.Instance.WindowMaximised)
                {
                    Location = UserSettings.Instance.WindowLocation;
                    WindowState = FormWindowState.Maximized;
                    Size = UserSettings.Instance.WindowSize;
                }
                else if (UserSettings.Instance.WindowMinimised)
                {
                    Location = UserSettings.Instance.WindowLocation;
                    WindowState = FormWindowState.Maximized;
                    Size = UserSettings.Instance.WindowSize;
                }
                else if (UserSettings.Instance.WindowSize != new System.Drawing.Size(0, 0))
                {
                    WindowState = FormWindowState.Normal;
                    Location = UserSettings.Instance.WindowLocation;
                    Size = UserSettings.Instance.WindowSize;

                    // The saved position may lie on a monitor that is no longer attached.
                    // Maximising keeps the window reachable.
                    if (!IsFormFullyVisible(this))
                    {
                        WindowState = FormWindowState.Maximized;
                    }
                }
                else
                {
                    WindowState = FormWindowState.Maximized;
                }

                // Falls back to the default form layout when no saved layout can be loaded.
                if (!LoadFormsFromConfig())
                {
                    LoadFormsFromDefault();
                }

                // Pushes the current online state once, so the UI reflects it before any change
                // event arrives.
                Instance_OnlineStatusChanged(null, new OnlineMonitorEventArgs(OnlineMonitor.Instance.OnlineAtLastCheck, false));

                AttachFormEvents();

                // Announcements and update checks run in the background so that loading is not
                // held up by network calls.
                Task.Run(async () => await SandwichAnnouncementsClient.Instance.ShowMessages());
                Task.Run(async () => { await CheckForUpdatesAndDisplay(); });

                // Must be checked before the flag is reset below. Otherwise an unclean shutdown
                // would never be reported.
                if (!UserSettings.Instance.SafeShutDown)
                {
                    CreateAndDisplayUnsafeShutDownPopup();
                }

                CheckAndCreateDecimalPopUp();

                // Cleared for this session and saved at once, so a crash before closing is
                // detected on the next start.
                UserSettings.Instance.SafeShutDown = false;
                UserSettings.Instance.Save();

#pragma warning disable CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                ThemeIcons.SetColours();
#pragma warning restore CS4014 // Because this call is not awaited, execution of the current method continues before the call is completed
                EnableAlgos();

                // Algos are enabled first, so that any with open orders can be found and handled.
                await CheckForAlgosWithOpenOrders();

                // Ready-state changes are delivered through a buffer that passes on every item, so
                // none are dropped.
                var automationReadyStateChangedBuffer = BufferManager.Instance.CreateAllItemsBuffer<AutomationWorkerReadyStateChangedEventArgs>(AutomationManager_AutomationReadyStateChangedBufferAction, "frmSandwich|AutomationReadyStateChanged");
                (await AutomationManager.GetInstance()).SubscribeToAutomationReadyStateChanged(automationReadyStateChangedBuffer);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmSandwich_Load));
            }
        }

        private async void _updateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Once an update has been found and shown, the timer is stopped for good.
                if (await CheckForUpdatesAndDisplay())
                {
                    // Detaching the handler before disposing ensures that no further tick reaches
                    // this method.
                    _updateTimer.Tick -= _updateTimer_Tick;
                    _updateTimer.Stop();
                    _updateTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_updateTimer_Tick));
            }
        }
    }
}
