using Microsoft.Win32;
using Newtonsoft.Json;

using PortfolioManager.Forms;
using PortfolioManager.Forms.Testing;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Main;
using Sandwich.Menus;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.Reporting;
using Sandwich.PortfolioManager.Forms.Testing;
using Sandwich.SupportTools.OrderAudits;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.ApiKeys;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.OnlineMonitors;
using MITEVEX.Engine.Time;
using MITEVEX.Models.ApiKeys;

using MITEVEX.WebService.Models;
using MITEVEX.WebService.MultiAccountLogin;

using System.Text.Json.Nodes;

using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{
	/// <summary>
	/// Set at the end of the constructor after the timers and event handlers are wired. Code
	/// reading it during construction sees the previous value or null.
	/// </summary>
	public static frmSandwich RunningInstance { get; private set; }
	private DeserializeDockContent _deserializeDockContent;
	private List<DockingFormDefault> _dockingFormDefaults;

	private readonly Timer _paymentDueBannerTimer = new();
	private readonly Timer _updateTimer = new();
	private readonly TimeHelper _timeHelper = new();
	private readonly Timer _timeSyncTimer = new();
	private readonly Timer _decimalFormatTimer = new();
	/// <summary>
	/// These maps hold the last time each exchange reported low or exceeded rate limits, keyed per
	/// exchange so that repeats for the same exchange can be recognised by time.
	/// </summary>
	private readonly Dictionary<ExchangeName, DateTime> _ratesLow = new();
	private readonly Dictionary<ExchangeName, DateTime> _ratesExceeded = new();
	private EmailService _emailService;
	private frmInternetHealth _internetHealthForm;
	private frmSWTradeDMA _lastShownDMAwindow;
	private frmHistoricalTrades _frmHistoricalTrades;
	private frmOrderAuditSummary _frmOrderAuditSummary;
	/// <summary>
	/// These two timestamps record when the unstable-connection warnings were last shown, so the
	/// message box and the toast can be limited separately.
	/// </summary>
	private DateTime _connectionVolatileMessageLastShown;
	private DateTime _connectionVolatileToastLastShown;
	private Guid? _algoManagerEventBufferId;
	private int _notificationCount;
	private OnlineStatus _onlineStatus;
	private swMessageBoxForm _unsableInternetMessageBox;
	private ucAfterParallelsSleep _ucAfterParallelsSleep;
	private frmLeverageMarginMode _frmLeverageMarginMode;
	private frmTheme _theme;
	/// <summary>
	/// The initial count of 1 lets only one caller at a time through the automation-not-ready path.
	/// </summary>
	private readonly SemaphoreSlim _automationNotReadySemaphore = new(1);
	private System.Threading.Timer _testTimer;
	private bool _chartingEnabled = true;
	private bool _chartLoadingEnabled;
	private bool _telegramIsSpamming;

	/// <summary>
	/// These exchanges are used by the debug weak-reference tools, which create instances, unload
	/// them and run a GC to check that they are collected.
	/// </summary>
	private List<ExchangeName> _bobNames = new()
	{
		ExchangeName.BinanceFutures,        
		ExchangeName.GateIOSpot,
		ExchangeName.BinanceSpotMargin,
		ExchangeName.Kraken,
		ExchangeName.CoinbasePro,
		ExchangeName.Bitfinex,
		ExchangeName.KrakenFutures,
		ExchangeName.BybitInverse,
		ExchangeName.BinanceSpot
	};

	/// <summary>
	/// Weak references let the memory checks see whether exchange objects were collected without
	/// keeping them alive.
	/// </summary>
	private List<WeakReference> _weakBobReferences = new();
	private string _tagName = "SW Demo Live";
	private readonly List<WeakReference> _weakSWExchangeReferences = new();
	private readonly List<ExchangeName> _swExchangeNames = new();

	private System.ComponentModel.IContainer components;
	private MenuStrip menuStrip1;
	private swToolStripMenuItem exchangeAppsToolStripMenuItem;
	private swToolStripMenuItem bitMEXMultiAccountToolStripMenuItem;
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
	private ToolStripMenuItem orderAuditToolStripMenuItem;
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
	private ToolStripMenuItem miDontClickHere1;
	private ToolStripMenuItem miDontClickHere2;
	private ToolStripMenuItem sendLogsToolStripMenuItem;
	private ToolStripMenuItem algoCacheInspectorToolStripMenuItem;
	private swToolStripMenuItem miWatchList;
	private ToolStripMenuItem prototypingToolStripMenuItem;
	private ToolStripMenuItem miTWAP2;
	private swToolStripMenuItem miOrderAudit;
	private ToolStripMenuItem testBinanceOrderFeedbackToolStripMenuItem;
	private ToolStripMenuItem algoManagerToolStripMenuItem;
	private ToolStripMenuItem automationsToolStripMenuItem;
	private ToolStripMenuItem automationsPopupToolStripMenuItem;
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
	private ToolStripMenuItem miViewSubscriptions;
	private ToolStripMenuItem sWExchangesToolStripMenuItem;
	private ToolStripMenuItem miAccountInstruments;
	private ToolStripMenuItem miClientSideLoadKeys;
	private ToolStripMenuItem algosToolStripMenuItem;
	private ToolStripMenuItem theBusyBastardToolStripMenuItem;
	private ToolStripMenuItem simExchangeToolStripMenuItem;
	private ToolStripMenuItem cashierToolStripMenuItem;
	private ToolStripSeparator toolStripSeparator6;
	private ToolStripMenuItem miRunGC;
	private ToolStripMenuItem miSetLOHCompactOnce;
	private ToolStripMenuItem enableDisableAlgoChartsToolStripMenuItem;
	private ToolStripMenuItem enableDisableShowAlgoChartLoadTimeToolStripMenuItem;
	private ToolStripMenuItem miAPIDebugging;
	private ToolStripMenuItem miAPiAlgos;
	private ToolStripMenuItem spamTelegramToolStripMenuItem;

	public frmSandwich()
	{
		InitializeComponent();
		ThemeManager.SetupWFTheme(dockPanel1);
		InitForm();

		// Each entry ties a menu item to the docked form type it opens and where it docks.
		// ShowFormOnInitialShow picks the forms opened on the first start without a saved layout.
		// SupportsMultipleInstances false keeps a single window for the algo manager, algo detail
		// grid and automation station. CloseOnExit marks tool windows that are closed at shutdown.
		_dockingFormDefaults = new List<DockingFormDefault>
		{
			new()
			{
				// The list is built after InitForm, so anything InitForm does cannot rely on these
				// defaults yet.
				MenuItem = miAccounts,
				FormType = typeof(frmPMAccounts),
				DockingState = DockState.DockLeft,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miFeedback,
				FormType = typeof(frmPMFeedback),
				DockingState = DockState.DockBottom,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miLog,
				FormType = typeof(frmSWLog),
				DockingState = DockState.DockBottom,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miPortfolioDashboard,
				FormType = typeof(frmSWDashboard),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miBalances,
				FormType = typeof(frmSWBalances),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miPositions,
				FormType = typeof(frmSWPositions),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miOrders,
				FormType = typeof(frmSWOrders),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miCompletedOrders,
				FormType = typeof(frmSWCompletedOrders),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miExposures,
				FormType = typeof(frmSWExposures),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true
			},
			new()
			{
				MenuItem = miWebsocketSummary,
				FormType = typeof(frmWebsocketSummary),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false
			},
			new()
			{
				MenuItem = miAlgos,
				FormType = typeof(frmSWAlgoManager),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false,
				SupportsMultipleInstances = false
			},
			new()
			{
				MenuItem = miAlgoDetailGrid,
				FormType = typeof(frmSWAlgoDetailGrid),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false,
				SupportsMultipleInstances = false
			},
			new()
			{
				MenuItem = miAutomations,
				FormType = typeof(frmAutomationStation),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false,
				SupportsMultipleInstances = false
			},
			new()
			{
				MenuItem = miDMA,
				FormType = typeof(frmSWTradeDMA),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = true,
				SupportsMultipleInstances = true
			},
			new()
			{
				MenuItem = miCli,
				FormType = typeof(frmCli),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false
			},
			new()
			{
				MenuItem = miWatchList,
				FormType = typeof(frmSWWatchList),
				DockingState = DockState.Document,
				ShowFormOnInitialShow = false
			},
			new()
			{
				MenuItem = miOneMinuteCandleLogger,
				FormType = typeof(frmOneMinuteCandleLogger),
				DockingState = DockState.Document,
				CloseOnExit = true
			},
			new()
			{
				MenuItem = miVanillaArbitrage,
				FormType = typeof(frmVanillaArb),
				DockingState = DockState.Document,
				CloseOnExit = true
			},
			new()
			{
				MenuItem = miOrderbookFileViewer,
				FormType = typeof(frmOrderBookFileViewer),
				DockingState = DockState.Document,
				CloseOnExit = true
			},
			new()
			{
				MenuItem = miOrderbookViewer,
				FormType = typeof(frmOrderBookViewer),
				DockingState = DockState.Document,
				CloseOnExit = true
			},
			new()
			{
				MenuItem = miZAPremium,
				FormType = typeof(frmZAPremium),
				DockingState = DockState.Document,
				CloseOnExit = true
			},
		};

		ResetIconAndTextInDebug();
		AddVersionNumber();

		_emailService = new EmailService();

		// One hour, in milliseconds, between payment-due banner checks.
		_paymentDueBannerTimer.Interval = 3600000;
		_paymentDueBannerTimer.Tick += _paymentDueBannerTimer_Tick;
		_paymentDueBannerTimer.Start();

		_updateTimer.Interval = 1200000; // 20 minutes
		_updateTimer.Tick += _updateTimer_Tick;
		_updateTimer.Start();

		_timeSyncTimer.Interval = 300000; // 5 minutes
		_timeSyncTimer.Tick += _timeSyncTimer_Tick;
		_timeSyncTimer.Start();

		_decimalFormatTimer.Interval = 60000; // 1 minute
		_decimalFormatTimer.Tick += _decimalFormatTimer_Tick;
		_decimalFormatTimer.Start();

		// This is a static event and holds a reference to this form until it is unsubscribed.
		SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
		// Published before hotkeys and engine events are wired, so handlers that reach the form
		// through RunningInstance can find it once events start arriving.
		RunningInstance = this;

		SetHotKeys();

		ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionTwo);
		ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

		// Singleton events keep this form reachable for as long as they stay subscribed.
		OnlineMonitor.Instance.OnlineStatusChanged += Instance_OnlineStatusChanged;
		SandwichManager.Instance.OnFills += SandwichManager_OnFills;
		Cashier.Instance.MinimumAmountDueUSDCheck += Instance_MinimumAmountDueUSDChanged;

		// The algo event buffer filters messages before they are queued and hands them to
		// AlgoEventAction. The returned subscription id is kept so the form can later stop
		// receiving algo events.
		var algoEventBuffer = BufferManager.Instance.CreateAllItemsBuffer<AlgoEventArgs>(AlgoEventAction, "frmSandwich|AlgoEvent", FilterOutMessagesBeforeEnqueue);
		_algoManagerEventBufferId = ExecutionAlgoManager.Instance.SubscribeToAlgoEvents(algoEventBuffer);

		RateLimitMonitor.Instance.OnRateLimitsRunningLow += Instance_OnRateLimitsRunningLow;
		RateLimitMonitor.Instance.OnRateLimitsExceeded += Instance_OnRateLimitsExceeded;
		RateLimitMonitor.Instance.OnIPBanned += Instance_OnIPBanned;

		// This timer is held only by a local variable and ticks every second. The Tick handler
		// subscription keeps it running for the form's lifetime, and it is never stopped from this
		// class.
		var ratesTimer = new Timer();
		ratesTimer.Tick += RatesTimer_Tick;
		ratesTimer.Interval = 1000;
		ratesTimer.Start();
	}

	#region Hotkeys

	private void SetHotKeys()
	{
		var hotkeys = Statics.AppWideHotkeys;

		// Builds the "Ctrl+<key>" hint shown beside a menu item. This only sets the display text;
		// the key handling itself lives in the app-wide hotkey map, so changing the map updates
		// the hints but not the other way round.
		Action<HotKey, ToolStripMenuItem> setMenuText = (HotKey hotKey, ToolStripMenuItem mi) =>
		{
			// Reverse lookup from hotkey to key. If no entry maps to this hotkey, FirstOrDefault
			// returns a default pair and the menu still shows "Ctrl+" with the default key, so
			// every hotkey passed in below needs an entry in the map.
			var key = hotkeys.FirstOrDefault(x => x.Value == hotKey).Key;
			var text = $"Ctrl+{key}";

			// The automation station is labelled as a preview in its shortcut text, giving a menu
			// text like "(Preview) Ctrl+A".
			if (hotKey == HotKey.AutomationStation)
			{
				text = $"(Preview) {text}";
			}

			mi.ShortcutKeyDisplayString = text;
		};

		setMenuText(HotKey.Keys, miManageKeys);
		setMenuText(HotKey.PortfolioDashboard, miPortfolioDashboard);
		setMenuText(HotKey.Exposures, miExposures);
		setMenuText(HotKey.Balances, miBalances);
		setMenuText(HotKey.Positions, miPositions);
		setMenuText(HotKey.Orders, miOrders);
		setMenuText(HotKey.DMA, miDMA);
		setMenuText(HotKey.CLI, miCli);
		setMenuText(HotKey.AlgoManager, miAlgos);
		setMenuText(HotKey.AutomationStation, miAutomations);
		setMenuText(HotKey.Watchlist, miWatchList);
	}

	#endregion

	#region Closing Offer

	/// <summary>
	/// Decides whether the application may close. It returns true straight away when nothing is
	/// running. Otherwise it asks the user and returns true only on Yes. It is static so callers
	/// can use it without holding the form, but it shows a modal dialog and should run on the UI
	/// thread.
	/// </summary>
	public static async Task<bool> ContinueToCloseApplication()
	{
		// Counts only algos in the Running state. Paused or finished session algos do not trigger
		// the warning.
		var algoRunningCount = ExecutionAlgoManager.Instance.GetSessionAlgos().Where(x => x.State == AlgorithmState.Running).Count();

		// Awaiting the automation manager may create or finish loading it, so the first close
		// request can take longer than later ones.
		var automationsList = (await AutomationManager.GetInstance()).AutomationsWorkers;
		// Uses IsActivelyMonitoring rather than the raw worker count, so workers that exist but
		// are idle do not block closing.
		var actuallyRunningAutomations = automationsList.Where(x => x.IsActivelyMonitoring()).ToList();

		var automationsCount = actuallyRunningAutomations.Count();

		var appClosingMessage = "";
		var showApplicationClosingMessageboxWarning = false;

		// The two counts build the message separately. With 3 algos and 0 automations, only the
		// algo sentence appears, followed by the shared closing lines.
		if (algoRunningCount > 0)
		{
			appClosingMessage = $"There are {algoRunningCount} algos still running.{Environment.NewLine}{Environment.NewLine}";
			showApplicationClosingMessageboxWarning = true;
		}

		if (automationsCount > 0)
		{
			appClosingMessage += $"There are {automationsCount} automations still running.{Environment.NewLine}{Environment.NewLine}";
			showApplicationClosingMessageboxWarning = true;
		}

		// These closing lines are appended even when nothing is running. That is harmless because
		// the early return below skips the dialog in that case.
		appClosingMessage += $"These will stop running if you close Sandwich.{Environment.NewLine}{Environment.NewLine}";
		appClosingMessage += $"Are you sure you want to close Sandwich?";

		// No running algos or automations means the app closes without asking the user.
		if (!showApplicationClosingMessageboxWarning)
		{
			return true;
		}

		var result = swMessageBox.Show(appClosingMessage, "Sandwich Closing", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

		// Anything other than an explicit Yes, including closing the dialog, cancels the
		// application close.
		if (result != DialogResult.Yes)
		{
			return false;
		}

		return true;
	}

	#endregion
}
