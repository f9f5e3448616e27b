/*
 * Lets the user change one position's margin mode, leverage and isolated margin amount through the
 * exchange object, and shows why each change may not apply. The caller must pass the instrument,
 * exchange and position through UpdateInformation(ai, swExchange, swPosition) before the form
 * loads, because Load and every refresh read them. Load subscribes to the exchange's
 * AccountInstrumentsUpdated event and FormClosing unsubscribes. Each raise re-reads the stored
 * objects into the labels, radio buttons and leverage box. The Submit handlers only await the
 * exchange call, so the display changes only when that event fires again.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;

namespace PortfolioManager.Forms.Testing
{
    public partial class frmAdjustPositionLevelMML : Form
    {
        private Logger _logger;
        private AccountInstrument _accountInstrument;
        private SWExchangeBase _swExchange;
        private SWPosition _swPosition;

        /// <summary>
        /// Only a checked Cross button gives Cross; anything else, including neither button being
        /// checked, gives Isolated.
        /// </summary>
        private MarginMode _marginMode 
        { 
            get
            {
                return (radioButtonCross.Checked) ? MarginMode.Cross : MarginMode.Isolated;
            } 
        }

        public frmAdjustPositionLevelMML()
        {
            InitializeComponent();

            // Captured once and used by the three click handlers; the other handlers fetch the
            // logger again through null-conditional access.
            _logger = Loggers.Instance.LoggerSync;
        }

        /// <summary>
        /// Stores the references that every later refresh and button handler reads, then refreshes
        /// the display at once.
        /// </summary>
        public void UpdateInformation(AccountInstrument ai, SWExchangeBase swExchange, SWPosition swPosition)
        {
            _accountInstrument = ai;
            _swExchange = swExchange;
            _swPosition = swPosition;

            UpdateInformation();
        }

        private void frmAdjustMarginModeLeverage_Load(object sender, EventArgs e)
        {
            try
            {
                // Paired with the removal in FormClosing; while subscribed, the exchange holds a
                // delegate to this form and keeps raising refreshes into it.
                _swExchange.AccountInstrumentsUpdated += _swExchange_AccountInstrumentsUpdated;

                // Set only here at load, so later refreshes never change this label.
                lblIsolatedMarginCurrency.Text = _swPosition.SettlementCurrency;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAdjustMarginModeLeverage_Load");
            }
        }

        private void _swExchange_AccountInstrumentsUpdated(object sender, EventArgs e)
        {
            try
            {
                // The refresh methods check InvokeRequired, so this handler works whichever thread
                // raises the event.
                UpdateInformation();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "_swExchange_AccountInstrumentsUpdated");
            }
        }

        public void UpdateInformation()
        {
            // Each step catches and logs its own exceptions, so a failure in one still lets the
            // others run.
            UpdateUserMessages();
            UpdateRadioButtons();
            UpdateLeverageTextBox();
        }

        private void UpdateLeverageTextBox()
        {
            try
            {
                // A local function lets the same code run either directly or through Invoke.
                void action()
                {
                    if(_swPosition.Leverage.HasValue)
                    {
                        // Rounds to two decimals, e.g. 12.3456 shows as "12.35"; the text is
                        // formatted in the current culture.
                        textBoxLeverage.Text = Math.Round(_swPosition.Leverage.Value, 2).ToString();
                    }
                    else
                    {
                        textBoxLeverage.Text = "";
                    }
                }

                // All controls belong to this form, so checking one label is enough; Invoke blocks
                // until the UI thread has run the action.
                if (lblMarginModeInfo.InvokeRequired)
                {
                    Invoke((Action)action);
                }
                else
                {
                    action();
                }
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
                void action()
                {
                    // A margin mode other than these two leaves both buttons as they were.
                    switch (_swPosition.MarginMode)
                    {
                        case MarginMode.Cross: radioButtonCross.Checked = true; break;
                        case MarginMode.Isolated: radioButtonIsolated.Checked = true; break;
                    }
                }

                if (lblMarginModeInfo.InvokeRequired)
                {
                    Invoke((Action)action);
                }
                else
                {
                    action();
                }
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
                Action action1 = () =>
                {
                    // Clearing the text first means that, once no condition holds, the label goes
                    // blank; only the first matching message is shown.
                    lblMarginModeInfo.Text = "";
                    lblMarginModeInfo.ForeColor = Color.Red;
                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.None)
                    {
                        lblMarginModeInfo.Text = "Margin mode is not adjustable on this position.";
                        return;
                    }
                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.AccountInstrument)
                    {
                        lblMarginModeInfo.Text = "Margin mode must be adjusted at account instrument level for this instrument.";
                        return;
                    }
                };

                Action action2 = () =>
                {
                    lblLeverageInfo.Text = "";
                    lblLeverageInfo.ForeColor = Color.Red;
                    // These checks use the account instrument's margin mode, while the
                    // isolated-margin message below uses the position's.
                    if (_accountInstrument.MarginMode == MarginMode.Cross && _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.None)
                    {
                        lblLeverageInfo.Text = "Cross-margin leverage is not adjustable on this instrument.";
                        return;
                    }
                    if (_accountInstrument.MarginMode == MarginMode.Isolated && _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.None)
                    {
                        lblLeverageInfo.Text = "Isolated-margin leverage is not adjustable on this instrument.";
                        return;
                    }
                };

                Action action3 = () =>
                {
                    lblIsolatedMarginInfo.Text = "";
                    lblIsolatedMarginInfo.ForeColor = Color.Red;
                    if (_swPosition.MarginMode == MarginMode.Cross)
                    {
                        lblIsolatedMarginInfo.Text = "Instrument must be in isolated margin mode in order to add/reduce position margin.";
                        return;
                    }
                };

                // If any of the three labels needs marshalling, all three actions go through
                // Invoke, in the same order as the direct path.
                if (lblMarginModeInfo.InvokeRequired || lblLeverageInfo.InvokeRequired || lblIsolatedMarginInfo.InvokeRequired)
                {
                    Invoke(action1);
                    Invoke(action2);
                    Invoke(action3);
                }
                else
                {
                    action1();
                    action2();
                    action3();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateUserMessages");
            }
        }

        private async void btnAdjustMarginMode_Click(object sender, EventArgs e)
        {
            try
            {
                // Sends whatever the radio buttons show, without consulting the adjustment-level
                // messages; failures from the awaited call are logged, not shown.
                await _swExchange.AdjustPositionMarginMode(_swPosition, this._marginMode);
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
                // Empty or unparseable text is ignored with no message. Parsing uses the current
                // culture, e.g. "10" becomes 10m, and no range check is made here.
                if(!String.IsNullOrEmpty(textBoxLeverage.Text) && decimal.TryParse(textBoxLeverage.Text, out decimal leverage))
                {
                    await _swExchange.AdjustPositionLeverage(_swPosition, leverage);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "btnAdjustLeverage_Click");
            }
        }

        private async void btnAdjustIsolatedMarginAmount_Click(object sender, EventArgs e)
        {
            try
            {
                // Same parsing rule as leverage; the parsed amount goes to TransferPositionMargin
                // with no sign or range check in this form.
                if (!String.IsNullOrEmpty(textBoxIsolatedMargin.Text) && decimal.TryParse(textBoxIsolatedMargin.Text, out decimal isolatedMargin))
                {
                    await _swExchange.TransferPositionMargin(_swPosition, isolatedMargin);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "btnAdjustIsolatedMarginAmount_Click");
            }
        }

        private void frmAdjustMarginModeLeverage_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Removes the subscription added in Load so the exchange stops calling into this
                // form after it closes.
                _swExchange.AccountInstrumentsUpdated -= _swExchange_AccountInstrumentsUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAdjustMarginModeLeverage_FormClosing");
            }
        }
    }
}
