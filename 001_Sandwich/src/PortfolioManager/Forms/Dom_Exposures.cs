/*
 * Keeps a keyed table of display rows for exposures pushed by the SWFunnel service and republishes
 * the whole list each time it changes. A lazily created singleton subscribes to exposure
 * notifications, loads the current snapshot, and sends both through the same UpdateExposures path.
 * That path wraps new DTOs in DisplayExposure rows, updates existing rows in place, removes
 * deleted ones, and then hands the base DisplayObjectManager a fresh list and raises its update
 * event. DisplayExposure records which fields each update changed, and it aggregates a column
 * across rows for grouped display.
 */
using MITEVEX.Models.DTO.Private;
using Microsoft.Extensions.DependencyInjection;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using System;
using MITEVEX.Models.DTO.Private;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
    public class DOM_Exposures : DisplayObjectManager<DisplayExposure>
    {
        /// <summary>
        /// Holds the one shared instance; it is only created inside the Instance getter, under the
        /// semaphore.
        /// </summary>
        private static DOM_Exposures? _instance;
        /// <summary>
        /// A count of 1 makes the semaphore a mutex, so concurrent first reads of Instance cannot
        /// build two managers and subscribe twice.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Shared by the per-item catch and the outer catch in UpdateExposures, so both kinds of
        /// ObjectDisposedException move one running total.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        public static DOM_Exposures? Instance
        {
            get
            {
                // Every read takes the lock, not only the first one, and the finally block
                // releases it on both the return and the null path.
                _creationSemaphore.Wait();
                try
                {
                    _instance ??= new DOM_Exposures();
                    return _instance;
                }
                catch (Exception ex)
                {
                    // A failed construction returns null to the caller instead of throwing, and
                    // _instance stays null, so the next read tries again.
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Maps the value from CreateHash to the display row for that exposure; its values become
        /// the display list after each update.
        /// </summary>
        Dictionary<int, DisplayExposure> _displayExposures = new();

        private DOM_Exposures()
        {
            try
            {
                // The subscription is made before the snapshot is fetched. If the order were
                // reversed, a notification arriving between the fetch and the subscribe would be
                // lost.
                WinFormsServiceProvider.SWFunnel.SubscribeToExposures(SWSubscribeType.Subscribe, UpdateExposures);

                var initialBalances = WinFormsServiceProvider.SWFunnel.GetExposures();
                // The initial snapshot is wrapped as an added-or-updated notification, so startup
                // rows go through the same insert logic as live pushes.
                UpdateExposures(new SWExposureNotification { AddedOrUpdated = initialBalances });
                return;
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the instance still gets created; it may
                // have no subscription or no initial rows.
                WinFormsServiceProvider.Logger?.Error(ex);
                return;
            }
        }

        /// <summary>
        /// Merges a notification into _displayExposures in three steps: added or updated items
        /// first, then deletions, then one republish of the full list. Because every row is
        /// republished, consumers see the whole current set each time, not a delta.
        /// </summary>
        private async Task UpdateExposures(SWExposureNotification newExposures)
        {
            try
            {
                HashSet<int> filteredUniqueIds = _displayExposures.Keys.ToHashSet();
                foreach (var exposure in newExposures.AddedOrUpdated)
                {
                    // Each item has its own try, so one bad exposure is reported and the loop goes
                    // on to the rest of the batch.
                    try
                    {
                        var hash = CreateHash(exposure);
                        if (!_displayExposures.ContainsKey(hash))
                        {
                            // A new key gets a fresh DisplayExposure, whose constructor copies the
                            // DTO fields through Update.
                            var displayBalance = new DisplayExposure(exposure);
                            _displayExposures.Add(hash, displayBalance);
                            continue;
                        }
                        else
                        {
                            var displayBalance = _displayExposures[hash];
                            // An existing row is changed in place, so any reference to it stays
                            // valid and its LastUpdatedProperties lists only the fields this DTO
                            // changed.
                            displayBalance.Update(exposure);
                            // Track updated properties
                            var changedProperties = displayBalance.LastUpdatedProperties.ToList();
                        }
                    }
                    catch (ObjectDisposedException ex)
                    {
                        _objectDisposedExceptionCounter++;

                        //only log every 5th occurence, its just to remind developers to fix this
                        if ((_objectDisposedExceptionCounter % 5) == 0)
                        {
                            await WinFormsServiceProvider.Logger.LogWarningMessageOnce("DOM_Exposures has encountered " + _objectDisposedExceptionCounter.ToString() + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other per-item failure is sent to the user as Error-level feedback
                        // with the exception message, and the loop continues.
                        await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
                    }
                }
                foreach(var exposure in newExposures.Deleted)
                {
                    // Remove returns false for a key that is not present, so deleting an unknown
                    // exposure does nothing.
                    _displayExposures.Remove(exposure.UniqueId);
                }
                // ToList hands the base class a separate list, so later changes to the dictionary
                // do not alter the list already set for display.
                SetDisplayList(_displayExposures.Values.ToList());
                // Listeners are told only after the list is replaced, so they always read a
                // complete, consistent set.
                await RaiseDisplayListUpdated(this);
                return;
            }
            catch (ObjectDisposedException ex)
            {
                _objectDisposedExceptionCounter++;

                //only log every 5th occurence, its just to remind developers to fix this
                if ((_objectDisposedExceptionCounter % 5) == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce(" has encountered " + _objectDisposedExceptionCounter.ToString() + " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Builds the dictionary key from the hash code of UniqueId. Two DTOs with equal UniqueId
        /// values always map to the same row.
        /// </summary>
        private int CreateHash(SWExposureDTO swExposure)
        {
            return swExposure.UniqueId.GetHashCode();
        }
    }

    /// <summary>
    /// Display row for one exposure. It inherits the DTO's fields and adds an instance id, change
    /// tracking and an update timestamp.
    /// </summary>
    public record DisplayExposure : SWExposureDTO, IAggregator<DisplayExposure>, IDisplayObject<SWExposureDTO>, IDisplayObject
    {
        /// <summary>
        /// A new Guid is made for each instance, so the ID identifies this row object, not the
        /// exposure it shows.
        /// </summary>
        readonly Guid _id = Guid.NewGuid();
        private readonly List<string> _lastUpdatedProperties = [];
        /// <summary>
        /// Set once when the row is created. Update does not change it, so it only changes when a
        /// caller sets it.
        /// </summary>
        private DateTime _updateDateTime = DateTime.Now;
        public DisplayExposure()
        {
        }

        public DisplayExposure(SWExposureDTO balance) { Update(balance); }

        public Guid ID => _id;
        public List<string> LastUpdatedProperties => _lastUpdatedProperties;
        public DateTime UpdateDateTime { get => _updateDateTime; set => _updateDateTime = value; }
        public string Side => this.GetSide();

        /// <summary>
        /// Matches a DTO to this row by UniqueId alone; all other fields are ignored.
        /// </summary>
        public bool Contains(SWExposureDTO sw_object)
        {
            return this.UniqueId == sw_object.UniqueId;
        }

        /// <summary>
        /// Copies each differing field from s and adds that field's name to LastUpdatedProperties.
        /// The list is cleared first, so it holds only this call's changes. Fields guarded by a
        /// null check keep their current value when s has null, so a sparse update never blanks
        /// them. Fields without that guard, such as ExchangeName or the EE_* totals, take whatever
        /// s carries.
        /// </summary>
        public void Update(SWExposureDTO s)
        {
            LastUpdatedProperties.Clear();

            if (ExchangeName != s.ExchangeName)
            {
                ExchangeName = s.ExchangeName;
                LastUpdatedProperties.Add(nameof(ExchangeName));
            }
            if (ExchangeSite != s.ExchangeSite)
            {
                ExchangeSite = s.ExchangeSite;
                LastUpdatedProperties.Add(nameof(ExchangeSite));
            }
            if (s.AccountName != null && AccountName != s.AccountName)
            {
                AccountName = s.AccountName;
                LastUpdatedProperties.Add(nameof(AccountName));
            }
            if (s.ApiKeyUniqueId != null && ApiKeyUniqueId != s.ApiKeyUniqueId)
            {
                ApiKeyUniqueId = s.ApiKeyUniqueId;
                LastUpdatedProperties.Add(nameof(ApiKeyUniqueId));
            }
            if (DataType != s.DataType)
            {
                DataType = s.DataType;
                LastUpdatedProperties.Add(nameof(DataType));
            }
            if (Classification != s.Classification)
            {
                Classification = s.Classification;
                LastUpdatedProperties.Add(nameof(Classification));
            }
            if (s.SymbolSW != null && SymbolSW != s.SymbolSW)
            {
                SymbolSW = s.SymbolSW;
                LastUpdatedProperties.Add(nameof(SymbolSW));
            }
            if (s.SymbolExchange != null && SymbolExchange != s.SymbolExchange)
            {
                SymbolExchange = s.SymbolExchange;
                LastUpdatedProperties.Add(nameof(SymbolExchange));
            }
            if (s.Coin != null && Coin != s.Coin)
            {
                Coin = s.Coin;
                LastUpdatedProperties.Add(nameof(Coin));
            }
            if (s.Underlying != null && Underlying != s.Underlying)
            {
                Underlying = s.Underlying;
                LastUpdatedProperties.Add(nameof(Underlying));
            }
            if (EE_FromWalletBalance != s.EE_FromWalletBalance)
            {
                EE_FromWalletBalance = s.EE_FromWalletBalance;
                LastUpdatedProperties.Add(nameof(EE_FromWalletBalance));
            }
            if (EE_FromUPnL != s.EE_FromUPnL)
            {
                EE_FromUPnL = s.EE_FromUPnL;
                LastUpdatedProperties.Add(nameof(EE_FromUPnL));
            }
            if (EE_FromNAV != s.EE_FromNAV)
            {
                EE_FromNAV = s.EE_FromNAV;
                LastUpdatedProperties.Add(nameof(EE_FromNAV));
            }
            if (EE_FromPositions != s.EE_FromPositions)
            {
                EE_FromPositions = s.EE_FromPositions;
                LastUpdatedProperties.Add(nameof(EE_FromPositions));
            }
            if (Effective_Exposure != s.Effective_Exposure)
            {
                Effective_Exposure = s.Effective_Exposure;
                LastUpdatedProperties.Add(nameof(Effective_Exposure));
            }
            if (s.UserCurrency != null && UserCurrency != s.UserCurrency)
            {
                UserCurrency = s.UserCurrency;
                LastUpdatedProperties.Add(nameof(UserCurrency));
            }
            if (s.EE_FromWalletBalance_UC != null && EE_FromWalletBalance_UC != s.EE_FromWalletBalance_UC)
            {
                EE_FromWalletBalance_UC = s.EE_FromWalletBalance_UC;
                LastUpdatedProperties.Add(nameof(EE_FromWalletBalance_UC));
            }
            if (s.EE_FromUPnL_UC != null && EE_FromUPnL_UC != s.EE_FromUPnL_UC)
            {
                EE_FromUPnL_UC = s.EE_FromUPnL_UC;
                LastUpdatedProperties.Add(nameof(EE_FromUPnL_UC));
            }
            if (s.EE_FromNAV_UC != null && EE_FromNAV_UC != s.EE_FromNAV_UC)
            {
                EE_FromNAV_UC = s.EE_FromNAV_UC;
                LastUpdatedProperties.Add(nameof(EE_FromNAV_UC));
            }
            if (s.EE_FromPositions_UC != null && EE_FromPositions_UC != s.EE_FromPositions_UC)
            {
                EE_FromPositions_UC = s.EE_FromPositions_UC;
                LastUpdatedProperties.Add(nameof(EE_FromPositions_UC));
            }
            if (s.Effective_Exposure_UC != null && Effective_Exposure_UC != s.Effective_Exposure_UC)
            {
                Effective_Exposure_UC = s.Effective_Exposure_UC;
                LastUpdatedProperties.Add(nameof(Effective_Exposure_UC));
            }
            if (s.Perc_EE != null && Perc_EE != s.Perc_EE)
            {
                Perc_EE = s.Perc_EE;
                LastUpdatedProperties.Add(nameof(Perc_EE));
            }
        }

        /// <summary>
        /// Returns the group value shown for a column across several rows, or null to leave the
        /// cell empty. The five base EE_* sums are returned only when all rows share one Underlying
        /// value: two BTC rows of 1.5 and 2 give 3.5, but a BTC row with an ETH row gives null. An
        /// empty list also gives null, because its distinct count is 0.
        /// </summary>
        public object? AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayExposure> values)
        {
            switch (property.Name)
            {
                case nameof(DisplayExposure.EE_FromWalletBalance):
                    if (values.Select(x => x.Underlying).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromWalletBalance);
                    break;
                case nameof(DisplayExposure.EE_FromUPnL):
                    if (values.Select(x => x.Underlying).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromUPnL);
                    break;
                case nameof(DisplayExposure.EE_FromNAV):
                    if (values.Select(x => x.Underlying).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromNAV);
                    break;
                case nameof(DisplayExposure.EE_FromPositions):
                    if (values.Select(x => x.Underlying).Distinct().Count() == 1)
                        return values.Sum(x => x.EE_FromPositions);
                    break;
                case nameof(DisplayExposure.Effective_Exposure):
                    if (values.Select(x => x.Underlying).Distinct().Count() == 1)
                        return values.Sum(x => x.Effective_Exposure);
                    break;
                // The _UC columns and Perc_EE are summed with no Underlying check, and null
                // entries count as 0. For example, 100, null and 50 give 150, and an empty list
                // gives 0.
                case nameof(DisplayExposure.EE_FromWalletBalance_UC):
                    return (object)values.Sum(x => x.EE_FromWalletBalance_UC.GetValueOrDefault()) ?? 0;
                case nameof(DisplayExposure.EE_FromUPnL_UC):
                    return (object)values.Sum(x => x.EE_FromUPnL_UC.GetValueOrDefault()) ?? 0;
                case nameof(DisplayExposure.EE_FromNAV_UC):
                    return (object)values.Sum(x => x.EE_FromNAV_UC.GetValueOrDefault()) ?? 0;
                case nameof(DisplayExposure.EE_FromPositions_UC):
                    return (object)values.Sum(x => x.EE_FromPositions_UC.GetValueOrDefault()) ?? 0;
                case nameof(DisplayExposure.Effective_Exposure_UC):
                    return (object)values.Sum(x => x.Effective_Exposure_UC.GetValueOrDefault()) ?? 0;
                case nameof(DisplayExposure.Perc_EE):
                    return (object)values.Sum(x => x.Perc_EE.GetValueOrDefault()) ?? 0;
                // The timestamp is never aggregated, so a group row shows no value here.
                case nameof(DisplayExposure.UpdateDateTime):
                    break;
                default:
                    // Other string, bool or enum columns show their value only when every row
                    // agrees, for example all "Spot". One differing row gives null. Properties of
                    // any other type, such as DateTime, always give null.
                    if (property.PropertyType == typeof(string)
                        || property.PropertyType == typeof(bool)
                        || property.PropertyType.IsEnum)
                    {
                        var propertyValues = values.Select(x => property.GetValue(x)).Distinct().ToList();
                        if (propertyValues.Count == 1)
                            return propertyValues.Single();
                    }
                    break;
            }
            return null;
        }
    }
}
