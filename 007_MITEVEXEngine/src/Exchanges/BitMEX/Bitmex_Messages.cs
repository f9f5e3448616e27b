using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.BitMEX
{
    public class BitMexAnnouncement
    {
    }
    public class BitMexFundingRate
    {
    }
    public class BitMexNet
    {
    }
    public class BitmexApiKey
    {
    }
    public enum BitmexBosSocketChannelType
    {
    }
    public enum BitmexBosSocketChannelTypePrivate
    {
    }
    public class BitmexErrorResponse
    {
    }
    public class BitmexInstrumentUpdate
    {
    }
    public class BitmexIsolateMargin
    {
    }
    public class BitmexOrder
    {
    }
    public class BitmexOrderBookEntry
    {
    }
    public class BitmexOrderBookUpdate
    {
    }
    public class BitmexPositionLeverage
    {
    }
    public class BitmexQueryFilter
    {
    }
    public class BitmexSocketRequest
    {
    }
    public class BitmexSocketSubscription
    {
    }
    public class BitmexSocketsDataMessage<T>
    {
    }
    public class BitmexSocketsMessageBase
    {
    }
    public class BitmexTrade
    {
    }
    public class BitmexUser
    {
    }
    public class BitmexWalletAsset
    {
    }
}
