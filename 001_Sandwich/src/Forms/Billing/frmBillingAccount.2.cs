/*
 * Shows a billing account screen: account details and users, the latest deposit with any pending
 * payments, the current balance, and a credit usage chart. The constructor fills the balance
 * labels from the Cashier singleton, subscribes to balance and theme changes, and starts a
 * one-shot timer that polls deposits and re-arms itself after each run. Load starts six web
 * service calls together, waits for four of them to fill the panels, closes the busy overlay, then
 * waits for the two daily usage calls and refreshes the chart. SetupDepositTab caches the latest
 * deposit and outstanding transaction, which the payment link handlers pass to their dialogs.
 */
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.Data;

namespace Sandwich.Forms.Billing
{
    public partial class frmBillingAccount : Form
    {
        /// <summary>
        /// Created with no due time and armed with period -1, so each arming fires once;
        /// OnDepositsTimer re-arms it, and Dispose nulls it so the null-conditional re-arm stops.
        /// </summary>
        private System.Threading.Timer _depositsTimer;
        private SupportTools.Utilities.ucBusy _busyControl;
        /// <summary>
        /// Last balance seen by Instance_AvailableCreditsChanged; starting at 0 means the first
        /// event with a positive balance triggers a deposit refresh.
        /// </summary>
        private int _previousAvlCredits = 0;
        /// <summary>
        /// Labels that SetThemeColors gives the plain text colour; the three balance value labels
        /// are left out because they get their own colours.
        /// </summary>
        private List<Label> _greyLabels = new List<Label>();
        /// <summary>
        /// Milliseconds before the first poll and between the end of one poll and the start of the
        /// next.
        /// </summary>
        private int _timerDuration = 3000;
        /// <summary>
        /// Written by SetupDepositTab and read by the payment links; null or empty until the first
        /// deposit pass completes, and the id is "" when nothing is outstanding.
        /// </summary>
        private BillingDeposit _latestDeposit;
        private string _latestOutstandingTransactionId;
        private PaymentStatusResult _latestOutstandingTransaction;

        public frmBillingAccount()
        {
            this.InitializeComponent();
            this.Icon = Statics.DefaultFormIcon;

            // Runs before the form has a handle, so InvokeRequired is false and the labels show
            // the current balance from the start.
            UpdateAccountBalanceLabels();

            Cashier.Instance.AvailableCreditsChanged += this.Instance_AvailableCreditsChanged;


            _greyLabels.Add(lblAccountName);
            _greyLabels.Add(lblAccountId);
            _greyLabels.Add(lblUser1);
            _greyLabels.Add(lblUser2);
            _greyLabels.Add(lblUser3);
            _greyLabels.Add(lblLatestDepDate);
            _greyLabels.Add(lblLatestDepCredits);
            _greyLabels.Add(lblLatestDepValue);

            _greyLabels.Add(lblAccountName_Label);
            _greyLabels.Add(lblAccountId_Label);
            _greyLabels.Add(lblUses_Label);
            _greyLabels.Add(lblLatestDepDate_Label);
            _greyLabels.Add(lblLatestDepCredits_Label);
            _greyLabels.Add(lblLatestDepValue_Label);

            _greyLabels.Add(lblAvlVol_Label);
            _greyLabels.Add(lblUnpaidVol_Label);
            _greyLabels.Add(lblAmountDue_Label);

            // The timer does nothing until Change; Change(3000, -1) fires it once after three
            // seconds.
            _depositsTimer = new System.Threading.Timer(OnDepositsTimer);
            _depositsTimer?.Change(_timerDuration, -1);

            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        private async void frmBillingAccount_Load(object sender, EventArgs e)
        {
            try
            {
                // SetThemeColors is synchronous and returns a completed task.
                await SetThemeColors();

                _busyControl = new SupportTools.Utilities.ucBusy(this);
                _busyControl.Show();

                // Starting all six requests here lets them run concurrently; the two daily usage
                // calls are awaited only after the overlay closes.
                var billingAccountTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetBillingAccount();
                var depositTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetRecentDeposits();
                var runningTotalTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetRunningTally();
                var dailyTotalTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetCreditsUsedByExchange();
                var dailyTotalByUserTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetDailyCreditsUsedByUser();
                var outstandingTransactionsTask = MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetAllIncompletePayments();

                // Once this await completes, all four tasks are finished, so the Result reads
                // below do not block; if any fails, the catch below logs it and the remaining
                // setup is skipped.
                await Task.WhenAll(billingAccountTask, depositTask, runningTotalTask, outstandingTransactionsTask).WithAggregatedExceptions();

                var billingAccount = billingAccountTask.Result;
                var deposits = depositTask.Result;
                var runningTotal = runningTotalTask.Result;
                var outstandingTransactions = outstandingTransactionsTask.Result;

                // An empty running total is topped up with the single latest item, when one
                // exists, so the chart has at least one point.
                if (runningTotal.Count == 0)
                {
                    var latestItem = await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetLatestRunningTotalItem();

                    if (latestItem != null)
                    {
                        runningTotal.Add(latestItem);
                    }
                }

                SetupAccountTab(billingAccount);

                await SetupDepositTab(deposits, outstandingTransactions);

                ucCreditUsageOverTime1.UpdateValues(runningTotal, deposits, null, null);

                // Closing the overlay here keeps the form usable while the slower daily figures
                // load.
                _busyControl.Close();

                await Task.WhenAll(dailyTotalTask, dailyTotalByUserTask).WithAggregatedExceptions();

                var dailyTotal = dailyTotalTask.Result;
                var dailyTotalByUser = dailyTotalByUserTask.Result;

                ucCreditUsageOverTime1.UpdateValues(runningTotal, deposits, dailyTotal, dailyTotalByUser);
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                // ObjectDisposedException, from the form closing mid-await, is ignored; anything
                // else is logged.
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmBillingAccount_Load));
            }
        }

        private Task SetThemeColors()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;

            // Only direct children of tpnlTopItems are checked, which are the three info panels.
            foreach (Control control in tpnlTopItems.Controls)
            {
                if (control is TableLayoutPanel || control is Panel)
                {
                    control.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
                }
            }

            foreach (Label label in _greyLabels)
            {
                label.BackColor = ThemeColors.Empty;
                label.ForeColor = ThemeColors.LBL_PlainText;
            }

            lblAvlVol.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
            // UpdateAccountBalanceLabels sets this colour again according to the sign of the
            // balance.
            lblUnpaidVol.ForeColor = Color.FromArgb(253, 183, 87);

            lnkPaymentPending.LinkColor = ThemeColors.WarningOrange;

            return Task.CompletedTask;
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

        private void UpdateAccountBalanceLabels()
        {
            try
            {
                // Cashier raises its event off the UI thread; the method re-runs itself
                // synchronously on the UI thread and returns.
                if (InvokeRequired)
                {
                    this.Invoke(() =>
                    {
                        this.UpdateAccountBalanceLabels();
                    });

                    return;
                }

                // A negative balance is shown as unpaid volume. For example, -1250 gives "0 USD"
                // available and "1,250 USD" unpaid in orange, while 3400 gives "3,400 USD"
                // available and "0 USD" unpaid.
                if (Cashier.Instance.AvailableCredits.CurrentCreditBalance < 0)
                {
                    lblAvlVol.Text = "0 USD";
                    lblUnpaidVol.Text = Math.Abs(Cashier.Instance.AvailableCredits.CurrentCreditBalance).ToString("n0") + " USD";
                    lblUnpaidVol.ForeColor = Color.FromArgb(253, 183, 87);
                }
                else
                {
                    lblAvlVol.Text = Cashier.Instance.AvailableCredits.CurrentCreditBalance.ToString("n0") + " USD";
                    lblUnpaidVol.Text = "0 USD";
                    lblUnpaidVol.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }


                // n2 keeps two decimals, so 12.5 shows as "12.50 USD"; any positive amount is
                // coloured negative, and zero or less is coloured positive.
                lblAmountDue.Text = Cashier.Instance.MinimumAmountDueUSD.ToString("n2") + " USD";

                if (Cashier.Instance.MinimumAmountDueUSD > 0)
                {
                    lblAmountDue.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else
                {
                    lblAmountDue.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
            }
            catch (ObjectDisposedException) { }

        }

        private void SetupAccountTab(BillingAccount billingAccount)
        {
            lblAccountId.Text = billingAccount.BillingAccountId.ToString();
            lblAccountName.Text = billingAccount.BillingAccountName;

            // When the logged-in user is primary, row two gets the first other user; row three
            // gets the second only when there are exactly two others, otherwise "+ N more" with N
            // = count - 1, so 4 others give "+ 3 more". Otherwise rows one and two hold current
            // and primary, and row three holds the only other user or "+ (count - 1) more".
            if (billingAccount.AccountUserEmails.LoggedInUserEmail == billingAccount.AccountUserEmails.PrimaryUserEmail)
            {
                lblUser1.Text = $"{billingAccount.AccountUserEmails.LoggedInUserEmail}" + " (Primary)";

                if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 0)
                {
                    lblUser2.Text = $"{billingAccount.AccountUserEmails.OtherUserEmails[0]}";
                }

                if (billingAccount.AccountUserEmails.OtherUserEmails.Count == 2)
                {
                    lblUser3.Text = $"{billingAccount.AccountUserEmails.OtherUserEmails[1]}";
                }
                else if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 2)
                {
                    lblUser3.Text = $"+ {billingAccount.AccountUserEmails.OtherUserEmails.Count - 1} more";
                }
            }
            else
            {
                lblUser1.Text = $"{billingAccount.AccountUserEmails.LoggedInUserEmail}" + " (Current)";
                lblUser2.Text = $"{billingAccount.AccountUserEmails.PrimaryUserEmail}" + " (Primary)";

                if (billingAccount.AccountUserEmails.OtherUserEmails.Count == 1)
                {
                    lblUser3.Text = $"{billingAccount.AccountUserEmails.OtherUserEmails[0]}";
                }
                else if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 1)
                {
                    lblUser3.Text = $"+ {billingAccount.AccountUserEmails.OtherUserEmails.Count - 1} more";
                }
            }
        }

        private async Task SetupDepositTab(List<BillingDeposit> deposits, List<OutstandingTransaction> outstandingTransactions)
        {
            // Timer callbacks run on a pool thread. Invoke returns when the async lambda reaches
            // its first await, so the outer call finishes before the UI-thread pass does.
            if (InvokeRequired)
            {
                this.Invoke(new Action(async () => await SetupDepositTab(deposits, outstandingTransactions)));

                return;
            }

            // FirstOrDefault yields null for an empty list, which leaves the deposit labels
            // showing their previous text.
            _latestDeposit = deposits.OrderByDescending(x => x.DepositsTime).FirstOrDefault();

            if (this._latestDeposit != null)
            {
                lblLatestDepDate.Text = _latestDeposit.DepositsTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm");

                var displayCoin = _latestDeposit.PaymentCurrency.GetDisplayString();
                // G8 keeps up to eight significant digits, so 1.23456789 shows as "1.2345679".
                lblLatestDepValue.Text = _latestDeposit.PaymentAmount.ToString("G8") + " " + displayCoin;
                lblLatestDepCredits.Text = _latestDeposit.CreditsAdded.ToString("n0") + " USD";
            }

            // With nothing outstanding the link is hidden and the cached transaction is cleared,
            // so Make Payment opens without one.
            if (outstandingTransactions == null || outstandingTransactions.Count == 0)
            {
                lnkPaymentPending.Visible = false;

                _latestOutstandingTransaction = null;
                this._latestOutstandingTransactionId = "";
            }
            else
            {
                // Picks the highest transaction id by descending sort and fetches its status for
                // the Make Payment dialog.
                var pendingLatest = outstandingTransactions.OrderByDescending(x => x.AlfaCoinsTransactionId).First();
                this._latestOutstandingTransactionId = pendingLatest.AlfaCoinsTransactionId;
                this._latestOutstandingTransaction = await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetPaymentStatus(_latestOutstandingTransactionId); ;


                // Only Pending and Partial payments count for the link; the cached transaction
                // above is kept even when this count is zero.
                var pendingOnly = outstandingTransactions.Where(x => x.PaymentStatus == MITEVEX.WebService.Models.PaymentStatus.Pending ||
                                                                                x.PaymentStatus == MITEVEX.WebService.Models.PaymentStatus.Partial).ToList();

                lnkPaymentPending.Visible = pendingOnly.Count > 0;

                // One pending payment reads "+1 Pending Payment"; three read "+3 Pending
                // Payments".
                string pendingString = $"+{pendingOnly.Count} Pending Payment";

                if (pendingOnly.Count > 1)
                {
                    pendingString += "s";
                }

                lnkPaymentPending.Text = pendingString;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and is async void, so every exception has to be caught
        /// here.
        /// </summary>
        private async void OnDepositsTimer(object state)
        {
            try
            {
                var deposits = await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetRecentDeposits();
                var outstandingTransactions = await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetAllIncompletePayments();

                await SetupDepositTab(deposits, outstandingTransactions);
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(OnDepositsTimer));
            }
            finally
            {
                // Re-arming in finally makes the next poll start three seconds after this one
                // ends, whether or not it failed, so polls never overlap.
                _depositsTimer?.Change(this._timerDuration, -1);
            }
        }

        private async void Instance_AvailableCreditsChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a rise in balance refetches deposits, pending payments and the minimum due;
                // 100 to 600 refetches, while 600 to 550 only updates the labels.
                if (_previousAvlCredits < Cashier.Instance.AvailableCredits.CurrentCreditBalance)
                {
                    List<BillingDeposit> deposits = await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetRecentDeposits();
                    var outstandingTransactions = (await MITEVEX.Engine.Exchanges.SW_WebService.Instance.GetAllIncompletePayments()).ToList();

                    await Cashier.Instance.UpdateMinAmountDue();

                    await SetupDepositTab(deposits, outstandingTransactions);
                }

                _previousAvlCredits = Cashier.Instance.AvailableCredits.CurrentCreditBalance;

                UpdateAccountBalanceLabels();
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(Instance_AvailableCreditsChanged));
            }
        }

        /// <summary>
        /// Opens the payment dialog modally with the cached deposit and transaction, which may be
        /// null or empty before the first deposit pass; using disposes it after it closes.
        /// </summary>
        private void lnkMakePayment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (var form = new frmPayment(this._latestDeposit, this._latestOutstandingTransaction, this._latestOutstandingTransactionId))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lnkMakePayment_LinkClicked));
            }
        }

        private void lnkPaymentPending_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Only the cached transaction id is passed, which is "" when nothing was
                // outstanding at the last refresh.
                using (var form = new frmPayment(this._latestOutstandingTransactionId))
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(lnkPaymentPending_LinkClicked));
            }
        }

        private void lnkViewPaymentHistory_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The history dialog is modal and is disposed when it closes.
                using (var form = new PaymentHistory())
                {
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lnkViewPaymentHistory_LinkClicked));
            }
        }
    }
}
