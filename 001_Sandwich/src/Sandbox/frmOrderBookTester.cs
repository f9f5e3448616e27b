/*
 * Loads recorded order-book messages from JSON text files, lets the user pick an exchange,
 * instrument and instrument kind, then replays the matching messages through four order-book
 * implementations at once and compares their final books. Loading the form fills _data and the
 * three combo boxes. Start calls CreateTests, which filters _data, appends one OrderbookTest per
 * implementation to _tests and binds _tests to the grid, and then RunTests starts a background
 * task per test. Each task updates progress properties that reach the grid through
 * SyncBindingSource, and a task that finds every test complete runs CheckOrderbookIntegrity. Reset
 * empties _tests and unbinds the grid.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.Sandbox
{
    public partial class frmOrderBookTester : Form
    {
        private ILogger _logger { get; set; } = ServiceProviders.WinFormsServiceProvider.Logger;

        /// <summary>
        /// Binding source that runs list-change notices on the synchronization context captured
        /// when it was built, so notices raised by background replay tasks are handled on the UI
        /// thread. It must therefore be constructed on the UI thread, as
        /// SetDataGridViewBindingSource does.
        /// </summary>
        public class SyncBindingSource : BindingSource
        {
            SynchronizationContext syncContext;
            public SyncBindingSource()
            {
                syncContext = SynchronizationContext.Current;
            }
            protected override void OnListChanged(ListChangedEventArgs e)
            {
                if (syncContext != null)
                {
                    // Send is synchronous, so the replay task that raised the change waits until
                    // the UI thread has handled it.
                    syncContext.Send(_ => base.OnListChanged(e), null);
                }
                else
                {
                    // With no captured context the notice is raised on the calling thread.
                    base.OnListChanged(e);
                }
            }
        }

        /// <summary>
        /// One replay of the filtered messages through one order book; one row in the grid.
        /// Properties marked Browsable(false) get no grid column.
        /// </summary>
        private class OrderbookTest : INotifyPropertyChanged
        {
            [Browsable(false)]
            public OrderBookBase OrderBook { get; set; }
            [Browsable(false)]
            public List<PersistedOrderBookData> Data { get; set; }
            public string Name { get; set; }
            public string Exchange { get; set; }
            public string SymbolSW { get; set; }

            private DateTime _startTimeUTC;
            public DateTime StartTimeUTC
            {
                get { return _startTimeUTC; }
                set { _startTimeUTC = value; RaisePropertyChanged(nameof(StartTimeUTC)); }
            }
            private DateTime? _endTimeUTC;
            public DateTime? EndTimeUTC
            {
                get { return _endTimeUTC; }
                set { _endTimeUTC = value; RaisePropertyChanged(nameof(EndTimeUTC)); RaisePropertyChanged(nameof(TotalRuntime)); }
            }

            private decimal _messagesToProcess { get; set; }
            public decimal MessagesToProcess
            {
                get { return _messagesToProcess; }
                set { _messagesToProcess = value; RaisePropertyChanged(nameof(MessagesToProcess)); }
            }

            private decimal _messagesProcessed;
            public decimal MessagesProcessed
            {
                get { return _messagesProcessed; }
                set
                {
                    _messagesProcessed = value;

                    // Notices go out only when the count is a multiple of 500, so the grid sees 0,
                    // 500, 1000 and so on; after 1234 messages it still shows the figures for
                    // 1000.
                    if (value % 500 == 0)
                    {
                        RaisePropertyChanged(nameof(MessagesProcessed));
                        RaisePropertyChanged(nameof(PercentageComplete));
                        RaisePropertyChanged(nameof(TotalRuntime));
                    }
                }
            }
            [Browsable(false)]
            public bool IsComplete
            {
                get
                {
                    // Both counts start at zero, so a test that has not started yet also counts as
                    // complete.
                    return MessagesToProcess == MessagesProcessed;
                }
            }
            public string PercentageComplete
            {
                get
                {
                    // For example 250 processed of 1000 gives 0.25, shown as 25.00 % in the
                    // current culture's percent format; with nothing to process it shows zero.
                    return string.Format("{0:P2}", MessagesToProcess > 0 ? MessagesProcessed / MessagesToProcess : 0);
                }
            }
            private TimeSpan _timeElapsed
            {
                get
                {
                    // Measures up to now while running and up to EndTimeUTC once it is set.
                    return (EndTimeUTC.HasValue == false ? DateTime.UtcNow : EndTimeUTC.Value) - StartTimeUTC;
                }
            }
            public string TotalRuntime
            {
                get
                {
                    // Only the minutes, seconds and milliseconds parts are shown, so a run of 1 h
                    // 2 min 3 s reads "2 mins 3 secs 0 ms".
                    return string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                         "{0} mins {1} secs {2} ms",
                                         _timeElapsed.Minutes, _timeElapsed.Seconds, _timeElapsed.Milliseconds);
                }
            }
            private string _finalState;
            public string FinalState
            {
                get { return _finalState; }
                set { _finalState = value; RaisePropertyChanged(nameof(FinalState)); }
            }
            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            [Browsable(false)]
            public OrderBookSnapshot OrderBookSnapshot { get; set; } = new OrderBookSnapshot();
        }

        private string _selectedExchange
        {
            // The combo's DataSource is a list of strings, so SelectedValue is the selected
            // string, or null when nothing is selected.
            get { return (string)cmbExchange.SelectedValue; }
        }

        private string _selectedSWInstrument
        {
            get { return (string)cmbInstrument.SelectedValue; }
        }

        private string _selectedExchangeInstrumentKind
        {
            get { return (string)cmbEIK.SelectedValue; }
        }

        /// <summary>
        /// Every message from every loaded file, in file order then message order; LoadData appends
        /// to it and nothing removes entries.
        /// </summary>
        private List<PersistedOrderBookData> _data = new();

        private List<OrderbookTest> _tests = new();

        public frmOrderBookTester()
        {
            InitializeComponent();
        }

        /// <summary>
        /// An async void handler, so exceptions are caught and logged here; a failure of the logger
        /// itself is swallowed.
        /// </summary>
        private async void frmOrderBookTester_Load(object sender, EventArgs e)
        {
            try
            {
                await LoadData();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "frmOrderBookTester_Load");
                }
                catch (Exception) { }
            }
        }

        private async void btnStart_Click(object sender, EventArgs e)
        {
            try
            {
                // CreateTests appends, so pressing Start again without Reset adds four more tests,
                // and RunTests replays every entry in _tests.
                await CreateTests();

                // Returns as soon as the tasks are queued, not when the replays finish.
                await RunTests();
            }
            catch (Exception ex)
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, "btnStart_Click");
                }
                catch (Exception) { }
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Running replay tasks keep their own test references and go on updating them after
            // this.
            this._tests.Clear();

            dgvResults.DataSource = null;
        }

        private async Task LoadData()
        {
            try
            {
                // Each *.txt file in the OrderBookData folder under the settings folder must hold
                // a JSON array of PersistedOrderBookData.
                DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(FilePathService.GetSettingsFolder(), "OrderBookData"));

                FileInfo[] files = directoryInfo.GetFiles("*.txt");

                foreach (FileInfo file in files)
                {
                    string fileContents = await File.ReadAllTextAsync(file.FullName);

                    var sDeserializedData = JsonConvert.DeserializeObject<List<PersistedOrderBookData>>(fileContents);

                    // A file whose JSON is the literal null is skipped; a file that fails to parse
                    // aborts the rest of the loading and is logged.
                    if (sDeserializedData != null)
                    {
                        _data.AddRange(sDeserializedData);
                    }
                }

                checkBoxLoaded.Checked = true;

                // Distinct values feed each combo independently, so a selected combination need
                // not exist in the data.
                cmbExchange.DataSource = _data.Select(d => d.ExchangeName.ToString()).Distinct().ToList();

                cmbInstrument.DataSource = _data.Select(d => d.SymbolSW).Distinct().ToList();

                cmbEIK.DataSource = _data.Select(d => d.ExchangeInstrumentKind.ToString()).Distinct().ToList();
            }
            catch (Exception ex) { await _logger.Error(ex, nameof(LoadData)); }
        }

        private async Task CreateTests()
        {
            try
            {
                // An unparsable or empty selection falls back to KrakenFutures, and the instrument
                // kind falls back to None below; the site is always Live.
                ExchangeName exchange = Enum.TryParse(_selectedExchange, out ExchangeName eSelected) ? eSelected : ExchangeName.KrakenFutures;

                ExchangeSite site = ExchangeSite.Live;

                ExchangeInstrumentKind exchangeInstrumentKind = Enum.TryParse(_selectedExchangeInstrumentKind, out ExchangeInstrumentKind eIKSelected) ? eIKSelected : ExchangeInstrumentKind.None;

                // Where keeps message order, so the replay sees matching messages in the order
                // they were loaded.
                var filteredData = _data.Where(d => d.ExchangeName == exchange
                                            && d.SymbolSW == _selectedSWInstrument
                                            && d.ExchangeInstrumentKind == exchangeInstrumentKind).ToList();

                var uniqueSymbolsFromData = filteredData.Select(d => d.SymbolExchange).ToList();

                // The first matching message's exchange symbol names every book; it is null if
                // nothing matched.
                string symbol = uniqueSymbolsFromData.FirstOrDefault();

                // The first snapshot message sizes the fixed-depth books: 20 bids and 25 offers
                // give a depth of 25.
                var snapshotData = filteredData.Where(d => d.Action == "Snapshot").FirstOrDefault();

                if (snapshotData == null)
                {
                    await _logger.Error($"No orderbook snapshot found for {symbol}. Cannot create tests.", nameof(CreateTests));

                    return;
                }

                int depth = Math.Max(snapshotData.Bids.Count, snapshotData.Offers.Count);


                // All four books get the same identity and settings; only the array and fixed-size
                // books take the depth. Each is given its own refresh callback, which only logs.
                var arrayOrderbook = new ArrayOrderBook(bobId: 7, exchange, site, symbol, exchangeInstrumentKind, _selectedSWInstrument,
                    depth, currencyType: CurrencyType.UserCurrency, allowDeleteThatIsNotInOrderBook: false, RefreshArrayOrderBook, ServiceProviders.WinFormsServiceProvider.Logger);

                var listOrderbook = new ListOrderBook(bobId: 7, exchange, site, symbol, exchangeInstrumentKind, _selectedSWInstrument,
                    currencyType: CurrencyType.UserCurrency, allowDeleteThatIsNotInOrderBook: false, RefreshListOrderBook, ServiceProviders.WinFormsServiceProvider.Logger);

                var dllistOrderbook = new DoublyLinkedListDictionaryOrderBook(bobId: 7, exchange, site, symbol, exchangeInstrumentKind, _selectedSWInstrument,
                    currencyType: CurrencyType.UserCurrency, allowDeleteThatIsNotInOrderBook: false, RefreshDoublyLinkedListDictionaryOrderBookOrderBook, ServiceProviders.WinFormsServiceProvider.Logger);

                var fixedSizeDLLOrderbook = new FixedSizedDoublyLinkedListDictionaryOrderBook(bobId: 7, exchange, site, symbol, exchangeInstrumentKind, _selectedSWInstrument,
                                depth, currencyType: CurrencyType.UserCurrency, allowDeleteThatIsNotInOrderBook: false, RefreshFixedSizedDoublyLinkedListDictionaryOrderBook, ServiceProviders.WinFormsServiceProvider.Logger);

                // All four tests share one filteredData list; RunTests copies it per test before
                // replaying.
                _tests.Add(new OrderbookTest() { OrderBook = arrayOrderbook, Data = filteredData, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = arrayOrderbook.GetType().Name });

                _tests.Add(new OrderbookTest() { OrderBook = listOrderbook, Data = filteredData, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = listOrderbook.GetType().Name });

                _tests.Add(new OrderbookTest() { OrderBook = dllistOrderbook, Data = filteredData, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = dllistOrderbook.GetType().Name });

                _tests.Add(new OrderbookTest() { OrderBook = fixedSizeDLLOrderbook, Data = filteredData, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = fixedSizeDLLOrderbook.GetType().Name });

                SetDataGridViewBindingSource();
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(CreateTests));
            }
        }

        private async Task RunTests()
        {
            foreach (var test in _tests)
            {
                // Fire-and-forget task per test, so the four replays run concurrently on the
                // thread pool and their exceptions are only logged.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        // A JSON round trip gives each test its own message objects, so no two
                        // tests hold the same entries.
                        var deepCopy = JsonConvert.DeserializeObject<List<PersistedOrderBookData>>(JsonConvert.SerializeObject(test.Data));

                        // A replay must start from a snapshot; an empty list also fails this
                        // check.
                        if (deepCopy?.FirstOrDefault()?.Action != "Snapshot")
                        {
                            await _logger.Error($"First orderbook message is not a snapshot for {test.SymbolSW}. Can't run test.", nameof(RunTests));

                            return;
                        }

                        test.MessagesProcessed = 0;

                        test.MessagesToProcess = deepCopy.Count;

                        test.StartTimeUTC = DateTime.UtcNow;

                        foreach (PersistedOrderBookData msg in deepCopy)
                        {
                            // A message with an action not listed here is skipped but still
                            // counted and followed by a snapshot.
                            switch (msg.Action)
                            {
                                case "Snapshot":
                                    await test.OrderBook.BootstrapOrderBookFromFullSnapShot(msg.Bids, msg.Offers, msg.DateTimeUTC);
                                    break;
                                case "InsertBid":
                                    await test.OrderBook.InsertBid(msg.Entry, msg.DateTimeUTC);
                                    break;
                                case "InsertOffer":
                                    await test.OrderBook.InsertOffer(msg.Entry, msg.DateTimeUTC);
                                    break;
                                case "InsertOrUpdateBid":
                                    await test.OrderBook.InsertOrUpdateBid(msg.Entry, msg.DateTimeUTC);
                                    break;
                                case "InsertOrUpdateOffer":
                                    await test.OrderBook.InsertOrUpdateOffer(msg.Entry, msg.DateTimeUTC);
                                    break;
                                case "DeleteBid":
                                    await test.OrderBook.DeleteBid(msg.Entry, msg.DateTimeUTC);
                                    break;
                                case "DeleteOffer":
                                    await test.OrderBook.DeleteOffer(msg.Entry, msg.DateTimeUTC);
                                    break;
                            }

                            // Taken after every message; the one taken after the last message is
                            // the final book the integrity check compares.
                            test.OrderBookSnapshot = await test.OrderBook.GetOrderBookSnapshot();

                            test.MessagesProcessed++;
                        }

                        test.EndTimeUTC = DateTime.UtcNow;

                        // Every test in _tests is checked, including ones not yet started, and
                        // more than one task may find all complete and run the check.
                        if (_tests.All(t => t.IsComplete)) //Perform integrity check
                        {
                            await CheckOrderbookIntegrity();
                        }
                    }
                    catch (Exception ex) { try { await _logger.Error(ex, nameof(RunTests)); } catch (Exception) { } }
                });
            }
        }

        private async Task CheckOrderbookIntegrity()
        {
            try
            {
                // Snapshots start non-null, so this only fails if a replay stored null.
                if(_tests.All(t => t.OrderBookSnapshot != null) == false)
                {
                    await _logger.Error("Orderbook snapshots not populated in their final state. Cannot perform integrity check.", nameof(CheckOrderbookIntegrity));

                    return;
                }

                // Only the top 100 levels per side are compared; SequenceEqual uses the level
                // type's own equality, in order.
                var allBids = _tests.Select(t => t.OrderBookSnapshot.Bids.Take(100).ToList()).ToList();

                var allOffers = _tests.Select(t => t.OrderBookSnapshot.Offers.Take(100).ToList()).ToList();

                // The first test added, the array book, is the reference and never gets a
                // FinalState of its own.
                for (int i = 1; i < allBids.Count; i++) //Starting at 1 to only compare with the first test.
                {
                    var bidsEqual = allBids[0].SequenceEqual(allBids[i]);
                    var offersEqual = allOffers[0].SequenceEqual(allOffers[i]);
                    
                    // Marked Correct only when both sides match.
                    if (bidsEqual && offersEqual)
                    {
                        _tests[i].FinalState = "Correct";
                    }
                    
                    // A mismatch on either side marks the test Incorrect and logs which side
                    // differed.
                    if (!bidsEqual)
                    {
                        _tests[i].FinalState = "Incorrect";
                        await _logger.Error($"{_tests[i].Name} bids are not correct in their final state.", nameof(CheckOrderbookIntegrity));
                    }
                    if (!offersEqual)
                    {
                        _tests[i].FinalState = "Incorrect";
                        await _logger.Error($"{_tests[i].Name} offers are not correct in their final state.", nameof(CheckOrderbookIntegrity));
                    }
                }
            }
            catch (Exception ex) { await _logger.Error(ex, nameof(CheckOrderbookIntegrity)); }
        }

        /// <summary>
        /// Builds a new binding source on each call; it must run on the UI thread so
        /// SyncBindingSource captures the UI context.
        /// </summary>
        private void SetDataGridViewBindingSource()
        {
            SyncBindingSource bindingSource = new();

            // BindingList wraps _tests itself rather than a copy, and raises item-changed notices
            // when an OrderbookTest raises PropertyChanged.
            var coinPairList = new BindingList<OrderbookTest>(_tests);

            bindingSource.DataSource = coinPairList;

            dgvResults.DataSource = bindingSource;

            foreach (DataGridViewColumn column in dgvResults.Columns)
            {
                // Sizes every generated column to fit its header and cell contents.
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
        }


        /// <summary>
        /// Refresh callbacks for the books; the tester replays recorded data and has no way to
        /// refresh, so a call is only logged as an error.
        /// </summary>
        private async Task RefreshArrayOrderBook(UniqueExchangeSymbol ues)
        {
            await _logger.Error("ArrayOrderbook refresh method called in order book tester.", nameof(RefreshArrayOrderBook));
        }
        private async Task RefreshListOrderBook(UniqueExchangeSymbol ues)
        {
            await _logger.Error("ListOrderbook refresh method called in order book tester.", nameof(RefreshListOrderBook));
        }
        private async Task RefreshDoublyLinkedListDictionaryOrderBookOrderBook(UniqueExchangeSymbol ues)
        {
            await _logger.Error("DoublyLinkedListDictionaryOrderBook refresh method called in order book tester.", nameof(RefreshDoublyLinkedListDictionaryOrderBookOrderBook));
        }
        private async Task RefreshFixedSizedDoublyLinkedListDictionaryOrderBook(UniqueExchangeSymbol ues)
        {
            await _logger.Error("FixedSizedDoublyLinkedListDictionaryOrderBook refresh method called in order book tester.", nameof(RefreshFixedSizedDoublyLinkedListDictionaryOrderBook));
        }
        private async Task RefreshLoggingOrderBook(UniqueExchangeSymbol ues)
        {
            await _logger.Error("LoggingOrderBook refresh method called in order book tester.", nameof(RefreshLoggingOrderBook));
        }
    }
}
