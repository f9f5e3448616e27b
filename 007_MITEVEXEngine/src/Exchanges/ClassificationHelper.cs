using MITEVEX.Engine.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Sorts a currency into BTC, ETH, a stablecoin, a fiat currency or any other coin, from the
    /// lists in EngineStatics.
    /// </summary>
    public class ClassificationHelper : IClassificationHelper
    {
        public CoinClassification GetCoinClassification(string symbol)
        {
            if (string.IsNullOrWhiteSpace(symbol))
                return CoinClassification.None;
            var upper = symbol.Trim().ToUpperInvariant();
            if (upper == "BTC")
                return CoinClassification.BTC;
            if (upper == "ETH")
                return CoinClassification.ETH;
            if (EngineStatics.StableCoins.Contains(upper))
                return CoinClassification.Stable;
            if (EngineStatics.FiatCurrencies.Contains(upper.ToLowerInvariant()))
                return CoinClassification.Fiat;
            return CoinClassification.Alts;
        }
    }
}
