/*
 * Shows an instrument's trading limits (minimum and maximum order size, size and price increments,
 * minimum value and contract value) as label text, and passes clicks on the minimum order size and
 * minimum value links to subscribers through two events. SelectNewInstrument stores the instrument
 * in _instrument and runs UpdateUI on the UI thread, which fills the value labels from it or
 * blanks them while it is null. Theme colors are applied in the constructor and again on every
 * ThemeColors.ThemeChanged, and that handler is removed when the control is disposed.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ExchangeMisc;
using Sandwich.Forms;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucContractDetails : UserControl, IDMASelection
    {
        /// <summary>
        /// Hidden from the designer's property grid and serialization, so the background comes from
        /// SetTheme at runtime rather than from a saved designer value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        /// <summary>
        /// Null until SelectNewInstrument passes an instrument; while null, UpdateUI leaves every
        /// value label empty.
        /// </summary>
        private SWInstrument_Display _instrument;

        public event EventHandler MinValueClicked;
        public event EventHandler MinOrderSizeClicked;

        public ucContractDetails()
        {
            InitializeComponent();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // ThemeChanged is reached through the type, so the handler is removed on Disposed;
            // otherwise the event would keep this control referenced and call SetTheme on it after
            // disposal.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            SetTheme();

            // _instrument is always null here, so this only clears the designer placeholder texts
            // at runtime.
            if (!DesignMode)
                UpdateUI();
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        public void SetTheme()
        {
            BackColor = ThemeColors.WB_BackColor;
            // LinkLabel derives from Label, so this also sets the two links' ForeColor; their link
            // colors are set separately below.
            SetLabelColor(this.Controls);

            lblMinValue_Value.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            lblMinValue_Value.DisabledLinkColor = ThemeColors.PlainTextGray;

            lblMinOrderSize_Value.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            lblMinOrderSize_Value.DisabledLinkColor = ThemeColors.PlainTextGray;
        }

        private void SetLabelColor(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                // All labels sit inside the table panel rather than directly on the control, so
                // the recursion is what reaches them.
                if (control.Controls.Count > 0)
                    SetLabelColor(control.Controls);

                if (control is Label lbl)
                    lbl.ForeColor = ThemeColors.PlainTextGray;
            }
        }

        private void UpdateUI()
        {
            if (_instrument is null)
            {
                SetContractDetailsToLoading(true);
                return;
            }

            SetContractDetailsToLoading(false);

            lblMinOrderSize_Value.Text = _instrument.MinQuantityString + " " + _instrument.DefaultQuantityCurrency;
            lblMinOrderSize_Value.LinkColor = ThemeColors.LBL_ActiveLinkColor;
            lblMinOrderSize_Value.LinkBehavior = LinkBehavior.AlwaysUnderline;
            lblMinSizeIncr_Value.Text = _instrument.QuantityStepSizeString + " " + _instrument.DefaultQuantityCurrency;

            lblMinPriceIncr_Value.Text = _instrument.PriceStepSizeString + " " + _instrument.QuoteCurrency;

            lblMaxOrderSize_Value.Text = _instrument.MaxQuantityString + " " + _instrument.DefaultQuantityCurrency;

            // The contract value row is visible only for contract-denominated quantities; the "-"
            // text in the other case is set even though the label is hidden.
            lblContractValue_Value.Visible = _instrument.DefaultQuantityCurrencyType == CurrencyType.Contract;
            if (_instrument.DefaultQuantityCurrencyType == CurrencyType.Contract)
            {
                // If GetDecimals returns 2 for a multiplier of 0.01, the format is "N2" and the
                // label reads "1 Cont = 0.01" followed by MultiplierCurrency.
                int decimalPlaces = MITEVEX.Engine.Utilities.NumberUtils.GetDecimals(_instrument.Multiplier);
                string numberFormat = $"N{decimalPlaces}";
                lblContractValue_Value.Text = "1 Cont = " + _instrument.Multiplier.Value.ToString(numberFormat) + " " + _instrument.MultiplierCurrency;
            }
            else
            {
                lblContractValue_Value.Text = "-";
            }

            // Without a minimum value the link shows "-" in plain gray with no underline, so it
            // does not look clickable.
            if (_instrument.MinValue != null)
            {
                lblMinValue_Value.Text = _instrument.MinValueString + " " + _instrument.MinValueCurrency;
                lblMinValue_Value.LinkColor = ThemeColors.LBL_ActiveLinkColor;
                lblMinValue_Value.LinkBehavior = LinkBehavior.AlwaysUnderline;
            }
            else
            {
                lblMinValue_Value.Text = "-";
                lblMinValue_Value.LinkColor = ThemeColors.PlainTextGray;
                lblMinValue_Value.LinkBehavior = LinkBehavior.NeverUnderline;
            }
        }

        public async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            // A null argument while _instrument is also null returns here; a null argument after a
            // real instrument falls through and blanks the labels.
            if (_instrument == instrument)
                return;
            if (_instrument is not null && _instrument.Equals(instrument))
                return;

            _instrument = instrument;

            // Invoke blocks the calling thread until UpdateUI finishes on the UI thread; with no
            // await in the method, the returned task has already completed by then.
            if (InvokeRequired)
                Invoke(new Action(UpdateUI));
            else
                UpdateUI();
        }

        /// <summary>
        /// Both argument values clear all six value labels; UpdateUI refills them afterwards when
        /// an instrument is present.
        /// </summary>
        private void SetContractDetailsToLoading(bool isLoading)
        {
            lblMinOrderSize_Value.Text = "";
            lblMinSizeIncr_Value.Text = "";
            lblMinValue_Value.Text = "";
            lblContractValue_Value.Text = "";
            lblMaxOrderSize_Value.Text = "";
            lblMinPriceIncr_Value.Text = "";
        }

        private void lblMinOrderSize_Value_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The LinkLabel and its click arguments go to subscribers unchanged, and an
                // exception thrown by a subscriber is logged instead of reaching the WinForms
                // message loop.
                MinOrderSizeClicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lblMinOrderSize_Value_LinkClicked));
            }
        }

        private void lblMinValue_Value_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                MinValueClicked?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lblMinValue_Value_LinkClicked));
            }
        }

        public async Task SelectNewAccount(SandwichManager_Account account, ExchangeName? exchangeName)
        {
            // Not used for this display
            await Task.CompletedTask;
        }
    }
}
