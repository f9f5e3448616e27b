/*
 * Shows the watch list as a grid of DisplayWatchListItem rows and keeps it in step with
 * WatchListDOM. When the DOM raises DisplayListUpdated, or the control becomes visible, an empty
 * token is queued on a buffer, and the buffer calls action, which copies the DOM's current display
 * list into the grid. SetupDisplayColumns fixes the columns and wires formatting callbacks and
 * click handlers. Those handlers open the instrument for trading on the main form, raise
 * InstrumentClicked or remove a favourite. A requested instrument selection is stored and
 * reapplied the first time the grid receives rows, and Load adds a hidden exchange filter and
 * subscribes to the DOM.
 */
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Models;
using Sandwich.Properties;
using Sandwich.Theming;
using Sandwich.Theming.ControlTheming;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Candles;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Satisfies IswTable by exposing the control itself as Table and the wrapped grid as DataGrid.
    /// All rows, columns, filters and context-menu items live in the wrapped grid.
    /// </summary>
    public class swWatchListTable : UserControl, IswTable
    {
        #region Fields

        /// <summary>
        /// Created before InitializeComponent runs, because the Name setter called from there
        /// writes to this grid.
        /// </summary>
        private swDataGridView<DisplayWatchListItem> _dgv;
        private Logger _logger;

        /// <summary>
        /// Its items carry no data, so each Enqueue only asks for another run of action. It also
        /// has to exist before InitializeComponent, because the Name setter renames it.
        /// </summary>
        private SWBuffer<EmptyBufferType> _buffer;

        /// <summary>
        /// Raised only by InstrumentClick, with the clicked row, and only for exchanges the user
        /// can trade on.
        /// </summary>
        public event EventHandler<DisplayWatchListItem> InstrumentClicked;

        /// <summary>
        /// Last value passed to SelectInstrumnet, which may be null. It is kept so the selection
        /// can be reapplied once the grid first has rows.
        /// </summary>
        private SWInstrument _selectedInstrumnet;

        /// <summary>
        /// Set once, the first time DataGridChanged reports non-empty data. Nothing here resets it,
        /// so the stored selection is reapplied at most once this way.
        /// </summary>
        private bool _initialDataHasBeenSet = false;
        /// <summary>
        /// True after one refresh has already run while the control was hidden. Later hidden
        /// refreshes are skipped until a visible pass clears it.
        /// </summary>
        private bool _dataCleared = false;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Read only when the buffer is created, so changing it afterwards does not affect the
        /// existing buffer.
        /// </summary>
        private int _millisecondDelayAfterEachProcess = 500;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Added to the grid's filters at Load as a hidden filter on the ExchangeName column with
        /// NoFilter, so it passes every row until some caller changes its operator.
        /// </summary>
        public FilterBy ExchangeFilter { get; } = new FilterBy();

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Order matters: the grid and the buffer must exist before InitializeComponent, because
        /// setting Name there goes through the Name property below and renames both.
        /// </summary>
        public swWatchListTable()
        {
            _dgv = new swDataGridView<DisplayWatchListItem>(this);

            _buffer = BufferManager.Instance.CreateLastItemBuffer(
                action,
                _millisecondDelayAfterEachProcess,
                "swWatchlistTableBuffer");

            // Lets a selection requested before any rows arrived be applied once data shows up.
            _dgv.DataGridChanged += _dgv_DataGridChanged; // Called when GUI is updated

            // Sets Name to "swWatchListTable". That names the grid
            // "swWatchListTable_UnderlyingGrid" and the buffer "swTable_swWatchListTable_Buffer",
            // and hooks up the Load and VisibleChanged handlers.
            InitializeComponent();

            _logger = Loggers.Instance.LoggerSync;

            SetupDisplayColumns();

            SetupToolStripMenuItems();
        }

        /// <summary>
        /// Runs each time the grid updates, but acts only on the first update that carries rows. It
        /// then reselects _selectedInstrumnet, because selecting before rows exist matches nothing.
        /// </summary>
        private void _dgv_DataGridChanged(object? sender, swDataGridEventArgs e)
        {
            if (e.Data.Any() && !_initialDataHasBeenSet)
            {
                _initialDataHasBeenSet = true;

                if (_selectedInstrumnet != null)
                {
                    SelectInstrumnet(_selectedInstrumnet);
                }
            }
        }

        #endregion Constructors

        #region SetupDisplayColumns

        /// <summary>
        /// Called by the buffer for each queued token. Visibility and the _dataCleared flag decide
        /// whether to refresh. For example: visible → flag cleared, refresh; first hidden pass →
        /// flag set, refresh once more; next hidden pass → return without touching the grid;
        /// visible again → flag cleared, refresh.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            if (!Visible && _dataCleared) { return; }
            else if (!Visible && !_dataCleared) { _dataCleared = true; }
            else { _dataCleared = false; }

            // Replaces the grid's data with the DOM's current display list on every pass that is
            // not skipped.
            await _dgv.UpdateUnderlyingDataList(WatchListDOM.Instance.GetDisplayList());
        }

        /// <summary>
        /// Live list of the column definitions that SetupDisplayColumns hands to the grid.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

        /// <summary>
        /// Hidden from the designer and from serialization, since it only returns this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;

        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Hides Control.Name. The setter writes the base name and derives the grid and buffer
        /// names from it. The getter returns the grid's name, so setting "Watch" reads back as
        /// "Watch_UnderlyingGrid".
        /// </summary>
        public new string Name
        {
            get => _dgv.Name;
            set
            {
                base.Name = value;

                _dgv.Name = value + "_UnderlyingGrid";
                _buffer.Name = "swTable_" + value + "_Buffer";
            }
        }

        /// <summary>
        /// Builds 22 columns with ColumnIndex 0 to 21 in list order and passes them to the grid in
        /// one call. Bound properties are found by reflection through nameof, and the
        /// null-forgiving operator assumes each property exists on DisplayWatchListItem.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> columns = new List<DisplayColumn>();

            DisplayColumn exchangeNameColumn = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName))!,
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Adds an image prefix to the exchange column, chosen by ImageUtils.GetExchangeImage
            // from ExchangeName. HideForBlankValues is set to false on the affix this returns.
            Affix.AddImageAffix(AffixType.Prefix, exchangeNameColumn, DisplayColumnAffixType.Image,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName))!,
                    true, ImageUtils.GetExchangeImage,
                    "Icon", true).HideForBlankValues = false;
            columns.Add(exchangeNameColumn);


            // Hidden by default but can be grouped on.
            DisplayColumn exchangeSite = new DisplayColumn(){DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeSite))!,
                ColumnHeader = "Site",
                IsVisible = false, 
                AllowGroupBy = true, 
                ColumnIndex = 1, 
                ColumnWidth = 63,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft};
            columns.Add(exchangeSite);

            // Hidden and locked against the user showing it. It still carries InstrumentClick as
            // its click handler, and uses the custom instrument cell type.
            DisplayColumn instrumentColumn = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.DisplayInstrumnet))!,
                ColumnHeader = "Instrument",
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewSWInstrumentCell,
                IsVisible = false,
                AllowGroupBy = false,
                ColumnIndex = 2,
                ColumnWidth = 82,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                CellMouseClick = InstrumentClick,
                UseMouseOverFormatting = true,
                AllowUserToChangeVisibility = false
            };
            columns.Add(instrumentColumn);

            // Its text comes from FormatTradeCellValueText and its colour from TradeStyling.
            // Clicks go to TradeColClick, and the user cannot hide it.
            DisplayColumn tradeColumn = new() 
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Trade))!,
                ColumnHeader = "Trade",
                ConditionalCellStyle = TradeStyling,
                UseMouseOverFormatting = true,
                ColumnIndex = 3,
                IsVisible = true,
                AllowUserToChangeVisibility = false,
                ColumnWidth = 83,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                ToolTipText = nameof(DisplayWatchListItem.Trade),
                FormatCellValueText = FormatTradeCellValueText,
                CellMouseClick = TradeColClick,
            };
            columns.Add(tradeColumn);

            // FormatNoneAsBlank is applied to the instrument kind.
            DisplayColumn instrumentKindColumn = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.InstrumentKind))!,
                ColumnHeader = "Type",
                FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
                IsVisible = true,
                AllowGroupBy = true,
                ColumnIndex = 4,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            columns.Add(instrumentKindColumn);


            // Hidden generalised-symbol column. It shows a coin icon keyed on BaseCurrency before
            // the text and a fixed "Trade" text after it.
            DisplayColumn symbolSWColumn = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.SymbolSW))!,
                ColumnHeader = "Symbol",
                IsVisible = false,
                AllowGroupBy = true,
                ToolTipText = "A generalised symbol in Sandwhich that has consistency across instruments and exchanges",
                ColumnIndex = 5,
                ColumnWidth = 82,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, symbolSWColumn, DisplayColumnAffixType.Image,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency))!,
                    true, ImageUtils.GetCoinImage,
                    "Icon", true).HideForBlankValues = false;
                    
            // The suffix has no bound property and the fixed text "Trade". The user cannot hide
            // it, and it reserves a placeholder size of 35.
            Affix tradeSymbol = Affix.AddTextAffix(AffixType.Suffix, symbolSWColumn, DisplayColumnAffixType.Text,
                                    null,
                                    "Trade", false, null, "TradeSymbol");
            tradeSymbol.AllowUserToChangeVisibility = false;
            tradeSymbol.PlaceHolderSize = 35;

            columns.Add(symbolSWColumn);


            // The exchange's own symbol, with the same coin-icon prefix keyed on BaseCurrency.
            DisplayColumn symbolExchangeColumn = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.SymbolExchange))!,
                ColumnHeader = "Symbol (Exch)",
                AllowGroupBy = true,
                ToolTipText = "The symbol of the instrument as reported by the exchange",
                ColumnIndex = 6,
                ColumnWidth = 119,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, symbolExchangeColumn, DisplayColumnAffixType.Image,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency))!,
                    true, ImageUtils.GetCoinImage,
                    "Icon", true).HideForBlankValues = false;
            columns.Add(symbolExchangeColumn);


            // Defaults to format N8, with Magnitude preselected and user-changeable. Zero shows as
            // blank, and the colour comes from FormatLastPrice, which compares the last price with
            // the previous one.
            DisplayColumn lastPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.LastPrice))!,
                ColumnHeader = "Last Price",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = FormatLastPrice,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 7,
                ColumnWidth = 101
            };
            // Shows QuoteCurrency after the price, coloured by GetCurrencySuffixFontColour. The
            // mark and index price columns repeat this pattern.
            Affix.AddTextAffix(AffixType.Suffix, lastPrice, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(lastPrice);


            // Same formatting as last price, but without conditional colouring.
            DisplayColumn markPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.MarkPrice))!,
                ColumnHeader = "Mark Price",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 8,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, markPrice, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(markPrice);


            DisplayColumn indexPrice = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.IndexPrice))!,
                ColumnHeader = "Index Price",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 9,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, indexPrice, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(indexPrice);


            // Uses format P2, so a value of 0.0125 shows as 1.25%. The colour comes from
            // PositiveNegativeChange by sign, and zero shows as blank.
            DisplayColumn change24Hr = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Change24Hr))!,
                ColumnHeader = "24Hour Change",
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.None,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = PositiveNegativeChange,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 10,
                ColumnWidth = 101
            };
            columns.Add(change24Hr);


            // Suffix currency is taken from Volume24HrCurrency.
            DisplayColumn volume24Hr = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24Hr))!,
                ColumnHeader = "24Hour Volume",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 11,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, volume24Hr, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(volume24Hr);


            // The same volume figure, labelled with UserCurrency as its suffix.
            DisplayColumn volume24HrUser = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrUser))!,
                ColumnHeader = "24Hour Volume (User)",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 12,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, volume24HrUser, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.UserCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(volume24HrUser);


            // The suffix is bound to Volume24HrCurrency, as is the Low 24Hour column's.
            DisplayColumn high24H = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.High24Hr))!,
                ColumnHeader = "High 24Hour",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 13,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, high24H, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(high24H);


            DisplayColumn low24H = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Low24Hr))!,
                ColumnHeader = "Low 24Hour",
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 14,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, low24H, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(low24H);


            // Defaults to N0, so 1234.6 shows as "1,235". The suffix comes from
            // OpenInterestCurrency.
            DisplayColumn openInterest = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.OpenInterest))!,
                ColumnHeader = "Open Interest",
                DefaultFormat = "N0",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 15,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, openInterest, DisplayColumnAffixType.Text,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.OpenInterestCurrency))!,
                    null,
                    true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            columns.Add(openInterest);


            // Shown in P2 and coloured by FundingOrange, which turns every non-zero funding cell
            // orange whatever its sign.
            DisplayColumn fundingRate = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingRate))!,
                ColumnHeader = "Funding",
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.None,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 16,
                ColumnWidth = 101,
                ConditionalCellStyle = FundingOrange
            };
            columns.Add(fundingRate);

            // Left blank on grouped rows.
            DisplayColumn fundingTime = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingTime))!,
                ColumnHeader = "Funding Time",
                HideOnGroupedRows = true,
                ColumnIndex = 17,
                ColumnWidth = 89
            };
            columns.Add(fundingTime);


            // Same as funding, but with FourDecimals preselected and no orange colouring.
            DisplayColumn predFundingRate = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.PredictedFundingRate))!,
                ColumnHeader = "Pred. Funding",
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.FourDecimals,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DisplayZeroValuesAsBlank = true,
                ColumnIndex = 18,
                ColumnWidth = 101
            };
            columns.Add(predFundingRate);

            DisplayColumn predFundingTime = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.PredictedFundingTime))!,
                ColumnHeader = "Pred. Funding Time",
                HideOnGroupedRows = true,
                ColumnIndex = 19,
                ColumnWidth = 89
            };
            columns.Add(predFundingTime);

            // Hidden, locked, headerless image column showing the full-star resource. Clicking it
            // runs FavColClick, which removes the favourite.
            DisplayColumn fav = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Fav))!,
                ColumnHeader = "",
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewImageColumn,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                ColumnIndex = 20,
                ColumnWidth = 31,
                IsVisible = false,
                AllowUserToChangeVisibility = false,
                Image = Resources.Star_Full,
                CellMouseClick = FavColClick,
                UseMouseOverFormatting = true
            };
            columns.Add(fav);

            // Hidden and locked column holding the base currency with a coin icon, so the value is
            // available to the grid without being shown.
            DisplayColumn baseCurrency = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency))!,
                ColumnHeader = "Base Currency",
                HideOnGroupedRows = true,
                ColumnIndex = 21,
                ColumnWidth = 89,
                IsVisible = false,
                AllowUserToChangeVisibility = false
            };
            Affix.AddImageAffix(AffixType.Prefix, baseCurrency, DisplayColumnAffixType.Image,
                    typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency))!,
                    true, ImageUtils.GetCoinImage,
                    "Icon", true).HideForBlankValues = false;
            columns.Add(baseCurrency);

            _dgv.SetDisplayColumns(columns);
        }


        #region Column Formatting

        /// <summary>
        /// Colours the last price by its direction since the previous value. Equal counts as
        /// positive: last 100 with previous 100 gives the positive colour, and 99 with previous 100
        /// gives the negative one. It returns the style unchanged if either value is null. Unlike
        /// the other style callbacks, it sets colours on the style it was given.
        /// </summary>
        private DataGridViewCellStyle FormatLastPrice(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            DisplayWatchListItem? displayWatchListItem = rowValue as DisplayWatchListItem;
            if (displayWatchListItem == null) { return cellStyle; }
            if (displayWatchListItem.LastPrice == null) { return cellStyle; }
            if (displayWatchListItem.PreviousLastPrice == null) { return cellStyle; }

            var forecolor = displayWatchListItem.LastPrice.Value >= displayWatchListItem.PreviousLastPrice.Value ? ThemeColors.DGV_ForeColorQuantityPositive : ThemeColors.DGV_ForeColorQuantityNegative;

            cellStyle.ForeColor = forecolor;
            cellStyle.SelectionForeColor = forecolor;

            return cellStyle;
        }

        /// <summary>
        /// Copies the style before changing it. Negative change gets the negative colour and
        /// positive change the positive one. Null or exactly zero returns the original style. Any
        /// exception is logged and the original style returned.
        /// </summary>
        private DataGridViewCellStyle PositiveNegativeChange(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayWatchListItem item)) { return cellStyle; }

                var newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (item.Change24Hr != null && item.Change24Hr < 0)
                {
                    newCellStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    newCellStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (item.Change24Hr != null && item.Change24Hr > 0)
                {
                    newCellStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    newCellStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else { return cellStyle; }

                return newCellStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(PositiveNegativeChange));
            }

            return cellStyle;
        }

        /// <summary>
        /// Returns a copy of the style in warning orange for any DisplayWatchListItem row. Other
        /// row values, or an exception, leave the style as it was.
        /// </summary>
        private DataGridViewCellStyle FundingOrange(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayWatchListItem item)) { return cellStyle; }

                var newCellStyle = new DataGridViewCellStyle(cellStyle)
                {
                    ForeColor = ThemeColors.WarningOrange,
                    SelectionForeColor = ThemeColors.WarningOrange
                };

                return newCellStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(FundingOrange));
            }

            return cellStyle;
        }

        /// <summary>
        /// Supplies the Trade column's text. A non-DisplayRow value passes displayValue through
        /// unchanged. Group rows and rows on exchanges the user cannot trade on get null. Every
        /// other row gets the text "Trade".
        /// </summary>
        private object FormatTradeCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayWatchListItem> displayRow)) { return displayValue; }
            if (displayRow.IsGroup) { return null; }
            if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayRow.Row.ExchangeName)) { return null; }

            return nameof(DisplayWatchListItem.Trade);
        }

        /// <summary>
        /// Colours the Trade column. A cell whose value compares equal to "Trade" gets the
        /// edit-icon colour, and anything else gets the disabled menu colour. Errors are logged and
        /// the incoming style is returned.
        /// </summary>
        private static DataGridViewCellStyle TradeStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayWatchListItem item)) { return cellStyle; }

                var newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (cellValue == nameof(DisplayWatchListItem.Trade))
                {
                    newCellStyle.ForeColor = ThemeColors.DGV_EditValueTextIconColor;
                    newCellStyle.SelectionForeColor = ThemeColors.DGV_EditValueTextIconColor;
                }
                else
                {
                    newCellStyle.ForeColor = ThemeColors.CMS_ForeColorDisabled;
                    newCellStyle.SelectionForeColor = ThemeColors.CMS_ForeColorDisabled;
                }
                return newCellStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(TradeStyling));
            }

            return cellStyle;
        }

        /// <summary>
        /// Handles a Trade cell click. An exchange the user cannot trade on shows an error box and
        /// then throws the same message to the caller. A spot instrument only shows an information
        /// box. Otherwise the main form is asked to select the instrument on its DMA view.
        /// </summary>
        private async Task TradeColClick(object dataRow)
        {
            if (!(dataRow is DisplayRow<DisplayWatchListItem> displayRow)) { return; }

            if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayRow.Row.ExchangeName))
            {
                var message = "Trading on this exchange is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
                swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(message);
            }

            if (displayRow.Row.InstrumentKind == InstrumentKind.Spot)
            {
                swMessageBox.Show(
                    "Unfortunately Sandwich does not support margin trading on spot instruments yet. Please send a feature request if you'd find this useful. Help -> Feature Request.",
                    "Margin Trading",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // Passes true as the second argument, the same call the context-menu Trade DMA item
            // makes.
            await frmSandwich.RunningInstance.TrySelectInstrumnetOnDMA(displayRow.Row.Instrument, true);
        }

        /// <summary>
        /// Removes the clicked row's favourite, keyed by SymbolSW and ExchangeName, then saves the
        /// settings. Both run on a thread-pool task so the UI thread is not blocked while saving.
        /// </summary>
        private async Task FavColClick(object dataRow)
        {
            if (!(dataRow is DisplayRow<DisplayWatchListItem> favourite)) { return; }

            await Task.Run(() =>
            {
                UserSettings.Instance.TradeSettings.RemoveFavourite(favourite.Row.SymbolSW, favourite.Row.ExchangeName);
                UserSettings.Instance.Save();
            });
        }

        /// <summary>
        /// Raises InstrumentClicked for a tradable row. For an exchange the user cannot trade on,
        /// it shows an error naming the exchange and returns without raising the event or throwing.
        /// </summary>
        private async Task InstrumentClick(object dataRow)
        {
            if (!(dataRow is DisplayRow<DisplayWatchListItem> displayRow)) { return; }

            if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayRow.Row.ExchangeName))
            {
                var message = $"Trading on {displayRow.Row.ExchangeName} is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
                swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            InstrumentClicked?.Invoke(this, displayRow.Row);
        }

        /// <summary>
        /// Stores the instrument for later reapplication, clears the current selection, and selects
        /// every row whose exchange and SW symbol both match. Duplicates are all selected. Passing
        /// null just clears the selection. User selection is enabled only around this block and
        /// disabled again afterwards.
        /// </summary>
        public void SelectInstrumnet(SWInstrument? instrumnet)
        {
            _selectedInstrumnet = instrumnet;

            _dgv.AllowUserSelection = true; // Turn on user selection so we can if select instrumnet
            _dgv.ClearSelection();

            if (instrumnet != null)
            {
                foreach (DisplayRow<DisplayWatchListItem> row in _dgv.DisplayRows)
                {
                    if (instrumnet.ExchangeName == row.Row.Instrument.ExchangeName
                        && instrumnet.SymbolSW == row.Row.Instrument.SymbolSW)
                    {
                        row.Selected = true;
                    }
                }
            }           

            _dgv.AllowUserSelection = false;
        }

        #endregion Column Formatting

        #region Context Menu

        /// <summary>
        /// Adds a "Trade DMA" item at position 0 and a separator at position 1 of the grid's
        /// context menu. Each item has a predicate that decides per click whether it appears.
        /// </summary>
        private void SetupToolStripMenuItems()
        {
            swToolStripMenuItem tradeDMAItem = new swToolStripMenuItem
            {
                Text = "Trade DMA",
                Image = Resources.Candle_White
            };

            tradeDMAItem.Click += miTradeDMA_Click;

            _dgv.InsertToolStripMenuItem(0, tradeDMAItem, DisplayTradeContextMenuItems);

            ToolStripSeparator tradeSeparatorItem = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(1, tradeSeparatorItem, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }
        /// <summary>
        /// Context-menu path to the same trade flow as TradeColClick. It needs exactly one selected
        /// row, whose Tag is cast to the display row. Any failure, including the
        /// unsupported-exchange exception thrown after its message box, is caught and logged rather
        /// than surfaced.
        /// </summary>
        private async void miTradeDMA_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayWatchListItem? displayItem = null;
                if (_dgv.SelectedRows.Count != 1) { throw new Exception("Favourite not in list."); }

                var displayRow = ((DisplayRow<DisplayWatchListItem>)_dgv.SelectedRows[0].Tag);
                displayItem = displayRow.Row;

                if (displayItem == null) { throw new Exception("Could not find alert! Reload exchange and try again."); }

                if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayItem.ExchangeName))
                {
                    var message = "Trading on this exchange is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
                    swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    throw new Exception(message);
                }

                // Spot instruments get an information box and no DMA selection, matching
                // TradeColClick.
                if (displayItem.InstrumentKind == InstrumentKind.Spot)
                {
                    swMessageBox.Show(
                        "Unfortunately Sandwich does not support margin trading on spot instruments yet. Please send a feature request if you'd find this useful. Help -> Feature Request.",
                        "Margin Trading",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    return;
                }

                await frmSandwich.RunningInstance.TrySelectInstrumnetOnDMA(displayItem.Instrument, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(miTradeDMA_Click));
            }
        }

        /// <summary>
        /// Shows the Trade DMA item only for a real, non-group row, a click inside the cell area (a
        /// row or column index of -1 means a header), and an exchange the user can trade on.
        /// </summary>
        private bool DisplayTradeContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayWatchListItem> displayRow)
        {
            if (displayRow == null || displayRow.IsGroup) { return false; }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1
                || dataGridViewCellMouseEventArgs.ColumnIndex == -1) { return false; }

            if (!CredentialsManager.Instance.UserCanTradeOnExchange(displayRow.Row.ExchangeName)) { return false; }

            return true;
        }
        #endregion

        #endregion SetupDisplayColumns

        #region Events

        /// <summary>
        /// Adds the exchange filter and subscribes to DOM updates. Until Load runs, no DOM change
        /// triggers a refresh. Failures, including a missing exchange column, are logged to the UI
        /// error log.
        /// </summary>
        private void swWatchListTable_Load(object sender, EventArgs e)
        {
            try
            {
                // SingleOrDefault needs at most one column bound to ExchangeName.
                // SetupDisplayColumns creates exactly one, column 0.
                ExchangeFilter.FilterByColumn = DataGrid.DisplayColumns.SingleOrDefault(x =>
                    x.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName)));

                // Forces the catch path, so neither the filter nor the DOM subscription is added
                // when the column is missing.
                if (ExchangeFilter.FilterByColumn == null) { throw new NullReferenceException(); }

                ExchangeFilter.HiddenFilter = true;
                ExchangeFilter.FilterOperator = FilterOperator.NoFilter;
                _dgv.Filters.Add(ExchangeFilter);

                // The subscription is removed in Dispose. Load running more than once would attach
                // the handler again.
                WatchListDOM.Instance.DisplayListUpdated += Instance_DisplayListUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swWatchListTable_Load));
            }
        }

        /// <summary>
        /// Runs on each DOM update and only queues a token. The actual grid update happens later in
        /// action through the buffer, so frequent DOM events do not touch the grid directly.
        /// </summary>
        private async void Instance_DisplayListUpdated(object? sender, EventArgs e)
        {
            try
            {
                await _buffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Instance_DisplayListUpdated));
            }
        }

        #endregion Events

        #region Dispose

        /// <summary>
        /// Unsubscribes from the DOM and returns the buffer to BufferManager even when disposing is
        /// false. This stops action from running against a disposed grid.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            WatchListDOM.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
            BufferManager.Instance.DisposeOfBuffer(_buffer);

            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Becoming visible queues a refresh, so data skipped while hidden is loaded. Becoming
        /// hidden does nothing here, because action itself handles the hidden case.
        /// </summary>
        private async void swWatchListTable_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Visible) { return; }
                await _buffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swWatchListTable_VisibleChanged));
            }
        }

        /// <summary>
        /// Designer setup. Assigning Name here runs the overriding Name setter, which is why the
        /// constructor creates the grid and buffer before calling this.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swWatchListTable";
            Load += swWatchListTable_Load;
            VisibleChanged += swWatchListTable_VisibleChanged;
            ResumeLayout(false);
        }
    }
}
