/*
 * Shows a billing account dashboard: account and user details, affiliate statistics, balance and
 * amount due, the most recent payment, a pending-payment link and a credit usage chart. On load it
 * starts several web-service requests at once and fills the panels from the first six results. It
 * then closes a busy overlay, waits for historical and per-user usage, and redraws the chart.
 * After that two sources keep the panels current: a one-shot thread timer that re-arms itself to
 * re-read deposits and incomplete payments, and a Cashier subscription that reacts to balance
 * changes. Both can run off the UI thread, so the methods that touch controls marshal back through
 * Invoke. The latest-deposit and outstanding-transaction fields they write are what the payment
 * links hand to the payment dialog.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;
using MITEVEX.Core.Utilities;
using Sandwich.SupportTools.Utilities;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.Forms.Billing
{
    public partial class frmBillingAccount : Form
    {
        /// <summary>
        /// Description that marks affiliate deposits. It is used both to total affiliate earnings
        /// and as the argument for the breakdown history dialog.
        /// </summary>
        private const string _affiliateDepositDescription = "Affiliate Credits";
        /// <summary>
        /// One-shot timer (period -1) that is re-armed from the callback's finally block, so a
        /// refresh never overlaps the previous one. Dispose sets it to null, which makes that
        /// re-arm do nothing.
        /// </summary>
        private System.Threading.Timer _depositsTimer;
        private ucBusy _busyControl;
        /// <summary>
        /// Labels that SetThemeColors recolors with the plain-text theme colors. The balance value
        /// labels are left out because their colors are set elsewhere.
        /// </summary>
        private readonly List<Label> _greyLabels = new List<Label>();
        /// <summary>
        /// Delay in milliseconds before each timer run, both the first one and every re-arm.
        /// </summary>
        private int _timerDuration = 3000;
        /// <summary>
        /// Last balance seen by Instance_AvailableCreditsChanged. It starts at 0, so the first
        /// notification with any positive balance counts as an increase.
        /// </summary>
        private long _previousAvlCredits;
        /// <summary>
        /// Newest deposit by time from the last SetupDepositTab run, or null if there were none. It
        /// is passed to the payment dialog.
        /// </summary>
        private BillingDeposit _latestDeposit;
        /// <summary>
        /// Id of the outstanding transaction chosen by SetupDepositTab, or an empty string when
        /// there are none.
        /// </summary>
        private string _latestOutstandingTransactionId;
        /// <summary>
        /// Payment status fetched for that id, or null when there are no outstanding transactions.
        /// </summary>
        private PaymentStatusResult _latestOutstandingTransaction;

        /// <summary>
        /// Shared by every ObjectDisposedException handler in the form, so the every-fifth logging
        /// rule counts occurrences from load, timer, balance and label updates together.
        /// </summary>
        int _objectDisposedExceptionCounter = 0;
        public frmBillingAccount()
        {
            InitializeComponent();
            Icon = Statics.DefaultFormIcon;

            // Fills the balance labels from the Cashier's current values before subscribing, so
            // they are not blank until the first change notification.
            UpdateAccountBalanceLabels();
            WinFormsServiceProvider.Cashier.SubscribeToAvailableCreditsChanged(SWSubscribeType.Subscribe, Instance_AvailableCreditsChanged);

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

            _greyLabels.Add(lblAffiliateCode_Label);
            _greyLabels.Add(lblReferredBy_Label);
            _greyLabels.Add(lblAffiliateCount_Label);
            _greyLabels.Add(lblAffiliateTotalEarned_Label);

            _greyLabels.Add(lblReferredBy);
            _greyLabels.Add(lblAffiliateCount);
            _greyLabels.Add(lblAffiliateTotalEarned);

            // Created without a due time, so it does not fire until Change sets the first delay of
            // _timerDuration with no repeat period.
            _depositsTimer = new System.Threading.Timer(OnDepositsTimer);
            _depositsTimer?.Change(_timerDuration, -1);

            // Keeps colors in step with later theme switches; the initial colors are applied in
            // the Load handler.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Async void event handler, so every failure must be caught here; an escaping exception
        /// would be raised on the UI synchronization context rather than to a caller.
        /// </summary>
        private async void frmBillingAccount_Load(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();

                // The overlay stays up until the account, deposit and affiliate panels and the
                // first chart draw are done.
                _busyControl = new ucBusy(this);
                _busyControl.Show();

                // All eight requests start before any await, so they run concurrently. The
                // historical and per-user tasks are only awaited after the overlay closes.
                var tskBillingAccount = WinFormsServiceProvider.SW_WebService.GetBillingAccount();
                var tskDeposits = WinFormsServiceProvider.SW_WebService.GetRecentDeposits();
                var tskCreditsUsedByExchange = WinFormsServiceProvider.SW_WebService.GetRunningTally();
                var tskHistoricalCreditsUsedByExchange = WinFormsServiceProvider.SW_WebService.GetCreditsUsedByExchange();
                var tskCreditsUsedByUser = WinFormsServiceProvider.SW_WebService.GetDailyCreditsUsedByUser();
                var tskOutstandingTransactions = WinFormsServiceProvider.SW_WebService.GetAllIncompletePayments();
                var tskPaymentHistory = WinFormsServiceProvider.SW_WebService.GetPaymentHistory();
                var tskUserAffiliates = WinFormsServiceProvider.SW_WebService.GetUserAffiliates();

                // If any of these six requests fails, control jumps to the catch blocks and none
                // of the panels below is filled.
                await Task.WhenAll(tskBillingAccount, tskDeposits, tskCreditsUsedByExchange, tskOutstandingTransactions, tskPaymentHistory, tskUserAffiliates)
                    .WithAggregatedExceptions();

                BillingAccount billingAccount = tskBillingAccount.Result;
                List<BillingDeposit> deposits = tskDeposits.Result;
                List<RunningDailyTallyItem> runningDailyTally = tskCreditsUsedByExchange.Result;
                List<OutstandingTransaction> outstandingTransactions = tskOutstandingTransactions.Result;
                List<BillingDeposit> paymentHistory = tskPaymentHistory.Result;
                var userAffiliates = tskUserAffiliates.Result;
                List<CreditsUsedByExchange> historicalRunningDailyTally;
                List<CreditsUsedByUser> userRunningDailyTally;

                // With no running tally rows the chart would have nothing for the current period,
                // so the single latest running total is fetched and added when the service returns
                // one.
                if (runningDailyTally.Count == 0)
                {
                    var itm = await WinFormsServiceProvider.SW_WebService.GetLatestRunningTotalItem();
                    if (itm != null)
                    {
                        runningDailyTally.Add(itm);
                    }
                }

                SetupAccountTab(billingAccount);
                // Awaited because it may fetch the payment status of an outstanding transaction
                // before setting up the pending link.
                await SetupDepositTab(deposits, outstandingTransactions);
                SetupAffiliatesTab(paymentHistory, userAffiliates);


                // The first draw passes null for historical and per-user usage, so the chart
                // appears while those two requests are still pending.
                ucCreditUsageOverTime1.UpdateValues(runningDailyTally, deposits, null, null);
                _busyControl.Close();

                await Task.WhenAll(tskHistoricalCreditsUsedByExchange, tskCreditsUsedByUser)
                    .WithAggregatedExceptions();
                historicalRunningDailyTally = tskHistoricalCreditsUsedByExchange.Result;
                userRunningDailyTally = tskCreditsUsedByUser.Result;

                // Second draw with the full data set, replacing the first one.
                ucCreditUsageOverTime1.UpdateValues(runningDailyTally, deposits, historicalRunningDailyTally, userRunningDailyTally);
            }
            catch (ObjectDisposedException)
            {
                // The counter rises on every hit, but a warning is written only when it reaches a
                // multiple of five, e.g. on the 5th and 10th occurrence.
                _objectDisposedExceptionCounter++;

                // dont spam logging every error. just log every 5th.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter.ToString() 
                + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                // Logging can itself fail; that failure is swallowed so this async void handler
                // never throws.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmBillingAccount_Load));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Needs non-null userAffiliates and paymentHistory; the affiliate code and the referrer
        /// fall back to "-" when null. The earned total sums CreditsAdded over history entries
        /// whose Description matches exactly, so entries of 150 and 2000 give "2,150" under an
        /// English culture.
        /// </summary>
        private void SetupAffiliatesTab(List<BillingDeposit> paymentHistory, UserAffiliates userAffiliates)
        {
            lnkAffiliateCode.Text = WinFormsServiceProvider.CredentialsManager.SignedInUser.AffiliateCode ?? "-";
            lblAffiliateCount.Text = userAffiliates.AffiliatedUsers.Count.ToString();
            lblReferredBy.Text = userAffiliates.ReferredBy ?? "-";
            lblAffiliateTotalEarned.Text = paymentHistory.Where(x => x.Description == _affiliateDepositDescription).Sum(x => x.CreditsAdded).ToString("N0");
        }

        /// <summary>
        /// All work here is synchronous, so it returns an already completed task. Only direct
        /// children of tpnlTopItems that are panels get the block color, which covers the three
        /// section tables.
        /// </summary>
        private Task SetThemeColors()
        {
            BackColor = ThemeColors.AlgoMetrics_BackColor;
            foreach (Control c in tpnlTopItems.Controls)
            {
                if (c is TableLayoutPanel || c is Panel)
                {
                    c.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
                }
            }

            foreach (Label c in _greyLabels)
            {
                c.BackColor = ThemeColors.Empty;
                c.ForeColor = ThemeColors.LBL_PlainText;
            }

            // These follow the theme directly; UpdateAccountBalanceLabels sets lblUnpaidVol's
            // color again from the sign of the balance when it next runs.
            lblAvlVol.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
            lblUnpaidVol.ForeColor = Color.FromArgb(253, 183, 87);

            lnkPaymentPending.LinkColor = ThemeColors.WarningOrange;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Catches everything because it is an async void event handler raised by the theme system.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Can be called from Cashier notifications on any thread. Off the UI thread it re-enters
        /// itself through a blocking Invoke and returns, so the body below only runs on the UI
        /// thread.
        /// </summary>
        private void UpdateAccountBalanceLabels()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        UpdateAccountBalanceLabels();
                    }));

                    return;
                }

                // A null balance fails the first comparison and takes the else branch. Example: a
                // balance of -1250 shows "0 USD" available and "1,250 USD" unpaid.
                if (WinFormsServiceProvider.Cashier.CurrentCreditBalance < 0 && WinFormsServiceProvider.Cashier.CurrentCreditBalance != null)
                {
                    lblAvlVol.Text = "0 USD";
                    lblUnpaidVol.Text = Math.Abs((long)WinFormsServiceProvider.Cashier.CurrentCreditBalance).ToString("n0") + " USD";

                    lblUnpaidVol.ForeColor = Color.FromArgb(253, 183, 87);
                }
                else
                {
                    // When the balance is null the conditional call yields null, and the label
                    // reads just " USD".
                    lblAvlVol.Text = WinFormsServiceProvider.Cashier.CurrentCreditBalance?.ToString("n0") + " USD";
                    lblUnpaidVol.Text = "0 USD";

                    lblUnpaidVol.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }

                // A null minimum amount due shows " USD". Because a lifted comparison with null is
                // false, it also gets the positive color.
                lblAmountDue.Text = WinFormsServiceProvider.Cashier.MinimumAmountDueUSD?.ToString("n2") + " USD";
                if (WinFormsServiceProvider.Cashier.MinimumAmountDueUSD > 0)
                {
                    lblAmountDue.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else
                {
                    lblAmountDue.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                // dont spam logging every error. just log every 5th.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter.ToString() 
                + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
        }

        /// <summary>
        /// Expects AccountUserEmails and OtherUserEmails to be non-null. lblUser2 and lblUser3 are
        /// set only in some branches and otherwise keep their previous text.
        /// </summary>
        private void SetupAccountTab(BillingAccount billingAccount)
        {
            lblAccountId.Text = billingAccount.BillingAccountId.ToString();
            lblAccountName.Text = billingAccount.BillingAccountName;

            // Example for the primary user with four other emails: lblUser2 shows the first one
            // and lblUser3 reads "+ 3 more". With exactly two others, both are shown by address.
            if (billingAccount.AccountUserEmails.LoggedInUserEmail == billingAccount.AccountUserEmails.PrimaryUserEmail)
            {
                //current user is the primary account holder.
                lblUser1.Text = billingAccount.AccountUserEmails.LoggedInUserEmail + " (Primary)";
                if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 0)
                {
                    lblUser2.Text = billingAccount.AccountUserEmails.OtherUserEmails[0];
                }
                if (billingAccount.AccountUserEmails.OtherUserEmails.Count == 2)
                {
                    lblUser3.Text = billingAccount.AccountUserEmails.OtherUserEmails[1];
                }
                else if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 2)
                {
                    lblUser3.Text = $"+ {billingAccount.AccountUserEmails.OtherUserEmails.Count - 1} more";
                }
            }
            else
            {
                //not the primary user.
                lblUser1.Text = billingAccount.AccountUserEmails.LoggedInUserEmail + " (Current)";
                // Example for a non-primary user: one other email is shown in lblUser3, while
                // three others give "+ 2 more" and none of their addresses appear.
                lblUser2.Text = billingAccount.AccountUserEmails.PrimaryUserEmail + " (Primary)";
                if (billingAccount.AccountUserEmails.OtherUserEmails.Count == 1)
                {
                    lblUser3.Text = billingAccount.AccountUserEmails.OtherUserEmails[0];
                }
                else if (billingAccount.AccountUserEmails.OtherUserEmails.Count > 1)
                {
                    lblUser3.Text = $"+ {billingAccount.AccountUserEmails.OtherUserEmails.Count - 1} more";
                }
            }
        }

        /// <summary>
        /// Called from Load on the UI thread and from the timer and balance callbacks on other
        /// threads. Off the UI thread it re-runs itself on the UI thread through Invoke and then
        /// returns.
        /// </summary>
        private async Task SetupDepositTab(List<BillingDeposit> deposits, List<OutstandingTransaction> outstandingTransactions)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(async () =>
                {
                    await SetupDepositTab(deposits, outstandingTransactions);
                }));

                return;
            }

            // With no deposits, FirstOrDefault gives null and the three last-payment labels keep
            // their current text, initially "-".
            _latestDeposit = deposits.OrderByDescending(x => x.DepositsTime).FirstOrDefault();

            if (_latestDeposit != null)
            {
                // Converted to local time and formatted year first, down to the minute.
                lblLatestDepDate.Text = _latestDeposit.DepositsTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm");
                var currency = MITEVEX.WebService.Models.AlfaCoinHelpers.GetDisplayString(_latestDeposit.PaymentCurrency);
                // G8 keeps at most eight significant digits of the paid amount, so 0.123456789
                // shows as 0.12345679.
                lblLatestDepValue.Text = _latestDeposit.PaymentAmount.ToString("G8") + " " + currency;
                lblLatestDepCredits.Text = _latestDeposit.CreditsAdded.ToString("n0") + " USD";
            }

            // A null or empty list hides the link and clears both outstanding-transaction fields.
            // Payment dialogs opened afterwards then receive null and an empty id.
            if (outstandingTransactions == null || outstandingTransactions.Count == 0)
            {
                lnkPaymentPending.Visible = false;
                _latestOutstandingTransaction = null;
                _latestOutstandingTransactionId = "";
            }
            else
            {
                // Picks the greatest id under the default string ordering, not the newest by time.
                // Its status is fetched from the service and kept for the Make Payment dialog.
                var latest = outstandingTransactions.OrderByDescending(x => x.AlfaCoinsTransactionId).First();
                _latestOutstandingTransactionId = latest.AlfaCoinsTransactionId;
                _latestOutstandingTransaction = await WinFormsServiceProvider.SW_WebService.GetPaymentStatus(_latestOutstandingTransactionId);

                // Only WaitingForPayment and PartiallyPaid entries count toward the link. Entries
                // with other statuses can still be the one chosen above.
                var pendingPayments = outstandingTransactions.Where((x) => x.PaymentStatus == PaymentStatus.WaitingForPayment ||
                       x.PaymentStatus == PaymentStatus.PartiallyPaid).ToList();

                lnkPaymentPending.Visible = (pendingPayments.Count > 0);

                // One pending entry gives "+1 Pending Payment" and three give "+3 Pending
                // Payments". With zero, the text is still set but the link stays hidden.
                var text = $"+{pendingPayments.Count} Pending Payment";

                if (pendingPayments.Count > 1)
                {
                    text += "s";
                }

                lnkPaymentPending.Text = text;
            }
        }

        /// <summary>
        /// Timer callback running on a thread-pool thread; as an async void method it must catch
        /// all of its own exceptions.
        /// </summary>
        private async void OnDepositsTimer(object state)
        {
            try
            {
                var deposits = await WinFormsServiceProvider.SW_WebService.GetRecentDeposits();
                var transactions = await WinFormsServiceProvider.SW_WebService.GetAllIncompletePayments();
                await SetupDepositTab(deposits, transactions);
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                // dont spam logging every error. just log every 5th.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter.ToString() 
                + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
            }
                        return;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnDepositsTimer));
                }
                catch (Exception)
                {
                }

                return;
            }
            finally
            {
                // Re-arms for one more run after _timerDuration. This runs after every outcome,
                // including the returns in the catch blocks, and does nothing once Dispose has set
                // the field to null.
                _depositsTimer?.Change(_timerDuration, -1);
            }
        }

        /// <summary>
        /// Cashier callback for balance changes. Example: going from 100 to 500 refreshes deposits,
        /// incomplete payments and the minimum amount due before updating the deposit panel, while
        /// a drop from 500 to 100 only updates the balance labels.
        /// </summary>
        async Task Instance_AvailableCreditsChanged(EmptyBufferType e)
        {
            try
            {
                // A null current balance makes this comparison false, and the stored value then
                // becomes 0 through GetValueOrDefault.
                if (_previousAvlCredits < WinFormsServiceProvider.Cashier.CurrentCreditBalance)
                {
                    //our balance went up.
                    var deposits = await WinFormsServiceProvider.SW_WebService.GetRecentDeposits();
                    var transactions = await WinFormsServiceProvider.SW_WebService.GetAllIncompletePayments();
                    var outstandingTransactions = transactions.ToList();

                    // Runs before UpdateAccountBalanceLabels below, so the amount-due label shows
                    // the refreshed minimum.
                    await WinFormsServiceProvider.Cashier.UpdateMinAmountDue();

                    await SetupDepositTab(deposits, outstandingTransactions);
                }

                _previousAvlCredits = WinFormsServiceProvider.Cashier.CurrentCreditBalance.GetValueOrDefault();

                UpdateAccountBalanceLabels();
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                // dont spam logging every error. just log every 5th.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce(this.Name + " has encountered " + _objectDisposedExceptionCounter.ToString() 
                + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, nameof(Instance_AvailableCreditsChanged));
                return;
            }
        }

        /// <summary>
        /// Opens the modal payment dialog with the newest deposit and the outstanding transaction's
        /// status and id; these can be null or empty when nothing was found. The using block
        /// disposes the dialog once ShowDialog returns.
        /// </summary>
        private async void lnkMakePayment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (var frmPayment = new frmPayment(_latestDeposit, _latestOutstandingTransaction, _latestOutstandingTransactionId))
                {
                    frmPayment.StartPosition = FormStartPosition.CenterParent;
                    frmPayment.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lnkMakePayment_LinkClicked));
                }
                catch (Exception)
                {
                }

                return;
            }
        }

        private async void lnkPaymentPending_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Passes only the outstanding transaction id, the one the pending link stands for.
                using (var frmPayment = new frmPayment(_latestOutstandingTransactionId))
                {
                    frmPayment.StartPosition = FormStartPosition.CenterParent;
                    frmPayment.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lnkPaymentPending_LinkClicked));
                }
                catch (Exception)
                {
                }

                return;
            }
        }

        private async void lnkViewPaymentHistory_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Passes null here, while the breakdown link passes the affiliate deposit
                // description instead.
                using (PaymentHistory frmPaymentHistory = new PaymentHistory(null))
                {
                    frmPaymentHistory.StartPosition = FormStartPosition.CenterParent;
                    frmPaymentHistory.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(lnkViewPaymentHistory_LinkClicked));
                }
                catch (Exception)
                {
                }
            }
        }

        private async void lnkViewAffiliateBreakdown_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Same dialog as the full history, given the description string that
                // SetupAffiliatesTab uses for the earned total.
                using (var frmPaymentHistory = new PaymentHistory(_affiliateDepositDescription))
                {
                    frmPaymentHistory.StartPosition = FormStartPosition.CenterParent;
                    frmPaymentHistory.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(lnkViewAffiliateBreakdown_LinkClicked));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Skips copying while the link shows the "-" placeholder or is blank, so the placeholder
        /// never reaches the clipboard.
        /// </summary>
        private void lnkAffiliateCode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if(!string.IsNullOrWhiteSpace(lnkAffiliateCode.Text) && lnkAffiliateCode.Text != "-")
            {
                System.Windows.Forms.Clipboard.SetText(lnkAffiliateCode.Text);
                ToastNotifications.ToastManager.Instance.ShowToast("Copied", MITEVEX.Engine.UserInterface.ToastType.Confirmation);
            }
        }

        private void lnkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // UseShellExecute must be true to open a web address in the default browser, because
            // Process.Start defaults it to false on .NET Core.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = "https://www.tradingapp.example/faqs/affiliate-program"
            });
        }

        /// <summary>
        /// Disposes the timer and unsubscribes from the Cashier on every Dispose call, including
        /// when disposing is false. Components are disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _depositsTimer?.Dispose();
            // Nulling the field turns the callback's conditional re-arm into a no-op.
            _depositsTimer = null;
            WinFormsServiceProvider.Cashier.SubscribeToAvailableCreditsChanged(SWSubscribeType.UnSubscribe, Instance_AvailableCreditsChanged);

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
