/*
 * Shows per-endpoint internet health in a sortable grid under a downtime bar, with a colored
 * status dot in the header. The initial snapshot on load and each later data-updated callback from
 * the shared health service go through UpdateTable, which moves to the UI thread and merges the
 * endpoint dictionary into the bound list while keeping scroll position and selected row. Cell and
 * label painting read the service's History and Status at paint time, so they only need an
 * invalidate to redraw. Subscriptions made in the constructor are undone in Dispose.
 */
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using Sandwich.CustomControls;
using Sandwich.CustomControls.SortableBindingList;
using Sandwich.Theming;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Sandwich.Forms.TaskManager.Insights
{
	public partial class ucInternetHealth : UserControl
	{
		/// <summary>
		/// Grid data source: one display item per endpoint, matched by its EndPoint string;
		/// UpdateTable adds and updates items but never removes any.
		/// </summary>
		swSortableBindingList<EndPointHealthDisplay> _endPointHealths = new swSortableBindingList<EndPointHealthDisplay>();
		int? _scrollRowIndex;
		int? _scrollColIndex;
		/// <summary>
		/// Item of the last selected row, kept so selection can follow the same endpoint after a
		/// refresh or a sort.
		/// </summary>
		EndPointHealthDisplay _selectedItem;
		/// <summary>
		/// Must match colSparkLines' index in Columns: painting finds that column by name, but
		/// tooltip clearing and invalidation use this index.
		/// </summary>
		const int SPARKLINE_COL = 2;
		MITEVEX.Models.Interfaces.ILogger _logger = ServiceProviders.WinFormsServiceProvider.Logger;
		InternetHealthNanny _internetHealthNanny = ServiceProviders.WinFormsServiceProvider.InternetHealthNanny;

		public ucInternetHealth()
		{
			InitializeComponent();
			Utils.SetDataGridDoubleBuffered(dataGridView1);

			Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

			dataGridView1.CellPainting += DataGridView1_Paint;

			_internetHealthNanny.SubscribeToDataUpdated(SWSubscribeType.Subscribe, InternetHealthUpdated);
			_internetHealthNanny.SubscribeToStatusChanged(SWSubscribeType.Subscribe, _internetHealthNanny_StatusChanged);

		}

		private async void ucInternetHealth_Load(object sender, EventArgs e)
		{
			try
			{
				// The source is bound before the first UpdateTable, so the snapshot's rows go
				// straight into the grid.
				dataGridView1.DataSource = _endPointHealths;

				UpdateTable(_internetHealthNanny.Snapshot.InternetHealth);
				timer1.Start();
				lblUptime.Text = "Uptime over the past " + swDownTimeBar1.TimeToTrack;

				SetTheme();
				// Sorts after the first fill so the endpoints start in ascending name order.
				dataGridView1.Sort(dataGridView1.Columns["EndPoint"], ListSortDirection.Ascending); 
			}
			catch (Exception ex)
			{
				try
				{
					await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "ucInternetHealth_Load");
				}
				catch (Exception)
				{
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes on every Dispose call, whatever the value of disposing, so the service
			// stops calling back into a dead control.
			_internetHealthNanny.SubscribeToDataUpdated(SWSubscribeType.UnSubscribe, InternetHealthUpdated);
			_internetHealthNanny.SubscribeToStatusChanged(SWSubscribeType.UnSubscribe, _internetHealthNanny_StatusChanged);

			this.timer1.Stop();
			this.timer1.Dispose();
			Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
		{
			try
			{
				SetTheme();
			}
			catch (Exception ex)
			{
				try
				{
					await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
				}
				catch (Exception)
				{
				}
			}
		}

		private void SetTheme()
		{
			this.pnlHeader.BackColor = ThemeColors.WFL_TabColor;
			this.panel1.BackColor = Theming.ThemeColors.FTR_SeparatorLineColor;
			this.panel2.BackColor = Theming.ThemeColors.DGV_BackColor;
			this.panel3.BackColor = Theming.ThemeColors.DGV_BackColor;
			this.panel4.BackColor = Theming.ThemeColors.DGV_BackColor;
			this.lblUptime.ForeColor = Theming.ThemeColors.LBL_PlainText;
			this.lblEndpointPings.ForeColor = Theming.ThemeColors.LBL_PlainText;
			this.splitContainer1.BackColor = Theming.ThemeColors.FRM_BackColor_DMA;
			this.BackColor = Theming.ThemeColors.FRM_BackColor_DMA;
			Theming.ThemeDGV.ApplyColorSchemeToDGV(dataGridView1, false);
			dataGridView1.MultiSelect = false;
			// With auto-generation off, only the designer columns are shown, bound through their
			// DataPropertyName.
			dataGridView1.AutoGenerateColumns = false;
			dataGridView1.ClearSelection();
			dataGridView1.ReadOnly = true;
			dataGridView1.RowTemplate.MinimumHeight = 18;
			dataGridView1.ColumnHeadersHeight = 30;
			dataGridView1.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
			// Changes the height only for rows created from the template after this point.
			dataGridView1.RowTemplate.Height = 45;
			PacketLoss.DefaultCellStyle.Format = "N2";

			foreach (DataGridViewColumn col in dataGridView1.Columns)
			{
				// Right-aligns every column after Last Status; with the designer order that is
				// Packet Loss at index 4 through Worst Round Trip.
				if (col.Index > 3)
				{
					col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
				}
			}
		}

		private async Task InternetHealthUpdated(InternetHealthSnapshot e)
		{
			try
			{ 
				UpdateTable(e.InternetHealth);
				// Clears the sparkline tooltips and repaints only that column, so each chart is
				// redrawn from the service's newest History.
				if(SPARKLINE_COL < dataGridView1.Columns.Count)
				{
					foreach (DataGridViewRow row in dataGridView1.Rows)
					{
						row.Cells[SPARKLINE_COL].ToolTipText = "";
					}

					dataGridView1.InvalidateColumn(SPARKLINE_COL);
				}
			}
			catch(Exception ex)
			{
				await _logger.Error(ex, "InternetHealthUpdated");
			}
		}

		private void UpdateTable(SWConcDictionary<string, EndPointHealth> endPointHealth)
		{
			try
			{
				// Skips the update while the control is being torn down or has no live parent, as
				// a callback can arrive at any time.
				if (this.Disposing)
				{
					return;
				}
				if (this.IsDisposed)
				{
					return;
				}
				if (this.Parent is null)
				{
					return;
				}
				if (this.Parent.IsDisposed)
				{
					return;
				}
				if (dataGridView1.IsDisposed)
				{
					return;
				}
				// A callback from another thread re-enters this method through Invoke on the
				// grid's thread and returns, so the merge below runs only on the UI thread.
				if (this.InvokeRequired)
				{
					dataGridView1.Invoke(() =>
					{
						this.UpdateTable(endPointHealth);
					});
					return;
				}

				_scrollRowIndex = dataGridView1.FirstDisplayedScrollingRowIndex;
				_scrollColIndex = dataGridView1.FirstDisplayedScrollingColumnIndex;
				StoreDGVSelection();

				_endPointHealths.Updating();
				foreach (var kvp in endPointHealth)
				{
					// Each key is found by a linear search on EndPoint. A new endpoint adds a row,
					// and a known one has its six measured fields overwritten in place.
					var index = _endPointHealths.ToList().FindIndex(item => item.EndPoint == kvp.Key);
					if (index < 0)
					{
						_endPointHealths.Add(new EndPointHealthDisplay(kvp.Value));
					}
					else
					{
						if (index >= _endPointHealths.Count)
							continue;

						_endPointHealths[index].LastStatus = kvp.Value.LastStatus;
						_endPointHealths[index].LastRoundTripTime = kvp.Value.LastRoundTripTime;
						_endPointHealths[index].AvgRoundTripTime = kvp.Value.AvgRoundTripTime;
						_endPointHealths[index].Jitter = kvp.Value.Jitter;
						_endPointHealths[index].PacketLoss = kvp.Value.PacketLoss;
						_endPointHealths[index].WorstRoundTrip = kvp.Value.WorstRoundTripTime;
					}
				}
				_endPointHealths.Updated();
				dataGridView1.Invalidate();

				// Scroll positions are restored only if they still fall within the grid; a null or
				// -1 index fails these checks and is skipped.
				if(_scrollRowIndex >= 0 && _scrollRowIndex < dataGridView1.Rows.Count && _scrollRowIndex != null)
				{
					dataGridView1.FirstDisplayedScrollingRowIndex = _scrollRowIndex!.Value;
				}
				if (_scrollColIndex >= 0 && _scrollColIndex < dataGridView1.Columns.Count && _scrollColIndex != null)
				{
					dataGridView1.FirstDisplayedScrollingColumnIndex = _scrollColIndex!.Value;
				}

				RestoreDGVSelection();
			}
			catch (Exception ex)
			{
				_logger.Error(ex, "UpdateTable");
			}
		}

		#region DGV SELECTION

		private void StoreDGVSelection()
		{
			if (dataGridView1.SelectedRows.Count > 0)
			{
				_selectedItem = (EndPointHealthDisplay)dataGridView1.SelectedRows[0].DataBoundItem;
			}
		}

		private void RestoreDGVSelection()
		{
			// The item's position in the bound list is used as the grid row. If the item is null
			// or no longer listed, IndexOf gives -1 and the grid is left with no selection.
			var selectedIndex = _endPointHealths.IndexOf(_selectedItem);
			dataGridView1.ClearSelection();
			if (selectedIndex > -1)
			{
				dataGridView1.Rows[selectedIndex].Selected = true;
			}
		}

		private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dataGridView1.SelectedRows.Count > 0)
			{
				_selectedItem = (EndPointHealthDisplay)dataGridView1.SelectedRows[0].DataBoundItem as EndPointHealthDisplay;
			}
		}

		private void dataGridView1_Sorted(object sender, EventArgs e)
		{
			// Sorting reorders the rows, so the remembered item is looked up again and reselected
			// at its new position.
			var selectedIndex = _endPointHealths.IndexOf(_selectedItem);
			dataGridView1.ClearSelection();
			if (selectedIndex > -1)
			{
				dataGridView1.Rows[selectedIndex].Selected = true;
			}
		}

		#endregion

		private async Task _internetHealthNanny_StatusChanged(StatusChangedDTO<InternetStatus> e)
		{
			// Only triggers a repaint; lblOnlineStatus_Paint reads the current status itself.
			lblOnlineStatus.Invalidate();
		}

		private async void lblOnlineStatus_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				var g = e.Graphics;
				g.SmoothingMode = SmoothingMode.AntiAlias;

				// Define the rectangle for the title
				var rectTitle = new Rectangle(0, 0, lblOnlineStatus.Width - 1, lblOnlineStatus.Height + 1);

				// Draw the circle in front of the title
				int circleSize = 12;
				// A 12 px dot at x = 7, centered vertically. For the designer height of 20 the
				// rectangle is 21 high, so y = (21 - 12) / 2 = 4 with integer division; the
				// label's 25 px left padding keeps the text clear of the dot.
				var circleRect = new Rectangle(7, (rectTitle.Height - circleSize) / 2, circleSize, circleSize);
				Color onlineStatus = _internetHealthNanny.Status.StatusLevel.GetStatusColor();
				g.FillEllipse(new SolidBrush(onlineStatus), circleRect);

				g.SmoothingMode = SmoothingMode.None;
			}
			catch (Exception ex)
			{
				try
				{
					await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "lblOnlineStatus_Paint");
				}
				catch (Exception)
				{
				}
			}
		}

		private async void DataGridView1_Paint(object? sender, DataGridViewCellPaintingEventArgs e)
		{
			try
			{
				// Negative row indexes are header cells, which keep default painting.
				if (e.RowIndex < 0) { return; }

				if (dataGridView1.Columns[e.ColumnIndex].Name == "colSparkLines")
				{
					e.PaintBackground(e.ClipBounds, true);

					EndPointHealthDisplay state = dataGridView1.Rows[e.RowIndex].DataBoundItem as EndPointHealthDisplay;

					var data = new List<decimal?>();
					// Collects this endpoint's last round-trip time from each history snapshot in
					// order; snapshots without the endpoint or with a null time add no point.
					foreach(var item in _internetHealthNanny.History)
					{
						if (item.InternetHealth.TryGetValue(state.EndPoint, out var val))
						{ data.Add(val.LastRoundTripTime); }
					}

					var chartValues = data.Where(d => d is not null).Select(d => d!.Value).ToList();

					var color = GetLineColorFromLatestPacketLoss(state.PacketLoss);
					// The largest worst round trip over all rows is passed to every row's
					// sparkline, so every row gets the same value.
					var worst = _endPointHealths.Max(x => x.WorstRoundTrip);

					swSparkLinedgv.PaintSparkLine(e, chartValues, worst, lineColor: color);
					e.Handled = true;
					return;
				}

				if (sender is not DataGridView grid) { return; }
				// Beyond the sparkline, only columns with an empty header (the status light) are
				// custom painted; other cells keep default painting.
				if (grid.Columns[e.ColumnIndex].HeaderText != "") { return; }

				var rowData = (EndPointHealthDisplay)grid.Rows[e.RowIndex].DataBoundItem;

				if (e.ColumnIndex == 0)
				{
					if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected == true)
					{ e.CellStyle.BackColor = grid.DefaultCellStyle.SelectionBackColor; }
					e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border);

					using var brush = new SolidBrush(GetLineColorFromLatestPacketLoss(rowData.PacketLoss));
					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					// Centers the 12 px dot with integer division: a 25 px wide, 45 px high cell
					// puts it 6 px from the left and 16 px from the top.
					float circleX = e.CellBounds.Left + (e.CellBounds.Width - 12) / 2;
					float circleY = e.CellBounds.Top + (e.CellBounds.Height - 12) / 2;
					e.Graphics.FillEllipse(brush, circleX, circleY, 12, 12);
					e.Graphics.SmoothingMode = SmoothingMode.None;
				}

				e.Handled = true;
			}
			catch (Exception ex)
			{
				try
				{
					await _logger.Error(ex, "DataGridView1_Paint");
				}
				catch (Exception)
				{
				}
			}
		}

		private Color GetLineColorFromLatestPacketLoss(decimal? packetLoss)
		{
			int packetLossHealthy = 5;
			int packetLossUnstable = 10;
			// Thresholds in percent: 4.99 gives Online, 5 to 9.99 gives Unstable, and 10 or more
			// gives Offline. A null loss fails both lifted comparisons and also gives Offline.
			if (packetLoss < packetLossHealthy)
				return ThemeColors.OM_Online;
			else if (packetLoss < packetLossUnstable)
				return ThemeColors.OM_Unstable;
			else
				return ThemeColors.OM_Offline;
		}
	}
}
