using System;
using System.Windows.Forms;
using SW.AWS.Models;
using SW.CoinMarketCap;
using QRCoder;
using System.Threading.Tasks;
using SW.SignalGeneratorV2.Strategies;
using SW.SignalGeneratorV2.IntervalStrategies;
using SW.SignalGeneratorV2.ExpansionMarketDirectionStrategies;
using SW.WhaleAlert;
using SW.WhaleAlert.ResponseModels;
using MITEVEX.WebService;
using SW.SignalGeneratorV2;
using SW.CandleHistoryGenerator;
using MITEVEX.WebService.Models;
using System.Linq;
using SW.PriceAlert.BaseClasses;
using SW.PriceAlert;
using MITEVEX.WebService.Enums;
using System.Security.Cryptography;
using HtmlAgilityPack;
using SW.SignalGenerator;
using SW.PriceIndexes;
using System.Linq.Expressions;
using Sandwich.PortfolioManager.Forms.Automation;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using SW.ExchangeTradeAlgos;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        #region Event Handlers

        #region App

        #region Menu Strip

        #region Tools

        private void miUnloadAllBobs_Click(object sender, EventArgs e)
        {
            try
            {
                if (_bobNames.Contains(ExchangeName.CurrencyConverter))
                    TheCurrencyConverter.Instance.Dispose();

                foreach (var eName in _bobNames)
                    SubWay.Instance.UnloadBob(eName, ExchangeSite.Primary);

                Loggers.Instance?.LoggerSync?.Info("SubWay Unloaded all the Bobs.");
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miRunGCandCheckBobWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                // The second Collect reclaims objects whose finalizers ran during
                // WaitForPendingFinalizers, so IsAlive afterwards reflects only objects still
                // referenced.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                var anyAlive = false;
                // _weakBobReferences and _bobNames are read by the same index, so entries must be
                // added to both in pairs and in the same order.
                for (int i = 0; i < _weakBobReferences.Count; i++)
                {
                    if (_weakBobReferences[i].IsAlive)
                    {
                        anyAlive = true;
                        Loggers.Instance?.LoggerSync?.Warn($"Bob for exchangeName {_bobNames[i]} is still alive! Go find the problem!");
                    }
                }

                if (!anyAlive)
                    Loggers.Instance?.LoggerSync?.Info("All the Bobs cleaned up from Memory!");

                // Both lists are emptied after every check, so the next check only reports objects
                // tracked after this one.
                _bobNames.Clear();
                _weakBobReferences.Clear();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private async void miCreateSWExchangeWeakReferences_Click(object sender, EventArgs e)
        {
            // Runs on the thread pool so the 50 synchronous loads don't block the UI thread.
            await Task.Run(() =>
            {
                try
                {
                    short counter = 0;
                    var limit = 50;
                    while (counter < limit)
                    {
                        // The name is added just before its reference, keeping _swExchangeNames[i]
                        // paired with _weakSWExchangeReferences[i] for the check.
                        _swExchangeNames.Add(ExchangeName.BinanceSpot);
                        var exchange = SubWay.Instance.LoadSWExchange_SYNC<SWExchangeBinanceSpot>(ExchangeName.BinanceSpot, ExchangeAccountType.Live, ExchangeSite.Primary, true, false);
                        // A WeakReference doesn't keep the exchange alive, so after unloading and
                        // collecting, IsAlive flags only exchanges still referenced elsewhere.
                        _weakSWExchangeReferences.Add(new WeakReference(exchange));

                        counter++;
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }
            }).ConfigureAwait(false);
        }

        private async void miUnloadAllSWExchanges_Click(object sender, EventArgs e)
        {
            try
            {
                await SubWay.Instance.UnLoadAllExchanges_Async();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miRunGCAndCheckSWExchangeWeakReferences_Click(object sender, EventArgs e)
        {
            try
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                var anyAlive = false;
                // _swExchangeNames is read by the same index, so both lists must keep the same
                // count and order.
                for (int i = 0; i < _weakSWExchangeReferences.Count; i++)
                {
                    if (_weakSWExchangeReferences[i].IsAlive)
                    {
                        anyAlive = true;
                        Loggers.Instance?.LoggerSync?.Warn($"SWExchange {_swExchangeNames[i]} is still alive! Go find the problem!");
                    }
                }

                if (!anyAlive)
                    Loggers.Instance?.LoggerSync?.Info("All the SWExchanges cleaned up from Memory!");

                _swExchangeNames.Clear();
                _weakSWExchangeReferences.Clear();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miRunGC_Click(object sender, EventArgs e)
        {
            try
            {
                Loggers.Instance?.LoggerSync?.Info("Starting Manual Garbage Collection.");
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                Loggers.Instance?.LoggerSync?.Info("Completed Manual Garbage Collection.");
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miSetLOHCompactOnce_Click(object sender, EventArgs e)
        {
            try
            {
                // CompactOnce applies to the next blocking full collection only and then reverts
                // to Default, so a collection must follow for it to take effect.
                System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
                Loggers.Instance?.LoggerSync?.Info("Succesfully set the Garbage Collection Mode" +
                    " to compact the Large Object Heap the next time GC runs. Run Garbage Collector manually now.");
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miAPIDebugging_Click(object sender, EventArgs e)
        {
            try
            {
                new Forms.Debugging.frmAPIDebugging().Show();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miAPiAlgos_Click(object sender, EventArgs e)
        {
        }

        private void miMarketCandleHistoryToDb_Click(object sender, EventArgs e)
        {
            try
            {
                new Forms.Testing.frmMarketCandleHistory().Show();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private void miCoinPage_Click(object sender, EventArgs e)
        {
        }

        private async void miBalancesPage_Click(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() =>
                {
                    new frmViewBalanceHistory().ShowDialog();
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        private async void miACT_Click(object sender, EventArgs e)
        {
            try
            {
                await Task.Run(() =>
                {
                    new frmACT().ShowFormMaximized();
                });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        #endregion Tools

        #region View

        private void ticketsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // A form shown with ShowDialog isn't disposed when it closes, so the using block
                // releases it.
                using (var frm = new Forms.Automation.frmAutomationStation())
                    frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void simExchangeToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        #endregion View

        #region Tabs

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Tab is caught here, before the focused control can consume it as focus
            // navigation; Shift selects the backwards direction.
            if (keyData == (Keys.Control | Keys.Tab) || keyData == (Keys.Control | Keys.Shift | Keys.Tab))
            {
                try
                {
                    // If the active content is null or not a DockContent, the cast throws, and the
                    // key falls through to the base handling.
                    CycleTabs((WeifenLuo.WinFormsUI.Docking.DockContent)dockPanel1.ActiveContent, (keyData & Keys.Shift) == Keys.Shift);
                    return true;
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex);
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private async void frm_KeyDown(object sender, KeyEventArgs e)
        {
            // The DMA window gets first chance at the key; tabs cycle only when it reports the key
            // unhandled. Other senders are ignored.
            if (sender is frmSWTradeDMA frmSWTradeDMA && !await frmSWTradeDMA.KeyDown(e))
            {
                // Ctrl+PageDown passes backwards = true and Ctrl+PageUp passes false.
                if (e.KeyCode == Keys.PageDown && e.Modifiers == Keys.Control)
                    CycleTabs((WeifenLuo.WinFormsUI.Docking.DockContent)sender, true);
                else if (e.KeyCode == Keys.PageUp && e.Modifiers == Keys.Control)
                    CycleTabs((WeifenLuo.WinFormsUI.Docking.DockContent)sender, false);
            }
        }

        private void CycleTabs(WeifenLuo.WinFormsUI.Docking.DockContent currentContent, bool backwards)
        {
            // Floating windows aren't part of the tab order, so cycling is skipped for them.
            if (currentContent.DockState == WeifenLuo.WinFormsUI.Docking.DockState.Float)
                return;

            // Get the open documents
            var documents = dockPanel1.Documents.ToArray();
            if (documents.Length == 0)
                return;

            // The position comes from the panel's active document, not from currentContent.
            int currentIndex = Array.IndexOf(documents, dockPanel1.ActiveDocument);
            if (currentIndex == -1)
                return;

            // Calculate the next or previous document index
            int nextIndex = backwards ? (currentIndex - 1 + documents.Length) % documents.Length : (currentIndex + 1) % documents.Length;

            // Activate the document at the next or previous index
            documents[nextIndex].DockHandler.Activate();
        }

        private void dockPanel1_ActiveContentChanged(object sender, EventArgs e)
        {
            try
            {
                // Only DMA windows are remembered; activating any other content keeps the previous
                // value.
                if (dockPanel1.ActiveContent is frmSWTradeDMA dmaWindow)
                    _lastShownDMAwindow = dmaWindow;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        #endregion Tabs

        #endregion Menu Strip

        #endregion App

        #endregion Event Handlers

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
