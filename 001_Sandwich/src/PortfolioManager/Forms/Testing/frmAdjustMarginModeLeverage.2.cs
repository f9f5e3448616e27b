/*
 * Shows and changes one account instrument's margin mode and leverage through an exchange object.
 * The caller must pass the instrument and exchange to UpdateInformation(ai, swExchange) before the
 * form loads, because the Load handler subscribes to the exchange's AccountInstrumentsUpdated
 * event through _swExchange. Each refresh rewrites the two warning labels, the radio buttons and
 * the leverage text box from the instrument, and hops onto the UI thread when needed. The two
 * Submit buttons send the chosen mode or the typed leverage to the exchange, and the event
 * subscription is removed when the form closes.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PortfolioManager.Forms.Testing
{
    public partial class frmAdjustMarginModeLeverage : Form
    {
        private Logger _logger;
        /// <summary>
        /// Read from the radio buttons when Submit is clicked; any state other than Cross being
        /// checked, including neither button checked, gives IsolatedMargin.
        /// </summary>
        private MarginMode _marginMode => radioButtonCross.Checked == true ? MarginMode.CrossMargin
                                                                           : MarginMode.IsolatedMargin;
        private AccountInstrument _accountInstrument;
        private SWExchangeBase _swExchange;

        public frmAdjustMarginModeLeverage()
        {
            InitializeComponent();
            _logger = Loggers.Instance.LoggerSync;
        }

        /// <summary>
        /// Stores both references and refreshes at once; later exchange events re-read this same
        /// instrument reference rather than receiving a new one.
        /// </summary>
        public void UpdateInformation(AccountInstrument ai,
                                      SWExchangeBase swExchange)
        {
            _accountInstrument = ai;
            _swExchange = swExchange;

            UpdateInformation();
        }

        /// <summary>
        /// If UpdateInformation(ai, swExchange) has not run yet, _swExchange is null, the
        /// subscription throws, and the error is only logged, so the form never refreshes on
        /// exchange updates.
        /// </summary>
        private void frmAdjustMarginModeLeverage_Load(object sender, EventArgs e)
        {
            try
            {
                // init swExchange event handlers
                _swExchange.AccountInstrumentsUpdated += _swExchange_AccountInstrumentsUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAdjustMarginModeLeverage_Load");
            }
        }

        /// <summary>
        /// The event may arrive on a non-UI thread; each Update helper checks InvokeRequired
        /// itself, so this handler calls straight through.
        /// </summary>
        private void _swExchange_AccountInstrumentsUpdated(object sender, EventArgs e)
        {
            try
            {
                UpdateInformation();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "_swExchange_AccountInstrumentsUpdated");
            }
        }

        /// <summary>
        /// Each helper catches and logs its own exceptions, so a failure in one, such as a null
        /// _accountInstrument, does not stop the others from running.
        /// </summary>
        public void UpdateInformation()
        {
            UpdateUserMessages();
            UpdateRadioButtons();
            UpdateLeverageTextBox();
        }

        private void UpdateLeverageTextBox()
        {
            try
            {
                // Shows the leverage for the instrument's current mode rounded to two places, e.g.
                // 12.3456 becomes "12.35"; the box is cleared when that mode's leverage is null or
                // the mode is neither cross nor isolated.
                Action action = new(() =>
                {
                    if (_accountInstrument.MarginMode == MarginMode.CrossMargin
                        && _accountInstrument.CrossMarginLeverage != null)
                    {
                        textBoxLeverage.Text = Math.Round(_accountInstrument.CrossMarginLeverage.Value, 2).ToString();
                        return;
                    }
                    else if (_accountInstrument.MarginMode == MarginMode.IsolatedMargin
                        && _accountInstrument.IsolatedMarginLeverage != null)
                    {
                        textBoxLeverage.Text = Math.Round(_accountInstrument.IsolatedMarginLeverage.Value, 2).ToString();
                        return;
                    }

                    textBoxLeverage.Text = "";
                });

                // The label's InvokeRequired stands in for the whole form, since all controls are
                // created on the form's thread; base.Invoke is synchronous, so the calling thread
                // waits for the UI update.
                if (lblMarginModeInfo.InvokeRequired == true)
                    base.Invoke(action);
                else
                    action.Invoke();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateLeverageTextBox");
            }
        }

        private void UpdateRadioButtons()
        {
            try
            {
                Action action = new(() =>
                {
                    // Both radio buttons share groupBox1, so checking one unchecks the other; any
                    // other mode leaves the current selection unchanged.
                    switch (_accountInstrument.MarginMode)
                    {
                        case MarginMode.CrossMargin:
                            radioButtonCross.Checked = true;
                            break;
                        case MarginMode.IsolatedMargin:
                            radioButtonIsolated.Checked = true;
                            break;
                    }
                });

                if (lblMarginModeInfo.InvokeRequired == true)
                    base.Invoke(action);
                else
                    action.Invoke();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateRadioButtons");
            }
        }

        private void UpdateUserMessages()
        {
            try
            {
                #region marginmode lbl

                // Clears the text and sets red on every refresh so a stale message disappears; any
                // adjustment level other than the two checked leaves the label empty.
                Action action_mm = new(() =>
                {
                    lblMarginModeInfo.Text = "";
                    lblMarginModeInfo.ForeColor = Color.Red;

                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.CannotBeAdjusted)
                    {
                        lblMarginModeInfo.Text = "Margin mode is not adjustable on this instrument.";
                        return;
                    }

                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.AdjustableAtPositionOnly)
                        lblMarginModeInfo.Text = "Margin mode must be adjusted at position level for this instrument.";
                });

                #endregion

                #region leverage lbl

                // The checks run in priority order and the first match returns, so only one
                // message shows; for example, a spot instrument shows only the spot message, and
                // the ByBit cross-margin warning appears only when leverage is otherwise
                // adjustable.
                Action action_leverage = new(() =>
                {
                    lblLeverageInfo.Text = "";
                    lblLeverageInfo.ForeColor = Color.Red;

                    if (_accountInstrument.InstrumentKind == InstrumentKind.Spot)
                    {
                        lblLeverageInfo.Text = "Leverage is not adjustable on spot instruments.";
                        return;
                    }

                    if (_accountInstrument.MarginMode == MarginMode.CrossMargin
                        && _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.CannotBeAdjusted)
                    {
                        lblLeverageInfo.Text = "Cross-margin leverage is not adjustable on this instrument.";
                        return;
                    }

                    if (_accountInstrument.MarginMode == MarginMode.IsolatedMargin
                        && _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.CannotBeAdjusted)
                    {
                        lblLeverageInfo.Text = "Isolated-margin leverage is not adjustable on this instrument.";
                        return;
                    }

                    if (_accountInstrument.MarginMode == MarginMode.CrossMargin
                        && _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.AdjustableAtPositionOnly)
                    {
                        lblLeverageInfo.Text = "Cross-margin leverage is only adjustable at position level on this instrument.";
                        return;
                    }

                    if (_accountInstrument.MarginMode == MarginMode.IsolatedMargin
                        && _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.AdjustableAtPositionOnly)
                    {
                        lblLeverageInfo.Text = "Isolated-margin leverage is only adjustable at position level on this instrument.";
                        return;
                    }

                    if (_accountInstrument.MarginMode == MarginMode.CrossMargin
                        && _accountInstrument.ExchangeName == MITEVEX.WebService.Models.ExchangeName.ByBit
                        && _accountInstrument.ExchangeInstrumentKind != MITEVEX.WebService.Models.ExchangeInstrumentKind.Option)
                    {
                        lblLeverageInfo.Text = "Changing leverage in cross-margin mode on ByBit will change your isolated-margin leverage for this instrument.";
                        return;
                    }
                });

                #endregion

                // If either label needs marshalling, both actions go through two separate
                // synchronous Invoke calls, margin mode first.
                if (lblMarginModeInfo.InvokeRequired == true || lblLeverageInfo.InvokeRequired == true)
                {
                    base.Invoke(action_mm);
                    base.Invoke(action_leverage);
                }
                else
                {
                    action_mm.Invoke();
                    action_leverage.Invoke();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateUserMessages");
            }
        }

        /// <summary>
        /// async void, so exceptions from the awaited call must be caught here or they would escape
        /// the handler; the form is not refreshed here and only updates if the exchange raises
        /// AccountInstrumentsUpdated.
        /// </summary>
        private async void btnAdjustMarginMode_Click(object sender, EventArgs e)
        {
            try
            {
                await _swExchange.AdjustInstrumentMarginMode(_accountInstrument, _marginMode);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "btnAdjustMarginMode_Click");
            }
        }

        private async void btnAdjustLeverage_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty text does nothing, and text that decimal.TryParse rejects under the
                // current culture, e.g. "10x", also returns without a message; no range check is
                // made, so zero or negative values reach the exchange.
                if (string.IsNullOrEmpty(textBoxLeverage.Text) == true)
                    return;

                if (decimal.TryParse(textBoxLeverage.Text, out decimal leverage) == true)
                {
                    await _swExchange.AdjustInstrumentLeverage(_accountInstrument, leverage);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "btnAdjustLeverage_Click");
            }
        }

        /// <summary>
        /// Detaches the handler so the exchange does not keep calling into a closed form; a null
        /// _swExchange throws here and is only logged.
        /// </summary>
        private void frmAdjustMarginModeLeverage_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                _swExchange.AccountInstrumentsUpdated -= _swExchange_AccountInstrumentsUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAdjustMarginModeLeverage_FormClosing");
            }
        }
    }
}
