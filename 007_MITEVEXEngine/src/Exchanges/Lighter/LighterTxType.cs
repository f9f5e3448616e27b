/*
 * Lighter transaction type codes, with explicit numbers that skip from 20 to 28.
 */
namespace MITEVEX.Engine.Exchanges.Lighter
{
    internal enum LighterTxType
    {
        ChangePubKey = 8,

        CreateSubAccount = 9,

        CreatePublicPool = 10,

        UpdatePublicPool = 11,

        Transfer = 12,

        Withdraw = 13,

        CreateOrder = 14,

        CancelOrder = 15,

        CancelAllOrders = 16,

        ModifyOrder = 17,

        MintShares = 18,

        BurnShares = 19,

        UpdateLeverage = 20,

        CreateGroupedOrders = 28,

        UpdateMargin = 29,

        L1BurnShares = 30,

        /// <summary>
        /// L1Deposit and every member after it take implicit values counting up from 30, so
        /// L1Deposit is 31 and CreateOrderTxReq is 39; inserting a member here shifts every later
        /// value.
        /// </summary>
        L1Deposit,

        L1ChangePubKey,

        L1CreateOrder,

        L1Transfer,

        L1Withdraw,

        L1CreateSubAccount,

        DeleverageTrade,

        InternalDeleverage,

        CreateOrderTxReq
    }
}
