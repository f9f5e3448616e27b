/*
 * Drives a payment dialog through four panels: choose a coin, enter an amount, pay to a one-time
 * address, then wait for on-chain confirmation. A new payment goes from a coin button click to a
 * request to the web service, which returns an address and coin amount; those fill the address
 * panel and its QR code. Reopened or historic payments skip the first steps, and their panel is
 * chosen from the payment status the service returns. After a request exists, two one-shot timers
 * re-arm themselves: one polls the status every three seconds and hands each result to the UI
 * thread, the other refreshes the expiry countdown every second. A third timer watches the
 * clipboard so "Copied" markers clear once the user copies something else.
 */
using QRCoder;
using Google.Authenticator;
using HtmlAgilityPack;
using SkiaSharp;
using MITEVEX.Core.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Diagnostics;
using System.Security.Cryptography;

namespace Sandwich.Forms.Billing
{
    public partial class frmPayment : Form
    {
        /// <summary>
        /// Describes one payable coin. TypeCode is what CreatePaymentRequest receives, CurrencyCode
        /// is the key in _allCurrencies and the value stored in a button's Tag, and FullName is
        /// drawn as the button's second line.
        /// </summary>
        public class AlfaCoinCurrency
        {
            public string TypeCode { get; set; }
            public string CurrencyCode { get; set; }
            public string FullName { get; set; }

            /// <summary>
            /// Returns the short code so the object shows as, for example, "USDC" wherever it is
            /// turned into text.
            /// </summary>
            public override string ToString()
            {
                return CurrencyCode;
            }
        }

        /// <summary>
        /// Polls the payment status on a thread-pool thread. It runs one-shot (period
        /// Timeout.Infinite) and each tick re-arms it, so a slow web call never overlaps the next
        /// poll.
        /// </summary>
        private System.Threading.Timer _statusUpdateTimer = null;
        /// <summary>
        /// Created on each copy and polled every 500 ms until the clipboard no longer holds
        /// _clipboardCopiedString.
        /// </summary>
        private System.Threading.Timer _clipboardTimer = null;
        /// <summary>
        /// Ticks once a second to redraw the days/hours/minutes/seconds countdown from
        /// _paymentRequestInitiationTime.
        /// </summary>
        private System.Threading.Timer _paymentTimoutTimer = null;        
        /// <summary>
        /// Holds the CurrencyCode of the chosen coin. A button click sets it, or, when empty, the
        /// first status result fills it from the server's currency field.
        /// </summary>
        private string _selectedCurrency = null;
        /// <summary>
        /// UTC time the current request was created, taken from the status result; while null, the
        /// countdown shows dashes.
        /// </summary>
        DateTime? _paymentRequestInitiationTime = null;
        /// <summary>
        /// Labels recolored together by SetThemeColors; the constructor fills it with the four
        /// countdown values, their four captions and the expiry caption.
        /// </summary>
        private List<Label> _greyLabels = new List<Label>();
        /// <summary>
        /// Id the status poll sends to the service. It comes from a constructor or from the
        /// create-request response and must be set before CreateAndStartTimers runs.
        /// </summary>
        private string _paymentTransactionId = null;
        private BillingDeposit _latestDeposit = null;
        private PaymentStatusResult _latestOutstandingTransaction = null;
        /// <summary>
        /// True only for the constructor that takes a transaction id alone; Load then fetches that
        /// status and skips the resume prompt and the amount setup.
        /// </summary>
        private bool _isHistoricView = false;
        /// <summary>
        /// Currencies keyed by CurrencyCode. Button Tags hold the same keys, so a button whose code
        /// is not in this map neither paints its text nor can be used to create a request.
        /// </summary>
        private Dictionary<string, AlfaCoinCurrency> _allCurrencies = new Dictionary<string, AlfaCoinCurrency>();
        private SupportTools.Utilities.ucBusy _busyControl = null;
        /// <summary>
        /// The last text this form put on the clipboard; ClipboardTimer_Tick compares the clipboard
        /// with it to decide when to hide the Copied markers.
        /// </summary>
        private string _clipboardCopiedString = null;
        /// <summary>
        /// One control per transaction id, kept across status polls so later polls update the
        /// existing rows instead of adding duplicates.
        /// </summary>
        private Dictionary<string, ucPaymentTransaction> _transactionControls = new Dictionary<string, ucPaymentTransaction>();
        /// <summary>
        /// Shared by both timer callbacks; every fifth ObjectDisposedException caught there adds a
        /// warning to the log.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;

        /// <summary>
        /// Shared setup used by both public constructors. It registers the coins, sets the initial
        /// height and hides three of the panels; which panel appears is decided later, in Load.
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

            btnCreatePaymentRequest.Font = new Font("Segoe UI Semibold", 11);

            // Sizes the dialog for the header, one 380-pixel content panel and the footer link,
            // plus 50 pixels, instead of the designer height that stacks every panel.
            this.Height = lblHeader.Height + pnlPaymentSetup.Height + lnkPoweredByLink.Height + 50;

            // Recolors the form whenever the app theme changes.
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            AlfaCoinCurrency usdc = new AlfaCoinCurrency()
            {
                TypeCode = "usdcoin",
                CurrencyCode = "USDC",
                FullName = "USD Coin - ERC20"
            };
            // The Tag is how the shared paint and click handlers find this coin in _allCurrencies.
            btnUSDC.Tag = usdc.CurrencyCode;
            _allCurrencies.Add(usdc.CurrencyCode, usdc);

            AlfaCoinCurrency usdt = new AlfaCoinCurrency()
            {
                TypeCode = "tethererc20",
                CurrencyCode = "USDT",
                FullName = "USD Tether - ERC20"
            };
            btnUSDT.Tag = usdt.CurrencyCode;
            _allCurrencies.Add(usdt.CurrencyCode, usdt);

            // The test-network coin and its button are only offered in debug builds.
            if (BuildConfigStatics.IsDebug)
            {
                AddLTCT();
            }

            // If MinimumAmountDueUSD is null, the conditional access leaves only " USD" in the
            // link text.
            lnkAmountDue.Text = ServiceProviders.WinFormsServiceProvider.Cashier.MinimumAmountDueUSD?.ToString("n2") + " USD";
            lblAmountCopied.Visible = false;
            lblAddressCopied.Visible = false;

            pnlWaitingForConfirmation.Visible = false;
            pnlWaitingForPayment.Visible = false;
            pnlPaymentSetup.Visible = false;
        }

        /// <summary>
        /// Constructor for viewing a previous transaction.
        /// </summary>
        /// <param name="transactionId"></param>
        public frmPayment(string transactionId): this()
        {
            // Marks the form as read-only history: Load fetches this id's status and never offers
            // a new payment.
            _paymentTransactionId = transactionId;
            _isHistoricView = true;
        }

        /// <summary>
        /// Constructor for viewing an outstanding payment (being able to see the invoice you made) or resuming
        /// an incomplete transaction.
        /// </summary>
        /// <param name="latestDeposit"></param>
        /// <param name="paymentStatus"></param>
        public frmPayment(BillingDeposit? latestDeposit, PaymentStatusResult? paymentStatus,
                            string? transactionId) : this()
        {
            // These three values are used by MustContinuePayment and
            // ShowCorrectPanelFromPaymentStatus to decide whether to resume the outstanding
            // request.
            _latestDeposit = latestDeposit;
            _latestOutstandingTransaction = paymentStatus;
            _paymentTransactionId = transactionId;
        }

        /// <summary>
        /// Chooses the starting panel. A historic view fetches and shows its status, an accepted
        /// resume shows the outstanding request, and any other case prepares the amount limits and
        /// opens currency selection. Exceptions are only logged.
        /// </summary>
        private async void frmPayment_Load(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();

                // The busy overlay is created here, after the form exists, so every later Show and
                // Close call uses the null-conditional operator.
                _busyControl = new SupportTools.Utilities.ucBusy(this);

                if (_isHistoricView)
                {
                    _busyControl?.Show();
                    PaymentStatusResult? res = await ServiceProviders.WinFormsServiceProvider.SW_WebService.GetPaymentStatus(_paymentTransactionId);
                    _busyControl?.Close();
                    // If the service returns null, no panel is shown and no timers start.
                    ShowCorrectPanelFromPaymentStatus(res);
                    return;
                }

                // This step may show a Yes/No prompt. A No, or any case where resuming does not
                // apply, falls through to the new-payment setup.
                if (MustContinuePayment())
                {
                    ShowCorrectPanelFromPaymentStatus(_latestOutstandingTransaction);
                    return;
                }

                _busyControl?.Show();

                string? result = await ServiceProviders.WinFormsServiceProvider.SW_WebService.GetConfigValue("MinimumPaymentUSD");
                decimal minAmount;
                // A missing or unparsable config value falls back to a minimum of 100 USD.
                if (result != null && decimal.TryParse(result, out minAmount))
                {
                    nvcPaymentAmount.MinimumValue = minAmount;
                }
                else
                {
                    nvcPaymentAmount.MinimumValue = 100M;
                }

                // The minimum is set before Value, so the value assignments below are checked
                // against the new limit.
                lblPaymentAmount.Text = $"Payment amount: (min {nvcPaymentAmount.MinimumValue} USD)";

                // Pre-fills the larger of the amount owed and the minimum. Example: owed 250 with
                // minimum 100 gives 250; owed 40 gives 100; a null amount owed makes the
                // comparison false, so the minimum is used.
                if (ServiceProviders.WinFormsServiceProvider.Cashier.MinimumAmountDueUSD > nvcPaymentAmount.MinimumValue)
                {
                    nvcPaymentAmount.Value = ServiceProviders.WinFormsServiceProvider.Cashier.MinimumAmountDueUSD.GetValueOrDefault();
                }
                else
                {
                    nvcPaymentAmount.Value = nvcPaymentAmount.MinimumValue;
                }

                // ShowPanel also closes the busy overlay opened above.
                ShowPanel(pnlSelectCurrency);
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Routes a loaded status to the right panel and starts polling. A null status does
        /// nothing.
        /// </summary>
        private void ShowCorrectPanelFromPaymentStatus(PaymentStatusResult paymentStatus)
        {
            if (paymentStatus == null)
            {
                return;
            }

            // A payment that is already confirmed only needs the final display, so the method
            // returns before any timer is created.
            if (paymentStatus.PaymentStatus == PaymentStatus.Confirmed)
            {
                //user has opened a completed payment
                UpdateFormAfterStatusTick(paymentStatus);
                return;
            }
            else if (paymentStatus.PaymentStatus == PaymentStatus.Noticed)
            {
                //user has reopened and a transaction is awaiting confirmation
                ShowPanel(pnlWaitingForConfirmation);
            }
            else if (paymentStatus.PaymentStatus == PaymentStatus.WaitingForPayment ||
                    paymentStatus.PaymentStatus == PaymentStatus.PartiallyPaid)
            {
                //user has reopened a payment (awaiting payment or partially paid)
                UpdateFormAfterStatusTick(paymentStatus);
            }

            // Reached for Noticed, WaitingForPayment and PartiallyPaid, and also for any other
            // status. In that last case no panel is chosen here, and the first status poll decides
            // what to show.
            CreateAndStartTimers();
        }

        /// <summary>
        /// Returns true only when three conditions hold: an outstanding request exists, it is not
        /// older than the latest known deposit, and the user answers Yes.
        /// </summary>
        private bool MustContinuePayment()
        {
            //we have an outstanding payment that needs to be resumed or we bring user straight to the
            //address input form

            if (_latestOutstandingTransaction == null)
            {
                return false;
            }

            // With no deposit on record, DateTime.MinValue makes every outstanding request count
            // as newer.
            DateTime lastKnownDeposit = _latestDeposit == null ? DateTime.MinValue : _latestDeposit.DepositsTime;

            // A request created before the latest deposit is treated as finished and is not
            // offered for resume.
            if (_latestOutstandingTransaction.DateTime_UTC < lastKnownDeposit)
            {
                return false;
            }

            if (CustomControls.swMessageBox.Show("You have an incomplete payment\r\n\r\nWould you like to resume?", "Resume payment",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Applies the current theme colors to the form, the warning boxes, the grey countdown
        /// labels and the amount control; it runs from Load and on every theme change.
        /// </summary>
        private async Task SetThemeColors()
        {
            BackColor = Theming.ThemeColors.FRM_BackColor;

            // An alpha of 50 out of 255 gives both warning boxes a faint orange tint; their solid
            // borders come from pnlWarning_Paint.
            Color pnlOrangeTransparent = Color.FromArgb(50, Theming.ThemeColors.WarningOrange);
            pnlWarning.BackColor = pnlOrangeTransparent;
            pnlWarningInner.BackColor = pnlOrangeTransparent;

            lblPaymentDetailMessage.Image = Theming.ThemeIcons.GetGif(Theming.ThemeGifTypes.LoadingOption4_32);

            foreach (Label lbl in _greyLabels)
            {
                lbl.BackColor = Theming.ThemeColors.Empty;
                lbl.ForeColor = Theming.ThemeColors.LBL_PlainText;
            }

            //labels custom colours
            lblAmountDue_Label.ForeColor = Theming.ThemeColors.LBL_SubText;

            //NVC colours
            nvcPaymentAmount.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
            nvcPaymentAmount.BackColor = Theming.ThemeColors.TXT_BackColor;
            nvcPaymentAmount.ForeColor = Theming.ThemeColors.NVC_NumbrColor;

            // The numeric control is repainted explicitly so the new padding, back and fore colors
            // show at once.
            nvcPaymentAmount.Invalidate();
        }

        /// <summary>
        /// The three timers are disposed whatever the value of disposing, so none of their
        /// callbacks can be queued after the form closes.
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
        /// Runs on theme change; failures are logged and never thrown back to the raiser of the
        /// event.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();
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

        private async void frmPayment_Paint(object? sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Form form)
                {
                    return;
                }

                // Draws a 4-pixel frame in the theme color along the inside of the client area;
                // Inset alignment keeps the whole pen width inside the rectangle.
                e.Graphics.DrawRectangle(new Pen(Theming.ThemeColors.FRM_BackColor_DMA, 4) { Alignment = System.Drawing.Drawing2D.PenAlignment.Inset }, form.ClientRectangle);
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
        /// Both timers are one-shot; each tick re-arms its own timer. The countdown first fires
        /// after 1 s and the status poll after 100 ms, so the first status arrives almost at once.
        /// </summary>
        private void CreateAndStartTimers()
        {
            _paymentTimoutTimer = new System.Threading.Timer(PaymentTimeoutTimer_Tick);
            _paymentTimoutTimer?.Change(1000, Timeout.Infinite);

            _statusUpdateTimer = new System.Threading.Timer(StatusUpdateTimer_Tick);
            _statusUpdateTimer?.Change(100, Timeout.Infinite);
        }

        /// <summary>
        /// Makes the hidden third coin button visible and registers the testnet coin under its own
        /// code so the shared button handlers can find it.
        /// </summary>
        private void AddLTCT()
        {
            btnLTC.Visible = true;
            AlfaCoinCurrency lTC_Testnet = new AlfaCoinCurrency()
            {
                TypeCode = "litecointestnet",
                CurrencyCode = "Test_LTC",
                FullName = "Litecoin Testnet"
            };
            btnLTC.Tag = lTC_Testnet.CurrencyCode;
            _allCurrencies.Add(lTC_Testnet.CurrencyCode, lTC_Testnet);
        }

        /// <summary>
        /// Opens the processor's website in the default browser through the shell; a failure is
        /// only logged.
        /// </summary>
        private async void lnkPoweredByLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo()
                {
                    UseShellExecute = true,
                    FileName = "https://www.alfacoins.com/"
                });
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Applies one status result to the UI. Timer threads reach this method, so it first
        /// re-calls itself on the UI thread through Invoke and blocks until that call finishes.
        /// </summary>
        private void UpdateFormAfterStatusTick(PaymentStatusResult paymentRequestState)
        {
            if (InvokeRequired)
            {
                Invoke(() => { UpdateFormAfterStatusTick(paymentRequestState); });
                return;
            }

            // A resumed or historic payment has no button click to set the coin, so the first
            // status supplies it for the header text and the amount icon.
            if (string.IsNullOrEmpty(_selectedCurrency))
            {
                _selectedCurrency = paymentRequestState.Currency;
            }

            if (paymentRequestState.PaymentStatus == PaymentStatus.WaitingForPayment || 
                        paymentRequestState.PaymentStatus == PaymentStatus.PartiallyPaid)
            {
                _paymentRequestInitiationTime = paymentRequestState.DateTime_UTC;

                // The amount still owed in coin units. Example: 0.5 requested and 0.2 received
                // gives 0.3 to display and copy; when nothing has been received, the requested
                // amount is used unchanged.
                decimal outstandingAmount = paymentRequestState.CoinRequestedAmount;
                if (paymentRequestState.CoinReceivedAmount != 0)
                {
                    outstandingAmount = outstandingAmount - paymentRequestState.CoinReceivedAmount;
                }

                SetupWaitingForPaymentPanel(paymentRequestState.Address,
                                            outstandingAmount,
                                            paymentRequestState.Currency);

                // A partial payment turns the caption above the amount into an error-styled line
                // such as "0.2 of 0.5 … paid."; otherwise it resets to "Amount".
                if (paymentRequestState.PaymentStatus == PaymentStatus.PartiallyPaid)
                {
                    lblPartialPaymentRecieved.LabelType = CustomControls.swLabel.Type.Error;
                    lblPartialPaymentRecieved.Text = $"{NumberUtils.ToNiceNumber((decimal)paymentRequestState.CoinReceivedAmount)} of {NumberUtils.ToNiceNumber((decimal)paymentRequestState.CoinRequestedAmount)} {paymentRequestState.Type} paid.\r\nPlease pay outstanding amount reflected below.";
                }
                else
                {
                    lblPartialPaymentRecieved.LabelType = CustomControls.swLabel.Type.PlainText;
                    lblPartialPaymentRecieved.Text = "Amount";
                }

                ShowPanel(pnlWaitingForPayment);
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.Noticed)
            {
                // Once a transfer is seen but not yet confirmed, the form switches to the
                // confirmation panel and lists each transaction with its confirmation count.
                lblHeader.Text = "Awaiting Confirmation";
                ShowPanel(pnlWaitingForConfirmation);
                UpdateTransactionsPanel(paymentRequestState.TxIDs, paymentRequestState.RequiredConfirmations);
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.Confirmed)
            {
                lblHeader.Text = "Payment Successful";
                lblPaymentDetailMessage.Text = "Your payment was successful\r\n\r\nYour account balance has been updated";
                lblPaymentDetailMessage.Image = Theming.ThemeIcons.ChangeColor(Properties.Resources.PreApproved,Theming.ThemeColors.PlainTextGray);
                ShowPanel(pnlWaitingForConfirmation);
                UpdateTransactionsPanel(paymentRequestState.TxIDs, paymentRequestState.RequiredConfirmations);
                // Polling ends here: both timers are released, and the form stays on the success
                // message.
                _paymentTimoutTimer?.Dispose();
                _paymentTimoutTimer = null;
                _statusUpdateTimer?.Dispose();
                _statusUpdateTimer = null;
            }
            else if (paymentRequestState.PaymentStatus == PaymentStatus.Expired)
            {
                // An expired request stops the timers, tells the user and closes the dialog.
                _paymentTimoutTimer?.Dispose();
                _paymentTimoutTimer = null;
                _statusUpdateTimer.Dispose();
                _statusUpdateTimer = null;
                CustomControls.swMessageBox.Show("The payment has expired.", "Payment Expired", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Close();
            }
            else
            {
                // Any status not handled above is logged with its raw value, reported to the user
                // and closes the form.
                ServiceProviders.WinFormsServiceProvider.Logger?.Warn("Unknown payment status " + paymentRequestState.Status);
                CustomControls.swMessageBox.Show("There was an error monitoring the status of your payment. Please check the logs.", "Error",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Close();
            }
        }

        /// <summary>
        /// One poll: fetch the status, apply it, and re-arm for 3 s in the finally block. A null
        /// result returns early, but the finally block still re-arms, so polling continues.
        /// </summary>
        private async void StatusUpdateTimer_Tick(object? state)
        {
            try
            {
                bool restartTimer = true;
                try
                {
                    PaymentStatusResult? paymentRequestState = await ServiceProviders.WinFormsServiceProvider.SW_WebService.GetPaymentStatus(_paymentTransactionId);
                    if (paymentRequestState == null)
                    {
                        return;
                    }

                    UpdateFormAfterStatusTick(paymentRequestState);
                }
                catch (Exception ex)
                {
                    // An ObjectDisposedException means the form or timer is gone, so this tick
                    // does not re-arm; any other error is logged and polling goes on.
                    if (ex is ObjectDisposedException)
                    {
                        restartTimer = false;
                    }

                    await ServiceProviders.WinFormsServiceProvider.Logger.Error("Failed to get update of payment state. " + ex.Message);
                }
                finally
                {
                    if (restartTimer)
                    {
                        // The null-conditional call makes re-arming do nothing once another path
                        // has set the timer field to null.
                        _statusUpdateTimer?.Change(3000, Timeout.Infinite);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // Only every fifth occurrence is logged, for example the 5th and the 10th, so
                // repeated shutdown races do not flood the log.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.LogWarningMessageOnce(Name + " has encountered " + _objectDisposedExceptionCounter + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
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

        /// <summary>
        /// Makes exactly one of the four content panels visible. If the target is already visible,
        /// the method returns at once and leaves the busy overlay untouched.
        /// </summary>
        private void ShowPanel(Panel pnl)
        {
            if (pnl.Visible == true)
            {
                return;
            }

            // Every real panel change ends a busy state, so callers do not close the overlay
            // themselves on success.
            _busyControl?.Close();

            if (pnl == pnlSelectCurrency)
            {
                pnlWaitingForConfirmation.Visible = false;
                pnlWaitingForPayment.Visible = false;
                pnlPaymentSetup.Visible = false;
                pnlSelectCurrency.Visible = true;
            }
            else if (pnl == pnlPaymentSetup)
            {
                pnlSelectCurrency.Visible = false;
                pnlWaitingForConfirmation.Visible = false;
                pnlWaitingForPayment.Visible = false;
                pnlPaymentSetup.Visible = true;
            }
            else if (pnl == pnlWaitingForPayment)
            {
                pnlSelectCurrency.Visible = false;
                pnlPaymentSetup.Visible = false;
                pnlWaitingForConfirmation.Visible = false;
                pnlWaitingForPayment.Visible = true;
            }
            else if (pnl == pnlWaitingForConfirmation)
            {
                pnlSelectCurrency.Visible = false;
                pnlPaymentSetup.Visible = false;
                pnlWaitingForPayment.Visible = false;
                pnlWaitingForConfirmation.Visible = true;
            }
        }

        /// <summary>
        /// Sets up the amount panel for _selectedCurrency: the header, a 64×64 coin image, and the
        /// amount control's currency. It does nothing if the code is not registered.
        /// </summary>
        private void SetUpCreatePaymentPanel()
        {
            AlfaCoinCurrency selectedCoin;

            if (!_allCurrencies.TryGetValue(_selectedCurrency, out selectedCoin))
            {
                return;
            }

            lblHeader.Text = "Make " + selectedCoin.CurrencyCode + " Payment";

            //choose suitable display image using code
            string imgToUse = selectedCoin.CurrencyCode;
            // Any code containing "LTC" uses the LTC image and currency entry; for example,
            // "Test_LTC" becomes "LTC".
            if (imgToUse.Contains("LTC"))
            {
                imgToUse = "LTC";
            }

            picSelectedCoin.Image = Theming.ImageUtils.GetCoinImage(imgToUse, 64, 64);

            //allow only this coin in the control
            nvcPaymentAmount.AddCurrencyAndTypeToDictionary(imgToUse, CurrencyType.BaseCurrency);
            nvcPaymentAmount.SelectNewCurrency(imgToUse);
        }

        /// <summary>
        /// Custom-draws the coin code and full name on each currency button, using the code in its
        /// Tag. Buttons with no Tag, or an unregistered one, keep their plain look.
        /// </summary>
        private async void btnSelectCurrency_Paint(object? sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not CustomControls.swButton btn)
                {
                    return;
                }

                string? currencyCode = btn.Tag as string;
                if (currencyCode == null)
                {
                    return;
                }

                AlfaCoinCurrency coinDetails;

                if (!_allCurrencies.TryGetValue(currencyCode, out coinDetails))
                {
                    return;
                }

                // Splits the button height into quarters. For an 84-pixel button, yOffset is 21,
                // so the code is drawn in the band y=21..42 and the full name in y=42..63, both
                // starting 84 pixels from the left, past the coin image.
                int yOffset = (btn.Height / 4);

                int xOffset = 84;

                Rectangle topRec = new Rectangle(xOffset, yOffset, btn.Width - xOffset, yOffset);
                TextRenderer.DrawText(e.Graphics, coinDetails.CurrencyCode, new Font("Segoe UI Semibold", 12), topRec, Theming.ThemeColors.LBL_PlainText, TextFormatFlags.VerticalCenter);

                topRec = new Rectangle(xOffset + 2, 2 * yOffset, btn.Width - xOffset - 2, yOffset);
                TextRenderer.DrawText(e.Graphics, coinDetails.FullName, new Font("Segoe UI", 9), topRec, Theming.ThemeColors.LBL_SubText, TextFormatFlags.VerticalCenter);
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
        /// Shared by all currency buttons: it stores the clicked button's code, prepares the amount
        /// panel for it and shows that panel.
        /// </summary>
        private async void btnSelectCurrency_Click(object? sender, EventArgs e)
        {
            try
            {
                if (sender is not CustomControls.swButton btn)
                {
                    return;
                }

                string? currencyCode = btn.Tag as string;
                if (currencyCode == null)
                {
                    return;
                }

                _selectedCurrency = currencyCode;
                SetUpCreatePaymentPanel();

                ShowPanel(pnlPaymentSetup);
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
        /// Resets the amount with the same rule used in Load: the amount owed if it is above the
        /// minimum, otherwise the minimum.
        /// </summary>
        private void lnkAmountDue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (ServiceProviders.WinFormsServiceProvider.Cashier.MinimumAmountDueUSD > nvcPaymentAmount.MinimumValue)
            {
                nvcPaymentAmount.Value = ServiceProviders.WinFormsServiceProvider.Cashier.MinimumAmountDueUSD.GetValueOrDefault();
            }
            else
            {
                nvcPaymentAmount.Value = nvcPaymentAmount.MinimumValue;
            }
        }

        /// <summary>
        /// Validates the coin and amount, asks the service for a one-time deposit address, then
        /// shows it and starts polling. Every failure path closes the busy overlay and shows an
        /// error.
        /// </summary>
        private async void btnCreatePaymentRequest_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(_selectedCurrency))
                {
                    CustomControls.swMessageBox.Show("Please select payment currency", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!_allCurrencies.TryGetValue(_selectedCurrency, out AlfaCoinCurrency selectedCoin))
                {
                    string msg = "Could not lookup selected currency";
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(msg);
                    CustomControls.swMessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A null text-box value means the amount could not be read, so no request is sent.
                if (nvcPaymentAmount.CurrentTextBoxValue == null)
                {
                    CustomControls.swMessageBox.Show("Please enter payment amount", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //ask the service for a payment address...
                _busyControl?.UpdateMessage("Creating deposit address");
                _busyControl?.Show();
                // The service is given the coin's TypeCode rather than its display code, together
                // with the amount typed in the control.
                PaymentRequestResult paymentRequestResult = await ServiceProviders.WinFormsServiceProvider.SW_WebService.CreatePaymentRequest(selectedCoin.TypeCode, (decimal)nvcPaymentAmount.CurrentTextBoxValue);

                // A missing result or a blank address is treated as failure: no transaction id is
                // stored and no timers start.
                if (paymentRequestResult == null || string.IsNullOrWhiteSpace(paymentRequestResult.Address))
                {
                    CustomControls.swMessageBox.Show("There was an error creating the payment address for " + selectedCoin.CurrencyCode +
                                            Environment.NewLine + "Either try another coin or contact support.", "Error creating address", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _busyControl?.Close();
                    return;
                }

                // Stored before CreateAndStartTimers, because the first status poll, 100 ms later,
                // sends this id.
                _paymentTransactionId = paymentRequestResult.Id;

                SetupWaitingForPaymentPanel(paymentRequestResult.Address,
                                            paymentRequestResult.CoinAmount,
                                            selectedCoin.CurrencyCode); //return value doesnt include currency

                ShowPanel(pnlWaitingForPayment);

                CreateAndStartTimers();
            }
            catch (Exception ex)
            {
                _busyControl?.Close();
                CustomControls.swMessageBox.Show("There was an error creating the payment request." + Environment.NewLine +
                                        "Please try again or contact support.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Shared by both warning panels: it draws a 1-pixel orange border. Width−1 and Height−1
        /// keep the right and bottom edges inside the panel.
        /// </summary>
        private async void pnlWarning_Paint(object? sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Panel p)
                {
                    return;
                }

                e.Graphics.DrawRectangle(new Pen(Theming.ThemeColors.WarningOrange), new Rectangle(0, 0, p.Width - 1, p.Height - 1));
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
        /// Fills the address panel: the address text, the formatted amount, the values to copy, and
        /// a QR code of the address. The header uses _selectedCurrency, while the amount suffix
        /// uses the currency argument.
        /// </summary>
        private void SetupWaitingForPaymentPanel(string address,
                                                decimal coinAmount,
                                                string currency)
        {
            //Setup labels etc
            lblHeader.Text = "One Time " + _selectedCurrency + " Payment Address";
            lnkAddress.Text = address;
            // The Tag, not the displayed text, is what the copy handler puts on the clipboard.
            lnkAddress.Tag = address;

            //start with amount due
            int dp;
            // TrimDecimal returns the value together with a decimal-place count dp, and "N"+dp
            // shows exactly that many decimals in the label.
            decimal trimmedAmount = NumberUtils.TrimDecimal(coinAmount, out dp);

            lnkAmount.Text = trimmedAmount.ToString("N" + dp) + " " + currency;
            // The copied amount is the untrimmed coinAmount in its default string form,
            // independent of the display formatting above.
            lnkAmount.Tag = coinAmount.ToString();

            //qr code
            using QRCodeGenerator qrGenerator = new QRCodeGenerator();
            using QRCodeData qrCodeData = qrGenerator.CreateQrCode(address, QRCodeGenerator.ECCLevel.Q);
            using QRCode qrCode = new QRCode(qrCodeData);

            // GetGraphic(20) draws each QR module 20 pixels wide; the picture box zooms the result
            // into 140×140.
            var baseImage = qrCode.GetGraphic(20);
            Image? oldImage = picQRCode.Image;
            picQRCode.Image = baseImage;
            // The old bitmap is disposed only after the new one has been assigned, so the picture
            // box never paints a disposed image.
            oldImage?.Dispose();
        }

        /// <summary>
        /// Redraws the countdown, switching to the UI thread when called from the timer thread.
        /// While no initiation time is known, all four values show "-".
        /// </summary>
        private void UpdateExpiresIn()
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

            // Remaining time is measured to 7200 minutes (five days) after creation. Example: a
            // request made 2 days 3 hours ago shows 2 days 21 hours; once past the deadline the
            // TimeSpan is negative, so the parts show negative numbers.
            TimeSpan diff = _paymentRequestInitiationTime.Value.AddMinutes(7200).Subtract(DateTime.UtcNow);

            lblDays.Text = diff.Days.ToString();
            lblHours.Text = diff.Hours.ToString();
            lblMinutes.Text = diff.Minutes.ToString();
            lblSeconds.Text = diff.Seconds.ToString();
        }

        /// <summary>
        /// Hides every Copied marker, both fixed labels and one per transaction row, then shows
        /// only the given one, so only one marker is visible at a time.
        /// </summary>
        private void SetCopiedLabelStatus(Label lblToShow)
        {
            lblAddressCopied.Visible = false;
            lblAmountCopied.Visible = false;

            foreach(ucPaymentTransaction ucPayment in _transactionControls.Values)
            {
                ucPayment.CopyLabel.Visible = false;
            }

            lblToShow.Visible = true;
        }

        /// <summary>
        /// Copies the text and starts polling the clipboard every 500 ms; ClipboardTimer_Tick hides
        /// the markers once the clipboard holds something else.
        /// </summary>
        private void SetClipboardTextAndStartTimer(string text)
        {
            _clipboardCopiedString = text;
            Clipboard.SetText(_clipboardCopiedString);

            _clipboardTimer = new System.Threading.Timer(ClipboardTimer_Tick);
            _clipboardTimer?.Change(500, Timeout.Infinite);
        }

        /// <summary>
        /// Shared by the address and amount links. It copies the link's trimmed Tag and shows the
        /// matching Copied label; a link without a Tag, or any other sender, does nothing.
        /// </summary>
        private async void lnkAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (sender is not LinkLabel lnkToCopy)
                {
                    return;
                }

                string? textToCopy = lnkToCopy.Tag as string;
                if (textToCopy == null)
                {
                    return;
                }

                Label? showMeLabel;
                if (lnkToCopy == lnkAddress)
                {
                    showMeLabel = lblAddressCopied;
                }
                else if (lnkToCopy == lnkAmount)
                {
                    showMeLabel = lblAmountCopied;
                }
                else
                {
                    return;
                }

                SetClipboardTextAndStartTimer(textToCopy.Trim());
                SetCopiedLabelStatus(showMeLabel);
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
        /// Every 500 ms, on the UI thread, checks whether the clipboard still holds the copied
        /// text. Once it does not, the markers are hidden and the timer is disposed; until then it
        /// re-arms itself.
        /// </summary>
        private async void ClipboardTimer_Tick(object? state)
        {
            try
            {
                bool restartTimer = true;
                try
                {
                    if (InvokeRequired)
                    {
                        // The clipboard can only be read on the UI thread, so the check reruns
                        // there through Invoke, and errors from that rerun are swallowed.
                        Invoke(new Action(() => { try { ClipboardTimer_Tick(state); } catch { } return; }));
                        return;
                    }

                    if (_clipboardCopiedString == null || Clipboard.GetText() != _clipboardCopiedString)
                    {
                        lblAmountCopied.Visible = false;
                        lblAddressCopied.Visible = false;

                        foreach (ucPaymentTransaction ucPayment in _transactionControls.Values)
                        {
                            ucPayment.CopyLabel.Visible = false;
                        }

                        _clipboardCopiedString = null;
                        if (_clipboardTimer != null)
                        {
                            // After disposal, the field is set to null on the next lines, so the
                            // re-arm in the finally block does nothing and polling stops.
                            await _clipboardTimer.DisposeAsync();
                        }

                        _clipboardTimer = null;
                    }
                }
                catch (Exception ex)
                {
                    if (ex is ObjectDisposedException)
                    {
                        restartTimer = false;
                    }

                    await ServiceProviders.WinFormsServiceProvider.Logger.Error("Failed to get update of payment state. " + ex.Message);
                }
                finally
                {
                    if (restartTimer)
                    {
                        _clipboardTimer?.Change(500, Timeout.Infinite);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.LogWarningMessageOnce(Name + " has encountered " + _objectDisposedExceptionCounter + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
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

        /// <summary>
        /// Updates the countdown and, in the finally block, re-arms for another second even after
        /// an error, so the display keeps ticking until the timer is disposed.
        /// </summary>
        private async void PaymentTimeoutTimer_Tick(object? state)
        {
            try
            {
                UpdateExpiresIn();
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
            finally
            {
                _paymentTimoutTimer?.Change(1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Draws a 16×16 coin icon just left of the centered amount text. Example: a 267-wide link
        /// with 100-pixel text puts the icon at x = (167/2) − 16 − 2 = 65 and, for a 20-pixel
        /// height, y = 2.
        /// </summary>
        private async void lnkAmount_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not CustomControls.swLinkLabel lnk)
                {
                    return;
                }

                string? coinToShow = _selectedCurrency;
                if (string.IsNullOrEmpty(coinToShow))
                {
                    return;
                }

                if (coinToShow.Contains("LTC"))
                {
                    coinToShow = "LTC";
                }

                int height = 16;

                Image myImage = Theming.ImageUtils.GetCoinImage(coinToShow, height, height);

                int lnkWidth = lnk.Width;
                int txtWidth = TextRenderer.MeasureText(lnk.Text, lnk.Font).Width;

                Rectangle rec = new Rectangle(((lnkWidth - txtWidth) / 2) - height - 2, (lnk.Height - height) / 2, height, height);

                e.Graphics.DrawImage(myImage, rec);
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
        /// Creates or updates one row per transaction id with its confirmation count against the
        /// required count. A null dictionary leaves the rows unchanged.
        /// </summary>
        private void UpdateTransactionsPanel(Dictionary<string, OnChainTransactionIDs> txIDs, int requiredConfirmations)
        {
            if (txIDs == null)
            {
                return;
            }

            foreach (KeyValuePair<string, OnChainTransactionIDs> pair in txIDs)
            {
                // TryAdd keeps an existing row, so repeated polls update the same control instead
                // of replacing it.
                _transactionControls.TryAdd(pair.Key, new ucPaymentTransaction());

                ucPaymentTransaction? currentTxControl;
                if (!_transactionControls.TryGetValue(pair.Key, out currentTxControl))
                {
                    //should never happen
                    return;
                }

                currentTxControl.RequiredConfirmations = requiredConfirmations;
                currentTxControl.Confirmations = pair.Value.TransactionConfirmations.GetValueOrDefault();
                currentTxControl.Text = pair.Key;

                // Removing the handler before adding it keeps exactly one subscription, even
                // though this runs on every poll.
                currentTxControl.LinkClicked -= lnkTransactionId_LinkClicked;
                currentTxControl.LinkClicked += lnkTransactionId_LinkClicked;

                currentTxControl.Dock = DockStyle.Top;

                // Rows are added to the panel only once; with Dock Top, each new one takes the top
                // edge and the earlier rows move down.
                if (!pnlTransactions.Controls.Contains(currentTxControl))
                {
                    pnlTransactions.Controls.Add(currentTxControl);
                }

                // Forces an immediate repaint so the new confirmation count appears without
                // waiting for a later paint.
                currentTxControl.Invalidate();
                currentTxControl.Refresh();
            }
        }

        /// <summary>
        /// Clicking a transaction row copies its id and shows that row's own Copied label.
        /// </summary>
        private void lnkTransactionId_LinkClicked(object? sender, EventArgs e)
        {
            if (sender is not ucPaymentTransaction ucPayment)
            {
                return;
            }

            SetClipboardTextAndStartTimer(ucPayment.Text);
            SetCopiedLabelStatus(ucPayment.CopyLabel);
        }
    }
}
