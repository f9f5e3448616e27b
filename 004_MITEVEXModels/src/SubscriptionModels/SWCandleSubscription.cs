/*
 * Describes feed subscriptions. A candle subscription is keyed by symbol and interval and uses
 * value equality. A general subscription names a channel, symbol, currency type and an invocation
 * target class and method.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.SubscriptionModels
{
    public class SWCandleSubscription
    {
        public string? SymbolSW { get; set; }
        public Interval Interval { get; set; }

        public override bool Equals(object? obj) => obj is SWCandleSubscription subscription && SymbolSW == subscription.SymbolSW && Interval == subscription.Interval;

        /// <summary>
        /// Hashes the same two fields that Equals compares, so equal subscriptions hash alike. A
        /// null symbol hashes as 0 through the default comparer, and the multiplications wrap
        /// silently in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 1242912659;
            hashCode = hashCode * -1521134295 + EqualityComparer<string?>.Default.GetHashCode(SymbolSW!);
            hashCode = hashCode * -1521134295 + Interval.GetHashCode();
            return hashCode;
        }
    }

    public class SWSubscription
    {
        public string? Channel { get; set; }
        public string? SymbolSW { get; set; }
        public string? CurrencyType { get; set; }
        public string? InvocationTargetClassName { get; set; }
        public string? InvocationTargetMethodName { get; set; }
    }
}
