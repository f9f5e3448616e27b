/*
 * Lighter REST paths grouped as private, each rooted at /api/v1 with a leading slash. They are
 * constants only, so whether a request needs signing or an auth token is decided where they are
 * used.
 */
namespace MITEVEX.Engine.Exchanges.Lighter
{
    public static class LighterPrivateEndpoints
    {
        public const string DepositHistory = "/api/v1/deposit/history";
        public const string SendTx = "/api/v1/sendTx";

        /// <summary>
        /// A separate path for submitting several transactions in one call, alongside the
        /// single-transaction SendTx.
        /// </summary>
        public const string SendTxBatch = "/api/v1/sendTxBatch";

        public const string AccountInactiveOrders = "/api/v1/accountInactiveOrders";
        public const string AccountActiveOrders = "/api/v1/accountActiveOrders";
        public const string TransferFeeInfo = "/api/v1/transferFeeInfo";
        public const string Trades = "/api/v1/trades";
        public const string ChangeAccountTier = "/api/v1/changeAccountTier";
        /// <summary>
        /// Tokens, TokensRevoke and TokensCreate share the /tokens prefix, so a prefix match on
        /// Tokens would also match the other two.
        /// </summary>
        public const string Tokens = "/api/v1/tokens";
        public const string TokensRevoke = "/api/v1/tokens/revoke";
        public const string SetAccountMetadata = "/api/v1/setAccountMetadata";
        public const string NotificationAck = "/api/v1/notification/ack";
        public const string FastWithdraw = "/api/v1/fastwithdraw";
        public const string ReferralUserReferrals = "/api/v1/referral/userReferrals";
        public const string ReferralCreate = "/api/v1/referral/create";
        public const string ReferralGet = "/api/v1/referral/get";
        public const string ReferralKickbackUpdate = "/api/v1/referral/kickback/update";
        public const string ReferralUpdate = "/api/v1/referral/update";
        public const string ReferralUse = "/api/v1/referral/use";
        public const string TokensCreate = "/api/v1/tokens/create";
    }
}
