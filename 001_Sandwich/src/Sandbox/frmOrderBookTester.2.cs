/*
 * Replays saved order book messages through four order book classes side by side, times each one,
 * and compares their final top levels. On form load, LoadData fills _data and the three combo
 * boxes. Start runs CreateTests, which builds one OrderbookTest per book over the same filtered
 * message list and binds them to the grid, then RunTests, which replays each test on its own
 * thread-pool task. A task that finishes when every test is complete runs CheckOrderbookIntegrity,
 * which compares each book's top 100 bids and offers with the first test's and sets FinalState.
 * Grid updates go through SyncBindingSource, which moves list-change notifications onto the
 * context captured when it was created.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Settings;
using MITEVEX.WebService.Models;
using System.ComponentModel;

namespace Sandwich.Sandbox
{
	public partial class frmOrderBookTester : Form
	{
		Logger _logger { get; set; } = Loggers.Instance.LoggerAsync;
		/// <summary>
		/// Holds the records of every file read by LoadData, in read order; CreateTests only
		/// filters it, and nothing here clears it.
		/// </summary>
		private List<PersistedOrderBookData> _data = new List<PersistedOrderBookData>();
		/// <summary>
		/// Each Start click appends four tests without removing earlier ones, so RunTests replays
		/// every test added since the last Reset.
		/// </summary>
		private List<OrderbookTest> _tests = new List<OrderbookTest>();

		/// <summary>
		/// The combo boxes are bound to string lists, so SelectedValue casts to string, or gives
		/// null when nothing is selected.
		/// </summary>
		private string _selectedExchange => (string)cmbExchange.SelectedValue;
		private string _selectedSWInstrument => (string)cmbInstrument.SelectedValue;
		private string _selectedExchangeInstrumentKind => (string)cmbEIK.SelectedValue;

		public frmOrderBookTester()
		{
			InitializeComponent();
		}

		private async void frmOrderBookTester_Load(object sender, EventArgs e)
		{
			try
			{
				// LoadData logs its own exceptions, so this catch only sees failures outside its
				// try block.
				await LoadData();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmOrderBookTester_Load));
			}
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			CreateTests();
			RunTests();
		}

		/// <summary>
		/// Unbinding the grid lets the next CreateTests bind a fresh BindingList over the emptied
		/// list.
		/// </summary>
		private void btnReset_Click(object sender, EventArgs e)
		{
			_tests.Clear();
			dgvResults.DataSource = null;
		}

		private async Task LoadData()
		{
			try
			{
				// Each .txt file in the OrderBookData folder under the settings folder must hold a
				// JSON array of PersistedOrderBookData; a file that deserializes to null is
				// skipped.
				var di = new DirectoryInfo(Path.Combine(EngineStatics.SettingsFolder, "OrderBookData"));

				var files = di.GetFiles("*.txt");
				foreach (var f in files)
				{
					// Records are appended in file enumeration order, and the replay in RunTests
					// follows this order.
					var listInfo = JsonConvert.DeserializeObject<List<PersistedOrderBookData>>(await File.ReadAllTextAsync(f.FullName));
					if (listInfo != null)
					{
						_data.AddRange(listInfo);
					}
				}

				// Reached only when every file loaded; an exception jumps to the catch, leaving
				// the box unchecked, the combos unbound and _data with whatever was added before
				// the failure.
				checkBoxLoaded.Checked = true;
				cmbExchange.DataSource = _data.Select(d => d.ExchangeName.ToString()).Distinct().ToList();
				cmbInstrument.DataSource = _data.Select(d => d.SymbolSW).Distinct().ToList();
				cmbEIK.DataSource = _data.Select(d => d.ExchangeInstrumentKind.ToString()).Distinct().ToList();
			}
			catch (Exception ex)
			{
				_logger.Error(ex, nameof(LoadData));
			}
		}

		private void CreateTests()
		{
			try
			{
				// An exchange or kind that fails to parse falls back to Bitfinex or Undefined, so
				// the filter below may then match nothing.
				var exchange = Enum.TryParse<ExchangeName>(_selectedExchange, out var exchangeName) ? exchangeName : ExchangeName.Bitfinex;
				var esite = ExchangeSite.Local;
				var exchangeInstrumentKind = Enum.TryParse<ExchangeInstrumentKind>(_selectedExchangeInstrumentKind, out var kind) ? kind : ExchangeInstrumentKind.Undefined;

				// This one list instance is shared by all four tests; RunTests gives each task its
				// own copy before replaying.
				var dataForTest = _data.Where(d => d.ExchangeName == exchange && d.SymbolSW == _selectedSWInstrument && d.ExchangeInstrumentKind == exchangeInstrumentKind).ToList();
				// Null when no record matched.
				var esymbol = dataForTest.Select(d => d.SymbolExchange).ToList().FirstOrDefault();

				// Any Snapshot record anywhere in the data passes this check; RunTests separately
				// requires the first record to be one.
				var snapshot = dataForTest.Where(d => d.Action == nameof(SWOrderBookAction.Snapshot)).FirstOrDefault();
				if (snapshot == null)
				{
					_logger.Error($"No orderbook snapshot found for {esymbol}. Cannot create tests.", nameof(CreateTests));
					return;
				}

				// Sizes the array and fixed-size books to the larger side of the snapshot, e.g.
				// 250 bids and 300 offers gives 300.
				var initialCapacity = Math.Max(snapshot.Bids.Count, snapshot.Offers.Count);

				// The refresh callbacks passed to each book only log an error.
				var arrayOrderbook = new ArrayOrderBook(7, exchange, esite, esymbol, exchangeInstrumentKind, _selectedSWInstrument, initialCapacity, CurrencyType.Base, false, RefreshArrayOrderBook);
				var listOrderbook = new ListOrderBook(7, exchange, esite, esymbol, exchangeInstrumentKind, _selectedSWInstrument, CurrencyType.Base, false, RefreshListOrderBook);
				var doublyLinkedListDictionaryOrderbookOrderBook = new DoublyLinkedListDictionaryOrderBook(7, exchange, esite, esymbol, exchangeInstrumentKind, _selectedSWInstrument, CurrencyType.Base, false, RefreshDoublyLinkedListDictionaryOrderBookOrderBook);
				var fixedSizedDoublyLinkedListDictionaryOrderBook = new FixedSizedDoublyLinkedListDictionaryOrderBook(7, exchange, esite, esymbol, exchangeInstrumentKind, _selectedSWInstrument, initialCapacity, CurrencyType.Base, false, RefreshFixedSizedDoublyLinkedListDictionaryOrderBook);

				// The runtime type name is what the grid's Name column shows.
				_tests.Add(new OrderbookTest { OrderBook = arrayOrderbook, Data = dataForTest, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = arrayOrderbook.GetType().Name });
				_tests.Add(new OrderbookTest { OrderBook = listOrderbook, Data = dataForTest, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = listOrderbook.GetType().Name });
				_tests.Add(new OrderbookTest { OrderBook = doublyLinkedListDictionaryOrderbookOrderBook, Data = dataForTest, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = doublyLinkedListDictionaryOrderbookOrderBook.GetType().Name });
				_tests.Add(new OrderbookTest { OrderBook = fixedSizedDoublyLinkedListDictionaryOrderBook, Data = dataForTest, Exchange = _selectedExchange, SymbolSW = _selectedSWInstrument, Name = fixedSizedDoublyLinkedListDictionaryOrderBook.GetType().Name });

				// Binds after all four tests are added so the grid starts with four rows.
				SetDataGridViewBindingSource();
			}
			catch (Exception ex)
			{
				_logger.Error(ex, nameof(CreateTests));
			}
		}

		/// <summary>
		/// The tasks are not awaited, so the click handler returns at once and the four replays run
		/// concurrently, each catching and logging its own exceptions.
		/// </summary>
		private void RunTests()
		{
			foreach (var test in _tests)
			{
				_ = Task.Run(async () =>
				{
					try
					{
						// The JSON round trip gives each task its own record objects, so no two
						// concurrent replays share the same records.
						var datas = JsonConvert.DeserializeObject<List<PersistedOrderBookData>>(JsonConvert.SerializeObject(test.Data));
						// A test that stops here keeps 0 to process and 0 processed, so its
						// IsComplete reads true.
						if (datas?.FirstOrDefault()?.Action != nameof(SWOrderBookAction.Snapshot))
						{
							_logger.Error($"First orderbook message is not a snapshot for {test.SymbolSW}. Can't run test.", nameof(RunTests));
							return;
						}

						test.MessagesProcessed = 0;
						test.MessagesToProcess = datas.Count;
						test.StartTimeUTC = DateTime.UtcNow;

						foreach (var data in datas)
						{
							// A record whose Action matches none of these cases changes nothing in
							// the book but is still counted.
							switch (data.Action)
							{
								case nameof(SWOrderBookAction.Snapshot):
									await test.OrderBook.BootstrapOrderBookFromFullSnapShot(data.Bids, data.Offers, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.InsertBid):
									await test.OrderBook.InsertBid(data.Entry, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.InsertOffer):
									await test.OrderBook.InsertOffer(data.Entry, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.InsertOrUpdateBid):
									await test.OrderBook.InsertOrUpdateBid(data.Entry, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.InsertOrUpdateOffer):
									await test.OrderBook.InsertOrUpdateOffer(data.Entry, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.DeleteBid):
									await test.OrderBook.DeleteBid(data.Entry, data.DateTimeUTC);
									break;

								case nameof(SWOrderBookAction.DeleteOffer):
									await test.OrderBook.DeleteOffer(data.Entry, data.DateTimeUTC);
									break;
							}

							// Taken after every message, so once the loop ends it holds the final
							// state that CheckOrderbookIntegrity reads.
							test.OrderBookSnapshot = await test.OrderBook.GetOrderBookSnapshot();

							test.MessagesProcessed++;
						}

						test.EndTimeUTC = DateTime.UtcNow;

						// All of the tests complete, so check the integrity of the orderbooks in their final states.
						if (_tests.All(t => t.IsComplete))
						{
							// Whichever task finishes while every test reads complete runs the
							// comparison.
							CheckOrderbookIntegrity();
						}
					}
					catch (Exception ex)
					{
						_logger.Error(ex, nameof(RunTests));
					}
				});
			}
		}

		/// <summary>
		/// The first test is the reference: its FinalState is never set, and every other test is
		/// judged against it by SequenceEqual over its first 100 levels per side.
		/// </summary>
		private void CheckOrderbookIntegrity()
		{
			try
			{
				// OrderBookSnapshot starts as a new instance, so this only trips when
				// GetOrderBookSnapshot returned null.
				if (!_tests.All(t => t.OrderBookSnapshot != null))
				{
					_logger.Error("Orderbook snapshots not populated in their final state. Cannot perform integrity check.", nameof(CheckOrderbookIntegrity));
					return;
				}

				var topBidsForAllTests = _tests.Select(t => t.OrderBookSnapshot.Bids.Take(100).ToList()).ToList();
				var topOffersForAllTests = _tests.Select(t => t.OrderBookSnapshot.Offers.Take(100).ToList()).ToList();

				// Check that they all match the first one
				for (var i = 1; i < topBidsForAllTests.Count; i++)
				{
					var matchesBids = topBidsForAllTests[0].SequenceEqual(topBidsForAllTests[i]);
					var matchesOffers = topOffersForAllTests[0].SequenceEqual(topOffersForAllTests[i]);
					// Both sides are checked separately, so a test wrong on both sides logs two
					// errors and ends "Incorrect".
					if (matchesBids && matchesOffers)
					{
						_tests[i].FinalState = "Correct";
					}
					if (!matchesBids)
					{
						_tests[i].FinalState = "Incorrect";
						_logger.Error($"{_tests[i].Name} bids are not correct in their final state.", nameof(CheckOrderbookIntegrity));
					}
					if (!matchesOffers)
					{
						_tests[i].FinalState = "Incorrect";
						_logger.Error($"{_tests[i].Name} offers are not correct in their final state.", nameof(CheckOrderbookIntegrity));
					}
				}
			}
			catch (Exception ex)
			{
				_logger.Error(ex, nameof(CheckOrderbookIntegrity));
			}
		}

		private void SetDataGridViewBindingSource()
		{
			// Created from the Start click, so it captures the UI thread's context; the
			// BindingList wraps _tests, and item PropertyChanged events raised on worker tasks
			// reach the grid through it.
			var source = new SyncBindingSource
			{
				DataSource = new BindingList<OrderbookTest>(_tests)
			};

			dgvResults.DataSource = source;

			foreach (DataGridViewColumn column in dgvResults.Columns)
			{
				// AllCells sizes each column to its widest cell, header included.
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			}
		}

		/// <summary>
		/// One grid row per order book under test; the Browsable(false) members are kept out of the
		/// grid's generated columns.
		/// </summary>
		private class OrderbookTest : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler? PropertyChanged;

			DateTime _startTimeUTC;
			DateTime? _endTimeUTC;

			decimal _messagesProcessed;

			string _finalState;

			[Browsable(false)]
			public OrderBookBase OrderBook { get; set; }
			[Browsable(false)]
			public List<PersistedOrderBookData> Data { get; set; }

			public string Name { get; set; }
			public string Exchange { get; set; }
			public string SymbolSW { get; set; }

			public DateTime StartTimeUTC { get => _startTimeUTC; set { _startTimeUTC = value; RaisePropertyChanged(); } }
			/// <summary>
			/// TotalRuntime is raised too because it stops counting once an end time is set.
			/// </summary>
			public DateTime? EndTimeUTC { get => _endTimeUTC; set { _endTimeUTC = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(TotalRuntime)); } }

			decimal _messagesToProcess { get; set; }
			public decimal MessagesToProcess { get => _messagesToProcess; set { _messagesToProcess = value; RaisePropertyChanged(); } }
			/// <summary>
			/// Raises notifications only at multiples of 500 (0, 500, 1000...), keeping UI
			/// marshalling to one round per 500 messages; a final count such as 1234 raises nothing
			/// of its own.
			/// </summary>
			public decimal MessagesProcessed { get => _messagesProcessed; set { _messagesProcessed = value; if (value % 500 == 0) { RaisePropertyChanged(); RaisePropertyChanged(nameof(PercentageComplete)); RaisePropertyChanged(nameof(TotalRuntime)); } } }

			[Browsable(false)]
			public bool IsComplete => MessagesToProcess == MessagesProcessed;
			/// <summary>
			/// For example 1500 of 6000 gives 0.25, shown as 25.00% in the current culture's
			/// percent format; with nothing to process it shows 0.
			/// </summary>
			public string PercentageComplete => string.Format("{0:P2}", MessagesToProcess > 0 ? MessagesProcessed / MessagesToProcess : 0);

			/// <summary>
			/// Before EndTimeUTC is set this measures up to now, so the runtime grows while a test
			/// runs.
			/// </summary>
			TimeSpan _timeElapsed => EndTimeUTC.HasValue ? EndTimeUTC.Value - StartTimeUTC : DateTime.UtcNow - StartTimeUTC;
			/// <summary>
			/// Only the minutes component is shown, so a run of 1 h 2 min displays as 2 mins.
			/// </summary>
			public string TotalRuntime => string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} mins {1} secs {2} ms", _timeElapsed.Minutes, _timeElapsed.Seconds, _timeElapsed.Milliseconds);

			public string FinalState { get => _finalState; set { _finalState = value; RaisePropertyChanged(); } }

			[Browsable(false)]
			public OrderBookSnapshot OrderBookSnapshot { get; set; } = new OrderBookSnapshot();

			/// <summary>
			/// CallerMemberName supplies the calling property's name when no name is passed.
			/// </summary>
			protected virtual void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null!)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Send blocks the calling worker until the captured context has run the handler; with no
		/// captured context the event is raised directly on the calling thread.
		/// </summary>
		public class SyncBindingSource : BindingSource
		{
			readonly System.Threading.SynchronizationContext syncContext;

			public SyncBindingSource() : base()
			{
				this.syncContext = System.Threading.SynchronizationContext.Current;
			}

			protected override void OnListChanged(ListChangedEventArgs e)
			{
				if (syncContext != null)
				{
					syncContext.Send(_ => base.OnListChanged(e), null);
				}
				else
				{
					base.OnListChanged(e);
				}
			}
		}

		// These are the orderbook refresh methods. They just log an error because we are using the Orderbook standalone,
		// so these shouldn't get called for our tests.

		private async Task RefreshArrayOrderBook(UniqueExchangeSymbol ues)
		{
			_logger.Error("ArrayOrderbook refresh method called in order book tester.", nameof(RefreshArrayOrderBook));
		}
		private async Task RefreshListOrderBook(UniqueExchangeSymbol ues)
		{
			_logger.Error("ListOrderbook refresh method called in order book tester.", nameof(RefreshListOrderBook));
		}
		private async Task RefreshDoublyLinkedListDictionaryOrderBookOrderBook(UniqueExchangeSymbol ues)
		{
			_logger.Error("DoublyLinkedListDictionaryOrderBook refresh method called in order book tester.", nameof(RefreshDoublyLinkedListDictionaryOrderBookOrderBook));
		}
		private async Task RefreshFixedSizedDoublyLinkedListDictionaryOrderBook(UniqueExchangeSymbol ues)
		{
			_logger.Error("FixedSizedDoublyLinkedListDictionaryOrderBook refresh method called in order book tester.", nameof(RefreshFixedSizedDoublyLinkedListDictionaryOrderBook));
		}
		private async Task RefreshLoggingOrderBook(UniqueExchangeSymbol ues)
		{
			_logger.Error("LoggingOrderBook refresh method called in order book tester.", nameof(RefreshLoggingOrderBook));
		}
	}
}
