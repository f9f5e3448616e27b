/*
 * Builds a test batch of limit orders against one exchange account and submits it in a single
 * call, started from the form's only button. The click handler moves all work to a background
 * task, picks the account, resolves three instruments, prepares and initialises a trade helper for
 * each, and then fills fifteen limit orders. Some prices are fixed numbers and some come from
 * helper price queries. Each quantity is the helper's minimum at that order's price, sometimes
 * negated. All orders go to the account in one batch, and any exception along the way is only
 * logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public partial class frmExerciseBinanceOrders : Form
    {
        /// <summary>
        /// Only sets up the designer controls; nothing account-related happens until the button is
        /// clicked.
        /// </summary>
        public frmExerciseBinanceOrders()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns as soon as the background task is queued, so the form stays responsive. Each
        /// click starts another independent run that builds and submits the whole batch again.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The task is not awaited or stored, so the handler never sees its result. Errors
            // surface only through the logger in the catch block below.
            Task.Run(async () =>
            {

                // Every step, including the final submission, is inside this try block. An
                // exception at any point skips all later steps, so a lookup failure means no batch
                // is sent.
                try
                {
                    List<SandwichManager_Account> accounts = SandwichManager.Instance.GetAccounts();

                    // FirstOrDefault takes the first account whose exchange matches and yields
                    // null when none does, including when the list is empty. Any further matching
                    // accounts are ignored.
                    SandwichManager_Account? account = accounts.Where(x => x.ExchangeName == ExchangeName.Binance_Futures_Account_1).FirstOrDefault();

                    if (account == null)
                    {
                        // This message goes only to the log, not to the user, because the catch
                        // block swallows it.
                        throw new Exception("Load an account.");
                    }

                    string symbolSW = "BTCUSDT-Perp";

                    // The lookup uses the exact dictionary key given here. A symbol missing on
                    // this account throws, which aborts the run before any order is built.
                    if (!account.SWExchange.AccountInstruments.TryGetValue(symbolSW, out AccountInstrument? accountInstrument1))
                    {
                        throw new Exception("Could not find swInstrument " + symbolSW + " on Exchange " + account.ExchangeName.ToString());
                    }

                    // The helper is created from the resolved instrument, and the handler's name
                    // is passed as the second argument. It then has Init awaited before any price
                    // or quantity query is made on it.
                    SWTradeHelper tradeHelper1 = await SWTradeHelper.GetHelper(accountInstrument1, nameof(this.button1_Click));
                    await tradeHelper1.Init();

                    // The second and third instruments follow the same lookup-then-helper pattern.
                    // Adding another instrument means repeating all three steps: the lookup,
                    // GetHelper and Init.
                    string symbolSW2 = "ETHUSDT";

                    if (!account.SWExchange.AccountInstruments.TryGetValue(symbolSW2, out AccountInstrument? accountInstrument2))
                    {
                        throw new Exception("Could not find swInstrument " + symbolSW2 + " on Exchange " + account.ExchangeName.ToString());
                    }

                    SWTradeHelper tradeHelper2 = await SWTradeHelper.GetHelper(accountInstrument2, nameof(this.button1_Click));
                    await tradeHelper2.Init();

                    string symbolSW3 = "BTCUSD-Perp";

                    if (!account.SWExchange.AccountInstruments.TryGetValue(symbolSW3, out AccountInstrument? accountInstrument3))
                    {
                        throw new Exception("Could not find swInstrument " + symbolSW3 + " on Exchange " + account.ExchangeName.ToString());
                    }

                    SWTradeHelper tradeHelper3 = await SWTradeHelper.GetHelper(accountInstrument3, nameof(this.button1_Click));
                    await tradeHelper3.Init();

                    //1
                    SWPlaceLimitOrder swPlaceLimitOrder1 = new SWPlaceLimitOrder();

                    // Every order in the batch gets the same source, post-only flag and
                    // time-in-force. Only the symbol, price and quantity differ between orders.
                    swPlaceLimitOrder1.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder1.SymbolSW = symbolSW;
                    // Price is set before Quantity in every order because the quantity is computed
                    // from the price just assigned. Changing a price afterwards would leave the
                    // quantity computed for the old price.
                    swPlaceLimitOrder1.Price = 100;
                    swPlaceLimitOrder1.Quantity = tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder1.Price);
                    swPlaceLimitOrder1.PostOnly = true;
                    swPlaceLimitOrder1.TimeInForce = TimeInForce.GoodTillCancel;

                    //2
                    SWPlaceLimitOrder swPlaceLimitOrder2 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder2.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder2.SymbolSW = symbolSW;
                    // This price comes from the helper at build time, so it reflects the market
                    // when the button was clicked rather than a fixed number.
                    swPlaceLimitOrder2.Price =  await tradeHelper1.GetLowestOutTheMoneyBuyPrice();
                    swPlaceLimitOrder2.Quantity = tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder2.Price);
                    swPlaceLimitOrder2.PostOnly = true;
                    swPlaceLimitOrder2.TimeInForce = TimeInForce.GoodTillCancel;

                    //3
                    SWPlaceLimitOrder swPlaceLimitOrder3 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder3.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder3.SymbolSW = symbolSW;
                    swPlaceLimitOrder3.Price = 300;
                    // The minimum quantity is multiplied by minus one, giving the same size with a
                    // negative sign. The negative orders here pair their sign with fixed prices or
                    // with the sell-side price query.
                    swPlaceLimitOrder3.Quantity = decimal.MinusOne * tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder3.Price);
                    swPlaceLimitOrder3.PostOnly = true;
                    swPlaceLimitOrder3.TimeInForce = TimeInForce.GoodTillCancel;

                    //4
                    SWPlaceLimitOrder swPlaceLimitOrder4 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder4.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder4.SymbolSW = symbolSW;
                    // Offsets the helper's sell price downward. For example, a returned 30000
                    // gives a price of 29800, and the quantity is then the minimum at 29800.
                    swPlaceLimitOrder4.Price = await tradeHelper1.GetHighestOutTheMoneySellPrice() - 200;
                    swPlaceLimitOrder4.Quantity = decimal.MinusOne * tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder4.Price);
                    swPlaceLimitOrder4.PostOnly = true;
                    swPlaceLimitOrder4.TimeInForce = TimeInForce.GoodTillCancel;

                    //5
                    SWPlaceLimitOrder swPlaceLimitOrder5 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder5.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder5.SymbolSW = symbolSW;
                    swPlaceLimitOrder5.Price = 500;
                    swPlaceLimitOrder5.Quantity = tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder5.Price);
                    swPlaceLimitOrder5.PostOnly = true;
                    swPlaceLimitOrder5.TimeInForce = TimeInForce.GoodTillCancel;

                    //6
                    SWPlaceLimitOrder swPlaceLimitOrder6 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder6.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder6.SymbolSW = symbolSW;
                    // This makes the same query as order 2, so both orders can end up with the
                    // same price and quantity if the market has not moved between the two awaits.
                    swPlaceLimitOrder6.Price = await tradeHelper1.GetLowestOutTheMoneyBuyPrice();
                    swPlaceLimitOrder6.Quantity = tradeHelper1.GetMinimumTradeQuantity(swPlaceLimitOrder6.Price);
                    swPlaceLimitOrder6.PostOnly = true;
                    swPlaceLimitOrder6.TimeInForce = TimeInForce.GoodTillCancel;

                    //7
                    SWPlaceLimitOrder swPlaceLimitOrder7 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder7.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder7.SymbolSW = symbolSW;
                    // Unlike the other orders, both price and quantity here are literal values,
                    // not derived from a helper.
                    swPlaceLimitOrder7.Price = 800000;
                    swPlaceLimitOrder7.Quantity = -100000000;
                    swPlaceLimitOrder7.PostOnly = true;
                    swPlaceLimitOrder7.TimeInForce = TimeInForce.GoodTillCancel;

                    //8
                    SWPlaceLimitOrder swPlaceLimitOrder8 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder8.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder8.SymbolSW = symbolSW2;
                    // Adds 2 to the helper's lowest buy price. For example, 2000 becomes 2002, and
                    // the quantity is the minimum computed by the second helper at 2002.
                    swPlaceLimitOrder8.Price = await tradeHelper2.GetLowestOutTheMoneyBuyPrice() + 2; ;
                    swPlaceLimitOrder8.Quantity = tradeHelper2.GetMinimumTradeQuantity(swPlaceLimitOrder8.Price);
                    swPlaceLimitOrder8.PostOnly = true;
                    swPlaceLimitOrder8.TimeInForce = TimeInForce.GoodTillCancel;

                   // 9
                    SWPlaceLimitOrder swPlaceLimitOrder9 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder9.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    // The symbol here is the literal "BTCUSD", not one of the three looked-up
                    // keys. Its quantity comes from tradeHelper2's minimum at price 100, then
                    // negated.
                    swPlaceLimitOrder9.SymbolSW = "BTCUSD";
                    swPlaceLimitOrder9.Price = 100;
                    swPlaceLimitOrder9.Quantity = decimal.MinusOne * tradeHelper2.GetMinimumTradeQuantity(swPlaceLimitOrder9.Price);
                    swPlaceLimitOrder9.PostOnly = true;
                    swPlaceLimitOrder9.TimeInForce = TimeInForce.GoodTillCancel;

                    //Testing
                    SWPlaceLimitOrder swPlaceLimitOrder90 = new SWPlaceLimitOrder();

                    // Orders 90 to 95 repeat the fixed-price and helper-derived pattern of orders
                    // 1 to 6, but with the third instrument and its helper.
                    swPlaceLimitOrder90.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder90.SymbolSW = symbolSW3;
                    swPlaceLimitOrder90.Price = 100;
                    swPlaceLimitOrder90.Quantity = tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder90.Price);
                    swPlaceLimitOrder90.PostOnly = true;
                    swPlaceLimitOrder90.TimeInForce = TimeInForce.GoodTillCancel;

                    SWPlaceLimitOrder swPlaceLimitOrder91 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder91.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder91.SymbolSW = symbolSW3;
                    swPlaceLimitOrder91.Price =  await tradeHelper3.GetLowestOutTheMoneyBuyPrice();
                    swPlaceLimitOrder91.Quantity = tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder91.Price);
                    swPlaceLimitOrder91.PostOnly = true;
                    swPlaceLimitOrder91.TimeInForce = TimeInForce.GoodTillCancel;

                    SWPlaceLimitOrder swPlaceLimitOrder92 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder92.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder92.SymbolSW = symbolSW3;
                    swPlaceLimitOrder92.Price = 300;
                    swPlaceLimitOrder92.Quantity = decimal.MinusOne *  tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder92.Price);
                    swPlaceLimitOrder92.PostOnly = true;
                    swPlaceLimitOrder92.TimeInForce = TimeInForce.GoodTillCancel;

                    SWPlaceLimitOrder swPlaceLimitOrder93 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder93.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder93.SymbolSW = symbolSW3;
                    // Same derivation as order 4, but using the third helper's sell price minus
                    // 200.
                    swPlaceLimitOrder93.Price = await tradeHelper3.GetHighestOutTheMoneySellPrice() - 200;
                    swPlaceLimitOrder93.Quantity = decimal.MinusOne * tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder93.Price);
                    swPlaceLimitOrder93.PostOnly = true;
                    swPlaceLimitOrder93.TimeInForce = TimeInForce.GoodTillCancel;

                    SWPlaceLimitOrder swPlaceLimitOrder94 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder94.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder94.SymbolSW = symbolSW3;
                    swPlaceLimitOrder94.Price = 500;
                    swPlaceLimitOrder94.Quantity = tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder94.Price); ;
                    swPlaceLimitOrder94.PostOnly = true;
                    swPlaceLimitOrder94.TimeInForce = TimeInForce.GoodTillCancel;

                    SWPlaceLimitOrder swPlaceLimitOrder95 = new SWPlaceLimitOrder();

                    swPlaceLimitOrder95.OrderActionSource = OrderActionSource.CancelAndReplaceRequest;
                    swPlaceLimitOrder95.SymbolSW = symbolSW3;
                    // Built identically to order 93. The two orders can differ only if the sell
                    // price query returns a new value between the two awaits.
                    swPlaceLimitOrder95.Price = await tradeHelper3.GetHighestOutTheMoneySellPrice() - 200;
                    swPlaceLimitOrder95.Quantity = decimal.MinusOne * tradeHelper3.GetMinimumTradeQuantity(swPlaceLimitOrder95.Price);
                    swPlaceLimitOrder95.PostOnly = true;
                    swPlaceLimitOrder95.TimeInForce = TimeInForce.GoodTillCancel;

                    // The list is typed to the base order type, so other order kinds could be
                    // added to the same batch.
                    List<SWPlaceOrder> swPlaceLimitOrders = new List<SWPlaceOrder>();

                    swPlaceLimitOrders.Add(swPlaceLimitOrder1);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder2);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder3);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder4);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder5);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder6);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder7);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder8);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder9);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder90);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder91);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder92);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder93);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder94);
                    swPlaceLimitOrders.Add(swPlaceLimitOrder95);

                    // Orders are added to the list in build order, 1 to 9 and then 90 to 95,
                    // fifteen in all, and the whole list is submitted in one awaited call. This is
                    // the only step that sends anything to the account.
                    await account.SWExchange.PlaceBatchOrder(swPlaceLimitOrders);
                    
                }
                catch (Exception ex)
                {
                    // Both null-conditional operators mean that, when no logger or async logger
                    // exists, the exception is dropped without any trace.
                    Loggers.Instance?.LoggerAsync?.Error(ex, nameof(button1_Click));
                }
            });
        }

    }
}
