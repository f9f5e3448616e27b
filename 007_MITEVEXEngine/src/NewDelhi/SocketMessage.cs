/*
 * Counts the entries a public socket message carries, per channel and per BobId (and per symbol
 * where the channel has one), and defines the message envelopes for the public, private, bot, algo
 * and automation streams. Every envelope derives from SWSocketMessageBase, which carries the
 * message id, the send time, and the subscription, error and ping fields beside the
 * stream-specific payload. GetPublicSocketMessageSummary turns one SWPublicSocketMessage into
 * PublicSocketMessageActivity rows, and each row's Topic joins its grouping fields into one
 * pipe-separated key.
 */
using MITEVEX.Models.DTO.Algo.Bots;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.UpdateDTOs;
using MITEVEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MITEVEX.Engine.NewDelhi
{
    public static class SocketMessageExtensions
    {
        /// <summary>
        /// Builds one activity row per distinct group in each counted channel. A null list adds
        /// nothing, and so does an empty one, because GroupBy yields no groups. Orderbooks,
        /// FullOrderbookSnapshots, FullOrderbookDeltas, MarketCandles and ServerHealth are not
        /// counted here. Example: Prices holding two entries for BobId 1 with symbol A and one for
        /// BobId 1 with symbol B yields two rows, with NumberOfMessages 2 and 1.
        /// </summary>
        public static List<PublicSocketMessageActivity> GetPublicSocketMessageSummary(this SWPublicSocketMessage sm)
        {
            List<PublicSocketMessageActivity> socketMessageActivities = new List<PublicSocketMessageActivity>();

            // Currencies and Instruments are grouped by BobId alone. SymbolSW is therefore set to
            // an empty string rather than left null, which gives Topic an empty symbol segment.
            if (sm.Currencies != null)
            {
                // Channel holds the SWChannel member name as text, so these rows read
                // "Currencies".
                socketMessageActivities.AddRange(sm.Currencies.GroupBy(x => x.BobId).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key,
                    Channel = SWChannel.Currencies.ToString(),
                    SymbolSW = "",
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.Instruments != null)
            {
                socketMessageActivities.AddRange(sm.Instruments.GroupBy(x => x.BobId).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key,
                    Channel = SWChannel.Instruments.ToString(),
                    SymbolSW = "",
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.CurrencyConverterPrices != null)
            {
                // The anonymous-type key compares BobId and SymbolSW by value, so entries share a
                // group only when both fields are equal; entries with a null BobId group together
                // as their own key.
                socketMessageActivities.AddRange(sm.CurrencyConverterPrices.GroupBy(x => new { x.BobId, x.SymbolSW }).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key.BobId,
                    Channel = SWChannel.CurrencyConverterPrices.ToString(),
                    SymbolSW = x.Key.SymbolSW,
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.BBOs != null)
            {
                socketMessageActivities.AddRange(sm.BBOs.GroupBy(x => new { x.BobId, x.SymbolSW }).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key.BobId,
                    Channel = SWChannel.BBOs.ToString(),
                    SymbolSW = x.Key.SymbolSW,
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.Prices != null)
            {
                socketMessageActivities.AddRange(sm.Prices.GroupBy(x => new { x.BobId, x.SymbolSW }).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key.BobId,
                    Channel = SWChannel.Prices.ToString(),
                    SymbolSW = x.Key.SymbolSW,
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.Trades != null)
            {
                socketMessageActivities.AddRange(sm.Trades.GroupBy(x => new { x.BobId, x.SymbolSW }).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key.BobId,
                    Channel = SWChannel.Trades.ToString(),
                    SymbolSW = x.Key.SymbolSW,
                    NumberOfMessages = x.Count()
                }));
            }

            if (sm.TradeMetadata != null)
            {
                socketMessageActivities.AddRange(sm.TradeMetadata.GroupBy(x => new { x.BobId, x.SymbolSW }).Select(x => new PublicSocketMessageActivity
                {
                    BobId = x.Key.BobId,
                    Channel = SWChannel.TradeMetadata.ToString(),
                    SymbolSW = x.Key.SymbolSW,
                    NumberOfMessages = x.Count()
                }));
            }


            // Rows come out in channel order: Currencies, Instruments, CurrencyConverterPrices,
            // BBOs, Prices, Trades, TradeMetadata. CurrencyType is never set here, so it stays
            // null on every row.
            return socketMessageActivities;
        }
    }

    /// <summary>
    /// These fields are shared by every stream's envelope. All are settable, so a single message
    /// can fill in any mix of them together with the derived class's payload.
    /// </summary>
    public class SWSocketMessageBase
    {
        public uint MessageId { get; set; }
        public DateTime SendingTimeStampUTC { get; set; }

        public SubscriptionRequest SubscriptionRequest { get; set; }
        public SubscriptionResponse SubscriptionResponse { get; set; }
        public ErrorResponse ErrorResponse { get; set; }
        /// <summary>
        /// Null marks the flag as absent, which is distinct from an explicit false.
        /// </summary>
        public bool? SubscriptionStatusRequest { get; set; }
        public string PingPong { get; set; }

        public List<SubscriptionStatusResponse> SubscriptionStatusResponses { get; set; }

    }
    /// <summary>
    /// This is the market-data envelope; its lists are the inputs that
    /// GetPublicSocketMessageSummary groups and counts.
    /// </summary>
    public class SWPublicSocketMessage : SWSocketMessageBase
    {
        public List<SWCurrencyDTO> Currencies { get; set; }
        public List<SWInstrumentDTO> Instruments { get; set; }

        public List<CurrencyConverterPrice> CurrencyConverterPrices { get; set; }

        public List<BBODTO> BBOs { get; set; }
        public List<OrderBookSnapshot> Orderbooks { get; set; }
        public List<OrderBookSnapshot> FullOrderbookSnapshots { get; set; }
        /// <summary>
        /// Unlike the snapshot lists, the deltas arrive as a single SWOrderBookUpdate object rather
        /// than a list.
        /// </summary>
        public SWOrderBookUpdate FullOrderbookDeltas { get; set; }
        public List<SWPriceDTO> Prices { get; set; }
        public List<SWTradeDTO> Trades { get; set; }
        public List<SWTradeMetadatumDTO> TradeMetadata { get; set; }
        public List<MarketCandleDTO> MarketCandles { get; set; }
        public EngineSideModels.PublicServerHealthSnapshotDTO ServerHealth { get; set; }

    }

    public class SWPrivateSocketMessage : SWSocketMessageBase
    {
        public List<SWBalanceDTO> Balances { get; set; }
        public List<SWPositionAPIDTO> Positions { get; set; }
        public List<SWOrderAPIDTO> Orders { get; set; }


        public List<SWFillAPIDTO> Fills { get; set; }

        public Exchanges.ReconTriesExceeded ReconFeedback { get; set; }

        public AccountInstrumentsNotification AccountInstrumentsNotification { get; set; }
        public List<RateLimitSnapshotDTO> RateLimits { get; set; }
    }

    /// <summary>
    /// Unlike the public and private envelopes, every bot payload here is a single object rather
    /// than a list.
    /// </summary>
    public class SWBotSocketMessage : SWSocketMessageBase
    {
        public BotLogEntryDTO BotLogs { get; set; }
        public BotInfoDTO BotInfo { get; set; }
        public BotFeedbackDTO BotFeedback { get; set; }
        public BotOrdersDTO BotOrders { get; set; }
        public BotTradeFeedbackDTO BotOrderPlacementFeedback { get; set; }
        public BotFeedbackDTO BotFeedbackSnapshots { get; set; }
        public MITEVEX.Models.EngineModels.Algos.Bots.SpreadOrderbookSnapshot SpreadOrderbookSnapshots { get; set; }
        public SpreadCandleDTOExtended SpreadCandle { get; set; }
    }

    /// <summary>
    /// As with bots, each algo payload is a single object.
    /// </summary>
    public class SWAlgoSocketMessage : SWSocketMessageBase
    {
        public AlgoLogEntryDTO AlgoLogs { get; set; }
        public AlgoInfoDTO AlgoInfo { get; set; }
        public MITEVEX.Models.EngineModels.Algos.Execution.AlgoOrderPlacementFeedback AlgoOrderPlacementFeedback { get; set; }
        public AlgoOrders AlgoOrders { get; set; }
        public ExecutionAlgoFeedbackDTO AlgoFeedback { get; set; }
    }

    public class SWAutomationSocketMessage : SWSocketMessageBase
    {
        public Guid? AutomationId { get; set; }

        public AutomationLogItemBase AutomationLogItem { get; set; }

        public ConditionUpdateDTO AutomationConditionUpdate { get; set; }

        public AutomationRevisionUpdateDTO AutomationRevisionUpdate { get; set; }

        public AutomationUpdateDTO AutomationUpdate { get; set; }


        public AutomationNotReadyReasonsDTO AutomationNotReadyReasons { get; set; }

        public AutomationAddedOrRemoved AutomationAddedOrRemoved { get; set; }
    }

    /// <summary>
    /// The identifier fields are nullable and may be left unset. Subscribe is a plain bool, so it
    /// is false when not set, and an unset request therefore reads as an unsubscribe.
    /// </summary>
    public class SubscriptionRequest
    {
        public int? BobId { get; set; }
        public string? APIKeyUniqueId { get; set; }
        public string? BotGuid { get; set; }
        public string? AlgoGuid { get; set; }
        public Guid? AutomationId { get; set; }
        public bool Subscribe { get; set; }
        public string Channel { get; set; }
        public int? TimeIntervalMilliseconds { get; set; }
        public string SymbolSW { get; set; }
    }

    /// <summary>
    /// Inherits every request field, so a response can repeat the request's parameters, and adds
    /// OriginalMessageId plus a Success flag.
    /// </summary>
    public class SubscriptionResponse : SubscriptionRequest
    {
        public uint OriginalMessageId { get; set; }
        public bool Success { get; set; }
    }

    /// <summary>
    /// Carries BobId and APIKeyUniqueId like a request does, but none of the channel, symbol or
    /// interval fields.
    /// </summary>
    public class ErrorResponse
    {
        public int? BobId { get; set; }
        public string? APIKeyUniqueId { get; set; }
        public uint OriginalMessageId { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Extends a subscription response with CurrencyType, the same field that
    /// PublicSocketMessageActivity uses as the last segment of its Topic.
    /// </summary>
    public class SubscriptionStatusResponse : SubscriptionResponse
    {
        public string CurrencyType { get; set; }
    }

    /// <summary>
    /// Each instance is one summary row: a count of payload entries for a single channel, BobId and
    /// symbol.
    /// </summary>
    public class PublicSocketMessageActivity
    {
        public int? BobId { get; set; }
        public string Channel { get; set; }
        public string SymbolSW { get; set; }
        public string CurrencyType { get; set; }
        public int NumberOfMessages { get; set; }

        public string Topic
        {
            get
            {
                // Null fields interpolate as empty text. So BobId 3, Channel "Prices", symbol
                // "ABC" and no CurrencyType give "3|Prices|ABC|", and a Currencies row for BobId 3
                // gives "3|Currencies||".
                return $"{BobId}|{Channel}|{SymbolSW}|{CurrencyType}";
            }
        }
    }
}
