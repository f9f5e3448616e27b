namespace MITEVEX.Engine.Exchanges.Binance
{
    using MITEVEX.Engine;
    using MITEVEX.Engine.Exchanges.Binance;
    using MITEVEX.Utilities;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Reads the futures account reply in one pass. Nullable decimals end up null when a field is
    /// absent, while FeeTier, the flags and UpdateTime fall back to 0 or false, so a zero cannot be
    /// told apart from a missing field. The sample values are quoted strings such as "23.72469206",
    /// and they only parse into decimal when the serializer options allow reading numbers from
    /// strings. Assets and Positions are declared non-nullable but stay null if the reply omits
    /// them, because nullable annotations are not enforced by default, so guard before iterating;
    /// an empty array gives an empty list. In the sample, total margin balance 23.72469206 equals
    /// total wallet balance 23.72469206 plus unrealized profit 0. Available balance and max
    /// withdraw amount match it as well, since every margin figure there is 0. Keys this model does
    /// not declare are skipped without error.
    /// </summary>
    public class Binance_USDT_Margined_Account_Information
    {
        /// <summary>
        /// Marked JsonIgnore, so JSON never fills or writes it. It stays null until code sets it,
        /// and by its name it holds a UTC time.
        /// </summary>
        [JsonIgnore]
        public DateTime? RestRequestTimeUTC { get; set; }


        //"feeTier": 0, // fee tier 0
        [JsonPropertyName("feeTier")]
        public int FeeTier{get;set;}

        //"canTrade": true, // if can trade
        [JsonPropertyName("canTrade")]
        public bool CanTrade { get; set; }

        //"canDeposit": true, // if can transfer in asset
        [JsonPropertyName("canDeposit")]
        public bool CanDeposit { get; set; }

        //"canWithdraw": true, // if can transfer out asset
        [JsonPropertyName("canWithdraw")]
        public bool CanWithdraw { get; set; }

        //"updateTime": 0,
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }

        //"totalInitialMargin": "0.00000000", // total initial margin required with current mark price 
        [JsonPropertyName("totalInitialMargin")]
        public decimal? TotalInitialMargin { get; set; }


        //"totalMaintMargin": "0.00000000", // total maintenance margin required
        [JsonPropertyName("totalMaintMargin")]
        public decimal? TotalMaintMargin { get; set; }

        //"totalWalletBalance": "23.72469206", // total wallet balance 
        [JsonPropertyName("totalWalletBalance")]
        public decimal? TotalWalletBalance { get; set; }

        //"totalUnrealizedProfit": "0.00000000", // total unrealized profit
        [JsonPropertyName("totalUnrealizedProfit")]
        public decimal? TotalUnrealizedProfit { get; set; }

        //"totalMarginBalance": "23.72469206", // total margin balance
        [JsonPropertyName("totalMarginBalance")]
        public decimal? TotalMarginBalance { get; set; }


        //"totalPositionInitialMargin": "0.00000000", // initial margin required for positions with current mark price
        [JsonPropertyName("totalPositionInitialMargin")]
        public decimal? TotalPositionInitialMargin { get; set; }

        //"totalOpenOrderInitialMargin": "0.00000000", // initial margin required for open orders with current mark price
        [JsonPropertyName("totalOpenOrderInitialMargin")]
        public decimal? TotalOpenOrderInitialMargin { get; set; }

        //"totalCrossWalletBalance": "23.72469206", // crossed wallet balance
        [JsonPropertyName("totalCrossWalletBalance")]
        public decimal? TotalCrossWalletBalance { get; set; }

        //"totalCrossUnPnl": "0.00000000",    // unrealized profit of crossed positions
        [JsonPropertyName("totalCrossUnPnl")]
        public decimal? TotalCrossUnPnl { get; set; }

        //"availableBalance": "23.72469206",       // available balance
        [JsonPropertyName("availableBalance")]
        public decimal? AvailableBalance { get; set; }

        //"maxWithdrawAmount": "23.72469206"     // maximum amount for transfer out
        [JsonPropertyName("maxWithdrawAmount")]
        public decimal? MaxWithdrawAmount { get; set; }

        //"assets": [ // assets information
        //    {
        //        "asset": "USDT",        // asset name
        //        "walletBalance": "23.72469206",  // wallet balance
        //        "unrealizedProfit": "0.00000000",  // unrealized profit
        //        "marginBalance": "23.72469206",  // margin balance
        //        "maintMargin": "0.00000000",    // maintenance margin required
        //        "initialMargin": "0.00000000",  // total initial margin required with current mark price
        //        "positionInitialMargin": "0.00000000",  //initial margin required for positions with current mark price 
        //        "openOrderInitialMargin": "0.00000000",  // initial margin required for open orders with current mark price
        //        "maxWithdrawAmount": "23.72469206",  // maximum amount for transfer out
        //        "crossWalletBalance": "23.72469206",  // crossed wallet balance
        //        "crossUnPnl": "0.00000000"  // unrealized profit of crossed positions
        //        "availableBalance": "23.72469206",       // available balance
        //        "marginAvailable": true,        // whether the asset can be used as margin in Multi-Assets mode
        //        "updateTime": 1625474304765 // last update time
        //    }
        //],
        [JsonPropertyName("assets")]
        public List<Binance_USDT_Margined_Asset> Assets { get; set; }

        //"positions": [ // positions information
        //    {
        //        "symbol": "BTCUSDT",  // symbol name
        //        "initialMargin": "0",  // initial margin required with current mark price 
        //        "maintMargin": "0", //maintenance margin required
        //        "unrealizedProfit": "0.00000000",  // unrealized profit
        //        "positionInitialMargin": "0",  // initial margin required for positions with current mark price 
        //        "openOrderInitialMargin": "0",  // initial margin required for open orders with current mark price 
        //        "leverage": "100",  // current initial leverage
        //        "isolated": true,  // if the position is isolated
        //        "entryPrice": "0.00000",  // average entry price 
        //        "maxNotional": "250000",  // maximum available notional with current leverage
        //        "positionSide": "BOTH",  // position side
        //        "positionAmt": "0.000",   // position amount 
        //        "notional": "0",  // notional value
        //        "isolatedWallet": "0",  // isolated wallet
        //        "updateTime": 0           // last update time
        //    }
        //]
        [JsonPropertyName("positions")]
        public List<Binance_USDT_Margined_Position> Positions { get; set; }
    }

    public class Binance_USDT_Margined_Asset
    {
        //"asset": "USDT",        // asset name
        [JsonPropertyName("asset")]
        public string Asset { get; set; }

        //"walletBalance": "23.72469206",  // wallet balance
        [JsonPropertyName("walletBalance")]
        public decimal? WalletBalance { get; set; }

        //"unrealizedProfit": "0.00000000",  // unrealized profit
        [JsonPropertyName("unrealizedProfit")]
        public decimal? UnrealizedProfit { get; set; }

        //"marginBalance": "23.72469206",  // margin balance
        [JsonPropertyName("marginBalance")]
        public decimal? MarginBalance { get; set; }

        //"maintMargin": "0.00000000",    // maintenance margin required
        [JsonPropertyName("maintMargin")]
        public decimal? MaintMargin { get; set; }

        //"initialMargin": "0.00000000",  // total initial margin required with current mark price
        [JsonPropertyName("initialMargin")]
        public decimal? InitialMargin { get; set; }

        //"positionInitialMargin": "0.00000000",  //initial margin required for positions with current mark price 
        [JsonPropertyName("positionInitialMargin")]
        public decimal? PositionInitialMargin { get; set; }

        //"openOrderInitialMargin": "0.00000000",  // initial margin required for open orders with current mark price
        [JsonPropertyName("openOrderInitialMargin")]
        public decimal? OpenOrderInitialMargin { get; set; }

        //"maxWithdrawAmount": "23.72469206",  // maximum amount for transfer out
        [JsonPropertyName("maxWithdrawAmount")]
        public decimal? MaxWithdrawAmount { get; set; }

        //"crossWalletBalance": "23.72469206",  // crossed wallet balance
        [JsonPropertyName("crossWalletBalance")]
        public decimal? CrossWalletBalance { get; set; }

        //"crossUnPnl": "0.00000000"  // unrealized profit of crossed positions
        [JsonPropertyName("crossUnPnl")]
        public decimal? CrossUnPnl { get; set; }

        //"availableBalance": "23.72469206",       // available balance
        [JsonPropertyName("availableBalance")]
        public decimal? AvailableBalance { get; set; }

        //        "marginAvailable": true,        // whether the asset can be used as margin in Multi-Assets mode
        [JsonPropertyName("marginAvailable")]
        public bool MarginAvailable { get; set; }

        //        "updateTime": 1625474304765 // last update time
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }

    }

    public class Binance_USDT_Margined_Position
    {
        //"symbol": "BTCUSDT",  // symbol name
        [JsonPropertyName("symbol")]
        public string? Symbol { get; set; }

        //"initialMargin": "0",  // initial margin required with current mark price 
        [JsonPropertyName("initialMargin")]
        public decimal? InitialMargin { get; set; }

        //"maintMargin": "0", //maintenance margin required
        [JsonPropertyName("maintMargin")]
        public decimal? MaintMargin { get; set; }

        //"unrealizedProfit": "0.00000000",  // unrealized profit
        [JsonPropertyName("unrealizedProfit")]
        public decimal? UnrealizedProfit { get; set; }

        //"positionInitialMargin": "0",  // initial margin required for positions with current mark price 
        [JsonPropertyName("positionInitialMargin")]
        public decimal? PositionInitialMargin { get; set; }

        //"openOrderInitialMargin": "0",  // initial margin required for open orders with current mark price 
        [JsonPropertyName("openOrderInitialMargin")]
        public decimal? OpenOrderInitialMargin { get; set; }

        //"leverage": "100",  // current initial leverage
        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }

        //"isolated": true,  // if the position is isolated
        [JsonPropertyName("isolated")]
        public bool Isolated { get; set; }

        //"entryPrice": "0.00000",  // average entry price 
        [JsonPropertyName("entryPrice")]
        public decimal? EntryPrice { get; set; }

        //"maxNotional": "250000",  // maximum available notional with current leverage
        [JsonPropertyName("maxNotional")]
        public decimal? MaxNotional { get; set; }

        //"positionSide": "BOTH",  // position side
        [JsonPropertyName("positionSide")]
        public string PositionSide { get; set; }

        //"positionAmt": "0.000",   // position amount 
        [JsonPropertyName("positionAmt")]
        public decimal? PositionAmount { get; set; }

        //"notional": "0",  // notional value
        [JsonPropertyName("notional")]
        public decimal? Notional { get; set; }

        //"isolatedWallet": "0",  // isolated wallet
        [JsonPropertyName("isolatedWallet")]
        public decimal? IsolatedWallet { get; set; }

        //"updateTime": 0           // last update time
        [JsonPropertyName("updateTime")]
        public long UpdateTime { get; set; }
    }

}
