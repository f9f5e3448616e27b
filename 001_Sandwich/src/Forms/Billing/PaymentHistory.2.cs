/*
 * Loads the user's completed billing deposits and outstanding underpaid or mispaid payments from
 * the web service, wraps each one in a display item and binds the combined list to the grid. The
 * constructor styles the grid and subscribes to theme changes so colors are reapplied later. The
 * grid handlers work on the bound display items: pending rows are drawn in orange, a currency or
 * USD suffix is painted into the right padding of the amount columns, and a double-click opens the
 * payment form for that row's transaction id. Copy and CSV export both read the bound list and
 * turn its string properties into comma-separated lines.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Text;
using Sandwich.CustomControls;
using Sandwich.Properties;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using System.Reflection;

namespace Sandwich.Forms.Billing;
public partial class PaymentHistory : Form
{
    /// <summary>
    /// Created on each load, shown over the form while the web service calls run, and closed in the
    /// load handler's finally block, so it is removed on failure too.
    /// </summary>
    private ucBusy _busyControl;
    /// <summary>
    /// Class for grouping many kinds of payment history items together into a consistent display format.
    /// Must not contain any additional properties not related to display and data mapping to the DGV, otherwise
    /// Export CSV and Copy to Clipboard function may be incompatible.
    /// </summary>
    private class PaymentHistoryItemDisplay
    {
        public PaymentHistoryItemDisplay(BillingDeposit deposit)
        {
            // The date is stored already formatted as local-time text, so the grid and the export
            // show the same string.
            this.Date = deposit.DepositsTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm");
            this.Currency = deposit.PaymentCurrency;
            this.Amount = NumberUtils.ToNiceNumber(deposit.PaymentAmount);
            this.CreditsAdded = NumberUtils.ToNiceNumber((decimal)deposit.CreditsAdded);
            // A missing id becomes an empty string, which the double-click handler treats as "no
            // payment to open".
            this.TransactionId = deposit.TransactionIdOrBankAccountNum ?? "";
            this.Description = deposit.Description;
            this.Tag = deposit;
        }

        public PaymentHistoryItemDisplay(PaymentStatusResult paymentStatusResult, string transactionID)
        {
            // CreditsAdded is never set here, so pending rows export an empty field and show an
            // empty trading-volume cell, which also gets no USD suffix.
            this.Date = paymentStatusResult.DateTime_UTC?.ToLocalTime().ToString("yyyy/MM/dd HH:mm") ?? "";
            this.Currency = paymentStatusResult.Type;
            // A null DateTime_UTC gives an empty date.
            this.Amount = paymentStatusResult.CoinAmount.ToString();
            this.TransactionId = transactionID;
            this.Description = "Pending Deposit";
            this.Tag = paymentStatusResult;
        }

        public string Date { get; private set; }
        public string Description { get; private set; }
        public string Amount { get; private set; }
        public string Currency { get; private set; }
        public string CreditsAdded { get; private set; }
        public string TransactionId { get; private set; }
        public object Tag { get; private set; }

        /// <summary>
        /// Builds one CSV line from every public property declared as a string; a null value is
        /// written as an empty field. Tag holds a model object, so it is never written.
        /// </summary>
        public string GetExportValue()
        {
            List<string> exportProperty = new List<string>();
            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                if (property.PropertyType == typeof(string))
                {
                    // Commas are removed because fields are not quoted, so "1,234.50" is written
                    // as "1234.50" and cannot split the line.
                    string value = (string)property.GetValue(this) ?? string.Empty;
                    exportProperty.Add(value.Replace(",", string.Empty));
                }
            }
            return string.Join(',', exportProperty);
        }

        /// <summary>
        /// Uses the same filter as GetExportValue, property type string, so each title lines up
        /// with a value column; Tag is left out in both.
        /// </summary>
        public string GetExportTitles()
        {
            List<string> exportTitle = new List<string>();
            var properties = this.GetType().GetProperties();
            foreach (var property in properties)
            {
                var value = property.GetValue(this);
                if (property.PropertyType == typeof(string))
                {
                    exportTitle.Add(property.Name);
                }
            }
            return string.Join(',', exportTitle);
        }
    }

    public PaymentHistory()
    {
        InitializeComponent();
        this.Icon = Statics.DefaultFormIcon;
        // Turning off auto-generation keeps the grid to the designer's columns, which bind by
        // DataPropertyName to Date, Description, Amount and CreditsAdded; Currency, TransactionId
        // and Tag are never shown as columns.
        this.dgvPaymentHistory.AutoGenerateColumns = false;
        this.SetupDGVStyles();
        // Later theme switches rerun SetThemeColors through this handler.
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    private async void PaymentHistory_Load(object sender, EventArgs e)
    {
        try
        {
            await SetThemeColors();
            this._busyControl = new ucBusy(this);
            this._busyControl.Show();
            List<BillingDeposit> deposits = await SW_WebService.Instance.GetPaymentHistory();
            // Only underpaid and mispaid payments are kept, and each one costs a separate,
            // sequential status request in the loop below.
            var incompleteDeposits = (await SW_WebService.Instance.GetAllIncompletePayments()).Where(x => x.PaymentStatus == PaymentStatus.Underpaid || x.PaymentStatus == PaymentStatus.Mispaid).ToList();
            List<PaymentHistoryItemDisplay> items = new List<PaymentHistoryItemDisplay>();
            // Pending items are added before the completed deposits, so they appear at the top of
            // the grid.
            foreach (var outstandingPayment in incompleteDeposits)
            {
                var paymentStatus = await SW_WebService.Instance.GetPaymentStatus(outstandingPayment.AlfaCoinsTransactionId);
                items.Add(new PaymentHistoryItemDisplay(paymentStatus, outstandingPayment.AlfaCoinsTransactionId));
            }

            foreach(var depo in deposits)
            {
                items.Add(new PaymentHistoryItemDisplay(depo));
            }

            // If any call above throws, the error is only logged and no data source is bound, so
            // the grid stays empty.
            this.dgvPaymentHistory.DataSource = items;
        }
        catch(Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(PaymentHistory_Load));
        }
        finally
        {
            try
            {
                this._busyControl?.Close();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(PaymentHistory_Load));
            }
        }
    }

    private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try
        {
            await SetThemeColors();
        }
        catch(Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
        }
    }

    /// <summary>
    /// All the work is synchronous; the Task return only lets callers await it.
    /// </summary>
    private Task SetThemeColors()
    {
        this.BackColor = ThemeColors.WhiteSmoke;
        ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(this.pnlHeader);
        SetupDGVStyles();
        return Task.CompletedTask;
    }

    private void SetupDGVStyles()
    {
        ThemeDGV.ApplyColorSchemeToDGV(this.dgvPaymentHistory, false);

        this.dgvPaymentHistory.AllowUserToOrderColumns = false;
    }

    private string GetExportCopyString()
    {
        // A null return covers both a data source that is not this list, such as before loading
        // finishes, and an empty list; both click handlers show a message for it.
        var items = this.dgvPaymentHistory.DataSource as List<PaymentHistoryItemDisplay>;
        if (items == null)
        {
            return null;
        }
        if (items.Count == 0)
        {
            return null;
        }

        StringBuilder export = new StringBuilder();
        // Titles are taken from the first item only and then used for every row; every item
        // exports the same string properties, so the columns line up.
        var titleBuilder = items.First().GetExportTitles();
        export.AppendLine(titleBuilder);
        foreach (var item in items)
        {
            export.AppendLine(item.GetExportValue());
        }
        return export.ToString();
    }

    private void btnCopyToClipBoard_Click(object sender, EventArgs e)
    {
        try
        {
            string export = GetExportCopyString();
            if (export == null)
            {
                swMessageBox.Show("Nothing to copy", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Clipboard.SetText(export);
            // Selecting every row happens only after the text is placed on the clipboard.
            this.dgvPaymentHistory.SelectAll();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnCopyToClipBoard_Click));
        }
    }

    private void btnExportToCSV_Click(object sender, EventArgs e)
    {
        try
        {
            string export = GetExportCopyString();
            if (export == null)
            {
                swMessageBox.Show("Nothing to export", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                saveDialog.Filter = "CSV (*.csv)|*.csv";
                // The suggested name ends with today's date as yyyy-MM-dd, and the filter offers
                // only .csv.
                saveDialog.FileName = "Sandwich Payment History - " + DateTime.Now.ToString("yyyy-MM-dd");
                if (saveDialog.ShowDialog() == DialogResult.OK)
                {
                    // Encoding.UTF8 makes WriteAllText start the file with a UTF-8 byte order
                    // mark.
                    System.IO.File.WriteAllText(saveDialog.FileName, export, Encoding.UTF8);
                }
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnExportToCSV_Click));
        }
    }

    private void dgvPaymentHistory_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        try
        {
            // Row index -1 is the header row, which keeps its default painting.
            if (e.RowIndex == -1)
            {
                return;
            }

            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            var item = dgv.Rows[e.RowIndex].DataBoundItem as PaymentHistoryItemDisplay;
            if (item == null)
            {
                return;
            }

            var column = dgv.Columns[e.ColumnIndex];
            string header = column.HeaderText;
            string property = column.DataPropertyName;
            // Only columns with right padding get a suffix; in the designer these are Amount Paid
            // and Trading Volume Purchased, each with 30 pixels reserved, while Date, Description
            // and the filler column have none.
            if (column.DefaultCellStyle.Padding.Right == 0)
            {
                return;
            }

            // Empty cells keep default painting, so no suffix appears without a value.
            if (e.Value == null || (e.Value is string text && string.IsNullOrEmpty(text)))
            {
                return;
            }

            string suffix = "";
            if (property == nameof(item.Amount))
            {
                // The Amount column gets a label derived from the row's Currency, and CreditsAdded
                // always gets "USD"; any other padded column falls through to default painting.
                suffix = AlfaCoinHelpers.GetDisplayString(item.Currency);
            }
            else if (property == nameof(item.CreditsAdded))
            {
                suffix = "USD";
            }

            if (string.IsNullOrEmpty(suffix))
            {
                return;
            }

            // Background and value are drawn first so the suffix is painted over them and not
            // erased.
            e.PaintBackground(e.ClipBounds, true);
            e.PaintContent(e.ClipBounds);

            Font font = new Font("Consolas", 8f, FontStyle.Bold);
            int suffixWidth = column.DefaultCellStyle.Padding.Right;
            // The suffix sits in the padding strip at the right edge: with a cell whose Right is
            // 360 and padding 30, the box runs from x 330 to 360 over the full cell height.
            Rectangle suffixBounds = new Rectangle(e.CellBounds.Right - suffixWidth, e.CellBounds.Top, suffixWidth, e.CellBounds.Height);

            TextRenderer.MeasureText(e.Graphics, suffix, font, e.CellBounds.Size, TextFormatFlags.NoPadding);
            TextRenderer.DrawText(e.Graphics, suffix, font, suffixBounds, ThemeColors.DGV_ForeColorCurrency, TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);

            // Marking the event handled stops the grid from painting the cell again over the
            // suffix.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvPaymentHistory_CellPainting));
        }
    }

    private void dgvPaymentHistory_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            var item = dgv.Rows[e.RowIndex].DataBoundItem as PaymentHistoryItemDisplay;
            if (item == null)
            {
                return;
            }

            if (item.Tag is PaymentStatusResult)
            {
                // Setting both colors keeps pending rows orange when selected as well.
                e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = ThemeColors.WarningOrange;
            }

            if (e.Value is DateTime dt)
            {
                e.Value = dt.ToLocalTime();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvPaymentHistory_CellFormatting));
        }
    }

    private void dgvPaymentHistory_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            var dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            var item = dgv.Rows[e.RowIndex].DataBoundItem as PaymentHistoryItemDisplay;
            if (item == null)
            {
                return;
            }

            // Rows without a transaction id, such as deposits whose id was null, do nothing on
            // double-click.
            if (string.IsNullOrEmpty(item.TransactionId))
            {
                return;
            }

            // The payment form is modal and is disposed once it closes.
            using (var frm = new frmPayment(item.TransactionId))
            {
                frm.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvPaymentHistory_CellMouseDoubleClick));
        }
    }
}
