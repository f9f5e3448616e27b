/*
 * Opens or reuses docked trade DMA windows in the main form, passes an account or instrument
 * selection into them, and handles three timer ticks. The first ShowTradeDMA picks a window
 * through a chain of fallbacks, remembers it in _lastShownDMAwindow, and creates a new window when
 * no usable one is found. The second overload reuses only the first DMA in the panel and does not
 * update _lastShownDMAwindow. The timer handlers are async void, so each wraps its await in
 * try/catch and logs the exception instead of letting it escape on the UI thread.
 */
using Google.Authenticator;
using Microsoft.Win32;
using Newtonsoft.Json;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine;
using System.Net.NetworkInformation;
using Microsoft.Web.WebView2.Core;
using System.Collections.Concurrent;
using WeifenLuo.WinFormsUI.Docking;
using System.Security.Cryptography;
using System.Threading.Channels;
using Newtonsoft.Json.Linq;
using MITEVEX.Engine.TelegramBot;
using Telegram.BotAPI;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using Sandwich.PortfolioManager.Forms.TradeDMA;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : System.Windows.Forms.Form
    {
        /// <summary>
        /// With no keyDTO, the window is only shown and nothing is selected in it. Any failure is
        /// logged as a warning, and the caller's task still completes normally.
        /// </summary>
        public async Task ShowTradeDMA(ApiKeyDTO? keyDTO = null, string? symbolExchange = null, InstrumentKind instrumentKind = InstrumentKind.None, bool useExistingDMA = true)
        {
            try
            {
                // SingleOrDefault throws when more than one defaults entry exists for the type;
                // the outer catch logs that case as a warning.
                var defaults = _dockingFormDefaults.SingleOrDefault(x => x.FormType == typeof(frmSWTradeDMA));
                if (defaults == null)
                {
                    throw new Exception("Could not find defaults for frmSWTradeDMA");
                }

                DockContent? dma = null;
                // A failure while searching is logged here. Whatever dma holds at that point is
                // still used, and if it is null a new window is created below.
                try
                {
                    if (useExistingDMA)
                    {
                        // The active content is taken only when key, symbol and kind are all
                        // given, and it is not checked against them.
                        if (keyDTO != null && !string.IsNullOrWhiteSpace(symbolExchange) && instrumentKind != InstrumentKind.None)
                        {
                            if (dockPanel1.ActiveContent is frmSWTradeDMA activeContent)
                            {
                                dma = activeContent;
                            }
                        }

                        if (dma == null && keyDTO != null && !string.IsNullOrWhiteSpace(symbolExchange) && instrumentKind != InstrumentKind.None)
                        {
                            // This match requires both the instrument's SymbolExchange and the
                            // account key's UniqueId to be equal; the first window that matches
                            // wins.
                            foreach (frmSWTradeDMA frmSWTradeDMA in dockPanel1.Contents.Where(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA)))
                            {
                                if (frmSWTradeDMA.SelectedInstrumnet?.SymbolExchange == symbolExchange)
                                {
                                    if (frmSWTradeDMA.SelectedAccount?.SWExchangeInfo.KeyDTO.UniqueId == keyDTO.UniqueId)
                                    {
                                        dma = frmSWTradeDMA;
                                        break;
                                    }
                                }
                            }
                        }

                        // If the last-shown window is not active it is reused. If it is active,
                        // the next DMA after it in Contents is used, so repeated calls step
                        // through the windows. Example: Contents [A(DMA), B(other), C(DMA)] with A
                        // last-shown and active gives index 0, Skip(1), and the result is C.
                        if (dma == null && _lastShownDMAwindow != null)
                        {
                            if (_lastShownDMAwindow != dockPanel1.ActiveContent)
                            {
                                dma = _lastShownDMAwindow;
                            }
                            else
                            {
                                var indexLastShownDMA = dockPanel1.Contents.IndexOf(_lastShownDMAwindow);
                                // When the last-shown window is the final DMA, this yields null
                                // and the next fallback picks the first DMA. An IndexOf of -1
                                // becomes Skip(0), so the whole list is searched.
                                dma = (DockContent?)dockPanel1.Contents.Skip(++indexLastShownDMA).FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                            }
                        }

                        if (dma == null)
                        {
                            dma = (DockContent?)dockPanel1.Contents.FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "TradeDMA");
                }

                // A disposed window is treated as absent, and a new one is created instead.
                if (dma != null && !dma.IsDisposed)
                {
                    var form = dma.TopLevelControl as System.Windows.Forms.Form;
                    if (form != null)
                    {
                        form.Restore();
                        form.Restore();
                    }

                    // Content detached from any panel is docked into dockPanel1 with the default
                    // state; otherwise it is shown where it already sits.
                    if (dma.DockPanel == null)
                    {
                        dma.Show(dockPanel1, defaults.DockingState);
                    }
                    else
                    {
                        dma.Show();
                    }
                }
                else
                {
                    dma = await CreateNewDMAWindow();
                    dma.Show(dockPanel1, defaults.DockingState);
                }

                // Only real frmSWTradeDMA windows are remembered, so the lookup above can reuse
                // them later.
                if (dma is frmSWTradeDMA tradeDMA)
                {
                    _lastShownDMAwindow = tradeDMA;
                }

                if (keyDTO != null)
                {
                    if (string.IsNullOrWhiteSpace(symbolExchange))
                    {
                        // These casts throw if dma is not a frmSWTradeDMA; the outer catch logs
                        // that as a warning.
                        await ((frmSWTradeDMA)dma).SelectAccount(keyDTO);
                    }
                    else
                    {
                        // instrumentKind is passed even when it is None, because the kind is only
                        // used to decide reuse in the lookup above.
                        await ((frmSWTradeDMA)dma).SelectAccountAndInstrument(keyDTO, symbolExchange, instrumentKind);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the keyed overload, this one does no matching: with useExistingDMA it takes the
        /// first DMA in the panel.
        /// </summary>
        public async Task ShowTradeDMA(SWInstrument instrumnet, bool useExistingDMA = true)
        {
            try
            {
                var defaults = _dockingFormDefaults.SingleOrDefault(x => x.FormType == typeof(frmSWTradeDMA));
                if (defaults == null)
                {
                    throw new Exception("Could not find defaults for frmSWTradeDMA");
                }

                DockContent? dma = null;
                if (useExistingDMA)
                {
                    dma = (DockContent?)dockPanel1.Contents.FirstOrDefault(x => x.DockHandler?.Form.GetType() == typeof(frmSWTradeDMA));
                }

                if (dma != null && !dma.IsDisposed)
                {
                    var form = dma.TopLevelControl as System.Windows.Forms.Form;
                    if (form != null)
                    {
                        form.Restore();
                        form.Restore();
                    }

                    if (dma.DockPanel == null)
                    {
                        dma.Show(dockPanel1, defaults.DockingState);
                    }
                    else
                    {
                        dma.Show();
                    }
                }
                else
                {
                    dma = await CreateNewDMAWindow();
                    dma.Show(dockPanel1, defaults.DockingState);
                }

                // A null instrumnet throws here, and the exception is logged by the catch below.
                await ((frmSWTradeDMA)dma).TrySelectInstrument(instrumnet.GetDTO());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Warn(ex.Message);
            }
        }

        private async void _paymentDueBannerTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                await UpdateMinPaymentDueBanner();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_paymentDueBannerTimer_Tick));
            }
        }

        private async void _timeSyncTimer_Tick(object? sender, EventArgs e)
        {
            try
            {
                await CheckTimeSyncPopup();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_timeSyncTimer_Tick));
            }
        }

        /// <summary>
        /// When CheckForUpdatesAndDisplay returns true, the handler is detached and the timer
        /// stopped and disposed, so no further checks run. A false result or an exception leaves
        /// the timer running, and the check is retried on the next tick.
        /// </summary>
        private async void _updateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (await CheckForUpdatesAndDisplay())
                {
                    _updateTimer.Tick -= _updateTimer_Tick;
                    _updateTimer.Stop();
                    _updateTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(_updateTimer_Tick));
            }
        }
    }
}
