/*
 * Adapts the CoinGecko market data provider to the engine's Bob contract, so bitcoin prices quoted
 * in CoinGecko's comparison currencies can serve as currency converter rates and candle history.
 * Each entry of the provider's VsCurrencies becomes both an SWCurrency and a BTC-based spot
 * instrument. Subscriptions, one-off price requests and candle requests all resolve a SymbolSW to
 * one of these instruments first. Incoming simple prices are matched back to an instrument by
 * exchange symbol, folded into one cached CurrencyConverterPrice per SymbolSW and pushed to that
 * symbol's subscriber. Only BTC as base currency is handled; other bases are logged and skipped,
 * or rejected with an exception.
 */
using MITEVEX.Engine.EngineModels.Public;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.CoinGecko
{
    public class CoinGeckoBob : Bob, ICoinGeckoBob
    {
        public CoinGeckoBob(int id,
                            MarketDataProviderBase marketDataProvider,
                            ExchangeServicePackage exchangeServicePackage)
            : base(id, marketDataProvider, exchangeServicePackage)
        {
        }

        /// <summary>
        /// Casts the provider passed to the constructor, so every member below throws
        /// InvalidCastException if a different MarketDataProvider type was supplied.
        /// </summary>
        private CoinGeckoMarketDataProvider CoinGeckoMarketDataProvider => ((CoinGeckoMarketDataProvider)MarketDataProvider);

        public bool HasCoinsPopulated => !CoinGeckoMarketDataProvider.Coins.IsEmpty;

        public Task UpdateCoins() => CoinGeckoMarketDataProvider.UpdateCoins();

        /// <summary>
        /// Copies each cached coin into a new CoinGeckoCoin, so callers never get the provider's
        /// own entries.
        /// </summary>
        public List<CoinGeckoCoin> GetCoins()
        {
            return CoinGeckoMarketDataProvider.Coins.Values
                .Select(x => new CoinGeckoCoin { Id = x.Id, Name = x.Name, Symbol = x.Symbol })
                .ToList();
        }

        public async Task<List<CoinGeckoCoin>> GetFiatCurrencies()
        {
            // Each fiat entry's key fills both Id and Name, and its value becomes Symbol.
            return
                (await CoinGeckoMarketDataProvider.GetFiatCurrencies()).Select(x => new CoinGeckoCoin { Id = x.Key, Name = x.Key, Symbol = x.Value })
                .ToList();
        }

        protected override async Task UpdateSWCurrencies()
        {
            // Builds a complete replacement set, which is then handed over in one call to
            // UpdateSWCurrenciesToOnlyAndNotify.
            SWConcDictionary<string, SWCurrency> newCurrencies = new SWConcDictionary<string, SWCurrency>();

            foreach (var currencyX in CoinGeckoMarketDataProvider.VsCurrencies)
            {
                SWCurrency currencySW = new SWCurrency();
                currencySW.BobId = Id;
                currencySW.CurrencyExchange = currencyX;
                // The engine-side key is upper-cased while CurrencyExchange keeps the provider's
                // spelling, so "usd" and "USD" collide here; the first one added is kept and the
                // second only logs a warning.
                currencySW.CurrencySW = currencyX.ToUpper();
                if (!newCurrencies.TryAdd(currencySW.CurrencySW, currencySW))
                {
                    await Logger.LogWarningMessageOnce($"CoinGeckoBob encountered duplicate symbol for currency {currencySW}");
                }
            }

            await UpdateSWCurrenciesToOnlyAndNotify(newCurrencies);
        }

        protected override async Task UpdateSWInstruments()
        {
            SWConcDictionary<string, SWInstrument> newSWInstruments = new SWConcDictionary<string, SWInstrument>();
            // Creates one BTC-based spot instrument per comparison currency; for "usd",
            // SymbolExchange is "btcusd" and QuoteCurrency is "USD".
            foreach (var currencyX in CoinGeckoMarketDataProvider.VsCurrencies)
            {
                var swInstrument = new SWInstrument();
                swInstrument.BobId = Id;
                swInstrument.ExchangeName = ExchangeName.CoinGecko;
                swInstrument.ExchangeSite = ExchangeSite.Live;
                swInstrument.SymbolExchange = "btc" + currencyX;
                swInstrument.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
                swInstrument.InstrumentKind = InstrumentKind.Spot;
                swInstrument.BaseCurrency = "BTC";
                swInstrument.QuoteCurrency = currencyX.ToUpper();
                // SymbolSW must be set before the TryAdd below, because it is the dictionary key;
                // a repeated SymbolSW is silently dropped.
                SetSymbolSW(swInstrument);
                newSWInstruments.TryAdd(swInstrument.SymbolSW, swInstrument);
            }

            await UpdateSWInstrumentsToOnlyAndNotify(newSWInstruments);
        }

        protected override async Task SubscribeToCurrencyConverterPriceInternal(SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            // Unsubscribing is a no-op here, so nothing is torn down on the provider side.
            if (subscribeType == SWSubscribeType.UnSubscribe) { return; }

            var baseCurrency = "";
            // "BTC" is the only base currency mapped to a CoinGecko coin id; any other base logs
            // once and returns without subscribing.
            if (swInstrument.BaseCurrency.ToUpper() == "BTC")
            {
                baseCurrency = "bitcoin";
            }
            else
            {
                await Logger.LogWarningMessageOnce($"Unhandled BaseCurrency in CoinGeckoBob SubscribeToCurrencyConverterPrice: {swInstrument.BaseCurrency}");
                return;
            }

            // The quote currency must already be a known SWCurrency so its CurrencyExchange
            // spelling, not the upper-cased engine form, is sent to the provider.
            if (!TryGetSWCurrency(swInstrument.QuoteCurrency, out var swVsCurrency))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve SWCurrency from currencySW {swInstrument.QuoteCurrency} on Exchange " +
                                                   $"{ExchangeName.ToString()}. Could not subscribe to its CurrencyConverterPrice.");
                return;
            }

            await CoinGeckoMarketDataProvider.SubscribeToSimplePrices(baseCurrency, swVsCurrency.CurrencyExchange, OnCurrencyConverterPrice);
        }

        private async Task OnCurrencyConverterPrice(List<CoinGecko_SimplePrice> simplePrices)
        {
            // A price is pushed only when it parses to a known instrument and someone has
            // subscribed to that SymbolSW; other prices still update the cached
            // CurrencyConverterPrice.
            foreach (var simplePrice in simplePrices)
            {
                var ccp = await TryParseCurrencyConversionPrice(simplePrice);
                if (ccp != null && _currencyConverterSubscribers.TryGetValue(ccp.SymbolSW, out var subscriberCC))
                {
                    await NotifyChangedWithoutBuffers(subscriberCC, ccp);
                }
            }
        }

        /// <summary>
        /// Returns a completed task whose result is null, not an empty list, so callers must
        /// null-check.
        /// </summary>
        public override Task<List<CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping() => Task.FromResult<List<CurrencyConverterPriceDTO>>(null);

        public override async Task<CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not look up swInstrument from SymbolSW {symbolSW} on Exchange {ExchangeName.ToString()}. " +
                                                   $"CurrencyConverterPrices might not be available for this instrument.");
                return null;
            }

            // Fetches one price on demand with the quote lower-cased, then reuses the same parsing
            // path as the subscription callback, so the cached price object is updated here too.
            var simplePrice = await CoinGeckoMarketDataProvider.GetSimplePrice("bitcoin", swInstrument.QuoteCurrency.ToLower());
            var ccp = await TryParseCurrencyConversionPrice(simplePrice);
            if (ccp == null)
            {
                return null;
            }

            return ccp.GetDTO();
        }

        /// <summary>
        /// Returns null when the price's base and quote symbols, concatenated, do not resolve to a
        /// registered spot instrument.
        /// </summary>
        private async Task<CurrencyConverterPrice> TryParseCurrencyConversionPrice(CoinGecko_SimplePrice simplePrice)
        {
            CurrencyConverterPrice ccp = null;

            var uniqueSymbol = new UniqueExchangeSymbol(simplePrice.BaseCurrencySymbol + simplePrice.QuoteCurrencySymbol, ExchangeInstrumentKind.Spot);
            if (!GetSWInstrumentFromUniqueExchangeSymbolInternal(uniqueSymbol, out var swInstrument))
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve swInstrument from UniqueExchangeSymbol {uniqueSymbol} on Exchange {ExchangeName.ToString()}. " +
                                                   $"CurrencyConverterPrices might not be available for this instrument.");
                return ccp;
            }

            // Keeps one CurrencyConverterPrice per SymbolSW, created on first sight, so later
            // prices overwrite LastPrice on the same object that earlier callers and subscribers
            // received.
            if (!_currencyConverterPrices.TryGetValue(swInstrument.SymbolSW, out ccp))
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.BaseCurrency = swInstrument.BaseCurrency;
                ccp.QuoteCurrency = swInstrument.QuoteCurrency;
                ccp.SymbolSW = swInstrument.SymbolSW;
                _currencyConverterPrices.TryAdd(swInstrument.SymbolSW, ccp); ;

            }
            ccp.LastPrice = simplePrice.Price;
            return ccp;
        }

        /// <summary>
        /// No-op: BBO is never refreshed over REST for this Bob.
        /// </summary>
        protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            return Task.CompletedTask;
        }

        public override async Task<List<MarketCandleDTO>> GetMarketCandleHistory(string symbolSW, Interval interval, DateTime startDateTime, DateTime endDateTime)
        {
            if (!TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                throw new Exception($"Could not retrieve SWInstrument from symbolSW {symbolSW} on Exchange {ExchangeName.ToString()}");
            }

            if (swInstrument.BaseCurrency != "BTC")
            {
                //CoinGecko only support BTC at the moment...
                throw new Exception($"Only BTC is supported as base currency for market candle history on CoinGecko at this time.");
            }

            // Picks the first CandleMapping entry whose SWInterval equals the requested interval;
            // with no match the request fails with NotImplementedException.
            var coingeckoInterval = CoinGeckoMarketDataProvider.CandleMapping.Values.Where(x => x.SWInterval == interval).FirstOrDefault();
            if (coingeckoInterval == null)
            {
                throw new NotImplementedException($"CoinGecko does not support the interval {interval.ToString()}");
            }


            var candles = await CoinGeckoMarketDataProvider.GetMarketCandles("bitcoin", swInstrument.QuoteCurrency, startDateTime, endDateTime, coingeckoInterval.CoinGeckoInterval);
            // Stamps the engine symbol and requested interval onto each returned candle.
            candles.ForEach(x =>
            {
                x.SymbolSW = swInstrument.SymbolSW;
                x.Interval = interval;
            });
            return candles;
        }

        protected override Task QueryBobStabilityAndUpdateBobInfo()
        {
            return Task.CompletedTask;
        }
    }
}
