/*
 * Holds the edges of a currency conversion graph and a text form of a conversion path.
 * ExchangeRateNode is one directed step from one currency to another, with an inverse flag and an
 * optional base-currency 24-hour volume. DisplayExchangeRateNode pairs a rate key with a readable
 * listing of the nodes along its path.
 */
using System.Text;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters
{
    public class ExchangeRateNode
    {
        public DateTime LastUsedUTC { get; set; }

        public string From { get; set; }
        public string To { get; set; }

        /// <summary>
        /// Only stored here; no rate is computed in this type.
        /// </summary>
        public bool IsInverse { get; set; }

        public decimal? BaseCurrency24HrVolume { get; set; }

        public ExchangeRateNode(string from, string to, bool isInverse)
        {
            From = from;
            To = to;
            IsInverse = isInverse;
        }
    }

    public class DisplayExchangeRateNode
    {
        public string ExchangeRate { get; set; }
        public string Path { get; set; }

        public DisplayExchangeRateNode(string key, List<ExchangeRateNode> maps)
        {
            ExchangeRate = key;
            Path = GetPath(maps);
        }

        private string GetPath(List<ExchangeRateNode> maps)
        {
            var sb = new StringBuilder();
            foreach (var map in maps)
            {
                // Volume is formatted with group separators and no decimals in the current culture
                // (12345.6 prints as "12,346" under en-US); a null volume prints "N/A".
                var volume = map.BaseCurrency24HrVolume?.ToString("N0") ?? "N/A";
                // AppendLine plus a trailing space means each node sits on its own line in the
                // final string.
                sb.AppendLine($"[From: {map.From} -> To: {map.To}, Volume: {volume}] ");
            }

            return sb.ToString();
        }
    }
}
