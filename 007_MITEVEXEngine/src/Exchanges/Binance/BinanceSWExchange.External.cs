/*
 * Pulls Binance cross margin orders and balances, and isolated margin orders and balances, into
 * the shared `_orders` and `_balances` dictionaries, and registers for USDT-margined futures
 * updates. Cross margin data is fetched on demand, and a Subscribe call does nothing for it.
 * Isolated margin and USDT-margined flows pass callbacks to `BinancePrivateExchange`, which later
 * feeds `OnIsolatedMarginAccountUpdate` and `OnIsolatedMarginOpenOrders`. Each product has its own
 * authentication-failure flag: once set by a listed error code, that product's calls return at
 * once, and any other exchange error is rethrown. Each import pass ends by calling
 * `NotifyOrdersChanged` or `NotifyBalancesChanged`.
 */
using MessagePack;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Time;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Linq;
using System.Text.Json;

namespace MITEVEX.Engine.Exchanges.Binance
{
  public partial class BinanceSWExchange
  {
    /// <summary>
    /// Merges each open cross margin order into `_orders`, keyed by the exchange order id as a
    /// string, and mutates instances that are already stored in place. A new order gets its
    /// currencies and symbol from the instrument found through `Bob`. Both new and stored orders
    /// change only when `ShouldUpdateSWOrderBasedOnExchangeUpdateTime` accepts the order's
    /// `UpdateTime`.
    /// </summary>
    private async Task ImportCrossMarginOpenOrdersAndParseIntoSWOrders(SWSubscribeType subscribeType)
    {
      try
      {
        // While this flag is set, the method returns before contacting the exchange.
        if (_crossMarginAuthenticationFailed)
          return;

        // Only subscribe types other than Subscribe lead to the fetch below.
        if (subscribeType == SWSubscribeType.Subscribe)
          return;//No Websocket API available for cross margin trading orders implemented by SW2 yet.

        List<Binance_Spot_Order> orders = await this.BinancePrivateExchange.GetCrossMarginOpenOrders();

        foreach (var o in orders)
        {
          string orderKey = o.OrderId.ToString();
          if (!_orders.TryGetValue(orderKey, out SWOrder swOrder))
          {
            // Fixed values for every new cross margin order: Net position side, Spot instrument
            // kind, CrossMargin exchange kind and a last-price trigger reference. Both the
            // creation time and the received time come from `o.Time` in milliseconds.
            swOrder = GetNewSWOrder(orderKey);
            swOrder.ClientOrderId = o.ClientOrderId?.ToString();
            swOrder.SymbolExchange = o.Symbol;
            swOrder.PositionSide = PositionSide.Net;
            swOrder.InstrumentKind = InstrumentKind.Spot;
            swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
            swOrder.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
            swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(o.Time);
            swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(o.Time);

            // The instrument is looked up with the Spot kind, even though the order itself is
            // marked CrossMargin.
            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(o.Symbol,ExchangeInstrumentKind.Spot);
            if (!this.Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
            {
              await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues?.ToString() + " on Exchange " + ExchangeName.Binance.ToString(), null);
              // The order has not been added to `_orders` yet, so it is dropped, and it is built
              // again on the next pass.
              continue;//No instrument not found in DB
            }

            swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
            swOrder.InstrumentHashCode = swInstrument.HashCode;
            swOrder.SymbolSW = swInstrument.SymbolSW;
            swOrder.BaseCurrency = swInstrument.BaseCurrency;
            swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
          }

          if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(o.UpdateTime, swOrder, false))
          {
            swOrder.Tag = o;

            // Algo and bot flags are read from the client order id only while they are unset.
            // Later updates keep the first result.
            if (swOrder.ExecutionAlgoOrder == null)
            {
              var algoAndBotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
              swOrder.ExecutionAlgoOrder = algoAndBotOrder.IsAlgoOrder;
              swOrder.BotOrder = algoAndBotOrder.IsBotOrder;
            }

            // For a new order, this `continue` runs before `TryAdd`, so the order is never stored.
            // For a stored order, `Tag` has already been replaced while the other fields keep
            // their old values.
            if (o.OrigQty == null)
            {
              await Logger.LogWarningMessageOnce("Unable to determine quantity for cross margin order on symbol " + o.Symbol + " on exchange " + this.Key.ExchangeName.ToString() + ". This order will not be shown.", o);
              continue;
            }

            swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
            swOrder.OrderStateString = o.Status;
            swOrder.TimeInForceString = o.TimeInForce;//GoodTillCancel,ImmediateOrCancel,FillOrKill
            swOrder.OrderType = await GetOrderType(o.Type);
            swOrder.OrderState = await GetOrderState(o.Status);
            swOrder.TimeInForce = await GetTimeInForce(o.TimeInForce);
            // Only the exact type string LIMIT_MAKER makes an order post-only.
            swOrder.PostOnly = o.Type == "LIMIT_MAKER" ? true : false;
            // The meaning of `Price` depends on the mapped type. For stop types it holds the stop
            // price and `TriggerPrice` is left as it was. For a trailing stop it holds the
            // activation price, the offset comes from `PriceRate` and the trigger is cleared. For
            // any other type, `Price` is the order price and `StopPrice` becomes the trigger.
            if(swOrder.OrderType == OrderType.StopLimit || swOrder.OrderType == OrderType.StopLossMarket)
            {
              swOrder.Price = o.StopPrice;
            }
            else if (swOrder.OrderType == OrderType.TrailingStop)
            {
              swOrder.Price = o.ActivatePrice;
              swOrder.TriggerOffsetPercentage = o.PriceRate;
              swOrder.TriggerPrice = null;
            }
            else
            {
              swOrder.Price = o.Price;
              swOrder.TriggerPrice = o.StopPrice;
            }
            // Any side other than the exact string SELL, including null, counts as a buy. The
            // update calls below get the negated flag, so their first argument is true for sells.
            bool isBuyOrder = o.Side == "SELL" ? false : true;
            # region Update quantity
            swOrder.UpdateQuantity(!isBuyOrder, o.OrigQty);
            # endregion
            # region Update filled quantity & prices
            swOrder.UpdateFilledQuantity(!isBuyOrder, o.ExecutedQty);
            // The filled quote amount comes from `CummulativeQuoteQty`, and `Bob` and the currency
            // converter are passed in for the average-price update.
            await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(this.Bob, !isBuyOrder, o.CummulativeQuoteQty, null, this.CurrencyConverter);
            # endregion

            // Only newly built orders need adding, because stored ones were changed in place.
            // `TryAdd` leaves an existing entry untouched.
            if (!this._orders.ContainsKey(orderKey))
              _orders.TryAdd(orderKey, swOrder);
            AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
          }

        }

        // A notification is sent only when the exchange returned at least one order. Nothing in
        // this method removes orders that no longer appear.
        if (orders.Count > 0)
        {
          await NotifyOrdersChanged();
        }

      }
      catch (ExchangeException exception)
      {
        // Only error codes listed in `_authenticationErrors` are absorbed: they log one warning
        // and disable cross margin imports. Every other exchange error is rethrown with its stack
        // trace kept.
        if (_authenticationErrors.Contains(exception.ExchangeError.ExchangeErrorCode))
        {
          await Logger.LogWarningMessageOnce("The API key (" + this.Key?.AccountName + ") you used to connect to " + this.BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Cross Margin trading.", null);
          _crossMarginAuthenticationFailed = true;
        }
        else
          throw;
      }
    }
    /// <summary>
    /// Builds one cross margin balance per asset, keyed by kind, asset name and an empty third
    /// part. A new balance is stored before the time check, so it exists even if its values are not
    /// filled on this pass.
    /// </summary>
    private async Task ImportCrossMarginAccountInformationAndParseIntoSWBalances(SWSubscribeType subscribeType)
    {
      try
      {
        if (_crossMarginAuthenticationFailed)
          return;

        if (subscribeType == SWSubscribeType.Subscribe)
          return;//No Websocket API available for cross margin trading orders implemented by SW2 yet.

        var accountInformation = await this.BinancePrivateExchange.GetCrossMarginAccountInformation();

        foreach (var bal in accountInformation.UserAssets)
        {
          // Assets with a null `NetAsset` are skipped entirely and get no balance entry.
          if (bal.NetAsset != null)//If NetAsset balance is not null (null does not exist on cross margined version but does on isolated version)
          {
            string key = GetBalanceKey(ExchangeInstrumentKind.CrossMargin, bal.Asset, "");
            if (!_balances.TryGetValue(key, out SWBalance swBalance))
            {
              swBalance = GetNewSWBalance(key);
              SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
              await SetSWBalanceDisplayBaseCurrency(swBalance, false);
              swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.CrossMargin;
              _balances.TryAdd(key, swBalance);
            }

            // Every asset is checked against the same request time, taken from the whole account
            // response.
            if (await ShouldUpdateSWBalanceBasedOnSWUpdateTime(accountInformation.RestRequestTimeUTC, swBalance, false))
            {
              swBalance.Tag = bal;
              swBalance.BaseCurrency_WalletBalance = bal.NetAsset.Value;//Use NetAsset (Assets – liabilities). As it is not possible two have two or more Assets which are essetntially the same but under different symbols. NetAssets on the other hand can be. (e.g. BTC can be Under BTCUSDT instrument - spot, and also under BTCUDC instrument - Cross )
              swBalance.BaseCurrency_InitialMargin = bal.Locked;
              swBalance.BaseCurrency_VariationMargin = null;
              swBalance.BaseCurrency_RPnl = null;
              swBalance.BaseCurrency_Available = bal.Free;
              // `UPnl` is not set here, so NAV adds whatever value the balance already held. For
              // example, `NetAsset` 2.5 with a stored `UPnl` of 0 gives a NAV of 2.5.
              swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;

              //reset memory pointers
              swBalance = null;
            }

          }
        }

        // Unlike the order import, this notifies after every completed pass, even when nothing was
        // updated.
        await NotifyBalancesChanged();

      }
      catch (ExchangeException exception)
      {
        if (_authenticationErrors.Contains(exception.ExchangeError.ExchangeErrorCode))
        {
          await Logger.LogWarningMessageOnce("The API key (" + this.Key?.AccountName + ") you used to connect to " + this.BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Cross Margin trading.", null);
          _crossMarginAuthenticationFailed = true;
        }
        else
          throw;
      }
    }

    /// <summary>
    /// Registers both isolated margin callbacks in one call. An authentication error code disables
    /// isolated margin from then on.
    /// </summary>
    private async Task SubscribeToIsolatedMarginUserDataUpdates(SWSubscribeType subscribeType)
    {
      try
      {

        if (_isolatedMarginAuthenticationFailed)
          return;

        await this.BinancePrivateExchange.SubscribeToIsolatedMarginUserDataUpdates(subscribeType,OnIsolatedMarginAccountUpdate, OnIsolatedMarginOpenOrders);
      }
      catch (ExchangeException exception)
      {
        if (_authenticationErrors.Contains(exception.ExchangeError.ExchangeErrorCode))
        {
          await Logger.LogWarningMessageOnce("The API key you used to connect to " + this.BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for Isolated Margin trading.", null);
          _isolatedMarginAuthenticationFailed = true;
        }
        else
          throw;
      }
    }
    /// <summary>
    /// Each account entry lists pairs with a base side and a quote side. Both sides are pooled and
    /// grouped by asset name, and the numeric fields are summed. For example, BTC with `Free` 0.1
    /// under one pair and 0.2 under another gives `Free` 0.3. Grouping is done per entry of
    /// `accountInfoList`, so an asset present in two entries yields two items, and the later item's
    /// values are the ones left in the balance.
    /// </summary>
    private async Task OnIsolatedMarginAccountUpdate(List<Binance_Isolated_Margin_Account_Information> accountInfoList)//List to accomdate WebSocket and Rest 
    {
      List<Binance_Isolated_Margin_Asset_Balance> assets = new List<Binance_Isolated_Margin_Asset_Balance>();
      foreach (var accountInfo in accountInfoList)
      {
        var basses = accountInfo.Assets.Select(a => a.BaseAsset).ToList();
        var quotes = accountInfo.Assets.Select(a => a.QuoteAsset);
        basses.AddRange(quotes);

        foreach (var group in basses.GroupBy(x => x.Asset))
        {
          var item = new Binance_Isolated_Margin_Asset_Balance();
          item.Asset = group.Key;
          // Borrowing and repaying count as enabled only if every pair holding the asset allows
          // them.
          item.BorrowEnabled = group.All(x => x.BorrowEnabled == true);
          item.Borrowed = group.Sum(x => x.Borrowed);
          item.Free = group.Sum(x => x.Free);
          item.Interest = group.Sum(x => x.Interest);
          item.Locked = group.Sum(x => x.Locked);
          item.NetAsset = group.Sum(x => x.NetAsset);
          item.NetAssetOfBtc = group.Sum(x => x.NetAssetOfBtc);
          item.RepayEnabled = group.All(x => x.RepayEnabled == true);
          item.TotalAsset = group.Sum(x => x.TotalAsset);
          assets.Add(item);
        }
      }

      foreach (var bal in assets)
      {
        if (bal.NetAsset != null)//If NetAsset balance is not null (null does not exist on cross margined version but does on isolated version)
        {
          string key = GetBalanceKey(ExchangeInstrumentKind.IsolatedMargin, bal.Asset, "");
          if (!_balances.TryGetValue(key, out SWBalance swBalance))
          {
            swBalance = GetNewSWBalance(key);
            SetBaseCurrencyOnSWBalance(swBalance, bal.Asset);
            await SetSWBalanceDisplayBaseCurrency(swBalance, false);
            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.IsolatedMargin;
            _balances.TryAdd(key, swBalance);
          }

          // There is no update-time check here: each callback overwrites the balance and stamps
          // the current time. `UPnl` is forced to 0, so NAV equals the wallet balance.
          swBalance.Tag = bal;
          swBalance.LastUpdateTimeUTC = SWDateTime.UTCNow;
          swBalance.BaseCurrency_WalletBalance = bal.NetAsset.Value;
          swBalance.BaseCurrency_UPnl = 0;
          swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
          swBalance.BaseCurrency_InitialMargin = bal.Locked;
          swBalance.BaseCurrency_VariationMargin = null;
          swBalance.BaseCurrency_RPnl = null;
          swBalance.BaseCurrency_Available = bal.Free;

          //reset memory pointers
          swBalance = null;
        }
      }

      // Notifies on every callback, including one with an empty list.
      await NotifyBalancesChanged();
    }

    /// <summary>
    /// Follows the same merge rules as the cross margin order import, but marks orders
    /// IsolatedMargin. Here `Price` is always the order price, whatever the type, and no trigger
    /// fields are set.
    /// </summary>
    private async Task OnIsolatedMarginOpenOrders(List<Binance_Spot_Order> orders)
    {
      foreach (var o in orders)
      {
        string orderKey = o.OrderId.ToString();
        if (!_orders.TryGetValue(orderKey, out SWOrder swOrder))
        {
          swOrder = GetNewSWOrder(orderKey);
          swOrder.ClientOrderId = o.ClientOrderId?.ToString();
          swOrder.SymbolExchange = o.Symbol;
          swOrder.PositionSide = PositionSide.Net;
          swOrder.InstrumentKind = InstrumentKind.Spot;
          swOrder.ExchangeInstrumentKind = ExchangeInstrumentKind.IsolatedMargin;
          swOrder.TriggerReferencePrice = TriggerReferencePrice.LastPrice;
          swOrder.ExchangeOrPOCOCreationTimeUTC = TimeUtils.DateTimeFromMilliseconds(o.Time);
          swOrder.TimeReceivedAsReportedByExchange = TimeUtils.DateTimeFromMilliseconds(o.Time);

          UniqueExchangeSymbol ues = new UniqueExchangeSymbol(o.Symbol, ExchangeInstrumentKind.Spot);
          if (!this.Bob.GetSWInstrumentFromUniqueExchangeSymbolInternal(ues, out SWInstrument swInstrument))
          {
            await Logger.LogWarningMessageOnce("Could not retrieve swInstrument from UniqueExchangeSymbol " + ues?.ToString() + " on Exchange " + ExchangeName.Binance.ToString(), null);
            continue;//No instrument not found in DB
          }

          swOrder.SWDisplayBaseCurrency = swInstrument.SWDisplayBaseCurrency;
          swOrder.InstrumentHashCode = swInstrument.HashCode;
          swOrder.SymbolSW = swInstrument.SymbolSW;
          swOrder.BaseCurrency = swInstrument.BaseCurrency;
          swOrder.QuoteCurrency = swInstrument.QuoteCurrency;
        }

        // New and stored orders alike pass through the same exchange update-time check before any
        // field changes.
        if (await ShouldUpdateSWOrderBasedOnExchangeUpdateTime(o.UpdateTime, swOrder, false))
        {
          swOrder.Tag = o;

          if (swOrder.ExecutionAlgoOrder == null)
          {
            var algoAndBotOrder = ExtractAlgoAndBotOrderFromClientOrderId(swOrder.ClientOrderId);
            swOrder.ExecutionAlgoOrder = algoAndBotOrder.IsAlgoOrder;
            swOrder.BotOrder = algoAndBotOrder.IsBotOrder;
          }
          
          if (o.OrigQty == null)
          {
            await Logger.LogWarningMessageOnce("Unable to determine quantity for isolated margin order on symbol " + o.Symbol + " on exchange " + this.Key.ExchangeName.ToString() + ". This order will not be shown.", o);
            // Skips the order. A new order is not stored, and a stored one keeps its earlier
            // values apart from `Tag`.
            continue;
          }

          swOrder.QuantityExchangeUnit = swOrder.BaseCurrency;
          swOrder.Price = o.Price;
          swOrder.OrderStateString = o.Status;
          swOrder.TimeInForceString = o.TimeInForce;//GoodTillCancel,ImmediateOrCancel,FillOrKill
          swOrder.OrderType = await GetOrderType(o.Type);
          // The state is mapped from `OrderStateString`, which was just set from `o.Status`.
          swOrder.OrderState = await GetOrderState(swOrder.OrderStateString);
          swOrder.TimeInForce = await GetTimeInForce(o.TimeInForce);
          swOrder.PostOnly = o.Type == "LIMIT_MAKER" ? true : false;
          bool isBuyOrder = o.Side == "SELL" ? false : true;
          # region Update quantity
          swOrder.UpdateQuantity(!isBuyOrder, o.OrigQty);
          # endregion
          # region Update filled quantity & prices
          swOrder.UpdateFilledQuantity(!isBuyOrder, o.ExecutedQty);
          await swOrder.UpdateFilledQuantityQuoteAndAveragePrice(this.Bob,!isBuyOrder,o.CummulativeQuoteQty,null, this.CurrencyConverter);
          # endregion

          if (!this._orders.ContainsKey(orderKey))
            _orders.TryAdd(orderKey, swOrder);
          
          AssignSourceGuidAndCreationSourceIfClientOrderIdExists(swOrder);
        }

      }
      // Sends no notification for an empty batch.
      if (orders.Count > 0)
      {
        await NotifyOrdersChanged();
      }
    }

    /// <summary>
    /// Registers `OnUSDTMarginedUserDataUpdates` for USDT-margined futures. A listed authentication
    /// error code disables these subscriptions from then on.
    /// </summary>
    private async Task SubscribeToUSDTMarginedUserDataUpdates(SWSubscribeType subscribeType)
    {
      try
      {

        if (_usdtMarginedFuturesAuthenticationFailed)
          return;

        await this.BinancePrivateExchange.SubscribeToUSDTMarginedUserDataUpdates(subscribeType, OnUSDTMarginedUserDataUpdates);
      }
      catch (ExchangeException exception)
      {
        if (_authenticationErrors.Contains(exception.ExchangeError.ExchangeErrorCode))
        {
          await Logger.LogWarningMessageOnce("The API key you used to connect to " + this.BinancePrivateExchange.ExchangeName.ToString() + " is either not permissioned for this IP address, or for USDT Margined Futures trading.", null);
          _usdtMarginedFuturesAuthenticationFailed = true;
        }
        else
          throw;
      }
    }
  }

}
