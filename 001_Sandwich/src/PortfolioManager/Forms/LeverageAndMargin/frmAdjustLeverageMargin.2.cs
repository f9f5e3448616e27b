/*
 * Shows one account instrument's exchange, account, symbol and whether it has an open position,
 * and lets the user choose cross or isolated margin and a leverage value. The two-argument
 * constructor stores the instrument and exchange, fills the labels, checks the radio button for
 * the stored mode and loads that mode's leverage into the numeric control. Radio and text changes
 * keep _leverage current and decide whether Accept is enabled. On Accept the margin mode request
 * goes first, and the leverage request is sent only if that did not fail; each result becomes a
 * toast.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Sandwich.PortfolioManager.Forms.LeverageAndMargin
{
    public partial class frmAdjustLeverageMargin : Form
    {
        AccountInstrument _accountInstrument = null;
        SWExchangeBase _swExchange = null;
        /// <summary>
        /// Null means no leverage is entered, or the shown mode has no stored leverage; text edits
        /// set it and UpdateLeverageTextBox clears it.
        /// </summary>
        decimal? _leverage = null;
        /// <summary>
        /// Read from rbtnCross on every access, so any state where Cross is unchecked counts as
        /// ISOLATED, even when neither button is checked.
        /// </summary>
        MarginMode _marginMode => rbtnCross.Checked ? MarginMode.CROSS : MarginMode.ISOLATED;
        /// <summary>
        /// Used alone, this leaves _accountInstrument null, so the handlers below return early.
        /// </summary>
        public frmAdjustLeverageMargin()
        {
            InitializeComponent();
            SetThemeColors();
        }

        /// <summary>
        /// Chains to this() so the controls exist before SetupLeverageAndMarginInfo writes to them.
        /// </summary>
        public frmAdjustLeverageMargin(AccountInstrument accountInstrument, SWExchangeBase swExchange) : this()
        {
            _accountInstrument = accountInstrument;
            _swExchange = swExchange;

            SetupLeverageAndMarginInfo();
        }
        /// <summary>
        /// Checking rbtnCross raises rbtnCross_CheckedChanged, which already reloads the leverage.
        /// The explicit call covers the isolated case, where Cross stays unchecked and that handler
        /// sees no change.
        /// </summary>
        private void SetupLeverageAndMarginInfo()
        {
            SetInfoLabels();
            SetupRadioButtons();
            UpdateLeverageTextBox(_accountInstrument.MarginMode);
        }

        private void SetThemeColors()
        {
            this.BackColor = Theming.ThemeColors.FRM_BackColor;

            numericValueControl1.PaddingFillColour = Theming.ThemeColors.NVC_PaddingFillColor;
            numericValueControl1.BackColor = Theming.ThemeColors.NVC_BackColor;
            numericValueControl1.ForeColor = Theming.ThemeColors.NVC_NumbrColor;
            Theming.ThemeIcons.SetColours(this.Controls, false);
        }

        /// <summary>
        /// Loads the stored leverage for the given mode, not necessarily the instrument's current
        /// one, so switching radios previews the other mode's value. The spinner and presets are
        /// enabled only when that mode's leverage adjustment level is not N_A.
        /// </summary>
        private void UpdateLeverageTextBox(MarginMode mode)
        {
            try
            {
                var act = new Action(() =>
                {
                    if (_accountInstrument == null)
                        return;

                    if (mode == MarginMode.CROSS)
                    {
                        if (_accountInstrument.CrossMarginLeverage.HasValue)
                        {
                            // The step size comes from the stored leverage before the value is
                            // set.
                            numericValueControl1.IncrementSize = GetRoundedIncrement(_accountInstrument.CrossMarginLeverage.Value);
                            numericValueControl1.Value = _accountInstrument.CrossMarginLeverage.Value;
                        }
                        else
                        {
                            // With no stored leverage the box is emptied and _leverage nulled, so
                            // Accept cannot send a leverage request for this mode.
                            numericValueControl1.Value = 0;
                            numericValueControl1.ClearTextBox();
                            _leverage = null;
                        }

                        EnableChangeLeverage(_accountInstrument.CrossMarginLeverageAdjustmentLevel != AdjustmentLevel.N_A);
                    }
                    else
                    {
                        if (_accountInstrument.IsolatedMarginLeverage.HasValue)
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

                        EnableChangeLeverage(_accountInstrument.IsolatedMarginLeverageAdjustmentLevel != AdjustmentLevel.N_A);
                    }
                });

                // Marshals to the UI thread when called from another thread, because the action
                // touches controls.
                if (this.InvokeRequired) { this.Invoke(act); }
                else { act(); }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// The step is never finer than 0.01: a computed 0.001 becomes 0.01, while 0.5 is kept.
        /// </summary>
        private decimal GetRoundedIncrement(decimal value)
        {
            decimal increment = MITEVEX.Engine.Utilities.NumberUtils.GetExactIncrement(value);

            if (increment < Convert.ToDecimal(0.01))
                increment = Convert.ToDecimal(0.01);

            return increment;
        }
        /// <summary>
        /// The spinner and all three presets are toggled together, so a mode whose leverage cannot
        /// be adjusted offers no way to enter one.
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
            var act = new Action(() =>
            {
                if (_accountInstrument == null)
                    return;

                // A mode other than CROSS or ISOLATED leaves both buttons unchecked, which
                // _marginMode reads as ISOLATED.
                switch (_accountInstrument.MarginMode)
                {
                    case MarginMode.CROSS:
                        rbtnCross.Checked = true;
                        break;
                    case MarginMode.ISOLATED:
                        rbtnIsolated.Checked = true;
                        break;
                }

                // Disabling the panel stops the user from switching modes when the exchange does
                // not allow a margin mode change.
                pnlRbtns.Enabled = _accountInstrument.MarginModeAdjustmentLevel != AdjustmentLevel.N_A ? true : false;
            });

            if (this.InvokeRequired) { this.Invoke(act); }
            else { act(); }
        }
        private void SetInfoLabels()
        {
            var act = new Action(() =>
            {
                if (_accountInstrument == null || _swExchange == null)
                    return;

                // Counts as a position any entry with the same exchange symbol and a nonzero
                // quantity; Math.Abs makes short positions count too.
                var hasPosition = _swExchange.GetPositions().Where(x => x.SymbolExchange == _accountInstrument.SymbolExchange).Where(x => Math.Abs(x.QuantityExchange) > 0).Count() > 0;

                lblExchange.Text = _accountInstrument.ExchangeName.ToString();
                lblAccount.Text = _swExchange.Key.AccountName;
                lblInstrument.Text = _accountInstrument.SymbolExchange;
                lblPosition.Text = hasPosition ? "✔" : "❌";
            });

            if (this.InvokeRequired) { this.Invoke(act); }
            else { act(); }
        }
        private void btnXLeverage_Click(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            // Any sender other than the three preset buttons sets the value to 1.
            var mult = 1;

            if (btn == btn5x)
                mult = 5;
            else if (btn == btn10x)
                mult = 10;
            else if (btn == btn100x)
                mult = 100;

            numericValueControl1.Value = mult;
        }
        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// async void, so the outer try is what catches exceptions thrown after an await. Both
        /// decisions are made before any await, from the state at the moment of the click.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                var marginModeChangeRequest = CanAndShouldChangeMarginMode();
                var leverageChangeRequest = CanAndShouldChangeLeverage();

                var busy = new SupportTools.Utilities.ucBusy(this);
                try
                {
                    busy.Show();

                    List<SWMarginAndLeverageFeedback> requests = new List<SWMarginAndLeverageFeedback>();
                    bool success = true;
                    if (marginModeChangeRequest)
                    {
                        var req = await _swExchange.AdjustInstrumentMarginMode(_accountInstrument, _marginMode);
                        requests.Add(req);

                        // A failed margin change blocks the leverage request below, because
                        // leverage would otherwise be applied under a mode that was not set.
                        success = success && req.Success;
                    }

                    // _leverage must be non-null because the box may be empty; requestList refers
                    // to the same list as requests.
                    if (leverageChangeRequest && _leverage != null && success)
                    {
                        var requestList = requests;
                        var req = await _swExchange.AdjustInstrumentLeverage(_accountInstrument, _leverage.Value);
                        requestList.Add(req);
                    }

                    // The busy overlay is closed before the toasts appear. If a request throws, it
                    // is skipped here, but the finally block still disposes it and the dialog
                    // stays open.
                    busy.Close();

                    foreach(var r in requests)
                    {
                        var toastType = r.Success ? MITEVEX.Engine.UserInterface.ToastType.Success : MITEVEX.Engine.UserInterface.ToastType.Error;
                        var badge = r.Success ? r.DisplayString : r.ErrorMessage;
                        Sandwich.Forms.ToastNotifications.ToastManager.Instance.ShowToast(badge, toastType);
                    }

                    // OK is set even when a request failed; the toasts are where failures are
                    // reported.
                    this.DialogResult = DialogResult.OK;
                }
                finally
                {
                    if (!busy.IsDisposed)
                        busy.Dispose();
                }
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// True only when an instrument exists, its mode is adjustable and the selected mode
        /// differs from the stored one.
        /// </summary>
        private bool CanAndShouldChangeMarginMode()
        {
            if (_accountInstrument == null)
                return false;
            if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.N_A)
                return false;
            if (_marginMode == _accountInstrument.MarginMode)
                return false;

            return true;
        }
        /// <summary>
        /// Compares against the selected mode's stored leverage. Nullable equality treats null ==
        /// null as equal, so an empty box with no stored value gives false. With a stored 10 and an
        /// entry of 20, the result is true.
        /// </summary>
        private bool CanAndShouldChangeLeverage()
        {
            if (_accountInstrument == null)
                return false;

            if (_marginMode == MarginMode.CROSS)
            {
                if (_accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.N_A || _accountInstrument.CrossMarginLeverage == _leverage)
                    return false;
            }

            if (_marginMode == MarginMode.ISOLATED)
            {
                if (_accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.N_A || _accountInstrument.IsolatedMarginLeverage == _leverage)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Checking Isolated unchecks Cross, so this single handler runs on every mode switch in
        /// either direction.
        /// </summary>
        private void rbtnCross_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                var mode = this.rbtnCross.Checked ? MarginMode.CROSS : MarginMode.ISOLATED;
                
                UpdateLeverageTextBox(mode);
                UpdateProceedAllowed();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Example: with a stored CROSS leverage of 10 and Cross selected, typing 10 disables
        /// Accept and typing 12 enables it. Clearing the box also counts as a change when a value
        /// is stored, but Accept then skips the leverage request.
        /// </summary>
        private void UpdateProceedAllowed()
        {
            if(_accountInstrument == null)
            {
                swFormFooter1.AcceptButtonEnabled = false;
                return;
            }

            bool changed = false;
            // selected margin mode is not the same as instrument margin mode
            if (_marginMode != _accountInstrument.MarginMode)
                changed = true;

            // leverage is not the same as instrument leverage
            if(_marginMode == MarginMode.CROSS && _leverage != _accountInstrument.CrossMarginLeverage)
            {
                changed = true;
            }
            if(_marginMode == MarginMode.ISOLATED && _leverage != _accountInstrument.IsolatedMarginLeverage)
            {
                changed = true;
            }

            swFormFooter1.AcceptButtonEnabled = changed;
        }

        /// <summary>
        /// CurrentTextBoxValue is read on every edit, so _leverage follows partial typing and can
        /// become null.
        /// </summary>
        private void numericValueControl1_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                _leverage = numericValueControl1.CurrentTextBoxValue;
                UpdateProceedAllowed();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_accountInstrument == null)
                    return;

                // The helper is looked up by exchange name; its file path and heading feed a fixed
                // 1000×1000 message box.
                var helper = MITEVEX.Engine.Exchanges.LeverageMarginHelper.GetHelper(_accountInstrument.ExchangeName);
                CustomControls.swMessageBox.Show(helper.FilePath, helper.HeadingText, MessageBoxButtons.OK, new Size(1000,1000));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Besides layout, this wires the footer Accept and Cancel, rbtnCross.CheckedChanged, the
        /// three presets, the spinner's text change and the info icon to the handlers above. Accept
        /// starts enabled and stays so until UpdateProceedAllowed first runs. The spinner allows 0
        /// up to decimal.MaxValue.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmAdjustLeverageMargin));
            swFormFooter1 = new CustomControls.swFormFooter();
            rbtnIsolated = new CustomControls.swRadioButton();
            rbtnCross = new CustomControls.swRadioButton();
            lblTitle = new CustomControls.swLabel();
            tableLayoutPanel1 = new TableLayoutPanel();
            lblPosition = new CustomControls.swLabel();
            lblInstrument = new CustomControls.swLabel();
            lblAccount = new CustomControls.swLabel();
            swLabel1 = new CustomControls.swLabel();
            swLabel2 = new CustomControls.swLabel();
            swLabel3 = new CustomControls.swLabel();
            swLabel4 = new CustomControls.swLabel();
            lblExchange = new CustomControls.swLabel();
            swLabel7 = new CustomControls.swLabel();
            swLabel8 = new CustomControls.swLabel();
            swLabel9 = new CustomControls.swLabel();
            swLabel10 = new CustomControls.swLabel();
            pnlRbtns = new Panel();
            swLabel5 = new CustomControls.swLabel();
            swLabel6 = new CustomControls.swLabel();
            btn5x = new CustomControls.swButton();
            btn10x = new CustomControls.swButton();
            btn100x = new CustomControls.swButton();
            numericValueControl1 = new HelperForms.NumericValueControl.NumericValueControl();
            lblInfoMargin = new CustomControls.swLabel();
            tableLayoutPanel1.SuspendLayout();
            pnlRbtns.SuspendLayout();
            SuspendLayout();
            // 
            // swFormFooter1
            // 
            swFormFooter1.AcceptButtonEnabled = true;
            swFormFooter1.AcceptButtonText = "Accept";
            swFormFooter1.BackColor = Color.White;
            swFormFooter1.CancelButtonEnabled = true;
            swFormFooter1.CancelButtonText = "Close";
            swFormFooter1.Dock = DockStyle.Bottom;
            swFormFooter1.Location = new Point(0, 442);
            swFormFooter1.Margin = new Padding(4, 3, 4, 3);
            swFormFooter1.Name = "swFormFooter1";
            swFormFooter1.Padding = new Padding(0, 1, 0, 0);
            swFormFooter1.ShowSideBorders = false;
            swFormFooter1.ShowTopBorder = true;
            swFormFooter1.Size = new Size(401, 52);
            swFormFooter1.TabIndex = 0;
            swFormFooter1.Accept += swFormFooter1_Accept;
            swFormFooter1.Cancel += swFormFooter1_Cancel;
            // 
            // rbtnIsolated
            // 
            rbtnIsolated.Appearance = Appearance.Button;
            rbtnIsolated.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Standard;
            rbtnIsolated.Dock = DockStyle.Left;
            rbtnIsolated.FontBold = false;
            rbtnIsolated.FontSize = 9F;
            rbtnIsolated.Location = new Point(118, 0);
            rbtnIsolated.Margin = new Padding(4, 3, 4, 3);
            rbtnIsolated.MinimumSize = new Size(0, 21);
            rbtnIsolated.Name = "rbtnIsolated";
            rbtnIsolated.OverrideTheme = false;
            rbtnIsolated.Size = new Size(118, 21);
            rbtnIsolated.TabIndex = 1;
            rbtnIsolated.TabStop = true;
            rbtnIsolated.Text = "Isolated";
            rbtnIsolated.UseVisualStyleBackColor = true;
            // 
            // rbtnCross
            // 
            rbtnCross.Appearance = Appearance.Button;
            rbtnCross.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Standard;
            rbtnCross.Dock = DockStyle.Left;
            rbtnCross.FontBold = false;
            rbtnCross.FontSize = 9F;
            rbtnCross.Location = new Point(0, 0);
            rbtnCross.Margin = new Padding(4, 3, 4, 3);
            rbtnCross.MinimumSize = new Size(0, 21);
            rbtnCross.Name = "rbtnCross";
            rbtnCross.OverrideTheme = false;
            rbtnCross.Size = new Size(118, 21);
            rbtnCross.TabIndex = 2;
            rbtnCross.TabStop = true;
            rbtnCross.Text = "Cross";
            rbtnCross.UseVisualStyleBackColor = true;
            rbtnCross.CheckedChanged += rbtnCross_CheckedChanged;
            // 
            // lblTitle
            // 
            lblTitle.Dock = DockStyle.Top;
            lblTitle.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblTitle.LabelType = CustomControls.swLabel.Type.Title;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Margin = new Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(401, 76);
            lblTitle.TabIndex = 3;
            lblTitle.Text = "Adjust Leverage && Margin";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(lblPosition, 3, 3);
            tableLayoutPanel1.Controls.Add(lblInstrument, 3, 2);
            tableLayoutPanel1.Controls.Add(lblAccount, 3, 1);
            tableLayoutPanel1.Controls.Add(swLabel1, 1, 0);
            tableLayoutPanel1.Controls.Add(swLabel2, 1, 1);
            tableLayoutPanel1.Controls.Add(swLabel3, 1, 2);
            tableLayoutPanel1.Controls.Add(swLabel4, 1, 3);
            tableLayoutPanel1.Controls.Add(lblExchange, 3, 0);
            tableLayoutPanel1.Controls.Add(swLabel7, 2, 0);
            tableLayoutPanel1.Controls.Add(swLabel8, 2, 1);
            tableLayoutPanel1.Controls.Add(swLabel9, 2, 2);
            tableLayoutPanel1.Controls.Add(swLabel10, 2, 3);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 76);
            tableLayoutPanel1.Margin = new Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel1.Size = new Size(401, 135);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // lblPosition
            // 
            lblPosition.AutoSize = true;
            lblPosition.Dock = DockStyle.Fill;
            lblPosition.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblPosition.LabelType = CustomControls.swLabel.Type.PlainText;
            lblPosition.Location = new Point(199, 99);
            lblPosition.Margin = new Padding(4, 0, 4, 0);
            lblPosition.Name = "lblPosition";
            lblPosition.Size = new Size(198, 36);
            lblPosition.TabIndex = 14;
            lblPosition.Text = "-";
            lblPosition.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblInstrument
            // 
            lblInstrument.AutoSize = true;
            lblInstrument.Dock = DockStyle.Fill;
            lblInstrument.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblInstrument.LabelType = CustomControls.swLabel.Type.PlainText;
            lblInstrument.Location = new Point(199, 66);
            lblInstrument.Margin = new Padding(4, 0, 4, 0);
            lblInstrument.Name = "lblInstrument";
            lblInstrument.Size = new Size(198, 33);
            lblInstrument.TabIndex = 13;
            lblInstrument.Text = "-";
            lblInstrument.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblAccount
            // 
            lblAccount.AutoSize = true;
            lblAccount.Dock = DockStyle.Fill;
            lblAccount.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblAccount.LabelType = CustomControls.swLabel.Type.PlainText;
            lblAccount.Location = new Point(199, 33);
            lblAccount.Margin = new Padding(4, 0, 4, 0);
            lblAccount.Name = "lblAccount";
            lblAccount.Size = new Size(198, 33);
            lblAccount.TabIndex = 12;
            lblAccount.Text = "-";
            lblAccount.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel1
            // 
            swLabel1.AutoSize = true;
            swLabel1.Dock = DockStyle.Fill;
            swLabel1.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel1.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel1.Location = new Point(69, 0);
            swLabel1.Margin = new Padding(4, 0, 4, 0);
            swLabel1.Name = "swLabel1";
            swLabel1.Size = new Size(92, 33);
            swLabel1.TabIndex = 6;
            swLabel1.Text = "Exchange";
            swLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel2
            // 
            swLabel2.AutoSize = true;
            swLabel2.Dock = DockStyle.Fill;
            swLabel2.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel2.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel2.Location = new Point(69, 33);
            swLabel2.Margin = new Padding(4, 0, 4, 0);
            swLabel2.Name = "swLabel2";
            swLabel2.Size = new Size(92, 33);
            swLabel2.TabIndex = 8;
            swLabel2.Text = "Account";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel3
            // 
            swLabel3.AutoSize = true;
            swLabel3.Dock = DockStyle.Fill;
            swLabel3.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel3.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel3.Location = new Point(69, 66);
            swLabel3.Margin = new Padding(4, 0, 4, 0);
            swLabel3.Name = "swLabel3";
            swLabel3.Size = new Size(92, 33);
            swLabel3.TabIndex = 9;
            swLabel3.Text = "Instrument";
            swLabel3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel4
            // 
            swLabel4.AutoSize = true;
            swLabel4.Dock = DockStyle.Fill;
            swLabel4.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel4.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel4.Location = new Point(69, 99);
            swLabel4.Margin = new Padding(4, 0, 4, 0);
            swLabel4.Name = "swLabel4";
            swLabel4.Size = new Size(92, 36);
            swLabel4.TabIndex = 10;
            swLabel4.Text = "Has Position";
            swLabel4.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblExchange
            // 
            lblExchange.AutoSize = true;
            lblExchange.Dock = DockStyle.Fill;
            lblExchange.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblExchange.LabelType = CustomControls.swLabel.Type.PlainText;
            lblExchange.Location = new Point(199, 0);
            lblExchange.Margin = new Padding(4, 0, 4, 0);
            lblExchange.Name = "lblExchange";
            lblExchange.Size = new Size(198, 33);
            lblExchange.TabIndex = 15;
            lblExchange.Text = "-";
            lblExchange.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel7
            // 
            swLabel7.AutoSize = true;
            swLabel7.Dock = DockStyle.Fill;
            swLabel7.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel7.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel7.Location = new Point(169, 0);
            swLabel7.Margin = new Padding(4, 0, 4, 0);
            swLabel7.Name = "swLabel7";
            swLabel7.Size = new Size(22, 33);
            swLabel7.TabIndex = 16;
            swLabel7.Text = "-";
            swLabel7.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // swLabel8
            // 
            swLabel8.AutoSize = true;
            swLabel8.Dock = DockStyle.Fill;
            swLabel8.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel8.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel8.Location = new Point(169, 33);
            swLabel8.Margin = new Padding(4, 0, 4, 0);
            swLabel8.Name = "swLabel8";
            swLabel8.Size = new Size(22, 33);
            swLabel8.TabIndex = 17;
            swLabel8.Text = "-";
            swLabel8.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // swLabel9
            // 
            swLabel9.AutoSize = true;
            swLabel9.Dock = DockStyle.Fill;
            swLabel9.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel9.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel9.Location = new Point(169, 66);
            swLabel9.Margin = new Padding(4, 0, 4, 0);
            swLabel9.Name = "swLabel9";
            swLabel9.Size = new Size(22, 33);
            swLabel9.TabIndex = 18;
            swLabel9.Text = "-";
            swLabel9.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // swLabel10
            // 
            swLabel10.AutoSize = true;
            swLabel10.Dock = DockStyle.Fill;
            swLabel10.FontWeighting = CustomControls.swLabel.FontWeight.Bold;
            swLabel10.LabelType = CustomControls.swLabel.Type.PlainText;
            swLabel10.Location = new Point(169, 99);
            swLabel10.Margin = new Padding(4, 0, 4, 0);
            swLabel10.Name = "swLabel10";
            swLabel10.Size = new Size(22, 36);
            swLabel10.TabIndex = 19;
            swLabel10.Text = "-";
            swLabel10.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pnlRbtns
            // 
            pnlRbtns.Controls.Add(rbtnIsolated);
            pnlRbtns.Controls.Add(rbtnCross);
            pnlRbtns.Location = new Point(80, 285);
            pnlRbtns.Margin = new Padding(4, 3, 4, 3);
            pnlRbtns.Name = "pnlRbtns";
            pnlRbtns.Size = new Size(202, 21);
            pnlRbtns.TabIndex = 5;
            // 
            // swLabel5
            // 
            swLabel5.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            swLabel5.LabelType = CustomControls.swLabel.Type.SubHeading;
            swLabel5.Location = new Point(77, 235);
            swLabel5.Margin = new Padding(4, 0, 4, 0);
            swLabel5.Name = "swLabel5";
            swLabel5.Size = new Size(111, 28);
            swLabel5.TabIndex = 11;
            swLabel5.Text = "Margin Mode";
            swLabel5.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // swLabel6
            // 
            swLabel6.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            swLabel6.LabelType = CustomControls.swLabel.Type.SubHeading;
            swLabel6.Location = new Point(77, 324);
            swLabel6.Margin = new Padding(4, 0, 4, 0);
            swLabel6.Name = "swLabel6";
            swLabel6.Size = new Size(94, 22);
            swLabel6.TabIndex = 13;
            swLabel6.Text = "Leverage";
            swLabel6.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btn5x
            // 
            btn5x.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btn5x.FlatStyle = FlatStyle.Flat;
            btn5x.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            btn5x.FontStyle = FontStyle.Bold;
            btn5x.Image = null;
            btn5x.ImageDisabled = null;
            btn5x.Location = new Point(183, 358);
            btn5x.Margin = new Padding(4, 3, 4, 3);
            btn5x.Name = "btn5x";
            btn5x.ShowBorder = true;
            btn5x.Size = new Size(37, 37);
            btn5x.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btn5x.TabIndex = 15;
            btn5x.Text = "x5";
            btn5x.UseVisualStyleBackColor = true;
            btn5x.Click += btnXLeverage_Click;
            // 
            // btn10x
            // 
            btn10x.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btn10x.FlatStyle = FlatStyle.Flat;
            btn10x.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            btn10x.FontStyle = FontStyle.Bold;
            btn10x.Image = null;
            btn10x.ImageDisabled = null;
            btn10x.Location = new Point(226, 358);
            btn10x.Margin = new Padding(4, 3, 4, 3);
            btn10x.Name = "btn10x";
            btn10x.ShowBorder = true;
            btn10x.Size = new Size(37, 37);
            btn10x.Style = Theming.ThemeStyleOption.StyleOptionOne;
            btn10x.TabIndex = 16;
            btn10x.Text = "x10";
            btn10x.UseVisualStyleBackColor = true;
            btn10x.Click += btnXLeverage_Click;
            // 
            // btn100x
            // 
            btn100x.BackColor = Color.FromArgb(37, 86, 95);
            btn100x.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            btn100x.FlatStyle = FlatStyle.Flat;
            btn100x.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            btn100x.FontStyle = FontStyle.Bold;
            btn100x.Image = null;
            btn100x.ImageDisabled = null;
            btn100x.Location = new Point(270, 358);
            btn100x.Margin = new Padding(4, 3, 4, 3);
            btn100x.Name = "btn100x";
            btn100x.ShowBorder = true;
            btn100x.Size = new Size(37, 37);
            btn100x.Style = Theming.ThemeStyleOption.StyleOptionTwo;
            btn100x.TabIndex = 17;
            btn100x.Text = "x100";
            btn100x.UseVisualStyleBackColor = false;
            btn100x.Click += btnXLeverage_Click;
            // 
            // numericValueControl1
            // 
            numericValueControl1.AllowZeroValue = true;
            numericValueControl1.BackColor = Color.White;
            numericValueControl1.HideOnMouseClickOffControl = false;
            numericValueControl1.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            numericValueControl1.IsApproxomateValue = false;
            numericValueControl1.IsDefaultQuantityUnit = false;
            numericValueControl1.IsEditData = false;
            numericValueControl1.Location = new Point(80, 358);
            numericValueControl1.Margin = new Padding(4, 3, 4, 3);
            numericValueControl1.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            numericValueControl1.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            numericValueControl1.Name = "numericValueControl1";
            numericValueControl1.Padding = new Padding(1);
            numericValueControl1.PaddingFillColour = Color.FromArgb(37, 86, 95);
            numericValueControl1.PricingWidgetSelectAndExecuteSettings = HelperForms.NumericValueControl.PricingWidgetSelectAndExecuteSettings.AlwaysHide;
            numericValueControl1.SelectedCurrency = null;
            numericValueControl1.ShowAcceptButton = false;
            numericValueControl1.ShowIncrementButtons = true;
            numericValueControl1.Size = new Size(95, 37);
            numericValueControl1.TabIndex = 18;
            numericValueControl1.TextAlignment = HorizontalAlignment.Left;
            numericValueControl1.TextBoxFont = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
            numericValueControl1.ValidateOnValueChange = false;
            numericValueControl1.Value = new decimal(new int[] { 0, 0, 0, 0 });
            numericValueControl1.ValueSelectionWidgetEnabled = false;
            numericValueControl1.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.QUANTITY;
            numericValueControl1.TextBoxTextChanged += numericValueControl1_TextBoxTextChanged;
            // 
            // lblInfoMargin
            // 
            lblInfoMargin.Cursor = Cursors.Help;
            lblInfoMargin.Image = (Image)resources.GetObject("lblInfoMargin.Image");
            lblInfoMargin.FontWeighting = CustomControls.swLabel.FontWeight.Default;
            lblInfoMargin.LabelType = CustomControls.swLabel.Type.SubHeading;
            lblInfoMargin.Location = new Point(278, 230);
            lblInfoMargin.Margin = new Padding(4, 0, 4, 0);
            lblInfoMargin.Name = "lblInfoMargin";
            lblInfoMargin.Size = new Size(38, 38);
            lblInfoMargin.TabIndex = 76;
            lblInfoMargin.TextAlign = ContentAlignment.MiddleLeft;
            lblInfoMargin.Click += lblInfo_Click;
            // 
            // frmAdjustLeverageMargin
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(401, 494);
            Controls.Add(lblInfoMargin);
            Controls.Add(numericValueControl1);
            Controls.Add(btn100x);
            Controls.Add(btn10x);
            Controls.Add(btn5x);
            Controls.Add(swLabel6);
            Controls.Add(swLabel5);
            Controls.Add(pnlRbtns);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(lblTitle);
            Controls.Add(swFormFooter1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAdjustLeverageMargin";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sandwich";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            pnlRbtns.ResumeLayout(false);
            ResumeLayout(false);

        }

        #endregion

        private CustomControls.swFormFooter swFormFooter1;
        private CustomControls.swRadioButton rbtnIsolated;
        private CustomControls.swRadioButton rbtnCross;
        private CustomControls.swLabel lblTitle;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel pnlRbtns;
        private CustomControls.swLabel swLabel1;
        private CustomControls.swLabel swLabel2;
        private CustomControls.swLabel swLabel3;
        private CustomControls.swLabel swLabel4;
        private CustomControls.swLabel lblPosition;
        private CustomControls.swLabel lblInstrument;
        private CustomControls.swLabel lblAccount;
        private CustomControls.swLabel swLabel5;
        private CustomControls.swLabel swLabel6;
        private CustomControls.swButton btn5x;
        private CustomControls.swButton btn10x;
        private CustomControls.swButton btn100x;
        private HelperForms.NumericValueControl.NumericValueControl numericValueControl1;
        private CustomControls.swLabel lblExchange;
        private CustomControls.swLabel swLabel7;
        private CustomControls.swLabel swLabel8;
        private CustomControls.swLabel swLabel9;
        private CustomControls.swLabel swLabel10;
        private CustomControls.swLabel lblInfoMargin;
    }
}
