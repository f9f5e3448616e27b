/*
 * A dockable window that pairs an algo table with a right-hand detail panel and a header toolbar
 * of start, stop and clear buttons. The table raises two events: a detail request, which loads the
 * algo (live session first, then the historical store) into the side panel, and a full-details
 * request, which opens a separate child form for it. The "all" buttons act directly on
 * ExecutionAlgoManager's session algos after a confirmation, while the "selected" and "clear"
 * buttons hand off to the table. Every event handler catches and logs exceptions instead of
 * letting them escape. InitializeComponent creates the controls, so it must run before the
 * constructor touches the container or subscribes to table events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.OnlineMonitors;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms;

public class frmSWAlgoDetailGrid : DockContent, IIconProvider
{
    private IContainer? components = null;
    private ucAlgoDetail ucAlgoDetail1;
    private swTableComponentContainer swTableComponentContainer1;
    private swTableHeader swTableHeader1;
    private swAlgosTable swAlgosTable1;
    private swButton btnStopAll;
    private swButton btnStopSelected;
    private swButton btnClearCompleted;
    private swButton btnStartAll;
    private swButton btnStartSelected;
    private swButton btnClearSelected;

    public frmSWAlgoDetailGrid()
    {
        InitializeComponent();

        swTableComponentContainer1.SetAtsTheme();
        swAlgosTable1.DetailRequested += SwAlgosTable1_DetailsRequested;
        swAlgosTable1.AlgoFullDetailsRequested += SwAlgosTable1_AlgoFullDetailsRequested;
    }

    /// <summary>
    /// Builds the tab icon from the image resource on each call.
    /// </summary>
    public System.Drawing.Icon GetTabIcon() => Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.Algo_Green);

    /// <summary>
    /// Resolves the algo from the live session, or else from the historical store. A historical
    /// algo also needs a loaded account whose key UniqueId matches the algo's ApiKeyUniqueId;
    /// otherwise the user is told to load it and no form opens. If the algo is found in neither
    /// place, nothing is shown.
    /// </summary>
    private async void SwAlgosTable1_AlgoFullDetailsRequested(object? sender, AlgoGridEventArgs e)
    {
        try
        {
            IExecutionAlgo? algo = null;
            string? apiKeyUniqueId = null;

            if (ExecutionAlgoManager.Instance.TryGetSessionAlgo(e.AlgoGuid, out ISessionAlgo sessionAlgo))
            {
                // This algo is in the SessionManager, so get the API key Unique Id from here
                algo = sessionAlgo;
                apiKeyUniqueId = sessionAlgo.ParamsBase.Account.Key.UniqueId;
            }
            else
            {
                // Look for it in the DB
                IHistoricAlgo? histAlgo = await ExecutionAlgoManager.Instance.TryGetHistoricalAlgo(e.AlgoGuid);
                if (histAlgo != null)
                {
                    algo = histAlgo;

                    // Find the matching saved account so we can get the API key Unique Id
                    SandwichManager_Account? loadedAccount = SandwichManager.Instance.GetAccounts().SingleOrDefault(x => x.Key.UniqueId == algo.ApiKeyUniqueId);
                    if (loadedAccount == null)
                    {
                        swMessageBox.Show($"This algo was started with account {histAlgo.AccountName} which is not loaded.{Environment.NewLine}Please load the account before opening the algo details to see any open orders.");
                        return;
                    }
                    else
                    {
                        apiKeyUniqueId = loadedAccount.Key.UniqueId;
                    }
                }
            }

            // apiKeyUniqueId acts only as a gate here; the child form receives just the algo.
            if (algo != null && apiKeyUniqueId != null)
            {
                // The child form is keyed by the algo's Guid, and the algo is passed as its only
                // argument.
                ChildFormManager.Instance.ShowChildForm(algo.Guid, typeof(frmSWAlgoDetail), new object[] { algo });
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(SwAlgosTable1_AlgoFullDetailsRequested));
        }
    }

    /// <summary>
    /// Fills the side panel for the algo the table points at. A null event argument clears the
    /// panel instead.
    /// </summary>
    private async void SwAlgosTable1_DetailsRequested(object? sender, AlgoGridEventArgs e)
    {
        // This is the parent form reacting to an event in the child swAlgosTable1
        // We are working with ucAlgoDetail1 which is in the parent form

        try
        {
            // This must run on the UI thread
            if (ucAlgoDetail1.InvokeRequired)
            {
                // Re-enters this handler on the UI thread. Because the handler is async void,
                // Invoke returns at its first await rather than when the lookup finishes.
                ucAlgoDetail1.Invoke(new Action(() => SwAlgosTable1_DetailsRequested(sender, e)));
                return;
            }

            // The null check comes after the thread hop, so a null request is also marshalled
            // before it clears the panel.
            if (e == null)
            {
                ucAlgoDetail1.Clear();
                return;
            }

            // Hidden-panel updates are skipped to avoid lookups; ForceShow overrides this.
            if (!ucAlgoDetail1.Visible && !e.ForceShow)
            {
                // Don't update the panel if it's not visible, unless forceshow is specified
                return;
            }

            // Try to find the algo in the algo manager first
            ISessionAlgo? algo;
            IExecutionAlgo? algo2 = null;
            if (ExecutionAlgoManager.Instance.TryGetSessionAlgo(e.AlgoGuid, out algo))
            {
                algo2 = algo;
            }
            else
            {
                // If it's not there, then look for it in the DB
                IHistoricAlgo? histAlgo = await ExecutionAlgoManager.Instance.TryGetHistoricalAlgo(e.AlgoGuid);
                if (histAlgo != null)
                {
                    algo2 = histAlgo;
                }
            }

            // If the algo is in neither store, the panel keeps showing whatever it had before.
            if (algo2 != null)
            {
                // Select the algo in the user control
                ucAlgoDetail1.SelectNewAlgo(algo2);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(SwAlgosTable1_DetailsRequested));
        }
    }

    /// <summary>
    /// Lays out the table container once the form loads; a failure is logged and the form still
    /// opens.
    /// </summary>
    private void frmOrdersTable_Load(object? sender, EventArgs e)
    {
        try
        {
            swTableComponentContainer1.DoLayout();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmOrdersTable_Load));
        }
    }

    private void ucAlgoDetail1_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            // Guards against this handler being attached to a control of another type.
            if (sender is not ucAlgoDetail thePanel)
            {
                return;
            }

            // We're drawing a vertical line on the left of this user control to act as a splitter
            e.Graphics.DrawLine(new Pen(ThemeColors.FTR_SeparatorLineColor), new Point(0, 0), new Point(0, thePanel.Height));
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucAlgoDetail1_Paint));
        }
    }

    /// <summary>
    /// The selected/clear buttons await the table's own operation, so the table decides which rows
    /// are affected.
    /// </summary>
    private async void btnStartSelected_Click(object? sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.StartSelectedAlgos();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnStartSelected_Click));
        }
    }

    private void btnStartAll_Click(object? sender, EventArgs e)
    {
        try
        {
            // An empty session list returns silently, with no prompt.
            List<ISessionAlgo> algos = ExecutionAlgoManager.Instance.GetSessionAlgos();
            if (algos.Count == 0)
            {
                return;
            }

            // The prompt counts only Stopped algos, e.g. 5 session algos with 2 stopped gives
            // "start 2 algos". It still appears when that count is 0.
            if (swMessageBox.Show($"Are you sure you want to start {algos.Where(x => x.State == AlgorithmState.Stopped).Count()} algos?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Only algos in the Stopped state are started; others are left as they are.
            foreach (ISessionAlgo algo in algos)
            {
                if (algo.State == AlgorithmState.Stopped)
                {
                    algo.Start();
                }
            }

            // The starts have already been issued; when the last online check wasn't Online, a
            // toast reports that status.
            if (OnlineMonitor.Instance.StatusAtLastCheck == OnlineStatus.Online)
            {
                return;
            }

            frmSandwich.RunningInstance.CreateAndShowAlgoOnlineStatusToast(OnlineMonitor.Instance.StatusAtLastCheck);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnStartAll_Click));
        }
    }

    private async void btnStopSelected_Click(object? sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.StopSelectedAlgos();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnStopSelected_Click));
        }
    }

    private void btnStopAll_Click(object? sender, EventArgs e)
    {
        try
        {
            List<ISessionAlgo> algos = ExecutionAlgoManager.Instance.GetSessionAlgos();
            if (algos.Count == 0)
            {
                return;
            }

            // The prompt counts Running algos, but the loop below calls Stop on every session algo
            // whatever its state, e.g. 4 algos with 1 running prompts "stop 1 algos" and makes
            // four Stop calls.
            if (swMessageBox.Show($"Are you sure you want to stop {algos.Where(x => x.State == AlgorithmState.Running).Count()} algos?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            foreach (ISessionAlgo algo in algos)
            {
                algo.Stop(AlgorithmStopReason.UserRequestedStop);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnStopAll_Click));
        }
    }

    private async void btnClearSelected_Click(object? sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.ClearSelectedAlgos();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnClearSelected_Click));
        }
    }

    private async void btnClearCompleted_Click(object? sender, EventArgs e)
    {
        try
        {
            await swAlgosTable1.ClearCompleted();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnClearCompleted_Click));
        }
    }

    /// <summary>
    /// Standard designer dispose: releases the components container, then the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. The container fills the area the 330-pixel right-docked detail panel
    /// leaves. It is added to Controls before that panel, so the panel is docked first. The header
    /// buttons are docked left in reverse order of addition, which puts Start Selected at x=0 and
    /// Clear Completed rightmost.
    /// </summary>
    private void InitializeComponent()
    {
        TableProperties tableProperties1 = new TableProperties();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSWAlgoDetailGrid));
        ucAlgoDetail1 = new ucAlgoDetail();
        swTableComponentContainer1 = new swTableComponentContainer();
        swAlgosTable1 = new swAlgosTable();
        swTableHeader1 = new swTableHeader();
        btnClearCompleted = new swButton();
        btnClearSelected = new swButton();
        btnStopAll = new swButton();
        btnStopSelected = new swButton();
        btnStartAll = new swButton();
        btnStartSelected = new swButton();
        swTableComponentContainer1.SuspendLayout();
        swTableHeader1.ContentsPanel.SuspendLayout();
        swTableHeader1.SuspendLayout();
        SuspendLayout();
        // 
        // ucAlgoDetail1
        // 
        ucAlgoDetail1.Dock = DockStyle.Right;
        ucAlgoDetail1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        ucAlgoDetail1.Location = new Point(1035, 0);
        ucAlgoDetail1.Name = "ucAlgoDetail1";
        ucAlgoDetail1.Padding = new Padding(1, 0, 0, 0);
        ucAlgoDetail1.ShowCloseButton = false;
        ucAlgoDetail1.ShowPopOutButton = true;
        ucAlgoDetail1.Size = new Size(330, 783);
        ucAlgoDetail1.TabIndex = 0;
        ucAlgoDetail1.Paint += ucAlgoDetail1_Paint;
        // 
        // swTableComponentContainer1
        // 
        tableProperties1.ActionItemBackColor = Color.LightGray;
        tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
        tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
        tableProperties1.ActionItemHeight = 40;
        tableProperties1.ActionItemWidth = 40;
        tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
        tableProperties1.BodyPadding = 5;
        tableProperties1.FilterVisible = true;
        tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
        tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
        tableProperties1.HeaderForeColor = Color.White;
        tableProperties1.HeaderHeight = 45;
        tableProperties1.HeaderText = "Toolbox";
        tableProperties1.SplitterBodyColor = Color.LightGray;
        tableProperties1.SplitterCollapseWidth = 1;
        tableProperties1.SplitterExpandWidth = 5;
        tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
        tableProperties1.SplitterMinSize = 250;
        swTableComponentContainer1.Ats = tableProperties1;
        swTableComponentContainer1.Controls.Add(swAlgosTable1);
        swTableComponentContainer1.Controls.Add(swTableHeader1);
        swTableComponentContainer1.Dock = DockStyle.Fill;
        swTableComponentContainer1.Location = new Point(0, 0);
        swTableComponentContainer1.Name = "swTableComponentContainer1";
        swTableComponentContainer1.Size = new Size(1035, 783);
        swTableComponentContainer1.TabIndex = 1;
        // 
        // swAlgosTable1
        // 
        swAlgosTable1.Location = new Point(245, 211);
        swAlgosTable1.Name = "swAlgosTable1";
        swAlgosTable1.Size = new Size(384, 211);
        swAlgosTable1.TabIndex = 2;
        // 
        // swTableHeader1
        // 
        swTableHeader1.BackColor = Color.FromArgb(37, 86, 95);
        // 
        // swTableHeader1.ContentsPanel
        // 
        swTableHeader1.ContentsPanel.Controls.Add(btnClearCompleted);
        swTableHeader1.ContentsPanel.Controls.Add(btnClearSelected);
        swTableHeader1.ContentsPanel.Controls.Add(btnStopAll);
        swTableHeader1.ContentsPanel.Controls.Add(btnStopSelected);
        swTableHeader1.ContentsPanel.Controls.Add(btnStartAll);
        swTableHeader1.ContentsPanel.Controls.Add(btnStartSelected);
        swTableHeader1.ContentsPanel.Dock = DockStyle.Fill;
        swTableHeader1.ContentsPanel.Enabled = true;
        swTableHeader1.ContentsPanel.Location = new Point(312, 0);
        swTableHeader1.ContentsPanel.Name = "ContentsPanel";
        swTableHeader1.ContentsPanel.Size = new Size(691, 45);
        swTableHeader1.ContentsPanel.TabIndex = 2;
        swTableHeader1.GroupBoxBorderColor = Color.FromArgb(45, 106, 115);
        swTableHeader1.GroupBoxPadding = 5;
        swTableHeader1.Location = new Point(26, 40);
        swTableHeader1.Name = "swTableHeader1";
        swTableHeader1.Size = new Size(1003, 45);
        swTableHeader1.TabIndex = 0;
        // 
        // btnClearCompleted
        // 
        btnClearCompleted.BackColor = Color.FromArgb(27, 64, 69);
        btnClearCompleted.Dock = DockStyle.Left;
        btnClearCompleted.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnClearCompleted.FlatStyle = FlatStyle.Flat;
        btnClearCompleted.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnClearCompleted.FontStyle = FontStyle.Regular;
        btnClearCompleted.Image = Sandwich.Properties.Resources.Broom_White;
        btnClearCompleted.ImageAlign = ContentAlignment.MiddleLeft;
        btnClearCompleted.ImageDisabled = Sandwich.Properties.Resources.Broom_Gray;
        btnClearCompleted.Location = new Point(528, 0);
        btnClearCompleted.Margin = new Padding(4, 3, 4, 3);
        btnClearCompleted.Name = "btnClearCompleted";
        btnClearCompleted.Padding = new Padding(10, 0, 0, 0);
        btnClearCompleted.ShowBorder = false;
        btnClearCompleted.Size = new Size(132, 45);
        btnClearCompleted.Style = ThemeStyleOption.StyleOptionTwo;
        btnClearCompleted.TabIndex = 19;
        btnClearCompleted.Text = "Clear Completed";
        btnClearCompleted.UseVisualStyleBackColor = false;
        btnClearCompleted.Click += btnClearCompleted_Click;
        // 
        // btnClearSelected
        // 
        btnClearSelected.BackColor = Color.FromArgb(27, 64, 69);
        btnClearSelected.Dock = DockStyle.Left;
        btnClearSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnClearSelected.FlatStyle = FlatStyle.Flat;
        btnClearSelected.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnClearSelected.FontStyle = FontStyle.Regular;
        btnClearSelected.Image = Sandwich.Properties.Resources.Broom_White;
        btnClearSelected.ImageAlign = ContentAlignment.MiddleLeft;
        btnClearSelected.ImageDisabled = Sandwich.Properties.Resources.Broom_Gray;
        btnClearSelected.Location = new Point(412, 0);
        btnClearSelected.Margin = new Padding(4, 3, 4, 3);
        btnClearSelected.Name = "btnClearSelected";
        btnClearSelected.Padding = new Padding(10, 0, 0, 0);
        btnClearSelected.ShowBorder = false;
        btnClearSelected.Size = new Size(116, 45);
        btnClearSelected.Style = ThemeStyleOption.StyleOptionTwo;
        btnClearSelected.TabIndex = 22;
        btnClearSelected.Text = "Clear Selected";
        btnClearSelected.UseVisualStyleBackColor = false;
        btnClearSelected.Click += btnClearSelected_Click;
        // 
        // btnStopAll
        // 
        btnStopAll.BackColor = Color.FromArgb(27, 64, 69);
        btnStopAll.Dock = DockStyle.Left;
        btnStopAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnStopAll.FlatStyle = FlatStyle.Flat;
        btnStopAll.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnStopAll.FontStyle = FontStyle.Regular;
        btnStopAll.Image = (Image)resources.GetObject("btnStopAll.Image");
        btnStopAll.ImageAlign = ContentAlignment.MiddleLeft;
        btnStopAll.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
        btnStopAll.Location = new Point(325, 0);
        btnStopAll.Margin = new Padding(4, 3, 4, 3);
        btnStopAll.Name = "btnStopAll";
        btnStopAll.Padding = new Padding(10, 0, 10, 0);
        btnStopAll.ShowBorder = false;
        btnStopAll.Size = new Size(87, 45);
        btnStopAll.Style = ThemeStyleOption.StyleOptionTwo;
        btnStopAll.TabIndex = 18;
        btnStopAll.Text = "Stop All";
        btnStopAll.UseVisualStyleBackColor = false;
        btnStopAll.Click += btnStopAll_Click;
        // 
        // btnStopSelected
        // 
        btnStopSelected.BackColor = Color.FromArgb(27, 64, 69);
        btnStopSelected.Dock = DockStyle.Left;
        btnStopSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnStopSelected.FlatStyle = FlatStyle.Flat;
        btnStopSelected.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnStopSelected.FontStyle = FontStyle.Regular;
        btnStopSelected.Image = (Image)resources.GetObject("btnStopSelected.Image");
        btnStopSelected.ImageAlign = ContentAlignment.MiddleLeft;
        btnStopSelected.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
        btnStopSelected.Location = new Point(206, 0);
        btnStopSelected.Margin = new Padding(4, 3, 4, 3);
        btnStopSelected.Name = "btnStopSelected";
        btnStopSelected.Padding = new Padding(10, 0, 10, 0);
        btnStopSelected.ShowBorder = false;
        btnStopSelected.Size = new Size(119, 45);
        btnStopSelected.Style = ThemeStyleOption.StyleOptionTwo;
        btnStopSelected.TabIndex = 17;
        btnStopSelected.Text = "Stop Selected";
        btnStopSelected.UseVisualStyleBackColor = false;
        btnStopSelected.Click += btnStopSelected_Click;
        // 
        // btnStartAll
        // 
        btnStartAll.BackColor = Color.FromArgb(27, 64, 69);
        btnStartAll.Dock = DockStyle.Left;
        btnStartAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnStartAll.FlatStyle = FlatStyle.Flat;
        btnStartAll.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnStartAll.FontStyle = FontStyle.Regular;
        btnStartAll.Image = (Image)resources.GetObject("btnStartAll.Image");
        btnStartAll.ImageAlign = ContentAlignment.MiddleLeft;
        btnStartAll.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
        btnStartAll.Location = new Point(119, 0);
        btnStartAll.Margin = new Padding(4, 3, 4, 3);
        btnStartAll.Name = "btnStartAll";
        btnStartAll.Padding = new Padding(10, 0, 10, 0);
        btnStartAll.ShowBorder = false;
        btnStartAll.Size = new Size(87, 45);
        btnStartAll.Style = ThemeStyleOption.StyleOptionTwo;
        btnStartAll.TabIndex = 21;
        btnStartAll.Text = "Start All";
        btnStartAll.UseVisualStyleBackColor = false;
        btnStartAll.Click += btnStartAll_Click;
        // 
        // btnStartSelected
        // 
        btnStartSelected.BackColor = Color.FromArgb(27, 64, 69);
        btnStartSelected.Dock = DockStyle.Left;
        btnStartSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
        btnStartSelected.FlatStyle = FlatStyle.Flat;
        btnStartSelected.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnStartSelected.FontStyle = FontStyle.Regular;
        btnStartSelected.Image = (Image)resources.GetObject("btnStartSelected.Image");
        btnStartSelected.ImageAlign = ContentAlignment.MiddleLeft;
        btnStartSelected.ImageDisabled = Sandwich.Properties.Resources.Cancel_Gray;
        btnStartSelected.Location = new Point(0, 0);
        btnStartSelected.Margin = new Padding(4, 3, 4, 3);
        btnStartSelected.Name = "btnStartSelected";
        btnStartSelected.Padding = new Padding(10, 0, 10, 0);
        btnStartSelected.ShowBorder = false;
        btnStartSelected.Size = new Size(119, 45);
        btnStartSelected.Style = ThemeStyleOption.StyleOptionTwo;
        btnStartSelected.TabIndex = 20;
        btnStartSelected.Text = "Start Selected";
        btnStartSelected.UseVisualStyleBackColor = false;
        btnStartSelected.Click += btnStartSelected_Click;
        // 
        // frmSWAlgoDetailGrid
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(1365, 783);
        Controls.Add(swTableComponentContainer1);
        Controls.Add(ucAlgoDetail1);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        Icon = (Icon)resources.GetObject("$this.Icon");
        Name = "frmSWAlgosDetailGrid";
        Text = "Algos Detail Grid";
        Load += frmOrdersTable_Load;
        swTableComponentContainer1.ResumeLayout(false);
        swTableHeader1.ContentsPanel.ResumeLayout(false);
        swTableHeader1.ResumeLayout(false);
        swTableHeader1.PerformLayout();
        ResumeLayout(false);
    }
}
