namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucQuickTrading
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucQuickTrading));
            this.tpnlTradeButtons = new System.Windows.Forms.TableLayoutPanel();
            this.btnOfferBid = new ucQuickTrading.swQuickTradeButton();
            this.btnMarketSell = new ucQuickTrading.swQuickTradeButton();
            this.btnTakeBidMinusCustom = new ucQuickTrading.swQuickTradeButton();
            this.btnOfferAskMinus1 = new ucQuickTrading.swQuickTradeButton();
            this.btnOfferAskPlus1 = new ucQuickTrading.swQuickTradeButton();
            this.btnMarketBuy = new ucQuickTrading.swQuickTradeButton();
            this.lblBuy = new Sandwich.CustomControls.swLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSettings = new Sandwich.CustomControls.swButton();
            this.lblSell = new Sandwich.CustomControls.swLabel();
            this.btnTakeAskPlus1 = new ucQuickTrading.swQuickTradeButton();
            this.btnTakeAskPlusCustom = new ucQuickTrading.swQuickTradeButton();
            this.btnTakeAsk = new ucQuickTrading.swQuickTradeButton();
            this.btnOfferBidMinus1 = new ucQuickTrading.swQuickTradeButton();
            this.btnOfferBidPlus1 = new ucQuickTrading.swQuickTradeButton();
            this.btnTakeBid = new ucQuickTrading.swQuickTradeButton();
            this.btnOfferAsk = new ucQuickTrading.swQuickTradeButton();
            this.btnTakeBidMinus1 = new ucQuickTrading.swQuickTradeButton();
            this.tpnlOpenClose = new System.Windows.Forms.TableLayoutPanel();
            this.rbtnClose = new Sandwich.CustomControls.swRadioButton();
            this.rbtnOpen = new Sandwich.CustomControls.swRadioButton();
            this.tpnlTradeButtons.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tpnlOpenClose.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlTradeButtons
            // 
            this.tpnlTradeButtons.ColumnCount = 4;
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlTradeButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 46F));
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBid, 0, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnMarketSell, 2, 3);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBidMinusCustom, 3, 2);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAskMinus1, 3, 5);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAskPlus1, 3, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnMarketBuy, 0, 3);
            this.tpnlTradeButtons.Controls.Add(this.lblBuy, 0, 0);
            this.tpnlTradeButtons.Controls.Add(this.panel1, 2, 0);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAskPlus1, 1, 2);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAskPlusCustom, 1, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeAsk, 0, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBidMinus1, 1, 5);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferBidPlus1, 1, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBid, 2, 1);
            this.tpnlTradeButtons.Controls.Add(this.btnOfferAsk, 2, 4);
            this.tpnlTradeButtons.Controls.Add(this.btnTakeBidMinus1, 3, 1);
            this.tpnlTradeButtons.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTradeButtons.Location = new System.Drawing.Point(0, 25);
            this.tpnlTradeButtons.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlTradeButtons.Name = "tpnlTradeButtons";
            this.tpnlTradeButtons.Padding = new System.Windows.Forms.Padding(20, 1, 20, 1);
            this.tpnlTradeButtons.RowCount = 8;
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this.tpnlTradeButtons.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tpnlTradeButtons.Size = new System.Drawing.Size(350, 284);
            this.tpnlTradeButtons.TabIndex = 1;
            // 
            // btnOfferBid
            // 
            this.btnOfferBid.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBid.FlatAppearance.BorderSize = 0;
            this.btnOfferBid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferBid.ForeColor = System.Drawing.Color.White;
            this.btnOfferBid.Increment = 0;
            this.btnOfferBid.IsBid = true;
            this.btnOfferBid.Location = new System.Drawing.Point(27, 181);
            this.btnOfferBid.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnOfferBid.Name = "btnOfferBid";
            this.btnOfferBid.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferBid.PostOnly = true;
            this.tpnlTradeButtons.SetRowSpan(this.btnOfferBid, 2);
            this.btnOfferBid.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnOfferBid.Size = new System.Drawing.Size(100, 90);
            this.btnOfferBid.TabIndex = 10;
            this.btnOfferBid.Text = "Place Bid";
            this.btnOfferBid.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferBid.UseVisualStyleBackColor = false;
            this.btnOfferBid.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnMarketSell
            // 
            this.btnMarketSell.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnMarketSell.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.tpnlTradeButtons.SetColumnSpan(this.btnMarketSell, 2);
            this.btnMarketSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMarketSell.FlatAppearance.BorderSize = 0;
            this.btnMarketSell.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMarketSell.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnMarketSell.ForeColor = System.Drawing.Color.White;
            this.btnMarketSell.Increment = 0;
            this.btnMarketSell.IsBid = false;
            this.btnMarketSell.Location = new System.Drawing.Point(182, 131);
            this.btnMarketSell.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.btnMarketSell.Name = "btnMarketSell";
            this.btnMarketSell.OrderType = MITEVEX.Models.EngineModels.OrderType.Market;
            this.btnMarketSell.PostOnly = false;
            this.btnMarketSell.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnMarketSell.Size = new System.Drawing.Size(141, 40);
            this.btnMarketSell.TabIndex = 9;
            this.btnMarketSell.Text = "Market";
            this.btnMarketSell.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnMarketSell.UseVisualStyleBackColor = false;
            this.btnMarketSell.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBidMinusCustom
            // 
            this.btnTakeBidMinusCustom.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBidMinusCustom.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBidMinusCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBidMinusCustom.FlatAppearance.BorderSize = 0;
            this.btnTakeBidMinusCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBidMinusCustom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeBidMinusCustom.ForeColor = System.Drawing.Color.White;
            this.btnTakeBidMinusCustom.Increment = -5;
            this.btnTakeBidMinusCustom.IsBid = true;
            this.btnTakeBidMinusCustom.Location = new System.Drawing.Point(286, 78);
            this.btnTakeBidMinusCustom.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnTakeBidMinusCustom.Name = "btnTakeBidMinusCustom";
            this.btnTakeBidMinusCustom.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeBidMinusCustom.PostOnly = false;
            this.btnTakeBidMinusCustom.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnTakeBidMinusCustom.Size = new System.Drawing.Size(37, 43);
            this.btnTakeBidMinusCustom.TabIndex = 20;
            this.btnTakeBidMinusCustom.Text = "-5";
            this.btnTakeBidMinusCustom.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeBidMinusCustom.UseVisualStyleBackColor = false;
            this.btnTakeBidMinusCustom.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAskMinus1
            // 
            this.btnOfferAskMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAskMinus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAskMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAskMinus1.FlatAppearance.BorderSize = 0;
            this.btnOfferAskMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAskMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferAskMinus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferAskMinus1.Increment = -1;
            this.btnOfferAskMinus1.IsBid = false;
            this.btnOfferAskMinus1.Location = new System.Drawing.Point(286, 228);
            this.btnOfferAskMinus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnOfferAskMinus1.Name = "btnOfferAskMinus1";
            this.btnOfferAskMinus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferAskMinus1.PostOnly = true;
            this.btnOfferAskMinus1.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnOfferAskMinus1.Size = new System.Drawing.Size(37, 43);
            this.btnOfferAskMinus1.TabIndex = 18;
            this.btnOfferAskMinus1.Text = "-1";
            this.btnOfferAskMinus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferAskMinus1.UseVisualStyleBackColor = false;
            this.btnOfferAskMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAskPlus1
            // 
            this.btnOfferAskPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAskPlus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAskPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAskPlus1.FlatAppearance.BorderSize = 0;
            this.btnOfferAskPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAskPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferAskPlus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferAskPlus1.Increment = 1;
            this.btnOfferAskPlus1.IsBid = false;
            this.btnOfferAskPlus1.Location = new System.Drawing.Point(286, 181);
            this.btnOfferAskPlus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnOfferAskPlus1.Name = "btnOfferAskPlus1";
            this.btnOfferAskPlus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferAskPlus1.PostOnly = true;
            this.btnOfferAskPlus1.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnOfferAskPlus1.Size = new System.Drawing.Size(37, 43);
            this.btnOfferAskPlus1.TabIndex = 13;
            this.btnOfferAskPlus1.Text = "+1";
            this.btnOfferAskPlus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferAskPlus1.UseVisualStyleBackColor = false;
            this.btnOfferAskPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnMarketBuy
            // 
            this.btnMarketBuy.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.tpnlTradeButtons.SetColumnSpan(this.btnMarketBuy, 2);
            this.btnMarketBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnMarketBuy.FlatAppearance.BorderSize = 0;
            this.btnMarketBuy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMarketBuy.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnMarketBuy.ForeColor = System.Drawing.Color.White;
            this.btnMarketBuy.Increment = 0;
            this.btnMarketBuy.IsBid = false;
            this.btnMarketBuy.Location = new System.Drawing.Point(27, 131);
            this.btnMarketBuy.Margin = new System.Windows.Forms.Padding(7, 5, 7, 5);
            this.btnMarketBuy.Name = "btnMarketBuy";
            this.btnMarketBuy.OrderType = MITEVEX.Models.EngineModels.OrderType.Market;
            this.btnMarketBuy.PostOnly = false;
            this.btnMarketBuy.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnMarketBuy.Size = new System.Drawing.Size(141, 40);
            this.btnMarketBuy.TabIndex = 8;
            this.btnMarketBuy.Text = "Market";
            this.btnMarketBuy.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnMarketBuy.UseVisualStyleBackColor = false;
            this.btnMarketBuy.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // lblBuy
            // 
            this.tpnlTradeButtons.SetColumnSpan(this.lblBuy, 2);
            this.lblBuy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblBuy.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblBuy.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblBuy.HideInPrivacyMode = false;
            this.lblBuy.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblBuy.Location = new System.Drawing.Point(24, 1);
            this.lblBuy.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblBuy.Name = "lblBuy";
            this.lblBuy.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblBuy.PrivacyModeReplacementText = "***";
            this.lblBuy.Size = new System.Drawing.Size(147, 25);
            this.lblBuy.TabIndex = 0;
            this.lblBuy.Text = "Buy";
            this.lblBuy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBuy.WidgetLabelFontSize = 15F;
            // 
            // panel1
            // 
            this.tpnlTradeButtons.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this.btnSettings);
            this.panel1.Controls.Add(this.lblSell);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(175, 1);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
            this.panel1.Size = new System.Drawing.Size(155, 25);
            this.panel1.TabIndex = 16;
            // 
            // btnSettings
            // 
            this.btnSettings.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.btnSettings.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnSettings.Image = (System.Drawing.Image)resources.GetObject("btnSettings.Image");
            this.btnSettings.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnSettings.ImageDisabled");
            this.btnSettings.Location = new System.Drawing.Point(128, 0);
            this.btnSettings.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ShowBorder = false;
            this.btnSettings.Size = new System.Drawing.Size(20, 25);
            this.btnSettings.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            this.btnSettings.TabIndex = 2;
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // lblSell
            // 
            this.lblSell.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSell.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
            this.lblSell.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblSell.HideInPrivacyMode = false;
            this.lblSell.LabelType = Sandwich.CustomControls.swLabel.Type.DMATitle;
            this.lblSell.Location = new System.Drawing.Point(0, 0);
            this.lblSell.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblSell.Name = "lblSell";
            this.lblSell.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblSell.PrivacyModeReplacementText = "***";
            this.lblSell.Size = new System.Drawing.Size(148, 25);
            this.lblSell.TabIndex = 1;
            this.lblSell.Text = "Sell";
            this.lblSell.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSell.WidgetLabelFontSize = 15F;
            // 
            // btnTakeAskPlus1
            // 
            this.btnTakeAskPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAskPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAskPlus1.FlatAppearance.BorderSize = 0;
            this.btnTakeAskPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAskPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeAskPlus1.ForeColor = System.Drawing.Color.White;
            this.btnTakeAskPlus1.Increment = 1;
            this.btnTakeAskPlus1.IsBid = false;
            this.btnTakeAskPlus1.Location = new System.Drawing.Point(131, 78);
            this.btnTakeAskPlus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnTakeAskPlus1.Name = "btnTakeAskPlus1";
            this.btnTakeAskPlus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeAskPlus1.PostOnly = false;
            this.btnTakeAskPlus1.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnTakeAskPlus1.Size = new System.Drawing.Size(37, 43);
            this.btnTakeAskPlus1.TabIndex = 12;
            this.btnTakeAskPlus1.Text = "+1";
            this.btnTakeAskPlus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeAskPlus1.UseVisualStyleBackColor = false;
            this.btnTakeAskPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeAskPlusCustom
            // 
            this.btnTakeAskPlusCustom.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAskPlusCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAskPlusCustom.FlatAppearance.BorderSize = 0;
            this.btnTakeAskPlusCustom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAskPlusCustom.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeAskPlusCustom.ForeColor = System.Drawing.Color.White;
            this.btnTakeAskPlusCustom.Increment = 5;
            this.btnTakeAskPlusCustom.IsBid = false;
            this.btnTakeAskPlusCustom.Location = new System.Drawing.Point(131, 31);
            this.btnTakeAskPlusCustom.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnTakeAskPlusCustom.Name = "btnTakeAskPlusCustom";
            this.btnTakeAskPlusCustom.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeAskPlusCustom.PostOnly = false;
            this.btnTakeAskPlusCustom.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnTakeAskPlusCustom.Size = new System.Drawing.Size(37, 43);
            this.btnTakeAskPlusCustom.TabIndex = 17;
            this.btnTakeAskPlusCustom.Text = "+5";
            this.btnTakeAskPlusCustom.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeAskPlusCustom.UseVisualStyleBackColor = false;
            this.btnTakeAskPlusCustom.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeAsk
            // 
            this.btnTakeAsk.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeAsk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeAsk.FlatAppearance.BorderSize = 0;
            this.btnTakeAsk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeAsk.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeAsk.ForeColor = System.Drawing.Color.White;
            this.btnTakeAsk.Increment = 0;
            this.btnTakeAsk.IsBid = false;
            this.btnTakeAsk.Location = new System.Drawing.Point(27, 31);
            this.btnTakeAsk.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnTakeAsk.Name = "btnTakeAsk";
            this.btnTakeAsk.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeAsk.PostOnly = false;
            this.tpnlTradeButtons.SetRowSpan(this.btnTakeAsk, 2);
            this.btnTakeAsk.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnTakeAsk.Size = new System.Drawing.Size(100, 90);
            this.btnTakeAsk.TabIndex = 5;
            this.btnTakeAsk.Text = "Lift Offer";
            this.btnTakeAsk.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeAsk.UseVisualStyleBackColor = false;
            this.btnTakeAsk.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferBidMinus1
            // 
            this.btnOfferBidMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBidMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBidMinus1.FlatAppearance.BorderSize = 0;
            this.btnOfferBidMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBidMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferBidMinus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferBidMinus1.Increment = -1;
            this.btnOfferBidMinus1.IsBid = true;
            this.btnOfferBidMinus1.Location = new System.Drawing.Point(131, 228);
            this.btnOfferBidMinus1.Margin = new System.Windows.Forms.Padding(2, 2, 7, 5);
            this.btnOfferBidMinus1.Name = "btnOfferBidMinus1";
            this.btnOfferBidMinus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferBidMinus1.PostOnly = true;
            this.btnOfferBidMinus1.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnOfferBidMinus1.Size = new System.Drawing.Size(37, 43);
            this.btnOfferBidMinus1.TabIndex = 14;
            this.btnOfferBidMinus1.Text = " -1";
            this.btnOfferBidMinus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferBidMinus1.UseVisualStyleBackColor = false;
            this.btnOfferBidMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferBidPlus1
            // 
            this.btnOfferBidPlus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferBidPlus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferBidPlus1.FlatAppearance.BorderSize = 0;
            this.btnOfferBidPlus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferBidPlus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferBidPlus1.ForeColor = System.Drawing.Color.White;
            this.btnOfferBidPlus1.Increment = 1;
            this.btnOfferBidPlus1.IsBid = true;
            this.btnOfferBidPlus1.Location = new System.Drawing.Point(131, 181);
            this.btnOfferBidPlus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnOfferBidPlus1.Name = "btnOfferBidPlus1";
            this.btnOfferBidPlus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferBidPlus1.PostOnly = true;
            this.btnOfferBidPlus1.Side = MITEVEX.Models.EngineModels.OrderSide.Buy;
            this.btnOfferBidPlus1.Size = new System.Drawing.Size(37, 43);
            this.btnOfferBidPlus1.TabIndex = 19;
            this.btnOfferBidPlus1.Text = "+1";
            this.btnOfferBidPlus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferBidPlus1.UseVisualStyleBackColor = false;
            this.btnOfferBidPlus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBid
            // 
            this.btnTakeBid.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBid.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBid.FlatAppearance.BorderSize = 0;
            this.btnTakeBid.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBid.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeBid.ForeColor = System.Drawing.Color.White;
            this.btnTakeBid.Increment = 0;
            this.btnTakeBid.IsBid = true;
            this.btnTakeBid.Location = new System.Drawing.Point(182, 31);
            this.btnTakeBid.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnTakeBid.Name = "btnTakeBid";
            this.btnTakeBid.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeBid.PostOnly = false;
            this.tpnlTradeButtons.SetRowSpan(this.btnTakeBid, 2);
            this.btnTakeBid.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnTakeBid.Size = new System.Drawing.Size(100, 90);
            this.btnTakeBid.TabIndex = 11;
            this.btnTakeBid.Text = "Hit Bid";
            this.btnTakeBid.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeBid.UseVisualStyleBackColor = false;
            this.btnTakeBid.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnOfferAsk
            // 
            this.btnOfferAsk.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnOfferAsk.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnOfferAsk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOfferAsk.FlatAppearance.BorderSize = 0;
            this.btnOfferAsk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOfferAsk.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnOfferAsk.ForeColor = System.Drawing.Color.White;
            this.btnOfferAsk.Increment = 0;
            this.btnOfferAsk.IsBid = false;
            this.btnOfferAsk.Location = new System.Drawing.Point(182, 181);
            this.btnOfferAsk.Margin = new System.Windows.Forms.Padding(7, 5, 2, 5);
            this.btnOfferAsk.Name = "btnOfferAsk";
            this.btnOfferAsk.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnOfferAsk.PostOnly = true;
            this.tpnlTradeButtons.SetRowSpan(this.btnOfferAsk, 2);
            this.btnOfferAsk.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnOfferAsk.Size = new System.Drawing.Size(100, 90);
            this.btnOfferAsk.TabIndex = 7;
            this.btnOfferAsk.Text = "Place Offer";
            this.btnOfferAsk.TIF = MITEVEX.Models.EngineModels.TimeInForce.DAY;
            this.btnOfferAsk.UseVisualStyleBackColor = false;
            this.btnOfferAsk.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // btnTakeBidMinus1
            // 
            this.btnTakeBidMinus1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.btnTakeBidMinus1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnTakeBidMinus1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnTakeBidMinus1.FlatAppearance.BorderSize = 0;
            this.btnTakeBidMinus1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTakeBidMinus1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.btnTakeBidMinus1.ForeColor = System.Drawing.Color.White;
            this.btnTakeBidMinus1.Increment = -1;
            this.btnTakeBidMinus1.IsBid = true;
            this.btnTakeBidMinus1.Location = new System.Drawing.Point(286, 31);
            this.btnTakeBidMinus1.Margin = new System.Windows.Forms.Padding(2, 5, 7, 2);
            this.btnTakeBidMinus1.Name = "btnTakeBidMinus1";
            this.btnTakeBidMinus1.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
            this.btnTakeBidMinus1.PostOnly = false;
            this.btnTakeBidMinus1.Side = MITEVEX.Models.EngineModels.OrderSide.Sell;
            this.btnTakeBidMinus1.Size = new System.Drawing.Size(37, 43);
            this.btnTakeBidMinus1.TabIndex = 15;
            this.btnTakeBidMinus1.Text = "-1";
            this.btnTakeBidMinus1.TIF = MITEVEX.Models.EngineModels.TimeInForce.IOC;
            this.btnTakeBidMinus1.UseVisualStyleBackColor = false;
            this.btnTakeBidMinus1.Click += new System.EventHandler(this.btnTrade_Click);
            // 
            // tpnlOpenClose
            // 
            this.tpnlOpenClose.ColumnCount = 2;
            this.tpnlOpenClose.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.Controls.Add(this.rbtnClose, 1, 0);
            this.tpnlOpenClose.Controls.Add(this.rbtnOpen, 0, 0);
            this.tpnlOpenClose.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlOpenClose.Location = new System.Drawing.Point(0, 0);
            this.tpnlOpenClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.tpnlOpenClose.Name = "tpnlOpenClose";
            this.tpnlOpenClose.Padding = new System.Windows.Forms.Padding(24, 0, 24, 10);
            this.tpnlOpenClose.RowCount = 1;
            this.tpnlOpenClose.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tpnlOpenClose.Size = new System.Drawing.Size(350, 25);
            this.tpnlOpenClose.TabIndex = 9;
            this.tpnlOpenClose.Visible = false;
            // 
            // rbtnClose
            // 
            this.rbtnClose.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnClose.AutoSize = true;
            this.rbtnClose.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnClose.FontBold = false;
            this.rbtnClose.FontSize = 9F;
            this.rbtnClose.HoverColor = null;
            this.rbtnClose.Location = new System.Drawing.Point(179, 3);
            this.rbtnClose.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnClose.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnClose.Name = "rbtnClose";
            this.rbtnClose.OverrideTheme = true;
            this.rbtnClose.Size = new System.Drawing.Size(143, 21);
            this.rbtnClose.SlectionLineSide = null;
            this.rbtnClose.TabIndex = 1;
            this.rbtnClose.Text = "Close";
            this.rbtnClose.UseVisualStyleBackColor = true;
            this.rbtnClose.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckChanged);
            // 
            // rbtnOpen
            // 
            this.rbtnOpen.Appearance = System.Windows.Forms.Appearance.Button;
            this.rbtnOpen.AutoSize = true;
            this.rbtnOpen.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            this.rbtnOpen.Checked = true;
            this.rbtnOpen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rbtnOpen.FontBold = false;
            this.rbtnOpen.FontSize = 9F;
            this.rbtnOpen.HoverColor = null;
            this.rbtnOpen.Location = new System.Drawing.Point(28, 3);
            this.rbtnOpen.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rbtnOpen.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnOpen.Name = "rbtnOpen";
            this.rbtnOpen.OverrideTheme = true;
            this.rbtnOpen.Size = new System.Drawing.Size(143, 21);
            this.rbtnOpen.SlectionLineSide = null;
            this.rbtnOpen.TabIndex = 0;
            this.rbtnOpen.TabStop = true;
            this.rbtnOpen.Text = "Open";
            this.rbtnOpen.UseVisualStyleBackColor = true;
            this.rbtnOpen.CheckedChanged += new System.EventHandler(this.rbtnHedge_CheckChanged);
            // 
            // ucQuickTrading
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tpnlTradeButtons);
            this.Controls.Add(this.tpnlOpenClose);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucQuickTrading";
            this.Size = new System.Drawing.Size(350, 309);
            this.tpnlTradeButtons.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tpnlOpenClose.ResumeLayout(false);
            this.tpnlOpenClose.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tpnlOpenClose;
        private System.Windows.Forms.TableLayoutPanel tpnlTradeButtons;
        private ucQuickTrading.swQuickTradeButton btnTakeBid;
        private ucQuickTrading.swQuickTradeButton btnOfferBid;
        private ucQuickTrading.swQuickTradeButton btnMarketSell;
        private ucQuickTrading.swQuickTradeButton btnMarketBuy;
        private ucQuickTrading.swQuickTradeButton btnOfferAsk;
        private ucQuickTrading.swQuickTradeButton btnTakeAsk;
        private Sandwich.CustomControls.swLabel lblBuy;
        private ucQuickTrading.swQuickTradeButton btnTakeAskPlus1;
        private ucQuickTrading.swQuickTradeButton btnOfferAskPlus1;
        private ucQuickTrading.swQuickTradeButton btnOfferBidMinus1;
        private ucQuickTrading.swQuickTradeButton btnTakeBidMinus1;
        private System.Windows.Forms.Panel panel1;
        private Sandwich.CustomControls.swLabel lblSell;
        private ucQuickTrading.swQuickTradeButton btnTakeAskPlusCustom;
        private ucQuickTrading.swQuickTradeButton btnOfferAskMinus1;
        private ucQuickTrading.swQuickTradeButton btnOfferBidPlus1;
        private ucQuickTrading.swQuickTradeButton btnTakeBidMinusCustom;
        private Sandwich.CustomControls.swRadioButton rbtnClose;
        private Sandwich.CustomControls.swRadioButton rbtnOpen;
        private Sandwich.CustomControls.swButton btnSettings;
    }
}
