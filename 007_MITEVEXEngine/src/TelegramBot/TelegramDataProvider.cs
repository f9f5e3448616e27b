/*
 * Adapters between the engine and the Telegram screens that only read data. Exchange queries go to
 * SubWay, while balance, position and order queries go to SWFunnel, whose batched results are
 * flattened and copied field by field into Telegram view models. A fixed favourites table maps
 * engine symbols to exchange-specific symbols, and GetSymbolExchange joins it with the loaded
 * exchanges to resolve a symbol for one API key. No state is kept between calls.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.TelegramBot.Controllers;

namespace MITEVEX.Engine.TelegramBot;

public static class TelegramDataProvider
{

   public static List<ISWExchange> GetLoadedExchanges(SubWay subWay)
   {

      return subWay.GetLoadedSWExchanges();
   }

   /// <summary>
   /// Builds a new list on each call, so callers may modify it. The same engine symbol can map to
   /// different exchange symbols, e.g. BTCUSD_Perp is XBTUSD on KrakenFutures.
   /// </summary>
   public static List<TelegramFavourite> GetFavourites()
   {
      return
      [
         new TelegramFavourite() { SymbolSW = "BTCUSDT_Perp", SymbolExchange = "BTCUSDT_Perp", Exchange  = ExchangeName.Bybit},
      new TelegramFavourite() { SymbolSW = "ETHUSDT_Perp", SymbolExchange = "ETHUSDT_Perp", Exchange  = ExchangeName.Bybit},
      new TelegramFavourite() { SymbolSW = "SHIBUSDT_Perp", SymbolExchange = "SHIBUSDT_Perp", Exchange  = ExchangeName.Bybit},

      new TelegramFavourite() { SymbolSW = "BTCUSDT_Perp", SymbolExchange = "BTCUSDT_Perp", Exchange  = ExchangeName.Binance},
      new TelegramFavourite() { SymbolSW = "ETHUSDT_Perp", SymbolExchange = "ETHUSDT_Perp", Exchange  = ExchangeName.Binance},

      new TelegramFavourite() { SymbolSW = "BTCUSD_Perp", SymbolExchange = "XBTUSD", Exchange  = ExchangeName.KrakenFutures},
      new TelegramFavourite() { SymbolSW = "ETHUSDT_Perp", SymbolExchange = "ETHUSD", Exchange  = ExchangeName.KrakenFutures},
      new TelegramFavourite() { SymbolSW = "AAVEUSDC_Coin", SymbolExchange = "AAVEUSDC", Exchange  = ExchangeName.KrakenFutures},
      new TelegramFavourite() { SymbolSW = "PEPE1000USD", SymbolExchange = "PEPE1000USD", Exchange  = ExchangeName.KrakenFutures},
      ];
   }

   internal static string GetAccountName(string apiKeyUniqueId, SubWay subWay)
   {
      // Single throws if no loaded exchange, or more than one, has this key id.
      return TelegramDataProvider.GetLoadedExchanges(subWay).Single(x => x.SWExchangeInfo.KeyDTO.UniqueId == apiKeyUniqueId).SWExchangeInfo.KeyDTO.AccountName;
   }


   internal static string GetSymbolExchange(string apiKeyUniqueId, string symbolSW, SubWay subWay)
   {
      // Resolves in two steps: the key id picks the exchange, then the favourite with that
      // exchange and engine symbol supplies the exchange symbol. For a KrakenFutures key and
      // "ETHUSDT_Perp" the result is "ETHUSD". Either Single throws when the key or the favourite
      // is missing or duplicated.
      ExchangeName exchange = TelegramDataProvider.GetLoadedExchanges(subWay).Single(x => x.SWExchangeInfo.KeyDTO.UniqueId == apiKeyUniqueId).SWExchangeInfo.KeyDTO.ExchangeName;
      string symbol = TelegramDataProvider.GetFavourites().Single(x => x.Exchange == exchange && x.SymbolSW == symbolSW).SymbolExchange;
      return symbol;
   }

   internal static string GetSandwichUserName(CredentialsManager credentialsManager)
   {
      // Falls back to the placeholder when no user is signed in or the user's name is null.
      return credentialsManager.SignedInUser?.Name ?? "Not signed in";

   }

   /// <summary>
   /// Returns the list as an IEnumerable; an empty funnel result gives an empty sequence.
   /// </summary>
   internal static IEnumerable<TelegramBalance> GetBalances(SWFunnel sWFunnel)
   {
      // Each funnel result is a batch; only its AddedOrUpdated items are flattened into one list,
      // in batch order.
      List<SWBalanceDTO> balances = sWFunnel.GetBalances().SelectMany(b => b.AddedOrUpdated).ToList();
      List<TelegramBalance> calculatedBalances = new();

      foreach (SWBalanceDTO balance in balances)
      {
         TelegramBalance bal = new TelegramBalance();

         bal.ExchangeInstrumentKind = balance.ExchangeInstrumentKind;
         bal.ExchangeName = balance.ExchangeName;
         bal.ExchangeSite = balance.ExchangeSite;
         bal.AccountName = balance.AccountName;
         bal.ApiKeyUniqueId = balance.ApiKeyUniqueId;
         bal.BaseCurrency = balance.BaseCurrency;
         bal.BaseCurrency_NAV = balance.BaseCurrency_NAV;
         bal.UserCurrency_NAV = balance.UserCurrency_NAV;
         bal.CoinGeckoSymbol = balance.CoinGeckoSymbol;
         bal.Network = balance.Network;
         bal.AppName = balance.AppName;

         // The CoinGecko symbol is preferred, falling back to BaseCurrency when it is null or
         // empty.
         bal.BaseCurrencyToDisplay =
           !string.IsNullOrEmpty(bal.CoinGeckoSymbol)
           ? bal.CoinGeckoSymbol
           : bal.BaseCurrency;

         // The display kind is the enum member's name.
         bal.ExchangeInstrumentKindToDisplay =
                  bal.ExchangeInstrumentKind.ToString();
         calculatedBalances.Add(bal);

      }
      return calculatedBalances;
   }

   internal static List<TelegramPosition> GetPositions(SWFunnel sWFunnel)
   {
      // Same flattening as for balances; each DTO becomes one view model with the listed fields
      // copied and nothing computed.
      List<SWPositionDTO> positions = sWFunnel.GetPositions().SelectMany(p => p.AddedOrUpdated).ToList();
      List<TelegramPosition> calculatedPositions = new();

      foreach (SWPositionDTO pos in positions)
      {
         TelegramPosition position = new TelegramPosition();
         position.ExchangeSite = pos.ExchangeSite;
         position.ExchangeName = pos.ExchangeName;
         position.SymbolExchange = pos.SymbolExchange;
         position.QuoteCurrency = pos.QuoteCurrency;
         position.QuantityExchange = pos.QuantityExchange;
         position.QuantityExchangeUnit = pos.QuantityExchangeUnit;
         position.EntryQuantityInCurrentUserCurrency = pos.EntryQuantityInCurrentUserCurrency;
         position.EntryPriceQuoteCurrency = pos.EntryPriceQuoteCurrency;
         position.MarkPriceQuoteCurrency = pos.MarkPriceQuoteCurrency;
         position.LiquidationPercentageFromMark = pos.LiquidationPercentageFromMark;
         position.UnrealisedPnLUserCurrency = pos.UnrealisedPnLUserCurrency;
         position.AbsoluteLiquidationPercentageFromMark = pos.AbsoluteLiquidationPercentageFromMark;
         position.AbsoluteEntryQuantityInCurrentUserCurrency = pos.AbsoluteEntryQuantityInCurrentUserCurrency;

         calculatedPositions.Add(position);
      }
      return calculatedPositions;
   }

   internal static List<TelegramOrder> GetOrders(SWFunnel sWFunnel)
   {
      // Orders are flattened and copied the same way; inactive orders are kept, and IsActive is
      // carried over for the caller to filter on.
      List<SWOrderDTO> orders = sWFunnel.GetOrders().SelectMany(p => p.AddedOrUpdated).ToList();
      List<TelegramOrder> calculatedOrders = new();

      foreach (SWOrderDTO order in orders)
      {
         TelegramOrder converted = new TelegramOrder();
         converted.ExchangeName = order.ExchangeName;
         converted.ExchangeSite = order.ExchangeSite;
         converted.SymbolExchange = order.SymbolExchange;
         converted.QuoteCurrency = order.QuoteCurrency;
         converted.QuantityExchange = order.QuantityExchange;
         converted.QuantityExchangeUnit = order.QuantityExchangeUnit;
         converted.Price = order.Price;
         converted.FilledQuantity = order.FilledQuantity;
         converted.BuySell = order.BuySell;
         converted.IsActive = order.IsActive;
         converted.ExecutionAlgoOrder = order.ExecutionAlgoOrder;
         calculatedOrders.Add(converted);

      }
      return calculatedOrders;
   }

   internal static List<SWExposureDTO> GetExposures(SWFunnel sWFunnel)
   {
      // Exposures are returned as the funnel gives them, with no conversion.
      return sWFunnel.GetExposures();
   }
}
