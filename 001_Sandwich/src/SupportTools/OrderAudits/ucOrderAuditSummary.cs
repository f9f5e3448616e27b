/*
 * Shows order audit summaries in a grid of multi-part cells, grouped under a bold header row per
 * day, and lets the user narrow them by source and then by symbol or algo. A one-second timer
 * pulls a fresh snapshot from SWOrderAuditor into _allAudits and runs it through
 * GetFilteredOrderAudits with the current _selectedSource and _selectedSymbol. UpdateDataGrid then
 * reconciles the rows in place, and the timer also appends newly seen filters to the symbol list.
 * Picking a source rebuilds the FilterHelper entries in the symbol list, and picking one of those
 * narrows the grid further. SelectAlgo sets both filters from an algo, the file buttons save live
 * summaries as JSON or load a saved list, and double-clicking an audit row opens its detail form.
 * CreateColumns and CreateCellValues must stay in step: ten columns with matching sub-column
 * counts and order.
 */
using log4net;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Directors;
using Sandwich.Forms;
using Sandwich.MDIContainer;
using Sandwich.Messenger;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;


using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Diagnostics;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Messages;
using MITEVEX.Engine.Services;
using MITEVEX.Models;
using Sandwich.PortfolioManager;
using Sandwich.Forms.CustomControls;
using MITEVEX.Engine.Logging;

namespace Sandwich.SupportTools.OrderAudits
{
    public class ucOrderAuditSummary : UserControl, IAlgoInsight
    {
        /// <summary>
        /// Path used by the load and write buttons; only SelectFilePath changes it, and an empty
        /// value makes both buttons show a message and stop.
        /// </summary>
        private string? _filePath = "";

		/// <summary>
		/// Latest audit snapshot that every filter reads; each timer tick and each file load
		/// replace it wholesale. GetFilteredOrderAudits can return this very list when the source
		/// is "All", so callers must not change the list they get back.
		/// </summary>
		private List<OrderAudit> _allAudits = new List<OrderAudit>();
		/// <summary>
		/// Second filter stage; its FilterItems are applied in order after the source stage, and
		/// null means no second stage.
		/// </summary>
		private FilterHelper? _selectedSymbol;
		/// <summary>
		/// Holds "None", "All", an OrderActionSource or an ExecutionAlgoName;
		/// GetFilteredOrderAudits matches the strings and the boxed enum types, and any other value
		/// yields an empty result.
		/// </summary>
		private object _selectedSource;

        private bool _showFilters = true;
		/// <summary>
		/// Hiding the filters also hides the splitter, so the docked grid takes the freed width.
		/// </summary>
		public bool ShowFilters 
        { 
            get 
            {
                return _showFilters;
            }
            set
            {
                _showFilters = value;
                pnlFilters.Visible = _showFilters;
                splitter1.Visible = _showFilters;
            }
        }

		/// <summary>
		/// Sets both filters from an algo without touching the list boxes, so a later pick in
		/// lbSource overrides it; the timer keeps applying them meanwhile. Null shows nothing, a
		/// session algo filters by its algo kind and then by its client order ids, and any other
		/// algo keeps every source and narrows by client order ids only.
		/// </summary>
		public async Task SelectAlgo(IExecutionAlgo? algo)
		{
			if (algo == null)
			{
				_selectedSource = "None";
			}
			else
			{
				// The conditional is typed to object here, so a session algo stores the boxed
				// ExecutionAlgoName that GetFilteredOrderAudits matches on.
				_selectedSource = algo is ISessionAlgo ? algo.ExecutionAlgoName : "All";
			}

			_selectedSymbol = GetFilterHelperForAlgo(algo);
			UpdateDataGrid(GetFilteredOrderAudits());
		}

		public ucOrderAuditSummary()
        {
            InitializeComponent();

		}

        private void ucOrderAuditSummary_Load(object sender, EventArgs e)
        {
			try
			{
				// Colours are applied once now and again on every theme change through the handler
				// subscribed below.
				SetColors();
				ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
				dgvOrderAuditSummary.SetDataGridDoubleBuffered();
                // Filter headings take the grid's header height so the header bands line up across
                // the control.
                lblSource.Height = lblSymbol.Height = dgvOrderAuditSummary.ColumnHeadersHeight;

				// This item order is the order GetFilterHelpers walks when "All" is selected, so
				// it also sets the order of entries in the symbol list.
				lbSource.Items.Add("All");
				lbSource.Items.Add(OrderActionSource.ClientOrder);
				lbSource.Items.Add(OrderActionSource.Algo);
				lbSource.Items.Add(OrderActionSource.Socket);
				lbSource.Items.Add(OrderActionSource.RESTAPI);
				lbSource.Items.Add(OrderActionSource.Recon);
				lbSource.Items.Add(OrderActionSource.Unknown);

				// Every algo kind except None and UserInputGroup becomes a source choice; these
				// are matched by enum name against each action's FromWhoDetails.
				foreach (ExecutionAlgoName algo in Enum.GetValues(typeof(ExecutionAlgoName)))
				{
					switch (algo)
					{
						case ExecutionAlgoName.None:
						case ExecutionAlgoName.UserInputGroup:
							break;
						default:
							lbSource.Items.Add(algo);
							break;
					}
				}

				// Sizes the list to show every item plus one spare row, e.g. 7 fixed entries and
				// 10 algo kinds at 20 px give (17 + 1) * 20 = 360 px.
				lbSource.Height = (lbSource.Items.Count + 1) * lbSource.ItemHeight;

				// Selecting "All" raises lbSource_SelectedIndexChanged, which stores the source
				// and fills lbSymbol; a source already set through SelectAlgo is kept.
				if (_selectedSource == null)
                {
					lbSource.SelectedItem = lbSource.Items[0];
                }

				// Columns are built before the timer starts, because each tick adds rows whose ten
				// cells map onto these columns.
				CreateColumns();
				lblFilePath.Text = _filePath;
				timer1.Start();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
        }

        /// <summary>
        /// Runs every 1000 ms: reloads the snapshot, redraws through the filters and appends any
        /// new symbol or algo filters. While the timer runs, a list loaded from file is replaced at
        /// the next tick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
				_allAudits = SWOrderAuditor.Instance.GetOrderAuditSummaries();
				UpdateDataGrid(GetFilteredOrderAudits());
				UpdateFilterBox();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
        }

		/// <summary>
		/// Header height is fixed at 40 here, and Load copies the grid's header height onto the
		/// filter labels.
		/// </summary>
		private void SetColors()
		{
			BackColor = ThemeColors.FRM_BackColor_DMA;
			pnlFilters.BackColor = ThemeColors.DGV_BackColor;
			ThemeDGV.ApplyColorSchemeToDGV(dgvOrderAuditSummary, false);
            dgvOrderAuditSummary.ColumnHeadersHeight = 40;
            dgvOrderAuditSummary.AlternatingRowsDefaultCellStyle.BackColor = ThemeColors.OB_RowColor2;
        }
		private void ThemeColors_ThemeChanged(object sender, EventArgs e)
		{
            try
            {
				SetColors();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
        }
		/// <summary>
		/// Builds the ten grid columns; each column's sub-column count and order must match the
		/// string array at the same position in CreateCellValues, e.g. Submitted has three
		/// sub-columns for issuer, client order id and sent delta.
		/// </summary>
		private void CreateColumns()
		{
			MultiSubColumnDataGridViewColumn column0 = new MultiSubColumnDataGridViewColumn("(t)");
			column0.Width = 75;
			column0.MinimumWidth = 75;
			dgvOrderAuditSummary.Columns.Add(column0);
			// CellPainting finds this column by the header text "Symbol" to draw the coin image,
			// so renaming it turns the image off.
			MultiSubColumnDataGridViewColumn column1 = new MultiSubColumnDataGridViewColumn("Symbol");
			column1.Width = 125;
			column1.MinimumWidth = 125;
			dgvOrderAuditSummary.Columns.Add(column1);


			List<SubColumn> column2_subColumns = new List<SubColumn>();
			column2_subColumns.Add(new SubColumn("Type") { SizeType = SizeType.Absolute, Width = 50 });
            column2_subColumns.Add(new SubColumn("ClOrdId"));
            column2_subColumns.Add(new SubColumn("Sent Delta") { SizeType = SizeType.Absolute, Width = 85 });
            MultiSubColumnDataGridViewColumn column2 = new MultiSubColumnDataGridViewColumn("Submitted", column2_subColumns);
			column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column2.Width = 200;
			column2.MinimumWidth = 200;
			dgvOrderAuditSummary.Columns.Add(column2);

			List<SubColumn> column3_subColumns = new List<SubColumn>();
			column3_subColumns.Add(new SubColumn("Noticed Delta") { SizeType = SizeType.Absolute, Width = 85 });
            column3_subColumns.Add(new SubColumn("R/S") { SizeType=SizeType.Absolute, Width=50 });
            column3_subColumns.Add(new SubColumn("OrdId"));
            MultiSubColumnDataGridViewColumn column3 = new MultiSubColumnDataGridViewColumn("Noticed", column3_subColumns);
			column3.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column3.Width = 200;
			column3.MinimumWidth = 200;
			dgvOrderAuditSummary.Columns.Add(column3);

			List<SubColumn> column4_subColumns = new List<SubColumn>();
			column4_subColumns.Add(new SubColumn("State") { SizeType = SizeType.Absolute, Width = 75 });
			column4_subColumns.Add(new SubColumn("Price") { TextAlignment = HorizontalAlignment.Right });
			column4_subColumns.Add(new SubColumn("Qty") { TextAlignment=HorizontalAlignment.Right });
			column4_subColumns.Add(new SubColumn("Filled Qty") { TextAlignment =HorizontalAlignment.Right });
			MultiSubColumnDataGridViewColumn column4 = new MultiSubColumnDataGridViewColumn("Order Detail", column4_subColumns);
			column4.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column4.Width = 400;
			column4.MinimumWidth = 400;
			dgvOrderAuditSummary.Columns.Add(column4);

			List<SubColumn> column5_subColumns = new List<SubColumn>();
			column5_subColumns.Add(new SubColumn("#") { TextAlignment = HorizontalAlignment.Right, SizeType = SizeType.Absolute, Width = 25 });
			column5_subColumns.Add(new SubColumn("Last") { TextAlignment = HorizontalAlignment.Left });
			MultiSubColumnDataGridViewColumn column5 = new MultiSubColumnDataGridViewColumn("Rest", column5_subColumns);
			column5.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column5.Width = 60;
			column5.MinimumWidth = 60;
			dgvOrderAuditSummary.Columns.Add(column5);

			List<SubColumn> column6_subColumns = new List<SubColumn>();
			column6_subColumns.Add(new SubColumn("#") { TextAlignment = HorizontalAlignment.Right, SizeType = SizeType.Absolute, Width = 25 });
			column6_subColumns.Add(new SubColumn("Last") { TextAlignment = HorizontalAlignment.Left });
			MultiSubColumnDataGridViewColumn column6 = new MultiSubColumnDataGridViewColumn("Socket", column6_subColumns);
			column6.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column6.Width = 60;
			column6.MinimumWidth = 60;
			dgvOrderAuditSummary.Columns.Add(column6);

			List<SubColumn> column7_subColumns = new List<SubColumn>();
			column7_subColumns.Add(new SubColumn("Source") { SizeType = SizeType.Absolute, Width = 50 });
            column7_subColumns.Add(new SubColumn("Price Change"));
            column7_subColumns.Add(new SubColumn("Qty Change"));
            column7_subColumns.Add(new SubColumn("Last") { SizeType = SizeType.Absolute, Width = 40 });
            MultiSubColumnDataGridViewColumn column7 = new MultiSubColumnDataGridViewColumn("Amendment", column7_subColumns);
			column7.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column7.Width = 400;
			column7.MinimumWidth = 400;
			dgvOrderAuditSummary.Columns.Add(column7);

			List<SubColumn> column8_subColumns = new List<SubColumn>();
			column8_subColumns.Add(new SubColumn("Source") { SizeType = SizeType.Absolute, Width = 50 });
            column8_subColumns.Add(new SubColumn("Triggered"));
            column8_subColumns.Add(new SubColumn("Delta") { SizeType = SizeType.Absolute, Width = 70 });
            MultiSubColumnDataGridViewColumn column8 = new MultiSubColumnDataGridViewColumn("Cancellation", column8_subColumns);
			column8.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			column8.Width = 250;
			column8.MinimumWidth = 250;
			dgvOrderAuditSummary.Columns.Add(column8);

			// An empty trailing column set to Fill takes the leftover width, so the fixed-width
			// columns keep their sizes.
			MultiSubColumnDataGridViewColumn column9 = new MultiSubColumnDataGridViewColumn("");
			column9.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dgvOrderAuditSummary.Columns.Add(column9);
		}

		/// <summary>
		/// Turns the filtered list into rows with a date header before each day, then reconciles
		/// the grid rather than rebuilding it.
		/// </summary>
		private void UpdateDataGrid(List<OrderAudit> audits)
		{
			// GroupBy keeps the order in which each day first appears in the input; days are not
			// sorted.
			IEnumerable<IGrouping<DateTime?, OrderAudit>> groups = audits.GroupBy(x => x.DisplayOrderAudit.FirstNoted?.Date);

			List<OrderAudit> daysAndAudits = new List<OrderAudit>();
			foreach(IGrouping<DateTime?, OrderAudit> group in groups)
            {
				// Audits with no FirstNoted date are left out of the grid entirely.
				if (group.Key == null) continue;
				daysAndAudits.Add(new OrderAudit_DateOnly() { DateOnly = group.Key });
                daysAndAudits.AddRange(group);
            }

			// Shrinking is handled by clearing everything, which drops RowCount to zero so every
			// row is re-added below. E.g. 8 rows on screen and 5 needed: clear, then add 5.
			if (dgvOrderAuditSummary.RowCount > daysAndAudits.Count)
			{
				dgvOrderAuditSummary.Rows.Clear();
			}
			
			// Rows present on both sides are overwritten in place, so a row can switch between
			// date header and audit. E.g. 5 rows on screen and 8 needed: update rows 0 to 4 here,
			// then add rows 5 to 7 below.
			int rowCount = Math.Min(dgvOrderAuditSummary.RowCount, daysAndAudits.Count);
			for (int i = 0; i < rowCount; i++)
			{
				UpdateRow(i, daysAndAudits[i]);
			}

			if (dgvOrderAuditSummary.RowCount == daysAndAudits.Count)
			{
				return;
			}

			for (int i = dgvOrderAuditSummary.RowCount; i < daysAndAudits.Count; i++)
			{
				AddRow(daysAndAudits[i]);
			}
		}

		/// <summary>
		/// Each appended row may scroll the grid to follow the newest row.
		/// </summary>
		private void AddRow(OrderAudit orderAudit)
		{
			var row = CreateRow(orderAudit);
			dgvOrderAuditSummary.Rows.Add(row);
			ScrollIfRequired();
		}

		private void UpdateRow(int rowIndex, OrderAudit orderAudit)
		{
			object? rowObject = null;

			try
			{
				rowObject = dgvOrderAuditSummary.Rows[rowIndex];
			}
			catch (Exception ex)
			{
				// even though we clear the rows if the number in the grid is greater than the number we are updating
				// there are instances we can be assigning too quick because we are in a different thread. so wrap this baby in a try catch
				return;
			}

			var dataGridRow = rowObject as DataGridViewRow;
			if (dataGridRow is null)
				return;

			var cellValues = CreateCellValues(orderAudit);
			// A row whose cell count differs from the ten built values is left unchanged, tag
			// included.
			if (dataGridRow.Cells.Count != cellValues.Count)
				return;

			for (int i = 0; i < dataGridRow.Cells.Count; i++)
			{
				// Only cells whose MultiSubColumnValue.Update returns true are invalidated; cells
				// holding any other value type are skipped.
				if (dataGridRow.Cells[i].Value is MultiSubColumnValue dRowCellVal && dRowCellVal.Update(cellValues[i]))
				{
					dgvOrderAuditSummary.InvalidateCell(dataGridRow.Cells[i]);
				}
			}

			// The tag is replaced because the formatting, painting and double-click handlers read
			// the audit from it.
			dataGridRow.Tag = orderAudit;
		}

		private DataGridViewRow CreateRow(OrderAudit orderAudit)
		{
			DataGridViewRow row = new DataGridViewRow();
			// The tag carries the audit for the formatting, painting and double-click handlers.
			row.Tag = orderAudit;
			foreach (DataGridViewCell cell in CreateCells(orderAudit))
			{
				row.Cells.Add(cell);
			}
			return row;
		}

		private DataGridViewCell[] CreateCells(OrderAudit orderAudit)
		{
			var cellValues = CreateCellValues(orderAudit);
			DataGridViewCell[] output = new DataGridViewCell[cellValues.Count];
			for (int i = 0; i < cellValues.Count; i++)
			{
				// Each string array is wrapped in a MultiSubColumnValue, the type UpdateRow later
				// updates in place.
				output[i] = new MultiSubColumnDataGridViewCell(new MultiSubColumnValue(cellValues[i]));
			}
			return output;
		}

		/// <summary>
		/// Produces one string array per column in column order; the lengths 1, 1, 3, 3, 4, 2, 2,
		/// 4, 3, 1 match the sub-columns built in CreateColumns.
		/// </summary>
		private List<string[]> CreateCellValues(OrderAudit orderAudit)
		{
			var input = orderAudit.DisplayOrderAudit;
			var isDateOnly = orderAudit is OrderAudit_DateOnly;
            // A date header row shows its Day text in the first column; its other values come from
            // the synthetic audit's DisplayOrderAudit.
            string[] time = new string[] { isDateOnly ? ((OrderAudit_DateOnly)orderAudit).Day : input.OrderFirstNotedTime };
            string[] symbol = new string[] { input.SymbolExchange };
            string[] submitted = new string[] { input.OrderPlacement_IssuedBy, input.OrderPlacement_ClientOrderId, input.OrderPlacement_SentTimeDelta };
            string[] noticed = new string[] { input.OrderNoticed_TimeDelta, input.OrderNoticed_SeenVia, input.OrderNoticed_ExchangeOrderId };
            // Price and Qty under Order Detail are the last amendment's new price and new
            // quantity.
            string[] orderDetail = new string[] { input.OrderDetails_State, input.LastAmendment_NewPrice, input.LastAmendment_NewQty, input.OrderDetails_FilledQuantity };            
            // Touch counts are blanked on date rows, while the time deltas are still read.
            string[] rest = new string[] { isDateOnly ? "" : input.RestTouches_Count, input.RestTouches_TimeDelta };
            string[] socket = new string[] { isDateOnly ? "" : input.SocketTouches_Count, input.SocketTouches_TimeDelta };
            string[] amendment = new string[] { input.LastAmendment_IssuedBy, input.Amendment_PriceHistory, input.Amendment_QtyHistory, input.LastAmendment_TimeDelta };
            string[] cancellation = new string[] { input.Cancellation_IssuedBy, input.Cancellation_SentTime, input.Cancellation_ResponseDelta };
			string[] last = new string[] { "" };
            return new List<string[]>
            {
                time, symbol, submitted, noticed, orderDetail, rest, socket, amendment, cancellation, last
            };
        }

        /// <summary>
        /// Marker row placed before each day's audits; the handlers test for this type to bold the
        /// row and to ignore double-clicks on it.
        /// </summary>
        private class OrderAudit_DateOnly : OrderAudit
        {
            public DateTime? DateOnly { get; set; }

            /// <summary>
            /// Header text such as "Today", "Yesterday" or "3 days ago"; an empty string when no
            /// date is set.
            /// </summary>
            public string Day { get => GetTimeAgoString(DateOnly); }

            public OrderAudit_DateOnly()
            {
				
            }


            /// <summary>
            /// Compares only the day of the month after converting to local time, where an
            /// Unspecified kind counts as UTC. E.g. today the 10th and a date on the 7th: not 10,
            /// not 9, then the loop tries 2 and stops at 3, giving "3 days ago". If no i up to 31
            /// matches, i ends at 32 and the text is "&gt;32 days ago".
            /// </summary>
            private string GetTimeAgoString(DateTime? dateTime)
            {
                if (dateTime is null)
                {
                    return "";
                }

                var d = dateTime.Value;
                d = d.ToLocalTime();
                if (d.Day == DateTime.Today.Day)
                {
                    return "Today";
                }

                d = dateTime.Value;
                d = d.ToLocalTime();
                if (d.Day == DateTime.Today.AddDays(-1).Day)
                {
                    return "Yesterday";
                }

                var output = "";

                int i = 2;
                for(; i < 32; i++)
                {
                    d = dateTime.Value;
                    d = d.ToLocalTime();
                    if (d.Day == DateTime.Today.AddDays(i * -1).Day)
                    {
                        break;
                    }
                }

                if (i >= 32)
                {
                    output = ">";
                }

                return output += $"{i} days ago";
            }
        }

		/// <summary>
		/// Follows the tail only when the newest row is already on screen. An empty grid or a last
		/// row out of view leaves the scroll position alone; otherwise the last row becomes the
		/// first displayed row.
		/// </summary>
		private void ScrollIfRequired()
		{
			if (!(dgvOrderAuditSummary.RowCount              == 0 ||
				  dgvOrderAuditSummary.Rows[dgvOrderAuditSummary.RowCount - 1].Displayed == false))
			{
				dgvOrderAuditSummary.FirstDisplayedScrollingRowIndex = dgvOrderAuditSummary.RowCount - 1;
			}
		}


        /// <summary>
        /// Opens frmOrderAuditDetail through ChildFormManager, keyed by the audit's Id and passing
        /// the audit; the header row (-1), date rows and untagged rows do nothing.
        /// </summary>
        private void dgvOrderAuditSummary_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
			try
			{
				if (e.RowIndex == -1)
				{
					return;
				}

				if (dgvOrderAuditSummary.Rows[e.RowIndex].Tag is OrderAudit_DateOnly)
				{
					return;
				}

				var output = dgvOrderAuditSummary.Rows[e.RowIndex].Tag as OrderAudit;
				if (output is null)
				{
					return;
				}

				ChildFormManager.Instance.ShowChildForm(output.Id, typeof(frmOrderAuditDetail), output);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Colours each audit row's text by its order state; date rows are drawn bold and keep the
		/// default colours.
		/// </summary>
		private void dgvOrderAuditSummary_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			try
			{
				if (!(sender is DataGridView dataGridView))
				{
					return;
				}

				if (e.RowIndex < 0)
				{
					return;
				}

				var audit = dataGridView.Rows[e.RowIndex].Tag as OrderAudit;
				if (audit is null)
				{
					return;
				}

                if (audit is OrderAudit_DateOnly)
                {
                    e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
                    return;
                }

                var color = ThemeColors.LBL_ActiveLinkColor;

				// Null state maps to "" and so takes the error colour along with Rejected and
				// Unknown. Any state not listed keeps the active link colour, and selected rows
				// use the same colour.
				switch (audit.DisplayOrderAudit.OrderDetails_State ?? "")
				{
					case "Cancelled":
						color = ThemeColors.DisabledGray;
						break;
					case "Filled":
						color = ThemeColors.DGV_ForeColor;
						break;
					case "Rejected":
					case "Unknown":
					case "":
						color = ThemeColors.LBL_ErrorText;
						break;
				}

				e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = color;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Owner-draws the Symbol column to put a 16x16 coin image before the symbol text, only for
		/// audit rows that have a base currency; every other cell is painted normally.
		/// </summary>
		private void dgvOrderAuditSummary_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			try
			{
				if (e.RowIndex < 0)
				{
					return;
				}

				var column = dgvOrderAuditSummary.Columns[e.ColumnIndex] as MultiSubColumnDataGridViewColumn;
				if (column is null)
				{
					return;
				}

				var headerCell = column.HeaderCell as MultiColumnHeaderCell;
				if (headerCell is null)
				{
					return;
				}

				// The column is identified by its header text, so this must match the title given
				// in CreateColumns.
				if (headerCell.HeaderText != "Symbol")
				{
					return;
				}

				var audit = dgvOrderAuditSummary.Rows[e.RowIndex].Tag as OrderAudit;
				if (audit is null)
                {
					return;
                }

				if (audit is null)
				{
					return;
				}

				if (audit.DisplayOrderAudit is null)
				{
					return;
				}
				
				if (string.IsNullOrEmpty(audit.DisplayOrderAudit.BaseCurrency))
				{
					return;
				}

				// Paints the background, a left separator line, the image 2 px in and the text 2
				// px past it, each centred vertically. E.g. a 25 px cell and a 16 px image give a
				// top offset of (25 - 16) / 2 = 4.
				var drawImage = new Action<Image, string>((Image image, string text) =>
				{
					int paddingLeft = 2;
					Point p = new Point();
					p.X = e.CellBounds.X;
					p.Y = e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2;
					p.X += paddingLeft;

					bool isSelected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;

					e.Graphics.FillRectangle(new SolidBrush(isSelected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor), e.CellBounds);

					e.Graphics.DrawLine(new Pen(ThemeColors.DGV_SeparatorColor), new Point(e.CellBounds.Left, e.CellBounds.Top), new Point(e.CellBounds.Left, e.CellBounds.Bottom));

					e.Graphics.DrawImage(image, p);
					p.X += image.Width;

					Font font = e.CellStyle.Font;
					var size = TextRenderer.MeasureText(text, font);

					p.Y = e.CellBounds.Y + (e.CellBounds.Height - size.Height) / 2;
					p.X += paddingLeft;
					TextRenderer.DrawText(e.Graphics, text, font, p, isSelected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor);
				});

				var coinImage = ImageUtils.GetCoinImage(audit.DisplayOrderAudit.BaseCurrency, 16, 16);
				drawImage(coinImage, audit.DisplayOrderAudit.SymbolExchange ?? "");

				// Handled stops the grid's default painting of this cell, which would otherwise
				// paint over the custom drawing.
				e.Handled = true;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void ucOrderAuditSummary_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
            {
				timer1?.Stop();
				timer1?.Dispose();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private List<OrderAudit> GetFilteredOrderAudits()
        {
			var output = new List<OrderAudit>();

			// "None" yields nothing. "All" starts from _allAudits itself, not a copy, and the
			// narrowing below builds new lists, so the snapshot is never changed.
			switch (_selectedSource)
			{
				case "None":
					return output;
				case "All":
					output = _allAudits;
                    break;
			}

            switch (_selectedSource)
			{
				// An action source keeps audits with at least one action from it; an algo kind
				// keeps audits with an action whose FromWhoDetails equals the enum name.
				case OrderActionSource orderSource:
					output.AddRange(_allAudits.Where(x => x.OrderActions.Any(a => a.FromWho == orderSource)));
					break;
				case ExecutionAlgoName algoName:
					output.AddRange(_allAudits.Where(x => x.OrderActions.Any(a => a.FromWhoDetails == algoName.ToString())));
					break;
			}			

			if (_selectedSymbol == null)
			{
				return output;
			}

			// Each item narrows the previous result, so a filter built as (source, symbol) keeps
			// audits with an action from that source whose SymbolExchange equals that symbol.
			foreach (object item in _selectedSymbol.FilterItems)
			{
				switch (item)
				{
					// "All" ends filtering at once, so items after it are never applied; it must
					// stay before the general string case, which treats any other string as a
					// symbol.
					case string s when s == "All":
						return output;
                    case OrderActionSource source:
						output = output.Where(x => x.OrderActions.Any(a => a.FromWho == source)).ToList();
                        break;
                    case string symbolExchange:
						output = output.Where(x => x.DisplayOrderAudit.SymbolExchange == symbolExchange).ToList();
						break;
					// An algo item keeps audits whose ClientOrderId appears in the algo's
					// ClientOrderIds.
					case IExecutionAlgo algo:
						output = output.Where(x => algo.ClientOrderIds.Contains(x.ClientOrderId)).ToList();
						break;
				}
			}
			return output;
        }

		/// <summary>
		/// Builds the symbol list for the current source: "All" comes first, then per-source symbol
		/// filters and per-kind session algo filters.
		/// </summary>
		private List<FilterHelper> GetFilterHelpers()
		{
			List<FilterHelper> filters = new List<FilterHelper>();
			filters.Add(new FilterHelper("All", "All", "All"));

			var addSymbols = new Action<OrderActionSource>((orderActionSource) =>
			{
				foreach (var symbolExchange in GetSymbolExchangesForOrderActionSource(orderActionSource))
				{
					filters.Add(new FilterHelper($"{orderActionSource} {symbolExchange}", $"{orderActionSource} {symbolExchange}", orderActionSource, symbolExchange));
				}
			});

			var addAlgos = new Action<ExecutionAlgoName>((executionAlgoName) =>
			{
				foreach (var sessionAlgo in ExecutionAlgoManager.Instance.GetSessionAlgos().Where(x => x.ExecutionAlgoName == executionAlgoName))
				{
					filters.Add(GetFilterHelperForAlgo(sessionAlgo));
				}
			});

			// With "All" selected, every source and algo kind in lbSource contributes, in lbSource
			// order.
			if (lbSource.SelectedItem is string s && s == "All")
			{
				foreach(var item in lbSource.Items)
				{
                    switch (item)
                    {
						case OrderActionSource orderActionSource:
							addSymbols(orderActionSource);
							break;
						case ExecutionAlgoName executionAlgoName:
							addAlgos(executionAlgoName);
							break;
					}
				}
			    
				return filters;
			}

			// Otherwise only the selected entry contributes, and no selection leaves just "All".
			switch (lbSource.SelectedItem)
            {
				case OrderActionSource orderActionSource:
					addSymbols(orderActionSource);
					break;
				case ExecutionAlgoName executionAlgoName:
					addAlgos(executionAlgoName);
					break;
				default:
					return filters;
			}

			return filters;
		}

		/// <summary>
		/// The display text joins algo kind, symbol and total order quantity. The Id is the algo's
		/// Guid, so the same algo is recognised across list rebuilds and timer refreshes. A null
		/// algo gives null.
		/// </summary>
		private FilterHelper? GetFilterHelperForAlgo(IExecutionAlgo? algo)
		{
			if (algo is null)
			{
				return null;
			}

            // Session algos take their symbol from the account instrument in their parameters;
            // other algos use SymbolSW.
            if (algo is ISessionAlgo sessionAlgo)
            {
				return new FilterHelper($"{sessionAlgo.ExecutionAlgoName} {sessionAlgo.ParamsBase.AccountInstrument.SymbolExchange} {sessionAlgo.ParamsBase.TotalOrderQuantity}", $"{sessionAlgo.Guid}", sessionAlgo);
			}

			return new FilterHelper($"{algo.ExecutionAlgoName} {algo.SymbolSW} {algo.ParamsBase.TotalOrderQuantity}", $"{algo.Guid}", algo);
		}


		/// <summary>
		/// Symbols come from the first revision's order of each audit that has an action from the
		/// given source; missing or empty symbols are dropped and repeats removed.
		/// </summary>
		private IEnumerable<string> GetSymbolExchangesForOrderActionSource(OrderActionSource orderActionSource)
        {
            return _allAudits.
						Where(x => x.OrderActions.Any(a => a.FromWho == orderActionSource)).
						Select(x => x.OrderRevisions.FirstOrDefault()?.Order.SymbolExchange).
						Where(x => !string.IsNullOrEmpty(x)).
						Distinct();
        }

		private List<string> GetCurrentSymbolIds()
        {
			var output = new List<string>();
			foreach (var filter in lbSymbol.Items)
            {
				if (filter is not FilterHelper filterHelper)
				{
					continue;
				}
				output.Add(filterHelper.Id);
			}
			return output;
        }
		/// <summary>
		/// Appends filters whose Id is not yet listed, so new symbols and algos appear on each
		/// tick. Entries are never removed or reordered here, the selection is untouched, and
		/// filters holding a null item are skipped.
		/// </summary>
		private void UpdateFilterBox()
		{
			var aa = GetFilterHelpers();
            var cc = GetCurrentSymbolIds();
            foreach (var filter in aa)
            {
                if (cc.Contains(filter.Id))
                {
                    continue;
                }
				
                if (filter.FilterItems.All(x => x is not null))
				{
					lbSymbol.Items.Add(filter);
				}
            }
		    
		}
		
		

		/// <summary>
		/// Rebuilds the symbol list for the new source. The previous symbol choice is kept if a
		/// filter with the same Id still exists; otherwise "All" is selected.
		/// </summary>
		private void lbSource_SelectedIndexChanged(object sender, EventArgs e)
		{

            try
            {
				_selectedSource = lbSource.SelectedItem;

				var selectedFilter = lbSymbol.SelectedItem;

				var filters = GetFilterHelpers();

				lbSymbol.Items.Clear();

                foreach (var filter in filters)
                {
                    if (filter.FilterItems.All(x => x is not null))
                    {
                        lbSymbol.Items.Add(filter);
                    }
                }

                // The match uses Id because the list now holds new FilterHelper objects. Setting
                // SelectedItem raises lbSymbol_SelectedIndexChanged, which stores the choice as
                // _selectedSymbol.
                if (selectedFilter is FilterHelper selectedFilterHelper &&
					filters.SingleOrDefault(x => x.Id == selectedFilterHelper.Id) is not null)
                {
					lbSymbol.SelectedItem = filters.SingleOrDefault(x => x.Id == selectedFilterHelper.Id);
                }
				else
                {
					// Index 0 is the "All" filter that GetFilterHelpers always puts first.
					lbSymbol.SelectedItem = lbSymbol.Items[0];
				}
				UpdateDataGrid(GetFilteredOrderAudits());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
		}

		private void lbSymbol_SelectedIndexChanged(object sender, EventArgs e)
		{
            try
            {
				// A selection that is not a FilterHelper, such as an empty one, leaves the current
				// symbol filter in place.
				if (!(lbSymbol.SelectedItem is FilterHelper item))
				{
					return;
				}

				_selectedSymbol = item;
				UpdateDataGrid(GetFilteredOrderAudits());
			}
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
		}

		private void splitter1_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				if (!(sender is Splitter splitter))
				{
					return;
				}

				// Fills the whole splitter with the separator colour.
				e.Graphics.FillRectangle(new SolidBrush(ThemeColors.DGV_SeparatorColor), new Rectangle(0, 0, splitter.Width, splitter.Height));
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

        private void lblFilter_Paint(object sender, PaintEventArgs e)
        {
			try
			{
				if (!(sender is Label filter))
				{
					return;
				}

				// Lines run along the top and bottom edges; the bottom line sits at Height - 1 so
				// it stays inside the label.
				e.Graphics.DrawLine(new Pen(ThemeColors.DGV_SeparatorColor), new Point(0 ,0), new Point(filter.Width, 0));
				e.Graphics.DrawLine(new Pen(ThemeColors.DGV_SeparatorColor), new Point(0, filter.Height - 1), new Point(filter.Width, filter.Height - 1));
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Refills the grid with every live audit, unfiltered and without date rows, then restarts
		/// polling; the next tick reconciles the grid to the filtered, grouped view.
		/// </summary>
		private void btnRun_Click(object sender, EventArgs e)
		{
			try
			{
				dgvOrderAuditSummary.Rows.Clear();
				var audits = SWOrderAuditor.Instance.GetOrderAuditSummaries();
				foreach (var audit in audits)
				{
					AddRow(audit);
				}
				timer1.Start();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			try
			{
				// Stops polling, and the grid keeps its last contents.
				timer1.Stop();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void btnChoose_Click(object sender, EventArgs e)
		{
			try
			{
				SelectFilePath();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Loads a JSON list of OrderAudit into _allAudits and redraws it through the current
		/// filters.
		/// </summary>
		private void btnLoad_Click(object sender, EventArgs e)
		{
			try
			{
				if (string.IsNullOrEmpty(_filePath))
				{
					MessageBox.Show("File path cannot be null");
					return;
				}

				string jsonString = File.ReadAllText(_filePath);
				_allAudits = JsonConvert.DeserializeObject<List<OrderAudit>>(jsonString);

				if (_allAudits is null)
				{
					return;
				}


				UpdateDataGrid(GetFilteredOrderAudits());
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		/// <summary>
		/// Saves the auditor's current summaries as JSON to the chosen path, not the loaded or
		/// filtered list, and replaces any existing file.
		/// </summary>
		private void btnWrite_Click(object sender, EventArgs e)
		{
			try
			{
				if (string.IsNullOrEmpty(_filePath))
				{
					MessageBox.Show("File path cannot be null");
					return;
				}

				var audits = SWOrderAuditor.Instance.GetOrderAuditSummaries();
				string jsonString = JsonConvert.SerializeObject(audits);
				File.WriteAllText(_filePath, jsonString);
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}


		/// <summary>
		/// A cancelled dialog or an empty file name keeps the previous path and label text.
		/// </summary>
		private void SelectFilePath()
		{
			string? resultFile = "";

			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{

				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					resultFile = openFileDialog.FileName;
				}
			}

			if (string.IsNullOrEmpty(resultFile))
				return;
			_filePath = resultFile;
			lblFilePath.Text = resultFile;
		}

        /// <summary>
        /// One entry of the symbol list. DisplayName is what the list box shows through ToString,
        /// Id is used to skip duplicates and to reselect, and GetFilteredOrderAudits applies
        /// FilterItems in order.
        /// </summary>
        private class FilterHelper
        {
			public FilterHelper(string displayName, string id, params object?[] filterItems)
            {
                DisplayName = displayName;
                Id = id;
                FilterItems = filterItems;
            }
			public string DisplayName { get; private set; }
            public string Id { get; private set; }
			public object?[] FilterItems { get; private set; }

            public override string ToString()
            {
                return DisplayName;
            }
        }

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Disposing the designer container also disposes timer1, which was created inside it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the grid fills the space beside the left filter panel and splitter, the
		/// file panel is docked at the top and hidden, and timer1 ticks every 1000 ms. Events for
		/// the grid, list boxes, buttons, labels and splitter are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			dgvOrderAuditSummary = new DataGridView();
			timer1 = new System.Windows.Forms.Timer(components);
			panel1 = new Panel();
			btnStop = new Button();
			btnRun = new Button();
			lblFilePath = new Label();
			btnWrite = new Button();
			btnChoose = new Button();
			btnLoad = new Button();
			lblSource = new swLabel();
			lblSymbol = new swLabel();
			pnlFilters = new Panel();
			lbSymbol = new swListBox();
			lbSource = new swListBox();
			splitter1 = new Splitter();
			((System.ComponentModel.ISupportInitialize)dgvOrderAuditSummary).BeginInit();
			panel1.SuspendLayout();
			pnlFilters.SuspendLayout();
			SuspendLayout();
			// 
			// dgvOrderAuditSummary
			// 
			dgvOrderAuditSummary.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dgvOrderAuditSummary.Dock = DockStyle.Fill;
			dgvOrderAuditSummary.Location = new Point(163, 44);
			dgvOrderAuditSummary.Name = "dgvOrderAuditSummary";
			dgvOrderAuditSummary.RowTemplate.Height = 25;
			dgvOrderAuditSummary.Size = new Size(1165, 620);
			dgvOrderAuditSummary.TabIndex = 0;
			dgvOrderAuditSummary.CellFormatting += dgvOrderAuditSummary_CellFormatting;
			dgvOrderAuditSummary.CellMouseDoubleClick += dgvOrderAuditSummary_CellMouseDoubleClick;
			dgvOrderAuditSummary.CellPainting += dgvOrderAuditSummary_CellPainting;
			// 
			// timer1
			// 
			timer1.Interval = 1000;
			timer1.Tick += timer1_Tick;
			// 
			// panel1
			// 
			panel1.Controls.Add(btnStop);
			panel1.Controls.Add(btnRun);
			panel1.Controls.Add(lblFilePath);
			panel1.Controls.Add(btnWrite);
			panel1.Controls.Add(btnChoose);
			panel1.Controls.Add(btnLoad);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 0);
			panel1.Name = "panel1";
			panel1.Size = new Size(1328, 44);
			panel1.TabIndex = 1;
			panel1.Visible = false;
			// 
			// btnStop
			// 
			btnStop.Location = new Point(126, 12);
			btnStop.Name = "btnStop";
			btnStop.Size = new Size(108, 26);
			btnStop.TabIndex = 5;
			btnStop.Text = "Stop";
			btnStop.UseVisualStyleBackColor = true;
			btnStop.Click += btnStop_Click;
			// 
			// btnRun
			// 
			btnRun.Location = new Point(12, 12);
			btnRun.Name = "btnRun";
			btnRun.Size = new Size(108, 26);
			btnRun.TabIndex = 4;
			btnRun.Text = "Run";
			btnRun.UseVisualStyleBackColor = true;
			btnRun.Click += btnRun_Click;
			// 
			// lblFilePath
			// 
			lblFilePath.AutoSize = true;
			lblFilePath.Location = new Point(582, 18);
			lblFilePath.Name = "lblFilePath";
			lblFilePath.Size = new Size(47, 15);
			lblFilePath.TabIndex = 3;
			lblFilePath.Text = "filepath";
			// 
			// btnWrite
			// 
			btnWrite.Location = new Point(240, 12);
			btnWrite.Name = "btnWrite";
			btnWrite.Size = new Size(108, 26);
			btnWrite.TabIndex = 2;
			btnWrite.Text = "Write to file";
			btnWrite.UseVisualStyleBackColor = true;
			btnWrite.Click += btnWrite_Click;
			// 
			// btnChoose
			// 
			btnChoose.Location = new Point(468, 12);
			btnChoose.Name = "btnChoose";
			btnChoose.Size = new Size(108, 26);
			btnChoose.TabIndex = 1;
			btnChoose.Text = "Choose file";
			btnChoose.UseVisualStyleBackColor = true;
			btnChoose.Click += btnChoose_Click;
			// 
			// btnLoad
			// 
			btnLoad.Location = new Point(354, 12);
			btnLoad.Name = "btnLoad";
			btnLoad.Size = new Size(108, 26);
			btnLoad.TabIndex = 0;
			btnLoad.Text = "Load from file";
			btnLoad.UseVisualStyleBackColor = true;
			btnLoad.Click += btnLoad_Click;
			// 
			// lblSource
			// 
			lblSource.Dock = DockStyle.Top;
			lblSource.FontWeighting = swLabel.FontWeight.Default;
			lblSource.HideInPrivacyMode = false;
			lblSource.LabelType = swLabel.Type.SubHeading;
			lblSource.Location = new Point(0, 0);
			lblSource.Name = "lblSource";
			lblSource.Padding = new Padding(10, 0, 0, 0);
			lblSource.PrivacyModeReplacementText = "***";
			lblSource.Size = new Size(160, 23);
			lblSource.TabIndex = 4;
			lblSource.Text = "Source";
			lblSource.TextAlign = ContentAlignment.MiddleLeft;
			lblSource.WidgetLabelFontSize = 15F;
			lblSource.Paint += lblFilter_Paint;
			// 
			// lblSymbol
			// 
			lblSymbol.Dock = DockStyle.Top;
			lblSymbol.FontWeighting = swLabel.FontWeight.Default;
			lblSymbol.HideInPrivacyMode = false;
			lblSymbol.LabelType = swLabel.Type.SubHeading;
			lblSymbol.Location = new Point(0, 223);
			lblSymbol.Name = "lblSymbol";
			lblSymbol.Padding = new Padding(10, 0, 0, 0);
			lblSymbol.PrivacyModeReplacementText = "***";
			lblSymbol.Size = new Size(160, 23);
			lblSymbol.TabIndex = 5;
			lblSymbol.Text = "Symbol";
			lblSymbol.TextAlign = ContentAlignment.MiddleLeft;
			lblSymbol.WidgetLabelFontSize = 15F;
			lblSymbol.Paint += lblFilter_Paint;
			// 
			// pnlFilters
			// 
			pnlFilters.Controls.Add(lbSymbol);
			pnlFilters.Controls.Add(lblSymbol);
			pnlFilters.Controls.Add(lbSource);
			pnlFilters.Controls.Add(lblSource);
			pnlFilters.Dock = DockStyle.Left;
			pnlFilters.Location = new Point(0, 44);
			pnlFilters.MinimumSize = new Size(160, 0);
			pnlFilters.Name = "pnlFilters";
			pnlFilters.Size = new Size(160, 620);
			pnlFilters.TabIndex = 6;
			// 
			// lbSymbol
			// 
			lbSymbol.BorderStyle = BorderStyle.None;
			lbSymbol.Dock = DockStyle.Fill;
			lbSymbol.DrawMode = DrawMode.OwnerDrawFixed;
			lbSymbol.FormattingEnabled = true;
			lbSymbol.ItemHeight = 20;
			lbSymbol.Location = new Point(0, 246);
			lbSymbol.Name = "lbSymbol";
			lbSymbol.ShowBorder = false;
			lbSymbol.Size = new Size(160, 374);
			lbSymbol.Style = ThemeStyleOption.StyleOptionOne;
			lbSymbol.TabIndex = 7;
			lbSymbol.SelectedIndexChanged += lbSymbol_SelectedIndexChanged;
			// 
			// lbSource
			// 
			lbSource.BorderStyle = BorderStyle.None;
			lbSource.Dock = DockStyle.Top;
			lbSource.DrawMode = DrawMode.OwnerDrawFixed;
			lbSource.FormattingEnabled = true;
			lbSource.ItemHeight = 20;
			lbSource.Location = new Point(0, 23);
			lbSource.Name = "lbSource";
			lbSource.ShowBorder = false;
			lbSource.Size = new Size(160, 200);
			lbSource.Style = ThemeStyleOption.StyleOptionOne;
			lbSource.TabIndex = 6;
			lbSource.SelectedIndexChanged += lbSource_SelectedIndexChanged;
			// 
			// splitter1
			// 
			splitter1.Location = new Point(160, 44);
			splitter1.Name = "splitter1";
			splitter1.Size = new Size(3, 620);
			splitter1.TabIndex = 7;
			splitter1.TabStop = false;
			splitter1.Paint += splitter1_Paint;
			// 
			// ucOrderAuditSummary
			// 
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(dgvOrderAuditSummary);
			Controls.Add(splitter1);
			Controls.Add(pnlFilters);
			Controls.Add(panel1);
			Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
			Name = "ucOrderAuditSummary";
			Size = new Size(1328, 664);
			Load += ucOrderAuditSummary_Load;
			((System.ComponentModel.ISupportInitialize)dgvOrderAuditSummary).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			pnlFilters.ResumeLayout(false);
			ResumeLayout(false);
		}

		private DataGridView dgvOrderAuditSummary;
		/// <summary>
		/// Drives the periodic refresh; Load and btnRun start it and btnStop stops it.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		private Panel panel1;
		private Button btnWrite;
		private Button btnChoose;
		private Button btnLoad;
		private Label lblFilePath;
		private Button btnRun;
		private Button btnStop;
		private swLabel lblSource;
		private swLabel lblSymbol;
		private Panel pnlFilters;
		private swListBox lbSymbol;
		private swListBox lbSource;
		private Splitter splitter1;
	}
}
