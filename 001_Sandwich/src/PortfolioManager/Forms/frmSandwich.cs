/*
 * Declares part of the application's main window, a WinForms Form that also implements
 * IEngineRequiredUserInterface and exposes itself through a static RunningInstance property with a
 * private setter. The fields hold a docking-layout deserializer and its defaults, references to
 * child tool windows kept nullable until one is assigned, timestamps for when connection messages
 * and toasts were last shown, and two latency sets, each made of a last value, a stopwatch and a
 * timer. The designer fields declare the menu strip, the dock panel that hosts docked windows, and
 * pop-up panels. The only behavior in this part is the WndProc override. It lets the base form
 * process each Windows message first, then logs and looks up the screen when the window moves, and
 * closes the form when the session is ending.
 */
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
    /// <summary>
    /// Main window of sandwich. Operates in zombie mode from the moment it is created until the
    /// <see cref="frmSandwich"/> engine reports users logged in.
    /// </summary>
    public partial class frmSandwich : Form, IEngineRequiredUserInterface
    {
        /// <summary>
        /// Public name for the priority 1 latency measurement. Because it is const, its value is
        /// compiled into every assembly that references it, so changing the text means rebuilding
        /// those callers as well.
        /// </summary>
        public const string UiPriority1LatencyMeasurement = "Sandwich UI Priority 1 Latency Measurement";

        /// <summary>
        /// Name for the priority 3 measurement, the counterpart of the constant above, with its own
        /// last value, stopwatch and timer among the fields below.
        /// </summary>
        public const string UiPriority3LatencyMeasurement = "Sandwich UI Priority 3 Latency Measurement";

        /// <summary>
        /// A running instance of frmSandwich. It is guaranteed that only 1 instance of frmSandwich
        /// exists at a given time.
        /// </summary>
        public static frmSandwich? RunningInstance { get; private set; }

        /// <summary>
        /// DockPanel Suite delegate used when a saved layout is restored: it maps each persisted
        /// content string back to a dock content instance. It has no initializer, so it is null
        /// until the class assigns it.
        /// </summary>
        private DeserializeDockContent _deserializeDockContent;
        /// <summary>
        /// Also declared without an initializer, so the list is null, not empty, until it is
        /// assigned.
        /// </summary>
        private List<DockingFormDefault> _dockingFormDefaults;

        private frmInternetHealth _internetHealthForm;
        private frmTaskManager _taskManagerForm;

        /// <summary>
        /// These three references are nullable because no DMA, DOM or historical-transactions
        /// window has to exist; code reading them must handle null.
        /// </summary>
        private frmSWTradeDMA? _lastShownDMAwindow;
        private frmDOMTraderDMA? _lastShownDOMWindow;
        private frmHistoricalTransactions? _frmHistoricalTrades;

        /// <summary>
        /// Both timestamps start at DateTime.MinValue, the earliest representable time, so any
        /// elapsed time measured from them before the first assignment is enormous rather than
        /// zero.
        /// </summary>
        private DateTime _connectionVolatileMessageLastShown = DateTime.MinValue;
        private DateTime _connectionVolatileToastLastShown = DateTime.MinValue;

        /// <summary>
        /// Stays null until an event buffer id is stored; being nullable, it separates "no buffer"
        /// from Guid.Empty.
        /// </summary>
        private Guid? _algoManagerEventBufferId;

        /// <summary>
        /// the count displayed in online status icon
        /// </summary>
        private int _notificationCount;
        /// <summary>
        /// Current online state paired with the notification count above; both feed the online
        /// status menu item.
        /// </summary>
        private OnlineStatus _onlineStatus;

        /// <summary>
        /// Non-nullable message box and control fields with no initializer, so they hold null until
        /// assigned.
        /// </summary>
        private swMessageBoxForm _unsableInternetMessageBox;
        private ucAfterParallelsSleep _ucAfterParallelsSleep;

        private frmLeverageMarginMode? _frmLeverageMarginMode;
        private frmTheme? _theme;

        // Dev only
        private bool _chartLoadingEnabled = true;
        private bool _telegramIsSpamming = false;
        /// <summary>
        /// Counter that starts at zero; as an int it would wrap to negative if incremented past
        /// int.MaxValue without a checked context.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;

        private frmUPbitOrderbookTester? _obTester;
        private frmSyncOrderTesting? _orderTimingTester;

        /// <summary>
        /// Priority 1 set: a nullable last latency, a stopwatch, and a System.Threading.Timer,
        /// whose callbacks run on thread-pool threads, not on the UI thread, so they must marshal
        /// before touching controls.
        /// </summary>
        private decimal? _lastUIPriority1Latency;
        private Stopwatch? _stopwatch1;
        private System.Threading.Timer? _priority1Timer;

        /// <summary>
        /// Priority 3 set: same shape as priority 1, but with a WinForms Timer, which raises Tick
        /// through the UI message loop on the form's thread, so its delay also includes any queued
        /// UI work.
        /// </summary>
        private decimal? _lastUIPriority3Latency;
        private Stopwatch? _stopwatch3;
        private System.Windows.Forms.Timer? _priority3Timer;

        private frmOrderbookDeltasTest? _frmOrderbookDeltasTest;

        private frmJsonVersionMapper? _frmJsonMapper;

        private frmPriceDiscrepencies? _frmPriceDiscrepencies;

        #region Designer fields

        /// <summary>
        /// Container the WinForms designer uses for non-visual components, such as timers created
        /// in the designer, so they can be disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private swToolStripMenuItem exchangeAppsToolStripMenuItem;
        private swToolStripMenuItem bitMEXMultiAccountToolStripMenuItem;
        /// <summary>
        /// Docking host from the DockPanel Suite; the layout deserializer above restores content
        /// into this panel.
        /// </summary>
        private DockPanel dockPanel1;
        private swToolStripMenuItem userToolStripMenuItem;
        private swToolStripMenuItem reportingToolStripMenuItem;
        private swToolStripMenuItem statsInfoToolStripMenuItem;
        private swToolStripMenuItem helpToolStripMenuItem;
        private swToolStripMenuItem securityToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private swToolStripMenuItem logoutToolStripMenuItem;
        private swToolStripMenuItem miReportsFunding;
        private swToolStripMenuItem miReportsFeesAffiliates;
        private swToolStripMenuItem miReportsDepositsWithdrawals;
        private ToolStripSeparator toolStripSeparator4;
        private swToolStripMenuItem miReportsHistoricalTrades;
        private swToolStripMenuItem miPortfolioTransfers;
        private swToolStripMenuItem miPortfolioTransferInternal;
        private swToolStripMenuItem miPortfolioTransferSubAccount;
        private swToolStripMenuItem miReportsHistoricalOrders;
        private swToolStripMenuItem globalOrderbookToolStripMenuItem;
        private swToolStripMenuItem glabalVolumeDirectionToolStripMenuItem;
        private swToolStripMenuItem indexViewerMakerToolStripMenuItem;
        private swToolStripMenuItem fundingViewerToolStripMenuItem;
        private swToolStripMenuItem viewHelpToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private swToolStripMenuItem miAbout;
        private swToolStripMenuItem miCheckForUpdates;
        private swToolStripMenuItem miReleaseNotes;
        private swToolStripMenuItem miUserSettings;
        private ToolStripSeparator toolStripSeparator7;
        private swToolStripMenuItem miSendLogs;
        private swToolStripMenuItem miFeatureRequest;
        private swToolStripMenuItem miTesting;
        private swToolStripMenuItem miApiKeyManagementToolStripMenuItem;
        private swToolStripMenuItem miManageKeys;
        private swToolStripMenuItem miAddKey;
        private swToolStripMenuItem runDiagnosticToolToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        /// <summary>
        /// Panel declared for pop-up content, separate from the docking area.
        /// </summary>
        private Panel pnlPopUp;
        private swToolStripMenuItem showInternetHealthToolStripMenuItem;
        private Panel panel1;
        private swToolStripMenuItem miUser;
        private swToolStripMenuItem miSettings;
        private swToolStripMenuItem miNotifications;
        private swToolStripMenuItem miResetOTP;
        private swToolStripMenuItem miLogout;
        private swToolStripMenuItem miOnlineStatus;
        private swToolStripMenuItem miClearAll;
        private ToolStripSeparator toolStripSeparator8;
        private swToolStripMenuItem miTransfers;
        private swToolStripMenuItem trasnfersToolStripMenuItem;
        private swToolStripMenuItem withdrawalsToolStripMenuItem;
        private swToolStripMenuItem miVanillaArbitrage;
        private swToolStripMenuItem miOrderbookFileViewer;
        private swToolStripMenuItem miOrderbookViewer;
        private swToolStripMenuItem miZAPremium;
        private swToolStripMenuItem miDataLoggers;
        private swToolStripMenuItem miOneMinuteCandleLogger;
        private swToolStripMenuItem miOrderbookLogger;
        private swToolStripMenuItem miBBOLogger;
        private swToolStripMenuItem miBots;
        private swToolStripMenuItem miViewers;
        private swToolStripMenuItem miInternalTransfer;
        private swToolStripMenuItem miWithdraw;
        private swToolStripMenuItem subAccountTranferToolStripMenuItem;
        private ToolStripMenuItem miDebugging;
        private ToolStripMenuItem miLeverageAndMargin;
        private ToolStripMenuItem miTheme;
        private ToolStripMenuItem miSpamFillNotifications;
        private ToolStripMenuItem miNewFill;
        private ToolStripMenuItem miDGVChecker;
        private ToolStripMenuItem miPhantomFinder;
        private ToolStripMenuItem miGenerateAPIKeys;
        private ToolStripMenuItem miRiskManager;
        private ToolStripMenuItem miTradeHelpers;
        private ToolStripMenuItem miMarketCandleHistoryToDb;
        private ToolStripMenuItem miRateLimitExerciser;
        private swToolStripMenuItem miMemoryManagement;
        private swToolStripMenuItem miCreateBobWeakReferences;
        private swToolStripMenuItem miUnloadAllBobs;
        private swToolStripMenuItem miRunGCandCheckBobWeakReferences;
        private ToolStripSeparator toolStripSeparator10;
        private swToolStripMenuItem miCreateSWExchangeWeakReferences;
        private swToolStripMenuItem miUnloadAllSWExchanges;
        private swToolStripMenuItem miRunGCAndCheckSWExchangeWeakReferences;
        private ToolStripMenuItem miPerformance;
        private ToolStripMenuItem miThreadPerformance;
        private ToolStripMenuItem miBuffers;
        private ToolStripMenuItem miOrderBookTester;
        private ToolStripMenuItem miAlgoHistoryTemp;
        private swToolStripMenuItem miPortfolioDashboard;
        private swToolStripMenuItem miAccounts;
        private swToolStripMenuItem miExposures;
        private ToolStripSeparator toolStripSeparator1;
        private swToolStripMenuItem miBalances;
        private swToolStripMenuItem miPositions;
        private swToolStripMenuItem miOrders;
        private swToolStripMenuItem miCompletedOrders;
        private swToolStripMenuItem miTrade;
        private swToolStripMenuItem miDMA;
        private swToolStripMenuItem miCreateDMA;
        private ToolStripSeparator miCreateDMASeparator;
        private swToolStripMenuItem miCli;
        private swToolStripMenuItem miAlgoDetailGrid;
        private swToolStripMenuItem miSystem;
        private swToolStripMenuItem miFeedback;
        private swToolStripMenuItem miLog;
        private swToolStripMenuItem miWebsocketSummary;
        private ToolStripSeparator toolStripSeparator9;
        private swToolStripMenuItem miSaveLayout;
        private swToolStripMenuItem miAppLayoutSaveAs;
        private ToolStripSeparator miSaveLayoutSeperator;
        private swToolStripMenuItem miLoadLayout;
        private swToolStripMenuItem miAppLayoutResetDefaults;
        private ToolStripSeparator miLoadLayoutSeperator;
        private swToolStripMenuItem miBillingAccountToolStripMenuItem;
        /// <summary>
        /// Four menu items with these names; their handlers are not in this part of the class.
        /// </summary>
        private ToolStripMenuItem miDontClickHere1;
        private ToolStripMenuItem miDontClickHere2;
        private ToolStripMenuItem miDontClickHere3;
        private ToolStripMenuItem miDontClickHere4;
        private swToolStripMenuItem miReportIssue;
        private ToolStripMenuItem algoCacheInspectorToolStripMenuItem;
        private swToolStripMenuItem miWatchList;
        private ToolStripMenuItem prototypingToolStripMenuItem;
        private ToolStripMenuItem miTWAP2;
        private ToolStripMenuItem testBinanceOrderFeedbackToolStripMenuItem;
        private ToolStripMenuItem algoManagerToolStripMenuItem;
        private ToolStripMenuItem automationsToolStripMenuItem;
        private ToolStripMenuItem ticketsToolStripMenuItem;
        private ToolStripMenuItem miACT;
        private ToolStripMenuItem miCoinPage;
        private ToolStripMenuItem miBalancesPage;
        private swToolStripMenuItem miAlgos;
        private swToolStripMenuItem miBillingAccount;
        private swToolStripMenuItem miPortfolio;
        private ToolStripMenuItem aPIToolStripMenuItem;
        private ToolStripMenuItem miDebugViewSwagger;
        private ToolStripMenuItem miDebugStartAPI;
        private ToolStripMenuItem miDebugStopAPI;
        private swToolStripMenuItem miAutomations;
        private ToolStripMenuItem bobsToolStripMenuItem;
        private swToolStripMenuItem miSWCurrencies;
        private swToolStripMenuItem miSWInstruments;
        private swToolStripMenuItem miCurrencyConverterPrices;
        private swToolStripMenuItem miCurrencyConverterExchangeRates;
        private swToolStripMenuItem miCurrencyConverterMappings;
        private swToolStripMenuItem miCurrencyConverterNotFound;
        private ToolStripMenuItem miViewBobSubscriptions;
        private ToolStripMenuItem miViewSWExchangeSubscriptions;
        private ToolStripMenuItem sWExchangesToolStripMenuItem;
        private ToolStripMenuItem miAccountInstruments;
        private ToolStripMenuItem miClientSideLoadKeys;
        private ToolStripMenuItem algosToolStripMenuItem;
        private ToolStripMenuItem theBusyBastardToolStripMenuItem;
        private ToolStripMenuItem simExchangeToolStripMenuItem;
        private ToolStripMenuItem cashierToolStripMenuItem;
        private ToolStripMenuItem miTaskManager;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem miRunGC;
        private ToolStripMenuItem miSetLOHCompactOnce;
        private ToolStripMenuItem enableDisableAlgoChartsToolStripMenuItem;
        private ToolStripMenuItem enableDisableShowAlgoChartLoadTimeToolStripMenuItem;
        private ToolStripMenuItem miAPIDebugging;
        private ToolStripMenuItem miAPiAlgos;
        private ToolStripMenuItem spamTelegramToolStripMenuItem;
        private swToolStripMenuItem miDOMTrader;
        /// <summary>
        /// Status-light menu items, a custom control type that shows a light state next to the item
        /// text; six are declared here, for rate limits, buffers, system, internet, time sync and
        /// security.
        /// </summary>
        private swStatusLightToolStripMenuItem miTMRateLimits;
        private swStatusLightToolStripMenuItem miTMBuffers;
        private swStatusLightToolStripMenuItem miTMSystem;
        private swStatusLightToolStripMenuItem miTMInternet;
        private swStatusLightToolStripMenuItem miTMTimeSync;
        private swStatusLightToolStripMenuItem miTMSecurity;
        private ToolStripMenuItem miUPbitOrderbookTesterToolStripMenuItem;
        private ToolStripMenuItem gOBToolStripMenuItem;
        private ToolStripMenuItem threadCallStacksToolStripMenuItem;
        private ToolStripMenuItem botsToolStripMenuItem;
        private ToolStripMenuItem botFatherToolStripMenuItem;
        private ToolStripMenuItem spreaderBotToolStripMenuItem;
        private ToolStripMenuItem orderTimingTestingToolStripMenuItem;
        private ToolStripMenuItem miOrderReconTesting;
        private swToolStripMenuItem miNewDOMWindow;
        private ToolStripSeparator miDOMSeparator;
        private swToolStripMenuItem miCustom;
        private ToolStripMenuItem miFeeBurn;
        private swToolStripMenuItem miBotFather;
        private ToolStripMenuItem miOrderbookDelta;
        private ToolStripMenuItem miJsonVersionMapperToolStrip;
        private ToolStripMenuItem customTradingToolStripMenuItem;
        private ToolStripMenuItem historicalTransactionsToolStripMenuItem;
        private ToolStripMenuItem builderCodesToolStripMenuItem;
        private ToolStripMenuItem priceDiscrepenciesToolStripMenuItem;

        #endregion

        #region OS Event (Shutdown, mouse move)

        /// <summary>
        /// Window move and end of session event.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The base form handles the message first, so moving, sizing and the default reply to
            // Windows are done before the checks below run; nothing here changes m.Result.
            base.WndProc(ref m);

            // Only two message ids are handled, and every other message falls through to the
            // default branch untouched.
            switch (m.Msg)
            {
                // Windows message 3 is WM_MOVE, sent after the window's position has changed.
                case 3:
                    // The logger call's return value is discarded with the underscore, so the
                    // handler does not wait for the logging to finish.
                    _ = ServiceProviders.WinFormsServiceProvider.Logger.Warn($"Sandwich app was moved (to deal with screen issues)");
                    // Screen.FromRectangle returns the display that contains the largest part of
                    // the form's current bounds, or the nearest display if the bounds touch none.
                    Screen.FromRectangle(Bounds);
                    break;
                // When Windows asks whether the session may end, the form starts its normal close,
                // which raises FormClosing and FormClosed, so the shutdown logic of the main
                // window also runs at logoff or shutdown.
                case 0x0011: this.Close(); break; // WM_QUERYENDSESSION
                // Every other message keeps only the base processing done above.
                default: break;
            }
        }
        #endregion
    }
}
