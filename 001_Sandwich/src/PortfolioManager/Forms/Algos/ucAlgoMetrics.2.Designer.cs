namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class ucAlgoMetrics
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAlgoMetrics));
            this.pnlGeneralChart = new System.Windows.Forms.Panel();
            this.twapAlgoChart1 = new Sandwich.PortfolioManager.Forms.Algos.Charting.TWAPAlgoChart();
            this.tpnlPerformance = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel1 = new Sandwich.CustomControls.swLabel();
            this.pnlHistoricalAlgo = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.llblLoadAccount = new Sandwich.CustomControls.swLinkLabel();
            this.lblHistoricalAlgo3 = new Sandwich.CustomControls.swLabel();
            this.lblHistoricalAlgo2 = new Sandwich.CustomControls.swLabel();
            this.lblHistoricalAlgo1 = new Sandwich.CustomControls.swLabel();
            this.swLabel6 = new Sandwich.CustomControls.swLabel();
            this.timerMetrics = new System.Windows.Forms.Timer(this.components);
            this.generalAlgoChart1 = new Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart();
            this.tpnlPrices = new System.Windows.Forms.TableLayoutPanel();
            this.tpnlParameters = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel3 = new Sandwich.CustomControls.swLabel();
            this.tpnlOrders = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel4 = new Sandwich.CustomControls.swLabel();
            this.tpnlRunningTime = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel7 = new Sandwich.CustomControls.swLabel();
            this.tpnlParticipation = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel2 = new Sandwich.CustomControls.swLabel();
            this.pnlRightInfo = new System.Windows.Forms.Panel();
            this.tpnlProgress = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel5 = new Sandwich.CustomControls.swLabel();
            this.tpnlMetrics = new System.Windows.Forms.TableLayoutPanel();
            this.pnlPriceChart = new System.Windows.Forms.Panel();
            this.pnlPrices = new System.Windows.Forms.Panel();
            this.lblInfoChart = new Sandwich.CustomControls.swLabel();
            this.tpnlAlgoExecution = new System.Windows.Forms.TableLayoutPanel();
            this.tpnlExchangeFees = new System.Windows.Forms.TableLayoutPanel();
            this.swLabel8 = new Sandwich.CustomControls.swLabel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlGeneralChart.SuspendLayout();
            this.tpnlPerformance.SuspendLayout();
            this.pnlHistoricalAlgo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tpnlParameters.SuspendLayout();
            this.tpnlOrders.SuspendLayout();
            this.tpnlRunningTime.SuspendLayout();
            this.tpnlParticipation.SuspendLayout();
            this.pnlRightInfo.SuspendLayout();
            this.tpnlProgress.SuspendLayout();
            this.tpnlMetrics.SuspendLayout();
            this.pnlPriceChart.SuspendLayout();
            this.pnlPrices.SuspendLayout();
            this.tpnlAlgoExecution.SuspendLayout();
            this.tpnlExchangeFees.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGeneralChart
            // 
            this.pnlGeneralChart.Controls.Add(this.twapAlgoChart1);
            this.pnlGeneralChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGeneralChart.Location = new System.Drawing.Point(0, 596);
            this.pnlGeneralChart.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this.pnlGeneralChart.Name = "pnlGeneralChart";
            this.pnlGeneralChart.Size = new System.Drawing.Size(795, 221);
            this.pnlGeneralChart.TabIndex = 14;
            // 
            // twapAlgoChart1
            // 
            this.twapAlgoChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.twapAlgoChart1.Location = new System.Drawing.Point(0, 0);
            this.twapAlgoChart1.Margin = new System.Windows.Forms.Padding(0);
            this.twapAlgoChart1.Name = "twapAlgoChart1";
            this.twapAlgoChart1.Size = new System.Drawing.Size(795, 221);
            this.twapAlgoChart1.TabIndex = 12;
            // 
            // tpnlPerformance
            // 
            this.tpnlPerformance.AutoSize = true;
            this.tpnlPerformance.ColumnCount = 2;
            this.tpnlPerformance.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlPerformance.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlPerformance.Controls.Add(this.swLabel1, 0, 0);
            this.tpnlPerformance.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlPerformance.Location = new System.Drawing.Point(0, 0);
            this.tpnlPerformance.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlPerformance.MaximumSize = new System.Drawing.Size(275, 0);
            this.tpnlPerformance.Name = "tpnlPerformance";
            this.tpnlPerformance.RowCount = 6;
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPerformance.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlPerformance.Size = new System.Drawing.Size(264, 110);
            this.tpnlPerformance.TabIndex = 8;
            // 
            // swLabel1
            // 
            this.tpnlPerformance.SetColumnSpan(this.swLabel1, 2);
            this.swLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(3, 0);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(258, 30);
            this.swLabel1.TabIndex = 0;
            this.swLabel1.Text = "AVG EXEC PRICE VS.";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // pnlHistoricalAlgo
            // 
            this.pnlHistoricalAlgo.Controls.Add(this.panel2);
            this.pnlHistoricalAlgo.Controls.Add(this.lblHistoricalAlgo2);
            this.pnlHistoricalAlgo.Controls.Add(this.lblHistoricalAlgo1);
            this.pnlHistoricalAlgo.Controls.Add(this.swLabel6);
            this.pnlHistoricalAlgo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHistoricalAlgo.Location = new System.Drawing.Point(0, 2);
            this.pnlHistoricalAlgo.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this.pnlHistoricalAlgo.Name = "pnlHistoricalAlgo";
            this.pnlHistoricalAlgo.Padding = new System.Windows.Forms.Padding(20, 10, 0, 0);
            this.pnlHistoricalAlgo.Size = new System.Drawing.Size(795, 106);
            this.pnlHistoricalAlgo.TabIndex = 16;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.llblLoadAccount);
            this.panel2.Controls.Add(this.lblHistoricalAlgo3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(20, 69);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(775, 20);
            this.panel2.TabIndex = 19;
            // 
            // llblLoadAccount
            // 
            this.llblLoadAccount.AutoSize = true;
            this.llblLoadAccount.DisabledLinkColor = System.Drawing.Color.Gray;
            this.llblLoadAccount.Dock = System.Windows.Forms.DockStyle.Left;
            this.llblLoadAccount.HideInPrivacyMode = false;
            this.llblLoadAccount.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.llblLoadAccount.Location = new System.Drawing.Point(401, 0);
            this.llblLoadAccount.Name = "llblLoadAccount";
            this.llblLoadAccount.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.llblLoadAccount.PrivacyModeReplacementText = "***";
            this.llblLoadAccount.Size = new System.Drawing.Size(89, 19);
            this.llblLoadAccount.TabIndex = 18;
            this.llblLoadAccount.TabStop = true;
            this.llblLoadAccount.Text = "(Load Account)";
            this.llblLoadAccount.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.llblLoadAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblLoadAccount_LinkClicked);
            // 
            // lblHistoricalAlgo3
            // 
            this.lblHistoricalAlgo3.AutoSize = true;
            this.lblHistoricalAlgo3.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblHistoricalAlgo3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblHistoricalAlgo3.HideInPrivacyMode = false;
            this.lblHistoricalAlgo3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblHistoricalAlgo3.Location = new System.Drawing.Point(0, 0);
            this.lblHistoricalAlgo3.Margin = new System.Windows.Forms.Padding(0);
            this.lblHistoricalAlgo3.Name = "lblHistoricalAlgo3";
            this.lblHistoricalAlgo3.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblHistoricalAlgo3.PrivacyModeReplacementText = "***";
            this.lblHistoricalAlgo3.Size = new System.Drawing.Size(401, 19);
            this.lblHistoricalAlgo3.TabIndex = 17;
            this.lblHistoricalAlgo3.Text = "The algo was started with account {Account} which is currently not loaded.";
            this.lblHistoricalAlgo3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblHistoricalAlgo3.WidgetLabelFontSize = 15F;
            // 
            // lblHistoricalAlgo2
            // 
            this.lblHistoricalAlgo2.AutoSize = true;
            this.lblHistoricalAlgo2.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHistoricalAlgo2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblHistoricalAlgo2.HideInPrivacyMode = false;
            this.lblHistoricalAlgo2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblHistoricalAlgo2.Location = new System.Drawing.Point(20, 50);
            this.lblHistoricalAlgo2.Margin = new System.Windows.Forms.Padding(0);
            this.lblHistoricalAlgo2.Name = "lblHistoricalAlgo2";
            this.lblHistoricalAlgo2.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblHistoricalAlgo2.PrivacyModeReplacementText = "***";
            this.lblHistoricalAlgo2.Size = new System.Drawing.Size(511, 19);
            this.lblHistoricalAlgo2.TabIndex = 18;
            this.lblHistoricalAlgo2.Text = "You can still manage any open orders from this algo and view detail once the account is loaded.";
            this.lblHistoricalAlgo2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblHistoricalAlgo2.WidgetLabelFontSize = 15F;
            // 
            // lblHistoricalAlgo1
            // 
            this.lblHistoricalAlgo1.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHistoricalAlgo1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblHistoricalAlgo1.HideInPrivacyMode = false;
            this.lblHistoricalAlgo1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblHistoricalAlgo1.Location = new System.Drawing.Point(20, 25);
            this.lblHistoricalAlgo1.Margin = new System.Windows.Forms.Padding(0);
            this.lblHistoricalAlgo1.Name = "lblHistoricalAlgo1";
            this.lblHistoricalAlgo1.PrivacyModeReplacementText = "***";
            this.lblHistoricalAlgo1.Size = new System.Drawing.Size(775, 25);
            this.lblHistoricalAlgo1.TabIndex = 15;
            this.lblHistoricalAlgo1.Text = "It appears as though Sandwich closed while this algo was running.  Algos can only run while Sandwich is open.";
            this.lblHistoricalAlgo1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblHistoricalAlgo1.WidgetLabelFontSize = 15F;
            // 
            // swLabel6
            // 
            this.swLabel6.AutoSize = true;
            this.swLabel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.swLabel6.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.swLabel6.HideInPrivacyMode = false;
            this.swLabel6.LabelType = Sandwich.CustomControls.swLabel.Type.Error;
            this.swLabel6.Location = new System.Drawing.Point(20, 10);
            this.swLabel6.Margin = new System.Windows.Forms.Padding(0);
            this.swLabel6.Name = "swLabel6";
            this.swLabel6.PrivacyModeReplacementText = "***";
            this.swLabel6.Size = new System.Drawing.Size(117, 15);
            this.swLabel6.TabIndex = 16;
            this.swLabel6.Text = "!!! Algo Disrupted !!!";
            this.swLabel6.WidgetLabelFontSize = 15F;
            // 
            // timerMetrics
            // 
            this.timerMetrics.Interval = 1500;
            this.timerMetrics.Tick += new System.EventHandler(this.timerMetrics_Tick);
            // 
            // generalAlgoChart1
            // 
            this.generalAlgoChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.generalAlgoChart1.Location = new System.Drawing.Point(0, 50);
            this.generalAlgoChart1.Margin = new System.Windows.Forms.Padding(0);
            this.generalAlgoChart1.Name = "generalAlgoChart1";
            this.generalAlgoChart1.Size = new System.Drawing.Size(795, 280);
            this.generalAlgoChart1.TabIndex = 7;
            // 
            // tpnlPrices
            // 
            this.tpnlPrices.AutoSize = true;
            this.tpnlPrices.ColumnCount = 6;
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666672F));
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            this.tpnlPrices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.666668F));
            this.tpnlPrices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlPrices.Location = new System.Drawing.Point(0, 0);
            this.tpnlPrices.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlPrices.Name = "tpnlPrices";
            this.tpnlPrices.RowCount = 2;
            this.tpnlPrices.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPrices.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlPrices.Size = new System.Drawing.Size(767, 40);
            this.tpnlPrices.TabIndex = 17;
            // 
            // tpnlParameters
            // 
            this.tpnlParameters.AutoSize = true;
            this.tpnlParameters.ColumnCount = 2;
            this.tpnlParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlParameters.Controls.Add(this.swLabel3, 0, 0);
            this.tpnlParameters.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlParameters.Location = new System.Drawing.Point(0, 0);
            this.tpnlParameters.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.tpnlParameters.Name = "tpnlParameters";
            this.tpnlParameters.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.tpnlParameters.RowCount = 4;
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParameters.Size = new System.Drawing.Size(283, 110);
            this.tpnlParameters.TabIndex = 10;
            // 
            // swLabel3
            // 
            this.tpnlParameters.SetColumnSpan(this.swLabel3, 2);
            this.swLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel3.HideInPrivacyMode = false;
            this.swLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel3.Location = new System.Drawing.Point(3, 0);
            this.swLabel3.Name = "swLabel3";
            this.swLabel3.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel3.PrivacyModeReplacementText = "***";
            this.swLabel3.Size = new System.Drawing.Size(277, 30);
            this.swLabel3.TabIndex = 1;
            this.swLabel3.Text = "PARAMETERS";
            this.swLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel3.WidgetLabelFontSize = 15F;
            // 
            // tpnlOrders
            // 
            this.tpnlOrders.AutoSize = true;
            this.tpnlOrders.ColumnCount = 2;
            this.tpnlOrders.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOrders.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOrders.Controls.Add(this.swLabel4, 0, 0);
            this.tpnlOrders.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOrders.Location = new System.Drawing.Point(0, 220);
            this.tpnlOrders.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.tpnlOrders.Name = "tpnlOrders";
            this.tpnlOrders.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.tpnlOrders.RowCount = 4;
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlOrders.Size = new System.Drawing.Size(283, 110);
            this.tpnlOrders.TabIndex = 11;
            // 
            // swLabel4
            // 
            this.tpnlOrders.SetColumnSpan(this.swLabel4, 2);
            this.swLabel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel4.HideInPrivacyMode = false;
            this.swLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel4.Location = new System.Drawing.Point(3, 0);
            this.swLabel4.Name = "swLabel4";
            this.swLabel4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel4.PrivacyModeReplacementText = "***";
            this.swLabel4.Size = new System.Drawing.Size(277, 30);
            this.swLabel4.TabIndex = 1;
            this.swLabel4.Text = "ORDERS";
            this.swLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel4.WidgetLabelFontSize = 15F;
            // 
            // tpnlRunningTime
            // 
            this.tpnlRunningTime.AutoSize = true;
            this.tpnlRunningTime.ColumnCount = 2;
            this.tpnlRunningTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlRunningTime.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlRunningTime.Controls.Add(this.swLabel7, 0, 0);
            this.tpnlRunningTime.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlRunningTime.Location = new System.Drawing.Point(0, 110);
            this.tpnlRunningTime.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.tpnlRunningTime.Name = "tpnlRunningTime";
            this.tpnlRunningTime.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.tpnlRunningTime.RowCount = 4;
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlRunningTime.Size = new System.Drawing.Size(283, 110);
            this.tpnlRunningTime.TabIndex = 12;
            // 
            // swLabel7
            // 
            this.tpnlRunningTime.SetColumnSpan(this.swLabel7, 2);
            this.swLabel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel7.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel7.HideInPrivacyMode = false;
            this.swLabel7.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel7.Location = new System.Drawing.Point(3, 0);
            this.swLabel7.Name = "swLabel7";
            this.swLabel7.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel7.PrivacyModeReplacementText = "***";
            this.swLabel7.Size = new System.Drawing.Size(277, 30);
            this.swLabel7.TabIndex = 1;
            this.swLabel7.Text = "RUNNING TIME";
            this.swLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel7.WidgetLabelFontSize = 15F;
            // 
            // tpnlParticipation
            // 
            this.tpnlParticipation.AutoSize = true;
            this.tpnlParticipation.ColumnCount = 2;
            this.tpnlParticipation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlParticipation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlParticipation.Controls.Add(this.swLabel2, 0, 0);
            this.tpnlParticipation.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlParticipation.Location = new System.Drawing.Point(529, 0);
            this.tpnlParticipation.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlParticipation.MaximumSize = new System.Drawing.Size(275, 0);
            this.tpnlParticipation.Name = "tpnlParticipation";
            this.tpnlParticipation.RowCount = 4;
            this.tpnlParticipation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlParticipation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParticipation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlParticipation.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlParticipation.Size = new System.Drawing.Size(265, 70);
            this.tpnlParticipation.TabIndex = 9;
            // 
            // swLabel2
            // 
            this.tpnlParticipation.SetColumnSpan(this.swLabel2, 2);
            this.swLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel2.HideInPrivacyMode = false;
            this.swLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel2.Location = new System.Drawing.Point(3, 0);
            this.swLabel2.Name = "swLabel2";
            this.swLabel2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel2.PrivacyModeReplacementText = "***";
            this.swLabel2.Size = new System.Drawing.Size(259, 30);
            this.swLabel2.TabIndex = 1;
            this.swLabel2.Text = "PARTICIPATION";
            this.swLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel2.WidgetLabelFontSize = 15F;
            // 
            // pnlRightInfo
            // 
            this.pnlRightInfo.Controls.Add(this.tpnlProgress);
            this.pnlRightInfo.Controls.Add(this.tpnlOrders);
            this.pnlRightInfo.Controls.Add(this.tpnlRunningTime);
            this.pnlRightInfo.Controls.Add(this.tpnlParameters);
            this.pnlRightInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRightInfo.Location = new System.Drawing.Point(799, 2);
            this.pnlRightInfo.Margin = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.pnlRightInfo.Name = "pnlRightInfo";
            this.tpnlMetrics.SetRowSpan(this.pnlRightInfo, 4);
            this.pnlRightInfo.Size = new System.Drawing.Size(283, 815);
            this.pnlRightInfo.TabIndex = 13;
            // 
            // tpnlProgress
            // 
            this.tpnlProgress.AutoSize = true;
            this.tpnlProgress.ColumnCount = 2;
            this.tpnlProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlProgress.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlProgress.Controls.Add(this.swLabel5, 0, 0);
            this.tpnlProgress.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlProgress.Location = new System.Drawing.Point(0, 330);
            this.tpnlProgress.Margin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.tpnlProgress.Name = "tpnlProgress";
            this.tpnlProgress.Padding = new System.Windows.Forms.Padding(0, 0, 0, 20);
            this.tpnlProgress.RowCount = 4;
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlProgress.Size = new System.Drawing.Size(283, 110);
            this.tpnlProgress.TabIndex = 13;
            // 
            // swLabel5
            // 
            this.tpnlProgress.SetColumnSpan(this.swLabel5, 2);
            this.swLabel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel5.HideInPrivacyMode = false;
            this.swLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel5.Location = new System.Drawing.Point(3, 0);
            this.swLabel5.Name = "swLabel5";
            this.swLabel5.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel5.PrivacyModeReplacementText = "***";
            this.swLabel5.Size = new System.Drawing.Size(277, 30);
            this.swLabel5.TabIndex = 1;
            this.swLabel5.Text = "FEEDBACK";
            this.swLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel5.WidgetLabelFontSize = 15F;
            // 
            // tpnlMetrics
            // 
            this.tpnlMetrics.ColumnCount = 2;
            this.tpnlMetrics.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlMetrics.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 285F));
            this.tpnlMetrics.Controls.Add(this.pnlPriceChart, 0, 1);
            this.tpnlMetrics.Controls.Add(this.pnlHistoricalAlgo, 0, 0);
            this.tpnlMetrics.Controls.Add(this.pnlGeneralChart, 0, 3);
            this.tpnlMetrics.Controls.Add(this.pnlRightInfo, 1, 0);
            this.tpnlMetrics.Controls.Add(this.tpnlAlgoExecution, 0, 2);
            this.tpnlMetrics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlMetrics.Location = new System.Drawing.Point(0, 0);
            this.tpnlMetrics.Name = "tpnlMetrics";
            this.tpnlMetrics.RowCount = 4;
            this.tpnlMetrics.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tpnlMetrics.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tpnlMetrics.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tpnlMetrics.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tpnlMetrics.Size = new System.Drawing.Size(1082, 817);
            this.tpnlMetrics.TabIndex = 18;
            // 
            // pnlPriceChart
            // 
            this.pnlPriceChart.Controls.Add(this.generalAlgoChart1);
            this.pnlPriceChart.Controls.Add(this.pnlPrices);
            this.pnlPriceChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPriceChart.Location = new System.Drawing.Point(0, 112);
            this.pnlPriceChart.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this.pnlPriceChart.Name = "pnlPriceChart";
            this.pnlPriceChart.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.pnlPriceChart.Size = new System.Drawing.Size(795, 330);
            this.pnlPriceChart.TabIndex = 19;
            // 
            // pnlPrices
            // 
            this.pnlPrices.AutoSize = true;
            this.pnlPrices.Controls.Add(this.tpnlPrices);
            this.pnlPrices.Controls.Add(this.lblInfoChart);
            this.pnlPrices.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPrices.Location = new System.Drawing.Point(0, 10);
            this.pnlPrices.Name = "pnlPrices";
            this.pnlPrices.Size = new System.Drawing.Size(795, 40);
            this.pnlPrices.TabIndex = 18;
            // 
            // lblInfoChart
            // 
            this.lblInfoChart.Cursor = System.Windows.Forms.Cursors.Help;
            this.lblInfoChart.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblInfoChart.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblInfoChart.HideInPrivacyMode = false;
            this.lblInfoChart.Image = ((System.Drawing.Image)(resources.GetObject("lblInfoChart.Image")));
            this.lblInfoChart.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblInfoChart.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblInfoChart.Location = new System.Drawing.Point(767, 0);
            this.lblInfoChart.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfoChart.Name = "lblInfoChart";
            this.lblInfoChart.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.lblInfoChart.PrivacyModeReplacementText = "***";
            this.lblInfoChart.Size = new System.Drawing.Size(28, 40);
            this.lblInfoChart.TabIndex = 97;
            this.lblInfoChart.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.toolTip1.SetToolTip(this.lblInfoChart, "Chart data plotted at 5 second intervals");
            this.lblInfoChart.WidgetLabelFontSize = 15F;
            this.lblInfoChart.Click += new System.EventHandler(this.lblInfoChart_Click);
            // 
            // tpnlAlgoExecution
            // 
            this.tpnlAlgoExecution.ColumnCount = 4;
            this.tpnlAlgoExecution.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333332F));
            this.tpnlAlgoExecution.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333336F));
            this.tpnlAlgoExecution.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.333336F));
            this.tpnlAlgoExecution.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tpnlAlgoExecution.Controls.Add(this.tpnlExchangeFees, 0, 0);
            this.tpnlAlgoExecution.Controls.Add(this.tpnlParticipation, 1, 0);
            this.tpnlAlgoExecution.Controls.Add(this.tpnlPerformance, 0, 0);
            this.tpnlAlgoExecution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpnlAlgoExecution.Location = new System.Drawing.Point(0, 446);
            this.tpnlAlgoExecution.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this.tpnlAlgoExecution.Name = "tpnlAlgoExecution";
            this.tpnlAlgoExecution.RowCount = 1;
            this.tpnlAlgoExecution.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlAlgoExecution.Size = new System.Drawing.Size(795, 146);
            this.tpnlAlgoExecution.TabIndex = 18;
            // 
            // tpnlExchangeFees
            // 
            this.tpnlExchangeFees.AutoSize = true;
            this.tpnlExchangeFees.ColumnCount = 2;
            this.tpnlExchangeFees.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlExchangeFees.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlExchangeFees.Controls.Add(this.swLabel8, 0, 0);
            this.tpnlExchangeFees.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlExchangeFees.Location = new System.Drawing.Point(264, 0);
            this.tpnlExchangeFees.Margin = new System.Windows.Forms.Padding(0);
            this.tpnlExchangeFees.MaximumSize = new System.Drawing.Size(275, 0);
            this.tpnlExchangeFees.Name = "tpnlExchangeFees";
            this.tpnlExchangeFees.RowCount = 4;
            this.tpnlExchangeFees.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tpnlExchangeFees.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlExchangeFees.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tpnlExchangeFees.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tpnlExchangeFees.Size = new System.Drawing.Size(265, 70);
            this.tpnlExchangeFees.TabIndex = 10;
            // 
            // swLabel8
            // 
            this.tpnlExchangeFees.SetColumnSpan(this.swLabel8, 2);
            this.swLabel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swLabel8.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
            this.swLabel8.HideInPrivacyMode = false;
            this.swLabel8.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.swLabel8.Location = new System.Drawing.Point(3, 0);
            this.swLabel8.Name = "swLabel8";
            this.swLabel8.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.swLabel8.PrivacyModeReplacementText = "***";
            this.swLabel8.Size = new System.Drawing.Size(259, 30);
            this.swLabel8.TabIndex = 1;
            this.swLabel8.Text = "EXCHANGE FEES";
            this.swLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.swLabel8.WidgetLabelFontSize = 15F;
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip1.ToolTipTitle = "Algo Chart Info";
            // 
            // ucAlgoMetrics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlMetrics);
            this.Name = "ucAlgoMetrics";
            this.Size = new System.Drawing.Size(1082, 817);
            this.Load += new System.EventHandler(this.ucAlgoMetrics_Load);
            this.pnlGeneralChart.ResumeLayout(false);
            this.tpnlPerformance.ResumeLayout(false);
            this.pnlHistoricalAlgo.ResumeLayout(false);
            this.pnlHistoricalAlgo.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tpnlParameters.ResumeLayout(false);
            this.tpnlOrders.ResumeLayout(false);
            this.tpnlRunningTime.ResumeLayout(false);
            this.tpnlParticipation.ResumeLayout(false);
            this.pnlRightInfo.ResumeLayout(false);
            this.pnlRightInfo.PerformLayout();
            this.tpnlProgress.ResumeLayout(false);
            this.tpnlMetrics.ResumeLayout(false);
            this.pnlPriceChart.ResumeLayout(false);
            this.pnlPriceChart.PerformLayout();
            this.pnlPrices.ResumeLayout(false);
            this.pnlPrices.PerformLayout();
            this.tpnlAlgoExecution.ResumeLayout(false);
            this.tpnlAlgoExecution.PerformLayout();
            this.tpnlExchangeFees.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Sandwich.CustomControls.swLabel swLabel1;
        private System.Windows.Forms.TableLayoutPanel tpnlPerformance;
        private System.Windows.Forms.Timer timerMetrics;
        private Sandwich.PortfolioManager.Forms.Algos.Charting.TWAPAlgoChart twapAlgoChart1;
        private System.Windows.Forms.Panel pnlGeneralChart;
        private Sandwich.CustomControls.swLabel lblHistoricalAlgo1;
        private System.Windows.Forms.Panel pnlHistoricalAlgo;
        private Sandwich.CustomControls.swLabel lblHistoricalAlgo2;
        private Sandwich.CustomControls.swLabel lblHistoricalAlgo3;
        private Sandwich.CustomControls.swLabel swLabel6;
        private System.Windows.Forms.Panel panel2;
        private Sandwich.CustomControls.swLinkLabel llblLoadAccount;
        private System.Windows.Forms.Panel pnlRightInfo;
        private System.Windows.Forms.TableLayoutPanel tpnlParticipation;
        private Sandwich.CustomControls.swLabel swLabel2;
        private System.Windows.Forms.TableLayoutPanel tpnlRunningTime;
        private Sandwich.CustomControls.swLabel swLabel7;
        private System.Windows.Forms.TableLayoutPanel tpnlOrders;
        private Sandwich.CustomControls.swLabel swLabel4;
        private System.Windows.Forms.TableLayoutPanel tpnlParameters;
        private Sandwich.CustomControls.swLabel swLabel3;
        private System.Windows.Forms.TableLayoutPanel tpnlPrices;
        private Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart generalAlgoChart1;
        private System.Windows.Forms.TableLayoutPanel tpnlMetrics;
        private System.Windows.Forms.TableLayoutPanel tpnlAlgoExecution;
        private System.Windows.Forms.Panel pnlPriceChart;
        private System.Windows.Forms.TableLayoutPanel tpnlProgress;
        private Sandwich.CustomControls.swLabel swLabel5;
        private System.Windows.Forms.TableLayoutPanel tpnlExchangeFees;
        private Sandwich.CustomControls.swLabel swLabel8;
        private System.Windows.Forms.Panel pnlPrices;
        private Sandwich.CustomControls.swLabel lblInfoChart;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
