/*
 * Provides a testing form for changing one position's margin mode, leverage and isolated margin
 * amount through an ISWExchange. A caller first hands over the account instrument, exchange and
 * position with UpdateInformation(ai, swExchange, swPosition); Load then subscribes to
 * account-instrument notifications, and each notification re-renders the warnings, radio buttons
 * and leverage box from the stored references. The three Submit buttons send requests keyed by the
 * position's Id, and FormClosing removes the subscription. Every handler catches its exceptions
 * and logs them through the UI logger.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace PortfolioManager.Forms.Testing;

public partial class frmAdjustPositionLevelMML : Form
{
    /// <summary>
    /// Logger taken from the service provider in the constructor and used by the button handlers.
    /// </summary>
    private ILogger _logger;
    /// <summary>
    /// These three references are null until UpdateInformation(ai, swExchange, swPosition) runs;
    /// Load dereferences the exchange and position, so that call must come before the form is
    /// shown, or the resulting exception is only logged.
    /// </summary>
    private IAccountInstrument _accountInstrument;
    private ISWExchange _swExchange;
    private SWPositionDTO _swPosition;

    /// <summary>
    /// Selection to submit: when neither radio button is checked this yields Isolated.
    /// </summary>
    private MarginMode _marginMode =>
        radioButtonCross.Checked ? MarginMode.Cross : MarginMode.Isolated;

    public frmAdjustPositionLevelMML()
    {
        InitializeComponent();

        _logger = WinFormsServiceProvider.Logger;
    }

    public async Task UpdateInformation(IAccountInstrument ai, ISWExchange swExchange, SWPositionDTO swPosition)
    {
        _accountInstrument = ai;
        _swExchange = swExchange;
        _swPosition = swPosition;

        await UpdateInformation();
    }

    private async void frmAdjustMarginModeLeverage_Load(object sender, EventArgs e)
    {
        try
        {
            // The same handler delegate is passed at FormClosing to unsubscribe, so both calls
            // must reference this method.
            await _swExchange.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.Subscribe, _swExchange_AccountInstrumentsUpdated, false);

            lblIsolatedMarginCurrency.Text = _swPosition.SettlementCurrency;
        }
        catch (Exception ex)
        {
            // The handler is async void, so nothing awaits it; the inner catch keeps a failure in
            // the logger itself from escaping.
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(frmAdjustMarginModeLeverage_Load)}");
            }
            catch (Exception) { }
        }
    }

    /// <summary>
    /// Ignores the notification's contents and redraws from the stored account instrument and
    /// position.
    /// </summary>
    private async Task _swExchange_AccountInstrumentsUpdated(AccountInstrumentsNotification aiNotification)
    {
        try
        {
            await UpdateInformation();
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(_swExchange_AccountInstrumentsUpdated)}");
        }
    }

    /// <summary>
    /// Refreshes warnings first, then the radio buttons, then the leverage box; each step logs its
    /// own failure, so a later step still runs if an earlier one fails.
    /// </summary>
    public async Task UpdateInformation()
    {
        await UpdateUserMessages();
        await UpdateRadioButtons();
        await UpdateLeverageTextBox();
    }

    private async Task UpdateLeverageTextBox()
    {
        try
        {
            Action action = () =>
            {
                if (_swPosition.Leverage.HasValue)
                {
                    // Shows two decimals, e.g. 12.3456 becomes 12.35; ToString uses the current
                    // culture, matching decimal.TryParse in the Submit handler.
                    textBoxLeverage.Text = Math.Round(_swPosition.Leverage.Value, 2).ToString();
                }
                else
                {
                    textBoxLeverage.Text = "";
                }
            };

            // All controls belong to the form's thread, so one label's InvokeRequired decides
            // whether to marshal; Invoke blocks until the UI thread has run the action.
            if (lblMarginModeInfo.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(UpdateLeverageTextBox)}");
        }
    }

    private async Task UpdateRadioButtons()
    {
        try
        {
            Action action = () =>
            {
                switch (_swPosition.MarginMode)
                {
                    case MarginMode.Cross:
                        {
                            radioButtonCross.Checked = true;
                            break;
                        }
                    case MarginMode.Isolated:
                        {
                            radioButtonIsolated.Checked = true;
                            break;
                        }
                    // An unknown mode leaves the previous radio selection unchanged.
                    default:
                        break;
                }
            };

            if (lblMarginModeInfo.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(UpdateRadioButtons)}");
        }
    }

    private async Task UpdateUserMessages()
    {
        try
        {
            Action action1 = () =>
            {
                // Each label is cleared and set red before the checks, so a stale warning
                // disappears when no rule applies.
                lblMarginModeInfo.Text = "";
                lblMarginModeInfo.ForeColor = System.Drawing.Color.Red;
                if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.None)
                {
                    lblMarginModeInfo.Text = "Margin mode is not adjustable on this position.";
                    return;
                }
                // Not followed by a return because it is the last check in this action.
                if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.AccountInstrument)
                {
                    lblMarginModeInfo.Text =
                        "Margin mode must be adjusted at account instrument level for this instrument.";
                }
            };

            Action action2 = () =>
            {
                lblLeverageInfo.Text = "";
                lblLeverageInfo.ForeColor = System.Drawing.Color.Red;

                // Leverage warnings depend on the account instrument's margin mode, not the
                // position's.
                if (_accountInstrument.MarginMode == MarginMode.Cross &&
                    _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.None)
                {
                    lblLeverageInfo.Text = "Cross-margin leverage is not adjustable on this instrument.";
                    return;
                }

                if (_accountInstrument.MarginMode == MarginMode.Isolated &&
                    _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.None)
                {
                    lblLeverageInfo.Text = "Isolated-margin leverage is not adjustable on this instrument.";
                }
            };

            Action action3 = () =>
            {
                lblIsolatedMarginInfo.Text = "";
                lblIsolatedMarginInfo.ForeColor = System.Drawing.Color.Red;

                // Unlike the leverage check, this uses the position's own margin mode.
                if (_swPosition.MarginMode == MarginMode.Cross)
                {
                    lblIsolatedMarginInfo.Text = "Instrument must be in isolated margin mode in order to add/reduce position margin.";
                }
            };

            // If any label needs marshaling, all three actions run through separate synchronous
            // Invoke calls in the same order as the direct path.
            if (lblMarginModeInfo.InvokeRequired || lblLeverageInfo.InvokeRequired || lblIsolatedMarginInfo.InvokeRequired)
            {
                this.Invoke(action1);
                this.Invoke(action2);
                this.Invoke(action3);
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
            await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(UpdateUserMessages)}");
        }
    }

    private async void btnAdjustMarginMode_Click(object sender, EventArgs e)
    {
        try
        {
            // Sends whichever radio button is checked; the form is not updated from the result
            // here, only through a later notification.
            await _swExchange.AdjustPositionMarginMode(_swPosition.Id, _marginMode);
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error_UI(ex, $"{nameof(btnAdjustMarginMode_Click)}");
            }
            catch (Exception) { }
        }
    }

    private async void btnAdjustLeverage_Click(object sender, EventArgs e)
    {
        try
        {
            // Empty or unparsable text, e.g. "abc", sends nothing and shows no message.
            if (!string.IsNullOrEmpty(textBoxLeverage.Text) && decimal.TryParse(textBoxLeverage.Text, out decimal leverage))
            {
                await _swExchange.AdjustPositionLeverage(_swPosition.Id, leverage);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error_UI(ex, $"{nameof(btnAdjustLeverage_Click)}");
            }
            catch (Exception) { }
        }
    }

    private async void btnAdjustIsolatedMarginAmount_Click(object sender, EventArgs e)
    {
        try
        {
            // The parsed amount is passed unchanged to TransferPositionMargin, so its sign is not
            // checked here.
            if (!string.IsNullOrEmpty(textBoxIsolatedMargin.Text) && decimal.TryParse(textBoxIsolatedMargin.Text, out decimal isolatedMargin))
            {
                await _swExchange.TransferPositionMargin(_swPosition.Id, isolatedMargin);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error_UI(ex, $"{nameof(btnAdjustIsolatedMarginAmount_Click)}");
            }
            catch (Exception) { }
        }
    }

    private async void frmAdjustMarginModeLeverage_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // The returned task is discarded, so an unsubscribe failure after it starts is not
            // caught by this try block.
            _ = _swExchange.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.UnSubscribe, _swExchange_AccountInstrumentsUpdated, false);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, $"{nameof(frmAdjustMarginModeLeverage_FormClosing)}");
            }
            catch (Exception) { }
        }
    }
}
