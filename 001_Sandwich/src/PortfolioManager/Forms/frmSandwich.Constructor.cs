/*
 * Builds the main docking window and connects it to the background services that report on the
 * application's health. The constructor lays out the UI and registers diagnostic and latency
 * callbacks. It then sets the menu-to-window defaults, starts several periodic timers and
 * subscribes to service events. Before any real event arrives, it shows every health indicator as
 * Good. Each status handler moves itself onto the UI thread, updates the matching menu item and
 * calls PopulateOverallHealth. A two-second timer then rotates which overall-health text the
 * online-status item shows.
 */
using Google.Authenticator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.ServiceProviders;
using HtmlAgilityPack;
using PortfolioManager.Forms.Testing;
using Sandwich.Forms.TaskManager;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.Debugging.Bots;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// This is the new Sandwich core for the portfolio manager.  It has a DockContainer which will host all docking forms within the application.
    /// </summary>    
    public partial class frmSandwich : Form, IEngineRequiredUserInterface
    {
        /// <summary>
        /// Ticks every 3600000 ms, which is one hour.
        /// </summary>
        private readonly System.Windows.Forms.Timer _paymentDueBannerTimer = new System.Windows.Forms.Timer();
        private readonly System.Windows.Forms.Timer _updateTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Started in the constructor only while Statics.WinformsSunsetDate has not yet passed;
        /// otherwise it is never started.
        /// </summary>
        private readonly System.Windows.Forms.Timer _sunsetTimer = new System.Windows.Forms.Timer();

        private readonly TimeHelper _timeHelper = WinFormsServiceProvider.TimeHelper;
        /// <summary>
        /// Holds the StatusTextItems list and the DisplayIndex that _overallHealthTimer_Tick
        /// advances through them.
        /// </summary>
        private OverallSandwichHealthHelper _overallHealth = new OverallSandwichHealthHelper();
        private readonly System.Windows.Forms.Timer _timeSyncTimer = new System.Windows.Forms.Timer();
        private readonly System.Windows.Forms.Timer _decimalFormatTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Set to a 2000 ms interval in the constructor, so the displayed health text changes every
        /// two seconds.
        /// </summary>
        private System.Windows.Forms.Timer _overallHealthTimer = new System.Windows.Forms.Timer();

        private readonly HelicopterMom _helicopterMom = WinFormsServiceProvider.HelicopterMom;
        private readonly IEngineSettingsService _engineSettingsService = WinFormsServiceProvider.EngineSettingsService;

        private Dictionary<ExchangeName, DateTime> _ratesLow = new Dictionary<ExchangeName, DateTime>();
        private Dictionary<ExchangeName, DateTime> _ratesExceeded = new Dictionary<ExchangeName, DateTime>();

        /// <summary>
        /// An initial count of 1 lets only one caller hold the semaphore at a time.
        /// </summary>
        private SemaphoreSlim _automationNotReadySemaphore = new SemaphoreSlim(1);

        bool _chartingEnabled = true;

        private List<ExchangeName> _bobNames = new List<ExchangeName>
        {
            ExchangeName.Binance,
            ExchangeName.VALR,
            ExchangeName.KrakenSpot,
            ExchangeName.Luno,
            ExchangeName.Bybit,
            ExchangeName.OKX,
            ExchangeName.Bitstamp,
            ExchangeName.Coinbase,
        };
        /// <summary>
        /// Weak references do not keep their targets alive, so the objects listed here can still be
        /// garbage collected.
        /// </summary>
        private List<WeakReference> _weakBobReferences = new List<WeakReference>();
        private string _tagName = "SW Demo Live";
        private List<WeakReference> _weakSWExchangeReferences = new List<WeakReference>();
        private List<ExchangeName> _swExchangeNames = new List<ExchangeName>();

        public frmSandwich()
        {
            // Must run first, because every later step refers to designer-created controls such as
            // pnlPopUp, dockPanel1 and the menu items.
            InitializeComponent();
            pnlPopUp.Visible = false;
            // The docking library calls this delegate to turn each saved persist string back into
            // a content window when a layout is restored.
            _deserializeDockContent = GetContentFromPersistString;
            _internetHealthForm = new frmInternetHealth();
            _taskManagerForm = new frmTaskManager();
            _unsableInternetMessageBox = new swMessageBoxForm(string.Empty);
            WinFormsServiceProvider.DiagnosticTool.RegisterDiagnosticMethod(RunDiagnosticOfOpenForms);

            // The two latency getters are registered before InitUIPriority1Measurement and
            // InitUIPriority3Measurement start measuring, so the health monitor can poll them as
            // soon as values exist.
            WinFormsServiceProvider.PCHealthMonitor.RegisterGetHealthMonitorMetricMethod(GetLatestUIPriority1LatencyNumber);
            WinFormsServiceProvider.PCHealthMonitor.RegisterGetHealthMonitorMetricMethod(GetLatestUIPriority3LatencyNumber);
            InitUIPriority1Measurement();
            InitUIPriority3Measurement();

            ThemeManager.SetupWFTheme(dockPanel1);

            InitForm();

            // This runs after InitializeComponent has created controls on the UI thread, so
            // SynchronizationContext.Current here is the WinForms UI context that Program shares
            // with other code.
            Program.UiContext = SynchronizationContext.Current;

            // Each entry links a menu item to a form type, a default dock state and whether that
            // form shows on first display; CreateOrShowWindow reads FormType, DockingState and
            // SupportsMultipleInstances from these entries. frmBotFather appears twice, once under
            // miBotFather and once under botFatherToolStripMenuItem.
            _dockingFormDefaults = new List<DockingFormDefault>
            {
                new DockingFormDefault { MenuItem = miAccounts,                         FormType = typeof(frmPMAccounts),                       DockingState = DockState.DockLeft,  ShowFormOnInitialShow = true,  },
                new DockingFormDefault { MenuItem = miFeedback,                         FormType = typeof(frmPMFeedback),                       DockingState = DockState.DockBottom,ShowFormOnInitialShow = true },

                new DockingFormDefault { MenuItem = miPortfolioDashboard,               FormType = typeof(frmSWDashboard),                      DockingState = DockState.Document,  ShowFormOnInitialShow = true },
                new DockingFormDefault { MenuItem = miBalances,                         FormType = typeof(frmSWBalances),                       DockingState = DockState.Document,  ShowFormOnInitialShow = true  },
                new DockingFormDefault { MenuItem = miPositions,                        FormType = typeof(frmSWPositions),                      DockingState = DockState.Document,  ShowFormOnInitialShow = true  },
                new DockingFormDefault { MenuItem = miOrders,                           FormType = typeof(frmSWOrders),                         DockingState = DockState.Document,  ShowFormOnInitialShow = true  },
                new DockingFormDefault { MenuItem = miCompletedOrders,                  FormType = typeof(frmSWCompletedOrders),                DockingState = DockState.Document,  ShowFormOnInitialShow = true  },
                new DockingFormDefault { MenuItem = miExposures,                        FormType = typeof(frmSWExposures),                      DockingState = DockState.Document,  ShowFormOnInitialShow = true  },

                new DockingFormDefault { MenuItem = miAlgos,                            FormType = typeof(frmSWAlgoManager),                    DockingState = DockState.Document,  ShowFormOnInitialShow = true,   SupportsMultipleInstances = false },
                new DockingFormDefault { MenuItem = miAlgoDetailGrid,                   FormType = typeof(frmSWAlgoDetailGrid),                 DockingState = DockState.Document,  ShowFormOnInitialShow = false,   SupportsMultipleInstances = false },
                new DockingFormDefault { MenuItem = miAutomations,                      FormType = typeof(frmAutomationStation),                DockingState = DockState.Document,  ShowFormOnInitialShow = true,    SupportsMultipleInstances = false },

                new DockingFormDefault { MenuItem = miDMA,                              FormType = typeof(frmSWTradeDMA),                       DockingState = DockState.Document,   ShowFormOnInitialShow = true,   SupportsMultipleInstances = true },
                new DockingFormDefault { MenuItem = miCli,                              FormType = typeof(frmCli),                              DockingState = DockState.Document,   ShowFormOnInitialShow = false },
                new DockingFormDefault { MenuItem = miWatchList,                        FormType = typeof(frmSWWatchList),                      DockingState = DockState.Document,   ShowFormOnInitialShow = false },
                new DockingFormDefault { MenuItem = miDOMTrader,                        FormType = typeof(frmDOMTraderDMA),                     DockingState = DockState.Document,   ShowFormOnInitialShow = false, SupportsMultipleInstances = true },

                new DockingFormDefault { MenuItem = miBotFather,                        FormType = typeof(frmBotFather),                        DockingState = DockState.Document,  CloseOnExit = true },                
                new DockingFormDefault { MenuItem = botFatherToolStripMenuItem,         FormType = typeof(frmBotFather),                        DockingState = DockState.Document,  CloseOnExit = true },
                new DockingFormDefault { MenuItem = miOneMinuteCandleLogger,            FormType = typeof(frmOneMinuteCandleLogger),            DockingState = DockState.Document,  CloseOnExit = true },                
            };

            ResetIconAndTextInDebug();
            AddVersionNumber();

            // 3600000 ms is one hour.
            _paymentDueBannerTimer.Interval = 3600000;
            _paymentDueBannerTimer.Tick += new EventHandler(_paymentDueBannerTimer_Tick);
            _paymentDueBannerTimer.Start();
            // DateTime.Now is local time, so the cut-off is checked against the machine's local
            // clock, and only once, at construction.
            if (Statics.WinformsSunsetDate >= DateTime.Now)
            {
                _sunsetTimer.Interval = 3600000;
                _sunsetTimer.Tick += new EventHandler(_sunsetTimer_Tick);
                _sunsetTimer.Start();
            }
            // 1200000 ms is 20 minutes.
            _updateTimer.Interval = 1200000;
            _updateTimer.Tick += new EventHandler(_updateTimer_Tick);
            _updateTimer.Start();
            // 300000 ms is 5 minutes.
            _timeSyncTimer.Interval = 300000;
            _timeSyncTimer.Tick += new EventHandler(_timeSyncTimer_Tick);
            _timeSyncTimer.Start();
            // 60000 ms is one minute.
            _decimalFormatTimer.Interval = 60000;
            _decimalFormatTimer.Tick += new EventHandler(_decimalFormatTimer_Tick);
            _decimalFormatTimer.Start();
            WinFormsServiceProvider.SleepHelper.ComputerWokeUpAfterSleep += SleepHelper_ComputerWokeUpAfterSleep;

            _overallHealthTimer.Interval = 2000;
            _overallHealthTimer.Tick += _overallHealthTimer_Tick;
            _overallHealthTimer.Start();

            // The instance is published only after the timers are running and before the service
            // subscriptions are made.
            RunningInstance = this;
            SetHotKeys();

            ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionTwo);
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.Subscribe, Instance_OnlineStatusChanged);

            // Fill notifications and minimum-amount-due checks are delivered to this form through
            // OnFills and Instance_MinimumAmountDueUSDChanged.
            WinFormsServiceProvider.SWFunnel.SubscribeToFills(SWSubscribeType.Subscribe, OnFills);
            WinFormsServiceProvider.Cashier.SubscribeToMinimumAmountDueUSDCheck(SWSubscribeType.Subscribe, Instance_MinimumAmountDueUSDChanged);

            WinFormsServiceProvider.ExecutionAlgoManager.SubscribeToAlgoTradeFeedbackNotifications(SWSubscribeType.Subscribe, AlgoEventAction);

            // Three separate rate-limit events are handled: running low, exceeded, and an IP ban.
            WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsRunningLow(SWSubscribeType.Subscribe, Instance_OnRateLimitsRunningLow);
            WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnRateLimitsExceeded(SWSubscribeType.Subscribe, Instance_OnRateLimitsExceeded);
            WinFormsServiceProvider.RateLimitMonitor.SubscribeToOnIPBanned(SWSubscribeType.Subscribe, Instance_OnIPBanned);

            // Each nanny has two subscriptions: status changes go to its own handler, which
            // updates one menu item, while mute updates from all of them, including HelicopterMom,
            // go to the shared OnMuteSettingsAdjusted.
            WinFormsServiceProvider.BuffersNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.BuffersNanny_StatusChanged);
            WinFormsServiceProvider.BuffersNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            WinFormsServiceProvider.RateLimitNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.RateLimitNanny_StatusChanged);
            WinFormsServiceProvider.RateLimitNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            WinFormsServiceProvider.InternetHealthNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.InternetHealthNanny_StatusChanged);
            WinFormsServiceProvider.InternetHealthNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            WinFormsServiceProvider.SystemStatusNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.SystemStatusNanny_StatusChanged);
            WinFormsServiceProvider.SystemStatusNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            WinFormsServiceProvider.TimeSyncNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.TimeSyncNanny_StatusChanged);
            WinFormsServiceProvider.TimeSyncNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            WinFormsServiceProvider.SecurityNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, this.SecurityNanny_StatusChanged);
            WinFormsServiceProvider.SecurityNanny.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);
            
            _helicopterMom.SubscribeToStatusChanged(SWSubscribeType.Subscribe, HelicopterMom_StatusChanged);
            _helicopterMom.SubscribeToMuteUntilUpdated(SWSubscribeType.Subscribe, this.OnMuteSettingsAdjusted);

            // All eight status levels are Good, with the time stamp taken from SWDateTime.UTCNow.
            var defaultTMStatus = new HelicopterMomStatus(NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, NannyStatusLevel.Good, MITEVEX.Engine.Time.SWDateTime.UTCNow);
            // The same status is passed as both the old and the new value, and the handler is
            // called directly. This draws a healthy initial state before any real HelicopterMom
            // event arrives.
            var defaultDTO = new StatusChangedDTO<HelicopterMomStatus>(defaultTMStatus, defaultTMStatus);
            HelicopterMom_StatusChanged(defaultDTO);

            // The six nanny menu items are set to Good directly rather than through their
            // handlers. Their later Invalidate and PopulateOverallHealth calls happen only when a
            // real status change arrives.
            this.miTMBuffers.Status = NannyStatusLevel.Good;
            this.miTMRateLimits.Status = NannyStatusLevel.Good;
            this.miTMInternet.Status = NannyStatusLevel.Good;
            this.miTMSystem.Status = NannyStatusLevel.Good;
            this.miTMTimeSync.Status = NannyStatusLevel.Good;
            this.miTMSecurity.Status = NannyStatusLevel.Good;

            // This timer is a local variable and is never stored in a field. It acts as a one-shot
            // delay of about one second before the first minimum-amount-due update.
            System.Windows.Forms.Timer ratesTimer = new System.Windows.Forms.Timer();
            ratesTimer.Tick += RatesTimer_Tick;
            ratesTimer.Interval = (int)TimeSpan.FromSeconds(1).TotalMilliseconds;
            ratesTimer.Start();

            // Each of the three permission checks first tests SignedInUser for null. With no
            // signed-in user, none of miCustom, miFeeBurn or miBotFather is changed here.
            if (WinFormsServiceProvider.CredentialsManager.SignedInUser != null
                && WinFormsServiceProvider.CredentialsManager.SignedInUser.Permissions.Contains(Permission.CustomMenuItem))
            {
                this.miCustom.Visible = true;
            }

            if (WinFormsServiceProvider.CredentialsManager.SignedInUser != null
                && WinFormsServiceProvider.CredentialsManager.SignedInUser.Permissions.Contains(Permission.BinanceFeeBurn))
            {
                // This item is made visible only for users with the BinanceFeeBurn permission.
                this.miFeeBurn.Visible = true;
            }

            if (WinFormsServiceProvider.CredentialsManager.SignedInUser != null
                && WinFormsServiceProvider.CredentialsManager.SignedInUser.Permissions.Contains(Permission.BotFatherMenuItem))
            {
                // miBotFather is enabled rather than made visible, unlike the two items above.
                this.miBotFather.Enabled = true;
            }

            // Stops its own timer on the first tick, so it fires once. It then starts
            // Cashier.UpdateMinAmountDue on the thread pool and discards the task, so the UI
            // thread does not wait for it.
            void RatesTimer_Tick(object? sender, EventArgs e)
            {
                (sender as System.Windows.Forms.Timer).Stop();
                _ = Task.Run(async () => { await WinFormsServiceProvider.Cashier.UpdateMinAmountDue(); });
            }
        }
        
        /// <summary>
        /// Security status handler, which may be called on any thread. Every handler below uses the
        /// same pattern: when called off the UI thread it re-runs itself through Invoke and
        /// returns, and the re-run takes the UI-thread branch. Exceptions are logged through the
        /// Logger under the handler's own name.
        /// </summary>
        private async Task SecurityNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(async () => { await SecurityNanny_StatusChanged(e); });
                    return;
                }

                // Status changes the colour or icon state the item draws, and Invalidate makes it
                // repaint with that state.
                this.miTMSecurity.Status = e.NewStatus.StatusLevel;
                this.miTMSecurity.Invalidate();

                // Runs after the item is updated, so the combined health reflects this change.
                PopulateOverallHealth();
            }
            catch(Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(SecurityNanny_StatusChanged));
            }
        }

        /// <summary>
        /// Same pattern as the security handler, but the payload is a RateLimitStatus and the
        /// updated item is miTMRateLimits.
        /// </summary>
        private async Task RateLimitNanny_StatusChanged(StatusChangedDTO<RateLimitStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(async () => { await RateLimitNanny_StatusChanged(e); });
                    return;
                }

                this.miTMRateLimits.Status = e.NewStatus.StatusLevel;
                this.miTMRateLimits.Invalidate();

                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(RateLimitNanny_StatusChanged));
            }
        }

        private async Task TimeSyncNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Unlike its siblings, this lambda is not async and drops the returned Task.
                    // The re-run still logs its own failures through its own catch block.
                    Invoke(() => { TimeSyncNanny_StatusChanged(e); });
                    return;
                }

                // Only StatusLevel from the new status is used; the previous status in the DTO is
                // ignored.
                this.miTMTimeSync.Status = e.NewStatus.StatusLevel;
                this.miTMTimeSync.Invalidate();

                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(TimeSyncNanny_StatusChanged));
            }
        }

        /// <summary>
        /// Updates miTMSystem from the system-status nanny and then refreshes the overall health.
        /// </summary>
        private async Task SystemStatusNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(async () => { await SystemStatusNanny_StatusChanged(e); });
                    return;
                }

                this.miTMSystem.Status = e.NewStatus.StatusLevel;
                this.miTMSystem.Invalidate();

                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(SystemStatusNanny_StatusChanged));
            }
        }

        /// <summary>
        /// The payload is an InternetStatus. Only its StatusLevel reaches miTMInternet; the other
        /// fields are not shown here.
        /// </summary>
        private async Task InternetHealthNanny_StatusChanged(StatusChangedDTO<InternetStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(async () => { await InternetHealthNanny_StatusChanged(e); });
                    return;
                }

                this.miTMInternet.Status = e.NewStatus.StatusLevel;
                this.miTMInternet.Invalidate();

                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(InternetHealthNanny_StatusChanged));
            }
        }

        /// <summary>
        /// Updates miTMBuffers from the buffers nanny, following the same UI-thread pattern.
        /// </summary>
        private async Task BuffersNanny_StatusChanged(StatusChangedDTO<NannyStatus> e)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(async () => { await BuffersNanny_StatusChanged(e); });
                    return;
                }

                this.miTMBuffers.Status = e.NewStatus.StatusLevel;
                this.miTMBuffers.Invalidate();

                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(BuffersNanny_StatusChanged));
            }
        }

        /// <summary>
        /// Shows the window a menu item stands for (see _dockingFormDefaults). An open one is
        /// brought to the front; otherwise a new one is docked in its default state.
        /// </summary>
        private Task CreateOrShowWindow(DockingFormDefault componentDefault)
        {
            // Matches on the exact runtime type, so a subclass of FormType does not count as open.
            // Disposed windows are skipped so that a closed window is never reused.
            var open = dockPanel1.Contents.OfType<DockContent>().FirstOrDefault(x => x.GetType() == componentDefault.FormType && !x.IsDisposed);
            // Reuse happens only when a window is already open and the entry does not allow
            // multiple instances. For example, frmSWAlgoManager (false) is brought to the front,
            // while each click on miDMA (true) docks a new frmSWTradeDMA.
            if (open != null && !componentDefault.SupportsMultipleInstances)
            {
                open.Show();
                open.Activate();
                // No asynchronous work is done; the Task return type only fits a Task-returning
                // caller.
                return Task.CompletedTask;
            }

            // CreateDockingForm builds the form, and Show docks it into dockPanel1 in the entry's
            // default DockingState.
            CreateDockingForm(componentDefault.FormType).Show(dockPanel1, componentDefault.DockingState);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Advances DisplayIndex through StatusTextItems with wrap-around. With three items the
        /// index goes 0, 1, 2, then back to 0. With zero items, 0 + 1 &gt;= 0 holds, so the index
        /// stays 0.
        /// </summary>
        private async void _overallHealthTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // Until StatusTextItems has been filled, ticks do nothing.
                if (_overallHealth.StatusTextItems == null)
                {
                    return;
                }

                // Count() is evaluated on every tick, so the wrap point follows the current length
                // if the list changes between ticks.
                if (_overallHealth.DisplayIndex + 1 >= _overallHealth.StatusTextItems.Count())
                {
                    _overallHealth.DisplayIndex = 0;
                }
                else
                {
                    _overallHealth.DisplayIndex++;
                }

                // Forces the online-status item to repaint with the newly selected text.
                this.miOnlineStatus.Invalidate();
            }
            catch (Exception ex)
            {
                // This is an async void timer handler, so the inner catch stops a failure while
                // logging from escaping onto the UI thread.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(_overallHealthTimer_Tick));
                }
                catch (Exception) { }
            }
        }
    }
}
