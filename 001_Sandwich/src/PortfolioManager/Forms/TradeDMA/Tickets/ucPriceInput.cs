/*
 * A price-entry control for a trade ticket: a numeric value control sits under a header label.
 * Selecting an instrument sets the step size from that instrument and clears the box. When a trade
 * helper is set, the control shows its bid and ask and fills the price with the bid once. The
 * _isPriceSet flag links this autofill to the text-changed handler, and ClearTextBox resets it so
 * the next quote can fill again. Each text change writes the price to the trade helper and raises
 * PriceChanged.
 */
#nullable enable

using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;

using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

public partial class ucPriceInput : ucTicketBase, IDMASelection
{
    /// <summary>
    /// True once a positive price is typed or the bid autofill has run; while true,
    /// SetPriceOnBBOChanged still refreshes bid and ask but leaves the entered value alone.
    /// </summary>
    private bool _isPriceSet = false;

    /// <summary>
    /// Counts ObjectDisposedExceptions caught in SetPriceOnBBOChanged so that only every fifth one
    /// is logged.
    /// </summary>
    private int _objectDisposedExceptionCounter = 0;

    private string _headerText = "Limit Price";

    private bool _headerTextVisible = true;

    public string HeaderText
    {
        get => _headerText;
        set
        {
            _headerText = value;
            lblHeader.Text = HeaderText;
        }
    }

    public bool HeaderTextVisible
    {
        get => _headerTextVisible;
        set
        {
            _headerTextVisible = value;
            lblHeader.Visible = _headerTextVisible;
            SetHeight();
        }
    }

    private void SetHeight()
    {
        var height = ucLimitPrice.Height;
        if (_headerTextVisible)
        {
            height += lblHeader.Height;
        }
    }

    public decimal? Price
    {
        get => ucLimitPrice.CurrentTextBoxValue;
        set
        {
            // A null price clears the box and returns before Value or focus is touched.
            if (!value.HasValue)
            {
                ucLimitPrice.ClearTextBox();
                return;
            }

            ucLimitPrice.Value = (decimal)value;
            ucLimitPrice.Focus();
        }
    }

    public event EventHandler? PriceChanged;

    public ucPriceInput()
        : base()
    {
        InitializeComponent();

        SetTheme();

        // The theme event is static, so Dispose removes this handler to stop the event holding on
        // to a disposed control.
        Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private void SetTheme()
    {
        BackColor = Theming.ThemeColors.WB_BackColor;
        ucLimitPrice.ForeColor = Theming.ThemeColors.NVC_NumbrColor;
        ucLimitPrice.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
        ucLimitPrice.BackColor = Theming.ThemeColors.OB_RowColor2;

        ucLimitPrice.Invalidate();
    }

    /// <summary>
    /// Event handler, so it is async void: errors are logged and any logging failure is swallowed
    /// so nothing escapes to the UI thread.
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
                await ServiceProviders
                    .WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
            catch (Exception) { }
        }
    }

    public override async Task SelectNewInstrument(Sandwich.Forms.SWInstrument_Display? selectedInstrument)
    {
        // Returns early when MustSelectNewInstrument reports no change; otherwise the instrument
        // is stored for the bid check in SetPriceOnBBOChanged.
        if (!MustSelectNewInstrument(selectedInstrument))
        {
            return;
        }

        _selectedInstrument = selectedInstrument;

        // Touches controls, so it runs through Invoke off the UI thread. It resets the increment
        // to 1 and clears the box, which also resets _isPriceSet, so a quote for the new
        // instrument can autofill.
        MethodInvoker setIncrement = delegate
        {
            ucLimitPrice.IncrementSize = 1;
            ClearTextBox();

            if (_selectedInstrument is null)
            {
                return;
            }

            // The string step size is tried first, e.g. "0.05" gives an increment of 0.05; if it
            // won't parse, PriceStepSize is used, then 1 if that is null.
            var minimumPricingIncrement = _selectedInstrument.PriceStepSizeString;
            if (decimal.TryParse(
                    minimumPricingIncrement,
                    out decimal priceStepSizeString))
            {
                ucLimitPrice.IncrementSize = priceStepSizeString;
            }
            else
            {
                ucLimitPrice.IncrementSize = _selectedInstrument.PriceStepSize ?? 1;
            }
        };

        if (InvokeRequired)
        {
            Invoke(setIncrement);
        }
        else
        {
            setIncrement();
        }

        // Runs after the clear so that, if the helper already holds bid and ask for this
        // instrument, the box fills at once.
        await SetPriceOnBBOChanged();
    }

    public override async Task SetTradeHelper(SWTradeHelper tradeHelper)
    {
        await base.SetTradeHelper(tradeHelper);
        // A new helper may already carry quotes, so the display and autofill are re-evaluated
        // straight away.
        await SetPriceOnBBOChanged();
    }

    public void ClearTextBox()
    {
        _isPriceSet = false;

        ResetNumericValueControl(ucLimitPrice);
    }

    public async Task SetPriceOnBBOChanged()
    {
        try
        {
            if (Disposing || IsDisposed)
            {
                return;
            }

            // The delegate only awaits inside its catch, so its field updates all run
            // synchronously within Invoke or the direct call.
            MethodInvoker bboDisplayHelper = async delegate
            {
                try
                {
                    if (_tradeHelper is null)
                    {
                        return;
                    }

                    // Quotes held by the helper for any instrument other than the selected one are
                    // ignored.
                    if (!_tradeHelper.IsCorrectInstrument(_selectedInstrument))
                    {
                        return;
                    }

                    if (!_tradeHelper.Ask.HasValue
                        || !_tradeHelper.Bid.HasValue)
                    {
                        return;
                    }

                    ucLimitPrice.BestOffer = (decimal)_tradeHelper.Ask;
                    ucLimitPrice.BestBid = (decimal)_tradeHelper.Bid;

                    // Bid and ask are refreshed on every call; the value is filled only until a
                    // price is set.
                    if (_isPriceSet)
                    {
                        return;
                    }

                    // A zero bid leaves _isPriceSet false, so autofill waits. Example: bid 0 and
                    // ask 101 update the display only; a later bid of 100.5 sets Value to 100.5
                    // and marks the price set.
                    if (_tradeHelper.Bid == 0)
                    {
                        return;
                    }

                    ucLimitPrice.Value = (decimal)_tradeHelper.Bid;
                    _isPriceSet = true;
                }
                catch (Exception ex)
                {
                    try
                    {
                        await ServiceProviders
                            .WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SetPriceOnBBOChanged));
                    }
                    catch (Exception) { }
                }
            };

            if (InvokeRequired)
            {
                Invoke(bboDisplayHelper);
            }
            else
            {
                bboDisplayHelper();
            }
        }
        catch (ObjectDisposedException)
        {
            _objectDisposedExceptionCounter++;

            // Logs on the 5th, 10th, 15th and later multiples, and returns silently otherwise.
            if (_objectDisposedExceptionCounter % 5 != 0)
            {
                return;
            }

            await ServiceProviders
                .WinFormsServiceProvider.Logger.LogWarningMessageOnce(
                    Name
                    + " has encountered "
                    + _objectDisposedExceptionCounter.ToString()
                    + " ObjectDisposedException(s) and this is "
                    + "blowing up debug builds, causing developers to spend time "
                    + "finding these swallowed problems. Please "
                    + "sort out logic to prevent this.",
                    null);
        }
        catch (Exception ex)
        {
            await ServiceProviders
                .WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SetPriceOnBBOChanged));
        }
    }

    private async void UcLimitPrice_TextBoxTextChanged(object? sender, EventArgs e)
    {
        try
        {
            // Only a positive price marks the price as set; an empty or zero box keeps bid
            // autofill active.
            if (Price.HasValue)
            {
                if (Price.Value > 0)
                {
                    _isPriceSet = true;
                }
            }

            // Without a trade helper, PriceChanged is not raised either.
            if (_tradeHelper is null)
            {
                return;
            }

            // A null price (empty box) is passed to the helper as is.
            _tradeHelper.Price = Price;
            PriceChanged?.Invoke(this, new EventArgs());
        }
        catch (Exception ex)
        {
            try
            {
                await ServiceProviders
                    .WinFormsServiceProvider.Logger.Error_UI(
                        ex,
                        nameof(UcLimitPrice_TextBoxTextChanged));
            }
            catch (Exception) { }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Wires TextBoxTextChanged to UcLimitPrice_TextBoxTextChanged; the header text set here is
    /// replaced whenever HeaderText is assigned.
    /// </summary>
    private void InitializeComponent()
    {
        ucLimitPrice = new NumericValueControl();
        this.lblHeader = new CustomControls.swLabel();
        this.SuspendLayout();

        ucLimitPrice.AllowZeroValue = false;
        ucLimitPrice.BackColor = Color.Transparent;
        ucLimitPrice.BorderStyle = CustomControls.swBorderStyle.Gradient;
        ucLimitPrice.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionTwo;
        ucLimitPrice.CurrencyFont = new Font("Segoe UI", 9.75f);
        ucLimitPrice.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysHide;
        ucLimitPrice.Dock = DockStyle.Top;
        ucLimitPrice.Font = new Font("Segoe UI", 9.75f);
        ucLimitPrice.HideOnMouseClickOffControl = false;
        ucLimitPrice.HighlightCurrency = false;
        ucLimitPrice.HighlightOnFocus = true;
        ucLimitPrice.IncrementDecrementWidth = 20;
        ucLimitPrice.IsApproxomateValue = false;
        ucLimitPrice.IsDefaultQuantityUnit = false;
        ucLimitPrice.IsEditData = false;
        ucLimitPrice.Location = new Point(0, 17);
        ucLimitPrice.Margin = new Padding(4, 5, 4, 5);
        ucLimitPrice.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
        ucLimitPrice.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
        ucLimitPrice.Name = "ucLimitPrice";
        ucLimitPrice.Padding = new Padding(1);
        ucLimitPrice.PaddingFillColour = Color.Silver;
        ucLimitPrice.IncrementSize = 1;
        ucLimitPrice.SelectedCurrency = null;
        ucLimitPrice.SetMinQuantityOnValidationFailed = false;
        ucLimitPrice.ShowAcceptButton = false;
        ucLimitPrice.ShowIncrementButtons = true;
        ucLimitPrice.Size = new Size(424, 30);
        ucLimitPrice.TabIndex = 74;
        ucLimitPrice.TextAlignment = HorizontalAlignment.Left;
        ucLimitPrice.TextBoxFont = new Font(
            "Segoe UI Semibold",
            9.75f,
            FontStyle.Bold);
        ucLimitPrice.ValidateOnValueChange = false;
        ucLimitPrice.Value = new decimal(new int[] { 0, 0, 0, 0 });
        ucLimitPrice.ValueSelectionWidgetEnabled = true;
        ucLimitPrice.NumericValueType = NumericValueType.Price;
        ucLimitPrice.TextBoxTextChanged += new EventHandler(UcLimitPrice_TextBoxTextChanged);

        lblHeader.Dock = DockStyle.Top;
        lblHeader.Font = new Font("Segoe UI Semibold", 8f);
        lblHeader.FontWeighting = CustomControls.swLabel.FontWeight.Semibold;
        lblHeader.HideInPrivacyMode = false;
        lblHeader.LabelType = CustomControls.swLabel.Type.DMATitle;
        lblHeader.Location = new Point(0, 0);
        lblHeader.Margin = new Padding(4, 0, 4, 0);
        lblHeader.Name = "lblHeader";
        lblHeader.PrivacyModeReplacementText = "***";
        lblHeader.Size = new Size(424, 17);
        lblHeader.TabIndex = 73;
        lblHeader.Text = "Limit Price:";
        lblHeader.TextAlign = ContentAlignment.BottomLeft;
        lblHeader.WidgetLabelFontSize = 15F;

        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(ucLimitPrice);
        Controls.Add(this.lblHeader);
        Font = new Font("Segoe UI", 9F);
        Margin = new Padding(4, 3, 4, 3);
        Name = "ucPriceInput";
        Size = new Size(424, 59);
        this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Disposed in Dispose only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;
    private HelperForms.NumericValueControl.NumericValueControl ucLimitPrice;
    private CustomControls.swLabel lblHeader;
}
