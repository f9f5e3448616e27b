/*
 * Shows execution algos in a sortable, groupable grid and lets the user start, stop, cancel orders
 * for, archive, delete or inspect them from the Action column, the context menu or public calls.
 * The constructor builds the grid, its columns, its context menu items and a default filter that
 * hides archived rows, and creates a buffer whose callback reloads the grid from a DOM_Algos
 * display list. On Load the grid is filled once and the buffer is subscribed to display list
 * updates, so later changes reach the grid only through that buffer. The Action column is kept in
 * step in three places: FormatActionCellValueText picks its text, ActionStyling its colour, and
 * RunActionOnAlgos matches the clicked cell's formatted text to decide what to run. Archive and
 * delete paths call ExecutionAlgoManager and then force a grid refresh; Dispose unsubscribes by
 * buffer id and hands the buffer back to the buffer manager.
 */
using MITEVEX.Core.Utilities;
using Newtonsoft.Json;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Algos;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    /// <summary>
    /// User control that wraps a swDataGridView of DisplayAlgo rows and exposes it through IswTable
    /// via DisplayColumns, Table and DataGrid.
    /// </summary>
    public class swAlgosTable : UserControl, IswTable
    {
        /// <summary>
        /// Source of the display list. It is null until OverrideDOM sets it or the Load handler
        /// falls back to DOM_Algos.Instance, so methods that use it, such as CancelAlgoOrders,
        /// depend on Load having run.
        /// </summary>
        private DOM_Algos _dom_algos;

        /// <summary>
        /// Read by OverrideDOM, which throws when this is true, to reject a data source swap after
        /// loading.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Created in the constructor before InitializeComponent, because InitializeComponent
        /// assigns Name and this class's Name setter writes to this grid.
        /// </summary>
        private swDataGridView<DisplayAlgo> _dgv;

        /// <summary>
        /// Last-item buffer whose callback is action; the payload type is empty, so each signal
        /// only means the display list changed and the callback rereads the whole list.
        /// </summary>
        private SWSingleActionBuffer<EmptyBufferType> _algoBuffer;

        private IContainer components;

        /// <summary>
        /// The getter returns the inner grid's name while the setter writes both names. Example:
        /// setting "algos" makes the control "algos" and the grid "algos_UnderlyingGrid", and
        /// reading Name afterwards returns "algos_UnderlyingGrid".
        /// </summary>
        public string Name
        {
            get
            {
                return _dgv.Name;
            }

            set
            {
                base.Name = value;

                _dgv.Name = value + "_UnderlyingGrid";
            }
        }

        /// <summary>
        /// Filter that keeps rows whose IsArchived equals false; AddFilterCleared sets its column,
        /// operator and value and adds it to the grid. It is public so callers can reach the filter
        /// after construction.
        /// </summary>
        public FilterBy HideArchivedFilter { get; } = new FilterBy();

        /// <summary>
        /// Construction order matters: the grid must exist before InitializeComponent, columns must
        /// be set before the filter looks up the IsArchived column, and the buffer is created last
        /// but only subscribed on Load.
        /// </summary>
        public swAlgosTable()
        {
            // Without this line first, the Name assignment inside InitializeComponent would hit a
            // null grid.
            _dgv = new swDataGridView<DisplayAlgo>(this);
            InitializeComponent();

            // Single click runs the Action or Info cell behaviour; double click opens the algo
            // detail for the other columns.
            _dgv.CellDoubleClick += _dgv_CellDoubleClick;
            _dgv.CellClick += _dgv_CellClick;

            // SetupDisplayColumns runs before AddFilterCleared; in the other order the filter's
            // SingleOrDefault lookup over DisplayColumns would find no IsArchived column and the
            // filter column would be null.
            SetupDisplayColumns();
            SetupAlgoManagerToolStripMenuItems();
            AddFilterCleared();
            // The buffer calls action with a setting of 150 and is registered under the name
            // swAlgoTableBuffer with the shared buffer manager, which is also what Dispose returns
            // it to.
            _algoBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 150, "swAlgoTableBuffer");
        }

        /// <summary>
        /// Lets a caller supply its own DOM_Algos in place of the shared instance; it must be
        /// called before Load, because the Load handler fills the grid and subscribes the buffer to
        /// whichever instance is set at that moment.
        /// </summary>
        public void OverrideDOM(DOM_Algos dom_algos)
        {
            if (_loaded)
            {
                throw new Exception("You can only override the DOM before the swAlgosTable has load event has fired");
            }

            _dom_algos = dom_algos;
        }

        /// <summary>
        /// Buffer callback: replaces the grid's underlying data with a fresh display list. Any
        /// failure is reported through SWFunnel.AppFeedback at Error level instead of being thrown
        /// back into the buffer.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            try
            {
                await _dgv.UpdateUnderlyingDataList(_dom_algos.GetDisplayList());
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Async void Load handler: picks the data source, fills the grid once, then subscribes the
        /// buffer so later display list changes refresh the grid. The outer catch logs the failure
        /// and the inner empty catch swallows a logging failure, since an exception escaping an
        /// async void handler is raised on the UI synchronization context.
        /// </summary>
        private async void swAlgosTable_Load(object sender, EventArgs e)
        {
            try
            {
                // No override was given through OverrideDOM, so the shared instance is used.
                if (_dom_algos == null)
                {
                    _dom_algos = DOM_Algos.Instance;
                }

                // Initial fill happens before the subscription; from here on the grid is refreshed
                // only by the buffer callback.
                await _dgv.UpdateUnderlyingDataList(_dom_algos.GetDisplayList());
                _dom_algos.SubscribeToDisplayListUpdated(_algoBuffer);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(swAlgosTable_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Builds every column definition and hands the list to the grid in one call. Each column
        /// binds to a DisplayAlgo property through reflection with nameof, and affixes attach an
        /// icon or a currency suffix read from another property of the same row. IsVisible false
        /// hides a column at start, and AllowUserToChangeVisibility false keeps it out of the
        /// user's reach.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> cols = new List<DisplayColumn>();

            var exch = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Exchange)),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 98,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            // Prefix icon is looked up from the row's Exchange value through
            // ImageUtils.GetExchangeImage.
            Affix.AddImageAffix(AffixType.Prefix, exch, DisplayColumnAffixType.Image, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Exchange)), true, ImageUtils.GetExchangeImage, "Icon");
            cols.Add(exch);

            var exchAcct = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.AccountName)),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 168,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            cols.Add(exchAcct);

            var symEx = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolEx)),
                ColumnHeader = "Symbol (Exch)",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 150,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            // The coin icon for the symbol column is taken from BaseCurrency, not from the symbol
            // text itself.
            Affix.AddImageAffix(AffixType.Prefix, symEx, DisplayColumnAffixType.Image, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon");
            cols.Add(symEx);

            // InstrumentKind values go through CustomDataGridViewCommon.FormatNoneAsBlank before
            // display.
            var instrument = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.InstrumentKind)),
                ColumnHeader = "Type",
                FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
                AllowGroupBy = true,
                ColumnIndex = 3,
                ColumnWidth = 85,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            cols.Add(instrument);

            var algoName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.AlgoName)),
                ColumnHeader = "Name",
                AllowGroupBy = true,
                ColumnIndex = 4,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            cols.Add(algoName);

            // LongShortGreenRed colours by the row's Side, not by this cell's value, so every
            // column using it shows the same buy or sell colour across a row.
            var side = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Side)),
                ColumnHeader = "Side",
                FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = true,
                ColumnIndex = 5,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            cols.Add(side);

            // Defaults to N2 with Magnitude selected and lets the user pick another format; the
            // suffix shows the row's QuantityExchangeUnit next to the number.
            var totalOrderVolume = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.TotalOrderVolume)),
                ColumnHeader = "Total Order Volume",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = false,
                ColumnIndex = 6,
                ColumnWidth = 130,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, totalOrderVolume, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(totalOrderVolume);

            // Same figure in the user's currency, hidden at start; its suffix comes from
            // UserCurrencyAtTimeOfCreation rather than the exchange unit.
            var totalOrderVolumeUser = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.TotalOrderVolumeUserCurrency)),
                ColumnHeader = "Total Order Volume (User)",
                ConditionalCellStyle = LongShortGreenRed,
                IsVisible = false,
                AllowGroupBy = false,
                ColumnIndex = 6,
                ColumnWidth = 130,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, totalOrderVolumeUser, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.UserCurrencyAtTimeOfCreation)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(totalOrderVolumeUser);

            // Hidden at start; suffixed with the exchange unit like the total volume column.
            var orderVolumePlaced = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.OrderVolumePlaced)),
                ColumnHeader = "Volume Placed",
                ConditionalCellStyle = LongShortGreenRed,
                IsVisible = false,
                AllowGroupBy = false,
                ColumnIndex = 7,
                ColumnWidth = 150,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, orderVolumePlaced, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(orderVolumePlaced);

            // Visible filled amount in exchange units, coloured by side like the other volume
            // columns.
            var filledQuantity = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.FilledQuantity)),
                ColumnHeader = "Filled Quantity",
                ConditionalCellStyle = LongShortGreenRed,
                AllowGroupBy = false,
                ColumnIndex = 8,
                ColumnWidth = 130,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, filledQuantity, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuantityExchangeUnit)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(filledQuantity);

            // User currency counterpart of the filled quantity, hidden at start and suffixed with
            // UserCurrencyAtTimeOfCreation.
            var filledQuantityUser = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.FilledQuantityUserCurrency)),
                ColumnHeader = "Filled Quantity (User)",
                ConditionalCellStyle = LongShortGreenRed,
                IsVisible = false,
                AllowGroupBy = false,
                ColumnIndex = 8,
                ColumnWidth = 130,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };

            Affix.AddTextAffix(AffixType.Suffix, filledQuantityUser, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.UserCurrencyAtTimeOfCreation)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(filledQuantityUser);

            // Average execution price is suffixed with the quote currency and has no side
            // colouring, unlike the volume columns.
            var averageExecutionPrice = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.AverageExecutionPrice)),
                ColumnHeader = "Avg Exec Price",
                ColumnIndex = 9,
                ColumnWidth = 100,
                DefaultFormat = "N2",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
            };
            Affix.AddTextAffix(AffixType.Suffix, averageExecutionPrice, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.QuoteCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(averageExecutionPrice);

            // Rendered as a progress bar column and left blank on grouped rows through
            // HideOnGroupedRows.
            var progress = new DisplayColumn()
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
            cols.Add(progress);

            // No width is given, so the grid's default width applies to this column.
            var state = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.State)),
                ColumnHeader = "Last State",
                AllowGroupBy = true,
                ColumnIndex = 11,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            cols.Add(state);

            // The text shown here is exactly what _dgv_CellClick compares when the cell is
            // clicked, so FormatActionCellValueText, ActionStyling and RunActionOnAlgos must agree
            // on the same button texts.
            var action = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Action)),
                ColumnHeader = "Action",
                ConditionalCellStyle = ActionStyling,
                FormatCellValueText = FormatActionCellValueText,
                UseMouseOverFormatting = true,
                AllowGroupBy = false,
                ColumnIndex = 12,
                ColumnWidth = 90,
                ColumnAlignment = DataGridViewContentAlignment.TopCenter,
            };
            cols.Add(action);

            // Image column hidden at start, which the user cannot change; a click on it opens the
            // algo detail through _dgv_CellClick.
            var info = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.Info)),
                ColumnHeader = "Info",
                AllowGroupBy = false,
                UseMouseOverFormatting = true,
                ColumnIndex = 13,
                ColumnWidth = 50,
                DataGridViewColumnType = DataGridViewColumnType.DataGridViewImageColumn,
                Image = ThemeIcons.ChangeColor(Properties.Resources.Info, ThemeColors.DGV_ForeColor),
                ColumnAlignment = DataGridViewContentAlignment.TopCenter,
                AllowUserToChangeVisibility = false,
                IsVisible = false
            };
            cols.Add(info);

            // Start time uses TimeUtils.DateFormatDefault and is blanked on grouped rows.
            var startTime = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.StartTime)),
                ColumnHeader = "Start Time",
                HideOnGroupedRows = true,
                DefaultFormat = TimeUtils.DateFormatDefault,
                ColumnIndex = 14,
                ColumnWidth = 91,
            };
            cols.Add(startTime);

            // End time uses the same date format and grouped-row rule but is hidden at start.
            var endTime = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.EndTime)),
                ColumnHeader = "End Time",
                HideOnGroupedRows = true,
                DefaultFormat = TimeUtils.DateFormatDefault,
                ColumnIndex = 15,
                ColumnWidth = 91,
                IsVisible = false,
            };
            cols.Add(endTime);

            // Hidden alternative symbol column that takes its coin icon from BaseCurrency, as the
            // exchange symbol column does.
            var symSW = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SymbolSW)),
                ColumnHeader = "SymbolSW",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 16,
                ColumnWidth = 150,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
            };
            Affix.AddImageAffix(AffixType.Prefix, symSW, DisplayColumnAffixType.Image, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon");
            cols.Add(symSW);

            // AddFilterCleared finds this column by its bound property, so binding it to anything
            // other than IsArchived would leave the hide-archived filter without a column. Cells
            // show a tick for true and a blank otherwise.
            var archived = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.IsArchived)),
                ColumnHeader = "Archived",
                AllowGroupBy = true,
                IsVisible = false,
                AllowUserToChangeVisibility = true,
                ColumnIndex = 17,
                ColumnWidth = 90,
                ColumnAlignment = DataGridViewContentAlignment.TopCenter,
                FormatCellValueText = CustomDataGridViewCommon.FormatBoolAsTickBlankCellValueText,
                ConditionalCellStyle = CustomDataGridViewCommon.TickCellValueTextCellStyle,
            };
            cols.Add(archived);

            // All four slippage columns share FormatSlippageStyle colouring and take their suffix
            // from BasisPointsCurrency.
            var arrivalPriceSlippage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ArrivalPriceSlippage)),
                ColumnHeader = "Arrival Slippage",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 18,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = FormatSlippageStyle
            };
            Affix.AddTextAffix(AffixType.Suffix, arrivalPriceSlippage, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BasisPointsCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(arrivalPriceSlippage);

            var sweepSlippage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.SweepSlippage)),
                ColumnHeader = "Sweep Slippage",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 19,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = FormatSlippageStyle
            };
            Affix.AddTextAffix(AffixType.Suffix, sweepSlippage, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BasisPointsCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(sweepSlippage);

            var vwapSlippage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.VWAPSlippage)),
                ColumnHeader = "VWAP Slippage",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 20,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = FormatSlippageStyle
            };
            Affix.AddTextAffix(AffixType.Suffix, vwapSlippage, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BasisPointsCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(vwapSlippage);

            var twapSlippage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.TWAPSlippage)),
                ColumnHeader = "TWAP Slippage",
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 21,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalCellStyle = FormatSlippageStyle
            };
            Affix.AddTextAffix(AffixType.Suffix, twapSlippage, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BasisPointsCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(twapSlippage);

            // Fees in user currency, suffixed with UserCurrencyAtTimeOfCreation.
            var exchangeFee = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ExchangeFeeInUserCurrency)),
                ColumnHeader = "Exchange Fees (User)",
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 22,
                ColumnWidth = 120,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, exchangeFee, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.UserCurrencyAtTimeOfCreation)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(exchangeFee);

            // Fees in basis points, suffixed with BasisPointsCurrency like the slippage columns.
            var exchangeFeeBasisPoints = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ExhcangeFeeInBasisPoints)),
                ColumnHeader = "Exchange Fees (bps)",
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 23,
                ColumnWidth = 120,
                DefaultFormat = "N2",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, exchangeFeeBasisPoints, DisplayColumnAffixType.Text, typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BasisPointsCurrency)), textValue: null, isVisible: true, textFontColourMethod: CustomDataGridViewCommon.GetCurrencySuffixFontColour, name: "Currency");
            cols.Add(exchangeFeeBasisPoints);

            // P2 multiplies by 100 and adds a percent sign, so a stored 0.125 shows as 12.50 %
            // under a typical culture.
            var makerPercentage = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.MakerPercentage)),
                ColumnHeader = "Maker Percentage",
                DefaultFormat = "P2",
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 24,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            cols.Add(makerPercentage);

            // Same P2 rule as the maker percentage: a stored 0.3 shows as 30.00 %.
            var participationRate = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ParticipationRate)),
                ColumnHeader = "Participation Rate",
                DefaultFormat = "P2",
                AllowGroupBy = false,
                IsVisible = true,
                ColumnIndex = 25,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };
            cols.Add(participationRate);

            // Hidden at start, but the user can show it and group by it.
            var baseCurrency = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.BaseCurrency)),
                ColumnHeader = "Base Currency",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 26,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
                AllowUserToChangeVisibility = true
            };
            cols.Add(baseCurrency);

            // Hidden at start, and the user cannot make it visible.
            var apikeyId = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.ApiKeyUniqueId)),
                ColumnHeader = "API Key ID",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 27,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
                AllowUserToChangeVisibility = false,
            };
            cols.Add(apikeyId);

            // Hidden at start, groupable, and the user can show it.
            var stopReason = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.StopReason)),
                ColumnHeader = "Stop Reason",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 28,
                ColumnWidth = 120,
                ColumnAlignment = DataGridViewContentAlignment.TopLeft,
                AllowUserToChangeVisibility = true
            };
            cols.Add(stopReason);

            // All definitions reach the grid together; DisplayColumns reflects this list
            // afterwards.
            _dgv.SetDisplayColumns(cols);
        }

        /// <summary>
        /// Colours a slippage value green when it is zero or below and red when above zero.
        /// Examples: -1.5 and 0 give PositiveGreen, 2.3 gives NegativeRed. A null row or a cell
        /// value that is not a boxed decimal, including a null cell, leaves the incoming style
        /// unchanged.
        /// </summary>
        private DataGridViewCellStyle FormatSlippageStyle(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            if (rowValue == null)
            {
                return cellStyle;
            }

            decimal val;
            // Only a decimal is coloured; a boxed double or int falls to the else branch and keeps
            // the base style.
            if (cellValue is decimal)
            {
                val = (decimal)cellValue;
            }
            else
            {
                return cellStyle;
            }

            // A copy is changed so the shared incoming style object is left as it was for other
            // cells.
            var style = new DataGridViewCellStyle(cellStyle);

            var color = val <= 0 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
            style.ForeColor = style.SelectionForeColor = color;

            return style;
        }

        /// <summary>
        /// Colours a cell by the row's order side: Sell gets DGV_ForeColorQuantityNegative, Buy
        /// gets DGV_ForeColorQuantityPositive, and any other result returns the original style.
        /// Selected cells get the same colour so the colour stays while a row is highlighted.
        /// Errors are logged and the base style is returned so painting goes on.
        /// </summary>
        private DataGridViewCellStyle LongShortGreenRed(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || !(rowValue is DisplayAlgo row))
                {
                    return cellStyle;
                }

                var style = new DataGridViewCellStyle(cellStyle);

                // Side is converted to BuySell through ExchangeUtils.GetBuySellFromOrderSide, once
                // per branch tested.
                if (MITEVEX.Utilities.ExchangeUtils.GetBuySellFromOrderSide(row.Side) == MITEVEX.Models.EngineModels.BuySell.Sell)
                {
                    style.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (MITEVEX.Utilities.ExchangeUtils.GetBuySellFromOrderSide(row.Side) == MITEVEX.Models.EngineModels.BuySell.Buy)
                {
                    style.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    style.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                {
                    return cellStyle;
                }
                return style;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(LongShortGreenRed));
                return cellStyle;
            }
        }

        /// <summary>
        /// For an algo loaded from cache the Info cell value is swapped for a blank 32 by 32
        /// bitmap; non-algo rows and live algos keep the original value.
        /// </summary>
        private object FormatInfoDisplay(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayAlgo> row))
            {
                return value;
            }

            if (row.Row.Algo.WasLoadedFromCache())
            {
                return new Bitmap(32, 32); // Return an empty bitmap to show the button
            }
            return value;
        }

        /// <summary>
        /// Picks the Action text. A single row uses its own algo's button text. A group row
        /// flattens to its leaf algos and shows a button text only when they all share the same
        /// State, the same live-with-unfilled-orders flag and the same IsCompleted value; otherwise
        /// the grid's default display value is kept, so a mixed group offers no bulk action.
        /// </summary>
        private object FormatActionCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
        {
            if (dataRow == null || !(dataRow is DisplayRow<DisplayAlgo> row))
            {
                return displayValue;
            }

            DisplayAlgo algo = null;

            if (row.IsGroup)
            {
                // Leaf algos of the group; the later checks run over this flat list.
                var grps = row.FlattenCollection(row.Groups, true);

                // Example: a group with two Running algos and one Stopped gives a count of 2 and
                // returns the default text. An empty group gives 0 and also returns here, so First
                // below never runs on an empty list.
                var distinctStates = grps.Select(x => x.State).Distinct().Count();

                if (distinctStates != 1)
                {
                    return displayValue;
                }

                // The flag is true only for an algo that was not loaded from cache and still has
                // unfilled orders.
                var distinctLiveWithUnfilledFlags = grps.Select(x => !x.Algo.WasLoadedFromCache() && x.Algo.HasUnfilledOrders()).Distinct().Count();

                if (distinctLiveWithUnfilledFlags != 1)
                {
                    return displayValue;
                }

                var distinctCompletedFlags = grps.Select(x => x.IsCompleted).Distinct().Count();

                if (distinctCompletedFlags != 1)
                {
                    return displayValue;
                }

                // With all three checks passed, the first leaf's button text is shown for the
                // whole group.
                algo = grps.First();
            }
            else
            {
                algo = row.Row;
            }

            if (algo == null)
            {
                return displayValue;
            }

            // GetButtonText picks the AlgoButtonText value and AlgoUIHelper.GetDisplayText turns
            // it into the label that RunActionOnAlgos later compares.
            return AlgoUIHelper.GetDisplayText(SharedDisplayAlgoUIHelper.GetButtonText(algo)); ;
        }

        /// <summary>
        /// kind of similar to DataRow.ButtonSelector
        /// i.e. what happens when you click the button should be the same as displayed
        /// </summary>
        private static DataGridViewCellStyle ActionStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
        {
            // Uses the helper's colour for the row's button text when TryGetAlgoButtonColor
            // provides one; otherwise it falls back to comparing the cell value with each button's
            // display text. Non-algo rows and errors return the base style, and a row matching
            // nothing still gets an unchanged copy.
            try
            {
                if (rowValue == null || !(rowValue is DisplayAlgo row))
                {
                    return cellStyle;
                }

                var style = new DataGridViewCellStyle(cellStyle);

                if (SharedDisplayAlgoUIHelper.TryGetAlgoButtonColor(SharedDisplayAlgoUIHelper.GetButtonText(row), out Color textColor))
                {
                    style.ForeColor = textColor;
                    style.SelectionForeColor = textColor;
                }
                else if (cellValue == AlgoUIHelper.GetDisplayText(AlgoButtonText.Start))
                {
                    style.ForeColor = ThemeColors.PositiveGreen;
                    style.SelectionForeColor = ThemeColors.PositiveGreen;
                }
                else if (cellValue == AlgoUIHelper.GetDisplayText(AlgoButtonText.Stop))
                {
                    style.ForeColor = ThemeColors.Red;
                    style.SelectionForeColor = ThemeColors.Red;
                }
                else if (cellValue == AlgoUIHelper.GetDisplayText(AlgoButtonText.CancelOrders))
                {
                    style.ForeColor = ThemeColors.WarningOrange;
                    style.SelectionForeColor = ThemeColors.WarningOrange;
                }
                else if (cellValue == AlgoUIHelper.GetDisplayText(AlgoButtonText.Archive))
                {
                    style.ForeColor = ThemeColors.Gray;
                    style.SelectionForeColor = ThemeColors.Gray;
                }
                else if (cellValue == AlgoUIHelper.GetDisplayText(AlgoButtonText.Delete))
                {
                    style.ForeColor = ThemeColors.Gray;
                    style.SelectionForeColor = ThemeColors.Gray;
                }

                return style;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, nameof(ActionStyling));
                return cellStyle;
            }
        }

        /// <summary>
        /// Cannot do this in the designer because AlwaysOn needs to be set after the column is registered
        /// </summary>
        private void AddFilterCleared()
        {
            // SingleOrDefault gives null when no column binds IsArchived and throws when more than
            // one does. With Equals and false, a row whose IsArchived is true is hidden and one
            // with false stays.
            HideArchivedFilter.FilterByColumn = _dgv.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayAlgo).GetProperty(nameof(DisplayAlgo.IsArchived)));
            HideArchivedFilter.FilterOperator = FilterOperator.Equals;
            HideArchivedFilter.Value = false;
            // Once added here, the filter applies to the grid from construction onward.
            _dgv.Filters.Add(HideArchivedFilter);
        }

        #region Algo Manager Actions
        /// <summary>
        /// Exposes the grid's own column list, so changes through this property change the grid
        /// directly.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

        /// <summary>
        /// Hidden from the designer and its serialization; the table control is this user control
        /// itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;

        /// <summary>
        /// Gives callers the inner grid through the IswDataGridView interface.
        /// </summary>
        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Inserts the context menu items at fixed positions 0 to 6 in the order shown. Each item
        /// is paired with a predicate that receives the mouse event and the row: Detail, Trade DMA,
        /// Send Algo Cache and the separator share
        /// CustomDataGridViewCommon.DisplayDetailsContextMenuItem, while Archive, Delete and Move
        /// to Automations use the static predicates in this region.
        /// </summary>
        private void SetupAlgoManagerToolStripMenuItems()
        {
            var miDetail = new swToolStripMenuItem()
            {
                Text = "Detail",
                Image = Properties.Resources.Info_White,
            };
            miDetail.Click += miDetails_Click;
            _dgv.InsertToolStripMenuItem(0, miDetail, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            var miTradeDMA = new swToolStripMenuItem()
            {
                Text = "Trade DMA",
                Image = Properties.Resources.Candle_White,
            };
            miTradeDMA.Click += miTradeDMA_Click;
            _dgv.InsertToolStripMenuItem(1, miTradeDMA, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);


            var miArchive = new swToolStripMenuItem()
            {
                Text = "Archive",
                Image = Properties.Resources.Broom_White,
            };
            miArchive.Click += miArchive_Click;
            _dgv.InsertToolStripMenuItem(2, miArchive, DisplayArchiveMenuItem);

            var miDelete = new swToolStripMenuItem()
            {
                Text = "Delete",
                Image = Properties.Resources.Bin_White,
            };
            miDelete.Click += miDelete_Click;
            _dgv.InsertToolStripMenuItem(3, miDelete, DisplayDeleteMenuItem);

            var miSendAlgoCache = new swToolStripMenuItem()
            {
                Text = "Send Algo Cache",
                Image = Properties.Resources.Warning_White,
            };
            miSendAlgoCache.Click += miSendAlgoLogs_Click;
            _dgv.InsertToolStripMenuItem(4, miSendAlgoCache, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            // The separator uses the same predicate as the detail items, so it shows and hides
            // together with them.
            var divider = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(5, divider, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            // Shown only when DisplayMoveToAutomation allows it, which mirrors the checks in
            // miMoveToAutomations_Click.
            var miMoveToAutomations = new swToolStripMenuItem()
            {
                Text = "Move to Automations",
                Image = Properties.Resources.Shuttle_White_12,
            };
            miMoveToAutomations.Click += miMoveToAutomations_Click;
            _dgv.InsertToolStripMenuItem(6, miMoveToAutomations, DisplayMoveToAutomation);
        }

        /// <summary>
        /// Opens the detail view for the single selected algo row. With zero or several rows
        /// selected, or a row whose Tag is not an algo display row, it does nothing; errors are
        /// logged through Error_UI.
        /// </summary>
        private async void miDetails_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }

                var rowInd = _dgv.SelectedRows[0].Index;
                var row = _dgv.Rows[rowInd];

                if (!(row.Tag is DisplayRow<DisplayAlgo> disp))
                {
                    return;
                }

                await SharedDisplayAlgoUIHelper.ShowAlgoDetail(disp.Row);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miDetails_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens direct trading for the selected algo. A selection count other than one, or a null
        /// algo, throws with a message that the catch logs; a Tag of another type raises an invalid
        /// cast that is logged the same way.
        /// </summary>
        private async void miTradeDMA_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var row = _dgv.SelectedRows[0];
                var displayRow = (DisplayRow<DisplayAlgo>)row.Tag;
                var algo = displayRow.Row;

                if (algo == null)
                {
                    throw new Exception("Could not find the selected algo");
                }

                await SharedDisplayAlgoUIHelper.TradeDMA(algo);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miTradeDMA_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Archives the one selected algo by passing a one-item list to ArchiveCompletedAlgos,
        /// which also refreshes the grid.
        /// </summary>
        private async void miArchive_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var row = _dgv.SelectedRows[0];
                var displayRow = (DisplayRow<DisplayAlgo>)row.Tag;
                DisplayAlgo algo = displayRow.Row;

                if (algo == null)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var archiveList = new List<DisplayAlgo>() { algo };
                await ArchiveCompletedAlgos(archiveList);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miArchive_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows Archive only for a single algo row clicked inside a cell: null or group rows, a
        /// header row or column (index -1) and non-algo rows return false, and
        /// SharedDisplayAlgoUIHelper.CanArchive decides the rest.
        /// </summary>
        public static bool DisplayArchiveMenuItem(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            if (displayRow == null || displayRow.IsGroup)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }

            if (!(displayRow is DisplayRow<DisplayAlgo> algo))
            {
                return false;
            }

            return SharedDisplayAlgoUIHelper.CanArchive(algo.Row);
        }

        /// <summary>
        /// Deletes the one selected algo through DeleteCompletedAlgos, which archives it first when
        /// it is not yet archived.
        /// </summary>
        private async void miDelete_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var row = _dgv.SelectedRows[0];
                var displayRow = (DisplayRow<DisplayAlgo>)row.Tag;
                DisplayAlgo algo = displayRow.Row;

                if (algo == null)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var archiveList = new List<DisplayAlgo>() { algo };
                await DeleteCompletedAlgos(archiveList);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miDelete_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same checks as DisplayArchiveMenuItem, ending in SharedDisplayAlgoUIHelper.CanRemove
        /// instead of CanArchive.
        /// </summary>
        public static bool DisplayDeleteMenuItem(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            if (displayRow == null || displayRow.IsGroup)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }

            if (!(displayRow is DisplayRow<DisplayAlgo> algo))
            {
                return false;
            }

            return SharedDisplayAlgoUIHelper.CanRemove(algo.Row);
        }

        /// <summary>
        /// Sends the selected algo's logs and reports the outcome in a message box. Selection and
        /// lookup failures throw and are logged through Error_UI rather than shown to the user in a
        /// box.
        /// </summary>
        private async void miSendAlgoLogs_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    throw new Exception("Could not find the selected algo");
                }

                var row = _dgv.SelectedRows[0];
                var displayRow = (DisplayRow<DisplayAlgo>)row.Tag;
                var algo = displayRow.Row;

                if (algo == null)
                {
                    throw new Exception("Could not find the selected algo");
                }

                // A live session algo is preferred; only when none matches the GUID is the
                // historical algo fetched, and a null from that fetch ends in the exception below.
                if (!WinFormsServiceProvider.ExecutionAlgoManager.TryGetSessionAlgo(algo.AlgoGuid, out var selectedAlgo))
                {
                    selectedAlgo = await WinFormsServiceProvider.ExecutionAlgoManager.GetHistoricalAlgo(algo.AlgoGuid);
                }

                if (selectedAlgo == null)
                {
                    throw new Exception($"Could not find algo with GUID: {algo.AlgoGuid}");
                }

                var feedback = await selectedAlgo.SendAlgoLogs();

                // Success and failure both end in a message box; the failure text includes
                // feedback.ErrorMessage.
                if (feedback.Success)
                {
                    swMessageBox.Show("Algo cache sent successfully", "Success", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    swMessageBox.Show("Report failed to send: " + feedback.ErrorMessage + ". Please send an email to support@vendor.example", "Error", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miSendAlgoLogs_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Turns a running live algo into an automation. Only one selected row, an algo not loaded
        /// from cache, and the Running state pass; anything else returns quietly. The algo's name
        /// and parameters feed a new AlgoTradeAction shown in the add automation form.
        /// </summary>
        private async void miMoveToAutomations_Click(object sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }

                var rowInd = _dgv.SelectedRows[0].Index;
                var row = _dgv.Rows[rowInd];

                if (!(row.Tag is DisplayRow<DisplayAlgo> displayRow))
                {
                    return;
                }

                if (displayRow.Row.Algo == null || displayRow.Row.Algo.WasLoadedFromCache())
                {
                    return;
                }

                var algo = displayRow.Row.Algo;

                // Algos in any other state are left alone; DisplayMoveToAutomation applies the
                // same rule so the menu item is hidden in those cases.
                if (algo.GetAlgoInfo().State != AlgorithmState.Running)
                {
                    return;
                }

                var algoParams = algo.GetParamsBase();
                var algoName = algo.GetAlgoInfo().AlgoName;

                var tradeAction = new AlgoTradeAction(algoName, algoParams);

                // The form is disposed when the using block ends, whatever the dialog result.
                using (var frm = new frmAddAutomation(tradeAction, frmAddAutomation.FormAddAutomationType.Add))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        // The algo is disposed only after the automation processes have started
                        // and only on OK; cancelling the dialog leaves the algo as it was.
                        await frm.AutomationWorker.StartAutomationProcesses();
                        algo.Dispose();
                    }
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miMoveToAutomations_Click));
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Returns true only for a single algo row clicked inside a cell whose algo is live, not
        /// loaded from cache, and in the Running state, matching the early returns in
        /// miMoveToAutomations_Click.
        /// </summary>
        public static bool DisplayMoveToAutomation(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, IDisplayRow displayRow)
        {
            if (displayRow == null || displayRow.IsGroup)
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
            {
                return false;
            }

            if (!(displayRow is DisplayRow<DisplayAlgo> algoRow))
            {
                return false;
            }

            if (algoRow.Row.Algo == null || algoRow.Row.Algo.WasLoadedFromCache())
            {
                return false;
            }

            if (algoRow.Row.Algo.GetAlgoInfo().State == AlgorithmState.Running)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Opens the algo detail on a double click anywhere except the Action and Info columns,
        /// whose single-click behaviour in _dgv_CellClick already acts. Header rows (index -1) and
        /// non-algo rows are ignored.
        /// </summary>
        private async void _dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }

                var dgvSender = (DataGridView)sender;

                var row = dgvSender.Rows[e.RowIndex];

                if (!(row.Tag is DisplayRow<DisplayAlgo> displayRow))
                {
                    return;
                }

                var col = dgvSender.Columns[e.ColumnIndex];

                var colName = col.DataPropertyName;

                // Columns are told apart by DataPropertyName, which equals the bound DisplayAlgo
                // property name.
                if (colName == nameof(DisplayAlgo.Action) || colName == nameof(DisplayAlgo.Info))
                {
                    return;
                }

                await SharedDisplayAlgoUIHelper.ShowAlgoDetail(displayRow.Row);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_dgv_CellDoubleClick));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Dispatches single clicks: the Action column runs the action matching its text, the Info
        /// column opens the detail, and other columns do nothing here.
        /// </summary>
        private async void _dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }

                var dgvSender = (DataGridView)sender;

                var row = dgvSender.Rows[e.RowIndex];

                if (!(row.Tag is DisplayRow<DisplayAlgo> displayRow))
                {
                    return;
                }

                var col = dgvSender.Columns[e.ColumnIndex];

                var colName = col.DataPropertyName;

                if (colName == nameof(DisplayAlgo.Action))
                {
                    await RunActionOnAlgos(e, dgvSender, displayRow);
                }
                else if (colName == nameof(DisplayAlgo.Info))
                {
                    await SharedDisplayAlgoUIHelper.ShowAlgoDetail(displayRow.Row);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_dgv_CellClick));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs the action named by the clicked cell's formatted text, which
        /// FormatActionCellValueText produced. A group row expands to all its leaf algos. Text that
        /// matches no button label, such as a mixed group's default text, runs nothing. Start and
        /// Stop are also told whether a group was clicked.
        /// </summary>
        private async Task RunActionOnAlgos(DataGridViewCellEventArgs e, DataGridView dgv, DisplayRow<DisplayAlgo> algo)
        {
            string cellText = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString();

            var algos = new List<DisplayAlgo>();

            if (algo.IsGroup)
            {
                algos.AddRange(algo.FlattenCollection(algo.Groups, true));
            }
            else
            {
                algos.Add(algo.Row);
            }

            // Each branch compares with AlgoUIHelper.GetDisplayText of one button, the same
            // mapping used to draw the label.
            if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.LoadAccount))
            {
                await SharedDisplayAlgoUIHelper.LoadAccounts(algos);
            }
            else if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.Start))
            {
                await SharedDisplayAlgoUIHelper.StartAlgos(algos, algo.IsGroup);
            }
            else if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.Stop))
            {
                await SharedDisplayAlgoUIHelper.StopAlgos(algos, algo.IsGroup);
            }
            else if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.CancelOrders))
            {
                await CancelAlgoOrders(algos);
            }
            else if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.Archive))
            {
                await ArchiveCompletedAlgos(algos);
            }
            else if (cellText == AlgoUIHelper.GetDisplayText(AlgoButtonText.Delete))
            {
                await DeleteCompletedAlgos(algos);
            }
        }

        /// <summary>
        /// Collects the algos behind all selected rows and starts them together. Header rows are
        /// skipped, but any selected row that is not an algo row aborts the whole call before
        /// anything starts. Example: a group of three plus one single row gives four algos with
        /// isGroup true.
        /// </summary>
        public async Task StartSelectedAlgos()
        {
            var algos = new List<DisplayAlgo>();

            bool isGroup = false;
            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index != -1)
                {
                    var algo = row.Tag as DisplayRow<DisplayAlgo>;

                    if (algo == null)
                    {
                        return;
                    }

                    if (algo.IsGroup)
                    {
                        algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                        isGroup = true;
                    }
                    else
                    {
                        algos.Add(algo.Row);
                    }
                }
            }

            await SharedDisplayAlgoUIHelper.StartAlgos(algos, isGroup);
        }

        /// <summary>
        /// Same collection rules as StartSelectedAlgos, ending in StopAlgos; one group among the
        /// selected rows makes isGroup true.
        /// </summary>
        public async Task StopSelectedAlgos()
        {
            var algos = new List<DisplayAlgo>();

            bool isGroup = false;
            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index != -1)
                {
                    var algo = row.Tag as DisplayRow<DisplayAlgo>;

                    if (algo == null)
                    {
                        return;
                    }

                    if (algo.IsGroup)
                    {
                        algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                        isGroup = true;
                    }
                    else
                    {
                        algos.Add(algo.Row);
                    }
                }
            }

            await SharedDisplayAlgoUIHelper.StopAlgos(algos, isGroup);
        }

        /// <summary>
        /// Archives the selected algos after a Yes/No confirmation. Collection follows
        /// StartSelectedAlgos, and an empty result returns before any prompt.
        /// </summary>
        public async Task ClearSelectedAlgos()
        {
            var algos = new List<DisplayAlgo>();

            bool isGroup = false;
            foreach (DataGridViewRow row in _dgv.SelectedRows)
            {
                if (row.Index != -1)
                {
                    var algo = row.Tag as DisplayRow<DisplayAlgo>;

                    if (algo == null)
                    {
                        return;
                    }

                    if (algo.IsGroup)
                    {
                        algos.AddRange(algo.FlattenCollection(algo.Groups, true));
                        isGroup = true;
                    }
                    else
                    {
                        algos.Add(algo.Row);
                    }
                }
            }

            if (algos.Count == 0)
            {
                return;
            }

            // Confirm
            var s = "";

            if (isGroup)
            {
                s = "You have a group selected\n";
            }

            // The count shown excludes algos already archived, yet the full list is passed on.
            // Example: five selected with two archived asks about 3 algos and sends all 5 to
            // ArchiveCompletedAlgos.
            s += $"Are you sure you want to archive {algos.Where(x => !x.IsArchived).Count()} algos?";
            if (swMessageBox.Show(s, "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            await ArchiveCompletedAlgos(algos);
        }

        /// <summary>
        /// Archives every algo in the shared DOM_Algos.Instance list whose button text is Archive,
        /// without a confirmation prompt.
        /// </summary>
        public async Task ArchiveCompleted()
        {
            await ArchiveCompletedAlgos(DOM_Algos.Instance.GetDisplayList().Where(x => SharedDisplayAlgoUIHelper.GetButtonText(x) == AlgoButtonText.Archive).ToList());
        }

        /// <summary>
        /// Deletes every algo in the shared DOM_Algos.Instance list that is already archived,
        /// without a confirmation prompt.
        /// </summary>
        public async Task DeleteCompleted()
        {
            await DeleteCompletedAlgos(DOM_Algos.Instance.GetDisplayList().Where(x => x.IsArchived).ToList());
        }

        /// <summary>
        /// Cancels open orders for the given algos that are live in this session, feeds each
        /// returned algo info back into _dom_algos, then after five seconds flags the completed
        /// ones it handled. A session algo is picked only when exactly one entry in the list shares
        /// its GUID, so an algo listed twice is skipped.
        /// </summary>
        private async Task CancelAlgoOrders(List<DisplayAlgo> algos)
        {
            var localAlgos = WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos().Where(x => algos.Where(y => y.AlgoGuid == x.GetAlgoInfo().AlgoGuid).Count() == 1);

            var guids = new HashSet<Guid>();

            foreach (var algo in localAlgos)
            {
                var resp = await algo.CancelAllOpenOrdersForAlgoInTerminalStateAndReturnAlgoInfo();

                // The returned info reaches the data source straight away, ahead of the delay
                // below.
                await _dom_algos.OnAlgoInfo(resp);

                guids.Add(resp.AlgoGuid);
            }

            // Task.Delay counts in milliseconds, so the flags below are set five seconds after the
            // last cancel, and the caller's await lasts at least that long.
            await Task.Delay(5000);

            foreach (var algo in algos)
            {
                // Only algos that are completed and whose GUID was returned by a cancel call are
                // flagged. Example: completed A and running B both cancelled gives the flag to A
                // only.
                if (algo.IsCompleted && guids.Contains(algo.AlgoGuid))
                {
                    algo.AttemptedToCancelAllOrdersInTerminalState = true;
                }
            }
        }

        /// <summary>
        /// Archives each algo that has a live Algo object, skipping null ones, and refreshes the
        /// grid once at the end. An exception stops the loop, leaving later algos unarchived and
        /// the refresh skipped, and is logged.
        /// </summary>
        private async Task ArchiveCompletedAlgos(List<DisplayAlgo> algos)
        {
            try
            {
                foreach (var algo in algos)
                {
                    if (algo.Algo != null)
                    {
                        await WinFormsServiceProvider.ExecutionAlgoManager.ArchiveAlgo(algo.Algo);
                    }
                }

                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(ArchiveCompletedAlgos));
            }
        }

        /// <summary>
        /// Removes algos from the archive cache, first archiving any not yet archived that have a
        /// live Algo object. Removal by GUID runs even when Algo is null. As with archiving, one
        /// failure stops the loop and skips the final refresh.
        /// </summary>
        private async Task DeleteCompletedAlgos(List<DisplayAlgo> algos)
        {
            try
            {
                foreach (var algo in algos)
                {
                    if (!algo.IsArchived)
                    {
                        if (algo.Algo != null)
                        {
                            await WinFormsServiceProvider.ExecutionAlgoManager.ArchiveAlgo(algo.Algo);
                        }
                    }

                    await WinFormsServiceProvider.ExecutionAlgoManager.RemoveArchivedAlgoFromCache(algo.AlgoGuid);
                }

                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(DeleteCompletedAlgos));
            }
        }

        /// <summary>
        /// Cleanup runs for both finalizer and explicit disposal: designer components only when
        /// disposing, then the unsubscription by buffer id and the buffer's disposal through the
        /// manager that created it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // _dom_algos is null when Load never ran and OverrideDOM was never called, and the
            // null-conditional call then skips the unsubscription.
            _dom_algos?.UnSubscribeToAutomationReadyStateChanged(_algoBuffer.Id);

            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_algoBuffer);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigning Name here goes through this class's Name setter, which also names the inner
        /// grid, and Load is wired to the handler that fills the grid.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swAlgosTable";
            Load += swAlgosTable_Load;
            ResumeLayout(false);
        }
    }
}
