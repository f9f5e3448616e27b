/*
 * Pairs an algo summary grid on the left with a panel of per-algo insight controls on the right.
 * Grid selection changes go into a last-item buffer whose handler, SelectNewInsight, looks up the
 * algo, builds or reuses a cached ucAlgoInsights inside pnlInsight, and shows it over the others.
 * A 500 ms timer trims that cache, dropping archived algos and the least recently touched control.
 * A display-list subscription keeps the tab title showing how many algos are running, and the
 * splitter position is saved to and restored from user settings. Closing the form stops the timer
 * and releases the buffer and the subscription.
 */
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Utilities.Buffers;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class frmSWAlgoManager : DockContent, IIconProvider
    {
        /// <summary>
        /// Fed by ucAlgoSummary1_OnSelectionChanged and drained by SelectNewInsight; created in the
        /// constructor and disposed in FormClosed.
        /// </summary>
        SWBuffer<AlgoSummaryEventArgs> _changeAlgosBuffer;
        /// <summary>
        /// Stays null until the constructor subscribes; FormClosed unsubscribes only when it has a
        /// value.
        /// </summary>
        Guid? _domAlgosBufferId = null;
        public frmSWAlgoManager()
        {
            InitializeComponent();
            // Grid selection events are enqueued here rather than handled directly, so
            // SelectNewInsight is always called by this buffer.
            _changeAlgosBuffer = ServiceProviders.WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<AlgoSummaryEventArgs>(
                SelectNewInsight, 150, "AlgoManagerSelectInsight", null);            

            // Its Tick runs timer1_Tick on the UI thread every 500 ms to prune
            // _cachedAlgoInsights.
            _timerDetailCacheChecker = new System.Windows.Forms.Timer();
            _timerDetailCacheChecker.Interval = 500; //it's pretty fast to just reload it.
            _timerDetailCacheChecker.Tick += timer1_Tick;

            _timerDetailCacheChecker.Start();

            _domAlgosBufferId = DOM_Algos.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_DisplayListUpdated, "DOM_Algos-frmSWAlgoManager");
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Applies the current theme once here, because ThemeChanged only reports later
            // changes.
            SetColors();
        }

        private Task Instance_DisplayListUpdated(MITEVEX.Models.SubscriptionModels.EmptyBufferType arg)
        {
            // Counts entries that have an Algo, were not loaded from cache and have not completed.
            // With 3 such entries the title becomes "Algo Manager (3)"; with 0 it is plain "Algo
            // Manager".
            int numAlgosRunning = DOM_Algos.Instance.GetDisplayList().Where(x => x.Algo != null && !x.Algo.WasLoadedFromCache() && !x.Algo.Completed()).Count();
            void action()
            {
                if (numAlgosRunning > 0)
                    this.Text = $"Algo Manager ({numAlgosRunning})";
                else
                    this.Text = "Algo Manager";
            }
            // The count is taken on the calling thread, but the title is set on the UI thread;
            // Invoke waits until it is set.
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
            return Task.CompletedTask;
        }


        public System.Drawing.Icon GetTabIcon()
        {
            return Sandwich.Forms.Utils.IconFromImage(Sandwich.Properties.Resources.AlgoMetric_Black);
        }

        private async void frmSWAlgoManager2_Load(object sender, EventArgs e)
        {
            try
            {
                // Starts the form with the blank insight control showing no algo.
                await ucBlankInsight.SelectAlgo(null);

                // Item2 of the stored tuple is the split position written by
                // splitter1_SplitterMoved; zero or negative values leave the designer position.
                if (Sandwich.Forms.UserSettings.Instance.WinformGridViewSettingsAndSplitterDistance.TryGetValue("ucAlgoSummary", out var value)
                    && value.Item2 > 0)
                    splitter1.SplitPosition = value.Item2;

            }
            catch (Exception ex)
            {
                try
                {
                    // Logging failures are swallowed so the async void handler cannot throw.
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmSWAlgoManager2_Load");
                }
                catch (Exception ex2) { }
            }
        }

        private void SetColors()
        {
            //this is needed to draw the header color theme on algo summary control
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            this.splitter1.BackColor = ThemeColors.AlgoMetrics_BackColor;
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                // Reapplies colors after a theme switch; errors go to the UI log like the other
                // handlers.
                SetColors();
            }
            catch(Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch(Exception ex2) { }
            }
        }
        //This selects an algo when the user selects one in the Grid (ucAlgoSummary1_OnSelectionChanged)
        private async Task SelectNewInsight(AlgoSummaryEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // An async lambda passed as Action returns at its first await, so this call
                // returns before the selection on the UI thread has finished. Its failures are
                // logged here, as nothing awaits it.
                this.Invoke(new Action(async () => {
                    try
                    {
                        await SelectNewInsight(e);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "SelectNewInsight");
                        }
                        catch (Exception) { }
                    }
                }));
                return;
            }

            SupportTools.Utilities.ucBusy? busyControl = null;
            try
            {
                DisplayAlgo? algo = null;
                // Guid.Empty means nothing is selected: the blank control goes on top, and _lastId
                // is reset so choosing the same algo again is not treated as a repeat.
                if (e.AlgoGuid == Guid.Empty)
                {
                    ucBlankInsight.BringToFront();
                    _lastId = Guid.Empty;
                    return;
                }

                algo = await DOM_Algos.Instance.TryGetAlgoFromGuid(e.AlgoGuid);
                if (algo == null)
                {
                    ucBlankInsight.BringToFront();
                    await ucBlankInsight.SelectAlgo(null);
                    _lastId = Guid.Empty;
                    return;
                }

                // For an algo with no cached control yet, a busy overlay covers pnlInsight while
                // it is built; the finally block disposes it on every exit path.
                if (!_cachedAlgoInsights.ContainsKey(algo.AlgoGuid))
                {
                    ucBlankInsight.BringToFront();
                    // Clearing _lastId means the repeat check below cannot return early while this
                    // algo's control is still missing from the cache.
                    _lastId = Guid.Empty;
                    busyControl = new SupportTools.Utilities.ucBusy(pnlInsight, "", true);
                }

                // A repeat selection of the algo already shown or being loaded is ignored.
                if (_lastId == algo.AlgoGuid)
                    return; //already selecting insight

                _lastId = algo.AlgoGuid;
                if (algo.Algo == null)
                    return;

                // This await can yield, and a newer selection may change _lastId before it
                // completes.
                var insight = await GetOrCreateInsight(algo.Algo);
                if (insight == null)
                    return; //algo probably restarted while loading, cancel since another one will be pursuing anyway

                // If _lastId moved to another algo during the await, this result is dropped and
                // the newer selection wins.
                if (_lastId != insight.Id)
                    return; //user selected another algo before loading could ever complete!

                // The blank control is not in the cache, so it is not hidden, but BringToFront
                // puts the chosen insight above it.
                insight.BringToFront();
                insight.Show();
                foreach (var x in _cachedAlgoInsights.Values)
                {
                    if (x != insight)
                        x.Hide();
                }
            }
            finally
            {
                busyControl?.Dispose();
                busyControl = null;

            }

        }

        Guid _lastId = Guid.Empty;
        Dictionary<Guid, ucAlgoInsights> _cachedAlgoInsights = new Dictionary<Guid, ucAlgoInsights>();
        /// <summary>
        /// Keys by GetAlgoInfo().AlgoGuid. A new control is parented into pnlInsight and docked at
        /// once, and cached only after SelectAlgo finishes; TryAdd keeps any entry added during
        /// that await. Every call stamps LastTouched, which timer1_Tick uses to pick what to evict.
        /// </summary>
        private async Task<ucAlgoInsights?> GetOrCreateInsight(MITEVEX.Models.Interfaces.Algos.Execution.ISessionAlgo algo)
        {
            var id = algo.GetAlgoInfo().AlgoGuid;
            if (!_cachedAlgoInsights.TryGetValue(id, out var insight))
            {
                var detail = new ucAlgoInsights
                {
                    Parent = this.pnlInsight,
                    Dock = DockStyle.Fill
                };

                await detail.SelectAlgo(algo);
                _cachedAlgoInsights.TryAdd(id, detail);
            }

            _cachedAlgoInsights[id].LastTouched = DateTime.Now;
            return _cachedAlgoInsights[id];
        }


        /// <summary>
        /// Removes the control from the cache and disposes it; an unknown guid does nothing.
        /// </summary>
        private void RemoveInsight(Guid algoGuid)
        {
            if (!_cachedAlgoInsights.TryGetValue(algoGuid, out var insight))
                return;

            _cachedAlgoInsights.Remove(algoGuid);
            insight.Dispose();
            insight = null;
        }
        private System.Windows.Forms.Timer _timerDetailCacheChecker = new System.Windows.Forms.Timer();


        private async void timer1_Tick(object? sender, EventArgs e)
        {
            try
            {
                var archivedIds = DOM_Algos.Instance.GetDisplayList().Where(x => x.IsArchived).ToList();
                // Cached ids whose algos are archived in the display list.
                var currBigIds = _cachedAlgoInsights.Keys.ToList().Intersect(archivedIds.Select(x => x.AlgoGuid));
                // Archived controls are kept while the grid shows cleared algos, so they can still
                // be viewed.
                if (ucAlgoSummary1.ClearedAlgosSelected == false)
                {
                    foreach (var id in currBigIds)
                        RemoveInsight(id);
                }

                //Raise last touch for last viewed.  This keeps active algos in place when cleared algos are being cleaned up.
                if (_cachedAlgoInsights.TryGetValue(_lastId, out var lastOne))
                    lastOne.LastTouched = DateTime.Now;

                //not worried about memory unless we get tons!
                if (_cachedAlgoInsights.Count <= 1)
                    return;

                // Picks the control with the oldest LastTouched. The current one is refreshed each
                // tick, so it is never the oldest. Example: with A touched 90 s ago and the
                // current B, A is removed since 90 ≥ 60; at 40 s it stays. At most one control is
                // evicted per tick.
                var idMostOld = _cachedAlgoInsights.OrderBy(x => x.Value.LastTouched).FirstOrDefault().Key;
                if (!_cachedAlgoInsights.TryGetValue(idMostOld, out var oldOne))
                    return; //actually not likely to happen for some reason?

                //don't remove a very recent one.
                if ((DateTime.Now - oldOne.LastTouched).TotalSeconds < 60)
                    return;

                RemoveInsight(idMostOld);

            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "timer1_Tick");
                }
                catch (Exception ex2) { }
            }
        }

        private async void ucAlgoSummary1_OnSelectionChanged(object? sender, AlgoSummaryEventArgs e)
        {
            try
            {
                // Guards against a buffer that was never created.
                if (this._changeAlgosBuffer == null)
                    return;
                await this._changeAlgosBuffer.Enqueue(e);
            }
            catch(Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "ucAlgoSummary1_OnSelectionChanged");
                }
                catch(Exception ex2) { }
            }          
        }
        private async void splitter1_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Only a Splitter sender is painted.
                if (!(sender is Splitter splitter))
                    return;

                // Paints the top 45 pixels of the splitter with HP_BackColor shifted by -25 to
                // match the header band.
                e.Graphics.FillRectangle(new System.Drawing.SolidBrush(
                    ThemeColors.ShiftColor(ThemeColors.HP_BackColor, -25)),
                    new System.Drawing.Rectangle(0, 0, splitter.Width, 45));
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "splitter1_Paint");
                }
                catch(Exception ex2) { }
            }
        }

        private async void splitter1_MouseDoubleClick(object? sender, MouseEventArgs e)
        {
            try
            {
                // A double click resets the left panel to the splitter's MinSize (700), undoing
                // any resize.
                panel1.Width = splitter1.MinSize;
            }
            catch(Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "splitter1_MouseDoubleClick");
                }
                catch(Exception ex2) { }
            }
        }

        /// <summary>
        /// Forwards to the summary grid; the insight panel changes only when the grid raises
        /// OnSelectionChanged.
        /// </summary>
        internal async Task SelectAlgo(MITEVEX.Models.Interfaces.Algos.Execution.ISessionAlgo? algo)
        {
            await ucAlgoSummary1.SelectAlgo(algo);
        }

        private async void frmSWAlgoManager_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Stops cache pruning before the controls it touches go away with the form.
                _timerDetailCacheChecker.Stop();
                _timerDetailCacheChecker.Dispose();
                if (_domAlgosBufferId.HasValue)
                {
                    DOM_Algos.Instance.UnSubscribeToAutomationReadyStateChanged(_domAlgosBufferId.Value);
                }
                // Releases the selection buffer created in the constructor.
                ServiceProviders.WinFormsServiceProvider.BufferManager.DisposeOfBuffer(this._changeAlgosBuffer);
            }
            catch(Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, "frmSWAlgoManager_FormClosed");
                }
                catch(Exception ex2) { }
            }
        }

        private void splitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Each entry is a tuple of grid settings (Item1) and split position (Item2).
            var winformGridViewSettingsAndSplitterDistance = Sandwich.Forms.UserSettings.Instance.WinformGridViewSettingsAndSplitterDistance;
            // An existing entry keeps its grid settings and only updates the position; a new entry
            // starts with an empty settings dictionary.
            if (winformGridViewSettingsAndSplitterDistance.ContainsKey("ucAlgoSummary"))
                winformGridViewSettingsAndSplitterDistance["ucAlgoSummary"] = (winformGridViewSettingsAndSplitterDistance["ucAlgoSummary"].Item1, splitter1.SplitPosition);
            else
                winformGridViewSettingsAndSplitterDistance["ucAlgoSummary"] = (new Dictionary<string, int>(), splitter1.SplitPosition);
            // Settings are saved on every splitter move.
            Sandwich.Forms.UserSettings.Instance.Save();
        }
    }
}
