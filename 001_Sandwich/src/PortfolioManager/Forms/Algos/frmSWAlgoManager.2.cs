/*
 * Shows a summary list of algos on the left and a detail insight panel for the selected algo on
 * the right. Selection changes from the summary control pass through a buffer from BufferManager
 * into SelectNewInsight, which shows a cached insight control for that algo or builds one, falling
 * back to ucBlankInsight for an empty or unknown algo. A 500 ms timer trims the cache: it drops
 * insights of cleared algos while the summary is not showing cleared algos, and evicts the least
 * recently touched insight once it has been idle for 60 seconds. Closing the form releases the
 * buffer, the timer and the theme subscription.
 */
using Sandwich.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms.Algos;

public partial class frmSWAlgoManager : DockContent, IIconProvider
{
    #region Members
    
    /// <summary>
    /// Only this buffer calls SelectNewInsight; the selection handler enqueues into it instead of
    /// calling it directly.
    /// </summary>
    readonly SWBuffer<AlgoSummaryEventArgs> _changeAlgosBuffer;
    /// <summary>
    /// One insight control per algo Guid, each parented to pnlInsight; an entry is disposed
    /// whenever it is removed.
    /// </summary>
    Dictionary<Guid, ucAlgoInsights> _cachedAlgoInsights = new Dictionary<Guid, ucAlgoInsights>();
    /// <summary>
    /// Guid of the insight most recently requested; Guid.Empty means the blank insight is in front.
    /// </summary>
    Guid _lastId = Guid.Empty;
    System.Windows.Forms.Timer _timerDetailCacheChecker = new ();
    
    #endregion
    
    #region Constructor
    
    public frmSWAlgoManager()
    {
        InitializeComponent();
        
        _changeAlgosBuffer = BufferManager.Instance.CreateLastItemBuffer<AlgoSummaryEventArgs>(SelectNewInsight, 150,
            "AlgoManagerSelectInsightBuffer");

        _timerDetailCacheChecker = new System.Windows.Forms.Timer();
        _timerDetailCacheChecker.Interval = 500;
        _timerDetailCacheChecker.Tick += timer1_Tick;
        _timerDetailCacheChecker.Start();

        Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

        SetColors();
    }

    #endregion

    #region Behaviours
    
    public Icon GetTabIcon()
        => Sandwich.Properties.Resources.AlgoMetric_Black.IconFromImage(); 

    /// <summary>
    /// Starts the blank insight with no algo so the right pane has content before any selection.
    /// </summary>
    async void frmSWAlgoManager2_Load(object sender, EventArgs e)
    {
        try { await ucBlankInsight.SelectAlgo(null); } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }
    
    void SetColors()
    {
        BackColor = Theming.ThemeColors.AlgoMetrics_BackColor;
        splitter1.BackColor = Theming.ThemeColors.AlgoMetrics_BackColor;
    }
    
    #endregion

    #region Event Handlers

    void ThemeColors_ThemeChanged(object sender, EventArgs e)
    {
        try { SetColors(); } catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }

    async Task SelectNewInsight(AlgoSummaryEventArgs e)
    {
        // Calls this method again on the UI thread and logs any error there, because the body
        // touches controls.
        if (InvokeRequired)
        {
            Invoke(new Action(async () =>
            {
                try { await SelectNewInsight(e); }
                catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
            }));
            return;
        }
        
        ucBusy? busyControl = null;
        try
        {
            IExecutionAlgo? algo = null;

            if (e.AlgoGuid == Guid.Empty)
            {
                ucBlankInsight.BringToFront();
                _lastId = Guid.Empty;
                return;
            }

            algo = await SharedDisplayAlgoUIHelper.TryGetAlgoFromAlgoGuid(e.AlgoGuid);
            if (algo == null)
            {
                ucBlankInsight.BringToFront();
                await ucBlankInsight.SelectAlgo(null);
                _lastId = Guid.Empty;
                return;
            }

            // On a cache miss the blank insight goes in front with a busy overlay, which the
            // finally block disposes. Resetting _lastId keeps the duplicate check below from
            // skipping the build.
            if (!_cachedAlgoInsights.ContainsKey(algo.Guid))
            {
                ucBlankInsight.BringToFront();
                _lastId = Guid.Empty;
                busyControl = new ucBusy(pnlInsight);
            }

            if (_lastId == algo.Guid)
                return;
            _lastId = algo.Guid;

            var control = await GetOrCreateInsight(algo);
            if (control == null)
                return;

            // If another selection changed _lastId while the control was being built, this older
            // result is dropped. For example, select A (not cached), then B before A finishes:
            // _lastId is B, so A never comes to the front.
            if (_lastId != control.Id)
                return;

            control.BringToFront();
            control.Show();
            // Only the chosen control stays visible; every other cached control is hidden.
            foreach (var c in _cachedAlgoInsights.Values)
                if (c != control) c.Hide();
        }
        finally
        {
            busyControl?.Dispose();
        }
    }

    async Task<ucAlgoInsights> GetOrCreateInsight(IExecutionAlgo algo)
    {
        // Setting Parent adds the new control to pnlInsight. If the same Guid was added during the
        // await, TryAdd keeps the earlier entry, and that entry is the one returned.
        if (!_cachedAlgoInsights.TryGetValue(algo.Guid, out var insight))
        {
            var detail = new ucAlgoInsights { Parent = pnlInsight, Dock = DockStyle.Fill };

            await detail.SelectAlgo(algo);

            _cachedAlgoInsights.TryAdd(algo.Guid, detail);
        }

        // This stamp is the age the timer uses for eviction.
        _cachedAlgoInsights[algo.Guid].LastTouched = DateTime.Now;
        return _cachedAlgoInsights[algo.Guid];

    }

    /// <summary>
    /// An unknown Guid is a no-op. The entry is removed from the dictionary before the control is
    /// disposed.
    /// </summary>
    void RemoveInsight(Guid algoGuid)
    {
        if (!_cachedAlgoInsights.TryGetValue(algoGuid, out var insight))
            return;

        _cachedAlgoInsights.Remove(algoGuid);
        insight.Dispose();
    }
    
    void timer1_Tick(object sender, EventArgs e)
    {
        try
        {
            var displayAlgos = DOM_Algos.Instance.GetDisplayList().Where(x => x.IsCleared).ToList();

            var expiredAlgos =
                _cachedAlgoInsights.Keys.ToList()
                .Intersect(displayAlgos.Select(x => x.AlgoGuid));
            
            // Insights of cleared algos are kept while the summary is showing cleared algos.
            if (!ucAlgoSummary1.ClearedAlgosSelected)
                foreach (var algoGuid in expiredAlgos)
                    RemoveInsight(algoGuid);

            // Refreshing the displayed insight each tick keeps it from becoming the oldest entry.
            if (_cachedAlgoInsights.TryGetValue(_lastId, out var lastControl))
                lastControl.LastTouched = DateTime.Now;
            
            // A single cached insight is never evicted.
            if (_cachedAlgoInsights.Count <= 1)    //  1 is okay / expected
                return;

            var oldestInsightsGuid = _cachedAlgoInsights
                .OrderBy(x => x.Value.LastTouched)
                .Select(x => x.Key).FirstOrDefault();

            if (!_cachedAlgoInsights.TryGetValue(oldestInsightsGuid, out var oldestInsight))
                return;

            // At most one insight is evicted per tick. Example: entries touched at 10:00:00 and
            // 10:01:05; a tick at 10:01:05 finds the first idle for 65 s and removes it.
            if ((DateTime.Now - oldestInsight.LastTouched).TotalSeconds >= 60 )
                RemoveInsight(oldestInsightsGuid);
        }
        catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }

    async void ucAlgoSummary1_OnSelectionChanged(object sender,
        AlgoSummaryEventArgs e)
    {
        try
        {
            if (_changeAlgosBuffer is not null)
                await _changeAlgosBuffer.Enqueue(e);
        }
        catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }

    void splitter1_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Splitter splitter1)
                return;

            // Paints the top 45 pixels of the splitter in HP_BackColor shifted by -25.
            var topBuffer = new Rectangle(0, 0, splitter1.Width, 45);
            e.Graphics.FillRectangle(new SolidBrush(Theming.ThemeColors
                    .ShiftColor(Theming.ThemeColors.HP_BackColor, -25)),
                topBuffer);
        }
        catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }

    void splitter1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        try
        {
            // Double-click resets the left panel to the splitter's MinSize, which the designer
            // sets to 700.
            panel1.Width = splitter1.MinSize;
        }
        catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }
    #endregion

    internal async Task SelectAlgo(IExecutionAlgo algo)
        => await ucAlgoSummary1.SelectAlgo(algo);

    void frmSWAlgoManager_FormClosed(object sender, FormClosedEventArgs e)
    {
        try
        {
            // Disposes the buffer, stops the timer and unsubscribes from ThemeChanged, so no
            // handler runs on the closed form.
            BufferManager.Instance.DisposeOfBuffer(_changeAlgosBuffer);
            _timerDetailCacheChecker.Stop();
            _timerDetailCacheChecker.Dispose();
            Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        catch (Exception ex) { Loggers.Instance?.LoggerSync?.Error_UI(ex); }
    }
}
