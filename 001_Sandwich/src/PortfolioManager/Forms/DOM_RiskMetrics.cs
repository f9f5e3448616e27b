/*
 * Keeps one shared, keyed set of display rows for notional risk metrics in step with the funnel
 * service. The lazily created singleton subscribes to metric pushes, loads the current snapshot
 * once, and sends every batch through UpdateRiskMetrics. That method reconciles the batch against
 * a dictionary keyed by the hash code of each metric's ApiKeyUniqueId: new keys get a row, known
 * keys are updated in place, and keys missing from the batch are dropped. The display list is then
 * replaced and listeners are notified.
 */
using MITEVEX.Models.DTO.Private;
using Microsoft.IdentityModel.Tokens;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System.Xml.Linq;
using Telegram.BotAPI;

namespace Sandwich.PortfolioManager.Forms
{
    public class DOM_RiskMetrics : DisplayObjectManager<DisplayNotionalRiskMetric>
    {
        private static DOM_RiskMetrics _instance;
        private int _objectDisposedExceptionCounter = 0;
        public static DOM_RiskMetrics Instance
        {
            get
            {
                // The semaphore lets one caller in at a time, so two threads cannot each build an
                // instance; Release in finally frees it even when construction throws, and in that
                // case the caller gets null instead of an exception.
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_RiskMetrics();
                    }
                    return _instance;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Rows are keyed by CreateHash, so two metrics whose ids share a hash code end up in one
        /// row.
        /// </summary>
        Dictionary<int, DisplayNotionalRiskMetric> _DisplayCustomLeveragePOCOs = [];
        private DOM_RiskMetrics()
        {
            try
            {
                // Subscribing before fetching the snapshot means pushes that arrive between the
                // two calls also go through UpdateRiskMetrics.
                WinFormsServiceProvider.SWFunnel.SubscribeToNotionalRiskMetric(
                    SWSubscribeType.Subscribe, UpdateRiskMetrics); 
                List<NotionalRiskMetric> objects = WinFormsServiceProvider.SWFunnel.GetNotionalRiskMetrics();
                UpdateRiskMetrics(objects); 
            }
            catch (Exception ex)
            {
                // A failed subscription or fetch is logged, and the instance is still created,
                // just without rows.
                WinFormsServiceProvider.Logger?.Error(ex);
            }
        }

        private async Task UpdateRiskMetrics(List<NotionalRiskMetric> incomingRiskMetrics)
        {
            try
            {
                // Works on a copy so that removing an entry leaves the caller's list unchanged; a
                // null batch makes AddRange throw, which the outer catch reports.
                List<NotionalRiskMetric> lowTimeframeRiskMetricsCheck = new List<NotionalRiskMetric>();
                lowTimeframeRiskMetricsCheck.AddRange(incomingRiskMetrics);

                // An empty batch returns before reconciliation, so existing rows are kept rather
                // than cleared.
                if (lowTimeframeRiskMetricsCheck.IsNullOrEmpty()) { return; }

                //filter criteria here for base RM only
                if (lowTimeframeRiskMetricsCheck[0].ApiKeyUniqueId == "")
                {
                    // Only the first entry is tested for an empty id; later entries are not
                    // filtered here.
                    lowTimeframeRiskMetricsCheck.RemoveAt(0);
                }

                // Starts as every current key, and each key seen in the batch is taken out, so the
                // leftovers are rows absent from this batch. Example: keys {A, B}, batch {B, C}: B
                // is updated, C is added, A is removed.
                HashSet<int> hashesToRemove = [.. _DisplayCustomLeveragePOCOs.Keys];

                foreach (var riskMetric in lowTimeframeRiskMetricsCheck)
                {
                    try
                    {
                        int hash = CreateHash(riskMetric);// Use a helper method to create the hash
                        if (!_DisplayCustomLeveragePOCOs.ContainsKey(hash))
                        {
                            // This is a new object, so add it
                            var newObject = new DisplayNotionalRiskMetric(riskMetric);
                            _DisplayCustomLeveragePOCOs.Add(hash, newObject);
                        }
                        else
                        {
                            // This is an existing object, so update it
                            _DisplayCustomLeveragePOCOs[hash].Update(riskMetric);
                        }
                        // Remove the hash from the list of hashes to remove
                        hashesToRemove.Remove(hash);
                    }
                    catch (ObjectDisposedException ex)
                    {
                        // A failure on one item skips only that metric and the loop goes on; its
                        // hash is never taken out of hashesToRemove, so an existing row for it is
                        // deleted. The shared counter logs on the 5th, 10th, 15th disposal, and so
                        // on.
                        _objectDisposedExceptionCounter++;
                        if (_objectDisposedExceptionCounter % 5 == 0)
                        {
                            await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{nameof(DOM_RiskMetrics)} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                        }
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
                    }
                }

                // Remove any objects that were not in the new list
                foreach (int hash in hashesToRemove)
                {
                    _DisplayCustomLeveragePOCOs.Remove(hash);
                }

                SetDisplayList(_DisplayCustomLeveragePOCOs.Values.ToList());

                await RaiseDisplayListUpdated(this);
            }
            catch (ObjectDisposedException ex)
            {
                // An exception here ends the whole update, so this batch gets no display list
                // refresh and no notification; disposals still count toward the same every-fifth
                // warning.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($" has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        /// <summary>
        /// string.GetHashCode is randomized per process in .NET Core and later, so these keys hold
        /// only within one run; a null id throws here.
        /// </summary>
        private int CreateHash(NotionalRiskMetric swRiskMetric) => swRiskMetric.ApiKeyUniqueId.GetHashCode();

        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
    }
}
