/*
 * Scale-algo ticket panel. It collects the clip count, the lower and upper price bounds, a
 * distribution slider, and the reduce-only and off-book toggles. Whenever an input, the quantity
 * or the instrument's prices change, SetScaleOrders passes the same inputs to the engine's
 * Scale.GetTradeQuantitiesAndPrices and shows the resulting orders in ucScaleVisual1.
 * ConstructExecutionAlgoParameters packs those inputs into a ScaleParams when the order is sent,
 * and SetTradeAction does the reverse to load a stored order back into the controls.
 * _selectedInstrument, _tradeHelper and _pricesSet are shared by all of these paths. UpdateBBO
 * seeds the bounds from the market only while _pricesSet is false.
 */
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public partial class ucScale : ucAlgoControlBase, IAlgoTrading
{
    /// <summary>
    /// Stops UpdateBBO from overwriting the bounds after they have been seeded once.
    /// SelectNewInstrument clears it so a new instrument gets fresh bounds. SetTradeAction sets it
    /// so bounds loaded from a stored order are kept.
    /// </summary>
    private bool _pricesSet;

    public ucScale()
    {
        InitializeComponent();

        // AlgoName is a constant expression-bodied property, so it is usable here before any other
        // state is set up.
        CreateDefaultParameters(AlgoName);

        // add tag values
        lblInfoNumClips.Tag = nameof(ScaleParams.NumberOfClips);
        // Each info label is tagged with the name of the parameter it describes, before
        // SetInfoLabels walks the table's controls.
        lblInfoClipSize.Tag = nameof(ScaleParams.IndividualOrderQuantity);
        lblInfoPriceDistribution.Tag = nameof(ScaleParams.DistributionFactor);
        lblInfoUpperPriceBound.Tag = nameof(ScaleParams.UpperPrice);
        lblInfoLowerPriceBound.Tag = nameof(ScaleParams.LowerPrice);
        lblReduceOnly.Tag = nameof(ExecutionAlgoParameters.ReduceOnly);

        lblOffBook.Tag = nameof(ScaleParams.OffBook);

        SetInfoLabels(tpnlScale.Controls, CreateNewInfoToolTip());

        SetColors();
        // ThemeChanged is a static event, so Dispose in the designer part unsubscribes this
        // handler.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void SetColors()
    {
        SetTablePanelColors(tpnlScale.Controls);
        ThemeIcons.SetColours(tpnlScale.Controls, false);
    }

    /// <summary>
    /// An async void handler cannot pass exceptions to a caller. Failures are logged, and a failure
    /// to log is swallowed so nothing escapes onto the UI thread; every handler below follows the
    /// same pattern.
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
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
    public bool HasOwnTradingButtons => false;
    public decimal? Price => null;
    /// <summary>
    /// True only when the toggle is both enabled and checked, so a checked but disabled toggle
    /// sends no reduce-only flag.
    /// </summary>
    public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;
    public ExecutionAlgoName AlgoName => ExecutionAlgoName.Scale;

    /// <summary>
    /// The clip-count label is always refreshed from the slider. The clip-size label is updated
    /// only once an instrument and trade helper exist, and a null quantity counts as 0.
    /// </summary>
    private Task UpdateOrderSize()
    {
        lblNumOrders.Text = sldNumOrders.Value.ToString("N0");
        if (this._selectedInstrument == null)
        {
            return Task.CompletedTask;
        }

        if (this._tradeHelper is null) { return Task.CompletedTask; }
        
        var totalQuantity = _tradeHelper.GetQtyToTrade() ?? 0m;
        return SetOrderSizeLabelText(lblOrderSize, totalQuantity, sldNumOrders.Value);
    }

    /// <summary>
    /// Rebuilds the order preview. Every early exit still pushes an empty list, so the visual never
    /// keeps orders from earlier inputs.
    /// </summary>
    private async Task SetScaleOrders()
    {
        var orders = new List<OrderVisualHelper>();
        if (this._selectedInstrument == null)
        {
            ucScaleVisual1.UpdateOrders(orders);
            return;
        }

        if (_tradeHelper is null)
        {
            ucScaleVisual1.UpdateOrders(orders);
            return;
        }
        // get qty
        var totalQuantity = _tradeHelper.GetQtyToTrade();
        if (totalQuantity == null || totalQuantity.Value == 0)
        {
            ucScaleVisual1.UpdateOrders(orders);
            return;
        }

        // Integer clip count divides the decimal total, e.g. 1000 over 10 clips gives 100 per
        // clip.
        var individualOrderQuantity = totalQuantity.Value/sldNumOrders.Value;

        // A clip below the instrument's quantity step clears the preview; e.g. a total of 3 over
        // 10 clips is 0.3, which is under a step of 1.
        if (individualOrderQuantity == 0 || _selectedInstrument.QuantityStepSize != null && individualOrderQuantity < this._selectedInstrument.QuantityStepSize.Value)
        {
            ucScaleVisual1.UpdateOrders(orders);
            return;
        }

        // The slider runs from -10 to 10, so the factor spans -1.0 to 1.0; a slider value of 3
        // gives 0.3. ConstructExecutionAlgoParameters uses the same scaling, and SetTradeAction
        // reverses it.
        var distributionFactor = (decimal)sldPriceDistribution.Value / 10;
        // Reads the text currently typed rather than a committed Value; empty boxes become 0.
        var lowerBound = nvcLowerBound.CurrentTextBoxValue ?? 0;
        var upperBound = nvcUpperBound.CurrentTextBoxValue ?? 0;
        var minimumValueInQuantityCurrency = await _tradeHelper.GetMinimumValueInDefaultQuantityCurrency();
        var dataArray = MITEVEX.Engine.Algos.Execution.Scale.GetTradeQuantitiesAndPrices(
            _selectedInstrument,
            totalQuantity.Value, 
            individualOrderQuantity,
            lowerBound,
            upperBound,
            distributionFactor,
            minimumValueInQuantityCurrency ?? 0);

        // Row 0 holds quantities and row 1 holds prices, paired by index; the loop length follows
        // the quantity row.
        var quantities = dataArray[0];
        var prices = dataArray[1];

        for (var i = 0; i < quantities.Length; i++)
        {
            var order = new OrderVisualHelper();
            order.Quantity = quantities[i];
            order.Price = prices[i];
            orders.Add(order);
        }
        
        ucScaleVisual1.UpdateOrders(orders);
    }

    /// <summary>
    /// The top button sets the slider to its maximum (10) and the bottom button to its minimum
    /// (-10). Any other Button sender sets it to 0.
    /// </summary>
    private async void btnDistribution_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not Button button)
            {
                return;
            }

            var value = 0;
            if (button == btnBarBottom)
            {
                value = sldPriceDistribution.MinValue;
            }
            else if (button == btnBarTop)
            {
                value = sldPriceDistribution.MaxValue;
            }
           
            sldPriceDistribution.Value = value;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnDistribution_Click));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void sldPriceDistribution_ValueChanged(object? sender, SliderEventArgs e)
    {
        try
        {
            await SetScaleOrders();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldPriceDistribution_ValueChanged));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
    

    /// <summary>
    /// A change in either box copies both bounds to the visual before the preview is rebuilt, so
    /// the drawn range always matches the two boxes together.
    /// </summary>
    private async void nvcBound_TextChanged(object? sender, EventArgs e)
    {
        try
        {
            if(sender is not NumericValueControl)
            {
                return;
            }
            ucScaleVisual1.LowerBound = nvcLowerBound.CurrentTextBoxValue ?? 0;
            ucScaleVisual1.UpperBound = nvcUpperBound.CurrentTextBoxValue ?? 0;
            await SetScaleOrders();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(nvcBound_TextChanged));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// The labels are refreshed before the preview so both reflect the new clip count.
    /// </summary>
    private async void sldNumOrders_ValueChanged(object? sender, SliderEventArgs e)
    {
        try
        {
            await UpdateOrderSize();
            await SetScaleOrders();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(sldNumOrders_ValueChanged));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, leaving prms null with a message. The
    /// quantity comes from GetQuantityToTradeFromOrderSide(side), not the GetQtyToTrade used by the
    /// preview. Each clip is total over clip count, e.g. 1000 over 10 gives 100.
    /// </summary>
    public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters prms, out string errorMessage)
    {
        prms = null;
        var parameters = new ScaleParams();
        errorMessage = "";

        if (this._selectedInstrument == null)
        {
            errorMessage = $"No instrument selected";
            return false;
        }

        if (_tradeHelper is null)
        {
            errorMessage = $"Trade helper was not yet instantiated";
            return false;
        }

        var quantityFromOrderSide = GetQuantityToTradeFromOrderSide(side);
        if (quantityFromOrderSide == null)
        {
            errorMessage = $"Could not get quantity to trade";
            return false;
        }

        if (nvcLowerBound.CurrentTextBoxValue == null || nvcUpperBound.CurrentTextBoxValue == null)
        {
            errorMessage = $"Please enter values for the upper and lower bounds";
            return false;
        }

        parameters.TotalOrderQuantity = quantityFromOrderSide.Value;
        parameters.IndividualOrderQuantity = quantityFromOrderSide.Value / sldNumOrders.Value;
        parameters.DistributionFactor = sldPriceDistribution.Value / 10.0m;
        // The distribution type is always Uniform; only the factor varies with the slider.
        parameters.DistributionType = ScaleDistributionType.Uniform;
        parameters.LowerPrice = nvcLowerBound.CurrentTextBoxValue.Value;
        parameters.UpperPrice = nvcUpperBound.CurrentTextBoxValue.Value;
        parameters.ReduceOnly = ReduceOnly;
        parameters.OffBook = tglOffBook.Checked;
        parameters.Notes = _notesForCloneAndEdit;
        prms = parameters;
        return true;
    }

    /// <summary>
    /// Both bounds are reset and _pricesSet is cleared even when the new instrument is null. A null
    /// instrument returns early and leaves the visual's step size and currencies as they were.
    /// </summary>
    public override async Task SelectNewInstrument(SWInstrument_Display? instrument)
    {
        if(!MustSelectNewInstrument(instrument))
        {
            return;
        }
        this._selectedInstrument = instrument;
        ResetNumericValueControl(nvcLowerBound);
        ResetNumericValueControl(nvcUpperBound);
        _pricesSet = false;
        if (instrument == null)
        {
            return;
        }
        ucScaleVisual1.PriceStepSize = instrument.PriceStepSize;

        // Without a price step, the bound controls step by 1.
        nvcLowerBound.IncrementSize = instrument.PriceStepSize ?? 1;
        nvcUpperBound.IncrementSize = instrument.PriceStepSize ?? 1;
        ucScaleVisual1.QuoteCurrency = instrument.QuoteCurrency;
        ucScaleVisual1.QtyDefaultCurrency = instrument.GetDefaultQuantityCurrency();
        SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
    }

    public string GetInfoMessage()
    {
        return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
    }

    public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
    {
        return Task.CompletedTask;
    }

    public void UpdateUserSettings()
    {
        // no settings at the moment
    }

    /// <summary>
    /// Refreshes both bound controls first, then runs the rest on the UI thread. Bid and ask are
    /// copied to the visual only when both are non-zero and the helper is on the selected
    /// instrument. The first time through, the bounds are seeded 1% outside the spread: bid 100 and
    /// ask 102 give 99 and 103.02.
    /// </summary>
    public async Task UpdateBBO()
    {
        try
        {
            if(Disposing)
            {
                return;
            }

            await UpdateBBO(nvcLowerBound);
            await UpdateBBO(nvcUpperBound);

            // The async lambda becomes an async void Action, so Invoke returns at its first await;
            // its own try/catch logs any failures.
            var updateAction = new Action(async () =>
            {
                try
                {
                    if (_tradeHelper is null) { return; }
                    if (_selectedInstrument == null)
                    {
                        return;
                    }

                    if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                    {
                        return;
                    }

                    if (_tradeHelper.Ask == null || _tradeHelper.Bid == null)
                    {
                        return;
                    }

                    if (_tradeHelper.Bid.Value == 0)
                    {
                        return;
                    }

                    if (_tradeHelper.Ask.Value == 0)
                    {
                        return;
                    }

                    ucScaleVisual1.BestBid = _tradeHelper.Bid.Value;
                    ucScaleVisual1.BestOffer = _tradeHelper.Ask.Value;

                    if (_pricesSet)
                    {
                        return;
                    }

                    nvcLowerBound.Value = _tradeHelper.Bid.Value * 0.99m;
                    nvcUpperBound.Value = _tradeHelper.Ask.Value * 1.01m;
                    _pricesSet = true;
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateBBO));
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            });

            if (InvokeRequired)
            {
                Invoke(updateAction);
            }
            else
            {
                updateAction();
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateBBO));
        }
    }


    /// <summary>
    /// The clip-size label is recomputed before the preview so both use the new quantity.
    /// </summary>
    public async Task UpdateExchangeQuantity()
    {
        await UpdateOrderSize();
        await SetScaleOrders();
    }

    /// <summary>
    /// Only a Scale AlgoTradeAction carrying ScaleParams is loaded; anything else leaves the
    /// controls unchanged.
    /// </summary>
    public async Task SetTradeAction(TradeAction tradeAction)
    {
        if(tradeAction is not AlgoTradeAction algoTradeAction)
        {
            return;
        }

        if(algoTradeAction.AlgoName != ExecutionAlgoName.Scale)
        {
            return;
        }

        var parameters_ = algoTradeAction.Parameters;
        if(parameters_ is not ScaleParams parameters)
        {
            return;
        }

        // Set before the bounds are written so a later UpdateBBO keeps the loaded bounds.
        this._pricesSet = true;

        await UpdateNumberOfOrders(parameters.NumberOfClips);
        this.nvcLowerBound.Value = parameters.LowerPrice;
        this.nvcUpperBound.Value = parameters.UpperPrice;
        // Reverses the /10 scaling with truncation toward zero: a factor of 0.35 gives 3, and a
        // null factor gives 0.
        sldPriceDistribution.Value = (int)((parameters.DistributionFactor??0) * 10);
        _notesForCloneAndEdit = parameters.Notes;
        // Close-long and close-short actions always come back with reduce-only on, whatever the
        // stored flag says.
        tglReduceOnly.Checked = parameters.ReduceOnly || parameters.OrderSide == OrderSide.CloseLong || parameters.OrderSide == OrderSide.CloseShort;
        tglOffBook.Checked = parameters.OffBook;
    }

    /// <summary>
    /// The toggle is checked only when requested and the algo supports reduce-only for the selected
    /// instrument; otherwise it is cleared.
    /// </summary>
    public void TrySetReduceOnly(bool reduceOnly)
    {
        tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
    }

    private async void lblOrderSize_Click(object? sender, EventArgs e)
    {
        try
        {
            // UpdateOrderSize here resolves to the decimal? overload, which turns an entered clip
            // size into a clip count.
            EditQuantityLabelControlWithDefaultClipSize(lblOrderSize, UpdateOrderSize);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblOrderSize_Click));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    private async void lblNumOrders_Click(object? sender, EventArgs e)
    {
        try
        {
            // The editor starts from the slider's current value, and its result goes through
            // UpdateNumberOfOrders.
            EditLabelControl(lblNumOrders, sldNumOrders.Value, UpdateNumberOfOrders);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblNumOrders_Click));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }

    /// <summary>
    /// Null or zero input is ignored. When off-book is off, a count above 100 shows a warning but
    /// is still assigned to the slider. When off-book is on, OverrideMaxToSetValue is used so the
    /// count can go past the slider's maximum. Convert.ToInt32 rounds half to even, so 12.5 gives
    /// 12 and 13.5 gives 14.
    /// </summary>
    private Task UpdateNumberOfOrders(decimal? numOrders)
    {
        if(numOrders == null)
        {
            return Task.CompletedTask;
        }

        if(numOrders.Value == 0)
        {
            return Task.CompletedTask;
        }

        if(!tglOffBook.Checked)
        {
            if(numOrders.Value > 100)
            {
                swMessageBox.Show($"Maximum number of clips is 100{Environment.NewLine}{Environment.NewLine}Certain exchanges have limits on the number of open orders allowed", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            sldNumOrders.Value = Convert.ToInt32(numOrders.Value);
        }
        else
        {
            sldNumOrders.OverrideMaxToSetValue(Convert.ToInt32(numOrders.Value));
        }
       
        return Task.CompletedTask;
    }

    /// <summary>
    /// Null or zero size and a zero total are ignored. Otherwise the clip count is total over size:
    /// 1000 at a clip size of 30 gives 33.33, which rounds to 33.
    /// </summary>
    private Task UpdateOrderSize(decimal? orderSize)
    {
        if(orderSize == null)
        {
            return Task.CompletedTask;
        }

        if(orderSize.Value == 0)
        {
            return Task.CompletedTask;
        }

        // The null-forgiving operator assumes the trade helper exists whenever this callback runs.
        var totalQuantity = _tradeHelper!.GetQtyToTrade() ?? 0m;
        if(totalQuantity == 0)
        {
            return Task.CompletedTask;
        }

        var numberOfClips = totalQuantity/ orderSize;
        // set the qty
        return UpdateNumberOfOrders(numberOfClips);
    }

    /// <summary>
    /// When off-book is switched off, a count pushed past the maximum by OverrideMaxToSetValue is
    /// pulled back to MaxValue. Turning off-book on changes nothing.
    /// </summary>
    private async void tglOffBook_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if(!tglOffBook.Checked)
            {
                if(sldNumOrders.Value > sldNumOrders.MaxValue)
                {
                    sldNumOrders.Value = sldNumOrders.MaxValue;
                }
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(tglOffBook_CheckedChanged));
            }
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
