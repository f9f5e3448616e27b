/*
 * Models user-data stream events for USDT-margined futures. One envelope class holds the event
 * type and two timestamps, and nests a balance-and-position block and an order block; each block
 * is left null when its key is absent. The balance-and-position block in turn holds lists of
 * per-asset balances and per-symbol positions. Keys are short and case-sensitive, and the same
 * letter can mean different things at different nesting levels, since System.Text.Json resolves
 * each name only within its own object.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    using MITEVEX.Models.EngineModels;
    using System.Text.Json.Serialization;

    public class Binance_USDT_Margined_User_Data_Update
    {
        [JsonPropertyName("e")]
        public string? EventType { get; set; }
        /// <summary>
        /// TransactionTime ("T") and EventTime ("E") are distinct keys, and each stays 0 when
        /// absent.
        /// </summary>
        [JsonPropertyName("T")]
        public long TransactionTime { get; set; }
        [JsonPropertyName("E")]
        public long EventTime { get; set; }
        /// <summary>
        /// At this level "a" and "o" select the nested blocks; inside the order block the same
        /// letters map to AskNotional and OrderType instead.
        /// </summary>
        [JsonPropertyName("a")]
        public Binance_Futures_Balance_And_Position_Update BalanceAndPositionUpdate { get; set; }
        [JsonPropertyName("o")]
        public Binance_Futures_Order_Update OrderUpdate { get; set; }
    }

    public class Binance_Futures_Balance_And_Position_Update
    {
        /// <summary>
        /// Both lists are nullable and stay null when their key is absent, so callers must check
        /// for null before iterating.
        /// </summary>
        [JsonPropertyName("B")]
        public List<Binance_Futures_User_Data_Balance>? Balances { get; set; }
        [JsonPropertyName("P")]
        public List<Binance_Futures_User_Data_Position>? Positions { get; set; }
        [JsonPropertyName("m")]
        public string? EventReasonType { get; set; }
    }

    public class Binance_Futures_User_Data_Balance
    {
        [JsonPropertyName("a")]
        public string? Asset { get; set; }
        [JsonPropertyName("wb")]
        public decimal? WalletBalance { get; set; }
        [JsonPropertyName("cw")]
        public decimal? CrossWalletBalance { get; set; }
        [JsonPropertyName("bc")]
        public decimal? BalanceChangeExcPnLAndCom { get; set; }
    }

    public class Binance_Futures_User_Data_Position
    {
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("pa")]
        public decimal? PositionAmount { get; set; }
        [JsonPropertyName("ep")]
        public decimal? EntryPrice { get; set; }
        /// <summary>
        /// The "cr" and "ma" keys also appear in the order block, where "cr" maps to CallbackRate;
        /// each class reads only its own object.
        /// </summary>
        [JsonPropertyName("cr")]
        public decimal? AccumulatedRealized { get; set; }
        [JsonPropertyName("up")]
        public decimal? UnrealizedPnL { get; set; }
        [JsonPropertyName("mt")]
        public string? MarginType { get; set; }
        [JsonPropertyName("iw")]
        public decimal? IsolatedWallet { get; set; }
        [JsonPropertyName("ps")]
        public string PositionSide { get; set; }
        [JsonPropertyName("ma")]
        public string? MarginAsset { get; set; }
        /// <summary>
        /// BreakEvenPrice is typed as a string, unlike the other prices here, so callers must parse
        /// it themselves to get a number.
        /// </summary>
        [JsonPropertyName("bep")]
        public string? BreakEvenPrice { get; set; }
    }

    public class Binance_Futures_Order_Update
    {
        /// <summary>
        /// Several key pairs differ only by case, such as "s"/"S", "x"/"X", "l"/"L", "n"/"N",
        /// "t"/"T" and "ap"/"AP", so name matching must stay case-sensitive to keep them apart.
        /// </summary>
        [JsonPropertyName("s")]
        public string? Symbol { get; set; }
        [JsonPropertyName("c")]
        public string? ClientOrderId { get; set; }
        [JsonPropertyName("S")]
        public string? Side { get; set; }
        [JsonPropertyName("o")]
        public string? OrderType { get; set; }
        [JsonPropertyName("f")]
        public string? TimeInForce { get; set; }
        [JsonPropertyName("q")]
        public decimal? OriginalQuantity { get; set; }
        [JsonPropertyName("p")]
        public decimal? OriginalPrice { get; set; }
        [JsonPropertyName("ap")]
        public decimal? AveragePrice { get; set; }
        [JsonPropertyName("sp")]
        public decimal? StopPrice { get; set; }
        [JsonPropertyName("x")]
        public string ExecutionType { get; set; }
        [JsonPropertyName("X")]
        public string OrderStatus { get; set; }
        [JsonPropertyName("i")]
        public long OrderId { get; set; }
        [JsonPropertyName("l")]
        public decimal? OrderLastFilledQuantity { get; set; }
        [JsonPropertyName("z")]
        public decimal? OrderFilledAccumulatedQuantity { get; set; }
        [JsonPropertyName("L")]
        public decimal? LastFilledPrice { get; set; }
        [JsonPropertyName("ma")]
        public string? MarginAsset { get; set; }
        [JsonPropertyName("N")]
        public string? CommissionAsset { get; set; }
        [JsonPropertyName("n")]
        public decimal? Commission { get; set; }
        [JsonPropertyName("T")]
        public long OrderTradeTime { get; set; }
        [JsonPropertyName("t")]
        public long TradeId { get; set; }
        [JsonPropertyName("b")]
        public decimal? BidsNotional { get; set; }
        [JsonPropertyName("a")]
        public decimal? AskNotional { get; set; }
        /// <summary>
        /// Maker, ReduceOnly and the close-all flag read false when their keys are absent.
        /// </summary>
        [JsonPropertyName("m")]
        public bool Maker { get; set; }
        [JsonPropertyName("R")]
        public bool ReduceOnly { get; set; }
        [JsonPropertyName("wt")]
        public string? StopPriceWorkingType { get; set; }
        [JsonPropertyName("ot")]
        public string? OriginalOrderType { get; set; }
        [JsonPropertyName("ps")]
        public string? PositionSide { get; set; }
        [JsonPropertyName("cp")]
        public bool IfCloseAllPushedWithConditionalOrder { get; set; }
        [JsonPropertyName("AP")]
        public decimal? ActivationPrice { get; set; }
        [JsonPropertyName("cr")]
        public decimal? CallbackRate { get; set; }
        /// <summary>
        /// RealizedProfit, like every nullable decimal in the order block, stays null when its key
        /// is missing or null.
        /// </summary>
        [JsonPropertyName("rp")]
        public decimal? RealizedProfit { get; set; }
    }
}
