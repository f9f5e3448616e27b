/*
 * Lets the user clone execution algos from the single selected row of the control's summary grid,
 * and builds that grid, its header and its context menu. The clone-and-edit menu handlers pass the
 * row's bound AlgoDisplaySummary to CloneAndEditAlgo. That method copies the source algo's
 * parameters, instantiates a new session algo and confirms through a dialog before creating it and
 * possibly starting it. TryCloneAlgo instead clones directly and starts the clone, asking first
 * when part of the order has filled. CanMoveAlgoToAutomation runs each time the context menu opens
 * to gate the automation item. Dispose drops the control's event subscriptions.
 */
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Algos
{
	public partial class ucAlgoSummary : UserControl, IAlgoInsight
	{
		private partial class AlgoDisplaySummary : System.ComponentModel.INotifyPropertyChanged
		{
			/// <summary>
			/// Grid rows are bound to instances of this class; with column auto-generation off,
			/// only Symbol, Account, OrderQty, FilledQty and State are read by the grid's columns,
			/// by property name.
			/// </summary>
			public Guid Id { get; set; }

			public string Symbol { get; set; } = "";

			public InstrumentKind Type { get; set; }

			public string Name { get; set; }

			public MITEVEX.WebService.Models.ExchangeName Exchange { get; set; }

			public MITEVEX.WebService.Models.OrderCreationSource CreationSource { get; set; }

			public string Account { get; set; }

			/// <summary>
			/// TryCloneAlgo treats OrderQty minus FilledQty as the outstanding volume.
			/// </summary>
			public decimal OrderQty { get; set; }

			public decimal FilledQty { get; set; }

			public AlgorithmState State { get; set; }

			public OrderSide BuySell { get; set; }
		}

		/// <summary>
		/// Returns silently unless exactly one row is selected and it is bound to an
		/// AlgoDisplaySummary; as an async void handler it must catch and log, since nothing awaits
		/// it.
		/// </summary>
		private async void miCloneEditFull_Click(object sender, EventArgs e)
		{
			try
			{
				DataGridView grid = dgv;
				DataGridViewSelectedRowCollection selectedRows = grid.SelectedRows;
				
				if (selectedRows.Count != 1)
					return;

				DataGridViewRow dr = selectedRows[0];
				AlgoDisplaySummary algo = dr.DataBoundItem as AlgoDisplaySummary;
				
				if (algo == null)
					return;
				
				await CloneAndEditAlgo(algo, false);
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "miCloneEditFull_Click");
			}
		}

		/// <summary>
		/// Same selection checks as the full-quantity handler, but passes true so the clone uses
		/// the outstanding volume.
		/// </summary>
		private async void miCloneEditRemaining_Click(object sender, EventArgs e)
		{
			try
			{
				var grid = dgv;
				var selectedRows = grid.SelectedRows;
				
				if (selectedRows.Count != 1)
					return;

				var dr = selectedRows[0];
				AlgoDisplaySummary algo = dr.DataBoundItem as AlgoDisplaySummary;
				
				if (algo == null)
					return;
				
				await CloneAndEditAlgo(algo, true);
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "miCloneEditRemaining_Click");
			}
		}

		private void cmsOptions_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Re-evaluated on every opening so the item matches the row selected at that
				// moment; the algo found is discarded here.
				miMoveToAutomation.Enabled = CanMoveAlgoToAutomation(out _);
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "cmsOptions_Opening");
			}
		}

		private async Task CloneAndEditAlgo(AlgoDisplaySummary algo, bool remainingQty)
		{
			try
			{
				if (algo.MainAlgo.Algo is null)
					return;

				// Full clone uses the whole order size; remaining uses the outstanding volume,
				// e.g. 1000 ordered, 400 filled gives 600.
				var prms = await WinFormsServiceProvider.ExecutionAlgoHelper.CloneAlgoParameters(algo.MainAlgo.Algo, remainingQty);
				var info = algo.MainAlgo.Algo.GetAlgoInfo();

				(bool isSuccessful, ISessionAlgo clonedAlgo, _) = await WinFormsServiceProvider.ExecutionAlgoHelper.InstantiateSessionAlgo(info.AlgoName, info.ApiKeyUniqueId);
				// A failed instantiation abandons the clone without telling the user.
				if (!isSuccessful)
					return;

				// The clone is shown in the algo confirmation first; Create & Start starts it,
				// Create only creates it, and any other result abandons it.
				using var content = new frmAlgoConfirmation(info.AlgoName.ToString(), prms);
				var dr = content.ShowDialog();
				if (dr != DialogResult.Yes && dr != DialogResult.Continue)
					return;

				var res = await clonedAlgo.Create(prms, info.CreationSource);
				if (!res.Success)
				{
					swMessageBox.Show(res.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if (dr == DialogResult.Yes)
					await clonedAlgo.Start();
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "CloneAndEditAlgo");
			}
		}

		private async Task TryCloneAlgo(AlgoDisplaySummary algo, bool outstandingVolumeOnly)
		{
			try
			{
				if (algo.MainAlgo.Algo is null)
					return;

				decimal currentQty = algo.OrderQty;
				// Starts as the outstanding volume; for a full clone the filled part is added
				// back, giving the order quantity.
				decimal remainingQty = algo.OrderQty - algo.FilledQty;
				if (!outstandingVolumeOnly)
					remainingQty += algo.FilledQty;

				// Only asks when the computed quantity is below the order size; OK takes the
				// smaller quantity, Cancel keeps the full size.
				var useOutstandingVolume = false;
				// Example: OrderQty 1000, FilledQty 400; outstanding-only gives 600, below 1000,
				// so the prompt appears; a full clone gives 1000, no prompt, and the full size is
				// used.
				if (remainingQty < currentQty)
				{
					if (swMessageBox.Show($"It looks like a portion of this order has already executed.\r\n\r\nOk to clone using total qty {remainingQty}{(outstandingVolumeOnly ? " (outstanding volume only)" : string.Empty)} or Cancel to clone using full order qty of {currentQty}?", "Warning Partial Clone", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
						useOutstandingVolume = true;
				}

				// Only an OK answer to the prompt makes the clone use the outstanding volume.
				var res = await WinFormsServiceProvider.ExecutionAlgoHelper.CloneAlgoFrom(algo.MainAlgo.Algo, useOutstandingVolume, algo.CreationSource);
				
				if (res.Success)
				{
					// Guid.Parse throws on a malformed id, which the catch below logs; the clone
					// is started only if the manager can find it.
					if (WinFormsServiceProvider.ExecutionAlgoManager.TryGetSessionAlgo(Guid.Parse(res.Guid), out var cloneAlgo))
						await cloneAlgo.Start();
				}
				else
				{
					swMessageBox.Show(res.ErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			catch (Exception ex)
			{
				MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "TryCloneAlgo");
			}
		}

		/// <summary>
		/// Yields the algo only for one selected row whose algo is a running ISessionAlgo; every
		/// other case returns false with algo null.
		/// </summary>
		private bool CanMoveAlgoToAutomation(out ISessionAlgo? algo)
		{
			algo = null;

			if (dgv.SelectedRows.Count != 1)
				return false;

			if (dgv.SelectedRows[0].DataBoundItem is not AlgoDisplaySummary row)
				return false;

			if (row.MainAlgo.Algo is not ISessionAlgo target)
				return false;

			if (target.GetAlgoInfo().State != AlgorithmState.Running)
				return false;

			algo = target;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				components?.Dispose();

			// Runs whether or not disposing is true, so the control stops receiving
			// automation-ready and theme-change notifications.
			DOM_Algos.Instance.UnSubscribeToAutomationReadyStateChanged(_algoDomBufferId);
			ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// The header panel docks to the top and the grid fills the remaining space; the context
		/// menu is added to components, so it is disposed with them.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ucAlgoSummary));
			pnlHeader = new Panel();
			rbtnClearedAlgos = new CustomControls.swRadioButton();
			rbtnAlgoManager = new CustomControls.swRadioButton();
			button1 = new Button();
			button2 = new Button();
			btnStartAll = new CustomControls.swButton();
			btnStopAll = new CustomControls.swButton();
			btnClearCompleted = new CustomControls.swButton();
			cmsOptions = new ContextMenuStrip(components);
			miDetail = new CustomControls.swToolStripMenuItem();
			miTradeDMA = new CustomControls.swToolStripMenuItem();
			miRemove = new CustomControls.swToolStripMenuItem();
			miSendAlgoCache = new CustomControls.swToolStripMenuItem();
			miGoToAlgoCache = new CustomControls.swToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			miCloneAlgo = new CustomControls.swToolStripMenuItem();
			miCloneAlgoRemaining = new CustomControls.swToolStripMenuItem();
			miCloneEditFull = new CustomControls.swToolStripMenuItem();
			miCloneEditRemaining = new CustomControls.swToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			miMoveToAutomation = new CustomControls.swToolStripMenuItem();
			dgv = new DataGridView();
			pnlHeader.SuspendLayout();
			cmsOptions.SuspendLayout();
			SuspendLayout();
			// 
			// pnlHeader
			// 
			pnlHeader.BackColor = Color.FromArgb(27, 64, 69);
			pnlHeader.Controls.Add(rbtnClearedAlgos);
			pnlHeader.Controls.Add(rbtnAlgoManager);
			pnlHeader.Controls.Add(button1);
			pnlHeader.Controls.Add(button2);
			pnlHeader.Controls.Add(btnStartAll);
			pnlHeader.Controls.Add(btnStopAll);
			pnlHeader.Controls.Add(btnClearCompleted);
			pnlHeader.Dock = DockStyle.Top;
			pnlHeader.Location = new Point(0, 0);
			pnlHeader.Margin = new Padding(4, 3, 4, 3);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Padding = new Padding(20, 0, 0, 0);
			pnlHeader.Size = new Size(667, 45);
			pnlHeader.TabIndex = 7;
			// 
			// rbtnClearedAlgos
			// 
			rbtnClearedAlgos.Appearance = Appearance.Button;
			rbtnClearedAlgos.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Line;
			rbtnClearedAlgos.Dock = DockStyle.Left;
			rbtnClearedAlgos.FontBold = false;
			rbtnClearedAlgos.FontSize = 9F;
			rbtnClearedAlgos.Location = new Point(150, 0);
			rbtnClearedAlgos.Margin = new Padding(4, 3, 4, 3);
			rbtnClearedAlgos.MinimumSize = new Size(0, 21);
			rbtnClearedAlgos.Name = "rbtnClearedAlgos";
			rbtnClearedAlgos.OverrideTheme = true;
			rbtnClearedAlgos.Size = new Size(130, 45);
			rbtnClearedAlgos.TabIndex = 26;
			rbtnClearedAlgos.Text = "Cleared Algos";
			rbtnClearedAlgos.UseVisualStyleBackColor = true;
			rbtnClearedAlgos.CheckedChanged += rbtn_CheckedChanged;
			// 
			// rbtnAlgoManager
			// 
			rbtnAlgoManager.Appearance = Appearance.Button;
			rbtnAlgoManager.ButtonStyle = CustomControls.swRadioButton.RadioButtonStyle.Line;
			rbtnAlgoManager.Checked = true;
			rbtnAlgoManager.Dock = DockStyle.Left;
			rbtnAlgoManager.FontBold = false;
			rbtnAlgoManager.FontSize = 9F;
			rbtnAlgoManager.Location = new Point(20, 0);
			rbtnAlgoManager.Margin = new Padding(4, 3, 4, 3);
			rbtnAlgoManager.MinimumSize = new Size(0, 21);
			rbtnAlgoManager.Name = "rbtnAlgoManager";
			rbtnAlgoManager.OverrideTheme = true;
			rbtnAlgoManager.Size = new Size(130, 45);
			rbtnAlgoManager.TabIndex = 25;
			rbtnAlgoManager.TabStop = true;
			rbtnAlgoManager.Text = "Algo Manager";
			rbtnAlgoManager.UseVisualStyleBackColor = true;
			rbtnAlgoManager.CheckedChanged += rbtn_CheckedChanged;
			// 
			// button1
			// 
			button1.Dock = DockStyle.Right;
			button1.Location = new Point(320, 0);
			button1.Margin = new Padding(4, 3, 4, 3);
			button1.Name = "button1";
			button1.Size = new Size(19, 45);
			button1.TabIndex = 0;
			button1.Text = "1";
			button1.UseVisualStyleBackColor = true;
			button1.Click += button1_Click;
			// 
			// button2
			// 
			button2.Dock = DockStyle.Right;
			button2.Location = new Point(339, 0);
			button2.Margin = new Padding(4, 3, 4, 3);
			button2.Name = "button2";
			button2.Size = new Size(19, 45);
			button2.TabIndex = 1;
			button2.Text = "2";
			button2.UseVisualStyleBackColor = true;
			button2.Click += button2_Click;
			// 
			// btnStartAll
			// 
			btnStartAll.BackColor = Color.FromArgb(19, 54, 59);
			btnStartAll.Dock = DockStyle.Right;
			btnStartAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
			btnStartAll.FlatStyle = FlatStyle.Flat;
			btnStartAll.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
			btnStartAll.FontStyle = FontStyle.Regular;
			btnStartAll.Image = (Image)resources.GetObject("btnStartAll.Image");
			btnStartAll.ImageAlign = ContentAlignment.MiddleRight;
			btnStartAll.ImageDisabled = Properties.Resources.Cancel_Gray;
			btnStartAll.Location = new Point(358, 0);
			btnStartAll.Margin = new Padding(4, 3, 4, 3);
			btnStartAll.Name = "btnStartAll";
			btnStartAll.Padding = new Padding(10, 0, 10, 0);
			btnStartAll.ShowBorder = false;
			btnStartAll.Size = new Size(87, 45);
			btnStartAll.Style = ThemeStyleOption.StyleOptionTwo;
			btnStartAll.TabIndex = 24;
			btnStartAll.Text = "Start All";
			btnStartAll.UseVisualStyleBackColor = false;
			btnStartAll.Click += btnStartAll_Click;
			// 
			// btnStopAll
			// 
			btnStopAll.BackColor = Color.FromArgb(19, 54, 59);
			btnStopAll.Dock = DockStyle.Right;
			btnStopAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
			btnStopAll.FlatStyle = FlatStyle.Flat;
			btnStopAll.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
			btnStopAll.FontStyle = FontStyle.Regular;
			btnStopAll.Image = (Image)resources.GetObject("btnStopAll.Image");
			btnStopAll.ImageAlign = ContentAlignment.MiddleRight;
			btnStopAll.ImageDisabled = Properties.Resources.Cancel_Gray;
			btnStopAll.Location = new Point(445, 0);
			btnStopAll.Margin = new Padding(4, 3, 4, 3);
			btnStopAll.Name = "btnStopAll";
			btnStopAll.Padding = new Padding(10, 0, 10, 0);
			btnStopAll.ShowBorder = false;
			btnStopAll.Size = new Size(87, 45);
			btnStopAll.Style = ThemeStyleOption.StyleOptionTwo;
			btnStopAll.TabIndex = 22;
			btnStopAll.Text = "Stop All";
			btnStopAll.UseVisualStyleBackColor = false;
			btnStopAll.Click += btnStopAll_Click;
			// 
			// btnClearCompleted
			// 
			btnClearCompleted.BackColor = Color.FromArgb(19, 54, 59);
			btnClearCompleted.Dock = DockStyle.Right;
			btnClearCompleted.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
			btnClearCompleted.FlatStyle = FlatStyle.Flat;
			btnClearCompleted.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
			btnClearCompleted.FontStyle = FontStyle.Regular;
			btnClearCompleted.Image = Properties.Resources.Broom_White;
			btnClearCompleted.ImageAlign = ContentAlignment.MiddleRight;
			btnClearCompleted.ImageDisabled = Properties.Resources.Broom_Gray;
			btnClearCompleted.Location = new Point(532, 0);
			btnClearCompleted.Margin = new Padding(4, 3, 4, 3);
			btnClearCompleted.Name = "btnClearCompleted";
			btnClearCompleted.Padding = new Padding(10, 0, 0, 0);
			btnClearCompleted.ShowBorder = false;
			btnClearCompleted.Size = new Size(135, 45);
			btnClearCompleted.Style = ThemeStyleOption.StyleOptionTwo;
			btnClearCompleted.TabIndex = 23;
			btnClearCompleted.Text = "Clear Completed";
			btnClearCompleted.UseVisualStyleBackColor = false;
			btnClearCompleted.Click += btnClearCompleted_Click;
			// 
			// cmsOptions
			// 
			cmsOptions.Items.AddRange(new ToolStripItem[] { miDetail, miTradeDMA, miRemove, miSendAlgoCache, miGoToAlgoCache, toolStripSeparator1, miCloneAlgo, miCloneAlgoRemaining, miCloneEditFull, miCloneEditRemaining, toolStripSeparator2, miMoveToAutomation });
			cmsOptions.Name = "cmsOptions";
			cmsOptions.Size = new Size(224, 316);
			cmsOptions.Opening += cmsOptions_Opening;
			// 
			// miDetail
			// 
			miDetail.CentreImage = false;
			miDetail.Image = (Image)resources.GetObject("miDetail.Image");
			miDetail.ImageDisabled = null;
			miDetail.Name = "miDetail";
			miDetail.Padding = new Padding(0, 5, 0, 5);
			miDetail.RightText = null;
			miDetail.RightTextSelected = null;
			miDetail.Size = new Size(223, 30);
			miDetail.Text = "Detail";
			miDetail.Click += miDetail_Click;
			// 
			// miTradeDMA
			// 
			miTradeDMA.CentreImage = false;
			miTradeDMA.Image = (Image)resources.GetObject("miTradeDMA.Image");
			miTradeDMA.ImageDisabled = (Image)resources.GetObject("miTradeDMA.ImageDisabled");
			miTradeDMA.Name = "miTradeDMA";
			miTradeDMA.Padding = new Padding(0, 5, 0, 5);
			miTradeDMA.RightText = null;
			miTradeDMA.RightTextSelected = null;
			miTradeDMA.Size = new Size(223, 30);
			miTradeDMA.Text = "Trade DMA";
			miTradeDMA.Click += miTradeDMA_Click;
			// 
			// miRemove
			// 
			miRemove.CentreImage = false;
			miRemove.Image = (Image)resources.GetObject("miRemove.Image");
			miRemove.ImageDisabled = (Image)resources.GetObject("miRemove.ImageDisabled");
			miRemove.Name = "miRemove";
			miRemove.Padding = new Padding(0, 5, 0, 5);
			miRemove.RightText = null;
			miRemove.RightTextSelected = null;
			miRemove.Size = new Size(223, 30);
			miRemove.Text = "Delete";
			miRemove.Click += miRemove_Click;
			// 
			// miSendAlgoCache
			// 
			miSendAlgoCache.CentreImage = false;
			miSendAlgoCache.Image = (Image)resources.GetObject("miSendAlgoCache.Image");
			miSendAlgoCache.ImageDisabled = null;
			miSendAlgoCache.Name = "miSendAlgoCache";
			miSendAlgoCache.Padding = new Padding(0, 5, 0, 5);
			miSendAlgoCache.RightText = null;
			miSendAlgoCache.RightTextSelected = null;
			miSendAlgoCache.Size = new Size(223, 30);
			miSendAlgoCache.Text = "Send Algo Cache";
			miSendAlgoCache.Click += miSendAlgoCache_Click;
			// 
			// miGoToAlgoCache
			// 
			miGoToAlgoCache.CentreImage = false;
			miGoToAlgoCache.Image = (Image)resources.GetObject("miGoToAlgoCache.Image");
			miGoToAlgoCache.ImageDisabled = null;
			miGoToAlgoCache.Name = "miGoToAlgoCache";
			miGoToAlgoCache.Padding = new Padding(0, 5, 0, 5);
			miGoToAlgoCache.RightText = null;
			miGoToAlgoCache.RightTextSelected = null;
			miGoToAlgoCache.Size = new Size(223, 30);
			miGoToAlgoCache.Text = "Go to Algo Cache";
			miGoToAlgoCache.Visible = false;
			miGoToAlgoCache.Click += miGoToAlgoCache_Click;
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(220, 6);
			// 
			// miCloneAlgo
			// 
			miCloneAlgo.CentreImage = false;
			miCloneAlgo.Image = Properties.Resources.Copy_White;
			miCloneAlgo.ImageDisabled = null;
			miCloneAlgo.Name = "miCloneAlgo";
			miCloneAlgo.Padding = new Padding(0, 5, 0, 5);
			miCloneAlgo.RightText = null;
			miCloneAlgo.RightTextSelected = null;
			miCloneAlgo.Size = new Size(223, 30);
			miCloneAlgo.Text = "Clone - Full QTY";
			miCloneAlgo.Click += miCloneAlgo_Click;
			// 
			// miCloneAlgoRemaining
			// 
			miCloneAlgoRemaining.CentreImage = false;
			miCloneAlgoRemaining.Image = Properties.Resources.Copy_White;
			miCloneAlgoRemaining.ImageDisabled = null;
			miCloneAlgoRemaining.Name = "miCloneAlgoRemaining";
			miCloneAlgoRemaining.Padding = new Padding(0, 5, 0, 5);
			miCloneAlgoRemaining.RightText = null;
			miCloneAlgoRemaining.RightTextSelected = null;
			miCloneAlgoRemaining.Size = new Size(223, 30);
			miCloneAlgoRemaining.Text = "Clone - Remaining QTY";
			miCloneAlgoRemaining.Click += miCloneAlgoRemaining_Click;
			// 
			// miCloneEditFull
			// 
			miCloneEditFull.CentreImage = false;
			miCloneEditFull.Image = (Image)resources.GetObject("miCloneEditFull.Image");
			miCloneEditFull.ImageDisabled = null;
			miCloneEditFull.Name = "miCloneEditFull";
			miCloneEditFull.Padding = new Padding(0, 5, 0, 5);
			miCloneEditFull.RightText = null;
			miCloneEditFull.RightTextSelected = null;
			miCloneEditFull.Size = new Size(223, 30);
			miCloneEditFull.Text = "Clone & Edit - Full QTY";
			miCloneEditFull.Click += miCloneEditFull_Click;
			// 
			// miCloneEditRemaining
			// 
			miCloneEditRemaining.CentreImage = false;
			miCloneEditRemaining.Image = (Image)resources.GetObject("miCloneEditRemaining.Image");
			miCloneEditRemaining.ImageDisabled = null;
			miCloneEditRemaining.Name = "miCloneEditRemaining";
			miCloneEditRemaining.Padding = new Padding(0, 5, 0, 5);
			miCloneEditRemaining.RightText = null;
			miCloneEditRemaining.RightTextSelected = null;
			miCloneEditRemaining.Size = new Size(223, 30);
			miCloneEditRemaining.Text = "Clone & Edit - Remaining QTY";
			miCloneEditRemaining.Click += miCloneEditRemaining_Click;
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(220, 6);
			// 
			// miMoveToAutomation
			// 
			miMoveToAutomation.CentreImage = false;
			miMoveToAutomation.Image = Properties.Resources.Shuttle_White;
			miMoveToAutomation.ImageDisabled = (Image)resources.GetObject("miMoveToAutomation.ImageDisabled");
			miMoveToAutomation.Name = "miMoveToAutomation";
			miMoveToAutomation.Padding = new Padding(0, 5, 0, 5);
			miMoveToAutomation.RightText = null;
			miMoveToAutomation.RightTextSelected = null;
			miMoveToAutomation.Size = new Size(223, 30);
			miMoveToAutomation.Text = "Move to Automation";
			miMoveToAutomation.Click += miMoveToAutomation_Click;
			// 
			// dgv
			// 
			dgv.AllowUserToAddRows = false;
			dgv.AllowUserToDeleteRows = false;
			dgv.AllowUserToResizeRows = false;
			dgv.AutoGenerateColumns = false;
			dgv.BorderStyle = BorderStyle.None;
			dgv.CellBorderStyle = DataGridViewCellBorderStyle.None;
			dgv.ColumnHeadersVisible = false;
			dgv.Columns.AddRange(new DataGridViewColumn[] {
				new DataGridViewTextBoxColumn { HeaderText = "Bar", MinimumWidth = 2, Width = 5 },
				new DataGridViewTextBoxColumn { DataPropertyName = "Symbol", Width = 130 },
				new DataGridViewTextBoxColumn { DataPropertyName = "Account", Width = 130 },
				new DataGridViewTextBoxColumn { DataPropertyName = "OrderQty", Width = 120 },
				new DataGridViewTextBoxColumn { DataPropertyName = "FilledQty", Width = 120 },
				new DataGridViewTextBoxColumn { DataPropertyName = "State", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill },
				new DataGridViewTextBoxColumn { DataPropertyName = "Button", Width = 70 },
				new DataGridViewTextBoxColumn { DataPropertyName = "ColumnOptions", Width = 30 } });
			dgv.Dock = DockStyle.Fill;
			dgv.MultiSelect = false;
			dgv.Name = "dgv";
			dgv.ReadOnly = true;
			dgv.RowHeadersVisible = false;
			dgv.RowTemplate.Height = 46;
			dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dgv.TabIndex = 8;
			dgv.CellMouseClick += Dgv_CellMouseClick;
			dgv.CellMouseDoubleClick += Dgv_CellMouseDoubleClick;
			dgv.CellMouseDown += Dgv_CellMouseDown;
			dgv.CellMouseLeave += Dgv_CellMouseLeave;
			dgv.CellMouseMove += Dgv_CellMouseMove;
			dgv.CellMouseUp += Dgv_CellMouseUp;
			dgv.CellPainting += Dgv_CellPainting;
			dgv.DataError += Dgv_DataError;
			dgv.RowPostPaint += Dgv_RowPostPaint;
			dgv.SelectionChanged += Dgv_SelectionChanged;
			// 
			// ucAlgoSummary
			// 
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(dgv);
			Controls.Add(pnlHeader);
			Name = "ucAlgoSummary";
			Size = new Size(667, 552);
			pnlHeader.ResumeLayout(false);
			cmsOptions.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
