/*
 * Draws a live two-sided order book on two double-buffered panels, with a header strip per side, a
 * middle strip for last price and spread, and a title bar of view, shade and grouping buttons.
 * SetOrderBookSnapshot filters snapshots by symbol and quantity currency and enqueues them.
 * MonitorChannel, registered with that buffer, groups each side, trims it to the visible rows,
 * adds cumulative totals and depth ratios, and parks the result behind a flag. A one-shot timer,
 * re-armed after every tick, marshals to the UI thread, where UpdateDisplay repaints only cells
 * that changed. pnl_Paint repaints whole panels through PaintRow, PaintCell and drawCell.
 */
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using MITEVEX.WebService.Models;
using MITEVEX.Models.DTO.Private;
using HtmlAgilityPack;
using Microsoft.IdentityModel.Tokens;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class ucOrderBook : UserControl, IDMASelection
    {
        #region Enums 

        /// <summary>
        /// Identifies which panel a cell belongs to. PaintCell skips any cell whose side is None.
        /// </summary>
        public enum OBSide
        {
            None,
            Buy,
            Sell
        }

        /// <summary>
        /// Up puts row 0 at the bottom of its panel and stacks later rows upward; Down puts row 0
        /// at the top. PaintCell and HitTest both derive row geometry from this, so the two must
        /// stay in step.
        /// </summary>
        private enum OrderDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Code finds a side's columns by type with SingleOrDefault, so each side's column list may
        /// hold at most one column of each type.
        /// </summary>
        private enum OBColumnType
        {
            Price,
            Qty,
            Total
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Options object for colours, fonts, row heights and view. Assigning a new one links it to
        /// this control through SetParent and rebuilds the whole layout via Refresh. Refresh also
        /// copies the new instance into every column, so header captions read its currencies.
        /// </summary>
        public OBProperties Ats
        {
            get
            {
                return _ats;
            }
            set
            {
                _ats = value;
                _ats.SetParent(this);
                Refresh();
            }
        }

        public bool InitialSnapShotSet { get; private set; }

        public decimal? MarketQty;
        public OBSide MarketSide;

        #endregion

        #region Events

        /// <summary>
        /// Raised from pnl_MouseUp when a press and its release land on the same row, and that row
        /// has a price.
        /// </summary>
        public event EventHandler<OrderBookEntryEventArgs> OnOrderBookEntryClicked;

        /// <summary>
        /// Raised from the quantity header's currency menu when the user picks a currency other
        /// than the current Ats.QtyCurrency.
        /// </summary>
        public event EventHandler<OrderBookQtyCurrencyChangedEventArgs> OnQtyCurrencyChanged;

        #endregion

        #region Inner Classes

        /// <summary>
        /// Per-side column state. SetColWidths recomputes X and Width, Index sets the left-to-right
        /// order, and the mouse flags drive how pnlHeader_Paint draws the dropdown in the quantity
        /// header.
        /// </summary>
        private class OBColumn
        {
            /// <summary>
            /// Header caption built from the current Ats currencies; with no Ats the enum name is
            /// used instead.
            /// </summary>
            public string Name
            {
                get
                {
                    if (Ats == null) return ColumnType.ToString();
                    switch (ColumnType)
                    {
                        case OBColumnType.Price:
                            // The quantity caption gets a leading "*" only when a quantity
                            // currency and a default are both set and differ. For example, default
                            // "AAA" and chosen "BBB" give "*Qty (BBB)".
                            return $"Price{( Ats.PriceCurrency != "" ? $" ({Ats.PriceCurrency})" : "")}";
                        case OBColumnType.Qty:
                            return $"{( Ats.QtyCurrency != "" && Ats.DefaultQtyCurrency != "" && Ats.QtyCurrency != Ats.DefaultQtyCurrency? "*" : "")}Qty{(Ats.QtyCurrency != "" ? $" ({Ats.QtyCurrency})" : "")}";
                        case OBColumnType.Total:
                            return $"Total{(Ats.QtyCurrency != "" ? $" ({Ats.QtyCurrency})" : "")}";
                        default:
                            return "N/A";
                    }
                }
            }
            public OBProperties Ats { get; set; }
            public OBColumnType ColumnType { get; set; }
            public int MinWidth { get; set; }
            public int Width { get; set; }
            public int X { get; set; }
            public int Index { get; set; }
            public bool Visible { get; set; } = true;
            /// <summary>
            /// Header area for this column. It shifts right by TextOffset only for left-aligned
            /// text, is narrowed by TextOffset, and is as tall as the header panel, or 10 px when
            /// no panel is attached.
            /// </summary>
            public Rectangle HeaderRectangle
            {
                get
                {
                    int l = TextAlign == TextFormatFlags.Left ? TextOffset : 0;
                    return new Rectangle(X + l, 0, Width - TextOffset, HeaderPanel?.Height ?? 10);
                }
            }
            /// <summary>
            /// Both arrow strings are empty for columns without a dropdown, so adding them to
            /// captions and measurements changes nothing for those columns.
            /// </summary>
            public string DownArrow
            {
                get
                {
                    if (!HasDropDownItems) return "";
                    return $" ▼";
                }
            }
            public string UpArrow
            {
                get
                {
                    if (!HasDropDownItems) return "";
                    return $" ▲";
                }
            }
            public TextFormatFlags TextAlign { get; set; }
            public int TextOffset { get; set; }
            public Panel HeaderPanel { get; set; }
            public bool HasDropDownItems { get; set; }
            /// <summary>
            /// Right-aligned box just wide enough for the caption plus the down arrow, measured
            /// with the Ats font or a fallback Segoe UI 12 font. pnlHeader_MouseMove tests the
            /// pointer against it, and pnlHeader_Paint draws both caption and arrow inside it.
            /// </summary>
            public Rectangle TextRectangle
            {
                get
                {
                    Size size = TextRenderer.MeasureText(Name + DownArrow, Ats?.Font ?? new Font("Segoe UI", 12), new System.Drawing.Size(1000, 1000), TextFormatFlags.NoPadding);
                    Rectangle rectangle = HeaderRectangle;
                    return new Rectangle(rectangle.Right - size.Width, rectangle.Top, size.Width, rectangle.Height);
                }
            }

            /// <summary>
            /// Hover and menu area: the text box widened by 10 px on the left, with its right edge
            /// 5 px further out. The currency menu opens just below it.
            /// </summary>
            public Rectangle DropdownRectangle
            {
                get
                {
                    Rectangle r = TextRectangle;
                    r.X -= 10;
                    r.Width += 15;
                    return r;
                }
            }
            /// <summary>
            /// MouseOver and MouseDown track the pointer on the dropdown.
            /// ContextMenuStripJustClosed is set when the currency menu closes with the pointer
            /// still over the dropdown, so the MouseUp of that same click does not reopen the menu.
            /// </summary>
            public bool MouseOverDropdown { get; set; }
            public bool MouseDownDropdown { get; set; }
            public bool ContextMenuStripShown { get; set; }
            public bool ContextMenuStripJustClosed { get; set; }
        }

        /// <summary>
        /// A cell addressed by side, column and row. Value is the number to draw, and null draws
        /// only the background. DepthRatio, when set, draws the depth bar in that cell.
        /// </summary>
        private class CellHit : IEquatable<CellHit>
        {
            public OBSide Side { get; set; }
            public OBColumn Column { get; set; }
            public int RowIndex { get; set; }
            public decimal? Value { get; set; }
            public decimal? DepthRatio { get; set; }
            /// <summary>
            /// Equality ignores Value and DepthRatio and compares Column by reference. Hit
            /// therefore treats a pointer moving to another column of the same row as a new hover
            /// cell.
            /// </summary>
            public bool Equals(CellHit other) => (Side, Column, RowIndex) == (other.Side, other.Column, other.RowIndex);
        }

        /// <summary>
        /// Formats prices and quantities with the culture's N format at a fixed number of decimals.
        /// For example, 16500 with PriceDecimals 2 gives "16,500.00" under an English culture.
        /// Refresh copies both decimal counts from Ats.
        /// </summary>
        private class InstrumentInfo
        {
            public int PriceDecimals { get; set; } = 2;
            public int QtyDecimals { get; set; }
            public string FormatPrice(decimal price) => price.ToString($"N{PriceDecimals}");
            public string FormatQty(decimal qty) => qty.ToString($"N{QtyDecimals}");
        }

        /// <summary>
        /// Everything for one side of the book: its panel and header, its columns, the entries
        /// currently painted, the draw direction, and whether columns are laid out from the right
        /// edge.
        /// </summary>
        private class SideDetails
        {
            public OBSide Side { get; set; }
            public OrderDirection Direction { get; set; }
            public bool MidStart { get; set; }
            public bool HeaderVisible { get; set; }
            public bool Show { get; set; }
            public List<OBEntryExtended> Entries { get; set; } = new List<OBEntryExtended>();
            public List<OrderBookEntry> RawData { get; set; } = new List<OrderBookEntry>();
            public List<OBColumn> Columns { get; set; } = new List<OBColumn>();
            public Panel Pnl { get; set; } = new Panel();
            public Panel HeaderPanel { get; set; } = new Panel();
            /// <summary>
            /// Null when the side has no price column.
            /// </summary>
            public OBColumn PriceColumn => Columns.FirstOrDefault(x => x.ColumnType == OBColumnType.Price);
            public bool RightToLeft { get; set; }
        }

        /// <summary>
        /// One display row. Total is the cumulative size from the first row through this one.
        /// DepthRatio is that Total divided by the larger of the two sides' visible totals.
        /// </summary>
        public class OBEntryExtended : OrderBookEntry
        {
            public decimal Total { get; set; }
            public decimal OldPrice { get; set; }
            public decimal OldVolume { get; set; }
            public decimal OldTotal { get; set; }
            public decimal DepthRatio { get; set; }
            public bool PricePainted { get; set; }
            public bool TotalPainted { get; set; }
            public bool VolumePainted { get; set; }
        }

        #endregion

        #region Private & Protected Fields

        /// <summary>
        /// Row under the pointer; drawCell highlights every cell on the same side and row.
        /// </summary>
        private CellHit _hoverCell { get; set; }
        /// <summary>
        /// Row pressed by the mouse. drawCell gives it MouseDownColor, which is applied after the
        /// hover colour and so wins over it.
        /// </summary>
        private CellHit _mouseDownCell { get; set; }
        private CellHit _previousHoverCell { get; set; }
        /// <summary>
        /// The sell side is bound to pnl1 and pnlHeader1, and the buy side to pnl2 and pnlHeader2.
        /// Handlers pick the side by comparing the sender with these panels.
        /// </summary>
        private SideDetails _sellDetails = new SideDetails();
        private SideDetails _buyDetails = new SideDetails();
        private Random _random = new Random();
        /// <summary>
        /// Set while the loading indicator shows. UpdateDisplay then forces a spread update on the
        /// first non-null spread, which ends loading.
        /// </summary>
        bool _busyLoading;
        private InstrumentInfo _instrumentInfo = new InstrumentInfo();
        /// <summary>
        /// Decimals for quantities shown in a non-default currency; UpdateDisplay derives it from
        /// the largest cumulative total.
        /// </summary>
        private int _showDecimals = 10;
        private OBProperties _ats = new OBProperties();
        /// <summary>
        /// Set by Clear so that the first spread update after new data recomputes column widths,
        /// once.
        /// </summary>
        bool _resetPriceColOnNewData;
        /// <summary>
        /// Grouping step for prices; null shows prices ungrouped.
        /// </summary>
        decimal? _groupedSize;
        DateTime _lastReceivedDate = DateTime.MinValue;
        /// <summary>
        /// Symbol filter for incoming snapshots. Empty accepts any symbol, and the first accepted
        /// snapshot then fixes it.
        /// </summary>
        string _symbolExchange = "";
        /// <summary>
        /// Largest cumulative total across both sides at the last display update.
        /// </summary>
        decimal _maxNumber;
        /// <summary>
        /// Largest price on either side at the last display update. Shade mode checks it against
        /// 0.1, and the price column is checked against its width.
        /// </summary>
        decimal _maxPrice;
        /// <summary>
        /// Toggled by the shade button. When set, drawCell dims leading zeros of small prices and
        /// surplus quantity decimals.
        /// </summary>
        bool _shadeChecked;

        /// <summary>
        /// Statistics counters go back to 0 on reaching this value instead of incrementing, so they
        /// cannot overflow int.
        /// </summary>
        private const int _almostMaxInt = int.MaxValue - 50;
        private const string _bufferNameBase = "ucOrderBook";

        /// <summary>
        /// Diagnostic counters shown in the frmOBInfo window; that window's reset event zeroes
        /// them.
        /// </summary>
        private int _ssReceivedCount;
        private int _ssProcessedCount;
        private double _ssSumReceiveDelay;
        private double _ssAveReceiveDelay;
        private double _ssProcessTime;
        /// <summary>
        /// Handoff from MonitorChannel to UpdateDisplay. The two lists are assigned before the flag
        /// is raised, and UpdateDisplay lowers the flag after taking the lists.
        /// </summary>
        private bool _newSnapShotAvailable;
        /// <summary>
        /// Last accepted snapshot, replayed by ResetOrderbook after a resize or a grouping change.
        /// </summary>
        private OrderBookSnapshot _newSnapShot;
        private List<OBEntryExtended> _newBuys;
        private List<OBEntryExtended> _newSells;
        private SWBuffer<OrderBookSnapshot> _buffer;
        /// <summary>
        /// True while Clear runs; snapshot intake and the display timer skip their work while it is
        /// set.
        /// </summary>
        private bool _clearing;
        /// <summary>
        /// Quantity currency of the data on show. The first snapshot carrying a currency sets it,
        /// and later snapshots whose currency string differs are dropped.
        /// </summary>
        private CurrencyType? _qtyCurrencyType;
        /// <summary>
        /// Statistics window, created on a double click of the spread label. Every update to it
        /// first checks that it exists and is not disposed.
        /// </summary>
        private frmOBInfo _obInfo;
        /// <summary>
        /// One-shot timer. Each callback re-arms it in its finally block, so callbacks do not
        /// overlap.
        /// </summary>
        private System.Threading.Timer _displayTimer;
        /// <summary>
        /// True when the grouping menu closed with the pointer over the grouping button. The next
        /// click on the button then only resets its look instead of reopening the menu.
        /// </summary>
        private bool _wasVisible;
        /// <summary>
        /// Number of open orders at each price, rebuilt by CurrentOpenBuyOrderPrices and
        /// CurrentOpenSellOrderPrices. drawCell puts a dot in a price cell whose price is a key
        /// here.
        /// </summary>
        private Dictionary<decimal, int> _buyOpenOrders = new Dictionary<decimal, int>();
        private Dictionary<decimal, int> _sellOpenOrders = new Dictionary<decimal, int>();

        #endregion

        #region Constructor

        /// <summary>
        /// Before any data arrives, fills both sides with ten random sample rows, sample open-order
        /// markers and a sample spread, then wires each side to its panels and columns. The buffer
        /// is created only when the service provider is initialized.
        /// </summary>
        public ucOrderBook()
        {
            try
            {
                InitializeComponent();

                if (WinFormsServiceProvider.Initialized)
                {
                    // Registers MonitorChannel with the buffer; snapshots enqueued by
                    // SetOrderBookSnapshot reach the display through it.
                    _buffer = WinFormsServiceProvider.BufferManager
                        .CreateLastItemBuffer<OrderBookSnapshot>(MonitorChannel, 0, _bufferNameBase);
                }
                // A period of Infinite makes the timer fire once; DisplayTimerCallBack re-arms it
                // after each run.
                _displayTimer = new System.Threading.Timer(DisplayTimerCallBack, null, _displayTimerInterval, System.Threading.Timeout.Infinite);

                Ats.SetParent(this);

                // Sample data: "buys" climbs from 16500 to 16509 and "sells" falls from 16499 to
                // 16490. Each row's Total adds its random size, from 10 to 9999, to the previous
                // row's Total.
                decimal min = 16500;
                decimal inc = 1;
                decimal cmTotal = 0;
                var buys = new List<OBEntryExtended>();
                for (int i = 0; i < 10; i++)
                {
                    var rand = _random.Next(10, 10000);
                    buys.Add(new OBEntryExtended { Price = min + (inc * i), Size = rand, Total = cmTotal += rand });
                }
                cmTotal = 0;
                var sells = new List<OBEntryExtended>();
                for (int i = 0; i < 10; i++)
                {
                    var rand = _random.Next(10, 10000);
                    sells.Add(new OBEntryExtended { Price = min - (inc * (i + 1)), Size = rand, Total = cmTotal += rand });
                }

                // Spread of the sample rows is 16500 - 16499 = 1, shown as "1.00 Spread" with the
                // default two price decimals.
                var spread = buys[0].Price.Value - sells[0].Price.Value;
                lblSpread.Text = _instrumentInfo.FormatPrice(spread) + " Spread";

                // Marks the second row of each sample list as an open-order price.
                Ats.CurrentBuyOpenOrderPrices.Clear();
                Ats.CurrentBuyOpenOrderPrices.TryAdd(sells[1].Price.Value, null);
                Ats.CurrentSellOpenOrderPrices.Clear();
                Ats.CurrentSellOpenOrderPrices.TryAdd(buys[1].Price.Value, null);

                // The column template is serialized to JSON and deserialized once per side. Each
                // side therefore gets its own OBColumn objects, and widths or indexes set on one
                // side never move the other.
                var json = JsonConvert.SerializeObject(new List<OBColumn>
                {
                    new OBColumn { ColumnType = OBColumnType.Price, MinWidth = 50, Visible = true, Index = 0, TextAlign = TextFormatFlags.Right, TextOffset = 10 },
                    new OBColumn { ColumnType = OBColumnType.Qty, MinWidth = 100, Visible = true, Index = 1, TextAlign = TextFormatFlags.Right, TextOffset = 10, HasDropDownItems = true },
                    new OBColumn { ColumnType = OBColumnType.Total, MinWidth = 200, Visible = true, Index = 2, TextAlign = TextFormatFlags.Right, TextOffset = 10 }
                });
                // Sell side: pnl1, rows stacking upward, columns laid out left to right. It
                // receives the ascending sample list.
                _sellDetails.Pnl = pnl1;
                _sellDetails.Show = true;
                _sellDetails.Direction = OrderDirection.Up;
                _sellDetails.MidStart = false;
                _sellDetails.Side = OBSide.Sell;
                _sellDetails.Columns = JsonConvert.DeserializeObject<List<OBColumn>>(json);
                _sellDetails.HeaderVisible = true;
                _sellDetails.HeaderPanel = pnlHeader1;
                _sellDetails.RightToLeft = false;
                _sellDetails.Entries = buys;
                // Columns need their header panel for HeaderRectangle and Ats for captions and
                // fonts.
                foreach (var col in _sellDetails.Columns)
                {
                    col.HeaderPanel = _sellDetails.HeaderPanel;
                    col.Ats = this.Ats;
                }
                // Buy side: pnl2, rows from the top down, columns laid out from the right edge. It
                // receives the descending sample list.
                _buyDetails.Pnl = pnl2;
                _buyDetails.Show = true;
                _buyDetails.Direction = OrderDirection.Down;
                _buyDetails.MidStart = false;
                _buyDetails.Side = OBSide.Buy;
                _buyDetails.Columns = JsonConvert.DeserializeObject<List<OBColumn>>(json);
                _buyDetails.HeaderVisible = true;
                _buyDetails.HeaderPanel = pnlHeader2;
                _buyDetails.RightToLeft = true;
                _buyDetails.Entries = sells;
                foreach (var col in _buyDetails.Columns)
                {
                    col.HeaderPanel = _buyDetails.HeaderPanel;
                    col.Ats = this.Ats;
                }

                // First column layout, measured from the sample rows.
                SetColWidths();

                if (!_sellDetails.HeaderVisible)
                {
                    _sellDetails.HeaderPanel.Visible = false;
                }
                if (!_buyDetails.HeaderVisible)
                {
                    _buyDetails.HeaderPanel.Visible = false;
                }

                // Panel.DoubleBuffered is protected, so reflection sets it. Paint events on these
                // four panels then draw to an off-screen buffer first.
                typeof(Panel).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, pnl1, new object[] { true });
                typeof(Panel).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, pnl2, new object[] { true });
                typeof(Panel).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, pnlHeader1, new object[] { true });
                typeof(Panel).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, pnlHeader2, new object[] { true });

                pnlMid.BackColor = Ats.MidColor;
                pnl1.BackColor = Ats.BackColor;
                pnl2.BackColor = Color.Yellow;
                pnlHeader1.BackColor = Ats.HeaderBackColor;

                // The view and shade buttons are drawn by their Paint handlers, so the designer
                // text and back colour are cleared.
                btnViewSingle.Text = btnShade.Text = btnViewDual.Text = "";
                btnViewSingle.BackColor = btnShade.BackColor = btnViewDual.BackColor = Color.Empty;

                // Refresh applies the view layout, the Ats colours and the column widths.
                Refresh();
            }
            catch (Exception ex)
            {
                // Errors are logged only when the service provider is initialized.
                if (WinFormsServiceProvider.Initialized)
                    WinFormsServiceProvider.Logger?.Error_UI(ex);
            }
        }

        #endregion

        /// <summary>
        /// Processes one snapshot taken from the buffer. Bids and offers become padded display rows
        /// with cumulative totals, depth ratios are set across both sides, and the rows are
        /// published for the display timer. The statistics window is updated if open.
        /// </summary>
        async Task MonitorChannel(OrderBookSnapshot snapshot)
        {
            // During Clear, buffered snapshots are discarded instead of drawn.
            if (_clearing)
            {
                _buffer.DiscardContentsOnce();
                return;
            }
            if (_obInfo != null && !_obInfo.IsDisposed)
                _obInfo.QueuedCount = _buffer.Length;

            if (snapshot == null)
                return;

            var timeStamp = DateTime.UtcNow;
            _newSnapShot = snapshot;
            decimal bids, offers;
            // Bids become the buy rows and offers the sell rows. Each call also returns that
            // side's visible cumulative total, which sets the depth scale.
            _newBuys = GetDisplayOrderbook(snapshot.Bids, OBSide.Buy, out bids);
            _newSells = GetDisplayOrderbook(snapshot.Offers, OBSide.Sell, out offers);
            SetDepthRatios(bids, offers);
            _newSnapShotAvailable = true;
            // Average processing time is this sum divided by the processed count. The count wraps
            // to 0 at _almostMaxInt, and the average then reads 0.
            _ssProcessTime += (DateTime.UtcNow - timeStamp).TotalMilliseconds;
            if (_ssProcessedCount < _almostMaxInt)
                _ssProcessedCount++;
            else
                _ssProcessedCount = 0;
            if (_obInfo != null && !_obInfo.IsDisposed)
            {
                _obInfo.SnapshotsProcessed = _ssProcessedCount;
                _obInfo.SnapshotsReceived = _ssReceivedCount;
                _obInfo.ProcessTime = _ssProcessedCount == 0 ? 0 : _ssProcessTime / _ssProcessedCount;
                _obInfo.AveReceiveDelay = _ssAveReceiveDelay;
            }
        }


        /// <summary>
        /// The depth scale is the larger of the two sides' visible totals, so the deeper side's
        /// last priced row reaches 1. For example, buy total 10 and sell total 40 give a max of 40,
        /// and a buy row with Total 8 gets 0.20. When both totals are 0, every ratio is 0. Padding
        /// rows have Total 0 and so get ratio 0.
        /// </summary>
        private void SetDepthRatios(decimal buyTotal, decimal sellTotal)
        {
            if (_newBuys == null || _newSells == null)
                return;
            var max = Math.Max(buyTotal, sellTotal);

            for (int i = 0; i < _newBuys.Count; i++)
            {
                if (max == 0)
                    _newBuys[i].DepthRatio = 0;
                else
                    _newBuys[i].DepthRatio = Math.Round(_newBuys[i].Total / max, 2);
            }
            for (int i = 0; i < _newSells.Count; i++)
            {
                if (max == 0)
                    _newSells[i].DepthRatio = 0;
                else
                    _newSells[i].DepthRatio = Math.Round(_newSells[i].Total / max, 2);
            }
        }
        /// <summary>
        /// Filters and enqueues an incoming snapshot and keeps the receive statistics. Exceptions
        /// are caught and ignored.
        /// </summary>
        public async void SetOrderBookSnapshot(OrderBookSnapshot snapshot)
        {
            try
            {
                // Clear calls this with an empty snapshot while _clearing is true, and that call
                // only flushes the buffer.
                if (_clearing)
                {
                    _buffer.DiscardContentsOnce();
                    return;
                }
                if (snapshot == null)
                    return;
                // Snapshots for a symbol other than the one already on show are dropped.
                if (_symbolExchange != "" && _symbolExchange != snapshot.SymbolExchange)
                    return;

                // The first snapshot carrying a currency fixes the quantity currency. After that,
                // once an instrument is selected, snapshots whose currency string differs from it
                // are dropped.
                if (_qtyCurrencyType == null && snapshot.CurrencyType != CurrencyType.None)
                {
                    _qtyCurrencyType = snapshot.CurrencyType;
                }
                else if (_selectedInstrument != null && _qtyCurrencyType != null && _selectedInstrument.GetCurrencyString(_qtyCurrencyType.Value) != _selectedInstrument.GetCurrencyString(snapshot.CurrencyType))
                {
                    return;
                }

                _symbolExchange = snapshot.SymbolExchange ?? "";

                // Average gap between snapshots. The first snapshot only starts the clock, and the
                // average is computed before the count is incremented, so it divides by the number
                // of gaps. Arrivals at 0, 100 and 250 ms give 100 after the second (100/1) and 125
                // after the third (250/2).
                if (_lastReceivedDate != DateTime.MinValue)
                {
                    _ssSumReceiveDelay += (DateTime.UtcNow - _lastReceivedDate).TotalMilliseconds;

                    _ssAveReceiveDelay = _ssReceivedCount == 0 ? 0 : _ssSumReceiveDelay / _ssReceivedCount;
                }
                _lastReceivedDate = DateTime.UtcNow;

                if (_ssReceivedCount < _almostMaxInt)
                    _ssReceivedCount++;
                else
                    _ssReceivedCount = 0;

                await _buffer.Enqueue(snapshot);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Turns one side's raw entries into exactly rows display rows, where rows = ceil(pnl1
        /// height / RowHeight); a height of 161 with RowHeight 16 gives 11. Grouped entries fill
        /// the first rows with running totals: sizes 5, 3 and 2 give totals 5, 8 and 10 and an out
        /// total of 10. The remaining rows are padded with null-price rows of size 0. Entries
        /// beyond the visible rows are not counted.
        /// </summary>
        private List<OBEntryExtended> GetDisplayOrderbook(List<OrderBookEntry> list, OBSide side, out decimal total)
        {
            try
            {
                total = 0;
                // A null list, or any exception below, returns null with a total of 0.
                if (list == null)
                    return null;
                int rows = (int)Math.Ceiling((decimal)pnlHeight / Ats.RowHeight);
                var newList = new List<OBEntryExtended>();
                var grouped = Group(list, side);
                for (int i = 0; i < rows; i++)
                {
                    if (i < grouped.Count && grouped[i].Price != null)
                        newList.Add(new OBEntryExtended
                        {
                            Price = grouped[i].Price,
                            Size = grouped[i].Size,
                            Total = total += grouped[i].Size
                        });
                    else
                        newList.Add(new OBEntryExtended
                        {
                            Price = null,
                            Size = decimal.Zero,
                            Total = decimal.Zero
                        });
                }

                return newList;
            }
            catch (Exception ex)
            {
                total = 0;
                return null;
            }
        }
        /// <summary>
        /// Rounds a price to the grouping step: offers round up and bids round down. With step 0.5
        /// and price 100.2, a sell gives 100.5 and a buy gives 100.0. Requires _groupedSize to be
        /// set.
        /// </summary>
        private decimal GroupedPrice(decimal price, OBSide side)
        {
            return side == OBSide.Sell
                ? Math.Ceiling(price / _groupedSize.Value) * _groupedSize.Value
                : Math.Floor(price / _groupedSize.Value) * _groupedSize.Value;
        }
        /// <summary>
        /// Without a grouping step the list is returned unchanged, zero sizes included. Any
        /// exception yields an empty list.
        /// </summary>
        private List<OrderBookEntry> Group(List<OrderBookEntry> list, OBSide side)
        {
            try
            {
                if (_groupedSize == null)
                    return list;

                // With a step, entries of size 0 or without a price are skipped, and sizes are
                // summed per grouped price. The OrderedDictionary keeps buckets in the order first
                // met, so row order follows the input order.
                var dic = new System.Collections.Specialized.OrderedDictionary();
                foreach (var entry in list)
                {
                    if (entry.Size == 0)
                        continue;
                    if (entry.Price == null)
                        continue;
                    var price = GroupedPrice((decimal)entry.Price, side);

                    dic[price] = (decimal)(dic[price] ?? decimal.Zero) + entry.Size;
                }
                var newList = new List<OrderBookEntry>();
                foreach (var key in dic.Keys)
                {
                    newList.Add(new OrderBookEntry
                    {
                        Price = (decimal)key,
                        Size = (decimal)dic[key]
                    });
                }

                return newList;
            }
            catch (Exception ex)
            {
                return new List<OrderBookEntry>();
            }
        }

        /// <summary>
        /// Both sides build their rows with pnl1's row count.
        /// </summary>
        int pnlHeight => pnl1.Height;

        /// <summary>
        /// Runs on a thread-pool thread, so the display work is marshalled onto the UI thread with
        /// Invoke. A disposed or clearing control skips the tick but still re-arms.
        /// </summary>
        private async void DisplayTimerCallBack(object state)
        {
            try
            {
                try
                {
                    if (IsDisposed || Disposing)
                        return;
                    if (_clearing)
                        return;
                    if (InvokeRequired)
                        Invoke(new Action(UpdateDisplay));
                    else
                        UpdateDisplay();
                }
                catch (ObjectDisposedException e)
                {
                    // Reached when the control is disposed between the checks and Invoke.
                    await WinFormsServiceProvider.Logger.Debug(e.ToString());
                    return;
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
            finally
            {
                // Re-arming in finally keeps the chain alive after errors and picks up any new
                // interval from the statistics window. After Dispose the field is null and the
                // chain stops.
                _displayTimer?.Change(_displayTimerInterval, System.Threading.Timeout.Infinite);
            }

        }

        /// <summary>
        /// Display timer diagnostics; the statistics window's reset zeroes them.
        /// </summary>
        private int _displayRunCount;
        private double _displayRunTime;
        private int _timerEnterCount;
        private double _timeBetweenTimerEnters;
        DateTime _lastTimerEnter = DateTime.MinValue;
        /// <summary>
        /// Milliseconds between display ticks; the statistics window can change it.
        /// </summary>
        private int _displayTimerInterval = 100;
        /// <summary>
        /// Runs on the UI thread each tick. Copies the last-price text set by SetLast and keeps
        /// timer statistics. When MonitorChannel has published new rows, it recomputes decimals,
        /// widens columns if needed, diff-paints both sides and updates the spread. A hidden
        /// control skips all of it.
        /// </summary>
        private void UpdateDisplay()
        {
            try
            {
                if (!Visible)
                    return;
                lblLast.Text = _lastText;
                lblLast.ForeColor = _lastTextColor;
                // The first tick only records the time, so the actual-interval average divides the
                // summed gaps by the number of gaps.
                if (_lastTimerEnter == DateTime.MinValue)
                {
                    _lastTimerEnter = DateTime.UtcNow;
                }
                else
                {
                    if (_timerEnterCount < _almostMaxInt)
                        _timerEnterCount++;
                    else
                        _timerEnterCount = 0;

                    _timeBetweenTimerEnters += (DateTime.UtcNow - _lastTimerEnter).TotalMilliseconds;
                    _lastTimerEnter = DateTime.UtcNow;
                }
                if (_obInfo != null && !_obInfo.IsDisposed)
                {
                    _obInfo.DisplayTimerInterval = _displayTimerInterval;
                    _obInfo.DisplayTimerDate = DateTime.UtcNow;
                    _obInfo.DisplayTimerActualInterval = _timeBetweenTimerEnters / _timerEnterCount;
                }

                // The lists are copied to locals and the flag lowered before painting, so rows
                // published during this run are picked up on the next tick.
                if (_newSnapShotAvailable)
                {
                    var timeStamp = DateTime.UtcNow;
                    var buys = _newBuys;
                    var sells = _newSells;
                    _newSnapShotAvailable = false;


                    var bits = new List<decimal>
                    {
                    0m,
                    0.0001m,
                    0.001m,
                    0.01m,
                    0.1m,
                    1m,
                    10m,
                    100m,
                    1000m};
                    _maxNumber = Math.Max(_newBuys.Max(x => x.Total), _newSells.Max(x => x.Total));
                    // Quantity decimals for non-default currencies drop as the largest total
                    // grows: the count of thresholds minus the index of the first threshold above
                    // the value. A largest total of 0.05 has insertion point 4, giving 5 decimals.
                    // 250 gives point 8 and 1 decimal, and 5000 gives point 9 and 0. Exactly 1 is
                    // found at index 5, giving 3.
                    var index = bits.BinarySearch(_maxNumber);
                    _showDecimals = bits.Count - (index < 0 ? ~index : index + 1);
                    // Padding rows count as price 0. A full SetColWidths runs only when the
                    // largest price's text is wider than both price columns.
                    _maxPrice = Math.Max(buys.Max(x => x.Price.GetValueOrDefault()), sells.Max(x => x.Price.GetValueOrDefault()));

                    var size = TextRenderer.MeasureText(_instrumentInfo.FormatPrice(_maxPrice), Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                    if (size.Width > Math.Max(_buyDetails.PriceColumn?.Width ?? 0, _sellDetails.PriceColumn?.Width ?? 0))
                    {
                        SetColWidths();
                    }

                    // Diff-paints each side against its current rows; this also installs the new
                    // lists as each side's Entries.
                    UpdateDisplay(buys, OBSide.Buy);
                    UpdateDisplay(sells, OBSide.Sell);
                    // Spread is the first sell row's price minus the first buy row's price. It
                    // stays null if either first row has no price.
                    decimal? spread = null;
                    if (buys[0].Price != null && sells[0].Price != null)
                    {
                        spread = (decimal)sells[0].Price - (decimal)buys[0].Price;
                    }
                    // While loading, a first non-null spread forces UpdateSpread even if it equals
                    // the stored one; UpdateSpread then hides the loading indicator.
                    if (spread != _spread || (_busyLoading && spread != null))
                    {
                        _spread = spread;
                        UpdateSpread();
                    }
                    if (_displayRunCount < _almostMaxInt)
                        _displayRunCount++;
                    else
                        _displayRunCount = 0;
                    _displayRunTime += (DateTime.UtcNow - timeStamp).TotalMilliseconds;

                    if (_obInfo != null && !_obInfo.IsDisposed)
                    {
                        _obInfo.DisplayTimerInterval = _displayTimerInterval;
                        _obInfo.DisplayTimerDate = DateTime.UtcNow;
                        _obInfo.DisplayProcessTime = _displayRunTime / _displayRunCount;
                    }
                }
                else if (_obInfo != null && !_obInfo.IsDisposed)
                {
                    // Counts ticks that had no new data, wrapping at _almostMaxInt.
                    if (_obInfo.NothingToProcess < _almostMaxInt)
                        _obInfo.NothingToProcess++;
                    else
                        _obInfo.NothingToProcess = 0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Paints only the cells whose values changed, then leaves newList as the side's Entries.
        /// An empty newList blanks every row, and Clear relies on that.
        /// </summary>
        private void UpdateDisplay(List<OBEntryExtended> newList, OBSide side)
        {
            try
            {
                var details = side == OBSide.Sell ? _sellDetails : _buyDetails;
                // The Graphics draws straight onto the panel, outside any paint event, and is
                // disposed when the method exits.
                using var g = details.Pnl.CreateGraphics();
                label1.Text = $"{g == null}";

                // Row count comes from pnl1's height for both sides, matching GetDisplayOrderbook.
                int rows = (int)Math.Ceiling((decimal)pnlHeight / Ats.RowHeight);
                var curList = details.Entries;
                details.Entries = newList;

                var colPrice = details.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
                var colVol = details.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
                var colTotal = details.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);

                for (int i = 0; i < rows; i++)
                {
                    var hit = new CellHit();
                    hit.RowIndex = i;
                    hit.Side = side;
                    // Rows present in both lists compare price and depth ratio (the price cell
                    // also carries the depth bar), size, and total separately, and repaint only
                    // the cells that differ.
                    if ((i < curList.Count) && (i < details.Entries.Count))
                    {
                        if (details.Entries[i].Price != curList[i].Price || details.Entries[i].DepthRatio != curList[i].DepthRatio)
                        {
                            hit.Column = colPrice;
                            hit.Value = details.Entries[i].Price;
                            // Padding rows have no price, so their cells are painted blank and
                            // without a depth bar.
                            hit.DepthRatio = details.Entries[i].Price == null ? null : details.Entries[i].DepthRatio;
                            PaintCell(hit, g);
                        }
                        if (details.Entries[i].Size != curList[i].Size)
                        {
                            hit.Column = colVol;
                            hit.Value = details.Entries[i].Price == null ? null : details.Entries[i].Size;
                            hit.DepthRatio = null;
                            PaintCell(hit, g);
                        }
                        if (details.Entries[i].Total != curList[i].Total)
                        {
                            hit.Column = colTotal;
                            hit.Value = details.Entries[i].Price == null ? null : details.Entries[i].Total;
                            hit.DepthRatio = null;
                            PaintCell(hit, g);
                        }
                    }
                    else
                    {
                        // Rows present in only one list are drawn in full when the new row has a
                        // price.
                        if (i < details.Entries.Count && details.Entries[i].Price != null)
                        {
                            hit.Column = colPrice;
                            hit.Value = details.Entries[i].Price;
                            hit.DepthRatio = details.Entries[i].DepthRatio;
                            PaintCell(hit, g);
                            hit.Column = colVol;
                            hit.Value = details.Entries[i].Size;
                            hit.DepthRatio = null;
                            PaintCell(hit, g);
                            hit.Column = colTotal;
                            hit.Value = details.Entries[i].Total;
                            hit.DepthRatio = null;
                            PaintCell(hit, g);
                        }
                        else
                        {
                            // Otherwise the row is painted as background only.
                            hit.Value = null;
                            hit.DepthRatio = null;
                            hit.Column = colPrice;
                            PaintCell(hit, g);
                            hit.Column = colVol;
                            PaintCell(hit, g);
                            hit.Column = colTotal;
                            PaintCell(hit, g);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                label1.Text = ex.Message ?? "";
            }
        }

        /// <summary>
        /// Called when the spread changes. Ends the loading state, recomputes column widths once
        /// after Clear, then shows the spread or empties the label when it is null.
        /// </summary>
        private void UpdateSpread()
        {
            SetLoadingState(false);
            if (_resetPriceColOnNewData)
            {
                SetColWidths();
                _resetPriceColOnNewData = false;
            }
            if (_spread == null)
            {
                lblSpread.Text = "";
                return;
            }
            lblSpread.Text = _instrumentInfo.FormatPrice((decimal)_spread) + " Spread";
        }

        /// <summary>
        /// Resets the book for a new instrument or currency. _clearing goes up first so snapshot
        /// intake discards anything arriving, then the display timer stops and pending rows are
        /// dropped.
        /// </summary>
        public void Clear()
        {
            _clearing = true;
            _symbolExchange = "";
            _displayTimer?.Change(-1, -1);
            _qtyCurrencyType = null;
            _newBuys = null;
            _newSells = null;
            _newSnapShotAvailable = false;
            // Diff-painting against empty lists blanks every visible row on both panels.
            UpdateDisplay(new List<OBEntryExtended>(), OBSide.Buy);
            UpdateDisplay(new List<OBEntryExtended>(), OBSide.Sell);
            Ats.CurrentBuyOpenOrderPrices.Clear();
            Ats.CurrentSellOpenOrderPrices.Clear();
            // With _clearing set, this call only flushes the buffer.
            SetOrderBookSnapshot(new OrderBookSnapshot
            {
                Bids = new List<OrderBookEntry>(),
                Offers = new List<OrderBookEntry>(),
            });
            // Empty entries make the next diff-paint draw every new row in full.
            _sellDetails.Entries = new List<OBEntryExtended>();
            _buyDetails.Entries = new List<OBEntryExtended>();
            Ats.PriceCurrency = "";
            Ats.QtyCurrency = "";
            _last = null;
            lblLast.Text = "";
            // New, empty open-order price sets replace the cleared ones.
            Ats.CurrentBuyOpenOrderPrices = new SWConcDictionary<decimal, object>();
            Ats.CurrentSellOpenOrderPrices = new SWConcDictionary<decimal, object>();
            // Without a price increment, Refresh labels the grouping button "unspecified" and
            // drops any grouping.
            Ats.PriceIncrement = null;
            _resetPriceColOnNewData = true;
            // The timer restarts before _clearing is lowered, so intake resumes only after the
            // reset is complete.
            _displayTimer?.Change(_displayTimerInterval, -1);
            _clearing = false;
        }

        /// <summary>
        /// Shows the loading indicator in the middle strip; UpdateSpread ends it.
        /// </summary>
        public void BusyLoading()
        {
            SetLoadingState(isBusyLoading: true);
        }

        /// <summary>
        /// Text and colour for lblLast. SetLast writes them and the next display tick copies them
        /// onto the label.
        /// </summary>
        private string _lastText = "";
        private Color _lastTextColor = Color.Empty;
        decimal? _spread;
        decimal? _last;

        /// <summary>
        /// Records the last price as text with a direction arrow; no control is touched here.
        /// Unchanged values are ignored. A rise gets "↑ " and the buy colour, a fall "↓ " and the
        /// sell colour, and a first or null value keeps the spread font colour without an arrow.
        /// For example, 100 then 101 with two decimals gives "↑ 101.00".
        /// </summary>
        public void SetLast(decimal? last)
        {
            if (Disposing)
                return;
            if (last == _last)
                return;
            var arrow = "";
            _lastTextColor = Ats.SpreadFontColor;
            if (_last != null && last != null)
            {
                bool up = _last < last;
                arrow = up ? "↑ " : "↓ ";
                _lastTextColor = up ? Ats.TextBuyColor : Ats.TextSellColor;
            }

            _last = last;
            _lastText = last != null ? arrow + _instrumentInfo.FormatPrice((decimal)last) : "";
        }

        /// <summary>
        /// Instrument whose currencies feed the quantity menu, the quantity formatting and the
        /// currency filter; null until one is selected.
        /// </summary>
        private SWInstrument_Display _selectedInstrument;

        /// <summary>
        /// A null instrument clears the book, shows loading and forgets the selection.
        /// </summary>
        public async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (instrument == null)
            {
                ClearInstrumentSelection();
                _selectedInstrument = null;
                return;
            }
            // A different exchange, site or symbol clears the book, fixes the symbol filter, and
            // copies currency, decimals and price step into Ats. Reselecting the same instrument
            // only stores the new object.
            if (_selectedInstrument == null || _selectedInstrument.ExchangeName != instrument.ExchangeName || _selectedInstrument.ExchangeSite != instrument.ExchangeSite || _selectedInstrument.SymbolSW != instrument.SymbolSW)
            {
                ClearInstrumentSelection();
                _symbolExchange = instrument.SymbolExchange;

                SuspendLayout();
                Ats.PriceCurrency = instrument.QuoteCurrency;
                Ats.DefaultQtyCurrency = instrument.GetDefaultQuantityCurrency();
                Ats.QtyDecimals = MITEVEX.Core.Utilities.NumberUtils.GetDecimals(instrument.QuantityStepSize);
                Ats.PriceDecimals = MITEVEX.Core.Utilities.NumberUtils.GetDecimals(instrument.PriceStepSize);
                Ats.PriceIncrement = instrument.PriceStepSize;
                ResumeLayout();
            }

            _selectedInstrument = instrument;

            // When a key id is set, its first six characters go into the buffer name; otherwise
            // that part is left out.
            var keyText = instrument.ApiKeyUniqueId.IsNullOrEmpty() ? "" : instrument.ApiKeyUniqueId.ToString().Substring(0, 6) + "...|";

            _buffer.Name = $"{_bufferNameBase}|{instrument.ExchangeName}|{keyText}{instrument.SymbolSW}";
        }

        /// <summary>
        /// Clear followed by the loading indicator; used whenever the instrument changes or is
        /// removed.
        /// </summary>
        public void ClearInstrumentSelection()
        {
            Clear();
            BusyLoading();
        }

        public async Task SelectNewAccount(ISWExchange account, ExchangeName? exchangeName = null)
        {
        }

        /// <summary>
        /// Rebuilds the buy open-order markers from the given prices, counting duplicates: 10, 10
        /// and 11 give {10: 2, 11: 1}.
        /// </summary>
        public void CurrentOpenBuyOrderPrices(List<decimal> buyOrderPrices)
        {
            _buyOpenOrders.Clear();
            Ats.CurrentBuyOpenOrderPrices.Clear();
            foreach (var price in buyOrderPrices)
            {
                Ats.CurrentBuyOpenOrderPrices.TryAdd(price, null);
                _buyOpenOrders[price] = !_buyOpenOrders.ContainsKey(price) ? 1 : _buyOpenOrders[price] + 1;
            }
            // The panel is repainted only when both sides have rows.
            if (_buyDetails?.Entries?.Count == 0 || _sellDetails?.Entries?.Count == 0)
                return;
            _buyDetails.Pnl.Invalidate();
        }
        /// <summary>
        /// Same for the sell side, repainting the sell panel.
        /// </summary>
        public void CurrentOpenSellOrderPrices(List<decimal> sellOrderPrices)
        {
            _sellOpenOrders.Clear();
            Ats.CurrentSellOpenOrderPrices.Clear();
            foreach (var price in sellOrderPrices)
            {
                Ats.CurrentSellOpenOrderPrices.TryAdd(price, null);
                _sellOpenOrders[price] = !_sellOpenOrders.ContainsKey(price) ? 1 : _sellOpenOrders[price] + 1;
            }
            if (_buyDetails?.Entries?.Count == 0 || _sellDetails?.Entries?.Count == 0)
                return;
            _sellDetails.Pnl.Invalidate();
        }

        private void RefreshGrouping()
        {
            Group(_sellDetails.RawData, OBSide.Sell);
            Group(_buyDetails.RawData, OBSide.Buy);
        }

        SemaphoreSlim _marketSlim = new SemaphoreSlim(1);

        private async Task UpdateMaketPriceMove()
        {
            try
            {
                if (_marketSlim.CurrentCount == 0)
                    return;
                await _marketSlim.WaitAsync();
                if (MarketQty != null && MarketSide != OBSide.None)
                {
                    var details = MarketSide == OBSide.Buy ? _buyDetails : _sellDetails;
                    foreach (var entry in details.Entries)
                    {
                        if (entry.Total > MarketQty.Value)
                            continue;
                        var price = entry.Price.Value;
                    }
                }
            }
            finally
            {
                _marketSlim.Release();
            }
        }


        /// <summary>
        /// Busy hides the last/spread table and fills the middle strip with the loading label. Not
        /// busy restores the table.
        /// </summary>
        private void SetLoadingState(bool isBusyLoading)
        {
            if (isBusyLoading)
            {
                _busyLoading = true;
                tlpMid.Visible = false;
                lblLoading.Dock = DockStyle.Fill;
                lblLoading.Visible = true;
                // Without Ats.LoadingImage the label shows "Loading..."; otherwise it shows the
                // image centred with no text.
                if (Ats.LoadingImage == null)
                {
                    lblLoading.Text = "Loading...";
                    return;
                }
                lblLoading.Text = "";
                lblLoading.Image = Ats.LoadingImage;
                lblLoading.ImageAlign = ContentAlignment.MiddleCenter;
                lblLoading.Refresh();
                return;
            }
            _busyLoading = false;
            tlpMid.Dock = DockStyle.Fill;
            tlpMid.Visible = true;
            lblLoading.Visible = false;
        }

        /// <summary>
        /// Replays the last accepted snapshot through the normal intake, so it is regrouped and cut
        /// to the current row count. Nothing happens before a first snapshot. The replay also
        /// counts as a received snapshot in the statistics.
        /// </summary>
        private void ResetOrderbook()
        {
            SetOrderBookSnapshot(_newSnapShot);
        }
        private void DebugPaint(Panel pnl)
        {
            TextRenderer.DrawText(pnl.CreateGraphics(), "Here", Font, pnl.ClientRectangle, Color.White);
        }
        /// <summary>
        /// Recomputes column widths for both sides from one shared sample, so matching columns on
        /// the two sides measure alike. All four panels are then invalidated so the new layout is
        /// painted.
        /// </summary>
        private void SetColWidths()
        {
            try
            {
                if (_sellDetails?.Pnl == null || _buyDetails?.Pnl == null)
                    return;
                // The sample takes up to the taller panel's row count from each side, sell rows
                // first.
                var sumRows = (int)Math.Ceiling((decimal)Math.Max(pnl1.Height, pnl2.Height) / Ats.RowHeight);

                var take = Math.Min(sumRows, _sellDetails.Entries.Count);
                var list = _sellDetails.Entries.Take(take).ToList();
                take = Math.Min(sumRows, _buyDetails.Entries.Count);
                list.AddRange(_buyDetails.Entries.Take(take));

                SetColWidths(list, _sellDetails);
                SetColWidths(list, _buyDetails);

                pnl1.Invalidate();
                pnl2.Invalidate();
                pnlHeader1.Invalidate();
                pnlHeader2.Invalidate();
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// Lays out one side's columns: shows or hides Total, measures minimum widths, assigns
        /// widths, then assigns X positions in Index order.
        /// </summary>
        private void SetColWidths(List<OBEntryExtended> list, SideDetails details)
        {
            try
            {
                var columns = details.Columns;
                var column_Price = columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
                var column_Vol = columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
                var column_Total = columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);
                var minWidth = columns.Sum(x => x.MinWidth);
                var width = columns.Sum(x => x.Width);
                label2.Text = $"width: {width}, min: {minWidth}, PnlWidth: {details.Pnl.Width}";
                if (column_Total != null)
                {
                    // Uses the MinWidth values from the previous pass, before they are remeasured
                    // below. For example, 60 + 70 + 80 = 210, and 210 × 0.9 = 189 exceeds a 180 px
                    // panel, so Total is hidden.
                    if (minWidth * 0.9 > details.Pnl.Width)
                    {
                        column_Total.Visible = false;
                    }
                    else
                    {
                        column_Total.Visible = true;
                    }
                }

                // Minimum widths restart from the caption width on each call, so they can shrink
                // when captions or data get shorter.
                foreach (var column in columns)
                {
                    var size = TextRenderer.MeasureText(column.Name ?? "", Ats.Font, new Size(200, 200), TextFormatFlags.NoPadding);
                    column.MinWidth = size.Width;
                }

                int minChange = 0;
                var sumRows = (int)Math.Ceiling((decimal)details.Pnl.Height / Ats.RowHeight);
                int count = 0;
                // Grows the minimums to the widest formatted price (plus TextOffset), quantity and
                // total. The loop stops after sumRows + 1 entries of the combined list.
                foreach (var entry in list)
                {
                    var strPrice = entry.Price != null ? _instrumentInfo.FormatPrice((decimal)entry.Price) : "";
                    var size = TextRenderer.MeasureText(strPrice, Ats.Font, new Size(200, 200), TextFormatFlags.NoPadding);
                    minChange = Math.Max(column_Price.MinWidth, size.Width + column_Price.TextOffset);
                    if (minChange > column_Price.MinWidth)
                        column_Price.MinWidth = minChange;

                    strPrice = _instrumentInfo.FormatQty(entry.Size);
                    size = TextRenderer.MeasureText(strPrice, Ats.Font, new Size(200, 200), TextFormatFlags.NoPadding);
                    column_Vol.MinWidth = Math.Max(column_Vol.MinWidth, size.Width);

                    strPrice = _instrumentInfo.FormatQty(entry.Total);
                    size = TextRenderer.MeasureText(strPrice, Ats.Font, new Size(200, 200), TextFormatFlags.NoPadding);
                    column_Total.MinWidth = Math.Max(column_Total.MinWidth, size.Width);

                    count++;
                    if (count > sumRows)
                        break;
                }

                // Every column's minimum then gets its TextOffset added.
                foreach (var column in columns)
                    column.MinWidth += column.TextOffset;

                // Only visible columns take part; with none visible, positions are left unchanged.
                var orderedCols = columns.Where(x => x.Visible).OrderBy(x => x.MinWidth).ToList();
                if (orderedCols.Count == 0)
                    return;

                // Price gets its minimum plus 4 px.
                column_Price.Width = column_Price.MinWidth + 4;

                int remaining = details.Pnl.Width - column_Price.Width;
                // The other visible columns share what remains, from the widest minimum down. Each
                // gets the larger of its minimum and an equal share of what is left. With panel
                // 300 and price 60, 240 remains: Total (min 90) gets max(90, 120) = 120, then Qty
                // (min 50) gets max(50, 120) = 120.
                var leftoverCols = columns.Where(x => x.Visible && x.ColumnType != OBColumnType.Price).OrderBy(x => x.MinWidth).ToList();
                for (int i = leftoverCols.Count - 1; i >= 0; i--)
                {
                    var FloatWidth = ((double)remaining) / (i + 1);
                    leftoverCols[i].Width = Math.Max(leftoverCols[i].MinWidth, (int)Math.Round(FloatWidth));
                    remaining -= leftoverCols[i].Width;
                }
                // Width left over goes to the visible column with the largest minimum. If the
                // columns overflow the panel, nothing is taken back.
                var remainingRightTube = details.Pnl.Width - orderedCols.Sum(x => x.Width);
                orderedCols.Last().Width += Math.Max(remainingRightTube, 0);

                // Left-to-right placement starts at 0. Right-to-left placement puts the last
                // column by Index at the right edge and works leftward, so any slack ends up on
                // the left.
                orderedCols = orderedCols.OrderBy(x => x.Index).ToList();

                if (!details.RightToLeft)
                {
                    int x = 0;
                    for (int i = 0; i < orderedCols.Count; i++)
                    {
                        orderedCols[i].X = x;
                        x += orderedCols[i].Width;
                    }
                }
                else
                {
                    var x = details.Pnl.Width;
                    for (int i = orderedCols.Count - 1; i >= 0; i--)
                    {
                        orderedCols[i].X = x - orderedCols[i].Width;
                        x -= orderedCols[i].Width;
                    }
                }
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Maps a point on a side panel to side, column and row, and moves the hover highlight
        /// through Hit. Returns null outside the panel, or on an existing row with no column under
        /// the point.
        /// </summary>
        private CellHit HitTest(Panel pnl, Point point)
        {
            try
            {

                if (point.X < 0 || point.X > pnl.Width || point.Y < 0 || point.Y > pnl.Height)
                    return null;
                // Points on any panel other than the two side panels give null.
                var details = _sellDetails.Pnl == pnl ? _sellDetails : _buyDetails.Pnl == pnl ? _buyDetails : null;
                if (details == null)
                    return null;
                var hit = new CellHit();
                hit.Side = details.Side;
                hit.Column = null;
                // A column covers X up to, but not including, X + Width; hidden columns never
                // match.
                var columnn = details.Columns.SingleOrDefault(x => x.Visible && (x.X <= point.X) && ((x.X + x.Width) > point.X));
                if (columnn != null)
                    hit.Column = columnn;
                hit.RowIndex = -1;
                if (hit.Side != OBSide.None)
                {
                    // The row is counted from the side's start edge as ceil(distance / RowHeight)
                    // - 1, with 0 clamped to row 0. With RowHeight 16 on an upward side of height
                    // 160, Y 150 is distance 10, giving row 0, and Y 143 is distance 17, giving
                    // row 1.
                    var index = (int)Math.Ceiling((decimal)(details.Direction == OrderDirection.Up ? pnl.Height - point.Y : point.Y) / Ats.RowHeight) - 1;
                    if (index == -1)
                        index = 0;
                    hit.RowIndex = index;
                    var entries = hit.Side == OBSide.Sell ? _sellDetails.Entries : hit.Side == OBSide.Buy ? _buyDetails.Entries : new List<OBEntryExtended>();
                    if (entries.Count > index)
                    {
                        // Qty and Total values are null on padding rows.
                        if (hit.Column == null)
                            return null;
                        switch (hit.Column.ColumnType)
                        {
                            case OBColumnType.Price:
                                hit.Value = entries[index].Price;
                                break;
                            case OBColumnType.Qty:
                                hit.Value = entries[index].Price == null ? null : entries[index].Size;
                                break;
                            case OBColumnType.Total:
                                hit.Value = entries[index].Price == null ? null : entries[index].Total;
                                break;
                        }
                    }
                }

                Hit(hit);
                return hit;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Paints every column of one row. Without a Graphics argument, one is created from the
        /// side's panel.
        /// </summary>
        private void PaintRow(OBSide side, int row, Graphics graphics = null)
        {
            try
            {
                var details = side == OBSide.Sell ? _sellDetails : _buyDetails;
                if (graphics == null)
                    graphics = details.Pnl.CreateGraphics();
                foreach (var column in details.Columns)
                {
                    var hit = new CellHit() { Column = column, RowIndex = row, Side = side };
                    // Rows beyond Entries keep a null value and get background only.
                    if (details.Entries.Count > row)
                    {
                        switch (column.ColumnType)
                        {
                            case OBColumnType.Price:
                                hit.Value = details.Entries[row].Price;
                                hit.DepthRatio = details.Entries[row].Price == null ? null : details.Entries[row].DepthRatio;
                                break;
                            case OBColumnType.Qty:
                                hit.Value = details.Entries[row].Price == null ? null : details.Entries[row].Size;
                                hit.DepthRatio = null;
                                break;
                            case OBColumnType.Total:
                                hit.Value = details.Entries[row].Price == null ? null : details.Entries[row].Total;
                                hit.DepthRatio = null;
                                break;
                        }
                    }
                    PaintCell(hit, graphics);
                }
            }
            catch (Exception ex)
            {
            }
        }



        /// <summary>
        /// Turns a cell into its rectangle. Hidden columns, side None, row -1 and hidden sides are
        /// skipped.
        /// </summary>
        private void PaintCell(CellHit cell, Graphics graphics)
        {
            try
            {
                if (!cell.Column.Visible)
                    return;
                if (cell.Side == OBSide.None)
                    return;
                if (cell.RowIndex == -1)
                    return;
                var details = cell.Side == OBSide.Sell ? _sellDetails : _buyDetails;
                if (!details.Show)
                    return;
                // Upward sides measure from the panel bottom: top = height - (row + 1) ×
                // RowHeight. With height 160 and RowHeight 16, row 0 gives 144 and row 2 gives
                // 112. Downward sides use row × RowHeight.
                var oriY = details.Direction == OrderDirection.Up ? -1 : 1;
                var startY = details.Direction == OrderDirection.Up ? details.Pnl.Height : 0;
                var deltaY = cell.RowIndex + (details.Direction == OrderDirection.Up ? 1 : 0);
                Rectangle rectangle = new Rectangle(cell.Column.X, startY + (oriY * deltaY * Ats.RowHeight), cell.Column.Width, Ats.RowHeight);
                drawCell(rectangle, cell.RowIndex, cell, graphics, details);
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Draws one cell: background, depth bar, formatted text with optional dimmed digits,
        /// open-order dot, and grid.
        /// </summary>
        private void drawCell(Rectangle rectangle, int index, CellHit cell, Graphics graphics, SideDetails details)
        {
            // Cells whose value is -999 get background and bar but no text; ClearQuantities writes
            // this value into sizes and totals.
            int btn = -999;
            // Rows alternate two colours by parity. The hover colour, then the press colour,
            // override it for the whole row on that side.
            var bgColor = index % 2 == 0 ? Ats.RowColor1 : Ats.RowColor2;
            if (_hoverCell != null)
            {
                if (_hoverCell.Side == cell.Side)
                {
                    if (_hoverCell.RowIndex == cell.RowIndex)
                        bgColor = Ats.HoverBackColor;
                }
            }
            if (_mouseDownCell != null)
            {
                if (_mouseDownCell.Side == cell.Side)
                {
                    if (_mouseDownCell.RowIndex == cell.RowIndex)
                        bgColor = Ats.MouseDownColor;
                }
            }
            SolidBrush b = new SolidBrush(bgColor);
            graphics.FillRectangle(b, rectangle);

            // The depth bar covers DepthRatio of the cell width, in the side's colour at alpha 50.
            // In dual view the buy bar grows from the right edge: width 80 and ratio 0.25 give a
            // 20 px bar at X + 60.
            if (cell.DepthRatio != null)
            {
                Rectangle r;
                if (Ats.View == OBView.Dual && details.Side == OBSide.Buy)
                {
                    r = new Rectangle(rectangle.X + (int)((1 - cell.DepthRatio.Value) * rectangle.Width), rectangle.Y, (int)(cell.DepthRatio.Value * rectangle.Width), rectangle.Height);
                }
                else
                    r = new Rectangle(rectangle.X, rectangle.Y, (int)(cell.DepthRatio.Value * rectangle.Width), rectangle.Height);
                var col = details.Side == OBSide.Buy ? Ats.TextBuyColor : Ats.TextSellColor;
                SolidBrush c = new SolidBrush(Color.FromArgb(50, col));
                graphics.FillRectangle(c, r);
            }

            if (cell.Value != null)
            {
                if (cell.Value != btn)
                {
                    // The text box shifts right by TextOffset for left alignment and is TextOffset
                    // narrower, which leaves a gap on the right for right-aligned text.
                    var margin = cell.Column.TextAlign == TextFormatFlags.Left ? cell.Column.TextOffset : 0;
                    Rectangle textRect = new Rectangle(rectangle.X + margin, rectangle.Y, rectangle.Width - cell.Column.TextOffset, rectangle.Height);
                    // Prices take the side's colour; quantities and totals take their own colours.
                    Color color = Ats.HeaderForeColor;
                    switch (cell.Column.ColumnType)
                    {
                        case OBColumnType.Price:
                            color = details.Side == OBSide.Buy ? Ats.TextBuyColor : Ats.TextSellColor;
                            break;
                        case OBColumnType.Qty:
                            color = Ats.TextQtyColor;
                            break;
                        case OBColumnType.Total:
                            color = Ats.TextTotalColor;
                            break;
                    }
                    string textStr = null;
                    switch (cell.Column.ColumnType)
                    {
                        case OBColumnType.Price:
                            {
                                textStr = _instrumentInfo.FormatPrice((decimal)cell.Value);
                                if (_groupedSize != null)
                                {
                                    // Grouping changes the price decimals. Steps of 1 or more show
                                    // none. Smaller steps show |floor(log10(step))| decimals: 0.05
                                    // gives 2 and 0.5 gives 1.
                                    if (_groupedSize.Value >= 1)
                                        textStr = $"{cell.Value:N0}";
                                    else
                                    {
                                        var fl = (int)Math.Abs(Math.Floor(Math.Log10(decimal.ToDouble(Math.Abs(_groupedSize.Value)))));
                                        textStr = ((decimal)cell.Value).ToString($"N{fl}");
                                    }
                                }
                                break;
                            }
                        case OBColumnType.Qty:
                        case OBColumnType.Total:
                            {
                                // Quantities in a currency other than the instrument default use
                                // _showDecimals from the largest total; the default currency uses
                                // the instrument's quantity decimals.
                                textStr = _ats.QtyCurrency != _selectedInstrument.GetDefaultQuantityCurrency() ? ((decimal)cell.Value).ToString($"N{_showDecimals}") : _instrumentInfo.FormatQty((decimal)cell.Value);
                                break;
                            }
                    }
                    if (_shadeChecked)
                    {
                        var tSize = TextRenderer.MeasureText(graphics, textStr, Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                        if (cell.Column.TextAlign == TextFormatFlags.Left)
                        {
                            var trect = new Rectangle(textRect.Left, textRect.Top, tSize.Width, textRect.Height);
                            TextRenderer.DrawText(graphics, textStr, Ats.Font, trect, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                            graphics.DrawRectangle(new Pen(Color.Red), trect);
                        }
                        else if (cell.Column.ColumnType == OBColumnType.Price)
                        {
                            // Prices below 0.1 dim their leading zeros and points. For example,
                            // "0.00045" splits into "0.000", blended half-and-half with the
                            // background, and "45" in full colour.
                            if (_maxPrice < 0.1m)
                            {
                                int firstLeadingDigit = 0;
                                for (; firstLeadingDigit <= textStr.Length - 1; firstLeadingDigit++)
                                {
                                    if (textStr[firstLeadingDigit] != '0' && textStr[firstLeadingDigit] != '.')
                                    {
                                        break;
                                    }
                                }
                                var first = textStr.Substring(0, firstLeadingDigit);
                                var second = textStr.Substring(firstLeadingDigit, textStr.Length - firstLeadingDigit);
                                var blend = 1;
                                var blendColor = Color.FromArgb((color.R + (bgColor.R * blend)) / (blend + 1), (color.G + (bgColor.G * blend)) / (blend + 1), (color.B + (bgColor.B * blend)) / (blend + 1));
                                var firstSize = TextRenderer.MeasureText(graphics, first, Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                                var secondSize = TextRenderer.MeasureText(graphics, second, Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                                // Parts that measure empty are not drawn. The first part starts
                                // where the whole right-aligned text would start, and the second
                                // ends at the right edge.
                                if (firstSize != Size.Empty)
                                {
                                    var trect1 = new Rectangle(textRect.Left + (textRect.Width - tSize.Width), textRect.Top, firstSize.Width, textRect.Height);
                                    TextRenderer.DrawText(graphics, first, Ats.Font, trect1, blendColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                                }
                                if (secondSize != Size.Empty)
                                {
                                    var trect2 = new Rectangle(textRect.Left + (textRect.Width - secondSize.Width), textRect.Top, secondSize.Width, textRect.Height);
                                    TextRenderer.DrawText(graphics, second, Ats.Font, trect2, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                                }
                            }
                            else
                            {
                                TextRenderer.DrawText(graphics, textStr, Ats.Font, textRect, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | cell.Column.TextAlign);
                            }
                        }
                        else if (_ats.QtyDecimals > _showDecimals && (_ats.QtyCurrency == _selectedInstrument.GetDefaultQuantityCurrency()))
                        {
                            // In the default quantity currency, decimals beyond _showDecimals are
                            // dimmed, one part text to three parts background. With 4 quantity
                            // decimals and _showDecimals 1, "12.3456" becomes "12.3" plus a dimmed
                            // "456". With _showDecimals 0, the -1 adjustment also dims the point,
                            // giving "12" and ".3456".
                            int showDecimalAdj = _showDecimals == 0 ? -1 : _showDecimals;
                            var first = textStr.Substring(0, textStr.Length - (_ats.QtyDecimals - showDecimalAdj));
                            var second = textStr.Substring(first.Length, _ats.QtyDecimals - showDecimalAdj);
                            var firstSize = Size.Empty;
                            var secondSize = Size.Empty;
                            Rectangle tRect1 = Rectangle.Empty;
                            Rectangle tRect2 = Rectangle.Empty;
                            var blend = 3;
                            var blendColor = Color.FromArgb((color.R + (bgColor.R * blend)) / (blend + 1), (color.G + (bgColor.G * blend)) / (blend + 1), (color.B + (bgColor.B * blend)) / (blend + 1));

                            firstSize = TextRenderer.MeasureText(graphics, first, Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                            secondSize = TextRenderer.MeasureText(graphics, second, Ats.Font, new Size(1000, 1000), TextFormatFlags.NoPadding);
                            if (firstSize != Size.Empty)
                            {
                                tRect1 = new Rectangle(textRect.Left + (textRect.Width - tSize.Width), textRect.Top, firstSize.Width, textRect.Height);
                                TextRenderer.DrawText(graphics, first, Ats.Font, tRect1, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                            }
                            if (secondSize != Size.Empty)
                            {
                                tRect2 = new Rectangle(textRect.Left + (textRect.Width - secondSize.Width), textRect.Top, secondSize.Width, textRect.Height);
                                TextRenderer.DrawText(graphics, second, Ats.Font, tRect2, blendColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                            }
                        }
                        else
                        {
                            TextRenderer.DrawText(graphics, textStr, Ats.Font, textRect, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | cell.Column.TextAlign);
                        }
                    }
                    else
                    {
                        TextRenderer.DrawText(graphics, textStr, Ats.Font, textRect, color, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter | cell.Column.TextAlign);
                    }

                    // Open-order dot: a price cell gets one when its price is an open-order price
                    // or, with grouping on, when any open-order price falls in this grouped
                    // bucket.
                    var dic = cell.Side == OBSide.Buy ? _buyOpenOrders : _sellOpenOrders;
                    if (cell.Column.ColumnType == OBColumnType.Price && (dic.Count > 0))
                    {
                        if ((dic.ContainsKey((decimal)cell.Value)) || _groupedSize != null && dic.Keys.Select(x=> GroupedPrice(x, cell.Side)).Contains((decimal)cell.Value))
                        {
                            var sm = graphics.SmoothingMode;
                            graphics.SmoothingMode = SmoothingMode.AntiAlias;
                            // The dot is a third of the row height across, 2 px in from the left
                            // and vertically centred. The smoothing mode is restored afterwards.
                            var size = rectangle.Height/3;
                            Rectangle outerRect = new Rectangle(rectangle.X + 2, rectangle.Y + size, size, size);
                            graphics.FillEllipse(new SolidBrush(Ats.DotColor), outerRect);
                            graphics.SmoothingMode = sm;
                        }
                    }
                }
            }

            // Each cell gets its own outline when the grid is enabled.
            if (Ats.ShowGrid)
            {
                Pen pen = new Pen(Ats.GridColor);
                graphics.DrawRectangle(pen, rectangle);
            }
        }

        /// <summary>
        /// Moves the hover highlight. The first hover paints its row, and a change of cell repaints
        /// both the old and new rows so the old highlight disappears.
        /// </summary>
        private void Hit(CellHit cell)
        {
            try
            {
                if (_hoverCell == null)
                {
                    _hoverCell = cell;
                    PaintRow(cell.Side, cell.RowIndex);
                }
                if (!_hoverCell.Equals(cell))
                {
                    _previousHoverCell = _hoverCell;
                    _hoverCell = cell;
                    PaintRow(_previousHoverCell.Side, _previousHoverCell.RowIndex);
                    PaintRow(_hoverCell.Side, _hoverCell.RowIndex);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Draws a view icon in a centred 14 px square. Single view shows sell over buy as two
        /// stacked bars; dual view shows buy and sell side by side. An unselected icon mixes each
        /// colour half with the button background, so (255, 0, 0) over black gives (127, 0, 0).
        /// </summary>
        private void PaintBtnView(Button btn, Graphics g, OBView view, bool selected)
        {
            var p = 14;
            var back = btn.BackColor;
            if (view == OBView.Single)
            {
                var rect = new Rectangle((btn.Width - p) / 2, (btn.Height - p) / 2, p, p / 2 - 1);
                var col = Ats.TextSellColor;
                col = selected ? col : Color.FromArgb((col.R + back.R) / 2, (col.G + back.G) / 2, (col.B + back.B) / 2);
                g.FillRectangle(new SolidBrush(col), rect);
                rect.Y = rect.Y + rect.Height + 2;
                col = Ats.TextBuyColor;
                col = selected ? col : Color.FromArgb((col.R + back.R) / 2, (col.G + back.G) / 2, (col.B + back.B) / 2);
                g.FillRectangle(new SolidBrush(col), rect);
            }
            else
            {
                var rect = new Rectangle((btn.Width - p) / 2, (btn.Height - p) / 2, p / 2 - 1, p);

                var col = Ats.TextBuyColor;
                col = selected ? col : Color.FromArgb((col.R + back.R) / 2, (col.G + back.G) / 2, (col.B + back.B) / 2);
                g.FillRectangle(new SolidBrush(col), rect);
                rect.X = rect.X + rect.Width + 2;
                col = Ats.TextSellColor;
                col = selected ? col : Color.FromArgb((col.R + back.R) / 2, (col.G + back.G) / 2, (col.B + back.B) / 2);
                g.FillRectangle(new SolidBrush(col), rect);
            }
        }

        /// <summary>
        /// Single view: one column with rows for header, sell panel, middle strip and buy panel.
        /// The sell side stacks upward toward the middle strip, the second header is hidden, and
        /// both sides order Price, Qty, Total from the left.
        /// </summary>
        private void SetSingleView()
        {
            tlp.SuspendLayout();
            _sellDetails.RightToLeft = false;
            _buyDetails.RightToLeft = false;
            var colPrice = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
            var colVol = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
            var colTotal = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);
            colPrice.Index = 0;
            colPrice.TextAlign = TextFormatFlags.Right;
            colVol.Index = 1;
            colVol.TextAlign = TextFormatFlags.Right;
            colTotal.Index = 2;
            colTotal.TextAlign = TextFormatFlags.Right;

            colPrice = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
            colVol = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
            colTotal = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);
            colPrice.Index = 0;
            colVol.Index = 1;
            colTotal.Index = 2;

            tlp.ColumnStyles.Clear();
            tlp.ColumnCount = 1;
            tlp.RowStyles.Clear();
            tlp.RowCount = 4;
            // Header and middle heights are fixed from Ats; the two book panels share the rest
            // equally.
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, Ats.HeaderHeight));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, Ats.MidHeight));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            pnlTitleBar.Visible = Ats.ShowTitleBar;

            tlp.Controls.Add(pnlHeader1, column: 0, row: 0);
            pnlHeader1.Dock = DockStyle.Fill;
            _sellDetails.Direction = OrderDirection.Up;

            tlp.Controls.Add(pnl1, column: 0, row: 1);
            pnl1.Dock = DockStyle.Fill;

            tlp.Controls.Add(pnlMid, column: 0, row: 2);
            pnlMid.Dock = DockStyle.Fill;

            tlp.Controls.Add(pnl2, column: 0, row: 3);
            pnl2.Dock = DockStyle.Fill;

            pnlHeader2.Visible = false;

            tlp.ResumeLayout();
            // Recomputes widths and replays the last snapshot for the new panel sizes.
            pnl_Resize(null, null);
        }

        /// <summary>
        /// Dual view: two equal columns under a full-width middle strip, buy on the left and sell
        /// on the right, both drawn from the top.
        /// </summary>
        private void SetDualView()
        {
            tlp.SuspendLayout();
            _sellDetails.RightToLeft = false;
            _buyDetails.RightToLeft = true;

            var colPrice = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
            var colVol = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
            var colTotal = _buyDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);
            // Buy columns run Total, Qty, Price and are laid out from the right edge, so both
            // price columns sit next to the centre.
            colPrice.Index = 2;
            colPrice.TextAlign = TextFormatFlags.Right;
            colVol.Index = 1;
            colVol.TextAlign = TextFormatFlags.Right;
            colTotal.Index = 0;
            colTotal.TextAlign = TextFormatFlags.Right;
            colPrice = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Price);
            colVol = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Qty);
            colTotal = _sellDetails.Columns.SingleOrDefault(x => x.ColumnType == OBColumnType.Total);
            colPrice.Index = 0;
            colVol.Index = 1;
            colTotal.Index = 2;

            tlp.ColumnStyles.Clear();
            tlp.ColumnCount = 2;
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            tlp.RowStyles.Clear();
            // Three rows: middle strip, headers, then the two book panels.
            tlp.RowCount = 3;
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, Ats.MidHeight));
            tlp.RowStyles.Add(new RowStyle(SizeType.Absolute, Ats.HeaderHeight));
            tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            pnlTitleBar.Visible = Ats.ShowTitleBar;

            tlp.Controls.Add(pnlHeader1, column: 1, row: 1);
            pnlHeader1.Dock = DockStyle.Fill;

            _sellDetails.Direction = OrderDirection.Down;

            tlp.Controls.Add(pnl1, column: 1, row: 2);
            pnl1.Dock = DockStyle.Fill;

            tlp.Controls.Add(pnlMid, column: 0, row: 0);
            tlp.SetColumnSpan(pnlMid, 2);
            pnlMid.Dock = DockStyle.Fill;
            tlp.Controls.Add(pnl2, column: 0, row: 2);
            pnl2.Dock = DockStyle.Fill;

            pnlHeader2.Visible = true;

            tlp.Controls.Add(pnlHeader2, column: 0, row: 1);
            pnlHeader2.Dock = DockStyle.Fill;

            tlp.ResumeLayout();
            pnl_Resize(null, null);
        }

        /// <summary>
        /// Rebuilds layout and styling from Ats: view layout, grouping button text and colours,
        /// press colours for the title buttons, panel colours, fonts, decimals and column widths,
        /// then the base repaint. Errors show in the hidden debug label.
        /// </summary>
        public override void Refresh()
        {
            int emptyOne = 1;
            try
            {
                tlp.GetCellPosition(pnl1);
                if (Ats.View == OBView.Single)
                {
                    SetSingleView();
                }
                else
                {
                    SetDualView();
                }

                btnGrouping.Font = Ats.Font;
                btnGrouping.FlatAppearance.BorderColor = Ats.GroupBtnBorderColor;
                btnGrouping.FlatAppearance.MouseOverBackColor = Ats.GroupBtnHoverColor;
                btnGrouping.FlatAppearance.MouseDownBackColor = Ats.GroupBtnDownColor;
                btnGrouping.ForeColor = Ats.GroupBtnFontColor;

                // The arrow points up while _wasVisible is set.
                var arrow = _wasVisible ? "▲" : "▼";

                // The button shows the grouping step or, without grouping, the instrument's own
                // increment. Steps below 1 drop trailing zeros, so 0.050 shows as "0.05". No
                // increment forces "unspecified" in italics and removes any grouping.
                if (Ats.PriceIncrement != null)
                {
                    if (_groupedSize == null)
                        btnGrouping.Text = $"{Ats.PriceIncrement.Value} {arrow}";
                    else
                        btnGrouping.Text = _groupedSize < emptyOne ? $"{_groupedSize}".TrimEnd('0') + " " + arrow : $"{_groupedSize}" + " " + arrow;
                    btnGrouping.Font = new Font(btnGrouping.Font, FontStyle.Regular);
                }
                else
                {
                    btnGrouping.Text = "unspecified";
                    _groupedSize = null;
                    btnGrouping.Font = new Font(btnGrouping.Font, FontStyle.Italic);
                }

                btnViewSingle.FlatAppearance.MouseOverBackColor = Ats.ViewMouseOverColor;
                btnViewDual.FlatAppearance.MouseOverBackColor = Ats.ViewMouseOverColor;
                btnShade.FlatAppearance.MouseOverBackColor = Ats.ViewMouseOverColor;
                var col = btnViewSingle.BackColor;
                // The press colour is the hover colour lightened by 15 on a dark button (channel
                // average below 125), or darkened by 15 otherwise. For example, hover (60, 60, 70)
                // on a dark button gives (75, 75, 85).
                var adj = ((col.R + col.G + col.B) / 3) < 125 ? 15 : -15;
                col = Ats.ViewMouseOverColor;
                col = Color.FromArgb(Math.Min(255, col.R + adj),
                    Math.Min(255, col.G + adj),
                    Math.Min(255, col.B + adj));
                btnViewSingle.FlatAppearance.MouseDownBackColor = col;
                btnViewDual.FlatAppearance.MouseDownBackColor = col;
                btnShade.FlatAppearance.MouseDownBackColor = col;

                pnlHeader1.BackColor = Ats.HeaderBackColor;
                pnlHeader2.BackColor = Ats.HeaderBackColor;
                pnlMid.BackColor = Ats.MidColor;

                pnlTitleBar.Height = Ats.TitleBarHeight;
                pnlTitleBar.BackColor = Ats.TitleBarColor;
                pnlTitleBar.Padding = new Padding(Ats.TitleBarPadding);

                lblSpread.Font = Ats.MidFont;
                lblSpread.ForeColor = Ats.SpreadFontColor;
                lblLast.Font = Ats.MidFont;

                // Row formatting reads decimals from _instrumentInfo, so Ats changes reach the
                // cells only through this copy.
                _instrumentInfo.PriceDecimals = Ats.PriceDecimals;
                _instrumentInfo.QtyDecimals = Ats.QtyDecimals;
                // Columns are pointed at the current Ats in case it was replaced.
                var details = new List<SideDetails>() { _buyDetails, _sellDetails };
                details.ForEach(x =>
                {
                    x.Columns.ForEach(y => y.Ats = Ats);
                });

                SetColWidths();
                base.Refresh();

            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }

        protected override async void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                if (tlp.PreferredSize.Width > 10)
                {
                    pnl1.Width = 10;
                    pnl2.Width = 10;
                    pnlHeader1.Width = 10;
                    pnlMid.Width = 10;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }

        }

        /// <summary>
        /// Blanks quantity data after a currency change. Pending rows get -999 in their size, total
        /// and depth fields, the pending data is drawn once, and then the flag is lowered.
        /// </summary>
        private void ClearQuantities()
        {
            var entries = new List<OBEntryExtended>();
            if (!_newBuys.IsNullOrEmpty())
            {
                entries.AddRange(_newBuys);
            }
            if (!_newSells.IsNullOrEmpty())
            {
                entries.AddRange(_newSells);
            }
            foreach (var entry in entries)
            {
                // Once displayed, these lists are the sides' Entries. Later paints therefore omit
                // the text, and pnl_MouseUp ignores Qty and Total clicks on these rows.
                entry.DepthRatio = -999;
                entry.OldVolume = -999;
                entry.OldTotal = -999;
                entry.Size = -999;
                entry.Total = -999;
            }
            UpdateDisplay();
            _newSnapShotAvailable = false;
        }

        /// <summary>
        /// Clears dropdown hover, press and just-closed state on both headers. The currency menu
        /// calls it as it opens, so the header does not stay highlighted.
        /// </summary>
        private void pnlHeader_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _buyDetails.Columns.ForEach(delegate (OBColumn x)
                {
                    x.MouseDownDropdown = false;
                    x.MouseOverDropdown = false;
                    x.ContextMenuStripJustClosed = false;
                });
                _sellDetails.Columns.ForEach(delegate (OBColumn x)
                {
                    x.MouseDownDropdown = false;
                    x.MouseOverDropdown = false;
                    x.ContextMenuStripJustClosed = false;
                });
                pnlHeader1.Invalidate();
                pnlHeader2.Invalidate();
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// Marks the dropdown as hovered while the pointer is over its text. Nothing happens until
        /// an instrument is selected, because the menu is built from it.
        /// </summary>
        private void pnlHeader_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (_selectedInstrument == null)
                    return;
                var details = sender == pnlHeader1 ? _sellDetails : _buyDetails;
                foreach (var col in details.Columns)
                {
                    if (!col.Visible)
                        continue;
                    var next = col.HasDropDownItems && col.TextRectangle.Contains(e.Location);
                    if (col.MouseOverDropdown != next)
                    {
                        col.MouseOverDropdown = !col.MouseOverDropdown;
                    }
                }
                ((Panel)sender).Invalidate();
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }

        }
        /// <summary>
        /// Marks a hovered dropdown as pressed so its header paints the pressed colour.
        /// </summary>
        private void pnlHeader_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                var details = sender == pnlHeader1 ? _sellDetails : _buyDetails;
                foreach (var col in details.Columns)
                {
                    if (!col.Visible)
                        continue;
                    if (col.MouseOverDropdown)
                    {
                        col.MouseDownDropdown = true;
                        ((Panel)sender).Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// Opens the quantity-currency menu on release over a hovered dropdown, unless the menu
        /// just closed on this same click.
        /// </summary>
        private void pnlHeader_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                var details = sender == pnlHeader1 ? _sellDetails : _buyDetails;
                foreach (var col in details.Columns)
                {
                    if (col.MouseOverDropdown && !col.ContextMenuStripJustClosed)
                    {
                        var strip = new ContextMenuStrip();
                        // On close the flag stays set only if the pointer is still over the
                        // dropdown, so only the release that closed the menu is ignored.
                        strip.Closed += delegate (object x, ToolStripDropDownClosedEventArgs y)
                        {
                            col.ContextMenuStripShown = false;
                            col.ContextMenuStripJustClosed = true;
                            var loc = col.HeaderPanel.PointToClient(Control.MousePosition);
                            if (!col.DropdownRectangle.Contains(loc))
                                col.ContextMenuStripJustClosed = false;
                            col.HeaderPanel.Invalidate();
                        };
                        strip.Font = Ats.Font;
                        strip.RenderMode = ToolStripRenderMode.Professional;
                        if (Ats.Renderer != null)
                            strip.Renderer = Ats.Renderer;
                        strip.AutoSize = false;
                        strip.ShowImageMargin = false;
                        strip.ShowItemToolTips = false;
                        // Candidates in order: the instrument's default quantity currency, base,
                        // quote, and the user's base currency. TryAdd keeps the first entry for a
                        // repeated code, so a base currency equal to the default appears once,
                        // with the default's type.
                        Dictionary<string, OrderbookQuantityCurrencyType> currencyMap = new Dictionary<string, OrderbookQuantityCurrencyType>();
                        currencyMap.TryAdd(_selectedInstrument.GetDefaultQuantityCurrency(), (OrderbookQuantityCurrencyType)_selectedInstrument.DefaultQuantityCurrencyType);
                        currencyMap.TryAdd(_selectedInstrument.BaseCurrency, OrderbookQuantityCurrencyType.BaseCurrency);
                        currencyMap.TryAdd(_selectedInstrument.QuoteCurrency, OrderbookQuantityCurrencyType.QuoteCurrency);
                        currencyMap.TryAdd(Sandwich.Forms.UserSettings.Instance.UserBaseCurrency, OrderbookQuantityCurrencyType.UserCurrency);
                        int itemHeight = 22;

                        Action<string, OrderbookQuantityCurrencyType> addMenuItem = delegate (string currency, OrderbookQuantityCurrencyType currencyType)
                        {
                            ToolStripMenuItem item = new ToolStripMenuItem();
                            item.AutoSize = false;
                            item.Size = new Size(btnGrouping.Width - 1, itemHeight);
                            item.Text = currency;
                            item.Tag = currencyType;
                            // The active quantity currency is highlighted.
                            item.ForeColor = currency == Ats.QtyCurrency ? ThemeColors.CMB_SelectedItemForeColor1 : ThemeColors.CMS_ForeColor;
                            item.Click += delegate (object x, EventArgs y)
                            {
                                // The tag is cast to CurrencyType by its numeric value. Picking a
                                // different currency clears the quantities and raises
                                // OnQtyCurrencyChanged.
                                _qtyCurrencyType = (CurrencyType)item.Tag;
                                if (item.Text != Ats.QtyCurrency)
                                {
                                    ClearQuantities();
                                    OnQtyCurrencyChanged?.Invoke(this, new OrderBookQtyCurrencyChangedEventArgs((OrderbookQuantityCurrencyType)_qtyCurrencyType.Value, item.Text));
                                }
                            };
                            strip.Items.Add(item);
                        };

                        foreach (var currencies in currencyMap)
                        {
                            addMenuItem(currencies.Key, currencies.Value);
                        }

                        // The menu matches the dropdown width and sits just below it on screen.
                        strip.Size = new Size(col.DropdownRectangle.Width + 1, strip.Items.Count * itemHeight + 4);
                        var point = col.HeaderPanel.PointToScreen(col.DropdownRectangle.Location);
                        strip.Show(point.X, point.Y + col.DropdownRectangle.Height - 1);
                        pnlHeader_MouseLeave(null, null);
                        col.ContextMenuStripShown = true;
                    }
                    // Each column's just-closed flag is reset after this release, and every
                    // pressed flag on both sides is cleared below.
                    col.ContextMenuStripJustClosed = false;
                }
                foreach (var col in _sellDetails.Columns)
                {
                    col.MouseDownDropdown = false;
                }
                foreach (var col in _buyDetails.Columns)
                {
                    col.MouseDownDropdown = false;
                }
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }

        /// <summary>
        /// Draws each visible header column. The dropdown background uses the hover colour when
        /// hovered or pressed, the view buttons' press colour when both, and the menu colours while
        /// the currency menu is open.
        /// </summary>
        private void pnlHeader_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var details = sender == pnlHeader1 ? _sellDetails : _buyDetails;
                foreach (var col in details.Columns)
                {
                    if (!col.Visible)
                        continue;

                    var color = Ats.HeaderBackColor;
                    if (col.MouseOverDropdown && col.MouseDownDropdown)
                    {
                        color = btnViewSingle.FlatAppearance.MouseDownBackColor;
                    }
                    else if (col.MouseOverDropdown || col.MouseDownDropdown)
                    {
                        color = Ats.GroupBtnHoverColor;
                    }
                    if (col.MouseOverDropdown || col.MouseDownDropdown)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(color), col.DropdownRectangle);
                    }
                    if (col.ContextMenuStripShown)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(Ats.Renderer.ColorTable.ToolStripDropDownBackground), col.DropdownRectangle);
                        e.Graphics.DrawRectangle(new Pen(Ats.Renderer.ColorTable.MenuBorder), col.DropdownRectangle);
                    }

                    var textColor = col.ContextMenuStripShown ? ThemeColors.CMS_ForeColor : Ats.HeaderForeColor;
                    // Caption and arrow share the measured text box: the caption starts at its
                    // left and the arrow is right-aligned. The arrow is drawn only with an
                    // instrument selected, and points up while the menu is open.
                    TextRenderer.DrawText(e.Graphics, col.Name, Ats.Font, col.TextRectangle, textColor, TextFormatFlags.NoPadding | TextFormatFlags.VerticalCenter);
                    if (_selectedInstrument != null && col.HasDropDownItems)
                    {
                        var test = col.ContextMenuStripShown ? col.UpArrow : col.DownArrow;
                        TextRenderer.DrawText(e.Graphics, test, Ats.Font, col.TextRectangle, textColor, TextFormatFlags.NoPadding | TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                    }
                }
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// A resized panel changes the row count, so widths are recomputed and the last snapshot
        /// replayed to build rows for the new height.
        /// </summary>
        private async void pnl_Resize(object sender, EventArgs e)
        {
            try
            {
                SetColWidths();
                ResetOrderbook();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        private async void pnl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Records and highlights the pressed row.
                _mouseDownCell = HitTest((Panel)sender, e.Location);
                PaintRow(_mouseDownCell.Side, _mouseDownCell.RowIndex);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// A click counts only when the release is over the panel on the pressed row. The pressed
        /// highlight is removed before the event is raised.
        /// </summary>
        private async void pnl_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (_mouseDownCell != null)
                {
                    var mouseUpHit = HitTest((Panel)sender, e.Location);
                    if (mouseUpHit == null)
                        return;
                    var downHit = _mouseDownCell;
                    _mouseDownCell = null;
                    PaintRow(downHit.Side, downHit.RowIndex);
                    if (mouseUpHit != null)
                    {
                        if (mouseUpHit.RowIndex == downHit.RowIndex)
                        {
                            var details = mouseUpHit.Side == OBSide.Sell ? _sellDetails : _buyDetails;
                            var entry = details.Entries[mouseUpHit.RowIndex];
                            var isPrice = mouseUpHit.Column.ColumnType == OBColumnType.Price;
                            var isQtyTotal = mouseUpHit.Column.ColumnType == OBColumnType.Qty || mouseUpHit.Column.ColumnType == OBColumnType.Total;
                            // Qty or Total clicks on a -999 row are ignored, and rows without a
                            // price raise no event.
                            if (isQtyTotal && entry.Size == -999)
                                return;

                            // Sends price, size, cumulative total, side, which column was hit and
                            // the quantity currency. The currency type falls back to the
                            // instrument's default when none was chosen.
                            if (entry.Price != null)
                                OnOrderBookEntryClicked?.Invoke(this, new OrderBookEntryEventArgs((decimal)entry.Price,
                                                                                            entry.Size,
                                                                                            entry.Total,
                                                                                            mouseUpHit.Side == OBSide.Buy,
                                                                                            priceClicked: isPrice,
                                                                                            qtyClicked: isQtyTotal,
                                                                                            qtyCurrency: Ats.QtyCurrency,
                                                                                            qtyCurrencyType: _qtyCurrencyType ?? _selectedInstrument.DefaultQuantityCurrencyType));

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Hover tracking runs only with no mouse button down; HitTest moves the highlight.
        /// </summary>
        private void pnl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.None)
                {
                    var hit = HitTest((Panel)sender, e.Location);
                    if (hit == null)
                        return;
                    label1.Text = $"{e.X},{e.Y} - Hit({hit.Side}, {hit.Column?.Name}, {hit.RowIndex})";
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Full repaint of one side panel: every row that fits this panel's own height, drawn with
        /// the event's Graphics.
        /// </summary>
        private void pnl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                SideDetails details = null;
                Action getAndPaint = () =>
                {
                    var rows = (int)Math.Ceiling((decimal)details.Pnl.Height / Ats.RowHeight);
                    for (int i = 0; i < rows; i++)
                    {
                        PaintRow(details.Side, i, e.Graphics);
                    }
                };
                if (_sellDetails.Pnl == sender)
                {
                    details = _sellDetails;
                    getAndPaint();
                }
                if (_buyDetails.Pnl == sender)
                {
                    details = _buyDetails;
                    getAndPaint();
                }
            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// Leaving the panel removes the hover highlight.
        /// </summary>
        private void pnl_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                if (_hoverCell != null)
                {
                    var hitCell = _hoverCell;
                    _hoverCell = null;
                    PaintRow(hitCell.Side, hitCell.RowIndex);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Docking changes the size, so widths are recomputed.
        /// </summary>
        private async void ucOrderBookTemp_DockChanged(object sender, EventArgs e)
        {
            try
            {
                SetColWidths();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        private void ucOrderBookTemp_SizeChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Records whether the pointer is on the grouping button as its menu closes. A click on the
        /// button that closes the menu then only resets the button in btnGrouping_Click.
        /// </summary>
        private async void Strip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            try
            {
                _wasVisible = btnGrouping.ClientRectangle.Contains(btnGrouping.PointToClient(Cursor.Position));
                ResetBtnGroupingColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Restores the grouping button's closed look: down arrow and normal button theme colours.
        /// Without a price increment the text is left as is.
        /// </summary>
        private void ResetBtnGroupingColors()
        {
            int emptyOne = 1;
            if (Ats.PriceIncrement != null)
            {
                if (_groupedSize == null)
                    btnGrouping.Text = $"{Ats.PriceIncrement.Value} ▼";
                else
                    btnGrouping.Text = _groupedSize < emptyOne ? $"{_groupedSize}".TrimEnd('0') + " ▼" : $"{_groupedSize}" + " ▼";
            }

            btnGrouping.FlatAppearance.BorderColor = ThemeColors.CMB_ButtonBorderColor1;
            btnGrouping.FlatAppearance.MouseOverBackColor = ThemeColors.WB_CloseHoverColor;
            btnGrouping.BackColor = ThemeColors.CMB_ButtonBackColor1;
            btnGrouping.ForeColor = ThemeColors.CMB_ButtonForeColor1;

        }
        private async void btnGrouping_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                pnlHeader1.Focus();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Toggles the grouping menu. If the menu just closed over the button, only the look is
        /// reset. Without a price increment nothing opens.
        /// </summary>
        private async void btnGrouping_Click(object sender, EventArgs e)
        {
            int emptyOne = 1;

            try
            {
                if (_wasVisible)
                {
                    _wasVisible = false;
                    ResetBtnGroupingColors();
                    return;
                }

                if (Ats.PriceIncrement == null)
                    return;


                if (Ats.PriceIncrement != null)
                {
                    if (_groupedSize == null)
                        btnGrouping.Text = $"{Ats.PriceIncrement.Value} ▲";
                    else
                        btnGrouping.Text = _groupedSize < emptyOne ? $"{_groupedSize}".TrimEnd('0') + " ▲" : $"{_groupedSize}" + " ▲";
                }

                // While open, the button takes the menu colours and an up arrow.
                btnGrouping.FlatAppearance.BorderColor = ThemeColors.CMS_MenuBorder;
                btnGrouping.FlatAppearance.MouseOverBackColor = ThemeColors.CMS_ToolStripDropDownBackground;
                btnGrouping.BackColor = ThemeColors.CMS_ToolStripDropDownBackground;
                btnGrouping.ForeColor = ThemeColors.CMS_ForeColor;

                var itemHeight = 22;
                var strip = new ContextMenuStrip();
                strip.Closing += Strip_Closing;
                strip.Font = Ats.Font;
                strip.RenderMode = ToolStripRenderMode.Professional;
                if (Ats.Renderer != null)
                    strip.Renderer = Ats.Renderer;
                strip.AutoSize = false;
                strip.ShowImageMargin = false;
                strip.ShowItemToolTips = false;
                Action<decimal?, string> addMenuItem = delegate (decimal? groupedSize, string itemText)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.AutoSize = false;
                    item.Size = new Size(btnGrouping.Width - 1, itemHeight);
                    item.Text = itemText;
                    item.Tag = groupedSize;
                    // The active grouping, or None when ungrouped, is highlighted.
                    item.ForeColor = (decimal?)item.Tag == _groupedSize ? ThemeColors.CMB_SelectedItemForeColor1 : ThemeColors.CMS_ForeColor;
                    item.Click += delegate (object x, EventArgs y)
                    {
                        // Choosing an item regroups: Refresh updates the button text, and
                        // ResetOrderbook rebuilds the rows from the last snapshot with the new
                        // step.
                        _groupedSize = item.Tag as decimal?;
                        Refresh();
                        ResetOrderbook();
                    };
                    strip.Items.Add(item);
                };

                // First sell row price, used only when both sides have rows; the offered
                // increments are derived from it and the instrument's step.
                decimal? firstBuyPrice = null;
                if (_buyDetails.Entries.Count > 0 && _sellDetails.Entries.Count > 0)
                    firstBuyPrice = _sellDetails.Entries[0].Price;

                var gList = MITEVEX.Core.Utilities.NumberUtils.GetPriceGroupingIncrements(firstBuyPrice, Ats.PriceIncrement.Value);

                addMenuItem(null, "None");
                foreach (var g in gList)
                {
                    // The instrument's own increment is left out; None already shows prices at
                    // that step.
                    if (g == Ats.PriceIncrement)
                        continue;
                    addMenuItem(g, g < emptyOne ? $"{g}".TrimEnd('0') : $"{g}");
                }

                strip.Size = new Size(btnGrouping.Width, strip.Items.Count * itemHeight + 4);
                // The menu opens just below the button in screen coordinates.
                var point = btnGrouping.Parent.PointToScreen(btnGrouping.Location);
                strip.Show(point.X, point.Y + btnGrouping.Height - 1);

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Switches Ats to dual view.
        /// </summary>
        private void btnFlat_Click(object sender, EventArgs e)
        {
            try
            {
                Ats.View = OBView.Dual;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Switches Ats to single view.
        /// </summary>
        private void btnLong_Click(object sender, EventArgs e)
        {
            try
            {
                Ats.View = OBView.Single;

            }
            catch (Exception ex)
            {
                label1.Text = "Error: " + ex.Message;
            }
        }
        /// <summary>
        /// Both view buttons share this handler; each paints its icon as selected when it matches
        /// the current view.
        /// </summary>
        private async void btnLong_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender == btnViewSingle)
                {
                    PaintBtnView(btnViewSingle, e.Graphics, OBView.Single, Ats.View == OBView.Single);
                }
                else if (sender == btnViewDual)
                {
                    PaintBtnView(btnViewDual, e.Graphics, OBView.Dual, Ats.View == OBView.Dual);
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Opens the statistics window, creating it once.
        /// </summary>
        private async void lblSpread_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                if (_obInfo == null || _obInfo.IsDisposed)
                {
                    _obInfo = new frmOBInfo();
                    // Reset zeroes every counter and timestamp, so the averages start again from
                    // the next snapshot and tick.
                    _obInfo.OnReset += delegate (object a, EventArgs b)
                    {
                        _ssReceivedCount = 0;
                        _ssProcessedCount = 0;
                        _ssSumReceiveDelay = 0;
                        _ssAveReceiveDelay = 0;
                        _lastReceivedDate = DateTime.MinValue;
                        _ssProcessTime = 0;
                        _displayRunCount = 0;
                        _displayRunTime = 0;
                        _timerEnterCount = 0;
                        _timeBetweenTimerEnters = 0;
                        _lastTimerEnter = DateTime.MinValue;
                        _obInfo.NothingToProcess = 0;
                    };
                    // A new interval takes effect when the timer is next re-armed.
                    _obInfo.OnIntervalChanged += delegate (object a, EventArgs b)
                    {
                        _displayTimerInterval = _obInfo.NewDisplayInterval;
                    };
                }
                _obInfo.Show();
                _obInfo.BringToFront();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// The buffer and timer are released whatever the disposing argument. Nulling the timer
        /// stops DisplayTimerCallBack from re-arming it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            if (WinFormsServiceProvider.Initialized && _buffer is not null)
            {
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_buffer);
            }
            if (_displayTimer != null)
            {
                _displayTimer.Dispose();
                _displayTimer = null;
            }
            base.Dispose(disposing);
        }

        private async void btnShade_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles dimmed digits; Refresh repaints.
                _shadeChecked = !_shadeChecked;
                Refresh();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Keeps the view buttons square and makes the shade button 1.5 times as wide as it is
        /// tall.
        /// </summary>
        private async void pnlTitleBar_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                btnViewDual.Width = btnViewDual.Height;
                btnViewSingle.Width = btnViewSingle.Height;
                btnShade.Width = (int)(btnShade.Height * 1.5);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Draws "#" in the quantity colour with ".00" beside it, centred as one string. With
        /// shading on, ".00" is blended one part text to two parts background, previewing the
        /// effect.
        /// </summary>
        private async void btnShade_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var big = new Size(1000, 1000);
                var flags = TextFormatFlags.NoPadding;

                string str = "#", dp = ".00";

                var full = TextRenderer.MeasureText(str + dp, Ats.Font, big, flags);
                var nhalf = TextRenderer.MeasureText(str, Ats.Font, big, flags);
                var dhalf = TextRenderer.MeasureText(dp, Ats.Font, big, flags);

                var left = new Rectangle((btnShade.Width - full.Width) / 2, (btnShade.Height - full.Height) / 2, nhalf.Width, full.Height);
                var color = Ats.TextQtyColor;
                TextRenderer.DrawText(e.Graphics, str, Ats.Font, left, color);

                var right = new Rectangle(left.Right, left.Top, dhalf.Width, full.Height);
                var blend = 2;
                if (_shadeChecked)
                    color = Color.FromArgb((color.R + btnShade.BackColor.R * blend) / (blend + 1), (color.G + btnShade.BackColor.G * blend) / (blend + 1), (color.B + btnShade.BackColor.B * blend) / (blend + 1));
                TextRenderer.DrawText(e.Graphics, dp, Ats.Font, right, color);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
