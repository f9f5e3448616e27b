/*
 * Feeds CoinGecko simple prices into the engine's currency converter price store in place of
 * exchange instruments. UpdateSWCurrencies builds two lookup maps from the provider's coins and vs
 * currencies, each keyed by upper-cased text. SubscribeToCustomBalancePrice resolves engine
 * symbols through those maps and registers OnSimplePrice as the provider callback. OnSimplePrice
 * and TryParseCurrencyConversionPrice then create or update entries in _currencyConverterPrices.
 * The maps must be filled before subscribing; otherwise the lookup fails and only a warning is
 * logged.
 */
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Exchanges.CoinGecko;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.ComponentModel.Design;
using System.Net.Http;


namespace MITEVEX.Engine.Exchanges.CustomBalance
{
    public class CustomBalanceBob : Bob
    {
        /// <summary>
        /// The cast runs on every access, so it throws if this bob was built with a provider that
        /// is not a CoinGeckoMarketDataProvider.
        /// </summary>
        public CoinGeckoMarketDataProvider CoinGeckoMarketDataProvider => (CoinGeckoMarketDataProvider)MarketDataProvider;

        /// <summary>
        /// Maps the upper-cased CoinGecko coin id to its coin, so coin id "bitcoin" is stored under
        /// "BITCOIN".
        /// </summary>
        public SWConcDictionary<string, CoinGecko_Coin> FromCoins = new SWConcDictionary<string, CoinGecko_Coin>();

        /// <summary>
        /// Maps the upper-cased vs currency to the provider's own spelling, such as "USD" to "usd".
        /// OnSimplePrice searches this map in reverse, by value.
        /// </summary>
        public SWConcDictionary<string, string> ToCurrencies = new SWConcDictionary<string, string>();

        public CustomBalanceBob(int id, MarketDataProviderBase marketDataProvider, ServicePackages.ExchangeServicePackage exchangeServicePackage) : base(id, marketDataProvider, exchangeServicePackage)
        {
        }

        protected override Task UpdateSWCurrencies()
        {
            var coins = new SWConcDictionary<string, CoinGecko_Coin>();
            foreach (var coin in CoinGeckoMarketDataProvider.Coins.Values)
            {
                coins.TryAdd(coin.Id.ToUpper(), coin);
            }

            FromCoins.UpdateToOnly(coins);


            var vsCurrencies = new SWConcDictionary<string, string>();
            foreach (var vsCurrency in CoinGeckoMarketDataProvider.VsCurrencies)
            {
                vsCurrencies.TryAdd(vsCurrency.ToUpper(), vsCurrency);
            }

            ToCurrencies.UpdateToOnly(vsCurrencies);

            return Task.CompletedTask;
        }

        /// <summary>
        /// No instruments are built here; prices arrive only through the CoinGecko subscriptions
        /// below.
        /// </summary>
        protected override Task UpdateSWInstruments()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// This only logs a warning, and the callback is never stored or invoked. Prices must be
        /// requested through SubscribeToCustomBalancePrice.
        /// </summary>
        internal override async Task SubscribeToCurrencyConverterPrice(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, string symbolSW, Func<CurrencyConverterPrice, Task> callBack)
        {
            await Logger.LogWarningMessageOnce("CustomBalanceBob does not implement the usual SubscribeToCurrencyConverterPrice method.");
        }

        protected override async Task SubscribeToCurrencyConverterPriceInternal(MITEVEX.Models.EngineModels.SWSubscribeType subscribeType, SWInstrument swInstrument)
        {
            await Logger.LogWarningMessageOnce("CustomBalanceBob does not implement the usual SubscribeToCurrencyConverterPriceInternal method.");
        }

        /// <summary>
        /// Both arguments must match the upper-cased keys made in UpdateSWCurrencies, such as
        /// "BITCOIN" and "USD". The coin's own id and the provider's quote spelling are what get
        /// passed to SubscribeToSimplePrices. A miss on either map logs a warning and returns
        /// without subscribing.
        /// </summary>
        public async Task SubscribeToCustomBalancePrice(string fromCurrencySW, string toCurrencySW)
        {
            CoinGecko_Coin fromCoin;
            if (FromCoins.TryGetValue(fromCurrencySW, out fromCoin) == false)
            {
                await Logger.LogWarningMessageOnce($"Could not retrieve FromCoin from fromCurrencySW {fromCurrencySW} on Exchange {ExchangeName}. Could not subscribe to its CurrencyConverterPrice.");
                return;
            }

            string toCurrencyExchange;
            if (ToCurrencies.TryGetValue(toCurrencySW, out toCurrencyExchange) == false)
            {
                await Logger.LogWarningMessageOnce($"Could not look up toCurrencySW {toCurrencySW} on Exchange {ExchangeName}. Could not subscribe to its CurrencyConverterPrice.");
                return;
            }

            await CoinGeckoMarketDataProvider.SubscribeToSimplePrices(fromCoin.Id, toCurrencyExchange, OnSimplePrice);
        }

        /// <summary>
        /// For each price, the quote is found by scanning ToCurrencies for a value equal to
        /// QuoteCurrencySymbol. When nothing matches, FirstOrDefault yields a default pair with a
        /// null Key, and that price is skipped. Example: base id "bitcoin" with quote "usd" gives
        /// symbol "BITCOINUSD", BaseCurrency "BITCOIN" and QuoteCurrency "USD". An existing entry
        /// only has its LastPrice overwritten.
        /// </summary>
        private Task OnSimplePrice(List<CoinGecko_SimplePrice> simplePrices)
        {
            foreach(var simplePrice in simplePrices)
            {
                String symbolSW = simplePrice.BaseCurrencyId.ToUpper();

                var pairs = ToCurrencies.Where(x => x.Value == simplePrice.QuoteCurrencySymbol);

                var quoteKey = pairs.FirstOrDefault().Key;

                if (quoteKey != null)
                {
                    var symbol = symbolSW + quoteKey;

                    CurrencyConverterPrice? ccp;
                    if (_currencyConverterPrices.TryGetValue(symbol, out ccp) == false)
                    {
                        ccp = new CurrencyConverterPrice();
                        ccp.BobId = Id;
                        ccp.SymbolSW = symbol;
                        ccp.BaseCurrency = symbolSW;
                        ccp.QuoteCurrency = quoteKey;

                        _currencyConverterPrices.TryAdd(symbol, ccp);
                    }

                    ccp.LastPrice = simplePrice.Price;
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Updates the shared store from every subscribed simple price. It returns a DTO for each
        /// price whose quote currency is known and drops the rest.
        /// </summary>
        public override async Task<List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>> TryGetAllCurrencyConverterPricesForVolumeMapping()
        {
            var allSimplePrices = await CoinGeckoMarketDataProvider.GetAllSubscribedSimplePrices();

            var toReturn = new List<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO>();

            foreach (var simplePrice in allSimplePrices)
            {
                CurrencyConverterPrice? ccp;
                if (TryParseCurrencyConversionPrice(simplePrice, out ccp))
                {
                    toReturn.Add(ccp.GetDTO());
                }
            }

            return toReturn;
        }

        public override async Task<MITEVEX.Models.DTO.Public.CurrencyConverterPriceDTO> GetCurrencyConverterPrice(string symbolSW)
        {
            // The count is taken before the refresh so the poll below can tell whether any entry
            // was added.
            var numberOfPrices = _currencyConverterPrices.Count();

            await this.CoinGeckoMarketDataProvider.RefreshSubscribedSimplePricesAndNotify();

            CurrencyConverterPrice? ccp;

            if (_currencyConverterPrices.TryGetValue(symbolSW, out ccp) == true)
            {
                return ccp.GetDTO();
            }

            // Polls up to 40 times at 100 ms each, about 4 seconds in all. It stops early once the
            // store holds more entries than before, even if the new entry is for another symbol.
            // The final lookup then returns null when symbolSW is still absent.
            for (int i = 0; i < 40; i++)
            {
                await Task.Delay(100);

                if (_currencyConverterPrices.Count() > numberOfPrices)
                {
                    break;
                }
            }

            if (_currencyConverterPrices.TryGetValue(symbolSW, out ccp) == false)
            {
                return null;
            }

            return ccp.GetDTO();
        }

        /// <summary>
        /// Builds the same symbol as OnSimplePrice. BaseCurrency and QuoteCurrency are filled when
        /// an entry is created.
        /// </summary>
        private bool TryParseCurrencyConversionPrice(CoinGecko_SimplePrice simplePrice, out CurrencyConverterPrice ccp)
        {
            ccp = null;

            String symbolSW = simplePrice.BaseCurrencyId.ToUpper();

            var pairs = ToCurrencies.Where(x => x.Value == simplePrice.QuoteCurrencySymbol);

            var quoteKey = pairs.FirstOrDefault().Key;

            // A null Key means no ToCurrencies value matched the quote, so the price is rejected
            // and ccp stays null.
            if (quoteKey == null)
            {
                return false;
            }

            var symbol = symbolSW + quoteKey;

            if (_currencyConverterPrices.TryGetValue(symbol, out ccp) == false)
            {
                ccp = new CurrencyConverterPrice();
                ccp.BobId = Id;
                ccp.SymbolSW = symbol;
                ccp.BaseCurrency = symbolSW;
                ccp.QuoteCurrency = quoteKey;

                _currencyConverterPrices.TryAdd(symbol, ccp);
            }

            ccp.LastPrice = simplePrice.Price;

            return true;
        }

        /// <summary>
        /// This does nothing, because there are no instruments to refresh.
        /// </summary>
        protected override Task ForceBBOUpdateViaRest_Internal(SWInstrument swInstrument)
        {
            return Task.CompletedTask;
        }
    }
}
