/*
 * Collects the settings for an adaptive-chase execution algorithm and turns them into an
 * AdaptiveChaseParams object for the trading ticket. Four drop-downs drive the values: choosing a
 * preset in the strategy drop-down copies it to the chase-distance, min-clip and max-clip
 * drop-downs, while changing one of those recomputes just its own value and then re-checks whether
 * all three still agree, showing "Override" on the strategy drop-down if they do not. Clip sizes
 * are kept in the instrument's default quantity currency with a converted user-currency copy, and
 * the chase distance is kept in quote currency with its basis-point equivalent against the
 * validation price. The host refreshes these values through SelectNewInstrument, UpdateBBO and
 * UpdateExchangeQuantity. It reads them back through ConstructExecutionAlgoParameters, and
 * restores a saved order through SetTradeAction. The theme subscription made in the constructor is
 * removed in the partial class's Dispose.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucAdaptiveChase : ucAlgoControlBase, IAlgoTrading
    {
        /// <summary>
        /// Used to load defaults in the constructor, to check reduce-only support, and to reject
        /// trade actions that belong to a different algorithm in SetTradeAction.
        /// </summary>
        public ExecutionAlgoName AlgoName => ExecutionAlgoName.AdaptiveChase;

        /// <summary>
        /// User-currency copy of the min clip size, written by SetMinClipSize. UpdateQuantities
        /// converts it back when the min drop-down is on Override, so a custom clip keeps its
        /// user-currency value as rates and prices move.
        /// </summary>
        private decimal? _minClipSizeInUserCurrency;
        
        /// <summary>
        /// User-currency copy of the max clip size, written by SetMaxClipSize and used in the same
        /// way as the min copy above.
        /// </summary>
        private decimal? _maxClipSizeInUserCurrency;

        /// <summary>
        /// Max clip size in the instrument's default quantity currency. It stays null until it can
        /// be computed, and ConstructExecutionAlgoParameters fails with an error while it is null.
        /// </summary>
        private decimal? _maxClipSize;

        /// <summary>
        /// Min clip size in the default quantity currency, under the same null rule as the max.
        /// </summary>
        private decimal? _minClipSize;

        /// <summary>
        /// Chase distance in quote currency after SetOrderbookLevel's step rounding. This is the
        /// value sent as ChaseDistance.
        /// </summary>
        private decimal? _referenceOffsetQuote;

        /// <summary>
        /// Rounded chase distance expressed in basis points of the validation price. It is only
        /// rewritten when a non-zero price is available; otherwise it keeps its previous value.
        /// </summary>
        private decimal? _referenceOffsetBps;

        /// <summary>
        /// Unrounded chase distance in basis points. UpdateQuantities and UpdateBBO use it to
        /// rebuild a custom quote offset from the current price, so an Override distance follows
        /// the price in bps terms.
        /// </summary>
        private decimal? _rawReferenceOffsetBps;

        /// <summary>
        /// True once UpdateBBO has recomputed the chase distance for the current instrument.
        /// SelectNewInstrument clears it so the next price update recomputes the distance once
        /// more.
        /// </summary>
        private bool _bboSet;

        /// <summary>
        /// Starts at 5 to match the "5s" the designer puts on the edit label. It is only used when
        /// the lockout toggle is on, and ConstructExecutionAlgoParameters rejects values of zero or
        /// below.
        /// </summary>
        public int LockoutPeriodInSeconds = 5;

        public ucAdaptiveChase()
        {
            InitializeComponent();

            CreateDefaultParameters(AlgoName);

            // Fills all four drop-downs with the same preset levels and selects Passive on each,
            // so the strategy drop-down starts out agreeing with the other three.
            SetUpAlgoParameters();

            // The same call runs after every Advanced button click.
            SetControlHeight();

            lblInfoAlgoStrategy.InfoText = "Set how aggressive the algo will be.\r\n\r\nYou can customize the parameters in the advanced section.";
            // Each info label's Tag carries the name of the AdaptiveChaseParams property it
            // describes, so the labels are keyed by parameter rather than by caption text.
            lblInfoOrderbookLevel.Tag = nameof(AdaptiveChaseParams.ChaseDistance);
            lblInfoMinClipSize.Tag = nameof(AdaptiveChaseParams.MinOrderSize);
            lblInfoMaxClipSize.Tag = nameof(AdaptiveChaseParams.MaxOrderSize);
            lblInfoPriceLimit.Tag = nameof(AdaptiveChaseParams.LimitPrice);
            lblInfoWouldFill.Tag = nameof(AdaptiveChaseParams.WouldFillPrice);
            lblLockoutPeriod.Tag = nameof(AdaptiveChaseParams.LockoutPeriod);
            lblInfoPostOnly.Tag = nameof(AdaptiveChaseParams.PostOnly);
            lblReduceOnly.Tag = nameof(AdaptiveChaseParams.ReduceOnly);

            // One tooltip instance is shared by the labels of both the main panel and the advanced
            // panel.
            var infotooltip = CreateNewInfoToolTip();
            SetInfoLabels(tpnlAdaptiveChase.Controls, infotooltip);
            SetInfoLabels(tpnlAdvanced.Controls, infotooltip);

            SetColors();

            // Paired with the unsubscription in Dispose(disposing); without that, the static event
            // would keep a disposed control alive and keep calling SetColors on it.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// This ticket has no single order price, so it always reports null.
        /// </summary>
        public decimal? Price => null;

        /// <summary>
        /// A checked but disabled toggle reports false, and ConstructExecutionAlgoParameters sends
        /// this value rather than the raw Checked state.
        /// </summary>
        public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

        public bool HasOwnTradingButtons => false;
        /// <summary>
        /// Reflects only the toggle state; it does not check whether LockoutPeriodInSeconds is
        /// positive.
        /// </summary>
        public bool UseLockoutPeriod => tglLockout.Checked;

        /// <summary>
        /// Runs at construction and on every theme change. It passes the main table panel's
        /// controls to the base colour routine and then replaces the designer's bold 9pt Advanced
        /// button font.
        /// </summary>
        private void SetColors()
        {
            SetTablePanelColors(tpnlAdaptiveChase.Controls);
            btnAdvanced.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        }

        /// <summary>
        /// Like every async void handler here, it catches and logs any exception, and swallows
        /// failures of the logger itself, so nothing escapes into the WinForms message loop.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Validates the inputs in a fixed order; the first failure returns false with prms null
        /// and a message. Quantity comes from the order side, clip sizes are rounded to the
        /// quantity step, and the chase distance is rounded to the price step away from zero.
        /// Optional limit, would-fill and lockout values are only included when their toggles are
        /// on. The convenience dictionary records each drop-down's level name, or "Override", so
        /// that SetTradeAction can rebuild the same selections later.
        /// </summary>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
        {
            prms = null;
            errorMessage = "";

            if (_selectedInstrument == null)
            {
                errorMessage = "No instrument selected";
                return false;
            }

            if (_tradeHelper == null)
            {
                errorMessage = "Trade helper was not yet instantiated";
                return false;
            }

            var parameters = new AdaptiveChaseParams();

            // The quantity depends on the side, so the same ticket can build parameters for either
            // direction.
            var qty = GetQuantityToTradeFromOrderSide(side);
            if (qty == null)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }
            parameters.TotalOrderQuantity = qty.Value;

            // Writes the selected level's name under the given key, or "Override" when the
            // drop-down holds no AggressionLevel, which is the state SetDropDownToCustom leaves
            // behind.
            Action<swDropDownMenu, string> addOverridesToLocalParameters = (cmb, param) =>
            {
                if (cmb.SelectedItem is AggressionLevel level)
                {
                    parameters.ConvenienceDictionaryForUserInterface.Add(param, level.ToString());
                }
                else
                {
                    parameters.ConvenienceDictionaryForUserInterface.Add(param, "Override");
                }
            };

            // "Strategy" and the three property names are the exact keys SetTradeAction looks up
            // when restoring, so renaming one breaks that round trip.
            addOverridesToLocalParameters(cmbAlgoStategy, "Strategy");
            addOverridesToLocalParameters(cmbOrderbookLevel, nameof(AdaptiveChaseParams.ChaseDistance));
            addOverridesToLocalParameters(cmbMinClipSize, nameof(AdaptiveChaseParams.MinOrderSize));
            addOverridesToLocalParameters(cmbMaxClipSize, nameof(AdaptiveChaseParams.MaxOrderSize));

            // Null here means the trade helper had no quantity, or the currency conversion failed,
            // when the clip size was last computed.
            var minQty = _minClipSize;
            if (minQty == null)
            {
                errorMessage = "Could not determine min clip size";
                return false;
            }

            parameters.MinOrderSize = _selectedInstrument.RoundToQuantityStepSize(minQty.Value);

            var maxQty = _maxClipSize;
            if (maxQty == null)
            {
                errorMessage = "Could not determine max clip size";
                return false;
            }
            parameters.MaxOrderSize = _selectedInstrument.RoundToQuantityStepSize(maxQty.Value);

            var orderbookLvl = _referenceOffsetQuote;
            if (orderbookLvl == null)
            {
                errorMessage = "Could not determine orderbook level";
                return false;
            }
            
            // The value was already rounded in SetOrderbookLevel. Rounding away from zero here
            // means a stored distance is never reduced below one price step's grid.
            parameters.ChaseDistance = InstrumentHelper.RoundPriceStepSizeAwayFromZero(_selectedInstrument, orderbookLvl.Value);

            if (tglPriceLimit.Checked)
            {
                // Reads the text box's current contents rather than Value, and treats zero the
                // same as empty, so a toggled-on field must hold a non-zero price.
                if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }
                    
                parameters.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
            }

            if (tglWouldFill.Checked)
            {
                if (!nvcWouldFill.CurrentTextBoxValue.HasValue || nvcWouldFill.CurrentTextBoxValue.Value == 0)
                {
                    errorMessage = "Would fill is checked but not set";
                    return false;
                }

                parameters.WouldFillPrice = nvcWouldFill.CurrentTextBoxValue;
            }

            if (tglLockout.Checked)
            {
                // Only checked while the toggle is on; when it is off, LockoutPeriod is left unset
                // whatever the stored seconds are.
                if (LockoutPeriodInSeconds <= 0)
                {
                    errorMessage = $"Use Lockout is checked but the lockout period must be greater than 0";
                    return false;
                }

                parameters.LockoutPeriod = TimeSpan.FromSeconds(LockoutPeriodInSeconds);
            }

            parameters.PostOnly = tglPostOnly.Checked;
            // Uses the ReduceOnly property, so a disabled toggle sends false.
            parameters.ReduceOnly = ReduceOnly;
            parameters.Notes = _notesForCloneAndEdit ;

            prms = parameters;
            return true;
        }

        /// <summary>
        /// Setup the algo values to the exclude over ride level
        /// </summary>
        private void SetUpAlgoParameters()
        {
            // The strategy drop-down can only hold these non-override levels. "Override" is shown
            // by clearing the selection, not as a list item.
            var values = AggressionLevelExtensions.GetNonOverideValues();
            foreach (var level in values)
            {
                cmbAlgoStategy.Add(level);
                cmbOrderbookLevel.Add(level);
                cmbMaxClipSize.Add(level);
                cmbMinClipSize.Add(level);
            }

            // The chained assignment runs right to left: the min-clip drop-down is set first and
            // the strategy drop-down last, all to the same Passive value.
            cmbAlgoStategy.SelectedItem = cmbOrderbookLevel.SelectedItem = cmbMaxClipSize.SelectedItem = cmbMinClipSize.SelectedItem = AggressionLevel.Passive;
        }

        /// <summary>
        /// Returns the given passed in value in the users currency. First attempts to convert diry;y between the currencies then via the quote ccy and then if need be via the instrument's prices
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private async Task<decimal?> GetUserCurrencyValueFromDefaultCurrency(decimal? defaultValue)
        {
            // Converts a value in the default quantity currency to the user's base currency. It
            // returns the value unchanged if the currencies match. Otherwise it tries a direct
            // conversion, then, for base-currency instruments only, a conversion of price × value
            // through the quote currency. It returns null if every route fails or the input or
            // instrument is missing.
            if (!defaultValue.HasValue)
            {
                return null;
            }

            if (_selectedInstrument == null)
            {
                return null;
            }

            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            if (_selectedInstrument.GetDefaultQuantityCurrency() == userCurrency)
            {
                return defaultValue;
            }

            var defaultCurrency = _selectedInstrument.GetDefaultQuantityCurrency();
            decimal? value = defaultValue;

            // Contract quantities are first scaled into the multiplier's currency. For example, 10
            // contracts with a Multiplier of 0.5 become 5 units before conversion; a missing
            // multiplier counts as 1.
            if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                defaultCurrency = _selectedInstrument.GetMultiplierCurrency();
                var multiplier = _selectedInstrument.Multiplier ?? 1;
                value = defaultValue * multiplier;
            }

            var conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(defaultCurrency, userCurrency, value, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);
            if (conversion.ReturnedValue.HasValue)
            {
                return conversion.ReturnedValue.Value;
            }
            else
            {
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
                {
                    // Fallback for base-currency quantities: the amount is priced in quote
                    // currency, for example 0.02 at a price of 50,000 is 1,000 quote units, and
                    // that amount is converted to the user currency.
                    var price = _tradeHelper.GetPriceForValidation();
                    var quoteAmount = price * value;
                    conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(_selectedInstrument.QuoteCurrency, userCurrency, quoteAmount, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);
                    if (conversion.ReturnedValue.HasValue)
                    {
                        return conversion.ReturnedValue.Value;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the given passed in currency value in the defalut currency of the instrument. First attempts to convert diry;y between the currencies then via the quote ccy and then if need be via the instrument's prices
        /// </summary>
        /// <param name="userCurrnecyValue"></param>
        /// <returns></returns>
        private async Task<decimal?> GetDefaultCurrencyValueFromUserCurrency(decimal? userCurrnecyValue)
        {
            // Inverse of the conversion above: it turns a user-currency amount back into the
            // instrument's default quantity currency, using the same direct-then-quote-currency
            // order.
            if (!userCurrnecyValue.HasValue)
            {
                return null;
            }

            if (_selectedInstrument == null)
            {
                return null;
            }

            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            if (_selectedInstrument.GetDefaultQuantityCurrency() == userCurrency)
            {
                return userCurrnecyValue;
            }

            // For contract instruments, the conversion target is the multiplier's currency; the
            // result is divided by the multiplier further down.
            var defaultCurrency = _selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts
                ? _selectedInstrument.GetMultiplierCurrency()
                : _selectedInstrument.GetDefaultQuantityCurrency();

            var conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(userCurrency, defaultCurrency, userCurrnecyValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);

            decimal?  value = null;

            if (conversion.ReturnedValue.HasValue)
            {
                value = conversion.ReturnedValue.Value;
            }
            else
            {
                if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
                {
                    // Fallback: the amount is converted into quote currency and divided by the
                    // price. For example, 1,000 quote units at a price of 50,000 give 0.02 base
                    // units. A missing or zero price leaves the value null.
                    conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(userCurrency, _selectedInstrument.QuoteCurrency, userCurrnecyValue, _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite, 0);
                    var price = _tradeHelper.GetPriceForValidation();
                    if (conversion.ReturnedValue.HasValue && price.HasValue && price.Value != 0)
                    {
                        value = conversion.ReturnedValue.Value / price.Value;
                    }
                }
            }

            //If the default currency is contracts then convert to contracts based on the multiplier
            if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                // Runs whether or not a conversion succeeded; a null value stays null. With a
                // Multiplier of 0.5, 5 units become 10 contracts.
                var multiplier = _selectedInstrument.Multiplier;
                value = value / (multiplier ?? 1);
            }

            return value;
        }

        /// <summary>
        /// The selection-changed handlers return early when SelectedItem is not an AggressionLevel.
        /// Clearing it therefore only relabels the drop-down and leaves every stored value
        /// untouched.
        /// </summary>
        private void SetDropDownToCustom(swDropDownMenu swDropDownMenu)
        {
            swDropDownMenu.SelectedItem = null;
            swDropDownMenu.Text = "Override";
        }

        /// <summary>
        /// Returns min(max(qty × MaxOrderSizePercentageOfTotal, 3 × the larger of the instrument
        /// and exchange minimums), qty). For example, with qty 10, a percentage of 0.2 and a
        /// minimum of 0.5, the result is max(2, 1.5) = 2. With qty 1 the floor of 1.5 wins but is
        /// capped to 1.
        /// </summary>
        private async Task<decimal?> GetMaxClipSizeFromAggressionLevel(AggressionLevel level)
        {
            if (_tradeHelper == null)
            {
                return null;
            }

            var qty = _tradeHelper.GetQtyToTrade();

            if (!qty.HasValue)
            {
                return null;
            }

            //Default to 3x the min order size. Best if the user enters the order size using the UI first.
            var minQty = _selectedInstrument.MinQuantity;
            var defaultMinQty = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
            var defaultMax =  Math.Max(minQty.GetValueOrDefault(), defaultMinQty.GetValueOrDefault()) * 3;

            //this should return a value in the default quantity currency
            var parameters = UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level);
            return Math.Min(Math.Max(qty.Value * parameters.MaxOrderSizePercentageOfTotal, defaultMax), qty.Value);
        }

        /// <summary>
        /// Same shape as the max version, but the floor is one times the larger minimum. For
        /// example, with qty 10, a percentage of 0.05 and a minimum of 0.5, the result is max(0.5,
        /// 0.5) = 0.5, then capped at qty.
        /// </summary>
        private async Task<decimal?> GetMinClipSizeFromAggressionLevel(AggressionLevel level)
        {
            if (_tradeHelper == null)
            {
                return null;
            }

            var qty = _tradeHelper.GetQtyToTrade();

            if (!qty.HasValue)
            {
                return null;
            }

            var minQty = _selectedInstrument.MinQuantity;
            var defaultMinQty = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
            var defaultMin = Math.Max(minQty.GetValueOrDefault(), defaultMinQty.GetValueOrDefault());

            //this should return a value in the default quantity currency
            var parameters = UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level);
            return Math.Min(Math.Max(qty.Value * parameters.MinOrderSizePercentageOfTotal, defaultMin), qty.Value);
        }

        /// <summary>
        /// Turns the level's configured basis-point offset into a quote-currency distance at the
        /// current validation price.
        /// </summary>
        private decimal? GetOrderbookLevelFromAgressionLevel(AggressionLevel level)
        {
            var parameters = UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level);
            return GetOrderBookLevelFromBasisOffset(parameters.OrderbookLevelInBps);
        }


        /// <summary>
        /// Computes price × bps / 10000. For example, 2 bps at a price of 50,000 gives 10 quote
        /// units. It returns null when there is no trade helper or no price.
        /// </summary>
        private decimal? GetOrderBookLevelFromBasisOffset(decimal offsetInBps)
        {
            if (_tradeHelper == null)
            {
                return null;
            }

            var price = _tradeHelper.GetPriceForValidation();
            if (price == null)
            {
                return null;
            }

            return price.Value * offsetInBps / 10000;
        }

        /// <summary>
        /// Recomputes all three values after a quantity, price or instrument change. Preset
        /// drop-downs are recomputed from their level. Override clip sizes are rebuilt from their
        /// stored user-currency amounts, and an Override chase distance is rebuilt from its raw
        /// bps. If there is no raw bps, the distance is left as it is.
        /// </summary>
        private async Task UpdateQuantities()
        {
            if (cmbMaxClipSize.SelectedItem is AggressionLevel level1)
            {
                var size = await GetMaxClipSizeFromAggressionLevel(level1);
                await SetMaxClipSize(size);
            }
            else
            {
                // The SetCustom path also re-marks the strategy drop-down as Override, keeping it
                // consistent with the custom clip.
                var defaultVal = await GetDefaultCurrencyValueFromUserCurrency(_maxClipSizeInUserCurrency);
                await SetCustomMaxClipSize(defaultVal);
            }

            if (cmbMinClipSize.SelectedItem is AggressionLevel level2)
            {
                var size = await GetMinClipSizeFromAggressionLevel(level2);
                await SetMinClipSize(size);
            }
            else
            {
                var defaultVal = await GetDefaultCurrencyValueFromUserCurrency(_minClipSizeInUserCurrency);
                await SetCustomMinClipSize(defaultVal);
            }

            if (cmbOrderbookLevel.SelectedItem is AggressionLevel level)
            {
                SetOrderbookLevel(GetOrderbookLevelFromAgressionLevel(level));

            }
            else if(_rawReferenceOffsetBps.HasValue)
            {
                SetOrderbookLevel(GetOrderBookLevelFromBasisOffset(_rawReferenceOffsetBps.Value));
            }
        }

        /// <summary>
        /// Shows a level in the strategy drop-down only when all three detail drop-downs hold the
        /// same AggressionLevel; any Override or mismatch shows "Override". For example, Passive,
        /// Passive and a different level give Override. The pattern variables are only read after
        /// the early returns, which guarantees they are assigned.
        /// </summary>
        private void SetSelectedStrategy()
        {
            if (cmbOrderbookLevel.SelectedItem is AggressionLevel orderLevel)
            {
                //ok
            }
            else
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            if (cmbMinClipSize.SelectedItem is AggressionLevel minLevel)
            {
                //ok
            }
            else
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            if (cmbMaxClipSize.SelectedItem is AggressionLevel maxLevel)
            {
                //ok
            }
            else
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            // Compares the three levels pairwise; the first difference found ends the method with
            // Override.
            if (orderLevel != minLevel)
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            if (orderLevel != maxLevel)
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            if (minLevel != maxLevel)
            {
                //set to Editing if not the same as the others
                SetDropDownToCustom(cmbAlgoStategy);
                return;
            }

            // All three agree here, so any one of them is the shared level.
            cmbAlgoStategy.SelectedItem = maxLevel;
        }

        private async void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The designer starts the input disabled. ConstructExecutionAlgoParameters only
                // reads it while this toggle is checked.
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void tglWouldFill_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Mirrors the price-limit toggle: the would-fill input is editable only while its
                // toggle is on.
                nvcWouldFill.Enabled = tglWouldFill.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Ignores a null or non-level selection, which is what SetDropDownToCustom produces, so
        /// marking the strategy as Override never overwrites the three detail drop-downs.
        /// </summary>
        private async void cmbAlgoStategy_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swDropDownMenu cmb)
                {
                    return;
                }

                if (cmb.SelectedItem is not AggressionLevel level)
                {
                    return;
                }

                // Runs right to left: the chase-distance drop-down is set first and the max clip
                // last. UpdateQuantities then recomputes all three values together.
                cmbMaxClipSize.SelectedItem = cmbMinClipSize.SelectedItem = cmbOrderbookLevel.SelectedItem = level;

                await UpdateQuantities();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void cmbOrderbookLevel_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swDropDownMenu cmb)
                {
                    return;
                }

                if (cmb.SelectedItem is not AggressionLevel level)
                {
                    return;
                }

                // Recomputes only the chase distance, then lets SetSelectedStrategy decide whether
                // the strategy drop-down still matches.
                SetOrderbookLevel(GetOrderbookLevelFromAgressionLevel(level));
                SetSelectedStrategy();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void cmbMinClipSize_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swDropDownMenu cmb)
                {
                    return;
                }

                if (cmb.SelectedItem is not AggressionLevel level)
                {
                    return;
                }

                // Recomputes only the min clip size before re-checking the strategy drop-down.
                var size = await GetMinClipSizeFromAggressionLevel(level);
                await SetMinClipSize(size);

                SetSelectedStrategy();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void cmbMaxClipSize_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not swDropDownMenu cmb)
                {
                    return;
                }

                if (cmb.SelectedItem is not AggressionLevel level)
                {
                    return;
                }

                // Recomputes only the max clip size before re-checking the strategy drop-down.
                var size = await GetMaxClipSizeFromAggressionLevel(level);
                await SetMaxClipSize(size);

                SetSelectedStrategy();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void btnAdvanced_Click(object sender, EventArgs e)
        {
            try
            {
                // The designer links this button to tpnlAdvanced through HideableControl; this
                // handler only recalculates the control's height.
                SetControlHeight();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// When the base check says the instrument really changed, the instrument is stored, both
        /// price inputs and their toggles are cleared, and _bboSet is reset. Then, unless the
        /// instrument is null, the price increments, the reduce-only toggle and all quantities are
        /// refreshed. The returned task is the one from UpdateQuantities, so callers can await it.
        /// </summary>
        public override Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument))
            {
                return Task.CompletedTask;
            }

            _selectedInstrument = instrument;

            ResetNumericValueControl(nvcPriceLimit);
            tglPriceLimit.Checked = false;
            ResetNumericValueControl(nvcWouldFill);
            tglWouldFill.Checked = false;
            // Forces the next UpdateBBO to recompute the chase distance against the new
            // instrument's price.
            _bboSet = false;

            if (instrument == null)
            {
                return Task.CompletedTask;
            }

            // Both price inputs step by the instrument's price step, or by 1 if none is given.
            nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1;
            nvcWouldFill.IncrementSize = instrument.PriceStepSize ?? 1;

            SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);

            return UpdateQuantities();
        }

        /// <summary>
        /// Refreshes both price inputs on each call, but recomputes the chase distance only until
        /// it succeeds once per instrument. If no price is available the offset is null, the flag
        /// stays false, and the next call tries again.
        /// </summary>
        public async Task UpdateBBO()
        {
            if (_tradeHelper == null) return;
            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument)) return;

            await UpdateBBO(nvcPriceLimit);
            await UpdateBBO(nvcWouldFill);

            if (_bboSet)
            {
                return;
            }

            decimal? offset = null;
            if (cmbOrderbookLevel.SelectedItem is AggressionLevel orderLevel)
            {
                offset = GetOrderbookLevelFromAgressionLevel(orderLevel);
            }
            else if (_rawReferenceOffsetBps.HasValue)
            {
                offset = GetOrderBookLevelFromBasisOffset(_rawReferenceOffsetBps.Value);
            }

            if (!offset.HasValue)
            {
                return;
            }

            SetOrderbookLevel(offset);
            _bboSet = true;
        }

        public string GetInfoMessage()
        {
            return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
        }

        /// <summary>
        /// This ticket takes no quantity or price from order-book clicks.
        /// </summary>
        public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            return Task.CompletedTask;
        }

        public void UpdateUserSettings()
        {
            //do nothing
        }

        /// <summary>
        /// Ignores updates that arrive before an instrument or helper exists, or while the helper
        /// is on another instrument, so stale quantities are not applied.
        /// </summary>
        public Task UpdateExchangeQuantity()
        {
            if (_selectedInstrument == null)
            {
                return Task.CompletedTask;
            }

            if (_tradeHelper == null)
            {
                return Task.CompletedTask;
            }

            if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
            {
                return Task.CompletedTask;
            }

            return UpdateQuantities();
        }

        /// <summary>
        /// Reapplies a saved AdaptiveChaseParams to the controls. Only an AlgoTradeAction for this
        /// algorithm with matching parameters is accepted. Notes are carried forward unchanged into
        /// the next ConstructExecutionAlgoParameters call.
        /// </summary>
        public async Task SetTradeAction(TradeAction tradeAction)
        {
            if (tradeAction is not AlgoTradeAction algoAction)
            {
                return;
            }

            if (algoAction.AlgoName != AlgoName)
            {
                return;
            }

            var pars = algoAction.Parameters;
            if (pars is not AdaptiveChaseParams parameters)
            {
                return;
            }

            _notesForCloneAndEdit = parameters.Notes;

            // A saved limit turns the toggle on and fills the input; no limit turns the toggle off
            // and clears the text.
            if (parameters.LimitPrice.HasValue)
            {
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = parameters.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            if (parameters.WouldFillPrice.HasValue)
            {
                tglWouldFill.Checked = true;
                nvcWouldFill.Value = parameters.WouldFillPrice.Value;
            }
            else
            {
                tglWouldFill.Checked = false;
                nvcWouldFill.ClearTextBox();
            }

            // Convert.ToInt32 rounds to the nearest whole second, with halves going to even, so
            // 90.6s becomes 91. When no lockout is saved, the toggle goes off but the previous
            // seconds value is kept.
            if (parameters.LockoutPeriod.HasValue)
            {
                tglLockout.Checked = true;
                lblLockoutPeriodEdit.Text = GetTimeStringFromSpan(parameters.LockoutPeriod.Value);
                LockoutPeriodInSeconds = System.Convert.ToInt32(parameters.LockoutPeriod.Value.TotalSeconds);
            }
            else
            {
                tglLockout.Checked = false;
            }

            tglPostOnly.Checked = parameters.PostOnly;
            // Close-long and close-short orders force reduce-only on, whatever the saved flag
            // says.
            tglReduceOnly.Checked = parameters.ReduceOnly || parameters.OrderSide == OrderSide.CloseLong || parameters.OrderSide == OrderSide.CloseShort;

            if (parameters.ConvenienceDictionaryForUserInterface != null)
            {
                // Only a single agreed preset is applied to all four drop-downs. A Custom or
                // unparseable strategy falls through to restoring each field on its own.
                if (parameters.ConvenienceDictionaryForUserInterface.TryGetValue("Strategy", out var strategyStr)
                    && Enum.TryParse<AggressionLevel>(strategyStr, out var strategy)
                    && strategy != AggressionLevel.Custom)
                {
                    // With a preset restored, the saved clip sizes and distance are not used;
                    // UpdateQuantities recomputes them from the preset and the current quantity
                    // and price.
                    cmbAlgoStategy.SelectedItem = cmbOrderbookLevel.SelectedItem = cmbMinClipSize.SelectedItem = cmbMaxClipSize.SelectedItem = strategy;

                    await UpdateQuantities();
                }
                else
                {
                    // Each field is then restored on its own: a saved preset name is recomputed
                    // now, while anything else falls back to the saved numeric value marked as
                    // Override.
                    SetDropDownToCustom(cmbAlgoStategy);
                    if (parameters.ConvenienceDictionaryForUserInterface.TryGetValue(nameof(AdaptiveChaseParams.ChaseDistance), out var strOrderbookLevel)
                        && Enum.TryParse<AggressionLevel>(strOrderbookLevel, out var strategyOrderbookLevel)
                        && strategyOrderbookLevel != AggressionLevel.Custom)
                    {
                        cmbOrderbookLevel.SelectedItem = strategyOrderbookLevel;
                        SetOrderbookLevel(GetOrderbookLevelFromAgressionLevel(strategyOrderbookLevel));
                    }
                    else
                    {
                        // The saved ChaseDistance is a quote-currency amount; its bps values are
                        // derived from the price at the time of restoring.
                        await SetCustomOrderbookLevel(parameters.ChaseDistance);
                    }

                    if (parameters.ConvenienceDictionaryForUserInterface.TryGetValue(nameof(AdaptiveChaseParams.MaxOrderSize), out var strMax)
                        && Enum.TryParse<AggressionLevel>(strMax, out var strategyMax)
                        && strategyMax != AggressionLevel.Custom)
                    {
                        cmbMaxClipSize.SelectedItem = strategyMax;
                        var val = await GetMaxClipSizeFromAggressionLevel(strategyMax);
                        await SetMaxClipSize(val);
                    }
                    else
                    {
                        await SetCustomMaxClipSize(parameters.MaxOrderSize);
                    }

                    if (parameters.ConvenienceDictionaryForUserInterface.TryGetValue(nameof(AdaptiveChaseParams.MinOrderSize), out var strMin)
                        && Enum.TryParse<AggressionLevel>(strMin, out var strategyMin)
                        && strategyMin != AggressionLevel.Custom)
                    {
                        cmbMinClipSize.SelectedItem = strategyMin;
                        var val = await GetMinClipSizeFromAggressionLevel(strategyMin);
                        await SetMinClipSize(val);

                    }
                    else
                    {
                        await SetCustomMinClipSize(parameters.MinOrderSize);
                    }
                }
            }
            else
            {
                // Without the dictionary there is no level information, so all three saved values
                // are applied as Override.
                await SetCustomMaxClipSize(parameters.MaxOrderSize);
                await SetCustomMinClipSize(parameters.MinOrderSize);
                await SetCustomOrderbookLevel(parameters.ChaseDistance);
            }
        }

        public void TrySetReduceOnly(bool reduceOnly)
        {
            // Turns the toggle on only when it is requested and the algorithm supports reduce-only
            // on the selected instrument; otherwise it is forced off.
            tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
        }

        /// <summary>
        /// Marks the min drop-down and the strategy drop-down as Override before storing the value.
        /// It is also passed as the accept callback from the min label's editor.
        /// </summary>
        private Task SetCustomMinClipSize(decimal? clipSize)
        {
            SetDropDownToCustom(cmbMinClipSize);
            SetDropDownToCustom(cmbAlgoStategy);
            return SetMinClipSize(clipSize);
        }

        /// <summary>
        /// Stores the default-currency value first, then awaits the user-currency conversion, and
        /// then writes both into the label.
        /// </summary>
        private async Task SetMinClipSize(decimal? clipSize)
        {
            _minClipSize = clipSize;
            _minClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(clipSize);

            lblMinOrderSize.Text = GetClipSizeText(clipSize, _minClipSizeInUserCurrency);
        }

        private async Task SetMaxClipSize(decimal? clipSize)
        {
            _maxClipSize = clipSize;
            _maxClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(clipSize);

            lblMaxOrderSize.Text = GetClipSizeText(clipSize, _maxClipSizeInUserCurrency);
        }

        /// <summary>
        /// Max counterpart of SetCustomMinClipSize, used both by restore paths and by the max
        /// label's editor.
        /// </summary>
        private Task SetCustomMaxClipSize(decimal? clipSize)
        {
            SetDropDownToCustom(cmbMaxClipSize);
            SetDropDownToCustom(cmbAlgoStategy);
            return SetMaxClipSize(clipSize);
        }

        /// <summary>
        /// For quote currency, the step is parsed from PriceStepSizeString when possible, falling
        /// back to PriceStepSize or 1. In bps mode the step is 0.01. Any other currency leaves the
        /// increment unchanged.
        /// </summary>
        private void SetOrderbookLevelIncrementSize(NumericValueControl editControl)
        {
            if (editControl.SelectedCurrency == _selectedInstrument?.QuoteCurrency)
            {
                if (decimal.TryParse(_selectedInstrument.PriceStepSizeString, out decimal priceStepSize))
                {
                    editControl.IncrementSize = priceStepSize;
                }
                else
                {
                    editControl.IncrementSize = _selectedInstrument.PriceStepSize ?? 1;
                }
            }
            else if (editControl.SelectedCurrency == "bps")
            {
                editControl.IncrementSize = 0.01m;
            }
        }

        /// <summary>
        /// Rounds the offset with RoundPriceStepSizeUp and stores it, then derives bps for both the
        /// rounded and the raw value. For example, at a price of 50,000 a raw 10.2 becomes 2.04
        /// bps; if it rounds to 10.5, that is 2.1 bps.
        /// </summary>
        private void SetOrderbookLevel(decimal? referenceOffsetQuote)
        {
            if (_selectedInstrument == null) return;
            if (!referenceOffsetQuote.HasValue) return;

            var adjusted = _selectedInstrument.RoundPriceStepSizeUp(referenceOffsetQuote.Value);
            _referenceOffsetQuote = adjusted;

            var price = _tradeHelper?.GetPriceForValidation();
            if (price.HasValue && price.Value != 0)
            {
                _referenceOffsetBps = adjusted / price.Value * 10000;
                _rawReferenceOffsetBps = referenceOffsetQuote.Value / price.Value * 10000;
            }

            // The label shows the quote amount on one line and, when known, the bps figure to
            // three significant places on a second line.
            var newText = adjusted.ToNiceNumber() + " " + _selectedInstrument.QuoteCurrency;
            
            if (_referenceOffsetBps.HasValue)
            {
                newText += Environment.NewLine + _referenceOffsetBps.Value.RoundToSignificantPlaces(3).ToNiceNumber() + " bps";
            }

            // When called off the label's thread, the text is marshalled through Invoke. The
            // fields above have already been set on the calling thread either way.
            if (lblOrderbookLevel.InvokeRequired)
            {
                lblOrderbookLevel.Invoke(new Action(() =>
                {
                    lblOrderbookLevel.Text = newText;
                }));

                return;
            }

            lblOrderbookLevel.Text = newText;
        }

        /// <summary>
        /// Synchronous, but returns a Task so it fits the callback shape that
        /// CreateNumericValueControl takes in lblOrderbookLevel_Click.
        /// </summary>
        private Task SetCustomOrderbookLevel(decimal? referenceOffsetQuote)
        {
            SetDropDownToCustom(cmbAlgoStategy);
            SetDropDownToCustom(cmbOrderbookLevel);
            SetOrderbookLevel(referenceOffsetQuote);
            return Task.CompletedTask;
        }
        /// <summary>
        /// A null size shows as 0. The second, approximate line is only added when the user
        /// currency differs from the instrument's default quantity currency, and it is rounded to
        /// four significant places.
        /// </summary>
        private string GetClipSizeText(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
        {
            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            var text = clipSizeInDefaultCurrency.GetValueOrDefault().RoundDecimalForDisplay().ToNiceNumber() + " " + _selectedInstrument?.GetDefaultQuantityCurrency();

            if (_selectedInstrument?.GetDefaultQuantityCurrency() == userCurrency)
            {
                return text;
            }

            text += Environment.NewLine + "≈" + clipSizeInUserCurrency.GetValueOrDefault().RoundToSignificantPlaces(4).ToNiceNumber() + " " + userCurrency;
            return text;
        }

        /// <summary>
        /// Chooses which of the two stored values seeds the quantity editor, based on the user's
        /// quantity input view. Any and ExchangeCurrency use the default-currency value, and an
        /// unlisted option gives 0.
        /// </summary>
        private decimal GetClipSize(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
        {
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any: return clipSizeInDefaultCurrency.GetValueOrDefault();
                case QuantityInputOption.ExchangeCurrency: return clipSizeInDefaultCurrency.GetValueOrDefault();
                case QuantityInputOption.UserCurrency: return clipSizeInUserCurrency.GetValueOrDefault();
            }

            return 0;
        }

        /// <summary>
        /// Hides the label and opens an inline editor in its place in the advanced panel. The
        /// editor offers bps and the quote currency, accepts zero, and starts from the current bps
        /// value with the text selected.
        /// </summary>
        private async void lblOrderbookLevel_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label label)
                {
                    return;
                }

                if (_selectedInstrument == null)
                {
                    return;
                }

                label.Visible = false;
                var newControl = CreateNumericValueControl(tpnlAdvanced, label, SetCustomOrderbookLevel, OrderbookLevel_NewValueAccepted, OrderbookLevel_CurrencyChanged);

                newControl.AllowZeroValue = true;

                newControl.AddCurrencyAndTypeToDictionary("bps", CurrencyType.None);
                newControl.AddCurrencyAndTypeToDictionary(_selectedInstrument.QuoteCurrency, CurrencyType.QuoteCurrency);
                SetOrderbookLevelIncrementSize(newControl);
                
                newControl.Value = _referenceOffsetBps.GetValueOrDefault();

                newControl.SelectAllText();

                newControl.NewValueAccepted += OrderbookLevel_NewValueAccepted;
                newControl.CurrencySelectionChanged += OrderbookLevel_CurrencyChanged;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void lblMinOrderSize_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label label)
                {
                    return;
                }

                // The accept callback is SetCustomMinClipSize, so any edited value marks both the
                // min drop-down and the strategy drop-down as Override.
                EditQuantityLabelControl(label, GetClipSize(_minClipSize, _minClipSizeInUserCurrency), _minClipSizeInUserCurrency, SetCustomMinClipSize);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void lblMaxOrderSize_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label label)
                {
                    return;
                }

                // Max counterpart: an accepted edit goes through SetCustomMaxClipSize.
                EditQuantityLabelControl(label, GetClipSize(_maxClipSize, _maxClipSizeInUserCurrency), _maxClipSizeInUserCurrency, SetCustomMaxClipSize);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// Returns a Task rather than void, so its catch only logs and has no nested guard around
        /// the logger.
        /// </summary>
        private async Task OrderbookLevel_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                if (source is not NumericValueControl control)
                {
                    return;
                }

                if (!EditControlHasCorrectTag(control, out var helper))
                {
                    return;
                }

                if (_selectedInstrument == null)
                {
                    return;
                }

                if (_tradeHelper == null)
                {
                    return;
                }

                decimal? value = control.Value;

                // Converts bps back to a quote amount: for example, 2 bps at a price of 50,000
                // gives 10. With no price the value becomes null, SetOrderbookLevel ignores it,
                // and the editor is still closed.
                if (control.SelectedCurrency == "bps")
                {
                    var price = _tradeHelper.GetPriceForValidation();

                    value = value * price;
                    value = value / 10000;
                }

                await SetCustomOrderbookLevel(value);

                CloseNumericValueControl(control);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Switching units swaps in the stored counterpart value rather than converting what was
        /// typed, and updates the increment step before doing so.
        /// </summary>
        private async void OrderbookLevel_CurrencyChanged(object source, EventArgs e)
        {
            try
            {
                if (source is not NumericValueControl control)
                {
                    return;
                }

                if (_selectedInstrument == null)
                {
                    return;
                }

                SetOrderbookLevelIncrementSize(control);

                if (control.SelectedCurrency == _selectedInstrument.QuoteCurrency)
                {
                    control.Value = _referenceOffsetQuote.GetValueOrDefault();
                }
                else if (control.SelectedCurrency == "bps")
                {
                    control.Value = _referenceOffsetBps.GetValueOrDefault();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        private async void lblLockoutPeriodEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // Seeds the time editor with the current seconds value; accepted values go through
                // EditLockoutPeriodValue.
                EditTimeLabelControl(lblLockoutPeriodEdit, LockoutPeriodInSeconds, EditLockoutPeriodValue, true, true, false);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// A null or zero value is ignored. The value is read as minutes and stored in whole
        /// seconds, rounded by Convert.ToInt32, so 1.5 becomes 90s. Negative values are stored, but
        /// ConstructExecutionAlgoParameters rejects them while the toggle is on.
        /// </summary>
        private Task EditLockoutPeriodValue(decimal? newValue)
        {
            if (!newValue.HasValue)
            {
                return Task.CompletedTask;
            }

            if (newValue.Value == 0)
            {
                return Task.CompletedTask;
            }

            int seconds = System.Convert.ToInt32(newValue.Value * 60);
            lblLockoutPeriodEdit.Text = GetTimeStringFromSpan(TimeSpan.FromSeconds(seconds));
            LockoutPeriodInSeconds = seconds;

            return Task.CompletedTask;
        }

        private void tglLockout_CheckedChanged(object sender, EventArgs e)
        {
            // The period label starts disabled in the designer and is only clickable while the
            // lockout toggle is on.
            lblLockoutPeriodEdit.Enabled = tglLockout.Checked;
        }
    }
}
