namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSandwich));
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            userToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miUserSettings = new CustomControls.swToolStripMenuItem();
            toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            miBillingAccountToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            securityToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            logoutToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miApiKeyManagementToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miManageKeys = new CustomControls.swToolStripMenuItem();
            miAddKey = new CustomControls.swToolStripMenuItem();
            miPortfolio = new CustomControls.swToolStripMenuItem();
            miPortfolioDashboard = new CustomControls.swToolStripMenuItem();
            miAccounts = new CustomControls.swToolStripMenuItem();
            miExposures = new CustomControls.swToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            miBalances = new CustomControls.swToolStripMenuItem();
            miPositions = new CustomControls.swToolStripMenuItem();
            miOrders = new CustomControls.swToolStripMenuItem();
            miCompletedOrders = new CustomControls.swToolStripMenuItem();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            miReportsHistoricalTrades = new CustomControls.swToolStripMenuItem();
            miPortfolioTransfers = new CustomControls.swToolStripMenuItem();
            miPortfolioTransferInternal = new CustomControls.swToolStripMenuItem();
            miPortfolioTransferSubAccount = new CustomControls.swToolStripMenuItem();
            miTrade = new CustomControls.swToolStripMenuItem();
            miDMA = new CustomControls.swToolStripMenuItem();
            miCreateDMA = new CustomControls.swToolStripMenuItem();
            miCreateDMASeparator = new System.Windows.Forms.ToolStripSeparator();
            miDOMTrader = new CustomControls.swToolStripMenuItem();
            miNewDOMWindow = new CustomControls.swToolStripMenuItem();
            miDOMSeparator = new System.Windows.Forms.ToolStripSeparator();
            miCli = new CustomControls.swToolStripMenuItem();
            miAlgos = new CustomControls.swToolStripMenuItem();
            miAlgoDetailGrid = new CustomControls.swToolStripMenuItem();
            miAutomations = new CustomControls.swToolStripMenuItem();
            miWatchList = new CustomControls.swToolStripMenuItem();
            miBotFather = new CustomControls.swToolStripMenuItem();
            reportingToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miReportsFunding = new CustomControls.swToolStripMenuItem();
            miReportsFeesAffiliates = new CustomControls.swToolStripMenuItem();
            miReportsDepositsWithdrawals = new CustomControls.swToolStripMenuItem();
            miReportsHistoricalOrders = new CustomControls.swToolStripMenuItem();
            miSystem = new CustomControls.swToolStripMenuItem();
            miFeedback = new CustomControls.swToolStripMenuItem();
            miLog = new CustomControls.swToolStripMenuItem();
            miWebsocketSummary = new CustomControls.swToolStripMenuItem();
            toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            miSaveLayout = new CustomControls.swToolStripMenuItem();
            miAppLayoutSaveAs = new CustomControls.swToolStripMenuItem();
            miSaveLayoutSeperator = new System.Windows.Forms.ToolStripSeparator();
            miLoadLayout = new CustomControls.swToolStripMenuItem();
            miAppLayoutResetDefaults = new CustomControls.swToolStripMenuItem();
            miLoadLayoutSeperator = new System.Windows.Forms.ToolStripSeparator();
            statsInfoToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            globalOrderbookToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            glabalVolumeDirectionToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            indexViewerMakerToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            fundingViewerToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            helpToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            viewHelpToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miFeatureRequest = new CustomControls.swToolStripMenuItem();
            miSendLogs = new CustomControls.swToolStripMenuItem();
            runDiagnosticToolToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            showInternetHealthToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            miCheckForUpdates = new CustomControls.swToolStripMenuItem();
            miReleaseNotes = new CustomControls.swToolStripMenuItem();
            toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            miAbout = new CustomControls.swToolStripMenuItem();
            exchangeAppsToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            bitMEXMultiAccountToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miTesting = new CustomControls.swToolStripMenuItem();
            miDataLoggers = new CustomControls.swToolStripMenuItem();
            miBBOLogger = new CustomControls.swToolStripMenuItem();
            miOneMinuteCandleLogger = new CustomControls.swToolStripMenuItem();
            miOrderbookLogger = new CustomControls.swToolStripMenuItem();
            miMarketCandleHistoryToDb = new System.Windows.Forms.ToolStripMenuItem();
            miBots = new CustomControls.swToolStripMenuItem();
            miVanillaArbitrage = new CustomControls.swToolStripMenuItem();
            miViewers = new CustomControls.swToolStripMenuItem();
            miOrderbookFileViewer = new CustomControls.swToolStripMenuItem();
            miOrderbookViewer = new CustomControls.swToolStripMenuItem();
            miZAPremium = new CustomControls.swToolStripMenuItem();
            miACT = new System.Windows.Forms.ToolStripMenuItem();
            miCoinPage = new System.Windows.Forms.ToolStripMenuItem();
            miBalancesPage = new System.Windows.Forms.ToolStripMenuItem();
            miDebugging = new System.Windows.Forms.ToolStripMenuItem();
            automationsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miLeverageAndMargin = new System.Windows.Forms.ToolStripMenuItem();
            miTheme = new System.Windows.Forms.ToolStripMenuItem();
            miSpamFillNotifications = new System.Windows.Forms.ToolStripMenuItem();
            miNewFill = new System.Windows.Forms.ToolStripMenuItem();
            miPhantomFinder = new System.Windows.Forms.ToolStripMenuItem();
            miGenerateAPIKeys = new System.Windows.Forms.ToolStripMenuItem();
            miRiskManager = new System.Windows.Forms.ToolStripMenuItem();
            miTradeHelpers = new System.Windows.Forms.ToolStripMenuItem();
            miRateLimitExerciser = new System.Windows.Forms.ToolStripMenuItem();
            miDGVChecker = new System.Windows.Forms.ToolStripMenuItem();
            miMemoryManagement = new CustomControls.swToolStripMenuItem();
            miCreateBobWeakReferences = new CustomControls.swToolStripMenuItem();
            miUnloadAllBobs = new CustomControls.swToolStripMenuItem();
            miRunGCandCheckBobWeakReferences = new CustomControls.swToolStripMenuItem();
            toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            miCreateSWExchangeWeakReferences = new CustomControls.swToolStripMenuItem();
            miUnloadAllSWExchanges = new CustomControls.swToolStripMenuItem();
            miRunGCAndCheckSWExchangeWeakReferences = new CustomControls.swToolStripMenuItem();
            toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            miRunGC = new System.Windows.Forms.ToolStripMenuItem();
            miSetLOHCompactOnce = new System.Windows.Forms.ToolStripMenuItem();
            miPerformance = new System.Windows.Forms.ToolStripMenuItem();
            miThreadPerformance = new System.Windows.Forms.ToolStripMenuItem();
            miBuffers = new System.Windows.Forms.ToolStripMenuItem();
            miOrderBookTester = new System.Windows.Forms.ToolStripMenuItem();
            miDontClickHere1 = new System.Windows.Forms.ToolStripMenuItem();
            miDontClickHere2 = new System.Windows.Forms.ToolStripMenuItem();
            miDontClickHere3 = new System.Windows.Forms.ToolStripMenuItem();
            miDontClickHere4 = new System.Windows.Forms.ToolStripMenuItem();
            cashierToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            enableDisableAlgoChartsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            enableDisableShowAlgoChartLoadTimeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            threadCallStacksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miAlgoHistoryTemp = new System.Windows.Forms.ToolStripMenuItem();
            algoCacheInspectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            prototypingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miTWAP2 = new System.Windows.Forms.ToolStripMenuItem();
            testBinanceOrderFeedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            historicalTransactionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            algoManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            aPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miDebugViewSwagger = new System.Windows.Forms.ToolStripMenuItem();
            miDebugStartAPI = new System.Windows.Forms.ToolStripMenuItem();
            miDebugStopAPI = new System.Windows.Forms.ToolStripMenuItem();
            miClientSideLoadKeys = new System.Windows.Forms.ToolStripMenuItem();
            miAPIDebugging = new System.Windows.Forms.ToolStripMenuItem();
            miAPiAlgos = new System.Windows.Forms.ToolStripMenuItem();
            ticketsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            bobsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miSWCurrencies = new CustomControls.swToolStripMenuItem();
            miSWInstruments = new CustomControls.swToolStripMenuItem();
            miCurrencyConverterPrices = new CustomControls.swToolStripMenuItem();
            miCurrencyConverterExchangeRates = new CustomControls.swToolStripMenuItem();
            miCurrencyConverterMappings = new CustomControls.swToolStripMenuItem();
            miCurrencyConverterNotFound = new CustomControls.swToolStripMenuItem();
            miViewBobSubscriptions = new System.Windows.Forms.ToolStripMenuItem();
            sWExchangesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miAccountInstruments = new System.Windows.Forms.ToolStripMenuItem();
            miViewSWExchangeSubscriptions = new System.Windows.Forms.ToolStripMenuItem();
            algosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            theBusyBastardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            simExchangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            spamTelegramToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miUPbitOrderbookTesterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            gOBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            botsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            botFatherToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            spreaderBotToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            orderTimingTestingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miOrderbookDelta = new System.Windows.Forms.ToolStripMenuItem();
            miJsonVersionMapperToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            customTradingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            builderCodesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            priceDiscrepenciesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            miUser = new CustomControls.swToolStripMenuItem();
            miResetOTP = new CustomControls.swToolStripMenuItem();
            miBillingAccount = new CustomControls.swToolStripMenuItem();
            miLogout = new CustomControls.swToolStripMenuItem();
            miTransfers = new CustomControls.swToolStripMenuItem();
            miInternalTransfer = new CustomControls.swToolStripMenuItem();
            subAccountTranferToolStripMenuItem = new CustomControls.swToolStripMenuItem();
            miWithdraw = new CustomControls.swToolStripMenuItem();
            miSettings = new CustomControls.swToolStripMenuItem();
            miNotifications = new CustomControls.swToolStripMenuItem();
            miClearAll = new CustomControls.swToolStripMenuItem();
            toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            miOnlineStatus = new CustomControls.swToolStripMenuItem();
            miTMRateLimits = new CustomControls.swStatusLightToolStripMenuItem();
            miTMInternet = new CustomControls.swStatusLightToolStripMenuItem();
            miTMBuffers = new CustomControls.swStatusLightToolStripMenuItem();
            miTMTimeSync = new CustomControls.swStatusLightToolStripMenuItem();
            miTMSystem = new CustomControls.swStatusLightToolStripMenuItem();
            miTMSecurity = new CustomControls.swStatusLightToolStripMenuItem();
            miReportIssue = new CustomControls.swToolStripMenuItem();
            miCustom = new CustomControls.swToolStripMenuItem();
            miFeeBurn = new System.Windows.Forms.ToolStripMenuItem();
            miOrderReconTesting = new System.Windows.Forms.ToolStripMenuItem();
            miTaskManager = new System.Windows.Forms.ToolStripMenuItem();
            pnlPopUp = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            menuStrip1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.BackColor = System.Drawing.Color.WhiteSmoke;
            menuStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { userToolStripMenuItem, miApiKeyManagementToolStripMenuItem, miPortfolio, miTrade, reportingToolStripMenuItem, miSystem, statsInfoToolStripMenuItem, helpToolStripMenuItem, exchangeAppsToolStripMenuItem, miTesting, miDebugging, miUser, miTransfers, miSettings, miNotifications, miOnlineStatus, miReportIssue, miCustom });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new System.Windows.Forms.Padding(7, 0, 12, 0);
            menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            menuStrip1.Size = new System.Drawing.Size(1317, 35);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";
            // 
            // userToolStripMenuItem
            // 
            userToolStripMenuItem.AutoSize = false;
            userToolStripMenuItem.CentreImage = false;
            userToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miUserSettings, toolStripSeparator7, miBillingAccountToolStripMenuItem, securityToolStripMenuItem, toolStripSeparator3, logoutToolStripMenuItem });
            userToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            userToolStripMenuItem.Image = null;
            userToolStripMenuItem.ImageDisabled = null;
            userToolStripMenuItem.Name = "userToolStripMenuItem";
            userToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            userToolStripMenuItem.RightText = null;
            userToolStripMenuItem.RightTextSelected = null;
            userToolStripMenuItem.Size = new System.Drawing.Size(42, 30);
            userToolStripMenuItem.Text = "User";
            userToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miUserSettings
            // 
            miUserSettings.CentreImage = false;
            miUserSettings.ForeColor = System.Drawing.Color.Black;
            miUserSettings.Image = (System.Drawing.Image)resources.GetObject("miUserSettings.Image");
            miUserSettings.ImageDisabled = (System.Drawing.Image)resources.GetObject("miUserSettings.ImageDisabled");
            miUserSettings.Name = "miUserSettings";
            miUserSettings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miUserSettings.RightText = null;
            miUserSettings.RightTextSelected = null;
            miUserSettings.Size = new System.Drawing.Size(192, 30);
            miUserSettings.Text = "User Settings";
            miUserSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miUserSettings.Click += miUserSettings_Click;
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.ForeColor = System.Drawing.SystemColors.ControlText;
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new System.Drawing.Size(189, 6);
            // 
            // miBillingAccountToolStripMenuItem
            // 
            miBillingAccountToolStripMenuItem.CentreImage = false;
            miBillingAccountToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("miBillingAccountToolStripMenuItem.Image");
            miBillingAccountToolStripMenuItem.ImageDisabled = null;
            miBillingAccountToolStripMenuItem.Name = "miBillingAccountToolStripMenuItem";
            miBillingAccountToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBillingAccountToolStripMenuItem.RightText = null;
            miBillingAccountToolStripMenuItem.RightTextSelected = null;
            miBillingAccountToolStripMenuItem.Size = new System.Drawing.Size(192, 30);
            miBillingAccountToolStripMenuItem.Text = "Billing Account";
            miBillingAccountToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miBillingAccountToolStripMenuItem.Click += miBillingAccountToolStripMenuItem_Click;
            // 
            // securityToolStripMenuItem
            // 
            securityToolStripMenuItem.CentreImage = false;
            securityToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            securityToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("securityToolStripMenuItem.Image");
            securityToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("securityToolStripMenuItem.ImageDisabled");
            securityToolStripMenuItem.Name = "securityToolStripMenuItem";
            securityToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            securityToolStripMenuItem.RightText = null;
            securityToolStripMenuItem.RightTextSelected = null;
            securityToolStripMenuItem.Size = new System.Drawing.Size(192, 30);
            securityToolStripMenuItem.Text = "Reset OTP Mechanism";
            securityToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            securityToolStripMenuItem.Click += securityToolStripMenuItem_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.ForeColor = System.Drawing.SystemColors.ControlText;
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(189, 6);
            // 
            // logoutToolStripMenuItem
            // 
            logoutToolStripMenuItem.CentreImage = false;
            logoutToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            logoutToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("logoutToolStripMenuItem.Image");
            logoutToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("logoutToolStripMenuItem.ImageDisabled");
            logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
            logoutToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            logoutToolStripMenuItem.RightText = null;
            logoutToolStripMenuItem.RightTextSelected = null;
            logoutToolStripMenuItem.Size = new System.Drawing.Size(192, 30);
            logoutToolStripMenuItem.Text = "Logout && Close";
            logoutToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            logoutToolStripMenuItem.Click += logoutToolStripMenuItem_Click;
            // 
            // miApiKeyManagementToolStripMenuItem
            // 
            miApiKeyManagementToolStripMenuItem.AutoSize = false;
            miApiKeyManagementToolStripMenuItem.CentreImage = false;
            miApiKeyManagementToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miManageKeys, miAddKey });
            miApiKeyManagementToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            miApiKeyManagementToolStripMenuItem.Image = null;
            miApiKeyManagementToolStripMenuItem.ImageDisabled = null;
            miApiKeyManagementToolStripMenuItem.Name = "miApiKeyManagementToolStripMenuItem";
            miApiKeyManagementToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miApiKeyManagementToolStripMenuItem.RightText = null;
            miApiKeyManagementToolStripMenuItem.RightTextSelected = null;
            miApiKeyManagementToolStripMenuItem.Size = new System.Drawing.Size(43, 30);
            miApiKeyManagementToolStripMenuItem.Text = "Keys";
            miApiKeyManagementToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miManageKeys
            // 
            miManageKeys.CentreImage = false;
            miManageKeys.ForeColor = System.Drawing.Color.Black;
            miManageKeys.Image = (System.Drawing.Image)resources.GetObject("miManageKeys.Image");
            miManageKeys.ImageDisabled = (System.Drawing.Image)resources.GetObject("miManageKeys.ImageDisabled");
            miManageKeys.Name = "miManageKeys";
            miManageKeys.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miManageKeys.RightText = null;
            miManageKeys.RightTextSelected = null;
            miManageKeys.Size = new System.Drawing.Size(144, 30);
            miManageKeys.Text = "Manage Keys";
            miManageKeys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miManageKeys.Click += miManageKeys_Click;
            // 
            // miAddKey
            // 
            miAddKey.CentreImage = false;
            miAddKey.ForeColor = System.Drawing.Color.Black;
            miAddKey.Image = (System.Drawing.Image)resources.GetObject("miAddKey.Image");
            miAddKey.ImageDisabled = (System.Drawing.Image)resources.GetObject("miAddKey.ImageDisabled");
            miAddKey.Name = "miAddKey";
            miAddKey.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAddKey.RightText = null;
            miAddKey.RightTextSelected = null;
            miAddKey.Size = new System.Drawing.Size(144, 30);
            miAddKey.Text = "Add Key";
            miAddKey.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAddKey.Click += miAddKey_Click;
            // 
            // miPortfolio
            // 
            miPortfolio.CentreImage = false;
            miPortfolio.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miPortfolioDashboard, miAccounts, miExposures, toolStripSeparator1, miBalances, miPositions, miOrders, miCompletedOrders, toolStripSeparator4, miReportsHistoricalTrades, miPortfolioTransfers });
            miPortfolio.Image = null;
            miPortfolio.ImageDisabled = null;
            miPortfolio.Name = "miPortfolio";
            miPortfolio.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPortfolio.RightText = null;
            miPortfolio.RightTextSelected = null;
            miPortfolio.Size = new System.Drawing.Size(57, 35);
            miPortfolio.Text = "Portfolio";
            miPortfolio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miPortfolio.DropDownOpening += miPortfolio_DropDownOpening;
            // 
            // miPortfolioDashboard
            // 
            miPortfolioDashboard.CentreImage = false;
            miPortfolioDashboard.ForeColor = System.Drawing.Color.Black;
            miPortfolioDashboard.Image = (System.Drawing.Image)resources.GetObject("miPortfolioDashboard.Image");
            miPortfolioDashboard.ImageDisabled = (System.Drawing.Image)resources.GetObject("miPortfolioDashboard.ImageDisabled");
            miPortfolioDashboard.Name = "miPortfolioDashboard";
            miPortfolioDashboard.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPortfolioDashboard.RightText = "✓";
            miPortfolioDashboard.RightTextSelected = "✕";
            miPortfolioDashboard.ShortcutKeyDisplayString = "";
            miPortfolioDashboard.Size = new System.Drawing.Size(180, 30);
            miPortfolioDashboard.Text = "Portfolio Dashboard";
            miPortfolioDashboard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miPortfolioDashboard.RightTextClick += miComponent_RightTextClick;
            miPortfolioDashboard.Click += miComponent_Click;
            // 
            // miAccounts
            // 
            miAccounts.CentreImage = false;
            miAccounts.ForeColor = System.Drawing.Color.Black;
            miAccounts.Image = null;
            miAccounts.ImageDisabled = null;
            miAccounts.Name = "miAccounts";
            miAccounts.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAccounts.RightText = null;
            miAccounts.RightTextSelected = null;
            miAccounts.Size = new System.Drawing.Size(180, 30);
            miAccounts.Text = "Accounts";
            miAccounts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAccounts.Visible = false;
            miAccounts.Click += miComponent_Click;
            // 
            // miExposures
            // 
            miExposures.CentreImage = false;
            miExposures.Image = (System.Drawing.Image)resources.GetObject("miExposures.Image");
            miExposures.ImageDisabled = (System.Drawing.Image)resources.GetObject("miExposures.ImageDisabled");
            miExposures.Name = "miExposures";
            miExposures.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miExposures.RightText = "✓";
            miExposures.RightTextSelected = "✕";
            miExposures.Size = new System.Drawing.Size(180, 30);
            miExposures.Text = "Exposures";
            miExposures.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miExposures.RightTextClick += miComponent_RightTextClick;
            miExposures.Click += miComponent_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.ForeColor = System.Drawing.Color.White;
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // miBalances
            // 
            miBalances.CentreImage = false;
            miBalances.ForeColor = System.Drawing.Color.Black;
            miBalances.Image = (System.Drawing.Image)resources.GetObject("miBalances.Image");
            miBalances.ImageDisabled = (System.Drawing.Image)resources.GetObject("miBalances.ImageDisabled");
            miBalances.Name = "miBalances";
            miBalances.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBalances.RightText = "✓";
            miBalances.RightTextSelected = "✕";
            miBalances.Size = new System.Drawing.Size(180, 30);
            miBalances.Text = "Balances";
            miBalances.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miBalances.RightTextClick += miComponent_RightTextClick;
            miBalances.Click += miComponent_Click;
            // 
            // miPositions
            // 
            miPositions.CentreImage = false;
            miPositions.ForeColor = System.Drawing.Color.Black;
            miPositions.Image = (System.Drawing.Image)resources.GetObject("miPositions.Image");
            miPositions.ImageDisabled = null;
            miPositions.Name = "miPositions";
            miPositions.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPositions.RightText = "✓";
            miPositions.RightTextSelected = "✕";
            miPositions.Size = new System.Drawing.Size(180, 30);
            miPositions.Text = "Positions";
            miPositions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miPositions.RightTextClick += miComponent_RightTextClick;
            miPositions.Click += miComponent_Click;
            // 
            // miOrders
            // 
            miOrders.CentreImage = false;
            miOrders.ForeColor = System.Drawing.Color.Black;
            miOrders.Image = (System.Drawing.Image)resources.GetObject("miOrders.Image");
            miOrders.ImageDisabled = null;
            miOrders.Name = "miOrders";
            miOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOrders.RightText = "✓";
            miOrders.RightTextSelected = "✕";
            miOrders.Size = new System.Drawing.Size(180, 30);
            miOrders.Text = "Orders";
            miOrders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miOrders.RightTextClick += miComponent_RightTextClick;
            miOrders.Click += miComponent_Click;
            // 
            // miCompletedOrders
            // 
            miCompletedOrders.CentreImage = false;
            miCompletedOrders.Image = (System.Drawing.Image)resources.GetObject("miCompletedOrders.Image");
            miCompletedOrders.ImageDisabled = null;
            miCompletedOrders.Name = "miCompletedOrders";
            miCompletedOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCompletedOrders.RightText = "✓";
            miCompletedOrders.RightTextSelected = "✕";
            miCompletedOrders.Size = new System.Drawing.Size(180, 30);
            miCompletedOrders.Text = "Completed Orders";
            miCompletedOrders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCompletedOrders.RightTextClick += miComponent_RightTextClick;
            miCompletedOrders.Click += miComponent_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(177, 6);
            // 
            // miReportsHistoricalTrades
            // 
            miReportsHistoricalTrades.CentreImage = false;
            miReportsHistoricalTrades.ForeColor = System.Drawing.Color.Black;
            miReportsHistoricalTrades.Image = (System.Drawing.Image)resources.GetObject("miReportsHistoricalTrades.Image");
            miReportsHistoricalTrades.ImageDisabled = null;
            miReportsHistoricalTrades.Name = "miReportsHistoricalTrades";
            miReportsHistoricalTrades.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportsHistoricalTrades.RightText = null;
            miReportsHistoricalTrades.RightTextSelected = null;
            miReportsHistoricalTrades.Size = new System.Drawing.Size(180, 30);
            miReportsHistoricalTrades.Text = "Historical Trades";
            miReportsHistoricalTrades.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miReportsHistoricalTrades.Click += miReportsHistoricalTrades_Click;
            // 
            // miPortfolioTransfers
            // 
            miPortfolioTransfers.CentreImage = false;
            miPortfolioTransfers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miPortfolioTransferInternal, miPortfolioTransferSubAccount });
            miPortfolioTransfers.Image = (System.Drawing.Image)resources.GetObject("miPortfolioTransfers.Image");
            miPortfolioTransfers.ImageDisabled = null;
            miPortfolioTransfers.Name = "miPortfolioTransfers";
            miPortfolioTransfers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPortfolioTransfers.RightText = null;
            miPortfolioTransfers.RightTextSelected = null;
            miPortfolioTransfers.Size = new System.Drawing.Size(180, 30);
            miPortfolioTransfers.Text = "Transfers";
            miPortfolioTransfers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miPortfolioTransferInternal
            // 
            miPortfolioTransferInternal.CentreImage = false;
            miPortfolioTransferInternal.Image = null;
            miPortfolioTransferInternal.ImageDisabled = null;
            miPortfolioTransferInternal.Name = "miPortfolioTransferInternal";
            miPortfolioTransferInternal.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPortfolioTransferInternal.RightText = null;
            miPortfolioTransferInternal.RightTextSelected = null;
            miPortfolioTransferInternal.Size = new System.Drawing.Size(189, 30);
            miPortfolioTransferInternal.Text = "Internal Transfer";
            miPortfolioTransferInternal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miPortfolioTransferInternal.Click += miTransfer_Click;
            // 
            // miPortfolioTransferSubAccount
            // 
            miPortfolioTransferSubAccount.CentreImage = false;
            miPortfolioTransferSubAccount.Image = null;
            miPortfolioTransferSubAccount.ImageDisabled = null;
            miPortfolioTransferSubAccount.Name = "miPortfolioTransferSubAccount";
            miPortfolioTransferSubAccount.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miPortfolioTransferSubAccount.RightText = null;
            miPortfolioTransferSubAccount.RightTextSelected = null;
            miPortfolioTransferSubAccount.Size = new System.Drawing.Size(189, 30);
            miPortfolioTransferSubAccount.Text = "Sub-Account Transfer";
            miPortfolioTransferSubAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miPortfolioTransferSubAccount.Click += mi_SubAccountTransferClick;
            // 
            // miTrade
            // 
            miTrade.CentreImage = false;
            miTrade.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miDMA, miDOMTrader, miCli, miAlgos, miAlgoDetailGrid, miAutomations, miWatchList, miBotFather });
            miTrade.Image = null;
            miTrade.ImageDisabled = null;
            miTrade.Name = "miTrade";
            miTrade.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTrade.RightText = null;
            miTrade.RightTextSelected = null;
            miTrade.Size = new System.Drawing.Size(40, 35);
            miTrade.Text = "Trade";
            miTrade.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTrade.DropDownOpening += miTrade_DropDownOpening;
            // 
            // miDMA
            // 
            miDMA.CentreImage = false;
            miDMA.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miCreateDMA, miCreateDMASeparator });
            miDMA.ForeColor = System.Drawing.Color.Black;
            miDMA.Image = (System.Drawing.Image)resources.GetObject("miDMA.Image");
            miDMA.ImageDisabled = null;
            miDMA.Name = "miDMA";
            miDMA.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miDMA.RightText = null;
            miDMA.RightTextSelected = null;
            miDMA.Size = new System.Drawing.Size(237, 30);
            miDMA.Text = "DMA";
            miDMA.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCreateDMA
            // 
            miCreateDMA.CentreImage = false;
            miCreateDMA.Image = null;
            miCreateDMA.ImageDisabled = null;
            miCreateDMA.Name = "miCreateDMA";
            miCreateDMA.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCreateDMA.RightText = null;
            miCreateDMA.RightTextSelected = null;
            miCreateDMA.Size = new System.Drawing.Size(175, 30);
            miCreateDMA.Text = "New DMA Window";
            miCreateDMA.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCreateDMA.Click += miCreateDMA_Click;
            // 
            // miCreateDMASeparator
            // 
            miCreateDMASeparator.Name = "miCreateDMASeparator";
            miCreateDMASeparator.Size = new System.Drawing.Size(172, 6);
            // 
            // miDOMTrader
            // 
            miDOMTrader.CentreImage = false;
            miDOMTrader.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miNewDOMWindow, miDOMSeparator });
            miDOMTrader.Image = (System.Drawing.Image)resources.GetObject("miDOMTrader.Image");
            miDOMTrader.ImageDisabled = (System.Drawing.Image)resources.GetObject("miDOMTrader.ImageDisabled");
            miDOMTrader.Name = "miDOMTrader";
            miDOMTrader.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miDOMTrader.RightText = "";
            miDOMTrader.RightTextSelected = "";
            miDOMTrader.Size = new System.Drawing.Size(237, 30);
            miDOMTrader.Text = "DOM";
            miDOMTrader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miNewDOMWindow
            // 
            miNewDOMWindow.CentreImage = false;
            miNewDOMWindow.Image = null;
            miNewDOMWindow.ImageDisabled = null;
            miNewDOMWindow.Name = "miNewDOMWindow";
            miNewDOMWindow.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miNewDOMWindow.RightText = null;
            miNewDOMWindow.RightTextSelected = null;
            miNewDOMWindow.Size = new System.Drawing.Size(176, 30);
            miNewDOMWindow.Text = "New DOM Window";
            miNewDOMWindow.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miNewDOMWindow.Click += miNewDOMWindow_Click;
            // 
            // miDOMSeparator
            // 
            miDOMSeparator.Name = "miDOMSeparator";
            miDOMSeparator.Size = new System.Drawing.Size(173, 6);
            // 
            // miCli
            // 
            miCli.CentreImage = false;
            miCli.ForeColor = System.Drawing.Color.Black;
            miCli.Image = Properties.Resources.Terminal_Green;
            miCli.ImageDisabled = null;
            miCli.Name = "miCli";
            miCli.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCli.RightText = "✓";
            miCli.RightTextSelected = "✕";
            miCli.Size = new System.Drawing.Size(237, 30);
            miCli.Text = "CLI";
            miCli.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCli.RightTextClick += miComponent_RightTextClick;
            miCli.Click += miComponent_Click;
            // 
            // miAlgos
            // 
            miAlgos.CentreImage = false;
            miAlgos.Image = (System.Drawing.Image)resources.GetObject("miAlgos.Image");
            miAlgos.ImageDisabled = (System.Drawing.Image)resources.GetObject("miAlgos.ImageDisabled");
            miAlgos.Name = "miAlgos";
            miAlgos.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAlgos.RightText = "✓";
            miAlgos.RightTextSelected = "✕";
            miAlgos.Size = new System.Drawing.Size(237, 30);
            miAlgos.Text = "Algo Manager";
            miAlgos.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAlgos.RightTextClick += miComponent_RightTextClick;
            miAlgos.Click += miComponent_Click;
            // 
            // miAlgoDetailGrid
            // 
            miAlgoDetailGrid.CentreImage = false;
            miAlgoDetailGrid.Image = (System.Drawing.Image)resources.GetObject("miAlgoDetailGrid.Image");
            miAlgoDetailGrid.ImageDisabled = (System.Drawing.Image)resources.GetObject("miAlgoDetailGrid.ImageDisabled");
            miAlgoDetailGrid.Name = "miAlgoDetailGrid";
            miAlgoDetailGrid.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAlgoDetailGrid.RightText = "✓";
            miAlgoDetailGrid.RightTextSelected = "✕";
            miAlgoDetailGrid.Size = new System.Drawing.Size(237, 30);
            miAlgoDetailGrid.Text = "Algo Detail Grid";
            miAlgoDetailGrid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAlgoDetailGrid.RightTextClick += miComponent_RightTextClick;
            miAlgoDetailGrid.Click += miComponent_Click;
            // 
            // miAutomations
            // 
            miAutomations.CentreImage = false;
            miAutomations.Image = (System.Drawing.Image)resources.GetObject("miAutomations.Image");
            miAutomations.ImageDisabled = null;
            miAutomations.Name = "miAutomations";
            miAutomations.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAutomations.RightText = "✓";
            miAutomations.RightTextSelected = "✕";
            miAutomations.Size = new System.Drawing.Size(237, 30);
            miAutomations.Text = "Automation Station";
            miAutomations.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAutomations.RightTextClick += miComponent_RightTextClick;
            miAutomations.Click += miComponent_Click;
            // 
            // miWatchList
            // 
            miWatchList.CentreImage = false;
            miWatchList.Image = Properties.Resources.WatchList_Black;
            miWatchList.ImageDisabled = Properties.Resources.WatchList_Black;
            miWatchList.Name = "miWatchList";
            miWatchList.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miWatchList.RightText = "✓";
            miWatchList.RightTextSelected = "✕";
            miWatchList.Size = new System.Drawing.Size(237, 30);
            miWatchList.Text = "Watch List";
            miWatchList.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miWatchList.RightTextClick += miComponent_RightTextClick;
            miWatchList.Click += miComponent_Click;
            // 
            // miBotFather
            // 
            miBotFather.CentreImage = false;
            miBotFather.Enabled = false;
            miBotFather.Image = Properties.Resources.Robot_Green;
            miBotFather.ImageDisabled = Properties.Resources.Robot_Green;
            miBotFather.Name = "miBotFather";
            miBotFather.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBotFather.RightText = "✓";
            miBotFather.RightTextSelected = "✕";
            miBotFather.Size = new System.Drawing.Size(237, 30);
            miBotFather.Text = "BotFather (under construction)";
            miBotFather.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miBotFather.Click += miComponent_Click;
            // 
            // reportingToolStripMenuItem
            // 
            reportingToolStripMenuItem.AutoSize = false;
            reportingToolStripMenuItem.CentreImage = false;
            reportingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miReportsFunding, miReportsFeesAffiliates, miReportsDepositsWithdrawals, miReportsHistoricalOrders });
            reportingToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            reportingToolStripMenuItem.Image = null;
            reportingToolStripMenuItem.ImageDisabled = null;
            reportingToolStripMenuItem.Name = "reportingToolStripMenuItem";
            reportingToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            reportingToolStripMenuItem.RightText = null;
            reportingToolStripMenuItem.RightTextSelected = null;
            reportingToolStripMenuItem.Size = new System.Drawing.Size(71, 30);
            reportingToolStripMenuItem.Text = "Reporting";
            reportingToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            reportingToolStripMenuItem.Visible = false;
            // 
            // miReportsFunding
            // 
            miReportsFunding.CentreImage = false;
            miReportsFunding.Enabled = false;
            miReportsFunding.ForeColor = System.Drawing.Color.Gray;
            miReportsFunding.Image = (System.Drawing.Image)resources.GetObject("miReportsFunding.Image");
            miReportsFunding.ImageDisabled = (System.Drawing.Image)resources.GetObject("miReportsFunding.ImageDisabled");
            miReportsFunding.Name = "miReportsFunding";
            miReportsFunding.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportsFunding.RightText = null;
            miReportsFunding.RightTextSelected = null;
            miReportsFunding.ShortcutKeyDisplayString = "(under construction)";
            miReportsFunding.Size = new System.Drawing.Size(306, 30);
            miReportsFunding.Tag = "(under construction)";
            miReportsFunding.Text = "Funding";
            miReportsFunding.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miReportsFeesAffiliates
            // 
            miReportsFeesAffiliates.CentreImage = false;
            miReportsFeesAffiliates.Enabled = false;
            miReportsFeesAffiliates.ForeColor = System.Drawing.Color.Gray;
            miReportsFeesAffiliates.Image = (System.Drawing.Image)resources.GetObject("miReportsFeesAffiliates.Image");
            miReportsFeesAffiliates.ImageDisabled = (System.Drawing.Image)resources.GetObject("miReportsFeesAffiliates.ImageDisabled");
            miReportsFeesAffiliates.Name = "miReportsFeesAffiliates";
            miReportsFeesAffiliates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportsFeesAffiliates.RightText = null;
            miReportsFeesAffiliates.RightTextSelected = null;
            miReportsFeesAffiliates.ShortcutKeyDisplayString = "(under construction)";
            miReportsFeesAffiliates.Size = new System.Drawing.Size(306, 30);
            miReportsFeesAffiliates.Tag = "(under construction)";
            miReportsFeesAffiliates.Text = "Fees & Affiliates";
            miReportsFeesAffiliates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miReportsDepositsWithdrawals
            // 
            miReportsDepositsWithdrawals.CentreImage = false;
            miReportsDepositsWithdrawals.Enabled = false;
            miReportsDepositsWithdrawals.ForeColor = System.Drawing.Color.Gray;
            miReportsDepositsWithdrawals.Image = (System.Drawing.Image)resources.GetObject("miReportsDepositsWithdrawals.Image");
            miReportsDepositsWithdrawals.ImageDisabled = (System.Drawing.Image)resources.GetObject("miReportsDepositsWithdrawals.ImageDisabled");
            miReportsDepositsWithdrawals.Name = "miReportsDepositsWithdrawals";
            miReportsDepositsWithdrawals.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportsDepositsWithdrawals.RightText = null;
            miReportsDepositsWithdrawals.RightTextSelected = null;
            miReportsDepositsWithdrawals.ShortcutKeyDisplayString = "(under construction)";
            miReportsDepositsWithdrawals.Size = new System.Drawing.Size(306, 30);
            miReportsDepositsWithdrawals.Tag = "(under construction)";
            miReportsDepositsWithdrawals.Text = "Deposits & Withdrawals";
            miReportsDepositsWithdrawals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miReportsHistoricalOrders
            // 
            miReportsHistoricalOrders.CentreImage = false;
            miReportsHistoricalOrders.Enabled = false;
            miReportsHistoricalOrders.ForeColor = System.Drawing.Color.Gray;
            miReportsHistoricalOrders.Image = (System.Drawing.Image)resources.GetObject("miReportsHistoricalOrders.Image");
            miReportsHistoricalOrders.ImageDisabled = (System.Drawing.Image)resources.GetObject("miReportsHistoricalOrders.ImageDisabled");
            miReportsHistoricalOrders.Name = "miReportsHistoricalOrders";
            miReportsHistoricalOrders.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportsHistoricalOrders.RightText = null;
            miReportsHistoricalOrders.RightTextSelected = null;
            miReportsHistoricalOrders.ShortcutKeyDisplayString = "(under construction)";
            miReportsHistoricalOrders.Size = new System.Drawing.Size(306, 30);
            miReportsHistoricalOrders.Tag = "(under construction)";
            miReportsHistoricalOrders.Text = "Historical Orders";
            miReportsHistoricalOrders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miSystem
            // 
            miSystem.CentreImage = false;
            miSystem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miFeedback, miLog, miWebsocketSummary, toolStripSeparator9, miSaveLayout, miLoadLayout });
            miSystem.Image = null;
            miSystem.ImageDisabled = null;
            miSystem.Name = "miSystem";
            miSystem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSystem.RightText = null;
            miSystem.RightTextSelected = null;
            miSystem.Size = new System.Drawing.Size(49, 35);
            miSystem.Text = "System";
            miSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miSystem.DropDownOpening += miSystem_DropDownOpening;
            // 
            // miFeedback
            // 
            miFeedback.CentreImage = false;
            miFeedback.ForeColor = System.Drawing.Color.Black;
            miFeedback.Image = (System.Drawing.Image)resources.GetObject("miFeedback.Image");
            miFeedback.ImageDisabled = null;
            miFeedback.Name = "miFeedback";
            miFeedback.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miFeedback.RightText = "✓";
            miFeedback.RightTextSelected = "✕";
            miFeedback.Size = new System.Drawing.Size(186, 30);
            miFeedback.Text = "Feedback";
            miFeedback.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miFeedback.RightTextClick += miComponent_RightTextClick;
            miFeedback.Click += miComponent_Click;
            // 
            // miLog
            // 
            miLog.CentreImage = false;
            miLog.ForeColor = System.Drawing.Color.Black;
            miLog.Image = (System.Drawing.Image)resources.GetObject("miLog.Image");
            miLog.ImageDisabled = null;
            miLog.Name = "miLog";
            miLog.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miLog.RightText = "✓";
            miLog.RightTextSelected = "✕";
            miLog.Size = new System.Drawing.Size(186, 30);
            miLog.Text = "Logs";
            miLog.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miLog.Tag = Sandwich.Forms.TaskManager.frmTaskManager.TaskManagerView.Logs;
            miLog.Click += miTaskManager_Click;
            // 
            // miWebsocketSummary
            // 
            miWebsocketSummary.CentreImage = false;
            miWebsocketSummary.ForeColor = System.Drawing.Color.Black;
            miWebsocketSummary.Image = (System.Drawing.Image)resources.GetObject("miWebsocketSummary.Image");
            miWebsocketSummary.ImageDisabled = null;
            miWebsocketSummary.Name = "miWebsocketSummary";
            miWebsocketSummary.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miWebsocketSummary.RightText = "✓";
            miWebsocketSummary.RightTextSelected = "✕";
            miWebsocketSummary.Size = new System.Drawing.Size(186, 30);
            miWebsocketSummary.Text = "Websocket Summary";
            miWebsocketSummary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator9
            // 
            toolStripSeparator9.Name = "toolStripSeparator9";
            toolStripSeparator9.Size = new System.Drawing.Size(183, 6);
            // 
            // miSaveLayout
            // 
            miSaveLayout.CentreImage = false;
            miSaveLayout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miAppLayoutSaveAs, miSaveLayoutSeperator });
            miSaveLayout.Image = null;
            miSaveLayout.ImageDisabled = null;
            miSaveLayout.Name = "miSaveLayout";
            miSaveLayout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSaveLayout.RightText = null;
            miSaveLayout.RightTextSelected = null;
            miSaveLayout.Size = new System.Drawing.Size(186, 30);
            miSaveLayout.Text = "Save Layout";
            miSaveLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miAppLayoutSaveAs
            // 
            miAppLayoutSaveAs.CentreImage = false;
            miAppLayoutSaveAs.Image = (System.Drawing.Image)resources.GetObject("miAppLayoutSaveAs.Image");
            miAppLayoutSaveAs.ImageDisabled = null;
            miAppLayoutSaveAs.Name = "miAppLayoutSaveAs";
            miAppLayoutSaveAs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAppLayoutSaveAs.RightText = null;
            miAppLayoutSaveAs.RightTextSelected = null;
            miAppLayoutSaveAs.Size = new System.Drawing.Size(123, 30);
            miAppLayoutSaveAs.Text = "Save As...";
            miAppLayoutSaveAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAppLayoutSaveAs.Click += miAppLayoutSave_Click;
            // 
            // miSaveLayoutSeperator
            // 
            miSaveLayoutSeperator.Name = "miSaveLayoutSeperator";
            miSaveLayoutSeperator.Size = new System.Drawing.Size(120, 6);
            // 
            // miLoadLayout
            // 
            miLoadLayout.CentreImage = false;
            miLoadLayout.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miAppLayoutResetDefaults, miLoadLayoutSeperator });
            miLoadLayout.Image = null;
            miLoadLayout.ImageDisabled = null;
            miLoadLayout.Name = "miLoadLayout";
            miLoadLayout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miLoadLayout.RightText = null;
            miLoadLayout.RightTextSelected = null;
            miLoadLayout.Size = new System.Drawing.Size(186, 30);
            miLoadLayout.Text = "Load Layout";
            miLoadLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miAppLayoutResetDefaults
            // 
            miAppLayoutResetDefaults.CentreImage = false;
            miAppLayoutResetDefaults.Image = null;
            miAppLayoutResetDefaults.ImageDisabled = null;
            miAppLayoutResetDefaults.Name = "miAppLayoutResetDefaults";
            miAppLayoutResetDefaults.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAppLayoutResetDefaults.RightText = null;
            miAppLayoutResetDefaults.RightTextSelected = null;
            miAppLayoutResetDefaults.Size = new System.Drawing.Size(159, 30);
            miAppLayoutResetDefaults.Text = "Restore Defaults";
            miAppLayoutResetDefaults.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAppLayoutResetDefaults.Click += miAppLayoutResetDefaults_Click;
            // 
            // miLoadLayoutSeperator
            // 
            miLoadLayoutSeperator.Name = "miLoadLayoutSeperator";
            miLoadLayoutSeperator.Size = new System.Drawing.Size(156, 6);
            // 
            // statsInfoToolStripMenuItem
            // 
            statsInfoToolStripMenuItem.AutoSize = false;
            statsInfoToolStripMenuItem.CentreImage = false;
            statsInfoToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { globalOrderbookToolStripMenuItem, glabalVolumeDirectionToolStripMenuItem, indexViewerMakerToolStripMenuItem, fundingViewerToolStripMenuItem });
            statsInfoToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            statsInfoToolStripMenuItem.Image = null;
            statsInfoToolStripMenuItem.ImageDisabled = null;
            statsInfoToolStripMenuItem.Name = "statsInfoToolStripMenuItem";
            statsInfoToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            statsInfoToolStripMenuItem.RightText = null;
            statsInfoToolStripMenuItem.RightTextSelected = null;
            statsInfoToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
            statsInfoToolStripMenuItem.Size = new System.Drawing.Size(75, 29);
            statsInfoToolStripMenuItem.Text = "Stats & Info";
            statsInfoToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            statsInfoToolStripMenuItem.Visible = false;
            // 
            // globalOrderbookToolStripMenuItem
            // 
            globalOrderbookToolStripMenuItem.CentreImage = false;
            globalOrderbookToolStripMenuItem.Enabled = false;
            globalOrderbookToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            globalOrderbookToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("globalOrderbookToolStripMenuItem.Image");
            globalOrderbookToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("globalOrderbookToolStripMenuItem.ImageDisabled");
            globalOrderbookToolStripMenuItem.Name = "globalOrderbookToolStripMenuItem";
            globalOrderbookToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            globalOrderbookToolStripMenuItem.RightText = null;
            globalOrderbookToolStripMenuItem.RightTextSelected = null;
            globalOrderbookToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
            globalOrderbookToolStripMenuItem.Size = new System.Drawing.Size(374, 30);
            globalOrderbookToolStripMenuItem.Tag = "(under construction)";
            globalOrderbookToolStripMenuItem.Text = "Global Orderbook";
            globalOrderbookToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // glabalVolumeDirectionToolStripMenuItem
            // 
            glabalVolumeDirectionToolStripMenuItem.CentreImage = false;
            glabalVolumeDirectionToolStripMenuItem.Enabled = false;
            glabalVolumeDirectionToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            glabalVolumeDirectionToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("glabalVolumeDirectionToolStripMenuItem.Image");
            glabalVolumeDirectionToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("glabalVolumeDirectionToolStripMenuItem.ImageDisabled");
            glabalVolumeDirectionToolStripMenuItem.Name = "glabalVolumeDirectionToolStripMenuItem";
            glabalVolumeDirectionToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            glabalVolumeDirectionToolStripMenuItem.RightText = null;
            glabalVolumeDirectionToolStripMenuItem.RightTextSelected = null;
            glabalVolumeDirectionToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
            glabalVolumeDirectionToolStripMenuItem.Size = new System.Drawing.Size(374, 30);
            glabalVolumeDirectionToolStripMenuItem.Tag = "(under construction)";
            glabalVolumeDirectionToolStripMenuItem.Text = "Global Trades (Volume + Direction)";
            glabalVolumeDirectionToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // indexViewerMakerToolStripMenuItem
            // 
            indexViewerMakerToolStripMenuItem.CentreImage = false;
            indexViewerMakerToolStripMenuItem.Enabled = false;
            indexViewerMakerToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            indexViewerMakerToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("indexViewerMakerToolStripMenuItem.Image");
            indexViewerMakerToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("indexViewerMakerToolStripMenuItem.ImageDisabled");
            indexViewerMakerToolStripMenuItem.Name = "indexViewerMakerToolStripMenuItem";
            indexViewerMakerToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            indexViewerMakerToolStripMenuItem.RightText = null;
            indexViewerMakerToolStripMenuItem.RightTextSelected = null;
            indexViewerMakerToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
            indexViewerMakerToolStripMenuItem.Size = new System.Drawing.Size(374, 30);
            indexViewerMakerToolStripMenuItem.Tag = "(under construction)";
            indexViewerMakerToolStripMenuItem.Text = "Index Viewer (Maker)";
            indexViewerMakerToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fundingViewerToolStripMenuItem
            // 
            fundingViewerToolStripMenuItem.CentreImage = false;
            fundingViewerToolStripMenuItem.Enabled = false;
            fundingViewerToolStripMenuItem.ForeColor = System.Drawing.Color.Gray;
            fundingViewerToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("fundingViewerToolStripMenuItem.Image");
            fundingViewerToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("fundingViewerToolStripMenuItem.ImageDisabled");
            fundingViewerToolStripMenuItem.Name = "fundingViewerToolStripMenuItem";
            fundingViewerToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            fundingViewerToolStripMenuItem.RightText = null;
            fundingViewerToolStripMenuItem.RightTextSelected = null;
            fundingViewerToolStripMenuItem.ShortcutKeyDisplayString = "(under construction)";
            fundingViewerToolStripMenuItem.Size = new System.Drawing.Size(374, 30);
            fundingViewerToolStripMenuItem.Tag = "(under construction)";
            fundingViewerToolStripMenuItem.Text = "Funding Viewer";
            fundingViewerToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // helpToolStripMenuItem
            // 
            helpToolStripMenuItem.AutoSize = false;
            helpToolStripMenuItem.CentreImage = false;
            helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { viewHelpToolStripMenuItem, miFeatureRequest, miSendLogs, runDiagnosticToolToolStripMenuItem, showInternetHealthToolStripMenuItem, toolStripSeparator2, miCheckForUpdates, miReleaseNotes, toolStripSeparator5, miAbout });
            helpToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            helpToolStripMenuItem.Image = null;
            helpToolStripMenuItem.ImageDisabled = null;
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            helpToolStripMenuItem.RightText = null;
            helpToolStripMenuItem.RightTextSelected = null;
            helpToolStripMenuItem.Size = new System.Drawing.Size(44, 30);
            helpToolStripMenuItem.Text = "Help";
            helpToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // viewHelpToolStripMenuItem
            // 
            viewHelpToolStripMenuItem.CentreImage = false;
            viewHelpToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            viewHelpToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("viewHelpToolStripMenuItem.Image");
            viewHelpToolStripMenuItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("viewHelpToolStripMenuItem.ImageDisabled");
            viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
            viewHelpToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            viewHelpToolStripMenuItem.RightText = null;
            viewHelpToolStripMenuItem.RightTextSelected = null;
            viewHelpToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
            viewHelpToolStripMenuItem.Text = "Show Help";
            viewHelpToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            viewHelpToolStripMenuItem.Click += viewHelpToolStripMenuItem_Click;
            // 
            // miFeatureRequest
            // 
            miFeatureRequest.CentreImage = false;
            miFeatureRequest.ForeColor = System.Drawing.Color.Black;
            miFeatureRequest.Image = (System.Drawing.Image)resources.GetObject("miFeatureRequest.Image");
            miFeatureRequest.ImageDisabled = null;
            miFeatureRequest.Name = "miFeatureRequest";
            miFeatureRequest.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miFeatureRequest.RightText = null;
            miFeatureRequest.RightTextSelected = null;
            miFeatureRequest.Size = new System.Drawing.Size(199, 30);
            miFeatureRequest.Text = "Request a Feature";
            miFeatureRequest.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miFeatureRequest.Click += miFeatureRequest_Click;
            // 
            // miSendLogs
            // 
            miSendLogs.CentreImage = false;
            miSendLogs.ForeColor = System.Drawing.Color.Black;
            miSendLogs.Image = (System.Drawing.Image)resources.GetObject("miSendLogs.Image");
            miSendLogs.ImageDisabled = null;
            miSendLogs.Name = "miSendLogs";
            miSendLogs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSendLogs.RightText = null;
            miSendLogs.RightTextSelected = null;
            miSendLogs.Size = new System.Drawing.Size(199, 30);
            miSendLogs.Text = "Report an Issue";
            miSendLogs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miSendLogs.Click += miSendLogs_Click;
            // 
            // runDiagnosticToolToolStripMenuItem
            // 
            runDiagnosticToolToolStripMenuItem.CentreImage = false;
            runDiagnosticToolToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            runDiagnosticToolToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("runDiagnosticToolToolStripMenuItem.Image");
            runDiagnosticToolToolStripMenuItem.ImageDisabled = null;
            runDiagnosticToolToolStripMenuItem.Name = "runDiagnosticToolToolStripMenuItem";
            runDiagnosticToolToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            runDiagnosticToolToolStripMenuItem.RightText = null;
            runDiagnosticToolToolStripMenuItem.RightTextSelected = null;
            runDiagnosticToolToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
            runDiagnosticToolToolStripMenuItem.Text = "Run Diagnostic Tool";
            runDiagnosticToolToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            runDiagnosticToolToolStripMenuItem.Click += runDiagnosticToolToolStripMenuItem_Click;
            // 
            // showInternetHealthToolStripMenuItem
            // 
            showInternetHealthToolStripMenuItem.CentreImage = false;
            showInternetHealthToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            showInternetHealthToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("showInternetHealthToolStripMenuItem.Image");
            showInternetHealthToolStripMenuItem.ImageDisabled = null;
            showInternetHealthToolStripMenuItem.Name = "showInternetHealthToolStripMenuItem";
            showInternetHealthToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            showInternetHealthToolStripMenuItem.RightText = null;
            showInternetHealthToolStripMenuItem.RightTextSelected = null;
            showInternetHealthToolStripMenuItem.Size = new System.Drawing.Size(199, 30);
            showInternetHealthToolStripMenuItem.Text = "Internet Health Monitor";
            showInternetHealthToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            showInternetHealthToolStripMenuItem.Click += showInternetHealthToolStripMenuItem_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(196, 6);
            // 
            // miCheckForUpdates
            // 
            miCheckForUpdates.CentreImage = false;
            miCheckForUpdates.ForeColor = System.Drawing.Color.Black;
            miCheckForUpdates.Image = (System.Drawing.Image)resources.GetObject("miCheckForUpdates.Image");
            miCheckForUpdates.ImageDisabled = null;
            miCheckForUpdates.Name = "miCheckForUpdates";
            miCheckForUpdates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCheckForUpdates.RightText = null;
            miCheckForUpdates.RightTextSelected = null;
            miCheckForUpdates.Size = new System.Drawing.Size(199, 30);
            miCheckForUpdates.Text = "Check for Updates";
            miCheckForUpdates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCheckForUpdates.Click += miCheckForUpdates_Click;
            // 
            // miReleaseNotes
            // 
            miReleaseNotes.CentreImage = false;
            miReleaseNotes.ForeColor = System.Drawing.Color.Black;
            miReleaseNotes.Image = (System.Drawing.Image)resources.GetObject("miReleaseNotes.Image");
            miReleaseNotes.ImageDisabled = null;
            miReleaseNotes.Name = "miReleaseNotes";
            miReleaseNotes.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReleaseNotes.RightText = null;
            miReleaseNotes.RightTextSelected = null;
            miReleaseNotes.Size = new System.Drawing.Size(199, 30);
            miReleaseNotes.Text = "Release Notes";
            miReleaseNotes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miReleaseNotes.Click += miReleaseNotes_Click;
            // 
            // toolStripSeparator5
            // 
            toolStripSeparator5.Name = "toolStripSeparator5";
            toolStripSeparator5.Size = new System.Drawing.Size(196, 6);
            // 
            // miAbout
            // 
            miAbout.CentreImage = false;
            miAbout.ForeColor = System.Drawing.Color.Black;
            miAbout.Image = (System.Drawing.Image)resources.GetObject("miAbout.Image");
            miAbout.ImageDisabled = null;
            miAbout.Name = "miAbout";
            miAbout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miAbout.RightText = null;
            miAbout.RightTextSelected = null;
            miAbout.Size = new System.Drawing.Size(199, 30);
            miAbout.Text = "About Sandwich";
            miAbout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miAbout.Click += miAbout_Click;
            // 
            // exchangeAppsToolStripMenuItem
            // 
            exchangeAppsToolStripMenuItem.AutoSize = false;
            exchangeAppsToolStripMenuItem.CentreImage = false;
            exchangeAppsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { bitMEXMultiAccountToolStripMenuItem });
            exchangeAppsToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            exchangeAppsToolStripMenuItem.Image = null;
            exchangeAppsToolStripMenuItem.ImageDisabled = null;
            exchangeAppsToolStripMenuItem.Name = "exchangeAppsToolStripMenuItem";
            exchangeAppsToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            exchangeAppsToolStripMenuItem.RightText = null;
            exchangeAppsToolStripMenuItem.RightTextSelected = null;
            exchangeAppsToolStripMenuItem.Size = new System.Drawing.Size(86, 30);
            exchangeAppsToolStripMenuItem.Text = "Legacy Apps";
            exchangeAppsToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            exchangeAppsToolStripMenuItem.Visible = false;
            // 
            // bitMEXMultiAccountToolStripMenuItem
            // 
            bitMEXMultiAccountToolStripMenuItem.CentreImage = false;
            bitMEXMultiAccountToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            bitMEXMultiAccountToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("bitMEXMultiAccountToolStripMenuItem.Image");
            bitMEXMultiAccountToolStripMenuItem.ImageDisabled = null;
            bitMEXMultiAccountToolStripMenuItem.Name = "bitMEXMultiAccountToolStripMenuItem";
            bitMEXMultiAccountToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            bitMEXMultiAccountToolStripMenuItem.RightText = null;
            bitMEXMultiAccountToolStripMenuItem.RightTextSelected = null;
            bitMEXMultiAccountToolStripMenuItem.Size = new System.Drawing.Size(112, 30);
            bitMEXMultiAccountToolStripMenuItem.Text = "BitMEX";
            bitMEXMultiAccountToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            bitMEXMultiAccountToolStripMenuItem.Click += ExchangeApps_ToolStripMenuItem_Click;
            // 
            // miTesting
            // 
            miTesting.AutoSize = false;
            miTesting.CentreImage = false;
            miTesting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miDataLoggers, miBots, miViewers, miACT });
            miTesting.ForeColor = System.Drawing.Color.Black;
            miTesting.Image = null;
            miTesting.ImageDisabled = null;
            miTesting.Name = "miTesting";
            miTesting.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTesting.RightText = null;
            miTesting.RightTextSelected = null;
            miTesting.Size = new System.Drawing.Size(122, 30);
            miTesting.Text = "Testing";
            miTesting.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTesting.Visible = false;
            // 
            // miDataLoggers
            // 
            miDataLoggers.CentreImage = false;
            miDataLoggers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miBBOLogger, miOneMinuteCandleLogger, miOrderbookLogger, miMarketCandleHistoryToDb });
            miDataLoggers.Image = null;
            miDataLoggers.ImageDisabled = null;
            miDataLoggers.Name = "miDataLoggers";
            miDataLoggers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miDataLoggers.RightText = null;
            miDataLoggers.RightTextSelected = null;
            miDataLoggers.Size = new System.Drawing.Size(143, 30);
            miDataLoggers.Text = "Data Loggers";
            miDataLoggers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miBBOLogger
            // 
            miBBOLogger.CentreImage = false;
            miBBOLogger.Image = null;
            miBBOLogger.ImageDisabled = null;
            miBBOLogger.Name = "miBBOLogger";
            miBBOLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBBOLogger.RightText = null;
            miBBOLogger.RightTextSelected = null;
            miBBOLogger.Size = new System.Drawing.Size(223, 30);
            miBBOLogger.Text = "BBO Logger";
            miBBOLogger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miBBOLogger.RightTextClick += miComponent_RightTextClick;
            miBBOLogger.Click += miComponent_Click;
            // 
            // miOneMinuteCandleLogger
            // 
            miOneMinuteCandleLogger.CentreImage = false;
            miOneMinuteCandleLogger.Image = null;
            miOneMinuteCandleLogger.ImageDisabled = null;
            miOneMinuteCandleLogger.Name = "miOneMinuteCandleLogger";
            miOneMinuteCandleLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOneMinuteCandleLogger.RightText = null;
            miOneMinuteCandleLogger.RightTextSelected = null;
            miOneMinuteCandleLogger.Size = new System.Drawing.Size(223, 30);
            miOneMinuteCandleLogger.Text = "One Minute Candle Logger";
            miOneMinuteCandleLogger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miOneMinuteCandleLogger.RightTextClick += miComponent_RightTextClick;
            miOneMinuteCandleLogger.Click += miComponent_Click;
            // 
            // miOrderbookLogger
            // 
            miOrderbookLogger.CentreImage = false;
            miOrderbookLogger.Image = null;
            miOrderbookLogger.ImageDisabled = null;
            miOrderbookLogger.Name = "miOrderbookLogger";
            miOrderbookLogger.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOrderbookLogger.RightText = null;
            miOrderbookLogger.RightTextSelected = null;
            miOrderbookLogger.Size = new System.Drawing.Size(223, 30);
            miOrderbookLogger.Text = "Orderbook Logger";
            miOrderbookLogger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miOrderbookLogger.RightTextClick += miComponent_RightTextClick;
            miOrderbookLogger.Click += miComponent_Click;
            // 
            // miMarketCandleHistoryToDb
            // 
            miMarketCandleHistoryToDb.Name = "miMarketCandleHistoryToDb";
            miMarketCandleHistoryToDb.Size = new System.Drawing.Size(223, 22);
            miMarketCandleHistoryToDb.Text = "Market Candle History to db";
            // 
            // miBots
            // 
            miBots.CentreImage = false;
            miBots.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miVanillaArbitrage });
            miBots.Image = null;
            miBots.ImageDisabled = null;
            miBots.Name = "miBots";
            miBots.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBots.RightText = null;
            miBots.RightTextSelected = null;
            miBots.Size = new System.Drawing.Size(143, 30);
            miBots.Text = "Bots";
            miBots.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miVanillaArbitrage
            // 
            miVanillaArbitrage.CentreImage = false;
            miVanillaArbitrage.ForeColor = System.Drawing.Color.Black;
            miVanillaArbitrage.Image = null;
            miVanillaArbitrage.ImageDisabled = null;
            miVanillaArbitrage.Name = "miVanillaArbitrage";
            miVanillaArbitrage.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miVanillaArbitrage.RightText = null;
            miVanillaArbitrage.RightTextSelected = null;
            miVanillaArbitrage.Size = new System.Drawing.Size(160, 30);
            miVanillaArbitrage.Text = "Vanilla Arbitrage";
            miVanillaArbitrage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miViewers
            // 
            miViewers.CentreImage = false;
            miViewers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miOrderbookFileViewer, miOrderbookViewer, miZAPremium });
            miViewers.Image = null;
            miViewers.ImageDisabled = null;
            miViewers.Name = "miViewers";
            miViewers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miViewers.RightText = null;
            miViewers.RightTextSelected = null;
            miViewers.Size = new System.Drawing.Size(143, 30);
            miViewers.Text = "Viewers";
            miViewers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miOrderbookFileViewer
            // 
            miOrderbookFileViewer.CentreImage = false;
            miOrderbookFileViewer.ForeColor = System.Drawing.Color.Black;
            miOrderbookFileViewer.Image = null;
            miOrderbookFileViewer.ImageDisabled = null;
            miOrderbookFileViewer.Name = "miOrderbookFileViewer";
            miOrderbookFileViewer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOrderbookFileViewer.RightText = null;
            miOrderbookFileViewer.RightTextSelected = null;
            miOrderbookFileViewer.Size = new System.Drawing.Size(190, 30);
            miOrderbookFileViewer.Text = "Orderbook File Viewer";
            miOrderbookFileViewer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miOrderbookViewer
            // 
            miOrderbookViewer.CentreImage = false;
            miOrderbookViewer.ForeColor = System.Drawing.Color.Black;
            miOrderbookViewer.Image = null;
            miOrderbookViewer.ImageDisabled = null;
            miOrderbookViewer.Name = "miOrderbookViewer";
            miOrderbookViewer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOrderbookViewer.RightText = null;
            miOrderbookViewer.RightTextSelected = null;
            miOrderbookViewer.Size = new System.Drawing.Size(190, 30);
            miOrderbookViewer.Text = "Orderbook Viewer";
            miOrderbookViewer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miZAPremium
            // 
            miZAPremium.CentreImage = false;
            miZAPremium.ForeColor = System.Drawing.Color.Black;
            miZAPremium.Image = null;
            miZAPremium.ImageDisabled = null;
            miZAPremium.Name = "miZAPremium";
            miZAPremium.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miZAPremium.RightText = null;
            miZAPremium.RightTextSelected = null;
            miZAPremium.Size = new System.Drawing.Size(190, 30);
            miZAPremium.Text = "ZA Premium";
            miZAPremium.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miACT
            // 
            miACT.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miCoinPage, miBalancesPage });
            miACT.Name = "miACT";
            miACT.Size = new System.Drawing.Size(143, 22);
            miACT.Text = "ACT";
            // 
            // miCoinPage
            // 
            miCoinPage.Name = "miCoinPage";
            miCoinPage.Size = new System.Drawing.Size(146, 22);
            miCoinPage.Text = "CoinPage";
            miCoinPage.Click += miCoinPage_Click;
            // 
            // miBalancesPage
            // 
            miBalancesPage.Name = "miBalancesPage";
            miBalancesPage.Size = new System.Drawing.Size(146, 22);
            miBalancesPage.Text = "BalancesPage";
            // 
            // miDebugging
            // 
            miDebugging.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { automationsToolStripMenuItem, miLeverageAndMargin, miTheme, miSpamFillNotifications, miNewFill, miPhantomFinder, miGenerateAPIKeys, miRiskManager, miTradeHelpers, miRateLimitExerciser, miDGVChecker, miMemoryManagement, miPerformance, miAlgoHistoryTemp, algoCacheInspectorToolStripMenuItem, prototypingToolStripMenuItem, algoManagerToolStripMenuItem, aPIToolStripMenuItem, ticketsToolStripMenuItem, bobsToolStripMenuItem, sWExchangesToolStripMenuItem, algosToolStripMenuItem, simExchangeToolStripMenuItem, spamTelegramToolStripMenuItem, miUPbitOrderbookTesterToolStripMenuItem, gOBToolStripMenuItem, botsToolStripMenuItem, orderTimingTestingToolStripMenuItem, miOrderbookDelta, miJsonVersionMapperToolStrip, customTradingToolStripMenuItem, builderCodesToolStripMenuItem, priceDiscrepenciesToolStripMenuItem });
            miDebugging.Name = "miDebugging";
            miDebugging.Size = new System.Drawing.Size(78, 35);
            miDebugging.Text = "Debugging";
            miDebugging.Visible = false;
            // 
            // automationsToolStripMenuItem
            // 
            automationsToolStripMenuItem.Name = "automationsToolStripMenuItem";
            automationsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            automationsToolStripMenuItem.Text = "Automations";
            automationsToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            automationsToolStripMenuItem.Click += automationsToolStripMenuItem_Click;
            // 
            // miLeverageAndMargin
            // 
            miLeverageAndMargin.Name = "miLeverageAndMargin";
            miLeverageAndMargin.Size = new System.Drawing.Size(211, 22);
            miLeverageAndMargin.Text = "Leverage & Margin Mode";
            miLeverageAndMargin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miLeverageAndMargin.Click += miLeverageAndMargin_Click;
            // 
            // miTheme
            // 
            miTheme.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            miTheme.Image = Properties.Resources.Candle_Black;
            miTheme.Name = "miTheme";
            miTheme.Size = new System.Drawing.Size(211, 22);
            miTheme.Text = "theme";
            miTheme.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTheme.Click += miTheme_Click;
            // 
            // miSpamFillNotifications
            // 
            miSpamFillNotifications.Name = "miSpamFillNotifications";
            miSpamFillNotifications.Size = new System.Drawing.Size(211, 22);
            miSpamFillNotifications.Text = "Spam Fill Notifications";
            miSpamFillNotifications.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miSpamFillNotifications.Click += miSpamFillNotifications_Click;
            // 
            // miNewFill
            // 
            miNewFill.Name = "miNewFill";
            miNewFill.Size = new System.Drawing.Size(211, 22);
            miNewFill.Text = "New Fill";
            miNewFill.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miNewFill.Click += miNewFill_Click;
            // 
            // miPhantomFinder
            // 
            miPhantomFinder.Name = "miPhantomFinder";
            miPhantomFinder.Size = new System.Drawing.Size(211, 22);
            miPhantomFinder.Text = "Phantom Finder";
            miPhantomFinder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miGenerateAPIKeys
            // 
            miGenerateAPIKeys.Name = "miGenerateAPIKeys";
            miGenerateAPIKeys.Size = new System.Drawing.Size(211, 22);
            miGenerateAPIKeys.Text = "Generate API Keys";
            miGenerateAPIKeys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miRiskManager
            // 
            miRiskManager.Name = "miRiskManager";
            miRiskManager.Size = new System.Drawing.Size(211, 22);
            miRiskManager.Text = "Risk Manager";
            miRiskManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miRiskManager.Click += miRiskManager_Click;
            // 
            // miTradeHelpers
            // 
            miTradeHelpers.Name = "miTradeHelpers";
            miTradeHelpers.Size = new System.Drawing.Size(211, 22);
            miTradeHelpers.Text = "Trade Helpers";
            miTradeHelpers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miRateLimitExerciser
            // 
            miRateLimitExerciser.Name = "miRateLimitExerciser";
            miRateLimitExerciser.Size = new System.Drawing.Size(211, 22);
            miRateLimitExerciser.Text = "Rate Limit Exerciser";
            miRateLimitExerciser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miRateLimitExerciser.Click += miRateLimitExerciser_Click;
            // 
            // miDGVChecker
            // 
            miDGVChecker.Name = "miDGVChecker";
            miDGVChecker.Size = new System.Drawing.Size(211, 22);
            miDGVChecker.Text = "DGV Checker";
            miDGVChecker.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miDGVChecker.Click += miDGVChecker_Click;
            // 
            // miMemoryManagement
            // 
            miMemoryManagement.CentreImage = false;
            miMemoryManagement.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miCreateBobWeakReferences, miUnloadAllBobs, miRunGCandCheckBobWeakReferences, toolStripSeparator10, miCreateSWExchangeWeakReferences, miUnloadAllSWExchanges, miRunGCAndCheckSWExchangeWeakReferences, toolStripSeparator6, miRunGC, miSetLOHCompactOnce });
            miMemoryManagement.Image = null;
            miMemoryManagement.ImageDisabled = null;
            miMemoryManagement.Name = "miMemoryManagement";
            miMemoryManagement.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miMemoryManagement.RightText = null;
            miMemoryManagement.RightTextSelected = null;
            miMemoryManagement.Size = new System.Drawing.Size(211, 30);
            miMemoryManagement.Text = "Memory Management";
            miMemoryManagement.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCreateBobWeakReferences
            // 
            miCreateBobWeakReferences.CentreImage = false;
            miCreateBobWeakReferences.Image = null;
            miCreateBobWeakReferences.ImageDisabled = null;
            miCreateBobWeakReferences.Name = "miCreateBobWeakReferences";
            miCreateBobWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCreateBobWeakReferences.RightText = null;
            miCreateBobWeakReferences.RightTextSelected = null;
            miCreateBobWeakReferences.Size = new System.Drawing.Size(353, 30);
            miCreateBobWeakReferences.Text = "1.1 Create Bob Weak References";
            miCreateBobWeakReferences.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCreateBobWeakReferences.Click += miCreateBobWeakReferences_Click;
            // 
            // miUnloadAllBobs
            // 
            miUnloadAllBobs.CentreImage = false;
            miUnloadAllBobs.Image = null;
            miUnloadAllBobs.ImageDisabled = null;
            miUnloadAllBobs.Name = "miUnloadAllBobs";
            miUnloadAllBobs.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miUnloadAllBobs.RightText = null;
            miUnloadAllBobs.RightTextSelected = null;
            miUnloadAllBobs.Size = new System.Drawing.Size(353, 30);
            miUnloadAllBobs.Text = "1.2 Unload all Bobs";
            miUnloadAllBobs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miUnloadAllBobs.Click += miUnloadAllBobs_Click;
            // 
            // miRunGCandCheckBobWeakReferences
            // 
            miRunGCandCheckBobWeakReferences.CentreImage = false;
            miRunGCandCheckBobWeakReferences.Image = null;
            miRunGCandCheckBobWeakReferences.ImageDisabled = null;
            miRunGCandCheckBobWeakReferences.Name = "miRunGCandCheckBobWeakReferences";
            miRunGCandCheckBobWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miRunGCandCheckBobWeakReferences.RightText = null;
            miRunGCandCheckBobWeakReferences.RightTextSelected = null;
            miRunGCandCheckBobWeakReferences.Size = new System.Drawing.Size(353, 30);
            miRunGCandCheckBobWeakReferences.Text = "1.3 Run GC and Check Bob Weak References";
            miRunGCandCheckBobWeakReferences.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miRunGCandCheckBobWeakReferences.Click += miRunGCandCheckBobWeakReferences_Click;
            // 
            // toolStripSeparator10
            // 
            toolStripSeparator10.Name = "toolStripSeparator10";
            toolStripSeparator10.Size = new System.Drawing.Size(350, 6);
            // 
            // miCreateSWExchangeWeakReferences
            // 
            miCreateSWExchangeWeakReferences.CentreImage = false;
            miCreateSWExchangeWeakReferences.Image = null;
            miCreateSWExchangeWeakReferences.ImageDisabled = null;
            miCreateSWExchangeWeakReferences.Name = "miCreateSWExchangeWeakReferences";
            miCreateSWExchangeWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCreateSWExchangeWeakReferences.RightText = null;
            miCreateSWExchangeWeakReferences.RightTextSelected = null;
            miCreateSWExchangeWeakReferences.Size = new System.Drawing.Size(353, 30);
            miCreateSWExchangeWeakReferences.Text = "2.1 Create SWExchange Weak References";
            miCreateSWExchangeWeakReferences.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCreateSWExchangeWeakReferences.Click += miCreateSWExchangeWeakReferences_Click;
            // 
            // miUnloadAllSWExchanges
            // 
            miUnloadAllSWExchanges.CentreImage = false;
            miUnloadAllSWExchanges.Image = null;
            miUnloadAllSWExchanges.ImageDisabled = null;
            miUnloadAllSWExchanges.Name = "miUnloadAllSWExchanges";
            miUnloadAllSWExchanges.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miUnloadAllSWExchanges.RightText = null;
            miUnloadAllSWExchanges.RightTextSelected = null;
            miUnloadAllSWExchanges.Size = new System.Drawing.Size(353, 30);
            miUnloadAllSWExchanges.Text = "2.2 Unload All SWExchanges";
            miUnloadAllSWExchanges.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miUnloadAllSWExchanges.Click += miUnloadAllSWExchanges_Click;
            // 
            // miRunGCAndCheckSWExchangeWeakReferences
            // 
            miRunGCAndCheckSWExchangeWeakReferences.CentreImage = false;
            miRunGCAndCheckSWExchangeWeakReferences.Image = null;
            miRunGCAndCheckSWExchangeWeakReferences.ImageDisabled = null;
            miRunGCAndCheckSWExchangeWeakReferences.Name = "miRunGCAndCheckSWExchangeWeakReferences";
            miRunGCAndCheckSWExchangeWeakReferences.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miRunGCAndCheckSWExchangeWeakReferences.RightText = null;
            miRunGCAndCheckSWExchangeWeakReferences.RightTextSelected = null;
            miRunGCAndCheckSWExchangeWeakReferences.Size = new System.Drawing.Size(353, 30);
            miRunGCAndCheckSWExchangeWeakReferences.Text = "2.3 Run GC and Check SWExchange Weak References";
            miRunGCAndCheckSWExchangeWeakReferences.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miRunGCAndCheckSWExchangeWeakReferences.Click += miRunGCAndCheckSWExchangeWeakReferences_Click;
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(350, 6);
            // 
            // miRunGC
            // 
            miRunGC.Name = "miRunGC";
            miRunGC.Size = new System.Drawing.Size(353, 22);
            miRunGC.Text = "Run Garbage Collection";
            miRunGC.Click += miRunGC_Click;
            // 
            // miSetLOHCompactOnce
            // 
            miSetLOHCompactOnce.Name = "miSetLOHCompactOnce";
            miSetLOHCompactOnce.Size = new System.Drawing.Size(353, 22);
            miSetLOHCompactOnce.Text = "Set LargeObjectHeap to Compact Next Time";
            miSetLOHCompactOnce.Click += miSetLOHCompactOnce_Click;
            // 
            // miPerformance
            // 
            miPerformance.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miThreadPerformance, miBuffers, miOrderBookTester, miDontClickHere1, miDontClickHere2, miDontClickHere3, miDontClickHere4, cashierToolStripMenuItem, enableDisableAlgoChartsToolStripMenuItem, enableDisableShowAlgoChartLoadTimeToolStripMenuItem, threadCallStacksToolStripMenuItem });
            miPerformance.Name = "miPerformance";
            miPerformance.Size = new System.Drawing.Size(211, 22);
            miPerformance.Text = "Performance";
            miPerformance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miThreadPerformance
            // 
            miThreadPerformance.Name = "miThreadPerformance";
            miThreadPerformance.Size = new System.Drawing.Size(473, 22);
            miThreadPerformance.Text = "Thread Performance";
            // 
            // miBuffers
            // 
            miBuffers.Name = "miBuffers";
            miBuffers.Size = new System.Drawing.Size(473, 22);
            miBuffers.Text = "Buffers";
            miBuffers.Click += miBuffers_Click;
            // 
            // miOrderBookTester
            // 
            miOrderBookTester.Name = "miOrderBookTester";
            miOrderBookTester.Size = new System.Drawing.Size(473, 22);
            miOrderBookTester.Text = "OrderBook Tester";
            miOrderBookTester.Click += miOrderBookTester_Click;
            // 
            // miDontClickHere1
            // 
            miDontClickHere1.Name = "miDontClickHere1";
            miDontClickHere1.Size = new System.Drawing.Size(473, 22);
            miDontClickHere1.Text = "Dont click here <- Exception in async void from background thread";
            miDontClickHere1.Click += miDontClickHere1_Click;
            // 
            // miDontClickHere2
            // 
            miDontClickHere2.Name = "miDontClickHere2";
            miDontClickHere2.Size = new System.Drawing.Size(473, 22);
            miDontClickHere2.Text = "Dont click here either <- Exception in System.Threading.Timer eventhandler";
            miDontClickHere2.Click += miDontClickHere2_Click;
            // 
            // miDontClickHere3
            // 
            miDontClickHere3.Name = "miDontClickHere3";
            miDontClickHere3.Size = new System.Drawing.Size(473, 22);
            miDontClickHere3.Text = "Dont click here either <- Exception on UI thread";
            miDontClickHere3.Click += miDontClickHere3_Click;
            // 
            // miDontClickHere4
            // 
            miDontClickHere4.Name = "miDontClickHere4";
            miDontClickHere4.Size = new System.Drawing.Size(473, 22);
            miDontClickHere4.Text = "Dont click here either <- Exception in Task.Run";
            miDontClickHere4.Click += miDontClickHere4_Click;
            // 
            // cashierToolStripMenuItem
            // 
            cashierToolStripMenuItem.Name = "cashierToolStripMenuItem";
            cashierToolStripMenuItem.Size = new System.Drawing.Size(473, 22);
            cashierToolStripMenuItem.Text = "Cashier";
            cashierToolStripMenuItem.Click += cashierToolStripMenuItem_Click;
            // 
            // enableDisableAlgoChartsToolStripMenuItem
            // 
            enableDisableAlgoChartsToolStripMenuItem.Name = "enableDisableAlgoChartsToolStripMenuItem";
            enableDisableAlgoChartsToolStripMenuItem.Size = new System.Drawing.Size(473, 22);
            enableDisableAlgoChartsToolStripMenuItem.Text = "EnableDisableAlgoCharts";
            enableDisableAlgoChartsToolStripMenuItem.Click += enableDisableAlgoChartsToolStripMenuItem_Click;
            // 
            // enableDisableShowAlgoChartLoadTimeToolStripMenuItem
            // 
            enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Name = "enableDisableShowAlgoChartLoadTimeToolStripMenuItem";
            enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Size = new System.Drawing.Size(473, 22);
            enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Text = "EnableDisableShowAlgoChartLoadTime";
            enableDisableShowAlgoChartLoadTimeToolStripMenuItem.Click += enableDisableShowAlgoChartLoadTimeToolStripMenuItem_Click;
            // 
            // threadCallStacksToolStripMenuItem
            // 
            threadCallStacksToolStripMenuItem.Name = "threadCallStacksToolStripMenuItem";
            threadCallStacksToolStripMenuItem.Size = new System.Drawing.Size(473, 22);
            threadCallStacksToolStripMenuItem.Text = "Thread Call Stacks";
            threadCallStacksToolStripMenuItem.Click += threadCallStacksToolStripMenuItem_Click;
            // 
            // miAlgoHistoryTemp
            // 
            miAlgoHistoryTemp.Name = "miAlgoHistoryTemp";
            miAlgoHistoryTemp.Size = new System.Drawing.Size(211, 22);
            miAlgoHistoryTemp.Text = "AlgoHistory Temp";
            miAlgoHistoryTemp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // algoCacheInspectorToolStripMenuItem
            // 
            algoCacheInspectorToolStripMenuItem.Name = "algoCacheInspectorToolStripMenuItem";
            algoCacheInspectorToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            algoCacheInspectorToolStripMenuItem.Text = "Algo Cache Inspector";
            algoCacheInspectorToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            algoCacheInspectorToolStripMenuItem.Click += algoCacheInspectorToolStripMenuItem_Click;
            // 
            // prototypingToolStripMenuItem
            // 
            prototypingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miTWAP2, testBinanceOrderFeedbackToolStripMenuItem, historicalTransactionsToolStripMenuItem });
            prototypingToolStripMenuItem.Name = "prototypingToolStripMenuItem";
            prototypingToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            prototypingToolStripMenuItem.Text = "Prototyping and Testing";
            prototypingToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miTWAP2
            // 
            miTWAP2.Name = "miTWAP2";
            miTWAP2.Size = new System.Drawing.Size(226, 22);
            miTWAP2.Text = "TWAP2";
            miTWAP2.Click += miTWAP2_Click;
            // 
            // testBinanceOrderFeedbackToolStripMenuItem
            // 
            testBinanceOrderFeedbackToolStripMenuItem.Name = "testBinanceOrderFeedbackToolStripMenuItem";
            testBinanceOrderFeedbackToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            testBinanceOrderFeedbackToolStripMenuItem.Text = "Test Binance Order Feedback";
            testBinanceOrderFeedbackToolStripMenuItem.Click += testBinanceOrderFeedbackToolStripMenuItem_Click;
            // 
            // historicalTransactionsToolStripMenuItem
            // 
            historicalTransactionsToolStripMenuItem.Name = "historicalTransactionsToolStripMenuItem";
            historicalTransactionsToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            historicalTransactionsToolStripMenuItem.Text = "Historical Transactions";
            historicalTransactionsToolStripMenuItem.Click += historicalTransactionsToolStripMenuItem_Click;
            // 
            // algoManagerToolStripMenuItem
            // 
            algoManagerToolStripMenuItem.Name = "algoManagerToolStripMenuItem";
            algoManagerToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            algoManagerToolStripMenuItem.Text = "Algo Manager";
            algoManagerToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            algoManagerToolStripMenuItem.Click += algoManagerToolStripMenuItem_Click;
            // 
            // aPIToolStripMenuItem
            // 
            aPIToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miDebugViewSwagger, miDebugStartAPI, miDebugStopAPI, miClientSideLoadKeys, miAPIDebugging, miAPiAlgos });
            aPIToolStripMenuItem.Name = "aPIToolStripMenuItem";
            aPIToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            aPIToolStripMenuItem.Text = "API";
            aPIToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miDebugViewSwagger
            // 
            miDebugViewSwagger.Name = "miDebugViewSwagger";
            miDebugViewSwagger.Size = new System.Drawing.Size(186, 22);
            miDebugViewSwagger.Text = "View Swagger";
            miDebugViewSwagger.Click += miDebugViewSwagger_Click;
            // 
            // miDebugStartAPI
            // 
            miDebugStartAPI.Name = "miDebugStartAPI";
            miDebugStartAPI.Size = new System.Drawing.Size(186, 22);
            miDebugStartAPI.Text = "Start API";
            miDebugStartAPI.Click += miDebugStartAPI_Click;
            // 
            // miDebugStopAPI
            // 
            miDebugStopAPI.Name = "miDebugStopAPI";
            miDebugStopAPI.Size = new System.Drawing.Size(186, 22);
            miDebugStopAPI.Text = "Stop API";
            miDebugStopAPI.Click += miDebugStopAPI_Click;
            // 
            // miClientSideLoadKeys
            // 
            miClientSideLoadKeys.Name = "miClientSideLoadKeys";
            miClientSideLoadKeys.Size = new System.Drawing.Size(186, 22);
            miClientSideLoadKeys.Text = "ClientSide: Load Keys";
            // 
            // miAPIDebugging
            // 
            miAPIDebugging.Name = "miAPIDebugging";
            miAPIDebugging.Size = new System.Drawing.Size(186, 22);
            miAPIDebugging.Text = "Debugging";
            // 
            // miAPiAlgos
            // 
            miAPiAlgos.Name = "miAPiAlgos";
            miAPiAlgos.Size = new System.Drawing.Size(186, 22);
            miAPiAlgos.Text = "Algos";
            miAPiAlgos.Click += miAPiAlgos_Click;
            // 
            // ticketsToolStripMenuItem
            // 
            ticketsToolStripMenuItem.Name = "ticketsToolStripMenuItem";
            ticketsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            ticketsToolStripMenuItem.Text = "Automation Station";
            ticketsToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ticketsToolStripMenuItem.Click += ticketsToolStripMenuItem_Click;
            // 
            // bobsToolStripMenuItem
            // 
            bobsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miSWCurrencies, miSWInstruments, miCurrencyConverterPrices, miCurrencyConverterExchangeRates, miCurrencyConverterMappings, miCurrencyConverterNotFound, miViewBobSubscriptions });
            bobsToolStripMenuItem.Name = "bobsToolStripMenuItem";
            bobsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            bobsToolStripMenuItem.Text = "Bobs";
            bobsToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miSWCurrencies
            // 
            miSWCurrencies.CentreImage = false;
            miSWCurrencies.Image = null;
            miSWCurrencies.ImageDisabled = null;
            miSWCurrencies.Name = "miSWCurrencies";
            miSWCurrencies.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSWCurrencies.RightText = null;
            miSWCurrencies.RightTextSelected = null;
            miSWCurrencies.Size = new System.Drawing.Size(261, 30);
            miSWCurrencies.Text = "SW Currencies";
            miSWCurrencies.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miSWInstruments
            // 
            miSWInstruments.CentreImage = false;
            miSWInstruments.Image = null;
            miSWInstruments.ImageDisabled = null;
            miSWInstruments.Name = "miSWInstruments";
            miSWInstruments.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSWInstruments.RightText = null;
            miSWInstruments.RightTextSelected = null;
            miSWInstruments.Size = new System.Drawing.Size(261, 30);
            miSWInstruments.Text = "SW Instruments";
            miSWInstruments.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCurrencyConverterPrices
            // 
            miCurrencyConverterPrices.CentreImage = false;
            miCurrencyConverterPrices.Image = null;
            miCurrencyConverterPrices.ImageDisabled = null;
            miCurrencyConverterPrices.Name = "miCurrencyConverterPrices";
            miCurrencyConverterPrices.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCurrencyConverterPrices.RightText = null;
            miCurrencyConverterPrices.RightTextSelected = null;
            miCurrencyConverterPrices.Size = new System.Drawing.Size(261, 30);
            miCurrencyConverterPrices.Text = "Currency Converter Prices";
            miCurrencyConverterPrices.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miCurrencyConverterExchangeRates
            // 
            miCurrencyConverterExchangeRates.CentreImage = false;
            miCurrencyConverterExchangeRates.Image = null;
            miCurrencyConverterExchangeRates.ImageDisabled = null;
            miCurrencyConverterExchangeRates.Name = "miCurrencyConverterExchangeRates";
            miCurrencyConverterExchangeRates.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCurrencyConverterExchangeRates.RightText = null;
            miCurrencyConverterExchangeRates.RightTextSelected = null;
            miCurrencyConverterExchangeRates.Size = new System.Drawing.Size(261, 30);
            miCurrencyConverterExchangeRates.Text = "Currency Converter Exchange Rates";
            miCurrencyConverterExchangeRates.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCurrencyConverterExchangeRates.DropDownOpening += miCurrencyConverterExchangeRates_DropDownOpening;
            // 
            // miCurrencyConverterMappings
            // 
            miCurrencyConverterMappings.CentreImage = false;
            miCurrencyConverterMappings.Image = null;
            miCurrencyConverterMappings.ImageDisabled = null;
            miCurrencyConverterMappings.Name = "miCurrencyConverterMappings";
            miCurrencyConverterMappings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCurrencyConverterMappings.RightText = null;
            miCurrencyConverterMappings.RightTextSelected = null;
            miCurrencyConverterMappings.Size = new System.Drawing.Size(261, 30);
            miCurrencyConverterMappings.Text = "Currency Converter Mappings";
            miCurrencyConverterMappings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCurrencyConverterMappings.DropDownOpening += miCurrencyConverterMappings_DropDownOpening;
            // 
            // miCurrencyConverterNotFound
            // 
            miCurrencyConverterNotFound.CentreImage = false;
            miCurrencyConverterNotFound.Image = null;
            miCurrencyConverterNotFound.ImageDisabled = null;
            miCurrencyConverterNotFound.Name = "miCurrencyConverterNotFound";
            miCurrencyConverterNotFound.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCurrencyConverterNotFound.RightText = null;
            miCurrencyConverterNotFound.RightTextSelected = null;
            miCurrencyConverterNotFound.Size = new System.Drawing.Size(261, 30);
            miCurrencyConverterNotFound.Text = "Currency Converter Not Found";
            miCurrencyConverterNotFound.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCurrencyConverterNotFound.DropDownOpening += miCurrencyConverterNotFound_DropDownOpening;
            // 
            // miViewBobSubscriptions
            // 
            miViewBobSubscriptions.Name = "miViewBobSubscriptions";
            miViewBobSubscriptions.Size = new System.Drawing.Size(261, 22);
            miViewBobSubscriptions.Text = "View Bob Subscriptions";
            miViewBobSubscriptions.DropDownOpening += miViewBobSubscriptions_DropDownOpening;
            // 
            // sWExchangesToolStripMenuItem
            // 
            sWExchangesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miAccountInstruments, miViewSWExchangeSubscriptions });
            sWExchangesToolStripMenuItem.Name = "sWExchangesToolStripMenuItem";
            sWExchangesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            sWExchangesToolStripMenuItem.Text = "SWExchanges";
            sWExchangesToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // miAccountInstruments
            // 
            miAccountInstruments.Name = "miAccountInstruments";
            miAccountInstruments.Size = new System.Drawing.Size(243, 22);
            miAccountInstruments.Text = "Account Instruments";
            miAccountInstruments.DropDownOpening += miAccountInstruments_DropDownOpening;
            // 
            // miViewSWExchangeSubscriptions
            // 
            miViewSWExchangeSubscriptions.Name = "miViewSWExchangeSubscriptions";
            miViewSWExchangeSubscriptions.Size = new System.Drawing.Size(243, 22);
            miViewSWExchangeSubscriptions.Text = "View SWExchange Subscriptions";
            miViewSWExchangeSubscriptions.DropDownOpening += miViewSWExchangeSubscriptions_DropDownOpening;
            // 
            // algosToolStripMenuItem
            // 
            algosToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { theBusyBastardToolStripMenuItem });
            algosToolStripMenuItem.Name = "algosToolStripMenuItem";
            algosToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            algosToolStripMenuItem.Text = "Algos";
            algosToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // theBusyBastardToolStripMenuItem
            // 
            theBusyBastardToolStripMenuItem.Name = "theBusyBastardToolStripMenuItem";
            theBusyBastardToolStripMenuItem.Size = new System.Drawing.Size(164, 22);
            theBusyBastardToolStripMenuItem.Text = "The Busy Bastard";
            // 
            // simExchangeToolStripMenuItem
            // 
            simExchangeToolStripMenuItem.Name = "simExchangeToolStripMenuItem";
            simExchangeToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            simExchangeToolStripMenuItem.Text = "Sim Exchange";
            simExchangeToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            simExchangeToolStripMenuItem.Click += simExchangeToolStripMenuItem_Click;
            // 
            // spamTelegramToolStripMenuItem
            // 
            spamTelegramToolStripMenuItem.Name = "spamTelegramToolStripMenuItem";
            spamTelegramToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            spamTelegramToolStripMenuItem.Text = "Start Spamming Telegram";
            spamTelegramToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            spamTelegramToolStripMenuItem.Click += spamTelegramToolStripMenuItem_Click;
            // 
            // miUPbitOrderbookTesterToolStripMenuItem
            // 
            miUPbitOrderbookTesterToolStripMenuItem.Name = "miUPbitOrderbookTesterToolStripMenuItem";
            miUPbitOrderbookTesterToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            miUPbitOrderbookTesterToolStripMenuItem.Text = "UPbit Orderbook Tester";
            miUPbitOrderbookTesterToolStripMenuItem.Click += miUPbitOrderbookTesterToolStripMenuItem_Click;
            // 
            // gOBToolStripMenuItem
            // 
            gOBToolStripMenuItem.Name = "gOBToolStripMenuItem";
            gOBToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            gOBToolStripMenuItem.Text = "GOB";
            gOBToolStripMenuItem.Click += gOBToolStripMenuItem_Click;
            // 
            // botsToolStripMenuItem
            // 
            botsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { botFatherToolStripMenuItem, spreaderBotToolStripMenuItem });
            botsToolStripMenuItem.Name = "botsToolStripMenuItem";
            botsToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            botsToolStripMenuItem.Text = "Bots";
            // 
            // botFatherToolStripMenuItem
            // 
            botFatherToolStripMenuItem.Name = "botFatherToolStripMenuItem";
            botFatherToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            botFatherToolStripMenuItem.Text = "BotFather";
            botFatherToolStripMenuItem.Click += miComponent_Click;
            // 
            // spreaderBotToolStripMenuItem
            // 
            spreaderBotToolStripMenuItem.Name = "spreaderBotToolStripMenuItem";
            spreaderBotToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            spreaderBotToolStripMenuItem.Text = "Spreader Bot";
            // 
            // orderTimingTestingToolStripMenuItem
            // 
            orderTimingTestingToolStripMenuItem.Name = "orderTimingTestingToolStripMenuItem";
            orderTimingTestingToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            orderTimingTestingToolStripMenuItem.Text = "Order Timing Testing";
            orderTimingTestingToolStripMenuItem.Click += orderTimingTestingToolStripMenuItem_Click;
            // 
            // miOrderbookDelta
            // 
            miOrderbookDelta.Name = "miOrderbookDelta";
            miOrderbookDelta.Size = new System.Drawing.Size(211, 22);
            miOrderbookDelta.Text = "Orderbook Deltas";
            miOrderbookDelta.Click += miOrderBookDeltas;
            // 
            // miJsonVersionMapperToolStrip
            // 
            miJsonVersionMapperToolStrip.Name = "miJsonVersionMapperToolStrip";
            miJsonVersionMapperToolStrip.Size = new System.Drawing.Size(211, 22);
            miJsonVersionMapperToolStrip.Text = "Json version mapper";
            miJsonVersionMapperToolStrip.Click += miJsonVersionMapperToolStripMenuItem_Click;
            // 
            // customTradingToolStripMenuItem
            // 
            customTradingToolStripMenuItem.Name = "customTradingToolStripMenuItem";
            customTradingToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            customTradingToolStripMenuItem.Text = "Custom Trade Testing";
            // 
            // builderCodesToolStripMenuItem
            // 
            builderCodesToolStripMenuItem.Name = "builderCodesToolStripMenuItem";
            builderCodesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            builderCodesToolStripMenuItem.Text = "Builder Codes";
            // 
            // priceDiscrepenciesToolStripMenuItem
            // 
            priceDiscrepenciesToolStripMenuItem.Name = "priceDiscrepenciesToolStripMenuItem";
            priceDiscrepenciesToolStripMenuItem.Size = new System.Drawing.Size(211, 22);
            priceDiscrepenciesToolStripMenuItem.Text = "Price Discrepencies";
            priceDiscrepenciesToolStripMenuItem.Click += priceDiscrepenciesToolStripMenuItem_Click;
            // 
            // miUser
            // 
            miUser.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miUser.AutoSize = false;
            miUser.CentreImage = true;
            miUser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            miUser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miResetOTP, miBillingAccount, miLogout });
            miUser.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F);
            miUser.Image = (System.Drawing.Image)resources.GetObject("miUser.Image");
            miUser.ImageDisabled = null;
            miUser.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            miUser.Name = "miUser";
            miUser.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miUser.RightText = null;
            miUser.RightTextSelected = null;
            miUser.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            miUser.Size = new System.Drawing.Size(30, 30);
            miUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miUser.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            miUser.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // miResetOTP
            // 
            miResetOTP.CentreImage = false;
            miResetOTP.Image = (System.Drawing.Image)resources.GetObject("miResetOTP.Image");
            miResetOTP.ImageDisabled = null;
            miResetOTP.Name = "miResetOTP";
            miResetOTP.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miResetOTP.RightText = null;
            miResetOTP.RightTextSelected = null;
            miResetOTP.Size = new System.Drawing.Size(206, 30);
            miResetOTP.Text = "Reset OTP Mechanism";
            miResetOTP.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miResetOTP.Click += securityToolStripMenuItem_Click;
            // 
            // miBillingAccount
            // 
            miBillingAccount.CentreImage = false;
            miBillingAccount.Image = (System.Drawing.Image)resources.GetObject("miBillingAccount.Image");
            miBillingAccount.ImageDisabled = (System.Drawing.Image)resources.GetObject("miBillingAccount.ImageDisabled");
            miBillingAccount.Name = "miBillingAccount";
            miBillingAccount.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miBillingAccount.RightText = null;
            miBillingAccount.RightTextSelected = null;
            miBillingAccount.Size = new System.Drawing.Size(206, 30);
            miBillingAccount.Text = "Billing Account";
            miBillingAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miBillingAccount.Click += miBillingAccountToolStripMenuItem_Click;
            // 
            // miLogout
            // 
            miLogout.CentreImage = false;
            miLogout.Image = (System.Drawing.Image)resources.GetObject("miLogout.Image");
            miLogout.ImageDisabled = null;
            miLogout.Name = "miLogout";
            miLogout.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miLogout.RightText = null;
            miLogout.RightTextSelected = null;
            miLogout.Size = new System.Drawing.Size(206, 30);
            miLogout.Text = "Logout && Close";
            miLogout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miLogout.Click += logoutToolStripMenuItem_Click;
            // 
            // miTransfers
            // 
            miTransfers.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miTransfers.AutoSize = false;
            miTransfers.CentreImage = true;
            miTransfers.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            miTransfers.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miInternalTransfer, subAccountTranferToolStripMenuItem, miWithdraw });
            miTransfers.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F);
            miTransfers.Image = (System.Drawing.Image)resources.GetObject("miTransfers.Image");
            miTransfers.ImageDisabled = null;
            miTransfers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            miTransfers.Name = "miTransfers";
            miTransfers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTransfers.RightText = null;
            miTransfers.RightTextSelected = null;
            miTransfers.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            miTransfers.Size = new System.Drawing.Size(30, 30);
            miTransfers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTransfers.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            // 
            // miInternalTransfer
            // 
            miInternalTransfer.CentreImage = false;
            miInternalTransfer.Image = null;
            miInternalTransfer.ImageDisabled = null;
            miInternalTransfer.Name = "miInternalTransfer";
            miInternalTransfer.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miInternalTransfer.RightText = null;
            miInternalTransfer.RightTextSelected = null;
            miInternalTransfer.Size = new System.Drawing.Size(256, 30);
            miInternalTransfer.Text = "Internal Transfer";
            miInternalTransfer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miInternalTransfer.Click += miTransfer_Click;
            // 
            // subAccountTranferToolStripMenuItem
            // 
            subAccountTranferToolStripMenuItem.CentreImage = false;
            subAccountTranferToolStripMenuItem.Image = null;
            subAccountTranferToolStripMenuItem.ImageDisabled = null;
            subAccountTranferToolStripMenuItem.Name = "subAccountTranferToolStripMenuItem";
            subAccountTranferToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            subAccountTranferToolStripMenuItem.RightText = null;
            subAccountTranferToolStripMenuItem.RightTextSelected = null;
            subAccountTranferToolStripMenuItem.Size = new System.Drawing.Size(256, 30);
            subAccountTranferToolStripMenuItem.Text = "Sub-Account Transfer";
            subAccountTranferToolStripMenuItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            subAccountTranferToolStripMenuItem.Click += mi_SubAccountTransferClick;
            // 
            // miWithdraw
            // 
            miWithdraw.CentreImage = false;
            miWithdraw.Enabled = false;
            miWithdraw.Image = null;
            miWithdraw.ImageDisabled = null;
            miWithdraw.Name = "miWithdraw";
            miWithdraw.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miWithdraw.RightText = null;
            miWithdraw.RightTextSelected = null;
            miWithdraw.ShortcutKeyDisplayString = "(under construction)";
            miWithdraw.Size = new System.Drawing.Size(256, 30);
            miWithdraw.Tag = "(under construction)";
            miWithdraw.Text = "Withdraw";
            miWithdraw.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miWithdraw.Visible = false;
            // 
            // miSettings
            // 
            miSettings.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miSettings.AutoSize = false;
            miSettings.CentreImage = true;
            miSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            miSettings.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F);
            miSettings.Image = (System.Drawing.Image)resources.GetObject("miSettings.Image");
            miSettings.ImageDisabled = null;
            miSettings.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            miSettings.Name = "miSettings";
            miSettings.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miSettings.RightText = null;
            miSettings.RightTextSelected = null;
            miSettings.Size = new System.Drawing.Size(30, 30);
            miSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miSettings.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            miSettings.Click += miSettings_Click;
            // 
            // miNotifications
            // 
            miNotifications.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miNotifications.AutoSize = false;
            miNotifications.CentreImage = false;
            miNotifications.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miClearAll, toolStripSeparator8 });
            miNotifications.Font = new System.Drawing.Font("Segoe UI Emoji", 9.75F);
            miNotifications.Image = null;
            miNotifications.ImageDisabled = null;
            miNotifications.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            miNotifications.Name = "miNotifications";
            miNotifications.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miNotifications.RightText = null;
            miNotifications.RightTextSelected = null;
            miNotifications.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            miNotifications.Size = new System.Drawing.Size(40, 30);
            miNotifications.Text = "🔔";
            miNotifications.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miNotifications.Visible = false;
            // 
            // miClearAll
            // 
            miClearAll.AutoToolTip = true;
            miClearAll.CentreImage = false;
            miClearAll.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            miClearAll.Image = null;
            miClearAll.ImageDisabled = null;
            miClearAll.Name = "miClearAll";
            miClearAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miClearAll.RightText = null;
            miClearAll.RightTextSelected = null;
            miClearAll.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            miClearAll.Size = new System.Drawing.Size(124, 30);
            miClearAll.Text = "Clear All";
            miClearAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator8
            // 
            toolStripSeparator8.Name = "toolStripSeparator8";
            toolStripSeparator8.Size = new System.Drawing.Size(121, 6);
            // 
            // miOnlineStatus
            // 
            miOnlineStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miOnlineStatus.AutoSize = false;
            miOnlineStatus.CentreImage = false;
            miOnlineStatus.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miTMRateLimits, miTMInternet, miTMBuffers, miTMTimeSync, miTMSystem, miTMSecurity });
            miOnlineStatus.Image = null;
            miOnlineStatus.ImageDisabled = null;
            miOnlineStatus.Name = "miOnlineStatus";
            miOnlineStatus.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miOnlineStatus.RightText = null;
            miOnlineStatus.RightTextSelected = null;
            miOnlineStatus.Size = new System.Drawing.Size(120, 30);
            miOnlineStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miOnlineStatus.Paint += miOnlineStatus_Paint;
            // 
            // miTMRateLimits
            // 
            miTMRateLimits.CentreImage = false;
            miTMRateLimits.Image = null;
            miTMRateLimits.ImageDisabled = null;
            miTMRateLimits.Name = "miTMRateLimits";
            miTMRateLimits.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMRateLimits.RightText = null;
            miTMRateLimits.RightTextSelected = null;
            miTMRateLimits.Size = new System.Drawing.Size(153, 30);
            miTMRateLimits.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMRateLimits.Tag = Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.RateLimits;
            miTMRateLimits.Text = "Rate Limits";
            miTMRateLimits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMRateLimits.Click += miTaskManager_Click;
            // 
            // miTMInternet
            // 
            miTMInternet.CentreImage = false;
            miTMInternet.Image = null;
            miTMInternet.ImageDisabled = null;
            miTMInternet.Name = "miTMInternet";
            miTMInternet.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMInternet.RightText = null;
            miTMInternet.RightTextSelected = null;
            miTMInternet.Size = new System.Drawing.Size(153, 30);
            miTMInternet.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMInternet.Tag = Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.InternetHealth;
            miTMInternet.Text = "Internet Health";
            miTMInternet.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMInternet.Click += miTaskManager_Click;
            // 
            // miTMBuffers
            // 
            miTMBuffers.CentreImage = false;
            miTMBuffers.Image = null;
            miTMBuffers.ImageDisabled = null;
            miTMBuffers.Name = "miTMBuffers";
            miTMBuffers.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMBuffers.RightText = null;
            miTMBuffers.RightTextSelected = null;
            miTMBuffers.Size = new System.Drawing.Size(153, 30);
            miTMBuffers.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMBuffers.Tag = Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.Buffers;
            miTMBuffers.Text = "Buffers";
            miTMBuffers.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMBuffers.Click += miTaskManager_Click;
            // 
            // miTMTimeSync
            // 
            miTMTimeSync.CentreImage = false;
            miTMTimeSync.Image = null;
            miTMTimeSync.ImageDisabled = null;
            miTMTimeSync.Name = "miTMTimeSync";
            miTMTimeSync.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMTimeSync.RightText = null;
            miTMTimeSync.RightTextSelected = null;
            miTMTimeSync.Size = new System.Drawing.Size(153, 30);
            miTMTimeSync.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMTimeSync.Tag = Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.TimeSync;
            miTMTimeSync.Text = "Time Sync";
            miTMTimeSync.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMTimeSync.Click += miTaskManager_Click;
            // 
            // miTMSystem
            // 
            miTMSystem.CentreImage = false;
            miTMSystem.Image = null;
            miTMSystem.ImageDisabled = null;
            miTMSystem.Name = "miTMSystem";
            miTMSystem.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMSystem.RightText = null;
            miTMSystem.RightTextSelected = null;
            miTMSystem.Size = new System.Drawing.Size(153, 30);
            miTMSystem.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMSystem.Tag = Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.System;
            miTMSystem.Text = "System";
            miTMSystem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMSystem.Click += miTaskManager_Click;
            // 
            // miTMSecurity
            // 
            miTMSecurity.CentreImage = false;
            miTMSecurity.Image = null;
            miTMSecurity.ImageDisabled = null;
            miTMSecurity.Name = "miTMSecurity";
            miTMSecurity.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miTMSecurity.RightText = null;
            miTMSecurity.RightTextSelected = null;
            miTMSecurity.Size = new System.Drawing.Size(153, 30);
            miTMSecurity.Status = MITEVEX.Models.DTO.System.NannyStatusLevel.Good;
            miTMSecurity.Text = "Security";
            miTMSecurity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTMSecurity.Click += miTMSecurity_Click;
            // 
            // miReportIssue
            // 
            miReportIssue.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            miReportIssue.AutoSize = false;
            miReportIssue.CentreImage = false;
            miReportIssue.Image = (System.Drawing.Image)resources.GetObject("miReportIssue.Image");
            miReportIssue.ImageDisabled = (System.Drawing.Image)resources.GetObject("miReportIssue.ImageDisabled");
            miReportIssue.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            miReportIssue.Name = "miReportIssue";
            miReportIssue.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miReportIssue.RightText = null;
            miReportIssue.RightTextSelected = null;
            miReportIssue.Size = new System.Drawing.Size(122, 35);
            miReportIssue.Text = "Report an Issue";
            miReportIssue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miReportIssue.Click += miSendLogs_Click;
            // 
            // miCustom
            // 
            miCustom.CentreImage = false;
            miCustom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { miFeeBurn });
            miCustom.Image = null;
            miCustom.ImageDisabled = null;
            miCustom.Name = "miCustom";
            miCustom.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            miCustom.RightText = null;
            miCustom.RightTextSelected = null;
            miCustom.Size = new System.Drawing.Size(53, 35);
            miCustom.Text = "Custom";
            miCustom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miCustom.Visible = false;
            // 
            // miFeeBurn
            // 
            miFeeBurn.Name = "miFeeBurn";
            miFeeBurn.Size = new System.Drawing.Size(165, 22);
            miFeeBurn.Text = "Binance Fee Burn";
            miFeeBurn.Visible = false;
            // 
            // miOrderReconTesting
            // 
            miOrderReconTesting.Name = "miOrderReconTesting";
            miOrderReconTesting.Size = new System.Drawing.Size(210, 22);
            miOrderReconTesting.Text = "Order Recon Testing";
            // 
            // miTaskManager
            // 
            miTaskManager.Name = "miTaskManager";
            miTaskManager.Size = new System.Drawing.Size(210, 22);
            miTaskManager.Text = "Task Manager";
            miTaskManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            miTaskManager.Click += miTaskManager_Click;
            // 
            // pnlPopUp
            // 
            pnlPopUp.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPopUp.Location = new System.Drawing.Point(0, 35);
            pnlPopUp.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlPopUp.Name = "pnlPopUp";
            pnlPopUp.Size = new System.Drawing.Size(1317, 35);
            pnlPopUp.TabIndex = 4;
            pnlPopUp.Visible = false;
            // 
            // panel1
            // 
            panel1.Controls.Add(menuStrip1);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(1317, 35);
            panel1.TabIndex = 6;
            // 
            // dockPanel1
            // 
            dockPanel1.DefaultFloatWindowSize = new System.Drawing.Size(900, 300);
            dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            dockPanel1.DockBackColor = System.Drawing.Color.FromArgb(221, 231, 230);
            dockPanel1.DockLeftPortion = 0.15D;
            dockPanel1.Location = new System.Drawing.Point(0, 70);
            dockPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dockPanel1.Name = "dockPanel1";
            dockPanel1.ShowAutoHideContentOnHover = false;
            dockPanel1.ShowDocumentIcon = true;
            dockPanel1.Size = new System.Drawing.Size(1317, 615);
            dockPanel1.TabIndex = 2;
            dockPanel1.ActiveContentChanged += dockPanel1_ActiveContentChanged;
            // 
            // frmSandwich
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1317, 685);
            Controls.Add(dockPanel1);
            Controls.Add(pnlPopUp);
            Controls.Add(panel1);
            DoubleBuffered = true;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            IsMdiContainer = true;
            KeyPreview = true;
            MainMenuStrip = menuStrip1;
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "frmSandwich";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Sandwich";
            FormClosing += frmSandwich_FormClosing;
            Load += frmSandwich_Load;
            KeyDown += frm_KeyDown;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
