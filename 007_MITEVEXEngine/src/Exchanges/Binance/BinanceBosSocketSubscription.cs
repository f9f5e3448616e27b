/*
 * Holds one Binance stream subscription: its stream name, symbol, stream suffix and expected event
 * name; it starts inactive until a subscribe acknowledgement activates it.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    public class BinanceBosSocketSubscription: MITEVEX.Engine.Exchanges.Sockets.BosSocketSubscriptionBase
    {
        public string StreamName { get; set; }
        public string SubscriptionReturnName { get; set; }
        public string StreamIdentifier { get; set; }
        public string Symbol { get; set; }

        public BinanceBosSocketSubscription()
        {
            IsActive = false;
        }
    }
}
