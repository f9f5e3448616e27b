/*
 * Shows a dialog for adding margin to, or removing it from, one isolated-margin position. The
 * account/position constructor picks an exchange-specific AdjustMargin_Base by exchange name and
 * binds five labels to its string properties. On load the form selects Increase and awaits the
 * helper's Refresh. After that, the direction buttons set the helper's direction, the percentage
 * buttons fill the amount from its Max, and Confirm transfers the typed amount and refreshes. A
 * theme change re-runs SetColours.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using Button = System.Windows.Forms.Button;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmAdjustMargin : Form
    {
        /// <summary>
        /// Holds all exchange logic and display values; every handler below dereferences it, and
        /// the designer's Dispose disposes it after the base form.
        /// </summary>
        private AdjustMargin_Base _margin;

        public frmAdjustMargin()
        {
            InitializeComponent();

            // Switches the amount box to edit mode without validating each change; the 0.01 step
            // is replaced by the exchange precision in the account constructor.
            ucAmount.IsEditData = true;
            ucAmount.ValidateOnValueChange = false;
            ucAmount.IncrementSize = 0.01m;
            ucAmount.CurrencyType = CurrencyType.BaseCurrency;
            Text = "Adjust Margin";

            SetColours();

            // Static event, so colours are re-applied to this form whenever the theme switches
            // while it exists.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so controls and colours exist before the
        /// helper is created and bound.
        /// </summary>
        public frmAdjustMargin(ISWExchange account, SWPositionDTO position) : this()
        {
            // Both checks throw before any helper is built, so only isolated-margin positions with
            // an account get past here.
            if (account is null)
            {
                throw new Exception("Account required for adjusting position margin");
            }

            if (position == null || position.MarginMode != MarginMode.Isolated)
            {
                throw new Exception("Position with isolated margin mode required for adjusting margin");
            }

            switch (account.SWExchangeInfo.KeyDTO.ExchangeName)
            {
                case MITEVEX.WebService.Models.ExchangeName.Bybit:
                    _margin = new AdjustMargin_Bybit(account, position, this);
                    break;
                case MITEVEX.WebService.Models.ExchangeName.Binance:
                    _margin = new AdjustMargin_Binance(account, position, this);
                    break;
                case MITEVEX.WebService.Models.ExchangeName.Hyperliquid:
                    _margin = new AdjustMargin_Hyperliquid(account, position, this);
                    break;
            }

            // Step is ten to the minus MarginIncreaseDecimals; for example 2 decimals gives
            // Math.Pow(0.1, 2), which casts to an increment of 0.01.
            ucAmount.IncrementSize = (decimal)Math.Pow(0.1, _margin.MarginIncreaseDecimals);
            this.Text = $"{Text} - {_margin.Position.SymbolExchange}";

            // Label text comes from the helper's string properties through these bindings rather
            // than being set in this form.
            lblCurrentMargin.DataBindings.Add("Text", _margin, nameof(AdjustMargin_Base.CurrentMargin_String));
            lblDescription.DataBindings.Add("Text", _margin, nameof(AdjustMargin_Base.Description));
            lblCurrentLiqPrice.DataBindings.Add("Text", _margin, nameof(AdjustMargin_Base.Liquidation_String));
            lblMaxDescription.DataBindings.Add("Text", _margin, nameof(AdjustMargin_Base.Max_Description));
            lblMax.DataBindings.Add("Text", _margin, nameof(AdjustMargin_Base.Max_String));
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColours();
        }

        private void SetColours()
        {
            this.BackColor = ThemeColors.FRM_BackColor;

            ucAmount.BackColor = ThemeColors.NVC_BackColor;
            ucAmount.ForeColor = ThemeColors.NVC_NumbrColor;
            ucAmount.PaddingFillColour = ThemeColors.CMB_ButtonBorderColor1;

            lblCurrentLiqPrice.ForeColor = ThemeColors.WarningOrange;

            rbtnDecrease.Font = new Font("Segoe UI Semibold", 12f);
            rbtnDecrease.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;

            rbtnIncrease.Font = new Font("Segoe UI Semibold", 12f);
            rbtnIncrease.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;

            swLabel2.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;
            swLabel3.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;
            lblMaxDescription.ForeColor = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;

            // Runs after the explicit colours so ThemeIcons can update icons across the form's
            // controls.
            ThemeIcons.SetColours(this.Controls, false);
        }

        private async void frmAdjustMargin_Load(object sender, EventArgs e)
        {
            try
            {
                // Checking Increase raises CheckedChanged, which sets the helper's direction and
                // zeroes the amount before Refresh loads the figures.
                rbtnIncrease.Checked = true;
                await _margin.Refresh();
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        private void tpnlQuickQtys_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Width and height minus one keep the border's right and bottom edges inside the
                // panel.
                Rectangle rectangle = new Rectangle(0, 0, tpnlQuickQtys.Width - 1, tpnlQuickQtys.Height - 1);
                e.Graphics.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), rectangle);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void tpnlQuickQtys_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                Graphics graphics = e.Graphics;
                Rectangle bounds = e.CellBounds;
                // The separator colour follows the user's quantity input view setting.
                var color = UserSettings.Instance.QuantityInputView == QuantityInputOption.ExchangeCurrency ? 
                    ThemeColors.DisabledGray : 
                    ThemeColors.FTR_SeparatorLineColor;

                // Draws a vertical divider on each cell's right edge, inset 7 pixels from top and
                // bottom.
                graphics.DrawLine(new Pen(color), new Point(bounds.Right, bounds.Top + 7), new Point(bounds.Right, bounds.Bottom - 7));
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void rbtnInDecrease_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both radio buttons share this handler, so one switch fires it twice, and both
                // calls read the same rbtnIncrease state.
                _margin.IncreaseDecrease = rbtnIncrease.Checked ? IncDec.Increase : IncDec.Decrease;
                // Clears any amount typed for the previous direction.
                ucAmount.Value = 0;
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                // CurrentTextBoxValue is nullable; a null or zero value fails this test, so
                // Confirm then does nothing.
                if (ucAmount.CurrentTextBoxValue > 0)
                {
                    await _margin.TransferMargin(ucAmount.CurrentTextBoxValue.Value);
                    // Reloads the helper after the transfer so the bound labels and Max reflect
                    // the new margin.
                    await _margin.Refresh();
                }
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private void btnPercentage_Click(object sender, EventArgs e)
        {
            try
            {
                Button button = sender as Button;

                if (button == null)
                {
                    return;
                }

                // Button text such as "50%" parses to 50; text that does not parse is ignored.
                if (!decimal.TryParse(button.Text.Replace("%", ""), out decimal percent))
                {
                    return;
                }

                // Without a Max, for example before Refresh has supplied one, the amount is left
                // unchanged.
                if (!_margin.Max.HasValue)
                {
                    return;
                }

                // With a Max of 311.91 and the 50% button, this sets 311.91 × 50 / 100 = 155.955.
                ucAmount.Value = _margin.Max.Value * percent / 100;
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
    }
}
