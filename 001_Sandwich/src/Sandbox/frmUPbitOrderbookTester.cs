/*
 * Lets a user watch live full-orderbook snapshots for a chosen instrument, record the raw socket
 * messages for it, and step through them one at a time in four per-level bid/offer grids. Loading
 * the form fetches the exchange bob and its market data provider and fills the instrument list.
 * Picking an instrument subscribes to its full orderbook, and snapshots are drawn only while the
 * state is Subscription or Recording. Stopping a recording drains the socket's captured strings
 * into _orderbookMessages and maps each raw level to a contiguous index. Selecting a row then
 * fills the grid set for that index. The shared _processState decides which buttons and grids are
 * enabled, and every state change clears the grids.
 */
using Newtonsoft.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Components.Orderbooks;
using MITEVEX.Engine.Exchanges.UPbit;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.Interfaces;
using Sandwich.ServiceProviders;
using Sandwich.Forms;

namespace Sandwich.Sandbox
{
    public partial class frmUPbitOrderbookTester : Form
    {
        /// <summary>
        /// Drives UpdateControlStates and gates OrderBookSnapshotCallback: live snapshots are drawn
        /// in Subscription and Recording, while recorded messages are browsed and edited in
        /// Playback.
        /// </summary>
        public enum ProcessState
        {
            None = 0,
            Subscription = 1,
            Recording = 2,
            Playback = 3
        }

        /// <summary>
        /// Json.NET shape of one socket orderbook message, used to parse recorded strings, to save
        /// and load recordings, and as the data-bound row of dgvSnapshots, whose columns bind
        /// VisualTimestamp and Level.
        /// </summary>
        public class InternalImplementationOfUPbitOrderbookMessage : IUPbitOrderbookSocketMessage
        {
            /// <summary>
            /// Has no JsonProperty attribute, so Json.NET reads and writes it under its C# name.
            /// </summary>
            public string ReceivedMessageString { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("code")]
            public string Code { get; set; }

            /// <summary>
            /// Read as milliseconds by VisualTimestamp.
            /// </summary>
            [JsonProperty("timestamp")]
            public long Timestamp { get; set; }

            [JsonProperty("total_ask_size")]
            public decimal? TotalAskSize { get; set; }

            [JsonProperty("total_bid_size")]
            public decimal? TotalBidSize { get; set; }

            [JsonProperty("orderbook_units")]
            public List<UPbitOrderbookUnit> OrderbookUnits { get; set; }

            /// <summary>
            /// Nullable in the JSON, but the level lookups and snapshot selection read Level.Value,
            /// so every message that reaches them needs a level.
            /// </summary>
            [JsonProperty("level")]
            public decimal? Level { get; set; }

            /// <summary>
            /// Not written to saved files because of JsonIgnore; it is computed again from
            /// Timestamp on every read.
            /// </summary>
            [JsonIgnore]
            public DateTime VisualTimestamp
            {
                get => TimeUtils.DateTimeFromMilliseconds(Timestamp);
            }
        }

        /// <summary>
        /// Outer key is a string and inner key a decimal level; the form only clears it (Clear) or
        /// replaces it (Reset).
        /// </summary>
        private SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>> _orderBooksAtLevels = new SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>>();
        /// <summary>
        /// Rebuilt with the same arguments whenever the instrument changes, on Clear, Load and
        /// Reset; the Process button draws a snapshot of it.
        /// </summary>
        private OrderBookBase _combinedOrderbook;
        /// <summary>
        /// Set in the Load handler; every subscribe or unsubscribe call assumes Load has finished.
        /// </summary>
        private IBob _bob;
        /// <summary>
        /// Its BosSocket carries the recording filter and the list of recorded raw message strings.
        /// </summary>
        private UPbitMarketDataProvider _marketDataProvider;
        /// <summary>
        /// Gives the constructor an instrument to build the combined orderbook from before the
        /// combo box selects one.
        /// </summary>
        private SWInstrument_Display _selectedInstrument = new SWInstrument_Display()
        {
            SymbolExchange = "BTC-USDT",
            PriceStepSize = 0.001M,
            QuantityStepSize = 1,
        };
        /// <summary>
        /// Kept so the same subscription object can be passed back when unsubscribing before it is
        /// replaced.
        /// </summary>
        private SWOrderBookSubscription _orderbookSubscription;
        private ProcessState _processState;


        /// <summary>
        /// Recorded or loaded messages, bound to dgvSnapshots; loading from file swaps in a new
        /// list, so DataSource is set again afterwards.
        /// </summary>
        private List<InternalImplementationOfUPbitOrderbookMessage> _orderbookMessages = new List<InternalImplementationOfUPbitOrderbookMessage>();
        /// <summary>
        /// Maps each raw decimal level to a 1-based index in ascending order, e.g. levels 0.01,
        /// 0.1, 1 become 1, 2, 3; the index chooses which of the four grid sets shows a message.
        /// </summary>
        BiDictionary<decimal, int> _selectedInstrumentLevelLookup = new BiDictionary<decimal, int>();

        public frmUPbitOrderbookTester()
        {
            InitializeComponent();

            // Uses the default _selectedInstrument until the user picks one.
            _combinedOrderbook = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.UPbit, ExchangeSite.Live, _selectedInstrument.SymbolExchange, ExchangeInstrumentKind.Spot, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, null, WinFormsServiceProvider.Logger);

            // Without this the grid would add columns for every message property; only the
            // designer columns bound to VisualTimestamp and Level should appear.
            dgvSnapshots.AutoGenerateColumns = false;

            ucOrderBook1.Clear();
            ucOrderBook1.ClearInstrumentSelection();
            ucOrderBook1.Ats.Renderer = new PortfolioManager.Forms.TradeDMA.OrderbookRenderer();


            // Changing the quantity currency in the control re-subscribes with that currency.
            ucOrderBook1.OnQtyCurrencyChanged += UcOrderBook1_OnQtyCurrencyChanged;
        }

        /// <summary>
        /// The new subscription is made before the old one is dropped, so there is no moment with
        /// neither active. Because the handler is async void, any exception escaping it would
        /// surface on the UI synchronization context, hence the catch, with a nested catch so a
        /// logging failure is swallowed too.
        /// </summary>
        private async void UcOrderBook1_OnQtyCurrencyChanged(object sender, PortfolioManager.Forms.OrderBookQtyCurrencyChangedEventArgs e)
        {
            try
            {
                SWOrderBookSubscription orderbookSubscription = null;
                if (_selectedInstrument != null)
                {
                    orderbookSubscription = new SWOrderBookSubscription(OrderBookSnapshotCallback, _selectedInstrument, e.SelectedCurrencyType);
                    await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, _selectedInstrument.SymbolSW, orderbookSubscription);

                    // If we had a previous subscription, then unsubscribe from it
                    if (_orderbookSubscription != null)
                    {
                        await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);
                    }

                    _orderbookSubscription = orderbookSubscription;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "UcOrderBook1_OnQtyCurrencyChanged");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Points the control at the selected instrument, then draws a snapshot of the combined
        /// orderbook. Any exception, including level text that fails to parse, is shown in a
        /// message box instead of escaping the async void handler.
        /// </summary>
        private async void btnBuild_Click(object sender, EventArgs e)
        {
            try
            {
                await ucOrderBook1.SelectNewInstrument(_selectedInstrument);

                if (chbOB1.Checked)
                {
                    BuildUPbitOrderbookSocketMessage(_selectedInstrument.SymbolExchange, txtOB1Level.Text, dgvOB1Offers, dgvOB1Bids);
                    throw new Exception("Method required for this has been made private (UpbitBob.UpdateFullOrderBook)");

                }
                if (chbOB2.Checked)
                {
                    BuildUPbitOrderbookSocketMessage(_selectedInstrument.SymbolExchange, txtOB2Level.Text, dgvOB2Offers, dgvOB2Bids);
                    throw new Exception("Method required for this has been made private (UpbitBob.UpdateFullOrderBook)");

                }
                if (chbOB3.Checked)
                {
                    BuildUPbitOrderbookSocketMessage(_selectedInstrument.SymbolExchange, txtOB3Level.Text, dgvOB3Offers, dgvOB3Bids);
                    throw new Exception("Method required for this has been made private (UpbitBob.UpdateFullOrderBook)");

                }
                if (chbOB4.Checked)
                {
                    BuildUPbitOrderbookSocketMessage(_selectedInstrument.SymbolExchange, txtOB4Level.Text, dgvOB4Offers, dgvOB4Bids);
                    throw new Exception("Method required for this has been made private (UpbitBob.UpdateFullOrderBook)");

                }

                var orderbookSnapshot = await _combinedOrderbook.GetOrderBookSnapshot();

                ucOrderBook1.SetOrderBookSnapshot(orderbookSnapshot);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Turns one level's offer and bid grids into a message. Row i of each grid forms unit i,
        /// so units follow the longer grid: with 3 offer rows and 2 bid rows there are 3 units, and
        /// the third has only ask fields. A blank or unparseable cell leaves that field unset. The
        /// bid grids keep their new-row entry, which counts in RowCount and adds a unit with no bid
        /// fields.
        /// </summary>
        private IUPbitOrderbookSocketMessage BuildUPbitOrderbookSocketMessage(string asset, string levelStr, DataGridView dgvOffers, DataGridView dgvBids)
        {
            // Parses with the current culture; text that does not parse, including an empty box,
            // aborts the build with an exception.
            if(!decimal.TryParse(levelStr, out decimal level))
            {
                throw new Exception($"Cannot parse {levelStr} to decimal");
            }

            var message = new InternalImplementationOfUPbitOrderbookMessage
            {
                Code = asset,
                Level = level,
                Type = "REALTIME",
                OrderbookUnits = new List<UPbitOrderbookUnit>()
            };

            // The loop runs to the larger of the two row counts so that neither side is cut short.
            var maxRows = dgvBids.RowCount;
            if(dgvOffers.RowCount > maxRows)
            {
                maxRows = dgvOffers.RowCount;
            }

            for (int index = 0; index < maxRows; index++)
            {
                var unit = new UPbitOrderbookUnit();
                if (dgvOffers.RowCount > index)
                {
                    if(decimal.TryParse(dgvOffers.Rows[index].Cells[0].Value?.ToString(), out decimal price))
                    {
                        unit.AskPrice = price;
                    }

                    if (decimal.TryParse(dgvOffers.Rows[index].Cells[1].Value?.ToString(), out decimal qty))
                    {
                        unit.AskSize = qty;
                    }
                }

                if (dgvBids.RowCount > index)
                {
                    if (decimal.TryParse(dgvBids.Rows[index].Cells[0].Value?.ToString(), out decimal price))
                    {
                        unit.BidPrice = price;
                    }

                    if (decimal.TryParse(dgvBids.Rows[index].Cells[1].Value?.ToString(), out decimal qty))
                    {
                        unit.BidSize = qty;
                    }
                }

                message.OrderbookUnits.Add(unit);
            }

            return message;
        }

        /// <summary>
        /// Shared by all eight level grids; Ctrl+V pastes tab-separated clipboard text at the
        /// current cell.
        /// </summary>
        private void dgv_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is DataGridView dgv)) return;
            if (e.Control && e.KeyCode == Keys.V)
                PasteClipboardValue(dgv);
        }

        /// <summary>
        /// Splits the clipboard on '\n' into rows and each row on '\t' into cells, filling from the
        /// current cell, or from (0,0) if none is current. Each cell text is converted with
        /// Convert.ChangeType to the cell's ValueType, which throws if the text does not convert.
        /// </summary>
        private void PasteClipboardValue(DataGridView dgv)
        {
            if (Clipboard.ContainsText())
            {
                string[] lines = Clipboard.GetText().Split(new char[1] { '\n' });
                int rowIndex = dgv.CurrentCell != null ? dgv.CurrentCell.RowIndex : 0;
                int startColumnIndex = dgv.CurrentCell != null ? dgv.CurrentCell.ColumnIndex : 0;
                // Adds just enough rows for every split line. A trailing newline leaves an empty
                // last line, so "100\t2\n99\t3\n" pasted at row 0 needs 3 rows although only 2 are
                // filled.
                if (dgv.RowCount < rowIndex + lines.Length)
                    dgv.Rows.Add(rowIndex + lines.Length - dgv.RowCount);
                foreach (string line in lines)
                {
                    // Empty lines are skipped without advancing rowIndex, so they do not leave
                    // gaps.
                    if (line.Length > 0)
                    {
                        string[] cellTexts = line.Split(new char[1] { '\t' });
                        // Columns past the grid's last column are dropped, e.g. three cells pasted
                        // from column 1 of a two-column grid fill only column 1.
                        for (int index = 0; index < cellTexts.GetLength(0) && startColumnIndex + index < dgv.ColumnCount; ++index)
                        {
                            DataGridViewCell dataGridViewCell = dgv[startColumnIndex + index, rowIndex];
                            // A hidden cell is skipped, but the column index still advances past
                            // it.
                            if (dataGridViewCell != null && dataGridViewCell.Visible)
                                dataGridViewCell.Value = Convert.ChangeType(cellTexts[index], dataGridViewCell.ValueType);
                        }
                        ++rowIndex;
                    }
                }
            }
        }

        #region EventHandlers
        /// <summary>
        /// Drops the live subscription and all recorded state, then starts an empty combined
        /// orderbook for the same instrument; _processState is left unchanged.
        /// </summary>
        private async void btnClear_Click(object sender, EventArgs e)
        {
            if (_selectedInstrument != null && _orderbookSubscription != null)
            {
                await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);
            }
            ucOrderBook1.Clear();
            ucOrderBook1.ClearInstrumentSelection();
            _orderBooksAtLevels.Clear();
            _orderbookMessages.Clear();

            _combinedOrderbook = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.UPbit, ExchangeSite.Live, _selectedInstrument.SymbolExchange, ExchangeInstrumentKind.Spot, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, null, WinFormsServiceProvider.Logger);
            ClearTables();
            dgvSnapshots.DataSource = null;
        }
        #endregion


        /// <summary>
        /// Throws if the bob is not the exchange-specific type with the matching market data
        /// provider. Binding the combo box selects its first item, which raises
        /// SelectedValueChanged and so subscribes to that instrument.
        /// </summary>
        private async void frmUPbitOrderbookTester_Load(object sender, EventArgs e)
        {
            _bob = await WinFormsServiceProvider.SubWay.GetBob(ExchangeName.UPbit, ExchangeSite.Live, true);
            _marketDataProvider = 
                _bob is UPbitBob upbitBob && 
                upbitBob.MarketDataProvider is UPbitMarketDataProvider marketDataProvider ? 
                marketDataProvider :
                throw new Exception("You cannot use the Upbit orderbook tester if you don't have the UPbitBob and UPbitMarketDataProvider");

            // Sorted by exchange symbol so the list order is stable.
            cmbInstrument.DataSource = _bob.GetSWInstruments().OrderBy(x => x.SymbolExchange).ToList();
        }

        /// <summary>
        /// Unsubscribes the previous instrument's feed under its own symbol before
        /// _selectedInstrument is overwritten. It then rebuilds the combined orderbook, shows how
        /// many levels the provider supports, subscribes in contracts and enters Subscription.
        /// </summary>
        private async void cmbInstrument_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_selectedInstrument != null && _orderbookSubscription != null)
            {
                await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);
            }

            // With no selection there is nothing to subscribe to; the old feed has already been
            // dropped.
            if (!(cmbInstrument.SelectedItem is SWInstrument swInstrument))
            {
                return; // We were unable to find the selected instrument
            }

            // Copies the instrument into the display type by a JSON round trip, so properties with
            // matching names are carried over.
            _selectedInstrument = JsonConvert.DeserializeObject<SWInstrument_Display>(JsonConvert.SerializeObject(swInstrument));
            if (_selectedInstrument == null)
            {
                return; // We were unable to find the selected instrument
            }

            _combinedOrderbook = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.UPbit, ExchangeSite.Live, _selectedInstrument.SymbolExchange, ExchangeInstrumentKind.Spot, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, null, WinFormsServiceProvider.Logger);
            _orderbookMessages.Clear();

            // Only the count is shown; the recorded level numbering is derived from the messages
            // themselves.
            var levels = await _marketDataProvider.GetSupportedLevels(_selectedInstrument.SymbolExchange);
            lblNumberOfLevels.Text = $"Num. of levels: {levels.SupportedLevels.Count}";

            _orderbookSubscription = new SWOrderBookSubscription(OrderBookSnapshotCallback, _selectedInstrument, OrderbookQuantityCurrencyType.Contracts);
            await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);

            await ucOrderBook1.SelectNewInstrument(_selectedInstrument);

            _processState = ProcessState.Subscription;
            UpdateControlStates();
        }

        /// <summary>
        /// Only Playback enables the snapshot list, the eight level grids and saving; Recording is
        /// the one state that also disables loading. Each branch ends with ClearTables, so any
        /// change of state empties the level grids.
        /// </summary>
        private void UpdateControlStates()
        {
            switch(_processState)
            {
                case ProcessState.None:
                    btnRecordStart.Enabled = false;
                    btnRecordStop.Enabled = false;
                    btnRecordingSaveToFile.Enabled = false;
                    btnRecordingLoadFromFile.Enabled = true;

                    dgvSnapshots.Enabled = false;
                    dgvOB1Offers.Enabled = false;
                    dgvOB1Bids.Enabled = false;
                    dgvOB2Offers.Enabled = false;
                    dgvOB2Bids.Enabled = false;
                    dgvOB3Offers.Enabled = false;
                    dgvOB3Bids.Enabled = false;
                    dgvOB4Offers.Enabled = false;
                    dgvOB4Bids.Enabled = false;
                    ClearTables();
                    break;

                case ProcessState.Subscription:
                    btnRecordStart.Enabled = true;
                    btnRecordStop.Enabled = false;
                    btnRecordingSaveToFile.Enabled = false;
                    btnRecordingLoadFromFile.Enabled = true;

                    dgvSnapshots.Enabled = false;
                    dgvOB1Offers.Enabled = false;
                    dgvOB1Bids.Enabled = false;
                    dgvOB2Offers.Enabled = false;
                    dgvOB2Bids.Enabled = false;
                    dgvOB3Offers.Enabled = false;
                    dgvOB3Bids.Enabled = false;
                    dgvOB4Offers.Enabled = false;
                    dgvOB4Bids.Enabled = false;
                    ClearTables();
                    break;

                case ProcessState.Recording:
                    btnRecordStart.Enabled = false;
                    btnRecordStop.Enabled = true;
                    btnRecordingSaveToFile.Enabled = false;
                    btnRecordingLoadFromFile.Enabled = false;

                    dgvSnapshots.Enabled = false;
                    dgvOB1Offers.Enabled = false;
                    dgvOB1Bids.Enabled = false;
                    dgvOB2Offers.Enabled = false;
                    dgvOB2Bids.Enabled = false;
                    dgvOB3Offers.Enabled = false;
                    dgvOB3Bids.Enabled = false;
                    dgvOB4Offers.Enabled = false;
                    dgvOB4Bids.Enabled = false;
                    ClearTables();
                    break;

                case ProcessState.Playback:
                    btnRecordStart.Enabled = false;
                    btnRecordStop.Enabled = false;
                    btnRecordingSaveToFile.Enabled = true;
                    btnRecordingLoadFromFile.Enabled = true;

                    dgvSnapshots.Enabled = true;
                    dgvOB1Offers.Enabled = true;
                    dgvOB1Bids.Enabled = true;
                    dgvOB2Offers.Enabled = true;
                    dgvOB2Bids.Enabled = true;
                    dgvOB3Offers.Enabled = true;
                    dgvOB3Bids.Enabled = true;
                    dgvOB4Offers.Enabled = true;
                    dgvOB4Bids.Enabled = true;
                    ClearTables();
                    break;
            }
        }

        /// <summary>
        /// Unchecks every level and empties all eight grids; the level text boxes keep their text.
        /// </summary>
        public void ClearTables()
        {
            // chbChecks
            chbOB1.Checked = false;
            dgvOB1Offers.Rows.Clear();
            dgvOB1Bids.Rows.Clear();

            chbOB2.Checked = false;
            dgvOB2Offers.Rows.Clear();
            dgvOB2Bids.Rows.Clear();

            chbOB3.Checked = false;
            dgvOB3Offers.Rows.Clear();
            dgvOB3Bids.Rows.Clear();

            chbOB4.Checked = false;
            dgvOB4Offers.Rows.Clear();
            dgvOB4Bids.Rows.Clear();
        }

        /// <summary>
        /// Returns a completed task in every case. Snapshots arriving in None or Playback are
        /// ignored, so after a recording stops, live data no longer overwrites the view. The
        /// snapshot's currency type chooses the quantity label: base or quote currency of the
        /// instrument, "cont" for contracts, or the user's base currency.
        /// </summary>
        private Task OrderBookSnapshotCallback(OrderBookSnapshot snapshot)
        {
            if(_processState == ProcessState.Subscription || _processState == ProcessState.Recording)
            {
                string currency = "";
                switch (snapshot.CurrencyType)
                {
                    case CurrencyType.BaseCurrency:
                        currency = _selectedInstrument?.BaseCurrency;
                        break;
                    case CurrencyType.QuoteCurrency:
                        currency = _selectedInstrument?.QuoteCurrency;
                        break;
                    case CurrencyType.Contracts:
                        currency = "cont";
                        break;
                    case CurrencyType.UserCurrency:
                        currency = UserSettings.Instance.UserBaseCurrency;
                        break;
                }

                // An empty or null label is not applied, and an unchanged one is not set again.
                if (!string.IsNullOrEmpty(currency) && ucOrderBook1.Ats.QtyCurrency != currency)
                {
                    ucOrderBook1.Ats.QtyCurrency = currency;
                }

                ucOrderBook1.SetOrderBookSnapshot(snapshot);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// With no ValueMember set, SelectedValue is the bound instrument itself. Setting the
        /// socket's filter to its exchange symbol starts capturing; the state switches to Recording
        /// even if no instrument is selected.
        /// </summary>
        private void btnRecordStart_Click(object sender, EventArgs e)
        {
            if(cmbInstrument.SelectedValue is SWInstrument instrument)
            {
                _marketDataProvider.BosSocket.RecordOrderbookMessagesForSymbolExchange = instrument.SymbolExchange;
            }
            
            _processState = ProcessState.Recording;
            UpdateControlStates();
        }

        /// <summary>
        /// Stops the live feed, then moves the captured strings out of the socket and into
        /// playback.
        /// </summary>
        private async void btnRecordStop_Click(object sender, EventArgs e)
        {
            if (_selectedInstrument != null && _orderbookSubscription != null)
            {
                await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);
            }
            ucOrderBook1.Clear();


            // Copied with ToList before the socket's list is replaced, so the strings survive the
            // reset that follows.
            var snapshotMessages = _marketDataProvider.BosSocket.RecordedOrderbookMessages.ToList();
            // Clearing the filter stops further capture; a new empty list is installed for the
            // next recording.
            _marketDataProvider.BosSocket.RecordOrderbookMessagesForSymbolExchange = null;
            _marketDataProvider.BosSocket.RecordedOrderbookMessages = new List<string>();
            PopulateMessageObjects(snapshotMessages);

            _processState = ProcessState.Playback;
            UpdateControlStates();
        }

        /// <summary>
        /// Writes the current messages as a JSON array; VisualTimestamp is not included, being
        /// JsonIgnore.
        /// </summary>
        private void btnRecordingSaveToFile_Click(object sender, EventArgs e)
        {
            using (var saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "Json (*.json) | *.json";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    System.IO.File.WriteAllText(saveFileDialog.FileName, JsonConvert.SerializeObject(_orderbookMessages));
                }
            }
        }

        /// <summary>
        /// Replaces the messages with a JSON file's contents and enters Playback with a fresh
        /// combined orderbook and level lookup. A failure anywhere, including reading the file or a
        /// message without a level, shows the same fixed message. The per-level count labels are
        /// not updated here.
        /// </summary>
        private async void btnRecordingLoadFromFile_Click(object sender, EventArgs e)
        {
            try
            {
                if (_selectedInstrument != null && _orderbookSubscription != null)
                {
                    await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _orderbookSubscription);
                }
                ucOrderBook1.Clear();
                using (var openFileDialog = new OpenFileDialog())
                {
                    openFileDialog.Filter = "Json (*.json) | *.json";
                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var fileContent = System.IO.File.ReadAllText(openFileDialog.FileName);
                        _orderbookMessages.Clear();

                        _orderbookMessages = JsonConvert.DeserializeObject<List<InternalImplementationOfUPbitOrderbookMessage>>(fileContent);

                        _processState = ProcessState.Playback;
                        UpdateControlStates();

                        _combinedOrderbook = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.UPbit, ExchangeSite.Live, _selectedInstrument.SymbolExchange, ExchangeInstrumentKind.Spot, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, null, WinFormsServiceProvider.Logger);
                        _selectedInstrumentLevelLookup = new BiDictionary<decimal, int>();

                        // We want to rename the levels to a simpler and contiguous index so any code can easily use this as an index
                        int internalLevel = 1;
                        // Distinct raw levels in ascending order receive 1, 2, 3 and so on; a null
                        // Level throws here and lands in the catch.
                        foreach (var level in _orderbookMessages.Select(x => x.Level.Value).Distinct().OrderBy(x => x))
                        {
                            _selectedInstrumentLevelLookup[level] = internalLevel;
                            internalLevel++;
                        }

                        dgvSnapshots.DataSource = _orderbookMessages;
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Could not deserialize to list of string");
            }
        }

        /// <summary>
        /// Parses each raw string into a message, rebuilds the level lookup and the snapshot
        /// binding, and fills the count labels for indexes 1 to 4. Example: five messages at level
        /// 0.1 and three at level 1 give "level 1: 5" and "level 2: 3", and levels 3 and 4 show 0.
        /// </summary>
        private void PopulateMessageObjects(List<string> messages)
        {
            _orderbookMessages.Clear();
            foreach (var message in messages)
            {
                var messageObj = JsonConvert.DeserializeObject<InternalImplementationOfUPbitOrderbookMessage>(message);
                _orderbookMessages.Add(messageObj);
            }


            _selectedInstrumentLevelLookup = new BiDictionary<decimal, int>();
            // We want to rename the levels to a simpler and contiguous index so any code can easily use this as an index
            int internalLevel = 1;
            // Same numbering as in the file load: ascending raw levels map to 1, 2, 3 and so on.
            foreach (var level in _orderbookMessages.Select(x => x.Level.Value).Distinct().OrderBy(x => x))
            {
                _selectedInstrumentLevelLookup[level] = internalLevel;
                internalLevel++;
            }
            dgvSnapshots.DataSource = _orderbookMessages;

            // Reverse lookup from index to raw level; an index with no level shows a count of 0.
            if (_selectedInstrumentLevelLookup.TryGetBySecond(1, out decimal level1))
            {
                lblLevel1SnapshotCount.Text = $"Num. of snapshots in level 1: {_orderbookMessages.Count(x => x.Level == level1)}";
            }
            else
            {
                lblLevel1SnapshotCount.Text = "Num. of snapshots in level 1: 0";
            }

            if (_selectedInstrumentLevelLookup.TryGetBySecond(2, out decimal level2))
            {
                lblLevel2SnapshotCount.Text = $"Num. of snapshots in level 2: {_orderbookMessages.Count(x => x.Level == level2)}";
            }
            else
            {
                lblLevel2SnapshotCount.Text = "Num. of snapshots in level 2: 0";
            }

            if (_selectedInstrumentLevelLookup.TryGetBySecond(3, out decimal level3))
            {
                lblLevel3SnapshotCount.Text = $"Num. of snapshots in level 3: {_orderbookMessages.Count(x => x.Level == level3)}";
            }
            else
            {
                lblLevel3SnapshotCount.Text = "Num. of snapshots in level 3: 0";
            }

            if (_selectedInstrumentLevelLookup.TryGetBySecond(4, out decimal level4))
            {
                lblLevel4SnapshotCount.Text = $"Num. of snapshots in level 4: {_orderbookMessages.Count(x => x.Level == level4)}";
            }
            else
            {
                lblLevel4SnapshotCount.Text = "Num. of snapshots in level 4: 0";
            }
        }

        /// <summary>
        /// Fires whenever selection moves, including the row changes made by the Next button.
        /// </summary>
        private void dgvSnapshots_SelectionChanged(object sender, EventArgs e)
        {
            SelectNewSnapshotFromSnapshotsGrid();
        }

        /// <summary>
        /// Shows one message in one grid set: it checks only that level's box, but leaves the other
        /// sets' rows as they were. Fifteen blank rows go in before the asks. Asks and bids are
        /// both sorted from high to low price, so the lowest ask sits at the bottom of the offers
        /// grid, which is then scrolled to its last row.
        /// </summary>
        private void PopulateOBSnapshotControls(IUPbitOrderbookSocketMessage orderbookSocketMessage, CheckBox chbOB, TextBox txtOBLevel, DataGridView dgvOBOffers, DataGridView dgvOBBids)
        {
            chbOB1.Checked = false;
            chbOB2.Checked = false;
            chbOB3.Checked = false;
            chbOB4.Checked = false;

            chbOB.Checked = true;
            txtOBLevel.Text = orderbookSocketMessage.Level.ToString();

            dgvOBOffers.Rows.Clear();
            for (int i = 0; i < 15; i++)
            {
                dgvOBOffers.Rows.Add();
            }

            dgvOBBids.Rows.Clear();

            foreach(var orderbookUnit in orderbookSocketMessage.OrderbookUnits.OrderByDescending(x => x.AskPrice))
            {
                dgvOBOffers.Rows.Add(orderbookUnit.AskPrice, orderbookUnit.AskSize);
            }

            foreach (var orderbookUnit in orderbookSocketMessage.OrderbookUnits.OrderByDescending(x => x.BidPrice))
            {
                dgvOBBids.Rows.Add(orderbookUnit.BidPrice, orderbookUnit.BidSize);
            }

            if (dgvOBOffers.Rows.Count > 0)
            {
                dgvOBOffers.FirstDisplayedScrollingRowIndex = dgvOBOffers.Rows.Count - 1;
            }
        }

        /// <summary>
        /// Selects the first row when nothing is selected, otherwise the next row, and stops at the
        /// last. With MultiSelect off, the previous row is deselected, and SelectionChanged fills
        /// the grids.
        /// </summary>
        private void btnNextSnapshot_Click(object sender, EventArgs e)
        {
            if(dgvSnapshots.RowCount == 0)
            {
                return;
            }

            if (dgvSnapshots.SelectedRows.Count == 0)
            {
                dgvSnapshots.Rows[0].Selected = true;
                return;
            }

            if (dgvSnapshots.SelectedRows[0].Index < dgvSnapshots.RowCount - 1)
            {
                dgvSnapshots.Rows[dgvSnapshots.SelectedRows[0].Index + 1].Selected = true;
            }
        }

        /// <summary>
        /// Discards the per-level orderbooks and the combined orderbook but keeps the messages and
        /// level lookup, so the recording can be stepped through again from a clean state.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            _orderBooksAtLevels = new SWConcDictionary<string, SWConcDictionary<decimal, OrderBookBase>>();
            _combinedOrderbook = new DoublyLinkedListDictionaryOrderBook(1, ExchangeName.UPbit, ExchangeSite.Live, _selectedInstrument.SymbolExchange, ExchangeInstrumentKind.Spot, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, null, WinFormsServiceProvider.Logger);

            _processState = ProcessState.Playback;
            UpdateControlStates();
            ClearTables();
        }

        /// <summary>
        /// Clicking even the already selected row reloads its grids, which drops any edits made
        /// there.
        /// </summary>
        private void dgvSnapshots_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            SelectNewSnapshotFromSnapshotsGrid();
        }

        /// <summary>
        /// Acts only when exactly one row is selected and it is bound to a message. Its raw level
        /// is mapped to an index; indexes 1 to 4 pick a grid set, and anything higher goes to the
        /// default branch. With five distinct levels, for example, messages at the highest one map
        /// to 5 and only show the message box.
        /// </summary>
        private void SelectNewSnapshotFromSnapshotsGrid()
        {
            if (dgvSnapshots.SelectedRows.Count != 1 || !(dgvSnapshots.SelectedRows[0].DataBoundItem is IUPbitOrderbookSocketMessage orderbookSocketMessage))
            {
                return;
            }

            // Returns after showing a message box if the raw level has no index in the current
            // lookup.
            if (!_selectedInstrumentLevelLookup.TryGetByFirst(orderbookSocketMessage.Level.Value, out int level))
            {
                MessageBox.Show($"Level {orderbookSocketMessage.Level} We currently only cate for a max of 4 levels in the tester");
                return;
            }

            switch (level)
            {
                case 1:
                    PopulateOBSnapshotControls(orderbookSocketMessage, chbOB1, txtOB1Level, dgvOB1Offers, dgvOB1Bids);
                    break;

                case 2:
                    PopulateOBSnapshotControls(orderbookSocketMessage, chbOB2, txtOB2Level, dgvOB2Offers, dgvOB2Bids);
                    break;

                case 3:
                    PopulateOBSnapshotControls(orderbookSocketMessage, chbOB3, txtOB3Level, dgvOB3Offers, dgvOB3Bids);
                    break;

                case 4:
                    PopulateOBSnapshotControls(orderbookSocketMessage, chbOB4, txtOB4Level, dgvOB4Offers, dgvOB4Bids);
                    break;

                default:
                    MessageBox.Show($"Level {level} We currently only cate for a max of 4 levels in the tester");
                    break;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }
    }
}
