using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceCrossMarginUserDataWebSocketRequest
    {
    }
    public class BinanceSpotUserDataWebSocketRequest
    {
    }
    public class BinanceUserDataWebSocketSubscriptionResponse
    {
    }
    public enum Binance_Account_Type
    {
    }
    public class Binance_Api_Key_Restrictions
    {
    }
    public class Binance_Book_Ticker
    {
    }
    public class Binance_Book_Ticker_Socket
    {
    }
    public class Binance_Coin_Margined_Account_Information
    {
    }
    public class Binance_Coin_Margined_PriceTicker
    {
    }
    public class Binance_Coin_Margined_User_Data_Update
    {
    }
    public class Binance_Cross_Margin_Account_Information
    {
    }
    public class Binance_Diff_Depth_OrderBook
    {
    }
    public class Binance_ErrorPayload
    {
    }
    public class Binance_ExchangeInfo
    {
    }
    public class Binance_FundingInfo
    {
    }
    public class Binance_Funding_Balance
    {
    }
    public class Binance_Futures_24Hr_Ticker
    {
    }
    public class Binance_Futures_24Hr_Ticker_CoinMargined
    {
    }
    public class Binance_Futures_24Hr_Ticker_Socket
    {
    }
    public class Binance_Futures_24Hr_Ticker_Socket_CoinMargined
    {
    }
    public class Binance_Futures_AmendOrder
    {
    }
    public class Binance_Futures_AmendOrder_Response
    {
    }
    public class Binance_Futures_Enabled
    {
    }
    public class Binance_Futures_Open_Interest
    {
    }
    public class Binance_Futures_PlaceBatchOrder
    {
    }
    public class Binance_Futures_PlaceOrder
    {
    }
    public class Binance_Futures_PlaceOrder_Response
    {
    }
    public class Binance_Futures_WillGetRebate_Response
    {
    }
    public class Binance_HistoricalTrades_Base
    {
    }
    public class Binance_HistoricalTrades_Futures
    {
    }
    public class Binance_HistoricalTrades_Margin
    {
    }
    public class Binance_HistoricalTrades_Spot
    {
    }
    public class Binance_INullable_KeyValue<T>
    {
    }
    public class Binance_Initial_Leverage
    {
    }
    public class Binance_Internal_Transfer
    {
    }
    public class Binance_Isolated_Margin_Account_Information
    {
    }
    public class Binance_Kline
    {
    }
    public class Binance_ListenKey_Management_POCO
    {
    }
    public class Binance_ListenToken
    {
    }
    public class Binance_Margin_Asset
    {
    }
    public class Binance_Margin_Change
    {
    }
    public enum Binance_Margin_ChangeType
    {
    }
    public class Binance_Margin_Order
    {
    }
    public class Binance_Margin_PlaceOrder
    {
    }
    public class Binance_Margin_Transfer
    {
    }
    public enum Binance_Margin_Type
    {
    }
    public class Binance_Option_Information
    {
    }
    public class Binance_Options_Mark_Price
    {
    }
    public class Binance_Options_Order
    {
    }
    public class Binance_Options_Rest_Position
    {
    }
    public class Binance_OrderBook
    {
    }
    public class Binance_Position_Mode
    {
    }
    public class Binance_Rest_Spot_Trade
    {
    }
    public class Binance_Simple_Earn_Balances<T>
    {
    }
    public class Binance_Simple_Earn_Base
    {
    }
    public class Binance_Simple_Earn_Flexible_Balance
    {
    }
    public class Binance_Simple_Earn_Locked_Balance
    {
    }
    public class Binance_Socket_Identifier
    {
    }
    public class Binance_Socket_Kline_Carrier
    {
    }
    public class Binance_Socket_ListenKey
    {
    }
    public class Binance_Socket_UserData_Subscription_ApiKeyParams
    {
    }
    public class Binance_Socket_UserData_Subscription_ListenTokenParams
    {
    }
    public class Binance_SpotFeeBurnResponse
    {
    }
    public class Binance_Spot_24Hr_Ticker
    {
    }
    public class Binance_Spot_24Hr_Ticker_Socket
    {
    }
    public class Binance_Spot_Account_Information
    {
    }
    public class Binance_Spot_Account_Update
    {
    }
    public class Binance_Spot_Balance
    {
    }
    public class Binance_Spot_CancelOrder_Response
    {
    }
    public class Binance_Spot_CancelReplace
    {
    }
    public class Binance_Spot_Order
    {
    }
    public class Binance_Spot_Order_Update
    {
    }
    public class Binance_Spot_PlaceOrder
    {
    }
    public class Binance_Spot_PlaceOrder_Response
    {
    }
    public class Binance_Spot_PriceTicker
    {
    }
    public class Binance_Spot_Trade
    {
    }
    public class Binance_Spot_User_Data_Event_Type
    {
    }
    public class Binance_Spot_WillGetRebate_Response
    {
    }
    public class Binance_Staking_Balance
    {
    }
    public class Binance_StringOrList
    {
    }
    public class Binance_SubAccount
    {
    }
    public class Binance_SubAccount_Balances_Response
    {
    }
    public class Binance_SubAccount_Futures_Assets
    {
    }
    public class Binance_SubAccount_Response
    {
    }
    public class Binance_SubAccount_Transfer
    {
    }
    public class Binance_SubAccount_Transfer_History
    {
    }
    public class Binance_Subscription_Confirmation
    {
    }
    public class Binance_Symbol
    {
    }
    public class Binance_Symbol_Mini_Ticker
    {
    }
    public class Binance_Ticker_Base
    {
    }
    public class Binance_Transfer_Response
    {
    }
    public enum Binance_Transfer_Types
    {
    }
    public class Binance_USDTFeeBurnResponse
    {
    }
    public class Binance_USDTMargined_Futures_Asset
    {
    }
}
