/*
 * Describes converting an amount between two currencies on one exchange and site, keeping the
 * input amount, the result and, in Path, the rate hops used on each exchange.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels
{
    public class CurrencyConversion
    {
        public string From { get; set; } = "";
        public string To { get; set; } = "";
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public decimal? Initialvalue { get; set; }
        public decimal? ReturnedValue { get; set; }

        /// <summary>
        /// Null when Initialvalue is zero, or when either amount is null through lifted decimal
        /// arithmetic; for example, 2 in and 5 out gives 2.5.
        /// </summary>
        public decimal? ExchangeRate => Initialvalue == 0 ? null : ReturnedValue / Initialvalue;

        public void SetToZero()
        {
            From = string.Empty;
            To = string.Empty;
            ExchangeName = ExchangeName.None;
            ExchangeSite = ExchangeSite.Live;
            Initialvalue = null;
            ReturnedValue = null;
            // Path is cleared in place rather than replaced, so any other holder of the same
            // dictionary also sees it emptied.
            Path.Clear();
        }

        public Engine.Utilities.SWConcDictionary<ExchangeName, ConcurrentCollections.ConcurrentHashSet<ExchangeRate>> Path = new();
    }

    public class ExchangeRate
    {
        public ExchangeRate(string from, string to, decimal? rate)
        {
            From = from;
            To = to;
            Rate = rate;
        }
        public string From { get; set; } = "";
        public string To { get; set; } = "";
        public decimal? Rate { get; set; }

        public override string ToString()
        {
            // From and To are joined with no separator, e.g. [BTCETH: 2.5]; a null rate prints
            // nothing after the colon.
            return $"[{From}{To}: {Rate}]";
        }
    }
}
