/*
 * Orders book entries by rising price and puts entries without a price after all priced ones. Two
 * unpriced entries compare equal, so List.Sort leaves their relative order unspecified.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Components.Orderbooks
{
    public class AscendingOrderBookEntryComparer : IComparer<OrderBookEntry>
    {
        public int Compare(OrderBookEntry x, OrderBookEntry y)
        {
            bool xHasPrice = x.Price.HasValue;
            bool yHasPrice = y.Price.HasValue;

            if (xHasPrice && yHasPrice)
                return decimal.Compare(x.Price.Value, y.Price.Value);

            if (xHasPrice && !yHasPrice)
                return -1;

            if (!xHasPrice && yHasPrice)
                return 1;

            return 0;

        }
    }

}
