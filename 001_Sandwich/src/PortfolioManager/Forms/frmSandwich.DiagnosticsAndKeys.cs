/*
 * Adds diagnostic, memory-leak, UI-latency and keyboard handling to the main docking form. Menu
 * handlers create weak references to Bobs and SWExchanges, unload them, then force a garbage
 * collection and warn about any object still alive; this relies on the name and reference lists
 * staying index-aligned and on the create, unload, check order. Two timers measure UI
 * responsiveness: a thread-pool timer times how long an Invoke takes to reach the UI thread, and a
 * WinForms timer times how late its tick fires. Keyboard handling cycles docked documents with
 * Ctrl+Tab and maps Ctrl hotkeys to menu actions, while task manager and tester windows are reused
 * as single instances until disposed.
 */
using LiveChartsCore.SkiaSharpView.Painting;
using log4net;
using Microsoft.Web.WebView2.WinForms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Dynamic;
using System.IO.Pipes;
using System.Linq;
using System.Net.Mail;
using System.Runtime;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Telegram.BotAPI;
using WeifenLuo.WinFormsUI.Docking;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.CompilerServices;
using Sandwich.Forms.TaskManager;
using Sandwich.Forms.TaskManager.Insights;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.Testing;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Sandbox;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form, IEngineRequiredUserInterface
    {
        #region Constructors

        #endregion
        #region Fields
        #endregion

        #region Temp


        /// <summary>
        /// Toggles a send loop: the first click sets the flag and awaits a thread-pool loop, and a
        /// second click clears the flag. The first call then resumes and reports the count and
        /// elapsed time.
        /// </summary>
        private async void spamTelegramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Refuses to start, and also refuses to flip the flag, while the bot is stopped.
                if (!WinFormsServiceProvider.SWTelegramBot.IsRunning)
                {
                    MessageBox.Show("Cannot spam telegram if the bot is not running");
                    return;
                }
                _telegramIsSpamming = !_telegramIsSpamming;

                // The caption shows the action the next click will take, so it is set after the
                // flag has been flipped.
                spamTelegramToolStripMenuItem.Text = _telegramIsSpamming ? "Stop Spamming Telegram" : "Start Spamming Telegram";

                // When this click turned the flag off, it does nothing more; the earlier click
                // still waiting on the loop shows the summary.
                if (_telegramIsSpamming)
                {
                    var telegramSpamCount = 0;
                    DateTime start = DateTime.UtcNow;
                    // The loop runs off the UI thread so the form stays responsive and the
                    // stopping click can be processed.
                    await Task.Run(async () =>
                    {
                        // A do-while sends at least one message even if the flag is cleared right
                        // after the start.
                        do
                        {
                            WinFormsServiceProvider.SWTelegramBot.SendAlert("Spamming..." + Environment.NewLine + Guid.NewGuid().ToString());
                            telegramSpamCount++;
                        } while (_telegramIsSpamming);
                    });
                    DateTime stop = DateTime.UtcNow;

                    // The elapsed time covers the whole loop, from the first send until the loop
                    // noticed the cleared flag.
                    MessageBox.Show("Sent " + telegramSpamCount + " messages in " + (stop - start).TotalMilliseconds + " ms.");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "spamTelegramToolStripMenuItem_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private async void threadCallStacksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The task is not awaited, so the UI thread is not blocked while call stacks are
                // gathered. Failures inside it are therefore caught and logged within the task
                // itself.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        var sb = new StringBuilder();
                        sb.AppendLine("Diagnosing Thread Call Stacks: ");
                        // The builder already holds a heading, and the diagnostic output is
                        // appended after it before the whole text is logged in one entry.
                        await WinFormsServiceProvider.DiagnosticTool.DiagnoseThreadCallStacks(sb, true);
                        await WinFormsServiceProvider.Logger.Info(sb.ToString());
                    }
                    catch (Exception exe)
                    {
                        try
                        {
                            await WinFormsServiceProvider.Logger.Error(exe, "threadCallStacksToolStripMenuItem_Click");
                        }
                        catch (Exception)
                        {

                        }
                    }

                });
            }
            catch (Exception ex)
            {
                // Only errors raised while scheduling the task reach this handler; errors from the
                // background work are handled inside the task.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "threadCallStacksToolStripMenuItem_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private async void historicalTransactionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A new non-modal window opens on each click; no existing instance is reused.
                var frm = new frmHistoricalTransactions();
                frm.Show();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "historicalTransactionsToolStripMenuItem_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// First step of the Bob leak check (create, unload, then run GC and check). It keeps only
        /// weak references, so this form does not keep the Bobs alive.
        /// </summary>
        private async void miCreateBobWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                var bobTasks = new List<Task<IBob>>();


                // The requests start together and are awaited as a group, so each Bob is fetched
                // concurrently.
                foreach (var exchangeName in _bobNames)
                {
                    var bobTask = WinFormsServiceProvider.SubWay.GetBob(exchangeName, ExchangeSite.Live, true);
                    bobTasks.Add(bobTask);
                }
                await Task.WhenAll(bobTasks).WithAggregatedExceptions();

                // Results are read in the same order as _bobNames, which keeps
                // _weakBobReferences[i] paired with _bobNames[i] for the later alive check.
                foreach (var bobTask in bobTasks)
                {
                    // Reading Result here does not block, because WhenAll has already completed.
                    var wr = new WeakReference(bobTask.Result);
                    _weakBobReferences.Add(wr);
                }

                // Each task still holds its Bob through Result; clearing the list drops those
                // strong references before the method ends.
                bobTasks.Clear();

                await WinFormsServiceProvider.Logger.Info("SubWay Created all the Bobs.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miCreateBobWeakReferences_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Second step of the Bob leak check: asks SubWay to unload every named Bob on the Live
        /// site.
        /// </summary>
        private async void miUnloadAllBobs_Click(object sender, EventArgs e)
        {
            try
            {
                // The currency converter is disposed only when FXCM is among the names, and this
                // happens before any Bob is unloaded.
                if (_bobNames.Contains(ExchangeName.FXCM))
                    WinFormsServiceProvider.TheCurrencyConverter.Dispose();
                foreach (var exchangeName in _bobNames)
                {
                    WinFormsServiceProvider.SubWay.UnloadBob(exchangeName, ExchangeSite.Live);
                }

                await WinFormsServiceProvider.Logger.Info("SubWay Unloaded all the Bobs.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miUnloadAllBobs_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Third step of the Bob leak check. It forces a full collection and reports every weakly
        /// referenced Bob that survived.
        /// </summary>
        private async void miRunGCandCheckBobWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                // Collect, wait for finalizers, then collect again: objects whose finalizers ran
                // during the first pass can only be reclaimed by the second.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                var foundAliveWeakRef = false;
                // Uses the shared index i for both lists, so a name is reported only if the lists
                // were filled in the same order.
                for (int i = 0; i < _weakBobReferences.Count; i++)
                {
                    if (_weakBobReferences[i].IsAlive)
                    {
                        foundAliveWeakRef = true;
                        await WinFormsServiceProvider.Logger.Warn("Bob for exchangeName " + _bobNames[i].ToString() + " is still alive! Go find the problem!");
                    }
                }

                if (!foundAliveWeakRef)
                {
                    await WinFormsServiceProvider.Logger.Info("All the Bobs cleaned up from Memory!");
                }

                // Both lists are emptied after each check, so running the check twice in a row
                // reports nothing the second time.
                _bobNames.Clear();
                _weakBobReferences.Clear();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miRunGCandCheckBobWeakReferences_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// First step of the SWExchange leak check. It loads the keys that carry _tagName, then
        /// keeps a weak reference and a name for each loaded exchange.
        /// </summary>
        private async void miCreateSWExchangeWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                var dtos = WinFormsServiceProvider.KeyFileManager.GetApiKeyDTOsByTag(_tagName);
                await WinFormsServiceProvider.SubWay.LoadKeys(dtos);

                var swExchanges = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();

                foreach (var swExchange in swExchanges)
                {
                    // A null entry is logged and skipped without adding to either list, so
                    // _weakSWExchangeReferences[i] still matches _swExchangeNames[i].
                    if (swExchange == null)
                    {
                        await WinFormsServiceProvider.Logger.Info("An SWExchange did not load properly. Go check it out.");
                        continue;
                    }
                    var wr = new WeakReference(swExchange);
                    _weakSWExchangeReferences.Add(wr);
                    _swExchangeNames.Add(swExchange.SWExchangeInfo.KeyDTO.ExchangeName);
                }

                await WinFormsServiceProvider.Logger.Info("SandiwchManager Created all the SWEchanges.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miCreateSWExchangeWeakReferences_Click");
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Second step of the SWExchange leak check. It unloads all keys through SubWay, not only
        /// those loaded by tag.
        /// </summary>
        private async void miUnloadAllSWExchanges_Click(object sender, EventArgs e)
        {
            try
            {
                await WinFormsServiceProvider.SubWay.UnloadAllKeys();

                await WinFormsServiceProvider.Logger.Info("SandwichManager Unloaded all the SWExchanges.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miUnloadAllSWExchanges_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Third step of the SWExchange leak check. It uses the same two-pass collection as the Bob
        /// check and reports every surviving exchange by its paired name.
        /// </summary>
        private async void miRunGCAndCheckSWExchangeWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                var foundAliveWeakRef = false;
                for (int i = 0; i < _weakSWExchangeReferences.Count; i++)
                {
                    if (_weakSWExchangeReferences[i].IsAlive)
                    {
                        foundAliveWeakRef = true;
                        await WinFormsServiceProvider.Logger.Warn("SWExchange " + _swExchangeNames[i].ToString() + " is still alive! Go find the problem!");
                    }
                }

                if (!foundAliveWeakRef)
                {
                    await WinFormsServiceProvider.Logger.Info("All the SWExchanges cleaned up from Memory!");
                }

                // Clearing both lists together keeps them aligned for the next create step.
                _swExchangeNames.Clear();
                _weakSWExchangeReferences.Clear();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miRunGCAndCheckSWExchangeWeakReferences_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private async void miRunGC_Click(object sender, EventArgs e)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Info("Starting Manual Garbage Collection.");
                // The same collect, finalize, collect sequence is used here without any reference
                // checking; the log entries bracket it.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                await WinFormsServiceProvider.Logger.Info("Completed Manual Garbage Collection.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miRunGC_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private async void miSetLOHCompactOnce_Click(object sender, EventArgs e)
        {
            try
            {
                // CompactOnce applies to the next blocking full collection and the runtime then
                // resets it to Default, so it takes effect only once a collection such as Run GC
                // follows.
                GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                await WinFormsServiceProvider.Logger.Info("Succesfully set the Garbage Collection Mode to compact the Large Object Heap the next time GC runs. Run Garbage Collector manually now.");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miSetLOHCompactOnce_Click");
                }
                catch (Exception)
                {

                }
            }
        }



        private async void miCoinPage_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens the automation station as a modal dialog. The using declaration disposes it after
        /// it closes, because a form shown with ShowDialog is hidden rather than disposed when
        /// closed.
        /// </summary>
        private async void ticketsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                using var automationStation = new frmAutomationStation();
                automationStation.ShowDialog();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ticketsToolStripMenuItem_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private void simExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        #endregion
        #region NativeMethods

        #endregion
        #region WndProc

        /// <summary>
        /// Handles Ctrl+Tab and Ctrl+Shift+Tab here, before focused controls receive them, so tab
        /// cycling works whatever has focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Tab) || keyData == (Keys.Control | Keys.Shift | Keys.Tab))
            {
                try
                {
                    // Returning true marks the keys as consumed. If CycleTabs throws, the error is
                    // logged without being awaited and the keys fall through to base handling.
                    CycleTabs((DockContent)dockPanel1.ActiveContent, keyData == (Keys.Control | Keys.Shift | Keys.Tab));
                    return true;
                }
                catch (Exception ex)
                {
                    WinFormsServiceProvider.Logger?.Error_UI(ex, "ProcessCmdKey");
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Hotkeys fire only when enabled in user settings and Ctrl is held. The key code is looked
        /// up in the app-wide map, and a match is dispatched to the same handler its menu item
        /// uses.
        /// </summary>
        private async void frm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!UserSettings.Instance.HotKeysEnabled)
                    return;

                if (!e.Control)
                    return;

                if (Statics.AppWideHotkeys.TryGetValue(e.KeyCode, out var friendlyHotkey))
                {
                    // Handled is set for any mapped key, even when the switch has no case for it
                    // or the action does nothing.
                    e.Handled = true;
                    switch (friendlyHotkey)
                    {
                        case HotKey.Balances:
                            miComponent_Click(miBalances, EventArgs.Empty);
                            break;
                        case HotKey.Positions:
                            miComponent_Click(miPositions, EventArgs.Empty);
                            break;
                        case HotKey.Orders:
                            miComponent_Click(miOrders, EventArgs.Empty);
                            break;
                        case HotKey.PortfolioDashboard:
                            miComponent_Click(miPortfolioDashboard, EventArgs.Empty);
                            break;
                        case HotKey.Exposures:
                            miComponent_Click(miExposures, EventArgs.Empty);
                            break;
                        case HotKey.AutomationStation:
                            await ShowAutomationStation();
                            break;
                        case HotKey.AlgoManager:
                            await ShowAlgoManager();
                            break;
                        case HotKey.Watchlist:
                            miComponent_Click(miWatchList, EventArgs.Empty);
                            break;
                        case HotKey.CLI:
                            miComponent_Click(miCli, EventArgs.Empty);
                            break;
                        case HotKey.DMA:
                            await ShowTradeDMA();
                            break;
                        case HotKey.DOM:
                            await TradeDOM();
                            break;
                        case HotKey.Keys:
                            miManageKeys_Click(miManageKeys, EventArgs.Empty);
                            break;
                        case HotKey.DuplicateWindow:
                            // Duplicating works only when a DMA window is the active dock content;
                            // otherwise the key is consumed with no effect.
                            if (dockPanel1.ActiveContent is frmSWTradeDMA dma)
                                await dma.CreateNew();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frm_KeyDown");
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Activates the next or previous docked document, wrapping at either end. It does nothing
        /// for floating content, when there are no documents, or when the active document is not in
        /// the list.
        /// </summary>
        private void CycleTabs(DockContent currentContent, bool backwards)
        {
            if (currentContent.DockState == DockState.Float)
                return;

            var documents = dockPanel1.Documents.ToArray();

            if (documents.Length == 0)
                return;

            var indexOfActive = Array.IndexOf(documents, dockPanel1.ActiveDocument);

            if (indexOfActive == -1)
                return;

            // Adding Length before the modulo keeps the index non-negative, because C# % can
            // return a negative result. With 4 documents and the active one at 0, backwards gives
            // (0-1+4)%4 = 3; forwards from 3 gives (3+1)%4 = 0.
            var nextIndex = backwards
                ? (indexOfActive - 1 + documents.Length) % documents.Length
                : (indexOfActive + 1) % documents.Length;

            documents[nextIndex].DockHandler.Activate();
        }

        #endregion
        #region EventHandlers
        #region Form

        #endregion
        #region Context Menus

        #endregion
        #region IPC

        #endregion


        #endregion
        #region Logic
        /// <summary>
        /// Routes menu clicks to one of the two OpenTaskManager overloads, depending on the Tag
        /// type.
        /// </summary>
        private async void miTaskManager_Click(object sender, EventArgs e)
        {
            try
            {
                // A menu item's Tag can carry the view or insight view to open; any other sender
                // opens the default Insights view.
                if (sender is ToolStripMenuItem item)
                {
                    if (item.Tag is ucTaskManagerInsights.TaskManagerInsightView tmInsightView)
                        await OpenTaskManager(tmInsightView);
                    else if (item.Tag is frmTaskManager.TaskManagerView tmView)
                        await OpenTaskManager(tmView);
                    else
                        await OpenTaskManager();
                }
                else
                    await OpenTaskManager();

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "miTaskManager_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Shows the single task manager window on the Insights view, creating a new one if none
        /// exists or the old one is disposed or being disposed. It can then also select a sub-view
        /// inside the Insights control.
        /// </summary>
        private async Task OpenTaskManager(ucTaskManagerInsights.TaskManagerInsightView? selectedInsightView = null)
        {
            try
            {
                if (_taskManagerForm == null || _taskManagerForm.IsDisposed || _taskManagerForm.Disposing)
                    _taskManagerForm = new frmTaskManager(frmTaskManager.TaskManagerView.Insights);

                // A minimized window is restored first, so bringing it forward actually makes it
                // visible.
                if (_taskManagerForm.WindowState == FormWindowState.Minimized)
                    _taskManagerForm.WindowState = FormWindowState.Normal;

                if (_taskManagerForm.Visible)
                {
                    _taskManagerForm.BringToFront();
                    _taskManagerForm.SwitchView(frmTaskManager.TaskManagerView.Insights);
                }
                else
                {
                    // Showing it with this form as owner keeps it above the main window and tied
                    // to its lifetime.
                    _taskManagerForm.Show(this);
                    _taskManagerForm.SwitchView(frmTaskManager.TaskManagerView.Insights);
                }

                // The sub-view is switched only when a value was given and the Insights entry
                // exists and is a ucTaskManagerInsights; otherwise the Insights view stays as it
                // is.
                if (selectedInsightView != null 
                    && _taskManagerForm.TaskManagerViews.TryGetValue(frmTaskManager.TaskManagerView.Insights, out var ucInsights)
                    && ucInsights is ucTaskManagerInsights tmInsights)
                    tmInsights.SwitchView(selectedInsightView.Value);
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "OpenTaskManager");
            }
        }

        /// <summary>
        /// Same reuse-or-create logic as the Insights overload, but a newly built form starts on
        /// the requested view, and the view is switched after showing as well.
        /// </summary>
        private async Task OpenTaskManager(frmTaskManager.TaskManagerView selectedTMView)
        {
            try
            {
                if (_taskManagerForm == null || _taskManagerForm.IsDisposed || _taskManagerForm.Disposing)
                    _taskManagerForm = new frmTaskManager(selectedTMView);

                if (_taskManagerForm.WindowState == FormWindowState.Minimized)
                    _taskManagerForm.WindowState = FormWindowState.Normal;

                if (_taskManagerForm.Visible)
                {
                    _taskManagerForm.BringToFront();
                    _taskManagerForm.SwitchView(selectedTMView);
                }
                else
                {
                    _taskManagerForm.Show(this);
                    _taskManagerForm.SwitchView(selectedTMView);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "OpenTaskManager");
            }
        }


        /// <summary>
        /// The mute time passed in is not read; any mute change simply recomputes the overall
        /// health display.
        /// </summary>
        private async Task OnMuteSettingsAdjusted(StatusChangedDTO<DateTime?> muteUntil)
        {
            try
            {
                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "OnMuteSettingsAdjusted");
            }
        }

        /// <summary>
        /// Remembers the most recently activated DMA and DOM windows. Activating any other content
        /// leaves both remembered windows unchanged.
        /// </summary>
        private async void dockPanel1_ActiveContentChanged(object sender, EventArgs e)
        {
            try
            {
                if (dockPanel1.ActiveContent is frmSWTradeDMA dma)
                    _lastShownDMAwindow = dma;
                else if (dockPanel1.ActiveContent is frmDOMTraderDMA dom)
                    _lastShownDOMWindow = dom;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "dockPanel1_ActiveContentChanged");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Keeps one tester window, creating it again only after it has been disposed, for example
        /// by closing it.
        /// </summary>
        private void miUPbitOrderbookTesterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_obTester == null || _obTester.IsDisposed)
                _obTester = new frmUPbitOrderbookTester();
            _obTester.Show();
        }

        

        private async void miTMSecurity_Click(object sender, EventArgs e)
        {
            try
            {
                await OpenTaskManager(frmTaskManager.TaskManagerView.Security);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miTMSecurity_Click");
                }
                catch (Exception)
                {

                }
            }
        }

        private void gOBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Same single-instance pattern as the order book tester: the window is reused until
        /// disposed and shown again on each click.
        /// </summary>
        private async void orderTimingTestingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (_orderTimingTester == null || _orderTimingTester.IsDisposed)
                    _orderTimingTester = new frmSyncOrderTesting();
                _orderTimingTester.Show();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "orderTimingTestingToolStripMenuItem_Click");
                }
                catch (Exception)
                {

                }
            }
        }


        /// <summary>
        /// Registers the priority-1 latency metric and arms a one-shot thread-pool timer for 1000
        /// ms. Each tick re-arms the timer, so ticks never overlap.
        /// </summary>
        private void InitUIPriority1Measurement()
        {
            WinFormsServiceProvider.SystemStatusNanny.RegisterAdditionalMetricToReportOn(UiPriority1LatencyMeasurement, 1000M);
            _stopwatch1 = new Stopwatch();
            _priority1Timer = new System.Threading.Timer(_priority1Timer_Tick);

            _stopwatch1.Start();
            _priority1Timer.Change(1000, Timeout.Infinite);
        }
        /// <summary>
        /// Runs on a thread pool thread. It restarts the stopwatch, then sends a delegate to the UI
        /// thread with Invoke, and the delegate stops the stopwatch; the elapsed time is the delay
        /// before the UI thread ran it.
        /// </summary>
        private async void _priority1Timer_Tick(object state)
        {
            try
            {
                _stopwatch1.Restart();
                // Once the form is disposed, the stopwatch and timer are released and nulled, so
                // the null-conditional calls in finally no longer re-arm anything.
                if (IsDisposed)
                {
                    _stopwatch1?.Stop();
                    _stopwatch1 = null;
                    _priority1Timer?.Dispose();
                    _priority1Timer = null;
                    return;
                }

                // Invoke blocks this thread until the UI thread has run the delegate, so the
                // measurement is complete before finally restarts the stopwatch.
                Invoke(() => 
                {
                    HandleInvokeCallOnUIThreadAndMeasurePerformance();
                });
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "_priority1Timer_Tick");
            }
            finally
            {
                // Re-arming happens in finally with a period of Infinite, so the next tick is
                // scheduled 1000 ms after this one finishes, even after an error.
                _stopwatch1?.Restart();
                _priority1Timer?.Change(1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// The work before the first await runs synchronously inside the Invoke call. For example,
        /// a restart at 0 ms and a UI thread that is busy for 40 ms record a latency of 40.
        /// </summary>
        private async void HandleInvokeCallOnUIThreadAndMeasurePerformance()
        {
            try
            {
                _stopwatch1.Stop();
                _lastUIPriority1Latency = _stopwatch1.ElapsedMilliseconds;
            }
            catch (Exception e)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(e, "HandleInvokeCallOnUIThreadAndMeasurePerformance");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Reports zero until the first latency has been recorded; otherwise it returns the latest
        /// value stamped with the current UTC time.
        /// </summary>
        private SWPerformanceMetric GetLatestUIPriority1LatencyNumber()
        {
            return _lastUIPriority1Latency == null
                ? new SWPerformanceMetric(UiPriority1LatencyMeasurement, DateTime.UtcNow, decimal.Zero)
                : new SWPerformanceMetric(UiPriority1LatencyMeasurement, DateTime.UtcNow, _lastUIPriority1Latency.Value);
        }




        /// <summary>
        /// Measures lateness of a WinForms timer, whose ticks arrive through the UI message loop;
        /// the stopwatch and the timer start together so each tick can be compared with the 1000 ms
        /// interval.
        /// </summary>
        private void InitUIPriority3Measurement()
        {
            WinFormsServiceProvider.SystemStatusNanny.RegisterAdditionalMetricToReportOn(UiPriority3LatencyMeasurement, 1500M);
            _stopwatch3 = new Stopwatch();
            _priority3Timer = new System.Windows.Forms.Timer();
            _priority3Timer.Tick += _priority3Timer_Tick;
            _priority3Timer.Interval = 1000;

            _stopwatch3.Start();
            _priority3Timer.Start();
        }

        private async void _priority3Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping the timer while the tick is handled prevents a new tick from firing
                // before this one has finished.
                _priority3Timer?.Stop();
                _stopwatch3?.Stop();
                if (_priority3Timer == null || _stopwatch3 == null)
                    return;

                // The latency is the time beyond the scheduled interval: 1180 ms elapsed minus
                // 1000 gives 180, and 995 ms would give -5, which is stored as 0.
                var elapsedMs = _stopwatch3.ElapsedMilliseconds - Convert.ToInt64(_priority3Timer.Interval);
                _lastUIPriority3Latency = elapsedMs < 0 ? 0 : elapsedMs;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "_priority3Timer_Tick");
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // The stopwatch is restarted together with the timer, so the next measurement
                // starts at the same moment as the next interval.
                if (_priority3Timer != null && _stopwatch3 != null)
                {
                    _stopwatch3.Restart();
                    _priority3Timer.Start();
                }
            }
        }

        /// <summary>
        /// Like the priority-1 reader, it reports zero until the first tick has recorded a value.
        /// </summary>
        private SWPerformanceMetric GetLatestUIPriority3LatencyNumber()
        {
            return _lastUIPriority3Latency == null
                ? new SWPerformanceMetric(UiPriority3LatencyMeasurement, DateTime.UtcNow, decimal.Zero)
                : new SWPerformanceMetric(UiPriority3LatencyMeasurement, DateTime.UtcNow, _lastUIPriority3Latency.Value);
        }

        /// <summary>
        /// Writes a count of all open forms, then details for each, ordered by type name. The work
        /// is synchronous and a completed task is returned.
        /// </summary>
        private Task RunDiagnosticOfOpenForms(StringBuilder sb)
        {
            sb.AppendLine("Diagnosing open forms...");
            var forms = new List<Form>();
            // The forms are copied into a list first, so the count and the sorting work on one
            // fixed set of forms.
            foreach (Form form in Application.OpenForms)
                forms.Add(form);

            sb.AppendLine($"There are {forms.Count} open forms.");

            foreach (Form form in forms.OrderBy(x => x.GetType().Name))
                AppendFormInfo(sb, form, "");

            return Task.CompletedTask;
        }

        #endregion
}
}
