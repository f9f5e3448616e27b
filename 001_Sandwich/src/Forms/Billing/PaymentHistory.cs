/*
 * Shows one window listing a user's billing deposits, with pending crypto payments listed ahead of
 * completed ones, and lets the user copy or save the list as comma-separated text. On load, the
 * form fetches completed deposits and still-open payments from the web service, wraps each one in
 * a string-only display row, and binds the list to the grid. The grid's paint and format handlers
 * then read each row's bound item. They add a currency tag next to the amounts and colour pending
 * rows. Copy and export both build their text from whatever list is bound at that moment, so they
 * produce nothing until loading has succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using Sandwich.SupportTools.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;

namespace Sandwich.Forms.Billing
{
    public partial class PaymentHistory : Form
    {
        #region Privates

        /// <summary>
        /// Null or whitespace means no filter; otherwise only completed deposits whose Description
        /// matches exactly are listed.
        /// </summary>
        private string _descriptionFilter = null;
        private ucBusy _busyControl;

        /// <summary>
        /// Flattens the two source types into strings so one grid and one export path can serve
        /// both. Every public property is a string except Tag, which keeps the source object so
        /// handlers can tell pending rows from completed ones.
        /// </summary>
        private class PaymentHistoryItemDisplay
        {
            public string Date { get; private set; }
            public string Description { get; private set; }
            public string Amount { get; private set; }
            public string Currency { get; private set; }
            public string CreditsAdded { get; private set; }

            public string TransactionId { get; private set; }

            public object Tag { get; private set; }

            public PaymentHistoryItemDisplay(BillingDeposit deposit)
            {
                Date = deposit.DepositsTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm");
                Currency = deposit.PaymentCurrency;
                // Amounts are preformatted as text here, so the grid's column formats do not
                // change them; the display text is whatever this produces.
                Amount = NumberUtils.ToNiceNumber((decimal?)deposit.PaymentAmount);
                CreditsAdded = NumberUtils.ToNiceNumber((decimal?)(decimal)deposit.CreditsAdded);
                // A null ID becomes empty, which the double-click handler treats as "no details to
                // open".
                TransactionId = deposit.TransactionIdOrBankAccountNum ?? "";
                Description = deposit.Description;
                Tag = deposit;
            }

            /// <summary>
            /// Builds a pending row from a status lookup. There are no credits yet, so that column
            /// is left blank, and the cell painter skips empty cells, so no currency tag is drawn.
            /// </summary>
            public PaymentHistoryItemDisplay(PaymentStatusResult paymentStatusResult, string transactionID)
            {
                // A missing timestamp gives an empty Date instead of throwing.
                Date = (paymentStatusResult.DateTime_UTC != null) ? paymentStatusResult.DateTime_UTC.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm") : "";
                Currency = paymentStatusResult.Type;
                Amount = paymentStatusResult.CoinAmount.ToString();
                CreditsAdded = "";
                TransactionId = transactionID;
                Description = "Pending Deposit";
                Tag = paymentStatusResult;
            }

            /// <summary>
            /// Makes one CSV line from every property whose value is a non-null string, so Tag is
            /// never included. Commas are removed rather than quoted so that fields never split;
            /// for example, "1,250" is written as "1250".
            /// </summary>
            public string GetExportValue()
            {
                List<string> values = new List<string>();

                foreach (PropertyInfo prop in GetType().GetProperties())
                {
                    if (prop.GetValue(this) is string value)
                    {
                        values.Add(value.Replace(",", string.Empty));
                    }
                }

                return string.Join(',', values);
            }

            /// <summary>
            /// Header names come from the same property walk as GetExportValue, so the titles and
            /// values line up only while both loops see the same set of non-null string properties.
            /// </summary>
            public string GetExportTitles()
            {
                List<string> titles = new List<string>();

                foreach (PropertyInfo prop in GetType().GetProperties())
                {
                    if (prop.GetValue(this) is string)
                    {
                        titles.Add(prop.Name);
                    }
                }

                return string.Join(',', titles);
            }
        }
        #endregion

        /// <summary>
        /// Passing a filter narrows only the completed deposits; pending payments are always shown.
        /// </summary>
        public PaymentHistory(string descriptionFilter = null)
        {
            InitializeComponent();

            _descriptionFilter = descriptionFilter;

            Icon = Statics.DefaultFormIcon;
            // Off, so the grid shows only the designer's columns; Currency, TransactionId and Tag
            // stay hidden even though they are public.
            dgvPaymentHistory.AutoGenerateColumns = false;

            SetupDGVStyles();

            // Restyles the form whenever the app theme switches while this form is open.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Runs in a fixed order: theme first, then the busy overlay, then two service reads, then
        /// one status call per open payment, then binding. Any exception skips straight to logging,
        /// leaving the grid unbound. The overlay is still closed afterwards in every case.
        /// </summary>
        private async void PaymentHistory_Load(object sender, EventArgs e)
        {
            try
            {
                await SetThemeColors();

                _busyControl = new ucBusy(this);
                _busyControl.Show();

                // Completed deposits, before any description filter is applied.
                var paymentHistory = await WinFormsServiceProvider.SW_WebService.GetPaymentHistory();

                // Only WaitingForPayment and Noticed count as outstanding, and other incomplete states
                // are dropped.
                var outstandingTransactions = (await WinFormsServiceProvider.SW_WebService.GetAllIncompletePayments())
                    .Where(x => x.PaymentStatus == PaymentStatus.WaitingForPayment || x.PaymentStatus == PaymentStatus.Noticed).ToList();

                // Pending rows are added first, so they appear at the top, above all completed
                // deposits.
                List<PaymentHistoryItemDisplay> outputDataSrc = new List<PaymentHistoryItemDisplay>();

                // get pending statuses and include
                foreach (var transaction in outstandingTransactions)
                {
                    // Awaited one at a time, so load time grows with the number of open payments.
                    var result = await WinFormsServiceProvider.SW_WebService.GetPaymentStatus(transaction.AlfaCoinsTransactionId);

                    outputDataSrc.Add(new PaymentHistoryItemDisplay(result, transaction.AlfaCoinsTransactionId));
                }

                foreach (var item in paymentHistory)
                {
                    // Exact, case-sensitive comparison; a filter of "Top-up" skips an item
                    // described as "top-up".
                    if (!string.IsNullOrWhiteSpace(_descriptionFilter) && _descriptionFilter != item.Description)
                    {
                        continue;
                    }

                    outputDataSrc.Add(new PaymentHistoryItemDisplay(item));
                }                

                // The list itself becomes the DataSource, which is what GetExportCopyString later
                // checks for.
                dgvPaymentHistory.DataSource = outputDataSrc;
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed so this async void handler never lets an
                // exception escape.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(PaymentHistory_Load));
                }
                catch (Exception) { }
            }

            try
            {
                // Null-conditional because the failure may have happened before the overlay was
                // created.
                _busyControl?.Close();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, nameof(PaymentHistory_Load));
                }
                catch (Exception) { }
            }
        }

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
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns a completed task so callers can await it alongside truly asynchronous work; all
        /// the work here is synchronous.
        /// </summary>
        private Task SetThemeColors()
        {
            BackColor = ThemeColors.WhiteSmoke;

            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);
            // Reapplies the grid scheme as well, since the theme change also affects the grid
            // colours.
            SetupDGVStyles();

            return Task.CompletedTask;
        }

        private void SetupDGVStyles()
        {
            ThemeDGV.ApplyColorSchemeToDGV(dgvPaymentHistory, false);
            dgvPaymentHistory.AllowUserToOrderColumns = false;
        }

        /// <summary>
        /// Returns null in two cases: when nothing is bound (for example, after a failed load) and
        /// when the bound list is empty. Both buttons treat null as "nothing to show".
        /// </summary>
        private string GetExportCopyString()
        {
            if (!(dgvPaymentHistory.DataSource is List<PaymentHistoryItemDisplay> paymentHistoryItems))
            {
                return null;
            }

            if (paymentHistoryItems.Count == 0)
            {
                return null;
            }

            StringBuilder sb = new StringBuilder();

            // Titles are taken from the first row only, so there is one header line for the whole
            // export.
            sb.AppendLine(paymentHistoryItems.First().GetExportTitles());

            foreach (var paymentHistoryItem in paymentHistoryItems)
            {
                sb.AppendLine(paymentHistoryItem.GetExportValue());
            }

            return sb.ToString();
        }

        #region Button event handlers
        private async void btnCopyToClipBoard_Click(object sender, EventArgs e)
        {
            try
            {
                var exportCopy = GetExportCopyString();

                if (exportCopy == null)
                {
                    swMessageBox.Show("Nothing to copy", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                Clipboard.SetText(exportCopy);

                // Highlights every row as a visual cue that the whole list was copied, even though
                // the copied text comes from the bound list, not from the selection.
                dgvPaymentHistory.SelectAll();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnCopyToClipBoard_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnExportToCSV_Click(object sender, EventArgs e)
        {
            try
            {
                var exportCopy = GetExportCopyString();

                if (exportCopy == null)
                {
                    swMessageBox.Show("Nothing to export", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                using (var dialog = new SaveFileDialog())
                {
                    dialog.Filter = "CSV (*.csv)|*.csv";
                    // The user picks the folder; the suggested name carries today's date, for
                    // example "Sandwich Payment History - 2024-03-05".
                    dialog.FileName = "Sandwich Payment History - " + DateTime.Now.ToString("yyyy-MM-dd");

                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        File.WriteAllText(dialog.FileName, exportCopy, Encoding.UTF8);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnExportToCSV_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws a small currency label inside the right-hand padding of the Amount and Credits
        /// columns. The cell's own background and content are painted first, and then default
        /// painting is suppressed.
        /// </summary>
        private async void dgvPaymentHistory_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Row index -1 is the header row, which keeps its default painting.
                if (e.RowIndex == -1)
                {
                    return;
                }

                if (!(sender is DataGridView grid))
                {
                    return;
                }

                if (!(grid.Rows[e.RowIndex].DataBoundItem is PaymentHistoryItemDisplay deposit))
                {
                    return;
                }

                var column = grid.Columns[e.ColumnIndex];
                string propertyName = column.DataPropertyName;

                // Only the designer's padded columns (Amount and Credits, each with 30px right
                // padding) qualify, which makes the padding width the marker for "has a currency
                // tag".
                if (column.DefaultCellStyle.Padding.Right == 0)
                {
                    return;
                }

                if (e.Value == null)
                {
                    return;
                }

                if (e.Value is string strVal && string.IsNullOrEmpty(strVal))
                {
                    return;
                }

                string currencyText = "";

                if (propertyName == "Amount")
                {
                    // Pending rows carry the payment's Type here, and completed rows carry the
                    // deposit currency.
                    currencyText = deposit.Currency.GetDisplayString();
                }
                else if (propertyName == "CreditsAdded")
                {
                    // Credits are always labelled as USD, whatever the payment currency was.
                    currencyText = "USD";
                }

                if (string.IsNullOrEmpty(currencyText))
                {
                    return;
                }

                // Painting the normal cell by hand is required because Handled is set below, which
                // stops the grid from drawing it.
                e.PaintBackground(e.ClipBounds, true);
                e.PaintContent(e.ClipBounds);

                Font currencyFont = new Font("Consolas", 8f, FontStyle.Bold);
                int padding = column.DefaultCellStyle.Padding.Right;
                // The label box is the padding strip at the cell's right edge; for a cell ending
                // at x=300 with 30px padding, it spans x=270 to 300 at full cell height.
                Rectangle currencyRect = new Rectangle(e.CellBounds.Right - padding, e.CellBounds.Top, padding, e.CellBounds.Height);

                var txtSize = TextRenderer.MeasureText(e.Graphics, currencyText, currencyFont, e.CellBounds.Size, TextFormatFlags.NoPadding);

                TextRenderer.DrawText(e.Graphics, currencyText, currencyFont, currencyRect, ThemeColors.DGV_ForeColorCurrency, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPadding);

                // Without this, the grid would repaint the cell over the label.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvPaymentHistory_CellPainting));
                }
                catch (Exception) { }
            }
        }

        private async void dgvPaymentHistory_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;

                if (!(sender is DataGridView grid))
                {
                    return;
                }

                if (!(grid.Rows[e.RowIndex].DataBoundItem is PaymentHistoryItemDisplay deposit))
                {
                    return;
                }

                // Pending payments are shown in the warning colour, including when selected, so
                // they stand out from completed deposits.
                if (deposit.Tag is PaymentStatusResult)
                {
                    e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = ThemeColors.WarningOrange;
                }

                if (e.Value is DateTime dtVal)
                {
                    e.Value = dtVal.ToLocalTime();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvPaymentHistory_CellFormatting));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens the payment details dialog for the row's transaction ID. Header rows and rows
        /// without an ID do nothing.
        /// </summary>
        private async void dgvPaymentHistory_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }

                if (!(sender is DataGridView grid))
                {
                    return;
                }

                if (!(grid.Rows[e.RowIndex].DataBoundItem is PaymentHistoryItemDisplay deposit))
                {
                    return;
                }

                if (string.IsNullOrEmpty(deposit.TransactionId))
                {
                    return;
                }

                // Modal, so this grid stays blocked until the details dialog closes.
                using (var form = new frmPayment(deposit.TransactionId))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvPaymentHistory_CellMouseDoubleClick));
                }
                catch (Exception) { }
            }
        }
        #endregion
    }
}
