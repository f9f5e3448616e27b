/*
 * Queues orders on the loaded exchange accounts, sends them all at once and measures how closely
 * their sent times and exchange-received times line up. Picking an account fills the instrument
 * list, and picking an instrument loads the trade helper that Add Orders uses to price and size
 * orders into a per-account queue, which the text box lists. Send Orders runs on a worker thread:
 * it gives each queued order a sync helper from the coordinator, places every order in its own
 * task, waits on the helpers, logs timestamps and then builds grid rows. ProcessOrderFeedbacks
 * matches the feedback against each account's order list to get received times and per-group
 * spreads. Cancel All cancels the orders from the last send, and Repeat 10x alternates sending and
 * cancelling, collects the spreads, prints statistics and can export them to CSV.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.DTO.Public;
using Sandwich.CustomControls.SortableBindingList;
using MITEVEX.WebService.Models;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Utilities;

namespace Sandwich.PortfolioManager.Forms.Testing
{
    public partial class frmSyncOrderTesting : Form
    {
        /// <summary>
        /// Null until an instrument lookup succeeds; Add Orders does nothing while it is null.
        /// </summary>
        private SWTradeHelper _tradeHelper;
        /// <summary>
        /// Every tradeable symbol for the current account; the search box filters against this
        /// list.
        /// </summary>
        private List<string> _allInstruments = new List<string>();
        /// <summary>
        /// Cleared and set together with _tradeHelper, so a failed lookup leaves neither set.
        /// </summary>
        private IAccountInstrument _currentlySelectedInstrument;
        private ISWExchange _currentlySelectedAccount;
        /// <summary>
        /// Queue of orders per account. It is kept across sends so the same orders can be sent
        /// again, and only Clear Orders empties it.
        /// </summary>
        SWConcDictionary<ISWExchange, List<SWPlaceOrder>> _ordersToPlace = new SWConcDictionary<ISWExchange, List<SWPlaceOrder>>();
        /// <summary>
        /// Feedback from the most recent send only, because SendOrders clears it first; Cancel All
        /// uses it to find what to cancel.
        /// </summary>
        ConcurrentBag<SWPlaceOrderFeedback> _currentOrdersFeedback = new ConcurrentBag<SWPlaceOrderFeedback>();
        /// <summary>
        /// Replaced with a new list after each send and bound to the grid; in repeat mode each list
        /// is also kept for the CSV export.
        /// </summary>
        private swSortableBindingList<OrderDetails> _orderDetailsToShow = new swSortableBindingList<OrderDetails>();
        /// <summary>
        /// Rows of the current send keyed by exchange order id; TryAdd drops a second feedback that
        /// has the same id.
        /// </summary>
        SWConcDictionary<string, OrderDetails> _currentOrdersDetails = new SWConcDictionary<string, OrderDetails>();
        /// <summary>
        /// Lower bound on exchange-received time used to choose which of an account's orders belong
        /// to the last send.
        /// </summary>
        DateTime _startTimeOfLastTestUTC;

        /// <summary>
        /// One entry per repeat run, holding the first-to-last spread in milliseconds for sent
        /// times and, in the next list, for received times.
        /// </summary>
        List<double> _sentTimeDeltas = new List<double>();
        List<double> _recievedTimeDeltas = new List<double>();
        /// <summary>
        /// Per-run row lists, in run order; the CSV numbers them from 1.
        /// </summary>
        List<swSortableBindingList<OrderDetails>> _multipleTestOrderDetails = new List<swSortableBindingList<OrderDetails>>();
        /// <summary>
        /// Only when true does ProcessOrderFeedbacks record spreads and rows; Send Orders sets it
        /// false and Repeat 10x sets it true.
        /// </summary>
        bool _runningMultipleTests = false;
        /// <summary>
        /// Helpers from the last registration, in the order they were handed to orders; a helper's
        /// index here is also its index in the coordinator's timestamp list.
        /// </summary>
        List<SWSyncHelper> _lastSyncHelpers = new List<SWSyncHelper>();

        public frmSyncOrderTesting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the account names of the loaded exchanges to the account picker.
        /// </summary>
        private void frmSyncOrderTesting_Load(object sender, EventArgs e)
        {
            var accountList = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Select(x => x.SWExchangeInfo.KeyDTO.AccountName).ToList();

            cbAccounts.DataSource = accountList;

            // Overrides the format set in the designer, so both time columns show only the time of
            // day down to milliseconds.
            dgvResults.Columns["Column4"].DefaultCellStyle.Format = "HH:mm:ss.fff"; // Set time format here
            dgvResults.Columns["Column5"].DefaultCellStyle.Format = "HH:mm:ss.fff"; // Set time format here
        }

        /// <summary>
        /// Narrows the instrument drop-down to the symbols that contain the typed text, with
        /// earlier matches first. For the text "BT", "BTCUSDT" (match at index 0) comes before
        /// "WBTC" (index 1).
        /// </summary>
        private void cbInstruments_TextUpdate(object sender, EventArgs e)
        {
            var searchString = cbInstruments.Text;

            // Contains here is ordinal and case-sensitive. Empty text matches every symbol, and
            // since IndexOf of an empty string is 0 the full list comes back in its original
            // order.
            var list = _allInstruments.Where(x => x.Contains(searchString));

            // OrderBy is stable, so symbols with the same match position keep the order of
            // _allInstruments.
            var sublist = list.OrderBy(x => x.IndexOf(searchString)).ToArray();

            // Removes each known symbol one by one rather than calling Items.Clear, which leaves
            // the typed text in the box as it is.
            foreach (var item in _allInstruments)
            {
                cbInstruments.Items.Remove(item);
            }

            cbInstruments.Items.AddRange(sublist);
        }

        /// <summary>
        /// Finds the exchange whose account name equals the chosen item and rebuilds the instrument
        /// list from its tradeable instruments. If no exchange matches, both lists stay empty.
        /// </summary>
        private void cbAccounts_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentlySelectedAccount = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Where(a => a.SWExchangeInfo.KeyDTO.AccountName == (string)cbAccounts.SelectedItem).FirstOrDefault();

            // Both lists are cleared so symbols from the previous account never remain.
            cbInstruments.Items.Clear();
            _allInstruments.Clear();

            if (_currentlySelectedAccount != null)
            {
                var accountInstruments = _currentlySelectedAccount.GetAccountInstruments();

                foreach (var instrument in accountInstruments)
                {
                    if (instrument.AccountInstrumentTradeable)
                    {
                        cbInstruments.Items.Add(instrument.SymbolSW);
                        _allInstruments.Add(instrument.SymbolSW);
                    }
                }
            }

            // Runs the instrument handler by hand so the old helper and instrument are reset for
            // the new account.
            cbInstruments_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Add Orders: builds the chosen number of orders for the selected instrument and appends
        /// them to that account's queue. Any exception, including one from a missing price, is
        /// logged and the queue keeps what was added before it.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Both checks must pass or nothing is queued, and no message is shown.
                if (_tradeHelper != null)
                {
                    if (_tradeHelper.IsCorrectInstrument(_currentlySelectedInstrument))
                    {
                        // Compares the int counter with the decimal spinner value; the spinner's
                        // minimum is 1, so at least one order is built.
                        for(int i = 0;i < nudNumOrders.Value; i++)
                        { 
                            decimal? candidatePrice = null;
                            SWPlaceOrder orderToPlace;

                            // The order type decides which order class is built. Only Limit sets
                            // candidatePrice from the book, and the max-slippage type is fixed at
                            // 1 percent.
                            switch (cbOrderType.SelectedItem as string)
                            {
                                case "Market":
                                    orderToPlace = new SWPlaceMarketOrder();
                                    break;

                                case "Limit":
                                    orderToPlace = new SWPlaceLimitOrder();

                                    // A buy limit gets its price from GetLowestOutTheMoneyBuyPrice
                                    // and a sell from GetHighestOutTheMoneySellPrice, both awaited
                                    // again for each order in the loop.
                                    if (cbOrderSide.SelectedItem == "Buy/Long")
                                    {
                                        var buyOrder = (SWPlaceLimitOrder)orderToPlace;
                                        buyOrder.Price = await _tradeHelper.GetLowestOutTheMoneyBuyPrice();
                                        buyOrder = null;
                                    }
                                    else
                                    {
                                        var sellOrder = (SWPlaceLimitOrder)orderToPlace;
                                        sellOrder.Price = await _tradeHelper.GetHighestOutTheMoneySellPrice();
                                        sellOrder = null;
                                    }

                                    ((SWPlaceLimitOrder)orderToPlace).TimeInForce = TimeInForce.GTC;
                                    candidatePrice = ((SWPlaceLimitOrder)orderToPlace).Price;
                                    break;
                                case "Market Max Slippage":
                                    // This order type is given only a 1.0 percent slippage cap
                                    // here and no price.
                                    orderToPlace = new SWPlaceMaxPercentSlippageIOCLimitOrder();
                                    ((SWPlaceMaxPercentSlippageIOCLimitOrder)orderToPlace).MaxSlippageInPercent = 1.0m;
                                    break;
                                default:
                                    // Reached when no order type is selected; the catch logs it
                                    // and nothing is queued for this click.
                                    throw new NotImplementedException($"Order type {cbOrderType.SelectedText} not catered for");
                            }

                            orderToPlace.SymbolSW = _currentlySelectedInstrument.SymbolSW;

                            // When no limit price was set, the last price from IBob is used for
                            // the size calculation. If none is found, candidatePrice.Value below
                            // throws and the click is logged and abandoned.
                            if (candidatePrice == null && _currentlySelectedAccount.IBob.TryGetSWPrice(_currentlySelectedInstrument.SymbolSW, out var price))
                            {
                                candidatePrice = price.LastPrice;
                            }

                            // Size is the larger of the instrument minimum and the helper's
                            // minimum for the price, plus 1 percent, times the multiplier, rounded
                            // up to the step size. With minimums 0.001 and 0.002, multiplier 2 and
                            // step 0.001, that is 0.002 × 1.01 × 2 = 0.00404, which rounds up to
                            // 0.005.
                            orderToPlace.Quantity = InstrumentHelper.RoundQuantityStepSizeUp(_currentlySelectedInstrument, Math.Max(_currentlySelectedInstrument.MinQuantity.Value, _tradeHelper.GetMinimumTradeQuantity(candidatePrice.Value)) * 1.01m * nudMultiplier.Value);

                            // Sell orders are sent as negative quantities, and that sign is
                            // applied before BuySell is read for the order side below.
                            if (cbOrderSide.Text == "Sell/Short")
                            {
                                orderToPlace.Quantity = orderToPlace.Quantity * -1;
                            }

                            orderToPlace.AddOrderCreationSource(OrderCreationSource.Sandwich);
                            orderToPlace.ReduceOnly = false;

                            // In hedge mode the position side follows the chosen side; otherwise
                            // the Net side is used.
                            if (_currentlySelectedInstrument.HedgeMode)
                            {
                                orderToPlace.OrderSide = MITEVEX.Utilities.ExchangeUtils.GetOrderSide(orderToPlace.BuySell, cbOrderSide.Text == "Sell/Short" ? PositionSide.Short : PositionSide.Long);
                            }
                            else
                            {
                                orderToPlace.OrderSide = MITEVEX.Utilities.ExchangeUtils.GetOrderSide(orderToPlace.BuySell, PositionSide.Net);
                            }

                            orderToPlace.MarginMode = _currentlySelectedInstrument.MarginMode;

                            // The first order for an account creates its list; later orders are
                            // appended to the list already stored.
                            if (_ordersToPlace.ContainsKey(_currentlySelectedAccount))
                            {
                                if (_ordersToPlace.TryGetValue(_currentlySelectedAccount, out var orders))
                                {
                                    if(orders.IsNullOrEmpty())
                                        orders = new List<SWPlaceOrder>();
                                    orders.Add(orderToPlace);
                                }
                            }
                            else
                            {
                                _ordersToPlace.TryAdd(_currentlySelectedAccount, new List<SWPlaceOrder>{orderToPlace});
                            }

                            orderToPlace = null;
                        }

                        // Rewrites the whole queue listing after all orders for this click are
                        // added.
                        PopulateRichTextBox();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Resolves the typed or chosen symbol to an account instrument and loads its trade helper.
        /// The instrument and helper are cleared first, so any early return or exception leaves the
        /// form with no instrument selected.
        /// </summary>
        private async void cbInstruments_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // async void: while the awaits below run, Add Orders sees whatever state was
                // reached so far.
                _currentlySelectedInstrument = null;
                _tradeHelper = null;

                if (!_currentlySelectedAccount.TryGetAccountInstrument(cbInstruments.Text, out var instrument))
                {
                    return;
                }

                if (instrument == null)
                {
                    return;
                }

                _currentlySelectedInstrument = instrument;
                // The helper is assigned before Init finishes.
                _tradeHelper = await SWTradeHelperManager.GetHelper(instrument);
                await _tradeHelper.Init();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        private void cbOrderSide_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Lists every queued order as "account:   order", grouped by account in dictionary order.
        /// </summary>
        private void PopulateRichTextBox()
        {
            richTextBox1.Clear();
            foreach (var item in _ordersToPlace)
            {
                foreach (var order in item.Value)
                {
                    richTextBox1.AppendText(item.Key.SWExchangeInfo.KeyDTO.AccountName + ":   " + order + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Converts the screen cursor position to client coordinates, then to a character index,
        /// then to the line that holds it.
        /// </summary>
        private int GetClickedLineIndex()
        {
            int charIndex = richTextBox1.GetCharIndexFromPosition(richTextBox1.PointToClient(Cursor.Position));
            return richTextBox1.GetLineFromCharIndex(charIndex);
        }

        /// <summary>
        /// A single send: clearing the repeat flag keeps this run out of the repeat statistics and
        /// CSV.
        /// </summary>
        private async void btnSendOrders_Click(object sender, EventArgs e)
        {
            try
            {
                _runningMultipleTests = false;
                await SendOrders();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Sends every queued order at once and then works out the timings. The body runs in
        /// Task.Run, so the awaits and the waits below never block the UI thread, and
        /// ProcessOrderFeedbacks has to marshal back to update controls. Exceptions are logged
        /// inside and never reach the caller.
        /// </summary>
        async Task SendOrders()
        {
            _currentOrdersFeedback.Clear();

            await Task.Run(async () =>
            {
                try
                {
                    // Allow for the exchange clock and the computer clock being out of sync
                    _startTimeOfLastTestUTC = SWDateTime.UTCNow.AddSeconds(-10);

                    var tasks = new List<Task>();

                    Guid g = Guid.NewGuid();
                    // One helper per queued order across all accounts; 3 orders on one account and
                    // 2 on another give 5 helpers, and j runs from 0 to 4 across accounts in
                    // dictionary order.
                    List<SWSyncHelper> helpers = WinFormsServiceProvider.SyncSendCoordinator.RegisterNewSyncSend(g, _ordersToPlace.Values.SelectMany(list => list).Count());
                    _lastSyncHelpers = helpers;
                    int j = 0;

                    foreach (var orderList in _ordersToPlace)
                    {
                        // Reads the list through the indexer; this sends the same order objects
                        // again on every send.
                        for (int i = 0; i < _ordersToPlace[orderList.Key].Count; i++)
                        {
                            var orderToPlace = _ordersToPlace[orderList.Key][i];

                            // Force a new order when repeating the same order
                            orderToPlace.ClientOrderId = null;

                            // The helper's position j ties this order to its timestamp slot when
                            // the results are processed.
                            orderToPlace.SyncHelper = helpers[j];

                            // With sync off, each helper's event is set before its order is
                            // placed.
                            if (!cbUseSync.Checked)
                            {
                                helpers[j].ManualResetEvent.Set();
                            }

                            // Each order is placed on its own task so all of them start together;
                            // only non-null feedback is collected, into the thread-safe bag.
                            var task = Task.Run(async () =>
                            {
                                var feedback = await orderList.Key.PlaceOrder(orderToPlace);

                                if (feedback != null)
                                {
                                    _currentOrdersFeedback.Add(feedback);
                                }
                            });
                            tasks.Add(task);

                            j++;
                        }
                    }

                    // Waits for every placement to return, with any task failures gathered into
                    // one exception for the catch below.
                    await Task.WhenAll(tasks).WithAggregatedExceptions();

                    // Blocks the worker thread until every handle in the first helper's
                    // WaitHandles array is signalled; this needs at least one queued order, since
                    // an empty helper list makes helpers[0] throw.
                    WaitHandle.WaitAll(helpers[0].WaitHandles);

                    // A 20 ms pause before the timestamps are logged.
                    await Task.Delay(20);

                    // Timestamps are logged and the results processed before the send info is
                    // removed, because ProcessOrderFeedbacks reads the sent times from it.
                    await WinFormsServiceProvider.SyncSendCoordinator.LogTimeStamps(g);

                    await ProcessOrderFeedbacks(g);

                    WinFormsServiceProvider.SyncSendCoordinator.TryRemoveSWSyncSendInfo(g);
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error(ex);
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Builds one grid row per feedback from the last send, fills in the received times
        /// reported by the exchange, computes spreads and ranks, and binds the result to the grid.
        /// It runs on the worker thread, which is why the final UI updates go through Invoke.
        /// </summary>
        async Task ProcessOrderFeedbacks(Guid g)
        {
            try
            {
                // Starts from empty so rows from an earlier send never mix with this one.
                _currentOrdersDetails.Clear();

                for (int i = 0; i < _currentOrdersFeedback.Count; i++)
                {
                    // The bag is copied to a list on every pass to reach item i; the order of the
                    // bag does not matter because the rows are keyed by order id.
                    var feedback = _currentOrdersFeedback.ToList()[i];
                    var orderDetails = new OrderDetails(feedback.PlaceOrder);
                    orderDetails.ClientOrderId = feedback.ClientOrderId;
                    orderDetails.OrderId = feedback.ExchangeOrderId;
                    orderDetails.ExchangeName = feedback.ExchangeName;
                    orderDetails.SymbolSW = feedback.SymbolSW;

                    // The position in _lastSyncHelpers is the index into the coordinator's
                    // timestamp list. With -1 the sent time stays default(DateTime).
                    var helperIndex = _lastSyncHelpers.IndexOf(feedback.PlaceOrder.SyncHelper);

                    if (helperIndex >= 0 && WinFormsServiceProvider.SyncSendCoordinator.TryGetSWSyncSendInfo(g, out var info))
                    {
                        // The sent time is taken at the position of the order's sync helper in
                        // the coordinator's timestamp list. If the info is not found,
                        // SentTimeUTC stays default(DateTime).
                        orderDetails.SentTimeUTC = info.DateTimeUTCs[helperIndex];
                    }

                    // Rows are keyed by the exchange order id, so the exchange's order Id can be
                    // matched to them below.
                    _currentOrdersDetails.TryAdd(orderDetails.OrderId, orderDetails);
                }

                // Collects the orders on each queued account whose exchange-received time is after
                // the test start, as candidates for matching.
                var placedOrders = new List<SWOrderDTO>();

                foreach (var orderList in _ordersToPlace)
                {
                    // GetOrders may include orders from other sources; only those after the start
                    // time are kept, and the matching below keeps only ids that came back in
                    // feedback.
                    var potentialOrders = orderList.Key.GetOrders().Where(o => o.TimeReceivedAsReportedByExchange > _startTimeOfLastTestUTC).ToList();

                    if (!potentialOrders.IsNullOrEmpty())
                    {
                        placedOrders.AddRange(potentialOrders);
                    }
                }

                foreach (var order in placedOrders)
                {
                    // An order with no match here keeps DateTime.MinValue as its received time,
                    // and that value is left out of the per-group min/max below.
                    if (_currentOrdersDetails.ContainsKey(order.Id.ToString()))
                    {
                        _currentOrdersDetails[order.Id.ToString()].ExchangeRecievedTimeUTC = order.TimeReceivedAsReportedByExchange;
                        _currentOrdersDetails[order.Id.ToString()].ExchangeInstrumentKind = order.ExchangeInstrumentKind;
                    }
                }

                // Calculate delta in ExchangeName
                foreach (var group in _currentOrdersDetails.Values.GroupBy(o => o.ExchangeName))
                {
                    // Spread for each exchange: latest minus earliest received time, leaving out
                    // unmatched rows. Received at .100, .130 and .250 gives 150 ms. If every row
                    // is unmatched, DefaultIfEmpty leaves a single MinValue and the spread is 0.
                    var received = group.Select(o => o.ExchangeRecievedTimeUTC).Where(t => t != DateTime.MinValue).DefaultIfEmpty(DateTime.MinValue).ToList();
                    var minTime = received.Min();
                    TimeSpan maxDifference = received.Max() - minTime;
                    // The cast drops the fractional part, so 12.9 ms is stored as 12.
                    int maxDifferenceMilliseconds = (int)maxDifference.TotalMilliseconds;
                    foreach (var order in group)
                    {
                        order.DeltaWithInExchange = maxDifferenceMilliseconds;
                    }
                }

                // Calculate delta in symbol sw
                foreach (var group in _currentOrdersDetails.Values.GroupBy(o => o.SymbolSW))
                {
                    var received = group.Select(o => o.ExchangeRecievedTimeUTC).Where(t => t != DateTime.MinValue).DefaultIfEmpty(DateTime.MinValue).ToList();
                    var minTime = received.Min();
                    TimeSpan maxDifference = received.Max() - minTime;
                    int maxDifferenceMilliseconds = (int)maxDifference.TotalMilliseconds;
                    foreach (var order in group)
                    {
                        order.DeltaWithInSymbolSW = maxDifferenceMilliseconds;
                    }
                }

                // Calculate delta in ExchangeInstrumentKind
                foreach (var group in _currentOrdersDetails.Values.GroupBy(o => o.ExchangeInstrumentKind))
                {
                    var received = group.Select(o => o.ExchangeRecievedTimeUTC).Where(t => t != DateTime.MinValue).DefaultIfEmpty(DateTime.MinValue).ToList();
                    var minTime = received.Min();
                    TimeSpan maxDifference = received.Max() - minTime;
                    int maxDifferenceMilliseconds = (int)maxDifference.TotalMilliseconds;
                    foreach (var order in group)
                    {
                        order.DeltaWithInExchangeInstrumentKind = maxDifferenceMilliseconds;
                    }
                }

                // A new list is bound each time rather than the bound one being changed, and the
                // repeat history keeps a reference to each of them.
                _orderDetailsToShow = new swSortableBindingList<OrderDetails>(_currentOrdersDetails.Values.ToList());

                // Ranks from 1 by sent time; equal times keep list order because OrderBy is
                // stable.
                var sentOrderDetails = _orderDetailsToShow.OrderBy(o => o.SentTimeUTC).ToList();

                for (int i = 0; i < sentOrderDetails.Count; i++)
                {
                    sentOrderDetails[i].OrderSentPosition = i + 1;
                }

                // Unmatched rows hold MinValue, so they take the first received ranks.
                var recievedOrderDetails = _orderDetailsToShow.OrderBy(o => o.ExchangeRecievedTimeUTC).ToList();

                for (int i = 0; i < recievedOrderDetails.Count; i++)
                {
                    recievedOrderDetails[i].OrderReceivedPosition = i + 1;
                }

                // These spreads include unmatched rows (default or MinValue), unlike the per-group
                // spreads above. If no feedback arrived, Max has no elements and throws, and the
                // catch logs it.
                TimeSpan maxSentDif = _orderDetailsToShow.Max(x => x.SentTimeUTC) - _orderDetailsToShow.Min(x => x.SentTimeUTC);
                TimeSpan maxReceivedDif = _orderDetailsToShow.Max(x => x.ExchangeRecievedTimeUTC) - _orderDetailsToShow.Min(x => x.ExchangeRecievedTimeUTC);

                // Only repeat runs record their spreads and rows for the summary and CSV.
                if (_runningMultipleTests)
                {
                    _sentTimeDeltas.Add(maxSentDif.TotalMilliseconds);
                    _recievedTimeDeltas.Add(maxReceivedDif.TotalMilliseconds);
                    _multipleTestOrderDetails.Add(_orderDetailsToShow);
                }

                // On the worker thread this marshals to the UI thread before touching the grid or
                // the text box.
                if (InvokeRequired)
                {
                    Invoke(new Action(() =>
                    {
                        dgvResults.DataSource = _orderDetailsToShow;

                        richTextBox1.AppendText($"\n Difference between first and last sent is {maxSentDif.TotalMilliseconds} ms");
                        richTextBox1.AppendText($"\n Difference between first and last recieved is {maxReceivedDif.TotalMilliseconds} ms");
                    }));
                }
                else
                {
                    dgvResults.DataSource = _orderDetailsToShow;

                    richTextBox1.AppendText($"\n Difference between first and last sent is {maxSentDif.TotalMilliseconds} ms");
                    richTextBox1.AppendText($"\n Difference between first and last recieved is {maxReceivedDif.TotalMilliseconds} ms\n");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        private async void btnReset_Click(object sender, EventArgs e)
        {
            try
            {
                await CancelAllOrders();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// For each queued account, cancels that account's orders whose Id appears in the last
        /// send's feedback. Since SendOrders clears the feedback, only the most recent send is
        /// cancelled; accounts with no match get an empty cancel list.
        /// </summary>
        async Task CancelAllOrders()
        {
            foreach (var orderList in _ordersToPlace)
            {
                // Get Exchange Order Ids of orders placed through this instance of this library
                var exchangeOrderIds = new HashSet<string>(_currentOrdersFeedback.Select(y => y.ExchangeOrderId));

                // Select matching orders that came from OrderId of those orders placed through this instance of this library
                var ordersTocancel = orderList.Key.GetOrders().Where(x => exchangeOrderIds.Contains(x.Id)).ToList();

                // One cancel per matched order, sent to the exchange as a single batch call.
                var cancelOrders = new List<SWCancelOrder>();

                // Cancel those selected orders
                foreach (var order in ordersTocancel)
                {
                    var cancel = new SWCancelOrder();
                    // The cancel copies the order's creation source and names the account key by
                    // its unique id.
                    cancel.AddOrderCreationSource(order.OrderCreationSource);
                    cancel.OrderId = order.Id;
                    cancel.ApiKeyUniqueId = orderList.Key.SWExchangeInfo.KeyDTO.UniqueId;
                    cancelOrders.Add(cancel);
                }

                // Awaited per account, so the accounts are cancelled one after another.
                await orderList.Key.CancelOrders(cancelOrders);
            }
        }


        /// <summary>
        /// Empties the queue and the listing; results already in the grid stay.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            _ordersToPlace.Clear();
            PopulateRichTextBox();
        }

        /// <summary>
        /// Runs ten send-and-cancel rounds, prints the mean, standard deviation, best and worst of
        /// the sent and received spreads, then offers a CSV of every round's rows.
        /// </summary>
        private async void btnTestMultiple_Click(object sender, EventArgs e)
        {
            try
            {
                richTextBox1.AppendText($"Running 10 tests...\n");

                _multipleTestOrderDetails.Clear();
                _sentTimeDeltas.Clear();
                _recievedTimeDeltas.Clear();
                // Turns on recording in ProcessOrderFeedbacks; the lists were cleared first so
                // only this batch is counted.
                _runningMultipleTests = true;

                // The rounds run one after another: each cancel waits for its send to finish, and
                // each send waits for the cancel before it.
                for (int i = 0; i < 10; i++)
                {
                    await SendOrders();
                    await CancelAllOrders();
                }

                richTextBox1.AppendText($"\n\nRan 10 tests\n");
                // ",3" pads each number to at least three characters. If no round recorded a
                // spread, Average throws and the catch logs it before any CSV prompt.
                richTextBox1.AppendText($"Average sent delta: {_sentTimeDeltas.Average(),3}, standard deviation: {CalculateStandardDeviation(_sentTimeDeltas),3}\n");
                richTextBox1.AppendText($"Best: {_sentTimeDeltas.Min(),3}, worst: {_sentTimeDeltas.Max(),3}\n");
                richTextBox1.AppendText($"Average exchange received delta: {_recievedTimeDeltas.Average(),3}, standard deviation: {CalculateStandardDeviation(_recievedTimeDeltas),3}\n");
                richTextBox1.AppendText($"Best: {_recievedTimeDeltas.Min(),3}, worst: {_recievedTimeDeltas.Max(),3}\n");

                // The dialog is shown on the UI thread after all rounds; cancelling it skips the
                // export.
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "CSV files (*.csv)|*.csv";
                    sfd.Title = "Save as CSV";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        ExportToCsv(_multipleTestOrderDetails, sfd.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Population standard deviation, dividing by the count. For {1, 3}: mean 2, squares 1 + 1
        /// = 2, 2 / 2 = 1, root 1. Null or empty input throws instead of giving NaN.
        /// </summary>
        static double CalculateStandardDeviation(List<double> numbers)
        {
            if (numbers == null || numbers.Count == 0)
            {
                throw new ArgumentException("The list cannot be null or empty.");
            }

            double mean = numbers.Average();
            double sumOfSquares = numbers.Select(num => Math.Pow(num - mean, 2)).Sum();
            // Dividing by Count rather than Count - 1 gives the population value, which is 0 for a
            // single run.
            return Math.Sqrt(sumOfSquares / numbers.Count);
        }

        /// <summary>
        /// Writes one header and then one line per row of each run, tagged with the run number.
        /// StreamWriter overwrites any file already at the path.
        /// </summary>
        static void ExportToCsv(List<swSortableBindingList<OrderDetails>> multipleTestOrderDetails, string filePath)
        {
            using (var writer = new StreamWriter(filePath))
            {
                // Write the header line
                writer.WriteLine("TestNumber,ExchangeName,ExchangeInstrumentKind,SymbolSW,SWPlaceOrder,OrderId,ClientOrderId,SentTimeUTC,ExchangeRecievedTimeUTC,DeltaWithInExchange,DeltaWithInSymbolSW,DeltaWithInExchangeInstrumentKind,TravelTimeMilliseconds,OrderSentPosition,OrderReceivedPosition");

                // Incremented before each run's rows, so run numbers start at 1.
                var testNumber = 0;
                foreach (var item in multipleTestOrderDetails)
                {
                    testNumber++;
                    // Write the data lines
                    foreach (var order in item)
                    {
                        // Times use the "O" round-trip format, so full precision and the DateTime
                        // kind are kept; fields are written unquoted in header order.
                        writer.WriteLine($"{testNumber}," +
                                         $"{order.ExchangeName}," +
                                         $"{order.ExchangeInstrumentKind}," +
                                         $"{order.SymbolSW}," +
                                         $"{order.SWPlaceOrder}," +
                                         $"{order.OrderId}," +
                                         $"{order.ClientOrderId}," +
                                         $"{order.SentTimeUTC:O}," +
                                         $"{order.ExchangeRecievedTimeUTC:O}," +
                                         $"{order.DeltaWithInExchange}," +
                                         $"{order.DeltaWithInSymbolSW}," +
                                         $"{order.DeltaWithInExchangeInstrumentKind}," +
                                         $"{order.TravelTimeMilliseconds}," +
                                         $"{order.OrderSentPosition}," +
                                         $"{order.OrderReceivedPosition}");
                    }
                }
            }
        }

        /// <summary>
        /// One grid and CSV row; the property names match the grid columns' DataPropertyName
        /// values.
        /// </summary>
        class OrderDetails
        {
            public OrderDetails(SWPlaceOrder swPlaceOrder)
            {
                SWPlaceOrder = swPlaceOrder;
            }

            public ExchangeName ExchangeName { get; set; }
            public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
            public string SymbolSW { get; set; }
            public SWPlaceOrder SWPlaceOrder { get; set; }
            public string OrderId { get; set; }
            public string ClientOrderId { get; set; }
            public DateTime SentTimeUTC { get; set; }
            public DateTime ExchangeRecievedTimeUTC { get; set; }

            public int DeltaWithInExchange { get; set; }
            public int DeltaWithInSymbolSW { get; set; }
            public int DeltaWithInExchangeInstrumentKind { get; set; }

            /// <summary>
            /// Received minus sent, each taken through MillisecondsFromDateTimeUTC. If that returns
            /// milliseconds from a common epoch, sent at .100 and received at .145 give 45. It is
            /// computed on each read, so it follows later changes to either time.
            /// </summary>
            public long TravelTimeMilliseconds
            {
                get
                {
                    return ExchangeRecievedTimeUTC.MillisecondsFromDateTimeUTC() - SentTimeUTC.MillisecondsFromDateTimeUTC();
                }
            }

            public int OrderSentPosition { get; set; }

            public int OrderReceivedPosition { get; set; }
        }
    }
}
