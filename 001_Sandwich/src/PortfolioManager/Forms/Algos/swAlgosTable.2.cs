/*
 * Shows execution algos in a filterable, groupable grid and lets the user act on them from the
 * grid. The grid's rows come from a DOM_Algos source. The initial load fills it straight away.
 * Later DisplayListUpdated events go through a buffer whose callback reloads the whole display
 * list. The Action column ties three methods together: FormatActionCellValueText picks a label,
 * ActionStyling colours it, and a click dispatches on the label's text to start, stop, cancel
 * orders or clear. Rows marked IsCleared are hidden by a hidden filter. Selection and menu actions
 * raise DetailRequested or AlgoFullDetailsRequested with the algo's Guid for the host to handle.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using MITEVEX.Engine.OnlineMonitors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Algos.Tradable;
using MITEVEX.Engine.Orders;
using MITEVEX.Engine.Orders.Extended;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    /// <summary>
    /// Grid control for algos, wrapping an swDataGridView&lt;DisplayAlgo&gt; and exposing it
    /// through IswTable.
    /// </summary>
    public class swAlgosTable : UserControl, IswTable
    {
        /// <summary>
        /// Source of the display list. It stays null until OverrideDOM or the Load handler sets it,
        /// and Load falls back to DOM_Algos.Instance.
        /// </summary>
        private DOM_Algos _dom_algos;
        private bool _loaded;
        /// <summary>
        /// Inner grid that owns rows, columns, filters and context menu. It must exist before
        /// InitializeComponent runs, because that method sets Name and the Name setter writes to
        /// _dgv.Name.
        /// </summary>
        private swDataGridView<DisplayAlgo> _dgv;
        /// <summary>
        /// Buffer that DisplayListUpdated events feed. Its callback, action, rebuilds the grid from
        /// the current display list.
        /// </summary>
        private SWBuffer<EmptyBufferType> _algoBuffer;
        private IContainer components;

        /// <summary>
        /// Raised with a null argument when there is nothing to show (empty selection or empty
        /// filtered data), so listeners can clear their detail view.
        /// </summary>
        public event EventHandler<AlgoGridEventArgs> DetailRequested;

        public event EventHandler<AlgoGridEventArgs> AlgoFullDetailsRequested;

        /// <summary>
        /// The setter renames the control and gives the inner grid the same name plus
        /// "_UnderlyingGrid"; the getter returns the inner grid's name.
        /// </summary>
        public string Name
        {
            get => _dgv.Name;
            set
            {
                base.Name = value;
                _dgv.Name = value + "_UnderlyingGrid";
            }
        }

        public swAlgosTable()
        {
            // Created first because InitializeComponent assigns Name, and the Name setter
            // dereferences _dgv.
            _dgv = new swDataGridView<DisplayAlgo>(this);

            InitializeComponent();

            _dgv.SelectionChanged += _dgv_SelectionChanged;
            _dgv.CellClick += _dgv_CellClick;
            _dgv.CellDoubleClick += _dgv_CellDoubleClick;

            _dgv.DataGridChanged += _dgv_DataGridChanged;

            // Columns are set up before AddFilterCleared, because that method looks up the
            // IsCleared column in _dgv.DisplayColumns.
            SetupDisplayColumns();
            SetupAlgoManagerToolStripMenuItems();
            AddFilterCleared();

            // The buffer's callback ignores its argument and reloads the full list, so each run
            // shows the list as it is at that moment.
            _algoBuffer = BufferManager.Instance.CreateLastItemBuffer(action, 150, "swAlgoTableBuffer");
        }

        /// <summary>
        /// When the filter leaves no rows, raises DetailRequested with null so a detail pane does
        /// not keep showing an algo that is no longer visible.
        /// </summary>
        private void _dgv_DataGridChanged(object sender, swDataGridEventArgs e)
        {
            if (e.FilteredData.Count() == 0)
                DetailRequested?.Invoke(this, null);
        }

        /// <summary>
        /// Swaps in another display list source. It must be called before Load, because Load
        /// subscribes to the source's DisplayListUpdated event and later swaps are not
        /// re-subscribed.
        /// </summary>
        public void OverrideDOM(DOM_Algos dom_algos)
        {
            if (_loaded)
                throw new Exception("You can only override the DOM before the swAlgosTable has load event has fired");

            _dom_algos = dom_algos;
        }

        /// <summary>
        /// Buffer callback. It pushes the current display list into the grid and logs failures
        /// through AppFeedback rather than letting them escape the buffer.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            try
            {
                await _dgv.UpdateUnderlyingDataList(_dom_algos.GetDisplayList());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error, MITEVEX.WebService.Models.ExchangeName.None);
            }
        }

        /// <summary>
        /// Load handler, wired in InitializeComponent. It chooses the source, fills the grid once
        /// and only then subscribes to updates, so later updates always build on a populated grid.
        /// Exceptions are logged.
        /// </summary>
        private async void swAlgosTable_Load(object sender, EventArgs e)
        {
            try
            {
                if (_dom_algos == null)
                    _dom_algos = DOM_Algos.Instance;

                await _dgv.UpdateUnderlyingDataList(_dom_algos.GetDisplayList());

                _dom_algos.DisplayListUpdated += Instance_DisplayListUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(swAlgosTable_Load));
            }
        }

        /// <summary>
        /// Builds all 18 grid columns, indexes 0 to 17, each bound by reflection to a DisplayAlgo
        /// property, and hands them to the grid in one call. Info and IsCleared start hidden and
        /// the user cannot show them; SymbolSW starts hidden.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> cols = new List<DisplayColumn>();

            // Exchange
            DisplayColumn dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Exchange)),
                ColumnHeader = nameof(DisplayAlgo.Exchange),
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 98,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            // Prefixes the Exchange cell with an image looked up from the Exchange value through
            // ImageUtils.GetExchangeImage.
            Affix.AddImageAffix(AffixType.Prefix, dispColumn, DisplayColumnAffixType.Image,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Exchange)), true,
                ImageUtils.GetExchangeImage, nameof(DisplayAlgo.Icon), true);

            cols.Add(dispColumn);

            // Account
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.AccountName)),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 168,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            cols.Add(dispColumn);


            // Ticker
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolEx)),
                ColumnHeader = "Symbol (Exch)",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 150,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            // Prefixes the symbol with a coin image chosen from BaseCurrency, not from the bound
            // SymbolEx value.
            Affix.AddImageAffix(AffixType.Prefix, dispColumn, DisplayColumnAffixType.Image,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BaseCurrency)),
                true, ImageUtils.GetCoinImage, nameof(DisplayAlgo.Icon), true);

            cols.Add(dispColumn);

            // Kind
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.InstrumentKind)),
                ColumnHeader = "Type",
                FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
                AllowGroupBy = true,
                ColumnIndex = 3,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            cols.Add(dispColumn);

            // Algo Name
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.AlgoName)),
                ColumnHeader = "Name",
                AllowGroupBy = true,
                ColumnIndex = 4,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            cols.Add(dispColumn);

            // Side
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Side)),
                ColumnHeader = "Side",
                FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ColumnIndex = 5,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            cols.Add(dispColumn);

            // Total Order Volume
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.TotalOrderVolume)),
                ColumnHeader = "Total Order Volume",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = false,
                ColumnIndex = 6,
                ColumnWidth = 150,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };

            // Appends the QuantityExchangeUnit value as a coloured text suffix to the volume
            // figure; the Placed and Filled columns below use the same suffix.
            Affix.AddTextAffix(AffixType.Suffix, dispColumn, DisplayColumnAffixType.Text,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)),
                null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                "Currency", true);

            cols.Add(dispColumn);

            // Order Volume Placed
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.OrderVolumePlaced)),
                ColumnHeader = "Volume Placed",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = false,
                ColumnIndex = 7,
                ColumnWidth = 150,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };

            Affix.AddTextAffix(AffixType.Suffix, dispColumn, DisplayColumnAffixType.Text,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)),
                null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                "Currency", true);

            cols.Add(dispColumn);

            // Filled Volume
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.FilledQuantity)),
                ColumnHeader = "Filled Quantity",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = false,
                ColumnIndex = 8,
                ColumnWidth = 150,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };

            Affix.AddTextAffix(AffixType.Suffix, dispColumn, DisplayColumnAffixType.Text,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)),
                null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                "Currency", true);

            cols.Add(dispColumn);

            // Fill Price
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.FillPrice)),
                ColumnHeader = "Fill Price",
                ColumnIndex = 9,
                ColumnWidth = 107,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude
            };

            // Fill price gets the QuoteCurrency as its suffix, unlike the quantity columns, which
            // use QuantityExchangeUnit.
            Affix.AddTextAffix(AffixType.Suffix, dispColumn, DisplayColumnAffixType.Text,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuoteCurrency)),
                null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour,
                "Currency", true);

            cols.Add(dispColumn);

            // Progress is drawn as a progress bar and is hidden on grouped rows.
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Progress)),
                ColumnHeader = "Percentage Filled",
                AllowGroupBy = false,
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewProgressColumn,
                ConditionalCellStyle = LongShortGreenRed,
                ColumnIndex = 10,
                ColumnWidth = 150,
                HideOnGroupedRows = true
            };

            cols.Add(dispColumn);

            // State
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.State)),
                ColumnHeader = "State",
                AllowGroupBy = true,
                ColumnIndex = 11,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };

            cols.Add(dispColumn);

            // The Action cell's text is computed by FormatActionCellValueText rather than taken
            // from the bound value. _dgv_CellClick reads that formatted text to choose what to do,
            // so the labels must match across these methods.
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Action)),
                ColumnHeader = nameof(DisplayAlgo.Action),
                ConditionalCellStyle = ActionStyling,
                FormatCellValueText = FormatActionCellValueText,
                UseMouseOverFormatting = true,
                AllowGroupBy = false,
                ColumnIndex = 12,
                ColumnWidth = 90,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
            };

            cols.Add(dispColumn);

            // Info renders as a themed icon image; clicks on it are handled in _dgv_CellClick.
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Info)),
                ColumnHeader = nameof(DisplayAlgo.Info),
                AllowGroupBy = false,
                UseMouseOverFormatting = true,
                ColumnIndex = 13,
                ColumnWidth = 50,
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewImageColumn,
                Image = ThemeIcons.ChangeColor(Properties.Resources.Info, ThemeColors.DGV_ForeColor),
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                AllowUserToChangeVisibility = false,
                IsVisible = false,
            };

            cols.Add(dispColumn);

            cols.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.StartTime)),
                ColumnHeader = "Start Time",
                HideOnGroupedRows = true,
                DefaultFormat = TimeUtils.DateFormatDefault,
                ColumnIndex = 14,
                ColumnWidth = 91
            });

            cols.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.EndTime)),
                ColumnHeader = "End Time",
                HideOnGroupedRows = true,
                DefaultFormat = TimeUtils.DateFormatDefault,
                ColumnIndex = 15,
                ColumnWidth = 91
            });

            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolSW)),
                ColumnHeader = "SymbolSW",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 16,
                ColumnWidth = 150,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };

            Affix.AddImageAffix(AffixType.Prefix, dispColumn, DisplayColumnAffixType.Image,
                typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BaseCurrency)),
                true, ImageUtils.GetCoinImage, nameof(DisplayAlgo.Icon), true);

            cols.Add(dispColumn);

            // Is Cleared
            dispColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.IsCleared)),
                ColumnHeader = "",
                AllowGroupBy = false,
                IsVisible = false,
                AllowUserToChangeVisibility = false,
                ColumnIndex = 17,
                ColumnWidth = 20,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };

            cols.Add(dispColumn);

            _dgv.SetDisplayColumns(cols);
        }

        /// <summary>
        /// Colours a cell by side. It maps Side through GetBuySellFromOrderSide: Sell gets the
        /// negative colour and Buy the positive colour, for both normal and selected text. Any
        /// other result, a null row or a row that is not a DisplayAlgo returns the incoming style
        /// unchanged. Errors are logged and also fall back to the incoming style.
        /// </summary>
        private DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null)
                    return cellStyle;

                var displayAlgo = rowValue as DisplayAlgo;

                if (displayAlgo == null)
                    return cellStyle;

                // Works on a copy so the shared style passed in is not changed for other cells.
                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (ExchangeUtils.GetBuySellFromOrderSide(displayAlgo.Side) == BuySell.Sell)
                {
                    newCellStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    newCellStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (ExchangeUtils.GetBuySellFromOrderSide(displayAlgo.Side) == BuySell.Buy)
                {
                    newCellStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    newCellStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                    return cellStyle;

                return newCellStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(LongShortGreenRed)}");
            }

            return cellStyle;
        }

        /// <summary>
        /// For a DisplayRow whose algo is an IHistoricAlgo, returns a blank 32x32 bitmap in place
        /// of the value; otherwise returns the value unchanged.
        /// </summary>
        private object FormatInfoDeisplay(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            var disp = dataRow as DisplayRow<DisplayAlgo>;

            if (disp == null)
                return value;

            if (disp.Row.Algo is IHistoricAlgo)
                return new Bitmap(32, 32);

            return value;
        }

        /// <summary>
        /// Chooses the Action label for a row. A group row gets a label only when all its leaf
        /// algos agree on State, on having unfilled session orders and on IsCompleted; otherwise
        /// the default display value stays. The first leaf then stands for the group.
        /// </summary>
        private object FormatActionCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            var disp = dataRow as DisplayRow<DisplayAlgo>;

            if (disp == null)
                return displayValue;

            DisplayAlgo displayAlgo = null;

            if (disp.IsGroup)
            {
                var flatData = disp.FlattenCollection(disp.Groups, true);

                // Each Distinct().Count() != 1 check returns early when the group's leaves
                // disagree. For example, one Idle and one Running leaf give two distinct states,
                // so no label is shown.
                if (flatData.Select(x => x.State).Distinct().Count() != 1)
                    return displayValue;

                // Algos that are not ISessionAlgo count as having no unfilled orders here.
                if (flatData.Select(x => x.Algo is ISessionAlgo rta ? rta.HasUnfilledOrders : false).Distinct().Count() != 1) 
                    return displayValue;

                if (flatData.Select(x => x.IsCompleted).Distinct().Count() != 1)
                    return displayValue;

                displayAlgo = flatData.First();
            }
            else
            {
                displayAlgo = disp.Row;
            }

            if (displayAlgo == null)
                return displayValue;

            // Checks run in priority order. An algo that is neither Idle nor Running, with
            // unfilled session orders and IsCompleted true, shows "Cancel Orders", not "Clear",
            // because the unfilled-orders check comes first.
            if (displayAlgo.State == AlgorithmState.Idle)
                return "Start";

            if (displayAlgo.State == AlgorithmState.Running)
                return "Stop";

            if (displayAlgo.Algo is ISessionAlgo session && session.HasUnfilledOrders)
                return "Cancel Orders";

            if (displayAlgo.IsCompleted)
                return "Clear";

            // No action applies, so the cell is shown blank.
            return string.Empty;
        }

        /// <summary>
        /// Colours the Action label: Start green, Stop red, Cancel Orders orange, Clear gray. Rows
        /// that are null or not DisplayAlgo keep the incoming style. Any other cell value returns
        /// an uncoloured copy. Errors are logged and the original style is returned.
        /// </summary>
        private static DataGridViewCellStyle ActionStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayAlgo))
                    return cellStyle;

                DataGridViewCellStyle newCellStyle = new DataGridViewCellStyle(cellStyle);

                if (cellValue == (object)"Start")
                {
                    newCellStyle.ForeColor = ThemeColors.PositiveGreen;
                    newCellStyle.SelectionForeColor = ThemeColors.PositiveGreen;
                }
                else if (cellValue == (object)"Stop")
                {
                    newCellStyle.ForeColor = ThemeColors.Red;
                    newCellStyle.SelectionForeColor = ThemeColors.Red;
                }
                else if (cellValue == (object)"Cancel Orders")
                {
                    newCellStyle.ForeColor = ThemeColors.WarningOrange;
                    newCellStyle.SelectionForeColor = ThemeColors.WarningOrange;
                }
                else if (cellValue == (object)"Clear")
                {
                    newCellStyle.ForeColor = ThemeColors.Gray;
                    newCellStyle.SelectionForeColor = ThemeColors.Gray;
                }

                return newCellStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(ActionStyling)}");
            }

            return cellStyle;
        }

        /// <summary>
        /// Adds a hidden filter that keeps only rows whose IsCleared equals false. Setting
        /// IsCleared and refreshing the grid is therefore what removes a row from view.
        /// </summary>
        private void AddFilterCleared()
        {
            var itemBought = new FilterBy();
            itemBought.HiddenFilter = true;
            itemBought.FilterByColumn = _dgv.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.IsCleared)));
            itemBought.FilterOperator = FilterOperator.Equals;
            itemBought.Value = false;

            _dgv.Filters.Add(itemBought);
        }

        /// <summary>
        /// Handler for the source's list changes. It forwards an empty marker into the buffer
        /// instead of reloading directly. It is async void, so errors are caught and logged here.
        /// </summary>
        private async void Instance_DisplayListUpdated(object sender, EventArgs a)
        {
            try
            {
                await _algoBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Instance_DisplayListUpdated));
            }
        }

        /// <summary>
        /// Columns exposed from the inner grid, letting callers read or change layout.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

        /// <summary>
        /// Hidden from the designer and not serialized. Table returns the control itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;

        /// <summary>
        /// Exposes the inner grid through its interface.
        /// </summary>
        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Adds four context-menu items at positions 0 to 3. "Move to Automations" uses
        /// DisplayAddTrigger to decide whether it appears; the others use the shared details
        /// predicate.
        /// </summary>
        private void SetupAlgoManagerToolStripMenuItems()
        {
            // Info
            swToolStripMenuItem mi = new swToolStripMenuItem();
            mi.Text = "Show Info";
            mi.Image = Properties.Resources.Info_White;
            mi.Click += miInfo_Click;
            _dgv.InsertToolStripMenuItem(0, mi, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            // Details
            mi = new swToolStripMenuItem();
            mi.Text = "Show Algo Detail";
            mi.Image = Properties.Resources.Info_White;
            mi.Click += miDetails_Click;
            _dgv.InsertToolStripMenuItem(1, mi, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            // Add Trigger
            mi = new swToolStripMenuItem();
            mi.Text = "Move to Automations";
            mi.Image = Properties.Resources.Shuttle_White_12;
            mi.Click += miAddTrigger_Click;
            _dgv.InsertToolStripMenuItem(2, mi, DisplayAddTrigger);

            // Trade DMA
            mi = new swToolStripMenuItem();
            mi.Text = "Trade DMA";
            mi.Image = Properties.Resources.Candle_White;
            mi.Click += miTradeDMA_Click;
            _dgv.InsertToolStripMenuItem(3, mi, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }
  
        /// <summary>
        /// Needs exactly one selected row holding a DisplayRow&lt;DisplayAlgo&gt;. It raises
        /// DetailRequested with the flag true, whereas selection changes pass false.
        /// </summary>
        private void miInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                    return;

                int index = _dgv.SelectedRows[0].Index;

                if (_dgv.Rows[index].Tag is not DisplayRow<DisplayAlgo> row)
                    return;

                DetailRequested?.Invoke(this, new AlgoGridEventArgs(row.Row.AlgoGuid, true));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miInfo_Click));
            }
        }

        /// <summary>
        /// With exactly one algo row selected, raises AlgoFullDetailsRequested for it.
        /// </summary>
        private void miDetails_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                    return;

                int index = _dgv.SelectedRows[0].Index;

                if (_dgv.Rows[index].Tag is not DisplayRow<DisplayAlgo> row)
                    return;

                AlgoFullDetailsRequested?.Invoke(this, new AlgoGridEventArgs(row.Row.AlgoGuid));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miDetails_Click));
            }
        }

        /// <summary>
        /// Turns a single idle session algo into an automation. It builds an AlgoTradeAction from
        /// the algo's name and parameters and opens the automation dialog. Only after OK and a
        /// successful StartAutomationProcesses is the session disposed; if that start throws, the
        /// exception is logged and the session is kept.
        /// </summary>
        private async void miAddTrigger_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                    return;

                int index = _dgv.SelectedRows[0].Index;

                if (_dgv.Rows[index].Tag is not DisplayRow<DisplayAlgo> row)
                    return;

                var algo = row.Row.Algo;

                if (algo is not ISessionAlgo session)
                    return;

                if (session.State != AlgorithmState.Idle)
                    return;

                TradeAction ancestor = new AlgoTradeAction(session.ExecutionAlgoName, session.ParamsBase);
                // The using block disposes the dialog whatever the dialog result.
                using (var frmAddAuto = new frmAddAutomation(ancestor, frmAddAutomation.FormAddAutomationType.Add))
                {
                    if (frmAddAuto.ShowDialog() == DialogResult.OK)
                    {
                        await frmAddAuto.AutomationWorker.StartAutomationProcesses();

                        session.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miAddTrigger_Click));
            }
        }

        /// <summary>
        /// Menu predicate for "Move to Automations". It is true only for a non-group algo row
        /// clicked on a real cell (not a header, which has index -1) whose algo is present and
        /// Idle.
        /// </summary>
        public static bool DisplayAddTrigger(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            if (displayRow == null || displayRow.IsGroup)
                return false;

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;

            if (displayRow is not DisplayRow<DisplayAlgo> dispAlgo)
                return false;

            IExecutionAlgo algo = dispAlgo.Row.Algo;
            if (algo == null)
                return false;

            if (algo.State == AlgorithmState.Idle)
                return true;

            return false;
        }

        /// <summary>
        /// Opens a DMA ticket for the single selected algo through SharedDisplayAlgoUIHelper. A
        /// wrong selection count or a null row is thrown as an exception, which the catch logs
        /// through Error_UI.
        /// </summary>
        private async void miTradeDMA_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                    throw new Exception("Could not find the selected algo");

                DisplayAlgo da = ((DisplayRow<DisplayAlgo>)_dgv.SelectedRows[0].Tag).Row;

                if (da == null)
                    throw new Exception("Could not find the selected algo");

                await SharedDisplayAlgoUIHelper.TradeDMA(da);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miTradeDMA_Click));
            }
        }

        /// <summary>
        /// Keeps a selection whenever the grid has rows, then reports it. With rows but no
        /// selection it selects the first row and returns without raising an event. An empty grid
        /// raises DetailRequested with null. Multi-selection, header rows and group rows raise
        /// nothing.
        /// </summary>
        private void _dgv_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count == 0 && _dgv.Rows.Count > 0)
                {
                    if (_dgv.Rows[0].Tag is DisplayRow<DisplayAlgo> first)
                    {
                        // Selection is set on the DisplayRow wrapper, not on the DataGridViewRow.
                        first.Selected = true;
                        return;
                    }
                }

                if (_dgv.SelectedRows.Count == 0)
                {
                    DetailRequested?.Invoke(this, null);
                    return;
                }

                if (_dgv.SelectedRows.Count != 1)
                    return;

                var row = _dgv.SelectedRows[0];

                if (row.Index == -1)
                    return;

                var disp = row.Tag as DisplayRow<DisplayAlgo>;

                if (disp == null)
                    return;

                if (disp.IsGroup)
                    return;

                DetailRequested?.Invoke(this, new AlgoGridEventArgs(disp.Row.AlgoGuid, false));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(_dgv_SelectionChanged));
            }
        }

        /// <summary>
        /// Single clicks act only on the Action and Info columns, which are recognised by
        /// DataPropertyName rather than by position. Header clicks (RowIndex -1) and rows without a
        /// DisplayRow tag are ignored.
        /// </summary>
        private async void _dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                var dgv = (DataGridView)sender;

                var algo = dgv.Rows[e.RowIndex].Tag as DisplayRow<DisplayAlgo>;

                if (algo == null)
                    return;

                var colHeader = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (colHeader == nameof(DisplayAlgo.Action))
                {
                    await RunActionOnAlgos(e, dgv, algo);
                }
                else if (colHeader == nameof(DisplayAlgo.Info))
                {
                    // Clicking Info raises DetailRequested through the one-argument constructor,
                    // unlike the selection and menu paths, which pass an explicit flag.
                    DetailRequested?.Invoke(this, new AlgoGridEventArgs(algo.Row.AlgoGuid));
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(_dgv_CellClick));
            }
        }

        /// <summary>
        /// Double-clicking opens full details, except on the Action and Info cells, so
        /// double-clicking those buttons does not also open details.
        /// </summary>
        private void _dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            var dgv = (DataGridView)sender;

            var algo = dgv.Rows[e.RowIndex].Tag as DisplayRow<DisplayAlgo>;

            if (algo == null)
                return;

            var colHeader = dgv.Columns[e.ColumnIndex].DataPropertyName;

            if (colHeader == nameof(DisplayAlgo.Action) || colHeader == nameof(DisplayAlgo.Info))
                return;

            AlgoFullDetailsRequested?.Invoke(this, new AlgoGridEventArgs(algo.Row.AlgoGuid));
        }

        /// <summary>
        /// Runs the action named by the cell's formatted text, as produced by
        /// FormatActionCellValueText. A group row expands to all its leaf algos. Because a group
        /// shows a label only when its leaves agree, one action fits them all. A blank label does
        /// nothing.
        /// </summary>
        private async Task RunActionOnAlgos(DataGridViewCellEventArgs e, DataGridView dgv, DisplayRow<DisplayAlgo> algo)
        {
            var cellValue = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();

            List<DisplayAlgo> disAlgos = new List<DisplayAlgo>();

            if (algo.IsGroup)
            {
                disAlgos.AddRange(algo.FlattenCollection(algo.Groups, true));
            }
            else
            {
                disAlgos.Add(algo.Row);
            }

            if (cellValue == "Start")
            {
                await StartAlgos(disAlgos);
            }
            else if (cellValue == "Stop")
            {
                await StopAlgos(disAlgos);
            }
            else if (cellValue == "Cancel Orders")
            {
                await CancelAlgoOrders(disAlgos);
            }
            else if (cellValue == "Clear")
            {
                await AcknowledgedCompletedAlgos(disAlgos);
            }
        }

        /// <summary>
        /// Collects the selected algos, expanding groups into their leaves, and asks for
        /// confirmation before starting. Hitting a row whose tag is not a
        /// DisplayRow&lt;DisplayAlgo&gt; ends the method with no prompt.
        /// </summary>
        public async Task StartSelectedAlgos()
        {
            List<DisplayAlgo> algos = new List<DisplayAlgo>();
            bool aGroupSelected = false;

            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index == -1)
                    continue;

                var algo = row.Tag as DisplayRow<DisplayAlgo>;

                if (algo == null)
                    return;

                if (algo.IsGroup)
                {
                    algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                    aGroupSelected = true;
                }
                else
                {
                    algos.Add(algo.Row);
                }
            }

            string message = "";

            if (aGroupSelected)
                message = "You have a group selected\n";

            // The prompt counts only Idle algos, though every collected algo is passed on. For
            // example, a selected group of five with three idle shows "You have a group selected"
            // and then "start 3 algos".
            message += $"Are you sure you want to start {algos.Where(x => x.State == AlgorithmState.Idle).Count()} algos?";

            if (swMessageBox.Show(message, "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                await StartAlgos(algos);
        }

        /// <summary>
        /// Same collection and confirmation as StartSelectedAlgos, but the prompt counts Running
        /// algos and Yes calls StopAlgos.
        /// </summary>
        public async Task StopSelectedAlgos()
        {
            List<DisplayAlgo> algos = new List<DisplayAlgo>();
            bool aGroupSelected = false;

            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index == -1)
                    continue;

                var algo = row.Tag as DisplayRow<DisplayAlgo>;

                if (algo == null)
                    return;

                if (algo.IsGroup)
                {
                    algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                    aGroupSelected = true;
                }
                else
                {
                    algos.Add(algo.Row);
                }
            }

            string message = "";

            if (aGroupSelected)
                message = "You have a group selected\n";

            message += $"Are you sure you want to stop {algos.Where(x => x.State == AlgorithmState.Running).Count()} algos?";

            if (swMessageBox.Show(message, "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                await StopAlgos(algos);
        }

        /// <summary>
        /// Same collection as the other bulk actions, but it returns quietly when nothing was
        /// collected. The prompt counts algos not yet cleared; only completed ones are acted on in
        /// AcknowledgedCompletedAlgos.
        /// </summary>
        public async Task ClearSelectedAlgos()
        {
            List<DisplayAlgo> algos = new List<DisplayAlgo>();
            bool aGroupSelected = false;

            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index == -1)
                    continue;

                var algo = row.Tag as DisplayRow<DisplayAlgo>;

                if (algo == null)
                    return;

                if (algo.IsGroup)
                {
                    algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                    aGroupSelected = true;
                }
                else
                {
                    algos.Add(algo.Row);
                }
            }

            if (algos.Count == 0)
                return;

            string message = "";

            if (aGroupSelected)
                message = "You have a group selected\n";

            message += $"Are you sure you want to clear {algos.Where(x => !x.IsCleared).Count()} algos?";

            if (swMessageBox.Show(message, "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            await AcknowledgedCompletedAlgos(algos);
        }

        /// <summary>
        /// Passes the whole display list from DOM_Algos.Instance; AcknowledgedCompletedAlgos skips
        /// entries that are not completed.
        /// </summary>
        public async Task ClearCompleted()
        {
            List<DisplayAlgo> algos = DOM_Algos.Instance.GetDisplayList();

            await AcknowledgedCompletedAlgos(algos);
        }

        /// <summary>
        /// Matches the manager's session algos to the list by Guid, counting only Guids that appear
        /// exactly once. An algo listed twice, such as one selected alone and also through its
        /// group, gives a count of two and is not started. Starts run one after another.
        /// Afterwards, if the last online check was not Online, a status toast is shown.
        /// </summary>
        private async Task StartAlgos(List<DisplayAlgo> algos)
        {
            var session = ExecutionAlgoManager.Instance.GetSessionAlgos().Where(x => algos.Where(y => y.AlgoGuid == x.Guid).Count() == 1);

            foreach (var s in session)
            {
                await s.Start();
            }

            if (OnlineMonitor.Instance.StatusAtLastCheck == OnlineStatus.Online)
                return;
            else
                frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(OnlineMonitor.Instance.StatusAtLastCheck);
        }

        /// <summary>
        /// Stops matched session algos in turn, using the same exactly-once Guid match as
        /// StartAlgos.
        /// </summary>
        private async Task StopAlgos(List<DisplayAlgo> algos)
        {
            var session = ExecutionAlgoManager.Instance.GetSessionAlgos().Where(x => algos.Where(y => y.AlgoGuid == x.Guid).Count() == 1);

            foreach (var s in session)
            {
                await s.Stop();
            }
        }

        /// <summary>
        /// Cancels every open order of each matched session algo, one algo at a time, with the same
        /// Guid matching.
        /// </summary>
        private async Task CancelAlgoOrders(List<DisplayAlgo> algos)
        {
            var session = ExecutionAlgoManager.Instance.GetSessionAlgos().Where(x => algos.Where(y => y.AlgoGuid == x.Guid).Count() == 1);

            foreach (var s in session)
            {
                await s.CancelAllOpenOrders();
            }
        }

        /// <summary>
        /// Clears completed algos. A session algo is marked cleared only when it has no unfilled
        /// orders. A historic algo is first marked as notified in the manager and then marked
        /// cleared. ClearAlgo runs for every completed algo either way. A final ProcessUpdate
        /// re-applies the hidden IsCleared filter so cleared rows disappear. An exception stops the
        /// loop and is logged.
        /// </summary>
        private async Task AcknowledgedCompletedAlgos(List<DisplayAlgo> algos)
        {
            try
            {
                foreach (var algo in algos)
                {
                    if (algo.IsCompleted)
                    {
                        if (algo.Algo is ISessionAlgo session)
                        {
                            if (!session.HasUnfilledOrders)
                                algo.IsCleared = true;
                        }
                        else if (algo.Algo is IHistoricAlgo historicAlgo)
                        {
                            await ExecutionAlgoManager.Instance.MarkHistoricalAlgoAsNotified(historicAlgo.Guid);

                            algo.IsCleared = true;
                        }

                        _dom_algos.ClearAlgo(algo.AlgoGuid);
                    }
                }

                await _dgv.ProcessUpdate(true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, $"{nameof(AcknowledgedCompletedAlgos)}");
            }
        }

        /// <summary>
        /// Besides disposing designer components, unsubscribes from the source's update event and
        /// hands the buffer back to BufferManager, so later list updates no longer reach this
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (_dom_algos != null)
                _dom_algos.DisplayListUpdated -= Instance_DisplayListUpdated;

            BufferManager.Instance.DisposeOfBuffer(_algoBuffer);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup. It sets font scaling and Name, which also renames the inner grid,
        /// and wires the Load handler that fills the grid.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swAlgosTable";
            Load += swAlgosTable_Load;
            ResumeLayout(false);
        }
    }
}
