/*
 * Trades the spread between two instruments, an anchor leg and a contra leg, by sending a market
 * order on each at the same time. Buying the spread buys the contra leg and sells the anchor leg;
 * selling the spread does the reverse. Static validation runs first, then Create builds both legs
 * with quantity caps, and StartMonitoringOnly, StartRunning and Stop pass each state change on to
 * both legs. Each leg order book snapshot goes to OnOrderbookSnapshot, which rebuilds the spread
 * book, publishes it through buffers and then, if the bot is running, tries in turn lockouts,
 * imbalance repair, final orders and taker-taker trades. Leg feedback is merged into bot feedback
 * under a semaphore, and a timer that reschedules itself takes feedback snapshots and re-checks
 * currency conversion and hedge mode.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Bots.Models;
using MITEVEX.Engine.Algos.Bots.Spreader.Models;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Bots;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;

namespace MITEVEX.Engine.Algos.Bots.Spreader
{
    /// <summary>
    /// Owns the anchor and contra legs, the spread order book, the candle history and the
    /// subscriber sets. All trading decisions happen on the order book snapshot path, and all
    /// feedback changes happen on the leg feedback path.
    /// </summary>
    public class SpreaderBot : Bot, ISpreaderBot
    {
        /// <summary>
        /// Downcasts the base feedback object. Both the constructor and
        /// ConstructBotFromSerialisedFileContents store a SpreaderBotFeedback here, so the cast
        /// holds for objects built through those paths.
        /// </summary>
        protected SpreaderBotFeedback _spreaderBotFeedback => (SpreaderBotFeedback)_botFeedback;
        /// <summary>
        /// Downcasts the stored parameters. Validate throws unless the parameters are a
        /// SpreaderBotParametersDTO, and Create and TryEditParams only store parameters that passed
        /// Validate, so every later read sees the derived type.
        /// </summary>
        internal SpreaderBotParametersDTO SpreaderBotParameters => (SpreaderBotParametersDTO)_botParameters;

        /// <summary>
        /// Both leg fields stay null until Create runs. Most methods below read their BotLegGuid or
        /// Params without a null check, so they must not run before Create has succeeded.
        /// </summary>
        private AnchorLeg _anchorLeg;
        private ContraLeg _contraLeg;
        /// <summary>
        /// Time of the last failed or rejected order. DateTime.MinValue means no lockout at first.
        /// OnOrderbookSnapshot skips trading until UnsuccesfulOrderLockoutSeconds have passed since
        /// this time.
        /// </summary>
        private DateTime _lastUnsuccesfulOrderUTC = DateTime.MinValue;
        /// <summary>
        /// Set just before each market order is sent. Both the order lockout and the imbalance
        /// reconciliation wait are measured from it. For example, with OrderLockoutSeconds of 5 and
        /// a last order at 12:00:00, no new trade starts before 12:00:05.
        /// </summary>
        private DateTime _lastTimePlacedOrders = DateTime.MinValue;

        /// <summary>
        /// Buying and selling the spread have separate insufficient-balance lockouts. A shortfall
        /// on one side therefore does not block the other side.
        /// </summary>
        private DateTime _lastInsufficientBalanceToBuySpreadUTC = DateTime.MinValue;
        private DateTime _lastInsufficientBalanceToSellSpreadUTC = DateTime.MinValue;
        /// <summary>
        /// Only this share of the smaller leg trading power is treated as usable. For example,
        /// selling power of 1000 on one leg and buying power of 800 on the other give 0.98 × 800 =
        /// 784 usable.
        /// </summary>
        private decimal _tradingPowerAdjustmentFactor = 0.98M;

        /// <summary>
        /// Width of the no-trade window on each side of a perp funding time, in seconds. A funding
        /// time 45 seconds away gives |45| ≤ 60, so trading is skipped.
        /// </summary>
        private int _lockoutSecondsAroundFundingTime = 60;

        /// <summary>
        /// Latest spread order book built by OnOrderbookSnapshot. It is replaced on every
        /// calculation and is not read elsewhere in this class.
        /// </summary>
        private SpreadOrderbookSnapshot _spreadOrderbookSnapshot;
        /// <summary>
        /// Guards OnOrderbookSnapshot. It is taken with a zero timeout, so a snapshot that arrives
        /// while another is still being handled is dropped rather than queued.
        /// </summary>
        private SemaphoreSlim _orderbookSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Callbacks for spread order book snapshots. Because this is a set, subscribing the same
        /// delegate twice adds it once, and the second Add returns false.
        /// </summary>
        private ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>> _spreadOrderbookSnapshotSubscribers = new ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>>();

        /// <summary>
        /// Buffer created as a last-item buffer, feeding DispatchSpreadOrderbookSnapshot.
        /// </summary>
        protected SWBuffer<SpreadOrderbookSnapshot> _spreadOrderbookSnapshotNotificationBuffer;
        /// <summary>
        /// Buffer created as an all-items buffer, feeding PerformNonCriticalCalcsAndNotifications.
        /// This moves feedback updates and candle building off the trading path.
        /// </summary>
        private SWBuffer<SpreadOrderbookSnapshot> _nonCriticalCalcsAndNotificationsBuffer;
        /// <summary>
        /// Serialises every change to the bot feedback made from snapshots, from parameters and
        /// from leg feedback, so two writers never change the feedback at the same time.
        /// </summary>
        private SemaphoreSlim _botFeedbackSemaphore = new SemaphoreSlim(1, 1);

        private ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>> _spreadCandlesSubscribers = new ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>>();
        /// <summary>
        /// Carries finished-candle and updated-candle messages to DispatchSpreadCandles in the
        /// order they were queued.
        /// </summary>
        protected SWBuffer<SpreadCandleDTOExtended> _spreadCandleNotificationBuffer;

        /// <summary>
        /// The candle currently open for each side and interval. It is set to null once the candle
        /// is final, so the next priced snapshot opens a new one.
        /// </summary>
        private SpreadCandle _lastOneSecondBidCandle;
        private SpreadCandle _lastOneSecondOfferCandle;
        private SpreadCandle _lastOneMinuteBidCandle;
        private SpreadCandle _lastOneMinuteOfferCandle;
        private SpreadCandle _lastTenMinuteBidCandle;
        private SpreadCandle _lastTenMinuteOfferCandle;

        /// <summary>
        /// Candle history per side and interval. Each queue also holds the candle that is still
        /// open, because InitializeNewCandle queues it as soon as it is created.
        /// </summary>
        private ConcurrentQueue<SpreadCandle> _oneSecondBidCandles = new ConcurrentQueue<SpreadCandle>();
        private ConcurrentQueue<SpreadCandle> _oneSecondOfferCandles = new ConcurrentQueue<SpreadCandle>();
        private ConcurrentQueue<SpreadCandle> _oneMinuteBidCandles = new ConcurrentQueue<SpreadCandle>();
        private ConcurrentQueue<SpreadCandle> _oneMinuteOfferCandles = new ConcurrentQueue<SpreadCandle>();
        private ConcurrentQueue<SpreadCandle> _tenMinuteBidCandles = new ConcurrentQueue<SpreadCandle>();
        private ConcurrentQueue<SpreadCandle> _tenMinuteOfferCandles = new ConcurrentQueue<SpreadCandle>();
        /// <summary>
        /// Cap on each candle queue. 300 one-second candles cover five minutes, 300 one-minute
        /// candles cover five hours, and 300 ten-minute candles cover fifty hours.
        /// </summary>
        private const int MaxCandlesCount = 300;

        /// <summary>
        /// Only legs whose instrument kind is in this set are re-checked for hedge mode on each
        /// timer tick.
        /// </summary>
        private HashSet<InstrumentKind> _derivativeInstrumentKindsToCheckForNetMode;

        /// <summary>
        /// The base constructor runs first. The feedback object and the three buffers are then
        /// created here, but the legs are built later in Create.
        /// </summary>
        public SpreaderBot(
            ILogger logger,
            IClock clock,
            BotServicePackage botsServicePackage,
            BotFather botFather) :
            base(logger, clock, botsServicePackage, botFather)
        {
            // Replaces the base feedback with the spread-specific type, keyed to this bot's GUID.
            // _spreaderBotFeedback depends on this replacement.
            _botFeedback = new SpreaderBotFeedback(clock, GetBotGuid());

            // Buffer names are built as the type name, a bar, the first six characters of the bot
            // GUID, a bar, and a role suffix. This keeps buffers from different instances apart in
            // the buffer manager.
            var typename = GetType().Name + "|";
            var instanceID = _botInfo.BotGuid.ToString().Substring(0, 6) + "|";
            var base1 = "SpreadOrderbookSnapshotNotification";
            var base2 = "CandleNotifications";
            var base3 = "NonCriticalCalcsAndNotifications";
            // The value 50 is passed through to the buffer manager as given. Only the latest
            // queued snapshot matters to this last-item buffer.
            _spreadOrderbookSnapshotNotificationBuffer = _botServicePackage.BufferManager.CreateLastItemBuffer<SpreadOrderbookSnapshot>(DispatchSpreadOrderbookSnapshot, 50, typename + instanceID + base1);
            // The non-critical buffer gets every snapshot. Candle building therefore sees each
            // price change, not just the latest one.
            _nonCriticalCalcsAndNotificationsBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<SpreadOrderbookSnapshot>(PerformNonCriticalCalcsAndNotifications, typename + instanceID + base3);
            // The candle buffer gets every candle message, so subscribers receive each dirty
            // candle update in order.
            _spreadCandleNotificationBuffer = _botServicePackage.BufferManager.CreateAllItemsBuffer<SpreadCandleDTOExtended>(DispatchSpreadCandles, typename + instanceID + base2);

            // Perps and futures are the kinds that EnsureThatAccountInstrumentsAreStillInNetMode
            // re-checks at runtime.
            _derivativeInstrumentKindsToCheckForNetMode = new HashSet<InstrumentKind>() { InstrumentKind.Perp, InstrumentKind.Future };
        }

        public override Type GetParamType()
        {
            return typeof(SpreaderBotParametersDTO);
        }

        /// <summary>
        /// Returns a copy of the parameters. The record is copied with a with-expression, then each
        /// leg parameter record is copied the same way and offered to the copy's leg dictionary by
        /// GUID. TryAdd keeps any entry already present under the same key.
        /// </summary>
        public override BotParametersDTO GetParams()
        {
            SpreaderBotParametersDTO prms = SpreaderBotParameters with { };

            foreach (BotLegParameterDTO blps in SpreaderBotParameters.BotLegParameters.Values)
            {
                BotLegParameterDTO blpCopy = blps with { };
                prms.BotLegParameters.TryAdd(blpCopy.BotLegGuid, blpCopy);
            }

            return prms;
        }
        public override Type GetFeedbackType()
        {
            throw new NotImplementedException();
        }
        public override Type GetExpectationsType()
        {
            throw new NotImplementedException();
        }

        public override bool ManagesClientOrderId(string clientOrderId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Packs parameters, expectations, info, the current feedback, every feedback snapshot and
        /// every trade feedback into one PersistedBot and serialises it. The Select cast throws if
        /// any stored snapshot is not a SpreaderBotFeedbackDTO.
        /// </summary>
        internal override string GetSerialisedBotToPersist()
        {
            PersistedBot<SpreaderBotParametersDTO, SpreaderBotFeedbackDTO> pb = new PersistedBot<SpreaderBotParametersDTO, SpreaderBotFeedbackDTO>()
            {
                BotParameters = SpreaderBotParameters,
                BotExpectations = _botExpectations,
                BotInfo = _botInfo.GetDTO(),
                BotFeedback = _spreaderBotFeedback.GetDerivedDTO(),
                BotFeedbackSnapshots = _botFeedbackSnapshots.Select(x => (SpreaderBotFeedbackDTO)x).ToList(),
                BotTradeFeedback = _botTradeFeedback.ToList()
            };

            return SWSerializer.Serialize(pb);
        }

        /// <summary>
        /// Restores the bot state written by GetSerialisedBotToPersist. Only parameters,
        /// expectations, info, feedback and the two queues are restored; _anchorLeg and _contraLeg
        /// are not assigned here.
        /// </summary>
        internal override void ConstructBotFromSerialisedFileContents(string serializedFileContents)
        {
            PersistedBot<SpreaderBotParametersDTO, SpreaderBotFeedbackDTO>? pb = SWSerializer.Deserialize<PersistedBot<SpreaderBotParametersDTO, SpreaderBotFeedbackDTO>>(serializedFileContents);

            _botParameters = pb.BotParameters;
            _botExpectations = pb.BotExpectations;

            // A new SWClock backs the restored info and feedback objects, rather than the clock
            // passed to the constructor.
            IClock clock = new SWClock();

            _botInfo = new BotInfo(clock, pb.BotInfo);
            _botFeedback = new SpreaderBotFeedback(clock, pb.BotFeedback);

            // Restored snapshots and trade feedback are appended to the existing queues in their
            // stored order.
            pb.BotFeedbackSnapshots.ForEach(x => _botFeedbackSnapshots.Enqueue(x));
            pb.BotTradeFeedback.ForEach(x => _botTradeFeedback.Enqueue(x));
        }

        /// <summary>
        /// Builds one row per log entry from the log file. Properties are copied by reflection
        /// wherever a source property name matches a SpreaderBotCSV property name, and the rows are
        /// written tab-separated into a .csv file.
        /// </summary>
        public override async Task WriteBotLogsToCSV()
        {
            // Property lists are read once before the loop. Their order sets both the column order
            // and the header order.
            PropertyInfo[] sbcsvpis = typeof(SpreaderBotCSV).GetProperties();
            PropertyInfo[] blfpis = typeof(BotLegFeedbackDTO).GetProperties();
            PropertyInfo[] sbfpis = typeof(SpreaderBotFeedbackDTO).GetProperties();

            List<BotLogEntryDTO> allEntries = await GetAllLogEntriesFromFile();

            List<SpreaderBotCSV> csvs = new List<SpreaderBotCSV>();

            foreach (BotLogEntryDTO entry in allEntries)
            {
                SpreaderBotCSV csv = new SpreaderBotCSV();
                csv.DateTimeUTC = entry.DateTimeUTC;
                csv.BotLogEntryType = entry.BotLogEntryType.ToString();

                switch (entry.BotLogEntryType)
                {
                    case BotLogEntryType.BotLegFeedback:
                        // Leg feedback entries get a leg name looked up by BotLegGuid, or
                        // "Unknown" if this bot no longer knows that leg.
                        BotLegFeedbackDTO blfd = SWSerializer.Deserialize<BotLegFeedbackDTO>(entry.Entry);
                        BotLeg? botLeg;
                        if (TryGetBotLeg(blfd.BotLegGuid, out botLeg))
                        {
                            csv.LegName = botLeg.BotLegName;
                        }
                        else
                        {
                            csv.LegName = "Unknown";
                        }

                        // Copies each leg feedback property into the row column of the same name.
                        // PropertyInfo.SetValue throws if the types of two same-named properties
                        // do not match.
                        foreach (PropertyInfo blfpi in blfpis)
                        {
                            PropertyInfo? csvpi = sbcsvpis.Where(x => x.Name == blfpi.Name).FirstOrDefault();
                            if (csvpi != null)
                            {
                                csvpi.SetValue(csv, blfpi.GetValue(blfd));
                            }
                        }

                        break;

                    case BotLogEntryType.BotFeedback:
                        SpreaderBotFeedbackDTO sbfd = SWSerializer.Deserialize<SpreaderBotFeedbackDTO>(entry.Entry);

                        // Copies bot feedback properties by name in the same way as the leg
                        // feedback case above.
                        foreach (PropertyInfo sbfpi in sbfpis)
                        {
                            PropertyInfo? csvpi = sbcsvpis.Where(x => x.Name == sbfpi.Name).FirstOrDefault();
                            if (csvpi != null)
                            {
                                csvpi.SetValue(csv, sbfpi.GetValue(sbfd));
                            }
                        }

                        // Per-leg balances are stored in a dictionary keyed by leg GUID, so they
                        // are flattened into anchor and contra columns by hand. This reads
                        // _anchorLeg and _contraLeg, so it needs the legs to exist.
                        if (sbfd.BotLegAvailableBalances.TryGetValue(_anchorLeg.BotLegGuid, out var anchorBalance))
                        {
                            csv.AnchorSymbolSW = anchorBalance.SymbolSW;
                            csv.AnchorAvailableBalance1Currency = anchorBalance.AvailableBalance1Currency;
                            csv.AnchorAvailableBalance1 = anchorBalance.AvailableBalance1;
                            csv.AnchorAvailableBalance1InUserCurrency = anchorBalance.AvailableBalance1InUserCurrency;
                            csv.AnchorAvailableBalance2Currency = anchorBalance.AvailableBalance2Currency;
                            csv.AnchorAvailableBalance2 = anchorBalance.AvailableBalance2;
                            csv.AnchorAvailableBalance2InUserCurrency = anchorBalance.AvailableBalance2InUserCurrency;
                            csv.UserCurrency = anchorBalance.UserCurrency;
                            csv.AnchorSpotAndNetModeBuyingPowerInUserCurrency = anchorBalance.SpotAndNetModeBuyingPowerInUserCurrency;
                            csv.AnchorSpotAndNetModeSellingPowerInUserCurrency = anchorBalance.SpotAndNetModeSellingPowerInUserCurrency;
                        }
                        if (sbfd.BotLegAvailableBalances.TryGetValue(_contraLeg.BotLegGuid, out var contraBalance))
                        {
                            csv.ContraSymbolSW = contraBalance.SymbolSW;
                            csv.ContraAvailableBalance1Currency = contraBalance.AvailableBalance1Currency;
                            csv.ContraAvailableBalance1 = contraBalance.AvailableBalance1;
                            csv.ContraAvailableBalance1InUserCurrency = contraBalance.AvailableBalance1InUserCurrency;
                            csv.ContraAvailableBalance2Currency = contraBalance.AvailableBalance2Currency;
                            csv.ContraAvailableBalance2 = contraBalance.AvailableBalance2;
                            csv.ContraAvailableBalance2InUserCurrency = contraBalance.AvailableBalance2InUserCurrency;
                            csv.ContraSpotAndNetModeBuyingPowerInUserCurrency = contraBalance.SpotAndNetModeBuyingPowerInUserCurrency;
                            csv.ContraSpotAndNetModeSellingPowerInUserCurrency = contraBalance.SpotAndNetModeSellingPowerInUserCurrency;
                        }

                        break;

                    case BotLogEntryType.BotInfo:
                    case BotLogEntryType.TradeFeedback:
                        // We are intentionally not handling these here at this point. We may have a need to do some
                        // of it in the future in which case the item should be deleted from this list.
                    default:
                        // Other entry types keep their raw text, with commas replaced by bars.
                        csv.Contents = entry.Entry.Replace(",", "|");
                        break;
                }

                csvs.Add(csv);
            }

            StringBuilder csvContent = new StringBuilder();
            // Every value is followed by a tab, including the last one on the row. Each row
            // therefore ends with an empty trailing column.
            string separator = "\t";

            // The header row is the SpreaderBotCSV property names, in the same order that the data
            // rows use below.
            foreach (PropertyInfo pi in sbcsvpis)
            {
                csvContent.Append(pi.Name);
                csvContent.Append(separator);
            }
            csvContent.AppendLine();

            foreach (SpreaderBotCSV csv in csvs)
            {
                foreach (PropertyInfo pi in sbcsvpis)
                {
                    object? value = pi.GetValue(csv);
                    // A null value leaves its cell empty but still writes the separator, so later
                    // columns stay aligned.
                    if (value != null)
                    {
                        if (value is DateTime)
                        {
                            DateTime dt = (DateTime)value;

                            // Dates are written with milliseconds so that entries logged within
                            // the same second can still be told apart.
                            csvContent.Append(dt.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                        }
                        else
                        {
                            csvContent.Append(pi.GetValue(csv)?.ToString());
                        }
                    }
                    csvContent.Append(separator);
                }
                csvContent.AppendLine();
            }

            string content = csvContent.ToString();

            // CSV files go into a "CSV" subfolder of the bot persistence folder, which is created
            // if it is missing.
            string folderPath = Path.Combine(MITEVEX.Utilities.FilePathService.FilePathService.GetBotPersistenceFolder(), "CSV");
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // The file name is the construction date, the bot name and the bot GUID. A second
            // export for the same bot overwrites the first.
            string filename = $"{_botInfo.ConstructedUTC.ToString("yyyyMMdd")} - {_botInfo.BotName} - {_botInfo.BotGuid}.csv";
            await File.WriteAllTextAsync(Path.Combine(folderPath, filename), content);
        }

        /// <summary>
        /// Static validation shared by Create and TryEditParams. Structural problems (leg count,
        /// missing anchor, missing contra, min clip, max clip) return at once; other problems are
        /// collected. Warnings do not block creation. Several helpers throw instead of adding
        /// feedback if an account or instrument cannot be found.
        /// </summary>
        public static async Task<List<ValidationFeedback>> Validate(BotParametersDTO prms, SubWay subWay, TheCurrencyConverter theCurrencyConverter, string userBaseCurrency)
        {
            List<ValidationFeedback> feedback = new List<ValidationFeedback>();

            // The spread always has exactly two legs. Any other count stops validation here,
            // because the later lookups assume one anchor and one contra.
            if (prms.BotLegParameters.Count != 2)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Bot Legs",
                    Message = "This bot requires two sets of botlegparameters",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // The anchor is found by its parameter type. The contra is whichever remaining entry
            // has a different BotLegGuid.
            AnchorLegParameterDTO? anchorLegParameter = prms.BotLegParameters.Values.OfType<AnchorLegParameterDTO>().FirstOrDefault();
            if (anchorLegParameter == null)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Anchor Leg",
                    Message = "The SpreaderBot requires an AnchorLegParameter.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // A zero multiplier is recorded as an error, but validation goes on so that other
            // errors are reported in the same pass.
            if (anchorLegParameter.Multiplier == 0)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Anchor Leg Multiplier",
                    Message = "Anchor Leg multiplier cannot be zero. Try 'one' for a default value if you are not sure.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            BotLegParameterDTO? contraLegParameter = prms.BotLegParameters.Values.Where(x => x.BotLegGuid != anchorLegParameter.BotLegGuid).FirstOrDefault();
            if (contraLegParameter == null)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Contra Leg",
                    Message = "Could not find ContraLegParameter from params.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // Different quote currencies only produce a warning. This call throws if either
            // account or instrument cannot be looked up.
            if (!QuoteCurrenciesAreSame(anchorLegParameter, contraLegParameter, subWay))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Quote Currencies",
                    Message = "You have selected 2 instruments with different quote currencies.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            // Exchange, site and symbol are compared together. The same symbol on a different
            // exchange or site is allowed without a warning.
            if (anchorLegParameter.ExchangeName == contraLegParameter.ExchangeName &&
                anchorLegParameter.ExchangeSite == contraLegParameter.ExchangeSite &&
                anchorLegParameter.SymbolSW == contraLegParameter.SymbolSW)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Bot Leg Symbols",
                    Message = "It looks like you have set up the same instrument for both legs of this bot.",
                    ValidationFeedbackType = ValidationFeedbackType.Warning
                });
            }

            // A wrong parameter type is a programming error rather than user input, so it throws
            // instead of adding feedback.
            SpreaderBotParametersDTO? spreaderSpecificPrms = prms as SpreaderBotParametersDTO;

            if (spreaderSpecificPrms == null)
            {
                throw new Exception("Bot parameters for spreader bot must be spreader specific");
            }

            SWExchangeBase swExAnchor;
            AccountInstrumentDTO aiAnchor;
            // Hedge mode is rejected on each leg. The exchange lookup result is checked before
            // HedgeMode is read, so a missing instrument gives its own error instead.
            if (!GetSWExchangeAndAccountInstrument(anchorLegParameter.ApiKeyUniqueId,
                        anchorLegParameter.SymbolSW,
                        subWay,
                        out swExAnchor,
                        out aiAnchor
                        ))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "AccountInstrument",
                    Message = $"Unable to get Instrument from Exchange {anchorLegParameter.ExchangeName.ToString()} with symbol {anchorLegParameter.SymbolSW}.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            else if (aiAnchor.HedgeMode)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Hedge Mode",
                    Message = $"The Anchor Instrument seems to be in Hedge Mode. Hedge mode not supported in spreader bot. Please put instrument in nett mode / one-way mode.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            SWExchangeBase swExContra;
            AccountInstrumentDTO aiContra;
            if (!GetSWExchangeAndAccountInstrument(contraLegParameter.ApiKeyUniqueId,
                        contraLegParameter.SymbolSW,
                        subWay,
                        out swExContra,
                        out aiContra
                        ))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "AccountInstrument",
                    Message = $"Unable to get Instrument from Exchange {contraLegParameter.ExchangeName.ToString()} with symbol {contraLegParameter.SymbolSW}.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }
            else if (aiContra.HedgeMode)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Hedge Mode",
                    Message = $"The Contra Instrument seems to be in Hedge Mode. Hedge mode not supported in spreader bot. Please put instrument in nett mode / one-way mode.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            // A buy threshold at or above the sell threshold is an error. For example, buying at
            // 10 bps and selling at 5 bps overlap.
            if (DoSpreadsOverlap(spreaderSpecificPrms))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Spread Overlap",
                    Message = "The taker taker spread parameters overlap",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
            }

            feedback.Add(new ValidationFeedback()
            {
                PropertyName = "TODO",
                Message = "Search for and fix this: There are currently no instances of min value currency being contracts but we probably should handle it.",
                ValidationFeedbackType = ValidationFeedbackType.Warning
            });

            // The floor for the minimum clip is twice the larger exchange minimum on each leg,
            // then the larger of the two legs. For example, leg minimums of 5 and 10 give floors
            // of 10 and 20, so the min clip must be at least 20.
            decimal customMinInUserCurrency = await GetCustomMinimumInUserCurrency(anchorLegParameter, contraLegParameter, userBaseCurrency, subWay, theCurrencyConverter);

            if (spreaderSpecificPrms.MinClipQuantityUserCurrency < customMinInUserCurrency)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Min Clip Size",
                    Message = "Minimum clip size must be larger than minimum order quantity on both anchor and contra legs. Please increase min clip size and try again.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // Null means neither leg gave a usable maximum. A value at or below zero is treated
            // the same way.
            decimal? customMaxInUserCurrency = await GetCustomMaximumInUserCurrency(anchorLegParameter, contraLegParameter, userBaseCurrency, subWay, theCurrencyConverter);

            if (!customMaxInUserCurrency.HasValue || (customMaxInUserCurrency.HasValue && customMaxInUserCurrency.Value <= 0))
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Max Clip Size",
                    Message = $"Sandwich cannot determine Max Clip Size for Spreader Bot. Unable to start Bot. Please contact Sandwich support to look into this. Also include the exchanges and instruments you were intending to trade.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // Max clip must be strictly greater than min clip. Equal values are rejected, which
            // also keeps the bounds passed to Math.Clamp in GetOrderQuantities in the right order.
            if (spreaderSpecificPrms.MaxClipQuantityUserCurrency <= spreaderSpecificPrms.MinClipQuantityUserCurrency)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Max Clip Size",
                    Message = "Maximum clip size must be more than than Minimum clip size. Please adjust and try again.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // The check above returns on null, so this nullable comparison always has a value by
            // the time it runs.
            if (spreaderSpecificPrms.MaxClipQuantityUserCurrency > customMaxInUserCurrency)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "Max Clip Size",
                    Message = "Maximum clip size must be less than than maximum order quantity on both anchor and contra legs. Please adjust and try again.",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            // A missing total means that direction has no limit. A zero total is accepted; only
            // negative totals are errors.
            if (spreaderSpecificPrms.TotalQuantityToBuyUserCurrency.HasValue)
            {
                if (spreaderSpecificPrms.TotalQuantityToBuyUserCurrency.Value < 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = "Total Quantity To Buy",
                        Message = "This cannot be a negative number",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            if (spreaderSpecificPrms.TotalQuantityToSellUserCurrency.HasValue)
            {
                if (spreaderSpecificPrms.TotalQuantityToSellUserCurrency.Value < 0)
                {
                    feedback.Add(new ValidationFeedback()
                    {
                        PropertyName = "Total Quantity To Sell",
                        Message = "This cannot be a negative number",
                        ValidationFeedbackType = ValidationFeedbackType.Error
                    });
                }
            }

            return feedback;
        }

        /// <summary>
        /// Builds the legs and moves the bot to Ready. The steps run in order: bot logger,
        /// single-creation check, validation, storing parameters, leg caps, legs, session, logs,
        /// and the timer. Any exception is logged, disposes of the logger and is returned inside
        /// the creation feedback instead of being thrown.
        /// </summary>
        public override async Task<BotCreationFeedback> Create(BotParametersDTO parameters, OrderCreationSource creationSource, bool addToSession = true)
        {
            try
            {
                // The feedback GUID is set before anything can fail, so even error feedback
                // carries this bot's GUID.
                _botFeedback.BotGuid = GetBotGuid();

                _botInfo.CreationSource = creationSource;
                _botInfo.BotName = BotName.Spreader;

                // The logger is created first so that the double-creation warning below can be
                // logged. The catch block disposes of it again if creation fails.
                CreateBotLogger();

                // Create may run only once. Any state other than None means an earlier call
                // already got past this point.
                if (_botInfo.State != BotState.None)
                {
                    string errorMessage = "Cannot create " + _botInfo.BotName.ToString() + " Bot more than once.";
                    await AddWarningLogEntryAndNotify(errorMessage);
                    return new BotCreationFeedback(new Exception(errorMessage));
                }

                var validationFeedback = await Validate(parameters, _botServicePackage.SubWay, _botServicePackage.TheCurrencyConverter, _botServicePackage.EngineSettingsService.GetUserBaseCurrency());
                // Any feedback that is not a warning counts as a fault. Only the first fault
                // message is carried in the thrown exception.
                var faults = validationFeedback.Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();

                if (faults.Count > 0)
                {
                    throw new Exception(faults.FirstOrDefault()?.Message ?? "null");
                }

                // Must come before any read of SpreaderBotParameters below, since that property
                // reads _botParameters.
                _botParameters = parameters;
                _userCurrencyAtCreation = _botServicePackage.EngineSettingsService.GetUserBaseCurrency();

                AnchorLegParameterDTO? anchorLegParameter = parameters.BotLegParameters.Values.OfType<AnchorLegParameterDTO>().FirstOrDefault();

                if (anchorLegParameter == null)
                {
                    throw new Exception("The SpreaderBot requires an AnchorLegParameter.");
                }

                BotLegParameterDTO? contraLegParameter = parameters.BotLegParameters.Values.Where(x => x.BotLegGuid != anchorLegParameter.BotLegGuid).FirstOrDefault();

                if (contraLegParameter == null)
                {
                    throw new Exception("Could not find ContraLegParameter from params.");
                }

                decimal customMinInUserCurrency = await GetCustomMinimumInUserCurrency(anchorLegParameter, contraLegParameter, _userCurrencyAtCreation, _botServicePackage.SubWay, _botServicePackage.TheCurrencyConverter);

                // Buying the spread buys the contra leg and sells the anchor leg, so the buy total
                // caps both. Each cap is reduced by the custom minimum plus the min clip. For
                // example, a buy total of 1000, a minimum of 20 and a min clip of 50 give a contra
                // buy cap of 930 and an anchor sell cap of −930.
                decimal maxTotalContraQuantityBuyUserCurrency = decimal.MaxValue;
                if (SpreaderBotParameters.TotalQuantityToBuyUserCurrency.HasValue)
                {
                    maxTotalContraQuantityBuyUserCurrency = SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value - customMinInUserCurrency - SpreaderBotParameters.MinClipQuantityUserCurrency;
                }

                // Sell caps are negative numbers. decimal.MinValue stands for an unlimited sell,
                // just as decimal.MaxValue stands for an unlimited buy.
                decimal maxTotalContraQuantityNegativeSellUserCurrency = decimal.MinValue;
                if (SpreaderBotParameters.TotalQuantityToSellUserCurrency.HasValue)
                {
                    maxTotalContraQuantityNegativeSellUserCurrency = -1 * SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value + customMinInUserCurrency + SpreaderBotParameters.MinClipQuantityUserCurrency;
                }

                // Selling the spread buys the anchor leg, so the sell total caps the anchor buys,
                // reduced by the same minimum and min clip.
                decimal maxTotalAnchorQuantityBuyUserCurrency = decimal.MaxValue;
                if (SpreaderBotParameters.TotalQuantityToSellUserCurrency.HasValue)
                {
                    maxTotalAnchorQuantityBuyUserCurrency = SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value - customMinInUserCurrency - SpreaderBotParameters.MinClipQuantityUserCurrency;
                }

                decimal maxTotalAnchorQuantityNegativeSellUserCurrency = decimal.MinValue;
                if (SpreaderBotParameters.TotalQuantityToBuyUserCurrency.HasValue)
                {
                    maxTotalAnchorQuantityNegativeSellUserCurrency = -1 * SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value + customMinInUserCurrency + SpreaderBotParameters.MinClipQuantityUserCurrency;
                }

                // Each leg is registered in _botLegs under its own GUID. Feedback, info and order
                // book lookups elsewhere all use that key.
                _anchorLeg = new AnchorLeg(_clock, _botServicePackage, this, anchorLegParameter, maxTotalAnchorQuantityBuyUserCurrency, maxTotalAnchorQuantityNegativeSellUserCurrency, _userCurrencyAtCreation);
                _botLegs[_anchorLeg.Params.BotLegGuid] = _anchorLeg;

                _contraLeg = new ContraLeg(_clock, _botServicePackage, this, contraLegParameter, maxTotalContraQuantityBuyUserCurrency, maxTotalContraQuantityNegativeSellUserCurrency, _userCurrencyAtCreation);
                _botLegs[_contraLeg.Params.BotLegGuid] = _contraLeg;

                // Ready allows starting. Trading itself only begins once StartRunning sets the
                // state to Running.
                _botInfo.State = BotState.Ready;
                _botInfo.DisplayState = BotDisplayState.None;
                _botInfo.CreatedUTC = _clock.UTCNow;

                if (addToSession)
                {
                    // Adding to the session can be skipped, for example when the caller handles
                    // session registration itself.
                    await _botFather.AddBotToSession(this);
                }

                await AddLogEntryAndNotify(_botInfo);
                // Copies the buy and sell thresholds into the feedback before the first feedback
                // log entry below, so that entry already shows them.
                await UpdateSpreaderBotFeedbackFromSpreaderBotParameters();
                await AddLogEntryAndNotify(_botFeedback);
                // A Timer created with only a callback does not fire. StartMonitoringOnly starts
                // it later with a due time of 0.
                _dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);

                return new BotCreationFeedback(_botFeedback.BotGuid.ToString());
            }
            catch (Exception ex)
            {
                // HandleExceptionInMainCodePath and BotSpecificExceptionHandling both run before
                // the logger is disposed, so their log entries can still be written.
                await HandleExceptionInMainCodePath(ex);
                await BotSpecificExceptionHandling(ex);
                DisposeOfBotLogger();
                return new BotCreationFeedback(ex);
            }
        }

        /// <summary>
        /// Applies new parameters to a created bot. Validation comes first; accounts and symbols
        /// must match the existing legs. Only the bot-level parameters and the feedback derived
        /// from them are replaced. The leg objects built in Create are not touched here.
        /// </summary>
        public override async Task<List<ValidationFeedback>> TryEditParams(BotParametersDTO prms)
        {
            List<ValidationFeedback> feedback = await Validate(prms, _botServicePackage.SubWay, _botServicePackage.TheCurrencyConverter, _botServicePackage.EngineSettingsService.GetUserBaseCurrency());
            // Warnings do not block the edit. They are returned together with any later checks
            // when the edit succeeds.
            if (feedback.Any(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning))
            {
                return feedback;
            }

            SpreaderBotParametersDTO? specificParams = prms as SpreaderBotParametersDTO;

            if (specificParams == null)
            {
                throw new Exception("Bot parameters for spreader bot must be spreader specific");
            }

            AnchorLegParameterDTO? anchorLegParameter = prms.BotLegParameters.Values.OfType<AnchorLegParameterDTO>().FirstOrDefault();
            if (anchorLegParameter == null)
            {
                throw new Exception("The SpreaderBot requires an AnchorLegParameter: could not find AnchorLegParameter from params.");
            }

            BotLegParameterDTO? contraLegParameter = prms.BotLegParameters.Values.Where(x => x.BotLegGuid != anchorLegParameter.BotLegGuid).FirstOrDefault();
            if (contraLegParameter == null)
            {
                throw new Exception("Could not find ContraLegParameter from params.");
            }

            // Each of the four identity checks (anchor account, contra account, anchor symbol,
            // contra symbol) returns on the first mismatch. The caller therefore sees one identity
            // error at a time.
            if (anchorLegParameter.ApiKeyUniqueId != _anchorLeg.Params.ApiKeyUniqueId)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "ApiKeyUniqueId Anchor Leg",
                    Message = "Cannot change Accounts when editing bot parameters",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });
                return feedback;
            }

            if (contraLegParameter.ApiKeyUniqueId != _contraLeg.Params.ApiKeyUniqueId)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "ApiKeyUniqueId Contra Leg",
                    Message = "Cannot change Accounts when editing bot parameters",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });

                return feedback;
            }

            if (anchorLegParameter.SymbolSW != _anchorLeg.Params.SymbolSW)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "SymbolSW Anchor Leg",
                    Message = "Cannot change symbol when editing bot parameters",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });

                return feedback;
            }

            if (contraLegParameter.SymbolSW != _contraLeg.Params.SymbolSW)
            {
                feedback.Add(new ValidationFeedback()
                {
                    PropertyName = "SymbolSW Contra Leg",
                    Message = "Cannot change symbol when editing bot parameters",
                    ValidationFeedbackType = ValidationFeedbackType.Error
                });

                return feedback;
            }

            // The new parameters take effect at the next snapshot, because every trading method
            // reads SpreaderBotParameters fresh each time.
            _botParameters = specificParams;
            await UpdateSpreaderBotFeedbackFromSpreaderBotParameters();

            // Marks the info as changed so that the log entry and notification that follow carry
            // the edit.
            _botInfo.IsDirty = true;
            await AddLogEntryAndNotify(_botInfo);

            return feedback;
        }

        /// <summary>
        /// The base class decides first whether monitoring may start. Both legs then start, and
        /// currency conversion is checked for both instruments, all four tasks at once. If any task
        /// throws, the catch returns false and the state is not set to Monitoring.
        /// </summary>
        public override async Task<bool> StartMonitoringOnly()
        {
            try
            {
                if (!await base.StartMonitoringOnly())
                {
                    return false;
                }

                var tasks = new Task[]
                {
                    _anchorLeg.StartMonitoringOnly(),
                    _contraLeg.StartMonitoringOnly(),
                    EnsureThatCurrencyConversionWorks(_anchorLeg.AccountInstrument, _botServicePackage.EngineSettingsService.GetUserBaseCurrency(), _botServicePackage.TheCurrencyConverter),
                    EnsureThatCurrencyConversionWorks(_contraLeg.AccountInstrument, _botServicePackage.EngineSettingsService.GetUserBaseCurrency(), _botServicePackage.TheCurrencyConverter),
                };

                await Task.WhenAll(tasks).WithAggregatedExceptions();

                // A due time of 0 with no period makes the timer fire once right away. Each tick
                // then schedules the next one itself.
                _dataCaptureAndFeedbackTimer.Change(0, Timeout.Infinite);
                _botInfo.State = BotState.Monitoring;
                await AddLogEntryAndNotify(_botInfo);

                return true;
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await BotSpecificExceptionHandling(ex);
                return false;
            }
        }

        /// <summary>
        /// Running is what lets OnOrderbookSnapshot go past publishing and into trading. It is only
        /// set once both legs have started.
        /// </summary>
        public override async Task<bool> StartRunning()
        {
            try
            {
                if (!await base.StartRunning())
                {
                    return false;
                }

                var tasks = new Task[]
                {
                    _anchorLeg.StartRunning(),
                    _contraLeg.StartRunning(),
                };

                await Task.WhenAll(tasks).WithAggregatedExceptions();

                _botInfo.State = BotState.Running;
                _botInfo.StartedUTC = _clock.UTCNow;
                await AddLogEntryAndNotify(_botInfo);

                return true;
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await BotSpecificExceptionHandling(ex);
                return false;
            }
        }

        /// <summary>
        /// Stops the base first, then both legs together. In debug builds the CSV export runs in
        /// the background after a 6 second delay, and any error from it is ignored.
        /// </summary>
        public override async Task<bool> Stop(BotStopReason stopReason)
        {
            try
            {
                if (!await base.Stop(stopReason))
                {
                    return false;
                }

                var tasks = new Task[]
                {
                    _anchorLeg.Stop(stopReason),
                    _contraLeg.Stop(stopReason),
                };

                await Task.WhenAll(tasks).WithAggregatedExceptions();

                if (BuildConfigStatics.IsDebug)
                {
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await Task.Delay(6000);
                            await WriteBotLogsToCSV();
                        }
                        catch (Exception) { }
                    });
                }
                return true;
            }
            catch (Exception ex)
            {
                await HandleExceptionInMainCodePath(ex);
                await BotSpecificExceptionHandling(ex);
                return false;
            }
        }

        /// <summary>
        /// Adds or removes a spread snapshot callback. The returned value is false for a duplicate
        /// subscribe or for removing a callback that was not there.
        /// </summary>
        public virtual Task<bool> SubscribeToSpreadOrderBookSnapshots(SWSubscribeType subscribe, Func<SpreadOrderbookSnapshot, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return Task.FromResult(_spreadOrderbookSnapshotSubscribers.Add(callback));
            }
            else
            {
                return Task.FromResult(_spreadOrderbookSnapshotSubscribers.TryRemove(callback));
            }
        }

        /// <summary>
        /// Same pattern as the snapshot subscription, for candle callbacks.
        /// </summary>
        public virtual Task<bool> SubscribeToSpreaderBotCandles(SWSubscribeType subscribe, Func<SpreadCandleDTOExtended, Task> callback)
        {
            if (subscribe == SWSubscribeType.Subscribe)
            {
                return Task.FromResult(_spreadCandlesSubscribers.Add(callback));
            }
            else
            {
                return Task.FromResult(_spreadCandlesSubscribers.TryRemove(callback));
            }
        }

        /// <summary>
        /// Each channel is reported from a new set built from the current callbacks, so later
        /// subscribe calls do not change the list returned here. Channels with no subscribers are
        /// left out.
        /// </summary>
        protected override List<SWSubscription> GetBotSpecificSubscriptions()
        {
            List<SWSubscription> subs = new List<SWSubscription>();

            if (!_spreadOrderbookSnapshotSubscribers.IsEmpty)
            {
                ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>> sobsSubscribersCopy = new ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>>(_spreadOrderbookSnapshotSubscribers);
                subs.AddRange(ExchangeUtils.GetBasicSWSubscriptions<SpreadOrderbookSnapshot>(SWChannel.SpreadOrderbookSnapshots.ToString(), sobsSubscribersCopy));
            }

            if (!_spreadCandlesSubscribers.IsEmpty)
            {
                ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>> candlesSubscribersCopy = new ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>>(_spreadCandlesSubscribers);
                subs.AddRange(ExchangeUtils.GetBasicSWSubscriptions<SpreadCandleDTOExtended>(SWChannel.SpreaderBotCandles.ToString(), candlesSubscribersCopy));
            }

            return subs;
        }

        /// <summary>
        /// Same as the overload above, but passes invocationTargetClass through to the subscription
        /// helper.
        /// </summary>
        protected override List<SWSubscription> GetBotSpecificSubscriptions(object invocationTargetClass)
        {
            List<SWSubscription> subs = new List<SWSubscription>();

            if (!_spreadOrderbookSnapshotSubscribers.IsEmpty)
            {
                ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>> sobsSubscribersCopy = new ConcurrentHashSet<Func<SpreadOrderbookSnapshot, Task>>(_spreadOrderbookSnapshotSubscribers);
                subs.AddRange(ExchangeUtils.GetBasicSWSubscriptions<SpreadOrderbookSnapshot>(SWChannel.SpreadOrderbookSnapshots.ToString(), sobsSubscribersCopy, invocationTargetClass));
            }

            if (!_spreadCandlesSubscribers.IsEmpty)
            {
                ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>> candlesSubscribersCopy = new ConcurrentHashSet<Func<SpreadCandleDTOExtended, Task>>(_spreadCandlesSubscribers);
                subs.AddRange(ExchangeUtils.GetBasicSWSubscriptions<SpreadCandleDTOExtended>(SWChannel.SpreaderBotCandles.ToString(), candlesSubscribersCopy, invocationTargetClass));
            }

            return subs;
        }

        /// <summary>
        /// Callbacks run one after another, each awaited. A callback that throws ends the loop, so
        /// callbacks after it miss that snapshot.
        /// </summary>
        private async Task DispatchSpreadOrderbookSnapshot(SpreadOrderbookSnapshot sobs)
        {
            foreach (var sub in _spreadOrderbookSnapshotSubscribers)
            {
                await sub.Invoke(sobs);
            }
        }

        private async Task DispatchSpreadCandles(SpreadCandleDTOExtended args)
        {
            foreach (var sub in _spreadCandlesSubscribers)
            {
                await sub.Invoke(args);
            }
        }

        /// <summary>
        /// Runs for every leg order book update. Once both legs have a snapshot, it builds the
        /// spread book and publishes it. If the bot is running, it then goes through the order
        /// lockouts, imbalance repair, the funding-time window, final orders and taker-taker
        /// trades, stopping at the first step that returns true.
        /// </summary>
        internal override async Task OnOrderbookSnapshot(Guid botLegGuid, OrderBookSnapshot obs)
        {
            await base.OnOrderbookSnapshot(botLegGuid, obs);

            // A zero timeout never waits. If a previous snapshot is still being handled, this one
            // is dropped, and the next update uses the newest leg books anyway.
            if (!await _orderbookSemaphore.WaitAsync(0))
            {
                return;
            }

            try
            {
                OrderBookSnapshot? anchorObs;
                // The spread needs both legs. Until each leg has delivered a snapshot, nothing is
                // built or published; the finally block still releases the semaphore.
                if (!_botLegOrderbookSnapshots.TryGetValue(_anchorLeg.BotLegGuid, out anchorObs)) { return; }

                OrderBookSnapshot? contraObs;
                if (!_botLegOrderbookSnapshots.TryGetValue(_contraLeg.BotLegGuid, out contraObs)) { return; }

                AnchorLegParameterDTO? anchorParams = _anchorLeg.Params as AnchorLegParameterDTO;
                if (anchorParams == null)
                {
                    throw new Exception("Unable to cast AnchorLegParameter into its required type.");
                }

                decimal multiplier = anchorParams.Multiplier;

                // Combines the two leg books using the anchor multiplier, with depth limited by
                // the max clip size. The value 30 is passed through to the calculator as given.
                SpreadOrderbookSnapshot spreadOrderbookSnapshot = SpreadOrderbookCalculator.CalculateSpreadOrderBookSnapshot(
                        anchorObs,
                        multiplier,
                        contraObs,
                        GetBotGuid(),
                        SpreaderBotParameters.MaxClipQuantityUserCurrency,
                        30
                        );

                // The spread is published and queued for candles before the state check, so a bot
                // that is only monitoring still shows the spread and its candles.
                _spreadOrderbookSnapshot = spreadOrderbookSnapshot;
                await _spreadOrderbookSnapshotNotificationBuffer.Enqueue(spreadOrderbookSnapshot);
                await _nonCriticalCalcsAndNotificationsBuffer.Enqueue(spreadOrderbookSnapshot);

                if (_botInfo.State != BotState.Running) { return; }

                DateTime now = _clock.UTCNow;

                // Two separate lockouts apply. The first runs for OrderLockoutSeconds after any
                // order was sent; the second runs for UnsuccesfulOrderLockoutSeconds after a
                // failed order.
                if (now < _lastTimePlacedOrders.AddSeconds(SpreaderBotParameters.OrderLockoutSeconds)) { return; }
                if (now < _lastUnsuccesfulOrderUTC.AddSeconds(SpreaderBotParameters.UnsuccesfulOrderLockoutSeconds)) { return; }

                SpreaderBotLegFeedbackDTO? anchorLegFeedback;
                // Trading needs feedback for both legs in their spreader-specific form. Without it
                // the snapshot is only published.
                if (!TryGetAnchorLegFeedbackDTO(out anchorLegFeedback))
                {
                    return;
                }

                SpreaderBotLegFeedbackDTO? contraLegFeedback;
                if (!TryGetContraLegFeedbackDTO(out contraLegFeedback))
                {
                    return;
                }

                // A single feedback DTO is taken here and passed to every step below, so they all
                // see the same values.
                SpreaderBotFeedbackDTO spreaderBotFeedback = _spreaderBotFeedback.GetDerivedDTO();

                // Imbalance handling comes first. A true result means a repair trade was sent or
                // the bot is waiting for reconciliation, and no other trading happens on this
                // snapshot.
                if (await ManageImbalanceOrWaitABit(now, anchorLegFeedback, contraLegFeedback, spreaderBotFeedback))
                {
                    return;
                }

                // When enabled, trading is skipped within the lockout window around the next or
                // previous funding time of either leg. For example, a funding time 45 seconds
                // ahead gives |−45| ≤ 60, so the bot logs a message and skips.
                if (SpreaderBotParameters.DontTradeCloseToPerpsFundingTime)
                {
                    if (anchorLegFeedback.FundingDateTimeUTC.HasValue)
                    {
                        if (Math.Abs((anchorLegFeedback.FundingDateTimeUTC.Value - now).TotalSeconds) <= _lockoutSecondsAroundFundingTime)
                        {
                            await AddInfoLogEntryAndNotify(_botInfo.BotName.ToString() + " is set up not to trade within " + _lockoutSecondsAroundFundingTime.ToString() + " seconds of the perp's funding time.");
                            return;
                        }
                    }

                    if (anchorLegFeedback.PreviousFundingDateTimeUTC.HasValue)
                    {
                        if (Math.Abs((anchorLegFeedback.PreviousFundingDateTimeUTC.Value - now).TotalSeconds) <= _lockoutSecondsAroundFundingTime)
                        {
                            await AddInfoLogEntryAndNotify(_botInfo.BotName.ToString() + " is set up not to trade within " + _lockoutSecondsAroundFundingTime.ToString() + " seconds of the perp's funding time.");
                            return;
                        }
                    }

                    if (contraLegFeedback.FundingDateTimeUTC.HasValue)
                    {
                        if (Math.Abs((contraLegFeedback.FundingDateTimeUTC.Value - now).TotalSeconds) <= _lockoutSecondsAroundFundingTime)
                        {
                            await AddInfoLogEntryAndNotify(_botInfo.BotName.ToString() + " is set up not to trade within " + _lockoutSecondsAroundFundingTime.ToString() + " seconds of the perp's funding time.");
                            return;
                        }
                    }

                    if (contraLegFeedback.PreviousFundingDateTimeUTC.HasValue)
                    {
                        if (Math.Abs((contraLegFeedback.PreviousFundingDateTimeUTC.Value - now).TotalSeconds) <= _lockoutSecondsAroundFundingTime)
                        {
                            await AddInfoLogEntryAndNotify(_botInfo.BotName.ToString() + " is set up not to trade within " + _lockoutSecondsAroundFundingTime.ToString() + " seconds of the perp's funding time.");
                            return;
                        }
                    }
                }

                // Final orders are checked before taker-taker trading, so a side that is close to
                // its total is finished off instead of being clipped again.
                if (await PrepareOrPlaceFinalOrdersIfClose(anchorLegFeedback, contraLegFeedback, spreaderBotFeedback))
                {
                    return;
                }

                if (await TradeTakerTaker(spreadOrderbookSnapshot, anchorLegFeedback, contraLegFeedback, spreaderBotFeedback))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the exception handlers themselves are swallowed, so the finally
                // block always releases the semaphore.
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await BotSpecificExceptionHandling(ex);
                }
                catch (Exception) { }
            }
            finally
            {
                // Releases only after all trading awaits have finished, which keeps the whole
                // decision for one snapshot serial.
                _orderbookSemaphore?.Release();
            }
        }

        /// <summary>
        /// Needs the leg info DTOs for the completion thresholds. Buy-side final orders come first;
        /// sell-side is only tried if no buy-side action was taken.
        /// </summary>
        private async Task<bool> PrepareOrPlaceFinalOrdersIfClose(BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            SpreaderBotLegInfoDTO? anchorLegInfo;
            if (!TryGetAnchorLegInfoDTO(out anchorLegInfo)) { return false; }

            SpreaderBotLegInfoDTO? contraLegInfo;
            if (!TryGetContraLegInfoDTO(out contraLegInfo)) { return false; }

            var finalBuyOrdersTraded = await PrepareOrPlaceFinalBuyOrders(anchorLegFeedback, contraLegFeedback, anchorLegInfo, contraLegInfo, spreaderBotFeedback);
            if (finalBuyOrdersTraded) { return finalBuyOrdersTraded; }

            return await PrepareOrPlaceFinalSellOrders(anchorLegFeedback, contraLegFeedback, anchorLegInfo, contraLegInfo, spreaderBotFeedback);
        }

        private async Task<bool> PrepareOrPlaceFinalBuyOrders(BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotLegInfoDTO anchorLegInfo, SpreaderBotLegInfoDTO contraLegInfo, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            // The buy side is done once the contra leg has finished buying, the anchor leg has
            // finished selling, or the final buy trade has already been sent.
            if (contraLegFeedback.IsFinishedBuying || anchorLegFeedback.IsFinishedSelling || spreaderBotFeedback.FinalBuyTradeHasBeenPlaced)
            {
                return false;
            }

            // Sell quantities are negative, so they are compared by absolute value. For example, a
            // threshold of 900 and an anchor sell fill of −905 give 905 ≥ 900, so the buy side is
            // close to completion.
            bool contraLegBuyIsCloseToCompletion = contraLegFeedback.FilledQuantityBuysUserCurrency >= contraLegInfo.VolumeBeyondWhichToPlaceFinalBuyTrade;
            bool anchorLegSellIsCloseToCompletion = Math.Abs(anchorLegFeedback.FilledQuantitySellsUserCurrency) >= Math.Abs(anchorLegInfo.VolumeBeyondWhichToPlaceFinalSellTrade);
            if (contraLegBuyIsCloseToCompletion || anchorLegSellIsCloseToCompletion)
            {
                // Open orders are cancelled first, followed by a 500 ms pause. Returning true ends
                // this snapshot, and a later snapshot sends the final orders once nothing is left
                // open.
                if (HasUnfilledOrders())
                {
                    await CancelAllOpenOrdersInternal();
                    await AddInfoLogEntryAndNotify("SpreaderBot is cancelling all open orders in preparation of final buy order placement.");
                    await Task.Delay(500);

                    return true;
                }
                else
                {
                    await AddInfoLogEntryAndNotify("SpreaderBot is placing final buy order.");
                    // Each leg is traded for exactly its remaining quantity, without clamping. The
                    // flag is set whatever the result, so the final buy is sent at most once.
                    bool traded = await PlaceFinalTrades(_contraLeg, contraLegFeedback.BuyQuantityRemainingUserCurrency, _anchorLeg, anchorLegFeedback.SellQuantityRemainingUserCurrency);
                    _spreaderBotFeedback.FinalBuyTradeHasBeenPlaced = true;
                    await AddLogEntryAndNotify(_spreaderBotFeedback);

                    return traded;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of the buy-side method. Selling the spread buys the anchor leg and sells the
        /// contra leg, so the roles of the two legs are swapped.
        /// </summary>
        private async Task<bool> PrepareOrPlaceFinalSellOrders(BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotLegInfoDTO anchorLegInfo, SpreaderBotLegInfoDTO contraLegInfo, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            if (anchorLegFeedback.IsFinishedBuying || contraLegFeedback.IsFinishedSelling || spreaderBotFeedback.FinalSellTradeHasBeenPlaced)
            {
                return false;
            }

            bool anchorLegBuyIsCloseToCompletion = anchorLegFeedback.FilledQuantityBuysUserCurrency >= anchorLegInfo.VolumeBeyondWhichToPlaceFinalBuyTrade;
            bool contraLegSellIsCloseToCompletion = Math.Abs(contraLegFeedback.FilledQuantitySellsUserCurrency) >= Math.Abs(contraLegInfo.VolumeBeyondWhichToPlaceFinalSellTrade);

            if (contraLegSellIsCloseToCompletion || anchorLegBuyIsCloseToCompletion)
            {
                if (HasUnfilledOrders())
                {
                    await CancelAllOpenOrdersInternal();
                    await AddInfoLogEntryAndNotify("SpreaderBot is cancelling all open orders in preparation of final sell order placement.");
                    await Task.Delay(500);

                    return true;
                }
                else
                {
                    await AddInfoLogEntryAndNotify("SpreaderBot is placing final sell order.");
                    // The anchor leg buys its remaining buy quantity and the contra leg sells its
                    // remaining, negative, sell quantity.
                    bool traded = await PlaceFinalTrades(_anchorLeg, anchorLegFeedback.BuyQuantityRemainingUserCurrency, _contraLeg, contraLegFeedback.SellQuantityRemainingUserCurrency);
                    _spreaderBotFeedback.FinalSellTradeHasBeenPlaced = true;
                    await AddLogEntryAndNotify(_spreaderBotFeedback);

                    return traded;
                }
            }
            return false;
        }

        /// <summary>
        /// Buying is tried first. Selling is only tried when no buy trade was sent on this
        /// snapshot.
        /// </summary>
        private async Task<bool> TradeTakerTaker(SpreadOrderbookSnapshot spreadOrderbookSnapshot, BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            bool buyOrderResult = await BuyTakerTaker(spreadOrderbookSnapshot, anchorLegFeedback, contraLegFeedback, spreaderBotFeedback);
            if (buyOrderResult) { return buyOrderResult; }

            return await SellTakerTaker(spreadOrderbookSnapshot, anchorLegFeedback, contraLegFeedback, spreaderBotFeedback);
        }

        /// <summary>
        /// Buys the spread with market orders when the best spread offer is at or below the buy
        /// threshold. The size is the smallest of three amounts: the offer depth within the
        /// threshold, the usable trading power, and the max clip.
        /// </summary>
        private async Task<bool> BuyTakerTaker(SpreadOrderbookSnapshot spreadOrderbookSnapshot, BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            if (!SpreaderBotParameters.SpreadAtWhichToBuyTakerTakerInBps.HasValue)
            {
                return false;
            }

            // The best offer comes first in the ascending list. If it is already above the
            // threshold, no level can qualify.
            if (spreadOrderbookSnapshot.AscendingOrderedOffers.Count == 0) { return false; }
            if (spreadOrderbookSnapshot.AscendingOrderedOffers[0].SpreadPriceInBps > SpreaderBotParameters.SpreadAtWhichToBuyTakerTakerInBps.Value) { return false; }
            // The last level holds the cumulative size of the whole book. If the full depth is
            // below the min clip, the trade is skipped.
            var spreadQuantityWorstBprice = spreadOrderbookSnapshot.AscendingOrderedOffers[spreadOrderbookSnapshot.AscendingOrderedOffers.Count - 1].CumulativeSizeInUserCurrency;
            if (spreadQuantityWorstBprice < SpreaderBotParameters.MinClipQuantityUserCurrency)
            {
                return false;
            }

            if (contraLegFeedback.IsFinishedBuying || anchorLegFeedback.IsFinishedSelling || spreaderBotFeedback.FinalBuyTradeHasBeenPlaced)
            {
                return false;
            }

            // During the insufficient-balance lockout for buying, the buy side is skipped, but the
            // sell side can still trade.
            if (_clock.UTCNow < _lastInsufficientBalanceToBuySpreadUTC.AddSeconds(SpreaderBotParameters.InsufficientBalanceLockoutSeconds))
            {
                return false;
            }

            // Buying the spread needs selling power on the anchor leg and buying power on the
            // contra leg. The smaller of the two is reduced by the adjustment factor.
            decimal minPossibleTradingPowerInUserCurrency = _tradingPowerAdjustmentFactor * Math.Min(anchorLegFeedback.AvailableBalance.SpotAndNetModeSellingPowerInUserCurrency, contraLegFeedback.AvailableBalance.SpotAndNetModeBuyingPowerInUserCurrency);

            // With a buy total set, too little trading power starts the lockout and skips the buy.
            // Without a total, the code continues; GetOrderQuantities later clamps a small size
            // back up to the min clip.
            if(minPossibleTradingPowerInUserCurrency < SpreaderBotParameters.MinClipQuantityUserCurrency)
            {
                if(SpreaderBotParameters.TotalQuantityToBuyUserCurrency.HasValue)
                {
                    await AddInfoLogEntryAndNotify("Insufficient available trading power in one of the legs to buy the spread for MinClipQuantityUserCurrency. The spread won't be bought for the next " + SpreaderBotParameters.InsufficientBalanceLockoutSeconds.ToString() + " seconds. If you wanted this bot to finish, please top up the required margin / balances. To safely account for fees, slippage and leverage considerations, this bot only regards " + _tradingPowerAdjustmentFactor.ToString() + " times the theoretical available trading power as usable.");
                    _lastInsufficientBalanceToBuySpreadUTC = _clock.UTCNow;
                    return false;
                }
            }

            // The trade is never larger than the max clip, even when more trading power is
            // available.
            decimal maxPossibleTradeSizeInUserCurrency = Math.Min(minPossibleTradingPowerInUserCurrency, SpreaderBotParameters.MaxClipQuantityUserCurrency);

            // Walks down the offers until one is above the threshold or one reaches the size
            // limit. For example, with levels at (5 bps, 100), (8 bps, 250), (12 bps, 400), a
            // threshold of 10 and a limit of 300, the walk stops at 12 bps and the trade size is
            // 250.
            int lastIndex = 0;
            for (lastIndex = 0; lastIndex < spreadOrderbookSnapshot.AscendingOrderedOffers.Count; lastIndex++)
            {
                if (spreadOrderbookSnapshot.AscendingOrderedOffers[lastIndex].SpreadPriceInBps > SpreaderBotParameters.SpreadAtWhichToBuyTakerTakerInBps.Value) { break; }
                if (spreadOrderbookSnapshot.AscendingOrderedOffers[lastIndex].CumulativeSizeInUserCurrency >= maxPossibleTradeSizeInUserCurrency)
                {
                    // When a level reaches the size limit, the index moves past it so that level
                    // is counted. With a limit of 200 in the example above, the size becomes
                    // min(250, 200) = 200.
                    lastIndex++;
                    break;
                }
            }

            // Zero means no level qualified, so there is nothing to trade.
            if (lastIndex == 0)
            {
                return false;
            }
            else
            {
                var spreadQuantityInUserCurrency = Math.Min(spreadOrderbookSnapshot.AscendingOrderedOffers[lastIndex - 1].CumulativeSizeInUserCurrency, maxPossibleTradeSizeInUserCurrency);

                // Buying the spread: the contra leg buys and the anchor leg sells the same
                // user-currency amount.
                return await ExecuteTakerTakerTrades(_contraLeg, _anchorLeg, spreadQuantityInUserCurrency);
            }
        }

        /// <summary>
        /// Mirror of BuyTakerTaker for selling the spread. It walks the descending bids while they
        /// are at or above the sell threshold, and uses anchor buying power together with contra
        /// selling power.
        /// </summary>
        private async Task<bool> SellTakerTaker(SpreadOrderbookSnapshot spreadOrderbookSnapshot, BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            if (!SpreaderBotParameters.SpreadAtWhichToSellTakerTakerInBps.HasValue)
            {
                return false;
            }

            if (spreadOrderbookSnapshot.DescendingOrderedBids.Count == 0) { return false; }
            // The best bid comes first in the descending list. If it is already below the sell
            // threshold, the sell side is skipped.
            if (spreadOrderbookSnapshot.DescendingOrderedBids[0].SpreadPriceInBps < SpreaderBotParameters.SpreadAtWhichToSellTakerTakerInBps.Value) { return false; }
            var spreadQuantityWorstBprice = spreadOrderbookSnapshot.DescendingOrderedBids[spreadOrderbookSnapshot.DescendingOrderedBids.Count - 1].CumulativeSizeInUserCurrency;
            if (spreadQuantityWorstBprice < SpreaderBotParameters.MinClipQuantityUserCurrency)
            {
                return false;
            }

            if (anchorLegFeedback.IsFinishedBuying || contraLegFeedback.IsFinishedSelling || spreaderBotFeedback.FinalSellTradeHasBeenPlaced)
            {
                return false;
            }

            if (_clock.UTCNow < _lastInsufficientBalanceToSellSpreadUTC.AddSeconds(SpreaderBotParameters.InsufficientBalanceLockoutSeconds))
            {
                return false;
            }

            // Selling the spread needs buying power on the anchor leg and selling power on the
            // contra leg, reduced by the same adjustment factor.
            decimal minPossibleTradingPowerInUserCurrency = _tradingPowerAdjustmentFactor * Math.Min(anchorLegFeedback.AvailableBalance.SpotAndNetModeBuyingPowerInUserCurrency, contraLegFeedback.AvailableBalance.SpotAndNetModeSellingPowerInUserCurrency);

            if (minPossibleTradingPowerInUserCurrency < SpreaderBotParameters.MinClipQuantityUserCurrency)
            {
                if (SpreaderBotParameters.TotalQuantityToSellUserCurrency.HasValue)
                {
                    await AddInfoLogEntryAndNotify("Insufficient available trading power in one of the legs to sell the spread for MinClipQuantityUserCurrency. The spread won't be sold for the next " + SpreaderBotParameters.InsufficientBalanceLockoutSeconds.ToString() + " seconds. If you wanted this bot to finish, please top up the required margin / balances. To safely account for fees, slippage and leverage considerations, this bot only regards " + _tradingPowerAdjustmentFactor.ToString() + " times the theoretical available trading power as usable.");
                    _lastInsufficientBalanceToSellSpreadUTC = _clock.UTCNow;
                    return false;
                }
            }


            decimal maxPossibleTradeSizeInUserCurrency = Math.Min(minPossibleTradingPowerInUserCurrency, SpreaderBotParameters.MaxClipQuantityUserCurrency);

            int lastIndex = 0;
            // The same walk as the buy side. With bids at (12, 100), (9, 250), a threshold of 10
            // and a limit of 300, the walk stops at 9 bps and the trade size is 100.
            for (lastIndex = 0; lastIndex < spreadOrderbookSnapshot.DescendingOrderedBids.Count; lastIndex++)
            {
                if (spreadOrderbookSnapshot.DescendingOrderedBids[lastIndex].SpreadPriceInBps < SpreaderBotParameters.SpreadAtWhichToSellTakerTakerInBps.Value) { break; }
                if (spreadOrderbookSnapshot.DescendingOrderedBids[lastIndex].CumulativeSizeInUserCurrency >= maxPossibleTradeSizeInUserCurrency)
                {
                    lastIndex++;
                    break;
                }
            }

            if (lastIndex == 0)
            {
                return false;
            }
            else
            {
                var spreadQuantity = Math.Min(spreadOrderbookSnapshot.DescendingOrderedBids[lastIndex - 1].CumulativeSizeInUserCurrency, maxPossibleTradeSizeInUserCurrency);

                // Selling the spread: the anchor leg buys and the contra leg sells.
                return await ExecuteTakerTakerTrades(_anchorLeg, _contraLeg, spreadQuantity);
            }
        }

        /// <summary>
        /// Sends both legs as clamped market orders at the same time, buy positive and sell
        /// negative. The pair counter goes up before the orders finish, so it also counts pairs
        /// where an order later fails.
        /// </summary>
        private async Task<bool> ExecuteTakerTakerTrades(BotLeg buyLeg, BotLeg sellLeg, decimal quantity)
        {
            List<Task> tasks = new List<Task>();
            decimal quantityToTrade = Math.Abs(quantity);

            if (quantityToTrade > 0)
            {
                tasks.Add(PlaceMarketOrderOnLeg(buyLeg, quantityToTrade, true));
                tasks.Add(PlaceMarketOrderOnLeg(sellLeg, -quantityToTrade, true));

                _spreaderBotFeedback.NumberOfPairTrades++;
                await Task.WhenAll(tasks).WithAggregatedExceptions();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Final orders are not clamped, so a remainder below the min clip is still sent. A leg
        /// with nothing left is skipped, and the pair counter only goes up when both legs trade.
        /// </summary>
        private async Task<bool> PlaceFinalTrades(BotLeg buyLeg, decimal buyQuantity, BotLeg sellLeg, decimal sellQuantityAsNegativeNumber)
        {
            List<Task> tasks = new List<Task>();
            bool traded = false;

            if (buyQuantity > 0)
            {
                tasks.Add(PlaceMarketOrderOnLeg(buyLeg, buyQuantity));
                traded = true;
            }

            if (sellQuantityAsNegativeNumber < 0)
            {
                tasks.Add(PlaceMarketOrderOnLeg(sellLeg, sellQuantityAsNegativeNumber));
                traded = true;
            }

            if (tasks.Count > 0)
            {
                if (tasks.Count == 2)
                {
                    _spreaderBotFeedback.NumberOfPairTrades++;
                }
                await Task.WhenAll(tasks).WithAggregatedExceptions();
            }

            return traded;
        }

        /// <summary>
        /// The base class entry point always sends the order without clamping.
        /// </summary>
        protected override Task PlaceMarketOrderOnLeg(BotLeg leg, decimal signedQuantityUserCurrency)
        {
            return PlaceMarketOrderOnLeg(leg, signedQuantityUserCurrency, false);
        }

        /// <summary>
        /// Sends one market order, sized by GetOrderQuantities. Each way of failing (no market
        /// order support, no quantity, zero quantity, rejected order) starts the failed-order
        /// lockout. Only the missing market-order support throws.
        /// </summary>
        private async Task PlaceMarketOrderOnLeg(BotLeg leg, decimal signedQuantityUserCurrency, bool clampOrderSize)
        {
            if (!leg.AccountInstrument.MarketOrdersSupported)
            {
                _lastUnsuccesfulOrderUTC = _clock.UTCNow;
                throw new NotImplementedException($"Unsuccessful market order. Exchange must support market orders for {_botInfo.BotName} on {leg.Params.LegName} leg. Order cannot be placed.");
            }

            // Converts the user-currency amount into the instrument default quantity currency,
            // rounded down to the step size.
            var oq = await GetOrderQuantities(leg, signedQuantityUserCurrency, clampOrderSize);

            // No value means the currency conversion or the multiplier failed, so no order can be
            // sized.
            if (!oq.SignedOutputQuantityInDefaultCurrency.HasValue)
            {
                await AddInfoLogEntryAndNotify($"Unsuccessful market order instruction. Could not get quantity to trade inside {_botInfo.BotName} on {leg.Params.LegName} leg. Order cannot be placed.");
                _lastUnsuccesfulOrderUTC = _clock.UTCNow;
                return;
            }

            // Rounding down to the step size can reach zero, for example for a remainder smaller
            // than one step. Such an order is not sent.
            if (oq.SignedOutputQuantityInDefaultCurrency.Value == 0)
            {
                await AddInfoLogEntryAndNotify("Unsuccessful market order instruction. Instruction to place market order of size zero on " + leg.Params.LegName + " leg. Not placing this order.");
                _lastUnsuccesfulOrderUTC = _clock.UTCNow;
                return;
            }

            // The order side comes from the sign of the rounded quantity: negative sells, positive
            // buys.
            SWPlaceMarketOrder placeOrder = new SWPlaceMarketOrder()
            {
                SymbolSW = leg.Params.SymbolSW,
                Quantity = oq.SignedOutputQuantityInDefaultCurrency.Value,
                OrderSide = oq.SignedOutputQuantityInDefaultCurrency.Value < 0 ? OrderSide.Sell : OrderSide.Buy
            };

            placeOrder.AddOrderCreationSource(_botInfo.BotName);

            // Set before sending, so the order lockout and the reconciliation wait start even if
            // the placement call fails.
            _lastTimePlacedOrders = _clock.UTCNow;

            var tf = await leg.PlaceOrder(placeOrder);

            // A rejected order starts the failed-order lockout. The log shows both the amount that
            // was asked for and the exchange error message.
            if (tf.TradeState != TradeState.Successful)
            {
                await AddWarningLogEntryAndNotify($"Unsuccessful market order. Instruction to trade market order for {signedQuantityUserCurrency:F2} {_userCurrencyAtCreation} on {leg.Params.LegName} leg. Lockout period will now apply before another order is placed. Lockout period is {SpreaderBotParameters.UnsuccesfulOrderLockoutSeconds} seconds. Please carefully check the state of the bot. ErrorMessage: {tf.ErrorMessage}");
                _lastUnsuccesfulOrderUTC = _clock.UTCNow;
            }

            if (tf.TradeState == TradeState.Successful)
            {
                // When no user-currency value could be computed back from the order, the log
                // reports the placed quantity in the instrument's own quantity currency instead.
                if (!oq.SignedOutputQuantityInUserCurrency.HasValue)
                {
                    await AddInfoLogEntryAndNotify($"Successful market order. Instruction to trade market order for {signedQuantityUserCurrency:F2} {_userCurrencyAtCreation} on {leg.Params.LegName} leg. After {(clampOrderSize ? "clamping, " : "")}conversion and rounding a market order of {placeOrder.Quantity} {leg.AccountInstrument.GetDefaultQuantityCurrency()} was placed on the exchange.");
                }
                else
                {
                    await AddInfoLogEntryAndNotify($"Successful market order. Instruction to trade market order for {signedQuantityUserCurrency:F2} {_userCurrencyAtCreation} on {leg.Params.LegName} leg. After {(clampOrderSize ? "clamping, " : "")}conversion and rounding a market order of {oq.SignedOutputQuantityInUserCurrency.Value:F2} {_userCurrencyAtCreation} was placed on the exchange.");
                }
            }
        }

        /// <summary>
        /// Converts a signed user-currency amount into a signed exchange quantity. Clamping is
        /// applied first, then conversion, division by the contract multiplier and rounding down.
        /// For example, 1000 clamped to a max clip of 500, at a rate of 0.5, gives 250 for spot, or
        /// 25 contracts with a multiplier of 10; both convert back to 500.
        /// </summary>
        private async Task<OrderQuantities> GetOrderQuantities(BotLeg leg, decimal signedQuantityUserCurrency, bool clampOrderSize)
        {
            OrderQuantities oq = new OrderQuantities();
            oq.SignedInputQuantityInUserCurrency = signedQuantityUserCurrency;

            // A zero input returns zero for both outputs. The caller then logs a zero-size order
            // and starts the lockout.
            if (oq.SignedInputQuantityInUserCurrency == 0)
            {
                oq.SignedOutputQuantityInDefaultCurrency = 0;
                oq.SignedOutputQuantityInUserCurrency = 0;
                return oq;
            }

            decimal sign = 1;
            if (signedQuantityUserCurrency < 0)
            {
                sign = -1;
            }

            decimal minClipQuantityUserAbs = Math.Abs(SpreaderBotParameters.MinClipQuantityUserCurrency);
            decimal maxClipQuantityUserAbs = Math.Abs(SpreaderBotParameters.MaxClipQuantityUserCurrency);

            decimal absClampedQuantityUser;
            if (clampOrderSize)
            {
                // Clamping works on the absolute size between the min clip and the max clip; a max
                // clip of zero or less means there is no upper bound. The sign is put back
                // afterwards.
                absClampedQuantityUser = Math.Clamp(Math.Abs(signedQuantityUserCurrency), minClipQuantityUserAbs, maxClipQuantityUserAbs > 0 ? maxClipQuantityUserAbs : decimal.MaxValue);
            }
            else
            {
                absClampedQuantityUser = Math.Abs(signedQuantityUserCurrency);
            }

            string fromCurrency = _userCurrencyAtCreation;
            string toCurrency;
            // Contract instruments are sized through their multiplier currency; other instruments
            // use their default quantity currency.
            if (leg.AccountInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                toCurrency = leg.AccountInstrument.GetMultiplierCurrency();
            }
            else
            {
                toCurrency = leg.AccountInstrument.GetDefaultQuantityCurrency();
            }

            // Only the exchange rate from this call is used. The amount 0.1 just has to produce a
            // rate.
            var rateInfo = await _botServicePackage.TheCurrencyConverter.ConvertCurrency(fromCurrency, toCurrency, 0.1M, leg.Params.ExchangeName, leg.Params.ExchangeSite);

            // If conversion fails, both outputs are left null. PlaceMarketOrderOnLeg treats that
            // as a failure that cannot be sized.
            if (rateInfo.ReturnedValue == null || rateInfo.ExchangeRate == null)
            {
                await AddInfoLogEntryAndNotify($"Unable to convert quantity from {fromCurrency} to {toCurrency} inside {_botInfo.BotName}.");
                return oq;
            }

            decimal multiplier = leg.AccountInstrument.Multiplier ?? 1M;

            // A zero multiplier would make the contract division fail, so the method returns with
            // the outputs still unset.
            if (multiplier == 0) { return oq; }

            decimal unRoundedValueInjectedCurrency;
            if (leg.AccountInstrument.DefaultQuantityCurrencyType != CurrencyType.Contracts)
            {
                unRoundedValueInjectedCurrency = absClampedQuantityUser * rateInfo.ExchangeRate.Value;
            }
            else
            {
                unRoundedValueInjectedCurrency = (absClampedQuantityUser * rateInfo.ExchangeRate.Value) / multiplier;
            }

            // Rounding down means the exchange quantity never goes above the requested user amount
            // after conversion.
            decimal unSignedQuantityInDefaultCurrency = InstrumentHelper.RoundQuantityStepSizeDown(leg.AccountInstrument, unRoundedValueInjectedCurrency);

            oq.SignedOutputQuantityInDefaultCurrency = unSignedQuantityInDefaultCurrency * sign;

            // With a zero rate, the exchange quantity is already set but the user-currency value
            // stays null, because the conversion back would divide by zero.
            if (rateInfo.ExchangeRate.Value == 0)
            {
                return oq;
            }

            // allow for multiplier in quantity currency value calculation (This handles situations where the quantity currency stipulated on an exchange
            // is different to the currency the user understands. This is often the case when trading derivatives, however, I've also noticed cases where
            // the quantity currency is stipulated incorrectly in the API response, even for spot markets!
            oq.SignedOutputQuantityInUserCurrency = ((oq.SignedOutputQuantityInDefaultCurrency * multiplier) / rateInfo.ExchangeRate.Value);

            return oq;
        }

        /// <summary>
        /// Runs from the all-items buffer: top-of-book feedback first, then candles, off the
        /// trading path.
        /// </summary>
        private async Task PerformNonCriticalCalcsAndNotifications(SpreadOrderbookSnapshot spreadOrderbookSnapshot)
        {
            await UpdateSpreaderBotFeedbackFromSpreadOrderBookSnapshotAndNotifyIfNeeded(spreadOrderbookSnapshot);
            await BuildCandles(spreadOrderbookSnapshot);
        }

        /// <summary>
        /// Decides from the net filled quantity whether to repair the imbalance or wait. For
        /// example, with a min clip of 50 and a max clip of 500: a net of 600 inside the
        /// reconciliation window only logs and blocks trading; a net of 600 outside it is repaired;
        /// a net of 100 is repaired outside the window, or inside it when the pair count is a
        /// multiple of 10; a net of 50 or less is left alone.
        /// </summary>
        private async Task<bool> ManageImbalanceOrWaitABit(DateTime now, BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            bool traded = false;

            bool imbalanceLargerThanAllowed = spreaderBotFeedback.NetFilledQuantityUserCurrency.HasValue && Math.Abs(spreaderBotFeedback.NetFilledQuantityUserCurrency.Value) > SpreaderBotParameters.MaxClipQuantityUserCurrency;
            bool needToWaitForReconciliation = now < _lastTimePlacedOrders.AddSeconds(SpreaderBotParameters.ImbalanceRectificationSeconds);

            if (imbalanceLargerThanAllowed)
            {
                if (needToWaitForReconciliation)
                {
                    await AddInfoLogEntryAndNotify(GetBotName().ToString() + " has an imbalance exceeding Max Clip Quantity. Trading will now lock out for a maximum of " + SpreaderBotParameters.ImbalanceRectificationSeconds + " seconds from the last trade whilst the imbalance exists. This allows a bit of time so that exchanges can provide feedback and reconciliations can happen. The last orders were placed at " + _lastTimePlacedOrders.ToString("yyyy-MM-dd HH:mm:ss") + ".");
                    // Returns true without trading, so the caller skips all other trading for this
                    // snapshot while an oversized imbalance waits for reconciliation.
                    traded = true;
                    return traded;
                }
                else
                {
                    traded = await TradeToCloseImbalance(anchorLegFeedback, contraLegFeedback, spreaderBotFeedback);
                    return traded;
                }
            }
            else
            {
                if (spreaderBotFeedback.NetFilledQuantityUserCurrency.HasValue && Math.Abs(spreaderBotFeedback.NetFilledQuantityUserCurrency.Value) > SpreaderBotParameters.MinClipQuantityUserCurrency)
                {
                    if (!needToWaitForReconciliation)
                    {
                        traded = await TradeToCloseImbalance(anchorLegFeedback, contraLegFeedback, spreaderBotFeedback);
                        return traded;
                    }
                    else if (needToWaitForReconciliation && spreaderBotFeedback.NumberOfPairTrades % 10 == 0)
                    {
                        traded = await TradeToCloseImbalance(anchorLegFeedback, contraLegFeedback, spreaderBotFeedback);
                        return traded;
                    }
                }
            }

            return traded;
        }

        /// <summary>
        /// Sends one clamped market order for minus the net imbalance, on the first leg that still
        /// has room in that direction, anchor first. If neither leg has room it throws, and
        /// OnOrderbookSnapshot passes that to its exception handlers.
        /// </summary>
        private async Task<bool> TradeToCloseImbalance(BotLegFeedbackDTO anchorLegFeedback, BotLegFeedbackDTO contraLegFeedback, SpreaderBotFeedbackDTO spreaderBotFeedback)
        {
            if (!spreaderBotFeedback.NetFilledQuantityUserCurrency.HasValue) { return false; }

            if (spreaderBotFeedback.NetFilledQuantityUserCurrency.Value > 0)
            {
                // A net long position is closed by selling. Remaining sell quantities are
                // negative, so a value below zero means that leg can still sell.
                if (anchorLegFeedback.SellQuantityRemainingUserCurrency < 0)
                {
                    await AddInfoLogEntryAndNotify($"Rebalance trade: SpreaderBot is selling the anchor leg in order to close the imbalance.");
                    _botInfo.ThereWereRebalancingTrades = true;
                    await AddLogEntryAndNotify(_botInfo);
                    // The order is clamped, so a net of +600 with a max clip of 500 sells 500, and
                    // the rest waits for a later snapshot.
                    await PlaceMarketOrderOnLeg(_anchorLeg, -1M * spreaderBotFeedback.NetFilledQuantityUserCurrency.Value, true);
                    return true;
                }
                else if (contraLegFeedback.SellQuantityRemainingUserCurrency < 0)
                {
                    await AddInfoLogEntryAndNotify($"Rebalance trade: SpreaderBot is selling the contra leg in order to close the imbalance.");
                    _botInfo.ThereWereRebalancingTrades = true;
                    await AddLogEntryAndNotify(_botInfo);
                    await PlaceMarketOrderOnLeg(_contraLeg, -1M * spreaderBotFeedback.NetFilledQuantityUserCurrency.Value, true);
                    return true;
                }
                else
                {
                    throw new SWException("The bot is in an imbalanced state but it doesn't have capacity to trade. Stopping bot as prudent measure.");
                }
            }
            else
            {
                // A net short position is closed by buying. −1 times a negative net gives a
                // positive buy amount.
                if (anchorLegFeedback.BuyQuantityRemainingUserCurrency > 0)
                {
                    await AddInfoLogEntryAndNotify($"Rebalance trade: SpreaderBot is buying the anchor leg in order to close the imbalance.");
                    _botInfo.ThereWereRebalancingTrades = true;
                    await AddLogEntryAndNotify(_botInfo);
                    await PlaceMarketOrderOnLeg(_anchorLeg, -1M * spreaderBotFeedback.NetFilledQuantityUserCurrency.Value, true);
                    return true;
                }
                else if (contraLegFeedback.BuyQuantityRemainingUserCurrency > 0)
                {
                    await AddInfoLogEntryAndNotify($"Rebalance trade: SpreaderBot is buying the contra leg in order to close the imbalance.");
                    _botInfo.ThereWereRebalancingTrades = true;
                    await AddLogEntryAndNotify(_botInfo);
                    await PlaceMarketOrderOnLeg(_contraLeg, -1M * spreaderBotFeedback.NetFilledQuantityUserCurrency.Value, true);
                    return true;
                }
                else
                {
                    throw new SWException("The bot is in an imbalanced state but it doesn't have capacity to trade. Stopping bot as prudent measure.");
                }
            }
        }

        /// <summary>
        /// Updates six candles (bid and offer, for one-second, one-minute and ten-minute intervals)
        /// from the top prices of the snapshot's Bids and Offers lists. A side with no levels gives
        /// a null price, which does not open or update a candle. Dirty candles are queued for
        /// subscribers, then candles that are final are dropped.
        /// </summary>
        private async Task BuildCandles(SpreadOrderbookSnapshot snapshot)
        {
            var bestSpreadBid = snapshot.Bids.FirstOrDefault()?.Price;
            var bestSpreadOffer = snapshot.Offers.FirstOrDefault()?.Price;

            // Process for bid and offer, one second, one minute and ten minute candles
            ProcessCandle(snapshot, bestSpreadBid, _oneSecondBidCandles, ref _lastOneSecondBidCandle, Interval.OneSecond);
            ProcessCandle(snapshot, bestSpreadOffer, _oneSecondOfferCandles, ref _lastOneSecondOfferCandle, Interval.OneSecond);
            ProcessCandle(snapshot, bestSpreadBid, _oneMinuteBidCandles, ref _lastOneMinuteBidCandle, Interval.OneMinute);
            ProcessCandle(snapshot, bestSpreadOffer, _oneMinuteOfferCandles, ref _lastOneMinuteOfferCandle, Interval.OneMinute);
            ProcessCandle(snapshot, bestSpreadBid, _tenMinuteBidCandles, ref _lastTenMinuteBidCandle, Interval.TenMinute);
            ProcessCandle(snapshot, bestSpreadOffer, _tenMinuteOfferCandles, ref _lastTenMinuteOfferCandle, Interval.TenMinute);

            // Trim queues
            TrimCandleQueue(_oneSecondBidCandles);
            TrimCandleQueue(_oneSecondOfferCandles);
            TrimCandleQueue(_oneMinuteBidCandles);
            TrimCandleQueue(_oneMinuteOfferCandles);
            TrimCandleQueue(_tenMinuteBidCandles);
            TrimCandleQueue(_tenMinuteOfferCandles);


            // Each candle flagged as dirty is sent once and then marked clean, so an unchanged
            // candle is not sent again.
            if (_lastOneSecondBidCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastOneSecondBidCandle.GetDTO(), SpreadSide.Bid, Interval.OneSecond, GetBotGuid()));
                _lastOneSecondBidCandle.IsDirty = false;
            }

            if (_lastOneSecondOfferCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastOneSecondOfferCandle.GetDTO(), SpreadSide.Offer, Interval.OneSecond, GetBotGuid()));
                _lastOneSecondOfferCandle.IsDirty = false;
            }

            if (_lastOneMinuteBidCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastOneMinuteBidCandle.GetDTO(), SpreadSide.Bid, Interval.OneMinute, GetBotGuid()));
                _lastOneMinuteBidCandle.IsDirty = false;
            }

            if (_lastOneMinuteOfferCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastOneMinuteOfferCandle.GetDTO(), SpreadSide.Offer, Interval.OneMinute, GetBotGuid()));
                _lastOneMinuteOfferCandle.IsDirty = false;
            }

            if (_lastTenMinuteBidCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastTenMinuteBidCandle.GetDTO(), SpreadSide.Bid, Interval.TenMinute, GetBotGuid()));
                _lastTenMinuteBidCandle.IsDirty = false;
            }

            if (_lastTenMinuteOfferCandle?.IsDirty == true)
            {
                await _spreadCandleNotificationBuffer.Enqueue(new SpreadCandleDTOExtended(_lastTenMinuteOfferCandle.GetDTO(), SpreadSide.Offer, Interval.TenMinute, GetBotGuid()));
                _lastTenMinuteOfferCandle.IsDirty = false;
            }

            // Forget last candle if it's finalized
            if (_lastOneSecondBidCandle?.Final == true) _lastOneSecondBidCandle = null;
            // The final candle stays in its queue. Only the open-candle reference is cleared, so
            // the next priced snapshot starts a new candle for that slot.
            if (_lastOneSecondOfferCandle?.Final == true) _lastOneSecondOfferCandle = null;
            if (_lastOneMinuteBidCandle?.Final == true) _lastOneMinuteBidCandle = null;
            if (_lastOneMinuteOfferCandle?.Final == true) _lastOneMinuteOfferCandle = null;
            if (_lastTenMinuteBidCandle?.Final == true) _lastTenMinuteBidCandle = null;
            if (_lastTenMinuteOfferCandle?.Final == true) _lastTenMinuteOfferCandle = null;
        }

        /// <summary>
        /// Only one branch runs per call. A candle whose interval has ended is finalised, and the
        /// price from that call is not applied to it; that price only counts once a later snapshot
        /// opens the next candle.
        /// </summary>
        private void ProcessCandle(SpreadOrderbookSnapshot snapshot, decimal? price, ConcurrentQueue<SpreadCandle> candleQueue, ref SpreadCandle lastCandle, Interval interval)
        {
            if (lastCandle == null && price.HasValue)
            {
                InitializeNewCandle(price.Value, snapshot, candleQueue, ref lastCandle, interval);
            }
            else if (ShouldCandleBeFinal(lastCandle, interval))
            {
                FinalizeCandle(ref lastCandle);
            }
            else if (price.HasValue)
            {
                UpdateCandle(price.Value, ref lastCandle);
            }
        }

        /// <summary>
        /// The open, high, low and close all start at the first price, and the candle is queued
        /// right away, so GetCandles also returns the candle that is still open.
        /// </summary>
        private void InitializeNewCandle(decimal price, SpreadOrderbookSnapshot snapshot, ConcurrentQueue<SpreadCandle> candleQueue, ref SpreadCandle lastCandle, Interval interval)
        {
            lastCandle = new SpreadCandle
            {
                SymbolSW = SpreadOrderbookCalculator.BuildSpreadSymbolExchange(
                                        _anchorLeg.Params.ExchangeName.ToString(),
                                        _anchorLeg.Params.SymbolSW,
                                        _contraLeg.Params.ExchangeName.ToString(),
                                        _contraLeg.Params.SymbolSW),
                Interval = interval,
                StartDateTimeUTC = snapshot.DateTimeUTC.Trim(GetIntervalTicks(interval)),
                Open = price,
                High = price,
                Low = price,
                Close = price
            };

            candleQueue.Enqueue(lastCandle);
        }

        /// <summary>
        /// A candle is final once its start plus one interval is earlier than SWDateTime.UTCNow.
        /// For example, a one-minute candle starting at 10:03:00 becomes final on the first
        /// snapshot handled after 10:04:00. This check uses SWDateTime.UTCNow, not _clock.
        /// </summary>
        private bool ShouldCandleBeFinal(SpreadCandle lastCandle, Interval interval)
        {
            if (lastCandle == null)
            {
                return false;
            }

            long intervalTicks = GetIntervalTicks(interval);
            return lastCandle.StartDateTimeUTC.AddTicks(intervalTicks) < SWDateTime.UTCNow;
        }

        /// <summary>
        /// Only the three intervals used here are supported; any other interval throws.
        /// </summary>
        private long GetIntervalTicks(Interval interval)
        {
            return interval switch
            {
                Interval.OneSecond => TimeSpan.FromSeconds(1).Ticks,
                Interval.OneMinute => TimeSpan.FromMinutes(1).Ticks,
                Interval.TenMinute => TimeSpan.FromMinutes(10).Ticks,
                _ => throw new ArgumentOutOfRangeException(nameof(interval), $"Unsupported interval: {interval}")
            };
        }

        private void FinalizeCandle(ref SpreadCandle lastCandle)
        {
            if (lastCandle == null) return;

            lastCandle.Final = true;
        }

        /// <summary>
        /// Close always takes the latest price, and high and low only widen.
        /// </summary>
        private void UpdateCandle(decimal price, ref SpreadCandle lastCandle)
        {
            if (lastCandle == null) return;

            lastCandle.Close = price;
            if (lastCandle.High < price) { lastCandle.High = price; }
            if (lastCandle.Low > price) { lastCandle.Low = price; }
        }

        /// <summary>
        /// Drops the oldest candles until no more than MaxCandlesCount are left.
        /// </summary>
        private void TrimCandleQueue(ConcurrentQueue<SpreadCandle> candleQueue)
        {
            while (candleQueue.Count > MaxCandlesCount)
            {
                candleQueue.TryDequeue(out var _);
            }
        }

        /// <summary>
        /// Returns the candles for one interval as two lists, offers first and bids second, each
        /// holding DTOs of the candles queued at the time of the call.
        /// </summary>
        public List<List<SpreadCandleDTO>> GetCandles(Interval interval)
        {
            List<List<SpreadCandleDTO>> spreadCandleDTOs = new List<List<SpreadCandleDTO>>();

            switch (interval)
            {
                case Interval.OneSecond:
                    spreadCandleDTOs.Add(_oneSecondOfferCandles.Select(x => x.GetDTO()).ToList());
                    spreadCandleDTOs.Add(_oneSecondBidCandles.Select(x => x.GetDTO()).ToList());
                    return spreadCandleDTOs;

                case Interval.OneMinute:
                    spreadCandleDTOs.Add(_oneMinuteOfferCandles.Select(x => x.GetDTO()).ToList());
                    spreadCandleDTOs.Add(_oneMinuteBidCandles.Select(x => x.GetDTO()).ToList());
                    return spreadCandleDTOs;

                case Interval.TenMinute:
                    spreadCandleDTOs.Add(_tenMinuteOfferCandles.Select(x => x.GetDTO()).ToList());
                    spreadCandleDTOs.Add(_tenMinuteBidCandles.Select(x => x.GetDTO()).ToList());
                    return spreadCandleDTOs;

                default:
                    throw new ArgumentException($"The interval {interval} is not yet catered for");
            }
        }

        /// <summary>
        /// Copies the top spread level of each side into the feedback and sends a notification. The
        /// average spread price is used here, while trading compares the per-level
        /// SpreadPriceInBps. A side with no levels keeps its previous values.
        /// </summary>
        private async Task UpdateSpreaderBotFeedbackFromSpreadOrderBookSnapshotAndNotifyIfNeeded(SpreadOrderbookSnapshot spreadOrderbookSnapshot)
        {
            if (spreadOrderbookSnapshot == null) return;

            await _botFeedbackSemaphore.WaitAsync();

            try
            {
                if (spreadOrderbookSnapshot.AscendingOrderedOffers.Count > 0)
                {
                    _spreaderBotFeedback.SpreadOfferPriceInBps = spreadOrderbookSnapshot.AscendingOrderedOffers[0].AvgSpreadPriceInBps;
                    _spreaderBotFeedback.SpreadOfferSizeInUserCurrency = spreadOrderbookSnapshot.AscendingOrderedOffers[0].SizeInUserCurrency;
                }

                if (spreadOrderbookSnapshot.DescendingOrderedBids.Count > 0)
                {
                    _spreaderBotFeedback.SpreadBidPriceInBps = spreadOrderbookSnapshot.DescendingOrderedBids[0].AvgSpreadPriceInBps;
                    _spreaderBotFeedback.SpreadBidSizeInUserCurrency = spreadOrderbookSnapshot.DescendingOrderedBids[0].SizeInUserCurrency;
                }

                await NotifyFeedbackChanged(_spreaderBotFeedback);
            }
            finally
            {
                _botFeedbackSemaphore.Release();
            }
        }

        /// <summary>
        /// Merges both legs' feedback into the bot feedback under the feedback semaphore. It
        /// computes average spread prices, net fills, PnL, balances, fees and maker share, logs the
        /// result, and finishes the bot once both directions are done. It returns early until both
        /// legs have reported.
        /// </summary>
        protected override async Task BotLegFeedBackUpdatedInternal()
        {
            await _botFeedbackSemaphore.WaitAsync();

            try
            {
                BotLegFeedbackDTO? anchorLegFeedback;
                if (!_botLegFeedback.TryGetValue(_anchorLeg.BotLegGuid, out anchorLegFeedback)) { return; }

                BotLegFeedbackDTO? contraLegFeedback;
                if (!_botLegFeedback.TryGetValue(_contraLeg.BotLegGuid, out contraLegFeedback)) { return; }

                // Average spread purchase price in bps is the contra buy price minus the anchor
                // sell price, divided by their quantity-weighted mean. For example, prices of 101
                // and 100 with a quantity of 2 each give a mean of 100.5 and about 99.5 bps.
                var totalFilledQuantities = Math.Abs(contraLegFeedback.FilledQuantityBuysDefaultCurrency) + Math.Abs(anchorLegFeedback.FilledQuantitySellsDefaultCurrency);
                if (totalFilledQuantities != 0)
                {
                    var netSpreadAveragePurchasePriceInDefaultCurrency = (contraLegFeedback.AverageBuyPriceQuote * contraLegFeedback.FilledQuantityBuysDefaultCurrency
                                                                            + anchorLegFeedback.AverageSellPriceQuote * Math.Abs(anchorLegFeedback.FilledQuantitySellsDefaultCurrency))
                                                                        / totalFilledQuantities;

                    if (netSpreadAveragePurchasePriceInDefaultCurrency != 0)
                    {
                        _spreaderBotFeedback.AverageSpreadPurchasePriceInBps = (contraLegFeedback.AverageBuyPriceQuote - anchorLegFeedback.AverageSellPriceQuote) / netSpreadAveragePurchasePriceInDefaultCurrency * 10000;
                    }
                }

                // Average spread sale price uses the contra sell price minus the anchor buy price,
                // weighted by anchor buy and contra sell quantities. A zero quantity or a zero
                // mean price keeps the previous value.
                totalFilledQuantities = Math.Abs(anchorLegFeedback.FilledQuantityBuysDefaultCurrency) + Math.Abs(contraLegFeedback.FilledQuantitySellsDefaultCurrency);
                if (totalFilledQuantities != 0)
                {
                    var netSpreadAveragePurchasePriceInDefaultCurrency = (anchorLegFeedback.AverageBuyPriceQuote * anchorLegFeedback.FilledQuantityBuysDefaultCurrency
                                                                            + contraLegFeedback.AverageSellPriceQuote * Math.Abs(contraLegFeedback.FilledQuantitySellsDefaultCurrency))
                                                                        / totalFilledQuantities;

                    if (netSpreadAveragePurchasePriceInDefaultCurrency != 0)
                    {
                        _spreaderBotFeedback.AverageSpreadSalePriceInBps = (contraLegFeedback.AverageSellPriceQuote - anchorLegFeedback.AverageBuyPriceQuote) / netSpreadAveragePurchasePriceInDefaultCurrency * 10000;
                    }
                }

                _spreaderBotFeedback.AnchorFilledQuantityBuysUserCurrency = anchorLegFeedback.FilledQuantityBuysUserCurrency;
                _spreaderBotFeedback.AnchorFilledQuantitySellsUserCurrency = anchorLegFeedback.FilledQuantitySellsUserCurrency;
                _spreaderBotFeedback.AnchorBuyQuantityRemainingUserCurrency = anchorLegFeedback.BuyQuantityRemainingUserCurrency;
                _spreaderBotFeedback.AnchorSellQuantityRemainingUserCurrency = anchorLegFeedback.SellQuantityRemainingUserCurrency;
                // Sells are stored as negative numbers, so buys plus sells give the signed net
                // position of each leg.
                _spreaderBotFeedback.AnchorNetFilledQuantityUserCurrency = _spreaderBotFeedback.AnchorFilledQuantityBuysUserCurrency + _spreaderBotFeedback.AnchorFilledQuantitySellsUserCurrency;
                _spreaderBotFeedback.AnchorUPnLUserCurrencyGrossOfFees = anchorLegFeedback.UPnLUserCurrencyGrossOfFees;

                _spreaderBotFeedback.ContraFilledQuantityBuysUserCurrency = contraLegFeedback.FilledQuantityBuysUserCurrency;
                _spreaderBotFeedback.ContraFilledQuantitySellsUserCurrency = contraLegFeedback.FilledQuantitySellsUserCurrency;
                _spreaderBotFeedback.ContraBuyQuantityRemainingUserCurrency = contraLegFeedback.BuyQuantityRemainingUserCurrency;
                _spreaderBotFeedback.ContraSellQuantityRemainingUserCurrency = contraLegFeedback.SellQuantityRemainingUserCurrency;
                _spreaderBotFeedback.ContraNetFilledQuantityUserCurrency = _spreaderBotFeedback.ContraFilledQuantityBuysUserCurrency + _spreaderBotFeedback.ContraFilledQuantitySellsUserCurrency;
                _spreaderBotFeedback.ContraUPnLUserCurrencyGrossOfFees = contraLegFeedback.UPnLUserCurrencyGrossOfFees;

                // A matched spread trade cancels out. For example, a contra net of +500 and an
                // anchor net of −500 give 0. ManageImbalanceOrWaitABit reads this value.
                _spreaderBotFeedback.NetFilledQuantityUserCurrency = _spreaderBotFeedback.AnchorNetFilledQuantityUserCurrency + _spreaderBotFeedback.ContraNetFilledQuantityUserCurrency;

                // A missing PnL on either leg counts as zero in the sum.
                _spreaderBotFeedback.RPnLUserCurrencyGrossOfFees = anchorLegFeedback.RPnLUserCurrencyGrossOfFees.GetValueOrDefault() + contraLegFeedback.RPnLUserCurrencyGrossOfFees.GetValueOrDefault();
                _spreaderBotFeedback.UPnLUserCurrencyGrossOfFees = anchorLegFeedback.UPnLUserCurrencyGrossOfFees.GetValueOrDefault() + contraLegFeedback.UPnLUserCurrencyGrossOfFees.GetValueOrDefault();

                AvailableBalanceDTO balance;

                // A leg balance is stored when it is missing or differs from the last one, and the
                // feedback is then marked dirty.
                if (!_botFeedback.BotLegAvailableBalances.TryGetValue(_anchorLeg.BotLegGuid, out balance) || balance != anchorLegFeedback.AvailableBalance)
                {
                    _botFeedback.BotLegAvailableBalances[_anchorLeg.BotLegGuid] = anchorLegFeedback.AvailableBalance;
                    _botFeedback.IsDirty = true;
                }

                if (!_botFeedback.BotLegAvailableBalances.TryGetValue(_contraLeg.BotLegGuid, out balance) || balance != contraLegFeedback.AvailableBalance)
                {
                    _botFeedback.BotLegAvailableBalances[_contraLeg.BotLegGuid] = contraLegFeedback.AvailableBalance;
                    _botFeedback.IsDirty = true;
                }

                _spreaderBotFeedback.ExchangeFeesPaidInUserCurrency = anchorLegFeedback.ExchangeFeesPaidInUserCurrency + contraLegFeedback.ExchangeFeesPaidInUserCurrency;

                var totalAnchorQuantity = Math.Abs(_spreaderBotFeedback.AnchorFilledQuantityBuysUserCurrency) + Math.Abs(_spreaderBotFeedback.AnchorFilledQuantitySellsUserCurrency);
                var totalContraQuantity = Math.Abs(_spreaderBotFeedback.ContraFilledQuantityBuysUserCurrency) + Math.Abs(_spreaderBotFeedback.ContraFilledQuantitySellsUserCurrency);

                // The maker percentage is weighted by each leg's traded volume, and fees are given
                // in bps of total volume. For example, fees of 2 on a volume of 2000 give 10 bps.
                // A total volume of zero leaves both values unchanged.
                if (totalAnchorQuantity + totalContraQuantity != 0)
                {
                    _spreaderBotFeedback.MakerPercentage = ((totalAnchorQuantity * anchorLegFeedback.MakerPercentage) + (totalContraQuantity * contraLegFeedback.MakerPercentage)) / (totalAnchorQuantity + totalContraQuantity);

                    _spreaderBotFeedback.ExchangeFeesPaidInBasisPoints = _spreaderBotFeedback.ExchangeFeesPaidInUserCurrency / (totalAnchorQuantity + totalContraQuantity) * 10000;
                }

                _spreaderBotFeedback.ProfitUserCurrency = anchorLegFeedback.ProfitUserCurrency + contraLegFeedback.ProfitUserCurrency;

                // In debug builds, the raw leg feedback is also logged whenever the bot feedback
                // changed.
                if (_botFeedback.IsDirty && BuildConfigStatics.IsDebug)
                {
                    await AddLogEntry(anchorLegFeedback);
                    await AddLogEntry(contraLegFeedback);
                }

                await AddLogEntryAndNotify(_botFeedback);

                // Once both directions are finished, the bot is marked as finished and any open
                // orders are cancelled. A null result, when leg feedback is missing, does nothing.
                bool? botIsFinishedBuyingAndSelling = await CheckIfBotIsFinishedBuyingAndSelling();

                if (botIsFinishedBuyingAndSelling.HasValue && botIsFinishedBuyingAndSelling.Value)
                {
                    await SetBotToFinishedRunning();
                    await CancelAllOpenOrdersInternal();
                }
            }
            finally
            {
                _botFeedbackSemaphore.Release();
            }
        }

        /// <summary>
        /// Timer callback. Each successful tick reschedules the timer once. Any exception is passed
        /// to the handlers and stops the timer. Because this method is async void, the catch block
        /// is the only place its errors are handled.
        /// </summary>
        protected async void DataCaptureAndFeedback_Timer_Tick(object state)
        {
            long dataCaptureAndFeedbackTimerInterval = _defaultDataCaptureAndFeedbackTimerInterval;

            try
            {
                await DataCaptureAndFeedback_Timer_Tick_Base();

                await EnsureThatCurrencyConversionWorks(_anchorLeg.AccountInstrument, _botServicePackage.EngineSettingsService.GetUserBaseCurrency(), _botServicePackage.TheCurrencyConverter);
                await EnsureThatCurrencyConversionWorks(_contraLeg.AccountInstrument, _botServicePackage.EngineSettingsService.GetUserBaseCurrency(), _botServicePackage.TheCurrencyConverter);

                // The user currency was fixed at creation. A change throws, which stops the timer
                // and passes the error to the bot's handlers.
                if (_userCurrencyAtCreation != _botServicePackage.EngineSettingsService.GetUserBaseCurrency())
                {
                    throw new Exception("The UserCurrency was changed: it is no longer the same as when the bot was started. Please do not change it whilst running a bot. Bot will now stop.");
                }

                EnsureThatAccountInstrumentsAreStillInNetMode();

                // When the snapshot store is full, every second snapshot is dropped and the
                // interval doubles. For example, with a 1000 ms interval, items 0, 2, 4 and so on
                // are kept and ticks then run every 2000 ms.
                if (_botFeedbackSnapshots.Count >= _botInfo.MaxNumberOfItemsInFeedbackSnapshots)
                {
                    var itemsToKeepAndLoosenFrequencyOf = _botFeedbackSnapshots.Where((item, index) => index % 2 == 0);

                    _botFeedbackSnapshots = new ConcurrentQueue<BotFeedbackDTO>(itemsToKeepAndLoosenFrequencyOf);
                    _defaultDataCaptureAndFeedbackTimerInterval = _defaultDataCaptureAndFeedbackTimerInterval * 2;
                    dataCaptureAndFeedbackTimerInterval = _defaultDataCaptureAndFeedbackTimerInterval;
                }

                await TakeSpreaderBotFeedbackSnapshotAndNotify();

                // When the base class says capture should stop, the timer is not rescheduled, all
                // subscriptions end and each leg stops its own timer.
                if (ShouldStopDataCaptureAndFeedbackTimer())
                {
                    dataCaptureAndFeedbackTimerInterval = Timeout.Infinite;

                    await StopPublicSubscriptions();
                    await StopPrivateSubscriptions();
                    StopOnlineMonitorSubscription();
                    GetBotLegs().ForEach(l => l.StopDataCaptureAndFeedbackTimer());

                    if (BuildConfigStatics.IsDebug)
                    {
                        _ = Task.Run(async () =>
                        {
                            try
                            {
                                await Task.Delay(6000);
                                await WriteBotLogsToCSV();
                            }
                            catch (Exception) { }
                        });
                    }
                }

                // Reschedules a single tick with the interval chosen above. Timeout.Infinite
                // leaves the timer stopped.
                _dataCaptureAndFeedbackTimer?.Change(dataCaptureAndFeedbackTimerInterval, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                try
                {
                    await HandleExceptionInMainCodePath(ex);
                    await BotSpecificExceptionHandling(ex);
                    _dataCaptureAndFeedbackTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Takes the current feedback as a DTO, stores it for persistence and sends it to snapshot
        /// subscribers.
        /// </summary>
        private async Task TakeSpreaderBotFeedbackSnapshotAndNotify()
        {
            SpreaderBotFeedbackDTO snapshotDTO = _spreaderBotFeedback.GetDerivedDTO();

            _botFeedbackSnapshots.Enqueue(snapshotDTO);

            await _botFeedbackSnapshotNotificationBuffer.Enqueue(snapshotDTO);
        }

        /// <summary>
        /// A direction counts as finished when either of its legs is finished or its final trade
        /// has been sent. The result is null when leg feedback is missing, so the caller does
        /// nothing.
        /// </summary>
        protected override Task<bool?> CheckIfBotIsFinishedBuyingAndSelling()
        {
            SpreaderBotLegFeedbackDTO? anchorLegFeedback;
            if (!TryGetAnchorLegFeedbackDTO(out anchorLegFeedback)) { return Task.FromResult<bool?>(null); }

            SpreaderBotLegFeedbackDTO? contraLegFeedback;
            if (!TryGetContraLegFeedbackDTO(out contraLegFeedback)) { return Task.FromResult<bool?>(null); }

            var allBuysFinished = contraLegFeedback.IsFinishedBuying || anchorLegFeedback.IsFinishedSelling || _spreaderBotFeedback.FinalBuyTradeHasBeenPlaced;
            var allSellsFinished = anchorLegFeedback.IsFinishedBuying || contraLegFeedback.IsFinishedSelling || _spreaderBotFeedback.FinalSellTradeHasBeenPlaced;

            return Task.FromResult<bool?>(allBuysFinished && allSellsFinished);
        }

        /// <summary>
        /// Returns the anchor leg info as a SpreaderBotLegInfoDTO. The direct cast throws if the
        /// stored info has a different type.
        /// </summary>
        private bool TryGetAnchorLegInfoDTO(out SpreaderBotLegInfoDTO? spreaderBotLegInfoDTO)
        {
            BotLegInfoDTO? botLegInfoDto;
            var result = _botLegInfo.TryGetValue(_anchorLeg.BotLegGuid, out botLegInfoDto);
            if (!result)
            {
                spreaderBotLegInfoDTO = null;
                return result;
            }

            spreaderBotLegInfoDTO = (SpreaderBotLegInfoDTO)botLegInfoDto;
            return result;
        }

        private bool TryGetContraLegInfoDTO(out SpreaderBotLegInfoDTO? spreaderBotLegInfoDTO)
        {
            BotLegInfoDTO? botLegInfoDto;
            var result = _botLegInfo.TryGetValue(_contraLeg.BotLegGuid, out botLegInfoDto);

            if (!result)
            {
                spreaderBotLegInfoDTO = null;
                return result;
            }

            spreaderBotLegInfoDTO = (SpreaderBotLegInfoDTO)botLegInfoDto;
            return result;
        }

        /// <summary>
        /// Succeeds only when the stored feedback exists and is the spreader-specific type. In any
        /// other case the out value is null and the method returns false.
        /// </summary>
        private bool TryGetAnchorLegFeedbackDTO(out SpreaderBotLegFeedbackDTO? spreaderBotLegFeedbackDTO)
        {
            spreaderBotLegFeedbackDTO = null;

            BotLegFeedbackDTO? feedback;
            if (_botLegFeedback.TryGetValue(_anchorLeg.BotLegGuid, out feedback) && feedback != null && feedback is SpreaderBotLegFeedbackDTO)
            {
                spreaderBotLegFeedbackDTO = (SpreaderBotLegFeedbackDTO)feedback;
                return true;
            }

            return false;
        }

        private bool TryGetContraLegFeedbackDTO(out SpreaderBotLegFeedbackDTO? spreaderBotLegFeedbackDTO)
        {
            spreaderBotLegFeedbackDTO = null;

            BotLegFeedbackDTO? feedback;
            if (_botLegFeedback.TryGetValue(_contraLeg.BotLegGuid, out feedback) && feedback != null && feedback is SpreaderBotLegFeedbackDTO)
            {
                spreaderBotLegFeedbackDTO = (SpreaderBotLegFeedbackDTO)feedback;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the buy and sell thresholds into the feedback under the semaphore. This is called
        /// after Create and after each successful edit.
        /// </summary>
        private async Task UpdateSpreaderBotFeedbackFromSpreaderBotParameters()
        {
            await _botFeedbackSemaphore.WaitAsync();

            try
            {
                _spreaderBotFeedback.SpreadAtWhichToBuyTakerTaker = SpreaderBotParameters.SpreadAtWhichToBuyTakerTakerInBps;
                _spreaderBotFeedback.SpreadAtWhichToSellTakerTaker = SpreaderBotParameters.SpreadAtWhichToSellTakerTakerInBps;

                await AddLogEntryAndNotify(_spreaderBotFeedback);
            }
            finally
            {
                _botFeedbackSemaphore.Release();
            }
        }

        /// <summary>
        /// With both thresholds set, a buy threshold at or above the sell threshold overlaps. If
        /// either one is null, the comparison is false, so it never counts as overlap.
        /// </summary>
        private static bool DoSpreadsOverlap(SpreaderBotParametersDTO spreaderSpecificPrms)
        {
            var buySpread = spreaderSpecificPrms.SpreadAtWhichToBuyTakerTakerInBps;
            var sellSpread = spreaderSpecificPrms.SpreadAtWhichToSellTakerTakerInBps;

            return (buySpread >= sellSpread) && buySpread.HasValue && sellSpread.HasValue;
        }

        /// <summary>
        /// The minimum for each leg is worked out separately, and the larger one is used, so every
        /// clip meets the exchange minimum on both legs.
        /// </summary>
        private static async Task<decimal> GetCustomMinimumInUserCurrency(AnchorLegParameterDTO anchorLegParameter, BotLegParameterDTO contraLegParameter, string userCurrency, SubWay subWay, TheCurrencyConverter theCurrencyConverter)
        {
            ISWExchange swExAnchor;
            AccountInstrumentDTO aiAnchor;
            ISWExchange swExContra;
            AccountInstrumentDTO aiContra;
            TryGetSWExchangesAndAccountInstruments(anchorLegParameter, contraLegParameter, subWay, out swExAnchor, out aiAnchor, out swExContra, out aiContra);

            decimal customMinAnchor = await GetCustomMinimumOfQuantityAndValueInUserCurrency(aiAnchor, userCurrency, theCurrencyConverter);
            decimal customMinContra = await GetCustomMinimumOfQuantityAndValueInUserCurrency(aiContra, userCurrency, theCurrencyConverter);

            return Math.Max(customMinAnchor, customMinContra);
        }

        /// <summary>
        /// Zero on a leg means no maximum was found there, so only the other leg counts. For
        /// example, 0 and 800 give 800; 0 and 0 give null; otherwise the smaller of the two is
        /// used.
        /// </summary>
        private static async Task<decimal?> GetCustomMaximumInUserCurrency(AnchorLegParameterDTO anchorLegParameter, BotLegParameterDTO contraLegParameter, string userCurrency, SubWay subWay, TheCurrencyConverter theCurrencyConverter)
        {
            ISWExchange swExAnchor;
            AccountInstrumentDTO aiAnchor;
            ISWExchange swExContra;
            AccountInstrumentDTO aiContra;
            TryGetSWExchangesAndAccountInstruments(anchorLegParameter, contraLegParameter, subWay, out swExAnchor, out aiAnchor, out swExContra, out aiContra);

            decimal customMaxAnchor = await GetMaximumOfQuantityAndValueInUserCurrency(aiAnchor, userCurrency, theCurrencyConverter);
            decimal customMaxContra = await GetMaximumOfQuantityAndValueInUserCurrency(aiContra, userCurrency, theCurrencyConverter);

            if (customMaxAnchor == 0 && customMaxContra == 0)
            {
                return null;
            }
            else if (customMaxAnchor == 0 && customMaxContra > 0)
            {
                return customMaxContra;
            }
            else if (customMaxContra == 0 && customMaxAnchor > 0)
            {
                return customMaxAnchor;
            }

            return Math.Min(customMaxAnchor, customMaxContra);
        }

        /// <summary>
        /// Looks up both accounts and instruments, and throws on the first one that is missing.
        /// </summary>
        private static void TryGetSWExchangesAndAccountInstruments(AnchorLegParameterDTO anchorLegParameter, BotLegParameterDTO contraLegParameter, SubWay subWay, out ISWExchange swExAnchor, out AccountInstrumentDTO aiAnchor, out ISWExchange swExContra, out AccountInstrumentDTO aiContra)
        {
            if (!subWay.TryGetSWExchange(anchorLegParameter.ApiKeyUniqueId, out swExAnchor)) { throw new Exception("Unable to get anchor account."); }
            if (!swExAnchor.TryGetAccountInstrument(anchorLegParameter.SymbolSW, out aiAnchor)) { throw new Exception("Unable to get anchor instrument."); }
            if (!subWay.TryGetSWExchange(contraLegParameter.ApiKeyUniqueId, out swExContra)) { throw new Exception("Unable to get contra account."); }
            if (!swExContra.TryGetAccountInstrument(contraLegParameter.SymbolSW, out aiContra)) { throw new Exception("Unable to get contra instrument."); }
        }

        private static bool QuoteCurrenciesAreSame(AnchorLegParameterDTO anchorLegParameter, BotLegParameterDTO contraLegParameter, SubWay subWay)
        {
            ISWExchange swExAnchor;
            AccountInstrumentDTO aiAnchor;
            ISWExchange swExContra;
            AccountInstrumentDTO aiContra;
            TryGetSWExchangesAndAccountInstruments(anchorLegParameter, contraLegParameter, subWay, out swExAnchor, out aiAnchor, out swExContra, out aiContra);

            return aiAnchor.QuoteCurrency == aiContra.QuoteCurrency;
        }

        /// <summary>
        /// A missing minimum value, or one that cannot be converted, gives 0.
        /// </summary>
        private static async Task<decimal> GetMinimumValueInUserCurrency(AccountInstrumentDTO ai, string userCurrency, TheCurrencyConverter theCurrencyConverter)
        {
            if (!ai.MinValue.HasValue)
            {
                return 0;
            }

            return (await theCurrencyConverter.ConvertCurrency(ai.MinValueCurrency, userCurrency, ai.MinValue, ai.ExchangeName, ai.ExchangeSite)).ReturnedValue ?? 0;
        }

        /// <summary>
        /// Converts the exchange minimum quantity into user currency. For contract instruments, the
        /// multiplier-currency amount is scaled by the multiplier. For example, 1 contract with a
        /// multiplier of 10 at a rate of 2 gives 20. A failed conversion gives 0.
        /// </summary>
        private static async Task<decimal> GetMinimumQuantityInUserCurrency(AccountInstrumentDTO ai, string userCurrency, TheCurrencyConverter theCurrencyConverter)
        {
            if (!ai.MinQuantity.HasValue)
            {
                return 0;
            }

            string toCurrency;

            if (ai.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                toCurrency = ai.GetMultiplierCurrency();
            }
            else
            {
                toCurrency = ai.GetDefaultQuantityCurrency();
            }

            var converted = await theCurrencyConverter.ConvertCurrency(toCurrency, userCurrency, ai.MinQuantity, ai.ExchangeName, ai.ExchangeSite);

            if (converted.ReturnedValue.HasValue)
            {
                decimal multiplier = ai.Multiplier ?? 1;

                if (ai.DefaultQuantityCurrencyType == CurrencyType.Contracts)
                {
                    converted.ReturnedValue = converted.ReturnedValue.Value * multiplier;
                }
            }
            
            return converted.ReturnedValue ?? 0;
        }

        private static async Task<decimal> GetCustomMinimumOfQuantityAndValueInUserCurrency(AccountInstrumentDTO ai, string userCurrency, TheCurrencyConverter theCurrencyConverter)
        {
            decimal minQuantityUser = await GetMinimumQuantityInUserCurrency(ai, userCurrency, theCurrencyConverter);
            decimal minValueInUser = await GetMinimumValueInUserCurrency(ai, userCurrency, theCurrencyConverter);

            // Twice the larger of the minimum quantity and the minimum value, so a clip stays well
            // above what either leg will accept.
            return 2.0M * Math.Max(minQuantityUser, minValueInUser);
        }

        /// <summary>
        /// Takes the larger of the quantity-based and value-based exchange maximums in user
        /// currency, then keeps 80 percent of it. For example, 10000 and 8000 give 8000. If neither
        /// can be found, the result is 0.
        /// </summary>
        private static async Task<decimal> GetMaximumOfQuantityAndValueInUserCurrency(AccountInstrumentDTO ai, string userCurrency, TheCurrencyConverter theCurrencyConverter)
        {
            var maxQuantityOrValueInUser = 0.0M;

            var maxQuantityInDefaultQuantityCurrency = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(ai, OrderType.Limit, TimeInForce.GTC);

            if (maxQuantityInDefaultQuantityCurrency != null)
            {
                string fromCurrency;
                if (ai.DefaultQuantityCurrencyType == CurrencyType.Contracts)
                {
                    fromCurrency = ai.GetMultiplierCurrency();
                }
                else
                {
                    fromCurrency = ai.GetDefaultQuantityCurrency();
                }

                var convertedAmount = (await theCurrencyConverter.ConvertCurrency(fromCurrency, 
                                                                                  userCurrency, 
                                                                                  maxQuantityInDefaultQuantityCurrency, 
                                                                                  ai.ExchangeName, 
                                                                                  ai.ExchangeSite)).ReturnedValue;
                

                if (convertedAmount.HasValue)
                {
                    decimal multiplier = ai.Multiplier ?? 1;

                    maxQuantityOrValueInUser = ai.DefaultQuantityCurrencyType == CurrencyType.Contracts
                                               ? convertedAmount.Value * multiplier
                                               : convertedAmount.Value;
                }
            }

            var maxValueInMaxValueCurrency = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(ai, OrderType.Limit, TimeInForce.GTC);
            if (maxValueInMaxValueCurrency != null)
            {
                var convertedMaxValue = (await theCurrencyConverter.ConvertCurrency(ai.MaxValueCurrency,
                                                                                    userCurrency,
                                                                                    maxValueInMaxValueCurrency,
                                                                                    ai.ExchangeName,
                                                                                    ai.ExchangeSite)).ReturnedValue;
                if (convertedMaxValue.HasValue && convertedMaxValue.Value > maxQuantityOrValueInUser)
                {
                    maxQuantityOrValueInUser = convertedMaxValue.Value;
                }
            }

            return 0.8M * maxQuantityOrValueInUser;
        }

        /// <summary>
        /// Converts 0.1 from the instrument's quantity or multiplier currency into the user
        /// currency. If that fails it throws, which stops startup or the timer.
        /// </summary>
        private static async Task EnsureThatCurrencyConversionWorks(AccountInstrument ai, string userCurrency, TheCurrencyConverter theCurrencyConverter)
        {
            CurrencyConversion? cc = null;

            if (ai.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                cc = await theCurrencyConverter.ConvertCurrency(ai.GetMultiplierCurrency(), userCurrency, 0.1M, ai.ExchangeName, ai.ExchangeSite);
            }
            else
            {
                cc = await theCurrencyConverter.ConvertCurrency(ai.GetDefaultQuantityCurrency(), userCurrency, 0.1M, ai.ExchangeName, ai.ExchangeSite);
            }

            if (cc == null || !cc.ReturnedValue.HasValue)
            {
                throw new Exception("Unable to perform currency conversion from " + ai.GetDefaultQuantityCurrency() + " to " + userCurrency + ". Usercurrency is the main point of reference for this bot and an inability to do currency conversions will be detrimental to its operation. This bot will now stop.");
            }
        }

        /// <summary>
        /// Only perps and futures are re-checked. A switch to hedge mode throws, and the timer's
        /// catch block then handles it.
        /// </summary>
        private void EnsureThatAccountInstrumentsAreStillInNetMode()
        {
            foreach (BotLeg leg in _botLegs.Values)
            {
                if (_derivativeInstrumentKindsToCheckForNetMode.Contains(leg.AccountInstrument.InstrumentKind))
                {
                    if (leg.AccountInstrument.HedgeMode)
                    {
                        throw new Exception("The instrument on the " + leg.Params.LegName + " leg of the Spreader bot has changed to Hedge Mode. Hedge mode not supported in spreader bot. Please keep instrument in nett mode / one-way mode. The bot will now stop.");
                    }
                }
            }
        }

        /// <summary>
        /// Logs the current feedback after an error, so the last known state is recorded.
        /// </summary>
        protected override async Task BotSpecificExceptionHandling(Exception ex)
        {
            await AddLogEntryAndNotify(_botFeedback);
        }

        /// <summary>
        /// Subscribers are cleared first so that buffers drained during disposal dispatch to
        /// nobody. The base class is disposed next, then the three buffers are released.
        /// </summary>
        public override void Dispose()
        {
            _spreadOrderbookSnapshotSubscribers.Clear();
            _spreadCandlesSubscribers.Clear();

            base.Dispose();

            _botServicePackage.BufferManager.DisposeOfBuffer(_spreadOrderbookSnapshotNotificationBuffer);
            _botServicePackage.BufferManager.DisposeOfBuffer(_nonCriticalCalcsAndNotificationsBuffer);
            _botServicePackage.BufferManager.DisposeOfBuffer(_spreadCandleNotificationBuffer);
        }
    }
}
