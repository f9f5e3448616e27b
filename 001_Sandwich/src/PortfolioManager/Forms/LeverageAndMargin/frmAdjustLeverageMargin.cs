/*
 * Shows a dialog for one account instrument where the user picks margin mode, position mode and
 * leverage, then sends the chosen changes to the exchange. The constructor loads the instrument
 * and fills the controls from its stored settings. After that, radio-button and text-box events
 * keep `_leverage`, the orange warning and the Accept button in line with what is selected. The
 * selected modes are never stored in fields; they are read from the radio buttons each time they
 * are needed. On Accept, only the settings that differ and are adjustable are sent: position mode
 * first, then margin mode, then leverage. Each result is shown as a toast.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.EngineModels.GeneralFeedback;

namespace Sandwich.PortfolioManager.Forms.LeverageAndMargin
{
    public partial class frmAdjustLeverageMargin : Form
    {
        /// <summary>
        /// Instrument being edited; all handlers return early while it is null, which is the case
        /// when the parameterless constructor is used.
        /// </summary>
        private IAccountInstrument _accountInstrument;
        private ISWExchange _swExchange;
        /// <summary>
        /// Leverage currently typed in the numeric control, or null when the box is empty or the
        /// selected margin mode has no stored leverage; it is compared against the instrument's
        /// stored leverage to decide whether Accept is allowed.
        /// </summary>
        private decimal? _leverage;

        /// <summary>
        /// Any state other than Cross being checked reads as Isolated, including when neither
        /// margin radio button is checked.
        /// </summary>
        private MarginMode _marginMode
        {
            get
            {
                if (rbtnCross.Checked)
                    return MarginMode.Cross;

                return MarginMode.Isolated;
            }
        }

        /// <summary>
        /// Hedge and One-Way sit directly in panel1, while Cross and Isolated sit in pnlRbtns, so
        /// the two pairs act as separate radio groups.
        /// </summary>
        private PositionMode _positionMode
        {
            get
            {
                if (rbtnHedge.Checked)
                    return PositionMode.Hedge;

                return PositionMode.Oneway;
            }
        }

        public frmAdjustLeverageMargin()
        {
            InitializeComponent();
            SetThemeColors();
        }

        /// <summary>
        /// Prefers the exchange's full record for the symbol; the DTO that was passed in is used
        /// only when the lookup fails.
        /// </summary>
        public frmAdjustLeverageMargin(MITEVEX.Models.DTO.Private.AccountInstrumentDTO accountInstrument, ISWExchange swExchange) : this()
        {
            if (swExchange.TryGetAccountInstrument(accountInstrument.SymbolSW, out var fullAccountInstrument))
            {
                _accountInstrument = fullAccountInstrument;
            }
            else
                _accountInstrument = accountInstrument;

            _swExchange = swExchange;

            swToggle1.Visible = false;
            // The returned task is not awaited, so this call runs in step with the constructor up
            // to its first await that yields.
            SetupLeverageAndMarginInfo();
        }

        private async Task SetupLeverageAndMarginInfo()
        {
            // The warning is evaluated before the radio buttons are set, so it reflects the
            // designer defaults; the CheckedChanged handlers re-run it once SetupRadioButtons
            // checks a button.
            SetInfoLabels();
            SetupRadioButtons();
            // Uses the stored margin mode rather than `_marginMode`, so the leverage box matches
            // the instrument even when its mode is neither Cross nor Isolated and no radio button
            // gets checked.
            await UpdateLeverageTextBox(_accountInstrument.MarginMode);
        }
        private void SetThemeColors()
        {
            this.BackColor = Theming.ThemeColors.FRM_BackColor;
            panel1.BackColor = Theming.ThemeColors.FRM_BackColor;
            panel2.BackColor = Theming.ThemeColors.FRM_BackColor_DMA;

            this.numericValueControl1.PaddingFillColour = Theming.ThemeColors.NVC_PaddingFillColor;
            this.numericValueControl1.BackColor = Theming.ThemeColors.NVC_BackColor;
            this.numericValueControl1.ForeColor = Theming.ThemeColors.NVC_NumbrColor;

            Theming.ThemeIcons.SetColours(Controls, false);
        }

        /// <summary>
        /// Fills the leverage box from the stored leverage for the given margin mode. It enables or
        /// disables editing according to that mode's adjustment level. The work is marshalled onto
        /// the UI thread with Invoke when called from another thread.
        /// </summary>
        private async Task UpdateLeverageTextBox(MarginMode mode)
        {
            try
            {
                Action action = () =>
                {
                    if (_accountInstrument == null)
                        return;

                    if (mode == MarginMode.Cross)
                    {
                        //cross
                        if (_accountInstrument.CrossMarginLeverage != null)
                        {
                            // The increment is set before the value so the spinner steps match the
                            // precision of the stored leverage.
                            numericValueControl1.IncrementSize = GetRoundedIncrement(_accountInstrument.CrossMarginLeverage.Value);
                            numericValueControl1.Value = _accountInstrument.CrossMarginLeverage.Value;
                        }
                        else
                        {
                            numericValueControl1.Value = 0;
                            // With no stored leverage the box is emptied and `_leverage` cleared,
                            // so Accept cannot send a leverage change until the user types one.
                            numericValueControl1.ClearTextBox();
                            _leverage = null;
                        }

                        EnableChangeLeverage(_accountInstrument.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.None);
                    }
                    else
                    {
                        //isolated
                        if (_accountInstrument.IsolatedMarginLeverage != null)
                        {
                            numericValueControl1.IncrementSize = GetRoundedIncrement(_accountInstrument.IsolatedMarginLeverage.Value);
                            numericValueControl1.Value = _accountInstrument.IsolatedMarginLeverage.Value;
                        }
                        else
                        {
                            numericValueControl1.Value = 0;
                            numericValueControl1.ClearTextBox();
                            _leverage = null;
                        }

                        EnableChangeLeverage(_accountInstrument.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.None);
                    }
                };

                if (this.InvokeRequired)
                    this.Invoke(action);
                else
                    action();
               
            }
            catch (Exception ex)
            {
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Puts a floor of 0.01 on the step from NumberUtils; for example, an exact increment of
        /// 0.001 becomes 0.01, while 0.5 is kept.
        /// </summary>
        private decimal GetRoundedIncrement(decimal value)
        {
            var exact = NumberUtils.GetExactIncrement(value);
            if (exact < 0.01m)
                exact = 0.01m;

            return exact;
        }

        /// <summary>
        /// The preset buttons are switched together with the box because they write into it.
        /// </summary>
        private void EnableChangeLeverage(bool enable)
        {
            numericValueControl1.Enabled = enable;
            btn5x.Enabled = enable;
            btn10x.Enabled = enable;
            btn100x.Enabled = enable;
        }

        private void SetupRadioButtons()
        {
            Action action = () =>
            {
                if (_accountInstrument == null)
                    return;

                // A margin mode other than Cross or Isolated leaves both buttons unchecked, and
                // `_marginMode` then reads as Isolated.
                switch (_accountInstrument.MarginMode)
                {
                    case MarginMode.Cross:
                        // Checking a button here raises the CheckedChanged handlers, which reload
                        // the leverage box and recompute Accept.
                        rbtnCross.Checked = true;
                        break;
                    case MarginMode.Isolated:
                        rbtnIsolated.Checked = true;
                        break;
                    default:
                        break;
                }

                if (_accountInstrument.HedgeMode)
                    rbtnHedge.Checked = true;
                else
                    rbtnOneway.Checked = true;

                pnlRbtns.Enabled = _accountInstrument.MarginModeAdjustmentLevel != AdjustmentLevel.None;
                rbtnHedge.Enabled = _accountInstrument.CanAdjustHedgeMode;
                rbtnOneway.Enabled = _accountInstrument.CanAdjustHedgeMode;
            };

            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Shows the warning and makes the form taller only when the instrument kind has open
        /// positions or active orders and the selected position mode differs from the current one;
        /// otherwise the form goes back to 420 px with the warning hidden.
        /// </summary>
        private void SetInfoLabels()
        {
            Action action = () =>
            {
                if (_accountInstrument == null || _swExchange == null)
                    return;

                // Positions and orders are matched by ExchangeInstrumentKind, not by symbol, so
                // those on other symbols of the same kind also count; positions with zero quantity
                // are ignored.
                var positions = _swExchange.GetPositions()
                    .Where(x => x.ExchangeInstrumentKind == _accountInstrument?.ExchangeInstrumentKind
                                && Math.Abs(x.QuantityExchange) > 0)
                    .ToList();

                var orders = _swExchange.GetOrders()
                    .Where(x => x.IsActive && x.ExchangeInstrumentKind == _accountInstrument?.ExchangeInstrumentKind)
                    .ToList();

                if ((positions.Count > 0 || orders.Count > 0) &&
                     CanAndShouldChangePositionMode())
                {
                    Height = 450;
                    lblWarning.Visible = true;
                    lblWarning.ForeColor = Theming.ThemeColors.WarningOrange;
                }
                else
                {
                    Height = 420;
                    lblWarning.Visible = false;
                }
            };

            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// All three preset buttons share this handler; a sender that matches none of them sets the
        /// leverage to 1.
        /// </summary>
        private void btnXLeverage_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            var leverage = 1;

            if (button == btn5x)
                leverage = 5;
            else if (button == btn10x)
                leverage = 10;
            else if (button == btn100x)
                leverage = 100;

            // Setting the value updates the box; `_leverage` is refreshed through the text-changed
            // handler.
            numericValueControl1.Value = leverage;
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal form closes it.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Sends the selected changes to the exchange and reports each result as a toast. The
        /// dialog then closes with OK even when a request was rejected; exceptions are logged
        /// instead of closing the form.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                // All three flags are worked out from the UI state before the busy overlay appears
                // and before any request is sent.
                var changeMarginMode = CanAndShouldChangeMarginMode();
                var changeLeverage = CanAndShouldChangeLeverage();
                var changePositionMode = CanAndShouldChangePositionMode();

                var busy = new SupportTools.Utilities.ucBusy(this);
                try
                {
                    busy.Show();

                    var allFeedBack = new List<SWMarginAndLeverageFeedback>();
                    bool success = true;
                    SWPositionModeFeedback positionModeFeedback = null;

                    if (changePositionMode)
                        positionModeFeedback = await _swExchange.ChangePositionMode(_accountInstrument.SymbolSW,
                                                                                                _positionMode, true);

                    if (changeMarginMode && success)
                    {
                        var feedback = await _swExchange.AdjustAccountInstrumentMarginMode(_accountInstrument.SymbolSW, _marginMode);
                        allFeedBack.Add(feedback);
                        // If the margin-mode change fails, the leverage request is skipped. In
                        // that case exactly one rejection toast is shown for these two steps.
                        success &= feedback.Success;
                    }

                    // `CanAndShouldChangeLeverage` can return true for a null `_leverage` when a
                    // leverage is stored, so a null check is needed here as well.
                    if (changeLeverage && _leverage != null && success)
                    {
                        allFeedBack.Add(await _swExchange.AdjustAccountInstrumentLeverage(_accountInstrument.SymbolSW, _leverage.Value));
                    }

                    // The overlay is closed before the toasts are shown so they are not hidden
                    // behind it; the finally block disposes it on every path.
                    busy.Close();
                    foreach (var feedback in allFeedBack)
                    {
                        var type = feedback.Success
                            ? MITEVEX.Engine.UserInterface.ToastType.Confirmation
                            : MITEVEX.Engine.UserInterface.ToastType.Rejection;
                        var message = feedback.Success ? feedback.DisplayString : feedback.ErrorMessage;
                        Sandwich.Forms.ToastNotifications.ToastManager.Instance.ShowToast(message, type);
                    }

                    if (positionModeFeedback != null)
                    {
                        var type = positionModeFeedback.Success
                           ? MITEVEX.Engine.UserInterface.ToastType.Confirmation
                           : MITEVEX.Engine.UserInterface.ToastType.Rejection;
                        var message = positionModeFeedback.Success ? positionModeFeedback.DisplayString : positionModeFeedback.ErrorMessage;
                        Sandwich.Forms.ToastNotifications.ToastManager.Instance.ShowToast(message, type);
                    }

                    DialogResult = DialogResult.OK;
                }
                finally
                {
                    if (!busy.IsDisposed)
                        busy.Dispose();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        private bool CanAndShouldChangeMarginMode()
        {
            if (_accountInstrument == null)
                return false;

            if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.None)
                return false;

            if (_marginMode == _accountInstrument.MarginMode)
                return false;

            return true;
        }

        /// <summary>
        /// Compares the typed leverage with the stored leverage of the selected margin mode. For
        /// example, with Cross selected, a stored 10 and a typed 20, it returns true; it returns
        /// false if Cross leverage cannot be adjusted.
        /// </summary>
        private bool CanAndShouldChangeLeverage()
        {
            if (_accountInstrument == null)
                return false;

            if (_marginMode == MarginMode.Cross)
            {
                if (_accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.None ||
                    _accountInstrument.CrossMarginLeverage == _leverage)
                    return false;
            }

            if (_marginMode == MarginMode.Isolated)
            {
                if (_accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.None ||
                    _accountInstrument.IsolatedMarginLeverage == _leverage)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the selected position mode differs from the instrument's stored
        /// HedgeMode.
        /// </summary>
        private bool CanAndShouldChangePositionMode()
        {
            if (_accountInstrument == null)
                return false;

            //woudlnt be changing to hedge and already in hedge
            if (_positionMode == PositionMode.Hedge && _accountInstrument.HedgeMode)
                return false;

            //woudlnt be changing to oneway and already in oneway
            if (_positionMode == PositionMode.Oneway && !_accountInstrument.HedgeMode)
                return false;

            return true;
        }

        /// <summary>
        /// Only Cross is wired to this handler. It still runs when Isolated is chosen, because
        /// Cross becomes unchecked, so both directions reload the leverage box for the new mode.
        /// </summary>
        private async void rbtnCross_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                var mode = rbtnCross.Checked
                    ? MarginMode.Cross
                    : MarginMode.Isolated;

                await UpdateLeverageTextBox(mode);
                UpdateProceedAllowed();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Enables Accept when the margin mode, the leverage for the selected mode, or the position
        /// mode differs from the stored values. For example, Cross stored 10 with 10 typed and
        /// Hedge kept leaves it disabled. Only values are compared here; adjustment levels are
        /// checked again in the Accept handler.
        /// </summary>
        private void UpdateProceedAllowed()
        {
            if (_accountInstrument == null)
            {
                swFormFooter1.AcceptButtonEnabled = false;
                return;
            }

            var shouldAllowChange = false;

            if (_marginMode != _accountInstrument.MarginMode)
                shouldAllowChange = true;

            // A null `_leverage` against a stored leverage counts as different under nullable
            // comparison, which enables Accept.
            if (_marginMode == MarginMode.Cross &&
                _leverage != _accountInstrument.CrossMarginLeverage)
                shouldAllowChange = true;

            if (_marginMode == MarginMode.Isolated &&
                _leverage != _accountInstrument.IsolatedMarginLeverage)
                shouldAllowChange = true;

            if (_positionMode == PositionMode.Hedge)
                shouldAllowChange = !_accountInstrument.HedgeMode || shouldAllowChange;

            if (_positionMode == PositionMode.Oneway)
                shouldAllowChange = _accountInstrument.HedgeMode || shouldAllowChange;

            swFormFooter1.AcceptButtonEnabled = shouldAllowChange;
        }

        private async void numericValueControl1_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Every edit, including clearing the box, updates `_leverage` from the current
                // text.
                _leverage = numericValueControl1.CurrentTextBoxValue;
                UpdateProceedAllowed();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        private async void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                // The help content comes from a per-exchange helper that is chosen by exchange
                // name.
                var helper = LeverageMarginHelper.GetHelper(_accountInstrument.ExchangeName);
                Sandwich.CustomControls.swMessageBox.Show(helper.FilePath, helper.HeadingText, MessageBoxButtons.OK, new System.Drawing.Size(1000, 1000));
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Both Hedge and One-Way are wired here, so a single switch runs it twice, once for the
        /// button that is unchecked and once for the one that is checked. Each run re-evaluates the
        /// warning and Accept.
        /// </summary>
        private async void rbtnHedge_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                SetInfoLabels();
                UpdateProceedAllowed();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                { }
            }
        }
    }
}
