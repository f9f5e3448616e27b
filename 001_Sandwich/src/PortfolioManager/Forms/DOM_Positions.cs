/*
 * Keeps the set of open positions shown in the UI as one lazily created instance, keyed by each
 * position's UniqueId. The constructor subscribes OnPositions to the position feed. Each
 * notification first merges added or updated positions through UpdatePositions, then drops deleted
 * ones, and after each step the dictionary is copied into the display list and listeners are told.
 * A position whose exchange quantity is zero is not kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;

using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using Sandwich.Forms;
using Microsoft.IdentityModel.Tokens;
using System.Threading.Channels;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Gets the display list and its update notification (SetDisplayList, RaiseDisplayListUpdated)
    /// from DisplayObjectManager. The constructor is private, so instances come only through
    /// Instance.
    /// </summary>
    public class DOM_Positions : DisplayObjectManager<DisplayPosition>
    {
        SWBuffer<List<SWPositionDTO>> _domBuffer;
        #region "Singleton Implementation"
        public static DOM_Positions Instance
        {
            get
            {
                // Every read, not just the first, waits on the semaphore, so reads that race on
                // first use create only one instance.
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_Positions();
                    }
                    return _instance;
                }
                catch (Exception)
                {
                    // If creation throws, the caller gets null and _instance stays null, so the
                    // next read tries again.
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }
        private static DOM_Positions? _instance;
        #endregion

        /// <summary>
        /// Keyed by SWPositionDTO.UniqueId; it holds only positions whose last seen
        /// QuantityExchange was non-zero.
        /// </summary>
        Dictionary<int, DisplayPosition> _displayPositions = new Dictionary<int, DisplayPosition>();

        private DOM_Positions()
        {
            try
            {
                // A failed subscription is logged and swallowed, so the instance still exists but
                // receives no position updates.
                WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex, ".ctor");
            }
        }

        bool _simInitialised;

        private async Task OnPositions(SWPositionNotification positions)
        {
            try
            {
                if (!positions.AddedOrUpdated.IsNullOrEmpty())
                {
                    await UpdatePositions(positions.AddedOrUpdated);
                }

                // Deletes run after the merge, so a position that is both updated and deleted in
                // one notification ends up removed.
                if (positions.Deleted.Count > 0)
                {
                    foreach (SWPositionDTO position in positions.Deleted)
                    {
                        if (_displayPositions.ContainsKey(position.UniqueId))
                        {
                            _displayPositions.Remove(position.UniqueId);
                        }
                    }

                    // This rebuild runs only when something was deleted; the add/update path
                    // publishes its own list inside UpdatePositions.
                    SetDisplayList(_displayPositions.Values.ToList());
                    await RaiseDisplayListUpdated(this);
                }
            }
            catch (Exception ex)
            {
                // The nested try keeps a logging failure from escaping the handler.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(OnPositions));
                }
                catch { }
            }
        }

        /// <summary>
        /// Merges a batch into _displayPositions. For example, a new id with QuantityExchange 0 is
        /// ignored, an existing id arriving with 0 is removed, and an existing id with 5 is updated
        /// in place.
        /// </summary>
        private async Task UpdatePositions(List<SWPositionDTO> newPositions)
        {
            try
            {
                foreach (SWPositionDTO position in newPositions)
                {
                    // The per-item try reports a bad DTO through AppFeedback and lets the rest of
                    // the batch apply.
                    try
                    {
                        int posUniqueId = position.UniqueId;

                        if (!_displayPositions.ContainsKey(posUniqueId))
                        {
                            if (position.QuantityExchange != 0)
                            {
                                DisplayPosition displayPosition = new DisplayPosition(position);

                                _displayPositions.Add(posUniqueId, displayPosition);
                            }
                        }
                        else
                        {
                            if (position.QuantityExchange == 0)
                            {
                                _displayPositions.Remove(posUniqueId);
                            }
                            else
                            {
                                _displayPositions[posUniqueId].Update(position);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, MITEVEX.Models.Logging.LoggerLevel.Error);
                    }
                }
                // The list is published once per batch, even when every item failed or nothing
                // changed.
                SetDisplayList(_displayPositions.Values.ToList());
                await RaiseDisplayListUpdated(this);

            }
            catch (Exception ex)
            {

                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, MITEVEX.Models.Logging.LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Subscribes OnPositions to the feed, waits 500 ms, then sets _simInitialised.
        /// </summary>
        private async Task InitialiseSim()
        {
            WinFormsServiceProvider.SWFunnel.SubscribeToPositions(SWSubscribeType.Subscribe, OnPositions);
            await Task.Delay(500);
            _simInitialised = true;
        }

        /// <summary>
        /// A count of 1 lets one caller at a time into the Instance getter.
        /// </summary>
        static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);
    }
}
