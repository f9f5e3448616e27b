/*
 * Builds the parameters for a Swarm execution algorithm ticket from four inputs: a clip-count
 * slider, a placement-speed slider, a size-randomness drop-down and a reduce-only toggle.
 * ConstructExecutionAlgoParameters combines those inputs with the base class's quantity for the
 * chosen side to produce a SwarmParams. Clip count and clip size are tied together: editing the
 * clip size is turned into a clip count, which moves the slider, and the slider's ValueChanged
 * handler refreshes both labels. The theme subscription made in the constructor is removed again
 * in Dispose.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public partial class ucSwarm : ucAlgoControlBase, IAlgoTrading
{
    public bool HasOwnTradingButtons => false;

    /// <summary>
    /// A disabled toggle that was left checked still reports false, so the toggle's enabled state
    /// decides whether reduce-only applies at all.
    /// </summary>
    public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

    public decimal? Price => null;

    public ExecutionAlgoName AlgoName => ExecutionAlgoName.Swarm;

    public ucSwarm()
    {
        InitializeComponent();
        CreateDefaultParameters(AlgoName);
        // The tags are assigned before SetInfoLabels runs over the panel's controls, so they are
        // already in place when the tooltip is attached.
        lblInfoNumClips.Tag = "NumberOfClips";
        lblInfoPlacementSpeed.Tag = "OrdersPerSecond";
        lblInfoClipSize.Tag = "IndividualOrderQuantity";
        lblInfoSizeJitter.Tag = "SizeVariability";
        lblReduceOnly.Tag = "ReduceOnly";
        SetInfoLabels(tpnlSwarm.Controls, CreateNewInfoToolTip());

        // Populate the size jitter combo box with RandomnessLevel names
        foreach (var level in Enum.GetValues(typeof(RandomnessLevel)))
        {
            // The enum values are added boxed, which is why later code reads the selection back
            // with an "is RandomnessLevel" pattern.
            cmbSizeRandomness.Add(level);
        }

        // Set default selection
        cmbSizeRandomness.SelectItem(RandomnessLevel.None);
        SetColors();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void SetColors()
    {
        SetTablePanelColors(tpnlSwarm.Controls);
    }

    /// <summary>
    /// This is async void, so every exception is caught here. A failure of the logger itself is
    /// swallowed, so nothing escapes onto the UI thread.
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
            }
        }
    }

    /// <summary>
    /// On every failure path this returns false with prms still null and errorMessage set; on
    /// success errorMessage stays empty rather than null.
    /// </summary>
    public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string? errorMessage)
    {
        prms = null;
        errorMessage = "";
        var swarmParams = new SwarmParams();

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

        // The quantity comes from the base class and depends on the side passed in.
        var totalQty = GetQuantityToTradeFromOrderSide(side);
        if (totalQty == null)
        {
            errorMessage = "Could not get quantity to trade";
            return false;
        }

        swarmParams.TotalOrderQuantity = totalQty.Value;
        // Decimal division is done without rounding: 1000 across 4 clips gives 250, and 1000
        // across 3 gives 333.333…
        swarmParams.IndividualOrderQuantity = totalQty.Value / sldNumOrders.Value;
        swarmParams.OrdersPerSecond = sldPlacementSpeed.Value;

        if (cmbSizeRandomness.SelectedItem is RandomnessLevel level)
        {
            swarmParams.SizeVariability = GetVariabilityFromRandomnessLevel(level);
        }
        else
        {
            errorMessage = "Randomness level could not be determined";
            return false;
        }
        
        swarmParams.ReduceOnly = ReduceOnly;
        swarmParams.Notes = _notesForCloneAndEdit;

        prms = swarmParams;
        return true;
    }

    /// <summary>
    /// If the base check rejects the change, the stored instrument is left as it was. A null
    /// instrument is stored but skips the reduce-only refresh.
    /// </summary>
    public override async Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
    {
        if (!MustSelectNewInstrument(selectedInstrument))
        {
            return;
        }

        _selectedInstrument = selectedInstrument;
        if (selectedInstrument == null)
        {
            return;
        }

        SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
    }

    private Task UpdateOrderSize()
    {
        // The count label is refreshed before the early returns, so it tracks the slider even when
        // no instrument is selected.
        lblNumOrders.Text = sldNumOrders.Value.ToString("N0");
        if (_selectedInstrument == null)
        {
            return Task.CompletedTask;
        }

        if (_tradeHelper == null)
        {
            return Task.CompletedTask;
        }

        // A missing quantity is treated as 0 when the size label is computed.
        var qtyToTrade = _tradeHelper.GetQtyToTrade() ?? 0;
        return SetOrderSizeLabelText(lblOrderSize, qtyToTrade, sldNumOrders.Value);
    }

    private async void sldNumOrders_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            await UpdateOrderSize();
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

    private async void cmbSizeRandomness_SelectedItemChanged(object sender, EventArgs e)
    {
        try
        {
            // This only checks the type; the selection is stored nowhere and is read again in
            // ConstructExecutionAlgoParameters.
            if (cmbSizeRandomness.SelectedItem is not RandomnessLevel level)
            {
                return;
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
            }
        }
    }

    private async void sldPlacementSpeed_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            if (sender is not swSlider slider)
            {
                return;
            }

            // The text uses the event's value, so the label shows the value carried by the event.
            lblPlacementSpeed.Text = $"{e.Value} Clips / Sec";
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


    public string GetInfoMessage()
    {
        return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
    }

    public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
    {
        // method never used since Widget is never visible together with an order book
        return Task.CompletedTask;
    }

    public async Task UpdateBBO()
    {
        // this method is implemented in order to prevent the UI from  reseting input values whenever the instrument price or BBO updates.
        return;
    }

    public void UpdateUserSettings()
    {
        return;
    }

    /// <summary>
    /// A change in exchange quantity only re-runs the label refresh driven by the clip count.
    /// </summary>
    public Task UpdateExchangeQuantity()
    {
        return UpdateOrderSize();
    }

    /// <summary>
    /// Trade actions for another algorithm, or with parameters of another type, are ignored without
    /// any change to the controls.
    /// </summary>
    public async Task SetTradeAction(TradeAction tradeAction)
    {
        if (tradeAction is not AlgoTradeAction algoTradeAction)
        {
            return;
        }
        
        if (algoTradeAction.AlgoName != ExecutionAlgoName.Swarm)
        {
            return;
        }
        
        var algoParams = algoTradeAction.Parameters;

        if (algoParams is not SwarmParams swarmParams)
        {
            return;
        }

        // Update the number of orders in the slider and text box
        await UpdateNumberOfOrders(swarmParams.NumberOfClips);

        // Update the size jitter combo box
        cmbSizeRandomness.SelectedItem = GetRandomnessLevel(swarmParams.SizeVariability);

        // Update the notes
        _notesForCloneAndEdit = swarmParams.Notes;
        // Close sides always turn reduce-only on, even when the saved parameters did not set it.
        tglReduceOnly.Checked = swarmParams.ReduceOnly || swarmParams.OrderSide == OrderSide.CloseLong || swarmParams.OrderSide == OrderSide.CloseShort;
    }

    public void TrySetReduceOnly(bool reduceOnly)
    {
        // The request is combined with a support check, so an instrument without reduce-only
        // support forces the toggle off.
        tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
    }

    private async void lblOrderSize_Click(object sender, EventArgs e)
    {
        try
        {
            // The overload of UpdateOrderSize that is chosen here depends on the delegate type the
            // helper expects.
            EditQuantityLabelControlWithDefaultClipSize(lblOrderSize, UpdateOrderSize);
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

    private async void lblNumOrders_Click(object sender, EventArgs e)
    {
        try
        {
            // The current slider value seeds the editor, and the confirmed number comes back
            // through UpdateNumberOfOrders.
            EditLabelControl(lblNumOrders, sldNumOrders.Value, UpdateNumberOfOrders);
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
    /// Null and zero are ignored. Any other value is rounded by Convert.ToInt32 to the nearest
    /// integer with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    private Task UpdateNumberOfOrders(decimal? numOrders)
    {
        if (!numOrders.HasValue)
        {
            return Task.CompletedTask;
        }

        if (numOrders.Value == 0)
        {
            return Task.CompletedTask;
        }

        sldNumOrders.OverrideMaxToSetValue(Convert.ToInt32(numOrders.Value));
        return Task.CompletedTask;
    }

    /// <summary>
    /// Converts an edited clip size into a clip count. For example, a total of 1000 with a clip
    /// size of 300 gives 3.333…, which rounds to 3 clips.
    /// </summary>
    private Task UpdateOrderSize(decimal? orderSize)
    {
        if (!orderSize.HasValue)
        {
            return Task.CompletedTask;
        }

        if (orderSize.Value == 0)
        {
            return Task.CompletedTask;
        }

        var totalToTrade = _tradeHelper.GetQtyToTrade() ?? 0;
        // With nothing to trade, no clip count can be derived, so the slider is left unchanged.
        if (totalToTrade == 0)
        {
            return Task.CompletedTask;
        }

        return UpdateNumberOfOrders(totalToTrade / orderSize);
    }
}
