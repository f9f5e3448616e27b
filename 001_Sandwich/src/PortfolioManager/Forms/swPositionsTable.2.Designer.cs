using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class swPositionsTable : System.Windows.Forms.UserControl, Sandwich.CustomControls.AdvancedDataGridView.IswTable
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(swPositionsTable));
            this.cms_Main = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmi_ClosePosition = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_ChartCandlesticks = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_ChartTradeSymbol = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_OpenOrders = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_TradeSymbolOrderHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmi_MouseOverWidth = new System.Windows.Forms.ToolStripMenuItem();
            this._StatusStrip = new System.Windows.Forms.StatusStrip();
            this._tssl_Label = new System.Windows.Forms.ToolStripStatusLabel();
            this._tss_StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._dgv = new Sandwich.CustomControls.AdvancedDataGridView.swAdvancedDataGridView();
            this.cms_Main.SuspendLayout();
            this._StatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // cms_Main
            // 
            this.cms_Main.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cms_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmi_ClosePosition,
            this.tsmi_ChartCandlesticks,
            this.tsmi_ChartTradeSymbol,
            this.tsmi_OpenOrders,
            this.tsmi_TradeSymbolOrderHistory,
            this.tsmi_MouseOverWidth});
            this.cms_Main.Name = "cms_Main";
            this.cms_Main.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_Main.Size = new System.Drawing.Size(272, 156);
            this.cms_Main.Closing += new System.Windows.Forms.ToolStripDropDownClosingEventHandler(this.cms_Main_Closing);
            this.cms_Main.Opening += new System.ComponentModel.CancelEventHandler(this.cms_Main_Opening);
            // 
            // tsmi_ClosePosition
            // 
            this.tsmi_ClosePosition.Name = "tsmi_ClosePosition";
            this.tsmi_ClosePosition.Size = new System.Drawing.Size(271, 24);
            this.tsmi_ClosePosition.Text = "Close Position";
            this.tsmi_ClosePosition.Click += new System.EventHandler(this.CloseOrder_Click);
            // 
            // tsmi_ChartCandlesticks
            // 
            this.tsmi_ChartCandlesticks.Name = "tsmi_ChartCandlesticks";
            this.tsmi_ChartCandlesticks.Size = new System.Drawing.Size(271, 24);
            this.tsmi_ChartCandlesticks.Text = "Chart Candlesticks";
            this.tsmi_ChartCandlesticks.Click += new System.EventHandler(this.AddCandlestickChart_Click);
            // 
            // tsmi_ChartTradeSymbol
            // 
            this.tsmi_ChartTradeSymbol.Name = "tsmi_ChartTradeSymbol";
            this.tsmi_ChartTradeSymbol.Size = new System.Drawing.Size(271, 24);
            this.tsmi_ChartTradeSymbol.Text = "Chart using Twelve Data";
            this.tsmi_ChartTradeSymbol.Click += new System.EventHandler(this.AdvancedChart_Click);
            // 
            // tsmi_OpenOrders
            // 
            this.tsmi_OpenOrders.Name = "tsmi_OpenOrders";
            this.tsmi_OpenOrders.Size = new System.Drawing.Size(271, 24);
            this.tsmi_OpenOrders.Text = "View Open Orders";
            this.tsmi_OpenOrders.Click += new System.EventHandler(this.OpenOrders_Click);
            // 
            // tsmi_TradeSymbolOrderHistory
            // 
            this.tsmi_TradeSymbolOrderHistory.Name = "tsmi_TradeSymbolOrderHistory";
            this.tsmi_TradeSymbolOrderHistory.Size = new System.Drawing.Size(271, 24);
            this.tsmi_TradeSymbolOrderHistory.Text = "View Order History For Symbol";
            this.tsmi_TradeSymbolOrderHistory.Click += new System.EventHandler(this.TradeSymbolOrderHistory_Click);
            // 
            // tsmi_MouseOverWidth
            // 
            this.tsmi_MouseOverWidth.Name = "tsmi_MouseOverWidth";
            this.tsmi_MouseOverWidth.Size = new System.Drawing.Size(271, 24);
            this.tsmi_MouseOverWidth.Text = "Toggle Inspect Column Mouse Over";
            this.tsmi_MouseOverWidth.Click += new System.EventHandler(this.tsmi_MouseOverWidth_Click);
            // 
            // _StatusStrip
            // 
            this._StatusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tssl_Label,
            this._tss_StatusLabel});
            this._StatusStrip.Location = new System.Drawing.Point(0, 374);
            this._StatusStrip.Name = "_StatusStrip";
            this._StatusStrip.Padding = new System.Windows.Forms.Padding(1, 0, 13, 0);
            this._StatusStrip.SizingGrip = false;
            this._StatusStrip.Size = new System.Drawing.Size(640, 26);
            this._StatusStrip.TabIndex = 19;
            // 
            // _tssl_Label
            // 
            this._tssl_Label.AutoToolTip = true;
            this._tssl_Label.Margin = new System.Windows.Forms.Padding(0);
            this._tssl_Label.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this._tssl_Label.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._tssl_Label.Text = "Ready";
            this._tssl_Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._tssl_Label.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this._tssl_Label.ToolTipText = "Ready";
            // 
            // _tss_StatusLabel
            // 
            this._tss_StatusLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this._tss_StatusLabel.AutoSize = false;
            this._tss_StatusLabel.BackColor = System.Drawing.Color.WhiteSmoke;
            this._tss_StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tss_StatusLabel.ForeColor = System.Drawing.Color.Black;
            this._tss_StatusLabel.Image = ((System.Drawing.Image)(resources.GetObject("_tss_StatusLabel.Image")));
            this._tss_StatusLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._tss_StatusLabel.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this._tss_StatusLabel.Name = "_tss_StatusLabel";
            this._tss_StatusLabel.Size = new System.Drawing.Size(25, 20);
            this._tss_StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _dgv
            // 
            this._dgv.ActivityBar = Sandwich.CustomControls.AdvancedDataGridView.ActivityBar.LineIndicators;
            this._dgv.AddFiltersToBindingSource = true;
            this._dgv.AllowAutoGroupRows = true;
            this._dgv.AllowDrop = true;
            this._dgv.AllowUserToAddRows = false;
            this._dgv.AllowUserToDeleteRows = false;
            this._dgv.AllowUserToResizeColumns = true;
            this._dgv.AllowUserToResizeRows = false;
            this._dgv.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
            this._dgv.AutoGenerateColumns = false;
            this._dgv.AutoSaveBookmarksTimeOutMS = 2000;
            this._dgv.AutoSizeColumns = false;
            this._dgv.AutoSizeRows = true;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this._dgv.AutoSortGroupRowsByColumn = ((System.Collections.Generic.List<Sandwich.CustomControls.AdvancedDataGridView.SortedColumn>)(resources.GetObject("_dgv.AutoSortGroupRowsByColumn")));
            this._dgv.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this._dgv.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._dgv.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.Raised;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._dgv.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this._dgv.ContextMenuStrip = this.cms_Main;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._dgv.DefaultCellStyle = dataGridViewCellStyle7;
            this._dgv.DiscreetSortedColumns = true;
            this._dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dgv.DragDropAffects = Sandwich.CustomControls.AdvancedDataGridView.DragDropAffects.View;
            this._dgv.GroupBindingSourceFilterStringEngine = null;
            this._dgv.GroupByEnabled = true;
            this._dgv.GroupRowsByColumns = null;
            this._dgv.GroupsManager.AlwaysShowGroupHeader = false;
            this._dgv.GroupsManager.RowHeight = 0;
            this._dgv.Location = new System.Drawing.Point(0, 0);
            this._dgv.MinimumColumnWidthsEnabled = false;
            this._dgv.Name = "_dgv";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Microsoft Sans Serif", 5.25F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._dgv.RowHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this._dgv.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this._dgv.RowHeaderTooltipRowSpan = 1;
            this._dgv.SelectedRowTextColour = System.Drawing.Color.Black;
            this._dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullColumnSelect;
            this._dgv.Size = new System.Drawing.Size(640, 374);
            this._dgv.SortByColumnNameOnly = false;
            this._dgv.SortDataBySelectedColumns = false;
            this._dgv.StatusBar = null;
            this._dgv.TabIndex = 20;
            // 
            // swPositionsTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dgv);
            this.Controls.Add(this._StatusStrip);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FontForResizer = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Name = "swPositionsTable";
            this.Size = new System.Drawing.Size(640, 400);
            this.cms_Main.ResumeLayout(false);
            this._StatusStrip.ResumeLayout(false);
            this._StatusStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0051:Remove unused private members", Justification = "<Pending>")]
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> _displayColumns = new List<DisplayColumn>();

            _displayColumns.Add(WithIconPrefix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExchangeName"), ColumnHeader = "Exchange", AllowGroupBy = true, ColumnIndex = 0, ColumnWidth = 94, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft }, "ExchangeName", Theming.ImageUtils.GetExchangeImage));
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExchangeSite"), ColumnHeader = "Site", IsVisible = false, AllowGroupBy = true, ColumnIndex = 1, ColumnWidth = 63, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("AccountName"), ColumnHeader = "Acc. Name", AllowGroupBy = true, ColumnIndex = 3, ColumnWidth = 140, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft });

            DisplayColumn symbolSWColumn = WithIconPrefix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("SymbolSW"), ColumnHeader = "Symbol", IsVisible = false, AllowGroupBy = true, ToolTipText = "A generalised symbol in Sandwhich that has consistency across instruments and exchanges", ColumnIndex = 2, ColumnWidth = 82, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft }, "BaseCurrency", Theming.ImageUtils.GetCoinImage);
            Affix tradeAffix = Affix.AddTextAffix(AffixType.Suffix, symbolSWColumn, DisplayColumnAffixType.Text, null, "Trade", false, null, nameof(DisplayPosition.TradeSymbol), false);
            tradeAffix.AllowUserToChangeVisibility = false;
            tradeAffix.CellMouseClickEvent += SymbolSWTradeAffix_CellMouseClickEvent;
            tradeAffix.OverrideIsVisible = ShowTradeSymbolSufix;
            tradeAffix.PlaceHolderSize = 35;
            _displayColumns.Add(symbolSWColumn);

            _displayColumns.Add(WithIconPrefix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("SymbolExchange"), ColumnHeader = "Symbol (Exch)", AllowGroupBy = true, ToolTipText = "The symbol of the instrument as reported by the exchange", ColumnIndex = 4, ColumnWidth = 119, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft }, "BaseCurrency", Theming.ImageUtils.GetCoinImage));
            _displayColumns.Add(WithBlankValue(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("InstrumentKind"), ColumnHeader = "Type", AllowGroupBy = true, ColumnIndex = 6, ColumnWidth = 71, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft }, MITEVEX.Models.EngineModels.InstrumentKind.None));
            _displayColumns.Add(WithBlankValue(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("PositionSide"), ColumnHeader = "Side", IsVisible = false, AllowGroupBy = true, ColumnIndex = 5, ColumnWidth = 65, ToolTipText = "Long / Short / Net", ConditionalCellStyle = LongShortGreenRed, ColumnAlignment = DataGridViewContentAlignment.MiddleLeft }, MITEVEX.Models.EngineModels.PositionSide.None));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("EntryQuantityInCurrentUserCurrency"), ColumnHeader = "Entry Value (User)", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnIndex = 8, ColumnWidth = 139, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, ToolTipText = "The value of the position quantity at entry [i.e. Qty (Exch)] in terms of the current value of the user defined currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("CurrentValueUserCurrency"), ColumnHeader = "Current Value (User)", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnIndex = 8, ColumnWidth = 139, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, ToolTipText = "The value of the position quantity currently [i.e. Qty (Exch)] in terms of the current value of the user defined currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UnrealisedPnLUserCurrency"), ColumnHeader = "UPnL (User)", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ColumnIndex = 11, ColumnWidth = 103 }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("EntryPriceQuoteCurrency"), ColumnHeader = "Entry Price", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, DisplayZeroValuesAsBlank = true, ColumnIndex = 9, ColumnWidth = 101 }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarkPriceQuoteCurrency"), ColumnHeader = "Mark Price", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnIndex = 10, ColumnWidth = 101 }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("LiquidationPriceQuoteCurrency"), ColumnHeader = "Liq Price", DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ConditionalCellStyle = LiquidationPriceColor, ColumnIndex = 12, ColumnWidth = 106 }, "QuoteCurrency"));
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginMode"), ColumnHeader = "Margin", AllowGroupBy = true, ToolTipText = "Margin Mode", ColumnIndex = 14, ColumnWidth = 80 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("Leverage"), ColumnHeader = "Leverage", ColumnAlignment = DataGridViewContentAlignment.MiddleRight, DefaultFormat = "N2", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 15, ColumnWidth = 93 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExpiryDateTime"), ColumnHeader = "Expiry", IsVisible = false, ColumnIndex = 16, ColumnWidth = 75 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("Delta"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Delta", IsVisible = false, DisplayZeroValuesAsBlank = true, ColumnIndex = 17, ColumnWidth = 71 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("BaseCurrency"), ColumnHeader = "Curr (Base)", IsVisible = false, AllowGroupBy = true, ToolTipText = "Base Currency", ColumnIndex = 18, ColumnWidth = 102 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("QuoteCurrency"), ColumnHeader = "Curr (Quote)", IsVisible = false, ToolTipText = "Quote Currency", ColumnIndex = 19, ColumnWidth = 111 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UserCurrency"), ColumnHeader = "Curr (User)", IsVisible = false, ToolTipText = "User Currency", ColumnIndex = 20, ColumnWidth = 101 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("SettlementCurrency"), ColumnHeader = "Curr (Settle)", IsVisible = false, AllowGroupBy = true, ToolTipText = "Settlement Currency", ColumnIndex = 21, ColumnWidth = 110 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("QuantityExchangeUnit"), ColumnHeader = "Qty (Exch) Unit", IsVisible = false, ToolTipText = "This is the unit in which Qty (Exch) is measured. It can be a Contract or Currency (e.g. BTC)", ColumnIndex = 22, ColumnWidth = 125 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("Multiplier"), ColumnHeader = "Cont. Multiplier", IsVisible = false, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ToolTipText = "The multiplier to be applied in the case where Qty (unit) is in terms of the number of contracts", DisplayZeroValuesAsBlank = true, ColumnIndex = 23, ColumnWidth = 127 });
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("QuantityExchange"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Qty (exch)", DefaultFormat = "N", ColumnFormatting_AllowUserToSetFormat = false, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, DisplayZeroValuesAsBlank = false, ColumnIndex = 7, ColumnWidth = 99, ToolTipText = "Quantity as reported by the Exchange" }, "QuantityExchangeUnit"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("EntryQuantityBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Qty (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, DisplayZeroValuesAsBlank = true, ColumnIndex = 24, ColumnWidth = 98, ToolTipText = "Entry Quantity in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("EntryQuantityQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Qty (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, DisplayZeroValuesAsBlank = true, ColumnIndex = 25, ColumnWidth = 98, ToolTipText = "Entry Quantity in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExposureBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Exposure (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, ColumnIndex = 26, ColumnWidth = 129, ToolTipText = "Effective Exposure to Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExposureQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Exposure (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, ColumnIndex = 27, ColumnWidth = 138, ToolTipText = "Effective Exposure to Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ExposureUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Exposure (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = LongShortGreenRed, ConditionalGroupRowCellStyle = LongShortGreenRed, ColumnIndex = 28, ColumnWidth = 138, ToolTipText = "Effective Exposure to User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("LastPriceQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Last Price", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 29, ColumnWidth = 94 }, "QuoteCurrency"));
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("LiquidationPercentageFromMark"), ColumnHeader = "% to Liquidation", ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnIndex = 13, ColumnWidth = 71, FormatCellValueText = FormatLiquidationPercentageText, ToolTipText = "Percentage difference of the Liquidation Price versus the Mark Price", DefaultFormat = "P0", ColumnFormatting_AllowUserToSetFormat = false });
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UnrealisedPnLBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "UPnL (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 30, ColumnWidth = 104, ToolTipText = "Unrealised Pnl in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UnrealisedPnLQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "UPnL (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 31, ColumnWidth = 113, ToolTipText = "Unrealised Pnl in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UnrealisedPnLSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "UPnL (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 32, ColumnWidth = 112, ToolTipText = "Unrealised Pnl in Settlement Currency" }, "SettlementCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("RealisedPnLBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "RPnL (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 33, ColumnWidth = 103, ToolTipText = "Realised Pnl in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("RealisedPnLQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "RPnL (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 34, ColumnWidth = 112, ToolTipText = "Realised Pnl in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("RealisedPnLUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "RPnL (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 35, ColumnWidth = 102, ToolTipText = "Realised Pnl in User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("RealisedPnLSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "RPnL (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 36, ColumnWidth = 111, ToolTipText = "Realised Pnl in Settlement Currency" }, "SettlementCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("TotalPnLBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "TPnl (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 37, ColumnWidth = 102, ToolTipText = "Total Pnl in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("TotalPnLQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "TPnl (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 38, ColumnWidth = 111, ToolTipText = "Total Pnl in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("TotalPnLUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "TPnl (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 39, ColumnWidth = 101, ToolTipText = "Total Pnl in User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("TotalPnLSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "TPnl (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, DisplayZeroValuesAsBlank = true, ColumnIndex = 40, ColumnWidth = 110, ToolTipText = "Total Pnl in Settlement Currency" }, "SettlementCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginInitialBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Init Margin (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 41, ColumnWidth = 139, ToolTipText = "Initial Margin in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginInitialQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Init Margin (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 42, ColumnWidth = 148, ToolTipText = "Initial Margin in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginInitialUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Init Margin (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 43, ColumnWidth = 138, ToolTipText = "Initial Margin in User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginInitialSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Init Margin (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 44, ColumnWidth = 147, ToolTipText = "Initial Margin in Settlement Currency" }, "SettlementCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginMaintenanceBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Maint Margin (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 45, ColumnWidth = 152, ToolTipText = "Maintenance Margin in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginMaintenanceQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Maint Margin (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 46, ColumnWidth = 161, ToolTipText = "Maintenance Margin in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginMaintenanceUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Maint Margin (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 47, ColumnWidth = 151, ToolTipText = "Maintenance Margin in User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginMaintenanceSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Maint Margin (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 48, ColumnWidth = 160, ToolTipText = "Maintenance Margin in Settlement Currency" }, "SettlementCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginTotalBaseCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Total Margin (Base)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 49, ColumnWidth = 147, ToolTipText = "Total Margin in Base Currency" }, "BaseCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginTotalQuoteCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Total Margin (Quote)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 50, ColumnWidth = 156, ToolTipText = "Total Margin in Quote Currency" }, "QuoteCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginTotalUserCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Total Margin (User)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 51, ColumnWidth = 146, ToolTipText = "Total Margin in User Currency" }, "UserCurrency"));
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("MarginTotalSettlementCurrency"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Total Margin (Settle)", IsVisible = false, DefaultFormat = "N8", ColumnFormatting_AllowUserToSetFormat = true, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnIndex = 52, ColumnWidth = 155, ToolTipText = "Total Margin in Settle Currency" }, "SettlementCurrency"));
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("UpdateDateTime"), ColumnHeader = "T-Stamp", IsVisible = false, HideOnGroupedRows = true, ColumnIndex = 53, ColumnWidth = 89 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ApiKeyUniqueId"), ColumnHeader = "ApiKeyUniqueId", ColumnIndex = 54, IsVisible = false, AllowUserToChangeVisibility = false });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("AbsoluteEntryQuantityInCurrentUserCurrency"), ColumnHeader = "AbsoluteEntryValueUserCurrency", ColumnIndex = 55, IsVisible = false, AllowUserToChangeVisibility = false });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("AbsoluteLiquidationPercentageFromMark"), ColumnHeader = "AbsoluteLiquidationPercentageFromMark", ColumnIndex = 56, IsVisible = false, AllowUserToChangeVisibility = false });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("BuySell"), ColumnHeader = "Buy/Sell", AllowGroupBy = true, ColumnIndex = 57, IsVisible = false, AllowUserToChangeVisibility = true, ConditionalCellStyle = BuySellStyle, ColumnWidth = 75 });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ROIExchange"), ColumnHeader = "ROI (Exchange)", ColumnAlignment = DataGridViewContentAlignment.MiddleRight, IsVisible = false, DefaultFormat = "P2", ColumnFormatting_AllowUserToSetFormat = true, ColumnIndex = 58, ColumnWidth = 155, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ToolTipText = "ROI Reported by Exchange" });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("ROMSW"), ColumnHeader = "Return on Margin (SW)", ColumnAlignment = DataGridViewContentAlignment.MiddleRight, IsVisible = false, DefaultFormat = "P2", ColumnFormatting_AllowUserToSetFormat = true, ColumnIndex = 59, ColumnWidth = 155, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ToolTipText = "Unrealized PnL / Total Position Margin" });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("RON"), ColumnAlignment = DataGridViewContentAlignment.MiddleRight, ColumnHeader = "Return on Notional", IsVisible = false, DefaultFormat = "P2", ColumnFormatting_AllowUserToSetFormat = true, ColumnIndex = 60, ColumnWidth = 155, ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen, ToolTipText = "Return on Notional = uPnL(Quote)/EntryQuantity(Quote)" });
            _displayColumns.Add(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("PercentageOfOpenInterest"), ColumnHeader = "% Open Interest", ColumnIndex = 61, ColumnWidth = 100, IsVisible = false, ColumnAlignment = DataGridViewContentAlignment.MiddleRight, DefaultFormat = "P2" });
            _displayColumns.Add(WithCurrencySuffix(new DisplayColumn { DataBoundProperty = typeof(DisplayPosition).GetProperty("InstrumentOpenInterest"), ColumnHeader = "Exchange Open Interest", ColumnIndex = 62, ColumnWidth = 150, IsVisible = false, ColumnFormatting_AllowUserToSetFormat = false, DefaultFormat = "N0", DisplayZeroValuesAsBlank = false, ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude, ColumnAlignment = DataGridViewContentAlignment.MiddleRight }, "QuantityExchangeUnit"));

            _dgv.SetDisplayColumns(_displayColumns);

            DisplayColumn WithIconPrefix(DisplayColumn column, string imageProperty, Func<object, Image> getImage)
            {
                Affix.AddImageAffix(AffixType.Prefix, column, DisplayColumnAffixType.Icon, typeof(DisplayPosition).GetProperty(imageProperty), true, getImage);
                return column;
            }

            DisplayColumn WithCurrencySuffix(DisplayColumn column, string currencyProperty)
            {
                Affix.AddTextAffix(AffixType.Suffix, column, DisplayColumnAffixType.Currency, typeof(DisplayPosition).GetProperty(currencyProperty), null, true, Sandwich.CustomControls.AdvancedDataGridView.CustomDataGridViewCommon.GetCurrencySuffixFontColour);
                return column;
            }

            DisplayColumn WithBlankValue(DisplayColumn column, object blankValue)
            {
                column.DisplayEnumValuesAsBlank.Add(blankValue);
                return column;
            }
        }

        #endregion
        private System.Windows.Forms.ContextMenuStrip cms_Main;
        private System.Windows.Forms.ToolStripMenuItem tsmi_ClosePosition;
        private System.Windows.Forms.ToolStripMenuItem tsmi_ChartCandlesticks;
        private System.Windows.Forms.ToolStripMenuItem tsmi_ChartTradeSymbol;
        private System.Windows.Forms.ToolStripMenuItem tsmi_OpenOrders;
        private System.Windows.Forms.ToolStripMenuItem tsmi_TradeSymbolOrderHistory;
        private System.Windows.Forms.StatusStrip _StatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _tssl_Label;
        private System.Windows.Forms.ToolStripStatusLabel _tss_StatusLabel;
        private Sandwich.CustomControls.AdvancedDataGridView.swAdvancedDataGridView _dgv;
        private System.Windows.Forms.ToolStripMenuItem tsmi_MouseOverWidth;
    }
}
