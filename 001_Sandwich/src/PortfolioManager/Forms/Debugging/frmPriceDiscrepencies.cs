/*
 * Finds pairs of a tradeable spot instrument and tradeable derivatives of the chosen kinds that
 * share its base and quote currency, samples a best bid/offer for each side, and reports pairs
 * whose mid-price gap exceeds a threshold. Load fills the exchange and instrument-kind lists, and
 * double-clicks remove entries from them. Run first builds, per exchange, a map from spot symbol
 * to derivative symbols, then walks each exchange's map in its own task, one pair at a time. Run
 * and Stop share _cts: Stop cancels it, and Run's finally block disposes and clears it.
 */
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public partial class frmPriceDiscrepencies : Form
    {
        private BindingList<ExchangeName> _exchangesToCheck = new BindingList<ExchangeName>();
        private BindingList<InstrumentKind> _InstrumentKindsToCheck = new BindingList<InstrumentKind>();
        /// <summary>
        /// Set only while a run is in progress; null otherwise.
        /// </summary>
        private CancellationTokenSource _cts;

        public frmPriceDiscrepencies()
        {
            InitializeComponent();
        }

        private async void btnRun_Click(object sender, System.EventArgs e)
        {
            btnRun.Enabled = false;
            btnStop.Enabled = true;
            _cts = new CancellationTokenSource();

            // The control holds basis points and the computed basis is a percentage, so the
            // default 100 bps becomes a threshold of 1.0 (%).
            decimal threshold = nudThreshold.Value / 100m;

            try
            {
                tbProgress.Text = "Starting...\n";

                // Snapshot of the selected kinds, giving fast lookups inside the per-exchange
                // lambdas.
                var instrumentKindsHashSet = new HashSet<InstrumentKind>(_InstrumentKindsToCheck);

                // Filled concurrently by one task per exchange, so a concurrent dictionary is
                // used.
                var instrumentsToCheck = new ConcurrentDictionary<ExchangeName, Dictionary<string, List<string>>>();
                await Task.WhenAll(_exchangesToCheck.Select(async exchange =>
                {
                    var bob = await WinFormsServiceProvider.SubWay.GetBob(exchange, ExchangeSite.Live, true);
                    // An exchange that yields no bob gets no entry and adds nothing to the totals.
                    if (bob == null) return;

                    var instrumentList = bob.GetSWInstruments();

                    // --- OPTIMIZATION: CACHE SPOT INSTRUMENTS ONCE ---
                    var spotInstruments = instrumentList
                        .Where(i => i.InstrumentKind == InstrumentKind.Spot && !i.DerivativeUnderlyingForCurrencyConversion && i.SWInstrumentTradeable)
                        .ToList();

                    // Spot instruments flagged DerivativeUnderlyingForCurrencyConversion are left
                    // out of the spot list above. Derivatives must be tradeable and of a selected
                    // kind.
                    var derivativeInstruments = instrumentList
                        .Where(i => i.InstrumentKind != InstrumentKind.Spot && i.SWInstrumentTradeable && instrumentKindsHashSet.Contains(i.InstrumentKind))
                        .ToList();

                    var symbolMap = new Dictionary<string, List<string>>();

                    foreach (var spotInstrument in spotInstruments)
                    {
                        // Matching is by exact base and quote currency. For example, a spot with
                        // two matching options yields two pairs.
                        var derivativeSymbols = derivativeInstruments
                            .Where(x => x.BaseCurrency == spotInstrument.BaseCurrency &&
                                        x.QuoteCurrency == spotInstrument.QuoteCurrency)
                            .Select(x => x.SymbolSW)
                            .ToList();

                        // Spots with no matching derivative are dropped, so the map holds only
                        // pairs that will be checked.
                        if (derivativeSymbols.Count > 0)
                        {
                            symbolMap[spotInstrument.SymbolSW] = derivativeSymbols;
                        }
                    }

                    instrumentsToCheck[exchange] = symbolMap;
                }));

                // Counts derivative symbols across all spots and exchanges, which equals the
                // number of pairs.
                int totalPairs = instrumentsToCheck.Sum(x => x.Value.Sum(y => y.Value.Count));
                tbProgress.Text = $"Total pairs to check: {totalPairs}\n";
                if (totalPairs == 0)
                {
                    // The finally block still runs and restores the buttons.
                    return;
                }

                // Shared by all exchange tasks, hence Interlocked.Increment.
                int processedCount = 0;
                await Task.WhenAll(instrumentsToCheck.Keys.Select(async exchange =>
                {
                    foreach (var spotSymbol in instrumentsToCheck[exchange].Keys)
                    {
                        foreach (var derivativeSymbol in instrumentsToCheck[exchange][spotSymbol])
                        {
                            // Cancellation is checked once per pair. The exception leaves WhenAll
                            // and reaches the OperationCanceledException handler.
                            _cts?.Token.ThrowIfCancellationRequested();
                            // The spot BBO is fetched again for every derivative of the same spot,
                            // with a fresh subscription each time.
                            var spotBBO = await GetBBO(exchange, spotSymbol);
                            if (spotBBO is null)
                            {
                                // A pair with a missing quote still counts as processed, so the
                                // progress total can be reached. This path skips the one-second
                                // delay.
                                Interlocked.Increment(ref processedCount);
                                this.Invoke(() => tbProgress.Text = $"Progress: {processedCount} / {totalPairs}");
                                continue;
                            }
                            var derivativeBBO = await GetBBO(exchange, derivativeSymbol);
                            if (derivativeBBO is null)
                            {
                                Interlocked.Increment(ref processedCount);
                                this.Invoke(() => tbProgress.Text = $"Progress: {processedCount} / {totalPairs}");
                                continue;
                            }

                            decimal spotMid = (spotBBO.Bid + spotBBO.Offer) / 2m;
                            decimal derivativeMid = (derivativeBBO.Bid + derivativeBBO.Offer) / 2m;
                            // Relative gap of the mids, as a percentage. Example: spot mid 100 and
                            // derivative mid 101.5 give a basis of 1.5, which is above 1.0 and is
                            // reported. A spot mid of zero throws DivideByZeroException, which
                            // ends the run through the general catch.
                            decimal basis = Math.Abs((derivativeMid - spotMid) / spotMid) * 100m;

                            if (basis > threshold)
                            {
                                this.Invoke(() =>
                                {
                                    tbDiscrpencies.Text += $"Discrepancy on {exchange} {spotSymbol}-{derivativeSymbol}: {basis:F2}%\n\n";
                                });
                            }
                            Interlocked.Increment(ref processedCount);
                            this.Invoke(() => tbProgress.Text = $"Progress: {processedCount} / {totalPairs}");
                            // Paces each exchange to at most one fully quoted pair per second.
                            // Different exchanges run in parallel.
                            await Task.Delay(1000);
                        }
                    }
                }));

                // Reached only when no pair threw.
                tbProgress.Text = $"Processing complete! {processedCount} / {totalPairs} pairs checked.";
            }
            catch (OperationCanceledException)
            {
                tbProgress.Text = "Operation canceled by user.";
            }
            catch (Exception ex)
            {
                // Logs the error, then shows its message in the progress box.
                await WinFormsServiceProvider.Logger.Error(ex, "btnRun_Click");
                tbProgress.Text = "Error: " + ex.Message;
            }
            finally
            {
                btnRun.Enabled = true;
                btnStop.Enabled = false;
                // Disposal and clearing happen after the buttons are reset, so a later Stop click
                // sees null and does nothing.
                _cts?.Dispose();
                _cts = null;
            }
        }

        private void btnStop_Click(object sender, System.EventArgs e)
        {
            // No effect when no run is active, because _cts is null then.
            _cts?.Cancel();
        }

        /// <summary>
        /// Uses the same subscribe, poll and unsubscribe pattern as GetBBO, but for price updates.
        /// Returns null if no bob is available or no update arrives in time.
        /// </summary>
        private async Task<SWPriceDTO?> GetSWPrice(ExchangeName exchangeName, string symbolSW, int timeoutMilliseconds = 2000)
        {
            IBob bob = await WinFormsServiceProvider.SubWay.GetBob(exchangeName, ExchangeSite.Live, true);
            if (bob is null) return null;

            SWPriceDTO dto = null;
            Func<SWPriceDTO, Task> onSwPrice = async priceDto =>
            {
                dto = priceDto;
                await Task.CompletedTask;
            };

            await bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, symbolSW, onSwPrice);

            for (int i = 0; i < 100; i++)
            {
                if (dto != null)
                {
                    break;
                }
                // Runs up to 100 steps of timeoutMilliseconds / 100. The default 2000 gives 20 ms
                // steps and about 2 seconds at most.
                await Task.Delay(timeoutMilliseconds / 100);
            }

            // The same delegate instance is passed so the unsubscribe refers to the subscription
            // made above.
            await bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, symbolSW, onSwPrice);

            return dto;
        }

        /// <summary>
        /// Returns the first BBO pushed for the symbol within the timeout, or null. The callback
        /// only stores the latest value, and the loop stops polling as soon as one is seen.
        /// </summary>
        private async Task<BBODTO> GetBBO(ExchangeName exchangeName, string symbolSW, int timeoutMilliseconds = 2000)
        {
            IBob? bob = await WinFormsServiceProvider.SubWay.GetBob(exchangeName, ExchangeSite.Live, true);
            if (bob is null) return null;

            BBODTO dto = null;
            Func<BBODTO, Task> onBBO = async BBODto =>
            {
                dto = BBODto;
                await Task.CompletedTask;
            };

            await bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, symbolSW, onBBO);

            for (int i = 0; i < 100; i++)
            {
                if (dto != null)
                {
                    break;
                }
                await Task.Delay(timeoutMilliseconds / 100);
            }

            await bob.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, symbolSW, onBBO);

            return dto;
        }

        private void frmPriceDiscrepencies_Load(object sender, System.EventArgs e)
        {
            // Only exchanges returned by GetPermissionedFullTradeExchanges are listed. Binding the
            // list lets removals show up in the list box.
            _exchangesToCheck = new BindingList<ExchangeName>(
                WinFormsServiceProvider.CredentialsManager.GetPermissionedFullTradeExchanges());
            lbExchanges.DataSource = _exchangesToCheck;

            // Option is the only kind by default. The lists can only shrink, by double-clicking an
            // item.
            _InstrumentKindsToCheck = new BindingList<InstrumentKind>
            {
                InstrumentKind.Option
            };
            lbInstrumentKinds.DataSource = _InstrumentKindsToCheck;

        }

        private void lbExchanges_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // IndexFromPoint returns -1 when no item lies under the cursor, so clicks on empty
            // space are ignored.
            int index = lbExchanges.IndexFromPoint(e.Location);
            if (index != -1)
            {
                _exchangesToCheck.RemoveAt(index);
            }
        }

        private void lbInstrumentKinds_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            int index = lbInstrumentKinds.IndexFromPoint(e.Location);
            if (index != -1)
            {
                // Removing from the bound list also removes the item from the list box.
                _InstrumentKindsToCheck.RemoveAt(index);
            }
        }
    }
}
