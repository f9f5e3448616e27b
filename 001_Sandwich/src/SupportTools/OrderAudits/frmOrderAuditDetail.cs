/*
 * Shows the audit trail of one order as a header of summary labels over a grid of detail rows.
 * Load binds the grid to a BindingList, fills labels and rows once, then starts the designer's
 * 1000 ms timer, whose ticks repeat the same two refreshes until FormClosing stops it. Rows are
 * only ever appended: each refresh adds the audit's rows beyond the grid's current count. The Next
 * and Previous buttons look up the neighbouring audit by client order id and open it through
 * ChildFormManager. Theme changes reapply the colours.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Sandwich.SupportTools.OrderAudits
{
    public partial class frmOrderAuditDetail : Form, IChildForm
    {
        #region Private Variables

        /// <summary>
        /// Set only by the constructor that takes an audit; the parameterless constructor leaves it
        /// null.
        /// </summary>
        private OrderAudit _orderAudit;
        /// <summary>
        /// Grid data source that mirrors GetOrderAuditDetailRows by appending; nothing removes or
        /// replaces entries.
        /// </summary>
        private BindingList<OrderAuditDetailRow> _orderAuditDetails = new BindingList<OrderAuditDetailRow>();

        #endregion

        #region Public Properties

        public string FormID => _orderAudit.Id.ToString();

        #endregion

        #region Constructor

        public frmOrderAuditDetail()
        {
            InitializeComponent();
            // Theme changes reapply the colours through SetColors.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        public frmOrderAuditDetail(OrderAudit orderAudit)
           : this()
        {
            _orderAudit = orderAudit;
            // The title label and the window caption both get the same text.
            lblTitle.Text = Text = "Order Audit Detail - " + _orderAudit.ClientOrderId;
        }

        #endregion

        #region Private Winforms events

        private void frmOrderAuditDetail_Load(object sender, EventArgs e)
        {
            try
            {
                // Only the nine designer columns are shown, each bound by its DataPropertyName to
                // an OrderAuditDetailRow property.
                dgvOrderAuditDetail.AutoGenerateColumns = false;
                dgvOrderAuditDetail.DataSource = _orderAuditDetails;

                // Set some column properties
                dgvOrderAuditDetail.Columns[0].Width = 120;
                // The last column, FilledQuantity, takes up the remaining width.
                dgvOrderAuditDetail.Columns[dgvOrderAuditDetail.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

                SetColors();
                UpdateButtonsAndLabels();
                UpdateBindingList();
                // Ticks start only after the first fill, so each later tick just adds rows that
                // are new since the last one.
                timer1.Start();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmOrderAuditDetail_Load");
            }
        }

        private void frmOrderAuditDetail_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The timer is stopped before disposal so no tick runs while the form is closing.
                timer1?.Stop();
                timer1?.Dispose();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmOrderAuditDetail_FormClosing");
            }
        }

        private void btnNextPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                // Both buttons share this handler, and the sender tells them apart.
                if (!(sender is Button button))
                    return;

                string clOrdId = "";

                if (button == btnNext)
                {
                    clOrdId = _orderAudit?.NextClientOrderId;
                }
                else if (button == btnPrevious)
                {
                    clOrdId = _orderAudit?.PreviousClientOrderId;
                }

                if (string.IsNullOrEmpty(clOrdId))
                    return;

                // SingleOrDefault throws if more than one summary has this id; the catch below
                // logs that.
                var newAudit = SWOrderAuditor.Instance.GetOrderAuditSummaries().SingleOrDefault(x => x.ClientOrderId == clOrdId);

                if (newAudit == null)
                {
                    Sandwich.CustomControls.swMessageBox.Show("Could not find Order Audit with Client Order ID: " + clOrdId, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The audit that was found is passed to ChildFormManager together with its Id and
                // this form type.
                ChildFormManager.Instance.ShowChildForm(newAudit.Id, typeof(frmOrderAuditDetail), newAudit);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnNextPrevious_Click");
            }
        }

        private void dgvOrderAuditDetail_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // A double-click on the column header gives row index -1.
                if (e.RowIndex == -1)
                    return;

                // The row's Feedback text is what the message box shows.
                var row = (dgvOrderAuditDetail.Rows[e.RowIndex].DataBoundItem as OrderAuditDetailRow);

                if (row == null)
                    return;

                Sandwich.CustomControls.swMessageBox.Show(row.Feedback, "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "dgvOrderAuditDetail_CellMouseDoubleClick");
            }

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateButtonsAndLabels();
                UpdateBindingList();
            }
            catch (Exception ex)
            {
                // Uses the async logger, while the other handlers use the sync Error_UI call.
                Loggers.Instance?.LoggerAsync?.Error(ex, "timer1_Tick");
            }

        }

        #endregion

        #region Events

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        #endregion

        #region Private Methods

        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor;
            dgvOrderAuditDetail.ApplyColorSchemeToDGV(false);

            // Custom formatting post-theme
            dgvOrderAuditDetail.RowTemplate.Height = 25;
            dgvOrderAuditDetail.AlternatingRowsDefaultCellStyle.BackColor = ThemeColors.OB_RowColor2;
        }

        private void UpdateBindingList()
        {
            // Invoke runs this on the UI thread when it is called from another thread.
            if (InvokeRequired)
            {
                this.Invoke(new Action(UpdateBindingList));
                return;
            }

            var result = this._orderAudit.GetOrderAuditDetailRows();

            // If the audit has no rows, the grid stays as it is.
            if (result.Count == 0)
                return;

            // Example: with 3 rows in the grid and 5 in the result, the loop adds result[3] and
            // result[4]; with 5 or more in the grid, nothing is added. This assumes that earlier
            // entries in the result keep their order.
            if (dgvOrderAuditDetail.RowCount >= result.Count)
                return;

            for (int i = dgvOrderAuditDetail.RowCount; i < result.Count; i++)
            {
                _orderAuditDetails.Add(result[i]);
            }

            // If the bottom row was displayed then scroll with update
            ScrollIfRequired();
        }

        private void UpdateButtonsAndLabels()
        {
            // Marshals to the UI thread in the same way as UpdateBindingList.
            if (InvokeRequired)
            {
                this.Invoke(new Action(UpdateButtonsAndLabels));
                return;
            }

            // Without an audit, the buttons and labels keep their designer state.
            if (_orderAudit == null)
                return;

            btnNext.Enabled = !string.IsNullOrEmpty(_orderAudit.NextClientOrderId);
            btnPrevious.Enabled = !string.IsNullOrEmpty(_orderAudit.PreviousClientOrderId);

            // With no revisions, every label below keeps its designer dash.
            if (this._orderAudit.OrderRevisions?.Count == 0)
                return;

            // The six leading spaces keep the text clear of the image, which sits at the label's
            // left edge.
            lblExchange.Text = new string(' ', 6) + _orderAudit.ExchangeName.ToString();
            lblExchange.Image = ImageUtils.GetExchangeImage(_orderAudit.ExchangeName);

            // Exchange symbol and coin image come from the first revision; quantity, filled
            // amount, price and state below come from the last one.
            lblSymbol.Text = new string(' ', 6) + _orderAudit.OrderRevisions[0].Order.SymbolExchange;
            lblSymbol.Image = ImageUtils.GetCoinImage(_orderAudit.OrderRevisions[0].Order.BaseCurrency, 16, 16);

            lblQty.Text = _orderAudit.OrderRevisions.Last().Order.QuantityExchange.ToNiceNumber() + " " + _orderAudit.OrderRevisions.Last().Order.QuantityExchangeUnit;
            lblFilled.Text = _orderAudit.OrderRevisions.Last().Order.FilledQuantity.ToNiceNumber() + " " + _orderAudit.OrderRevisions.Last().Order.QuantityExchangeUnit;

            lblPrice.Text = _orderAudit.OrderRevisions.Last().Order.Price.ToNiceNumber() + " " + _orderAudit.OrderRevisions.Last().Order.QuoteCurrency;
            lblState.Text = _orderAudit.OrderRevisions.Last().Order.OrderState.ToString();
            // Counts every revision, including the first.
            lblNumRevisions.Text = (_orderAudit.OrderRevisions.Count()).ToString();

            // With no actions, the actions label keeps its previous text.
            if (this._orderAudit.OrderActions?.Count == 0)
                return;

            lblNumActions.Text = _orderAudit.OrderActions.Count().ToString();
        }

        private void ScrollIfRequired()
        {
            // If the bottom row was displayed then scroll with adding row, go to bottom
            if (dgvOrderAuditDetail.RowCount > 0 && dgvOrderAuditDetail.Rows[dgvOrderAuditDetail.RowCount - 1].Displayed)
            {
                // Scrolls as far toward the last row as the grid allows, so the newly appended
                // rows come into view.
                dgvOrderAuditDetail.FirstDisplayedScrollingRowIndex = dgvOrderAuditDetail.RowCount - 1;
            }
        }

        #endregion
    }
}
