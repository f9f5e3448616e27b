/*
 * Runs a payment dialog in three stages: choosing a stablecoin and a USD amount, showing a
 * one-time deposit address with its amount and QR code, then showing on-chain confirmations. Which
 * stage opens first depends on the constructor: a transaction id alone loads a historic view, a
 * deposit with a payment status may resume that payment, and otherwise the setup stage appears.
 * Once a transaction exists, two self-re-arming one-shot System.Threading timers poll its status
 * every few seconds and tick an expiry countdown every second. Their callbacks run on pool threads
 * and marshal UI work through Invoke. A third timer hides the "Copied" hints once the clipboard no
 * longer holds the copied text.
 */
using QRCoder;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.Utilities;
using SquirrelLib;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.Forms.Billing
{
    /// <summary>
    /// One of three stacked panels is visible at a time, chosen by ShowPanel. All timers are
    /// disposed in Dispose before the base form is disposed.
    /// </summary>
    public class frmPayment : Form
    {
        /// <summary>
        /// Each timer is created without a due time and then armed for one shot; its callback
        /// re-arms it. A null field means it is stopped, so callbacks use ?. and do not re-arm.
        /// </summary>
        System.Threading.Timer _statusUpdateTimer;
        System.Threading.Timer _clipboardTimer;
        System.Threading.Timer _paymentTimoutTimer;

        /// <summary>
        /// Taken from the status's DateTime_UTC; while null, the countdown shows dashes instead of
        /// numbers.
        /// </summary>
        DateTime? _paymentRequestInitiationTime;
        /// <summary>
        /// Read by the historic load and by every status poll; btnCreatePaymentRequest_Click
        /// overwrites it with the id of the request it creates.
        /// </summary>
        string _paymentTransactionId;
        BillingDeposit _latestDeposit;
        /// <summary>
        /// Only meaningful together with _latestDeposit; MustContinuePayment compares their times
        /// before offering to resume.
        /// </summary>
        PaymentStatusResult _latestOutstandingTransaction;
        /// <summary>
        /// Set only by the single-argument constructor; it makes Load fetch the status instead of
        /// offering setup or resume.
        /// </summary>
        bool _isHistoricView;
        ucBusy _busyControl;

        /// <summary>
        /// Text last placed on the clipboard; ClipboardTimer_Tick compares the clipboard against it
        /// to decide when the hints go away.
        /// </summary>
        string _clipboardCopiedString;

        private System.ComponentModel.IContainer components;
        private swLinkLabel lnkAmount;
        private swLinkLabel lnkAddress;
        private swLabel lblHeader;
        private swLabel lblSendExact;
        private Panel pnlPaymentSetup;
        private swButton btnCreatePaymentRequest;
        private Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl numericValueControl1;
        private swLinkLabel lnkCreditBalance;
        private swLabel lblCurrenctBalance;
        private swLabel lblAddressWarning;
        private swLabel lblAddress;
        private swLabel lblPaymentAmount;
        private swLabel lblPaymentCurrency;
        private swLinkLabel lnkPoweredByLink;
        private Panel pnlWaitingForConfirmation;
        private PictureBox picQRCode;
        private Panel pnlWaitingForPayment;
        private swLabel lblAmountDue_Label;
        private swLinkLabel lnkAmountDue;
        private swLabel lblAddressCopied;
        private swLabel lblAmountCopied;
        private Panel pnlAmountDue;
        private swLabel lblPaymentDetailMessage;
        private TableLayoutPanel tpnlLastDeposits;
        private Label lblSeconds;
        private Label lblSeconds_Label;
        private Label lblMinutes;
        private Label lblHours;
        private Label lblDays_Label;
        private Label lblMinutes_Label;
        private Label lblHours_Label;
        private Label lblDays;
        private swLabel lblPartialPaymentRecieved;
        private Panel pnlTransactions;
        private TableLayoutPanel tpnlAddressQR;
        private TableLayoutPanel tpnlAddress;
        private swLabel swLabel2;
        private Label lblExpiry;
        private swRadioButton rbtnUSDT;
        private swRadioButton rbtnUSDC;
        private Panel pnlPaymentAmount;
        private Panel panel1;
        private swRadioButton rbtnLTCT;
        private TableLayoutPanel tpnlCurrency;

        /// <summary>
        /// Countdown labels that SetThemeColors recolours together on every theme change.
        /// </summary>
        List<Label> _greyLabels = new List<Label>();

        /// <summary>
        /// Maps the Type reported in a payment status back to a display code; AddLTCT appends the
        /// test-network entry so its status can be mapped too.
        /// </summary>
        List<AlfaCoinCurrency> _alfaCoinCurrencies = new List<AlfaCoinCurrency>()
        {
            new AlfaCoinCurrency()
            {
                TypeCode = "usdcoin",
                CurrencyCode = "USDC",
            },
            new AlfaCoinCurrency()
            {
                TypeCode = "tethererc20",
                CurrencyCode = "USDT",
            }
        };

        /// <summary>
        /// Keyed by on-chain transaction id, so repeated polls update the existing row for a
        /// transaction instead of adding a duplicate.
        /// </summary>
        Dictionary<string, ucPaymentTransaction> _transactionControls = new Dictionary<string, ucPaymentTransaction>();

        /// <summary>
        /// Shared setup for both public constructors; all three state panels start hidden and Load
        /// decides which one to show.
        /// </summary>
        private frmPayment()
        {
            InitializeComponent();

            Icon = Statics.DefaultFormIcon;

            _greyLabels.Add(lblDays);
            _greyLabels.Add(lblHours);
            _greyLabels.Add(lblMinutes);
            _greyLabels.Add(lblSeconds);
            _greyLabels.Add(lblExpiry);

            _greyLabels.Add(lblDays_Label);
            _greyLabels.Add(lblHours_Label);
            _greyLabels.Add(lblMinutes_Label);
            _greyLabels.Add(lblSeconds_Label);

            btnCreatePaymentRequest.Font = new Font("Segoe UI Semibold", 11F);

            // Sized for the header, one 380-pixel panel and the footer link, plus a margin; e.g.
            // 60 + 380 + 50 + 50 gives 540.
            Height = lblHeader.Height + pnlPaymentSetup.Height + lnkPoweredByLink.Height + 50;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Registers USD as a fiat currency so the amount control can treat SelectedCurrency
            // "USD" as fiat.
            numericValueControl1.AddCurrencyAndTypeToDictionary("USD", MITEVEX.Engine.Exchanges.CurrencyType.Fiat);

            // GetSelectedCurrency reads these Tags, so a radio button without an AlfaCoinCurrency
            // Tag can never be selected as a currency.
            rbtnUSDC.Tag = new AlfaCoinCurrency()
            {
                TypeCode = "usdcoin",
                CurrencyCode = "USDC",
            };

            rbtnUSDT.Tag = new AlfaCoinCurrency()
            {
                TypeCode = "tethererc20",
                CurrencyCode = "USDT",
            };

            // "n2" gives two decimals with group separators, e.g. 1234.5 becomes "1,234.50 USD" in
            // an English culture.
            lnkAmountDue.Text = Cashier.Instance.MinimumAmountDueUSD.ToString("n2") + " USD";

            lblAmountCopied.Visible = false;
            lblAddressCopied.Visible = false;
            pnlWaitingForConfirmation.Visible = false;
            pnlWaitingForPayment.Visible = false;
            pnlPaymentSetup.Visible = false;
        }

        public frmPayment(string transactionId) : this()
        {
            _paymentTransactionId = transactionId;
            _isHistoricView = true;
        }

        public frmPayment(BillingDeposit latestDeposit, PaymentStatusResult paymentStatus, string transactionId) : this()
        {
            _latestDeposit = latestDeposit;
            _latestOutstandingTransaction = paymentStatus;
            _paymentTransactionId = transactionId;
        }

        /// <summary>
        /// Applies the theme first, then creates the busy overlay, then takes the historic, resume
        /// or fresh-setup path.
        /// </summary>
        private async void frmPayment_Load(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();

                _busyControl = new ucBusy(this);

                if (_isHistoricView)
                {
                    _busyControl?.Show();
                    var latestPaymentState = await SW_WebService.Instance.GetPaymentStatus(_paymentTransactionId);
                    _busyControl?.Close();

                    // A null status makes ShowCorrectPanelFromPaymentStatus return at once, so no
                    // panel is shown and no timer starts.
                    ShowCorrectPanelFromPaymentStatus(latestPaymentState);
                }
                else
                {
                    // Asks the user only when an outstanding transaction is newer than the latest
                    // deposit; declining falls through to fresh setup.
                    if (MustContinuePayment())
                    {
                        ShowCorrectPanelFromPaymentStatus(_latestOutstandingTransaction);
                    }
                    else
                    {
                        _busyControl?.Show();

                        string minimumPaymentUSDConfig = await SW_WebService.Instance.GetConfigValue("MinimumPaymentUSD");

                        decimal minimumPaymentUSD;

                        // e.g. "250" sets a minimum of 250; a null or unparseable value such as
                        // "abc" uses 100.
                        if (minimumPaymentUSDConfig != null && decimal.TryParse(minimumPaymentUSDConfig, out minimumPaymentUSD))
                        {
                            numericValueControl1.MinimumValue = minimumPaymentUSD;
                        }
                        else
                        {
                            numericValueControl1.MinimumValue = 100;
                        }

                        lblPaymentAmount.Text = $"Payment amount: (min {numericValueControl1.MinimumValue} USD)";

                        // The starting amount is the larger of the amount due and the minimum;
                        // e.g. due 80 with minimum 100 starts at 100.
                        if (Cashier.Instance.MinimumAmountDueUSD > numericValueControl1.MinimumValue)
                        {
                            numericValueControl1.Value = Cashier.Instance.MinimumAmountDueUSD;
                        }
                        else
                        {
                            numericValueControl1.Value = numericValueControl1.MinimumValue;
                        }

                        // ShowPanel also closes the busy overlay shown above.
                        ShowPanel(pnlPaymentSetup);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; the form stays open with whatever panel was visible.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmPayment_Load));
            }
        }

        /// <summary>
        /// Confirmed returns before the timers start, because nothing is left to poll. Other
        /// statuses, including ones with no case here, still start the timers, and the first poll
        /// then handles them through UpdateFormAfterStatusTick.
        /// </summary>
        void ShowCorrectPanelFromPaymentStatus(PaymentStatusResult paymentStatus)
        {
            if (paymentStatus == null)
                return;

            switch (paymentStatus.PaymentStatus)
            {
                case PaymentStatus.Confirmed:
                    {
                        UpdateFormAfterStatusTick(paymentStatus);
                        return;
                    }
                case PaymentStatus.WaitingForConfirmation:
                    {
                        ShowPanel(pnlWaitingForConfirmation);
                        break;
                    }
                case PaymentStatus.New:
                case PaymentStatus.WaitingForPayment_Incomplete:
                    {
                        UpdateFormAfterStatusTick(paymentStatus);
                        break;
                    }
                default:
                    break;
            }

            CreateAndStartTimers();
        }

        /// <summary>
        /// True only when an outstanding transaction exists, is not older than the latest deposit
        /// and the user answers Yes.
        /// </summary>
        bool MustContinuePayment()
        {
            if (_latestOutstandingTransaction == null)
                return false;

            // With no deposit, MinValue makes any outstanding transaction count as newer.
            DateTime latestDepositTime = _latestDeposit == null ? DateTime.MinValue : _latestDeposit.DepositsTime;

            // e.g. a transaction at 09:00 and a deposit at 09:05 return false and the resume
            // prompt is skipped.
            if (_latestOutstandingTransaction.DateTime_UTC < latestDepositTime) // its a depoist that came in while this payment was in process
                return false;

            return swMessageBox.Show(
                "You have an incomplete payment\r\n\r\nWould you like to resume?",
                "Resume payment",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Called from Load and on every theme change, so each assignment must be safe to repeat.
        /// </summary>
        async Task SetThemeColors()
        {
            BackColor = ThemeColors.FRM_BackColor;

            // The Confirmed branch later swaps this loading animation for a tick icon.
            lblPaymentDetailMessage.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption4_32);

            foreach (var label in _greyLabels)
            {
                label.BackColor = ThemeColors.Empty;
                label.ForeColor = ThemeColors.LBL_PlainText;
            }

            numericValueControl1.PaddingFillColour = ThemeColors.FTR_SeparatorLineColor;

            numericValueControl1.BackColor = ThemeColors.TXT_BackColor;
            numericValueControl1.ForeColor = ThemeColors.NVC_NumbrColor;

            // Forces a repaint so the new colours appear without waiting for another invalidation.
            numericValueControl1.Invalidate();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        private void frmPayment_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Form form)
                    return;

                var myPen = new Pen(ThemeColors.FRM_BackColor_DMA, 4);

                // Inset keeps the 4-pixel stroke inside the client rectangle so none of it is
                // clipped at the edges.
                myPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

                e.Graphics.DrawRectangle(myPen, form.ClientRectangle);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Creates new timers on each call. The first countdown tick comes after 1 s and the first
        /// status poll after 100 ms; each callback then re-arms its own timer.
        /// </summary>
        void CreateAndStartTimers()
        {
            _paymentTimoutTimer = new System.Threading.Timer(PaymentTimeoutTimer_Tick);
            _paymentTimoutTimer?.Change(1000, Timeout.Infinite);

            _statusUpdateTimer = new System.Threading.Timer(StatusUpdateTimer_Tick);
            _statusUpdateTimer?.Change(100, Timeout.Infinite);
        }

        /// <summary>
        /// Column 3 starts as a zero-width absolute column; switching it to 50 percent makes it
        /// share space with the two 50-percent coin columns. The Tag and the list entry let the
        /// button be selected and its status Type be mapped back to "Test_LTC".
        /// </summary>
        void AddLTCT()
        {
            rbtnLTCT.Visible = true;

            tpnlCurrency.ColumnStyles[tpnlCurrency.ColumnStyles.Count - 1].SizeType = SizeType.Percent;
            tpnlCurrency.ColumnStyles[tpnlCurrency.ColumnStyles.Count - 1].Width = 50;

            AlfaCoinCurrency currency = new AlfaCoinCurrency()
            {
                TypeCode = "litecointestnet",
                CurrencyCode = "Test_LTC"
            };

            rbtnLTCT.Tag = currency;

            _alfaCoinCurrencies.Add(currency);
        }

        private void lnkPoweredByLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute is required for a URL so the shell opens it in the default
                // browser.
                var psi = new System.Diagnostics.ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "https://www.alfacoins.com/",
                };

                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lnkPoweredByLink_LinkClicked));
            }
        }

        /// <summary>
        /// Central handler for every status result; it runs on the UI thread and may stop the
        /// timers or close the form.
        /// </summary>
        void UpdateFormAfterStatusTick(PaymentStatusResult paymentRequestState)
        {
            // Timer callbacks arrive on pool threads; Invoke blocks until the UI thread has run
            // the same call.
            if (InvokeRequired)
            {
                Invoke(() => UpdateFormAfterStatusTick(paymentRequestState));
                return;
            }

            if (paymentRequestState.PaymentStatus == PaymentStatus.New ||
                paymentRequestState.PaymentStatus == PaymentStatus.WaitingForPayment_Incomplete)
            {
                _paymentRequestInitiationTime = paymentRequestState.DateTime_UTC;

                // e.g. requested 100.5 with 40 received leaves 60.5 to show.
                var remainingAmount = paymentRequestState.CoinRequestedAmount;

                if (paymentRequestState.CoinReceivedAmount != 0)
                {
                    remainingAmount = remainingAmount - paymentRequestState.CoinReceivedAmount;
                }
                
                // Null when the Type matches no known currency, in which case the amount is shown
                // without a currency code.
                var currency = _alfaCoinCurrencies.SingleOrDefault(x => x.TypeCode == paymentRequestState.Type);

                SetupWaitingForPaymentPanel(
                    paymentRequestState.Address,
                    remainingAmount,
                    currency?.CurrencyCode);

                if (paymentRequestState.PaymentStatus == PaymentStatus.WaitingForPayment_Incomplete)
                {
                    lblPartialPaymentRecieved.LabelType = swLabel.Type.Error;

                    // Uses the raw Type, not the display code, in the partial-payment message.
                    lblPartialPaymentRecieved.Text = $"{NumberUtils.ToNiceNumber(paymentRequestState.CoinReceivedAmount)} of {NumberUtils.ToNiceNumber(paymentRequestState.CoinRequestedAmount)} {paymentRequestState.Type} paid.\r\nPlease pay outstanding amount reflected below.";
                }
                else
                {
                    lblPartialPaymentRecieved.LabelType = swLabel.Type.PlainText;
                    lblPartialPaymentRecieved.Text = "Amount";
                }

                ShowPanel(pnlWaitingForPayment);

                return;
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.WaitingForConfirmation)
            {
                // Waiting and confirmed share one panel; only the header and message text tell
                // them apart.
                lblHeader.Text = "Awaiting Confirmation";

                ShowPanel(pnlWaitingForConfirmation);

                UpdateTransactionsPanel(paymentRequestState.TxIDs, paymentRequestState.RequiredConfirmations);
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.Confirmed)
            {
                lblHeader.Text = "Payment Successful";

                // Replaces the loading animation with a recoloured tick icon to mark completion.
                lblPaymentDetailMessage.Text = "Your payment was successful\r\n\r\nYour account balance has been updated";
                lblPaymentDetailMessage.Image = ThemeIcons.ChangeColor(Properties.Resources.PreApproved, ThemeColors.PlainTextGray);

                ShowPanel(pnlWaitingForConfirmation);

                UpdateTransactionsPanel(paymentRequestState.TxIDs, paymentRequestState.RequiredConfirmations);

                // Nulling the fields means the pending StatusUpdateTimer_Tick finally finds no
                // timer and does not re-arm it.
                _paymentTimoutTimer?.Dispose(); _paymentTimoutTimer = null;
                _statusUpdateTimer?.Dispose(); _statusUpdateTimer = null;
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.Expired)
            {
                _paymentTimoutTimer?.Dispose(); _paymentTimoutTimer = null;

                _statusUpdateTimer.Dispose(); _statusUpdateTimer = null;

                swMessageBox.Show("The payment has expired.", "Payment Expired", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                // Closing the form ends polling; a later callback then hits
                // ObjectDisposedException and stops re-arming.
                Close();
            }
            else
            {
                // Any status not handled above is logged and the dialog closes.
                Loggers.Instance?.LoggerAsync?.Warn("Unknown payment status " + paymentRequestState.Status);

                swMessageBox.Show("There was an error monitoring the status of your payment. Please check the logs.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                Close();
            }
        }

        /// <summary>
        /// Re-arms 3 s after each poll finishes, so polls never overlap however slow the service
        /// is. A null status skips the update but still re-arms through finally.
        /// ObjectDisposedException, raised once the form is gone, stops the loop.
        /// </summary>
        async void StatusUpdateTimer_Tick(object state)
        {
            var reset = true;
            try
            {
                var paymentStatus = await SW_WebService.Instance.GetPaymentStatus(_paymentTransactionId);

                if (paymentStatus == null)
                    return;

                UpdateFormAfterStatusTick(paymentStatus);
            }
            catch (ObjectDisposedException) { reset = false; }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Failed to get update of payment state. " + ex.Message, nameof(StatusUpdateTimer_Tick));
            }
            finally
            {
                if (reset)
                    _statusUpdateTimer?.Change(3000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Returns early when the panel is already visible, which also leaves the busy overlay
        /// untouched; otherwise it closes the overlay and hides the other two panels.
        /// </summary>
        void ShowPanel(Panel pnl)
        {
            if (pnl.Visible)
                return;

            _busyControl?.Close();

            if (pnl == pnlPaymentSetup)
            {
                pnlWaitingForConfirmation.Visible = false;
                pnlWaitingForPayment.Visible = false;
                pnlPaymentSetup.Visible = true;
            }
            else if (pnl == pnlWaitingForPayment)
            {
                pnlPaymentSetup.Visible = false;
                pnlWaitingForConfirmation.Visible = false;
                pnlWaitingForPayment.Visible = true;
            }
            else if (pnl == pnlWaitingForConfirmation)
            {
                pnlPaymentSetup.Visible = false;
                pnlWaitingForPayment.Visible = false;
                pnlWaitingForConfirmation.Visible = true;
                
            }
        }

        /// <summary>
        /// Returns the Tag of the first checked radio button that carries an AlfaCoinCurrency, or
        /// null when none is checked.
        /// </summary>
        private AlfaCoinCurrency GetSelectedCurrency()
        {
            foreach (var c in tpnlCurrency.Controls)
            {
                if (c is RadioButton rb)
                {
                    if (rb.Checked)
                    {
                        if (rb.Tag is AlfaCoinCurrency al)
                        {
                            return al;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Resets the amount to the larger of the amount due and the minimum, the same rule Load
        /// uses.
        /// </summary>
        private void lnkAmountDue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Cashier.Instance.MinimumAmountDueUSD > numericValueControl1.MinimumValue)
            {
                numericValueControl1.Value = Cashier.Instance.MinimumAmountDueUSD;
            }
            else
            {
                numericValueControl1.Value = numericValueControl1.MinimumValue;
            }
        }

        private async void btnCreatePaymentRequest_Click(object sender, EventArgs e)
        {
            try
            { 
                var activeCurrency = GetSelectedCurrency();

                if (activeCurrency == null)
                {
                    swMessageBox.Show("Please select payment currency", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Null when the text box holds no usable number; this check comes after the
                // currency check.
                var paymentAmountUSD = numericValueControl1.CurrentTextBoxValue;

                if (!paymentAmountUSD.HasValue)
                {
                    swMessageBox.Show("Please enter payment amount", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                _busyControl?.UpdateMessage("Creating deposit address");
                _busyControl?.Show();

                // Sends the coin's TypeCode, not its display code, along with the USD amount.
                var newTransaction = await SW_WebService.Instance.CreatePaymentRequest(activeCurrency.TypeCode, numericValueControl1.CurrentTextBoxValue.Value);

                // A missing transaction or a blank address counts as a failure, because there
                // would be nothing to pay to.
                if (newTransaction == null || string.IsNullOrWhiteSpace(newTransaction.Address))
                {
                    swMessageBox.Show($"There was an error creating the payment address for {activeCurrency.CurrencyCode}.{Environment.NewLine}Either try another coin or contact support.", "Error creating address", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    _busyControl?.Close();
                    return;
                }

                // Stored before the timers start so that the first poll queries the new
                // transaction.
                _paymentTransactionId = newTransaction.Id;

                SetupWaitingForPaymentPanel(
                    newTransaction.Address,
                    newTransaction.CoinAmount,
                    activeCurrency.CurrencyCode);

                ShowPanel(pnlWaitingForPayment);

                CreateAndStartTimers();

                activeCurrency = null;
            }
            catch (Exception ex)
            {
                _busyControl?.Close();
                swMessageBox.Show($"There was an error creating the payment request.{Environment.NewLine}Please try again or contact support.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnCreatePaymentRequest_Click));
            }
        }

        /// <summary>
        /// Fills the address, amount and QR code; the caller chooses when to show the panel.
        /// </summary>
        void SetupWaitingForPaymentPanel(string address, decimal coinAmount, string currency)
        {
            lblHeader.Text = "One Time Payment Address";

            lnkAddress.Text = address;
            lnkAddress.Tag = address;

            // The decimal count returned by TrimDecimal sets the N format precision, so the amount
            // keeps its significant decimals.
            lnkAmount.Text = $"{coinAmount.TrimDecimal(out int decimals).ToString($"N{decimals}")} {currency}";
            // Tag keeps the unformatted amount, so copying gives the number without group
            // separators or a currency code.
            lnkAmount.Tag = coinAmount.ToString();

            using var qrGenerator = new QRCodeGenerator();
            // ECC level Q is the QR level that recovers from about a quarter of the symbol being
            // damaged; GetGraphic(20) draws 20 pixels per module.
            using var qrCodeData = qrGenerator.CreateQrCode(address, QRCodeGenerator.ECCLevel.Q);
            using var qrCode = new QRCode(qrCodeData);
            var qrCodeImage = qrCode.GetGraphic(20);

            // The new image is assigned before the old one is disposed, so the picture box never
            // points at a freed bitmap.
            var oldImage = picQRCode.Image;
            picQRCode.Image = qrCodeImage;
            oldImage?.Dispose();
        }

        void UpdateExpiresIn()
        {
            if (InvokeRequired)
            {
                Invoke(UpdateExpiresIn);
                return;
            }

            if (_paymentRequestInitiationTime == null)
            {
                lblDays.Text = "-";
                lblHours.Text = "-";
                lblMinutes.Text = "-";
                lblSeconds.Text = "-";

                return;
            }

            // The deadline is 7200 minutes, or five days, after initiation; e.g. started at 10:00
            // UTC and now 12:30 the same day leaves 4 d 21 h 30 m 0 s.
            var diffTime = _paymentRequestInitiationTime.Value.AddMinutes(7200).Subtract(DateTime.UtcNow);

            lblDays.Text = diffTime.Days.ToString();
            lblHours.Text = diffTime.Hours.ToString();
            lblMinutes.Text = diffTime.Minutes.ToString();
            lblSeconds.Text = diffTime.Seconds.ToString();
        }

        /// <summary>
        /// Hides every "Copied" hint, including those on transaction rows, so only the one just
        /// used stays visible.
        /// </summary>
        private void SetCopiedLabelStatus(Label lblToShow)
        {
            lblAddressCopied.Visible = false;
            lblAmountCopied.Visible = false;

            foreach (var transControl in _transactionControls)
            {
                transControl.Value.CopyLabel.Visible = false;
            }

            lblToShow.Visible = true;
        }

        void SetClipboardTextAndStartTimer(string text)
        {
            _clipboardCopiedString = text;

            // Called from click handlers on the UI thread, where clipboard access works.
            Clipboard.SetText(_clipboardCopiedString);

            _clipboardTimer = new System.Threading.Timer(ClipboardTimer_Tick);
            _clipboardTimer?.Change(500, Timeout.Infinite);
        }

        /// <summary>
        /// Shared by the address and amount links; the text to copy comes from each link's Tag
        /// rather than its displayed text.
        /// </summary>
        private void lnkAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (sender is not LinkLabel lnk)
                    return;

                if (lnk.Tag is not string copyText)
                    return;
                
                Label copiedLabel;

                if (lnk == lnkAddress)
                {
                    copiedLabel = lblAddressCopied;
                }
                else if (lnk == lnkAmount)
                {
                    copiedLabel = lblAmountCopied;
                }
                else
                    return;

                // Trims the copied text of surrounding white space.
                SetClipboardTextAndStartTimer(copyText.Trim());

                SetCopiedLabelStatus(copiedLabel);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lnkAddress_LinkClicked));
            }
        }

        /// <summary>
        /// Clipboard access needs the UI thread, so the pool-thread call re-invokes itself there.
        /// Both the outer and the inner call reach finally and re-arm the same timer, which only
        /// resets its 500 ms due time.
        /// </summary>
        async void ClipboardTimer_Tick(object state)
        {
            var reset = true;

            try
            {
                if (InvokeRequired)
                {
                    Invoke(() => ClipboardTimer_Tick(state));
                    return;
                }

                // Hides the hints once nothing was copied or the user has put something else on
                // the clipboard.
                if (_clipboardCopiedString == null || Clipboard.GetText() != _clipboardCopiedString) // we havent clicked anything or clipboard dosent have what we copied anymore
                {
                    lblAmountCopied.Visible = false;
                    lblAddressCopied.Visible = false;

                    foreach (var transControl in _transactionControls)
                    {
                        transControl.Value.CopyLabel.Visible = false;
                    }

                    _clipboardCopiedString = null;

                    // After disposal the field is nulled, so finally's ?. finds nothing and the
                    // check stops.
                    if (_clipboardTimer != null)
                        await _clipboardTimer.DisposeAsync();

                    _clipboardTimer = null;
                }
            }
            catch (ObjectDisposedException) { reset = false; }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Failed to get update of payment state. " + ex.Message, nameof(ClipboardTimer_Tick));
            }
            finally
            {
                if (reset)
                    _clipboardTimer?.Change(500, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Always re-arms in finally, so one failed countdown update does not stop later ticks.
        /// </summary>
        void PaymentTimeoutTimer_Tick(object state)
        {
            try
            {
                UpdateExpiresIn();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(PaymentTimeoutTimer_Tick));
            }
            finally
            {
                _paymentTimoutTimer?.Change(1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// TryAdd keeps an existing row, so each poll refreshes the confirmation count on the same
        /// control. A null dictionary leaves the panel unchanged.
        /// </summary>
        void UpdateTransactionsPanel(Dictionary<string, OnChainTransactionIDs> txIDs, int requiredConfirmations)
        {
            if (txIDs == null)
                return;

            foreach (var x in txIDs)
            {
                _transactionControls.TryAdd(x.Key, new ucPaymentTransaction());

                if (!_transactionControls.TryGetValue(x.Key, out var ctrl))
                    return;

                ctrl.RequiredConfirmations = requiredConfirmations;
                // A transaction with no confirmation count yet shows 0.
                ctrl.Confirmations = x.Value.TransactionConfirmations.GetValueOrDefault();
                ctrl.Text = x.Key;

                // Removing the handler before adding it keeps exactly one subscription however
                // many polls pass.
                ctrl.LinkClicked -= lnkTransactionId_LinkClicked;
                ctrl.LinkClicked += lnkTransactionId_LinkClicked;

                ctrl.Dock = DockStyle.Top;

                // Rows dock to the top in the order they were first added.
                if (!pnlTransactions.Controls.Contains(ctrl))
                    pnlTransactions.Controls.Add(ctrl);

                ctrl.Invalidate();
                ctrl.Refresh();
            }
        }

        /// <summary>
        /// Copies the transaction id shown on the row and marks that row's own "Copied" hint.
        /// </summary>
        private void lnkTransactionId_LinkClicked(object sender, EventArgs e)
        {
            if (sender is not ucPaymentTransaction ctrl)
                return;

            SetClipboardTextAndStartTimer(ctrl.Text);

            SetCopiedLabelStatus(ctrl.CopyLabel);
        }

        /// <summary>
        /// Timers are stopped first so that no callback runs against controls that base.Dispose is
        /// tearing down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _statusUpdateTimer?.Dispose();
            _statusUpdateTimer = null;

            _paymentTimoutTimer?.Dispose();
            _paymentTimoutTimer = null;

            _clipboardTimer?.Dispose();
            _clipboardTimer = null;

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the three state panels all dock to the top under the header, so hiding
        /// two leaves the visible one directly below it. rbtnLTCT starts hidden in a zero-width
        /// column until AddLTCT widens it.
        /// </summary>
        private void InitializeComponent()
        {
            lnkAmount = new swLinkLabel();
            lnkAddress = new swLinkLabel();
            lblHeader = new swLabel();
            lblSendExact = new swLabel();
            pnlWaitingForPayment = new Panel();
            tpnlAddress = new TableLayoutPanel();
            lblAmountCopied = new swLabel();
            lblPartialPaymentRecieved = new swLabel();
            lblAddress = new swLabel();
            lblAddressCopied = new swLabel();
            lblAddressWarning = new swLabel();
            tpnlAddressQR = new TableLayoutPanel();
            picQRCode = new PictureBox();
            tpnlLastDeposits = new TableLayoutPanel();
            lblExpiry = new Label();
            lblSeconds = new Label();
            lblHours_Label = new Label();
            lblMinutes = new Label();
            lblDays_Label = new Label();
            lblDays = new Label();
            lblHours = new Label();
            lblMinutes_Label = new Label();
            lblSeconds_Label = new Label();
            pnlPaymentSetup = new Panel();
            pnlPaymentAmount = new Panel();
            panel1 = new Panel();
            numericValueControl1 = new Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl();
            lblPaymentAmount = new swLabel();
            tpnlCurrency = new TableLayoutPanel();
            rbtnLTCT = new swRadioButton();
            lblPaymentCurrency = new swLabel();
            rbtnUSDC = new swRadioButton();
            rbtnUSDT = new swRadioButton();
            pnlAmountDue = new Panel();
            lnkAmountDue = new swLinkLabel();
            lblAmountDue_Label = new swLabel();
            btnCreatePaymentRequest = new swButton();
            lnkPoweredByLink = new swLinkLabel();
            pnlWaitingForConfirmation = new Panel();
            pnlTransactions = new Panel();
            swLabel2 = new swLabel();
            lblPaymentDetailMessage = new swLabel();
            pnlWaitingForPayment.SuspendLayout();
            tpnlAddress.SuspendLayout();
            tpnlAddressQR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)picQRCode).BeginInit();
            tpnlLastDeposits.SuspendLayout();
            pnlPaymentSetup.SuspendLayout();
            pnlPaymentAmount.SuspendLayout();
            panel1.SuspendLayout();
            tpnlCurrency.SuspendLayout();
            pnlAmountDue.SuspendLayout();
            pnlWaitingForConfirmation.SuspendLayout();
            SuspendLayout();
            // 
            // lnkAmount
            // 
            lnkAmount.DisabledLinkColor = Color.DimGray;
            lnkAmount.Dock = DockStyle.Fill;
            lnkAmount.HideInPrivacyMode = false;
            lnkAmount.ImageAlign = ContentAlignment.MiddleLeft;
            lnkAmount.LinkBehavior = LinkBehavior.HoverUnderline;
            lnkAmount.Location = new Point(40, 70);
            lnkAmount.Margin = new Padding(0);
            lnkAmount.Name = "lnkAmount";
            lnkAmount.PrivacyModeReplacementText = "***";
            lnkAmount.Size = new Size(267, 20);
            lnkAmount.TabIndex = 0;
            lnkAmount.TabStop = true;
            lnkAmount.Text = "XXX USDC";
            lnkAmount.TextAlign = ContentAlignment.MiddleCenter;
            lnkAmount.LinkClicked += lnkAddress_LinkClicked;
            // 
            // lnkAddress
            // 
            lnkAddress.AutoEllipsis = true;
            lnkAddress.DisabledLinkColor = Color.DimGray;
            lnkAddress.Dock = DockStyle.Fill;
            lnkAddress.HideInPrivacyMode = false;
            lnkAddress.ImageAlign = ContentAlignment.MiddleLeft;
            lnkAddress.LinkBehavior = LinkBehavior.HoverUnderline;
            lnkAddress.Location = new Point(40, 20);
            lnkAddress.Margin = new Padding(0);
            lnkAddress.Name = "lnkAddress";
            lnkAddress.PrivacyModeReplacementText = "***";
            lnkAddress.Size = new Size(267, 20);
            lnkAddress.TabIndex = 1;
            lnkAddress.TabStop = true;
            lnkAddress.Text = "Deposit address";
            lnkAddress.TextAlign = ContentAlignment.MiddleCenter;
            lnkAddress.LinkClicked += lnkAddress_LinkClicked;
            // 
            // lblHeader
            // 
            lblHeader.Dock = DockStyle.Top;
            lblHeader.FontWeighting = swLabel.FontWeight.Default;
            lblHeader.HideInPrivacyMode = false;
            lblHeader.LabelType = swLabel.Type.Heading;
            lblHeader.Location = new Point(4, 4);
            lblHeader.Margin = new Padding(4, 0, 4, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.PrivacyModeReplacementText = "***";
            lblHeader.Size = new Size(347, 60);
            lblHeader.TabIndex = 2;
            lblHeader.Text = "New Payment";
            lblHeader.TextAlign = ContentAlignment.MiddleCenter;
            lblHeader.WidgetLabelFontSize = 15F;
            // 
            // lblSendExact
            // 
            lblSendExact.Dock = DockStyle.Top;
            lblSendExact.FontWeighting = swLabel.FontWeight.Semibold;
            lblSendExact.HideInPrivacyMode = false;
            lblSendExact.LabelType = swLabel.Type.PlainText;
            lblSendExact.Location = new Point(0, 75);
            lblSendExact.Margin = new Padding(0);
            lblSendExact.Name = "lblSendExact";
            lblSendExact.PrivacyModeReplacementText = "***";
            lblSendExact.Size = new Size(347, 35);
            lblSendExact.TabIndex = 3;
            lblSendExact.Text = "Send the EXACT amount. ONLY ERC20";
            lblSendExact.TextAlign = ContentAlignment.MiddleCenter;
            lblSendExact.WidgetLabelFontSize = 15F;
            // 
            // pnlWaitingForPayment
            // 
            pnlWaitingForPayment.Controls.Add(tpnlAddress);
            pnlWaitingForPayment.Controls.Add(lblAddressWarning);
            pnlWaitingForPayment.Controls.Add(tpnlAddressQR);
            pnlWaitingForPayment.Controls.Add(lblSendExact);
            pnlWaitingForPayment.Controls.Add(tpnlLastDeposits);
            pnlWaitingForPayment.Dock = DockStyle.Top;
            pnlWaitingForPayment.Location = new Point(4, 444);
            pnlWaitingForPayment.Margin = new Padding(4, 3, 4, 3);
            pnlWaitingForPayment.Name = "pnlWaitingForPayment";
            pnlWaitingForPayment.Size = new Size(347, 380);
            pnlWaitingForPayment.TabIndex = 4;
            // 
            // tpnlAddress
            // 
            tpnlAddress.AutoSize = true;
            tpnlAddress.ColumnCount = 3;
            tpnlAddress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            tpnlAddress.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tpnlAddress.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            tpnlAddress.Controls.Add(lnkAmount, 1, 3);
            tpnlAddress.Controls.Add(lblAmountCopied, 2, 3);
            tpnlAddress.Controls.Add(lblPartialPaymentRecieved, 1, 2);
            tpnlAddress.Controls.Add(lblAddress, 1, 0);
            tpnlAddress.Controls.Add(lnkAddress, 1, 1);
            tpnlAddress.Controls.Add(lblAddressCopied, 2, 1);
            tpnlAddress.Dock = DockStyle.Top;
            tpnlAddress.Location = new Point(0, 280);
            tpnlAddress.Name = "tpnlAddress";
            tpnlAddress.RowCount = 4;
            tpnlAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tpnlAddress.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlAddress.Size = new Size(347, 90);
            tpnlAddress.TabIndex = 36;
            // 
            // lblAmountCopied
            // 
            lblAmountCopied.Dock = DockStyle.Fill;
            lblAmountCopied.FontWeighting = swLabel.FontWeight.Default;
            lblAmountCopied.HideInPrivacyMode = false;
            lblAmountCopied.LabelType = swLabel.Type.SubText;
            lblAmountCopied.Location = new Point(307, 70);
            lblAmountCopied.Margin = new Padding(0);
            lblAmountCopied.Name = "lblAmountCopied";
            lblAmountCopied.PrivacyModeReplacementText = "***";
            lblAmountCopied.Size = new Size(40, 20);
            lblAmountCopied.TabIndex = 8;
            lblAmountCopied.Text = "Copied";
            lblAmountCopied.TextAlign = ContentAlignment.MiddleLeft;
            lblAmountCopied.WidgetLabelFontSize = 15F;
            // 
            // lblPartialPaymentRecieved
            // 
            lblPartialPaymentRecieved.Dock = DockStyle.Fill;
            lblPartialPaymentRecieved.FontWeighting = swLabel.FontWeight.Semibold;
            lblPartialPaymentRecieved.HideInPrivacyMode = false;
            lblPartialPaymentRecieved.LabelType = swLabel.Type.PlainText;
            lblPartialPaymentRecieved.Location = new Point(40, 40);
            lblPartialPaymentRecieved.Margin = new Padding(0);
            lblPartialPaymentRecieved.Name = "lblPartialPaymentRecieved";
            lblPartialPaymentRecieved.PrivacyModeReplacementText = "***";
            lblPartialPaymentRecieved.Size = new Size(267, 30);
            lblPartialPaymentRecieved.TabIndex = 35;
            lblPartialPaymentRecieved.Text = "Amount";
            lblPartialPaymentRecieved.TextAlign = ContentAlignment.BottomCenter;
            lblPartialPaymentRecieved.WidgetLabelFontSize = 15F;
            // 
            // lblAddress
            // 
            lblAddress.Dock = DockStyle.Fill;
            lblAddress.FontWeighting = swLabel.FontWeight.Semibold;
            lblAddress.HideInPrivacyMode = false;
            lblAddress.LabelType = swLabel.Type.PlainText;
            lblAddress.Location = new Point(40, 0);
            lblAddress.Margin = new Padding(0);
            lblAddress.Name = "lblAddress";
            lblAddress.PrivacyModeReplacementText = "***";
            lblAddress.Size = new Size(267, 20);
            lblAddress.TabIndex = 5;
            lblAddress.Text = "Address";
            lblAddress.TextAlign = ContentAlignment.BottomCenter;
            lblAddress.WidgetLabelFontSize = 15F;
            // 
            // lblAddressCopied
            // 
            lblAddressCopied.Dock = DockStyle.Fill;
            lblAddressCopied.FontWeighting = swLabel.FontWeight.Default;
            lblAddressCopied.HideInPrivacyMode = false;
            lblAddressCopied.LabelType = swLabel.Type.SubText;
            lblAddressCopied.Location = new Point(307, 20);
            lblAddressCopied.Margin = new Padding(0);
            lblAddressCopied.Name = "lblAddressCopied";
            lblAddressCopied.PrivacyModeReplacementText = "***";
            lblAddressCopied.Size = new Size(40, 20);
            lblAddressCopied.TabIndex = 9;
            lblAddressCopied.Text = "Copied";
            lblAddressCopied.TextAlign = ContentAlignment.MiddleLeft;
            lblAddressCopied.WidgetLabelFontSize = 15F;
            // 
            // lblAddressWarning
            // 
            lblAddressWarning.Dock = DockStyle.Top;
            lblAddressWarning.FontWeighting = swLabel.FontWeight.Default;
            lblAddressWarning.HideInPrivacyMode = false;
            lblAddressWarning.LabelType = swLabel.Type.Error;
            lblAddressWarning.Location = new Point(0, 250);
            lblAddressWarning.Margin = new Padding(4, 0, 4, 0);
            lblAddressWarning.Name = "lblAddressWarning";
            lblAddressWarning.Padding = new Padding(0, 5, 0, 0);
            lblAddressWarning.PrivacyModeReplacementText = "***";
            lblAddressWarning.Size = new Size(347, 30);
            lblAddressWarning.TabIndex = 6;
            lblAddressWarning.Text = "Do not reuse this address";
            lblAddressWarning.TextAlign = ContentAlignment.TopCenter;
            lblAddressWarning.WidgetLabelFontSize = 15F;
            // 
            // tpnlAddressQR
            // 
            tpnlAddressQR.ColumnCount = 3;
            tpnlAddressQR.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlAddressQR.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            tpnlAddressQR.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlAddressQR.Controls.Add(picQRCode, 1, 0);
            tpnlAddressQR.Dock = DockStyle.Top;
            tpnlAddressQR.Location = new Point(0, 110);
            tpnlAddressQR.Name = "tpnlAddressQR";
            tpnlAddressQR.RowCount = 1;
            tpnlAddressQR.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tpnlAddressQR.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlAddressQR.Size = new Size(347, 140);
            tpnlAddressQR.TabIndex = 8;
            // 
            // picQRCode
            // 
            picQRCode.Dock = DockStyle.Fill;
            picQRCode.Location = new Point(103, 0);
            picQRCode.Margin = new Padding(0);
            picQRCode.Name = "picQRCode";
            picQRCode.Size = new Size(140, 140);
            picQRCode.SizeMode = PictureBoxSizeMode.Zoom;
            picQRCode.TabIndex = 7;
            picQRCode.TabStop = false;
            // 
            // tpnlLastDeposits
            // 
            tpnlLastDeposits.ColumnCount = 5;
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tpnlLastDeposits.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tpnlLastDeposits.Controls.Add(lblExpiry, 0, 0);
            tpnlLastDeposits.Controls.Add(lblSeconds, 4, 1);
            tpnlLastDeposits.Controls.Add(lblHours_Label, 2, 0);
            tpnlLastDeposits.Controls.Add(lblMinutes, 3, 1);
            tpnlLastDeposits.Controls.Add(lblDays_Label, 1, 0);
            tpnlLastDeposits.Controls.Add(lblDays, 1, 1);
            tpnlLastDeposits.Controls.Add(lblHours, 2, 1);
            tpnlLastDeposits.Controls.Add(lblMinutes_Label, 3, 0);
            tpnlLastDeposits.Controls.Add(lblSeconds_Label, 4, 0);
            tpnlLastDeposits.Dock = DockStyle.Top;
            tpnlLastDeposits.Location = new Point(0, 0);
            tpnlLastDeposits.Margin = new Padding(4, 3, 4, 3);
            tpnlLastDeposits.Name = "tpnlLastDeposits";
            tpnlLastDeposits.Padding = new Padding(30, 10, 30, 20);
            tpnlLastDeposits.RowCount = 2;
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Percent, 63.636364F));
            tpnlLastDeposits.RowStyles.Add(new RowStyle(SizeType.Percent, 36.363636F));
            tpnlLastDeposits.Size = new Size(347, 75);
            tpnlLastDeposits.TabIndex = 34;
            // 
            // lblExpiry
            // 
            lblExpiry.AutoSize = true;
            lblExpiry.Dock = DockStyle.Fill;
            lblExpiry.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblExpiry.ForeColor = Color.FromArgb(50, 50, 50);
            lblExpiry.ImageAlign = ContentAlignment.MiddleLeft;
            lblExpiry.Location = new Point(34, 10);
            lblExpiry.Margin = new Padding(4, 0, 4, 0);
            lblExpiry.Name = "lblExpiry";
            tpnlLastDeposits.SetRowSpan(lblExpiry, 2);
            lblExpiry.Size = new Size(49, 45);
            lblExpiry.TabIndex = 37;
            lblExpiry.Text = "Expiry";
            lblExpiry.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblSeconds
            // 
            lblSeconds.AutoSize = true;
            lblSeconds.Dock = DockStyle.Fill;
            lblSeconds.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblSeconds.ForeColor = Color.FromArgb(27, 86, 95);
            lblSeconds.Location = new Point(262, 38);
            lblSeconds.Margin = new Padding(4, 0, 4, 0);
            lblSeconds.Name = "lblSeconds";
            lblSeconds.Size = new Size(51, 17);
            lblSeconds.TabIndex = 35;
            lblSeconds.Text = "-";
            lblSeconds.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblHours_Label
            // 
            lblHours_Label.AutoSize = true;
            lblHours_Label.Dock = DockStyle.Fill;
            lblHours_Label.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblHours_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblHours_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblHours_Label.Location = new Point(148, 10);
            lblHours_Label.Margin = new Padding(4, 0, 4, 0);
            lblHours_Label.Name = "lblHours_Label";
            lblHours_Label.Size = new Size(49, 28);
            lblHours_Label.TabIndex = 22;
            lblHours_Label.Text = "Hours";
            lblHours_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblMinutes
            // 
            lblMinutes.AutoSize = true;
            lblMinutes.Dock = DockStyle.Fill;
            lblMinutes.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblMinutes.ForeColor = Color.FromArgb(27, 86, 95);
            lblMinutes.Location = new Point(205, 38);
            lblMinutes.Margin = new Padding(4, 0, 4, 0);
            lblMinutes.Name = "lblMinutes";
            lblMinutes.Size = new Size(49, 17);
            lblMinutes.TabIndex = 26;
            lblMinutes.Text = "-";
            lblMinutes.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblDays_Label
            // 
            lblDays_Label.AutoSize = true;
            lblDays_Label.Dock = DockStyle.Fill;
            lblDays_Label.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblDays_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblDays_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblDays_Label.Location = new Point(91, 10);
            lblDays_Label.Margin = new Padding(4, 0, 4, 0);
            lblDays_Label.Name = "lblDays_Label";
            lblDays_Label.Size = new Size(49, 28);
            lblDays_Label.TabIndex = 30;
            lblDays_Label.Text = "Days";
            lblDays_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblDays
            // 
            lblDays.AutoSize = true;
            lblDays.Dock = DockStyle.Fill;
            lblDays.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblDays.ForeColor = Color.FromArgb(27, 86, 95);
            lblDays.Location = new Point(91, 38);
            lblDays.Margin = new Padding(4, 0, 4, 0);
            lblDays.Name = "lblDays";
            lblDays.Size = new Size(49, 17);
            lblDays.TabIndex = 25;
            lblDays.Text = "-";
            lblDays.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblHours
            // 
            lblHours.AutoSize = true;
            lblHours.Dock = DockStyle.Fill;
            lblHours.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point);
            lblHours.ForeColor = Color.FromArgb(27, 86, 95);
            lblHours.Location = new Point(148, 38);
            lblHours.Margin = new Padding(4, 0, 4, 0);
            lblHours.Name = "lblHours";
            lblHours.Size = new Size(49, 17);
            lblHours.TabIndex = 30;
            lblHours.Text = "-";
            lblHours.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblMinutes_Label
            // 
            lblMinutes_Label.AutoSize = true;
            lblMinutes_Label.Dock = DockStyle.Fill;
            lblMinutes_Label.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblMinutes_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblMinutes_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblMinutes_Label.Location = new Point(205, 10);
            lblMinutes_Label.Margin = new Padding(4, 0, 4, 0);
            lblMinutes_Label.Name = "lblMinutes_Label";
            lblMinutes_Label.Size = new Size(49, 28);
            lblMinutes_Label.TabIndex = 29;
            lblMinutes_Label.Text = "Mins";
            lblMinutes_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblSeconds_Label
            // 
            lblSeconds_Label.AutoSize = true;
            lblSeconds_Label.Dock = DockStyle.Fill;
            lblSeconds_Label.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Regular, GraphicsUnit.Point);
            lblSeconds_Label.ForeColor = Color.FromArgb(50, 50, 50);
            lblSeconds_Label.ImageAlign = ContentAlignment.MiddleLeft;
            lblSeconds_Label.Location = new Point(262, 10);
            lblSeconds_Label.Margin = new Padding(4, 0, 4, 0);
            lblSeconds_Label.Name = "lblSeconds_Label";
            lblSeconds_Label.Size = new Size(51, 28);
            lblSeconds_Label.TabIndex = 36;
            lblSeconds_Label.Text = "Secs";
            lblSeconds_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pnlPaymentSetup
            // 
            pnlPaymentSetup.Controls.Add(pnlPaymentAmount);
            pnlPaymentSetup.Controls.Add(tpnlCurrency);
            pnlPaymentSetup.Controls.Add(pnlAmountDue);
            pnlPaymentSetup.Controls.Add(btnCreatePaymentRequest);
            pnlPaymentSetup.Dock = DockStyle.Top;
            pnlPaymentSetup.Location = new Point(4, 64);
            pnlPaymentSetup.Margin = new Padding(4, 3, 4, 3);
            pnlPaymentSetup.Name = "pnlPaymentSetup";
            pnlPaymentSetup.Padding = new Padding(35, 4, 35, 20);
            pnlPaymentSetup.Size = new Size(347, 380);
            pnlPaymentSetup.TabIndex = 5;
            // 
            // pnlPaymentAmount
            // 
            pnlPaymentAmount.Controls.Add(panel1);
            pnlPaymentAmount.Controls.Add(lblPaymentAmount);
            pnlPaymentAmount.Dock = DockStyle.Top;
            pnlPaymentAmount.Location = new Point(35, 184);
            pnlPaymentAmount.Name = "pnlPaymentAmount";
            pnlPaymentAmount.Size = new Size(277, 80);
            pnlPaymentAmount.TabIndex = 9;
            // 
            // panel1
            // 
            panel1.Controls.Add(numericValueControl1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(120, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(0, 20, 0, 0);
            panel1.Size = new Size(157, 80);
            panel1.TabIndex = 7;
            // 
            // numericValueControl1
            // 
            numericValueControl1.AllowZeroValue = false;
            numericValueControl1.BackColor = Color.White;
            numericValueControl1.BorderStyle = swBorderStyle.Line;
            numericValueControl1.ButtonStyleOption = ThemeStyleOption.StyleOptionTwo;
            numericValueControl1.Dock = DockStyle.Top;
            numericValueControl1.HideOnMouseClickOffControl = false;
            numericValueControl1.HighlightCurrency = true;
            numericValueControl1.HighlightOnFocus = false;
            numericValueControl1.IncrementDecrementWidth = 20;
            numericValueControl1.IncrementSize = new decimal(new int[] { 1, 0, 0, 0 });
            numericValueControl1.IsApproxomateValue = false;
            numericValueControl1.IsDefaultQuantityUnit = false;
            numericValueControl1.IsEditData = false;
            numericValueControl1.Location = new Point(0, 20);
            numericValueControl1.Margin = new Padding(4, 3, 4, 3);
            numericValueControl1.MaximumValue = new decimal(new int[] { -1, -1, -1, 0 });
            numericValueControl1.MinimumValue = new decimal(new int[] { 0, 0, 0, 0 });
            numericValueControl1.Name = "numericValueControl1";
            numericValueControl1.Padding = new Padding(1);
            numericValueControl1.PaddingFillColour = Color.FromArgb(37, 86, 95);
            numericValueControl1.PricingWidgetSelectAndExecuteSettings = PricingWidgetSelectAndExecuteSettings.AlwaysShow;
            numericValueControl1.SelectedCurrency = "USD";
            numericValueControl1.ShowAcceptButton = false;
            numericValueControl1.ShowIncrementButtons = true;
            numericValueControl1.Size = new Size(157, 40);
            numericValueControl1.TabIndex = 0;
            numericValueControl1.TextAlignment = HorizontalAlignment.Left;
            numericValueControl1.TextBoxFont = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point);
            numericValueControl1.ValidateOnValueChange = true;
            numericValueControl1.Value = new decimal(new int[] { 0, 0, 0, 0 });
            numericValueControl1.ValueSelectionWidgetEnabled = true;
            numericValueControl1.ValueType = MITEVEX.Engine.Exchanges.CurrencyType.Fiat;
            // 
            // lblPaymentAmount
            // 
            lblPaymentAmount.Dock = DockStyle.Left;
            lblPaymentAmount.FontWeighting = swLabel.FontWeight.Bold;
            lblPaymentAmount.HideInPrivacyMode = false;
            lblPaymentAmount.LabelType = swLabel.Type.PlainText;
            lblPaymentAmount.Location = new Point(0, 0);
            lblPaymentAmount.Margin = new Padding(4, 0, 4, 0);
            lblPaymentAmount.Name = "lblPaymentAmount";
            lblPaymentAmount.Padding = new Padding(0, 0, 0, 6);
            lblPaymentAmount.PrivacyModeReplacementText = "***";
            lblPaymentAmount.Size = new Size(120, 80);
            lblPaymentAmount.TabIndex = 6;
            lblPaymentAmount.Text = "Payment amount:\r\n(min $100)";
            lblPaymentAmount.TextAlign = ContentAlignment.MiddleLeft;
            lblPaymentAmount.WidgetLabelFontSize = 15F;
            // 
            // tpnlCurrency
            // 
            tpnlCurrency.ColumnCount = 4;
            tpnlCurrency.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tpnlCurrency.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlCurrency.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlCurrency.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0F));
            tpnlCurrency.Controls.Add(rbtnLTCT, 3, 0);
            tpnlCurrency.Controls.Add(lblPaymentCurrency, 0, 0);
            tpnlCurrency.Controls.Add(rbtnUSDC, 2, 0);
            tpnlCurrency.Controls.Add(rbtnUSDT, 1, 0);
            tpnlCurrency.Dock = DockStyle.Top;
            tpnlCurrency.Location = new Point(35, 104);
            tpnlCurrency.Name = "tpnlCurrency";
            tpnlCurrency.RowCount = 1;
            tpnlCurrency.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tpnlCurrency.Size = new Size(277, 80);
            tpnlCurrency.TabIndex = 10;
            // 
            // rbtnLTCT
            // 
            rbtnLTCT.Appearance = Appearance.Button;
            rbtnLTCT.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rbtnLTCT.Dock = DockStyle.Fill;
            rbtnLTCT.FontBold = false;
            rbtnLTCT.FontSize = 9F;
            rbtnLTCT.Location = new Point(276, 0);
            rbtnLTCT.Margin = new Padding(0);
            rbtnLTCT.MinimumSize = new Size(0, 21);
            rbtnLTCT.Name = "rbtnLTCT";
            rbtnLTCT.OverrideTheme = false;
            rbtnLTCT.Size = new Size(1, 80);
            rbtnLTCT.TabIndex = 8;
            rbtnLTCT.TabStop = true;
            rbtnLTCT.Text = "LTCT";
            rbtnLTCT.UseVisualStyleBackColor = true;
            rbtnLTCT.Visible = false;
            // 
            // lblPaymentCurrency
            // 
            lblPaymentCurrency.Dock = DockStyle.Fill;
            lblPaymentCurrency.FontWeighting = swLabel.FontWeight.Bold;
            lblPaymentCurrency.HideInPrivacyMode = false;
            lblPaymentCurrency.LabelType = swLabel.Type.PlainText;
            lblPaymentCurrency.Location = new Point(0, 0);
            lblPaymentCurrency.Margin = new Padding(0);
            lblPaymentCurrency.Name = "lblPaymentCurrency";
            lblPaymentCurrency.PrivacyModeReplacementText = "***";
            lblPaymentCurrency.Size = new Size(120, 80);
            lblPaymentCurrency.TabIndex = 5;
            lblPaymentCurrency.Text = "Payment Currency";
            lblPaymentCurrency.TextAlign = ContentAlignment.MiddleLeft;
            lblPaymentCurrency.WidgetLabelFontSize = 15F;
            // 
            // rbtnUSDC
            // 
            rbtnUSDC.Appearance = Appearance.Button;
            rbtnUSDC.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rbtnUSDC.Dock = DockStyle.Fill;
            rbtnUSDC.FontBold = false;
            rbtnUSDC.FontSize = 9F;
            rbtnUSDC.Location = new Point(198, 0);
            rbtnUSDC.Margin = new Padding(0);
            rbtnUSDC.MinimumSize = new Size(0, 21);
            rbtnUSDC.Name = "rbtnUSDC";
            rbtnUSDC.OverrideTheme = false;
            rbtnUSDC.Size = new Size(78, 80);
            rbtnUSDC.TabIndex = 7;
            rbtnUSDC.TabStop = true;
            rbtnUSDC.Text = "USDC";
            rbtnUSDC.UseVisualStyleBackColor = true;
            // 
            // rbtnUSDT
            // 
            rbtnUSDT.Appearance = Appearance.Button;
            rbtnUSDT.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            rbtnUSDT.FontBold = false;
            rbtnUSDT.FontSize = 9F;
            rbtnUSDT.Location = new Point(120, 0);
            rbtnUSDT.Margin = new Padding(0);
            rbtnUSDT.MinimumSize = new Size(0, 21);
            rbtnUSDT.Name = "rbtnUSDT";
            rbtnUSDT.OverrideTheme = false;
            rbtnUSDT.Size = new Size(55, 80);
            rbtnUSDT.TabIndex = 6;
            rbtnUSDT.TabStop = true;
            rbtnUSDT.Text = "USDT";
            rbtnUSDT.UseVisualStyleBackColor = true;
            // 
            // pnlAmountDue
            // 
            pnlAmountDue.Controls.Add(lnkAmountDue);
            pnlAmountDue.Controls.Add(lblAmountDue_Label);
            pnlAmountDue.Dock = DockStyle.Top;
            pnlAmountDue.Location = new Point(35, 4);
            pnlAmountDue.Name = "pnlAmountDue";
            pnlAmountDue.Padding = new Padding(0, 20, 0, 0);
            pnlAmountDue.Size = new Size(277, 100);
            pnlAmountDue.TabIndex = 7;
            // 
            // lnkAmountDue
            // 
            lnkAmountDue.DisabledLinkColor = Color.DimGray;
            lnkAmountDue.Dock = DockStyle.Fill;
            lnkAmountDue.HideInPrivacyMode = false;
            lnkAmountDue.ImageAlign = ContentAlignment.MiddleLeft;
            lnkAmountDue.LinkBehavior = LinkBehavior.HoverUnderline;
            lnkAmountDue.Location = new Point(120, 20);
            lnkAmountDue.Margin = new Padding(4, 0, 4, 0);
            lnkAmountDue.Name = "lnkAmountDue";
            lnkAmountDue.PrivacyModeReplacementText = "***";
            lnkAmountDue.Size = new Size(157, 80);
            lnkAmountDue.TabIndex = 2;
            lnkAmountDue.TabStop = true;
            lnkAmountDue.Text = "$ -890";
            lnkAmountDue.TextAlign = ContentAlignment.MiddleLeft;
            lnkAmountDue.LinkClicked += lnkAmountDue_LinkClicked;
            // 
            // lblAmountDue_Label
            // 
            lblAmountDue_Label.Dock = DockStyle.Left;
            lblAmountDue_Label.FontWeighting = swLabel.FontWeight.Bold;
            lblAmountDue_Label.HideInPrivacyMode = false;
            lblAmountDue_Label.LabelType = swLabel.Type.PlainText;
            lblAmountDue_Label.Location = new Point(0, 20);
            lblAmountDue_Label.Margin = new Padding(4, 0, 4, 0);
            lblAmountDue_Label.Name = "lblAmountDue_Label";
            lblAmountDue_Label.PrivacyModeReplacementText = "***";
            lblAmountDue_Label.Size = new Size(120, 80);
            lblAmountDue_Label.TabIndex = 4;
            lblAmountDue_Label.Text = "Amount Due: ";
            lblAmountDue_Label.TextAlign = ContentAlignment.MiddleLeft;
            lblAmountDue_Label.WidgetLabelFontSize = 15F;
            // 
            // btnCreatePaymentRequest
            // 
            btnCreatePaymentRequest.Dock = DockStyle.Bottom;
            btnCreatePaymentRequest.FlatStyle = FlatStyle.Flat;
            btnCreatePaymentRequest.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            btnCreatePaymentRequest.FontStyle = FontStyle.Regular;
            btnCreatePaymentRequest.Image = null;
            btnCreatePaymentRequest.ImageDisabled = null;
            btnCreatePaymentRequest.Location = new Point(35, 323);
            btnCreatePaymentRequest.Margin = new Padding(4, 3, 4, 3);
            btnCreatePaymentRequest.Name = "btnCreatePaymentRequest";
            btnCreatePaymentRequest.ShowBorder = true;
            btnCreatePaymentRequest.Size = new Size(277, 37);
            btnCreatePaymentRequest.Style = ThemeStyleOption.StyleOptionFive;
            btnCreatePaymentRequest.TabIndex = 1;
            btnCreatePaymentRequest.Text = "Create Payment Address";
            btnCreatePaymentRequest.UseVisualStyleBackColor = true;
            btnCreatePaymentRequest.Click += btnCreatePaymentRequest_Click;
            // 
            // lnkPoweredByLink
            // 
            lnkPoweredByLink.DisabledLinkColor = Color.DimGray;
            lnkPoweredByLink.Dock = DockStyle.Bottom;
            lnkPoweredByLink.HideInPrivacyMode = false;
            lnkPoweredByLink.ImageAlign = ContentAlignment.MiddleLeft;
            lnkPoweredByLink.LinkArea = new LinkArea(23, 32);
            lnkPoweredByLink.LinkBehavior = LinkBehavior.HoverUnderline;
            lnkPoweredByLink.Location = new Point(4, 1007);
            lnkPoweredByLink.Margin = new Padding(0, 0, 4, 0);
            lnkPoweredByLink.Name = "lnkPoweredByLink";
            lnkPoweredByLink.PrivacyModeReplacementText = "***";
            lnkPoweredByLink.Size = new Size(347, 50);
            lnkPoweredByLink.TabIndex = 6;
            lnkPoweredByLink.TabStop = true;
            lnkPoweredByLink.Text = "Payments processed by: ALFAcoins";
            lnkPoweredByLink.TextAlign = ContentAlignment.MiddleCenter;
            lnkPoweredByLink.UseCompatibleTextRendering = true;
            lnkPoweredByLink.LinkClicked += lnkPoweredByLink_LinkClicked;
            // 
            // pnlWaitingForConfirmation
            // 
            pnlWaitingForConfirmation.Controls.Add(pnlTransactions);
            pnlWaitingForConfirmation.Controls.Add(swLabel2);
            pnlWaitingForConfirmation.Controls.Add(lblPaymentDetailMessage);
            pnlWaitingForConfirmation.Dock = DockStyle.Top;
            pnlWaitingForConfirmation.Location = new Point(4, 824);
            pnlWaitingForConfirmation.Margin = new Padding(4, 3, 4, 3);
            pnlWaitingForConfirmation.Name = "pnlWaitingForConfirmation";
            pnlWaitingForConfirmation.Size = new Size(347, 380);
            pnlWaitingForConfirmation.TabIndex = 9;
            // 
            // pnlTransactions
            // 
            pnlTransactions.AutoScroll = true;
            pnlTransactions.Dock = DockStyle.Fill;
            pnlTransactions.Location = new Point(0, 162);
            pnlTransactions.Name = "pnlTransactions";
            pnlTransactions.Padding = new Padding(20, 0, 0, 0);
            pnlTransactions.Size = new Size(347, 218);
            pnlTransactions.TabIndex = 7;
            // 
            // swLabel2
            // 
            swLabel2.Dock = DockStyle.Top;
            swLabel2.FontWeighting = swLabel.FontWeight.Bold;
            swLabel2.HideInPrivacyMode = false;
            swLabel2.LabelType = swLabel.Type.PlainText;
            swLabel2.Location = new Point(0, 142);
            swLabel2.Margin = new Padding(0);
            swLabel2.Name = "swLabel2";
            swLabel2.Padding = new Padding(20, 0, 0, 0);
            swLabel2.PrivacyModeReplacementText = "***";
            swLabel2.Size = new Size(347, 20);
            swLabel2.TabIndex = 8;
            swLabel2.Text = "Transaction Id";
            swLabel2.TextAlign = ContentAlignment.MiddleLeft;
            swLabel2.WidgetLabelFontSize = 15F;
            // 
            // lblPaymentDetailMessage
            // 
            lblPaymentDetailMessage.Dock = DockStyle.Top;
            lblPaymentDetailMessage.FontWeighting = swLabel.FontWeight.Default;
            lblPaymentDetailMessage.HideInPrivacyMode = false;
            lblPaymentDetailMessage.Image = Properties.Resources.Message32px;
            lblPaymentDetailMessage.ImageAlign = ContentAlignment.BottomCenter;
            lblPaymentDetailMessage.LabelType = swLabel.Type.PlainText;
            lblPaymentDetailMessage.Location = new Point(0, 0);
            lblPaymentDetailMessage.Margin = new Padding(0);
            lblPaymentDetailMessage.Name = "lblPaymentDetailMessage";
            lblPaymentDetailMessage.Padding = new Padding(0, 20, 0, 10);
            lblPaymentDetailMessage.PrivacyModeReplacementText = "***";
            lblPaymentDetailMessage.Size = new Size(347, 142);
            lblPaymentDetailMessage.TabIndex = 6;
            lblPaymentDetailMessage.Text = "Your payment has been noticed\r\n\r\nWaiting for on chain confirmation";
            lblPaymentDetailMessage.TextAlign = ContentAlignment.TopCenter;
            lblPaymentDetailMessage.WidgetLabelFontSize = 15F;
            // 
            // frmPayment
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(355, 1061);
            Controls.Add(lnkPoweredByLink);
            Controls.Add(pnlWaitingForConfirmation);
            Controls.Add(pnlWaitingForPayment);
            Controls.Add(pnlPaymentSetup);
            Controls.Add(lblHeader);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmPayment";
            Padding = new Padding(4);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Make Payment";
            Load += frmPayment_Load;
            Paint += frmPayment_Paint;
            pnlWaitingForPayment.ResumeLayout(false);
            pnlWaitingForPayment.PerformLayout();
            tpnlAddress.ResumeLayout(false);
            tpnlAddressQR.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)picQRCode).EndInit();
            tpnlLastDeposits.ResumeLayout(false);
            tpnlLastDeposits.PerformLayout();
            pnlPaymentSetup.ResumeLayout(false);
            pnlPaymentAmount.ResumeLayout(false);
            panel1.ResumeLayout(false);
            tpnlCurrency.ResumeLayout(false);
            pnlAmountDue.ResumeLayout(false);
            pnlWaitingForConfirmation.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// TypeCode is sent to the payment service and matched against a status's Type;
        /// CurrencyCode is the text shown to the user, and ToString returns it.
        /// </summary>
        public class AlfaCoinCurrency
        {
            public string TypeCode { get; set; }
            public string CurrencyCode { get; set; }

            public override string ToString()
            {
                return CurrencyCode;
            }
        }
    }
}
