/*
 * Shows an instrument's trading limits (minimum and maximum order sizes and values, size and price
 * increments, contract value) as caption and value labels in a two-column table. A caller passes
 * an instrument to SelectNewInstrument, which stores it in _instrument and rebuilds every value
 * label, switching to the UI thread first when needed. While no instrument is set, the value
 * labels are blank. The control follows the shared theme through ThemeColors.ThemeChanged,
 * subscribed in the constructor and removed in Dispose. Clicks on the two link labels are passed
 * on as the MinOrderSizeClicked and MinValueClicked events.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA;

public partial class ucContractDetails : UserControl, IDMASelection
{
    #region Variables

    /// <summary>
    /// The instrument currently shown. Null means nothing is selected and the value labels stay
    /// blank.
    /// </summary>
    private SWInstrument_Display _instrument;

    #endregion

    #region Ctor

    public ucContractDetails()
    {
        InitializeComponent();
        // The handler is removed in Dispose so that the theme event does not keep a disposed
        // control referenced.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        SetTheme();
        if (!DesignMode)
        {
            // _instrument is still null here, so this replaces the designer placeholder texts with
            // blanks.
            UpdateUI();
        }
    }

    /// <summary>
    /// Theme changes arrive as events, so a failure in SetTheme is logged instead of rethrown. If
    /// logging also fails, that error is swallowed.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            SetTheme();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
            catch (Exception) { /* Try Catch incase we cannot create a log entry */ }
        }
    }

    #endregion

    /// <summary>
    /// Hidden from the designer and not serialized, so no fixed color is saved into the form.
    /// SetTheme sets the color at runtime.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColor
    {
        get => base.BackColor;
        set => base.BackColor = value;
    }

    public void SetTheme()
    {
        BackColor = ThemeColors.WB_BackColor;
    }

    #region Methods

    /// <summary>
    /// Rebuilds all nine value labels from _instrument. Sizes use the default quantity currency,
    /// values use their own currency, and the price step uses the quote currency.
    /// </summary>
    private void UpdateUI()
    {
        if (_instrument == null)
        {
            SetContractDetailsToLoading();
            return;
        }

        lblMinOrderSize_Value.Text = _instrument.MinQuantityString + " " + _instrument.GetDefaultQuantityCurrency();
        // Optional limits that are null show "-" instead of a number.
        lblMinValue_Value.Text = _instrument.MinValue != null ? _instrument.MinValueString + " " + _instrument.MinValueCurrency : "-";
        lblMinSizeIncr_Value.Text = _instrument.QuantityStepSizeString + " " + _instrument.GetDefaultQuantityCurrency();

        // A contract value only appears when quantities are counted in contracts. For example, if
        // GetDecimals returns 2, the format key is "N2" and a multiplier of 0.5 prints as "1 cont
        // = 0.50" followed by the multiplier currency.
        if (_instrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
        {
            int decimals = _instrument.Multiplier.GetDecimals();
            string key = $"N{decimals}";
            lblContractValue_Value.Text = $"1 cont = {_instrument.Multiplier.Value.ToString(key)} {_instrument.GetMultiplierCurrency()}";
        }
        else
        {
            lblContractValue_Value.Text = "-";
        }

        lblMaxLimitOrderSize_Value.Text = _instrument.MaxQuantityLimit != null ? $"{_instrument.MaxQuantityLimit.ToNiceNumber()} {_instrument.GetDefaultQuantityCurrency()}" : "-";
        lblMaxMarketOrderSize_Value.Text = _instrument.MaxQuantityMarket != null ? $"{_instrument.MaxQuantityMarket.ToNiceNumber()} {_instrument.GetDefaultQuantityCurrency()}" : "-";
        lblMaxLimitOrderValue_Value.Text = _instrument.MaxValueLimit != null ? $"{_instrument.MaxValueLimit.ToNiceNumber()} {_instrument.MaxValueCurrency}" : "-";
        lblMaxMarketOrderValue_Value.Text = _instrument.MaxValueMarket != null ? $"{_instrument.MaxValueMarket.ToNiceNumber()} {_instrument.MaxValueCurrency}" : "-";
        lblMinPriceIncr_Value.Text = _instrument.PriceStepSizeString + " " + _instrument.QuoteCurrency;
    }

    /// <summary>
    /// Does nothing if the same instrument reference is passed again. This method has no await, so
    /// it finishes before returning its task.
    /// </summary>
    public async Task SelectNewInstrument(SWInstrument_Display instrument)
    {
        if (_instrument == instrument)
            return;

        _instrument = instrument;

        // Label updates must run on the UI thread, so a call from another thread goes through a
        // blocking Invoke.
        if (InvokeRequired)
            Invoke(UpdateUI);
        else
            UpdateUI();
    }
    /// <summary>
    /// Uses empty strings, not "-", so that "no instrument" looks different from "limit not set".
    /// </summary>
    private void SetContractDetailsToLoading()
    {
        lblMinOrderSize_Value.Text = "";
        lblMinValue_Value.Text = "";
        lblMinSizeIncr_Value.Text = "";
        lblContractValue_Value.Text = "";
        lblMaxLimitOrderSize_Value.Text = "";
        lblMaxMarketOrderSize_Value.Text = "";
        lblMaxLimitOrderValue_Value.Text = "";
        lblMaxMarketOrderValue_Value.Text = "";
        lblMinPriceIncr_Value.Text = "";
    }

    /// <summary>
    /// Passes the link label as the sender and the click arguments on to any subscriber.
    /// </summary>
    private async void lblMinOrderSize_Value_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            MinOrderSizeClicked?.Invoke(sender, e);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblMinOrderSize_Value_LinkClicked));
            }
            catch (Exception) { /* Try Catch incase we cannot create a log entry */ }
        }
    }

    private async void lblMinValue_Value_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            MinValueClicked?.Invoke(sender, e);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblMinValue_Value_LinkClicked));
            }
            catch (Exception) { /* Try Catch incase we cannot create a log entry */ }
        }
    }

    /// <summary>
    /// Raised only from the link-click handlers.
    /// </summary>
    public event EventHandler MinValueClicked;
    public event EventHandler MinOrderSizeClicked;

    #endregion

    /// <summary>
    /// Changing the account does not affect this control, because it only depends on the
    /// instrument.
    /// </summary>
    public Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName)
    {
        return Task.CompletedTask;
    }

    #region Designer Files

    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Pairs with the subscription in the constructor.
        if (disposing)
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        lblMinOrderSize_Value = new swLinkLabel();
        lblMinSizeIncr_Value = new swLabel();
        lblMinOrderSize = new swLabel();
        lblMinSizeIncr = new swLabel();
        lblMinValue = new swLabel();
        lblContractValue = new swLabel();
        lblMaxLimitOrderSize = new swLabel();
        lblMinPriceIncr = new swLabel();
        lblMinValue_Value = new swLinkLabel();
        lblContractValue_Value = new swLabel();
        lblMaxLimitOrderSize_Value = new swLabel();
        lblMinPriceIncr_Value = new swLabel();
        tpnl = new TableLayoutPanel();
        lblMaxMarketOrderValue_Value = new swLabel();
        lblMaxMarketOrderValue = new swLabel();
        lblMaxLimitOrderValue_Value = new swLabel();
        lblMaxLimitOrderValue = new swLabel();
        lblMaxMarketOrderSize_Value = new swLabel();
        lblMaxMarketOrderSize = new swLabel();
        tpnl.SuspendLayout();
        SuspendLayout();
        // 
        // lblMinOrderSize_Value
        // 
        lblMinOrderSize_Value.DisabledLinkColor = Color.Gray;
        lblMinOrderSize_Value.Dock = DockStyle.Fill;
        lblMinOrderSize_Value.FontWeighting = swLabel.FontWeight.Default;
        lblMinOrderSize_Value.HideInPrivacyMode = false;
        lblMinOrderSize_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMinOrderSize_Value.LabelType = swLabel.Type.DMATitle;
        lblMinOrderSize_Value.LinkBehavior = LinkBehavior.HoverUnderline;
        lblMinOrderSize_Value.Location = new Point(224, 3);
        lblMinOrderSize_Value.Margin = new Padding(4, 3, 15, 3);
        lblMinOrderSize_Value.Name = "lblMinOrderSize_Value";
        lblMinOrderSize_Value.PrivacyModeReplacementText = "***";
        lblMinOrderSize_Value.Size = new Size(129, 14);
        lblMinOrderSize_Value.TabIndex = 71;
        lblMinOrderSize_Value.TabStop = true;
        lblMinOrderSize_Value.Text = "min order size";
        lblMinOrderSize_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMinOrderSize_Value.LinkClicked += lblMinOrderSize_Value_LinkClicked;
        // 
        // lblMinSizeIncr_Value
        // 
        lblMinSizeIncr_Value.Dock = DockStyle.Fill;
        lblMinSizeIncr_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinSizeIncr_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMinSizeIncr_Value.HideInPrivacyMode = false;
        lblMinSizeIncr_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMinSizeIncr_Value.LabelType = swLabel.Type.DMATitle;
        lblMinSizeIncr_Value.Location = new Point(224, 43);
        lblMinSizeIncr_Value.Margin = new Padding(4, 3, 15, 3);
        lblMinSizeIncr_Value.Name = "lblMinSizeIncr_Value";
        lblMinSizeIncr_Value.PrivacyModeReplacementText = "***";
        lblMinSizeIncr_Value.Size = new Size(129, 14);
        lblMinSizeIncr_Value.TabIndex = 71;
        lblMinSizeIncr_Value.Text = "size inc";
        lblMinSizeIncr_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMinSizeIncr_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMinOrderSize
        // 
        lblMinOrderSize.Dock = DockStyle.Fill;
        lblMinOrderSize.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinOrderSize.FontWeighting = swLabel.FontWeight.Default;
        lblMinOrderSize.HideInPrivacyMode = false;
        lblMinOrderSize.LabelType = swLabel.Type.DMASub;
        lblMinOrderSize.Location = new Point(4, 0);
        lblMinOrderSize.Margin = new Padding(4, 0, 4, 0);
        lblMinOrderSize.Name = "lblMinOrderSize";
        lblMinOrderSize.Padding = new Padding(12, 0, 0, 0);
        lblMinOrderSize.PrivacyModeReplacementText = "***";
        lblMinOrderSize.Size = new Size(212, 20);
        lblMinOrderSize.TabIndex = 71;
        lblMinOrderSize.Text = "Minimum Order Size";
        lblMinOrderSize.TextAlign = ContentAlignment.MiddleLeft;
        lblMinOrderSize.WidgetLabelFontSize = 15F;
        // 
        // lblMinSizeIncr
        // 
        lblMinSizeIncr.Dock = DockStyle.Fill;
        lblMinSizeIncr.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinSizeIncr.FontWeighting = swLabel.FontWeight.Default;
        lblMinSizeIncr.HideInPrivacyMode = false;
        lblMinSizeIncr.LabelType = swLabel.Type.DMASub;
        lblMinSizeIncr.Location = new Point(4, 40);
        lblMinSizeIncr.Margin = new Padding(4, 0, 4, 0);
        lblMinSizeIncr.Name = "lblMinSizeIncr";
        lblMinSizeIncr.Padding = new Padding(12, 0, 0, 0);
        lblMinSizeIncr.PrivacyModeReplacementText = "***";
        lblMinSizeIncr.Size = new Size(212, 20);
        lblMinSizeIncr.TabIndex = 71;
        lblMinSizeIncr.Text = "Minimum Size Increment";
        lblMinSizeIncr.TextAlign = ContentAlignment.MiddleLeft;
        lblMinSizeIncr.WidgetLabelFontSize = 15F;
        // 
        // lblMinValue
        // 
        lblMinValue.Dock = DockStyle.Fill;
        lblMinValue.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinValue.FontWeighting = swLabel.FontWeight.Default;
        lblMinValue.HideInPrivacyMode = false;
        lblMinValue.LabelType = swLabel.Type.DMASub;
        lblMinValue.Location = new Point(4, 20);
        lblMinValue.Margin = new Padding(4, 0, 4, 0);
        lblMinValue.Name = "lblMinValue";
        lblMinValue.Padding = new Padding(12, 0, 0, 0);
        lblMinValue.PrivacyModeReplacementText = "***";
        lblMinValue.Size = new Size(212, 20);
        lblMinValue.TabIndex = 71;
        lblMinValue.Text = "Minimum Order Value";
        lblMinValue.TextAlign = ContentAlignment.MiddleLeft;
        lblMinValue.WidgetLabelFontSize = 15F;
        // 
        // lblContractValue
        // 
        lblContractValue.Dock = DockStyle.Fill;
        lblContractValue.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblContractValue.FontWeighting = swLabel.FontWeight.Default;
        lblContractValue.HideInPrivacyMode = false;
        lblContractValue.LabelType = swLabel.Type.DMASub;
        lblContractValue.Location = new Point(4, 60);
        lblContractValue.Margin = new Padding(4, 0, 4, 0);
        lblContractValue.Name = "lblContractValue";
        lblContractValue.Padding = new Padding(12, 0, 0, 0);
        lblContractValue.PrivacyModeReplacementText = "***";
        lblContractValue.Size = new Size(212, 20);
        lblContractValue.TabIndex = 71;
        lblContractValue.Text = "Contract Value";
        lblContractValue.TextAlign = ContentAlignment.MiddleLeft;
        lblContractValue.WidgetLabelFontSize = 15F;
        // 
        // lblMaxLimitOrderSize
        // 
        lblMaxLimitOrderSize.Dock = DockStyle.Fill;
        lblMaxLimitOrderSize.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxLimitOrderSize.FontWeighting = swLabel.FontWeight.Default;
        lblMaxLimitOrderSize.HideInPrivacyMode = false;
        lblMaxLimitOrderSize.LabelType = swLabel.Type.DMASub;
        lblMaxLimitOrderSize.Location = new Point(4, 80);
        lblMaxLimitOrderSize.Margin = new Padding(4, 0, 4, 0);
        lblMaxLimitOrderSize.Name = "lblMaxLimitOrderSize";
        lblMaxLimitOrderSize.Padding = new Padding(12, 0, 0, 0);
        lblMaxLimitOrderSize.PrivacyModeReplacementText = "***";
        lblMaxLimitOrderSize.Size = new Size(212, 20);
        lblMaxLimitOrderSize.TabIndex = 71;
        lblMaxLimitOrderSize.Text = "Maximum Limit Order Size";
        lblMaxLimitOrderSize.TextAlign = ContentAlignment.MiddleLeft;
        lblMaxLimitOrderSize.WidgetLabelFontSize = 15F;
        // 
        // lblMinPriceIncr
        // 
        lblMinPriceIncr.Dock = DockStyle.Fill;
        lblMinPriceIncr.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinPriceIncr.FontWeighting = swLabel.FontWeight.Default;
        lblMinPriceIncr.HideInPrivacyMode = false;
        lblMinPriceIncr.LabelType = swLabel.Type.DMASub;
        lblMinPriceIncr.Location = new Point(4, 160);
        lblMinPriceIncr.Margin = new Padding(4, 0, 4, 0);
        lblMinPriceIncr.Name = "lblMinPriceIncr";
        lblMinPriceIncr.Padding = new Padding(12, 0, 0, 0);
        lblMinPriceIncr.PrivacyModeReplacementText = "***";
        lblMinPriceIncr.Size = new Size(212, 20);
        lblMinPriceIncr.TabIndex = 71;
        lblMinPriceIncr.Text = "Minimum Price Increment:";
        lblMinPriceIncr.TextAlign = ContentAlignment.MiddleLeft;
        lblMinPriceIncr.WidgetLabelFontSize = 15F;
        // 
        // lblMinValue_Value
        // 
        lblMinValue_Value.DisabledLinkColor = Color.Gray;
        lblMinValue_Value.Dock = DockStyle.Fill;
        lblMinValue_Value.FontWeighting = swLabel.FontWeight.Default;
        lblMinValue_Value.HideInPrivacyMode = false;
        lblMinValue_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMinValue_Value.LabelType = swLabel.Type.DMATitle;
        lblMinValue_Value.LinkBehavior = LinkBehavior.HoverUnderline;
        lblMinValue_Value.Location = new Point(224, 23);
        lblMinValue_Value.Margin = new Padding(4, 3, 15, 3);
        lblMinValue_Value.Name = "lblMinValue_Value";
        lblMinValue_Value.PrivacyModeReplacementText = "***";
        lblMinValue_Value.Size = new Size(129, 14);
        lblMinValue_Value.TabIndex = 71;
        lblMinValue_Value.TabStop = true;
        lblMinValue_Value.Text = "min value";
        lblMinValue_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMinValue_Value.LinkClicked += lblMinValue_Value_LinkClicked;
        // 
        // lblContractValue_Value
        // 
        lblContractValue_Value.Dock = DockStyle.Fill;
        lblContractValue_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblContractValue_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblContractValue_Value.HideInPrivacyMode = false;
        lblContractValue_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblContractValue_Value.LabelType = swLabel.Type.DMATitle;
        lblContractValue_Value.Location = new Point(224, 63);
        lblContractValue_Value.Margin = new Padding(4, 3, 15, 3);
        lblContractValue_Value.Name = "lblContractValue_Value";
        lblContractValue_Value.PrivacyModeReplacementText = "***";
        lblContractValue_Value.Size = new Size(129, 14);
        lblContractValue_Value.TabIndex = 71;
        lblContractValue_Value.Text = "cont value";
        lblContractValue_Value.TextAlign = ContentAlignment.MiddleRight;
        lblContractValue_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMaxLimitOrderSize_Value
        // 
        lblMaxLimitOrderSize_Value.Dock = DockStyle.Fill;
        lblMaxLimitOrderSize_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxLimitOrderSize_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMaxLimitOrderSize_Value.HideInPrivacyMode = false;
        lblMaxLimitOrderSize_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMaxLimitOrderSize_Value.LabelType = swLabel.Type.DMATitle;
        lblMaxLimitOrderSize_Value.Location = new Point(224, 83);
        lblMaxLimitOrderSize_Value.Margin = new Padding(4, 3, 15, 3);
        lblMaxLimitOrderSize_Value.Name = "lblMaxLimitOrderSize_Value";
        lblMaxLimitOrderSize_Value.PrivacyModeReplacementText = "***";
        lblMaxLimitOrderSize_Value.Size = new Size(129, 14);
        lblMaxLimitOrderSize_Value.TabIndex = 71;
        lblMaxLimitOrderSize_Value.Text = "max limit order size";
        lblMaxLimitOrderSize_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMaxLimitOrderSize_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMinPriceIncr_Value
        // 
        lblMinPriceIncr_Value.Dock = DockStyle.Fill;
        lblMinPriceIncr_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMinPriceIncr_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMinPriceIncr_Value.HideInPrivacyMode = false;
        lblMinPriceIncr_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMinPriceIncr_Value.LabelType = swLabel.Type.DMATitle;
        lblMinPriceIncr_Value.Location = new Point(224, 163);
        lblMinPriceIncr_Value.Margin = new Padding(4, 3, 15, 3);
        lblMinPriceIncr_Value.Name = "lblMinPriceIncr_Value";
        lblMinPriceIncr_Value.PrivacyModeReplacementText = "***";
        lblMinPriceIncr_Value.Size = new Size(129, 14);
        lblMinPriceIncr_Value.TabIndex = 71;
        lblMinPriceIncr_Value.Text = "price inc";
        lblMinPriceIncr_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMinPriceIncr_Value.WidgetLabelFontSize = 15F;
        // 
        // tpnl
        // 
        tpnl.AutoSize = true;
        tpnl.ColumnCount = 2;
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
        tpnl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
        tpnl.Controls.Add(lblMaxMarketOrderValue_Value, 1, 7);
        tpnl.Controls.Add(lblMaxMarketOrderValue, 0, 7);
        tpnl.Controls.Add(lblMaxLimitOrderValue_Value, 1, 6);
        tpnl.Controls.Add(lblMaxLimitOrderValue, 0, 6);
        tpnl.Controls.Add(lblMaxMarketOrderSize_Value, 1, 5);
        tpnl.Controls.Add(lblMaxMarketOrderSize, 0, 5);
        tpnl.Controls.Add(lblMinPriceIncr_Value, 1, 8);
        tpnl.Controls.Add(lblMaxLimitOrderSize_Value, 1, 4);
        tpnl.Controls.Add(lblContractValue_Value, 1, 3);
        tpnl.Controls.Add(lblMinValue_Value, 1, 1);
        tpnl.Controls.Add(lblMaxLimitOrderSize, 0, 4);
        tpnl.Controls.Add(lblContractValue, 0, 3);
        tpnl.Controls.Add(lblMinValue, 0, 1);
        tpnl.Controls.Add(lblMinSizeIncr, 0, 2);
        tpnl.Controls.Add(lblMinOrderSize, 0, 0);
        tpnl.Controls.Add(lblMinSizeIncr_Value, 1, 2);
        tpnl.Controls.Add(lblMinOrderSize_Value, 1, 0);
        tpnl.Controls.Add(lblMinPriceIncr, 0, 8);
        tpnl.Dock = DockStyle.Top;
        tpnl.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tpnl.Location = new Point(0, 0);
        tpnl.Margin = new Padding(4, 3, 4, 3);
        tpnl.Name = "tpnl";
        tpnl.RowCount = 9;
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
        tpnl.Size = new Size(368, 180);
        tpnl.TabIndex = 1;
        // 
        // lblMaxMarketOrderValue_Value
        // 
        lblMaxMarketOrderValue_Value.Dock = DockStyle.Fill;
        lblMaxMarketOrderValue_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxMarketOrderValue_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMaxMarketOrderValue_Value.HideInPrivacyMode = false;
        lblMaxMarketOrderValue_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMaxMarketOrderValue_Value.LabelType = swLabel.Type.DMATitle;
        lblMaxMarketOrderValue_Value.Location = new Point(224, 143);
        lblMaxMarketOrderValue_Value.Margin = new Padding(4, 3, 15, 3);
        lblMaxMarketOrderValue_Value.Name = "lblMaxMarketOrderValue_Value";
        lblMaxMarketOrderValue_Value.PrivacyModeReplacementText = "***";
        lblMaxMarketOrderValue_Value.Size = new Size(129, 14);
        lblMaxMarketOrderValue_Value.TabIndex = 77;
        lblMaxMarketOrderValue_Value.Text = "max limit order value";
        lblMaxMarketOrderValue_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMaxMarketOrderValue_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMaxMarketOrderValue
        // 
        lblMaxMarketOrderValue.Dock = DockStyle.Fill;
        lblMaxMarketOrderValue.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxMarketOrderValue.FontWeighting = swLabel.FontWeight.Default;
        lblMaxMarketOrderValue.HideInPrivacyMode = false;
        lblMaxMarketOrderValue.LabelType = swLabel.Type.DMASub;
        lblMaxMarketOrderValue.Location = new Point(4, 140);
        lblMaxMarketOrderValue.Margin = new Padding(4, 0, 4, 0);
        lblMaxMarketOrderValue.Name = "lblMaxMarketOrderValue";
        lblMaxMarketOrderValue.Padding = new Padding(12, 0, 0, 0);
        lblMaxMarketOrderValue.PrivacyModeReplacementText = "***";
        lblMaxMarketOrderValue.Size = new Size(212, 20);
        lblMaxMarketOrderValue.TabIndex = 76;
        lblMaxMarketOrderValue.Text = "Maximum Market Order Value";
        lblMaxMarketOrderValue.TextAlign = ContentAlignment.MiddleLeft;
        lblMaxMarketOrderValue.WidgetLabelFontSize = 15F;
        // 
        // lblMaxLimitOrderValue_Value
        // 
        lblMaxLimitOrderValue_Value.Dock = DockStyle.Fill;
        lblMaxLimitOrderValue_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxLimitOrderValue_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMaxLimitOrderValue_Value.HideInPrivacyMode = false;
        lblMaxLimitOrderValue_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMaxLimitOrderValue_Value.LabelType = swLabel.Type.DMATitle;
        lblMaxLimitOrderValue_Value.Location = new Point(224, 123);
        lblMaxLimitOrderValue_Value.Margin = new Padding(4, 3, 15, 3);
        lblMaxLimitOrderValue_Value.Name = "lblMaxLimitOrderValue_Value";
        lblMaxLimitOrderValue_Value.PrivacyModeReplacementText = "***";
        lblMaxLimitOrderValue_Value.Size = new Size(129, 14);
        lblMaxLimitOrderValue_Value.TabIndex = 75;
        lblMaxLimitOrderValue_Value.Text = "max limit order value";
        lblMaxLimitOrderValue_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMaxLimitOrderValue_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMaxLimitOrderValue
        // 
        lblMaxLimitOrderValue.Dock = DockStyle.Fill;
        lblMaxLimitOrderValue.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxLimitOrderValue.FontWeighting = swLabel.FontWeight.Default;
        lblMaxLimitOrderValue.HideInPrivacyMode = false;
        lblMaxLimitOrderValue.LabelType = swLabel.Type.DMASub;
        lblMaxLimitOrderValue.Location = new Point(4, 120);
        lblMaxLimitOrderValue.Margin = new Padding(4, 0, 4, 0);
        lblMaxLimitOrderValue.Name = "lblMaxLimitOrderValue";
        lblMaxLimitOrderValue.Padding = new Padding(12, 0, 0, 0);
        lblMaxLimitOrderValue.PrivacyModeReplacementText = "***";
        lblMaxLimitOrderValue.Size = new Size(212, 20);
        lblMaxLimitOrderValue.TabIndex = 74;
        lblMaxLimitOrderValue.Text = "Maximum Limit Order Value";
        lblMaxLimitOrderValue.TextAlign = ContentAlignment.MiddleLeft;
        lblMaxLimitOrderValue.WidgetLabelFontSize = 15F;
        // 
        // lblMaxMarketOrderSize_Value
        // 
        lblMaxMarketOrderSize_Value.Dock = DockStyle.Fill;
        lblMaxMarketOrderSize_Value.Font = new Font("Segoe UI Semibold", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxMarketOrderSize_Value.FontWeighting = swLabel.FontWeight.Semibold;
        lblMaxMarketOrderSize_Value.HideInPrivacyMode = false;
        lblMaxMarketOrderSize_Value.ImageAlign = ContentAlignment.MiddleRight;
        lblMaxMarketOrderSize_Value.LabelType = swLabel.Type.DMATitle;
        lblMaxMarketOrderSize_Value.Location = new Point(224, 103);
        lblMaxMarketOrderSize_Value.Margin = new Padding(4, 3, 15, 3);
        lblMaxMarketOrderSize_Value.Name = "lblMaxMarketOrderSize_Value";
        lblMaxMarketOrderSize_Value.PrivacyModeReplacementText = "***";
        lblMaxMarketOrderSize_Value.Size = new Size(129, 14);
        lblMaxMarketOrderSize_Value.TabIndex = 73;
        lblMaxMarketOrderSize_Value.Text = "max market order size";
        lblMaxMarketOrderSize_Value.TextAlign = ContentAlignment.MiddleRight;
        lblMaxMarketOrderSize_Value.WidgetLabelFontSize = 15F;
        // 
        // lblMaxMarketOrderSize
        // 
        lblMaxMarketOrderSize.Dock = DockStyle.Fill;
        lblMaxMarketOrderSize.Font = new Font("Segoe UI", 8F, FontStyle.Regular, GraphicsUnit.Point);
        lblMaxMarketOrderSize.FontWeighting = swLabel.FontWeight.Default;
        lblMaxMarketOrderSize.HideInPrivacyMode = false;
        lblMaxMarketOrderSize.LabelType = swLabel.Type.DMASub;
        lblMaxMarketOrderSize.Location = new Point(4, 100);
        lblMaxMarketOrderSize.Margin = new Padding(4, 0, 4, 0);
        lblMaxMarketOrderSize.Name = "lblMaxMarketOrderSize";
        lblMaxMarketOrderSize.Padding = new Padding(12, 0, 0, 0);
        lblMaxMarketOrderSize.PrivacyModeReplacementText = "***";
        lblMaxMarketOrderSize.Size = new Size(212, 20);
        lblMaxMarketOrderSize.TabIndex = 72;
        lblMaxMarketOrderSize.Text = "Maximum Market Order Size";
        lblMaxMarketOrderSize.TextAlign = ContentAlignment.MiddleLeft;
        lblMaxMarketOrderSize.WidgetLabelFontSize = 15F;
        // 
        // ucContractDetails
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tpnl);
        Name = "ucContractDetails";
        Size = new Size(368, 183);
        tpnl.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
    private swLinkLabel lblMinOrderSize_Value;
    private swLabel lblMinSizeIncr_Value;
    private swLabel lblMinOrderSize;
    private swLabel lblMinSizeIncr;
    private swLabel lblMinValue;
    private swLabel lblContractValue;
    private swLabel lblMaxLimitOrderSize;
    private swLabel lblMinPriceIncr;
    private swLinkLabel lblMinValue_Value;
    private swLabel lblContractValue_Value;
    private swLabel lblMaxLimitOrderSize_Value;
    private swLabel lblMinPriceIncr_Value;
    /// <summary>
    /// Holds the layout: nine 20-pixel rows, with captions in column 0 and values in column 1.
    /// </summary>
    private TableLayoutPanel tpnl;
    private swLabel lblMaxLimitOrderValue;
    private swLabel lblMaxMarketOrderSize_Value;
    private swLabel lblMaxMarketOrderSize;
    private swLabel lblMaxLimitOrderValue_Value;
    private swLabel lblMaxMarketOrderValue_Value;
    private swLabel lblMaxMarketOrderValue;
    #endregion

}
