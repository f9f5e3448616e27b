/*
 * Lighter REST paths grouped as public, mostly rooted at /api/v1 with a leading slash, covering
 * market data, account lookups, nonces and transaction queries.
 */
namespace MITEVEX.Engine.Exchanges.Lighter
{
    public static class LighterPublicEndpoints
    {
        /// <summary>
        /// Unlike its neighbours, MainNetStatus holds a single space rather than an /api/v1 path.
        /// </summary>
        public const string MainNetStatus = " ";
        public const string AssetDetails = "/api/v1/assetDetails";
        public const string RecentTrades = "/api/v1/recentTrades";
        public const string OrderbookDetails = "/api/v1/orderBookDetails";
        public const string OrderbookOrders = "/api/v1/orderBookOrders";
        public const string HistoricalFunding = "/api/v1/fundings";
        public const string ApiKeys = "/api/v1/apikeys";
        public const string GetMakerOnlyApiKeys = "/api/v1/getMakerOnlyApiKeys";
        public const string PublicPoolsMetadata = "/api/v1/publicPoolsMetadata";
        public const string TxFromL1TxHash = "/api/v1/txFromL1TxHash";
        public const string DepositLatest = "/api/v1/deposit/latest";
        public const string CreateIntentAddress = "/api/v1/createIntentAddress";
        /// <summary>
        /// Account is a prefix of AccountLimits, so the two paths must be matched in full, not by
        /// prefix.
        /// </summary>
        public const string Account = "/api/v1/account";
        public const string AccountLimits = "/api/v1/accountLimits";
        public const string NextNonce = "/api/v1/nextNonce";
        public const string GetTx = "/api/v1/tx";
    }
}
