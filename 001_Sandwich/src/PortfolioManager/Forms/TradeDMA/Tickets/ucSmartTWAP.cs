/*
 * Builds the input panel for a SmartTWAP execution algo order and turns its settings into a
 * SmartTWAPParams object. Two sliders set the total timespan in minutes and the deviation in whole
 * percent, and their handlers keep the labels and the ucSmartTWAPVisual preview in step. The
 * optional settings are max slippage, a price limit, a would-fill price and reduce-only.
 * ConstructExecutionAlgoParameters reads the controls into parameters, and SetTradeAction writes
 * stored parameters back into them. Fields inherited from the base class are shared by both paths:
 * _selectedInstrument, _tradeHelper, _maxSlippages and _notesForCloneAndEdit.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.UIModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public class ucSmartTWAP : ucAlgoControlBase, IAlgoTrading
{
    private IContainer components;
    private TableLayoutPanel tpnlSmartTWAP;
    private swEditLabel lblTotalTimespan;
    private swInfoLabel lblInfoTotalTimespan;
    private swSlider sldTotalTimespan;
    private swInfoLabel lblInfoDeviation;
    private swLabel lblDeviation;
    private swSlider sldDeviation;
    private swLabel label2;
    private swInfoLabel lblInfoMaxSlippage;
    private swDropDownMenu cmbMaxSlippage;
    private Panel panel1;
    private swInfoLabel lblInfoPriceLimit;
    private swToggle tglPriceLimit;
    private NumericValueControl nvcPriceLimit;
    private ucSmartTWAPVisual ucSmartTWAPVisual1;
    private Panel panel3;
    private swInfoLabel lblReduceOnly;
    private swToggle tglReduceOnly;
    private Panel pnlWouldFill;
    private swToggle tglWouldFill;
    private swInfoLabel lblInfoWouldFill;
    private NumericValueControl nvcWouldFill;

    public decimal? Price => null;
    public bool HasOwnTradingButtons => false;
    /// <summary>
    /// A reduce-only toggle that is checked but disabled still reports false, so both conditions
    /// must hold.
    /// </summary>
    public bool ReduceOnly => tglReduceOnly.Enabled && tglReduceOnly.Checked;
    public ExecutionAlgoName AlgoName => ExecutionAlgoName.SmartTWAP;
    public ucSmartTWAP()
    {
        InitializeComponent();
        CreateDefaultParameters(AlgoName);
        PopulateMaxSlippageComboBox();

        // The tags are set before the panel's controls are passed to SetInfoLabels together with
        // the new tooltip.
        lblInfoTotalTimespan.Tag = "TotalTimeSpanInSeconds";
        lblInfoDeviation.Tag = "DeviationPercent";
        lblInfoMaxSlippage.Tag = "MaxSlippage";
        lblInfoPriceLimit.Tag = "LimitPrice";
        lblInfoWouldFill.Tag = "WouldFillPrice";
        lblReduceOnly.Tag = "ReduceOnly";
        var tlTip = CreateNewInfoToolTip();
        SetInfoLabels(tpnlSmartTWAP.Controls, tlTip);
        // This subscribes to a static event, which Dispose undoes; without that, the static event
        // would keep the control reachable after it is closed.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        SetTheme();
    }
    private void SetTheme()
    {
        SetTablePanelColors(tpnlSmartTWAP.Controls);
    }

    /// <summary>
    /// The handler is async void, so any exception is caught and logged here. The empty inner catch
    /// stops a logging failure from escaping the handler.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetTheme();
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
    /// The checks run in order and the first one that fails sets errorMessage and returns false,
    /// with prms left null. prms is assigned only after every check has passed.
    /// </summary>
    public bool ConstructExecutionAlgoParameters(OrderSide side, out ExecutionAlgoParameters? prms, out string errorMessage)
    {
        prms = null;
        SmartTWAPParams twapParams = new();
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

        var quantityToTrade = GetQuantityToTradeFromOrderSide(side);
        if (quantityToTrade == null)
        {
            errorMessage = "Could not get quantity to trade";
            return false;
        }
        twapParams.TotalOrderQuantity = quantityToTrade.Value;

        // The slider holds minutes. For example, 30 becomes 1800 seconds.
        TimeSpan twapTimespan = TimeSpan.FromMinutes(sldTotalTimespan.Value);
        twapParams.TotalTimeSpanInSeconds = Convert.ToInt32(twapTimespan.TotalSeconds);
        // The slider holds an integer from 0 to 10. For example, 5 becomes 0.05.
        twapParams.DeviationPercent = sldDeviation.Value / 100m;

        string selectedMaxSlippage = cmbMaxSlippage.SelectedItem as string;
        // The "Any" entry is not a key in _maxSlippages, so choosing it leaves MaxSlippage unset.
        if (selectedMaxSlippage != null && _maxSlippages.TryGetValue(selectedMaxSlippage, out var maxSlippage))
        {
            twapParams.MaxSlippage = maxSlippage;
        }

        if (tglPriceLimit.Checked)
        {
            // Zero counts as not set, which matches AllowZeroValue being false on the control.
            if (!nvcPriceLimit.CurrentTextBoxValue.HasValue || nvcPriceLimit.CurrentTextBoxValue.Value==0)
            {
                errorMessage="Price limit is checked but not set";
                return false;
            }
               
            twapParams.LimitPrice = nvcPriceLimit.CurrentTextBoxValue;
        }
        if (tglWouldFill.Checked)
        {
            if (!nvcWouldFill.CurrentTextBoxValue.HasValue || nvcWouldFill.CurrentTextBoxValue.Value == 0)
            {
                errorMessage = "Would fill is checked but not set";
                return false;
            }

            twapParams.WouldFillPrice = nvcWouldFill.CurrentTextBoxValue;
        }

        twapParams.ReduceOnly = ReduceOnly;

        // Notes loaded by SetTradeAction are carried back out, so cloning or editing an order
        // keeps them.
        twapParams.Notes = _notesForCloneAndEdit;  

        prms = twapParams;
        return true;
    }

    public string GetInfoMessage()
    {
        return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoDescription(AlgoName);
    }

    /// <summary>
    /// Both price inputs are cleared and their toggles switched off before the null check.
    /// Switching to no instrument therefore still wipes the old prices.
    /// </summary>
    public override async Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
    {
        if (!MustSelectNewInstrument(selectedInstrument))
        {
            return;
        }

        _selectedInstrument = selectedInstrument;

        //Reset NumericValueControl to prevent some values being retained after switching the instrument
        ResetNumericValueControl(nvcPriceLimit);
        tglPriceLimit.Checked = false;

        ResetNumericValueControl(nvcWouldFill);  
        tglWouldFill.Checked = false;

        if (selectedInstrument == null)
        {
            return;
        }

        // The arrows step by the instrument's price step, or by 1 when the instrument has none.
        nvcPriceLimit.IncrementSize = selectedInstrument.PriceStepSize ?? 1m;
        nvcWouldFill.IncrementSize = selectedInstrument.PriceStepSize ?? 1m;

        SetReduceOnlyToggleOnInstrumentChange(AlgoName, tglReduceOnly);
    }
    /// <summary>
    /// Only an AlgoTradeAction for this algo that carries SmartTWAPParams is applied; anything else
    /// is ignored.
    /// </summary>
    public Task SetTradeAction(TradeAction tradeAction)
    {
        if (tradeAction is not AlgoTradeAction algoTradeAction || algoTradeAction.AlgoName != AlgoName)
        {
            return Task.CompletedTask;
        }
            

        if (algoTradeAction.Parameters is not SmartTWAPParams twapParams)
        {
            return Task.CompletedTask;
        }

        // Seconds are converted back to whole minutes. Convert.ToInt32 on a double rounds ties to
        // even, so 150 s is 2.5 and becomes 2.
        TimeSpan twapTimespan = TimeSpan.FromSeconds(twapParams.TotalTimeSpanInSeconds);
        // The value goes through OverrideMaxToSetValue rather than Value, and the slider's
        // designed range is 5 to 720.
        sldTotalTimespan.OverrideMaxToSetValue(Convert.ToInt32(twapTimespan.TotalMinutes));
        // The reverse of the construction step: 0.05 becomes 5.
        sldDeviation.Value = Convert.ToInt32(twapParams.DeviationPercent * 100m);

        cmbMaxSlippage.SelectedItem = GetMaxSlippageString(twapParams.MaxSlippage);

        if (twapParams.LimitPrice.HasValue)
        {
            tglPriceLimit.Checked = true;
            nvcPriceLimit.Value = twapParams.LimitPrice.Value;
        }
        else
        {
            tglPriceLimit.Checked = false;
            nvcPriceLimit.ClearTextBox();
        }

        if (twapParams.WouldFillPrice.HasValue)
        {
            tglWouldFill.Checked = true;
            nvcWouldFill.Value = twapParams.WouldFillPrice.Value;
        }
        else
        {
            tglWouldFill.Checked = false;
            nvcWouldFill.ClearTextBox();
        }

        // These notes are kept so that ConstructExecutionAlgoParameters can copy them into the
        // next parameters.
        _notesForCloneAndEdit = twapParams.Notes;

        // Close-long and close-short orders always reload as reduce-only, whatever the stored flag says.
        tglReduceOnly.Checked = twapParams.ReduceOnly || twapParams.OrderSide == OrderSide.CloseLong || twapParams.OrderSide == OrderSide.CloseShort;

        return Task.CompletedTask;
    }

    public void TrySetReduceOnly(bool reduceOnly)
    {
        // A request for reduce-only is honoured only when the helper reports support for this algo
        // and the current instrument; otherwise the toggle is cleared.
        tglReduceOnly.Checked = reduceOnly && WinFormsServiceProvider.ExecutionAlgoHelper.ReduceOnlySupportedForAlgo(AlgoName, _selectedInstrument);
    }

    public Task SetQuantityPriceOnOrderBookClicked(OrderBookEntryEventArgs orderBookArgs)
    {
        return Task.CompletedTask;
    }
    /// <summary>
    /// Returns early once disposal has begun. Otherwise both price inputs are refreshed in turn,
    /// price limit first.
    /// </summary>
    public async Task UpdateBBO()
    {
        if (Disposing)
        {
            return;
        }
        await UpdateBBO(nvcPriceLimit);
        await UpdateBBO(nvcWouldFill);
    }
    /// <summary>
    /// The preview shows 0 when there is no trade helper or when the helper returns no quantity.
    /// </summary>
    public Task UpdateExchangeQuantity()
    {
        if (_tradeHelper == null)
        {
            ucSmartTWAPVisual1.Quantity = 0m;
            return Task.CompletedTask;
        }

        ucSmartTWAPVisual1.Quantity = _tradeHelper.GetQtyToTrade() ?? 0m;
        return Task.CompletedTask;
    }

    private void PopulateMaxSlippageComboBox()
    {
        // The map is rebuilt on each call, so a changed MaxSlippageOptions list replaces the old
        // entries.
        _maxSlippages = new Dictionary<string, decimal>();
        foreach (var allowedMaxSlippage in UserSettings.Instance.MaxSlippageOptions)
        {
            // The key is the option times 100 formatted with a "%" sign, so 0.005 is labelled from
            // 0.5. TryAdd drops any option whose label repeats an earlier one.
            _maxSlippages.TryAdd(NumberUtils.ToNiceNumber(allowedMaxSlippage * 100m) + "%", allowedMaxSlippage);
        }

        // The list is cleared first so that repeated calls do not add the same entries twice.
        cmbMaxSlippage.Clear();
        foreach (var item in _maxSlippages.Keys)
        {
            cmbMaxSlippage.Add(item);
        }
        // "Any" is added last and then selected, so a newly filled list defaults to no max
        // slippage.
        cmbMaxSlippage.Add("Any");
        cmbMaxSlippage.SelectLastItem();
    }

    /// <summary>
    /// To accomodate changed max slippage options in user settings form
    /// </summary>
    public void UpdateUserSettings()
    {
        PopulateMaxSlippageComboBox();
    }

    /// <summary>
    /// The slider value is in minutes. It drives both the edit label text and the preview's time
    /// axis.
    /// </summary>
    private async void sldTotalTimespan_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            var newValue = e.Value;
            lblTotalTimespan.Text = GetTimeStringFromSpan(TimeSpan.FromMinutes(newValue));
            ucSmartTWAPVisual1.TotalMinutes = newValue;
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
    /// This handler is wired to sldDeviation. The integer is turned into a fraction, 7 becomes
    /// 0.07, and shown as a whole percent.
    /// </summary>
    private async void sldAggression_ValueChanged(object sender, SliderEventArgs e)
    {
        try
        {
            decimal newValue = e.Value / 100m;
            lblDeviation.Text = newValue.ToString("P0");
            ucSmartTWAPVisual1.Deviation = newValue;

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

    private async void tglPriceLimit_CheckedChanged(object sender, EventArgs e)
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

    private async void tglWouldFill_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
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

            }
        }
    }
    /// <summary>
    /// The label's own text is painted first. The aggression text derived from the current
    /// deviation is then drawn in the space to the right of it.
    /// </summary>
    private async void lblInfoDeviation_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Label label)
            {
                return;
            }
            decimal newValue = sldDeviation.Value / 100m;

            System.Drawing.Size textSize = TextRenderer.MeasureText(label.Text, label.Font);
            string secondLineText = $"({WinFormsAlgoUIHelper.GetAggressionFromDeviance(newValue)})";
            // The rectangle starts where the measured label text ends and covers the remaining
            // width.
            Rectangle subTextRect = new Rectangle(label.ClientRectangle.Left + textSize.Width, label.ClientRectangle.Top, label.ClientRectangle.Width - textSize.Width, label.ClientRectangle.Height);
            TextRenderer.DrawText(e.Graphics, secondLineText, new Font(label.Font.FontFamily, 8), subTextRect, ThemeColors.LBL_DMASubText, TextFormatFlags.VerticalCenter);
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
    /// This is the callback that EditTimeLabelControl uses when the label is edited. Null and zero
    /// leave the slider as it is.
    /// </summary>
    private Task SetTotalTimespan(decimal? newValue)
    {
        if (!newValue.HasValue)
        {
            return Task.CompletedTask;
        }
        if (newValue.Value == 0m)
        {
            return Task.CompletedTask;
        }
        // Convert.ToInt32 on a decimal rounds ties to even, so 6.5 becomes 6 and 7.5 becomes 8.
        int newValueInt = Convert.ToInt32(newValue.Value);
        sldTotalTimespan.OverrideMaxToSetValue(newValueInt);
        return Task.CompletedTask;
    }

    private async void lblTotalTimespan_Click(object sender, EventArgs e)
    {
        try
        {
            EditTimeLabelControl(lblTotalTimespan, sldTotalTimespan.Value, SetTotalTimespan, false, false, true);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            catch (Exception)
            {

            }
        }

    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unsubscribing from the static ThemeChanged event releases the reference that the
            // subscription in the constructor created.
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The table has 4 columns and 10 rows, and row 0, the preview, takes the remaining height. The
    /// designer's starting values are 5 minutes and 5% deviation. The preview's TotalMinutes of 5
    /// and Deviation of 0.05 match them, and so do the label texts.
    /// </summary>
    private void InitializeComponent()
    {
        tpnlSmartTWAP = new TableLayoutPanel();
        nvcWouldFill = new NumericValueControl();
        lblTotalTimespan = new swEditLabel();
        lblInfoTotalTimespan = new swInfoLabel();
        sldTotalTimespan = new swSlider();
        lblInfoDeviation = new swInfoLabel();
        lblDeviation = new swLabel();
        label2 = new swLabel();
        lblInfoMaxSlippage = new swInfoLabel();
        cmbMaxSlippage = new swDropDownMenu();
        panel1 = new Panel();
        lblInfoPriceLimit = new swInfoLabel();
        tglPriceLimit = new swToggle();
        nvcPriceLimit = new NumericValueControl();
        sldDeviation = new swSlider();
        ucSmartTWAPVisual1 = new ucSmartTWAPVisual();
        panel3 = new Panel();
        lblReduceOnly = new swInfoLabel();
        tglReduceOnly = new swToggle();
        pnlWouldFill = new Panel();
        lblInfoWouldFill = new swInfoLabel();
        tglWouldFill = new swToggle();
        tpnlSmartTWAP.SuspendLayout();
        panel1.SuspendLayout();
        panel3.SuspendLayout();
        pnlWouldFill.SuspendLayout();
        SuspendLayout();
        // 
        // tpnlSmartTWAP
        // 
        tpnlSmartTWAP.ColumnCount = 4;
        tpnlSmartTWAP.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        tpnlSmartTWAP.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        tpnlSmartTWAP.Controls.Add(nvcWouldFill, 3, 8);
        tpnlSmartTWAP.Controls.Add(lblTotalTimespan, 2, 1);
        tpnlSmartTWAP.Controls.Add(lblInfoTotalTimespan, 0, 1);
        tpnlSmartTWAP.Controls.Add(sldTotalTimespan, 0, 2);
        tpnlSmartTWAP.Controls.Add(lblInfoDeviation, 0, 3);
        tpnlSmartTWAP.Controls.Add(lblDeviation, 3, 3);
        tpnlSmartTWAP.Controls.Add(label2, 0, 5);
        tpnlSmartTWAP.Controls.Add(lblInfoMaxSlippage, 0, 6);
        tpnlSmartTWAP.Controls.Add(cmbMaxSlippage, 3, 6);
        tpnlSmartTWAP.Controls.Add(panel1, 0, 7);
        tpnlSmartTWAP.Controls.Add(nvcPriceLimit, 3, 7);
        tpnlSmartTWAP.Controls.Add(sldDeviation, 0, 4);
        tpnlSmartTWAP.Controls.Add(ucSmartTWAPVisual1, 0, 0);
        tpnlSmartTWAP.Controls.Add(panel3, 0, 9);
        tpnlSmartTWAP.Controls.Add(pnlWouldFill, 0, 8);
        tpnlSmartTWAP.Dock = DockStyle.Fill;
        tpnlSmartTWAP.Location = new Point(0, 0);
        tpnlSmartTWAP.Margin = new Padding(0);
        tpnlSmartTWAP.Name = "tpnlSmartTWAP";
        tpnlSmartTWAP.Padding = new Padding(20, 0, 20, 0);
        tpnlSmartTWAP.RowCount = 10;
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
        tpnlSmartTWAP.Size = new System.Drawing.Size(334, 382);
        tpnlSmartTWAP.TabIndex = 4;
        // 
        // nvcWouldFill
        // 
        nvcWouldFill.AllowZeroValue = false;
        nvcWouldFill.BackColor = Color.Transparent;
        nvcWouldFill.BorderStyle = swBorderStyle.Gradient;
        nvcWouldFill.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
        nvcWouldFill.CurrencyFont = new Font("Segoe UI", 9F);
        nvcWouldFill.Dock = DockStyle.Fill;
        nvcWouldFill.Enabled = false;
        nvcWouldFill.Font = new Font("Segoe UI", 9F);
        nvcWouldFill.HideOnMouseClickOffControl = false;
        nvcWouldFill.HighlightCurrency = false;
        nvcWouldFill.HighlightOnFocus = true;
        nvcWouldFill.IncrementDecrementWidth = 20;
        nvcWouldFill.IncrementSize = 1m;
        nvcWouldFill.IsApproxomateValue = false;
        nvcWouldFill.IsDefaultQuantityUnit = false;
        nvcWouldFill.IsEditData = false;
        nvcWouldFill.Location = new Point(159, 325);
        nvcWouldFill.Margin = new Padding(4, 3, 4, 3);
        nvcWouldFill.MaximumValue = decimal.MaxValue;
        nvcWouldFill.MinimumValue = 0m;
        nvcWouldFill.Name = "nvcWouldFill";
        nvcWouldFill.Padding = new Padding(1);
        nvcWouldFill.PaddingFillColour = Color.Silver;
        nvcWouldFill.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        nvcWouldFill.SelectedCurrency = null;
        nvcWouldFill.SetMinQuantityOnValidationFailed = false;
        nvcWouldFill.ShowAcceptButton = false;
        nvcWouldFill.ShowIncrementButtons = true;
        nvcWouldFill.Size = new System.Drawing.Size(151, 24);
        nvcWouldFill.TabIndex = 132;
        nvcWouldFill.TextAlignment = HorizontalAlignment.Left;
        nvcWouldFill.TextBoxFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
        nvcWouldFill.ValidateOnValueChange = false;
        nvcWouldFill.Value = 0m;
        nvcWouldFill.ValueSelectionWidgetEnabled = false;
        nvcWouldFill.NumericValueType = NumericValueType.Price;
        // 
        // lblTotalTimespan
        // 
        lblTotalTimespan.AlwaysShowPencil = true;
        tpnlSmartTWAP.SetColumnSpan(lblTotalTimespan, 2);
        lblTotalTimespan.Cursor = Cursors.Hand;
        lblTotalTimespan.Dock = DockStyle.Fill;
        lblTotalTimespan.Font = new Font("Segoe UI Semibold", 8F);
        lblTotalTimespan.FontWeighting = swLabel.FontWeight.Semibold;
        lblTotalTimespan.HideInPrivacyMode = false;
        lblTotalTimespan.LabelType = swLabel.Type.DMATitle;
        lblTotalTimespan.Location = new Point(129, 132);
        lblTotalTimespan.Margin = new Padding(4, 0, 4, 0);
        lblTotalTimespan.Name = "lblTotalTimespan";
        lblTotalTimespan.PrivacyModeReplacementText = "***";
        lblTotalTimespan.Size = new System.Drawing.Size(181, 25);
        lblTotalTimespan.TabIndex = 3;
        lblTotalTimespan.Text = "5m";
        lblTotalTimespan.TextAlign = ContentAlignment.MiddleRight;
        lblTotalTimespan.WidgetLabelFontSize = 15F;
        lblTotalTimespan.Click += lblTotalTimespan_Click;
        // 
        // lblInfoTotalTimespan
        // 
        tpnlSmartTWAP.SetColumnSpan(lblInfoTotalTimespan, 2);
        lblInfoTotalTimespan.Dock = DockStyle.Fill;
        lblInfoTotalTimespan.Font = new Font("Segoe UI Semibold", 8F);
        lblInfoTotalTimespan.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoTotalTimespan.HideInPrivacyMode = false;
        lblInfoTotalTimespan.InfoText = null;
        lblInfoTotalTimespan.LabelType = swLabel.Type.DMATitle;
        lblInfoTotalTimespan.Location = new Point(24, 132);
        lblInfoTotalTimespan.Margin = new Padding(4, 0, 4, 3);
        lblInfoTotalTimespan.Name = "lblInfoTotalTimespan";
        lblInfoTotalTimespan.PrivacyModeReplacementText = "***";
        lblInfoTotalTimespan.Size = new System.Drawing.Size(97, 22);
        lblInfoTotalTimespan.TabIndex = 1;
        lblInfoTotalTimespan.Text = "Total Timespan";
        lblInfoTotalTimespan.TextAlign = ContentAlignment.MiddleLeft;
        lblInfoTotalTimespan.WidgetLabelFontSize = 15F;
        // 
        // sldTotalTimespan
        // 
        tpnlSmartTWAP.SetColumnSpan(sldTotalTimespan, 4);
        sldTotalTimespan.Dock = DockStyle.Fill;
        sldTotalTimespan.FillSlider = true;
        sldTotalTimespan.GripDiameter = 12F;
        sldTotalTimespan.IncrementSize = 5;
        sldTotalTimespan.Location = new Point(24, 160);
        sldTotalTimespan.Margin = new Padding(4, 3, 4, 3);
        sldTotalTimespan.MaxValue = 720;
        sldTotalTimespan.MinValue = 5;
        sldTotalTimespan.Name = "sldTotalTimespan";
        sldTotalTimespan.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        sldTotalTimespan.ShowButtons = true;
        sldTotalTimespan.Size = new System.Drawing.Size(286, 24);
        sldTotalTimespan.SliderHeight = 4F;
        sldTotalTimespan.Style = ThemeStyleOption.StyleOptionFour;
        sldTotalTimespan.TabIndex = 2;
        sldTotalTimespan.Value = 5;
        sldTotalTimespan.ValueChanged += sldTotalTimespan_ValueChanged;
        // 
        // lblInfoDeviation
        // 
        tpnlSmartTWAP.SetColumnSpan(lblInfoDeviation, 3);
        lblInfoDeviation.Dock = DockStyle.Fill;
        lblInfoDeviation.Font = new Font("Segoe UI Semibold", 8F);
        lblInfoDeviation.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoDeviation.HideInPrivacyMode = false;
        lblInfoDeviation.InfoText = null;
        lblInfoDeviation.LabelType = swLabel.Type.DMATitle;
        lblInfoDeviation.Location = new Point(24, 187);
        lblInfoDeviation.Margin = new Padding(4, 0, 4, 0);
        lblInfoDeviation.Name = "lblInfoDeviation";
        lblInfoDeviation.PrivacyModeReplacementText = "***";
        lblInfoDeviation.Size = new System.Drawing.Size(127, 20);
        lblInfoDeviation.TabIndex = 85;
        lblInfoDeviation.Text = "Deviation";
        lblInfoDeviation.TextAlign = ContentAlignment.MiddleLeft;
        lblInfoDeviation.WidgetLabelFontSize = 15F;
        lblInfoDeviation.Paint += lblInfoDeviation_Paint;
        // 
        // lblDeviation
        // 
        lblDeviation.Dock = DockStyle.Fill;
        lblDeviation.Font = new Font("Segoe UI Semibold", 8F);
        lblDeviation.FontWeighting = swLabel.FontWeight.Semibold;
        lblDeviation.HideInPrivacyMode = false;
        lblDeviation.LabelType = swLabel.Type.DMATitle;
        lblDeviation.Location = new Point(159, 187);
        lblDeviation.Margin = new Padding(4, 0, 4, 0);
        lblDeviation.Name = "lblDeviation";
        lblDeviation.PrivacyModeReplacementText = "***";
        lblDeviation.Size = new System.Drawing.Size(151, 20);
        lblDeviation.TabIndex = 87;
        lblDeviation.Text = "5%";
        lblDeviation.TextAlign = ContentAlignment.MiddleRight;
        lblDeviation.WidgetLabelFontSize = 15F;
        // 
        // label2
        // 
        tpnlSmartTWAP.SetColumnSpan(label2, 4);
        label2.Dock = DockStyle.Fill;
        label2.Font = new Font("Segoe UI Semibold", 8F);
        label2.FontWeighting = swLabel.FontWeight.Semibold;
        label2.HideInPrivacyMode = false;
        label2.LabelType = swLabel.Type.DMATitle;
        label2.Location = new Point(24, 237);
        label2.Margin = new Padding(4, 0, 4, 0);
        label2.Name = "label2";
        label2.PrivacyModeReplacementText = "***";
        label2.Size = new System.Drawing.Size(286, 25);
        label2.TabIndex = 90;
        label2.Text = "Optional Parameters";
        label2.TextAlign = ContentAlignment.MiddleLeft;
        label2.WidgetLabelFontSize = 15F;
        // 
        // lblInfoMaxSlippage
        // 
        tpnlSmartTWAP.SetColumnSpan(lblInfoMaxSlippage, 3);
        lblInfoMaxSlippage.Dock = DockStyle.Fill;
        lblInfoMaxSlippage.Font = new Font("Segoe UI Semibold", 8F);
        lblInfoMaxSlippage.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoMaxSlippage.HideInPrivacyMode = false;
        lblInfoMaxSlippage.InfoText = null;
        lblInfoMaxSlippage.LabelType = swLabel.Type.DMASub;
        lblInfoMaxSlippage.Location = new Point(24, 262);
        lblInfoMaxSlippage.Margin = new Padding(4, 0, 4, 0);
        lblInfoMaxSlippage.Name = "lblInfoMaxSlippage";
        lblInfoMaxSlippage.Padding = new Padding(15, 0, 0, 0);
        lblInfoMaxSlippage.PrivacyModeReplacementText = "***";
        lblInfoMaxSlippage.Size = new System.Drawing.Size(127, 30);
        lblInfoMaxSlippage.TabIndex = 91;
        lblInfoMaxSlippage.Text = "Max Slippage";
        lblInfoMaxSlippage.TextAlign = ContentAlignment.MiddleLeft;
        lblInfoMaxSlippage.WidgetLabelFontSize = 15F;
        // 
        // cmbMaxSlippage
        // 
        cmbMaxSlippage.AllowEmptyDropDownOpen = false;
        cmbMaxSlippage.AllowSingleItemDrop = true;
        cmbMaxSlippage.BorderStyle = swBorderStyle.Gradient;
        cmbMaxSlippage.DisplayMember = null;
        cmbMaxSlippage.Dock = DockStyle.Fill;
        cmbMaxSlippage.DropDownOpen = false;
        cmbMaxSlippage.FlatStyle = FlatStyle.Flat;
        cmbMaxSlippage.Font = new Font("Segoe UI", 9F);
        cmbMaxSlippage.ForeColor = Color.Gainsboro;
        cmbMaxSlippage.HasSubItems = false;
        cmbMaxSlippage.HighlightSelectedItem = true;
        cmbMaxSlippage.IsError = false;
        cmbMaxSlippage.IsSelected = false;
        cmbMaxSlippage.Location = new Point(159, 265);
        cmbMaxSlippage.Margin = new Padding(4, 3, 4, 3);
        cmbMaxSlippage.Name = "cmbMaxSlippage";
        cmbMaxSlippage.Renderer = null;
        cmbMaxSlippage.SelectedItem = null;
        cmbMaxSlippage.Size = new System.Drawing.Size(151, 24);
        cmbMaxSlippage.StyleOption = ThemeStyleOption.StyleOptionFour;
        cmbMaxSlippage.TabIndex = 92;
        cmbMaxSlippage.UseVisualStyleBackColor = false;
        // 
        // panel1
        // 
        tpnlSmartTWAP.SetColumnSpan(panel1, 3);
        panel1.Controls.Add(lblInfoPriceLimit);
        panel1.Controls.Add(tglPriceLimit);
        panel1.Dock = DockStyle.Fill;
        panel1.Location = new Point(24, 295);
        panel1.Margin = new Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(127, 24);
        panel1.TabIndex = 103;
        // 
        // lblInfoPriceLimit
        // 
        lblInfoPriceLimit.Dock = DockStyle.Fill;
        lblInfoPriceLimit.Font = new Font("Segoe UI Semibold", 8F);
        lblInfoPriceLimit.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoPriceLimit.HideInPrivacyMode = false;
        lblInfoPriceLimit.InfoText = null;
        lblInfoPriceLimit.LabelType = swLabel.Type.DMASub;
        lblInfoPriceLimit.Location = new Point(0, 0);
        lblInfoPriceLimit.Margin = new Padding(4, 0, 4, 0);
        lblInfoPriceLimit.Name = "lblInfoPriceLimit";
        lblInfoPriceLimit.Padding = new Padding(15, 0, 0, 0);
        lblInfoPriceLimit.PrivacyModeReplacementText = "***";
        lblInfoPriceLimit.Size = new System.Drawing.Size(89, 24);
        lblInfoPriceLimit.TabIndex = 80;
        lblInfoPriceLimit.Text = "Price Limit";
        lblInfoPriceLimit.TextAlign = ContentAlignment.MiddleLeft;
        lblInfoPriceLimit.WidgetLabelFontSize = 15F;
        // 
        // tglPriceLimit
        // 
        tglPriceLimit.Alignment = ContentAlignment.MiddleCenter;
        tglPriceLimit.Checked = false;
        tglPriceLimit.Dock = DockStyle.Right;
        tglPriceLimit.Location = new Point(89, 0);
        tglPriceLimit.Margin = new Padding(4, 3, 4, 3);
        tglPriceLimit.Name = "tglPriceLimit";
        tglPriceLimit.Size = new System.Drawing.Size(38, 24);
        tglPriceLimit.TabIndex = 81;
        tglPriceLimit.Text = null;
        tglPriceLimit.CheckedChanged += tglPriceLimit_CheckedChanged;
        // 
        // nvcPriceLimit
        // 
        nvcPriceLimit.AllowZeroValue = false;
        nvcPriceLimit.BackColor = Color.Transparent;
        nvcPriceLimit.BorderStyle = swBorderStyle.Gradient;
        nvcPriceLimit.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
        nvcPriceLimit.CurrencyFont = new Font("Segoe UI", 9F);
        nvcPriceLimit.Dock = DockStyle.Fill;
        nvcPriceLimit.Enabled = false;
        nvcPriceLimit.Font = new Font("Segoe UI", 9F);
        nvcPriceLimit.HideOnMouseClickOffControl = false;
        nvcPriceLimit.HighlightCurrency = false;
        nvcPriceLimit.HighlightOnFocus = true;
        nvcPriceLimit.IncrementDecrementWidth = 20;
        nvcPriceLimit.IncrementSize = 1m;
        nvcPriceLimit.IsApproxomateValue = false;
        nvcPriceLimit.IsDefaultQuantityUnit = false;
        nvcPriceLimit.IsEditData = false;
        nvcPriceLimit.Location = new Point(159, 295);
        nvcPriceLimit.Margin = new Padding(4, 3, 4, 3);
        nvcPriceLimit.MaximumValue = decimal.MaxValue;
        nvcPriceLimit.MinimumValue = 0m;
        nvcPriceLimit.Name = "nvcPriceLimit";
        nvcPriceLimit.Padding = new Padding(1);
        nvcPriceLimit.PaddingFillColour = Color.Silver;
        nvcPriceLimit.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        nvcPriceLimit.SelectedCurrency = null;
        nvcPriceLimit.SetMinQuantityOnValidationFailed = false;
        nvcPriceLimit.ShowAcceptButton = false;
        nvcPriceLimit.ShowIncrementButtons = true;
        nvcPriceLimit.Size = new System.Drawing.Size(151, 24);
        nvcPriceLimit.TabIndex = 104;
        nvcPriceLimit.TextAlignment = HorizontalAlignment.Left;
        nvcPriceLimit.TextBoxFont = new Font("Segoe UI Semibold", 9F, FontStyle.Bold);
        nvcPriceLimit.ValidateOnValueChange = false;
        nvcPriceLimit.Value = 0m;
        nvcPriceLimit.ValueSelectionWidgetEnabled = false;
        nvcPriceLimit.NumericValueType = NumericValueType.Price;
        // 
        // sldDeviation
        // 
        tpnlSmartTWAP.SetColumnSpan(sldDeviation, 4);
        sldDeviation.Dock = DockStyle.Fill;
        sldDeviation.FillSlider = true;
        sldDeviation.GripDiameter = 12F;
        sldDeviation.IncrementSize = 1;
        sldDeviation.Location = new Point(24, 210);
        sldDeviation.Margin = new Padding(4, 3, 4, 3);
        sldDeviation.MaxValue = 10;
        sldDeviation.MinValue = 0;
        sldDeviation.Name = "sldDeviation";
        sldDeviation.Orientation = Sandwich.CustomControls.Orientation.Horizontal;
        sldDeviation.ShowButtons = true;
        sldDeviation.Size = new System.Drawing.Size(286, 24);
        sldDeviation.SliderHeight = 4F;
        sldDeviation.Style = ThemeStyleOption.StyleOptionFour;
        sldDeviation.TabIndex = 89;
        sldDeviation.Value = 5;
        sldDeviation.ValueChanged += sldAggression_ValueChanged;
        // 
        // ucSmartTWAPVisual1
        // 
        tpnlSmartTWAP.SetColumnSpan(ucSmartTWAPVisual1, 4);
        ucSmartTWAPVisual1.Deviation = 0.05m;
        ucSmartTWAPVisual1.Dock = DockStyle.Fill;
        ucSmartTWAPVisual1.Location = new Point(24, 3);
        ucSmartTWAPVisual1.Margin = new Padding(4, 3, 4, 7);
        ucSmartTWAPVisual1.Name = "ucSmartTWAPVisual1";
        ucSmartTWAPVisual1.Quantity = 0m;
        ucSmartTWAPVisual1.Size = new System.Drawing.Size(286, 122);
        ucSmartTWAPVisual1.Stage = SmartTWAPInfoStage.Live;
        ucSmartTWAPVisual1.TabIndex = 105;
        ucSmartTWAPVisual1.TotalMinutes = 5;
        // 
        // panel3
        // 
        tpnlSmartTWAP.SetColumnSpan(panel3, 3);
        panel3.Controls.Add(lblReduceOnly);
        panel3.Controls.Add(tglReduceOnly);
        panel3.Dock = DockStyle.Fill;
        panel3.Location = new Point(24, 355);
        panel3.Margin = new Padding(4, 3, 4, 3);
        panel3.Name = "panel3";
        panel3.Size = new System.Drawing.Size(127, 24);
        panel3.TabIndex = 130;
        // 
        // lblReduceOnly
        // 
        lblReduceOnly.Dock = DockStyle.Fill;
        lblReduceOnly.Font = new Font("Segoe UI Semibold", 8F);
        lblReduceOnly.FontWeighting = swLabel.FontWeight.Semibold;
        lblReduceOnly.HideInPrivacyMode = false;
        lblReduceOnly.InfoText = null;
        lblReduceOnly.LabelType = swLabel.Type.DMASub;
        lblReduceOnly.Location = new Point(0, 0);
        lblReduceOnly.Margin = new Padding(4, 0, 4, 0);
        lblReduceOnly.Name = "lblReduceOnly";
        lblReduceOnly.Padding = new Padding(15, 0, 0, 0);
        lblReduceOnly.PrivacyModeReplacementText = "***";
        lblReduceOnly.Size = new System.Drawing.Size(89, 24);
        lblReduceOnly.TabIndex = 80;
        lblReduceOnly.Text = "Reduce Only";
        lblReduceOnly.TextAlign = ContentAlignment.MiddleLeft;
        lblReduceOnly.WidgetLabelFontSize = 15F;
        // 
        // tglReduceOnly
        // 
        tglReduceOnly.Alignment = ContentAlignment.MiddleCenter;
        tglReduceOnly.Checked = false;
        tglReduceOnly.Dock = DockStyle.Right;
        tglReduceOnly.Font = new Font("Segoe UI", 9F);
        tglReduceOnly.Location = new Point(89, 0);
        tglReduceOnly.Margin = new Padding(4, 3, 4, 3);
        tglReduceOnly.Name = "tglReduceOnly";
        tglReduceOnly.Size = new System.Drawing.Size(38, 24);
        tglReduceOnly.TabIndex = 117;
        tglReduceOnly.Text = null;
        tglReduceOnly.CheckedChanged += OnReduceOnlyChanged;
        // 
        // pnlWouldFill
        // 
        tpnlSmartTWAP.SetColumnSpan(pnlWouldFill, 3);
        pnlWouldFill.Controls.Add(lblInfoWouldFill);
        pnlWouldFill.Controls.Add(tglWouldFill);
        pnlWouldFill.Dock = DockStyle.Fill;
        pnlWouldFill.Location = new Point(24, 325);
        pnlWouldFill.Margin = new Padding(4, 3, 4, 3);
        pnlWouldFill.Name = "pnlWouldFill";
        pnlWouldFill.Size = new System.Drawing.Size(127, 24);
        pnlWouldFill.TabIndex = 131;
        // 
        // lblInfoWouldFill
        // 
        lblInfoWouldFill.Dock = DockStyle.Fill;
        lblInfoWouldFill.Font = new Font("Segoe UI Semibold", 8F);
        lblInfoWouldFill.FontWeighting = swLabel.FontWeight.Semibold;
        lblInfoWouldFill.HideInPrivacyMode = false;
        lblInfoWouldFill.InfoText = null;
        lblInfoWouldFill.LabelType = swLabel.Type.DMASub;
        lblInfoWouldFill.Location = new Point(0, 0);
        lblInfoWouldFill.Margin = new Padding(4, 0, 4, 0);
        lblInfoWouldFill.Name = "lblInfoWouldFill";
        lblInfoWouldFill.Padding = new Padding(15, 0, 0, 0);
        lblInfoWouldFill.PrivacyModeReplacementText = "***";
        lblInfoWouldFill.Size = new System.Drawing.Size(89, 24);
        lblInfoWouldFill.TabIndex = 81;
        lblInfoWouldFill.Text = "Would Fill";
        lblInfoWouldFill.TextAlign = ContentAlignment.MiddleLeft;
        lblInfoWouldFill.WidgetLabelFontSize = 15F;
        // 
        // tglWouldFill
        // 
        tglWouldFill.Alignment = ContentAlignment.MiddleCenter;
        tglWouldFill.Checked = false;
        tglWouldFill.Dock = DockStyle.Right;
        tglWouldFill.Location = new Point(89, 0);
        tglWouldFill.Margin = new Padding(4, 3, 4, 3);
        tglWouldFill.Name = "tglWouldFill";
        tglWouldFill.Size = new System.Drawing.Size(38, 24);
        tglWouldFill.TabIndex = 82;
        tglWouldFill.Text = null;
        tglWouldFill.CheckedChanged += tglWouldFill_CheckedChanged;
        // 
        // ucSmartTWAP
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tpnlSmartTWAP);
        Font = new Font("Segoe UI", 9F);
        Margin = new Padding(4, 3, 4, 3);
        Name = "ucSmartTWAP";
        Size = new System.Drawing.Size(334, 382);
        tpnlSmartTWAP.ResumeLayout(false);
        panel1.ResumeLayout(false);
        panel3.ResumeLayout(false);
        pnlWouldFill.ResumeLayout(false);
        ResumeLayout(false);
    }
}
