/*
 * Applies one set of edits to many automation trade actions at once: order type, order side,
 * reduce-only, and either a total volume split evenly or a per-order quantity, both entered in the
 * user's base currency. On load it sums the current buy and sell volumes, subscribes each
 * instrument to best bid/offer updates to cache bid prices, and keeps the largest minimum quantity
 * and minimum value seen. The two quantity inputs fill each other through their text-changed
 * handlers and show minimum warnings. On Accept, a changed order type rebuilds the actions as
 * market orders or validated algo actions; otherwise each action is updated in place and the
 * updates are rolled back if an algo action fails validation. Closing the form unsubscribes the
 * recorded callbacks.
 */
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using static Sandwich.PortfolioManager.Forms.Algos.WinFormsAlgoUIHelper;
using ValidationFeedbackType = MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmBulkEditActions : Form
    {
        /// <summary>
        /// Keeps a reference to the caller's dictionary, so in-place edits made on Accept change
        /// the caller's TradeAction objects; only the order-type path swaps in a new dictionary.
        /// </summary>
        public frmBulkEditActions(Dictionary<Guid, TradeAction> actionsToEdit)
        {
            InitializeComponent();
            this.Actions = actionsToEdit;
            // The title shows the number of actions being edited, e.g. "Edit 3 Actions".
            this.lblTitle.Text = $"Edit {actionsToEdit.Count} Actions";
            // Filling the drop-downs, currencies and quick-fill buttons here, before Load runs,
            // means the controls already hold their defaults when the form first appears.
            SetUserSettings();
            SetColors();
        }

        /// <summary>
        /// Applies theme colours at run time. Buy volume is shown in green and sell volume in red,
        /// and both warning labels share one orange colour.
        /// </summary>
        private void SetColors()
        {
            BackColor = Theming.ThemeColors.FRM_BackColor_DMA;
            lblBuyVolume.ForeColor = Theming.ThemeColors.PositiveGreen;
            lblSellVolume.ForeColor = Theming.ThemeColors.NegativeRed;
            // The inner and loading panels share one back colour, so swapping them with
            // BringToFront during Accept does not change the background.
            this.pnlInner.BackColor = this.pnlLoading.BackColor = Theming.ThemeColors.FRM_BackColor;
            nvcTotalOrderVolume.BackColor = Theming.ThemeColors.OB_RowColor2;
            tpnlQuickQuantityTotal.BackColor = Theming.ThemeColors.OB_RowColor2;
            nvcIndividualOrderQuantity.BackColor = Theming.ThemeColors.OB_RowColor2;
            tpnlIndividualOrderQuantity.BackColor = Theming.ThemeColors.OB_RowColor2;
            nvcIndividualOrderQuantity.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
            nvcTotalOrderVolume.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
            lblWarningIndividualOrderQuantity.ForeColor = lblWarningTotalOrderVolume.ForeColor = Theming.ThemeColors.WarningOrange;
        }

        /// <summary>
        /// Exposes the edited set to the caller. It is reassigned on Accept only when the order
        /// type is changed; otherwise the same TradeAction objects are mutated in place.
        /// </summary>
        public Dictionary<Guid, TradeAction> Actions { get; private set; } = new Dictionary<Guid, TradeAction>();
        /// <summary>
        /// Latest bid per instrument, keyed by the string from GetKey and written by the BBO
        /// callbacks registered in Load. CreateAdaptiveChaseParams reads it to price the chase
        /// distance.
        /// </summary>
        Dictionary<string, decimal?> _prices = new Dictionary<string, decimal?>();
        /// <summary>
        /// Callbacks registered per instrument in Load, kept so FormClosing can unsubscribe with
        /// the same delegate that was subscribed.
        /// </summary>
        Dictionary<IAccountInstrument, Func<BBODTO, Task>> _subscriptions = new Dictionary<IAccountInstrument, Func<BBODTO, Task>>();
        /// <summary>
        /// Largest instrument minimums converted into the user's base currency, filled in Load.
        /// They stay null until a conversion succeeds, and they feed the minimum warnings under
        /// both quantity inputs.
        /// </summary>
        decimal? _minQuantityInUserCurrency, _minValueInUserCurrency;

        //class that holds on the labeltext and the BuySell. This class is needed 
        //because we want to have the same values in the orderSide
        //combobox, however we require also 'All Buy' and 'All Sell'
        private class ChangeOrderSide
        {
            /// <summary>
            /// BuySell.None is not an order side here; it marks the "Reverse" entry, which
            /// GetOrderSide turns into the opposite of each action's own side.
            /// </summary>
            public BuySell BuySell { get; set; }
            public string DisplayString { get; set; }

            /// <summary>
            /// Returns DisplayString so the entry reads "All Buy", "All Sell" or "Reverse" wherever
            /// the object is turned into text.
            /// </summary>
            public override string ToString() => DisplayString;
        }

        /// <summary>
        /// Fills the order-side and order-type choices, sets both numeric inputs and currency
        /// labels to the user's base currency, and loads the four quick-fill amounts into button
        /// text and Tag.
        /// </summary>
        private void SetUserSettings()
        {
            this.cmbOrderSide.Add(new ChangeOrderSide() { BuySell = BuySell.Buy, DisplayString = "All Buy" });
            this.cmbOrderSide.Add(new ChangeOrderSide() { BuySell = BuySell.Sell, DisplayString = "All Sell" });
            this.cmbOrderSide.Add(new ChangeOrderSide() { BuySell = BuySell.None, DisplayString = "Reverse" });
            // The first entry, "All Buy", is preselected, so turning on the side toggle applies a
            // side immediately.
            this.cmbOrderSide.SelectFirstItem();
            this.cmbOrderType.Add(OrderType.Market);
            // The order-type list holds OrderType.Market followed by the configured close-position
            // algo settings. The Accept handler tells them apart by pattern matching the selected
            // item.
            this.cmbOrderType.AddRange(Sandwich.Forms.UserSettings.Instance.ClosePositionAlgoParams.Values);
            this.cmbOrderType.SelectedItem = OrderType.Market;

            // Quote Currency for both Text-based and Increment/Decrement based Numeric Value Controls
            this.nvcTotalOrderVolume.AddCurrencyAndTypeToDictionary(Sandwich.Forms.UserSettings.Instance.UserBaseCurrency, CurrencyType.QuoteCurrency);
            this.nvcTotalOrderVolume.SelectedCurrency = Sandwich.Forms.UserSettings.Instance.UserBaseCurrency;
            this.nvcIndividualOrderQuantity.AddCurrencyAndTypeToDictionary(Sandwich.Forms.UserSettings.Instance.UserBaseCurrency, CurrencyType.QuoteCurrency);
            this.nvcIndividualOrderQuantity.SelectedCurrency = Sandwich.Forms.UserSettings.Instance.UserBaseCurrency;

            this.lblUserCurrencyTV.Text
                = this.lblUserCurrencyIOQ.Text
                = Sandwich.Forms.UserSettings.Instance.UserBaseCurrency;

            var quickFillButtonQuantities = Sandwich.Forms.UserSettings.Instance.QuickTradeQuantities;
            // The code indexes elements 0 to 3 below, so a missing list, or one that does not hold
            // exactly four entries, is replaced by the built-in defaults.
            if (quickFillButtonQuantities is null || quickFillButtonQuantities.Count != 4)
            {
                quickFillButtonQuantities = new List<decimal>() { 1000, 5000, 10000, 100000 };
            }

            // The Tag stores the decimal amount that the quick-fill click handlers read back with
            // a type check; the Text replaces the designer's placeholder captions.
            btnQuantity1.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[0]); btnQuantity1.Tag = quickFillButtonQuantities[0];
            btnQuantity2.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[1]); btnQuantity2.Tag = quickFillButtonQuantities[1];
            btnQuantity3.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[2]); btnQuantity3.Tag = quickFillButtonQuantities[2];
            btnQuantity4.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[3]); btnQuantity4.Tag = quickFillButtonQuantities[3];

            // The per-order buttons reuse the same four amounts as the total-volume buttons.
            btnQ1IOQ.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[0]); btnQ1IOQ.Tag = quickFillButtonQuantities[0];
            btnQ2IOQ.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[1]); btnQ2IOQ.Tag = quickFillButtonQuantities[1];
            btnQ3IOQ.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[2]); btnQ3IOQ.Tag = quickFillButtonQuantities[2];
            btnQ4IOQ.Text = TradeDMA.Tickets.ucQuantityInput.GetQuantityString(quickFillButtonQuantities[3]); btnQ4IOQ.Tag = quickFillButtonQuantities[3];

        }

        /// <summary>
        /// Thin wrappers over AutomationUIHelper, which converts between an instrument's default
        /// quantity currency and the user's base currency; a null result passes through as null.
        /// </summary>
        private Task<decimal?> ConvertFromDefaultCurrecyToUserCurrency(IAccountInstrument instrument, decimal? value)
            => AutomationUIHelper.ConvertFromDefaultCurrecyToUserCurrency(instrument, value);
        private Task<decimal?> ConvertFromUserCurrencyToDefaultCurrency(IAccountInstrument instrument, decimal? value)
            => AutomationUIHelper.ConvertFromUserCurrencyToDefaultCurrency(instrument, value);

        /// <summary>
        /// Sums buy and sell volumes in the user's currency and shows each as "≈ amount currency".
        /// A side with no total gets empty text, and its table row is collapsed to an absolute
        /// height of 0, so only sides that have a value take space.
        /// </summary>
        private async Task UpdateTotalOrderVolume(IEnumerable<TradeAction> allActions)
        {
            var buyVolumeInUserCurrency = await AutomationUIHelper.GetTotalQuantity(allActions, BuySell.Buy);
            var sellVolumeInUserCurrency = await AutomationUIHelper.GetTotalQuantity(allActions, BuySell.Sell);

            Func<decimal?, string> getText = (value) => value.HasValue
                ? $"≈ {MITEVEX.Core.Utilities.NumberUtils.ToNiceNumber(MITEVEX.Core.Utilities.NumberUtils.RoundDecimalForDisplay(value.Value))} {Sandwich.Forms.UserSettings.Instance.UserBaseCurrency}"
                : string.Empty;
            this.lblBuyVolume.Text = getText(buyVolumeInUserCurrency);
            this.lblSellVolume.Text = getText(sellVolumeInUserCurrency);
            // Each label's width is set to the measured width of its text plus 10 pixels, so the
            // right-docked, auto-sized table grows to fit the new text.
            this.lblBuyVolume.Width = TextRenderer.MeasureText(lblBuyVolume.Text, lblBuyVolume.Font).Width + 10;
            this.lblSellVolume.Width = TextRenderer.MeasureText(lblSellVolume.Text, lblSellVolume.Font).Width + 10;
            if (buyVolumeInUserCurrency.HasValue)
            {
                tpnlTotalOrderVolume.RowStyles[0].SizeType = SizeType.Percent;
                tpnlTotalOrderVolume.RowStyles[0].Height = 50;
            }
            else
            {
                tpnlTotalOrderVolume.RowStyles[0].SizeType = SizeType.Absolute;
                tpnlTotalOrderVolume.RowStyles[0].Height = 0;
            }

            if (sellVolumeInUserCurrency.HasValue)
            {
                tpnlTotalOrderVolume.RowStyles[1].SizeType = SizeType.Percent;
                tpnlTotalOrderVolume.RowStyles[1].Height = 50;
            }
            else
            {
                tpnlTotalOrderVolume.RowStyles[1].SizeType = SizeType.Absolute;
                tpnlTotalOrderVolume.RowStyles[1].Height = 0;
            }
        }

        /// <summary>
        /// Computes the edited quantity first; a null quantity means a message box has already been
        /// shown, so null is passed straight back.
        /// </summary>
        private async Task<SWPlaceMarketOrder?> CreatePlaceMarketOrder(TradeAction initialAction)
        {
            var quantityInDefaultCurrency = await GetRoundedIndividualTradeQuantity(initialAction);
            if (quantityInDefaultCurrency is null)
                return null;
            return this.CreatePlaceMarketOrder(initialAction, quantityInDefaultCurrency.Value);
        }

        /// <summary>
        /// Builds a market order from the action, applying any side and reduce-only overrides.
        /// UpdateTradeActionParameters supplies the signed quantity and the order side, given the
        /// instrument's hedge mode.
        /// </summary>
        private SWPlaceMarketOrder? CreatePlaceMarketOrder(TradeAction initialAction, decimal quantityInDefaultCurrency)
        {
            var buySell = GetOrderSide(initialAction);
            if (buySell is null)
                return null;
            var reduceOnly = GetReduceOnly(initialAction);
            var editAction = new UpdateTradeActionParameters(buySell.Value, quantityInDefaultCurrency, reduceOnly, initialAction.AccountInstrument.HedgeMode);
            // Margin mode is sent only when the instrument requires it; otherwise MarginMode.None
            // is used.
            var marginMode = initialAction.AccountInstrument.MarginModeRequired ? initialAction.AccountInstrument.MarginMode : MarginMode.None;
            var placeMarketOrder = new SWPlaceMarketOrder
            {
                Quantity = editAction.GetOrderVolumeBasedOnBuySell(),
                OrderSide = editAction.GetOrderSide(),
                SymbolSW = initialAction.AccountInstrument.SymbolSW,
                ReduceOnly = editAction.IsReduceOnly,
                MarginMode = marginMode,
            };
            // Tags the order as created by automations.
            placeMarketOrder.AddOrderCreationSource(OrderCreationSource.Automations);
            return placeMarketOrder;
        }

        /// <summary>
        /// Looks up the live exchange and account instrument by API key and symbol. If any lookup
        /// or input step fails, it returns null, which makes the Accept handler stop.
        /// </summary>
        private async Task<SmartTWAPParams?> CreateSmartTWAPParams(TradeAction initialAction, ClosePositionWithTWAPConfiguration twapParams)
        {
            if (!ServiceProviders.WinFormsServiceProvider.SubWay.TryGetSWExchange(initialAction.ApiKeyDTO.UniqueId, out var sWExchange))
                return null;

            if (!sWExchange.TryGetAccountInstrument(initialAction.AccountInstrument.SymbolSW, out var accountInstrument))
                return null;

            var quantity = await GetRoundedIndividualTradeQuantity(initialAction);
            if (quantity is null)
                return null;

            var buySell = GetOrderSide(initialAction);
            if (buySell is null)
                return null;

            var reduceOnly = GetReduceOnly(initialAction);
            // The minimum value found on Load is converted back into this instrument's default
            // currency; a null becomes 0 through GetValueOrDefault.
            var minValueInDefaultCurrency = await ConvertFromUserCurrencyToDefaultCurrency(initialAction.AccountInstrument, _minValueInUserCurrency);
            var editAction = new UpdateTradeActionParameters(buySell.Value, quantity.Value, reduceOnly, initialAction.AccountInstrument.HedgeMode);
            return new SmartTWAPParams
            {
                AccountInstrument = accountInstrument,
                ApiKeyDTO = initialAction.ApiKeyDTO,
                OrderSide = editAction.GetOrderSide(),
                TotalOrderQuantity = editAction.GetOrderVolumeBasedOnBuySell(),
                MinValueInDefaultQuantityCurrency = minValueInDefaultCurrency.GetValueOrDefault(),
                SymbolSW = accountInstrument.SymbolSW,
                ReduceOnly = editAction.IsReduceOnly,
                TotalTimeSpanInSeconds = twapParams.TotalTimeSpanInSeconds,
                DeviationPercent = twapParams.Deviation,
            };

        }
        /// <summary>
        /// Like CreateSmartTWAPParams, but it also turns the configuration's three aggression
        /// levels into concrete order sizes and a chase distance. This needs a current bid from
        /// _prices.
        /// </summary>
        private async Task<AdaptiveChaseParams?> CreateAdaptiveChaseParams(TradeAction initialAction, ClosePositionWithAdaptiveChaseConfiguration chaseParams)
        {
            if (!ServiceProviders.WinFormsServiceProvider.SubWay.TryGetSWExchange(initialAction.ApiKeyDTO.UniqueId, out var sWExchange))
                return null;

            if (!sWExchange.TryGetAccountInstrument(initialAction.AccountInstrument.SymbolSW, out var accountInstrument))
                return null;

            var quantity = await GetRoundedIndividualTradeQuantity(initialAction);
            if (quantity is null)
                return null;

            var buySell = GetOrderSide(initialAction);
            if (buySell is null)
                return null;

            var reduceOnly = GetReduceOnly(initialAction);
            var minValueInDefaultCurrency = await ConvertFromUserCurrencyToDefaultCurrency(initialAction.AccountInstrument, _minValueInUserCurrency);
            var editAction = new UpdateTradeActionParameters(buySell.Value, quantity.Value, reduceOnly, initialAction.AccountInstrument.HedgeMode);

            // Clip sizes are derived from the unsigned trade size. The maximum is rounded down to
            // the quantity step and the minimum is rounded up, so both land on valid step sizes.
            var absoluteTradeSize = Math.Abs(editAction.GetOrderVolumeBasedOnBuySell());
            var maxClipSize = InstrumentHelper.RoundQuantityStepSizeDown(initialAction.AccountInstrument,
                WinFormsAlgoUIHelper.GetMaxClipSizeFromAggressionLevel(chaseParams.MaxSizeAggressionLevel, absoluteTradeSize, minValueInDefaultCurrency.GetValueOrDefault(), accountInstrument));
            var minClipSize = InstrumentHelper.RoundQuantityStepSizeUp(initialAction.AccountInstrument,
                WinFormsAlgoUIHelper.GetMinClipSizeFromAggressionLevel(chaseParams.MinSizeAggressionLevel, absoluteTradeSize, minValueInDefaultCurrency.GetValueOrDefault(), accountInstrument));

            decimal? price = null;
            // Polls the price cache up to 50 times, 100 ms apart, which allows at most about five
            // seconds for the BBO subscription from Load to deliver a bid.
            for (int i = 0; i < 50; i++)
            {
                var key = GetKey(initialAction.AccountInstrument);
                if (this._prices.TryGetValue(key, out var _price))
                {
                    price = _price;
                }

                if (price is not null)
                {
                    break;
                }
                await Task.Delay(100);
            }
            // Without a price the chase distance cannot be computed, so null is returned and
            // Accept stops.
            if (price is null)
            {
                return null;
            }

            // Converts the chase aggression level into a distance from the cached bid, rounded
            // away from zero onto the instrument's price step.
            var chaseDistance = InstrumentHelper.RoundPriceStepSizeAwayFromZero(initialAction.AccountInstrument,
                WinFormsAlgoUIHelper.GetOrderbookLevelFromAgressionLevel(chaseParams.ChaseAggressionLevel, price.Value));

            var result = new AdaptiveChaseParams
            {
                AccountInstrument = accountInstrument,
                ApiKeyDTO = initialAction.ApiKeyDTO,
                OrderSide = editAction.GetOrderSide(),
                TotalOrderQuantity = editAction.GetOrderVolumeBasedOnBuySell(),
                MinValueInDefaultQuantityCurrency = minValueInDefaultCurrency.GetValueOrDefault(),
                SymbolSW = accountInstrument.SymbolSW,
                ReduceOnly = editAction.IsReduceOnly,
                MaxOrderSize = maxClipSize,
                MinOrderSize = minClipSize,
                ChaseDistance = chaseDistance,

            };

            // A single "Strategy" entry is added only when all three aggression levels are equal;
            // the three individual levels are always recorded after it.
            if (chaseParams.MaxSizeAggressionLevel == chaseParams.MinSizeAggressionLevel &&
                chaseParams.MinSizeAggressionLevel == chaseParams.ChaseAggressionLevel)
            {
                result.ConvenienceDictionaryForUserInterface.Add("Strategy", chaseParams.MaxSizeAggressionLevel.ToString());
            }
            result.ConvenienceDictionaryForUserInterface.Add("ChaseDistance", chaseParams.ChaseAggressionLevel.ToString());
            result.ConvenienceDictionaryForUserInterface.Add("MinOrderSize", chaseParams.MinSizeAggressionLevel.ToString());
            result.ConvenienceDictionaryForUserInterface.Add("MaxOrderSize", chaseParams.MaxSizeAggressionLevel.ToString());

            return result;
        }
        /// <summary>
        /// Validates the algo parameters. Only Error-type feedback counts, so warnings still yield
        /// an AlgoTradeAction.
        /// </summary>
        private async Task<TradeAction?> GetValidatedTradeAction(TradeAction initialAction, ExecutionAlgoName algoName, ExecutionAlgoParameters algoParams)
        {
            var feedbacks = await WinFormsAlgoUIHelper.GetValdidationFeedBack(algoName, algoParams);

            var errorTypes = new List<ValidationFeedbackType>()
            {
                ValidationFeedbackType.Error
            };

            var hasError = feedbacks.Where(x => errorTypes.Contains(x.ValidationFeedbackType)).Any();
            if (!hasError)
                return new AlgoTradeAction(algoName, algoParams);

            // On errors, the collected messages are shown and a market order is built instead,
            // using the algo's TotalOrderQuantity.
            var errorMessages = feedbacks.Where(x => errorTypes.Contains(x.ValidationFeedbackType)).Select(x => x.Message).ToList();
            swMessageBox.Show($"Error creating {algoName} for {algoParams.AccountInstrument.SymbolExchange}\r\n\r\n{string.Join(Environment.NewLine, errorMessages)}\r\n\r\nA market order will be added instead.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            var marketOrderAction = this.CreatePlaceMarketOrder(initialAction, algoParams.TotalOrderQuantity);
            if (marketOrderAction is null)
                return null;

            return new PlaceOrderTradeAction(algoParams.ApiKeyDTO, algoParams.AccountInstrument, marketOrderAction);
        }
        /// <summary>
        /// Works out the quantity for one action in the instrument's default currency. It starts
        /// from the action's unsigned OrderVolume and replaces it only when one of the quantity
        /// toggles is on.
        /// </summary>
        private async Task<decimal?> GetRoundedIndividualTradeQuantity(TradeAction initialAction)
        {
            var accountInstrument = initialAction.AccountInstrument;
            var quantity = Math.Abs(initialAction.OrderVolume);

            // Total volume is checked first and split evenly across all actions. Example: 10,000
            // USD over 4 actions gives 2,500 USD each, which is then converted to the instrument's
            // currency and rounded to its quantity step.
            if (this.tglTotalOrderVolume.Checked)
            {
                // A null value stops the whole edit with an error message; the caller treats the
                // null return as a reason to stop.
                var totalVolumeInUserCurrency = this.nvcTotalOrderVolume.CurrentTextBoxValue;
                if (totalVolumeInUserCurrency is null)
                {
                    swMessageBox.Show("Please enter the total order volume", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                var individualVolume = totalVolumeInUserCurrency.Value / Actions.Count;
                var individualVolumeInDefaultCurrency = await ConvertFromUserCurrencyToDefaultCurrency(accountInstrument, individualVolume);
                // A conversion that returns null becomes 0 before rounding.
                quantity = InstrumentHelper.RoundToQuantityStepSize(accountInstrument, individualVolumeInDefaultCurrency.GetValueOrDefault());
            }
            else if (this.tglIndividualOrderQuantity.Checked)
            {
                var individualOrderQuantityInUserCurrency = this.nvcIndividualOrderQuantity.CurrentTextBoxValue;
                if (individualOrderQuantityInUserCurrency is null)
                {
                    swMessageBox.Show("Please enter the individual order quantity", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                var individualOrderQuantityInDefaultCurrency = await ConvertFromUserCurrencyToDefaultCurrency(accountInstrument, individualOrderQuantityInUserCurrency);
                quantity = InstrumentHelper.RoundToQuantityStepSize(accountInstrument, individualOrderQuantityInDefaultCurrency.GetValueOrDefault());
            }
            return quantity;
        }

        /// <summary>
        /// Returns the action's own side unless the side toggle is on. When it is on, "All Buy" and
        /// "All Sell" force a side, and "Reverse" flips Buy to Sell and anything else to Buy. Null
        /// means no side was selected.
        /// </summary>
        private BuySell? GetOrderSide(TradeAction initialAction)
        {
            var buySell = initialAction.BuySell;
            if (this.tglChangeOrderSide.Checked)
            {
                var selectedOrderSide = this.cmbOrderSide.SelectedItem as ChangeOrderSide;
                if (selectedOrderSide == null)
                {
                    swMessageBox.Show("Please select the order side", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                if (selectedOrderSide.BuySell != BuySell.None)
                {
                    return selectedOrderSide.BuySell;
                }
                else
                {
                    return initialAction.BuySell == BuySell.Buy ? BuySell.Sell : BuySell.Buy;
                }
            }
            else
                return buySell;
        }

        /// <summary>
        /// The action's reduce-only flag is kept unless the optional-parameters toggle is on, in
        /// which case the reduce-only toggle's state replaces it, whether checked or not.
        /// </summary>
        private bool GetReduceOnly(TradeAction initialAction)
        {
            var reduceOnly = initialAction.ReduceOnly;
            if (this.tglChangeOptionalParameters.Checked)
            {
                reduceOnly = this.tglReduceOnly.Checked;
            }
            return reduceOnly;
        }

        /// <summary>
        /// Both GetKey overloads must build the same "exchange|site|symbol" string, because the BBO
        /// callback writes with one and the chase lookup reads with the other.
        /// </summary>
        private string GetKey(IAccountInstrument accountInstrument) =>
            $"{accountInstrument.ExchangeName}|{accountInstrument.ExchangeSite}|{accountInstrument.SymbolSW}";

        private string GetKey(BBODTO bboDTO) =>
            $"{bboDTO.ExchangeName}|{bboDTO.ExchangeSite}|{bboDTO.SymbolSW}";

        /// <summary>
        /// Runs when the form loads. It shows the current buy and sell totals, then walks every
        /// action to set up price subscriptions and collect the minimum quantity and value in the
        /// user's currency.
        /// </summary>
        private async void frmBulkEditActions_Load(object sender, EventArgs e)
        {
            try
            {
                await this.UpdateTotalOrderVolume(this.Actions.Values);
                var userCurrency = Sandwich.Forms.UserSettings.Instance.UserBaseCurrency;
                foreach (var action in Actions)
                {
                    var instrument = action.Value.AccountInstrument;

                    // A subscription is started only when no price is cached yet for this key.
                    if (!this._prices.ContainsKey(GetKey(action.Value.AccountInstrument)))
                    {
                        var bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(instrument.ExchangeName, instrument.ExchangeSite, true);
                        // The callback stores the latest bid under the key built from the incoming
                        // BBO; it adds the key on first arrival and overwrites it afterwards.
                        Func<BBODTO, Task> bboCallback = (BBODTO bboDTO) =>
                        {
                            var key = GetKey(bboDTO);
                            if (!this._prices.ContainsKey(key))
                            {
                                this._prices.Add(key, bboDTO.Bid);
                            }
                            else
                            {
                                this._prices[key] = bboDTO.Bid;
                            }
                            return Task.CompletedTask;
                        };
                        await bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, instrument.SymbolSW, bboCallback, 0);
                        // Only the first callback recorded for an instrument is kept for
                        // unsubscribing on close.
                        if (!_subscriptions.ContainsKey(instrument))
                        {
                            _subscriptions.Add(instrument, bboCallback);
                        }
                    }

                    // Combines each converted minimum with Math.Max, so when both values exist the
                    // field holds the larger. Example: minimums of 5 and 12 USD leave 12.
                    if (instrument.MinQuantity.HasValue)
                    {
                        var minQuantity = await ConvertFromDefaultCurrecyToUserCurrency(instrument, instrument.MinQuantity);
                        if (this._minQuantityInUserCurrency.HasValue && minQuantity.HasValue)
                        {
                            this._minQuantityInUserCurrency = Math.Max(this._minQuantityInUserCurrency.Value, minQuantity.Value);
                        }
                        else
                        {
                            this._minQuantityInUserCurrency = minQuantity;
                        }
                    }

                    if (instrument.MinValue.HasValue)
                    {
                        // Minimum value has its own currency, so it is converted directly from
                        // MinValueCurrency into the user's currency through the currency
                        // converter.
                        var minValue = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(instrument.MinValueCurrency, userCurrency, instrument.MinValue.Value, instrument.ExchangeName, instrument.ExchangeSite, 0);
                        if (this._minValueInUserCurrency.HasValue && minValue.ReturnedValue.HasValue)
                        {
                            this._minValueInUserCurrency = Math.Max(this._minValueInUserCurrency.Value, minValue.ReturnedValue.Value);
                        }
                        else
                        {
                            this._minValueInUserCurrency = minValue.ReturnedValue;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(frmBulkEditActions_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The order-type drop-down is only usable while its toggle is on.
        /// </summary>
        private async void tglChangeOrderType_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.cmbOrderType.Enabled = this.tglChangeOrderType.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tglChangeOrderType_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        private async void tglChangeOrderSide_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.cmbOrderSide.Enabled = this.tglChangeOrderSide.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tglChangeOrderSide_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs on every edit of the total field. It shows a minimum warning and mirrors the
        /// per-order share into the individual field.
        /// </summary>
        private async void nvcTotalOrderVolume_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // The guard matters because the individual handler writes into this control. While
                // this control is disabled, such writes must not echo back.
                if (!this.nvcTotalOrderVolume.Enabled)
                    return;

                var tradeCount = this.Actions.Count;
                if (tradeCount == 0)
                    return;

                var totalOrderVolume = this.nvcTotalOrderVolume.CurrentTextBoxValue;
                // The minimum total is the larger per-order minimum times the number of actions.
                // Example: a minimum quantity of 5 and a minimum value of 10 over 4 actions gives
                // 40, so an entry of 30 shows the warning.
                var minTotalOrderVolume = Math.Max(_minQuantityInUserCurrency.GetValueOrDefault(), _minValueInUserCurrency.GetValueOrDefault()) * tradeCount;
                this.lblWarningTotalOrderVolume.Text = totalOrderVolume < minTotalOrderVolume && totalOrderVolume.HasValue
                    ? $"Min Total Order Volume: {MITEVEX.Core.Utilities.NumberUtils.ToNiceNumber(MITEVEX.Core.Utilities.NumberUtils.RoundDecimalForDisplay(minTotalOrderVolume))} {Sandwich.Forms.UserSettings.Instance.UserBaseCurrency}"
                    : "";

                // An empty field gives null here, which becomes 0 in the individual field.
                var value = totalOrderVolume / tradeCount;
                var individualValue = value.GetValueOrDefault();
                var roundedValue = MITEVEX.Core.Utilities.NumberUtils.RoundDecimalForDisplay(individualValue);
                this.nvcIndividualOrderQuantity.Value = roundedValue;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(nvcTotalOrderVolume_TextBoxTextChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Mirror of the total handler. It warns against the per-order minimum without multiplying
        /// by the count, and writes count × quantity into the total field. Example: 2,500 over 4
        /// actions shows 10,000.
        /// </summary>
        private async void nvcIndividualOrderQuantity_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.nvcIndividualOrderQuantity.Enabled)
                    return;

                var tradeCount = this.Actions.Count;
                if (tradeCount == 0)
                    return;

                var individualOrderQuantity = this.nvcIndividualOrderQuantity.CurrentTextBoxValue;
                var totalOrderVolume = individualOrderQuantity * tradeCount;

                var minOrderQuantity = Math.Max(_minQuantityInUserCurrency.GetValueOrDefault(), _minValueInUserCurrency.GetValueOrDefault());
                this.lblWarningIndividualOrderQuantity.Text = individualOrderQuantity < minOrderQuantity && individualOrderQuantity.HasValue
                    ? $"Min Indivudual Order Quantity: {MITEVEX.Core.Utilities.NumberUtils.ToNiceNumber(MITEVEX.Core.Utilities.NumberUtils.RoundDecimalForDisplay(minOrderQuantity))} {Sandwich.Forms.UserSettings.Instance.UserBaseCurrency}"
                    : "";

                this.nvcTotalOrderVolume.Value = MITEVEX.Core.Utilities.NumberUtils.RoundDecimalForDisplay(totalOrderVolume.GetValueOrDefault());
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(nvcIndividualOrderQuantity_TextBoxTextChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shared by both quick-quantity tables to draw a gradient border in the numeric-input
        /// padding colour.
        /// </summary>
        private async void tpnlQuickQuantity_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Sandwich.Forms.Utils.PaintGradientBorder(sender, e, Theming.ThemeColors.NVC_PaddingFillColor);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tpnlQuickQuantity_Paint));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Turning on total volume enables its input and buttons and switches off the per-order
        /// toggle, so only one quantity mode can be active. That keeps only one numeric input
        /// enabled, which the mirroring guards depend on.
        /// </summary>
        private async void tglTotalOrderVolume_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.nvcTotalOrderVolume.Enabled = this.tglTotalOrderVolume.Checked;
                this.tpnlQuickQuantityTotal.Enabled = this.tglTotalOrderVolume.Checked;

                if (this.tglIndividualOrderQuantity.Checked && this.tglTotalOrderVolume.Checked)
                {
                    this.tglIndividualOrderQuantity.Checked = false;
                    // The stale warning of the mode being turned off is cleared.
                    lblWarningIndividualOrderQuantity.Text = "";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tglTotalOrderVolume_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        private async void tglIndividualOrderQuantity_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.nvcIndividualOrderQuantity.Enabled = this.tglIndividualOrderQuantity.Checked;
                this.tpnlIndividualOrderQuantity.Enabled = this.tglIndividualOrderQuantity.Checked;

                if (this.tglIndividualOrderQuantity.Checked && this.tglTotalOrderVolume.Checked)
                {
                    this.tglTotalOrderVolume.Checked = false;
                    this.lblWarningTotalOrderVolume.Text = "";
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tglIndividualOrderQuantity_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Quick-fill for the total. Without the increment setting, or when the field is empty, the
        /// button amount replaces the value; otherwise it is added. Example: 5,000 plus the 10k
        /// button gives 15,000.
        /// </summary>
        private async void btnQuickFillTV_Click(object sender, EventArgs e)
        {
            try
            {
                // Senders that are not Buttons, or whose Tag is not a decimal, are ignored.
                if (!(sender is Button btn) || !(btn.Tag is decimal value))
                    return;

                if (!Sandwich.Forms.UserSettings.Instance.QuickFillButtonsIncrmement || this.nvcTotalOrderVolume.CurrentTextBoxValue == null)
                {
                    this.nvcTotalOrderVolume.Value = value;
                    return;
                }

                this.nvcTotalOrderVolume.Value = this.nvcTotalOrderVolume.CurrentTextBoxValue.Value + value;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnQuickFillTV_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnClearTV_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Button btn))
                    return;

                this.nvcTotalOrderVolume.ClearTextBox();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnClearTV_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same replace-or-add rule as the total quick-fill, applied to the per-order quantity
        /// field.
        /// </summary>
        private async void btnQuickFillIOQ_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Button btn) || !(btn.Tag is decimal value))
                    return;

                if (!Sandwich.Forms.UserSettings.Instance.QuickFillButtonsIncrmement || this.nvcIndividualOrderQuantity.CurrentTextBoxValue == null)
                {
                    this.nvcIndividualOrderQuantity.Value = value;
                    return;
                }

                this.nvcIndividualOrderQuantity.Value = this.nvcIndividualOrderQuantity.CurrentTextBoxValue.Value + value;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnQuickFillIOQ_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnClearIOQ_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Button btn))
                    return;

                this.nvcIndividualOrderQuantity.ClearTextBox();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(btnClearIOQ_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The reduce-only toggle can only be changed while the optional-parameters toggle is on;
        /// GetReduceOnly reads it only in that state.
        /// </summary>
        private async void tglChangeOptionalParameters_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.tglReduceOnly.Enabled = this.tglChangeOptionalParameters.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(tglChangeOptionalParameters_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Applies the edits. With no actions it closes with OK at once; otherwise it shows the
        /// loading panel and either rebuilds or updates each action, closing with OK only if every
        /// step succeeds.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                var progress = 1;
                var total = this.Actions.Count;
                if (this.Actions.Count == 0)
                {
                    this.DialogResult = DialogResult.OK;
                    return;
                }

                this.pnlLoading.BringToFront();
                // The lambda captures progress, so each call shows the current count, e.g.
                // "Updating action 2 of 4 actions".
                Func<string> getLoadProgess = () => $"Updating action {progress} of {total} actions";
                // A changed order type takes the rebuild path. The side, quantity and reduce-only
                // overrides still apply there, because the create helpers call GetOrderSide,
                // GetRoundedIndividualTradeQuantity and GetReduceOnly.
                if (this.tglChangeOrderType.Checked)
                {
                    if (this.cmbOrderType.SelectedItem is null)
                    {
                        swMessageBox.Show("Please select the order type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // New actions are collected under the original Guid keys and assigned to
                    // Actions only after the switch finishes. An early return leaves Actions
                    // unchanged.
                    var newActions = new Dictionary<Guid, TradeAction>();
                    switch (this.cmbOrderType.SelectedItem)
                    {
                        // Matches the OrderType.Market entry added first in SetUserSettings; every
                        // other entry is a close-position algo configuration.
                        case OrderType.Market:
                            foreach (var action in this.Actions)
                            {
                                lblLoading.Text = getLoadProgess();
                                var marketOrderAction = await this.CreatePlaceMarketOrder(action.Value);
                                if (marketOrderAction is null)
                                    return;
                                newActions.Add(action.Key, new PlaceOrderTradeAction(action.Value.ApiKeyDTO, action.Value.AccountInstrument, marketOrderAction));
                                progress++;
                            }
                            break;
                        case ClosePositionWithAlgoConfiguration algoParams:
                            foreach (var action in this.Actions)
                            {
                                lblLoading.Text = getLoadProgess();
                                // The algo subtype picks the builder, and each result goes through
                                // GetValidatedTradeAction, which may substitute a market order.
                                switch (algoParams)
                                {
                                    case ClosePositionWithTWAPConfiguration twapParams:
                                        {
                                            var twapExecutionParams = await CreateSmartTWAPParams(action.Value, twapParams);
                                            if (twapExecutionParams == null)
                                                return;

                                            newActions.Add(action.Key, await GetValidatedTradeAction(action.Value, ExecutionAlgoName.SmartTWAP, twapExecutionParams));
                                            break;
                                        }
                                    case ClosePositionWithAdaptiveChaseConfiguration adaptiveChaseParams:
                                        {
                                            var adaptiveChaseExecutionParams = await CreateAdaptiveChaseParams(action.Value, adaptiveChaseParams);
                                            if (adaptiveChaseExecutionParams == null)
                                                return;

                                            newActions.Add(action.Key, await GetValidatedTradeAction(action.Value, ExecutionAlgoName.AdaptiveChase, adaptiveChaseExecutionParams));
                                            break;
                                        }
                                }
                                progress++;
                            }
                            break;
                    }
                    this.Actions = newActions;
                }
                else
                {
                    // Without an order-type change, each action is updated in place. Its pre-edit
                    // parameters are saved first, so that if any algo action fails validation, all
                    // updated actions can be restored.
                    var reverseUpdateParams = new Dictionary<TradeAction, UpdateTradeActionParameters>();
                    var validationFeedbacks = new Dictionary<TradeAction, List<MITEVEX.Models.EngineModels.Algos.ValidationFeedback>>();
                    var errorEncountered = false;
                    foreach (var action in Actions)
                    {
                        lblLoading.Text = getLoadProgess();
                        var instrument = action.Value.AccountInstrument;
                        var quantity = await this.GetRoundedIndividualTradeQuantity(action.Value);
                        if (quantity is null)
                            return;

                        var buySell = this.GetOrderSide(action.Value);
                        if (buySell is null)
                            return;

                        var reduceOnly = this.GetReduceOnly(action.Value);

                        // Built from the action's original side, signed volume and reduce-only
                        // flag before Update changes them.
                        var reverseUpdateParam = new UpdateTradeActionParameters(action.Value.BuySell, action.Value.OrderVolume, action.Value.ReduceOnly, action.Value.AccountInstrument.HedgeMode);
                        reverseUpdateParams[action.Value] = reverseUpdateParam;
                        var updateParam = new UpdateTradeActionParameters(buySell.Value, quantity.Value, reduceOnly, instrument.HedgeMode);
                        action.Value.Update(updateParam);

                        // Only algo actions are revalidated after the update, and only Error-type
                        // feedback is recorded.
                        if (action.Value is AlgoTradeAction algoTradeAction)
                        {
                            var feedbacks = await GetValdidationFeedBack(algoTradeAction.AlgoName, algoTradeAction.Parameters);
                            var errorTypes = new List<ValidationFeedbackType>()
                            {
                                ValidationFeedbackType.Error
                            };
                            var errorFeedbacks = feedbacks.Where(x => errorTypes.Contains(x.ValidationFeedbackType)).ToList();
                            if (errorFeedbacks.Any())
                            {
                                validationFeedbacks[action.Value] = errorFeedbacks;
                                errorEncountered = true;
                            }
                        }
                        progress++;
                    }

                    // The errors of every failing action are reported in one message, and then
                    // each saved action is returned to its original parameters before the method
                    // leaves without setting a DialogResult.
                    if (errorEncountered)
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.AppendLine("Unable to apply edits due to the following issues:");
                        builder.AppendLine();

                        foreach (var (tradeAction, errorFeedbacks) in validationFeedbacks)
                        {
                            builder.AppendLine($"Automation action {tradeAction.ToDisplayString()} encountered the following validation errors with the edits:");

                            foreach (var errorFeedback in errorFeedbacks)
                            {
                                builder.AppendLine(errorFeedback.Message);
                            }
                            builder.AppendLine();
                        }

                        swMessageBox.Show(builder.ToString());

                        foreach (var (tradeAction, reverseParam) in reverseUpdateParams)
                        {
                            tradeAction.Update(reverseParam);
                        }

                        return;
                    }
                }

                // Keeps the loading panel up for half a second, after which setting DialogResult
                // closes the modal form with OK.
                await Task.Delay(500);
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(swFormFooter1_Accept));
                }
                catch (Exception) { }
            }
            finally
            {
                // Runs on every exit, including validation returns and exceptions, so the editing
                // panel is shown again whenever the form stays open.
                this.pnlInner?.BringToFront();
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(swFormFooter1_Cancel));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Unsubscribes each recorded instrument with the same callback delegate it registered.
        /// Because the handler is async void, closing goes on without waiting for these awaits to
        /// finish.
        /// </summary>
        private async void frmBulkEditActions_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                foreach (var item in this._subscriptions)
                {
                    var bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(item.Key.ExchangeName, item.Key.ExchangeSite, true);
                    await bob.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, item.Key.SymbolSW, item.Value, 0);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, nameof(frmBulkEditActions_FormClosing));
                }
                catch { }
            }
        }
    }
}
