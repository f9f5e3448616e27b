/*
 * Presents a WinForms ticket for the WickCatcher execution algo and converts between its controls
 * and a WickCatcherParams object. The constructor builds the controls, fills the sensitivity list
 * and wires info labels and theme colours. UI events keep the display labels in step with the
 * sliders. Instrument changes reset the price limit and recompute clip sizes.
 * ConstructExecutionAlgoParameters reads the controls and the clip-size fields into parameters,
 * and SetTradeAction writes stored parameters back into the controls. The four clip-size fields
 * are shared state that is assigned only through SetMinClipSize and SetMaxClipSize, which also
 * convert to user currency and refresh the labels.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Algos;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

/// <summary>
/// The fields _selectedInstrument, _tradeHelper and _notesForCloneAndEdit, and helpers such as
/// EditLabelControl and SetControlHeight, come from ucAlgoControlBase rather than this class.
/// </summary>
public class ucWickCatcher : ucAlgoControlBase, IAlgoTrading
{
    #region Fields

    /// <summary>
    /// The clip sizes are held in pairs. _minClipSize and _maxClipSize are in the instrument's
    /// default quantity currency, and the *InUserCurrency fields are their converted copies used
    /// for display and editing. All four are null while clipping is off.
    /// </summary>
    private decimal? _minClipSizeInUserCurrency;
    private decimal? _maxClipSizeInUserCurrency;
    private decimal? _maxClipSize;
    private decimal? _minClipSize;

    private System.ComponentModel.IContainer? components = null;
    private swInfoLabel lblInfoStalkDistance;
    private NumericValueControl nvcPriceLimit;
    private System.Windows.Forms.Panel pnlPriceLimit;
    private swInfoLabel lblInfoPriceLimit;
    private swToggle tglPriceLimit;
    private swSlider sldStalkDistance;
    private swEditLabel lblStalkDistance;
    private System.Windows.Forms.TableLayoutPanel tpnlWickCatcher;
    private System.Windows.Forms.Panel pnlReduceOnly;
    private swInfoLabel lblReduceOnly;
    private swToggle tglReduceOnly;
    private swInfoLabel lblInfoPriceSensitivity;
    private swDropDownMenu cmbSensitivity;
    private swSlider sldInterval;
    private swEditLabel lblInterval;
    private swInfoLabel lblInfoTimeInterval;
    private swGradientButton btnAdvanced;
    private System.Windows.Forms.TableLayoutPanel tpnlAdvanced;
    private swInfoLabel lblInfoMinClip;
    private swInfoLabel lblInfoMaxClip;
    private swEditLabel lblEditMaxClip;
    private swEditLabel lblEditMinClip;
    private System.Windows.Forms.Panel pnlEnable;
    private swInfoLabel lblInfoEnable;
    private swToggle tglEnable;
   
    #endregion

    #region Public Properties

    public bool HasOwnTradingButtons => false;
    
    /// <summary>
    /// The ticket offers no single order price. A price limit travels as LimitPrice inside the algo
    /// parameters instead.
    /// </summary>
    public decimal? Price => null;
    
    /// <summary>
    /// The toggle must be both enabled and checked, so a disabled toggle that is still ticked does
    /// not request reduce-only.
    /// </summary>
    public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;
    
    public ExecutionAlgoName AlgoName => ExecutionAlgoName.WickCatcher;
    
    #endregion

    #region Constructor

    public ucWickCatcher()
    {
        // InitializeComponent must run first because every later step touches the controls it
        // creates.
        InitializeComponent();

        CreateDefaultParameters(AlgoName);
        SetUpAlgoParameters();
        SetControlHeight();

        // These tags hold parameter names for the info labels. lblInfoEnable gets its text
        // directly instead.
        lblInfoTimeInterval.Tag = "TimeIntervalSeconds";
        lblInfoPriceLimit.Tag = "LimitPrice";
        lblInfoStalkDistance.Tag = "StalkDistance";
        lblInfoPriceSensitivity.Tag = "PriceSensitivity";
        lblReduceOnly.Tag = "ReduceOnly";
        lblInfoMinClip.Tag = "MinOrderSize";
        lblInfoMaxClip.Tag = "MaxOrderSize";
        lblInfoEnable.InfoText = "Enable multiple order placements, adhering to min and max size range for individual clips.";

        // The clip labels start disabled and follow tglEnable from then on.
        lblEditMinClip.Enabled = false;
        lblEditMaxClip.Enabled = false;

        var toolTip = CreateNewInfoToolTip();

        SetInfoLabels(tpnlWickCatcher.Controls, toolTip);
        SetInfoLabels(tpnlAdvanced.Controls, toolTip);
        SetColors();

        // Dispose removes this subscription so the static event does not keep the control alive.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    #endregion
    
    #region Private Methods
    
    private void SetColors()
    {
        SetTablePanelColors(tpnlWickCatcher.Controls);
    }

    /// <summary>
    /// Each event handler in this class follows the same pattern because async void cannot report
    /// exceptions to a caller. The work is wrapped, failures are logged, and a failure in the
    /// logger itself is swallowed so nothing escapes into the message loop.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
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
            }
        }
    }

    private async void tglPriceLimit_CheckedChanged(object? sender, EventArgs e)
    {
        try
        {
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
            }
        }
    }

    private async void sldStalkDistance_ValueChanged(object? sender, SliderEventArgs e)
    {
        try
        {
            // The slider counts hundredths of a percent, in a range of 1 to 500. The default of 5
            // displays as 0.05%.
            lblStalkDistance.Text = $"{Math.Round(sldStalkDistance.Value / 100m, 2)}%";
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void lblStalkDistance_Click(object? sender, EventArgs e)
    {
        try
        {
            // The editor is given the value in percent. UpdateStalkDistance converts the edited
            // number back into slider units.
            EditLabelControl(lblStalkDistance, sldStalkDistance.Value / 100m, UpdateStalkDistance, true, true);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private Task UpdateStalkDistance(decimal? returnValue)
    {
        return UpdateSlider(sldStalkDistance, returnValue);
    }

    private async void sldInterval_ValueChanged(object? sender, SliderEventArgs e)
    {
        try
        {
            // sldInterval holds whole seconds, from 5 to 60 by the designer settings.
            lblInterval.Text = GetTimeStringFromSpan(TimeSpan.FromSeconds(e.Value));
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void lblInterval_Click(object? sender, EventArgs e)
    {
        try
        {
            EditTimeLabelControl(lblInterval, sldInterval.Value, SetTotalTimespan, true, true, true);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// A null or zero result leaves the slider untouched. Otherwise the edited value is multiplied
    /// by 60, so 2 becomes 120 on the slider.
    /// </summary>
    private Task SetTotalTimespan(decimal? newValue)
    {
        if (!newValue.HasValue)
        {
            return Task.CompletedTask;
        }

        if (newValue.Value == 0)
        {
            return Task.CompletedTask;
        }

        var max = Convert.ToInt32(newValue.Value * 60);

        sldInterval.OverrideMaxToSetValue(max);
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// Converts a percent value to slider units, so 0.25 becomes 25. Convert.ToInt32 rounds half to
    /// even, so 0.125 gives 12. Null and zero are ignored.
    /// </summary>
    private Task UpdateSlider(swSlider slider, decimal? returnValue)
    {
        if (!returnValue.HasValue)
        {
            return Task.CompletedTask;
        }

        if (returnValue == 0)
        {
            return Task.CompletedTask;
        }
        
        slider.OverrideMaxToSetValue(Convert.ToInt32(returnValue * 100));
        
        return Task.CompletedTask;
    }

    /// <summary>
    /// btnAdvanced has tpnlAdvanced as its HideableControl, and the control height is recomputed on
    /// every click.
    /// </summary>
    private async void btnAdvanced_Click(object? sender, EventArgs e)
    {
        try
        {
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
            }
        }
    }
    
    /// <summary>
    /// GetClipSize chooses which stored value to offer for editing, based on the user's quantity
    /// view. The edited result goes through SetCustomMinClipSize, so the user-currency copy and the
    /// label are refreshed together.
    /// </summary>
    private async void lblEditMinClip_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not Label label)
            {
                return;
            }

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
            }
        }
    }

    private async void lblEditMaxClip_Click(object sender, EventArgs e)
    {
        try
        {
            if (sender is not Label label)
            {
                return;
            }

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
            }
        }
    }

    /// <summary>
    /// Turning the toggle on computes default clip sizes from the current trade quantity. Turning
    /// it off clears both sizes. SetTradeAction detaches this handler while it loads stored sizes.
    /// </summary>
    private async void tglEnable_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            lblEditMinClip.Enabled = tglEnable.Checked;
            lblEditMaxClip.Enabled = tglEnable.Checked;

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
            }
        }
    }
    
    #endregion

    /// <summary>
    /// Checks run in a fixed order and the first failure returns false with its message, leaving
    /// prms null. The checks are instrument, trade helper, quantity, price limit, sensitivity and
    /// clip-size pairing.
    /// </summary>
    public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
    {
        prms = null;
        errorMessage = String.Empty;

        var parameters = new WickCatcherParams();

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

        var quantityToTrade = GetQuantityToTradeFromOrderSide(side);

        if (!quantityToTrade.HasValue)
        {
            errorMessage = "Could not get quantity to trade";
            return false;
        }

        parameters.TotalOrderQuantity = quantityToTrade.Value;

        if (tglPriceLimit.Checked)
        {
            // A ticked price limit with an empty or zero value is rejected rather than sent.
            if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0)
            {
                errorMessage = "Price limit is checked but not set";
                return false;
            }
            
            parameters.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
        }

        // Slider units are hundredths of a percent, so dividing by 10000 gives a fraction: 5
        // becomes 0.0005.
        parameters.StalkDistance = sldStalkDistance.Value / 10000m;

        var interval = TimeSpan.FromSeconds(sldInterval.Value);
        
        // The round trip through TimeSpan returns the same whole number of seconds the slider
        // holds.
        parameters.TimeIntervalSeconds = Convert.ToInt32(interval.TotalSeconds);

        var sensitivity = cmbSensitivity.SelectedItem;

        if (sensitivity is WickCatcherSensitivityLevel level)
        {
            // The sensitivity value is derived from both the stalk distance and the chosen level.
            // The level's name is also stored so that SetTradeAction can restore the dropdown.
            parameters.PriceSensitivity = WickCatcherPriceSensitivityDefaults.GetPriceSensitivity(parameters.StalkDistance, level);
            parameters.ConvenienceDictionaryForUserInterface["PriceSensitivity"] = level.ToString();
        }
        else
        {
            errorMessage = "Stalk Tolerance has not been set correctly";
            return false;
        }
        
        // Clipping needs both bounds. Exactly one being set is an error, and both being null means
        // clipping is omitted.
        if (_minClipSize.HasValue != _maxClipSize.HasValue)
        {
            errorMessage = _minClipSize.HasValue ? "Could not determine max clip size" : "Could not determine min clip size";
            return false;
        }
        
        if (_minClipSize.HasValue && _maxClipSize.HasValue)
        {
            // Both bounds are rounded to the instrument's quantity step before they are sent.
            parameters.MinOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, _minClipSize.Value);
            parameters.MaxOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, _maxClipSize.Value);
        }
        
        parameters.ReduceOnly = ReduceOnly;

        parameters.Notes = _notesForCloneAndEdit;
        
        prms = parameters;
        
        return true;
    }

    /// <summary>
    /// When MustSelectNewInstrument says no change is needed, nothing is reset. Otherwise the price
    /// limit is cleared and unticked even for a null instrument, which then returns before
    /// quantities are recomputed.
    /// </summary>
    public override Task SelectNewInstrument(SWInstrument_Display? instrument)
    {
        if (!MustSelectNewInstrument(instrument))
        {
            return Task.CompletedTask;
        }
        
        _selectedInstrument = instrument;
        
        ResetNumericValueControl(nvcPriceLimit);
        
        tglPriceLimit.Checked = false;

        if (instrument == null)
        {
            return Task.CompletedTask;
        }
        
        // The price editor steps by the instrument's price step, or by 1 when none is given.
        nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1;

        SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
        
        return UpdateQuantities();
    }

    /// <summary>
    /// The method ignores actions that are not for WickCatcher or that carry other parameter types.
    /// It then loads sensitivity, stalk distance, price limit, clip sizes, interval, notes and
    /// reduce-only into the controls.
    /// </summary>
    public async Task SetTradeAction(TradeAction tradeAction)
    {
        if (tradeAction is not AlgoTradeAction algoTradeAction)
        {
            return;
        }

        if (algoTradeAction.AlgoName != ExecutionAlgoName.WickCatcher)
        {
            return;
        }

        if (algoTradeAction.Parameters is not WickCatcherParams parameters)
        {
            return;
        }

        // The dropdown is restored only when the stored level name parses to an enum value.
        // Otherwise the current selection is kept.
        if (parameters.ConvenienceDictionaryForUserInterface != null && parameters.ConvenienceDictionaryForUserInterface.TryGetValue("PriceSensitivity", out var priceSensitivityValue)
                                                                     && Enum.TryParse<WickCatcherSensitivityLevel>(priceSensitivityValue, out var priceSensitivity))
        {
            switch (priceSensitivity)
            {
                case WickCatcherSensitivityLevel.Passive:
                    cmbSensitivity.SelectedItem = WickCatcherSensitivityLevel.Passive;
                    break;
                case WickCatcherSensitivityLevel.Neutral:
                    cmbSensitivity.SelectedItem = WickCatcherSensitivityLevel.Neutral;
                    break;
                case WickCatcherSensitivityLevel.Aggressive:
                    cmbSensitivity.SelectedItem = WickCatcherSensitivityLevel.Aggressive;
                    break;
            }
        }

        if (parameters.StalkDistance > 0)
        {
            // A fraction is converted back to slider units, so 0.0005 becomes 5. The int cast
            // truncates, so 0.00055 also becomes 5. A value of zero or below sets the slider to 0.
            sldStalkDistance.Value = (int)(parameters.StalkDistance * 10000);
        }
        else
        {
            sldStalkDistance.Value = 0;
        }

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

        // The handler is detached so that setting Checked here does not run UpdateQuantities and
        // overwrite the loaded sizes with computed defaults. The finally block re-syncs the labels
        // and reattaches the handler even if a set throws.
        tglEnable.CheckedChanged -= tglEnable_CheckedChanged;
        try
        {
            if (parameters.MinOrderSize.HasValue)
            {
                tglEnable.Checked = true;
                await SetMinClipSize(parameters.MinOrderSize.Value);
            }
            else
            {
                tglEnable.Checked = false;
                await SetMinClipSize(null);
            }

            // The max branch runs after the min branch, so whether MaxOrderSize is present decides
            // the final toggle state.
            if (parameters.MaxOrderSize.HasValue)
            {
                if (!tglEnable.Checked)
                {
                    tglEnable.Checked = true;
                }
                await SetMaxClipSize(parameters.MaxOrderSize.Value);
            }
            else
            {
                if (tglEnable.Checked)
                {
                    tglEnable.Checked = false;
                }
                await SetMaxClipSize(null);
            }
        }
        finally
        {
            lblEditMinClip.Enabled = tglEnable.Checked;
            lblEditMaxClip.Enabled = tglEnable.Checked;
            tglEnable.CheckedChanged += tglEnable_CheckedChanged;
        }

        sldInterval.Value = Convert.ToInt32(parameters.TimeIntervalSeconds);
        
        _notesForCloneAndEdit = parameters.Notes;

        // Close-long and close-short orders always load with reduce-only on, whatever the stored flag says.
        tglReduceOnly.Checked = parameters.ReduceOnly || parameters.OrderSide == OrderSide.CloseLong || parameters.OrderSide == OrderSide.CloseShort;
    }

    public void TrySetReduceOnly(bool reduceOnly)
    {
        // The toggle is checked only when reduce-only is requested and the helper reports support
        // for this algo on the selected instrument.
        tglReduceOnly.Checked = reduceOnly && (WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument));
    }

    public string GetInfoMessage()
    {
        return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
    }

    /// <summary>
    /// Quantities are recomputed only when a trade helper exists and matches the selected
    /// instrument.
    /// </summary>
    public Task UpdateExchangeQuantity()
    {
        if (_selectedInstrument == null)
        {
            return Task.CompletedTask;
        }
        
        if (_tradeHelper == null || _tradeHelper.IsCorrectInstrument(_selectedInstrument) == false)
        {
            return Task.CompletedTask;
        }
        
        return UpdateQuantities();
    }
    
    /// <summary>
    /// This ticket ignores order-book clicks.
    /// </summary>
    public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
    {
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// The refresh is skipped while the control is disposing. Otherwise best bid and offer data is
    /// pushed into the price limit control through the base overload.
    /// </summary>
    public async Task UpdateBBO()
    {
        if (Disposing)
        {
            return;
        }

        await UpdateBBO(nvcPriceLimit);
    }

    public void UpdateUserSettings()
    {
        
    }

    #region Private Methods

    private void SetUpAlgoParameters()
    {
        // Every enum value is added in declaration order, and Neutral is selected as the default.
        foreach (var value in Enum.GetValues(typeof(WickCatcherSensitivityLevel)))
        {
            cmbSensitivity.Add(value);
        }

        cmbSensitivity.SelectedItem = WickCatcherSensitivityLevel.Neutral;
    }

    /// <summary>
    /// When clipping is on, min is computed and stored before max. When clipping is off, both sizes
    /// are cleared, which also resets their labels.
    /// </summary>
    private async Task UpdateQuantities()
    {
        if (tglEnable.Checked)
        {
            var minClipSize = await GetMinClipSize();
            await SetMinClipSize(minClipSize);

            var maxClipSize = await GetMaxClipSize();
            await SetMaxClipSize(maxClipSize);
        }
        else
        {
            await SetMinClipSize(null);
            await SetMaxClipSize(null);
        }
    }

    /// <summary>
    /// The minimum clip is the trade quantity times the settings fraction, raised to the larger of
    /// the instrument minimum quantity and minimum value, then capped at the quantity. For example,
    /// quantity 10 with fraction 0.1 gives 1. Minima of 0.5 and 2 raise it to 2, and the cap of 10
    /// leaves 2. The result is null without a helper or a quantity.
    /// </summary>
    private async Task<decimal?> GetMinClipSize()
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

        var minSize = _selectedInstrument.MinQuantity;
        var minValue = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
        var min = Math.Max(minSize ?? 0, minValue ?? 0);

        var settings = UserSettings.Instance.WickCatcherSettings;
        
        return Math.Min(Math.Max(qty.Value * settings.MinClipSize, min), qty.Value);
    }
    
    /// <summary>
    /// The maximum clip uses the same steps, but its floor is three times the larger minimum. For
    /// example, quantity 10 with fraction 0.5 gives 5, and a floor of 2×3=6 raises it to 6. With
    /// quantity 4 the cap brings it down to 4.
    /// </summary>
    private async Task<decimal?> GetMaxClipSize()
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

        var minSize = _selectedInstrument.MinQuantity;
        var minValue = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
        var min = Math.Max(minSize ?? 0, minValue ?? 0) * 3;

        var settings = UserSettings.Instance.WickCatcherSettings;

        return Math.Min(Math.Max(qty.Value * settings.MaxClipSize, min), qty.Value);
    }

    /// <summary>
    /// A null size displays as 0. When the quantity currency differs from the user's base currency,
    /// a second line shows the approximate user-currency value rounded to 4 significant places.
    /// </summary>
    private string GetClipSizeText(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
    {
        var userCurrency = UserSettings.Instance.UserBaseCurrency;

        var text = $"{NumberUtils.ToNiceNumber(clipSizeInDefaultCurrency.GetValueOrDefault().RoundDecimalForDisplay())} {_selectedInstrument?.GetDefaultQuantityCurrency()}";

        if (_selectedInstrument?.GetDefaultQuantityCurrency() == userCurrency)
        {
            return text;
        }
        
        var value = NumberUtils.RoundToSignificantPlaces(clipSizeInUserCurrency.GetValueOrDefault(), 4);

        text += $"{Environment.NewLine}≈{NumberUtils.ToNiceNumber(value)} {userCurrency}";

        return text;
    }

    private async Task SetCustomMinClipSize(decimal? clipSize)
    {
        await SetMinClipSize(clipSize);
    }
    
    private async Task SetCustomMaxClipSize(decimal? clipSize)
    {
        await SetMaxClipSize(clipSize);
    }
    
    /// <summary>
    /// Any and ExchangeCurrency show the default-currency value, and UserCurrency shows the
    /// converted one. Nulls and unlisted options give 0.
    /// </summary>
    private decimal GetClipSize(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
    {
        switch (UserSettings.Instance.QuantityInputView)
        {
            case QuantityInputOption.Any:
                return clipSizeInDefaultCurrency.GetValueOrDefault();
            case QuantityInputOption.ExchangeCurrency:
                return clipSizeInDefaultCurrency.GetValueOrDefault();
            case QuantityInputOption.UserCurrency:
                return clipSizeInUserCurrency.GetValueOrDefault();
        }

        return 0;
    }
    
    /// <summary>
    /// The value is returned unchanged when the two currencies match. Multiplier-currency
    /// quantities are first scaled by Multiplier (default 1), so 3 with a multiplier of 100
    /// converts 300 units from the multiplier currency. If direct conversion fails for a
    /// base-currency quantity, the method falls back to price times quantity converted from the
    /// quote currency. Otherwise it returns null.
    /// </summary>
    private async Task<decimal?> GetUserCurrencyValueFromDefaultCurrency(decimal? defaultValue)
    {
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
        
        var fromQuantityCurrency = _selectedInstrument.GetDefaultQuantityCurrency();
        decimal? value = defaultValue;

        if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.MultiplierCurrency)
        {
            fromQuantityCurrency = _selectedInstrument.GetMultiplierCurrency();
            
            var multiplier = _selectedInstrument.Multiplier ?? 1;
            value = defaultValue * multiplier;
        }
        
        var result = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(fromQuantityCurrency, userCurrency, value,
            _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);
                    
        if (result.ReturnedValue.HasValue)
        {
            return result.ReturnedValue.Value;
        }

        if (_selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
        {
            var price = _tradeHelper.GetPriceForValidation() * value;
            var q2uResult = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(_selectedInstrument.QuoteCurrency, userCurrency, price,
                _selectedInstrument.ExchangeName, _selectedInstrument.ExchangeSite);

            if (q2uResult.ReturnedValue.HasValue)
            {
                return q2uResult.ReturnedValue.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// The raw size is stored first, then the converted copy is awaited, and only then is the label
    /// rebuilt from both.
    /// </summary>
    private async Task SetMinClipSize(decimal? clipSize)
    {
        _minClipSize = clipSize;
        _minClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(clipSize);

        lblEditMinClip.Text = GetClipSizeText(clipSize, _minClipSizeInUserCurrency);
    }
    
    private async Task SetMaxClipSize(decimal? clipSize)
    {
        _maxClipSize = clipSize;
        _maxClipSizeInUserCurrency = await GetUserCurrencyValueFromDefaultCurrency(clipSize);

        lblEditMaxClip.Text = GetClipSizeText(clipSize, _maxClipSizeInUserCurrency);
    }

    #endregion

    #region Designer

    /// <summary>
    /// Besides disposing designer components, the theme subscription made in the constructor is
    /// removed here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout sets the slider ranges, starts tpnlAdvanced hidden and wires the event
    /// handlers. tglReduceOnly is wired to OnReduceOnlyChanged, which is not declared in this
    /// class. Adding tpnlAdvanced before tpnlWickCatcher, both docked to the top, places the
    /// advanced panel below the main one, matching their locations.
    /// </summary>
    private void InitializeComponent()
    {
        lblInfoStalkDistance = new swInfoLabel();
        lblStalkDistance = new swEditLabel();
        pnlPriceLimit = new System.Windows.Forms.Panel();
        lblInfoPriceLimit = new swInfoLabel();
        tglPriceLimit = new swToggle();
        sldStalkDistance = new swSlider();
        nvcPriceLimit = new NumericValueControl();
        tpnlWickCatcher = new System.Windows.Forms.TableLayoutPanel();
        sldInterval = new swSlider();
        lblInterval = new swEditLabel();
        lblInfoTimeInterval = new swInfoLabel();
        pnlReduceOnly = new System.Windows.Forms.Panel();
        lblReduceOnly = new swInfoLabel();
        tglReduceOnly = new swToggle();
        lblInfoPriceSensitivity = new swInfoLabel();
        cmbSensitivity = new swDropDownMenu();
        btnAdvanced = new swGradientButton();
        tpnlAdvanced = new System.Windows.Forms.TableLayoutPanel();
        lblEditMaxClip = new swEditLabel();
        lblEditMinClip = new swEditLabel();
        lblInfoMinClip = new swInfoLabel();
        lblInfoMaxClip = new swInfoLabel();
        pnlEnable = new System.Windows.Forms.Panel();
        lblInfoEnable = new swInfoLabel();
        tglEnable = new swToggle();
        pnlPriceLimit.SuspendLayout();
        tpnlWickCatcher.SuspendLayout();
        pnlReduceOnly.SuspendLayout();
        tpnlAdvanced.SuspendLayout();
        pnlEnable.SuspendLayout();
        SuspendLayout();
        // 
        // lblInfoStalkDistance
        // 
        lblInfoStalkDistance.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoStalkDistance.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoStalkDistance.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoStalkDistance.HideInPrivacyMode = false;
        lblInfoStalkDistance.InfoText = null;
        lblInfoStalkDistance.LabelType = swLabel.Type.DMATitle;
        lblInfoStalkDistance.Location = new System.Drawing.Point(24, 55);
        lblInfoStalkDistance.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoStalkDistance.Name = "lblInfoStalkDistance";
        lblInfoStalkDistance.PrivacyModeReplacementText = "***";
        lblInfoStalkDistance.Size = new System.Drawing.Size(139, 25);
        lblInfoStalkDistance.TabIndex = 93;
        lblInfoStalkDistance.Text = "Stalk Distance";
        lblInfoStalkDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoStalkDistance.WidgetLabelFontSize = 15F;
        // 
        // lblStalkDistance
        // 
        lblStalkDistance.AlwaysShowPencil = true;
        lblStalkDistance.Cursor = System.Windows.Forms.Cursors.Hand;
        lblStalkDistance.Dock = System.Windows.Forms.DockStyle.Fill;
        lblStalkDistance.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblStalkDistance.FontWeighting = swLabel.FontWeight.Semibold;
        lblStalkDistance.HideInPrivacyMode = false;
        lblStalkDistance.LabelType = swLabel.Type.DMATitle;
        lblStalkDistance.Location = new System.Drawing.Point(171, 55);
        lblStalkDistance.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblStalkDistance.Name = "lblStalkDistance";
        lblStalkDistance.PrivacyModeReplacementText = "***";
        lblStalkDistance.Size = new System.Drawing.Size(139, 25);
        lblStalkDistance.TabIndex = 109;
        lblStalkDistance.Text = "0.05%";
        lblStalkDistance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblStalkDistance.WidgetLabelFontSize = 15F;
        lblStalkDistance.Click += lblStalkDistance_Click;
        // 
        // pnlPriceLimit
        // 
        pnlPriceLimit.Controls.Add(lblInfoPriceLimit);
        pnlPriceLimit.Controls.Add(tglPriceLimit);
        pnlPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlPriceLimit.Location = new System.Drawing.Point(24, 143);
        pnlPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pnlPriceLimit.Name = "pnlPriceLimit";
        pnlPriceLimit.Size = new System.Drawing.Size(139, 24);
        pnlPriceLimit.TabIndex = 102;
        // 
        // lblInfoPriceLimit
        // 
        lblInfoPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoPriceLimit.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoPriceLimit.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoPriceLimit.HideInPrivacyMode = false;
        lblInfoPriceLimit.InfoText = null;
        lblInfoPriceLimit.LabelType = swLabel.Type.DMASub;
        lblInfoPriceLimit.Location = new System.Drawing.Point(0, 0);
        lblInfoPriceLimit.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoPriceLimit.Name = "lblInfoPriceLimit";
        lblInfoPriceLimit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoPriceLimit.PrivacyModeReplacementText = "***";
        lblInfoPriceLimit.Size = new System.Drawing.Size(101, 24);
        lblInfoPriceLimit.TabIndex = 80;
        lblInfoPriceLimit.Text = "Price Limit";
        lblInfoPriceLimit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoPriceLimit.WidgetLabelFontSize = 15F;
        // 
        // tglPriceLimit
        // 
        tglPriceLimit.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
        tglPriceLimit.Checked = false;
        tglPriceLimit.Dock = System.Windows.Forms.DockStyle.Right;
        tglPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
        tglPriceLimit.Location = new System.Drawing.Point(101, 0);
        tglPriceLimit.Name = "tglPriceLimit";
        tglPriceLimit.Size = new System.Drawing.Size(38, 24);
        tglPriceLimit.TabIndex = 81;
        tglPriceLimit.Text = null;
        tglPriceLimit.CheckedChanged += tglPriceLimit_CheckedChanged;
        // 
        // sldStalkDistance
        // 
        tpnlWickCatcher.SetColumnSpan(sldStalkDistance, 2);
        sldStalkDistance.Dock = System.Windows.Forms.DockStyle.Fill;
        sldStalkDistance.FillSlider = true;
        sldStalkDistance.GripDiameter = 12F;
        sldStalkDistance.IncrementSize = 1;
        sldStalkDistance.Location = new System.Drawing.Point(24, 83);
        sldStalkDistance.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        sldStalkDistance.MaxValue = 500;
        sldStalkDistance.MinValue = 1;
        sldStalkDistance.Name = "sldStalkDistance";
        sldStalkDistance.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        sldStalkDistance.ShowButtons = true;
        sldStalkDistance.Size = new System.Drawing.Size(286, 24);
        sldStalkDistance.SliderHeight = 4F;
        sldStalkDistance.Style = ThemeStyleOption.StyleOptionFour;
        sldStalkDistance.TabIndex = 108;
        sldStalkDistance.Value = 5;
        sldStalkDistance.ValueChanged += sldStalkDistance_ValueChanged;
        // 
        // nvcPriceLimit
        // 
        nvcPriceLimit.AllowZeroValue = false;
        nvcPriceLimit.BackColor = System.Drawing.Color.Transparent;
        nvcPriceLimit.BorderStyle = swBorderStyle.Gradient;
        nvcPriceLimit.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
        nvcPriceLimit.CurrencyFont = new System.Drawing.Font("Segoe UI", 9F);
        nvcPriceLimit.Dock = System.Windows.Forms.DockStyle.Fill;
        nvcPriceLimit.Enabled = false;
        nvcPriceLimit.Font = new System.Drawing.Font("Segoe UI", 9F);
        nvcPriceLimit.HideOnMouseClickOffControl = false;
        nvcPriceLimit.HighlightCurrency = false;
        nvcPriceLimit.HighlightOnFocus = true;
        nvcPriceLimit.IncrementDecrementWidth = 20;
        nvcPriceLimit.IncrementSize = 1m;
        nvcPriceLimit.IsApproxomateValue = false;
        nvcPriceLimit.IsDefaultQuantityUnit = false;
        nvcPriceLimit.IsEditData = false;
        nvcPriceLimit.Location = new System.Drawing.Point(171, 143);
        nvcPriceLimit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        nvcPriceLimit.MaximumValue = decimal.MaxValue;
        nvcPriceLimit.MinimumValue = 0m;
        nvcPriceLimit.Name = "nvcPriceLimit";
        nvcPriceLimit.Padding = new System.Windows.Forms.Padding(1);
        nvcPriceLimit.PaddingFillColour = System.Drawing.Color.Silver;
        nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        nvcPriceLimit.SelectedCurrency = null;
        nvcPriceLimit.SetMinQuantityOnValidationFailed = false;
        nvcPriceLimit.ShowAcceptButton = false;
        nvcPriceLimit.ShowIncrementButtons = true;
        nvcPriceLimit.Size = new System.Drawing.Size(139, 24);
        nvcPriceLimit.TabIndex = 103;
        nvcPriceLimit.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
        nvcPriceLimit.TextBoxFont = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Bold);
        nvcPriceLimit.ValidateOnValueChange = false;
        nvcPriceLimit.Value = 0m;
        nvcPriceLimit.ValueSelectionWidgetEnabled = false;
        nvcPriceLimit.NumericValueType = NumericValueType.Price;
        // 
        // tpnlWickCatcher
        // 
        tpnlWickCatcher.ColumnCount = 2;
        tpnlWickCatcher.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlWickCatcher.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlWickCatcher.Controls.Add(sldInterval, 0, 1);
        tpnlWickCatcher.Controls.Add(lblInterval, 1, 0);
        tpnlWickCatcher.Controls.Add(lblInfoTimeInterval, 0, 0);
        tpnlWickCatcher.Controls.Add(lblInfoStalkDistance, 0, 2);
        tpnlWickCatcher.Controls.Add(lblStalkDistance, 1, 2);
        tpnlWickCatcher.Controls.Add(sldStalkDistance, 0, 3);
        tpnlWickCatcher.Controls.Add(pnlReduceOnly, 0, 6);
        tpnlWickCatcher.Controls.Add(pnlPriceLimit, 0, 5);
        tpnlWickCatcher.Controls.Add(nvcPriceLimit, 1, 5);
        tpnlWickCatcher.Controls.Add(lblInfoPriceSensitivity, 0, 4);
        tpnlWickCatcher.Controls.Add(cmbSensitivity, 1, 4);
        tpnlWickCatcher.Controls.Add(btnAdvanced, 0, 7);
        tpnlWickCatcher.Dock = System.Windows.Forms.DockStyle.Top;
        tpnlWickCatcher.Location = new System.Drawing.Point(0, 0);
        tpnlWickCatcher.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        tpnlWickCatcher.Name = "tpnlWickCatcher";
        tpnlWickCatcher.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
        tpnlWickCatcher.RowCount = 9;
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlWickCatcher.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tpnlWickCatcher.Size = new System.Drawing.Size(334, 236);
        tpnlWickCatcher.TabIndex = 110;
        // 
        // sldInterval
        // 
        tpnlWickCatcher.SetColumnSpan(sldInterval, 2);
        sldInterval.Dock = System.Windows.Forms.DockStyle.Fill;
        sldInterval.FillSlider = true;
        sldInterval.GripDiameter = 12F;
        sldInterval.IncrementSize = 5;
        sldInterval.Location = new System.Drawing.Point(24, 28);
        sldInterval.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        sldInterval.MaxValue = 60;
        sldInterval.MinValue = 5;
        sldInterval.Name = "sldInterval";
        sldInterval.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        sldInterval.ShowButtons = true;
        sldInterval.Size = new System.Drawing.Size(286, 24);
        sldInterval.SliderHeight = 4F;
        sldInterval.Style = ThemeStyleOption.StyleOptionFour;
        sldInterval.TabIndex = 133;
        sldInterval.Value = 5;
        sldInterval.ValueChanged += sldInterval_ValueChanged;
        // 
        // lblInterval
        // 
        lblInterval.AlwaysShowPencil = true;
        lblInterval.Cursor = System.Windows.Forms.Cursors.Hand;
        lblInterval.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInterval.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInterval.FontWeighting = swLabel.FontWeight.Semibold;
        lblInterval.HideInPrivacyMode = false;
        lblInterval.LabelType = swLabel.Type.DMATitle;
        lblInterval.Location = new System.Drawing.Point(171, 0);
        lblInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInterval.Name = "lblInterval";
        lblInterval.PrivacyModeReplacementText = "***";
        lblInterval.Size = new System.Drawing.Size(139, 25);
        lblInterval.TabIndex = 132;
        lblInterval.Text = "5s";
        lblInterval.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblInterval.WidgetLabelFontSize = 15F;
        lblInterval.Click += lblInterval_Click;
        // 
        // lblInfoTimeInterval
        // 
        lblInfoTimeInterval.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoTimeInterval.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoTimeInterval.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoTimeInterval.HideInPrivacyMode = false;
        lblInfoTimeInterval.InfoText = null;
        lblInfoTimeInterval.LabelType = swLabel.Type.DMATitle;
        lblInfoTimeInterval.Location = new System.Drawing.Point(24, 0);
        lblInfoTimeInterval.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoTimeInterval.Name = "lblInfoTimeInterval";
        lblInfoTimeInterval.PrivacyModeReplacementText = "***";
        lblInfoTimeInterval.Size = new System.Drawing.Size(139, 25);
        lblInfoTimeInterval.TabIndex = 131;
        lblInfoTimeInterval.Text = "Time Interval:";
        lblInfoTimeInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoTimeInterval.WidgetLabelFontSize = 15F;
        // 
        // pnlReduceOnly
        // 
        pnlReduceOnly.Controls.Add(lblReduceOnly);
        pnlReduceOnly.Controls.Add(tglReduceOnly);
        pnlReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlReduceOnly.Location = new System.Drawing.Point(24, 173);
        pnlReduceOnly.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        pnlReduceOnly.Name = "pnlReduceOnly";
        pnlReduceOnly.Size = new System.Drawing.Size(139, 24);
        pnlReduceOnly.TabIndex = 127;
        // 
        // lblReduceOnly
        // 
        lblReduceOnly.Dock = System.Windows.Forms.DockStyle.Fill;
        lblReduceOnly.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
        lblReduceOnly.HideInPrivacyMode = false;
        lblReduceOnly.InfoText = null;
        lblReduceOnly.LabelType = swLabel.Type.DMASub;
        lblReduceOnly.Location = new System.Drawing.Point(0, 0);
        lblReduceOnly.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblReduceOnly.Name = "lblReduceOnly";
        lblReduceOnly.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblReduceOnly.PrivacyModeReplacementText = "***";
        lblReduceOnly.Size = new System.Drawing.Size(101, 24);
        lblReduceOnly.TabIndex = 80;
        lblReduceOnly.Text = "Reduce Only";
        lblReduceOnly.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblReduceOnly.WidgetLabelFontSize = 15F;
        // 
        // tglReduceOnly
        // 
        tglReduceOnly.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
        tglReduceOnly.Checked = false;
        tglReduceOnly.Dock = System.Windows.Forms.DockStyle.Right;
        tglReduceOnly.Font = new System.Drawing.Font("Segoe UI", 9F);
        tglReduceOnly.Location = new System.Drawing.Point(101, 0);
        tglReduceOnly.Name = "tglReduceOnly";
        tglReduceOnly.Size = new System.Drawing.Size(38, 24);
        tglReduceOnly.TabIndex = 117;
        tglReduceOnly.Text = null;
        tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
        // 
        // lblInfoPriceSensitivity
        // 
        lblInfoPriceSensitivity.AutoSize = true;
        lblInfoPriceSensitivity.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoPriceSensitivity.FontWeighting = swLabel.FontWeight.Default;
        lblInfoPriceSensitivity.HideInPrivacyMode = false;
        lblInfoPriceSensitivity.InfoText = null;
        lblInfoPriceSensitivity.LabelType = swLabel.Type.DMASub;
        lblInfoPriceSensitivity.Location = new System.Drawing.Point(24, 110);
        lblInfoPriceSensitivity.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoPriceSensitivity.Name = "lblInfoPriceSensitivity";
        lblInfoPriceSensitivity.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoPriceSensitivity.PrivacyModeReplacementText = "***";
        lblInfoPriceSensitivity.Size = new System.Drawing.Size(139, 30);
        lblInfoPriceSensitivity.TabIndex = 128;
        lblInfoPriceSensitivity.Text = "Price Sensitivity";
        lblInfoPriceSensitivity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoPriceSensitivity.WidgetLabelFontSize = 15F;
        // 
        // cmbSensitivity
        // 
        cmbSensitivity.AllowEmptyDropDownOpen = false;
        cmbSensitivity.AllowSingleItemDrop = true;
        cmbSensitivity.BorderStyle = swBorderStyle.Gradient;
        cmbSensitivity.DisplayMember = null;
        cmbSensitivity.Dock = System.Windows.Forms.DockStyle.Fill;
        cmbSensitivity.DropDownOpen = false;
        cmbSensitivity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        cmbSensitivity.ForeColor = System.Drawing.Color.Gainsboro;
        cmbSensitivity.HasSubItems = false;
        cmbSensitivity.HighlightSelectedItem = true;
        cmbSensitivity.IsError = false;
        cmbSensitivity.IsSelected = false;
        cmbSensitivity.Location = new System.Drawing.Point(171, 113);
        cmbSensitivity.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        cmbSensitivity.Name = "cmbSensitivity";
        cmbSensitivity.Renderer = null;
        cmbSensitivity.SelectedItem = null;
        cmbSensitivity.Size = new System.Drawing.Size(139, 24);
        cmbSensitivity.StyleOption = ThemeStyleOption.StyleOptionFour;
        cmbSensitivity.TabIndex = 130;
        cmbSensitivity.UseVisualStyleBackColor = false;
        // 
        // btnAdvanced
        // 
        tpnlWickCatcher.SetColumnSpan(btnAdvanced, 2);
        btnAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
        btnAdvanced.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        btnAdvanced.Font = new System.Drawing.Font("Segoe UI", 9F);
        btnAdvanced.FontStyle = System.Drawing.FontStyle.Regular;
        btnAdvanced.HideableControl = tpnlAdvanced;
        btnAdvanced.Image = null;
        btnAdvanced.ImageDisabled = null;
        btnAdvanced.LineAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom;
        btnAdvanced.Location = new System.Drawing.Point(24, 203);
        btnAdvanced.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        btnAdvanced.Name = "btnAdvanced";
        btnAdvanced.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
        btnAdvanced.ShowBorder = false;
        btnAdvanced.Size = new System.Drawing.Size(286, 24);
        btnAdvanced.Style = ThemeStyleOption.StyleOptionOne;
        btnAdvanced.TabIndex = 134;
        btnAdvanced.Text = "Advanced Parameters";
        btnAdvanced.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        btnAdvanced.UseVisualStyleBackColor = true;
        btnAdvanced.Click += btnAdvanced_Click;
        // 
        // tpnlAdvanced
        // 
        tpnlAdvanced.ColumnCount = 2;
        tpnlAdvanced.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlAdvanced.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tpnlAdvanced.Controls.Add(lblEditMaxClip, 1, 2);
        tpnlAdvanced.Controls.Add(lblEditMinClip, 1, 1);
        tpnlAdvanced.Controls.Add(pnlEnable, 0, 0);
        tpnlAdvanced.Controls.Add(lblInfoMinClip, 0, 1);
        tpnlAdvanced.Controls.Add(lblInfoMaxClip, 0, 2);
        tpnlAdvanced.Dock = System.Windows.Forms.DockStyle.Top;
        tpnlAdvanced.Location = new System.Drawing.Point(0, 236);
        tpnlAdvanced.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        tpnlAdvanced.Name = "tpnlAdvanced";
        tpnlAdvanced.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
        tpnlAdvanced.RowCount = 4;
        tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        tpnlAdvanced.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tpnlAdvanced.Size = new System.Drawing.Size(334, 97);
        tpnlAdvanced.TabIndex = 111;
        tpnlAdvanced.Visible = false;
        // 
        // lblEditMaxClip
        // 
        lblEditMaxClip.AlwaysShowPencil = true;
        lblEditMaxClip.Cursor = System.Windows.Forms.Cursors.Hand;
        lblEditMaxClip.Dock = System.Windows.Forms.DockStyle.Fill;
        lblEditMaxClip.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblEditMaxClip.FontWeighting = swLabel.FontWeight.Semibold;
        lblEditMaxClip.HideInPrivacyMode = false;
        lblEditMaxClip.LabelType = swLabel.Type.DMATitle;
        lblEditMaxClip.Location = new System.Drawing.Point(171, 55);
        lblEditMaxClip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblEditMaxClip.Name = "lblEditMaxClip";
        lblEditMaxClip.PrivacyModeReplacementText = "***";
        lblEditMaxClip.Size = new System.Drawing.Size(139, 30);
        lblEditMaxClip.TabIndex = 135;
        lblEditMaxClip.Text = "≈0USD";
        lblEditMaxClip.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblEditMaxClip.WidgetLabelFontSize = 15F;
        lblEditMaxClip.Click += lblEditMaxClip_Click;
        // 
        // lblEditMinClip
        // 
        lblEditMinClip.AlwaysShowPencil = true;
        lblEditMinClip.Cursor = System.Windows.Forms.Cursors.Hand;
        lblEditMinClip.Dock = System.Windows.Forms.DockStyle.Fill;
        lblEditMinClip.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblEditMinClip.FontWeighting = swLabel.FontWeight.Semibold;
        lblEditMinClip.HideInPrivacyMode = false;
        lblEditMinClip.LabelType = swLabel.Type.DMATitle;
        lblEditMinClip.Location = new System.Drawing.Point(171, 25);
        lblEditMinClip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblEditMinClip.Name = "lblEditMinClip";
        lblEditMinClip.PrivacyModeReplacementText = "***";
        lblEditMinClip.Size = new System.Drawing.Size(139, 30);
        lblEditMinClip.TabIndex = 134;
        lblEditMinClip.Text = "≈0USD";
        lblEditMinClip.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        lblEditMinClip.WidgetLabelFontSize = 15F;
        lblEditMinClip.Click += lblEditMinClip_Click;
        // 
        // lblInfoMinClip
        // 
        lblInfoMinClip.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoMinClip.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoMinClip.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoMinClip.HideInPrivacyMode = false;
        lblInfoMinClip.InfoText = null;
        lblInfoMinClip.LabelType = swLabel.Type.DMASub;
        lblInfoMinClip.Location = new System.Drawing.Point(24, 25);
        lblInfoMinClip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoMinClip.Name = "lblInfoMinClip";
        lblInfoMinClip.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoMinClip.PrivacyModeReplacementText = "***";
        lblInfoMinClip.Size = new System.Drawing.Size(139, 30);
        lblInfoMinClip.TabIndex = 81;
        lblInfoMinClip.Text = "Min Clip Size";
        lblInfoMinClip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoMinClip.WidgetLabelFontSize = 15F;
        // 
        // lblInfoMaxClip
        // 
        lblInfoMaxClip.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoMaxClip.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoMaxClip.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoMaxClip.HideInPrivacyMode = false;
        lblInfoMaxClip.InfoText = null;
        lblInfoMaxClip.LabelType = swLabel.Type.DMASub;
        lblInfoMaxClip.Location = new System.Drawing.Point(24, 55);
        lblInfoMaxClip.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoMaxClip.Name = "lblInfoMaxClip";
        lblInfoMaxClip.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoMaxClip.PrivacyModeReplacementText = "***";
        lblInfoMaxClip.Size = new System.Drawing.Size(139, 30);
        lblInfoMaxClip.TabIndex = 81;
        lblInfoMaxClip.Text = "Max Clip Size";
        lblInfoMaxClip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoMaxClip.WidgetLabelFontSize = 15F;
        // 
        // pnlEnable
        // 
        pnlEnable.Controls.Add(lblInfoEnable);
        pnlEnable.Controls.Add(tglEnable);
        pnlEnable.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlEnable.Location = new System.Drawing.Point(23, 3);
        pnlEnable.Name = "pnlEnable";
        pnlEnable.Size = new System.Drawing.Size(141, 19);
        pnlEnable.TabIndex = 136;
        // 
        // lblInfoEnable
        // 
        lblInfoEnable.Dock = System.Windows.Forms.DockStyle.Fill;
        lblInfoEnable.Font = new System.Drawing.Font("Segoe UI Semibold", 8F);
        lblInfoEnable.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoEnable.HideInPrivacyMode = false;
        lblInfoEnable.InfoText = null;
        lblInfoEnable.LabelType = swLabel.Type.DMASub;
        lblInfoEnable.Location = new System.Drawing.Point(0, 0);
        lblInfoEnable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        lblInfoEnable.Name = "lblInfoEnable";
        lblInfoEnable.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
        lblInfoEnable.PrivacyModeReplacementText = "***";
        lblInfoEnable.Size = new System.Drawing.Size(103, 19);
        lblInfoEnable.TabIndex = 82;
        lblInfoEnable.Text = "Enable";
        lblInfoEnable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblInfoEnable.WidgetLabelFontSize = 15F;
        // 
        // tglEnable
        // 
        tglEnable.Alignment = System.Drawing.ContentAlignment.MiddleCenter;
        tglEnable.Checked = false;
        tglEnable.Dock = System.Windows.Forms.DockStyle.Right;
        tglEnable.Font = new System.Drawing.Font("Segoe UI", 9F);
        tglEnable.Location = new System.Drawing.Point(103, 0);
        tglEnable.Name = "tglEnable";
        tglEnable.Size = new System.Drawing.Size(38, 19);
        tglEnable.TabIndex = 83;
        tglEnable.Text = null;
        tglEnable.CheckedChanged += tglEnable_CheckedChanged;
        // 
        // ucWickCatcher
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(tpnlAdvanced);
        Controls.Add(tpnlWickCatcher);
        Font = new System.Drawing.Font("Segoe UI", 9F);
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        Name = "ucWickCatcher";
        Size = new System.Drawing.Size(334, 333);
        pnlPriceLimit.ResumeLayout(false);
        tpnlWickCatcher.ResumeLayout(false);
        tpnlWickCatcher.PerformLayout();
        pnlReduceOnly.ResumeLayout(false);
        tpnlAdvanced.ResumeLayout(false);
        pnlEnable.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion
}
