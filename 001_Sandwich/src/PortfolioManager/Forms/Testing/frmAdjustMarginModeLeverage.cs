/*
 * A WinForms dialog that shows one account instrument's margin mode and leverage and sends the
 * user's changes through an exchange object. The caller must call UpdateInformation(ai,
 * swExchange) before the form loads, because Load subscribes to account-instrument updates through
 * _swExchange and closing unsubscribes the same handler. Each notification reruns
 * UpdateInformation, which refreshes the warning labels, then the radio buttons, then the leverage
 * box, moving to the UI thread when needed. Both Submit buttons send requests and log any errors
 * instead of showing them.
 */
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using Sandwich.ServiceProviders;
using Sandwich.CustomControls;

namespace PortfolioManager.Forms.Testing
{
    public class frmAdjustMarginModeLeverage : Form
    {
        private ILogger _logger;
        /// <summary>
        /// Held by reference and read again on every redraw, so the display always reflects this
        /// object's current fields.
        /// </summary>
        private AccountInstrument _accountInstrument;
        /// <summary>
        /// Load, both Submit handlers and FormClosing use this field without a null check, so
        /// UpdateInformation(ai, swExchange) must set it first.
        /// </summary>
        private ISWExchange _swExchange;
        public frmAdjustMarginModeLeverage()
        {
            InitializeComponent();
            _logger = WinFormsServiceProvider.Logger;
        }
        /// <summary>
        /// Stores both references before redrawing, so the redraw and later handlers read the new
        /// instrument.
        /// </summary>
        public async Task UpdateInformation(AccountInstrument ai, ISWExchange swExchange)
        {
            _accountInstrument = ai;
            _swExchange = swExchange;
            await UpdateInformation();
        }

        private async void frmAdjustMarginModeLeverage_Load(object sender, EventArgs e)
        {
            try
            {
                await _swExchange.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.Subscribe, _swExchange_AccountInstrumentsUpdated, false);
            }
            catch (Exception ex)
            {
                // The inner catch discards logging failures so nothing escapes this async void
                // handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmAdjustMarginModeLeverage_Load");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Ignores the notification's contents and redraws from the stored _accountInstrument. The
        /// InvokeRequired checks further down let this run off the UI thread.
        /// </summary>
        private async Task _swExchange_AccountInstrumentsUpdated(AccountInstrumentsNotification aiNotificaiton)
        {
            try
            {
                await UpdateInformation();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "_swExchange_AccountInstrumentsUpdated");
            }
        }
        /// <summary>
        /// Each step catches and logs its own exceptions, so a failure in one step still lets the
        /// later steps run.
        /// </summary>
        public async Task UpdateInformation()
        {
            await UpdateUserMessages();
            await UpdateRadioButtons();
            await UpdateLeverageTextBox();
        }
        /// <summary>
        /// Shows the leverage for the current margin mode. Cross with CrossMarginLeverage 12.3456
        /// gives "12.35". Math.Round rounds midpoints to even, so 2.345 gives "2.34". A null
        /// leverage for the active mode, or any other mode, clears the box.
        /// </summary>
        private async Task UpdateLeverageTextBox()
        {
            try
            {
                Action a = () => {
                    if (_accountInstrument.MarginMode == MarginMode.Cross)
                    {
                        if (_accountInstrument.CrossMarginLeverage != null)
                        {
                            textBoxLeverage.Text = Math.Round((decimal)_accountInstrument.CrossMarginLeverage, 2).ToString();
                            return;
                        }
                    }
                    else if (_accountInstrument.MarginMode == MarginMode.Isolated)
                    {
                        if (_accountInstrument.IsolatedMarginLeverage != null)
                        {
                            textBoxLeverage.Text = Math.Round((decimal)_accountInstrument.IsolatedMarginLeverage, 2).ToString();
                            return;
                        }
                    }
                    textBoxLeverage.Text = "";
                    return;
                };
                // Every control is created on the form's thread, so one label's InvokeRequired
                // stands for all of them. Invoke runs synchronously, so the box is updated before
                // this method returns.
                if(lblMarginModeInfo.InvokeRequired)
                {
                    this.Invoke(a);
                    return;
                }
                a();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "UpdateLeverageTextBox");
            }
        }
        private async Task UpdateRadioButtons()
        {
            try
            {
                Action a = () => {
                    // For any mode other than Cross or Isolated, the radio buttons keep their
                    // previous state.
                    switch (_accountInstrument.MarginMode)
                    {
                        case MarginMode.Cross: { radioButtonCross.Checked = true; return; }
                        case MarginMode.Isolated: { radioButtonIsolated.Checked = true; return; }
                        default: { return; }
                    }
                };
                if (lblMarginModeInfo.InvokeRequired)
                {
                    this.Invoke(a);
                    return;
                }
                a();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "UpdateRadioButtons");
            }
        }
        /// <summary>
        /// Builds two independent actions. One sets the margin-mode label and the other sets the
        /// leverage label. Each action first clears its label and turns it red, so an old warning
        /// disappears when no rule matches.
        /// </summary>
        private async Task UpdateUserMessages()
        {
            try
            {
                Action a = () => {
                    lblMarginModeInfo.Text = "";
                    lblMarginModeInfo.ForeColor = Color.Red;
                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.Not_Adjustable)
                    {
                        lblMarginModeInfo.Text = "Margin mode is not adjustable on this instrument.";
                        return;
                    }
                    if (_accountInstrument.MarginModeAdjustmentLevel == AdjustmentLevel.Adjust_At_Position_Level)
                    {
                        lblMarginModeInfo.Text = "Margin mode must be adjusted at position level for this instrument.";
                        return;
                    }
                    return;
                };
                // Rules are checked in order and the first match wins. A Spot instrument always
                // gets the spot message. The ByBit cross-margin warning appears only when the
                // cross leverage level matched neither of the earlier rules.
                Action b = () => {
                    lblLeverageInfo.Text = "";
                    lblLeverageInfo.ForeColor = Color.Red;
                    if (_accountInstrument.InstrumentKind == InstrumentKind.Spot)
                    {
                        lblLeverageInfo.Text = "Leverage is not adjustable on spot instruments.";
                        return;
                    }
                    if (_accountInstrument.MarginMode == MarginMode.Cross && _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.Not_Adjustable)
                    {
                        lblLeverageInfo.Text = "Cross-margin leverage is not adjustable on this instrument.";
                        return;
                    }
                    if (_accountInstrument.MarginMode == MarginMode.Isolated && _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.Not_Adjustable)
                    {
                        lblLeverageInfo.Text = "Isolated-margin leverage is not adjustable on this instrument.";
                        return;
                    }
                    if (_accountInstrument.MarginMode == MarginMode.Cross && _accountInstrument.CrossMarginLeverageAdjustmentLevel == AdjustmentLevel.Adjust_At_Position_Level)
                    {
                        lblLeverageInfo.Text = "Cross-margin leverage is only adjustable at position level on this instrument.";
                        return;
                    }
                    if (_accountInstrument.MarginMode == MarginMode.Isolated && _accountInstrument.IsolatedMarginLeverageAdjustmentLevel == AdjustmentLevel.Adjust_At_Position_Level)
                    {
                        lblLeverageInfo.Text = "Isolated-margin leverage is only adjustable at position level on this instrument.";
                        return;
                    }
                    if(_accountInstrument.MarginMode == MarginMode.Cross && _accountInstrument.ExchangeName == ExchangeName.ByBit && _accountInstrument.ExchangeInstrumentKind != ExchangeInstrumentKind.Spot)
                    {
                        lblLeverageInfo.Text = "Changing leverage in cross-margin mode on ByBit will change your isolated-margin leverage for this instrument.";
                        return;
                    }
                    return;
                };
                // If either label needs marshalling, both actions are invoked, so the two labels
                // are always updated on the same thread.
                if(lblMarginModeInfo.InvokeRequired || lblLeverageInfo.InvokeRequired)
                {
                    this.Invoke(a);
                    this.Invoke(b);
                    return;
                }
                a();
                b();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "UpdateUserMessages");
            }
        }
        /// <summary>
        /// Returns Cross only when the Cross button is checked. Any other state, including neither
        /// button checked, returns Isolated.
        /// </summary>
        private MarginMode _marginMode
        {
            get 
            {
                if (radioButtonCross.Checked) return MarginMode.Cross;
                return MarginMode.Isolated;
            }
        }
        /// <summary>
        /// Sends the selected mode only. The form redraws when an update notification arrives, not
        /// from this handler.
        /// </summary>
        private async void btnAdjustMarginMode_Click(object sender, EventArgs e)
        {
            try
            {
                await _swExchange.AdjustAccountInstrumentMarginMode(_accountInstrument.SymbolSW, _marginMode);
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, "btnAdjustMarginMode_Click");
                }
                catch (Exception) { }
            }
        }

        private async void btnAdjustLeverage_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty or unparseable text does nothing. TryParse uses the current culture, so
                // "10" sends 10 and "abc" sends nothing. No range is checked before sending.
                if(!string.IsNullOrEmpty(textBoxLeverage.Text) && decimal.TryParse(textBoxLeverage.Text, out decimal leverageVal))
                {
                    await _swExchange.AdjustAccountInstrumentLeverage(_accountInstrument.SymbolSW, leverageVal);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, "btnAdjustLeverage_Click");
                }
                catch (Exception) { }
            }
        }

        private async void frmAdjustMarginModeLeverage_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Removes the handler that Load registered, so notifications stop reaching this
                // form after it closes.
                _swExchange.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.Unsubscribe, _swExchange_AccountInstrumentsUpdated, false);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmAdjustMarginModeLeverage_FormClosing");
                }
                catch (Exception) { }
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer disposal pattern. The container exists only if components were added to it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout code. It wires the Click handlers and the Load and FormClosing handlers.
        /// Both radio buttons sit in groupBox1, so checking one unchecks the other. Both info
        /// labels start as "-" until UpdateUserMessages first runs.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            radioButtonIsolated = new RadioButton();
            radioButtonCross = new RadioButton();
            btnAdjustMarginMode = new Button();
            lblMarginModeInfo = new Label();
            lblLeverage = new Label();
            textBoxLeverage = new TextBox();
            btnAdjustLeverage = new Button();
            lblLeverageInfo = new swLabel();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(radioButtonIsolated);
            groupBox1.Controls.Add(radioButtonCross);
            groupBox1.Location = new Point(76, 43);
            groupBox1.Margin = new Padding(4, 5, 4, 5);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(4, 5, 4, 5);
            groupBox1.Size = new Size(350, 145);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "MarginMode";
            // 
            // radioButtonIsolated
            // 
            radioButtonIsolated.AutoSize = true;
            radioButtonIsolated.Location = new Point(174, 70);
            radioButtonIsolated.Margin = new Padding(4, 5, 4, 5);
            radioButtonIsolated.Name = "radioButtonIsolated";
            radioButtonIsolated.Size = new Size(100, 29);
            radioButtonIsolated.TabIndex = 1;
            radioButtonIsolated.TabStop = true;
            radioButtonIsolated.Text = "Isolated";
            radioButtonIsolated.UseVisualStyleBackColor = true;
            // 
            // radioButtonCross
            // 
            radioButtonCross.AutoSize = true;
            radioButtonCross.Location = new Point(33, 70);
            radioButtonCross.Margin = new Padding(4, 5, 4, 5);
            radioButtonCross.Name = "radioButtonCross";
            radioButtonCross.Size = new Size(81, 29);
            radioButtonCross.TabIndex = 0;
            radioButtonCross.TabStop = true;
            radioButtonCross.Text = "Cross";
            radioButtonCross.UseVisualStyleBackColor = true;
            // 
            // btnAdjustMarginMode
            // 
            btnAdjustMarginMode.Location = new Point(486, 108);
            btnAdjustMarginMode.Margin = new Padding(4, 5, 4, 5);
            btnAdjustMarginMode.Name = "btnAdjustMarginMode";
            btnAdjustMarginMode.Size = new Size(107, 38);
            btnAdjustMarginMode.TabIndex = 1;
            btnAdjustMarginMode.Text = "Submit";
            btnAdjustMarginMode.UseVisualStyleBackColor = true;
            btnAdjustMarginMode.Click += btnAdjustMarginMode_Click;
            // 
            // lblMarginModeInfo
            // 
            lblMarginModeInfo.AutoSize = true;
            lblMarginModeInfo.Location = new Point(74, 217);
            lblMarginModeInfo.Margin = new Padding(4, 0, 4, 0);
            lblMarginModeInfo.MaximumSize = new Size(550, 100);
            lblMarginModeInfo.Name = "lblMarginModeInfo";
            lblMarginModeInfo.Size = new Size(19, 25);
            lblMarginModeInfo.TabIndex = 2;
            lblMarginModeInfo.Text = "-";
            // 
            // lblLeverage
            // 
            lblLeverage.AutoSize = true;
            lblLeverage.Location = new Point(84, 333);
            lblLeverage.Margin = new Padding(4, 0, 4, 0);
            lblLeverage.Name = "lblLeverage";
            lblLeverage.Size = new Size(82, 25);
            lblLeverage.TabIndex = 3;
            lblLeverage.Text = "Leverage";
            // 
            // textBoxLeverage
            // 
            textBoxLeverage.Location = new Point(237, 320);
            textBoxLeverage.Margin = new Padding(4, 5, 4, 5);
            textBoxLeverage.Name = "textBoxLeverage";
            textBoxLeverage.Size = new Size(187, 31);
            textBoxLeverage.TabIndex = 4;
            // 
            // btnAdjustLeverage
            // 
            btnAdjustLeverage.Location = new Point(486, 318);
            btnAdjustLeverage.Margin = new Padding(4, 5, 4, 5);
            btnAdjustLeverage.Name = "btnAdjustLeverage";
            btnAdjustLeverage.Size = new Size(107, 38);
            btnAdjustLeverage.TabIndex = 5;
            btnAdjustLeverage.Text = "Submit";
            btnAdjustLeverage.UseVisualStyleBackColor = true;
            btnAdjustLeverage.Click += btnAdjustLeverage_Click;
            // 
            // lblLeverageInfo
            // 
            lblLeverageInfo.AutoSize = true;
            lblLeverageInfo.FontWeighting = swLabel.FontWeight.Default;
            lblLeverageInfo.LabelType = swLabel.Type.PlainText;
            lblLeverageInfo.Location = new Point(74, 382);
            lblLeverageInfo.Margin = new Padding(4, 0, 4, 0);
            lblLeverageInfo.MaximumSize = new Size(550, 100);
            lblLeverageInfo.Name = "lblLeverageInfo";
            lblLeverageInfo.Size = new Size(19, 25);
            lblLeverageInfo.TabIndex = 6;
            lblLeverageInfo.Text = "-";
            // 
            // frmAdjustMarginModeLeverage
            // 
            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlLightLight;
            ClientSize = new Size(673, 503);
            Controls.Add(lblLeverageInfo);
            Controls.Add(btnAdjustLeverage);
            Controls.Add(textBoxLeverage);
            Controls.Add(lblLeverage);
            Controls.Add(lblMarginModeInfo);
            Controls.Add(btnAdjustMarginMode);
            Controls.Add(groupBox1);
            Margin = new Padding(4, 5, 4, 5);
            Name = "frmAdjustMarginModeLeverage";
            Text = "Adjust MarginMode and Leverage";
            FormClosing += frmAdjustMarginModeLeverage_FormClosing;
            Load += frmAdjustMarginModeLeverage_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private GroupBox groupBox1;
        private RadioButton radioButtonIsolated;
        private RadioButton radioButtonCross;
        private Button btnAdjustMarginMode;
        /// <summary>
        /// Also used as the marshalling check by every update method.
        /// </summary>
        private Label lblMarginModeInfo;
        private Label lblLeverage;
        private TextBox textBoxLeverage;
        private Button btnAdjustLeverage;
        private swLabel lblLeverageInfo;
    }
}
