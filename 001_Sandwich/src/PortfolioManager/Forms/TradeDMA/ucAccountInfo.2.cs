/*
 * Shows the available balance, margin mode and leverage for the selected account and instrument,
 * and raises an event when a balance link is clicked. Callers pass selections in through
 * SelectNewInstrument and SelectNewAccount. Each stores its selection, then refreshes the margin
 * labels and awaits a balance refresh. All label updates are marshalled onto the control's thread
 * with Invoke when needed. The balance refresh fetches asynchronously and drops the result if
 * either selection changed meanwhile. Formatted balances are kept in the labels' Tag as
 * BalanceHelper objects, and the click handler reads them back from there.
 */
using log4net;
using Sandwich.Models;
using Sandwich.UserControls;
using Sandwich.Forms;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.LeverageAndMargin;
using Sandwich.Helpers;
using Sandwich.Models;
using Sandwich.WebService.Models;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Trading;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.Fills;
using MITEVEX.Models.RiskManagement;
using MITEVEX.WebService.Models;
using MITEVEX.WebService.Models.Fills;
using MITEVEX.WebService.Models.RiskManagement;
using MITEVEX.WebService.Models.Trading;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucAccountInfo : UserControl, IDMASelection
    {
        /// <summary>
        /// Both start null, and the margin and balance refreshes read them on every call;
        /// SetMarginAndLeverageLabels treats a null instrument as "show nothing".
        /// </summary>
        SandwichManager_Account? _selectedAccount = null;
        SWInstrument_Display? _selectedInstrument = null;

        public ucAccountInfo()
        {
            InitializeComponent();
            // Overrides the designer's Left docking, so the second balance label fills its panel
            // at run time.
            lblAvailableBalance_Value2.Dock = DockStyle.Fill;

            this.SetTheme();
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Detaching on Disposed stops later theme changes from reaching a control that no
            // longer exists.
            this.Disposed += (s, e) => Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            // Both selections are still null here, so these calls only put the labels into their
            // empty "-" state; the balance call returns before any await, so not awaiting it loses
            // nothing.
            if (!this.DesignMode)
            {
                DisplayAvailableBalance();
                SetMarginAndLeverageLabels();
            }
        }

        public void SetTheme()
        {
            this.BackColor = Theming.ThemeColors.WB_BackColor;
            this.SetLabelColor(this.Controls);
            Theming.ThemeIcons.SetColours(this.Controls, false);


        }

        /// <summary>
        /// Walks the control tree depth first, children before their parent. A LinkLabel is also a
        /// Label, so it gets the plain text colour and then its link colours.
        /// </summary>
        private void SetLabelColor(Control.ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl.Controls.Count > 0)
                    this.SetLabelColor(ctrl.Controls); //Get controls inside a control (ex. GroupBox has text box "child" controls) - recursion

                Label? l = ctrl as Label;
                if (l != null) //Change label color for all labels
                    l.ForeColor = Theming.ThemeColors.PlainTextGray;

                LinkLabel? ll = ctrl as LinkLabel;
                if (ll != null) //Change label color for all labels
                {
                    ll.LinkColor = Theming.ThemeColors.LBL_ActiveLinkColor;
                    ll.DisabledLinkColor = Theming.ThemeColors.PlainTextGray;
                }
            }

        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                this.SetTheme();
            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "ThemeColors_ThemeChanged");
                return;
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the colour set by
        /// SetTheme is not written into designer code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// Returns early for the very same object, or for an equal instrument whose margin mode
        /// needs no update. An equal but separate instance that does need a margin update still
        /// falls through and refreshes everything.
        /// </summary>
        public async Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
        {
            if (object.ReferenceEquals(_selectedInstrument, selectedInstrument))
                return;

            if (_selectedInstrument != null && _selectedInstrument.Equals(selectedInstrument) && !_selectedInstrument.MarginModeUpdateRequired(selectedInstrument))
                return;


            _selectedInstrument = selectedInstrument;

            Action action11 = () =>
            {
                // Component instruments hide every margin and leverage label and show the second
                // balance label, which sits in the same panel as the margin mode value. Other
                // instruments, and a null instrument, get the reverse.
                bool isComponent = selectedInstrument != null && selectedInstrument.InstrumentKindSW == InstrumentKindSW.Component;

                lblMarginInfo.Visible = !isComponent;
                lblMarginMode.Visible = !isComponent;
                lblLeverage.Visible = !isComponent;
                lblLeverage_Value.Visible = !isComponent;
                lblMarginMode_Value.Visible = !isComponent;

                lblAvailableBalance_Value2.Visible = isComponent;


                return;
            };

            if (this.InvokeRequired)
                this.Invoke(action11);
            else
                action11();

            // Must run after the field assignment above, because both refreshes read
            // _selectedInstrument rather than the parameter.
            SetMarginAndLeverageLabels();

            await DisplayAvailableBalance();

        }

        public async Task SelectNewAccount(SandwichManager_Account? account, ExchangeName? exchangeName)
        {
            try
            {
                // Only a reference check, so passing the same account object again does no refresh
                // even if its data changed.
                if (object.ReferenceEquals(_selectedAccount, account))
                    return;
                _selectedAccount = account;

                SetMarginAndLeverageLabels();

                await DisplayAvailableBalance();
            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "SelectNewAccount");
                return;
            }
        }

        /// <summary>
        /// Public and callable from any thread; the work runs inside the Invoke'd action.
        /// </summary>
        public void SetMarginAndLeverageLabels()
        {
            try
            {
                if ((this.Disposing) || this.IsDisposed)
                    return;

                Action action = () =>
                {
                    // With no instrument, the info icon is hidden and both links are disabled with
                    // "-".
                    if (_selectedInstrument == null)
                    {
                        lblMarginInfo.Visible = false;

                        ResetLinkLabels(lblMarginMode_Value);
                        ResetLinkLabels(lblLeverage_Value);

                        return;
                    }

                    #region Margin Mode

                    // An Unknown mode shows "-" and disables the link, so the adjust dialog cannot
                    // be opened from it.
                    if (_selectedInstrument.MarginMode == MarginMode.Unknown)
                    {
                        ResetLinkLabels(lblMarginMode_Value);
                    }
                    else
                    {
                        lblMarginMode_Value.Text = _selectedInstrument.MarginMode.ToString();
                        lblMarginMode_Value.LinkBehavior = LinkBehavior.AlwaysUnderline;
                        lblMarginMode_Value.Enabled = true;
                    }

                    #endregion

                    #region Leverage

                    // Shows only the leverage for the current mode, in N2 format. For example,
                    // Cross with CrossMarginLeverage 10 shows "x10.00". A mode whose leverage
                    // value is null falls to the reset branch.
                    if (_selectedInstrument.MarginMode == MarginMode.Cross && _selectedInstrument.CrossMarginLeverage != null)
                    {
                        lblLeverage_Value.Text = "x" + _selectedInstrument.CrossMarginLeverage.Value.ToString("N2");
                        lblLeverage_Value.LinkBehavior = LinkBehavior.AlwaysUnderline;
                        lblLeverage_Value.Enabled = true;
                    }
                    else if (_selectedInstrument.MarginMode == MarginMode.Isolated && _selectedInstrument.IsolatedMarginLeverage != null)
                    {
                        lblLeverage_Value.Text = "x" + _selectedInstrument.IsolatedMarginLeverage.Value.ToString("N2");
                        lblLeverage_Value.LinkBehavior = LinkBehavior.AlwaysUnderline;
                        lblLeverage_Value.Enabled = true;
                    }
                    else
                        ResetLinkLabels(lblLeverage_Value);

                    #endregion

                    return;
                };

                if (this.InvokeRequired || this.InvokeRequired)
                    this.Invoke(action);
                else
                    action();
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "SetMarginAndLeverageLabels");
                return;
            }
        }

        /// <summary>
        /// Puts a link label into its empty state: text "-", no underline, and disabled so it
        /// cannot be clicked.
        /// </summary>
        private void ResetLinkLabels(LinkLabel lbl)
        {
            lbl.Text = "-";
            lbl.LinkBehavior = LinkBehavior.NeverUnderline;
            lbl.Enabled = false;
        }

        /// <summary>
        /// Looks up a helper by the instrument's exchange and passes its FilePath and HeadingText
        /// to swMessageBox in a 1000 by 1000 window.
        /// </summary>
        private void lblMarginInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument == null)
                    return;


                LeverageMarginHelper helper = LeverageMarginHelper.GetHelper(_selectedInstrument.ExchangeName);

                swMessageBox.Show(helper.FilePath, helper.HeadingText, MessageBoxButtons.OK, new Size(1000, 1000));

            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "lblMarginInfo_Click");
                return;
            }

        }

        /// <summary>
        /// Shared by the margin mode and leverage links. It needs both selections and opens the
        /// adjust dialog modally; the using block disposes the dialog after it closes. The labels
        /// here are not refreshed after the dialog.
        /// </summary>
        private void lblLeverageMargin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (_selectedAccount == null)
                {
                    swMessageBox.Show("An account selection is required", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (_selectedInstrument == null)
                {
                    swMessageBox.Show("An instrument selection is required", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                using (frmAdjustLeverageMargin frm = new frmAdjustLeverageMargin(_selectedInstrument, _selectedAccount.SWExchange))
                    frm.ShowDialog();
            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "lblLeverageMargin_LinkClicked");
                return;
            }
        }

        /// <summary>
        /// Last drawn amounts and symbol. MinusOne marks the cache as cleared, so action1 resetting
        /// them makes the next fetched balance redraw.
        /// </summary>
        private string _balCacheSymbolSW = "";
        private decimal _balCacheBal1 = decimal.MinusOne;
        private decimal _balCacheBal2 = decimal.MinusOne;
        public async Task DisplayAvailableBalance()
        {
            if ((this.Disposing) || this.IsDisposed)
                return;

            // Clears both balance labels and the cache. It is used whenever no balance can be
            // shown.
            Action action1 = () =>
            {
                ResetLinkLabels(lblAvailableBalance_Value1);
                lblAvailableBalance_Value2.Text = "";

                _balCacheBal1 = decimal.MinusOne;
                _balCacheBal2 = decimal.MinusOne;
                return;
            };

            if (_selectedAccount == null || _selectedAccount.SWExchange == null || _selectedInstrument == null)
            {
                if (this.InvokeRequired)
                    this.Invoke(action1);
                else
                    action1();

                return;
            }

            // An account on a different exchange from the instrument has no balance for it, so the
            // labels are cleared instead of fetched.
            if (_selectedAccount.ExchangeName != _selectedInstrument.ExchangeName)
            {
                if (this.InvokeRequired)
                    this.Invoke(action1);
                else
                    action1();

                return;
            }

            // The selections are captured before the await, so they can be compared afterwards
            // against the fields, which another call may have replaced.
            SandwichManager_Account requestAccount = _selectedAccount;
            SWInstrument_Display requestInstrument = _selectedInstrument;
            AvailableBalance balAvailable = await requestAccount.SWExchange.GetAvailableBalanceForTrading(requestInstrument.SymbolSW);
            // A selection changed during the fetch is left to the newer call.
            if (!object.ReferenceEquals(requestAccount, _selectedAccount) || !object.ReferenceEquals(requestInstrument, _selectedInstrument))
                return;
            // Skips the redraw when both amounts and the symbol match what was last drawn. The
            // cache is updated before the labels are written.
            if (balAvailable.AvailableBalance1 == _balCacheBal1 && balAvailable.AvailableBalance2 == _balCacheBal2 && _selectedInstrument.SymbolSW == _balCacheSymbolSW)
                return;
            _balCacheBal1 = balAvailable.AvailableBalance1;
            _balCacheBal2 = balAvailable.AvailableBalance2;
            _balCacheSymbolSW = _selectedInstrument.SymbolSW;


            BalanceHelper bal1 = new BalanceHelper();
            BalanceHelper bal2 = new BalanceHelper();

            // Formats the amount in the instrument's default quantity currency, rounded by the
            // step size helper. A nonzero amount whose rounded value is below MinQuantity shows "0
            // " plus the currency, with TradeableBalance 0 and a tooltip giving the raw amount. A
            // zero amount skips that branch and shows its rounded value with HasValue true.
            Func<decimal, BalanceHelper> calcBalance = (value) =>
            {
                BalanceHelper helper = new BalanceHelper();

                helper.Currency = _selectedInstrument.DefaultQuantityCurrency;


                decimal roundedTradeableValue = InstrumentHelper.RoundQuantityStepSizeDown(_selectedInstrument, value);
                // The decimal count of the rounded value is used as the N format precision for the
                // text.
                int dec1 = NumberUtils.GetDecimals(roundedTradeableValue);

                if (value != decimal.Zero && _selectedInstrument.MinQuantity != null && roundedTradeableValue < _selectedInstrument.MinQuantity.Value)
                {
                    helper.Text = "0 " + _selectedInstrument.DefaultQuantityCurrency;
                    helper.HasValue = false;
                    helper.TradeableBalance = decimal.Zero;
                    helper.ToolTip = $"{value} {_selectedInstrument.DefaultQuantityCurrency} < min order size";
                }
                else
                {
                    helper.Text = roundedTradeableValue.ToString($"N{dec1}") + " " + _selectedInstrument.DefaultQuantityCurrency;
                    helper.HasValue = true;
                    helper.ToolTip = "";
                    helper.TradeableBalance = roundedTradeableValue;
                }

                return helper;
            };

            // Formats an amount in any currency without step rounding, taking its precision from
            // RoundDecimalForDisplay. Only a zero amount with an empty currency gives empty text
            // and HasValue false.
            Func<decimal, string, BalanceHelper> calcBalance2 = (value, currency) =>
            {
                BalanceHelper helper = new BalanceHelper();
                helper.Currency = currency;

                int dec1 = NumberUtils.GetDecimals(NumberUtils.RoundDecimalForDisplay(value));

                if (value == decimal.Zero && String.IsNullOrEmpty(currency))
                {
                    helper.Text = "";
                    helper.HasValue = false;
                    helper.ToolTip = "";
                    helper.TradeableBalance = decimal.Zero;

                }
                else
                {
                    helper.Text = value.ToString($"N{dec1}") + " " + currency;
                    helper.HasValue = true;
                    helper.ToolTip = "";
                    helper.TradeableBalance = value;
                }


                return helper;
            };

            // Whichever balance is in the instrument's default quantity currency goes to the first
            // label with step rounding, and the other goes unrounded to the second. For example,
            // if only AvailableBalance2Currency matches, the two are swapped. If neither matches,
            // both are shown unrounded in their original order.
            if (balAvailable.AvailableBalance1Currency == _selectedInstrument.DefaultQuantityCurrency)
            {
                bal1 = calcBalance(balAvailable.AvailableBalance1);
                bal2 = calcBalance2(balAvailable.AvailableBalance2, balAvailable.AvailableBalance2Currency);
            }
            else if (balAvailable.AvailableBalance2Currency == _selectedInstrument.DefaultQuantityCurrency)
            {
                bal1 = calcBalance(balAvailable.AvailableBalance2);
                bal2 = calcBalance2(balAvailable.AvailableBalance1, balAvailable.AvailableBalance1Currency);
            }
            else
            {
                bal1 = calcBalance2(balAvailable.AvailableBalance1, balAvailable.AvailableBalance1Currency);
                bal2 = calcBalance2(balAvailable.AvailableBalance2, balAvailable.AvailableBalance2Currency);
            }


            // The first label's text is set only when it differs. Tag holds the BalanceHelper so a
            // click reports the formatted TradeableBalance, and the second label is clickable only
            // when it has a value.
            Action action = () =>
            {
                lblAvailableBalance_Value1.Enabled = true;
                lblAvailableBalance_Value1.LinkBehavior = LinkBehavior.AlwaysUnderline;

                if (lblAvailableBalance_Value1.Text != bal1.Text)
                {
                    lblAvailableBalance_Value1.Text = bal1.Text;
                }
                lblAvailableBalance_Value1.Tag = bal1;

                toolTip1.SetToolTip(lblAvailableBalance_Value1, bal1.ToolTip);

                lblAvailableBalance_Value2.Enabled = bal2.HasValue;
                lblAvailableBalance_Value2.Text = bal2.Text;
                lblAvailableBalance_Value2.LinkBehavior = LinkBehavior.AlwaysUnderline;
                lblAvailableBalance_Value2.Tag = bal2;

                return;
            };

            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Raised by a click on either balance label, with that label as sender and the amount and
        /// currency it reports.
        /// </summary>
        public event EventHandler<AvailableBalanceEventArgs>? AvailableBalance_Clicked;

        /// <summary>
        /// Display data for one balance label. TradeableBalance and Currency are what a click
        /// reports, and Text and ToolTip are what the label shows.
        /// </summary>
        private class BalanceHelper
        {
            public decimal TradeableBalance = 0m;
            public bool HasValue = false;
            public string Text = "";
            public string ToolTip = "";
            public string Currency = "";
        }

        /// <summary>
        /// Runs as async void, so every failure, including the fallback fetch, is caught and logged
        /// here.
        /// </summary>
        private async void lblAvailableBalance_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (_selectedAccount == null || _selectedAccount.SWExchange == null || _selectedInstrument == null)
                    return;

                LinkLabel? ctrl = sender as LinkLabel;
                if (ctrl == null)
                    return;

                decimal value1 = decimal.Zero;
                string curr1 = "";

                // Tag holds a BalanceHelper only after DisplayAvailableBalance has drawn a
                // balance, so before that the amount is fetched directly.
                var tag1 = ctrl.Tag as BalanceHelper;
                if (tag1 != null)
                {
                    value1 = tag1.TradeableBalance;
                    curr1 = tag1.Currency;
                }
                else
                {
                    // The fallback reports the raw, unrounded balance by label position, with no
                    // swapping by currency. Any other sender leaves zero and an empty currency.
                    var balAvailable = await _selectedAccount.SWExchange.GetAvailableBalanceForTrading(_selectedInstrument.SymbolSW);
                    if (object.ReferenceEquals(sender, lblAvailableBalance_Value1))
                    {
                        value1 = balAvailable.AvailableBalance1;
                        curr1 = balAvailable.AvailableBalance1Currency;
                    }
                    else if (object.ReferenceEquals(sender, lblAvailableBalance_Value2))
                    {
                        value1 = balAvailable.AvailableBalance2;
                        curr1 = balAvailable.AvailableBalance2Currency;
                    }
                }

                this.AvailableBalance_Clicked?.Invoke(sender, new AvailableBalanceEventArgs(value1, curr1));
            }
            catch (Exception ex1)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex1, "lblAvailableBalance_LinkClicked");
                return;
            }



        }
    }
}
