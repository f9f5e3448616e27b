/*
 * A confirmation dialog for creating an execution algo. The public constructor fills in the algo
 * name, account, instrument, side and quantity, colours them by buy or sell, and shows an optional
 * warning. Each button's DialogResult is set in the designer, so the caller reads the choice from
 * ShowDialog: Create & Start gives Yes, Create gives Continue and Cancel gives Cancel. The private
 * constructor always runs first through this(): it builds the controls, loads the show-manager
 * checkbox from UserSettings and applies theme colours. Toggling the checkbox writes that setting
 * back and saves it.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using System;
using System.Drawing;
using System.Windows.Forms;
using Extensions = MITEVEX.Models.DTO.Private.Extensions;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmAlgoConfirmation : Form
    {
        private frmAlgoConfirmation()
        {
            InitializeComponent();

            // Setting Checked here can raise CheckedChanged before the form is shown. The
            // handler's equality check turns that into a no-op, so no save happens during
            // construction.
            cbShowManager.Checked = UserSettings.Instance.OpenAlgoManagerOnCreate;

            SetColors();
        }

        public frmAlgoConfirmation(string algoName, ExecutionAlgoParameters algoParams, string warningMessage = "") : this()
        {
            var color = algoParams.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;

            lblMainAction.Text = algoName;
            lblMainAction.ForeColor = color;

            lblAccount.Text = algoParams.ApiKeyDTO.AccountName;
            SetExchangeAccountImageAndText(algoParams.ApiKeyDTO.ExchangeName, algoParams.ApiKeyDTO.AccountName);
            SetInstrumentImageAndText(algoParams.AccountInstrument.BaseCurrency, algoParams.AccountInstrument.SymbolExchange);
            lblSide.Text = algoParams.OrderSide.ToString();
            lblSide.ForeColor = color;

            // Math.Abs drops the sign, so a total of -2.5 displays as 2.5; the direction is shown
            // by the side label and the colour instead.
            lblQuantity.Text = NumberUtils.ToNiceNumber(Math.Abs(algoParams.TotalOrderQuantity)) + " " + Extensions.GetDefaultQuantityCurrency(algoParams.AccountInstrument);
            lblQuantity.ForeColor = color;

            // This replaces the neutral colour SetColors gave the button. It only works because
            // this() has already run SetColors before this line.
            btnCreateAndStart.BackColor = btnCreateAndStart.FlatAppearance.BorderColor = algoParams.BuySell == BuySell.Buy ? ThemeColors.TC_BuyColor : ThemeColors.TC_SellColor;

            // A null or empty message leaves the warning label hidden, as the designer set it.
            if (!string.IsNullOrEmpty(warningMessage))
            {
                lblWarningMessage.Text = warningMessage;
                lblWarningMessage.Visible = true;
            }
        }

        #region Colors

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlOuter.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;

            btnCreateAndStart.BackColor = btnCreateAndStart.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor2;
            btnCreate.BackColor = btnCreate.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor1;
            btnCancel.BackColor = btnCancel.FlatAppearance.BorderColor = ThemeColors.BTN_BackColor1;

            btnCancel.ForeColor = btnCreate.ForeColor = ThemeColors.BTN_ForeColor1;
            btnCreateAndStart.ForeColor = ThemeColors.BTN_ForeColor2;
        }

        private void SetExchangeAccountImageAndText(MITEVEX.WebService.Models.ExchangeName exchange, string accountName)
        {
            lblAccount.Image = ImageUtils.GetExchangeImage(exchange);
            // 7 spaces after 'logo' is needed for UI to fit properly
            lblAccount.Text = new string(' ', 7) + accountName;
        }

        private void SetInstrumentImageAndText(string baseCurrency, string instrumentName)
        {
            lblInstrument.Image = ImageUtils.GetCoinImage(baseCurrency, 16, 16);
            lblInstrument.Text = new string(' ', 7) + instrumentName;
        }

        #endregion        

        #region Form controls

        private async void tableLayoutPanel2_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            try
            {
                Graphics g = e.Graphics;
                Rectangle r = e.CellBounds;

                // Subtracting 1 from r.Bottom keeps the line inside the cell bounds, so each row
                // gets a visible bottom separator.
                g.DrawLine(new Pen(ThemeColors.AlgoMetrics_BackColor), r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
            }
            catch (Exception ex)
            {
                // Any failure while logging is swallowed so it cannot escape this async void
                // handler.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "tableLayoutPanel2_CellPaint"); } catch (Exception) { }
            }
        }

        private async void cbShowManager_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // If the stored value already matches, returning early avoids an unneeded Save.
                if (UserSettings.Instance.OpenAlgoManagerOnCreate == cbShowManager.Checked)
                {
                    return;
                }

                UserSettings.Instance.OpenAlgoManagerOnCreate = cbShowManager.Checked;
                UserSettings.Instance.Save();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "cbShowManager_CheckedChanged"); } catch (Exception) { }
            }
        }

        #endregion
    }
}
