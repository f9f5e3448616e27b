/*
 * Iceberg algo ticket: it gathers a limit price, a clip count from the slider (2 to 20 as
 * designed), a size randomness level and a reduce-only flag, and turns them into IcebergParams.
 * The instrument arrives through SelectNewInstrument and the total quantity through the trade
 * helper from SetTradeHelper. Both must be set before UpdateOrderSize can show sizes or
 * ConstructExecutionAlgoParameters can succeed. UpdateOrderSize reruns whenever the slider moves
 * or the exchange quantity changes, keeping the clip label, the iceberg visual and the order size
 * label in step. SetTradeAction loads saved parameters back into the controls, and its notes are
 * passed on to the next constructed order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public partial class ucIceberg : ucAlgoControlBase, IAlgoTrading
{
    #region Events

    public event EventHandler PriceChanged;

    #endregion Events

    #region Properties
    public bool HasOwnTradingButtons => false;

    public ExecutionAlgoName AlgoName => ExecutionAlgoName.Iceberg;
    public bool IsAlgoOrder => true;

    /// <summary>
    /// A toggle that is checked but has been disabled still reports false, so the order never
    /// carries reduce-only when the toggle is unavailable.
    /// </summary>
    public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

    public decimal? Price => ucPriceInput1.Price;

    #endregion Properties

    #region Constructors

    public ucIceberg()
    {
        InitializeComponent();

        CreateDefaultParameters(AlgoName);

        // Every RandomnessLevel value is added in enum order, and None is then selected, so
        // SelectedItem holds a RandomnessLevel from the start and the randomness check in
        // ConstructExecutionAlgoParameters passes by default.
        foreach (var item in Enum.GetValues(typeof(RandomnessLevel)))
        {
            cmbSizeRandomness.Add(item);
        }

        cmbSizeRandomness.SelectItem(RandomnessLevel.None);

        // Each info label is tagged with the parameter name it describes; the tags must be in
        // place before SetInfoLabels runs over the panel's controls with a new tooltip.
        lblInfoNumClips.Tag = nameof(IcebergParams.NumberOfClips);
        lblInfoClipSize.Tag = nameof(IcebergParams.IndividualOrderQuantity);
        lblInfoSizeRandomness.Tag = nameof(IcebergParams.SizeVariability);
        lblReduceOnly.Tag = nameof(ExecutionAlgoParameters.ReduceOnly);

        SetInfoLabels(tpnlIceberg.Controls, CreateNewInfoToolTip());
        SetColors();

        // The event is reached through the type rather than an instance, so the unsubscribe in
        // Dispose is what releases this control from it.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    #endregion Constructors

    #region Event Handlers

    private void SetColors()
    {
        SetTablePanelColors(tpnlIceberg.Controls);
    }

    /// <summary>
    /// An async void handler has no caller to catch its errors, so they are logged here and a
    /// failure while logging is swallowed, keeping exceptions off the UI thread.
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
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// The clip label is refreshed before the null checks so it follows the slider even without an
    /// instrument. Example: a total of 1000 with 4 clips gives a clip of 250 and 100 * (1 -
    /// 250/1000) = 75 percent hidden. A zero or missing total is shown as 100 percent, which also
    /// avoids dividing by zero.
    /// </summary>
    private Task UpdateOrderSize()
    {
        lblNumberOfClips.Text = sldNumOrders.Value.ToString("N0");
        if (_selectedInstrument == null)
            return Task.CompletedTask;
        if (_tradeHelper == null)
            return Task.CompletedTask;

        var totalQuantity = _tradeHelper.GetQtyToTrade().GetValueOrDefault();
        ucIcebergVisual1.TotalOrderVolume = totalQuantity;

        //Make for a nicer UI..
        var clipSize = totalQuantity / sldNumOrders.Value;
        ucIcebergVisual1.PercentageOfOrderHidden = (totalQuantity == 0) ? 100 : 100 * (1 - clipSize / totalQuantity);


        return SetOrderSizeLabelText(lblOrderSize, totalQuantity, sldNumOrders.Value);
    }

    private async void sldNumOrders_ValueChanged(object sender, Sandwich.CustomControls.SliderEventArgs e)
    {
        try
        {
            await UpdateOrderSize();
        }
        catch (Exception ex)
        {
            try
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    private async void ucPriceInput1_PriceChanged(object sender, EventArgs e)
    {
        try
        {
            PriceChanged?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception ex)
        {
            try
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }
    #endregion Event Handlers

    #region Public Functionality
    /// <summary>
    /// The checks run in order, and the first failure sets errorMessage and returns false with prms
    /// left null. The total comes from the order side, and the clip size is the total divided by
    /// the slider value, e.g. 1000 / 4 = 250.
    /// </summary>
    public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
    {
        prms = null;
        var pov = new IcebergParams();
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


        // Total order qty
        var totalQty = GetQuantityToTradeFromOrderSide(side);

        if (!totalQty.HasValue)
        {
            errorMessage = "Could not get quantity to trade";
            return false;
        }
        pov.TotalOrderQuantity = totalQty.Value;

        pov.IndividualOrderQuantity = totalQty.Value / sldNumOrders.Value;

        if (ucPriceInput1.Price == null)
        {
            errorMessage = "Could not get limit price";
            return false;
        }
        pov.LimitPrice = ucPriceInput1.Price.Value;

        if (cmbSizeRandomness.SelectedItem is RandomnessLevel level)
        {
            pov.SizeVariability = GetVariabilityFromRandomnessLevel(level);
        }
        else
        {
            errorMessage = "Could not determine size randomness level";
            return false;
        }

        pov.ReduceOnly = ReduceOnly;
        pov.Notes = _notesForCloneAndEdit;

        prms = pov;

        return true;
    }

    /// <summary>
    /// The base call runs first so the base class holds the helper, and the price input is then
    /// given the same helper.
    /// </summary>
    public override async Task SetTradeHelper(SWTradeHelper tradeHelper)
    {
        await base.SetTradeHelper(tradeHelper);
        await ucPriceInput1.SetTradeHelper(tradeHelper);
    }

    /// <summary>
    /// The instrument is stored even when null. The visual is reset to an empty currency and a step
    /// of 1 before the null check, so clearing the instrument leaves a neutral visual. The
    /// currency, step size and reduce-only toggle are set only for a real instrument.
    /// </summary>
    public override async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display instrument)
    {
        if (!MustSelectNewInstrument(instrument))
        {
            return;
        }

        _selectedInstrument = instrument;


        await ucPriceInput1.SelectNewInstrument(instrument);

        ucIcebergVisual1.Currency = "";
        ucIcebergVisual1.RoundToNearest = 1;
        if (instrument == null)
        {
            return;
        }

        ucIcebergVisual1.Currency = _selectedInstrument.GetDefaultQuantityCurrency();
        if (_selectedInstrument.QuantityStepSize is not null)
        {
            ucIcebergVisual1.RoundToNearest = _selectedInstrument.QuantityStepSize.Value;
        }

        SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
    }

    /// <summary>
    /// A disposing control is skipped, so a late refresh does not reach controls being torn down.
    /// </summary>
    public async Task UpdateBBO()
    {
        if (Disposing)
        {
            return;
        }

        await ucPriceInput1.SetPriceOnBBOChanged();
    }

    #endregion Public Functionality

    #region Interface Implementation

    public string GetInfoMessage()
    {
        return ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
    }

    /// <summary>
    /// Only the price of a clicked order book entry is taken; a quantity click changes nothing
    /// here.
    /// </summary>
    public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
    {
        if (orderBookArgs.PriceClicked)
        {
            ucPriceInput1.Price = orderBookArgs.Price;
        }

        return Task.CompletedTask;
    }

    public void UpdateUserSettings()
    {
    }

    public Task UpdateExchangeQuantity()
    {
        return UpdateOrderSize();
    }

    /// <summary>
    /// Actions for other algos or with other parameter types are ignored. OverrideMaxToSetValue
    /// lets a saved clip count above the slider maximum be restored. Reduce-only is switched on for
    /// CloseLong and CloseShort sides even when the saved flag is false.
    /// </summary>
    public Task SetTradeAction(TradeAction tradeAction)
    {
        if (tradeAction is not AlgoTradeAction action)
            return Task.CompletedTask;

        if (action.AlgoName != ExecutionAlgoName.Iceberg)
            return Task.CompletedTask;

        if (action.Parameters is not IcebergParams || action.Parameters is not IcebergParams args)
            return Task.CompletedTask;

        ucPriceInput1.Price = args.LimitPrice;
        sldNumOrders.OverrideMaxToSetValue(args.NumberOfClips);
        cmbSizeRandomness.SelectedItem = GetRandomnessLevel(args.SizeVariability);

        _notesForCloneAndEdit = args.Notes;

        tglReduceOnly.Checked = args.ReduceOnly
                                || args.OrderSide == OrderSide.CloseLong
                                || args.OrderSide == OrderSide.CloseShort;

        return Task.CompletedTask;
    }

    /// <summary>
    /// The toggle ends checked only when requested and the helper reports reduce-only support for
    /// this algo and the current instrument; otherwise it is unchecked.
    /// </summary>
    public void TrySetReduceOnly(bool reduceOnly)
    {
        tglReduceOnly.Checked = reduceOnly &&
                                ServiceProviders.WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(
                                    AlgoName, _selectedInstrument);
    }

    #endregion Interface Implementation

    #region UI

    /// <summary>
    /// Editing the order size label goes through the quantity editor, which is given the slider as
    /// well as the label.
    /// </summary>
    private async void lblOrderSize_Click(object sender, EventArgs e)
    {
        try
        {
            EditQuantityLabelControlWithDefaultCallBack(lblOrderSize, sldNumOrders);
        }
        catch (Exception ex)
        {
            try
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Editing the clip count label goes through the default label editor, with the slider passed
    /// alongside.
    /// </summary>
    private async void lblNumberOfClips_Click(object sender, EventArgs e)
    {
        try
        {
            EditLabelControlWithDefaultCallBack(lblNumberOfClips, sldNumOrders);
        }
        catch (Exception ex)
        {
            try
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    #endregion UI
}
