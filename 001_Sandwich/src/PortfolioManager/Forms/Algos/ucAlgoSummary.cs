/*
 * Lists execution algos in a grid whose cells are drawn by hand, with a header that switches
 * between the active list and the cleared list. Display-list updates from DOM_Algos feed
 * UpdateAlgos, and theme changes re-read the cached colors and repaint. GetButtonBounds finds the
 * clickable areas inside State, Button and ColumnOptions cells, and painting, hover tracking and
 * the mouse handlers all use it. A click counts only when both the press and the release land
 * inside those bounds; the row's action then runs, mostly through ProcessClick. Selection changes
 * are raised as OnSelectionChanged with the algo id, and a context menu acts on the single
 * selected row.
 */
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using ConcurrentCollections;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Utilities.Algos;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System.Diagnostics;
using MITEVEX.Engine.Settings;
using MITEVEX.Models;

namespace Sandwich.PortfolioManager.Forms.Algos;

public partial class ucAlgoSummary : UserControl, IAlgoInsight
{
    #region Fields

    private System.ComponentModel.IContainer components;
    private Panel pnlHeader;
    private swRadioButton rbtnClearedAlgos;
    private swRadioButton rbtnAlgoManager;
    private Button button1;
    private Button button2;
    private swButton btnStartAll;
    private swButton btnStopAll;
    private swButton btnClearCompleted;
    private ContextMenuStrip cmsOptions;
    private swToolStripMenuItem miDetail;
    private swToolStripMenuItem miTradeDMA;
    private swToolStripMenuItem miRemove;
    private swToolStripMenuItem miSendAlgoCache;
    private swToolStripMenuItem miGoToAlgoCache;
    private ToolStripSeparator toolStripSeparator1;
    private swToolStripMenuItem miCloneAlgo;
    private swToolStripMenuItem miCloneAlgoRemaining;
    private swToolStripMenuItem miCloneEditFull;
    private swToolStripMenuItem miCloneEditRemaining;
    private ToolStripSeparator toolStripSeparator2;
    private swToolStripMenuItem miMoveToAutomation;
    private DataGridView dgv;

    /// <summary>
    /// Backing list for the active algos; the grid starts bound to it and rbtn_CheckedChanged swaps
    /// between this list and _clearedAlgos.
    /// </summary>
    private readonly System.ComponentModel.BindingList<AlgoDisplaySummary> _algos = new();
    private readonly System.ComponentModel.BindingList<AlgoDisplaySummary> _clearedAlgos = new();
    /// <summary>
    /// The grid is always bound through this source, so switching lists only changes DataSource and
    /// the grid itself is never rebound.
    /// </summary>
    private readonly BindingSource AlgoBindingSource = new();
    private readonly SemaphoreSlim _updateAlgoSemaphor = new(1, 1);
    private readonly List<DataGridViewColumn> _clickableColumns = new();
    /// <summary>
    /// Last algo reported through OnSelectionChanged; compared by reference so the same row is not
    /// reported twice.
    /// </summary>
    private AlgoDisplaySummary? _selectedAlgo;
    /// <summary>
    /// Cell that took a left press inside its button bounds; the release handler only acts when
    /// this is set, and it is cleared after every release.
    /// </summary>
    private DataGridViewCell? _cellDown;
    /// <summary>
    /// Row whose button area is under the mouse, used to repaint the old and new hover cells and to
    /// decide when the pressed look applies.
    /// </summary>
    private DataGridViewRow? _buttonRow;
    /// <summary>
    /// Set while a Clear or Delete press is in progress so that Dgv_SelectionChanged reselects the
    /// stored algo instead of replacing it.
    /// </summary>
    private bool _clearDeleteButtonPressed;
    private Guid _algoToSelectInMultiAlgoMode;
    private bool _singleAlgoOnly;
    private Guid _algoDomBufferId;
    /// <summary>
    /// Once set by button1_Click, Start, Stop, Clear and Remove go to the DOM_Algos simulation
    /// calls instead of the execution algo manager.
    /// </summary>
    private bool _simulation;

    private Font _smallFont = new Font("Segoe UI", 8F);
    private Font _bigFont = new Font("Segoe UI", 10F);
    /// <summary>
    /// Line heights measured once in the constructor; every cell draws a small-font label line
    /// above a big-font value line.
    /// </summary>
    private int _smallFontHeight;
    private int _bigFontHeight;
    /// <summary>
    /// Top offset of the small-font line in every cell; the big-font line starts at this plus
    /// _smallFontHeight.
    /// </summary>
    private int _startHeight = 8;
    private int _cellLeftPadding = 8;
    /// <summary>
    /// Horizontal space kept for an icon when text is drawn with the image flag set.
    /// </summary>
    private int _imageWidth = 22;
    private Color _colorBuy;
    private Color _colorSell;
    private Color _colorSmallFont;
    private Color _colorBigFont;
    private Color _colorFillBackground;
    private Color _colorFilledPercForecolor;
    private Color _colorGridLine;
    private Image _automationRocket = Properties.Resources.Shuttle_White;
    private Image _verticleElipsis = Properties.Resources.VerticleElipsis_White;

    public event EventHandler<AlgoSummaryEventArgs> OnSelectionChanged;
    public event EventHandler OnClearOrRemovedClicked;

    /// <summary>
    /// In single-algo mode, the algo the control shows.
    /// </summary>
    public Guid AlgoGuid { get; set; }

    public bool ShowHeader
    {
        get => pnlHeader.Visible;
        set => pnlHeader.Visible = value;
    }

    public bool SingleAlgoOnly
    {
        get => _singleAlgoOnly;
        set => _singleAlgoOnly = value;
    }

    public bool ClearedAlgosSelected => rbtnClearedAlgos.Checked;

    #endregion

    public ucAlgoSummary()
    {
        InitializeComponent();

        // Height of one line of each font, measured from a single character; GetButtonBounds and
        // the painting helpers use these values for the two text lines.
        _smallFontHeight = TextRenderer.MeasureText("X", _smallFont).Height;
        _bigFontHeight = TextRenderer.MeasureText("X", _bigFont).Height;
        // Clickable columns are matched by DataPropertyName, so renaming a bound property in the
        // designer takes the column out of hit testing and hover handling.
        _clickableColumns.AddRange(dgv.Columns.Cast<DataGridViewColumn>().Where(x => x.DataPropertyName is "State" or "Button" or "ColumnOptions"));
        AlgoBindingSource.DataSource = _algos;
        dgv.DataSource = AlgoBindingSource;
        // Colors are cached in fields before the first paint because the paint handler reads those
        // fields rather than ThemeColors.
        SetColors();

        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        // Each display-list update from DOM_Algos calls Instance_DisplayListUpdated, which
        // rebuilds the rows from a fresh display list.
        _algoDomBufferId = DOM_Algos.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_DisplayListUpdated, "DOM_Algos-ucAlgoSummary");
    }

    private async Task Instance_DisplayListUpdated(MITEVEX.Models.SubscriptionModels.EmptyBufferType arg)
    {
        // The buffer argument carries no data; the current display list is fetched again on every
        // notification.
        await UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
    }

    private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetColors();
            // Invalidate forces every cell to repaint with the newly cached colors.
            dgv.Invalidate();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
        }
    }

    /// <summary>
    /// Applies the theme to the control and header, and copies the colors used in painting into
    /// fields so that each cell paint does not query the theme.
    /// </summary>
    private void SetColors()
    {
        BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);
        // The grid background and default cell background share one color so that the grid area
        // behind the rows matches the cells.
        dgv.BackgroundColor = dgv.DefaultCellStyle.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        dgv.DefaultCellStyle.SelectionBackColor = ThemeColors.AlgoMetrics_BackColor;
        _colorBuy = ThemeColors.TC_BuyColor;
        _colorSell = ThemeColors.TC_SellColor;
        _colorSmallFont = ThemeColors.AlgoMetrics_PlainLabelNameForeColor;
        _colorBigFont = ThemeColors.AlgoMetrics_PlainLabelValueForeColor;
        _colorFillBackground = ThemeColors.AlgoMetrics_BackColor;
        _colorFilledPercForecolor = ThemeColors.AlgoMetrics_PlainLabelValueForeColor;
        _colorGridLine = ThemeColors.AlgoMetrics_BackColor;
    }

    private void rbtn_CheckedChanged(object? sender, EventArgs e)
    {
        try
        {
            // The bulk buttons act on the active list, so they show only with it.
            AlgoBindingSource.DataSource = rbtnClearedAlgos.Checked ? _clearedAlgos : _algos;
            btnStartAll.Visible = btnStopAll.Visible = btnClearCompleted.Visible = !rbtnClearedAlgos.Checked;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtn_CheckedChanged");
        }
    }

    private void button1_Click(object? sender, EventArgs e)
    {
        // The flag is never reset here, so the control stays in simulation mode after this click.
        _simulation = true;
        DOM_Algos.Instance.Sim_Init(10);
    }

    private void button2_Click(object? sender, EventArgs e) => DOM_Algos.Instance.Sim_StartStop();

    /// <summary>
    /// Runs the action a row button stands for on the given algos.
    /// </summary>
    private async Task ProcessClick(AlgoButtonText buttonText, List<DisplayAlgo> algos)
    {
        // Only Start, Stop, Archive and Delete have an action here; CancelOrders and LoadAccount
        // are handled directly in the mouse-up handler, and any other value does nothing.
        switch (buttonText)
        {
            case AlgoButtonText.Start:
                await StartAlgos(algos);
                break;
            case AlgoButtonText.Stop:
                await StopAlgos(algos);
                break;
            case AlgoButtonText.Archive:
                await AcknowledgedCompletedAlgos(algos);
                break;
            case AlgoButtonText.Delete:
                await RemoveAlgos(algos);
                break;
        }
    }

    private async Task StartAlgos(List<DisplayAlgo> algos)
    {
        // In simulation mode the display algos go straight to DOM_Algos and no session algo is
        // touched.
        if (_simulation)
        {
            DOM_Algos.Instance.Sim_StartAlgos(algos);
            return;
        }

        // Only algos that the manager still holds as session algos are started; display entries
        // without a matching session algo are skipped.
        foreach (var algo in GetSessionAlgos(algos))
            await algo.Start();
    }

    private async Task StopAlgos(List<DisplayAlgo> algos)
    {
        if (_simulation)
        {
            DOM_Algos.Instance.Sim_StopAlgos(algos);
            return;
        }

        foreach (var algo in GetSessionAlgos(algos))
            await algo.Stop(AlgorithmStopReason.Manually);
    }

    /// <summary>
    /// Clearing archives the algos, which moves them to the cleared list.
    /// </summary>
    private async Task AcknowledgedCompletedAlgos(List<DisplayAlgo> algos)
    {
        // Entries without an Algo reference are skipped in the live path, while the simulation
        // path receives the whole list.
        if (_simulation)
            DOM_Algos.Instance.Sim_ClearAlgos(algos);
        else
            foreach (var algo in algos.Where(x => x.Algo != null))
                await WinFormsServiceProvider.ExecutionAlgoManager.ArchiveAlgo(algo.Algo!);

        // Raised after either path so listeners can refresh once the list has changed.
        OnClearOrRemovedClicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// An algo is archived before it is removed from the cache.
    /// </summary>
    private async Task RemoveAlgos(List<DisplayAlgo> algos)
    {
        if (_simulation)
            DOM_Algos.Instance.Sim_RemoveAlgos(algos);
        else
            foreach (var algo in algos)
            {
                // Algos already archived or without an Algo reference skip archiving, but the
                // cache removal by guid runs for every entry.
                if (!algo.IsArchived && algo.Algo != null)
                    await WinFormsServiceProvider.ExecutionAlgoManager.ArchiveAlgo(algo.Algo);

                await WinFormsServiceProvider.ExecutionAlgoManager.RemoveArchivedAlgoFromCache(algo.AlgoGuid);
            }

        OnClearOrRemovedClicked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Matches by guid against every session algo in the manager; with n session algos and m
    /// display algos this is n times m comparisons, and the result is in the manager's order.
    /// </summary>
    private static IEnumerable<ISessionAlgo> GetSessionAlgos(List<DisplayAlgo> algos) =>
        WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos().Where(x => algos.Any(y => y.AlgoGuid == x.GetAlgoGuid()));

    #region Code

    #region Clickable Events

    private Rectangle? GetButtonBounds(int rowIndex, int colIndex, Rectangle cellBounds)
    {
        // Returns the clickable rectangle inside a cell, or null for columns that are not
        // clickable; drawing, hover and click testing all use it, so what is drawn and what
        // responds to clicks stay the same area.
        DataGridViewColumn column = dgv.Columns[colIndex];

        if (!_clickableColumns.Contains(column))
        {
            return null;
        }

        Rectangle bounds = cellBounds;


        // The State area fills most of the cell: Inflate(-2, -5) trims 2 pixels from each side and
        // 5 from top and bottom, so a 120x50 cell at (0,0) gives (2,5,116,40).
        if (column.DataPropertyName == "State")
        {
            bounds.Inflate(-2, -5);
            return bounds;
        }

        // Other columns get a box over the two text lines; for a 100x50 cell at (0,0) with line
        // heights 15 and 19 this gives (8,8,84,34), and the final inflate trims it to
        // (8,10,84,30).
        bounds.X += _cellLeftPadding;
        bounds.Width -= _cellLeftPadding * 2;
        bounds.Y += _startHeight;
        bounds.Height = _smallFontHeight + _bigFontHeight;
        bounds.Inflate(0, -2);
        return bounds;
    }

    /// <summary>
    /// Collects every active algo whose button shows the same action, so a Start click on one row
    /// starts all algos currently showing Start; the cleared list is never searched.
    /// </summary>
    private List<DisplayAlgo> GetAlgoByButtonText(AlgoButtonText algoButtonText)
    {
        List<DisplayAlgo> algos = new List<DisplayAlgo>();
        foreach (AlgoDisplaySummary algo in _algos)
        {
            if (algo.Button != algoButtonText)
            {
                continue;
            }

            algos.Add(algo.MainAlgo);
        }

        return algos;
    }

    private void ShowContextMenuForAlgo(ISessionAlgo algo)
    {
        // Remove is enabled or disabled each time the menu opens, so the menu always reflects the
        // algo's current state.
        miRemove.Enabled = CanRemove(algo);

        cmsOptions.Show(Cursor.Position);
    }

    /// <summary>
    /// An algo can be removed if it came from cache, has not started, or is not running and has no
    /// unfilled orders; a running algo, or a stopped one with open orders, cannot.
    /// </summary>
    private bool CanRemove(ISessionAlgo algo)
    {
        if (algo.WasLoadedFromCache())
        {
            return true;
        }

        if (algo.GetAlgoInfo().State == AlgorithmState.Ready)
        {
            return true;
        }

        if (algo.GetAlgoInfo().State != AlgorithmState.Running && algo is ISessionAlgo sessionAlgo && !sessionAlgo.HasUnfilledOrders())
        {
            return true;
        }

        return false;
    }

    private async Task ShowAlgoDetail(DisplayAlgo? algo)
    {
        if (algo == null)
        {
            return;
        }

        // The algo is looked up again by guid from DOM_Algos, so a display entry whose algo is no
        // longer known there opens nothing.
        ISessionAlgo? algoInsightAlgo = (await DOM_Algos.Instance.TryGetAlgoFromGuid(algo.AlgoGuid))?.Algo;
        if (algoInsightAlgo == null)
        {
            return;
        }

        // The child form is keyed by the algo guid, which is also what miRemove_Click uses to find
        // and close it.
        ChildFormManager.Instance.ShowChildForm(algoInsightAlgo.GetAlgoGuid(), typeof(frmAlgoInsights), algoInsightAlgo);
    }

    private string GetActionButtonText(AlgoButtonText buttonText)
    {
        switch (buttonText)
        {
            // The two-word labels use a line break so they fit the narrow button area; they are
            // drawn with a smaller font in Dgv_CellPainting.
            case AlgoButtonText.CancelOrders:
                return "Cancel\r\nOrders";
            case AlgoButtonText.LoadAccount:
                return "Load\r\nAccount";
            case AlgoButtonText.Loading:
                return "Loading...";
            default:
                // Other actions show the enum name, so Start reads "Start".
                return buttonText.ToString();
        }
    }

    /// <summary>
    /// Returns true if able to find and return the cache file paths that correspond to the algorithm
    /// filePaths will have values if successful
    /// </summary>
    private bool GetAlgoCacheAndLogFilePath(AlgoDisplaySummary algo, out List<string> filePaths)
    {
        // Returns the helper's result and its out list unchanged; the caller uses only the first
        // path.
        return WinFormsServiceProvider.ExecutionAlgoHelper.GetAlgoCacheAndLogFilePath(algo.MainAlgo.AlgoGuid, out filePaths);
    }

    #endregion

    #endregion

    #region Events

    private void Dgv_SelectionChanged(object sender, EventArgs e)
    {
        try
        {
            // In single-algo mode the control never reports selection changes; the shown algo
            // comes from AlgoGuid instead.
            if (_singleAlgoOnly)
            {
                return;
            }

            if (dgv.SelectedRows.Count == 1)
            {
                // The reference check keeps repeated SelectionChanged events for the same row from
                // raising the event again.
                if (dgv.SelectedRows[0].DataBoundItem is AlgoDisplaySummary newSelectedAlgo && newSelectedAlgo != _selectedAlgo)
                {
                    if (!_clearDeleteButtonPressed)
                    {
                        _selectedAlgo = newSelectedAlgo;
                        // _selectedAlgo was just assigned a non-null value here, so the event
                        // carries its Id.
                        OnSelectionChanged?.Invoke(this, new AlgoSummaryEventArgs(_selectedAlgo?.Id ?? Guid.Empty));
                        return;
                    }

                    //When clear or delete button is pressed we do a hard refresh that causes rows to be deselected. So store the
                    //selected algo before refreshing, and reselect it after refreshing.
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.DataBoundItem is AlgoDisplaySummary algo && algo == _selectedAlgo)
                        {
                            row.Selected = true;
                        }
                    }

                    return;
                }
            }

            // When nothing is selected the event is raised once with Guid.Empty; later events with
            // no selection do nothing because _selectedAlgo is already null.
            if (dgv.SelectedRows.Count == 0 && _selectedAlgo != null)
            {
                //No algo selected
                _selectedAlgo = null;
                OnSelectionChanged?.Invoke(this, new AlgoSummaryEventArgs(_selectedAlgo?.Id ?? Guid.Empty));
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_SelectionChanged");
        }
    }

    public Task SelectAlgo(ISessionAlgo algo)
    {
        // Selects the row of the algo, or none for null. In single-algo mode the algo is also the
        // one the control shows.
        var guid = algo?.GetAlgoGuid();
        if (_singleAlgoOnly)
        {
            AlgoGuid = guid ?? Guid.Empty;
            // The refresh is started without being awaited, and the method still returns a
            // completed task.
            _ = UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
        }
        foreach (DataGridViewRow row in dgv.Rows)
        {
            // Every row is written, so rows that do not match are deselected; a null algo leaves
            // no row selected.
            row.Selected = guid != null && row.DataBoundItem is AlgoDisplaySummary summary && summary.Id == guid;
        }
        return Task.CompletedTask;
    }

    private async void Dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        // Row index -1 is the header row, which carries no algo.
        if (e.RowIndex == -1)
        {
            return;
        }
        
        //Cancel orders
        if (dgv.Rows[e.RowIndex].DataBoundItem is AlgoDisplaySummary algo)
        {
            // A double-click on a row showing CancelOrders or Stop cancels the algo's open orders,
            // whichever column was clicked.
            if (algo.Button == AlgoButtonText.CancelOrders || algo.Button == AlgoButtonText.Stop)
            {
                await CancelOpenOrdersOnAlgos(new List<DisplayAlgo> { algo.MainAlgo });
            }
        }
    }

    private void Dgv_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // A right press selects the row first, so the context menu in Dgv_CellMouseClick
                // finds exactly one selected row.
                dgv.Rows[e.RowIndex].Selected = true;
            }

            if (!_clickableColumns.Contains(dgv.Columns[e.ColumnIndex]))
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            Point mousePosition = Control.MousePosition;
            // Control.MousePosition is in screen coordinates, so it is converted to grid client
            // coordinates before testing against the cell rectangle.
            Rectangle? bounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false));
            
            if(bounds == null) return;
            if(bounds.Value.Contains(dgv.PointToClient(mousePosition)) == false) return;
            
            _cellDown = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Only the Button column sets the Clear/Delete flag; State and ColumnOptions presses
            // only record _cellDown.
            if(dgv.Columns[e.ColumnIndex].DataPropertyName != "Button") return;
            
            if (dgv.Rows[e.RowIndex].DataBoundItem is AlgoDisplaySummary algo && (algo.Button == AlgoButtonText.Delete || algo.Button == AlgoButtonText.Archive))
            {
                // This flag keeps selection changes during the hard refresh that Clear and Delete
                // trigger from overwriting the stored selection; it is reset in the mouse-up
                // handler, after the click or on a release outside the button.
                _clearDeleteButtonPressed = true;
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellMouseDown");
        }
    }

    private async void Dgv_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            // A release outside the clickable columns cancels any press that was in progress.
            if (!_clickableColumns.Contains(dgv.Columns[e.ColumnIndex]))
            {
                _cellDown = null;
                _clearDeleteButtonPressed = false;
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                // A non-left release clears the pressed cell but leaves the Clear/Delete flag as
                // it was.
                _cellDown = null;
                return;
            }

            Point mousePosition = Control.MousePosition;
            Rectangle? bounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false));
            // The click is dropped if the release is outside the button area or the press did not
            // start inside one, so dragging off a button cancels it.
            if (bounds == null || !bounds.Value.Contains(dgv.PointToClient(mousePosition)) || _cellDown == null)
            {
                _cellDown = null;
                _clearDeleteButtonPressed = false;
                return;
            }

            if (dgv.Columns[e.ColumnIndex].DataPropertyName == "Button")
            {
                if (dgv.Rows[e.RowIndex].DataBoundItem is AlgoDisplaySummary algo)
                {
                    switch (algo.Button)
                    {
                        case AlgoButtonText.CancelOrders:
                        {
                            await CancelOpenOrdersOnAlgos(new List<DisplayAlgo> { algo.MainAlgo });

                            break;
                        }
                        // After loading accounts the summary is rebuilt from its MainAlgo and only
                        // that row is repainted.
                        case AlgoButtonText.LoadAccount:
                        {
                            await SharedDisplayAlgoUIHelper.LoadAccounts(new List<DisplayAlgo> { algo.MainAlgo });
                            algo.UpdateAlgo(algo.MainAlgo);
                            dgv.InvalidateRow(e.RowIndex);
                            break;
                        }
                        default:
                        {
                            // The action applies to every active algo showing the same button
                            // text, not only the clicked row.
                            List<DisplayAlgo> algos = GetAlgoByButtonText(algo.Button);
                            await ProcessClick(algo.Button, algos);
                            break;
                        }
                    }
                }
            }
            
            // A click on the State area opens the algo's detail form.
            if (dgv.Columns[e.ColumnIndex].DataPropertyName == "State")
            {
                if (dgv.Rows[e.RowIndex].DataBoundItem is AlgoDisplaySummary algo)
                {
                    await ShowAlgoDetail(algo.MainAlgo);
                }
            }

            //IMPORTANT: These buttons cause everything to freeze for some reason, so we do not allow for reload / removing them here
            if (dgv.Rows[e.RowIndex].DataBoundItem is AlgoDisplaySummary clickedAlgo && clickedAlgo.Button != AlgoButtonText.Archive && clickedAlgo.Button != AlgoButtonText.Delete)
            {
                await UpdateAlgos(DOM_Algos.Instance.GetDisplayList());
            }

            // These resets happen after a full click; the early returns above for a release outside
            // the button clear both as well.
            _cellDown = null;
            _clearDeleteButtonPressed = false;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellMouseUp");
        }
    }

    /// <summary>
    /// Opens the context menu on right click, only when exactly one row is selected.
    /// </summary>
    private void Dgv_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (dgv.SelectedRows.Count != 1)
            {
                return;
            }

            if (dgv.SelectedRows[0].DataBoundItem is not AlgoDisplaySummary selectedAlgo)
            {
                return;
            }

            // The menu uses the selected row's algo, which Dgv_CellMouseDown selected on the right
            // press.
            ShowContextMenuForAlgo(selectedAlgo.MainAlgo.Algo);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellMouseClick");
        }
    }

    private void Dgv_CellMouseLeave(object? sender, DataGridViewCellEventArgs e)
    {
        try
        {
            // Leaving a cell repaints the whole hover row so that its hover background disappears.
            if (_buttonRow == null)
            {
                return;
            }

            // Index is -1 when the row is no longer in the grid, so there is nothing to repaint.
            if (_buttonRow.Index != -1)
            {
                dgv.InvalidateRow(_buttonRow.Index);
            }

            _buttonRow = null;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellMouseLeave");
        }
    }

    /// <summary>
    /// Tracks which row's button area is under the mouse and invalidates only the cells whose hover
    /// look changes.
    /// </summary>
    private void Dgv_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

#pragma warning disable CS8600

            DataGridView? grid = sender as DataGridView;
#pragma warning restore CS8600

            if (grid == null)
            {
                return;
            }

            if (grid.Rows[e.RowIndex].DataBoundItem is not AlgoDisplaySummary)
            {
                return;
            }

            DataGridViewColumn column = grid.Columns[e.ColumnIndex];

            if (!_clickableColumns.Contains(column))
            {
                return;
            }

            Rectangle? bounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false));

            if (bounds != null)
            {
                if (bounds.Value.Contains(grid.PointToClient(Control.MousePosition)))
                {
                    DataGridViewRow currRow = grid.Rows[e.RowIndex];

                    // The hover row changes only when the mouse enters a different row's button
                    // area, so moving within one area causes no repaint.
                    if (currRow != _buttonRow)
                    {
                        if (_buttonRow != null)
                        {
                            // The previous row's cell in the current column is repainted to remove
                            // its hover background.
                            grid.InvalidateCell(e.ColumnIndex, _buttonRow.Index);
                        }

                        grid.InvalidateCell(e.ColumnIndex, e.RowIndex);
                        _buttonRow = currRow;
                    }
                }
                else
                {
                    // Moving off the button area but staying in the cell clears the hover row and
                    // repaints that cell.
                    if (_buttonRow != null)
                    {
                        grid.InvalidateCell(e.ColumnIndex, _buttonRow.Index);
                        _buttonRow = null;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellMouseMove");
        }
    }

    /// <summary>
    /// Draws every data cell by hand and sets Handled so the grid's default content is not drawn
    /// over it; cells without an AlgoDisplaySummary fall through to default painting.
    /// </summary>
    private void Dgv_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            DataGridView? dgv = sender as DataGridView;
            if (dgv == null)
            {
                return;
            }

            AlgoDisplaySummary? algo = dgv.Rows[e.RowIndex].DataBoundItem as AlgoDisplaySummary;
            if (algo == null)
            {
                return;
            }

            DataGridViewColumn column = dgv.Columns[e.ColumnIndex];

            e.PaintBackground(e.ClipBounds, true);

            // The side color is used for the bar column, the filled quantity and the progress bar.
            Color rectColor = MITEVEX.Utilities.ExchangeUtils.GetBuySellFromOrderSide(algo.BuySell) == BuySell.Buy ? _colorBuy : _colorSell;

            // Draws the small-font label line at the top offset; the image flag moves the text
            // right past the icon, and right alignment is used for the filled amount.
            Action<string, Color, bool, LeftRightAlignment, Rectangle> setTopText = (text, color, hasImage, alignment, bounds) =>
            {
                Rectangle newBounds = bounds;
                if (hasImage)
                {
                    newBounds.X += _imageWidth;
                    newBounds.Width -= _imageWidth;
                }

                newBounds.Y += _startHeight;

                TextFormatFlags flags = TextFormatFlags.Top | TextFormatFlags.NoPadding | TextFormatFlags.WordEllipsis;
                if (alignment == LeftRightAlignment.Right)
                {
                    flags = flags | TextFormatFlags.Right;
                }

                TextRenderer.DrawText(e.Graphics, text, _smallFont, newBounds, color, flags);
            };

            // Draws the big-font value line directly below the label line, at _startHeight plus
            // the small-font height.
            Action<string, Color, bool, Rectangle> setBottomText = (text, color, hasImage, bounds) =>
            {
                Rectangle newBounds = bounds;
                if (hasImage)
                {
                    newBounds.X += _imageWidth;
                    newBounds.Width -= _imageWidth;
                }

                newBounds.Y += _startHeight + _smallFontHeight;

                TextRenderer.DrawText(e.Graphics, text, _bigFont, newBounds, color, TextFormatFlags.Top | TextFormatFlags.NoPadding | TextFormatFlags.WordEllipsis);
            };

            // Paints the hover or pressed background over a clickable area, using the same bounds
            // that click testing uses.
            Action<Rectangle?> setMouseDownHoverBackground = rect =>
            {
                if (rect == null)
                {
                    return;
                }

                // While a press is in progress the pressed look appears only on the pressed row;
                // with no press or no hover row the hover look applies normally.
                bool downClicked = _cellDown is null || _buttonRow is null || _buttonRow.Index == _cellDown.RowIndex;
                if (downClicked == false) return;
                
                if (rect.Value.Contains(dgv.PointToClient(Control.MousePosition)) == false) return;

                // A held left button doubles the shift, so a pressed button looks darker or
                // brighter than a hovered one.
                int changeAmount = Control.MouseButtons == MouseButtons.Left ? 20 : 10;

                Color cellColor = dgv.Rows[e.RowIndex].Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;
                    
                // Light theme shifts by a negative amount, -10 on hover or -20 when pressed; other
                // themes shift by four times, 40 or 80.
                cellColor = ThemeColors.ShiftColor(cellColor, UserSettings.Instance.SelectedTheme == Theme.Light ? changeAmount * -1 : changeAmount * 4);
                e.Graphics.FillRectangle(new SolidBrush(cellColor), rect.Value);
            };

            // Formats with twelve decimals and then strips trailing zeros and a bare dot; in a
            // culture that uses a dot, 1.5 becomes 1.500000000000 and then 1.5, and 2 becomes 2.
            Func<decimal, string> cleanUpDecimalsString = qty =>
            {
                string str = qty.ToString("N12");

                if (str.Contains('.'))
                {
                    while (str.Last() == '0')
                    {
                        str = str.Substring(0, str.Length - 1);
                    }

                    if (str.Last() == '.')
                    {
                        str = str.Substring(0, str.Length - 1);
                    }
                }

                return str;
            };

            Rectangle padBounds = e.CellBounds;
            padBounds.X += _cellLeftPadding;
            padBounds.Width -= _cellLeftPadding;

            // The side-color bar column is matched by header text, not by bound property, and the
            // fill leaves the bottom pixel and 2 pixels at top and bottom uncovered.
            if (column.HeaderText == "Bar")
            {
                Rectangle border = e.CellBounds;
                border.Height -= 1;
                border.Inflate(0, -2);
                e.Graphics.FillRectangle(new SolidBrush(rectColor), border);
            }

            if (column.DataPropertyName == "Symbol")
            {
                // The 16x16 coin icon is centered vertically; the text beside it is moved right by
                // _imageWidth.
                Image? coinImage = ImageUtils.GetCoinImage(algo.BaseCurrency, 16, 16);
                if (coinImage != null)
                {
                    e.Graphics.DrawImage(coinImage, new Point(padBounds.X, padBounds.Y + (padBounds.Height - coinImage.Height) / 2));
                }

                // Algos loaded from cache show the label historical in the warning color instead
                // of their type.
                if (algo.MainAlgo.Algo?.WasLoadedFromCache() == true)
                {
                    setTopText("historical", ThemeColors.WarningOrange, true, LeftRightAlignment.Left, padBounds);
                }
                else
                {
                    setTopText(algo.Type.ToString(), _colorSmallFont, true, LeftRightAlignment.Left, padBounds);
                }

                setBottomText(algo.Symbol, _colorBigFont, true, padBounds);
            }

            if (column.DataPropertyName == "Account")
            {
                Image algoManager = ImageUtils.GetExchangeImage(algo.Exchange);
                e.Graphics.DrawImage(algoManager, new Point(padBounds.X, padBounds.Y + (padBounds.Height - algoManager.Height) / 2));
                setTopText(algo.Exchange.ToString(), _colorSmallFont, true, LeftRightAlignment.Left, padBounds);
                setBottomText(algo.Account, _colorBigFont, true, padBounds);
            }

            if (column.DataPropertyName == "OrderQty")
            {
                setTopText("Order Volume", _colorSmallFont, false, LeftRightAlignment.Left, padBounds);
                setBottomText(cleanUpDecimalsString(algo.OrderQty) + $" {algo.QuantityExchangeUnit}", _colorBigFont, false, padBounds);
            }

            // The filled amount is right-aligned 10 pixels short of the cell edge, and a progress
            // bar sits where the value line would be.
            if (column.DataPropertyName == "FilledQty")
            {
                Rectangle filledBounds = padBounds;
                filledBounds.Width -= 10;

                setTopText("Filled", _colorSmallFont, false, LeftRightAlignment.Left, filledBounds);
                setTopText(cleanUpDecimalsString(algo.FilledQty) ?? "", rectColor, false, LeftRightAlignment.Right, filledBounds);

                Rectangle barBounds = filledBounds;
                barBounds.Y += _startHeight + _smallFontHeight;
                barBounds.Height = _bigFontHeight;
                barBounds.Inflate(0, -1);
                Rectangle textBounds = barBounds;

                e.Graphics.FillRectangle(new SolidBrush(_colorFillBackground), barBounds);

                // A zero order quantity gives 0 percent; for an order of 200 with 50 filled, perc
                // is 0.25, the bar fills a quarter of its width and the label reads 25%.
                decimal perc = algo.OrderQty == 0 ? 0 : algo.FilledQty / algo.OrderQty;
                // The bar is capped at full width, so 250 filled of 200 still draws a full bar.
                barBounds.Width = (int)(Math.Min(1, perc) * barBounds.Width);
                e.Graphics.FillRectangle(new SolidBrush(rectColor), barBounds);

                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPadding | TextFormatFlags.WordEllipsis;
                Font smallFont = new Font("Segoe UI", 8, FontStyle.Bold);
                // Overfill shows the percentage, 125% in that example, in red on white with
                // padding so it stands out from the bar.
                if (perc > 1)
                {
                    TextRenderer.DrawText(e.Graphics, $"  {perc:P0}  ", smallFont, textBounds, Color.Red, Color.White, flags);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, $"{perc:P0}", smallFont, textBounds, _colorFilledPercForecolor, flags);
                }
            }

            if (column.DataPropertyName == "State")
            {
                Color stateColor = Color.Empty;

                string stateText = algo.State.ToString();

                // Cache-loaded algos default to gray; Ready shows Not Started, possible unfilled
                // orders show an orange warning, and a saved Running state shows as Disrupted in
                // red.
                if (algo.MainAlgo.Algo?.WasLoadedFromCache() == true)
                {
                    stateColor = Color.FromArgb(127, 127, 127);

                    if (algo.State == AlgorithmState.Ready)
                    {
                        stateText = "Not Started";
                    }
                    else if (algo.MainAlgo.MayHaveUnfilledOrders)
                    {
                        stateColor = Color.DarkOrange;
                        stateText = "! Open Orders !";
                    }
                    else if (algo.State == AlgorithmState.Running)
                    {
                        stateColor = Color.Red;
                        stateText = "!! Disrupted !!";
                    }
                }
                else
                {
                    // Live algos take their color from the state; any state not listed keeps
                    // Color.Empty.
                    switch (algo.State)
                    {
                        case AlgorithmState.Ready:
                            stateColor = ThemeColors.AlgoMetrics_MarketVWAPForeColor;
                            break;
                        case AlgorithmState.Running:
                            stateColor = ThemeColors.LBL_ActiveLinkColor;
                            break;
                        case AlgorithmState.FinishedRunning:
                        case AlgorithmState.Stopped:
                            stateColor = Color.FromArgb(127, 127, 127);
                            break;
                        case AlgorithmState.Disrupted:
                            stateColor = Color.Red;
                            break;
                        case AlgorithmState.Error:
                            stateColor = Color.Yellow;
                            break;
                    }
                }

                // Automation-created algos get the rocket icon in the State cell, with the same
                // hover background as the clickable area.
                if (algo.CreationSource == MITEVEX.WebService.Models.OrderCreationSource.Automations)
                {
                    Rectangle? stateButtonBounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, e.CellBounds);
                    setMouseDownHoverBackground(stateButtonBounds);

                    e.Graphics.DrawImage(_automationRocket, new Point(padBounds.X, padBounds.Y + (padBounds.Height - _automationRocket.Height) / 2));
                }

                // setTopText reads the _smallFont field, so the field is swapped to a bold copy
                // for the state label and restored right after, keeping other cells in the regular
                // weight.
                Font smallFont = _smallFont;
                _smallFont = new Font(_smallFont, FontStyle.Bold);
                setTopText(stateText, stateColor, true, LeftRightAlignment.Left, padBounds);
                _smallFont = smallFont;

                setBottomText(algo.Name ?? "", _colorBigFont, true, padBounds);
            }

            if (column.DataPropertyName == "Button")
            {
                // The button bounds are not null here because the Button column is one of the
                // clickable columns.
                Rectangle? buttonBounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, e.CellBounds);
                setMouseDownHoverBackground(buttonBounds);
                if (buttonBounds == null)
                {
                    return;
                }

                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
                Dictionary<AlgoButtonText, Color> colors = new()
                {
                    { AlgoButtonText.Stop, Color.Red },
                    { AlgoButtonText.Archive, Color.FromArgb(127, 127, 127) },
                    { AlgoButtonText.Start, ThemeColors.AlgoMetrics_MarketVWAPForeColor },
                    { AlgoButtonText.CancelOrders, Color.DarkOrange },
                    { AlgoButtonText.Delete, Color.FromArgb(127, 127, 127) },
                    { AlgoButtonText.LoadAccount, ThemeColors.LoadingBlue },
                    { AlgoButtonText.Loading, ThemeColors.LoadingBlue },
                };

                // None and any action without a color in the table draw nothing, which leaves an
                // empty button area.
                if (algo.Button != AlgoButtonText.None && colors.TryGetValue(algo.Button, out Color color))
                {
                    string text = GetActionButtonText(algo.Button);
                    // The two-line labels use a smaller font so both lines fit in the button area.
                    Font font = algo.Button == AlgoButtonText.CancelOrders || algo.Button == AlgoButtonText.LoadAccount
                        ? new Font("Segoe UI", 7.5f, FontStyle.Bold)
                        : new Font("Segoe UI", 9, FontStyle.Bold);
                    TextRenderer.DrawText(e.Graphics, text, font, buttonBounds.Value, color, flags);
                }
            }

            if (column.DataPropertyName == "ColumnOptions")
            {
                Rectangle? buttonBounds = GetButtonBounds(e.RowIndex, e.ColumnIndex, e.CellBounds);
                setMouseDownHoverBackground(buttonBounds);

                Image options = _verticleElipsis;
                // The options icon is centered in the whole cell rather than in the button bounds,
                // which only shape the hover background.
                Rectangle imageBounds = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - options.Width) / 2, e.CellBounds.Y + (e.CellBounds.Height - options.Height) / 2, options.Width, options.Height);
                e.Graphics.DrawImage(options, imageBounds);
            }

            // Handled stops the grid's own content painting for this cell; the background was
            // already painted at the start.
            e.Handled = true;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_CellPainting");
        }
    }

    private void Dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
        // Index errors are cancelled here; other data errors are left to the grid's own handling.
        if (e.Exception is IndexOutOfRangeException)
        {
            e.Cancel = true;
        }
    }

    private void Dgv_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
            {
                return;
            }

            if (!(sender is DataGridView))
            {
                return;
            }

            // Draws a one-pixel separator along the bottom of each row in the grid-line color.
            e.Graphics.DrawLine(new Pen(_colorGridLine), e.RowBounds.Left, e.RowBounds.Bottom - 1, e.RowBounds.Right, e.RowBounds.Bottom - 1);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Dgv_RowPostPaint");
        }
    }

    #region Context Menu

    private async void miTradeDMA_Click(object? sender, EventArgs e)
    {
        // Each menu handler acts only when exactly one row is selected, matching the check that
        // opened the menu.
        if (dgv.SelectedRows.Count != 1)
        {
            return;
        }

        if (dgv.SelectedRows[0].DataBoundItem is not AlgoDisplaySummary selectedAlgo)
        {
            return;
        }

        await SharedDisplayAlgoUIHelper.TradeDMA(selectedAlgo.MainAlgo);
    }
    private async void miRemove_Click(object? sender, EventArgs e)
    {
        if (dgv.SelectedRows.Count != 1)
        {
            return;
        }

        DataGridViewRow row = dgv.SelectedRows[0];
        if (row.DataBoundItem is not AlgoDisplaySummary selectedAlgo)
        {
            return;
        }

        // The second button, Cancel, is the default, so pressing Enter does not delete.
        if (MessageBox.Show("Are you sure you wish to delete '" + selectedAlgo.Name + "'?", "Confirm Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
        {
            return;
        }

        // The detail form opened for this algo is closed first, since it is keyed by the same id.
        if (ChildFormManager.Instance.HasChildForm(selectedAlgo.Id))
        {
            ChildFormManager.Instance.CloseChildForm(selectedAlgo.Id);
        }

        await RemoveAlgos(new List<DisplayAlgo> { selectedAlgo.MainAlgo });

        // Refresh repaints the grid right after removal.
        dgv.Refresh();
    }
  
    private async void miDetail_Click(object? sender, EventArgs e)
    {
        if (dgv.SelectedRows.Count != 1)
        {
            return;
        }

        AlgoDisplaySummary? selectedAlgo = dgv.SelectedRows[0].DataBoundItem as AlgoDisplaySummary;
        if (selectedAlgo == null)
        {
            return;
        }

        await ShowAlgoDetail(selectedAlgo.MainAlgo);
    }

    private async void miSendAlgoCache_Click(object sender, EventArgs e)
    {
        try
        {
            if (dgv.SelectedRows.Count != 1)
            {
                return;
            }

            if (dgv.SelectedRows[0].DataBoundItem is not AlgoDisplaySummary selectedAlgo)
            {
                return;
            }

            // A live session algo is used first, otherwise the algo is fetched as historical.
            if (!WinFormsServiceProvider.ExecutionAlgoManager.TryGetSessionAlgo(selectedAlgo.Id, out var algo))
            {
                algo = await WinFormsServiceProvider.ExecutionAlgoManager.GetHistoricalAlgo(selectedAlgo.Id);
            }

            if (algo == null)
            {
                return;
            }

            // The result is reported to the user either way; exceptions are only logged.
            var feedback = await algo.SendAlgoLogs();
            if (feedback.Success)
            {
                swMessageBox.Show("Algo cache sent successfully", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                swMessageBox.Show("Report failed to send: " + feedback.ErrorMessage + ". Please send an email to support@vendor.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "miSendAlgoCache_Click");
        }
    }

    private void miGoToAlgoCache_Click(object sender, EventArgs e)
    {
        try
        {
            if (dgv.SelectedRows.Count != 1)
            {
                return;
            }

            AlgoDisplaySummary? selectedAlgo = dgv.SelectedRows[0].DataBoundItem as AlgoDisplaySummary;
            if (selectedAlgo == null)
            {
                return;
            }

            bool found = GetAlgoCacheAndLogFilePath(selectedAlgo, out List<string> filePaths);
            if (found == false)
            {
                swMessageBox.Show("Could not find algo cache file. Please contact support: support@vendor.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The /select switch opens Explorer with the first cache or log file highlighted; the
            // path is quoted so spaces do not split it.
            string argument = "/select, \"" + filePaths.First() + "\"";
            Process.Start("explorer.exe", argument);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "miGoToAlgoCache_Click");
        }
    }

    private async void miCloneAlgo_Click(object sender, EventArgs e)
    {
        if (dgv.SelectedRows.Count != 1)
        {
            return;
        }

        // The direct cast throws for a bound item of another type, unlike the pattern checks in
        // the other handlers.
        AlgoDisplaySummary? selectedAlgo = (AlgoDisplaySummary?)dgv.SelectedRows[0].DataBoundItem;
        if (selectedAlgo == null)
        {
            return;
        }

        // false clones with the full quantity; the Remaining handler passes true.
        await TryCloneAlgo(selectedAlgo, false);
    }
    private async void miCloneAlgoRemaining_Click(object sender, EventArgs e)
    {
        if (dgv.SelectedRows.Count != 1)
        {
            return;
        }

        AlgoDisplaySummary? selectedAlgo = (AlgoDisplaySummary?)dgv.SelectedRows[0].DataBoundItem;
        if (selectedAlgo == null)
        {
            return;
        }

        await TryCloneAlgo(selectedAlgo, true);
    }

    #endregion
}
#endregion
