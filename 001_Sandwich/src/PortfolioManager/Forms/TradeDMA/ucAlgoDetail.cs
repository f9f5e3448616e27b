/*
 * Shows the details of one selected execution algo: a title with a coloured status dot, a visual
 * summary, and four collapsible two-column tables for parameters, execution update, orders and
 * progress. SelectNewAlgo and SelectNewAlgoCache switch the shown algo and rebuild the tables
 * through SetUpTablePanel, which records each value label in _details under its row name. After
 * that, the one-second timer calls UpdateAlgo for session algos, and it only rewrites the text of
 * those recorded labels. Historic algos get an explanatory message instead of tables, and Clear
 * empties everything. The theme is reapplied whenever ThemeColors raises ThemeChanged.
 */
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using Sandwich.ServiceProviders;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public partial class ucAlgoDetail : UserControl
    {
        /// <summary>
        /// Maps a row name to its value label from the most recent table builds. Entries are only
        /// added or overwritten in SetUpTablePanel, and no method here removes them, so names from
        /// earlier algos stay in the map.
        /// </summary>
        private Dictionary<string, Label> _details = [];
        /// <summary>
        /// The algo currently shown, or null when nothing is selected; its Guid decides whether a
        /// new selection or an update applies.
        /// </summary>
        private IExecutionAlgo? _algo;
        private bool _showCloseButton = true;
        private bool _showPopOutButton = true;

        /// <summary>
        /// Hidden from the property grid and left out of designer serialization; the value is
        /// assigned by SetTheme at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }
        /// <summary>
        /// Setting this shows or hides btnClose at once, and the stored flag is what the getter
        /// returns.
        /// </summary>
        public bool ShowCloseButton
        {
            get { return _showCloseButton; }
            set
            {
                _showCloseButton = value;
                btnClose.Visible = _showCloseButton;
            }
        }
        public bool ShowPopOutButton
        {
            get { return _showPopOutButton; }
            set
            {
                _showPopOutButton = value;
                btnPopOut.Visible = _showPopOutButton;
            }
        }

        public ucAlgoDetail()
        {
            InitializeComponent();
            DoubleBuffered = true;
            // The timer runs from construction, but timerDuration_Tick does nothing until a
            // session algo is selected.
            timerDuration.Enabled = true;
            timerDuration.Start();

            // Each section header button carries the AlgoDetailDisplayType of the table it
            // collapses.
            btnExecutionUpdate.Tag = AlgoDetailDisplayType.ExecutionUpdate;
            btnParameters.Tag = AlgoDetailDisplayType.Parameters;
            btnOrders.Tag = AlgoDetailDisplayType.Orders;
            btnProgress.Tag = AlgoDetailDisplayType.Progress;

            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        /// <summary>
        /// Recolours the title bar, the stop button and every label already inside the four tables;
        /// labels created later get their colours in SetUpTablePanel.
        /// </summary>
        private void SetTheme()
        {
            BackColor = ThemeColors.DGV_BackColor;
            btnStopAlgo.FlatAppearance.BorderColor = ThemeColors.HP_BackColor;
            btnStopAlgo.ForeColor = ThemeColors.LBL_ErrorText;
            lblTitle.ForeColor = ThemeColors.HP_ForeColor;
            pnlTitle.BackColor = ThemeColors.HP_BackColor;

            SetTablePanelColors(tpnlParameters, tpnlParameters.Controls);
            SetTablePanelColors(tpnlExecutionUpdate, tpnlExecutionUpdate.Controls);
            SetTablePanelColors(tpnlOrders, tpnlOrders.Controls);
            SetTablePanelColors(tpnlProgress, tpnlProgress.Controls);
        }
        /// <summary>
        /// Recurses into child containers, so labels nested inside a table cell are reached too,
        /// but their cell position is always asked of the top-level table. Every label found, in
        /// either column, is set to LBL_DMAPlainText.
        /// </summary>
        private void SetTablePanelColors(TableLayoutPanel tpnl, Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control.Controls.Count > 0)
                {
                    SetTablePanelColors(tpnl, control.Controls);
                }
                TableLayoutPanelCellPosition rowCol = tpnl.GetCellPosition(control);

                if (control is Label lbl)
                {
                    lbl.ForeColor = rowCol.Column == 0 ? ThemeColors.LBL_DMAPlainText : ThemeColors.LBL_DMAPlainText;
                }
            }
        }
        /// <summary>
        /// Exceptions are logged here rather than allowed to escape from the ThemeChanged event.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        /// <summary>
        /// A null algo clears the view but leaves Visible unchanged. Visible is set before the Guid
        /// check, so re-selecting the algo already shown makes a hidden panel appear again without
        /// rebuilding the tables.
        /// </summary>
        public void SelectNewAlgo(IExecutionAlgo? algo)
        {
            if (algo == null)
            {
                Clear();
                return;
            }
            Visible = true;

            if (_algo != null && _algo.Guid == algo.Guid)
                return;

            _algo = algo;

            this.SetRedrawOff();

            lblTitle.Text = algo.ExecutionAlgoName.ToString();
            // The width is the measured text width plus the left padding that holds the status
            // dot, plus 5. For example, a name measuring 120 px with the designer padding of 30
            // gives 120 + 30 + 5 = 155.
            lblTitle.Width = TextRenderer.MeasureText(lblTitle.Text, lblTitle.Font).Width + lblTitle.Padding.Left + 5;
            lblTitle.Invalidate();

            ucAlgoDetailVisual1.SelectNewAlgo(algo);

            // IHistoricAlgo is tested first, so an algo implementing both interfaces takes the
            // historical view. An algo matching neither keeps the rows of the previous tables.
            if (algo is IHistoricAlgo historicalAlgo)
            {
                SetUpHistoricalView(historicalAlgo);
            }
            else if (algo is ISessionAlgo liveAlgo)
            {
                SetUpLiveAlgoView(liveAlgo);
            }

            this.SetRedrawOn();
            this.ForceRedraw();
        }
        /// <summary>
        /// Follows the same flow as SelectNewAlgo, but a null algo is ignored instead of clearing
        /// the view, and only IHistoricAlgo algos get their tables rebuilt.
        /// </summary>
        public void SelectNewAlgoCache(IExecutionAlgo? algo)
        {
            if (algo == null)
            {
                return;
            }
            Visible = true;

            if (_algo != null && _algo.Guid == algo.Guid)
                return;

            _algo = algo;

            this.SetRedrawOff();

            lblTitle.Text = algo.ExecutionAlgoName.ToString();
            lblTitle.Width = TextRenderer.MeasureText(lblTitle.Text, lblTitle.Font).Width + lblTitle.Padding.Left + 5;
            lblTitle.Invalidate();

            ucAlgoDetailVisual1.SelectNewAlgo(algo);

            if (algo is IHistoricAlgo historicalAlgo)
            {
                SetUpCachedAlgoView(historicalAlgo);
            }

            this.SetRedrawOn();
            this.ForceRedraw();

        }

        /// <summary>
        /// Returns without change when nothing is selected, the Guids differ, or the algo is not a
        /// session algo. It builds the execution, order and progress lists on the thread pool, then
        /// writes them into existing labels; parameters are not refreshed. Rows are never added or
        /// removed here, so only names already in _details change.
        /// </summary>
        public async void UpdateAlgo(IExecutionAlgo? algo)
        {
            if (_algo == null)
                return;
            if (_algo.Guid != algo!.Guid)
                return;
            if (algo is not ISessionAlgo liveAlgo)
                return;

            lblTitle.Invalidate();
            // The stop button is shown and enabled only while the algo's State is Started.
            btnStopAlgo.Visible = btnStopAlgo.Enabled = liveAlgo.State == AlgorithmState.Started;
            ucAlgoDetailVisual1.UpdateAlgo(liveAlgo);
            List<AlgoDetailDisplayPair> pairs = [];
            try
            {
                await Task.Run(() =>
                {
                    pairs = AlgoUIHelper.CreateExecutionUpdateDisplayList(liveAlgo);
                    pairs.AddRange(AlgoUIHelper.CreateGroupedOrders(liveAlgo));
                    pairs.AddRange(AlgoUIHelper.CreateProgressUpdate(liveAlgo));
                });
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateAlgo));
                return;
            }

            // When this is called from the UI thread, as timerDuration_Tick does, execution
            // resumes after the await on that thread, so the labels are updated on the UI thread.
            foreach (AlgoDetailDisplayPair pair in pairs)
            {
                UpdateValue(pair);
            }
        }
        /// <summary>
        /// Builds all four tables from the live algo's current state.
        /// </summary>
        private void SetUpLiveAlgoView(ISessionAlgo liveAlgo)
        {
            pnlLiveAlgo.Visible = true;
            lblHistoricalAlgo.Visible = false;

            btnStopAlgo.Visible = btnStopAlgo.Enabled = liveAlgo.State == AlgorithmState.Started;

            SetUpTablePanel(AlgoDetailDisplayType.Parameters, AlgoUIHelper.CreateParametersDisplayList(liveAlgo));
            SetUpTablePanel(AlgoDetailDisplayType.ExecutionUpdate, AlgoUIHelper.CreateExecutionUpdateDisplayList(liveAlgo));
            SetUpTablePanel(AlgoDetailDisplayType.Orders, AlgoUIHelper.CreateGroupedOrders(liveAlgo));
            SetUpTablePanel(AlgoDetailDisplayType.Progress, AlgoUIHelper.CreateProgressUpdate(liveAlgo));
        }

        /// <summary>
        /// Hides the tables and the stop button and shows the message explaining that the algo
        /// stopped when the application closed.
        /// </summary>
        private void SetUpHistoricalView(IHistoricAlgo? historicalAlgo)
        {
            pnlLiveAlgo.Visible = false;
            lblHistoricalAlgo.Visible = true;
            btnStopAlgo.Visible = false;

        }
        /// <summary>
        /// Shows the tables without a stop button. Only HistoricAlgoBase instances get rows, and
        /// the Progress table is not touched here.
        /// </summary>
        private void SetUpCachedAlgoView(IHistoricAlgo? historicalAlgo)
        {
            pnlLiveAlgo.Visible = true;
            lblHistoricalAlgo.Visible = false;

            btnStopAlgo.Visible = false;
            if (historicalAlgo is not HistoricAlgoBase cached)
                return;
            SetUpTablePanel(AlgoDetailDisplayType.Parameters, AlgoUIHelper.CreateParametersDisplayList(cached));
            SetUpTablePanel(AlgoDetailDisplayType.ExecutionUpdate, AlgoUIHelper.CreateExecutionUpdateDisplayList(cached));
            SetUpTablePanel(AlgoDetailDisplayType.Orders, AlgoUIHelper.CreateGroupedOrders(cached));

        }

        /// <summary>
        /// Disposes the old labels, resets the rows, then adds one absolute 20 px row per pair,
        /// with the name in column 0 and the value in column 1. For example, three pairs give
        /// RowCount 3 and 60 px of rows under the 10 px top padding. An empty info list leaves the
        /// panel with no rows.
        /// </summary>
        private void SetUpTablePanel(AlgoDetailDisplayType type, List<AlgoDetailDisplayPair> info)
        {
            TableLayoutPanel? panel = GetTablePanel(type);
            if (panel == null)
                return;
            // The controls are copied to an array first because Clear empties the collection
            // before they are disposed.
            Control[] oldControls = panel.Controls.Cast<Control>().ToArray();
            panel.Controls.Clear();
            foreach (Control oldControl in oldControls)
            {
                Font oldFont = oldControl.Font;
                // Each label gets its own Font in this method, so a font that differs from the
                // panel's is disposed with its label. A control returning the panel's own font
                // object is skipped, so that font stays alive.
                bool ownFont = !ReferenceEquals(oldFont, panel.Font);
                oldControl.Dispose();
                if (ownFont)
                    oldFont.Dispose();
            }
            panel.RowStyles.Clear();
            panel.RowCount = 0;

            for (int i = 0; i < info.Count; i++)
            {
                AlgoDetailDisplayPair kvp = info[i];
                panel.RowCount += 1;
                panel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20f));

                Label lbl = new()
                {
                    Text = kvp.Name,
                    ForeColor = ThemeColors.LBL_DMAPlainText,
                    Font = new Font("Segoe UI", 9F),
                    Dock = DockStyle.Fill
                };
                Label v = new()
                {
                    Text = kvp.Value,
                    ForeColor = kvp.ValueLabelColor,
                    Font = new Font("Segoe UI Semibold", 9F),
                    Dock = DockStyle.Fill
                };

                // A pair with an empty name gets no name label and no _details entry, so its value
                // cannot be updated later. A pair with an empty value is still recorded if named,
                // even though its label is not placed in the panel.
                if (!string.IsNullOrEmpty(kvp.Name))
                {
                    panel.Controls.Add(lbl, 0, i);
                    // With duplicate names, both rows are shown, but the later row's label
                    // replaces the earlier one in _details, so updates reach only the last row.
                    if (!_details.ContainsKey(kvp.Name))
                    {
                        _details.Add(kvp.Name, v);
                    }
                    else
                    {
                        _details[kvp.Name] = v;
                    }
                }

                if (!string.IsNullOrEmpty(kvp.Value))
                {
                    panel.Controls.Add(v, 1, i);
                }
            }
        }

        /// <summary>
        /// Unknown names are ignored. Text is assigned and the label refreshed only when the value
        /// differs, so unchanged values cause no repaint on each tick.
        /// </summary>
        private void UpdateValue(AlgoDetailDisplayPair pair)
        {
            if (!_details.ContainsKey(pair.Name))
                return;

            Label? label = _details[pair.Name];
            if (label == null)
                return;
            if (label.Text != pair.Value)
            {
                label.Text = pair.Value;
                label.Refresh();
            }
        }
        /// <summary>
        /// An unknown type returns null, which makes SetUpTablePanel do nothing.
        /// </summary>
        private TableLayoutPanel? GetTablePanel(AlgoDetailDisplayType type)
        {
            switch (type)
            {
                case AlgoDetailDisplayType.Parameters: return tpnlParameters;
                case AlgoDetailDisplayType.ExecutionUpdate: return tpnlExecutionUpdate;
                case AlgoDetailDisplayType.Orders: return tpnlOrders;
                case AlgoDetailDisplayType.Progress: return tpnlProgress;
                default: return null;
            }
        }

        /// <summary>
        /// Resolves an account key before opening the pop-out. A live algo takes it from its
        /// parameters; a historic algo needs a loaded account whose UniqueId matches
        /// ApiKeyUniqueId, or the user is shown a message and nothing opens. SingleOrDefault throws
        /// if two loaded accounts share that id, and the catch logs it.
        /// </summary>
        private void btnPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                if (_algo == null)
                    return;

                string? key = null;
                if (_algo is ISessionAlgo liveAlgo)
                {
                    key = liveAlgo.ParamsBase.Account.Key.UniqueId;
                }
                else if (_algo is IHistoricAlgo historicAlgo)
                {
                    SandwichManager_Account? account = SandwichManager.Instance.GetAccounts().SingleOrDefault(x => x.Key.UniqueId == _algo.ApiKeyUniqueId);
                    if (account == null)
                    {
                        swMessageBox.Show($"This algo was started with account {historicAlgo.AccountName} which is not loaded.{Environment.NewLine}Please load the account before opening the algo details to see any open orders.");
                        return;
                    }
                    key = account!.Key.UniqueId;
                }

                if (key == null)
                    return;

                // The child form is keyed by the algo's Guid and receives the algo as its only
                // argument.
                ChildFormManager.Instance.ShowChildForm(_algo.Guid, typeof(frmSWAlgoDetail), [_algo]);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnPopOut_Click));
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Only hides the control; _algo is kept, so timer updates continue while it is
                // hidden.
                Visible = false;
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnClose_Click));
            }
        }
        private void btnStopAlgo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_algo == null)
                    return;
                if (_algo is not ISessionAlgo liveAlgo)
                    return;

                // The button is disabled before Stop is called; UpdateAlgo enables it again on the
                // next tick if State is still Started.
                btnStopAlgo.Enabled = false;
                liveAlgo.Stop(AlgorithmStopReason.UserNormal);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnStopAlgo_Click));
            }
        }
        /// <summary>
        /// Paints a 12 px dot centred in the label's left padding, coloured by algo state. With
        /// padding 30, height 44 and Left and Top at 0, the dot sits at x = (30 − 12) / 2 = 9 and y
        /// = (44 − 12) / 2 = 16. Historic algos are red, and an algo of neither kind stays black.
        /// </summary>
        private void lblTitle_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                    return;
                if (_algo == null)
                    return;

                Graphics g = e.Graphics;
                int size = 12;
                Rectangle rectAlgoStatus = new(
                    lbl.Left + (lbl.Padding.Left - size) / 2,
                    lbl.Top + (lbl.Height - size) / 2,
                    size,
                    size
                );

                g.SmoothingMode = SmoothingMode.HighQuality;
                Color color = Color.Black;

                if (_algo is ISessionAlgo liveAlgo)
                {
                    switch (liveAlgo.State)
                    {
                        case AlgorithmState.Registered:
                            color = ThemeColors.LoadingBlue; break;
                        case AlgorithmState.Started:
                            color = ThemeColors.OnlineGreen; break;
                        case AlgorithmState.Stopped:
                            color = Color.Gainsboro; break;
                        case AlgorithmState.Finished:
                            color = ThemeColors.Gainsboro; break;
                        case AlgorithmState.Error:
                            color = Color.Red; break;
                        default:
                            color = Color.Magenta;
                            break;
                    }
                }
                else if (_algo is IHistoricAlgo)
                {
                    color = Color.Red;
                }

                g.FillEllipse(new SolidBrush(color), rectAlgoStatus);
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(lblTitle_Paint));
            }
        }
        private void pnlTitle_Paint(object sender, PaintEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(pnlTitle_Paint));
            }
        }
        /// <summary>
        /// Runs every 1000 ms. UpdateAlgo is async void, so this catch sees only exceptions thrown
        /// before its first await.
        /// </summary>
        private void timerDuration_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_algo is ISessionAlgo liveAlgo)
                {
                    UpdateAlgo(liveAlgo);
                }
            }
            catch (Exception ex)
            {
                _ = WinFormsServiceProvider.Logger.Error_UI(ex, nameof(timerDuration_Tick));
            }
        }

        /// <summary>
        /// Resets _algo so that the timer and UpdateAlgo stop acting, and empties all four tables.
        /// Visibility and the _details entries are left as they are.
        /// </summary>
        internal void Clear()
        {
            _algo = null;

            this.SetRedrawOff();

            btnStopAlgo.Visible = false;
            lblTitle.Text = "-";
            lblTitle.Width = TextRenderer.MeasureText(lblTitle.Text, lblTitle.Font).Width + lblTitle.Padding.Left + 5;
            lblTitle.Invalidate();

            ucAlgoDetailVisual1.Clear();

            SetUpTablePanel(AlgoDetailDisplayType.Parameters, []);
            SetUpTablePanel(AlgoDetailDisplayType.ExecutionUpdate, []);
            SetUpTablePanel(AlgoDetailDisplayType.Orders, []);
            SetUpTablePanel(AlgoDetailDisplayType.Progress, []);

            this.SetRedrawOn();
            this.ForceRedraw();
        }

    }
}
