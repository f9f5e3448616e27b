/*
 * Drives a WebView2 browser control, hosted in a dockable WinForms window, to read and trade on
 * one coin's exchange web page by injecting JavaScript. Each public method checks whether it was
 * called off the control's UI thread and, if so, marshals onto it; it then runs its OnRightThread
 * counterpart under a one-slot semaphore, so Init, GetHtmlForPublicData, GetOrders, PlaceOrder and
 * CancelOrder never overlap one another. Those operations load pages through NavigateTo, which
 * pairs a second semaphore with the NavigationCompleted event to wait for loads, and read the page
 * through GetHtml. Init must run first: it starts the browser core, loads the page and, for a
 * private page, signs in.
 */
using System.Globalization;
using System.Text.Json;
using MITEVEX.Engine.Exchanges.AltCoinTrader;
using MITEVEX.Engine.ExchangesCore;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using Microsoft.Web.WebView2.WinForms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms;
using MITEVEX.Engine.Markets;

namespace Sandwich.Forms.Exchanges
{
    public partial class frmAltCoinTraderCoinPage : DockContent, IAltCoinTraderCoinPage
    {

        /// <summary>
        /// Page address that every navigation in this class targets; it is fixed by the
        /// constructor.
        /// </summary>
        public Uri Uri { get; private set; }
        /// <summary>
        /// Coin code used as the base currency of parsed orders and in the saved HTML file name.
        /// </summary>
        public string Currency { get; private set; }
        /// <summary>
        /// A market data page skips sign-in, stays hidden and may be refreshed with Reload instead
        /// of re-setting Source.
        /// </summary>
        public bool IsMarketDataProvider { get; private set; }
        /// <summary>
        /// Derived from IsMarketDataProvider in the constructor: true only for the private
        /// (trading) page.
        /// </summary>
        public bool NeedToSignIn { get; private set; }
        /// <summary>
        /// When true, Init docks the form as a visible document; otherwise Init hides it.
        /// </summary>
        public bool MakeVisible { get; private set; }

        /// <summary>
        /// Logger may be null; every use goes through the null-conditional operator.
        /// </summary>
        private Logger _logger = null;
        /// <summary>
        /// Holds the Id and Secret typed into the login form by SignIn.
        /// </summary>
        private ApiKey _key = null;
        /// <summary>
        /// Supplies the random 1 to 3 second pause before signing in.
        /// </summary>
        private Random _random = null;
        /// <summary>
        /// One-slot lock held for the whole of each page operation, so scripts from two operations
        /// never interleave on the same page.
        /// </summary>
        private SemaphoreSlim _singleThreadSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Taken before a navigation starts and given back by the NavigationCompleted handler;
        /// NavigateTo waiting on it a second time is how it waits for the page load.
        /// </summary>
        private SemaphoreSlim _navigationSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Reads the text of the page's trade-message element; the polling loops treat a JSON
        /// result of "null" as no message shown.
        /// </summary>
        private string _checkTradeMessage = "document.getElementById('trade-message').textContent";
        /// <summary>
        /// Clicks the close button inside the trade-message element to dismiss the feedback
        /// message.
        /// </summary>
        private string _closeTradeMessage = "document.getElementById('trade-message').querySelectorAll(\"button[class='close']\")[0].click();";

        /// <summary>
        /// Attempts are counted from 1, so 5 allows the first try plus four retries.
        /// </summary>
        private int _maxOrderPlacementAttempts = 5;
        DateTime _lastOrderPlacementTime = DateTime.MinValue;

        /// <summary>
        /// Only stores settings and wires the load event; no navigation happens until Init is
        /// called.
        /// </summary>
        public frmAltCoinTraderCoinPage(Logger logger, ApiKey key, string currency, Uri uri, bool isMarketDataProvider)
        {
            InitializeComponent();
            _logger = logger;
            this._key = key;
            this.Currency = currency;
            this.Uri = uri;
            this.IsMarketDataProvider = isMarketDataProvider;
            // A market data page needs no login and is kept hidden; a private page is signed in
            // and shown.
            if (isMarketDataProvider)
            {
                this.NeedToSignIn = false;
                this.MakeVisible = false;
                this.Text = "CoinPage MDP";
            }
            else
            {
                this.NeedToSignIn = true;
                this.MakeVisible = true;
                this.Text = "CoinPage PrivateExchange";
            }
            // Only used to randomise the delay before sign-in.
            _random = new Random();

            // This handler releases _navigationSemaphore, which is what lets NavigateTo's second
            // wait finish before its timeout.
            _webView2.NavigationCompleted += _webView2_NavigationCompleted;

            _lastOrderPlacementTime = DateTime.MinValue;
        }

        /// <summary>
        /// Must be awaited before other calls: it creates the browser core, loads Uri and signs in
        /// when needed.
        /// </summary>
        public async Task Init()
        {
            // Marshalling pattern shared by every public method: BeginInvoke posts the delegate to
            // the UI thread, WaitOne blocks until the delegate has returned its Task (at its first
            // await, not at completion), and EndInvoke yields that Task, which is then awaited.
            if (_webView2.InvokeRequired)
            {
                var result = _webView2.BeginInvoke(new Func<Task>(() => InitOnRightThread()));
                result.AsyncWaitHandle.WaitOne();
                await (Task)_webView2.EndInvoke(result);
            }
            else
                await InitOnRightThread();
        }

        /// <summary>
        /// Errors are logged and swallowed, so a failed start-up leaves the page unloaded or signed
        /// out without telling the caller.
        /// </summary>
        private async Task InitOnRightThread()
        {
            await _singleThreadSemaphore.WaitAsync();
            try
            {
                // Creates the WebView2 core; scripts and Source changes need it, so it comes
                // before the first navigation.
                await _webView2.EnsureCoreWebView2Async();
                await NavigateTo(Uri);

                // Sign-in is detected from the loaded HTML, so it can only run after NavigateTo
                // has loaded the page.
                if (NeedToSignIn)
                {
                    if (!await SignedIn())
                    {
                        // Waits a random 1000 to 2999 ms; Random.Next excludes the upper bound.
                        await Task.Delay(_random.Next(1000, 3000));
                        await SignIn();
                    }
                }

                // MakeVisible is only true for a private page, which is docked as a document
                // unless already visible.
                if (MakeVisible)
                {
                    if (!this.Visible)
                        Show();

                }
                else
                {
                    // It will still be visible until WebView2 sends the "NavigationCompleted" signal.  Hence the hack to hide it if need be.
                    this.Hide();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, nameof(InitOnRightThread));
            }
            finally
            {
                _singleThreadSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns the page HTML after an optional reload; on any failure the result is an empty
        /// string, not an exception.
        /// </summary>
        public async Task<string> GetHtmlForPublicData(bool forceRefresh)
        {
            if (_webView2.InvokeRequired)
            {
                var result = _webView2.BeginInvoke(new Func<Task<string>>(() => GetHtmlForPublicDataOnRightThread(forceRefresh)));
                result.AsyncWaitHandle.WaitOne();
                return await (Task<string>)_webView2.EndInvoke(result);
            }
            else
                return await GetHtmlForPublicDataOnRightThread(forceRefresh);
        }

        /// <summary>
        /// Navigation is skipped when the browser already shows Uri and forceRefresh is false, so
        /// the HTML may be from the earlier load.
        /// </summary>
        private async Task<string> GetHtmlForPublicDataOnRightThread(bool forceRefresh)
        {
            // Stays empty if navigation or reading throws, and that empty string is what the
            // caller receives.
            string html = string.Empty;
            try
            {
                await _singleThreadSemaphore.WaitAsync();

                await NavigateTo(Uri, forceRefresh);
                html = await GetHtml();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, nameof(GetHtmlForPublicDataOnRightThread));
            }
            finally
            {
                _singleThreadSemaphore.Release();
            }

            return html;
        }

        /// <summary>
        /// Returns the open orders parsed from the page; unlike the HTML read, failures are thrown
        /// to the caller.
        /// </summary>
        public async Task<List<AltCoinTraderOpenOrder>> GetOrders(bool forceRefresh)
        {
            if (_webView2.InvokeRequired)
            {
                var result = _webView2.BeginInvoke(new Func<Task<List<AltCoinTraderOpenOrder>>>(() => GetOrdersOnRightThread(forceRefresh)));
                result.AsyncWaitHandle.WaitOne();
                return await (Task<List<AltCoinTraderOpenOrder>>)_webView2.EndInvoke(result);
            }
            else
                return await GetOrdersOnRightThread(forceRefresh);
        }

        /// <summary>
        /// A null result cannot reach the caller: either parsing assigns a list or the exception is
        /// rethrown.
        /// </summary>
        private async Task<List<AltCoinTraderOpenOrder>> GetOrdersOnRightThread(bool forceRefresh)
        {
            List<AltCoinTraderOpenOrder> ret = null;
            try
            {
                await _singleThreadSemaphore.WaitAsync();

                await NavigateTo(Uri, forceRefresh);
                string html = await GetHtml();
                // Parse errors, such as a price cell that is not a number, throw here and are
                // rethrown after logging.
                ret = await ParseOrders(html);
            }
            catch (Exception ex)
            {
                // The semaphore is still released in finally before the exception leaves.
                _logger?.Error(ex, nameof(GetOrdersOnRightThread));
                // Failures are logged and passed on to the caller.
                throw;
            }
            finally
            {
                _singleThreadSemaphore.Release();
            }

            return ret;
        }

        /// <summary>
        /// Picks orders out of tables that share one class string: the third such table is read as
        /// buys and the fourth as sells; with fewer tables the list is empty or only has buys.
        /// </summary>
        private async Task<List<AltCoinTraderOpenOrder>> ParseOrders(string html)
        {
            List<AltCoinTraderOpenOrder> ret = new List<AltCoinTraderOpenOrder>();

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);

            if (doc == null)
                return ret;
            if (doc.DocumentNode == null)
                return ret;

            // SelectNodes gives null, not an empty list, when nothing matches, hence the null
            // check that follows.
            var tables = doc.DocumentNode.SelectNodes("//table[@class='table table-striped table-hover table-sm sortable-theme-minimal']");
            
            if (tables == null)
                return ret;
            
            List<AltCoinTraderOpenOrder> buys = new List<AltCoinTraderOpenOrder>();
            List<AltCoinTraderOpenOrder> sells = new List<AltCoinTraderOpenOrder>();

            // Counts matching tables in document order so the third and fourth can be told apart.
            int counter = 0;

            // Parsing orders is weird, but it is because the HTML page has messy format.  There is no label that tells us which order is a sell and which is a buy.
            foreach (var table in tables)
            {
                counter++;
                // Each data row yields Price from the first cell, Quantity from the second, and Id
                // from the value of the second input in the first form of the last cell.
                if (counter == 3)
                {
                    foreach (var tr in table.Descendants("tr").Skip(1).Where(tr => tr.Elements("td").Count() > 1)) // Descendants needed as opposed to Elements if the underlying HTML decides to include thead or tbody sections.
                    {
                        // Example: cells "12.5", "0.3" and a form whose second input has value
                        // "987" give Price 12.5, Quantity 0.3 and Id "987" (before the sign change
                        // applied to buys below).
                        AltCoinTraderOpenOrder order = new AltCoinTraderOpenOrder
                        {
                            Price = decimal.Parse(tr.Elements("td").First().InnerText.Trim()),
                            Quantity = decimal.Parse(tr.Elements("td").Skip(1).First().InnerText.Trim()),
                            Id = tr.Elements("td").Last().Elements("form").First().Elements("input").Skip(1).First().Attributes["value"].Value,
                        };

                        buys.Add(order);
                    }
                }
                // Same cell layout as the buy table; rows go to the sell list.
                if (counter == 4)
                {
                    foreach (var tr in table.Descendants("tr").Skip(1).Where(tr => tr.Elements("td").Count() > 1)) // Descendants needed as opposed to Elements if the underlying HTML decides to include thead or tbody sections.
                    {
                        AltCoinTraderOpenOrder order = new AltCoinTraderOpenOrder
                        {
                            Price = decimal.Parse(tr.Elements("td").First().InnerText.Trim()),
                            Quantity = decimal.Parse(tr.Elements("td").Skip(1).First().InnerText.Trim()),
                            Id = tr.Elements("td").Last().Elements("form").First().Elements("input").Skip(1).First().Attributes["value"].Value,
                        };

                        sells.Add(order);
                    }
                }

            }

            // Every order is set to Currency against ZAR, so with Currency "BTC" the symbol is
            // "BTCZAR".
            buys.ForEach(x => x.BaseCurrency = Currency);
            buys.ForEach(x => x.QuoteCurrency = "ZAR");
            buys.ForEach(x => x.Symbol = x.BaseCurrency + x.QuoteCurrency);
            // Buy quantities become negative, so 0.3 parsed from the buy table is returned as
            // -0.3; sells keep the parsed sign.
            buys.ForEach(x => x.Quantity *= decimal.MinusOne);

            sells.ForEach(x => x.BaseCurrency = Currency);
            sells.ForEach(x => x.QuoteCurrency = "ZAR");
            sells.ForEach(x => x.Symbol = x.BaseCurrency + x.QuoteCurrency);
            
            ret.AddRange(buys);
            ret.AddRange(sells);

            return ret;
        }

        /// <summary>
        /// Gives no result; success is not checked, and failures other than those logged elsewhere
        /// reach the caller.
        /// </summary>
        public async Task CancelOrder(string orderId)
        {
            if (_webView2.InvokeRequired)
            {
                var result = _webView2.BeginInvoke(new Func<Task>(() => CancelOnRightThread(orderId)));
                result.AsyncWaitHandle.WaitOne();
                await (Task)_webView2.EndInvoke(result);
            }
            else
                await CancelOnRightThread(orderId);
        }

        /// <summary>
        /// Sequence: dismiss any old message, wait for it to go, click Cancel next to the order,
        /// wait for the new feedback, then dismiss it.
        /// </summary>
        private async Task CancelOnRightThread(string orderId)
        {
            await _singleThreadSemaphore.WaitAsync();
            try
            {

                // A message left from an earlier action would be mistaken for this cancel's
                // feedback, so it is closed first.
                string tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                if (tradeMessage != "null")   // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                    await _webView2.ExecuteScriptAsync(_closeTradeMessage);

                // Polls up to 100 times 25 ms, about 2.5 seconds, for the message to disappear,
                // then carries on either way.
                for (int i = 0; i < 100; i++)
                {
                    tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                    if (tradeMessage == "null") // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                        break;
                    await Task.Delay(25);
                }

                // Finds the first input whose value equals orderId and clicks the Cancel input
                // beside it; JsonSerializer turns the id into a quoted JavaScript string and
                // CSS.escape makes it fit inside the selector.
                var stringToEval = "document.querySelectorAll(\"input[value='\" + CSS.escape(" + JsonSerializer.Serialize(orderId ?? string.Empty) + ") + \"']\")[0].parentNode.querySelectorAll(\"input[value='Cancel']\")[0].click();";
                await _webView2.ExecuteScriptAsync(stringToEval);

                // Polls up to 200 times 25 ms, about 5 seconds, for the feedback message to
                // appear.
                for (int i = 0; i < 200; i++)
                {
                    tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                    if (tradeMessage != "null")   // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                        break;
                    await Task.Delay(25);
                }

                // The message is closed whether or not it appeared within the wait.
                await _webView2.ExecuteScriptAsync(_closeTradeMessage);

                // Waits up to about 2.5 seconds for the message to go, leaving the page clear for
                // the next operation.
                for (int i = 0; i < 100; i++)
                {
                    tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                    if (tradeMessage == "null")   // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                        break;
                    await Task.Delay(25);
                }
            }
            finally
            {
                _singleThreadSemaphore.Release();
            }

        }

        /// <summary>
        /// The sign of quantity picks the side: zero or positive buys, negative sells; returns true
        /// only when the page reports success.
        /// </summary>
        public async Task<bool> PlaceOrder(decimal quantity, decimal price)
        {
            if (_webView2.InvokeRequired)
            {
                var result = _webView2.BeginInvoke(new Func<Task<bool>>(() => PlaceOrderOnRightThread(quantity, price)));
                result.AsyncWaitHandle.WaitOne();
                return await (Task<bool>)_webView2.EndInvoke(result);
            }
            else
                return await PlaceOrderOnRightThread(quantity, price);
            
        }

        /// <summary>
        /// Normalises the inputs and holds the operation lock for the whole of PlaceInternal,
        /// including its retries.
        /// </summary>
        private async Task<bool> PlaceOrderOnRightThread(decimal quantity, decimal price)
        {
            await _singleThreadSemaphore.WaitAsync();
            try
            {

                string buySell = "";
                int entryNumber = -1;
                // entryNumber picks which of the page's amount and price inputs to fill: index 0
                // for the buy form, 1 for the sell form.
                if (quantity >= 0)
                {
                    entryNumber = 0;
                    buySell = "buy";
                }
                else
                {
                    entryNumber = 1;
                    buySell = "sell";
                }
                // The side is already captured, so from here quantity is a size; -2.5 becomes 2.5
                // on the sell form.
                quantity = Math.Abs(quantity);

                // Rounded to 8 decimals so the value typed in matches what the confirmation dialog
                // is compared against; 0.123456789 becomes 0.12345679.
                quantity = decimal.Round(quantity, 8);
                price = decimal.Round(price, 8);

                // We need a precise string represenation of the quantity, without thousand separators and the correct number of decimal figures (as specified in the US culture, i.e. dot between integer and decimal parts).
                string formattedQuantity = string.Format(CultureInfo.InvariantCulture, "{0:0.########}", quantity);

                // We need a precise string representation of the price, with the correct number of decimal figures (as specified in the US culture, i.e. dot between integer and decimal parts).
                string formattedPrice = string.Format(CultureInfo.InvariantCulture, "{0:0.########}", price);

                // Rounded decimals are passed for the comparison and formatted strings for typing;
                // "0.########" drops trailing zeros, so 1.50 is typed as 1.5.
                return await PlaceInternal(quantity, formattedQuantity, price, formattedPrice, buySell, entryNumber, 1);
            }
            finally
            {
                _singleThreadSemaphore.Release();
            }
        }

        /// <summary>
        /// Runs logging on the thread pool so the UI thread is not held; lines from back-to-back
        /// calls may be written in any order.
        /// </summary>
        private void LogInfoAsync(string msg)
        {
            Task.Run(() => _logger?.Info(msg));
        }

        /// <summary>
        /// Fills the form, checks the confirmation dialog, confirms, then reads the feedback; any
        /// exception becomes the trade message, and some failures recurse with attemptNumber raised
        /// by one.
        /// </summary>
        private async Task<bool> PlaceInternal(decimal quantity, string formattedQuantity, decimal price, string formattedPrice, string buySell, int entryNumber, int attemptNumber)
        {
            bool ret = false;

            LogInfoAsync("Placing " + buySell + " order with quantity " + formattedQuantity + " at price " + formattedPrice + ". Attempt number " + attemptNumber.ToString());
            
            // Pay heed that the test syntax here is crucial (e.g. weird spaces).  A minor change may break the ability to submit orders to AltCoinTrader
            string tradeMessage;
            try
            {
                // An old feedback message is dismissed first so it cannot be taken as this order's
                // result.
                tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                if (tradeMessage != "null")   // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                    await _webView2.ExecuteScriptAsync(_closeTradeMessage);

                // The formatted numbers are inserted as bare JavaScript number literals, which is
                // why they must use a dot and no thousand separators.
                var stringToEvaluate = "document.querySelectorAll(\"input[name='amount_coins']\")[" + entryNumber.ToString() + "].value=" + formattedQuantity;
                await _webView2.ExecuteScriptAsync(stringToEvaluate);

                stringToEvaluate = "document.querySelectorAll(\"input[name='coin_price']\")[" + entryNumber.ToString() + "].value=" + formattedPrice;
                await _webView2.ExecuteScriptAsync(stringToEvaluate);

                // buySell picks the button id, so the buy side clicks order_buy and the sell side
                // clicks order_sell.
                stringToEvaluate = "document.getElementById('order_" + buySell + "').click();";
                await _webView2.ExecuteScriptAsync(stringToEvaluate);

                // Reads the first bold label in the shown confirmation dialog, which this code
                // compares with the quantity; the second label is compared with the price.
                string checkQuantity = "document.querySelectorAll(\"div[class='swal2-container swal2-center swal2-shown']\")[0].querySelectorAll(\"div[class='col px-2 px-sm-3 col-form-label font-weight-bold text-right']\")[0].innerText";
                string quantityStr = null;
                // Polls up to 75 times 100 ms, about 7.5 seconds, for the dialog to appear and
                // give a value.
                for (int i = 0; i < 75; i++)
                {
                    quantityStr = await _webView2.ExecuteScriptAsync(checkQuantity);
                    if ((quantityStr != null) && (quantityStr != "null"))
                        break;
                    await Task.Delay(100);
                }

                if (quantityStr == null)
                    throw new Exception("AltCoinTrader could not confirm trade quantity on order confirmation even after waiting. quantityStr == null. Order not placed.");

                // ExecuteScriptAsync returns JSON, so the text arrives wrapped in quotes, which
                // are stripped before parsing.
                quantityStr = quantityStr.Replace("\"", "");
                decimal tmpDecimal;
                // NumberStyles.Number with the invariant culture accepts a thousands comma, so
                // "1,000.5" parses as 1000.5.
                if (!decimal.TryParse(quantityStr, NumberStyles.Number, CultureInfo.InvariantCulture, out tmpDecimal))
                    throw new Exception("AltCoinTrader could not confirm trade quantity on order confirmation: unable to parse decimal from " + quantityStr + ". Order not placed.");
                // Decimal equality ignores scale, so a dialog showing "1.50" matches 1.5; a real
                // difference aborts before confirming.
                if (tmpDecimal != quantity)
                    throw new Exception("AltCoinTrader quantity mismatch on order confirmation: expecting " + quantity.ToString() + " but seeing " + tmpDecimal.ToString() + ". Order not placed.");

                // Read once with no polling, since the dialog is already present after the
                // quantity check.
                string checkPrice = "document.querySelectorAll(\"div[class='swal2-container swal2-center swal2-shown']\")[0].querySelectorAll(\"div[class='col px-2 px-sm-3 col-form-label font-weight-bold text-right']\")[1].innerText";
                string priceStr = await _webView2.ExecuteScriptAsync(checkPrice);
                if (priceStr == null)
                    throw new Exception("AltCoinTrader could not confirm trade price on order confirmation: priceStry == null. Order not placed.");

                priceStr = priceStr.Replace("\"", "");
                if (!decimal.TryParse(priceStr, NumberStyles.Number, CultureInfo.InvariantCulture, out tmpDecimal))
                    throw new Exception("AltCoinTrader could not confirm trade price on order confirmation: unable to parse decimal from " + priceStr + ". Order not placed.");
                if (tmpDecimal != price)
                    throw new Exception("AltCoinTrader price mismatch on order confirmation expecting " + price.ToString() + " but seeing " + tmpDecimal.ToString() + ". Order not placed.");

                // Clicking confirm is the step that submits the order; the checks above must pass
                // first.
                string confirmOrder = "document.querySelectorAll(\"div[class='swal2-container swal2-center swal2-shown']\")[0].querySelectorAll(\"button[class='swal2-confirm swal2-styled']\")[0].click();";
                await _webView2.ExecuteScriptAsync(confirmOrder);

                tradeMessage = null;
                // Polls up to 150 times 50 ms, about 7.5 seconds, for the feedback message.
                for (int i = 0; i < 150; i++)
                {
                    tradeMessage = await _webView2.ExecuteScriptAsync(_checkTradeMessage);
                    if (tradeMessage != "null")
                        break;
                    await Task.Delay(50);
                }
                if (tradeMessage == null)
                    throw new Exception("Could not read the trade (feedback) message on the newly placed order even after waiting: tradeMessage == null. The order may have been placed.");
                else
                {
                    if (tradeMessage == "null")   // Note that returned object is string, so comparing to "null" even if a null.  Yuch!!
                        throw new Exception("Could only read the trade (feedback) message as 'null' on the newly placed order even after waiting. The order may have been placed.");
                }
            }
            catch (Exception ex)
            {
                // Exception text flows into the same checks as page text; messages naming the
                // exchange count as retryable, while the two post-confirm failures, which say the
                // order may have been placed, contain none of the retry words.
                tradeMessage = ex.Message;
            }

            LogInfoAsync("Trade message: " + tradeMessage);

            // The message is dismissed after every attempt so the next attempt or operation starts
            // clean.
            await _webView2.ExecuteScriptAsync(_closeTradeMessage);

            // Only this exact phrase counts as success; anything else returns false.
            if (tradeMessage.Contains("Success, Order Placed"))
            {
                ret = true;
            }
            else
            {
                // Retries when under the limit and the text holds "Invalid", "Error" or the
                // exchange name; a retry runs the whole fill, check and confirm sequence again.
                if ((attemptNumber < _maxOrderPlacementAttempts) && ((tradeMessage.Contains("Invalid") || tradeMessage.Contains("AltCoinTrader") || tradeMessage.Contains("Error"))))
                {
                    LogInfoAsync("Order placement attempt number " + attemptNumber.ToString() + " was not succesful - trying again.");
                    return await PlaceInternal(quantity, formattedQuantity, price, formattedPrice, buySell, entryNumber, ++attemptNumber);
                }

                // On the last attempt only a warning is added; the result is false either way.
                if (attemptNumber >= _maxOrderPlacementAttempts)
                {
                    if ((tradeMessage.Contains("Invalid") || tradeMessage.Contains("AltCoinTrader") || tradeMessage.Contains("Error")))
                    {
                        _logger?.Warn("Reached maximum number of attempts to place an order on AltCoinTrader. Not going to try again.");
                        ret = false;
                    }
                }

                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Asks the running main window to activate its orders area, then docks this form as a
        /// document tab in its main dock panel.
        /// </summary>
        private void Show()
        {
            frmSandwich.RunningInstance.ActivateBalancesOrPositionsOrOrdersPanel();
            Show(frmSandwich.RunningInstance.GetMainDockPanel(), WeifenLuo.WinFormsUI.Docking.DockState.Document);
        }

        /// <summary>
        /// Waits for the page load by taking _navigationSemaphore before starting it and taking it
        /// again afterwards, which succeeds once the NavigationCompleted handler releases it or
        /// after 10 seconds.
        /// </summary>
        private async Task NavigateTo(Uri uri, bool forceRefresh = false)
        {
            // Already on the page and no refresh requested: nothing to load and nothing to wait
            // for.
            if (!forceRefresh && _webView2.Source == uri)
                return;

            // If the slot is not free within 2 seconds, it is released here and then waited for
            // with no timeout.
            if (!await _navigationSemaphore.WaitAsync(2000))
            {
                _logger?.Warn("Could not get hold of the navigation Semaphore in " + nameof(frmAltCoinTraderCoinPage) + ". Could be a case of previous navigation never finishing. Retrying... Revisit if deadlocked.");
                _navigationSemaphore.Release();
                await _navigationSemaphore.WaitAsync();
            }

            // Reload is used only for a forced refresh of a market data page already showing uri;
            // otherwise setting Source starts the load.
            if (IsMarketDataProvider && forceRefresh && _webView2.Source == uri)
                _webView2.Reload();
            else
                _webView2.Source = uri;

            // The result of this wait is not checked, so after a 10 second timeout the method
            // returns as if loaded.
            await _navigationSemaphore.WaitAsync(10000);  // We will wait navigation completed, up to 10 seconds.  99% chance that navigation would have completed much sooner (as the _webView2_NavigationCompleted even would have been triggered and _navigationSemaphore.Release() called.
            // Puts the count back to one in both cases: released by the handler then taken here,
            // or taken before and timed out.
            _navigationSemaphore.Release();
        }

        /// <summary>
        /// Fires for every load, including those started by page clicks such as login, not only for
        /// NavigateTo.
        /// </summary>
        private void _webView2_NavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            try
            {
                // Releases only at count zero; SemaphoreSlim(1) has no maximum, so an unchecked
                // release after a page-driven load would raise the count to two and let a later
                // wait pass early.
                if (_navigationSemaphore != null && _navigationSemaphore.CurrentCount == 0)
                    _navigationSemaphore.Release();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, nameof(_webView2_NavigationCompleted));
            }
        }

        /// <summary>
        /// Returns the whole DOM as HTML text, read from the live page rather than the original
        /// download.
        /// </summary>
        private async Task<string> GetHtml()
        {
            string html = await _webView2.ExecuteScriptAsync(
                "document.documentElement.outerHTML;");
                // ExecuteScriptAsync returns a JSON string: Regex.Unescape turns escapes such as
                // \" and \n back into characters, then the first and last characters, the wrapping
                // quotes, are removed.
                string decodedHTML = System.Text.RegularExpressions.Regex.Unescape(html).Remove(0, 1);
                decodedHTML = decodedHTML.Remove(decodedHTML.Length - 1, 1);

            return decodedHTML;
        }

        /// <summary>
        /// Any page whose HTML contains "loginform" counts as signed out; every other page counts
        /// as signed in.
        /// </summary>
        private async Task<bool> SignedIn()
        {
            string html = await GetHtml();
            if (html.Contains("loginform"))
                return false;
            return true;
        }

        /// <summary>
        /// Fills the user name and password fields and clicks the login button; it does not wait
        /// for or check the result.
        /// </summary>
        private async Task SignIn()
        {
            // JsonSerializer turns the value into a quoted JavaScript string literal, so quotes or
            // backslashes in it do not break the script.
            string script = "document.getElementById('user_name').value = " + JsonSerializer.Serialize(_key.Id ?? string.Empty);
            await _webView2.ExecuteScriptAsync(script);

            script = "document.getElementById('user_password').value = " + JsonSerializer.Serialize(_key.Secret ?? string.Empty);
            await _webView2.ExecuteScriptAsync(script);

            script = "document.getElementsByName('login')[0].click();";
            await _webView2.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Handles the Get Html button; async void, so errors are caught and logged here rather
        /// than lost.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Same UI-thread marshalling as the public methods, though a click handler
                // normally already runs on the UI thread.
                if (_webView2.InvokeRequired)
                {
                    var result = _webView2.BeginInvoke(new Func<Task>(() => SaveHtml()));
                    result.AsyncWaitHandle.WaitOne();
                    await (Task)_webView2.EndInvoke(result);
                }
                else
                    await SaveHtml();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, nameof(button1_Click));
            }
        }

        /// <summary>
        /// Writes the current page HTML to a file named after Currency in a temp folder,
        /// overwriting any earlier save for that coin.
        /// </summary>
        private async Task SaveHtml()
        {
            try
            {
                string html = await GetHtml();
                File.WriteAllText("c:\\temp\\act_" + Currency + ".html", html);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, nameof(SaveHtml));
            }
        }

        /// <summary>
        /// Hides the inherited Dispose: disposes the form, then unhooks the navigation handler and
        /// disposes the browser control.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            if (_webView2 != null)
                _webView2.NavigationCompleted -= _webView2_NavigationCompleted;
            _webView2?.Dispose();
        }
    }
}
