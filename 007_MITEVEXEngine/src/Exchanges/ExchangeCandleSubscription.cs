/*
 * Identifies a candle subscription by exchange symbol and interval, with value equality so that
 * two instances naming the same pair compare equal and hash alike in hash-based collections.
 */
using System;

namespace MITEVEX.Engine.Exchanges
{
    public class ExchangeCandleSubscription
    {
        public string SymbolExchange { get; set; }

        public string ExchangeSpecificInterval { get; set; }

        public override bool Equals(object obj)
        {
            // Null or any other type is never equal; the pattern also binds the cast used below.
            if (!(obj is ExchangeCandleSubscription expectedSubscription))
            {
                return false;
            }

            return this.SymbolExchange == expectedSubscription.SymbolExchange &&
                   this.ExchangeSpecificInterval == expectedSubscription.ExchangeSpecificInterval;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, so equal instances always share a hash;
            // null fields are accepted.
            return HashCode.Combine(this.SymbolExchange, this.ExchangeSpecificInterval);
        }
    }
}
