namespace Sandwich.PortfolioManager.Forms {
  partial class frmSandwich {
    // Designer
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSandwich));
      this.menuStrip1 = new System.Windows.Forms.MenuStrip();
      this.userToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miUserSettings = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
      this.miBillingAccountToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.securityToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.logoutToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miApiKeyManagementToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miManageKeys = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAddKey = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPortfolio = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPortfolioDashboard = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAccounts = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miExposures = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.miBalances = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPositions = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOrders = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miCompletedOrders = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
      this.miReportsHistoricalTrades = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPortfolioTransfers = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPortfolioTransferInternal = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miPortfolioTransferSubAccount = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miTrade = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miDMA = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miCreateDMA = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miCreateDMASeparator = new System.Windows.Forms.ToolStripSeparator();
      this.miCli = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAlgos = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAlgoDetailGrid = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAutomations = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miWatchList = new Sandwich.CustomControls.swToolStripMenuItem();
      this.reportingToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miReportsFunding = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miReportsFeesAffiliates = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miReportsDepositsWithdrawals = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miReportsHistoricalOrders = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miSystem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miFeedback = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miLog = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miWebsocketSummary = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOrderAudit = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
      this.miSaveLayout = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAppLayoutSaveAs = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miSaveLayoutSeperator = new System.Windows.Forms.ToolStripSeparator();
      this.miLoadLayout = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miAppLayoutResetDefaults = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miLoadLayoutSeperator = new System.Windows.Forms.ToolStripSeparator();
      this.statsInfoToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.globalOrderbookToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.glabalVolumeDirectionToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.indexViewerMakerToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.fundingViewerToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.helpToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.viewHelpToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miFeatureRequest = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miSendLogs = new Sandwich.CustomControls.swToolStripMenuItem();
      this.runDiagnosticToolToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.showInternetHealthToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.miCheckForUpdates = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miReleaseNotes = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
      this.miAbout = new Sandwich.CustomControls.swToolStripMenuItem();
      this.exchangeAppsToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.bitMEXMultiAccountToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miTesting = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miDataLoggers = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miBBOLogger = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOneMinuteCandleLogger = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOrderbookLogger = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miMarketCandleHistoryToDb = new System.Windows.Forms.ToolStripMenuItem();
      this.miBots = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miVanillaArbitrage = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miViewers = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOrderbookFileViewer = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miOrderbookViewer = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miZAPremium = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miACT = new System.Windows.Forms.ToolStripMenuItem();
      this.miCoinPage = new System.Windows.Forms.ToolStripMenuItem();
      this.miBalancesPage = new System.Windows.Forms.ToolStripMenuItem();
      this.miDebugging = new System.Windows.Forms.ToolStripMenuItem();
      this.automationsPopupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.automationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miLeverageAndMargin = new System.Windows.Forms.ToolStripMenuItem();
      this.miTheme = new System.Windows.Forms.ToolStripMenuItem();
      this.miSpamFillNotifications = new System.Windows.Forms.ToolStripMenuItem();
      this.miNewFill = new System.Windows.Forms.ToolStripMenuItem();
      this.miPhantomFinder = new System.Windows.Forms.ToolStripMenuItem();
      this.miTradeHelpers = new System.Windows.Forms.ToolStripMenuItem();
      this.miRateLimitExerciser = new System.Windows.Forms.ToolStripMenuItem();
      this.miDGVChecker = new System.Windows.Forms.ToolStripMenuItem();
      this.miMemoryManagement = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miCreateBobWeakReferences = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miUnloadAllBobs = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miRunGCandCheckBobWeakReferences = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
      this.miCreateSWExchangeWeakReferences = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miUnloadAllSWExchanges = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miRunGCAndCheckSWExchangeWeakReferences = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
      this.miRunGC = new System.Windows.Forms.ToolStripMenuItem();
      this.miSetLOHCompactOnce = new System.Windows.Forms.ToolStripMenuItem();
      this.miPerformance = new System.Windows.Forms.ToolStripMenuItem();
      this.miThreadPerformance = new System.Windows.Forms.ToolStripMenuItem();
      this.miBuffers = new System.Windows.Forms.ToolStripMenuItem();
      this.miOrderBookTester = new System.Windows.Forms.ToolStripMenuItem();
      this.miDontClickHere1 = new System.Windows.Forms.ToolStripMenuItem();
      this.miDontClickHere2 = new System.Windows.Forms.ToolStripMenuItem();
      this.cashierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.enableDisableAlgoChartsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miAlgoHistoryTemp = new System.Windows.Forms.ToolStripMenuItem();
      this.orderAuditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.algoCacheInspectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.prototypingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miTWAP2 = new System.Windows.Forms.ToolStripMenuItem();
      this.testBinanceOrderFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.algoManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.aPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miDebugViewSwagger = new System.Windows.Forms.ToolStripMenuItem();
      this.miDebugStartAPI = new System.Windows.Forms.ToolStripMenuItem();
      this.miDebugStopAPI = new System.Windows.Forms.ToolStripMenuItem();
      this.miClientSideLoadKeys = new System.Windows.Forms.ToolStripMenuItem();
      this.miAPIDebugging = new System.Windows.Forms.ToolStripMenuItem();
      this.miAPiAlgos = new System.Windows.Forms.ToolStripMenuItem();
      this.ticketsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.bobsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miSWCurrencies = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miSWInstruments = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miCurrencyConverterPrices = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miViewSubscriptions = new System.Windows.Forms.ToolStripMenuItem();
      this.sWExchangesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miAccountInstruments = new System.Windows.Forms.ToolStripMenuItem();
      this.algosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.theBusyBastardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.simExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.spamTelegramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.miUser = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miResetOTP = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miBillingAccount = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miLogout = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miTransfers = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miInternalTransfer = new Sandwich.CustomControls.swToolStripMenuItem();
      this.subAccountTranferToolStripMenuItem = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miWithdraw = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miSettings = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miNotifications = new Sandwich.CustomControls.swToolStripMenuItem();
      this.miClearAll = new Sandwich.CustomControls.swToolStripMenuItem();
      this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
      this.miOnlineStatus = new Sandwich.CustomControls.swToolStripMenuItem();
      this.sendLogsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.pnlPopUp = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
      this.menuStrip1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip1
      // 
      this.menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
      this.menuStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userToolStripMenuItem,
            this.miApiKeyManagementToolStripMenuItem,
            this.miPortfolio,
            this.miTrade,
            this.reportingToolStripMenuItem,
            this.miSystem,
            this.statsInfoToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.exchangeAppsToolStripMenuItem,
            this.miTesting,
            this.miDebugging,
            this.miUser,
            this.miTransfers,
            this.miSettings,
            this.miNotifications,
            this.miOnlineStatus,
            this.sendLogsToolStripMenuItem});
      this.menuStrip1.Location = new System.Drawing.Point(0, 0);
      this.menuStrip1.Name = "menuStrip1";
      this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 0, 12, 0);
      this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
      this.menuStrip1.Size = new System.Drawing.Size(1317, 35);
      this.menuStrip1.TabIndex = 0;
      this.menuStrip1.Text = "menuStrip1";
      // 
      // userToolStripMenuItem
      // 
      this.userToolStripMenuItem.AutoSize = false;
      this.userToolStripMenuItem.CentreImage = false;
      this.userToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miUserSettings,
            this.toolStripSeparator7,
            this.miBillingAccountToolStripMenuItem,
            this.securityToolStripMenuItem,
            this.toolStripSeparator3,
            this.logoutToolStripMenuItem});
      this.userToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.userToolStripMenuItem.Image = null;
      this.userToolStripMenuItem.ImageDisabled = null;
      this.userToolStripMenuItem.Name = "userToolStripMenuItem";
      this.userToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.userToolStripMenuItem.RightText = null;
      this.userToolStripMenuItem.RightTextSelected = null;
      this.userToolStripMenuItem.Size = new System.Drawing.Size(42, 30);
      this.userToolStripMenuItem.Text = "User";
      // 
      // miUserSettings
      // 
      this.miUserSettings.CentreImage = false;
      this.miUserSettings.ForeColor = System.Drawing.Color.Black;
      this.miUserSettings.Image = ((System.Drawing.Image)(resources.GetObject("miUserSettings.Image")));
      this.miUserSettings.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miUserSettings.ImageDisabled")));
      this.miUserSettings.Name = "miUserSettings";
      this.miUserSettings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miUserSettings.RightText = null;
      this.miUserSettings.RightTextSelected = null;
      this.miUserSettings.Size = new System.Drawing.Size(191, 30);
      this.miUserSettings.Text = "User Settings";
      this.miUserSettings.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.miUserSettings.Click += new System.EventHandler(this.miUserSettings_Click);
      // 
      // toolStripSeparator7
      // 
      this.toolStripSeparator7.ForeColor = System.Drawing.SystemColors.ControlText;
      this.toolStripSeparator7.Name = "toolStripSeparator7";
      this.toolStripSeparator7.Size = new System.Drawing.Size(188, 6);
      // 
      // miBillingAccountToolStripMenuItem
      // 
      this.miBillingAccountToolStripMenuItem.CentreImage = false;
      this.miBillingAccountToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("miBillingAccountToolStripMenuItem.Image")));
      this.miBillingAccountToolStripMenuItem.ImageDisabled = null;
      this.miBillingAccountToolStripMenuItem.Name = "miBillingAccountToolStripMenuItem";
      this.miBillingAccountToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miBillingAccountToolStripMenuItem.RightText = null;
      this.miBillingAccountToolStripMenuItem.RightTextSelected = null;
      this.miBillingAccountToolStripMenuItem.Size = new System.Drawing.Size(191, 30);
      this.miBillingAccountToolStripMenuItem.Text = "Billing Account";
      this.miBillingAccountToolStripMenuItem.Click += new System.EventHandler(this.miBillingAccountToolStripMenuItem_Click);
      // 
      // securityToolStripMenuItem
      // 
      this.securityToolStripMenuItem.CentreImage = false;
      this.securityToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.securityToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("securityToolStripMenuItem.Image")));
      this.securityToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("securityToolStripMenuItem.ImageDisabled")));
      this.securityToolStripMenuItem.Name = "securityToolStripMenuItem";
      this.securityToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.securityToolStripMenuItem.RightText = null;
      this.securityToolStripMenuItem.RightTextSelected = null;
      this.securityToolStripMenuItem.Size = new System.Drawing.Size(191, 30);
      this.securityToolStripMenuItem.Text = "Reset OTP Mechanism";
      this.securityToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.securityToolStripMenuItem.Click += new System.EventHandler(this.securityToolStripMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.ForeColor = System.Drawing.SystemColors.ControlText;
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(188, 6);
      // 
      // logoutToolStripMenuItem
      // 
      this.logoutToolStripMenuItem.CentreImage = false;
      this.logoutToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.logoutToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("logoutToolStripMenuItem.Image")));
      this.logoutToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("logoutToolStripMenuItem.ImageDisabled")));
      this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
      this.logoutToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.logoutToolStripMenuItem.RightText = null;
      this.logoutToolStripMenuItem.RightTextSelected = null;
      this.logoutToolStripMenuItem.Size = new System.Drawing.Size(191, 30);
      this.logoutToolStripMenuItem.Text = "Logout & Close";
      this.logoutToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
      // 
      // miApiKeyManagementToolStripMenuItem
      // 
      this.miApiKeyManagementToolStripMenuItem.AutoSize = false;
      this.miApiKeyManagementToolStripMenuItem.CentreImage = false;
      this.miApiKeyManagementToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miManageKeys,
            this.miAddKey});
      this.miApiKeyManagementToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.miApiKeyManagementToolStripMenuItem.Image = null;
      this.miApiKeyManagementToolStripMenuItem.ImageDisabled = null;
      this.miApiKeyManagementToolStripMenuItem.Name = "miApiKeyManagementToolStripMenuItem";
      this.miApiKeyManagementToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miApiKeyManagementToolStripMenuItem.RightText = null;
      this.miApiKeyManagementToolStripMenuItem.RightTextSelected = null;
      this.miApiKeyManagementToolStripMenuItem.Size = new System.Drawing.Size(43, 30);
      this.miApiKeyManagementToolStripMenuItem.Text = "Keys";
      // 
      // miManageKeys
      // 
      this.miManageKeys.CentreImage = false;
      this.miManageKeys.ForeColor = System.Drawing.Color.Black;
      this.miManageKeys.Image = ((System.Drawing.Image)(resources.GetObject("miManageKeys.Image")));
      this.miManageKeys.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miManageKeys.ImageDisabled")));
      this.miManageKeys.Name = "miManageKeys";
      this.miManageKeys.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miManageKeys.RightText = null;
      this.miManageKeys.RightTextSelected = null;
      this.miManageKeys.Size = new System.Drawing.Size(144, 30);
      this.miManageKeys.Text = "Manage Keys";
      this.miManageKeys.Click += new System.EventHandler(this.miManageKeys_Click);
      // 
      // miAddKey
      // 
      this.miAddKey.CentreImage = false;
      this.miAddKey.ForeColor = System.Drawing.Color.Black;
      this.miAddKey.Image = ((System.Drawing.Image)(resources.GetObject("miAddKey.Image")));
      this.miAddKey.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miAddKey.ImageDisabled")));
      this.miAddKey.Name = "miAddKey";
      this.miAddKey.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAddKey.RightText = null;
      this.miAddKey.RightTextSelected = null;
      this.miAddKey.Size = new System.Drawing.Size(144, 30);
      this.miAddKey.Text = "Add Key";
      this.miAddKey.Click += new System.EventHandler(this.miAddKey_Click);
      // 
      // miPortfolio
      // 
      this.miPortfolio.CentreImage = false;
      this.miPortfolio.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miPortfolioDashboard,
            this.miAccounts,
            this.miExposures,
            this.toolStripSeparator1,
            this.miBalances,
            this.miPositions,
            this.miOrders,
            this.miCompletedOrders,
            this.toolStripSeparator4,
            this.miReportsHistoricalTrades,
            this.miPortfolioTransfers});
      this.miPortfolio.Image = null;
      this.miPortfolio.ImageDisabled = null;
      this.miPortfolio.Name = "miPortfolio";
      this.miPortfolio.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPortfolio.RightText = null;
      this.miPortfolio.RightTextSelected = null;
      this.miPortfolio.Size = new System.Drawing.Size(57, 35);
      this.miPortfolio.Text = "Portfolio";
      this.miPortfolio.DropDownOpening += new System.EventHandler(this.miPortfolio_DropDownOpening);
      // 
      // miPortfolioDashboard
      // 
      this.miPortfolioDashboard.CentreImage = false;
      this.miPortfolioDashboard.ForeColor = System.Drawing.Color.Black;
      this.miPortfolioDashboard.Image = ((System.Drawing.Image)(resources.GetObject("miPortfolioDashboard.Image")));
      this.miPortfolioDashboard.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miPortfolioDashboard.ImageDisabled")));
      this.miPortfolioDashboard.Name = "miPortfolioDashboard";
      this.miPortfolioDashboard.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPortfolioDashboard.RightText = "✓";
      this.miPortfolioDashboard.RightTextSelected = "✕";
      this.miPortfolioDashboard.ShortcutKeyDisplayString = "";
      this.miPortfolioDashboard.Size = new System.Drawing.Size(180, 30);
      this.miPortfolioDashboard.Text = "Portfolio Dashboard";
      this.miPortfolioDashboard.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      this.miPortfolioDashboard.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miPortfolioDashboard.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miAccounts
      // 
      this.miAccounts.CentreImage = false;
      this.miAccounts.ForeColor = System.Drawing.Color.Black;
      this.miAccounts.Image = null;
      this.miAccounts.ImageDisabled = null;
      this.miAccounts.Name = "miAccounts";
      this.miAccounts.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAccounts.RightText = null;
      this.miAccounts.RightTextSelected = null;
      this.miAccounts.Size = new System.Drawing.Size(180, 30);
      this.miAccounts.Text = "Accounts";
      this.miAccounts.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      this.miAccounts.Visible = false;
      this.miAccounts.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miExposures
      // 
      this.miExposures.CentreImage = false;
      this.miExposures.Image = ((System.Drawing.Image)(resources.GetObject("miExposures.Image")));
      this.miExposures.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miExposures.ImageDisabled")));
      this.miExposures.Name = "miExposures";
      this.miExposures.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miExposures.RightText = "✓";
      this.miExposures.RightTextSelected = "✕";
      this.miExposures.Size = new System.Drawing.Size(180, 30);
      this.miExposures.Text = "Exposures";
      this.miExposures.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miExposures.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.ForeColor = System.Drawing.Color.White;
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
      // 
      // miBalances
      // 
      this.miBalances.CentreImage = false;
      this.miBalances.ForeColor = System.Drawing.Color.Black;
      this.miBalances.Image = ((System.Drawing.Image)(resources.GetObject("miBalances.Image")));
      this.miBalances.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miBalances.ImageDisabled")));
      this.miBalances.Name = "miBalances";
      this.miBalances.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miBalances.RightText = "✓";
      this.miBalances.RightTextSelected = "✕";
      this.miBalances.Size = new System.Drawing.Size(180, 30);
      this.miBalances.Text = "Balances";
      this.miBalances.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      this.miBalances.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miBalances.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miPositions
      // 
      this.miPositions.CentreImage = false;
      this.miPositions.ForeColor = System.Drawing.Color.Black;
      this.miPositions.Image = ((System.Drawing.Image)(resources.GetObject("miPositions.Image")));
      this.miPositions.ImageDisabled = null;
      this.miPositions.Name = "miPositions";
      this.miPositions.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPositions.RightText = "✓";
      this.miPositions.RightTextSelected = "✕";
      this.miPositions.Size = new System.Drawing.Size(180, 30);
      this.miPositions.Text = "Positions";
      this.miPositions.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miPositions.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miOrders
      // 
      this.miOrders.CentreImage = false;
      this.miOrders.ForeColor = System.Drawing.Color.Black;
      this.miOrders.Image = ((System.Drawing.Image)(resources.GetObject("miOrders.Image")));
      this.miOrders.ImageDisabled = null;
      this.miOrders.Name = "miOrders";
      this.miOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOrders.RightText = "✓";
      this.miOrders.RightTextSelected = "✕";
      this.miOrders.Size = new System.Drawing.Size(180, 30);
      this.miOrders.Text = "Orders";
      this.miOrders.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miOrders.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miCompletedOrders
      // 
      this.miCompletedOrders.CentreImage = false;
      this.miCompletedOrders.Image = ((System.Drawing.Image)(resources.GetObject("miCompletedOrders.Image")));
      this.miCompletedOrders.ImageDisabled = null;
      this.miCompletedOrders.Name = "miCompletedOrders";
      this.miCompletedOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCompletedOrders.RightText = "✓";
      this.miCompletedOrders.RightTextSelected = "✕";
      this.miCompletedOrders.Size = new System.Drawing.Size(180, 30);
      this.miCompletedOrders.Text = "Completed Orders";
      this.miCompletedOrders.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miCompletedOrders.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // toolStripSeparator4
      // 
      this.toolStripSeparator4.Name = "toolStripSeparator4";
      this.toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
      // 
      // miReportsHistoricalTrades
      // 
      this.miReportsHistoricalTrades.CentreImage = false;
      this.miReportsHistoricalTrades.ForeColor = System.Drawing.Color.Black;
      this.miReportsHistoricalTrades.Image = ((System.Drawing.Image)(resources.GetObject("miReportsHistoricalTrades.Image")));
      this.miReportsHistoricalTrades.ImageDisabled = null;
      this.miReportsHistoricalTrades.Name = "miReportsHistoricalTrades";
      this.miReportsHistoricalTrades.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReportsHistoricalTrades.RightText = null;
      this.miReportsHistoricalTrades.RightTextSelected = null;
      this.miReportsHistoricalTrades.Size = new System.Drawing.Size(180, 30);
      this.miReportsHistoricalTrades.Text = "Historical Trades";
      this.miReportsHistoricalTrades.Click += new System.EventHandler(this.miReportsHistoricalTrades_Click);
      // 
      // miPortfolioTransfers
      // 
      this.miPortfolioTransfers.CentreImage = false;
      this.miPortfolioTransfers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miPortfolioTransferInternal,
            this.miPortfolioTransferSubAccount});
      this.miPortfolioTransfers.Image = ((System.Drawing.Image)(resources.GetObject("miPortfolioTransfers.Image")));
      this.miPortfolioTransfers.ImageDisabled = null;
      this.miPortfolioTransfers.Name = "miPortfolioTransfers";
      this.miPortfolioTransfers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPortfolioTransfers.RightText = null;
      this.miPortfolioTransfers.RightTextSelected = null;
      this.miPortfolioTransfers.Size = new System.Drawing.Size(180, 30);
      this.miPortfolioTransfers.Text = "Transfers";
      // 
      // miPortfolioTransferInternal
      // 
      this.miPortfolioTransferInternal.CentreImage = false;
      this.miPortfolioTransferInternal.Image = null;
      this.miPortfolioTransferInternal.ImageDisabled = null;
      this.miPortfolioTransferInternal.Name = "miPortfolioTransferInternal";
      this.miPortfolioTransferInternal.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPortfolioTransferInternal.RightText = null;
      this.miPortfolioTransferInternal.RightTextSelected = null;
      this.miPortfolioTransferInternal.Size = new System.Drawing.Size(188, 30);
      this.miPortfolioTransferInternal.Text = "Internal Transfer";
      this.miPortfolioTransferInternal.Click += new System.EventHandler(this.miTransfer_Click);
      // 
      // miPortfolioTransferSubAccount
      // 
      this.miPortfolioTransferSubAccount.CentreImage = false;
      this.miPortfolioTransferSubAccount.Image = null;
      this.miPortfolioTransferSubAccount.ImageDisabled = null;
      this.miPortfolioTransferSubAccount.Name = "miPortfolioTransferSubAccount";
      this.miPortfolioTransferSubAccount.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miPortfolioTransferSubAccount.RightText = null;
      this.miPortfolioTransferSubAccount.RightTextSelected = null;
      this.miPortfolioTransferSubAccount.Size = new System.Drawing.Size(188, 30);
      this.miPortfolioTransferSubAccount.Text = "Sub-Account Transfer";
      this.miPortfolioTransferSubAccount.Click += new System.EventHandler(this.mi_SubAccountTransferClick);
      // 
      // miTrade
      // 
      this.miTrade.CentreImage = false;
      this.miTrade.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDMA,
            this.miCli,
            this.miAlgos,
            this.miAlgoDetailGrid,
            this.miAutomations,
            this.miWatchList});
      this.miTrade.Image = null;
      this.miTrade.ImageDisabled = null;
      this.miTrade.Name = "miTrade";
      this.miTrade.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miTrade.RightText = null;
      this.miTrade.RightTextSelected = null;
      this.miTrade.Size = new System.Drawing.Size(39, 35);
      this.miTrade.Text = "Trade";
      this.miTrade.DropDownOpening += new System.EventHandler(this.miTrade_DropDownOpening);
      // 
      // miDMA
      // 
      this.miDMA.CentreImage = false;
      this.miDMA.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCreateDMA,
            this.miCreateDMASeparator});
      this.miDMA.ForeColor = System.Drawing.Color.Black;
      this.miDMA.Image = ((System.Drawing.Image)(resources.GetObject("miDMA.Image")));
      this.miDMA.ImageDisabled = null;
      this.miDMA.Name = "miDMA";
      this.miDMA.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miDMA.RightText = null;
      this.miDMA.RightTextSelected = null;
      this.miDMA.Size = new System.Drawing.Size(234, 30);
      this.miDMA.Text = "DMA";
      // 
      // miCreateDMA
      // 
      this.miCreateDMA.CentreImage = false;
      this.miCreateDMA.Image = null;
      this.miCreateDMA.ImageDisabled = null;
      this.miCreateDMA.Name = "miCreateDMA";
      this.miCreateDMA.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCreateDMA.RightText = null;
      this.miCreateDMA.RightTextSelected = null;
      this.miCreateDMA.Size = new System.Drawing.Size(175, 30);
      this.miCreateDMA.Text = "New DMA Window";
      this.miCreateDMA.Click += new System.EventHandler(this.miCreateDMA_Click);
      // 
      // miCreateDMASeparator
      // 
      this.miCreateDMASeparator.Name = "miCreateDMASeparator";
      this.miCreateDMASeparator.Size = new System.Drawing.Size(172, 6);
      // 
      // miCli
      // 
      this.miCli.CentreImage = false;
      this.miCli.ForeColor = System.Drawing.Color.Black;
      this.miCli.Image = Sandwich.Properties.Resources.Terminal_Green;
      this.miCli.ImageDisabled = null;
      this.miCli.Name = "miCli";
      this.miCli.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCli.RightText = "✓";
      this.miCli.RightTextSelected = "✕";
      this.miCli.Size = new System.Drawing.Size(234, 30);
      this.miCli.Text = "CLI";
      this.miCli.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miCli.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miAlgos
      // 
      this.miAlgos.CentreImage = false;
      this.miAlgos.Image = ((System.Drawing.Image)(resources.GetObject("miAlgos.Image")));
      this.miAlgos.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miAlgos.ImageDisabled")));
      this.miAlgos.Name = "miAlgos";
      this.miAlgos.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAlgos.RightText = "✓";
      this.miAlgos.RightTextSelected = "✕";
      this.miAlgos.Size = new System.Drawing.Size(234, 30);
      this.miAlgos.Text = "Algo Manager";
      this.miAlgos.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miAlgos.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miAlgoDetailGrid
      // 
      this.miAlgoDetailGrid.CentreImage = false;
      this.miAlgoDetailGrid.Image = ((System.Drawing.Image)(resources.GetObject("miAlgoDetailGrid.Image")));
      this.miAlgoDetailGrid.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miAlgoDetailGrid.ImageDisabled")));
      this.miAlgoDetailGrid.Name = "miAlgoDetailGrid";
      this.miAlgoDetailGrid.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAlgoDetailGrid.RightText = "✓";
      this.miAlgoDetailGrid.RightTextSelected = "✕";
      this.miAlgoDetailGrid.Size = new System.Drawing.Size(234, 30);
      this.miAlgoDetailGrid.Text = "Algo Detail Grid";
      this.miAlgoDetailGrid.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miAlgoDetailGrid.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miAutomations
      // 
      this.miAutomations.CentreImage = false;
      this.miAutomations.Image = ((System.Drawing.Image)(resources.GetObject("miAutomations.Image")));
      this.miAutomations.ImageDisabled = null;
      this.miAutomations.Name = "miAutomations";
      this.miAutomations.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAutomations.RightText = "✓";
      this.miAutomations.RightTextSelected = "✕";
      this.miAutomations.ShortcutKeyDisplayString = "(Preview)";
      this.miAutomations.Size = new System.Drawing.Size(234, 30);
      this.miAutomations.Tag = "(Preview)";
      this.miAutomations.Text = "Automation Station";
      this.miAutomations.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miAutomations.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miWatchList
      // 
      this.miWatchList.CentreImage = false;
      this.miWatchList.Image = Sandwich.Properties.Resources.WatchList_Black;
      this.miWatchList.ImageDisabled = Sandwich.Properties.Resources.WatchList_Black;
      this.miWatchList.Name = "miWatchList";
      this.miWatchList.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miWatchList.RightText = "✓";
      this.miWatchList.RightTextSelected = "✕";
      this.miWatchList.Size = new System.Drawing.Size(234, 30);
      this.miWatchList.Text = "Watch List";
      this.miWatchList.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miWatchList.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // reportingToolStripMenuItem
      // 
      this.reportingToolStripMenuItem.AutoSize = false;
      this.reportingToolStripMenuItem.CentreImage = false;
      this.reportingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReportsFunding,
            this.miReportsFeesAffiliates,
            this.miReportsDepositsWithdrawals,
            this.miReportsHistoricalOrders});
      this.reportingToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.reportingToolStripMenuItem.Image = null;
      this.reportingToolStripMenuItem.ImageDisabled = null;
      this.reportingToolStripMenuItem.Name = "reportingToolStripMenuItem";
      this.reportingToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.reportingToolStripMenuItem.RightText = null;
      this.reportingToolStripMenuItem.RightTextSelected = null;
      this.reportingToolStripMenuItem.Size = new System.Drawing.Size(71, 30);
      this.reportingToolStripMenuItem.Text = "Reporting";
      this.reportingToolStripMenuItem.Visible = false;
      // 
      // miReportsFunding
      // 
      this.miReportsFunding.CentreImage = false;
      this.miReportsFunding.Enabled = false;
      this.miReportsFunding.ForeColor = System.Drawing.Color.Gray;
      this.miReportsFunding.Image = ((System.Drawing.Image)(resources.GetObject("miReportsFunding.Image")));
      this.miReportsFunding.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miReportsFunding.ImageDisabled")));
      this.miReportsFunding.Name = "miReportsFunding";
      this.miReportsFunding.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReportsFunding.RightText = null;
      this.miReportsFunding.RightTextSelected = null;
      this.miReportsFunding.ShortcutKeyDisplayString = "(under construction)";
      this.miReportsFunding.Size = new System.Drawing.Size(306, 30);
      this.miReportsFunding.Tag = "(under construction)";
      this.miReportsFunding.Text = "Funding";
      // 
      // miReportsFeesAffiliates
      // 
      this.miReportsFeesAffiliates.CentreImage = false;
      this.miReportsFeesAffiliates.Enabled = false;
      this.miReportsFeesAffiliates.ForeColor = System.Drawing.Color.Gray;
      this.miReportsFeesAffiliates.Image = ((System.Drawing.Image)(resources.GetObject("miReportsFeesAffiliates.Image")));
      this.miReportsFeesAffiliates.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miReportsFeesAffiliates.ImageDisabled")));
      this.miReportsFeesAffiliates.Name = "miReportsFeesAffiliates";
      this.miReportsFeesAffiliates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReportsFeesAffiliates.RightText = null;
      this.miReportsFeesAffiliates.RightTextSelected = null;
      this.miReportsFeesAffiliates.ShortcutKeyDisplayString = "(under construction)";
      this.miReportsFeesAffiliates.Size = new System.Drawing.Size(306, 30);
      this.miReportsFeesAffiliates.Tag = "(under construction)";
      this.miReportsFeesAffiliates.Text = "Fees & Affiliates";
      // 
      // miReportsDepositsWithdrawals
      // 
      this.miReportsDepositsWithdrawals.CentreImage = false;
      this.miReportsDepositsWithdrawals.Enabled = false;
      this.miReportsDepositsWithdrawals.ForeColor = System.Drawing.Color.Gray;
      this.miReportsDepositsWithdrawals.Image = ((System.Drawing.Image)(resources.GetObject("miReportsDepositsWithdrawals.Image")));
      this.miReportsDepositsWithdrawals.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miReportsDepositsWithdrawals.ImageDisabled")));
      this.miReportsDepositsWithdrawals.Name = "miReportsDepositsWithdrawals";
      this.miReportsDepositsWithdrawals.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReportsDepositsWithdrawals.RightText = null;
      this.miReportsDepositsWithdrawals.RightTextSelected = null;
      this.miReportsDepositsWithdrawals.ShortcutKeyDisplayString = "(under construction)";
      this.miReportsDepositsWithdrawals.Size = new System.Drawing.Size(306, 30);
      this.miReportsDepositsWithdrawals.Tag = "(under construction)";
      this.miReportsDepositsWithdrawals.Text = "Deposits & Withdrawals";
      // 
      // miReportsHistoricalOrders
      // 
      this.miReportsHistoricalOrders.CentreImage = false;
      this.miReportsHistoricalOrders.Enabled = false;
      this.miReportsHistoricalOrders.ForeColor = System.Drawing.Color.Gray;
      this.miReportsHistoricalOrders.Image = ((System.Drawing.Image)(resources.GetObject("miReportsHistoricalOrders.Image")));
      this.miReportsHistoricalOrders.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miReportsHistoricalOrders.ImageDisabled")));
      this.miReportsHistoricalOrders.Name = "miReportsHistoricalOrders";
      this.miReportsHistoricalOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReportsHistoricalOrders.RightText = null;
      this.miReportsHistoricalOrders.RightTextSelected = null;
      this.miReportsHistoricalOrders.ShortcutKeyDisplayString = "(under construction)";
      this.miReportsHistoricalOrders.Size = new System.Drawing.Size(306, 30);
      this.miReportsHistoricalOrders.Tag = "(under construction)";
      this.miReportsHistoricalOrders.Text = "Historical Orders";
      // 
      // miSystem
      // 
      this.miSystem.CentreImage = false;
      this.miSystem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFeedback,
            this.miLog,
            this.miWebsocketSummary,
            this.miOrderAudit,
            this.toolStripSeparator9,
            this.miSaveLayout,
            this.miLoadLayout});
      this.miSystem.Image = null;
      this.miSystem.ImageDisabled = null;
      this.miSystem.Name = "miSystem";
      this.miSystem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSystem.RightText = null;
      this.miSystem.RightTextSelected = null;
      this.miSystem.Size = new System.Drawing.Size(49, 35);
      this.miSystem.Text = "System";
      this.miSystem.DropDownOpening += new System.EventHandler(this.miSystem_DropDownOpening);
      // 
      // miFeedback
      // 
      this.miFeedback.CentreImage = false;
      this.miFeedback.ForeColor = System.Drawing.Color.Black;
      this.miFeedback.Image = ((System.Drawing.Image)(resources.GetObject("miFeedback.Image")));
      this.miFeedback.ImageDisabled = null;
      this.miFeedback.Name = "miFeedback";
      this.miFeedback.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miFeedback.RightText = "✓";
      this.miFeedback.RightTextSelected = "✕";
      this.miFeedback.Size = new System.Drawing.Size(186, 30);
      this.miFeedback.Text = "Feedback";
      this.miFeedback.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miFeedback.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miLog
      // 
      this.miLog.CentreImage = false;
      this.miLog.ForeColor = System.Drawing.Color.Black;
      this.miLog.Image = ((System.Drawing.Image)(resources.GetObject("miLog.Image")));
      this.miLog.ImageDisabled = null;
      this.miLog.Name = "miLog";
      this.miLog.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miLog.RightText = "✓";
      this.miLog.RightTextSelected = "✕";
      this.miLog.Size = new System.Drawing.Size(186, 30);
      this.miLog.Text = "Logs";
      this.miLog.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miLog.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miWebsocketSummary
      // 
      this.miWebsocketSummary.CentreImage = false;
      this.miWebsocketSummary.ForeColor = System.Drawing.Color.Black;
      this.miWebsocketSummary.Image = ((System.Drawing.Image)(resources.GetObject("miWebsocketSummary.Image")));
      this.miWebsocketSummary.ImageDisabled = null;
      this.miWebsocketSummary.Name = "miWebsocketSummary";
      this.miWebsocketSummary.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miWebsocketSummary.RightText = "✓";
      this.miWebsocketSummary.RightTextSelected = "✕";
      this.miWebsocketSummary.Size = new System.Drawing.Size(186, 30);
      this.miWebsocketSummary.Text = "Websocket Summary";
      this.miWebsocketSummary.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miWebsocketSummary.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miOrderAudit
      // 
      this.miOrderAudit.CentreImage = false;
      this.miOrderAudit.Image = ((System.Drawing.Image)(resources.GetObject("miOrderAudit.Image")));
      this.miOrderAudit.ImageDisabled = null;
      this.miOrderAudit.Name = "miOrderAudit";
      this.miOrderAudit.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOrderAudit.RightText = null;
      this.miOrderAudit.RightTextSelected = null;
      this.miOrderAudit.Size = new System.Drawing.Size(186, 30);
      this.miOrderAudit.Text = "Order Audit";
      this.miOrderAudit.Click += new System.EventHandler(this.miOrderAudit_Click);
      // 
      // toolStripSeparator9
      // 
      this.toolStripSeparator9.Name = "toolStripSeparator9";
      this.toolStripSeparator9.Size = new System.Drawing.Size(183, 6);
      // 
      // miSaveLayout
      // 
      this.miSaveLayout.CentreImage = false;
      this.miSaveLayout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAppLayoutSaveAs,
            this.miSaveLayoutSeperator});
      this.miSaveLayout.Image = null;
      this.miSaveLayout.ImageDisabled = null;
      this.miSaveLayout.Name = "miSaveLayout";
      this.miSaveLayout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSaveLayout.RightText = null;
      this.miSaveLayout.RightTextSelected = null;
      this.miSaveLayout.Size = new System.Drawing.Size(186, 30);
      this.miSaveLayout.Text = "Save Layout";
      // 
      // miAppLayoutSaveAs
      // 
      this.miAppLayoutSaveAs.CentreImage = false;
      this.miAppLayoutSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("miAppLayoutSaveAs.Image")));
      this.miAppLayoutSaveAs.ImageDisabled = null;
      this.miAppLayoutSaveAs.Name = "miAppLayoutSaveAs";
      this.miAppLayoutSaveAs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAppLayoutSaveAs.RightText = null;
      this.miAppLayoutSaveAs.RightTextSelected = null;
      this.miAppLayoutSaveAs.Size = new System.Drawing.Size(123, 30);
      this.miAppLayoutSaveAs.Text = "Save As...";
      this.miAppLayoutSaveAs.Click += new System.EventHandler(this.miAppLayoutSave_Click);
      // 
      // miSaveLayoutSeperator
      // 
      this.miSaveLayoutSeperator.Name = "miSaveLayoutSeperator";
      this.miSaveLayoutSeperator.Size = new System.Drawing.Size(120, 6);
      // 
      // miLoadLayout
      // 
      this.miLoadLayout.CentreImage = false;
      this.miLoadLayout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAppLayoutResetDefaults,
            this.miLoadLayoutSeperator});
      this.miLoadLayout.Image = null;
      this.miLoadLayout.ImageDisabled = null;
      this.miLoadLayout.Name = "miLoadLayout";
      this.miLoadLayout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miLoadLayout.RightText = null;
      this.miLoadLayout.RightTextSelected = null;
      this.miLoadLayout.Size = new System.Drawing.Size(186, 30);
      this.miLoadLayout.Text = "Load Layout";
      // 
      // miAppLayoutResetDefaults
      // 
      this.miAppLayoutResetDefaults.CentreImage = false;
      this.miAppLayoutResetDefaults.Image = null;
      this.miAppLayoutResetDefaults.ImageDisabled = null;
      this.miAppLayoutResetDefaults.Name = "miAppLayoutResetDefaults";
      this.miAppLayoutResetDefaults.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAppLayoutResetDefaults.RightText = null;
      this.miAppLayoutResetDefaults.RightTextSelected = null;
      this.miAppLayoutResetDefaults.Size = new System.Drawing.Size(159, 30);
      this.miAppLayoutResetDefaults.Text = "Restore Defaults";
      this.miAppLayoutResetDefaults.Click += new System.EventHandler(this.miAppLayoutResetDefaults_Click);
      // 
      // miLoadLayoutSeperator
      // 
      this.miLoadLayoutSeperator.Name = "miLoadLayoutSeperator";
      this.miLoadLayoutSeperator.Size = new System.Drawing.Size(156, 6);
      // 
      // statsInfoToolStripMenuItem
      // 
      this.statsInfoToolStripMenuItem.AutoSize = false;
      this.statsInfoToolStripMenuItem.CentreImage = false;
      this.statsInfoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.globalOrderbookToolStripMenuItem,
            this.glabalVolumeDirectionToolStripMenuItem,
            this.indexViewerMakerToolStripMenuItem,
            this.fundingViewerToolStripMenuItem});
      this.statsInfoToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
      this.statsInfoToolStripMenuItem.Image = null;
      this.statsInfoToolStripMenuItem.ImageDisabled = null;
      this.statsInfoToolStripMenuItem.Name = "statsInfoToolStripMenuItem";
      this.statsInfoToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.statsInfoToolStripMenuItem.RightText = null;
      this.statsInfoToolStripMenuItem.RightTextSelected = null;
      this.statsInfoToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
      this.statsInfoToolStripMenuItem.Size = new System.Drawing.Size(75, 29);
      this.statsInfoToolStripMenuItem.Text = "Stats & Info";
      this.statsInfoToolStripMenuItem.Visible = false;
      // 
      // globalOrderbookToolStripMenuItem
      // 
      this.globalOrderbookToolStripMenuItem.CentreImage = false;
      this.globalOrderbookToolStripMenuItem.Enabled = false;
      this.globalOrderbookToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
      this.globalOrderbookToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("globalOrderbookToolStripMenuItem.Image")));
      this.globalOrderbookToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("globalOrderbookToolStripMenuItem.ImageDisabled")));
      this.globalOrderbookToolStripMenuItem.Name = "globalOrderbookToolStripMenuItem";
      this.globalOrderbookToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.globalOrderbookToolStripMenuItem.RightText = null;
      this.globalOrderbookToolStripMenuItem.RightTextSelected = null;
      this.globalOrderbookToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
      this.globalOrderbookToolStripMenuItem.Size = new System.Drawing.Size(373, 30);
      this.globalOrderbookToolStripMenuItem.Tag = "(under construction)";
      this.globalOrderbookToolStripMenuItem.Text = "Global Orderbook";
      // 
      // glabalVolumeDirectionToolStripMenuItem
      // 
      this.glabalVolumeDirectionToolStripMenuItem.CentreImage = false;
      this.glabalVolumeDirectionToolStripMenuItem.Enabled = false;
      this.glabalVolumeDirectionToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
      this.glabalVolumeDirectionToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("glabalVolumeDirectionToolStripMenuItem.Image")));
      this.glabalVolumeDirectionToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("glabalVolumeDirectionToolStripMenuItem.ImageDisabled")));
      this.glabalVolumeDirectionToolStripMenuItem.Name = "glabalVolumeDirectionToolStripMenuItem";
      this.glabalVolumeDirectionToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.glabalVolumeDirectionToolStripMenuItem.RightText = null;
      this.glabalVolumeDirectionToolStripMenuItem.RightTextSelected = null;
      this.glabalVolumeDirectionToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
      this.glabalVolumeDirectionToolStripMenuItem.Size = new System.Drawing.Size(373, 30);
      this.glabalVolumeDirectionToolStripMenuItem.Tag = "(under construction)";
      this.glabalVolumeDirectionToolStripMenuItem.Text = "Global Trades (Volume + Direction)";
      // 
      // indexViewerMakerToolStripMenuItem
      // 
      this.indexViewerMakerToolStripMenuItem.CentreImage = false;
      this.indexViewerMakerToolStripMenuItem.Enabled = false;
      this.indexViewerMakerToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
      this.indexViewerMakerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("indexViewerMakerToolStripMenuItem.Image")));
      this.indexViewerMakerToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("indexViewerMakerToolStripMenuItem.ImageDisabled")));
      this.indexViewerMakerToolStripMenuItem.Name = "indexViewerMakerToolStripMenuItem";
      this.indexViewerMakerToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.indexViewerMakerToolStripMenuItem.RightText = null;
      this.indexViewerMakerToolStripMenuItem.RightTextSelected = null;
      this.indexViewerMakerToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
      this.indexViewerMakerToolStripMenuItem.Size = new System.Drawing.Size(373, 30);
      this.indexViewerMakerToolStripMenuItem.Tag = "(under construction)";
      this.indexViewerMakerToolStripMenuItem.Text = "Index Viewer (Maker)";
      // 
      // fundingViewerToolStripMenuItem
      // 
      this.fundingViewerToolStripMenuItem.CentreImage = false;
      this.fundingViewerToolStripMenuItem.Enabled = false;
      this.fundingViewerToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
      this.fundingViewerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("fundingViewerToolStripMenuItem.Image")));
      this.fundingViewerToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("fundingViewerToolStripMenuItem.ImageDisabled")));
      this.fundingViewerToolStripMenuItem.Name = "fundingViewerToolStripMenuItem";
      this.fundingViewerToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.fundingViewerToolStripMenuItem.RightText = null;
      this.fundingViewerToolStripMenuItem.RightTextSelected = null;
      this.fundingViewerToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
      this.fundingViewerToolStripMenuItem.Size = new System.Drawing.Size(373, 30);
      this.fundingViewerToolStripMenuItem.Tag = "(under construction)";
      this.fundingViewerToolStripMenuItem.Text = "Funding Viewer";
      // 
      // helpToolStripMenuItem
      // 
      this.helpToolStripMenuItem.AutoSize = false;
      this.helpToolStripMenuItem.CentreImage = false;
      this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewHelpToolStripMenuItem,
            this.miFeatureRequest,
            this.miSendLogs,
            this.runDiagnosticToolToolStripMenuItem,
            this.showInternetHealthToolStripMenuItem,
            this.toolStripSeparator2,
            this.miCheckForUpdates,
            this.miReleaseNotes,
            this.toolStripSeparator5,
            this.miAbout});
      this.helpToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.helpToolStripMenuItem.Image = null;
      this.helpToolStripMenuItem.ImageDisabled = null;
      this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
      this.helpToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.helpToolStripMenuItem.RightText = null;
      this.helpToolStripMenuItem.RightTextSelected = null;
      this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 30);
      this.helpToolStripMenuItem.Text = "Help";
      // 
      // viewHelpToolStripMenuItem
      // 
      this.viewHelpToolStripMenuItem.CentreImage = false;
      this.viewHelpToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.viewHelpToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("viewHelpToolStripMenuItem.Image")));
      this.viewHelpToolStripMenuItem.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("viewHelpToolStripMenuItem.ImageDisabled")));
      this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
      this.viewHelpToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.viewHelpToolStripMenuItem.RightText = null;
      this.viewHelpToolStripMenuItem.RightTextSelected = null;
      this.viewHelpToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
      this.viewHelpToolStripMenuItem.Text = "Show Help";
      this.viewHelpToolStripMenuItem.Click += new System.EventHandler(this.viewHelpToolStripMenuItem_Click);
      // 
      // miFeatureRequest
      // 
      this.miFeatureRequest.CentreImage = false;
      this.miFeatureRequest.ForeColor = System.Drawing.Color.Black;
      this.miFeatureRequest.Image = ((System.Drawing.Image)(resources.GetObject("miFeatureRequest.Image")));
      this.miFeatureRequest.ImageDisabled = null;
      this.miFeatureRequest.Name = "miFeatureRequest";
      this.miFeatureRequest.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miFeatureRequest.RightText = null;
      this.miFeatureRequest.RightTextSelected = null;
      this.miFeatureRequest.Size = new System.Drawing.Size(199, 30);
      this.miFeatureRequest.Text = "Request a Feature";
      this.miFeatureRequest.Click += new System.EventHandler(this.miFeatureRequest_Click);
      // 
      // miSendLogs
      // 
      this.miSendLogs.CentreImage = false;
      this.miSendLogs.ForeColor = System.Drawing.Color.Black;
      this.miSendLogs.Image = ((System.Drawing.Image)(resources.GetObject("miSendLogs.Image")));
      this.miSendLogs.ImageDisabled = null;
      this.miSendLogs.Name = "miSendLogs";
      this.miSendLogs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSendLogs.RightText = null;
      this.miSendLogs.RightTextSelected = null;
      this.miSendLogs.Size = new System.Drawing.Size(199, 30);
      this.miSendLogs.Text = "Report an Issue";
      this.miSendLogs.Click += new System.EventHandler(this.miSendLogs_Click);
      // 
      // runDiagnosticToolToolStripMenuItem
      // 
      this.runDiagnosticToolToolStripMenuItem.CentreImage = false;
      this.runDiagnosticToolToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.runDiagnosticToolToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("runDiagnosticToolToolStripMenuItem.Image")));
      this.runDiagnosticToolToolStripMenuItem.ImageDisabled = null;
      this.runDiagnosticToolToolStripMenuItem.Name = "runDiagnosticToolToolStripMenuItem";
      this.runDiagnosticToolToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.runDiagnosticToolToolStripMenuItem.RightText = null;
      this.runDiagnosticToolToolStripMenuItem.RightTextSelected = null;
      this.runDiagnosticToolToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
      this.runDiagnosticToolToolStripMenuItem.Text = "Run Diagnostic Tool";
      this.runDiagnosticToolToolStripMenuItem.Click += new System.EventHandler(this.runDiagnosticToolToolStripMenuItem_Click);
      // 
      // showInternetHealthToolStripMenuItem
      // 
      this.showInternetHealthToolStripMenuItem.CentreImage = false;
      this.showInternetHealthToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.showInternetHealthToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("showInternetHealthToolStripMenuItem.Image")));
      this.showInternetHealthToolStripMenuItem.ImageDisabled = null;
      this.showInternetHealthToolStripMenuItem.Name = "showInternetHealthToolStripMenuItem";
      this.showInternetHealthToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.showInternetHealthToolStripMenuItem.RightText = null;
      this.showInternetHealthToolStripMenuItem.RightTextSelected = null;
      this.showInternetHealthToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
      this.showInternetHealthToolStripMenuItem.Text = "Internet Health Monitor";
      this.showInternetHealthToolStripMenuItem.Click += new System.EventHandler(this.showInternetHealthToolStripMenuItem_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(196, 6);
      // 
      // miCheckForUpdates
      // 
      this.miCheckForUpdates.CentreImage = false;
      this.miCheckForUpdates.ForeColor = System.Drawing.Color.Black;
      this.miCheckForUpdates.Image = ((System.Drawing.Image)(resources.GetObject("miCheckForUpdates.Image")));
      this.miCheckForUpdates.ImageDisabled = null;
      this.miCheckForUpdates.Name = "miCheckForUpdates";
      this.miCheckForUpdates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCheckForUpdates.RightText = null;
      this.miCheckForUpdates.RightTextSelected = null;
      this.miCheckForUpdates.Size = new System.Drawing.Size(199, 30);
      this.miCheckForUpdates.Text = "Check for Updates";
      this.miCheckForUpdates.Click += new System.EventHandler(this.miCheckForUpdates_Click);
      // 
      // miReleaseNotes
      // 
      this.miReleaseNotes.CentreImage = false;
      this.miReleaseNotes.ForeColor = System.Drawing.Color.Black;
      this.miReleaseNotes.Image = ((System.Drawing.Image)(resources.GetObject("miReleaseNotes.Image")));
      this.miReleaseNotes.ImageDisabled = null;
      this.miReleaseNotes.Name = "miReleaseNotes";
      this.miReleaseNotes.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miReleaseNotes.RightText = null;
      this.miReleaseNotes.RightTextSelected = null;
      this.miReleaseNotes.Size = new System.Drawing.Size(199, 30);
      this.miReleaseNotes.Text = "Release Notes";
      this.miReleaseNotes.Click += new System.EventHandler(this.miReleaseNotes_Click);
      // 
      // toolStripSeparator5
      // 
      this.toolStripSeparator5.Name = "toolStripSeparator5";
      this.toolStripSeparator5.Size = new System.Drawing.Size(196, 6);
      // 
      // miAbout
      // 
      this.miAbout.CentreImage = false;
      this.miAbout.ForeColor = System.Drawing.Color.Black;
      this.miAbout.Image = ((System.Drawing.Image)(resources.GetObject("miAbout.Image")));
      this.miAbout.ImageDisabled = null;
      this.miAbout.Name = "miAbout";
      this.miAbout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miAbout.RightText = null;
      this.miAbout.RightTextSelected = null;
      this.miAbout.Size = new System.Drawing.Size(199, 30);
      this.miAbout.Text = "About Sandwich";
      this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
      // 
      // exchangeAppsToolStripMenuItem
      // 
      this.exchangeAppsToolStripMenuItem.AutoSize = false;
      this.exchangeAppsToolStripMenuItem.CentreImage = false;
      this.exchangeAppsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bitMEXMultiAccountToolStripMenuItem});
      this.exchangeAppsToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.exchangeAppsToolStripMenuItem.Image = null;
      this.exchangeAppsToolStripMenuItem.ImageDisabled = null;
      this.exchangeAppsToolStripMenuItem.Name = "exchangeAppsToolStripMenuItem";
      this.exchangeAppsToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.exchangeAppsToolStripMenuItem.RightText = null;
      this.exchangeAppsToolStripMenuItem.RightTextSelected = null;
      this.exchangeAppsToolStripMenuItem.Size = new System.Drawing.Size(86, 30);
      this.exchangeAppsToolStripMenuItem.Text = "Legacy Apps";
      this.exchangeAppsToolStripMenuItem.Visible = false;
      // 
      // bitMEXMultiAccountToolStripMenuItem
      // 
      this.bitMEXMultiAccountToolStripMenuItem.CentreImage = false;
      this.bitMEXMultiAccountToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
      this.bitMEXMultiAccountToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("bitMEXMultiAccountToolStripMenuItem.Image")));
      this.bitMEXMultiAccountToolStripMenuItem.ImageDisabled = null;
      this.bitMEXMultiAccountToolStripMenuItem.Name = "bitMEXMultiAccountToolStripMenuItem";
      this.bitMEXMultiAccountToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.bitMEXMultiAccountToolStripMenuItem.RightText = null;
      this.bitMEXMultiAccountToolStripMenuItem.RightTextSelected = null;
      this.bitMEXMultiAccountToolStripMenuItem.Size = new System.Drawing.Size(112, 30);
      this.bitMEXMultiAccountToolStripMenuItem.Text = "BitMEX";
      this.bitMEXMultiAccountToolStripMenuItem.Click += new System.EventHandler(this.ExchangeApps_ToolStripMenuItem_Click);
      // 
      // miTesting
      // 
      this.miTesting.AutoSize = false;
      this.miTesting.CentreImage = false;
      this.miTesting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDataLoggers,
            this.miBots,
            this.miViewers,
            this.miACT});
      this.miTesting.ForeColor = System.Drawing.Color.Black;
      this.miTesting.Image = null;
      this.miTesting.ImageDisabled = null;
      this.miTesting.Name = "miTesting";
      this.miTesting.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miTesting.RightText = null;
      this.miTesting.RightTextSelected = null;
      this.miTesting.Size = new System.Drawing.Size(122, 30);
      this.miTesting.Text = "Testing";
      this.miTesting.Visible = false;
      // 
      // miDataLoggers
      // 
      this.miDataLoggers.CentreImage = false;
      this.miDataLoggers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miBBOLogger,
            this.miOneMinuteCandleLogger,
            this.miOrderbookLogger,
            this.miMarketCandleHistoryToDb});
      this.miDataLoggers.Image = null;
      this.miDataLoggers.ImageDisabled = null;
      this.miDataLoggers.Name = "miDataLoggers";
      this.miDataLoggers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miDataLoggers.RightText = null;
      this.miDataLoggers.RightTextSelected = null;
      this.miDataLoggers.Size = new System.Drawing.Size(143, 30);
      this.miDataLoggers.Text = "Data Loggers";
      // 
      // miBBOLogger
      // 
      this.miBBOLogger.CentreImage = false;
      this.miBBOLogger.Image = null;
      this.miBBOLogger.ImageDisabled = null;
      this.miBBOLogger.Name = "miBBOLogger";
      this.miBBOLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miBBOLogger.RightText = null;
      this.miBBOLogger.RightTextSelected = null;
      this.miBBOLogger.Size = new System.Drawing.Size(223, 30);
      this.miBBOLogger.Text = "BBO Logger";
      this.miBBOLogger.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miBBOLogger.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miOneMinuteCandleLogger
      // 
      this.miOneMinuteCandleLogger.CentreImage = false;
      this.miOneMinuteCandleLogger.Image = null;
      this.miOneMinuteCandleLogger.ImageDisabled = null;
      this.miOneMinuteCandleLogger.Name = "miOneMinuteCandleLogger";
      this.miOneMinuteCandleLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOneMinuteCandleLogger.RightText = null;
      this.miOneMinuteCandleLogger.RightTextSelected = null;
      this.miOneMinuteCandleLogger.Size = new System.Drawing.Size(223, 30);
      this.miOneMinuteCandleLogger.Text = "One Minute Candle Logger";
      this.miOneMinuteCandleLogger.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miOneMinuteCandleLogger.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miOrderbookLogger
      // 
      this.miOrderbookLogger.CentreImage = false;
      this.miOrderbookLogger.Image = null;
      this.miOrderbookLogger.ImageDisabled = null;
      this.miOrderbookLogger.Name = "miOrderbookLogger";
      this.miOrderbookLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOrderbookLogger.RightText = null;
      this.miOrderbookLogger.RightTextSelected = null;
      this.miOrderbookLogger.Size = new System.Drawing.Size(223, 30);
      this.miOrderbookLogger.Text = "Orderbook Logger";
      this.miOrderbookLogger.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miOrderbookLogger.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miMarketCandleHistoryToDb
      // 
      this.miMarketCandleHistoryToDb.Name = "miMarketCandleHistoryToDb";
      this.miMarketCandleHistoryToDb.Size = new System.Drawing.Size(223, 22);
      this.miMarketCandleHistoryToDb.Text = "Market Candle History to db";
      this.miMarketCandleHistoryToDb.Click += new System.EventHandler(this.miMarketCandleHistoryToDb_Click);
      // 
      // miBots
      // 
      this.miBots.CentreImage = false;
      this.miBots.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miVanillaArbitrage});
      this.miBots.Image = null;
      this.miBots.ImageDisabled = null;
      this.miBots.Name = "miBots";
      this.miBots.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miBots.RightText = null;
      this.miBots.RightTextSelected = null;
      this.miBots.Size = new System.Drawing.Size(143, 30);
      this.miBots.Text = "Bots";
      // 
      // miVanillaArbitrage
      // 
      this.miVanillaArbitrage.CentreImage = false;
      this.miVanillaArbitrage.ForeColor = System.Drawing.Color.Black;
      this.miVanillaArbitrage.Image = null;
      this.miVanillaArbitrage.ImageDisabled = null;
      this.miVanillaArbitrage.Name = "miVanillaArbitrage";
      this.miVanillaArbitrage.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miVanillaArbitrage.RightText = null;
      this.miVanillaArbitrage.RightTextSelected = null;
      this.miVanillaArbitrage.Size = new System.Drawing.Size(160, 30);
      this.miVanillaArbitrage.Text = "Vanilla Arbitrage";
      this.miVanillaArbitrage.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miVanillaArbitrage.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miViewers
      // 
      this.miViewers.CentreImage = false;
      this.miViewers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOrderbookFileViewer,
            this.miOrderbookViewer,
            this.miZAPremium});
      this.miViewers.Image = null;
      this.miViewers.ImageDisabled = null;
      this.miViewers.Name = "miViewers";
      this.miViewers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miViewers.RightText = null;
      this.miViewers.RightTextSelected = null;
      this.miViewers.Size = new System.Drawing.Size(143, 30);
      this.miViewers.Text = "Viewers";
      // 
      // miOrderbookFileViewer
      // 
      this.miOrderbookFileViewer.CentreImage = false;
      this.miOrderbookFileViewer.ForeColor = System.Drawing.Color.Black;
      this.miOrderbookFileViewer.Image = null;
      this.miOrderbookFileViewer.ImageDisabled = null;
      this.miOrderbookFileViewer.Name = "miOrderbookFileViewer";
      this.miOrderbookFileViewer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOrderbookFileViewer.RightText = null;
      this.miOrderbookFileViewer.RightTextSelected = null;
      this.miOrderbookFileViewer.Size = new System.Drawing.Size(190, 30);
      this.miOrderbookFileViewer.Text = "Orderbook File Viewer";
      this.miOrderbookFileViewer.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miOrderbookFileViewer.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miOrderbookViewer
      // 
      this.miOrderbookViewer.CentreImage = false;
      this.miOrderbookViewer.ForeColor = System.Drawing.Color.Black;
      this.miOrderbookViewer.Image = null;
      this.miOrderbookViewer.ImageDisabled = null;
      this.miOrderbookViewer.Name = "miOrderbookViewer";
      this.miOrderbookViewer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOrderbookViewer.RightText = null;
      this.miOrderbookViewer.RightTextSelected = null;
      this.miOrderbookViewer.Size = new System.Drawing.Size(190, 30);
      this.miOrderbookViewer.Text = "Orderbook Viewer";
      this.miOrderbookViewer.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miOrderbookViewer.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miZAPremium
      // 
      this.miZAPremium.CentreImage = false;
      this.miZAPremium.ForeColor = System.Drawing.Color.Black;
      this.miZAPremium.Image = null;
      this.miZAPremium.ImageDisabled = null;
      this.miZAPremium.Name = "miZAPremium";
      this.miZAPremium.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miZAPremium.RightText = null;
      this.miZAPremium.RightTextSelected = null;
      this.miZAPremium.Size = new System.Drawing.Size(190, 30);
      this.miZAPremium.Text = "ZA Premium";
      this.miZAPremium.RightTextClick += new System.EventHandler(this.miComponent_RightTextClick);
      this.miZAPremium.Click += new System.EventHandler(this.miComponent_Click);
      // 
      // miACT
      // 
      this.miACT.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCoinPage,
            this.miBalancesPage});
      this.miACT.Name = "miACT";
      this.miACT.Size = new System.Drawing.Size(143, 22);
      this.miACT.Text = "ACT";
      this.miACT.Click += new System.EventHandler(this.miACT_Click);
      // 
      // miCoinPage
      // 
      this.miCoinPage.Name = "miCoinPage";
      this.miCoinPage.Size = new System.Drawing.Size(146, 22);
      this.miCoinPage.Text = "CoinPage";
      this.miCoinPage.Click += new System.EventHandler(this.miCoinPage_Click);
      // 
      // miBalancesPage
      // 
      this.miBalancesPage.Name = "miBalancesPage";
      this.miBalancesPage.Size = new System.Drawing.Size(146, 22);
      this.miBalancesPage.Text = "BalancesPage";
      this.miBalancesPage.Click += new System.EventHandler(this.miBalancesPage_Click);
      // 
      // miDebugging
      // 
      this.miDebugging.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.automationsPopupToolStripMenuItem,
            this.automationsToolStripMenuItem,
            this.miLeverageAndMargin,
            this.miTheme,
            this.miSpamFillNotifications,
            this.miNewFill,
            this.miPhantomFinder,
            this.miTradeHelpers,
            this.miRateLimitExerciser,
            this.miDGVChecker,
            this.miMemoryManagement,
            this.miPerformance,
            this.miAlgoHistoryTemp,
            this.orderAuditToolStripMenuItem,
            this.algoCacheInspectorToolStripMenuItem,
            this.prototypingToolStripMenuItem,
            this.algoManagerToolStripMenuItem,
            this.aPIToolStripMenuItem,
            this.ticketsToolStripMenuItem,
            this.bobsToolStripMenuItem,
            this.sWExchangesToolStripMenuItem,
            this.algosToolStripMenuItem,
            this.simExchangeToolStripMenuItem,
            this.spamTelegramToolStripMenuItem});
      this.miDebugging.Name = "miDebugging";
      this.miDebugging.Size = new System.Drawing.Size(78, 35);
      this.miDebugging.Text = "Debugging";
      this.miDebugging.Visible = false;
      // 
      // automationsPopupToolStripMenuItem
      // 
      this.automationsPopupToolStripMenuItem.Name = "automationsPopupToolStripMenuItem";
      this.automationsPopupToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.automationsPopupToolStripMenuItem.Text = "Automation Popip";
      this.automationsPopupToolStripMenuItem.Click += new System.EventHandler(this.automationsPopupToolStripMenuItem_Click);
      // 
      // automationsToolStripMenuItem
      // 
      this.automationsToolStripMenuItem.Name = "automationsToolStripMenuItem";
      this.automationsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.automationsToolStripMenuItem.Text = "Automations";
      this.automationsToolStripMenuItem.Click += new System.EventHandler(this.automationsToolStripMenuItem_Click);
      // 
      // miLeverageAndMargin
      // 
      this.miLeverageAndMargin.Name = "miLeverageAndMargin";
      this.miLeverageAndMargin.Size = new System.Drawing.Size(210, 22);
      this.miLeverageAndMargin.Text = "Leverage & Margin Mode";
      this.miLeverageAndMargin.Click += new System.EventHandler(this.miLeverageAndMargin_Click);
      // 
      // miTheme
      // 
      this.miTheme.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.miTheme.Image = Sandwich.Properties.Resources.Candle_Black;
      this.miTheme.Name = "miTheme";
      this.miTheme.Size = new System.Drawing.Size(210, 22);
      this.miTheme.Text = "theme";
      this.miTheme.Click += new System.EventHandler(this.miTheme_Click);
      // 
      // miSpamFillNotifications
      // 
      this.miSpamFillNotifications.Name = "miSpamFillNotifications";
      this.miSpamFillNotifications.Size = new System.Drawing.Size(210, 22);
      this.miSpamFillNotifications.Text = "Spam Fill Notifications";
      this.miSpamFillNotifications.Click += new System.EventHandler(this.miSpamFillNotifications_Click);
      // 
      // miNewFill
      // 
      this.miNewFill.Name = "miNewFill";
      this.miNewFill.Size = new System.Drawing.Size(210, 22);
      this.miNewFill.Text = "New Fill";
      this.miNewFill.Click += new System.EventHandler(this.miNewFill_Click);
      // 
      // miPhantomFinder
      // 
      this.miPhantomFinder.Name = "miPhantomFinder";
      this.miPhantomFinder.Size = new System.Drawing.Size(210, 22);
      this.miPhantomFinder.Text = "Phantom Finder";
      this.miPhantomFinder.Click += new System.EventHandler(this.miPhantomFinder_Click);
      // 
      // miTradeHelpers
      // 
      this.miTradeHelpers.Name = "miTradeHelpers";
      this.miTradeHelpers.Size = new System.Drawing.Size(210, 22);
      this.miTradeHelpers.Text = "Trade Helpers";
      this.miTradeHelpers.Click += new System.EventHandler(this.miTradeHelpers_Click);
      // 
      // miRateLimitExerciser
      // 
      this.miRateLimitExerciser.Name = "miRateLimitExerciser";
      this.miRateLimitExerciser.Size = new System.Drawing.Size(210, 22);
      this.miRateLimitExerciser.Text = "Rate Limit Exerciser";
      this.miRateLimitExerciser.Click += new System.EventHandler(this.miRateLimitExerciser_Click);
      // 
      // miDGVChecker
      // 
      this.miDGVChecker.Name = "miDGVChecker";
      this.miDGVChecker.Size = new System.Drawing.Size(210, 22);
      this.miDGVChecker.Text = "DGV Checker";
      this.miDGVChecker.Click += new System.EventHandler(this.miDGVChecker_Click);
      // 
      // miMemoryManagement
      // 
      this.miMemoryManagement.CentreImage = false;
      this.miMemoryManagement.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCreateBobWeakReferences,
            this.miUnloadAllBobs,
            this.miRunGCandCheckBobWeakReferences,
            this.toolStripSeparator10,
            this.miCreateSWExchangeWeakReferences,
            this.miUnloadAllSWExchanges,
            this.miRunGCAndCheckSWExchangeWeakReferences,
            this.toolStripSeparator6,
            this.miRunGC,
            this.miSetLOHCompactOnce});
      this.miMemoryManagement.Image = null;
      this.miMemoryManagement.ImageDisabled = null;
      this.miMemoryManagement.Name = "miMemoryManagement";
      this.miMemoryManagement.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miMemoryManagement.RightText = null;
      this.miMemoryManagement.RightTextSelected = null;
      this.miMemoryManagement.Size = new System.Drawing.Size(210, 30);
      this.miMemoryManagement.Text = "Memory Management";
      // 
      // miCreateBobWeakReferences
      // 
      this.miCreateBobWeakReferences.CentreImage = false;
      this.miCreateBobWeakReferences.Image = null;
      this.miCreateBobWeakReferences.ImageDisabled = null;
      this.miCreateBobWeakReferences.Name = "miCreateBobWeakReferences";
      this.miCreateBobWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCreateBobWeakReferences.RightText = null;
      this.miCreateBobWeakReferences.RightTextSelected = null;
      this.miCreateBobWeakReferences.Size = new System.Drawing.Size(354, 30);
      this.miCreateBobWeakReferences.Text = "1.1 Create Bob Weak References";
      this.miCreateBobWeakReferences.Click += new System.EventHandler(this.miCreateBobWeakReferences_Click);
      // 
      // miUnloadAllBobs
      // 
      this.miUnloadAllBobs.CentreImage = false;
      this.miUnloadAllBobs.Image = null;
      this.miUnloadAllBobs.ImageDisabled = null;
      this.miUnloadAllBobs.Name = "miUnloadAllBobs";
      this.miUnloadAllBobs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miUnloadAllBobs.RightText = null;
      this.miUnloadAllBobs.RightTextSelected = null;
      this.miUnloadAllBobs.Size = new System.Drawing.Size(354, 30);
      this.miUnloadAllBobs.Text = "1.2 Unload all Bobs";
      this.miUnloadAllBobs.Click += new System.EventHandler(this.miUnloadAllBobs_Click);
      // 
      // miRunGCandCheckBobWeakReferences
      // 
      this.miRunGCandCheckBobWeakReferences.CentreImage = false;
      this.miRunGCandCheckBobWeakReferences.Image = null;
      this.miRunGCandCheckBobWeakReferences.ImageDisabled = null;
      this.miRunGCandCheckBobWeakReferences.Name = "miRunGCandCheckBobWeakReferences";
      this.miRunGCandCheckBobWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miRunGCandCheckBobWeakReferences.RightText = null;
      this.miRunGCandCheckBobWeakReferences.RightTextSelected = null;
      this.miRunGCandCheckBobWeakReferences.Size = new System.Drawing.Size(354, 30);
      this.miRunGCandCheckBobWeakReferences.Text = "1.3 Run GC and Check Bob Weak References";
      this.miRunGCandCheckBobWeakReferences.Click += new System.EventHandler(this.miRunGCandCheckBobWeakReferences_Click);
      // 
      // toolStripSeparator10
      // 
      this.toolStripSeparator10.Name = "toolStripSeparator10";
      this.toolStripSeparator10.Size = new System.Drawing.Size(351, 6);
      // 
      // miCreateSWExchangeWeakReferences
      // 
      this.miCreateSWExchangeWeakReferences.CentreImage = false;
      this.miCreateSWExchangeWeakReferences.Image = null;
      this.miCreateSWExchangeWeakReferences.ImageDisabled = null;
      this.miCreateSWExchangeWeakReferences.Name = "miCreateSWExchangeWeakReferences";
      this.miCreateSWExchangeWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCreateSWExchangeWeakReferences.RightText = null;
      this.miCreateSWExchangeWeakReferences.RightTextSelected = null;
      this.miCreateSWExchangeWeakReferences.Size = new System.Drawing.Size(354, 30);
      this.miCreateSWExchangeWeakReferences.Text = "2.1 Create SWExchange Weak References";
      this.miCreateSWExchangeWeakReferences.Click += new System.EventHandler(this.miCreateSWExchangeWeakReferences_Click);
      // 
      // miUnloadAllSWExchanges
      // 
      this.miUnloadAllSWExchanges.CentreImage = false;
      this.miUnloadAllSWExchanges.Image = null;
      this.miUnloadAllSWExchanges.ImageDisabled = null;
      this.miUnloadAllSWExchanges.Name = "miUnloadAllSWExchanges";
      this.miUnloadAllSWExchanges.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miUnloadAllSWExchanges.RightText = null;
      this.miUnloadAllSWExchanges.RightTextSelected = null;
      this.miUnloadAllSWExchanges.Size = new System.Drawing.Size(354, 30);
      this.miUnloadAllSWExchanges.Text = "2.2 Unload All SWExchanges";
      this.miUnloadAllSWExchanges.Click += new System.EventHandler(this.miUnloadAllSWExchanges_Click);
      // 
      // miRunGCAndCheckSWExchangeWeakReferences
      // 
      this.miRunGCAndCheckSWExchangeWeakReferences.CentreImage = false;
      this.miRunGCAndCheckSWExchangeWeakReferences.Image = null;
      this.miRunGCAndCheckSWExchangeWeakReferences.ImageDisabled = null;
      this.miRunGCAndCheckSWExchangeWeakReferences.Name = "miRunGCAndCheckSWExchangeWeakReferences";
      this.miRunGCAndCheckSWExchangeWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miRunGCAndCheckSWExchangeWeakReferences.RightText = null;
      this.miRunGCAndCheckSWExchangeWeakReferences.RightTextSelected = null;
      this.miRunGCAndCheckSWExchangeWeakReferences.Size = new System.Drawing.Size(354, 30);
      this.miRunGCAndCheckSWExchangeWeakReferences.Text = "2.3 Run GC and Check SWExchange Weak References";
      this.miRunGCAndCheckSWExchangeWeakReferences.Click += new System.EventHandler(this.miRunGCAndCheckSWExchangeWeakReferences_Click);
      // 
      // toolStripSeparator6
      // 
      this.toolStripSeparator6.Name = "toolStripSeparator6";
      this.toolStripSeparator6.Size = new System.Drawing.Size(351, 6);
      // 
      // miRunGC
      // 
      this.miRunGC.Name = "miRunGC";
      this.miRunGC.Size = new System.Drawing.Size(354, 22);
      this.miRunGC.Text = "Run Garbage Collection";
      this.miRunGC.Click += new System.EventHandler(this.miRunGC_Click);
      // 
      // miSetLOHCompactOnce
      // 
      this.miSetLOHCompactOnce.Name = "miSetLOHCompactOnce";
      this.miSetLOHCompactOnce.Size = new System.Drawing.Size(354, 22);
      this.miSetLOHCompactOnce.Text = "Set LargeObjectHeap to Compact Next Time";
      this.miSetLOHCompactOnce.Click += new System.EventHandler(this.miSetLOHCompactOnce_Click);
      // 
      // miPerformance
      // 
      this.miPerformance.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miThreadPerformance,
            this.miBuffers,
            this.miOrderBookTester,
            this.miDontClickHere1,
            this.miDontClickHere2,
            this.cashierToolStripMenuItem,
            this.enableDisableAlgoChartsToolStripMenuItem,
            this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem});
      this.miPerformance.Name = "miPerformance";
      this.miPerformance.Size = new System.Drawing.Size(210, 22);
      this.miPerformance.Text = "Performance";
      // 
      // miThreadPerformance
      // 
      this.miThreadPerformance.Name = "miThreadPerformance";
      this.miThreadPerformance.Size = new System.Drawing.Size(472, 22);
      this.miThreadPerformance.Text = "Thread Performance";
      this.miThreadPerformance.Click += new System.EventHandler(this.miThreadPerformance_Click);
      // 
      // miBuffers
      // 
      this.miBuffers.Name = "miBuffers";
      this.miBuffers.Size = new System.Drawing.Size(472, 22);
      this.miBuffers.Text = "Buffers";
      this.miBuffers.Click += new System.EventHandler(this.miBuffers_Click);
      // 
      // miOrderBookTester
      // 
      this.miOrderBookTester.Name = "miOrderBookTester";
      this.miOrderBookTester.Size = new System.Drawing.Size(472, 22);
      this.miOrderBookTester.Text = "OrderBook Tester";
      this.miOrderBookTester.Click += new System.EventHandler(this.miOrderBookTester_Click);
      // 
      // miDontClickHere1
      // 
      this.miDontClickHere1.Name = "miDontClickHere1";
      this.miDontClickHere1.Size = new System.Drawing.Size(472, 22);
      this.miDontClickHere1.Text = "Dont click here <- Exception in async void from background thread";
      this.miDontClickHere1.Click += new System.EventHandler(this.miDontClickHere1_Click);
      // 
      // miDontClickHere2
      // 
      this.miDontClickHere2.Name = "miDontClickHere2";
      this.miDontClickHere2.Size = new System.Drawing.Size(472, 22);
      this.miDontClickHere2.Text = "Dont click here either <- Exception in System.Threading.Timer eventhandler";
      this.miDontClickHere2.Click += new System.EventHandler(this.miDontClickHere2_Click);
      // 
      // cashierToolStripMenuItem
      // 
      this.cashierToolStripMenuItem.Name = "cashierToolStripMenuItem";
      this.cashierToolStripMenuItem.Size = new System.Drawing.Size(472, 22);
      this.cashierToolStripMenuItem.Text = "Cashier";
      this.cashierToolStripMenuItem.Click += new System.EventHandler(this.cashierToolStripMenuItem_Click);
      // 
      // enableDisableAlgoChartsToolStripMenuItem
      // 
      this.enableDisableAlgoChartsToolStripMenuItem.Name = "enableDisableAlgoChartsToolStripMenuItem";
      this.enableDisableAlgoChartsToolStripMenuItem.Size = new System.Drawing.Size(472, 22);
      this.enableDisableAlgoChartsToolStripMenuItem.Text = "EnableDisableAlgoCharts";
      this.enableDisableAlgoChartsToolStripMenuItem.Click += new System.EventHandler(this.enableDisableAlgoChartsToolStripMenuItem_Click);
      // 
      // enableDisableShowAlgoChartLoadTimeToolStripMenuItem
      // 
      this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Name = "enableDisableShowAlgoChartLoadTimeToolStripMenuItem";
      this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Size = new System.Drawing.Size(472, 22);
      this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Text = "EnableDisableShowAlgoChartLoadTime";
      this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Click += new System.EventHandler(this.enableDisableShowAlgoChartLoadTimeToolStripMenuItem_Click);
      // 
      // miAlgoHistoryTemp
      // 
      this.miAlgoHistoryTemp.Name = "miAlgoHistoryTemp";
      this.miAlgoHistoryTemp.Size = new System.Drawing.Size(210, 22);
      this.miAlgoHistoryTemp.Text = "AlgoHistory Temp";
      this.miAlgoHistoryTemp.Click += new System.EventHandler(this.miAlgoHistoryTemp_Click);
      // 
      // orderAuditToolStripMenuItem
      // 
      this.orderAuditToolStripMenuItem.Name = "orderAuditToolStripMenuItem";
      this.orderAuditToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.orderAuditToolStripMenuItem.Text = "Order Audit";
      this.orderAuditToolStripMenuItem.Click += new System.EventHandler(this.orderAuditToolStripMenuItem_Click);
      // 
      // algoCacheInspectorToolStripMenuItem
      // 
      this.algoCacheInspectorToolStripMenuItem.Name = "algoCacheInspectorToolStripMenuItem";
      this.algoCacheInspectorToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.algoCacheInspectorToolStripMenuItem.Text = "Algo Cache Inspector";
      this.algoCacheInspectorToolStripMenuItem.Click += new System.EventHandler(this.algoCacheInspectorToolStripMenuItem_Click);
      // 
      // prototypingToolStripMenuItem
      // 
      this.prototypingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miTWAP2,
            this.testBinanceOrderFeedbackToolStripMenuItem});
      this.prototypingToolStripMenuItem.Name = "prototypingToolStripMenuItem";
      this.prototypingToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.prototypingToolStripMenuItem.Text = "Prototyping and Testing";
      // 
      // miTWAP2
      // 
      this.miTWAP2.Name = "miTWAP2";
      this.miTWAP2.Size = new System.Drawing.Size(225, 22);
      this.miTWAP2.Text = "TWAP2";
      this.miTWAP2.Click += new System.EventHandler(this.miTWAP2_Click);
      // 
      // testBinanceOrderFeedbackToolStripMenuItem
      // 
      this.testBinanceOrderFeedbackToolStripMenuItem.Name = "testBinanceOrderFeedbackToolStripMenuItem";
      this.testBinanceOrderFeedbackToolStripMenuItem.Size = new System.Drawing.Size(225, 22);
      this.testBinanceOrderFeedbackToolStripMenuItem.Text = "Test Binance Order Feedback";
      this.testBinanceOrderFeedbackToolStripMenuItem.Click += new System.EventHandler(this.testBinanceOrderFeedbackToolStripMenuItem_Click);
      // 
      // algoManagerToolStripMenuItem
      // 
      this.algoManagerToolStripMenuItem.Name = "algoManagerToolStripMenuItem";
      this.algoManagerToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.algoManagerToolStripMenuItem.Text = "Algo Manager";
      this.algoManagerToolStripMenuItem.Click += new System.EventHandler(this.algoManagerToolStripMenuItem_Click);
      // 
      // aPIToolStripMenuItem
      // 
      this.aPIToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDebugViewSwagger,
            this.miDebugStartAPI,
            this.miDebugStopAPI,
            this.miClientSideLoadKeys,
            this.miAPIDebugging,
            this.miAPiAlgos});
      this.aPIToolStripMenuItem.Name = "aPIToolStripMenuItem";
      this.aPIToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.aPIToolStripMenuItem.Text = "API";
      // 
      // miDebugViewSwagger
      // 
      this.miDebugViewSwagger.Name = "miDebugViewSwagger";
      this.miDebugViewSwagger.Size = new System.Drawing.Size(186, 22);
      this.miDebugViewSwagger.Text = "View Swagger";
      this.miDebugViewSwagger.Click += new System.EventHandler(this.miDebugViewSwagger_Click);
      // 
      // miDebugStartAPI
      // 
      this.miDebugStartAPI.Name = "miDebugStartAPI";
      this.miDebugStartAPI.Size = new System.Drawing.Size(186, 22);
      this.miDebugStartAPI.Text = "Start API";
      this.miDebugStartAPI.Click += new System.EventHandler(this.miDebugStartAPI_Click);
      // 
      // miDebugStopAPI
      // 
      this.miDebugStopAPI.Name = "miDebugStopAPI";
      this.miDebugStopAPI.Size = new System.Drawing.Size(186, 22);
      this.miDebugStopAPI.Text = "Stop API";
      this.miDebugStopAPI.Click += new System.EventHandler(this.miDebugStopAPI_Click);
      // 
      // miClientSideLoadKeys
      // 
      this.miClientSideLoadKeys.Name = "miClientSideLoadKeys";
      this.miClientSideLoadKeys.Size = new System.Drawing.Size(186, 22);
      this.miClientSideLoadKeys.Text = "ClientSide: Load Keys";
      this.miClientSideLoadKeys.Click += new System.EventHandler(this.miClientSideLoadKeys_Click);
      // 
      // miAPIDebugging
      // 
      this.miAPIDebugging.Name = "miAPIDebugging";
      this.miAPIDebugging.Size = new System.Drawing.Size(186, 22);
      this.miAPIDebugging.Text = "Debugging";
      this.miAPIDebugging.Click += new System.EventHandler(this.miAPIDebugging_Click);
      // 
      // miAPiAlgos
      // 
      this.miAPiAlgos.Name = "miAPiAlgos";
      this.miAPiAlgos.Size = new System.Drawing.Size(186, 22);
      this.miAPiAlgos.Text = "Algos";
      this.miAPiAlgos.Click += new System.EventHandler(this.miAPiAlgos_Click);
      // 
      // ticketsToolStripMenuItem
      // 
      this.ticketsToolStripMenuItem.Name = "ticketsToolStripMenuItem";
      this.ticketsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.ticketsToolStripMenuItem.Text = "Automation Station";
      this.ticketsToolStripMenuItem.Click += new System.EventHandler(this.ticketsToolStripMenuItem_Click);
      // 
      // bobsToolStripMenuItem
      // 
      this.bobsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSWCurrencies,
            this.miSWInstruments,
            this.miCurrencyConverterPrices,
            this.miViewSubscriptions});
      this.bobsToolStripMenuItem.Name = "bobsToolStripMenuItem";
      this.bobsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.bobsToolStripMenuItem.Text = "Bobs";
      // 
      // miSWCurrencies
      // 
      this.miSWCurrencies.CentreImage = false;
      this.miSWCurrencies.Image = null;
      this.miSWCurrencies.ImageDisabled = null;
      this.miSWCurrencies.Name = "miSWCurrencies";
      this.miSWCurrencies.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSWCurrencies.RightText = null;
      this.miSWCurrencies.RightTextSelected = null;
      this.miSWCurrencies.Size = new System.Drawing.Size(211, 30);
      this.miSWCurrencies.Text = "SW Currencies";
      this.miSWCurrencies.DropDownOpening += new System.EventHandler(this.miSWCurrencies_DropDownOpening);
      // 
      // miSWInstruments
      // 
      this.miSWInstruments.CentreImage = false;
      this.miSWInstruments.Image = null;
      this.miSWInstruments.ImageDisabled = null;
      this.miSWInstruments.Name = "miSWInstruments";
      this.miSWInstruments.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSWInstruments.RightText = null;
      this.miSWInstruments.RightTextSelected = null;
      this.miSWInstruments.Size = new System.Drawing.Size(211, 30);
      this.miSWInstruments.Text = "SW Instruments";
      this.miSWInstruments.DropDownOpening += new System.EventHandler(this.miSWInstruments_DropDownOpening);
      // 
      // miCurrencyConverterPrices
      // 
      this.miCurrencyConverterPrices.CentreImage = false;
      this.miCurrencyConverterPrices.Image = null;
      this.miCurrencyConverterPrices.ImageDisabled = null;
      this.miCurrencyConverterPrices.Name = "miCurrencyConverterPrices";
      this.miCurrencyConverterPrices.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miCurrencyConverterPrices.RightText = null;
      this.miCurrencyConverterPrices.RightTextSelected = null;
      this.miCurrencyConverterPrices.Size = new System.Drawing.Size(211, 30);
      this.miCurrencyConverterPrices.Text = "Currency Converter Prices";
      this.miCurrencyConverterPrices.DropDownOpening += new System.EventHandler(this.miCurrencyConverterPrices_DropDownOpening);
      // 
      // miViewSubscriptions
      // 
      this.miViewSubscriptions.Name = "miViewSubscriptions";
      this.miViewSubscriptions.Size = new System.Drawing.Size(211, 22);
      this.miViewSubscriptions.Text = "View Subscriptions";
      this.miViewSubscriptions.DropDownOpening += new System.EventHandler(this.miViewSubscriptions_DropDownOpening);
      // 
      // sWExchangesToolStripMenuItem
      // 
      this.sWExchangesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miAccountInstruments});
      this.sWExchangesToolStripMenuItem.Name = "sWExchangesToolStripMenuItem";
      this.sWExchangesToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.sWExchangesToolStripMenuItem.Text = "SWExchanges";
      // 
      // miAccountInstruments
      // 
      this.miAccountInstruments.Name = "miAccountInstruments";
      this.miAccountInstruments.Size = new System.Drawing.Size(185, 22);
      this.miAccountInstruments.Text = "Account Instruments";
      this.miAccountInstruments.DropDownOpening += new System.EventHandler(this.miAccountInstruments_DropDownOpening);
      // 
      // algosToolStripMenuItem
      // 
      this.algosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.theBusyBastardToolStripMenuItem});
      this.algosToolStripMenuItem.Name = "algosToolStripMenuItem";
      this.algosToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.algosToolStripMenuItem.Text = "Algos";
      // 
      // theBusyBastardToolStripMenuItem
      // 
      this.theBusyBastardToolStripMenuItem.Name = "theBusyBastardToolStripMenuItem";
      this.theBusyBastardToolStripMenuItem.Size = new System.Drawing.Size(163, 22);
      this.theBusyBastardToolStripMenuItem.Text = "The Busy Bastard";
      this.theBusyBastardToolStripMenuItem.Click += new System.EventHandler(this.theBusyBastardToolStripMenuItem_Click);
      // 
      // simExchangeToolStripMenuItem
      // 
      this.simExchangeToolStripMenuItem.Name = "simExchangeToolStripMenuItem";
      this.simExchangeToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.simExchangeToolStripMenuItem.Text = "Sim Exchange";
      this.simExchangeToolStripMenuItem.Click += new System.EventHandler(this.simExchangeToolStripMenuItem_Click);
      // 
      // spamTelegramToolStripMenuItem
      // 
      this.spamTelegramToolStripMenuItem.Name = "spamTelegramToolStripMenuItem";
      this.spamTelegramToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
      this.spamTelegramToolStripMenuItem.Text = "Start Spamming Telegram";
      this.spamTelegramToolStripMenuItem.Click += new System.EventHandler(this.spamTelegramToolStripMenuItem_Click);
      // 
      // miUser
      // 
      this.miUser.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miUser.AutoSize = false;
      this.miUser.CentreImage = true;
      this.miUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.miUser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miResetOTP,
            this.miBillingAccount,
            this.miLogout});
      this.miUser.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.miUser.Image = ((System.Drawing.Image)(resources.GetObject("miUser.Image")));
      this.miUser.ImageDisabled = null;
      this.miUser.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.miUser.Name = "miUser";
      this.miUser.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miUser.RightText = null;
      this.miUser.RightTextSelected = null;
      this.miUser.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.miUser.Size = new System.Drawing.Size(40, 30);
      this.miUser.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
      this.miUser.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.miUser.DropDownClosed += new System.EventHandler(this.mi_DropDownClosed);
      this.miUser.DropDownOpening += new System.EventHandler(this.mi_DropDownOpening);
      // 
      // miResetOTP
      // 
      this.miResetOTP.CentreImage = false;
      this.miResetOTP.Image = ((System.Drawing.Image)(resources.GetObject("miResetOTP.Image")));
      this.miResetOTP.ImageDisabled = null;
      this.miResetOTP.Name = "miResetOTP";
      this.miResetOTP.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miResetOTP.RightText = null;
      this.miResetOTP.RightTextSelected = null;
      this.miResetOTP.Size = new System.Drawing.Size(206, 30);
      this.miResetOTP.Text = "Reset OTP Mechanism";
      this.miResetOTP.Click += new System.EventHandler(this.securityToolStripMenuItem_Click);
      // 
      // miBillingAccount
      // 
      this.miBillingAccount.CentreImage = false;
      this.miBillingAccount.Image = ((System.Drawing.Image)(resources.GetObject("miBillingAccount.Image")));
      this.miBillingAccount.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("miBillingAccount.ImageDisabled")));
      this.miBillingAccount.Name = "miBillingAccount";
      this.miBillingAccount.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miBillingAccount.RightText = null;
      this.miBillingAccount.RightTextSelected = null;
      this.miBillingAccount.Size = new System.Drawing.Size(206, 30);
      this.miBillingAccount.Text = "Billing Account";
      this.miBillingAccount.Click += new System.EventHandler(this.miBillingAccountToolStripMenuItem_Click);
      // 
      // miLogout
      // 
      this.miLogout.CentreImage = false;
      this.miLogout.Image = ((System.Drawing.Image)(resources.GetObject("miLogout.Image")));
      this.miLogout.ImageDisabled = null;
      this.miLogout.Name = "miLogout";
      this.miLogout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miLogout.RightText = null;
      this.miLogout.RightTextSelected = null;
      this.miLogout.Size = new System.Drawing.Size(206, 30);
      this.miLogout.Text = "Logout & Close";
      this.miLogout.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
      // 
      // miTransfers
      // 
      this.miTransfers.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miTransfers.AutoSize = false;
      this.miTransfers.CentreImage = true;
      this.miTransfers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.miTransfers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miInternalTransfer,
            this.subAccountTranferToolStripMenuItem,
            this.miWithdraw});
      this.miTransfers.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.miTransfers.Image = ((System.Drawing.Image)(resources.GetObject("miTransfers.Image")));
      this.miTransfers.ImageDisabled = null;
      this.miTransfers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.miTransfers.Name = "miTransfers";
      this.miTransfers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miTransfers.RightText = null;
      this.miTransfers.RightTextSelected = null;
      this.miTransfers.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.miTransfers.Size = new System.Drawing.Size(40, 30);
      this.miTransfers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.miTransfers.DropDownClosed += new System.EventHandler(this.mi_DropDownClosed);
      this.miTransfers.DropDownOpening += new System.EventHandler(this.mi_DropDownOpening);
      // 
      // miInternalTransfer
      // 
      this.miInternalTransfer.CentreImage = false;
      this.miInternalTransfer.Image = null;
      this.miInternalTransfer.ImageDisabled = null;
      this.miInternalTransfer.Name = "miInternalTransfer";
      this.miInternalTransfer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miInternalTransfer.RightText = null;
      this.miInternalTransfer.RightTextSelected = null;
      this.miInternalTransfer.Size = new System.Drawing.Size(256, 30);
      this.miInternalTransfer.Text = "Internal Transfer";
      this.miInternalTransfer.Click += new System.EventHandler(this.miTransfer_Click);
      // 
      // subAccountTranferToolStripMenuItem
      // 
      this.subAccountTranferToolStripMenuItem.CentreImage = false;
      this.subAccountTranferToolStripMenuItem.Image = null;
      this.subAccountTranferToolStripMenuItem.ImageDisabled = null;
      this.subAccountTranferToolStripMenuItem.Name = "subAccountTranferToolStripMenuItem";
      this.subAccountTranferToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.subAccountTranferToolStripMenuItem.RightText = null;
      this.subAccountTranferToolStripMenuItem.RightTextSelected = null;
      this.subAccountTranferToolStripMenuItem.Size = new System.Drawing.Size(256, 30);
      this.subAccountTranferToolStripMenuItem.Text = "Sub-Account Transfer";
      this.subAccountTranferToolStripMenuItem.Click += new System.EventHandler(this.mi_SubAccountTransferClick);
      // 
      // miWithdraw
      // 
      this.miWithdraw.CentreImage = false;
      this.miWithdraw.Enabled = false;
      this.miWithdraw.Image = null;
      this.miWithdraw.ImageDisabled = null;
      this.miWithdraw.Name = "miWithdraw";
      this.miWithdraw.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miWithdraw.RightText = null;
      this.miWithdraw.RightTextSelected = null;
      this.miWithdraw.ShortcutKeyDisplayString = "(under construction)";
      this.miWithdraw.Size = new System.Drawing.Size(256, 30);
      this.miWithdraw.Tag = "(under construction)";
      this.miWithdraw.Text = "Withdraw";
      this.miWithdraw.Visible = false;
      // 
      // miSettings
      // 
      this.miSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miSettings.AutoSize = false;
      this.miSettings.CentreImage = true;
      this.miSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.miSettings.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.miSettings.Image = ((System.Drawing.Image)(resources.GetObject("miSettings.Image")));
      this.miSettings.ImageDisabled = null;
      this.miSettings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.miSettings.Name = "miSettings";
      this.miSettings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miSettings.RightText = null;
      this.miSettings.RightTextSelected = null;
      this.miSettings.Size = new System.Drawing.Size(40, 30);
      this.miSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.miSettings.Click += new System.EventHandler(this.miSettings_Click);
      this.miSettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.miSettings_MouseDown);
      // 
      // miNotifications
      // 
      this.miNotifications.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miNotifications.AutoSize = false;
      this.miNotifications.CentreImage = false;
      this.miNotifications.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miClearAll,
            this.toolStripSeparator8});
      this.miNotifications.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.miNotifications.Image = null;
      this.miNotifications.ImageDisabled = null;
      this.miNotifications.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
      this.miNotifications.Name = "miNotifications";
      this.miNotifications.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miNotifications.RightText = null;
      this.miNotifications.RightTextSelected = null;
      this.miNotifications.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.miNotifications.Size = new System.Drawing.Size(40, 30);
      this.miNotifications.Text = "🔔";
      this.miNotifications.Visible = false;
      this.miNotifications.DropDownClosed += new System.EventHandler(this.miNotifications_DropDownClosed);
      this.miNotifications.DropDownOpening += new System.EventHandler(this.miNotifications_DropDownOpening);
      this.miNotifications.Paint += new System.Windows.Forms.PaintEventHandler(this.miNotifications_Paint);
      // 
      // miClearAll
      // 
      this.miClearAll.AutoToolTip = true;
      this.miClearAll.CentreImage = false;
      this.miClearAll.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.miClearAll.Image = null;
      this.miClearAll.ImageDisabled = null;
      this.miClearAll.Name = "miClearAll";
      this.miClearAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miClearAll.RightText = null;
      this.miClearAll.RightTextSelected = null;
      this.miClearAll.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.miClearAll.Size = new System.Drawing.Size(124, 30);
      this.miClearAll.Text = "Clear All";
      this.miClearAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.miClearAll.Click += new System.EventHandler(this.miClearAll_Click);
      // 
      // toolStripSeparator8
      // 
      this.toolStripSeparator8.Name = "toolStripSeparator8";
      this.toolStripSeparator8.Size = new System.Drawing.Size(121, 6);
      // 
      // miOnlineStatus
      // 
      this.miOnlineStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.miOnlineStatus.AutoSize = false;
      this.miOnlineStatus.CentreImage = false;
      this.miOnlineStatus.Image = null;
      this.miOnlineStatus.ImageDisabled = null;
      this.miOnlineStatus.Name = "miOnlineStatus";
      this.miOnlineStatus.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this.miOnlineStatus.RightText = null;
      this.miOnlineStatus.RightTextSelected = null;
      this.miOnlineStatus.Size = new System.Drawing.Size(70, 30);
      this.miOnlineStatus.Click += new System.EventHandler(this.showInternetHealthToolStripMenuItem_Click);
      this.miOnlineStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.miOnlineStatus_Paint);
      // 
      // sendLogsToolStripMenuItem
      // 
      this.sendLogsToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
      this.sendLogsToolStripMenuItem.Name = "sendLogsToolStripMenuItem";
      this.sendLogsToolStripMenuItem.Size = new System.Drawing.Size(99, 35);
      this.sendLogsToolStripMenuItem.Text = "Report an Issue";
      this.sendLogsToolStripMenuItem.Click += new System.EventHandler(this.miSendLogs_Click);
      // 
      // pnlPopUp
      // 
      this.pnlPopUp.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlPopUp.Location = new System.Drawing.Point(0, 35);
      this.pnlPopUp.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.pnlPopUp.Name = "pnlPopUp";
      this.pnlPopUp.Size = new System.Drawing.Size(1317, 35);
      this.pnlPopUp.TabIndex = 4;
      this.pnlPopUp.Visible = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.menuStrip1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(1317, 35);
      this.panel1.TabIndex = 6;
      // 
      // dockPanel1
      // 
      this.dockPanel1.DefaultFloatWindowSize = new System.Drawing.Size(900, 300);
      this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dockPanel1.DockBackColor = System.Drawing.Color.FromArgb(221, 231, 230);
      this.dockPanel1.DockLeftPortion = 0.15D;
      this.dockPanel1.HideButtonWindowList = true;
      this.dockPanel1.Location = new System.Drawing.Point(0, 70);
      this.dockPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.dockPanel1.Name = "dockPanel1";
      this.dockPanel1.ShowAutoHideContentOnHover = false;
      this.dockPanel1.ShowDocumentIcon = true;
      this.dockPanel1.Size = new System.Drawing.Size(1317, 495);
      this.dockPanel1.TabIndex = 2;
      this.dockPanel1.ActiveContentChanged += new System.EventHandler(this.dockPanel1_ActiveContentChanged);
      // 
      // frmSandwich
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1317, 565);
      this.Controls.Add(this.dockPanel1);
      this.Controls.Add(this.pnlPopUp);
      this.Controls.Add(this.panel1);
      this.DoubleBuffered = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.IsMdiContainer = true;
      this.KeyPreview = true;
      this.MainMenuStrip = this.menuStrip1;
      this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      this.Name = "frmSandwich";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Sandwich";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSandwich_FormClosing);
      this.Load += new System.EventHandler(this.frmSandwich_Load);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frm_KeyDown);
      this.menuStrip1.ResumeLayout(false);
      this.menuStrip1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
