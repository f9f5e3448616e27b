/*
 * Orders book entries by falling price by negating the decimal comparison. The null cases are not
 * negated, so entries without a price still sort last, and two unpriced entries compare equal.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Components.Orderbooks
{
    public class DescendingOrderBookEntryComparer : IComparer<OrderBookEntry>
    {
        public int Compare(OrderBookEntry x, OrderBookEntry y)
        {
            bool xHasPrice = x.Price.HasValue;
            bool yHasPrice = y.Price.HasValue;

            if (xHasPrice && yHasPrice)
                return -1 * decimal.Compare(x.Price.Value, y.Price.Value);

            if (xHasPrice && !yHasPrice)
                return -1;

            if (!xHasPrice && yHasPrice)
                return 1;

            return 0;
        }
    }

}
