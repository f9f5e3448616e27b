using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.MarketData;
using MITEVEX.Engine.MarketData.TelegramService;
using MITEVEX.Engine.Networks;
using MITEVEX.Engine.Networks.Proto;
using MITEVEX.Engine.Utilities;
using SW.Logic;
using SW.Workflows.Trader;
using MITEVEX.WebService.Models;
using MITEVEX.WebService.Sandwich;
using MITEVEX.WebService.Sandwich.BTC.Deribit;
using MITEVEX.WebService.Sandwich.Degage;
using MITEVEX.WebService.Sandwich.Kucoin;
using MITEVEX.WebService.Sandwich.Reporting;
using MITEVEX.WebService.Sandwich.SwEmitter;
using HtmlCapture = Sandwich.Forms.HtmlCapture;
using SW.Logic.Forms;
using Sandwich.Forms;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms.Exchanges;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.Testing;
using OrderExecutor = SW.QuickOrder.Forms.OrderExecutor;
using MITEVEX.Engine.ApiServices;
using Sandwich.Headless;
using System.Windows.Input;
using Sandwich.Headless.Controllers;
using MITEVEX.Engine.ApiServices.Controllers;
using System.Data;
using MITEVEX.WebService.Sandwich.BTC.Kraken;
using MITEVEX.WebService.Sandwich.BTC.AltCoinTrader.API.Common;
using MITEVEX.Engine.Exchanges.OrderImportExport;
using SW.Logic.Forms.XExchangeOrders;
using System.Net.Mail;
using MITEVEX.Engine.Exchanges.AltCoinTrader.Endpoints.Clients;
using SW.Logic.Forms.Bobs.ATC.Clients;
using MITEVEX.Models;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Web.WebView2.WinForms;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms.Info;
using SW.Logic.Forms.TelegramService;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{
    private async void frm_KeyDown(object sender, KeyEventArgs e) {

        try
        {
            // Hotkeys need both the user setting and the Control modifier; a plain key press
            // always falls through to the focused control.
            if (Sandwich.Forms.UserSettings.Instance.HotKeysEnabled && e.Control)
            {
                if (Statics.AppWideHotkeys.TryGetValue(e.KeyCode, out Sandwich.Forms.HotKey action))
                {
                    // Marked handled before dispatch so the focused control does not also act on
                    // the Ctrl chord, even when the chosen action later throws.
                    e.Handled = true;

                    switch (action)
                    {
                        case Sandwich.Forms.HotKey.Watchlist: miComponent_Click(miWatchList, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.CLI: miComponent_Click(miCli, EventArgs.Empty); break;
                        // Awaiting inside async void: any exception from the awaited call lands in
                        // the catch below, so a failing hotkey is only logged and never reaches
                        // the message loop.
                        case Sandwich.Forms.HotKey.DMA: await TradeDMA(); break;
                        case Sandwich.Forms.HotKey.Keys: miManageKeys_Click(miManageKeys, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.DuplicateWindow:
                            // Duplicating only applies when the active docked content is a DMA
                            // window; with any other panel active the hotkey is swallowed and does
                            // nothing.
                            if (dockPanel1.ActiveContent is frmSWTradeDMA dma)
                                await dma.CreateNewDMA();
                            break;
                        case Sandwich.Forms.HotKey.Balances: miComponent_Click(miBalances, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.Positions: miComponent_Click(miPositions, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.Orders: miComponent_Click(miOrders, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.PortfolioDashboard: miComponent_Click(miPortfolioDashboard, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.Exposures: miComponent_Click(miExposures, EventArgs.Empty); break;
                        case Sandwich.Forms.HotKey.AutomationStation: ShowAutomationStation(); break;
                        case Sandwich.Forms.HotKey.AlgoManager: await ShowAlgoManager(); break;

                    }
                }
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frm_KeyDown));
        }
    }
    private async void miACT_Click(object sender, EventArgs e)
    {
        try
        {
            #region EnterHacksAreFun
            var swExchange = await SubWay.Instance.GetBob(ExchangeName.ACT);

            // The direct cast throws InvalidCastException if the ACT bob carries a different
            // provider type; the catch logs only the message, so the stack is lost.
            var marketData = (AltCoinTraderMarketDataProvider) swExchange.MarketDataProvider;
            // This coin page is built with an empty ApiKey and serves public market data; the
            // private coin page below gets the real key.
            var marketDataCoinPage = new frmAltCoinTraderCoinPage(Loggers.Instance.LoggerAsync, new ApiKey(), marketData.HardCodedCurrency, marketData.HardCodedUri);
            await marketDataCoinPage.Init();
            // The market data page is attached before any private page is created, so a failure in
            // the key lookup below still leaves the public page in place.
            marketData.CoinPage = marketDataCoinPage;

            var apiKeys = KeyFileManager.Instance.GetKeys();
            // SingleOrDefault throws when more than one ACT key is stored, and yields null when
            // none is, in which case GetDTO on the next line throws and the click is only logged.
            var apiKey = apiKeys.Where(x => x.ExchangeName == ExchangeName.ACT).SingleOrDefault();

            var swExchange0 = await SubWay.Instance.GetSWExchange(apiKey.GetDTO());

            var privateEx = (AltCoinTraderPrivateExchange) swExchange0.PrivateExchange;
            var balancesPage = new frmAltCoinTraderBalances(privateEx.Logger, apiKey, privateEx);
            await balancesPage.Init();
            privateEx.SetBalancesPage(balancesPage);
            var coinPage = new frmAltCoinTraderCoinPage(Loggers.Instance.LoggerAsync, apiKey, marketData.HardCodedCurrency, marketData.HardCodedUri, false);
            await coinPage.Init();
            // The private coin page is registered under the fixed "BTC" key.
            privateEx.SetCoinPage("BTC", coinPage);

            #endregion
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miACT_Click));
        }
    }

    private async void miAccountInstrumentDropdown_click(object? sender, EventArgs e)
    {
        try
        {
            // Menu items without an account Tag are ignored instead of throwing on the cast.
            if (sender is not ToolStripMenuItem tsMi || tsMi.Tag == null)
                return;
            var sandwichManagerAccount = (SandwichManager_Account) tsMi.Tag;
            // Values are copied into a list so the grid shows a snapshot, not a live view of the
            // instrument dictionary.
            var items = sandwichManagerAccount.SWExchange.AccountInstruments.Values.ToList();

            new frmWithDGV<AccountInstrument>("Account Instruments", items).Show();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(miAccountInstrumentDropdown_click));
        }
    }

    private async void miAddKey_Click(object sender, EventArgs e)
    {
        try
        {
            // With a key file already open and no password prompt pending, a single key can be
            // added straight away; otherwise the manager dialog handles file and password first.
            if (!string.IsNullOrEmpty(KeyFileManager.Instance.FilePath) && !KeyFileManager.Instance.PasswordValidationRequired())
            {
                using var form = new frmApiKey(null);
                form.ShowDialog();
                return;
            }

            using var mgr = new frmApiKeyManager(false);
            if (mgr.ShowDialog() == DialogResult.OK)
            {
                // Only the keys selected in the manager are loaded, and only when the dialog
                // closes with OK.
                await SandwichManager.Instance.LoadKeys(mgr.SelectedKeys.Select(x => x.GetDTO()).ToList());
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(miAddKey_Click));
        }
    }

    private async void miBalancesPage_Click(object sender, EventArgs e)
    {
        try
        {
            var apiKeys = KeyFileManager.Instance.GetKeys();
            // Same single-key rule as the ACT menu: zero or several ACT keys end in an exception
            // that is logged by message only.
            var apiKey = apiKeys.Where(x => x.ExchangeName == ExchangeName.ACT).SingleOrDefault();

            var swExchange = await SubWay.Instance.GetSWExchange(apiKey.GetDTO());

            var privateEx = (AltCoinTraderPrivateExchange) swExchange.PrivateExchange;
            var balancesPage = new frmAltCoinTraderBalances(privateEx.Logger, apiKey, privateEx);
            await balancesPage.Init();
            privateEx.SetBalancesPage(balancesPage);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex.Message, nameof(miBalancesPage_Click));
        }
    }

    private async void miCreateBobWeakReferences_Click(object? sender, EventArgs e)
   {
       try
       {
           List<Task<IBob>> tasks = new();
           foreach (ExchangeName bobName in _bobNames)
           {
               Task<IBob> task = SubWay.Instance.GetBob(bobName);
               tasks.Add(task);
           }

           // All bobs are requested at once; the loop below reads Result only after every task has
           // completed, so it never blocks the UI thread.
           await Task.WhenAll(tasks).WithAggregatedExceptions();
           foreach (Task<IBob> task in tasks)
           {
               // Weak references let these bobs be collected when nothing else holds them; the
               // list keeps growing with each click.
               WeakReference weakRef = new WeakReference(task.Result);
               _weakBobReferences.Add(weakRef);
           }
           tasks.Clear();
            Loggers.Instance?.LoggerSync?.Info("SubWay Created all the Bobs.");
        }
       catch (Exception ex)
       {
           Loggers.Instance?.LoggerSync?.Error(ex,nameof(miCreateBobWeakReferences_Click));
       }

   }
    private async void miCreateDMA_Click(object sender, EventArgs e)
    {
        try
        {
            FormLayout? layout = null;

            // The active DMA window's layout wins; otherwise the most recently added DMA window in
            // the dock panel supplies it.
            if (dockPanel1.ActiveContent?.DockHandler?.Form.GetType() is {} formType && formType == typeof(frmSWTradeDMA)) {
                layout = (dockPanel1.ActiveContent.DockHandler.Form as frmSWTradeDMA)?.GetFormLayout();
            }
            else if (dockPanel1.Contents.LastOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA))
                     is DockContent window) {
                layout = (window as frmSWTradeDMA)?.GetFormLayout();
            }
            // A null layout is passed when no DMA window exists at all.
            await CreateNewDMAWindow(layout);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(miCreateDMA_Click));
        }
    }

}
