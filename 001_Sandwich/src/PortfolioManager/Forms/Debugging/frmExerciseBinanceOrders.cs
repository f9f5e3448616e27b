/*
 * Builds a batch of post-only, good-till-cancelled limit orders for three instruments on the
 * loaded Binance account and submits them in one call when the button is clicked. The click
 * handler finds the Binance exchange, resolves each instrument and initializes its trade helper.
 * It then uses each helper to derive prices and minimum quantities, tags every order as a tester
 * order and passes the whole list to the exchange's batch placement. Any failure along the way is
 * sent to the application logger.
 */
using System.Threading.Tasks;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels.TradingFeedback;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Debugging {
  public partial class frmExerciseBinanceOrders : Form {
    /// <summary>
    /// Only builds the designer-created button. All the work is started from its click handler.
    /// </summary>
    public frmExerciseBinanceOrders() {
      InitializeComponent();
    }

    /// <summary>
    /// Task.Run moves the exchange calls off the UI thread, and the handler returns at once. The
    /// task is never awaited, so every exception must be caught inside the lambda. The lambda
    /// touches no controls.
    /// </summary>
    private void button1_Click(object? sender, EventArgs e) {
      Task.Run(async () => {
        try {
          var exchanges = WinFormsServiceProvider.SubWay.GetLoadedSWExchangesBase();
          // Only the first loaded exchange whose key names Binance is used, even if several
          // Binance accounts are loaded.
          var exchange = exchanges.Where(x => x.SWExchangeInfo.KeyDTO.ExchangeName == ExchangeName.Binance).FirstOrDefault();
          // Like the lookup failures below, this exception is not shown in a dialog. It falls
          // through to the catch block and goes only to the logger.
          if (exchange == null) { throw new Exception("Load an account."); }
          //BTCUSDT
          string perpSymbol = "BTCUSDT-Perp";
          // Each symbol lookup is checked before its helper is requested. A missing instrument
          // aborts the whole batch with a message naming the symbol and exchange.
          if(!exchange.TryGetAccountInstrument(perpSymbol, out var perpSwInstracc)) { throw new Exception("Could not find swInstrument " + perpSymbol + " on Exchange " + exchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()); }
          // Init is awaited before any price or quantity query, so every later helper call on this
          // instrument runs on an initialized helper.
          var perpHelper = await SWTradeHelperManager.GetHelper(perpSwInstracc, nameof(button1_Click));
          await perpHelper.Init();
          //ETHUSDT
          string ETHUSDT = "ETHUSDT";
          if (!exchange.TryGetAccountInstrument(ETHUSDT, out var spotSwInstracc)) { throw new Exception("Could not find swInstrument " + ETHUSDT + " on Exchange " + exchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()); }
          var spotHelper = await SWTradeHelperManager.GetHelper(spotSwInstracc, nameof(button1_Click));
          await spotHelper.Init();
          //BTCUSD
          string btccPerpSymbol = "BTCUSD-Perp";
          if (!exchange.TryGetAccountInstrument(btccPerpSymbol, out var btccPerpSwInstracc)) { throw new Exception("Could not find swInstrument " + btccPerpSymbol + " on Exchange " + exchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString()); }
          var btccPerpHelper = await SWTradeHelperManager.GetHelper(btccPerpSwInstracc, nameof(button1_Click));
          await btccPerpHelper.Init();

          // Quantity comes from GetMinimumTradeQuantity at the order's own price. For example, the
          // fixed 100 price asks for the minimum at 100. The fixed prices 100, 300 and 500 do not
          // depend on market data.
          SWPlaceLimitOrder perpPostOrder = new() { SymbolSW = perpSymbol, Price = 100m, Quantity = perpHelper.GetMinimumTradeQuantity(100m), PostOnly = true, TimeInForce = TimeInForce.GTC };
          decimal perpBuyOTMPrice = await perpHelper.GetLowestOutTheMoneyBuyPrice();
          SWPlaceLimitOrder perpPostBuyOTMOrder = new() { SymbolSW = perpSymbol, Price = perpBuyOTMPrice, Quantity = perpHelper.GetMinimumTradeQuantity(perpBuyOTMPrice), PostOnly = true, TimeInForce = TimeInForce.GTC };
          SWPlaceLimitOrder perpPostBuyErroneousOrder = new() { SymbolSW = perpSymbol, Price = 300m, Quantity = (-1 * perpHelper.GetMinimumTradeQuantity(300m)), PostOnly = true, TimeInForce = TimeInForce.GTC };
          // The price sits 200 below the helper's highest out-of-the-money sell price.
          decimal perpSellOTMPrice = (await perpHelper.GetHighestOutTheMoneySellPrice()) - 200m;
          SWPlaceLimitOrder perpPostSellOTMOrder = new() { SymbolSW = perpSymbol, Price = perpSellOTMPrice, Quantity = (-1 * perpHelper.GetMinimumTradeQuantity(perpSellOTMPrice)), PostOnly = true, TimeInForce = TimeInForce.GTC };
          SWPlaceLimitOrder perpPostSellErroneousOrder = new() { SymbolSW = perpSymbol, Price = 500m, Quantity = perpHelper.GetMinimumTradeQuantity(500m), PostOnly = true, TimeInForce = TimeInForce.GTC };
          // The price is queried again instead of reusing perpBuyOTMPrice, so it reflects the book
          // at this later moment and may or may not match the earlier value.
          decimal perpRepeatBuyOTMPrice = await perpHelper.GetLowestOutTheMoneyBuyPrice();
          SWPlaceLimitOrder perpPostBuyOTMRepeatOrder = new() { SymbolSW = perpSymbol, Price = perpRepeatBuyOTMPrice, Quantity = perpHelper.GetMinimumTradeQuantity(perpRepeatBuyOTMPrice), PostOnly = true, TimeInForce = TimeInForce.GTC };
          // Price and quantity here are fixed literals, not derived from the helper.
          SWPlaceLimitOrder perpPostSellHugeErroneousOrder = new() { SymbolSW = perpSymbol, Price = 800_000m, Quantity = -100_000_000m, PostOnly = true, TimeInForce = TimeInForce.GTC };

          // The spot buy is placed 2 above the lowest out-of-the-money buy price.
          decimal spotBuyOTMPrice = (await spotHelper.GetLowestOutTheMoneyBuyPrice()) + 2m;
          SWPlaceLimitOrder spotPostOTMOrder = new() { SymbolSW = ETHUSDT, Price = spotBuyOTMPrice, Quantity = spotHelper.GetMinimumTradeQuantity(spotBuyOTMPrice), PostOnly = true, TimeInForce = TimeInForce.GTC };

          // This order uses the plain "BTCUSD" symbol and takes its quantity from spotHelper at
          // price 100, not from btccPerpHelper.
          SWPlaceLimitOrder cperpPostBuyErroneousOrder = new() { SymbolSW = "BTCUSD", Price = 100m, Quantity = (-1 * spotHelper.GetMinimumTradeQuantity(100m)), PostOnly = true, TimeInForce = TimeInForce.GTC };
          SWPlaceLimitOrder cperpPostOrder = new() { SymbolSW = btccPerpSymbol, Price = 100m, Quantity = btccPerpHelper.GetMinimumTradeQuantity(100m), PostOnly = true, TimeInForce = TimeInForce.GTC };
          decimal cBuyOTMPrice = await btccPerpHelper.GetLowestOutTheMoneyBuyPrice();
          SWPlaceLimitOrder cPostBuyOTMOrder = new() { SymbolSW = btccPerpSymbol, Price = cBuyOTMPrice, Quantity = btccPerpHelper.GetMinimumTradeQuantity(cBuyOTMPrice), PostOnly = true, TimeInForce = TimeInForce.GTC };
          SWPlaceLimitOrder cPostBuyErroneousOrder = new() { SymbolSW = btccPerpSymbol, Price = 300m, Quantity = (-1 * btccPerpHelper.GetMinimumTradeQuantity(300m)), PostOnly = true, TimeInForce = TimeInForce.GTC };
          decimal cSellOTMPrice = (await btccPerpHelper.GetHighestOutTheMoneySellPrice()) - 200m;
          SWPlaceLimitOrder cPostSellOTMOrder = new() { SymbolSW = btccPerpSymbol, Price = cSellOTMPrice, Quantity = (-1 * btccPerpHelper.GetMinimumTradeQuantity(cSellOTMPrice)), PostOnly = true, TimeInForce = TimeInForce.GTC };
          SWPlaceLimitOrder cperpPostSellErroneousOrder = new() { SymbolSW = btccPerpSymbol, Price = 500m, Quantity = btccPerpHelper.GetMinimumTradeQuantity(500m), PostOnly = true, TimeInForce = TimeInForce.GTC };
          // The same computation as cSellOTMPrice, repeated with a fresh query.
          decimal cSellErroneousPrice = (await btccPerpHelper.GetHighestOutTheMoneySellPrice()) - 200m;
          SWPlaceLimitOrder cPostSellErroneousOrder = new() { SymbolSW = btccPerpSymbol, Price = cSellErroneousPrice, Quantity = (-1 * btccPerpHelper.GetMinimumTradeQuantity(cSellErroneousPrice)), PostOnly = true, TimeInForce = TimeInForce.GTC };

          // The list sets the submission order: seven BTCUSDT-Perp orders, one ETHUSDT order, then
          // seven BTCUSD orders, fifteen in all.
          var orders = new List<SWPlaceOrder>() { perpPostOrder, perpPostBuyOTMOrder, perpPostBuyErroneousOrder, perpPostSellOTMOrder, perpPostSellErroneousOrder, perpPostBuyOTMRepeatOrder, perpPostSellHugeErroneousOrder,
                                                spotPostOTMOrder,
                                                cperpPostBuyErroneousOrder, cperpPostOrder, cPostBuyOTMOrder, cPostBuyErroneousOrder, cPostSellOTMOrder, cperpPostSellErroneousOrder, cPostSellErroneousOrder};
          foreach (var order in orders) {
            // Every order is tagged as coming from the tester before it is submitted.
            order.AddOrderCreationSource(OrderCreationSource.Tester);
          }
          // The returned result is stored but not inspected further.
          var place = await exchange.PlaceBatchOrder(orders);
        } catch(Exception ex) {
          // Logging is wrapped in its own try, so a failure while logging is swallowed and does
          // not escape the unawaited task.
          try {
            await WinFormsServiceProvider.Logger.Error(ex, nameof(button1_Click));
          }
          catch (Exception) {
          }
        }
      });
    }
  }
}
