/*
 * Keeps the grid's list of execution algos in step with the engine, and can also run a
 * self-contained simulation of random algos. A single shared instance subscribes to algo info,
 * feedback and added/archived/removed notifications, then fills itself in the background from the
 * engine's cached algos. Every change goes into a dictionary keyed by algo Guid. After each change
 * the display list is rebuilt from that dictionary and a display-list update is raised. The Sim_
 * methods keep their own list of fake session algos, change their state by hand or on a
 * half-second timer, and feed them through OnAlgoInfo like live updates.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public partial class DOM_Algos : DisplayObjectManager<DisplayAlgo>
    {
        private static DOM_Algos _instance;
        /// <summary>
        /// Source of truth for the display list, keyed by algo Guid. Each handler below edits it
        /// first and then replaces the display list with a fresh copy of its values.
        /// </summary>
        private IDictionary<Guid, DisplayAlgo> _displayAlgos = new SWConcDictionary<Guid, DisplayAlgo>();
        /// <summary>
        /// Created on the first Sim_StartStop call and reused after that. Its Tag holds whether it
        /// is currently running.
        /// </summary>
        private System.Windows.Forms.Timer _sim_Timer = null;
        /// <summary>
        /// Simulated algos that the timer and the Sim_ commands act on. Removing one from here
        /// stops its updates but does not remove its entry from _displayAlgos.
        /// </summary>
        private List<Sim_SessionAlgo> _sim_SessionAlgos = new List<Sim_SessionAlgo>();
        public static DOM_Algos Instance
        {
            get
            {
                // The static semaphore allows one caller at a time, so two threads asking at once
                // cannot both construct an instance and subscribe twice.
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new DOM_Algos();
                    }
                    return _instance;
                }
                catch (Exception)
                {
                    // If the constructor throws, callers get null rather than an exception. The
                    // next access tries to create the instance again, because _instance is still
                    // null.
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }
        protected DOM_Algos()
        {
            // The subscriptions come before Init so that notifications arriving while the cache
            // loads are not missed. Handlers that fire before an algo is loaded skip unknown Guids
            // but still refresh the list.
            WinFormsServiceProvider.ExecutionAlgoManager.SubscribeToAlgoInfoNotifications(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnAlgoInfo);
            WinFormsServiceProvider.ExecutionAlgoManager.SubscribeToAlgoFeedbackNotifications(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnAlgoFeedback);
            WinFormsServiceProvider.ExecutionAlgoManager.SubscribeToAlgosChangedNotifications(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, OnAlgosChanged);
            Init();
        }
        public void Init()
        {
            // Runs without being awaited, so the constructor returns before the cache is loaded.
            // Any failure is only logged.
            _ = Task.Run(async () =>
            {
                try
                {
                    var cachedAlgos = await WinFormsServiceProvider.ExecutionAlgoManager.GetAllCachedAlgos();
                    foreach (var cachedAlgo in cachedAlgos)
                    {
                        try
                        {
                            var algoGuid = cachedAlgo.Info.AlgoGuid;
                            // Skips Guids already present, for example ones added by an
                            // OnAlgosChanged notification that arrived first, so Add cannot hit a
                            // duplicate key.
                            if (!_displayAlgos.TryGetValue(algoGuid, out var displayAlgo))
                            {
                                var algo = await WinFormsServiceProvider.ExecutionAlgoManager.GetHistoricalAlgo(algoGuid);
                                // Cached algos whose historical algo cannot be loaded are left out
                                // of the display.
                                if (algo == null)
                                    continue;
                                displayAlgo = new DisplayAlgo(cachedAlgo, algo);
                                _displayAlgos.Add(algoGuid, displayAlgo);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure on one cached algo is logged and the loop moves on to the
                            // next, so one bad entry does not stop the rest from loading.
                            await GlobalServices.Logger.Error(e, "Init");
                        }
                    }
                    // Published once after the whole loop, not per algo, so the grid sees a single
                    // update for the initial load.
                    SetDisplayList(_displayAlgos.Values.ToList());
                    await RaiseDisplayListUpdated(this);
                }
                catch (Exception e)
                {
                    try
                    {
                        // Logging is wrapped in its own try so that a logger failure cannot escape
                        // the fire-and-forget task.
                        await WinFormsServiceProvider.Logger.Error_UI(e, "Init");
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }
        /// <summary>
        /// Public so that Sim_Update can feed simulated algos through the same path as live
        /// notifications. Info for an unknown Guid changes nothing, but the list is still rebuilt
        /// and the update raised.
        /// </summary>
        public async Task OnAlgoInfo(AlgoInfoDTO info)
        {
            try
            {
                // Updates the existing DisplayAlgo in place, so a reference the grid already holds
                // sees the new info.
                if (_displayAlgos.TryGetValue(info.AlgoGuid, out var displayAlgo))
                {
                    displayAlgo.UpdateInfo(info);
                }
                SetDisplayList(_displayAlgos.Values.ToList());
                await RaiseDisplayListUpdated(this);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
            }
        }
        /// <summary>
        /// Works the same way as OnAlgoInfo but applies execution feedback, such as fill progress,
        /// to the matching algo.
        /// </summary>
        private async Task OnAlgoFeedback(ExecutionAlgoFeedbackDTO feedback)
        {
            try
            {
                if (_displayAlgos.TryGetValue(feedback.AlgoGuid, out var displayAlgo))
                {
                    displayAlgo.UpdateFeedback(feedback);
                }
                SetDisplayList(_displayAlgos.Values.ToList());
                await RaiseDisplayListUpdated(this);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
            }
        }
        private async Task OnAlgosChanged(AlgosChanged changed)
        {
            try
            {
                var algoGuid = changed.AlgoOverview.Info.AlgoGuid;
                switch (changed.EventType)
                {
                    case AlgoChangedType.Added:
                        {
                            // A new algo is shown only if it is not already listed and the engine
                            // can return its session algo. Otherwise the notification is dropped.
                            if (!_displayAlgos.ContainsKey(algoGuid) && WinFormsServiceProvider.ExecutionAlgoManager.TryGetSessionAlgo(algoGuid, out var algo))
                            {
                                var displayAlgo = new DisplayAlgo(algo);
                                _displayAlgos.Add(algoGuid, displayAlgo);
                            }
                            break;
                        }
                    case AlgoChangedType.Archived:
                        {
                            if (_displayAlgos.TryGetValue(algoGuid, out var displayAlgo))
                            {
                                // An archived algo stays in the list. Its overview is refreshed so
                                // that the display can reflect the archived state.
                                displayAlgo.Update(changed.AlgoOverview);
                            }
                            break;
                        }
                    case AlgoChangedType.Removed:
                        {
                            if (_displayAlgos.ContainsKey(algoGuid))
                            {
                                _displayAlgos.Remove(algoGuid);
                            }
                            break;
                        }
                }
                SetDisplayList(_displayAlgos.Values.ToList());
                await RaiseDisplayListUpdated(this);
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
            }
        }
        /// <summary>
        /// Initial count of 1, so it acts as a mutex around singleton creation in Instance.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Looks up the published display list rather than the dictionary. The historical algo is
        /// loaded lazily on first request and stored on the DisplayAlgo, so later calls reuse it.
        /// Returns null when the Guid is not displayed.
        /// </summary>
        public async Task<DisplayAlgo> TryGetAlgoFromGuid(Guid algoGuid)
        {
            var displayAlgo = GetDisplayList().FirstOrDefault(x => x.AlgoGuid == algoGuid);
            if (displayAlgo != null)
            {
                if (displayAlgo.Algo == null)
                {
                    displayAlgo.Algo = await WinFormsServiceProvider.ExecutionAlgoManager.GetHistoricalAlgo(algoGuid);
                }
            }
            return displayAlgo;
        }

        /// <summary>
        /// Builds count random simulated algos, registers each in both the simulation list and the
        /// dictionary, then publishes them through Sim_Update. Values repeated in the lists below
        /// are picked more often; for example, FinishedRunning has 2 chances in 5 and Binance has 2
        /// in 5.
        /// </summary>
        public void Sim_Init(int count)
        {
            // Blanks the grid straight away. The first OnAlgoInfo call from Sim_Update then
            // rebuilds the list from every entry in _displayAlgos, including any live algos
            // already there.
            SetDisplayList(new List<DisplayAlgo>());
            var states = new List<AlgorithmState>
            {
                AlgorithmState.FinishedRunning,
                AlgorithmState.FinishedRunning,
                AlgorithmState.Ready,
                AlgorithmState.Running,
                AlgorithmState.Stopped
            };
            var exchangeNames = new List<ExchangeName>
            {
                ExchangeName.KrakenSpot,
                ExchangeName.Hyperliquid,
                ExchangeName.Binance,
                ExchangeName.Binance,
                ExchangeName.Bybit
            };
            var kinds = new List<InstrumentKind>
            {
                InstrumentKind.Perp,
                InstrumentKind.Perp,
                InstrumentKind.Spot,
            };
            var sides = new List<OrderSide>
            {
                OrderSide.Buy,
                OrderSide.Sell,
            };
            var symbolExs = new List<string>
            {
                "XBTUSD",
                "BTCUSDT",
                "1000PEPEUSDC",
                "ETH-PERP",
                "BCHBTC-Perpetual",
                "AAVEUSDT"
            };
            var accountNames = new List<string>
            {
                "Fat Finger Fund",
                "To the moon",
                "PEPE Goes Bust",
                "Demon Demo",
                "Testnet Whale"
            };
            var currencys = new List<string>
            {
                "USD",
                "USDT",
                "USDC",
                "cont",
                "BTC",
                "AAVE",
                "1000PEPE"
            };
            var algoNames = new List<ExecutionAlgoName>
            {
                ExecutionAlgoName.SmartTWAP, ExecutionAlgoName.Iceberg, ExecutionAlgoName.LimitChase, ExecutionAlgoName.POV, ExecutionAlgoName.TimeSlice, ExecutionAlgoName.AdaptiveChase
            };
            var random = new Random();
            for (var i = 0; i < count; i++)
            {
                var simSessionAlgo = new Sim_SessionAlgo();
                simSessionAlgo.Set_InstrumentKind(kinds[random.Next(kinds.Count)]);
                simSessionAlgo.Set_SymbolEx(symbolExs[random.Next(symbolExs.Count)]);
                simSessionAlgo.Set_Exchange(exchangeNames[random.Next(exchangeNames.Count)]);
                simSessionAlgo.Set_AccountName(accountNames[random.Next(accountNames.Count)]);
                // Random.Next's upper bound is exclusive, so the volume runs from 0 to 99,999.
                var orderVolume = (decimal)random.Next(0, 100000);
                simSessionAlgo.Set_TotalOrderVolume(orderVolume);
                simSessionAlgo.Set_QuantityExchangeUnit(currencys[random.Next(currencys.Count)]);
                var algoState = states[random.Next(states.Count)];
                simSessionAlgo.Set_State(algoState);
                // Fills follow the state. Finished algos are fully filled, Ready ones have 0, and
                // Running ones get a value in [0, volume), for example up to 49,999 of 50,000.
                if (algoState is AlgorithmState.FinishedRunning)
                {
                    simSessionAlgo.Set_FilledQuantity(orderVolume);
                }
                else if (algoState is AlgorithmState.Running)
                {
                    simSessionAlgo.Set_FilledQuantity(random.Next(0, (int)orderVolume));
                }
                else if (algoState is AlgorithmState.Ready)
                {
                    simSessionAlgo.Set_FilledQuantity(0);
                }
                else if (algoState is AlgorithmState.Stopped || algoState is AlgorithmState.FinishedRunning)
                {
                    // Stopped algos end up at most 80% filled. With a volume of 50,000 the fill
                    // lies in [0, 40,000), and a volume of 0 gives Next(0, 0), which returns 0.
                    simSessionAlgo.Set_FilledQuantity(random.Next(0, (int)(orderVolume * 0.8m)));
                }
                if (algoState is AlgorithmState.FinishedRunning || algoState is AlgorithmState.FinishedRunning || algoState is AlgorithmState.Stopped)
                {
                    // Coin flip: Next(2) returns 0 or 1, so about half of the finished or stopped
                    // algos report open orders. Ready and Running algos keep the field's default
                    // of false.
                    var r = random.Next(2);
                    simSessionAlgo.Set_HasUnfilledOrders(r == 0);
                }
                simSessionAlgo.Set_AlgoName(algoNames[random.Next(algoNames.Count)]);
                simSessionAlgo.Set_Side(sides[random.Next(sides.Count)]);
                _sim_SessionAlgos.Add(simSessionAlgo);
                // The dictionary key comes from GetAlgoGuid. The Sim_ commands look up algos by
                // that same value, so it must match DisplayAlgo.AlgoGuid.
                _displayAlgos.Add(simSessionAlgo.GetAlgoGuid(), new DisplayAlgo(simSessionAlgo));
            }
            Sim_Update();
        }
        /// <summary>
        /// async void, so callers cannot await it and any exception would be lost. The whole body
        /// is therefore wrapped in try/catch and failures are only logged.
        /// </summary>
        private async void Sim_Update()
        {
            try
            {
                // With no simulated algos, no OnAlgoInfo call would raise an update, so one is
                // raised directly. This keeps the grid refreshing after the last simulated algo is
                // cleared or removed.
                if (_sim_SessionAlgos.Count == 0)
                {
                    await RaiseDisplayListUpdated(this);
                    return;
                }
                foreach (var algo in _sim_SessionAlgos)
                {
                    // Each call rebuilds the display list and raises an update, so n simulated
                    // algos cause n refreshes per Sim_Update.
                    await OnAlgoInfo(algo.GetAlgoInfo());
                }
            }
            catch (Exception e)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(e, "Sim_Update");
                }
                catch (Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Toggles the fill simulation. The first call creates the timer and starts it, and each
        /// later call flips between stopped and running.
        /// </summary>
        public void Sim_StartStop()
        {
            if (_sim_Timer == null)
            {
                // A WinForms timer raises Tick on the UI thread, so the tick handler and the Sim_
                // commands do not change the simulation list at the same time when both are called
                // from the UI.
                _sim_Timer = new System.Windows.Forms.Timer
                {
                    Interval = 500
                };
                // Each tick advances only Running algos. Stopped, Ready and finished ones keep
                // their fills.
                _sim_Timer.Tick += (s, e) =>
                {
                    bool change = false;
                    foreach (var sess in _sim_SessionAlgos)
                    {
                        if (sess.GetAlgoInfo().State is AlgorithmState.Running)
                        {
                            var filledVol = sess.GetFeedbackBase().FilledVolume;
                            var totVol = sess.GetFeedbackBase().TotalVolumeToPlace;
                            if (filledVol < totVol)
                            {
                                change = true;
                                // Adds 1% of the total per tick, capped at the total, so an algo
                                // that starts empty fills in about 100 ticks, roughly 50 seconds.
                                // For example, a total of 20,000 with 19,900 filled gives
                                // min(20000, 20100) = 20000.
                                var newVal = Math.Min(totVol, filledVol + totVol * 0.01m);
                                sess.Set_FilledQuantity(newVal);
                                // Reaching the full volume switches the algo to FinishedRunning,
                                // so later ticks skip it.
                                if (newVal == totVol)
                                {
                                    sess.Set_State(AlgorithmState.FinishedRunning);
                                }
                            }
                        }
                    }
                    // Publishes only when some fill moved, so an idle simulation does not refresh
                    // the grid every half second.
                    if (change)
                    {
                        Sim_Update();
                    }
                };
                // Tag starts as false so that the check below reads the new timer as stopped and
                // starts it.
                _sim_Timer.Tag = false;
            }
            // The pattern match treats any Tag that is not a bool as not running.
            var isRunning = _sim_Timer.Tag is bool show && show;
            if (isRunning)
            {
                _sim_Timer.Stop();
                _sim_Timer.Tag = false;
            }
            else
            {
                _sim_Timer.Start();
                _sim_Timer.Tag = true;
            }
        }
        /// <summary>
        /// Marks the chosen simulated algos as Running, which lets the timer advance their fills.
        /// Display rows with no simulated algo behind them are skipped.
        /// </summary>
        public void Sim_StartAlgos(List<DisplayAlgo> algos)
        {
            foreach (var algo in algos)
            {
                var sess = _sim_SessionAlgos.SingleOrDefault(x => x.GetAlgoGuid() == algo.AlgoGuid);
                if (sess != null)
                {
                    sess.Set_State(AlgorithmState.Running);
                }
            }
            Sim_Update();
        }
        /// <summary>
        /// Marks the chosen simulated algos as Stopped, so the timer stops changing their fills.
        /// Their current fill is kept.
        /// </summary>
        public void Sim_StopAlgos(List<DisplayAlgo> algos)
        {
            foreach (var algo in algos)
            {
                var sess = _sim_SessionAlgos.SingleOrDefault(x => x.GetAlgoGuid() == algo.AlgoGuid);
                if (sess != null)
                {
                    sess.Set_State(AlgorithmState.Stopped);
                }
            }
            Sim_Update();
        }
        /// <summary>
        /// Removes the chosen algos from the simulation list only. Their rows stay in _displayAlgos
        /// and on screen but receive no more simulated updates.
        /// </summary>
        public void Sim_ClearAlgos(List<DisplayAlgo> algos)
        {
            foreach (var algo in algos)
            {
                var sess = _sim_SessionAlgos.SingleOrDefault(x => x.GetAlgoGuid() == algo.AlgoGuid);
                if (sess != null)
                {
                    _sim_SessionAlgos.Remove(sess);
                }
            }
            Sim_Update();
        }
        /// <summary>
        /// Clears the open-orders flag on one simulated algo, then republishes every simulated
        /// algo.
        /// </summary>
        public void Sim_CancelOpenOrdersOnAlgos(DisplayAlgo algo)
        {
            var sess = _sim_SessionAlgos.SingleOrDefault(x => x.GetAlgoGuid() == algo.AlgoGuid);
            if (sess != null)
            {
                sess.Set_HasUnfilledOrders(false);
            }
            Sim_Update();
        }
        /// <summary>
        /// Removes rows from the display list and the dictionary as well as from the simulation
        /// list, so, unlike Sim_ClearAlgos, the algo disappears from the grid.
        /// </summary>
        public void Sim_RemoveAlgos(List<DisplayAlgo> algos)
        {
            foreach (var algo in algos)
            {
                // Fetched again on each iteration so that every removal starts from the list set
                // by the previous one.
                var list = GetDisplayList();
                var disp = list.SingleOrDefault(x => x.AlgoGuid == algo.AlgoGuid);
                if (disp != null)
                {
                    list.Remove(disp);
                    _displayAlgos.Remove(disp.AlgoGuid);
                    SetDisplayList(list);
                }
                var sess = _sim_SessionAlgos.SingleOrDefault(x => x.GetAlgoGuid() == algo.AlgoGuid);
                if (sess != null)
                {
                    _sim_SessionAlgos.Remove(sess);
                }
            }
            Sim_Update();
        }
        private partial class Sim_SessionAlgo : ISessionAlgo
        {
            /// <summary>
            /// A separate random Guid from the one given to _algoInfoBase in the constructor.
            /// </summary>
            public Guid _guid = Guid.NewGuid();
            private SWConcDictionary<string, SWOrderDTO> _orders;
            private ExecutionAlgoParameters _paramsBase;
            private ExchangeName _exchangeName;
            public ExecutionAlgoFeedbackDTO _feedbackBase;
            public AlgorithmState _state;
            public ExecutionAlgoName _executionAlgoName;
            public bool _hasUnfilledOrders;
            protected InternalAlgoInfo _algoInfoBase;
            public Sim_SessionAlgo()
            {
                Guid algoGuid = Guid.NewGuid();
                // The info object gets its own new Guid and a new clock when it is created.
                _algoInfoBase = new InternalAlgoInfo(new SWClock(), algoGuid);
                _orders = new SWConcDictionary<string, SWOrderDTO>();
                _paramsBase = new ExecutionAlgoParameters();
                // A fresh ApiKey and account instrument are created so that Set_AccountName and
                // Set_SymbolEx have objects to write into.
                _paramsBase.ApiKeyDTO = new ApiKey().GetApiKeyDTO();
                _paramsBase.AccountInstrument = new AccountInstrumentDTO();
                _feedbackBase = new ExecutionAlgoFeedbackDTO();
            }
            public void Set_InstrumentKind(InstrumentKind instrumentKind)
            {
                // The instrument kind is stored only on an order. Each call adds another order
                // under a new random key instead of replacing the previous one.
                _orders.TryAdd(Guid.NewGuid().ToString(), new SWOrderDTO { InstrumentKind = instrumentKind });
            }
            public void Set_SymbolEx(string symbolEx)
            {
                _paramsBase.AccountInstrument.SymbolExchange = symbolEx;
            }
            public void Set_Exchange(ExchangeName exchangeName)
            {
                _exchangeName = exchangeName;
            }
            public void Set_AccountName(string accountName)
            {
                _paramsBase.ApiKeyDTO.AccountName = accountName;
            }
            public void Set_TotalOrderVolume(decimal totalVolumeToPlace)
            {
                _feedbackBase.TotalVolumeToPlace = totalVolumeToPlace;
            }
            public void Set_QuantityExchangeUnit(string quantityExchangeUnit)
            {
                // The quantity unit is always recorded as a base-currency quantity, with the given
                // string stored as QuoteCurrency.
                _paramsBase.AccountInstrument.DefaultQuantityCurrencyType = CurrencyType.BaseCurrency;
                _paramsBase.AccountInstrument.QuoteCurrency = quantityExchangeUnit;
            }
            public void Set_State(AlgorithmState algorithmState)
            {
                _state = algorithmState;
            }
            public void Set_FilledQuantity(decimal filledVolume)
            {
                _feedbackBase.FilledVolume = filledVolume;
            }
            public void Set_AlgoName(ExecutionAlgoName algoName)
            {
                _executionAlgoName = algoName;
            }
            public void Set_Side(OrderSide orderSide)
            {
                _paramsBase.OrderSide = orderSide;
            }
            public void Set_HasUnfilledOrders(bool hasUnfilledOrders)
            {
                _hasUnfilledOrders = hasUnfilledOrders;
            }

            public List<SWOrderDTO> GetOrders()
            {
                return _orders.ValuesList;
            }

            /// <summary>
            /// Volume-weighted average fill price: the sum of price × quantity over orders, divided
            /// by total filled quantity. For example, 2 filled at 100 and 3 at 110 give (200 + 330)
            /// / 5 = 106. Orders with a null price or quantity are left out of the value sum.
            /// </summary>
            public decimal? GetFillPrice()
            {
                var orders = _orders.ValuesList;
                var filledQuantity = orders.Sum(x => x.FilledQuantity);
                var filledValue = orders.Sum(x =>
                {
                    var avePrice = x.AveragePrice;
                    var filledQuantity = x.FilledQuantity;
                    if (avePrice != null && filledQuantity != null)
                        return avePrice.Value * filledQuantity.Value;
                    return default(decimal?);
                });
                // Enumerable.Sum over nullable decimals skips nulls and returns 0 for no values,
                // so orders with no fills end here with null instead of dividing by zero.
                if (filledQuantity == null || filledQuantity.Value == 0 || filledValue == null)
                    return null;
                return filledValue.Value / filledQuantity.Value;
            }

            /// <summary>
            /// Always reports false, so every simulated algo counts as not loaded from the cache.
            /// </summary>
            public bool WasLoadedFromCache()
            {
                return false;
            }
        }
    }
}
