using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public class BybitAccountConfig
    {
    }
    public enum Bybit_AccountType
    {
    }
    public class Bybit_Derivative_SymbolInfo
    {
    }
    public class Bybit_FundingRateHistory
    {
    }
    public class Bybit_Kline
    {
    }
    public class Bybit_MarginOrLeverage_Change
    {
    }
    public class Bybit_MarginTransfer_Result
    {
    }
    public class Bybit_Margin_Transfer
    {
    }
    public class Bybit_OrderBook_Message
    {
    }
    public enum Bybit_Order_Type
    {
    }
    public class Bybit_Position_Mode_Change
    {
    }
    public enum Bybit_Private_Socket_Topics
    {
    }
    public enum Bybit_Public_Socket_Topics
    {
    }
    public class Bybit_RestResponseJson<T>
    {
    }
    public class Bybit_Rest_Trade
    {
    }
    public enum Bybit_Side
    {
    }
    public class Bybit_Spot_SymbolInfo
    {
    }
    public class Bybit_SubMember
    {
    }
    public class Bybit_SystemStatusDetail
    {
    }
    public class Bybit_Ticker
    {
    }
    public enum Bybit_Time_In_Force
    {
    }
    public class Bybit_Trade
    {
    }
}
