/*
 * Plain data holders, one for each kind of signed Lighter transaction, which
 * LighterAuthenticationManager reads field by field when calling the signer. Each inherits nonce
 * settings from a common base; no class validates or converts its values.
 */
namespace MITEVEX.Engine.Exchanges.Lighter
{
    /// <summary>
    /// Nonce handling shared by every request type; both values are passed straight to the signer.
    /// </summary>
    internal abstract class LighterTxRequestInfoBase
    {
        /// <summary>
        /// Defaults to true, so Nonce stays 0 unless a caller both sets it and clears this flag.
        /// </summary>
        public bool SkipNonce { get; set; } = true;
        public long Nonce { get; set; }

        protected LighterTxRequestInfoBase()
        {
        }
    }

    /// <summary>
    /// Used by CreateCancelOrder to pick the order to cancel by market and order index.
    /// </summary>
    internal class LighterOrderInfo : LighterTxRequestInfoBase
    {
        public int MarketIndex { get; set; }
        public long OrderIndex { get; set; }
    }

    internal class LighterPlaceOrderInfo : LighterTxRequestInfoBase
    {
        /// <summary>
        /// Like every other field here, passed unchanged to the signer; a market with 2 price
        /// decimals turns a price of 123.45 into 12345.
        /// </summary>
        public int MarketIndex { get; set; }
        public long ClientOrderIndex { get; set; }
        public long BaseAmount { get; set; }
        public int Price { get; set; } // price * 10^pdec (where pdec is price decimals defined for the market).
        public bool IsAsk { get; set; } // 1 if ask, 0 if bid.
        public int OrderType { get; set; }  // 0 - Limit, 1 - Market, 2 - StopLoss, 3 - StopLossLimit, 4 - TP, 5 - TP Limit.
        public int TimeInForce { get; set; }  // 0 - IOC, 1 - GTT, 2 - Post Only, 3 - Attempt Post Only.
        public bool ReduceOnly { get; set; }
        public int TriggerPrice { get; set; }
        public long OrderExpiry { get; set; }
        public long IntegratorAccountIndex { get; set; }
        public int IntegratorFeeInHundredthsOfBps { get; set; }
    }

    /// <summary>
    /// Used by AmendOrder; the order to change is named by MarketIndex and orderIndex.
    /// </summary>
    internal class LighterAmendOrderInfo : LighterTxRequestInfoBase
    {
        public int MarketIndex { get; set; }
        public long orderIndex { get; set; }
        public long BaseAmount { get; set; }
        public int Price { get; set; } // price * 10^pdec (where pdec is price decimals defined for the market).
        public int TriggerPrice { get; set; }
        public long IntegratorAccountIndex { get; set; }
        public int IntegratorFeeInHundredthsOfBps { get; set; }
    }

    /// <summary>
    /// Used by CreateUpdateMarginAndLeverage; all three values go to the signer as given.
    /// </summary>
    internal class LighterUpdateMarginAndLeverage : LighterTxRequestInfoBase
    {
        public int MarketIndex { get; set; }
        public int InitialMarginFraction { get; set; }
        public int MarginMode { get; set; }
    }

    /// <summary>
    /// Its ApiKeyIndex and AccountIndex are used in place of the manager's own, and ApiKeyIndex is
    /// an int here rather than the short used elsewhere.
    /// </summary>
    internal class LighterApproveIntegrator : LighterTxRequestInfoBase
    {
        public long IntegratorIndex { get; set; }
        public int MaxPerpsTakerFee { get; set; }
        public int MaxPerpsMakerFee { get; set; }
        public int MaxSpotTakerFee { get; set; }
        public int MaxSpotMakerFee { get; set; }
        public long ApprovalExpiry { get; set; }
        public int ApiKeyIndex { get; set; }
        public long AccountIndex { get; set; }
    }

    /// <summary>
    /// Used by CreateTransfer, which adds a zero route and a zero key of its own; this class
    /// supplies only the target account, asset, asset types and amount.
    /// </summary>
    internal class LighterTransfer : LighterTxRequestInfoBase
    {
        public long ToAccountIndex { get; set; }
        public short AssetIndex { get; set; }
        public byte FromAssetType { get; set; }
        public byte ToAssetType { get; set; }
        public long Amount { get; set; }
    }
}
