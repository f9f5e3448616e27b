/*
 * Builds and drives a WinForms tile that collects the settings of a limit-chase execution
 * algorithm and turns them into LimitChaseParams. Sliders hold the chase distance in hundredths of
 * a percent and the interval in seconds. Toggles switch on the price-limit and min-chase-size
 * boxes. An advanced table holds the clip-size range. The range lives in _minClipSize/_maxClipSize
 * and their user-currency twins, which only SetMinClipSize and SetMaxClipSize write.
 * UpdateQuantities recomputes them on an instrument change, an exchange quantity update or a flip
 * of the Enable toggle. ConstructExecutionAlgoParameters reads the controls into parameters, and
 * SetTradeAction writes saved parameters back for clone and edit.
 */
namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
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
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Limit chase algo tile.
    /// </summary>
    public class ucLimitChase : ucAlgoControlBase, IAlgoTrading
    {
        /// <summary>
        /// Clip bounds converted to the user's base currency, used for the second line of the clip
        /// labels and to seed the editor. They are null when the matching bound is null or no
        /// conversion succeeded.
        /// </summary>
        private decimal? _minClipSizeInUserCurrency;
        private decimal? _maxClipSizeInUserCurrency;
        /// <summary>
        /// Clip bounds in the instrument's default quantity currency. Both are null while multiple
        /// placements are off. ConstructExecutionAlgoParameters refuses a state where only one of
        /// them has a value.
        /// </summary>
        private decimal? _maxClipSize;
        private decimal? _minClipSize;

        private System.ComponentModel.IContainer? components = null;
        private swInfoLabel lblInfoChaseDistance;
        private NumericValueControl nvcPriceLimit;
        private Panel pnlPriceLimit;
        private swInfoLabel lblInfoPriceLimit;
        private swToggle tglPriceLimit;
        private swSlider sldChaseDistance;
        private swEditLabel lblChaseDistance;
        private TableLayoutPanel tpnlLimitChase;
        private Panel pnlReduceOnly;
        private swInfoLabel lblReduceOnly;
        private swToggle tglReduceOnly;
        private Panel pnlMinChaseSize;
        private swInfoLabel lblInfoMinChaseSize;
        private swToggle tglMinChaseSize;
        private NumericValueControl nvcMinChaseSize;
        private TableLayoutPanel tpnlAdvanced;
        private swGradientButton btnAdvanced;
        private Panel pnlEnable;
        private swInfoLabel lblInfoEnable;
        private swToggle tglEnable;
        private swInfoLabel lblInfoMinClip;
        private swEditLabel lblEditMinClip;
        private swInfoLabel lblInfoMaxClip;
        private swEditLabel lblEditMaxClip;
        private swInfoLabel lblInfoTimeInterval;
        private swEditLabel lblInterval;
        private swSlider sldInterval;

        /// <summary>
        /// Gets a value indicating whether trading controls come from trade settings or ucOrderButtons.
        /// </summary>
        public bool HasOwnTradingButtons => false;

        /// <summary>
        /// Gets current limit price, used to decide what the pricing widget should be.
        /// </summary>
        public decimal? Price => default;

        /// <inheritdoc />
        public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;

        /// <inheritdoc />
        public ExecutionAlgoName AlgoName => ExecutionAlgoName.LimitChase;

        /// <summary>
        /// Initializes a new instance of the <see cref="ucLimitChase"/> class.
        /// </summary>
        public ucLimitChase()
        {
            // Child controls must exist before anything below touches them, so InitializeComponent
            // runs first.
            this.InitializeComponent();
            this.CreateDefaultParameters(this.AlgoName);
            this.SetControlHeight();

            // Each info label's Tag holds, via nameof, the name of the LimitChaseParams property
            // it describes, so a property rename carries through to these tags.
            lblInfoPriceLimit.Tag = nameof(LimitChaseParams.LimitPrice);
            lblInfoChaseDistance.Tag = nameof(LimitChaseParams.ChaseDistance);
            lblReduceOnly.Tag = nameof(LimitChaseParams.ReduceOnly);
            lblInfoMinChaseSize.Tag = nameof(LimitChaseParams.MinChaseSize);

            lblInfoTimeInterval.Tag = nameof(LimitChaseParams.TimeIntervalSeconds);
            lblInfoMinClip.Tag = nameof(LimitChaseParams.MinOrderSize);
            lblInfoMaxClip.Tag = nameof(LimitChaseParams.MaxOrderSize);

            // This label gets fixed text instead of a parameter-name tag.
            lblInfoEnable.InfoText = "Enable multiple order placements, adhering to min and max size range for individual clips.";

            // The clip-edit labels start disabled to match tglEnable starting unchecked;
            // tglEnable_CheckedChanged switches them together.
            lblEditMinClip.Enabled = false;
            lblEditMaxClip.Enabled = false;

            // One tooltip instance serves the info labels of both the main and the advanced table.
            var toolTip = this.CreateNewInfoToolTip();
            this.SetInfoLabels(tpnlLimitChase.Controls, toolTip);
            this.SetInfoLabels(tpnlAdvanced.Controls, toolTip);

            this.SetColors();

            // Dispose removes this handler again; without that the event would keep calling into a
            // disposed control.
            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Only the main table is passed to the base recolor helper here.
        /// </summary>
        private void SetColors()
        {
            this.SetTablePanelColors(tpnlLimitChase.Controls);
        }

        /// <summary>
        /// Every handler in this tile follows this pattern: it is async void, so any exception is
        /// caught and logged, and a failing logger is swallowed so nothing escapes to the UI
        /// message loop.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The price box is editable only while its toggle is on; ConstructExecutionAlgoParameters
        /// reads it only in that state too.
        /// </summary>
        private async void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                nvcPriceLimit.Enabled = tglPriceLimit.Checked;
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.tglPriceLimit_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        private async void tglMinChaseSize_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.nvcMinChaseSize.Enabled = this.tglMinChaseSize.Checked;
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.tglMinChaseSize_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The slider counts hundredths of a percent. A value of 25 shows "0.25%" here and is sent
        /// as 0.0025 by ConstructExecutionAlgoParameters, and the 500 maximum shows "5%".
        /// </summary>
        private async void sldChaseDistance_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                lblChaseDistance.Text = $"{Math.Round(sldChaseDistance.Value / 100m, 2)}%";
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(sldChaseDistance_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Focusing the min-chase-size box turns on its currency highlight; nothing in this tile
        /// turns it back off.
        /// </summary>
        private async void nvcMinChaseSize_TextBoxEnter(object sender, EventArgs e)
        {
            try
            {
                nvcMinChaseSize.HighlightCurrency = true;
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(nvcMinChaseSize_TextBoxEnter));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The editor is seeded with the current percent (slider value / 100), and the accepted
        /// value comes back through UpdateChaseDistance.
        /// </summary>
        private async void lblChaseDistance_Click(object? sender, EventArgs e)
        {
            try
            {
                this.EditLabelControl(this.lblChaseDistance, sldChaseDistance.Value / 100m, this.UpdateChaseDistance);
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(lblChaseDistance_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// A null result (edit cancelled) and zero are both ignored, so an edit can never set the
        /// distance to 0. Otherwise the percent is scaled back to slider units: 0.75 becomes 75.
        /// Convert.ToInt32 rounds halves to even, so 0.125 gives 12.5 and then 12.
        /// </summary>
        private Task UpdateChaseDistance(decimal? returnValue)
        {
            if (returnValue == null)
            {
                return Task.CompletedTask;
            }

            if (returnValue.Value == 0m)
            {
                return Task.CompletedTask;
            }

            sldChaseDistance.OverrideMaxToSetValue(Convert.ToInt32(returnValue.Value * 100m));

            return Task.CompletedTask;
        }

        /// <summary>
        /// The event value is whole seconds, formatted by the base helper; the designer's initial
        /// text "3s" matches the slider minimum of 3.
        /// </summary>
        private async void sldInterval_ValueChanged(object sender, SliderEventArgs e)
        {
            try
            {
                lblInterval.Text = GetTimeStringFromSpan(TimeSpan.FromSeconds(e.Value));
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(sldInterval_ValueChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The editor receives the current slider seconds and shows seconds; the result is applied
        /// by SetTotalTimespan.
        /// </summary>
        private async void lblInterval_Click(object? sender, EventArgs e)
        {
            try
            {
                this.EditTimeLabelControl(this.lblInterval, sldInterval.Value, this.SetTotalTimespan, showSeconds: true);
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(lblInterval_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Null and zero results leave the slider alone.
        /// </summary>
        private Task SetTotalTimespan(decimal? newValue)
        {
            if (newValue == null)
            {
                return Task.CompletedTask;
            }

            if (newValue.Value == 0m)
            {
                return Task.CompletedTask;
            }

            // The returned value is treated as minutes and scaled to seconds: 1.5 becomes 90.
            // Convert.ToInt32 rounds to nearest, with halves going to even.
            int newSeconds = Convert.ToInt32(newValue.Value * 60);

            sldInterval.OverrideMaxToSetValue(newSeconds);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Turning the toggle on enables both clip labels and fills them with default bounds.
        /// Turning it off sets both bounds to null, so no MinOrderSize/MaxOrderSize is sent.
        /// </summary>
        private async void tglEnable_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.lblEditMinClip.Enabled = tglEnable.Checked;
                this.lblEditMaxClip.Enabled = tglEnable.Checked;
                await this.UpdateQuantities();
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.tglEnable_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The editor is seeded with the size in the unit chosen by the user's QuantityInputView,
        /// plus the user-currency value. The accepted value is stored through SetCustomMinClipSize.
        /// </summary>
        private async void lblEditMinClip_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label label)
                {
                    return;
                }

                this.EditQuantityLabelControl(label, this.GetClipSize(this._minClipSize, this._minClipSizeInUserCurrency), this._minClipSizeInUserCurrency, this.SetCustomMinClipSize);
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.lblEditMinClip_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same flow as the min clip label, but it reads and writes the max bound.
        /// </summary>
        private async void lblEditMaxClip_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Label label)
                {
                    return;
                }

                this.EditQuantityLabelControl(label, this.GetClipSize(this._maxClipSize, this._maxClipSizeInUserCurrency), this._maxClipSizeInUserCurrency, this.SetCustomMaxClipSize);
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.lblEditMaxClip_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// btnAdvanced's HideableControl is tpnlAdvanced, so after a click the tile height is
        /// recomputed.
        /// </summary>
        private async void btnAdvanced_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetControlHeight();
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(this.btnAdvanced_Click));
                }
                catch (Exception) { }
            }
        }

        /// <inheritdoc/>
        public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
        {
            // The outputs are set first, so every early return leaves prms null with the reason in
            // errorMessage.
            prms = null;
            errorMessage = string.Empty;

            var controlSpecificParams = new LimitChaseParams();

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

            // The quantity comes from the base class for the given side; a null there aborts
            // instead of sending a zero-sized order.
            decimal? qty = this.GetQuantityToTradeFromOrderSide(side);

            if (!qty.HasValue)
            {
                errorMessage = "Could not get quantity to trade";
                return false;
            }

            controlSpecificParams.TotalOrderQuantity = qty.Value;

            // A checked toggle with an empty or zero box is an error rather than a silently
            // dropped limit.
            if (tglPriceLimit.Checked)
            {
                if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value == 0m)
                {
                    errorMessage = "Price limit is checked but not set";
                    return false;
                }
                else
                {
                    controlSpecificParams.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
                }
            }

            // Min chase size follows the same rule: checked means it must be present and non-zero.
            if (this.tglMinChaseSize.Checked)
            {
                if (!this.nvcMinChaseSize.CurrentTextBoxValue.HasValue || this.nvcMinChaseSize.CurrentTextBoxValue.Value == 0m)
                {
                    errorMessage = "Min Chase Size is checked but not set";
                    return false;
                }
                else
                {
                    controlSpecificParams.MinChaseSize = this.nvcMinChaseSize.CurrentTextBoxValue;
                }
            }

            // value is in basis points/100
            controlSpecificParams.ChaseDistance = sldChaseDistance.Value / 10000m;

            // ReduceOnly is true only when the toggle is both enabled and checked, so a disabled
            // but checked toggle sends false.
            controlSpecificParams.ReduceOnly = ReduceOnly;

            // The slider already holds whole seconds, so the TimeSpan round trip returns the same
            // number: 12 gives 12.
            var span = TimeSpan.FromSeconds(sldInterval.Value);

            controlSpecificParams.TimeIntervalSeconds = Convert.ToInt32(span.TotalSeconds);

            // Multiple OrderPlacements enabled
            if (this._minClipSize.HasValue != this._maxClipSize.HasValue)
            {
                // Exactly one bound set is an error, and the message names the one that is
                // missing.
                errorMessage = this._minClipSize.HasValue ? "Could not determine max clip size" : "Could not determine min clip size";
                return false;
            }

            // With both bounds null the order sizes are left unset.
            if (this._minClipSize.HasValue && this._maxClipSize.HasValue)
            {
                // Both bounds are rounded to the instrument's quantity step before sending.
                controlSpecificParams.MinOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, this._minClipSize.Value);
                controlSpecificParams.MaxOrderSize = InstrumentHelper.RoundToQuantityStepSize(_selectedInstrument, this._maxClipSize.Value);
            }

            // Notes captured by SetTradeAction go out again, so a cloned or edited order keeps
            // them.
            controlSpecificParams.Notes = _notesForCloneAndEdit;

            prms = controlSpecificParams;

            return true;
        }

        /// <inheritdoc />
        public override Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            // The base check decides whether this is a real change; if not, nothing is reset.
            if (!this.MustSelectNewInstrument(instrument))
            {
                return Task.CompletedTask;
            }

            _selectedInstrument = instrument;

            // On every accepted change, including to null, the price limit and min chase size are
            // cleared and switched off, because values from the old instrument do not apply.
            this.ResetNumericValueControl(this.nvcPriceLimit);
            this.tglPriceLimit.Checked = false;

            this.ResetNumericValueControl(this.nvcMinChaseSize);
            this.tglMinChaseSize.Checked = false;

            // A null instrument stops after the resets; clip bounds are not recomputed.
            if (instrument == null)
            {
                return Task.CompletedTask;
            }

            nvcMinChaseSize.AddCurrencyAndTypeToDictionary(_selectedInstrument.GetDefaultQuantityCurrency(), _selectedInstrument.DefaultQuantityCurrencyType);

            // The step size is parsed from the instrument's text form first, in the current
            // culture, so the parsed decimal keeps its written digits. It falls back to
            // QuantityStepSize, then to 1.
            if (decimal.TryParse(_selectedInstrument.QuantityStepSizeString, out decimal strSize))
            {
                nvcMinChaseSize.IncrementSize = strSize;
            }
            else
            {
                nvcMinChaseSize.IncrementSize = _selectedInstrument.QuantityStepSize ?? 1m;
            }

            // The price box steps by the instrument's price step, or by 1 when that is unknown.
            this.nvcPriceLimit.IncrementSize = instrument.PriceStepSize ?? 1m;

            this.SetReduceOnlyToggleOnInstrumentChange(this.AlgoName, this.tglReduceOnly);

            // The clip recomputation is returned unawaited so the caller can await it.
            return UpdateQuantities();
        }

        /// <inheritdoc/>
        public async Task SetTradeAction(TradeAction tradeAction)
        {
            // Only a LimitChase algo action carrying LimitChaseParams is applied; anything else
            // leaves the tile unchanged.
            if (tradeAction is not AlgoTradeAction algoTradeAction)
            {
                return;
            }

            if (algoTradeAction.AlgoName != ExecutionAlgoName.LimitChase)
            {
                return;
            }

            var parameters = algoTradeAction.Parameters;

            if (parameters is not LimitChaseParams limitChaseParams)
            {
                return;
            }

            if (limitChaseParams.ChaseDistance is not null)
            {
                // This reverses the division in ConstructExecutionAlgoParameters. A saved 0.0025
                // puts the slider at 25. The int cast truncates, so 0.00255 becomes 25 rather than
                // 26. A distance past the slider maximum, which the label edit allows, raises the
                // maximum instead of being clamped.
                sldChaseDistance.OverrideMaxToSetValue((int)(limitChaseParams.ChaseDistance * 10000));
            }
            else
            {
                // No saved distance puts the slider at zero.
                sldChaseDistance.Value = 0;
            }

            // Checking the toggle before setting the value lets its handler enable the box first.
            if (limitChaseParams.LimitPrice is not null)
            {
                tglPriceLimit.Checked = true;
                nvcPriceLimit.Value = limitChaseParams.LimitPrice.Value;
            }
            else
            {
                tglPriceLimit.Checked = false;
                nvcPriceLimit.ClearTextBox();
            }

            if (limitChaseParams.MinChaseSize is not null)
            {
                this.tglMinChaseSize.Checked = true;
                this.nvcMinChaseSize.Value = limitChaseParams.MinChaseSize.Value;
            }
            else
            {
                this.tglMinChaseSize.Checked = false;
                this.nvcMinChaseSize.ClearTextBox();
            }

            // Setting tglEnable.Checked may run tglEnable_CheckedChanged, which enables the clip
            // labels and recomputes default bounds. The saved sizes are written by the awaited Set
            // calls.
            if (limitChaseParams.MinOrderSize is not null)
            {
                tglEnable.Checked = true;
                await this.SetMinClipSize(limitChaseParams.MinOrderSize.Value);
            }
            else
            {
                tglEnable.Checked = false;
                await this.SetMinClipSize(null);
            }

            if (limitChaseParams.MaxOrderSize is not null)
            {
                // A saved max with no saved min still turns multiple placements on; the toggle
                // ends up on only when a max size was saved.
                if (!tglEnable.Checked)
                {
                    tglEnable.Checked = true;
                }

                await this.SetMaxClipSize(limitChaseParams.MaxOrderSize.Value);
            }
            else
            {
                if (tglEnable.Checked)
                {
                    tglEnable.Checked = false;
                }

                await this.SetMaxClipSize(null);
            }

            sldInterval.Value = Convert.ToInt32(limitChaseParams.TimeIntervalSeconds);

            _notesForCloneAndEdit = limitChaseParams.Notes;

            // Reduce-only is also forced on when the saved side is CloseLong or CloseShort.
            this.tglReduceOnly.Checked = limitChaseParams.ReduceOnly || limitChaseParams.OrderSide == OrderSide.CloseLong || limitChaseParams.OrderSide == OrderSide.CloseShort;
        }

        /// <inheritdoc />
        public void TrySetReduceOnly(bool reduceOnly)
        {
            // The toggle is checked only when requested and the helper reports reduce-only support
            // for this algo and instrument; otherwise it is unchecked.
            tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(this.AlgoName, _selectedInstrument);
        }

        /// <inheritdoc/>
        public string GetInfoMessage()
        {
            return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(this.AlgoName);
        }

        /// <inheritdoc/>
        public Task UpdateExchangeQuantity()
        {
            // Without an instrument, or when the trade helper belongs to a different instrument,
            // clip bounds are left as they are.
            if (this._selectedInstrument == null)
            {
                return Task.CompletedTask;
            }

            if (this._tradeHelper == null || !this._tradeHelper.IsCorrectInstrument(this._selectedInstrument))
            {
                return Task.CompletedTask;
            }

            return this.UpdateQuantities();
        }

        /// <inheritdoc/>
        public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
        {
            // Order book clicks do not fill any field of this tile.
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public async Task UpdateBBO()
        {
            // Skipped while the control is being disposed; otherwise the price box gets the
            // best-bid/offer update from the base class.
            if (this.Disposing)
            {
                return;
            }

            await this.UpdateBBO(this.nvcPriceLimit);
        }

        /// <inheritdoc/>
        public void UpdateUserSettings()
        {
        }

        /// <summary>
        /// Min is resolved before max. Each Set call awaits its currency conversion before updating
        /// its label. With the toggle off, both bounds become null and the labels show 0.
        /// </summary>
        private async Task UpdateQuantities()
        {
            if (this.tglEnable.Checked)
            {
                decimal? minClipSize = await this.GetMinClipSize();
                await this.SetMinClipSize(minClipSize);

                decimal? maxClipSize = await this.GetMaxClipSize();
                await SetMaxClipSize(maxClipSize);
            }
            else
            {
                await this.SetMinClipSize(null);
                await SetMaxClipSize(null);
            }
        }

        /// <summary>
        /// The bound is the total quantity times the MinClipSize setting, raised to the exchange
        /// minimum and capped at the total. For example, qty 10, setting 0.1, MinQuantity 0.5 and
        /// minimum value 2 give max(1, 2) = 2, then min(2, 10) = 2.
        /// </summary>
        private async Task<decimal?> GetMinClipSize()
        {
            if (this._tradeHelper == null)
            {
                return null;
            }

            decimal? qty = _tradeHelper.GetQtyToTrade();

            if (!qty.HasValue)
            {
                return null;
            }

            decimal? minQuantity = this._selectedInstrument.MinQuantity;
            decimal? minimumValueInDefaultQuantityCurrency = await this._tradeHelper.GetMinimumValueInDefaultQuantityCurrency();

            // The exchange minimum is the larger of the instrument's minimum quantity and the
            // helper's minimum value, with a missing one counting as 0.
            decimal minOrderSizeForExchange = Math.Max(minQuantity ?? 0m, minimumValueInDefaultQuantityCurrency ?? 0m);

            var defaultSettings = UserSettings.Instance.LimitChaseSettings;

            var newVal = qty.Value * defaultSettings.MinClipSize;

            // The final cap means the bound never exceeds the order; if the exchange minimum is
            // above qty, the result is qty itself.
            return Math.Min(Math.Max(newVal, minOrderSizeForExchange), qty.Value);
        }

        /// <summary>
        /// Same as GetMinClipSize, except it uses the MaxClipSize setting and a floor of three
        /// times the exchange minimum. For example, qty 10, setting 0.3 and exchange minimum 2 give
        /// max(3, 6) = 6, then min(6, 10) = 6.
        /// </summary>
        private async Task<decimal?> GetMaxClipSize()
        {
            if (this._tradeHelper == null)
            {
                return null;
            }

            decimal? qty = _tradeHelper.GetQtyToTrade();

            if (!qty.HasValue)
            {
                return null;
            }

            decimal? minQuantity = this._selectedInstrument.MinQuantity;
            decimal? minimumValueInDefaultQuantityCurrency = await this._tradeHelper.GetMinimumValueInDefaultQuantityCurrency();

            decimal minOrderSizeForExchange = Math.Max(minQuantity ?? 0m, minimumValueInDefaultQuantityCurrency ?? 0m) * 3m;

            var defaultSettings = UserSettings.Instance.LimitChaseSettings;

            var newVal = qty.Value * defaultSettings.MaxClipSize;

            return Math.Min(Math.Max(newVal, minOrderSizeForExchange), qty.Value);
        }

        /// <summary>
        /// A null size shows as 0. The second, approximate line in the user's currency, rounded to
        /// 4 significant places, appears only when that currency differs from the instrument's
        /// default quantity currency.
        /// </summary>
        private string GetClipSizeText(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
        {
            var userCurrency = UserSettings.Instance.UserBaseCurrency;
            var text = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(clipSizeInDefaultCurrency ?? 0)) + " " + this._selectedInstrument?.GetDefaultQuantityCurrency();

            if (this._selectedInstrument?.GetDefaultQuantityCurrency() == userCurrency)
            {
                return text;
            }

            text += Environment.NewLine + "≈" + NumberUtils.ToNiceNumber(NumberUtils.RoundToSignificantPlaces(clipSizeInUserCurrency ?? 0, 4)) + " " + userCurrency;

            return text;
        }

        /// <summary>
        /// These wrappers have the Task-returning callback shape the edit dialog expects.
        /// </summary>
        private Task SetCustomMinClipSize(decimal? clipSize)
        {
            return this.SetMinClipSize(clipSize);
        }

        private Task SetCustomMaxClipSize(decimal? clipSize)
        {
            return this.SetMaxClipSize(clipSize);
        }

        /// <summary>
        /// Picks the value that seeds the clip editor. Any and ExchangeCurrency use the
        /// default-currency size, UserCurrency uses the converted one, and a null or unlisted
        /// option gives 0.
        /// </summary>
        private decimal GetClipSize(decimal? clipSizeInDefaultCurrency, decimal? clipSizeInUserCurrency)
        {
            switch (UserSettings.Instance.QuantityInputView)
            {
                case QuantityInputOption.Any: return clipSizeInDefaultCurrency ?? 0m;
                case QuantityInputOption.ExchangeCurrency: return clipSizeInDefaultCurrency ?? 0m;
                case QuantityInputOption.UserCurrency: return clipSizeInUserCurrency ?? 0m;
                default: return 0m;
            }
        }

        /// <summary>
        /// With the same currency the input is returned unchanged. For multiplier-currency
        /// instruments, the size is first scaled by Multiplier (1 if unknown): 5 with multiplier
        /// 100 converts 500 from the multiplier currency.
        /// </summary>
        private async Task<decimal?> GetUserCurrencyValueFromDefaultCurrency(decimal? defaultValue)
        {
            if (!defaultValue.HasValue)
            {
                return null;
            }

            if (this._selectedInstrument == null)
            {
                return null;
            }

            string userCurrency = UserSettings.Instance.UserBaseCurrency;

            if (this._selectedInstrument.GetDefaultQuantityCurrency() == userCurrency)
            {
                return defaultValue;
            }

            string currency = this._selectedInstrument.GetDefaultQuantityCurrency();
            decimal? value = defaultValue;

            if (this._selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.MultiplierCurrency)
            {
                currency = this._selectedInstrument.GetMultiplierCurrency();

                decimal dec = this._selectedInstrument.Multiplier ?? 1m;

                value = defaultValue * dec;
            }

            var conversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(currency, userCurrency, value, this._selectedInstrument.ExchangeName, this._selectedInstrument.ExchangeSite, 0);

            // When the direct conversion has no value and the quantity is in quote currency, a
            // second attempt converts the validation price times the size from QuoteCurrency. Any
            // other failure yields null.
            if (conversion.ReturnedValue.HasValue)
            {
                return conversion.ReturnedValue.Value;
            }
            else if (this._selectedInstrument.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                var estimatedPrice = this._tradeHelper.GetPriceForValidation() * value;
                var secondConversion = await WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(this._selectedInstrument.QuoteCurrency, userCurrency, estimatedPrice, this._selectedInstrument.ExchangeName, this._selectedInstrument.ExchangeSite, 0);

                if (secondConversion.ReturnedValue.HasValue)
                {
                    return secondConversion.ReturnedValue.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// The raw size is stored before the await, then the converted value, then the label.
        /// SetMinClipSize and SetMaxClipSize are the only writers of these clip fields.
        /// </summary>
        private async Task SetMinClipSize(decimal? clipSize)
        {
            this._minClipSize = clipSize;
            this._minClipSizeInUserCurrency = await this.GetUserCurrencyValueFromDefaultCurrency(clipSize);

            this.lblEditMinClip.Text = this.GetClipSizeText(clipSize, this._minClipSizeInUserCurrency);
        }

        private async Task SetMaxClipSize(decimal? clipSize)
        {
            this._maxClipSize = clipSize;
            this._maxClipSizeInUserCurrency = await this.GetUserCurrencyValueFromDefaultCurrency(clipSize);

            this.lblEditMaxClip.Text = this.GetClipSizeText(clipSize, this._maxClipSizeInUserCurrency);
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Removes the theme handler added in the constructor.
            if (disposing)
            {
                ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout of two stacked tables. The chase slider spans 0–500 (0–5%) and the
        /// interval slider spans 3–30 s. The advanced table starts hidden. Docking runs from the
        /// back of the z-order, so tpnlLimitChase, added last, sits on top with tpnlAdvanced below
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInfoChaseDistance = new swInfoLabel();
            this.lblChaseDistance = new swEditLabel();
            this.pnlPriceLimit = new Panel();
            this.lblInfoPriceLimit = new swInfoLabel();
            this.tglPriceLimit = new swToggle();
            this.sldChaseDistance = new swSlider();
            this.nvcPriceLimit = new NumericValueControl();
            this.tpnlLimitChase = new TableLayoutPanel();
            this.nvcMinChaseSize = new NumericValueControl();
            this.pnlReduceOnly = new Panel();
            this.lblReduceOnly = new swInfoLabel();
            this.tglReduceOnly = new swToggle();
            this.pnlMinChaseSize = new Panel();
            this.lblInfoMinChaseSize = new swInfoLabel();
            this.tglMinChaseSize = new swToggle();
            this.btnAdvanced = new swGradientButton();
            this.tpnlAdvanced = new TableLayoutPanel();
            this.lblInfoMinClip = new swInfoLabel();
            this.lblEditMinClip = new swEditLabel();
            this.lblInfoMaxClip = new swInfoLabel();
            this.lblEditMaxClip = new swEditLabel();
            this.sldInterval = new swSlider();
            this.lblInfoTimeInterval = new swInfoLabel();
            this.lblInterval = new swEditLabel();
            this.pnlEnable = new Panel();
            this.lblInfoEnable = new swInfoLabel();
            this.tglEnable = new swToggle();
            this.pnlPriceLimit.SuspendLayout();
            this.tpnlLimitChase.SuspendLayout();
            this.pnlReduceOnly.SuspendLayout();
            this.pnlMinChaseSize.SuspendLayout();
            this.tpnlAdvanced.SuspendLayout();
            this.pnlEnable.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblInfoChaseDistance
            // 
            this.lblInfoChaseDistance.Dock = DockStyle.Fill;
            this.lblInfoChaseDistance.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoChaseDistance.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoChaseDistance.HideInPrivacyMode = false;
            this.lblInfoChaseDistance.InfoText = null;
            this.lblInfoChaseDistance.LabelType = swLabel.Type.DMATitle;
            this.lblInfoChaseDistance.Location = new Point(24, 0);
            this.lblInfoChaseDistance.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoChaseDistance.Name = "lblInfoChaseDistance";
            this.lblInfoChaseDistance.PrivacyModeReplacementText = "***";
            this.lblInfoChaseDistance.Size = new Size(139, 25);
            this.lblInfoChaseDistance.TabIndex = 93;
            this.lblInfoChaseDistance.Text = "Chase Distance";
            this.lblInfoChaseDistance.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoChaseDistance.WidgetLabelFontSize = 15F;
            // 
            // lblChaseDistance
            // 
            this.lblChaseDistance.AlwaysShowPencil = true;
            this.lblChaseDistance.Cursor = Cursors.Hand;
            this.lblChaseDistance.Dock = DockStyle.Fill;
            this.lblChaseDistance.Font = new Font("Segoe UI Semibold", 8F);
            this.lblChaseDistance.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblChaseDistance.HideInPrivacyMode = false;
            this.lblChaseDistance.LabelType = swLabel.Type.DMATitle;
            this.lblChaseDistance.Location = new Point(171, 0);
            this.lblChaseDistance.Margin = new Padding(4, 0, 4, 0);
            this.lblChaseDistance.Name = "lblChaseDistance";
            this.lblChaseDistance.PrivacyModeReplacementText = "***";
            this.lblChaseDistance.Size = new Size(139, 25);
            this.lblChaseDistance.TabIndex = 109;
            this.lblChaseDistance.Text = "0%";
            this.lblChaseDistance.TextAlign = ContentAlignment.MiddleRight;
            this.lblChaseDistance.WidgetLabelFontSize = 15F;
            this.lblChaseDistance.Click += this.lblChaseDistance_Click;
            // 
            // pnlPriceLimit
            // 
            this.pnlPriceLimit.Controls.Add(this.lblInfoPriceLimit);
            this.pnlPriceLimit.Controls.Add(this.tglPriceLimit);
            this.pnlPriceLimit.Dock = DockStyle.Fill;
            this.pnlPriceLimit.Location = new Point(24, 58);
            this.pnlPriceLimit.Margin = new Padding(4, 3, 4, 3);
            this.pnlPriceLimit.Name = "pnlPriceLimit";
            this.pnlPriceLimit.Size = new Size(139, 24);
            this.pnlPriceLimit.TabIndex = 102;
            // 
            // lblInfoPriceLimit
            // 
            this.lblInfoPriceLimit.Dock = DockStyle.Fill;
            this.lblInfoPriceLimit.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoPriceLimit.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoPriceLimit.HideInPrivacyMode = false;
            this.lblInfoPriceLimit.InfoText = null;
            this.lblInfoPriceLimit.LabelType = swLabel.Type.DMASub;
            this.lblInfoPriceLimit.Location = new Point(0, 0);
            this.lblInfoPriceLimit.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoPriceLimit.Name = "lblInfoPriceLimit";
            this.lblInfoPriceLimit.Padding = new Padding(15, 0, 0, 0);
            this.lblInfoPriceLimit.PrivacyModeReplacementText = "***";
            this.lblInfoPriceLimit.Size = new Size(101, 24);
            this.lblInfoPriceLimit.TabIndex = 80;
            this.lblInfoPriceLimit.Text = "Price Limit";
            this.lblInfoPriceLimit.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoPriceLimit.WidgetLabelFontSize = 15F;
            // 
            // tglPriceLimit
            // 
            this.tglPriceLimit.Alignment = ContentAlignment.MiddleCenter;
            this.tglPriceLimit.Checked = false;
            this.tglPriceLimit.Dock = DockStyle.Right;
            this.tglPriceLimit.Font = new Font("Segoe UI", 9F);
            this.tglPriceLimit.Location = new Point(101, 0);
            this.tglPriceLimit.Name = "tglPriceLimit";
            this.tglPriceLimit.Size = new Size(38, 24);
            this.tglPriceLimit.TabIndex = 81;
            this.tglPriceLimit.Text = null;
            this.tglPriceLimit.CheckedChanged += this.tglPriceLimit_CheckedChanged;
            // 
            // sldChaseDistance
            // 
            this.tpnlLimitChase.SetColumnSpan(this.sldChaseDistance, 2);
            this.sldChaseDistance.Dock = DockStyle.Fill;
            this.sldChaseDistance.FillSlider = true;
            this.sldChaseDistance.GripDiameter = 12F;
            this.sldChaseDistance.IncrementSize = 1;
            this.sldChaseDistance.Location = new Point(24, 28);
            this.sldChaseDistance.Margin = new Padding(4, 3, 4, 3);
            this.sldChaseDistance.MaxValue = 500;
            this.sldChaseDistance.MinValue = 0;
            this.sldChaseDistance.Name = "sldChaseDistance";
            this.sldChaseDistance.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldChaseDistance.ShowButtons = true;
            this.sldChaseDistance.Size = new Size(286, 24);
            this.sldChaseDistance.SliderHeight = 4F;
            this.sldChaseDistance.Style = ThemeStyleOption.StyleOptionFour;
            this.sldChaseDistance.TabIndex = 108;
            this.sldChaseDistance.Value = 0;
            this.sldChaseDistance.ValueChanged += this.sldChaseDistance_ValueChanged;
            // 
            // nvcPriceLimit
            // 
            this.nvcPriceLimit.AllowZeroValue = false;
            this.nvcPriceLimit.BackColor = Color.Transparent;
            this.nvcPriceLimit.BorderStyle = swBorderStyle.Gradient;
            this.nvcPriceLimit.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
            this.nvcPriceLimit.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcPriceLimit.Dock = DockStyle.Fill;
            this.nvcPriceLimit.Enabled = false;
            this.nvcPriceLimit.Font = new Font("Segoe UI", 9F);
            this.nvcPriceLimit.HideOnMouseClickOffControl = false;
            this.nvcPriceLimit.HighlightCurrency = false;
            this.nvcPriceLimit.HighlightOnFocus = true;
            this.nvcPriceLimit.IncrementDecrementWidth = 20;
            this.nvcPriceLimit.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcPriceLimit.IsApproxomateValue = false;
            this.nvcPriceLimit.IsDefaultQuantityUnit = false;
            this.nvcPriceLimit.IsEditData = false;
            this.nvcPriceLimit.Location = new Point(171, 58);
            this.nvcPriceLimit.Margin = new Padding(4, 3, 4, 3);
            this.nvcPriceLimit.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcPriceLimit.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.Name = "nvcPriceLimit";
            this.nvcPriceLimit.Padding = new Padding(1);
            this.nvcPriceLimit.PaddingFillColour = Color.Silver;
            this.nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcPriceLimit.SelectedCurrency = null;
            this.nvcPriceLimit.SetMinQuantityOnValidationFailed = false;
            this.nvcPriceLimit.ShowAcceptButton = false;
            this.nvcPriceLimit.ShowIncrementButtons = true;
            this.nvcPriceLimit.Size = new Size(139, 24);
            this.nvcPriceLimit.TabIndex = 103;
            this.nvcPriceLimit.TextAlignment = HorizontalAlignment.Left;
            this.nvcPriceLimit.TextBoxFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            this.nvcPriceLimit.ValidateOnValueChange = false;
            this.nvcPriceLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcPriceLimit.ValueSelectionWidgetEnabled = false;
            this.nvcPriceLimit.NumericValueType = NumericValueType.Price;
            // 
            // tpnlLimitChase
            // 
            this.tpnlLimitChase.ColumnCount = 2;
            this.tpnlLimitChase.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlLimitChase.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlLimitChase.Controls.Add(this.nvcMinChaseSize, 1, 3);
            this.tpnlLimitChase.Controls.Add(this.pnlPriceLimit, 0, 2);
            this.tpnlLimitChase.Controls.Add(this.nvcPriceLimit, 1, 2);
            this.tpnlLimitChase.Controls.Add(this.lblInfoChaseDistance, 0, 0);
            this.tpnlLimitChase.Controls.Add(this.lblChaseDistance, 1, 0);
            this.tpnlLimitChase.Controls.Add(this.sldChaseDistance, 0, 1);
            this.tpnlLimitChase.Controls.Add(this.pnlReduceOnly, 0, 4);
            this.tpnlLimitChase.Controls.Add(this.pnlMinChaseSize, 0, 3);
            this.tpnlLimitChase.Controls.Add(this.btnAdvanced, 0, 5);
            this.tpnlLimitChase.Dock = DockStyle.Top;
            this.tpnlLimitChase.Location = new Point(0, 0);
            this.tpnlLimitChase.Margin = new Padding(4, 3, 4, 3);
            this.tpnlLimitChase.Name = "tpnlLimitChase";
            this.tpnlLimitChase.Padding = new Padding(20, 0, 20, 0);
            this.tpnlLimitChase.RowCount = 7;
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlLimitChase.RowStyles.Add(new RowStyle());
            this.tpnlLimitChase.Size = new Size(334, 181);
            this.tpnlLimitChase.TabIndex = 110;
            // 
            // nvcMinChaseSize
            // 
            this.nvcMinChaseSize.AllowZeroValue = false;
            this.nvcMinChaseSize.BackColor = Color.Transparent;
            this.nvcMinChaseSize.BorderStyle = swBorderStyle.Gradient;
            this.nvcMinChaseSize.ButtonStyleOption = ThemeStyleOption.StyleOptionFour;
            this.nvcMinChaseSize.CurrencyFont = new Font("Segoe UI", 9F);
            this.nvcMinChaseSize.Dock = DockStyle.Fill;
            this.nvcMinChaseSize.Enabled = false;
            this.nvcMinChaseSize.Font = new Font("Segoe UI", 9F);
            this.nvcMinChaseSize.HideOnMouseClickOffControl = false;
            this.nvcMinChaseSize.HighlightCurrency = false;
            this.nvcMinChaseSize.HighlightOnFocus = true;
            this.nvcMinChaseSize.IncrementDecrementWidth = 20;
            this.nvcMinChaseSize.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            this.nvcMinChaseSize.IsApproxomateValue = false;
            this.nvcMinChaseSize.IsDefaultQuantityUnit = true;
            this.nvcMinChaseSize.IsEditData = false;
            this.nvcMinChaseSize.Location = new Point(171, 88);
            this.nvcMinChaseSize.Margin = new Padding(4, 3, 4, 3);
            this.nvcMinChaseSize.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            this.nvcMinChaseSize.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMinChaseSize.Name = "nvcMinChaseSize";
            this.nvcMinChaseSize.Padding = new Padding(1);
            this.nvcMinChaseSize.PaddingFillColour = Color.Silver;
            this.nvcMinChaseSize.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            this.nvcMinChaseSize.SelectedCurrency = null;
            this.nvcMinChaseSize.SetMinQuantityOnValidationFailed = false;
            this.nvcMinChaseSize.ShowAcceptButton = false;
            this.nvcMinChaseSize.ShowIncrementButtons = true;
            this.nvcMinChaseSize.Size = new Size(139, 24);
            this.nvcMinChaseSize.TabIndex = 129;
            this.nvcMinChaseSize.TextAlignment = HorizontalAlignment.Left;
            this.nvcMinChaseSize.TextBoxFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
            this.nvcMinChaseSize.ValidateOnValueChange = false;
            this.nvcMinChaseSize.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.nvcMinChaseSize.ValueSelectionWidgetEnabled = false;
            this.nvcMinChaseSize.TextBoxEnter += this.nvcMinChaseSize_TextBoxEnter;
            // 
            // pnlReduceOnly
            // 
            this.pnlReduceOnly.Controls.Add(this.lblReduceOnly);
            this.pnlReduceOnly.Controls.Add(this.tglReduceOnly);
            this.pnlReduceOnly.Dock = DockStyle.Fill;
            this.pnlReduceOnly.Location = new Point(24, 118);
            this.pnlReduceOnly.Margin = new Padding(4, 3, 4, 3);
            this.pnlReduceOnly.Name = "pnlReduceOnly";
            this.pnlReduceOnly.Size = new Size(139, 24);
            this.pnlReduceOnly.TabIndex = 127;
            // 
            // lblReduceOnly
            // 
            this.lblReduceOnly.Dock = DockStyle.Fill;
            this.lblReduceOnly.Font = new Font("Segoe UI Semibold", 8F);
            this.lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblReduceOnly.HideInPrivacyMode = false;
            this.lblReduceOnly.InfoText = null;
            this.lblReduceOnly.LabelType = swLabel.Type.DMASub;
            this.lblReduceOnly.Location = new Point(0, 0);
            this.lblReduceOnly.Margin = new Padding(4, 0, 4, 0);
            this.lblReduceOnly.Name = "lblReduceOnly";
            this.lblReduceOnly.Padding = new Padding(15, 0, 0, 0);
            this.lblReduceOnly.PrivacyModeReplacementText = "***";
            this.lblReduceOnly.Size = new Size(101, 24);
            this.lblReduceOnly.TabIndex = 80;
            this.lblReduceOnly.Text = "Reduce Only";
            this.lblReduceOnly.TextAlign = ContentAlignment.MiddleLeft;
            this.lblReduceOnly.WidgetLabelFontSize = 15F;
            // 
            // tglReduceOnly
            // 
            this.tglReduceOnly.Alignment = ContentAlignment.MiddleCenter;
            this.tglReduceOnly.Checked = false;
            this.tglReduceOnly.Dock = DockStyle.Right;
            this.tglReduceOnly.Font = new Font("Segoe UI", 9F);
            this.tglReduceOnly.Location = new Point(101, 0);
            this.tglReduceOnly.Name = "tglReduceOnly";
            this.tglReduceOnly.Size = new Size(38, 24);
            this.tglReduceOnly.TabIndex = 117;
            this.tglReduceOnly.Text = null;
            this.tglReduceOnly.CheckedChanged += this.OnReduceOnlyChanged;
            // 
            // pnlMinChaseSize
            // 
            this.pnlMinChaseSize.Controls.Add(this.lblInfoMinChaseSize);
            this.pnlMinChaseSize.Controls.Add(this.tglMinChaseSize);
            this.pnlMinChaseSize.Dock = DockStyle.Fill;
            this.pnlMinChaseSize.Location = new Point(24, 88);
            this.pnlMinChaseSize.Margin = new Padding(4, 3, 4, 3);
            this.pnlMinChaseSize.Name = "pnlMinChaseSize";
            this.pnlMinChaseSize.Size = new Size(139, 24);
            this.pnlMinChaseSize.TabIndex = 128;
            // 
            // lblInfoMinChaseSize
            // 
            this.lblInfoMinChaseSize.Dock = DockStyle.Fill;
            this.lblInfoMinChaseSize.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoMinChaseSize.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoMinChaseSize.HideInPrivacyMode = false;
            this.lblInfoMinChaseSize.InfoText = null;
            this.lblInfoMinChaseSize.LabelType = swLabel.Type.DMASub;
            this.lblInfoMinChaseSize.Location = new Point(0, 0);
            this.lblInfoMinChaseSize.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoMinChaseSize.Name = "lblInfoMinChaseSize";
            this.lblInfoMinChaseSize.Padding = new Padding(15, 0, 0, 0);
            this.lblInfoMinChaseSize.PrivacyModeReplacementText = "***";
            this.lblInfoMinChaseSize.Size = new Size(101, 24);
            this.lblInfoMinChaseSize.TabIndex = 83;
            this.lblInfoMinChaseSize.Text = "Min Chase Size";
            this.lblInfoMinChaseSize.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoMinChaseSize.WidgetLabelFontSize = 15F;
            // 
            // tglMinChaseSize
            // 
            this.tglMinChaseSize.Alignment = ContentAlignment.MiddleCenter;
            this.tglMinChaseSize.Checked = false;
            this.tglMinChaseSize.Dock = DockStyle.Right;
            this.tglMinChaseSize.Font = new Font("Segoe UI", 9F);
            this.tglMinChaseSize.Location = new Point(101, 0);
            this.tglMinChaseSize.Name = "tglMinChaseSize";
            this.tglMinChaseSize.Size = new Size(38, 24);
            this.tglMinChaseSize.TabIndex = 82;
            this.tglMinChaseSize.Text = null;
            this.tglMinChaseSize.CheckedChanged += this.tglMinChaseSize_CheckedChanged;
            // 
            // btnAdvanced
            // 
            this.tpnlLimitChase.SetColumnSpan(this.btnAdvanced, 2);
            this.btnAdvanced.Dock = DockStyle.Fill;
            this.btnAdvanced.FlatStyle = FlatStyle.Flat;
            this.btnAdvanced.Font = new Font("Segoe UI", 9F);
            this.btnAdvanced.FontStyle = FontStyle.Regular;
            this.btnAdvanced.HideableControl = this.tpnlAdvanced;
            this.btnAdvanced.Image = null;
            this.btnAdvanced.ImageDisabled = null;
            this.btnAdvanced.LineAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom;
            this.btnAdvanced.Location = new Point(24, 148);
            this.btnAdvanced.Margin = new Padding(4, 3, 4, 3);
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Padding = new Padding(5, 0, 0, 0);
            this.btnAdvanced.ShowBorder = false;
            this.btnAdvanced.Size = new Size(286, 24);
            this.btnAdvanced.Style = ThemeStyleOption.StyleOptionOne;
            this.btnAdvanced.TabIndex = 135;
            this.btnAdvanced.Text = "Advanced Parameters";
            ((ButtonBase)this.btnAdvanced).TextAlign = ContentAlignment.MiddleLeft;
            this.btnAdvanced.UseVisualStyleBackColor = true;
            this.btnAdvanced.Click += this.btnAdvanced_Click;
            // 
            // tpnlAdvanced
            // 
            this.tpnlAdvanced.ColumnCount = 2;
            this.tpnlAdvanced.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlAdvanced.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tpnlAdvanced.Controls.Add(this.lblEditMinClip, 1, 3);
            this.tpnlAdvanced.Controls.Add(this.lblEditMaxClip, 1, 4);
            this.tpnlAdvanced.Controls.Add(this.sldInterval, 0, 1);
            this.tpnlAdvanced.Controls.Add(this.lblInfoTimeInterval, 0, 0);
            this.tpnlAdvanced.Controls.Add(this.lblInterval, 1, 0);
            this.tpnlAdvanced.Controls.Add(this.pnlEnable, 0, 2);
            this.tpnlAdvanced.Controls.Add(this.lblInfoMinClip, 0, 3);
            this.tpnlAdvanced.Controls.Add(this.lblInfoMaxClip, 0, 4);
            this.tpnlAdvanced.Dock = DockStyle.Top;
            this.tpnlAdvanced.Location = new Point(0, 181);
            this.tpnlAdvanced.Margin = new Padding(4, 3, 4, 3);
            this.tpnlAdvanced.Name = "tpnlAdvanced";
            this.tpnlAdvanced.Padding = new Padding(20, 0, 20, 0);
            this.tpnlAdvanced.RowCount = 6;
            this.tpnlAdvanced.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tpnlAdvanced.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlAdvanced.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this.tpnlAdvanced.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlAdvanced.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tpnlAdvanced.RowStyles.Add(new RowStyle());
            this.tpnlAdvanced.Size = new Size(334, 150);
            this.tpnlAdvanced.TabIndex = 111;
            this.tpnlAdvanced.Visible = false;
            // 
            // lblInfoMinClip
            // 
            this.lblInfoMinClip.Dock = DockStyle.Fill;
            this.lblInfoMinClip.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoMinClip.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoMinClip.HideInPrivacyMode = false;
            this.lblInfoMinClip.InfoText = null;
            this.lblInfoMinClip.LabelType = swLabel.Type.DMASub;
            this.lblInfoMinClip.Location = new Point(24, 80);
            this.lblInfoMinClip.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoMinClip.Name = "lblInfoMinClip";
            this.lblInfoMinClip.Padding = new Padding(15, 0, 0, 0);
            this.lblInfoMinClip.PrivacyModeReplacementText = "***";
            this.lblInfoMinClip.Size = new Size(139, 30);
            this.lblInfoMinClip.TabIndex = 81;
            this.lblInfoMinClip.Text = "Min Clip Size";
            this.lblInfoMinClip.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoMinClip.WidgetLabelFontSize = 15F;
            // 
            // lblEditMinClip
            // 
            this.lblEditMinClip.AlwaysShowPencil = true;
            this.lblEditMinClip.Cursor = Cursors.Hand;
            this.lblEditMinClip.Dock = DockStyle.Fill;
            this.lblEditMinClip.Font = new Font("Segoe UI Semibold", 8F);
            this.lblEditMinClip.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblEditMinClip.HideInPrivacyMode = false;
            this.lblEditMinClip.LabelType = swLabel.Type.DMATitle;
            this.lblEditMinClip.Location = new Point(171, 80);
            this.lblEditMinClip.Margin = new Padding(4, 0, 4, 0);
            this.lblEditMinClip.Name = "lblEditMinClip";
            this.lblEditMinClip.PrivacyModeReplacementText = "***";
            this.lblEditMinClip.Size = new Size(139, 30);
            this.lblEditMinClip.TabIndex = 139;
            this.lblEditMinClip.Text = "≈0USD";
            this.lblEditMinClip.TextAlign = ContentAlignment.MiddleRight;
            this.lblEditMinClip.WidgetLabelFontSize = 15F;
            this.lblEditMinClip.Click += this.lblEditMinClip_Click;
            // 
            // lblInfoMaxClip
            // 
            this.lblInfoMaxClip.Dock = DockStyle.Fill;
            this.lblInfoMaxClip.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoMaxClip.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoMaxClip.HideInPrivacyMode = false;
            this.lblInfoMaxClip.InfoText = null;
            this.lblInfoMaxClip.LabelType = swLabel.Type.DMASub;
            this.lblInfoMaxClip.Location = new Point(24, 110);
            this.lblInfoMaxClip.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoMaxClip.Name = "lblInfoMaxClip";
            this.lblInfoMaxClip.Padding = new Padding(15, 0, 0, 0);
            this.lblInfoMaxClip.PrivacyModeReplacementText = "***";
            this.lblInfoMaxClip.Size = new Size(139, 30);
            this.lblInfoMaxClip.TabIndex = 140;
            this.lblInfoMaxClip.Text = "Max Clip Size";
            this.lblInfoMaxClip.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoMaxClip.WidgetLabelFontSize = 15F;
            // 
            // lblEditMaxClip
            // 
            this.lblEditMaxClip.AlwaysShowPencil = true;
            this.lblEditMaxClip.Cursor = Cursors.Hand;
            this.lblEditMaxClip.Dock = DockStyle.Fill;
            this.lblEditMaxClip.Font = new Font("Segoe UI Semibold", 8F);
            this.lblEditMaxClip.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblEditMaxClip.HideInPrivacyMode = false;
            this.lblEditMaxClip.LabelType = swLabel.Type.DMATitle;
            this.lblEditMaxClip.Location = new Point(171, 110);
            this.lblEditMaxClip.Margin = new Padding(4, 0, 4, 0);
            this.lblEditMaxClip.Name = "lblEditMaxClip";
            this.lblEditMaxClip.PrivacyModeReplacementText = "***";
            this.lblEditMaxClip.Size = new Size(139, 30);
            this.lblEditMaxClip.TabIndex = 141;
            this.lblEditMaxClip.Text = "≈0USD";
            this.lblEditMaxClip.TextAlign = ContentAlignment.MiddleRight;
            this.lblEditMaxClip.WidgetLabelFontSize = 15F;
            this.lblEditMaxClip.Click += this.lblEditMaxClip_Click;
            // 
            // sldInterval
            // 
            this.tpnlAdvanced.SetColumnSpan(this.sldInterval, 2);
            this.sldInterval.Dock = DockStyle.Fill;
            this.sldInterval.FillSlider = true;
            this.sldInterval.GripDiameter = 12F;
            this.sldInterval.IncrementSize = 1;
            this.sldInterval.Location = new Point(24, 28);
            this.sldInterval.Margin = new Padding(4, 3, 4, 3);
            this.sldInterval.MaxValue = 30;
            this.sldInterval.MinValue = 3;
            this.sldInterval.Name = "sldInterval";
            this.sldInterval.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
            this.sldInterval.ShowButtons = true;
            this.sldInterval.Size = new Size(286, 24);
            this.sldInterval.SliderHeight = 4F;
            this.sldInterval.Style = ThemeStyleOption.StyleOptionFour;
            this.sldInterval.TabIndex = 144;
            this.sldInterval.Value = 3;
            this.sldInterval.ValueChanged += this.sldInterval_ValueChanged;
            // 
            // lblInfoTimeInterval
            // 
            this.lblInfoTimeInterval.Dock = DockStyle.Fill;
            this.lblInfoTimeInterval.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoTimeInterval.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoTimeInterval.HideInPrivacyMode = false;
            this.lblInfoTimeInterval.InfoText = null;
            this.lblInfoTimeInterval.LabelType = swLabel.Type.DMATitle;
            this.lblInfoTimeInterval.Location = new Point(24, 0);
            this.lblInfoTimeInterval.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoTimeInterval.Name = "lblInfoTimeInterval";
            this.lblInfoTimeInterval.PrivacyModeReplacementText = "***";
            this.lblInfoTimeInterval.Size = new Size(139, 25);
            this.lblInfoTimeInterval.TabIndex = 142;
            this.lblInfoTimeInterval.Text = "Time Interval:";
            this.lblInfoTimeInterval.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoTimeInterval.WidgetLabelFontSize = 15F;
            // 
            // lblInterval
            // 
            this.lblInterval.AlwaysShowPencil = true;
            this.lblInterval.Cursor = Cursors.Hand;
            this.lblInterval.Dock = DockStyle.Fill;
            this.lblInterval.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInterval.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInterval.HideInPrivacyMode = false;
            this.lblInterval.LabelType = swLabel.Type.DMATitle;
            this.lblInterval.Location = new Point(171, 0);
            this.lblInterval.Margin = new Padding(4, 0, 4, 0);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.PrivacyModeReplacementText = "***";
            this.lblInterval.Size = new Size(139, 25);
            this.lblInterval.TabIndex = 143;
            this.lblInterval.Text = "3s";
            this.lblInterval.TextAlign = ContentAlignment.MiddleRight;
            this.lblInterval.WidgetLabelFontSize = 15F;
            this.lblInterval.Click += this.lblInterval_Click;
            // 
            // pnlEnable
            // 
            this.pnlEnable.Controls.Add(this.lblInfoEnable);
            this.pnlEnable.Controls.Add(this.tglEnable);
            this.pnlEnable.Dock = DockStyle.Fill;
            this.pnlEnable.Location = new Point(23, 58);
            this.pnlEnable.Name = "pnlEnable";
            this.pnlEnable.Size = new Size(141, 19);
            this.pnlEnable.TabIndex = 137;
            // 
            // lblInfoEnable
            // 
            this.lblInfoEnable.Dock = DockStyle.Fill;
            this.lblInfoEnable.Font = new Font("Segoe UI Semibold", 8F);
            this.lblInfoEnable.FontWeighting = swLabel.FontWeight.Semibold;
            this.lblInfoEnable.HideInPrivacyMode = false;
            this.lblInfoEnable.InfoText = null;
            this.lblInfoEnable.LabelType = swLabel.Type.DMASub;
            this.lblInfoEnable.Location = new Point(0, 0);
            this.lblInfoEnable.Margin = new Padding(4, 0, 4, 0);
            this.lblInfoEnable.Name = "lblInfoEnable";
            this.lblInfoEnable.Padding = new Padding(15, 0, 0, 0);
            this.lblInfoEnable.PrivacyModeReplacementText = "***";
            this.lblInfoEnable.Size = new Size(103, 19);
            this.lblInfoEnable.TabIndex = 82;
            this.lblInfoEnable.Text = "Enable";
            this.lblInfoEnable.TextAlign = ContentAlignment.MiddleLeft;
            this.lblInfoEnable.WidgetLabelFontSize = 15F;
            // 
            // tglEnable
            // 
            this.tglEnable.Alignment = ContentAlignment.MiddleCenter;
            this.tglEnable.Checked = false;
            this.tglEnable.Dock = DockStyle.Right;
            this.tglEnable.Font = new Font("Segoe UI", 9F);
            this.tglEnable.Location = new Point(103, 0);
            this.tglEnable.Name = "tglEnable";
            this.tglEnable.Size = new Size(38, 19);
            this.tglEnable.TabIndex = 83;
            this.tglEnable.Text = null;
            this.tglEnable.CheckedChanged += this.tglEnable_CheckedChanged;
            // 
            // ucLimitChase
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tpnlAdvanced);
            this.Controls.Add(this.tpnlLimitChase);
            this.Font = new Font("Segoe UI", 9F);
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "ucLimitChase";
            this.Size = new Size(334, 330);
            this.pnlPriceLimit.ResumeLayout(false);
            this.tpnlLimitChase.ResumeLayout(false);
            this.pnlReduceOnly.ResumeLayout(false);
            this.pnlMinChaseSize.ResumeLayout(false);
            this.tpnlAdvanced.ResumeLayout(false);
            this.pnlEnable.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
