using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bitget
{
    public enum BitgetRateLimitRule
    {
    }
    public class Bitget_Account_Configuration
    {
    }
    public class Bitget_Amend_Order
    {
    }
    public class Bitget_Batch_Order_Amendment_Feedback
    {
    }
    public class Bitget_Batch_Orders<T>
    {
    }
    public class Bitget_Cancel_Order
    {
    }
    public class Bitget_Fee_Detail
    {
    }
    public class Bitget_Fill_Fee_Detail
    {
    }
    public class Bitget_Futures_Balance
    {
    }
    public class Bitget_Futures_History
    {
    }
    public class Bitget_Futures_Position
    {
    }
    public class Bitget_Historical_Order_Query_Parameters
    {
    }
    public class Bitget_Margin_Account_Configuration
    {
    }
    public class Bitget_Order_Amendment_Feedback
    {
    }
    public class Bitget_Order_Fee_Detail_History
    {
    }
    public class Bitget_Place_Order
    {
    }
    public class Bitget_Spot_Balance
    {
    }
    public class Bitget_Spot_Position
    {
    }
    public class Bitget_SubAccounts
    {
    }
    public class Bitget_Subaccount_Futures_Balances
    {
    }
    public class Bitget_Subaccount_Spot_Balances
    {
    }
    public class Bitget_Subaccount_Transfer
    {
    }
    public class Bitget_Transfer
    {
    }
    public class Bitget_Transfer_Response
    {
    }
}
