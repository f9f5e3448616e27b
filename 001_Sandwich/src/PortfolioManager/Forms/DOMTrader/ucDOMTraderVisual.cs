/*
 * Draws a depth-of-market price ladder by hand. SetDOMSnapshot feeds a buffer whose callback,
 * ProcessDomSnapshot, keeps the latest snapshot and calls UpdateCells. UpdateCells lays out the
 * header and the rows, builds each cell's text and colors in one reused scratch Cell, and copies
 * it into the persistent cell with Cell.Update, which marks real changes dirty. A 100 ms timer
 * then invalidates only the dirty cells for OnPaint. Mouse handlers record the pressed cell and
 * turn clicks and drags into PlaceOrder, CancelOrders, AmendOrders and Recenter events. The wheel
 * scrolls the rows or, with Ctrl, changes the price grouping. Changes to the shared view state
 * show only after a later UpdateCells.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using Color = System.Drawing.Color;

namespace Sandwich.PortfolioManager.Forms.DOMTrader;

/// <summary>
/// Cells are addressed in two ways. RowIndex is the position in _rows, or -1 for the header, and
/// ColumnIndex is the DOMColumnsType value. DisplayRowIndex and DisplayColumnIndex say where the
/// cell is drawn, if anywhere; a null display index means the cell is hidden and has an empty
/// rectangle.
/// </summary>
public class ucDOMTraderVisual:UserControl
{
    #region Private Members

    /// <summary>
    /// Holds one Row per snapshot entry, built once in CreateCells. A row's RowIndex equals its
    /// position in this list, which PaintCell, OnMouseUp and OnMouseClick rely on when they index
    /// back into it.
    /// </summary>
    private readonly List<Row> _rows = [];

    /// <summary>
    /// Row index drawn at the top of the body. UpdateCells shows the rows from here through here
    /// plus _visibleRowCount. RecenterDOM and the mouse wheel change it.
    /// </summary>
    private int _firstVisibleRowIndex;
    /// <summary>
    /// Middle row of the ladder, the row count divided by two (100 for 200 rows). RecenterDOM
    /// centers the view on it, and PaintCell draws a line along its top edge.
    /// </summary>
    private int _centerLineIndex;

    /// <summary>
    /// Built in the constructor outside design mode, so it stays null in the designer. The same
    /// instance is handed back to the buffer manager in Dispose.
    /// </summary>
    private SWBuffer<DOMSnapshot> _domTraderSnapshotBuffer = null!;

    private decimal _midPrice;

    /// <summary>
    /// Start values only. SetColors overwrites most of these from the current theme when the
    /// control is built and on every theme change.
    /// </summary>
    private Color _buyColor = ThemeColors.OB_TextBuyColor;
    private Color _sellColor = ThemeColors.OB_TextSellColor;
    private Color _rowColor1 = ThemeColors.OB_RowColor1;
    private Color _rowColor2 = ThemeColors.OB_RowColor2;
    private Color _textColor = ThemeColors.OB_TextQtyColor;
    private Color _headerTextColor = ThemeColors.OB_HeaderForeColor;
    private Color _hoverColor = ThemeColors.OB_HoverBackColor;
    private Color _mouseDownColor = ThemeColors.OB_MouseDownColor;

    /// <summary>
    /// A RowIndex and DisplayRowIndex of -1 mark this row as the header. The mouse handlers test
    /// RowIndex &lt; 0 to tell header clicks from price rows.
    /// </summary>
    private readonly Row _headerRow = new();

    /// <summary>
    /// Copy of the cell under the last mouse press, with that row's orders and price. It is null
    /// when no press is in progress or when the press missed every cell, and OnMouseUp clears it
    /// after each release.
    /// </summary>
    private MouseDownCell? _mouseDownCell;

    /// <summary>
    /// Ordered grouping steps. Ctrl+wheel moves one position through this list and the grouping
    /// menu lists it; both find the current increment by value.
    /// </summary>
    private List<decimal> _priceIncrements = [];
    
    /// <summary>
    /// Grouping step of the ladder. Its decimal count sets how many decimals prices are shown with,
    /// in both the Price cells and the price-column width measurement.
    /// </summary>
    private decimal _priceIncrement = 1M;
    /// <summary>
    /// Divisor for quantities when ShowQuantitiesInLotSizes is set. The setter keeps it from
    /// becoming zero.
    /// </summary>
    private decimal _lotSize = 1M;

    /// <summary>
    /// Number of rows that fit in the body, recomputed by each UpdateCells from the body height. A
    /// 660 px tall control gives a 659 px inner rect, 635 px after the 24 px header, so 26 rows.
    /// </summary>
    private int _visibleRowCount;

    /// <summary>
    /// Latest snapshot. While it is null, OnPaint shows the loading text, the wheel and header
    /// clicks do nothing, and the rows are filled with empty entries.
    /// </summary>
    private DOMSnapshot? _domSnapshot;

    private bool _lockMidPrice = true;

    private int _updateSpeedMilliseconds = 100;

    /// <summary>
    /// Polls the cells' dirty flags; started in the constructor outside design mode.
    /// </summary>
    private System.Windows.Forms.Timer _displayTimer = null!;

    /// <summary>
    /// Holds the embedded font loaded in the constructor. The font properties below fall back to an
    /// installed family while the collection has no families.
    /// </summary>
    private PrivateFontCollection _fontCollection = new();

    /// <summary>
    /// Unmanaged copy of the font bytes handed to the collection. It must outlive the collection,
    /// so Dispose frees it only after disposing the collection, then resets it to zero so it is
    /// freed once.
    /// </summary>
    private IntPtr _fontData = IntPtr.Zero;

    /// <summary>
    /// Each read builds a new Font, so every body cell made in CreateCells holds its own 8.25 pt
    /// instance, taken from the embedded family when one was loaded.
    /// </summary>
    private Font _font =>
        _fontCollection.Families.Count() == 0
            ? new Font("Segoe UI Semibold", 8.25f)
            : new Font(_embeddedFamily, 8.25f);

    /// <summary>
    /// Header cells use a smaller 7 pt size with the embedded family, but 8.25 pt with the fallback
    /// family.
    /// </summary>
    private Font _headerFont =>
        _fontCollection.Families.Count() == 0
            ? new Font("Segoe UI Semibold", 8.25f)
            : new Font(_embeddedFamily, 7.0f);

    /// <summary>
    /// The embedded family. Off Windows, libgdiplus draws a private collection's glyphs as empty boxes (its Pango
    /// font map is not told of fonts added after the collection was made), so there the installed family of that name.
    /// </summary>
    private FontFamily _embeddedFamily =>
        OperatingSystem.IsWindows() ? _fontCollection.Families[0] : new FontFamily(_fontCollection.Families[0].Name);

    /// <summary>
    /// Drawing area that OnResize sets to the client size less one pixel each way. It is empty
    /// until the first resize, so any earlier layout is computed from a zero size.
    /// </summary>
    private Rectangle _innerRect = new();

    /// <summary>
    /// Height in pixels of the header, of each body row and of each grouping menu item.
    /// </summary>
    private int _rowHeight = 24;
    
    /// <summary>
    /// Shows the grouping badge in OnPaint. Ctrl+wheel sets it, and _groupingTimer clears it one
    /// second after the last Ctrl+wheel notch.
    /// </summary>
    private bool _drawGroupingLevel = false;

    private System.Windows.Forms.Timer _groupingTimer = null!;

    /// <summary>
    /// Set when the grouping menu closes while the cursor is over the Price header. OnMouseClick
    /// then consumes the click that closed the menu instead of reopening it.
    /// </summary>
    private bool _groupingWasOpen = false;

    /// <summary>
    /// Owns cmsGrouping and is disposed in Dispose.
    /// </summary>
    private IContainer? components;

    /// <summary>
    /// Drop-down of grouping steps shown under the Price header; its items are rebuilt every time
    /// it opens.
    /// </summary>
    private ContextMenuStrip cmsGrouping = null!;

    #endregion

    #region Events
    
    /// <summary>
    /// Raised by a left click on a Bids cell (buy) or an Asks cell (sell), carrying that row's
    /// price.
    /// </summary>
    public event EventHandler<DOMPlaceOrderEventArgs>? PlaceOrder;

    /// <summary>
    /// Raised when non-algo orders are dragged from one Orders cell to another row's Orders cell.
    /// It carries those orders and the target row's price.
    /// </summary>
    public event EventHandler<DOMAmendOrdersEventArgs>? AmendOrders;

    /// <summary>
    /// Raised by a right click on an Orders cell, with a copy of every order in that row, algo
    /// orders included.
    /// </summary>
    public event EventHandler<DOMCancelOrdersEventArgs>? CancelOrders;
    
    /// <summary>
    /// Raised by a right click on a Price cell, just before the control recenters its own view.
    /// </summary>
    public event EventHandler? Recenter;
    
    #endregion

    #region Events

    /// <summary>
    /// Raised by the PriceIncrement setter only when the value changes, before the view is
    /// recentered.
    /// </summary>
    public event EventHandler? PriceIncrementChanged;

    #endregion

    #region Public Properties

    /// <summary>
    /// Hidden from designer serialization so that the theme color set in SetColors is not written
    /// into a form's designer code.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColor
    {
        get => base.BackColor;
        set => base.BackColor = value;
    }

    /// <summary>
    /// The setter keeps the caller's list itself. The menu and the wheel read it each time they are
    /// used.
    /// </summary>
    public List<decimal> PriceIncrements
    {
        get => _priceIncrements;
        set => _priceIncrements = value;
    }

    public decimal PriceIncrement
    {
        get => _priceIncrement;
        set
        {
            // An equal value returns early, so no event fires and nothing is recentered.
            // RecenterDOM only moves the first visible row; the new layout shows on the next
            // UpdateCells, which the wheel handler runs right after.
            if (_priceIncrement == value)
            {
                return;
            }

            _priceIncrement = value;
            PriceIncrementChanged?.Invoke(this, EventArgs.Empty);
            RecenterDOM();
        }
    }

    public decimal LotSize
    {
        get => _lotSize;
        set
        {
            // Zero is ignored and the previous value kept, so GetQuantityText never divides by
            // zero. Other values, negative ones included, are stored as given.
            if (value == 0)
            {
                return;
            }

            _lotSize = value;
        }
    }

    /// <summary>
    /// Its decimal count sets the decimals of quantities shown in plain units.
    /// </summary>
    public decimal QuantityIncrement { get; set; } = 1M;

    public bool LockMidPrice
    {
        get => _lockMidPrice;
        set
        {
            // Recenters only on a real change.
            if (_lockMidPrice == value)
            {
                return;
            }

            _lockMidPrice = value;
            RecenterDOM();
        }
    }

    /// <summary>
    /// Picks the curve used by GetScaleDistribution; Uniform and unknown values give 0.
    /// </summary>
    public DOMScaleDistribution ScaleDistribution { get; set; }

    /// <summary>
    /// When set, GetQuantityText abbreviates and skips its decimal rules.
    /// </summary>
    public bool AbbreviateQuantities { get; set; }

    public int UpdateSpeedMilliseconds
    {
        get => _updateSpeedMilliseconds;
        set => _updateSpeedMilliseconds = value;
    }

    /// <summary>
    /// Shows quantities divided by LotSize and rounded to four significant places.
    /// </summary>
    public bool ShowQuantitiesInLotSizes { get; set; }

    /// <summary>
    /// When false, the Sells and Buys columns get no display index, and the other four columns
    /// share the width.
    /// </summary>
    public bool ShowVolumeColumns { get; set; }

    /// <summary>
    /// Lets a VWAP entry show its label in the Price column; without it the row shows its plain
    /// price.
    /// </summary>
    public bool ShowVWAP { get; set; }

    public bool ShowAlgoOrders { get; set; } = true;

    #endregion

    #region Ctor

    public ucDOMTraderVisual()
    {
        // Runs first so that cmsGrouping exists before SetColors themes it.
        InitializeComponent();

        #region Load embedded fonts

        //load in my embedded fonts
        using (var memoryStream = new MemoryStream(Properties.Resources.IBMPlexSans_Medium))
        {
            // AddMemoryFont takes a pointer, so the resource bytes are read into a managed array
            // and then copied into unmanaged memory, which is kept in _fontData.
            var buffer = new byte[memoryStream.Length];
            memoryStream.Read(buffer, 0, buffer.Length);

            var fontData = Marshal.AllocCoTaskMem(buffer.Length);
            Marshal.Copy(buffer, 0, fontData, buffer.Length);
            _fontCollection.AddMemoryFont(fontData, buffer.Length);
            _fontData = fontData;
        }
        
        #endregion

        // In design mode the constructor stops here: the buffer and timers are left unset, and
        // rows, colors and theme events are skipped too.
        if (DesignMode)
        {
            return;
        }

        // ProcessDomSnapshot is passed as the buffer's callback; snapshots given to SetDOMSnapshot
        // reach the cells only through it.
        _domTraderSnapshotBuffer =
            WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<DOMSnapshot>(ProcessDomSnapshot, 50,
                "ucDOMTradeVisualDomSnapshotBuffer", null);

        // Sets the repaint cadence: every 100 ms the tick invalidates the cells whose state
        // changed since the last tick.
        _displayTimer = new System.Windows.Forms.Timer();
        _displayTimer.Tick += _displayTimer_Tick;
        _displayTimer.Interval = 100;

        // One-second timer that hides the grouping badge; only the Ctrl+wheel path starts it.
        _groupingTimer = new System.Windows.Forms.Timer();
        _groupingTimer.Tick += _groupingTimer_Tick;
        _groupingTimer.Interval = 1000;

        if (!DesignMode)
        {
            _displayTimer.Start();
        }

        // Double buffering avoids flicker from the many per-cell invalidations and from the full
        // repaints on mouse move.
        DoubleBuffered = true;

        // Builds the rows before the first paint. Theme changes after this point go through
        // ThemeColors_ThemeChanged until Dispose unsubscribes.
        CreateCells();
        SetColors();
        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
    }

    /// <summary>
    /// Reloads colors from the theme and repaints. Cells keep the colors UpdateCells last gave
    /// them, so cell backgrounds pick up new theme colors only on the next UpdateCells.
    /// </summary>
    private void SetColors()
    {
        BackColor = ThemeColors.WB_BackColor;
        _buyColor = ThemeColors.PositiveGreen;
        _sellColor = ThemeColors.NegativeRed;
        _rowColor1 = ThemeColors.OB_RowColor1;
        _rowColor2 = ThemeColors.OB_RowColor2;
        _textColor = ThemeColors.LBL_PlainText;
        _hoverColor = ThemeColors.OB_HoverBackColor;
        _mouseDownColor = ThemeColors.OB_MouseDownColor;

        CustomControls.ThemeCustomDropDown.ApplyCustomDropDownTheme(cmsGrouping, ThemeStyleOption.StyleOptionOne);

        Invalidate();
    }

    /// <summary>
    /// The event handlers here are async void. Each one catches its own exceptions, logs them, and
    /// also swallows any failure of the logger, so no exception escapes onto the UI message loop.
    /// </summary>
    private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(ThemeColors_ThemeChanged));
            }
            catch (Exception)
            {
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Queues the snapshot and returns the buffer's task. The cells change later, when the buffer
    /// calls ProcessDomSnapshot.
    /// </summary>
    public Task SetDOMSnapshot(DOMSnapshot snapshot)
    {
        return _domTraderSnapshotBuffer.Enqueue(snapshot);
    }
    
    /// <summary>
    /// Dropping the snapshot makes UpdateCells fill every row with an empty entry and makes OnPaint
    /// show the loading text.
    /// </summary>
    public void Clear()
    {
        _domSnapshot = null;
        UpdateCells();
        Invalidate();
    }

    /// <summary>
    /// Stores the snapshot even while the control is hidden, so it is current when shown, but skips
    /// the cell work then. A later UpdateCells, from a resize or a mouse event, applies it.
    /// </summary>
    private Task ProcessDomSnapshot(DOMSnapshot snapshot)
    {
        _domSnapshot = snapshot;

        if (!Visible)
        {
            return Task.CompletedTask;
        }

        UpdateCells();

        return Task.CompletedTask;
    }

    #endregion

    #region Create Cells

    /// <summary>
    /// Builds the header row and the body rows once, with one cell per DOMColumnsType value. The
    /// row count must match DOMSnapshot.SnapshotSize, because UpdateCells reads snapshot items only
    /// when their count equals that size.
    /// </summary>
    private void CreateCells()
    {
        var domColumnTypes = System.Enum.GetNames(typeof(DOMColumnsType));
        var columnCount = domColumnTypes.Length;
        // At construction there is no snapshot yet, so this is DOMSnapshot.SnapshotSize.
        var rowCount = _domSnapshot?.Items?.Count ?? DOMSnapshot.SnapshotSize;

        _headerRow.RowIndex = -1;
        _headerRow.DisplayRowIndex = -1;

        for (var column = 0; column < columnCount; column++)
        {
            // Header cells use row index -1 and are centered in the smaller header font.
            var cell = new Cell(_headerRow.RowIndex, column);
            cell.DisplayRowIndex = _headerRow.DisplayRowIndex;
            cell.TextAlignment = HorizontalAlignment.Center;
            cell.Font = _headerFont;
            _headerRow.Cells.Add(cell);
        }

        for (var row = 0; row < rowCount; row++)
        {
            var dr = new Row();
            dr.RowIndex = row;
            // The row's RowIndex is set to its position in _rows, which later lookups depend on.
            _rows.Add(dr);

            for (var column = 0; column < columnCount; column++)
            {
                var cell = new Cell(row, column);
                cell.TextAlignment = HorizontalAlignment.Center;
                cell.Font = _font;
                dr.Cells.Add(cell);
            }
        }

        // _visibleRowCount is still zero here, so the view first starts at the center row. The
        // first OnResize sets the count without recentering.
        _centerLineIndex = rowCount / 2;
        _firstVisibleRowIndex = _centerLineIndex - _visibleRowCount / 2;

        UpdateCells();
    }

    /// <summary>
    /// Recomputes layout and content for every cell from _innerRect, the current snapshot and the
    /// display settings. Each result is written into one scratch Cell and copied out by
    /// Cell.Update, so every branch must set each property it relies on; anything left unset
    /// carries over from the previous cell handled.
    /// </summary>
    private void UpdateCells()
    {
        var domColumnTypes = System.Enum.GetNames(typeof(DOMColumnsType));
        var columnCount = domColumnTypes.Length;

        var rowCount = _domSnapshot?.Items?.Count ?? DOMSnapshot.SnapshotSize;

        var displayRectangle = _innerRect;

        var columnWidths = new int[columnCount];

        // Widest expected price text: MaxOfferPrice formatted with the increment's decimals, or
        // empty without a snapshot.
        var maxDispPrice = _domSnapshot?.MaxOfferPrice?.ToString($"N{NumberUtils.GetDecimals(_priceIncrement)}") ?? "";

        const int ultimateMin = 60;
        // The Price column is as wide as the measured text, but never narrower than 60 px.
        var dispLabelWidth = Math.Max(TextRenderer.MeasureText(maxDispPrice, _font).Width, ultimateMin);

        // The Sells and Buys volume columns are dropped from the count when hidden.
        var visibleColumnCount = ShowVolumeColumns ? columnCount : columnCount - 2;

        // The other visible columns share the remaining width equally. A 285 px inner width with a
        // 60 px price column and volume hidden gives (285 - 60) / 3 = 75 px each, or 45 px across
        // five columns with volume shown.
        var columnWidth = Convert.ToInt32(displayRectangle.Width - dispLabelWidth) / (visibleColumnCount - 1);

        for (var i = 0; i < columnCount; i++)
        {
            // Hidden columns still get a width here but never use it, since their rectangles stay
            // empty.
            columnWidths[i] = i == (int)DOMColumnsType.Price ? dispLabelWidth : columnWidth;
        }

        // The header takes one row height at the top; the body fills the rest below it.
        var headerRectangle = new Rectangle(displayRectangle.X, displayRectangle.Y, displayRectangle.Width,
            _rowHeight);

        var bodyRectangle = new Rectangle(displayRectangle.X, headerRectangle.Bottom,
            displayRectangle.Width, displayRectangle.Height - headerRectangle.Height);

        #region Headers

        var headerCells = _headerRow.Cells;
        // One working cell reused for every header and body cell; only its values are copied out.
        var scratchCell = new Cell(0, 0);

        // Running display column among the shown columns. With volume hidden, columns 0, 1, 3 and
        // 5 get display indexes 0, 1, 2 and 3.
        int? dr = 0;

        var headerAlwaysLeft = headerRectangle.X;
        for (var x = 0; x < headerCells.Count(); x++)
        {
            if (!ShowVolumeColumns)
            {
                // Columns 2 and 4 are Sells and Buys.
                if (x == 4 || x == 2)
                {
                    scratchCell.DisplayColumnIndex = null;
                }
                else
                {
                    scratchCell.DisplayColumnIndex = dr;
                    dr = dr == null ? null : dr + 1;
                }
            }
            else
            {
                scratchCell.DisplayColumnIndex = x;
            }

            scratchCell.DisplayRowIndex = _headerRow.DisplayRowIndex;

            // Uses the enum name in capitals. The Price header (column 3) gains an arrow once a
            // snapshot exists, pointing up while the grouping menu is open.
            var text = ((DOMColumnsType)x).ToString().ToUpper();
            if (x == 3 && _domSnapshot != null)
            {
                text += cmsGrouping.Visible ? " ▲" : " ▼";
            }

            scratchCell.Text = text;

            // Shown header cells sit side by side from the left; hidden ones get an empty
            // rectangle and take no space.
            if (scratchCell.DisplayColumnIndex != null)
            {
                var width = columnWidths[x];
                scratchCell.CellRectangle =
                    new Rectangle(headerAlwaysLeft, headerRectangle.Top, width, headerRectangle.Height);
                headerAlwaysLeft += width;
            }
            else
            {
                scratchCell.CellRectangle = new Rectangle();
            }

            var headerCell = headerCells[x];

            // While the menu is open, the Price header takes the menu's border and colors.
            if (x == 3 && cmsGrouping.Visible)
            {
                scratchCell.BorderColor = ThemeColors.CMS_MenuBorder;
                scratchCell.ShowBorder = true;
                scratchCell.BackColor = ThemeColors.CMS_ToolStripDropDownBackground;
                scratchCell.ForeColor = ThemeColors.CMS_ForeColor;
            }
            else
            {
                scratchCell.BackColor = _rowColor1;
                scratchCell.ForeColor = _headerTextColor;
                scratchCell.ShowBorder = false;
            }

            // Copies into the persistent cell, flagging it dirty only when something it draws has
            // changed.
            headerCell.Update(scratchCell);
        }

        #endregion

        // Must be computed before the row loop, which decides row visibility from it.
        _visibleRowCount = bodyRectangle.Height / _rowHeight;

        for (var row = 0; row < _rows.Count(); row++)
        {
            var domRow = _rows[row];
            // Snapshot items are read only when there are exactly SnapshotSize of them, the size
            // _rows was built with. Any other count, or no snapshot, gives empty entries, so
            // indexing by row stays in range.
            var item = _domSnapshot?.Items?.Count == DOMSnapshot.SnapshotSize
                ? _domSnapshot?.Items?[row] ?? new DOMEntry()
                : new DOMEntry();

            // -1 is used when there is no snapshot.
            var bestBid = _domSnapshot?.GroupedBestBid ?? -1;
            var bestOffer = _domSnapshot?.GroupedBestOffer ?? -1;

            var price = item.Price;

            // Stripes follow RowIndex rather than display position, so each price keeps its color
            // while the view scrolls.
            var rowColor = domRow.RowIndex % 2 == 0 ? _rowColor1 : _rowColor2;

            // The range is inclusive, so _visibleRowCount + 1 rows get a display index and the
            // last one can run past the bottom edge. With a first row of 87 and 26 visible rows,
            // rows 87 to 113 become display rows 0 to 26.
            if (domRow.RowIndex >= _firstVisibleRowIndex && domRow.RowIndex <= _firstVisibleRowIndex + _visibleRowCount)
            {
                domRow.DisplayRowIndex = domRow.RowIndex - _firstVisibleRowIndex;
            }
            else
            {
                domRow.DisplayRowIndex = null;
            }

            domRow.Price = price;

            var orders = item.Orders;
            domRow.Orders = orders;

            var positions = item.Positions;

            // True when a snapshot exists and this row's price is missing or outside
            // MinBidPrice..MaxOfferPrice; such rows get only the faint bid or ask tint.
            bool IsOutOfView() => _domSnapshot != null &&
                                  (price == null || price < _domSnapshot.MinBidPrice ||
                                   price > _domSnapshot.MaxOfferPrice);

            // Each row restarts at the left edge and takes the header's display columns, so a
            // hidden header column hides the whole column.
            var currentHeaderAlwaysLeft = bodyRectangle.X;
            for (var x = 0; x < columnCount; x++)
            {
                var cell = domRow.Cells[x];

                scratchCell.DisplayRowIndex = domRow.DisplayRowIndex;
                scratchCell.DisplayColumnIndex = headerCells[x].DisplayColumnIndex;

                if (scratchCell.DisplayRowIndex != null && scratchCell.DisplayColumnIndex != null)
                {
                    var width = columnWidths[x];

                    scratchCell.CellRectangle = new Rectangle(currentHeaderAlwaysLeft,
                        bodyRectangle.Y + scratchCell.DisplayRowIndex.Value * _rowHeight, width,
                        _rowHeight);
                    currentHeaderAlwaysLeft += width;
                }
                else
                {
                    scratchCell.CellRectangle = new Rectangle();
                }

                if (cell.ColumnIndex == (int)DOMColumnsType.Orders)
                {
                    // Each order's quantity is its exchange quantity less the filled quantity, and
                    // algo orders are those with ExecutionAlgoOrder set. The cell shows the total,
                    // labeled Algo when every order is algo. For example, a non-algo order of 5
                    // with 1 filled plus an algo order of 3 shows 7.
                    if (orders.Count > 0)
                    {
                        var algoOrders = orders.Where(x => x.ExecutionAlgoOrder.GetValueOrDefault()).ToList();

                        decimal? remainingAlgoOrderQty =
                            algoOrders.Sum(x => x.QuantityExchange - x.FilledQuantity.GetValueOrDefault());

                        var onlyAlgoOrders = orders.Count == algoOrders.Count;

                        // The tint follows the side of the first order in the row.
                        var orderColor = orders.Select(x => x.BuySell).FirstOrDefault() == BuySell.Buy
                            ? _buyColor
                            : _sellColor;

                        var quantity =
                            orders.Sum(x => x.QuantityExchange - x.FilledQuantity.GetValueOrDefault());

                        scratchCell.CellStyle = CellStyle.Single;
                        scratchCell.Value = quantity;

                        scratchCell.Text = onlyAlgoOrders
                            ? $"Algo ({GetQuantityText(quantity)})"
                            : GetQuantityText(quantity);

                        scratchCell.BackColor = GetOverlayedColor(rowColor, orderColor, 70);

                        scratchCell.ForeColor = _textColor;
                        // Total less the algo remainder is the non-algo quantity a drag would
                        // move: 4 in the example above. MovingText is what the drag ghost and the
                        // drop previews show.
                        scratchCell.MovingValue = quantity - remainingAlgoOrderQty;
                        scratchCell.MovingText = GetQuantityText(quantity - remainingAlgoOrderQty);
                        scratchCell.OrderColor = orderColor;
                        scratchCell.DrawOrders = true;
                        // With only algo orders, the pressed color equals the background, so a
                        // press shows no change.
                        scratchCell.MouseDownColor = onlyAlgoOrders
                            ? scratchCell.BackColor
                            : GetOverlayedColor(rowColor, orderColor, 30);
                        scratchCell.ShowBorder = false;
                    }
                    else
                    {
                        // An empty Orders cell resets every order-related property so that values
                        // from a previous cell don't carry over.
                        var backColor = rowColor;
                        scratchCell.Text = "";
                        scratchCell.CellStyle = CellStyle.Single;
                        scratchCell.Value = null;
                        scratchCell.MovingValue = null;
                        scratchCell.MovingText = "";
                        scratchCell.BackColor = backColor;
                        scratchCell.ForeColor = _textColor;
                        scratchCell.OrderColor = Color.Empty;
                        scratchCell.DrawOrders = false;
                        scratchCell.MouseDownColor = _mouseDownColor;
                        scratchCell.ShowBorder = false;
                    }
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Bids)
                {
                    // Bid cells at or below the best bid and inside the snapshot's price range get
                    // the strong 70 alpha tint, others the faint 30. Only the row at exactly the
                    // best bid gets a border.
                    var overlayedAmount = (!IsOutOfView() && price != null && price <= bestBid) ? 70 : 30;

                    var overlayedColor = _buyColor;

                    scratchCell.BackColor =
                        GetOverlayedColor(rowColor, overlayedColor, overlayedAmount);
                    scratchCell.CellStyle = CellStyle.Single;
                    scratchCell.ForeColor = _textColor;
                    scratchCell.BorderColor = _buyColor;
                    scratchCell.ShowBorder = price == bestBid;
                    // The text shows the bid size unsigned and formatted; Value keeps the raw
                    // number for the drop preview.
                    scratchCell.Text = GetQuantityText(item?.Bids);
                    scratchCell.Value = item?.Bids;
                    scratchCell.MouseDownColor = _mouseDownColor;
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Sells)
                {
                    var backColor = rowColor;
                    scratchCell.BackColor = backColor;
                    scratchCell.CellStyle = CellStyle.Single;
                    // The Sells text fades from the sell color to plain text as its last trade
                    // ages; see GetTradeForeColor.
                    scratchCell.ForeColor =
                        GetTradeForeColor(BuySell.Sell, item?.LastSellTime, item?.IsLastSellPrice ?? false);
                    scratchCell.Text = GetQuantityText(item?.Sells);
                    scratchCell.MouseDownColor = _mouseDownColor;
                    scratchCell.ShowBorder = false;
                    scratchCell.Value = null;
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Price)
                {
                    // Decides the Price cell's label, and the first match wins: an open position,
                    // a liquidation price, a break-even price, a VWAP row when ShowVWAP is set,
                    // and otherwise the formatted price.
                    scratchCell.CellStyle = CellStyle.Single;

                    var isLiqPrice = item?.IsLiquadationPrice ?? false;
                    var isBEPrice = item?.IsBreakEvenPrice ?? false;
                    var isVWAP = ShowVWAP && (item?.IsVWAP ?? false);


                    // Positions count only when at least one of them has a non-zero quantity.
                    if (positions.Count > 0 && positions.Any(x => x.QuantityExchange != 0M))
                    {
                        if (positions.Count == 1)
                        {
                            var position = positions.First();
                            // A zero quantity counts as long here.
                            var isLong = position.QuantityExchange >= 0;

                            scratchCell.BackColor = isLong ? _buyColor : _sellColor;
                            scratchCell.ForeColor = ThemeColors.DOM_BrightCellBackColor;
                            scratchCell.Text = isLong ? "LONG ▲" : "SHORT ▼";
                        }
                        else if (positions.Count == 2)
                        {
                            // Two positions draw a cell split between the buy and sell colors,
                            // with an arrow on each half.
                            scratchCell.CellStyle = CellStyle.Split;
                            scratchCell.SplitBackColor1 = _buyColor;
                            scratchCell.SplitBackColor2 = _sellColor;
                            scratchCell.SplitForeColor1 = ThemeColors.DOM_BrightCellBackColor;
                            scratchCell.SplitForeColor2 = ThemeColors.DOM_BrightCellBackColor;
                            scratchCell.SplitText1 = "▲";
                            scratchCell.SplitText2 = "▼";
                        }

                        scratchCell.Value = price;
                        scratchCell.ShowBorder = false;
                    }
                    else if (isLiqPrice)
                    {
                        scratchCell.BackColor = ThemeColors.WarningOrange;
                        scratchCell.ForeColor = ThemeColors.DOM_BrightCellBackColor;
                        scratchCell.Text = "Liq. Px";
                        scratchCell.ShowBorder = false;
                        scratchCell.Value = price;
                    }
                    else if (isBEPrice)
                    {
                        scratchCell.BackColor = ThemeColors.LoadingBlue;
                        scratchCell.ForeColor = ThemeColors.DOM_BrightCellBackColor;
                        scratchCell.Text = "B.E. Px";
                        scratchCell.ShowBorder = false;
                        scratchCell.Value = price;
                    }
                    else if (isVWAP)
                    {
                        scratchCell.BackColor = ThemeColors.AlgoMetrics_MarketVWAPForeColor;
                        scratchCell.ForeColor = ThemeColors.DOM_BrightCellBackColor;
                        scratchCell.Text = "VWAP";
                        scratchCell.MouseDownColor = _mouseDownColor;
                        scratchCell.ShowBorder = false;
                        scratchCell.Value = price;
                    }
                    else
                    {
                        var overlayAmount = 30;
                        var overlayed = GetOverlayedColor(rowColor, ThemeColors.DisabledGray, overlayAmount);
                        scratchCell.BackColor = overlayed;
                        scratchCell.ForeColor = _textColor;
                        // Price text with the increment's decimals; empty when the row has no
                        // price.
                        scratchCell.Text = price?.ToString($"N{NumberUtils.GetDecimals(_priceIncrement)}") ?? "";
                        scratchCell.MouseDownColor = _mouseDownColor;
                        scratchCell.ShowBorder = false;
                        scratchCell.Value = price;
                    }
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Buys)
                {
                    var backColor = rowColor;
                    scratchCell.CellStyle = CellStyle.Single;
                    scratchCell.BackColor = backColor;
                    scratchCell.ForeColor =
                        GetTradeForeColor(BuySell.Buy, item?.LastBuyTime, item?.IsLastBuyPrice ?? false);
                    scratchCell.Text = GetQuantityText(item?.Buys);
                    scratchCell.MouseDownColor = _mouseDownColor;
                    scratchCell.ShowBorder = false;
                    scratchCell.Value = null;
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Asks)
                {
                    // Mirrors the bid rule: asks at or above the best offer get the strong tint,
                    // with a border at exactly the best offer.
                    var overlayedAmount = (!IsOutOfView() && price != null && price >= bestOffer) ? 70 : 30;

                    var overlayedColor = _sellColor;
                    scratchCell.CellStyle = CellStyle.Single;
                    scratchCell.BackColor =
                        GetOverlayedColor(rowColor, overlayedColor, overlayedAmount);
                    scratchCell.ForeColor = _textColor;
                    scratchCell.BorderColor = _sellColor;
                    scratchCell.ShowBorder = price == bestOffer;
                    scratchCell.Text = GetQuantityText(item?.Offers);
                    scratchCell.MouseDownColor = _mouseDownColor;
                    scratchCell.Value = item?.Offers;
                }
                
                cell.Update(scratchCell);
            }
        }
    }

    #endregion

    #region Drawing

    /// <summary>
    /// Polls body cells only; header cells repaint through explicit InvalidateCell calls or full
    /// invalidations. Invalidating a cell also clears its flag, so each change is painted once.
    /// </summary>
    private async void _displayTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            if (DesignMode)
            {
                return;
            }

            foreach (var row in _rows)
            {
                foreach (var cell in row.Cells)
                {
                    if (cell.IsDirty)
                    {
                        InvalidateCell(cell);
                    }
                }
            }
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(_displayTimer_Tick));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Fires one second after the last Ctrl+wheel notch, because each notch restarts the timer;
    /// stopping itself keeps it one-shot.
    /// </summary>
    private async void _groupingTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            _drawGroupingLevel = false;
            Invalidate();
            _groupingTimer.Stop();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(_groupingTimer_Tick));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Rebuilds the menu each time it opens from the current _priceIncrements, sizing it to the
    /// Price header so that it sits flush beneath it.
    /// </summary>
    private async void cmsGrouping_Opening(object? sender, CancelEventArgs e)
    {
        try
        {
            cmsGrouping.Items.Clear();

            var domPriceCell = _headerRow.Cells[(int)DOMColumnsType.Price];

            // One pixel narrower than the header; the items are one pixel narrower again.
            var width = domPriceCell.CellRectangle.Width - 1;

            cmsGrouping.AutoSize = false;

            foreach (var increment in _priceIncrements)
            {
                var text = NumberUtils.ToNiceNumber(increment);

                var tsi = new swToolStripMenuItem(text);

                tsi.DisplayStyle = ToolStripItemDisplayStyle.Text;
                tsi.Tag = increment;
                tsi.TextAlign = ContentAlignment.MiddleCenter;
                tsi.Click += miGroupingIncrement_Click;
                // The current step is found by comparing formatted text, so any steps that format
                // alike are highlighted together.
                tsi.ForeColor = text == NumberUtils.ToNiceNumber(_priceIncrement)
                    ? ThemeColors.CMB_SelectedItemForeColor1
                    : ThemeColors.CMS_ForeColor;
                tsi.AutoSize = false;
                tsi.Width = width - 1;
                tsi.Height = _rowHeight;

                cmsGrouping.Items.Add(tsi);
            }

            // Fixed size of one row per item plus 4 px; five steps give 5 × 24 + 4 = 124 px.
            cmsGrouping.Size = new Size(width, cmsGrouping.Items.Count * _rowHeight + 4);

            // Relayouts so the Price header's arrow and colors follow the menu's Visible state,
            // then repaints that header at once, since the timer does not poll header cells.
            UpdateCells();
            InvalidateCell(domPriceCell);
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(cmsGrouping_Opening));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Records whether the cursor was over the Price header when the menu closed, then restyles and
    /// repaints that header.
    /// </summary>
    private async void cmsGrouping_Closing(object? sender, ToolStripDropDownClosingEventArgs e)
    {
        try
        {
            var domPriceCell = _headerRow.Cells[(int)DOMColumnsType.Price];
            _groupingWasOpen = domPriceCell.CellRectangle.Contains(PointToClient(Cursor.Position));
            UpdateCells();
            InvalidateCell(domPriceCell);
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(cmsGrouping_Closing));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Menu items carry their step in Tag. The PriceIncrement setter ignores a step equal to the
    /// current one.
    /// </summary>
    private async void miGroupingIncrement_Click(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not swToolStripMenuItem item)
            {
                return;
            }

            if (item.Tag is not decimal priceIncrement)
            {
                return;
            }

            PriceIncrement = priceIncrement;
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(miGroupingIncrement_Click));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Formats a quantity for display. Null gives empty text, lot sizes divide by LotSize, and the
    /// sign is dropped. Abbreviation wins when enabled; otherwise the decimals come from
    /// QuantityIncrement or, in lot sizes, from the value rounded to four significant places.
    /// </summary>
    private string GetQuantityText(decimal? quantity)
    {
        if (quantity == null)
        {
            return "";
        }

        var quantityValue = quantity.Value;

        if (ShowQuantitiesInLotSizes)
        {
            // For example, 2.5 with a lot size of 0.1 becomes 25 lots.
            quantityValue = quantityValue / _lotSize;
        }

        // The sign is removed so that negative quantities read as sizes.
        quantityValue = Math.Abs(quantityValue);

        if (AbbreviateQuantities)
        {
            return NumberUtils.AbbreviateNumber(quantityValue);
        }

        var decimals = 1;
        if (!ShowQuantitiesInLotSizes)
        {
            decimals = NumberUtils.GetDecimals(QuantityIncrement);
        }
        else
        {
            quantityValue = NumberUtils.RoundToSignificantPlaces(quantityValue, 4);
            decimals = NumberUtils.GetDecimals(quantityValue);
        }

        // The "N" format adds group separators: 1234.5 with two decimals gives 1,234.50 under a
        // culture that groups with commas.
        return quantityValue.ToString("N" + decimals);
    }

    /// <summary>
    /// Chooses a trade cell's text color. The last trade's price gets the full side color, and a
    /// missing trade time gives plain text. A trade older than 10 s gets the header text color, one
    /// between 1 and 10 s plain text, and one under 1 s a blend from the side color toward plain
    /// text. The fade advances only when UpdateCells runs again.
    /// </summary>
    private Color GetTradeForeColor(BuySell buySell, DateTime? lastTradeTime, bool isLastTrade)
    {
        var tradeColor = buySell == BuySell.Buy ? _buyColor : _sellColor;

        if (isLastTrade)
        {
            return tradeColor;
        }

        if (lastTradeTime == null)
        {
            return _textColor;
        }

        var diff = (DateTime.UtcNow - lastTradeTime.Value).TotalMilliseconds;

        if (diff > 10000)
        {
            return _headerTextColor;
        }
        else if (diff > 1000)
        {
            return _textColor;
        }
        else
        {
            // At 250 ms the ratio is 0.25, giving three quarters side color and one quarter plain
            // text. A trade time in the future gives a negative ratio and the plain side color.
            var ratio = diff / 1000;
            return GetBlendedColor(tradeColor, _textColor, ratio);
        }
    }

    /// <summary>
    /// Blends two colors linearly by ratio, clamped to color1 below 0 and to color2 above 1; alpha
    /// is dropped. Red channels of 200 and 100 at a ratio of 0.25 give 200 × 0.75 + 100 × 0.25 =
    /// 175.
    /// </summary>
    private Color GetBlendedColor(Color color1, Color color2, double ratio)
    {
        if (ratio < 0)
        {
            return color1;
        }
        else if (ratio > 1)
        {
            return color2;
        }

        var r = (int)(color1.R * (1 - ratio) + color2.R * ratio);
        var g = (int)(color1.G * (1 - ratio) + color2.G * ratio);
        var b = (int)(color1.B * (1 - ratio) + color2.B * ratio);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>
    /// Requests a repaint of the cell's current rectangle and clears its dirty flag.
    /// </summary>
    private void InvalidateCell(Cell cell)
    {
        Invalidate(cell.CellRectangle);
        cell.IsDirty = false;
    }

    /// <summary>
    /// Returns, as an opaque color, the result of painting overlayedColor at the given alpha (0 to
    /// 255) over an opaque backColor. Alpha 70 is an opacity of about 0.2745, so an overlay red of
    /// 200 on a background red of 40 gives 200 × 0.2745 + 40 × 0.7255 ≈ 83.9, truncated to 83.
    /// </summary>
    private Color GetOverlayedColor(Color backColor, Color overlayedColor, int alpha)
    {
        Color overlayColor = Color.FromArgb(alpha, overlayedColor);

        double opacity = alpha / 255.0;

        int newR = (int)((overlayColor.R * opacity) + (backColor.R * (1 - opacity)));
        int newG = (int)((overlayColor.G * opacity) + (backColor.G * (1 - opacity)));
        int newB = (int)((overlayColor.B * opacity) + (backColor.B * (1 - opacity)));

        // Ensure RGB values are within the valid range of 0x00 to 0xff
        newR = Math.Max(0, Math.Min(255, newR));
        newG = Math.Max(0, Math.Min(255, newG));
        newB = Math.Max(0, Math.Min(255, newB));

        return Color.FromArgb(newR, newG, newB);
    }

    /// <summary>
    /// Draws one cell from its stored state plus live mouse state read at paint time: hover comes
    /// from the cursor position, the pressed state from _mouseDownCell, and a drop preview appears
    /// while orders are dragged. The preview takes precedence over the cell's own Single or Split
    /// style.
    /// </summary>
    private void PaintCell(Cell cell, PaintEventArgs e)
    {
        var isHover = cell.CellRectangle.Contains(PointToClient(Cursor.Position));
        // The pressed cell is matched by price and column rather than by row index, so its
        // highlight stays on the same price. Header cells never match.
        var isMouseDownCell = _mouseDownCell != null
                              && cell.RowIndex >= 0
                              && _mouseDownCell.Price != null
                              && _rows[cell.RowIndex].Price == _mouseDownCell.Price
                              && _mouseDownCell.ColumnIndex == cell.ColumnIndex;

        // The drop preview needs a press on an Orders cell holding non-algo orders, with the
        // cursor now over a different cell.
        var isBiddingOrAsking = _mouseDownCell?.ColumnIndex == (int)DOMColumnsType.Orders
                                && !isMouseDownCell
                                && isHover
                                && _mouseDownCell?.Orders.Count(x => !(x.ExecutionAlgoOrder ?? false)) != 0;

        var isOrderColumn = cell.ColumnIndex == (int)DOMColumnsType.Orders;

        // Maps the cell's alignment to text flags, always centered vertically and cut with an
        // ellipsis when the text doesn't fit.
        Func<HorizontalAlignment, TextFormatFlags> getTextAlignment = (HorizontalAlignment alignment) =>
        {
            var baseFlags = TextFormatFlags.Default | TextFormatFlags.VerticalCenter |
                                  TextFormatFlags.EndEllipsis;
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    return baseFlags | TextFormatFlags.Left;
                case HorizontalAlignment.Right:
                    return baseFlags | TextFormatFlags.Right;
                case HorizontalAlignment.Center:
                    return baseFlags | TextFormatFlags.HorizontalCenter;
            }

            return baseFlags | TextFormatFlags.Default;
        };

        // Hover replaces the background, but the pressed color below overrides hover.
        var backColor = isHover ? _hoverColor : cell.BackColor;
        var text = cell.Text;

        if (isBiddingOrAsking)
        {
            var overlayColor = cell.BackColor;

            if (isOrderColumn)
            {
                // Over an Orders cell that already has orders, the preview shows the combined
                // quantity after the move; over an empty Orders cell, it shows the moving quantity
                // alone.
                if (cell.Value != null && _mouseDownCell?.MovingValue != null)
                {
                    text = GetQuantityText((cell.Value.Value + _mouseDownCell?.MovingValue));
                    overlayColor = _mouseDownCell!.BackColor;
                }
                else
                {
                    text = _mouseDownCell!.MovingText;
                    overlayColor = _mouseDownCell!.BackColor;
                }
            }
            else
            {
                // Any other column cannot take the orders, so it shows a no-entry mark in the
                // error color.
                text = "🚫";
                overlayColor = ThemeColors.LBL_ErrorText;
            }

            var overlayBrush = new SolidBrush(GetOverlayedColor(cell.BackColor, overlayColor, 70));

            var overlayRectangle = cell.CellRectangle;

            e.Graphics.FillRectangle(overlayBrush, overlayRectangle);
            // Draws a dashed frame inset by one pixel, in the dragged orders' side color over
            // Orders cells.
            e.Graphics.DrawRectangle(
                new Pen(isOrderColumn
                        ? _mouseDownCell?.OrderColor ?? Color.Empty
                        : ThemeColors.LBL_ErrorText)
                    { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash },
                new Rectangle(cell.CellRectangle.X + 1, cell.CellRectangle.Y + 1, cell.CellRectangle.Width - 2,
                    cell.CellRectangle.Height - 2));

            TextRenderer.DrawText(e.Graphics, text, cell.Font, cell.CellRectangle, cell.ForeColor,
                getTextAlignment(cell.TextAlignment)
            );
        }
        else if (cell.CellStyle == CellStyle.Single)
        {
            if (isMouseDownCell)
            {
                backColor = cell.MouseDownColor;
            }

            // The background goes first; the stripe, border and text are drawn over it in that
            // order.
            e.Graphics.FillRectangle(new SolidBrush(backColor), cell.CellRectangle);

            if (cell.ColumnIndex == (int)DOMColumnsType.Orders)
            {
                if (cell.DrawOrders)
                {
                    // Draws a five-pixel stripe on the right edge in the orders' side color.
                    e.Graphics.FillRectangle(
                        new SolidBrush(cell.OrderColor),
                        new Rectangle(
                            cell.CellRectangle.Right - 5,
                            cell.CellRectangle.Top,
                            5,
                            cell.CellRectangle.Height
                        )
                    );
                }
            }

            if (cell.ShowBorder)
            {
                // The border is inset one pixel so the neighbouring cells don't cover it.
                e.Graphics.DrawRectangle(
                    new Pen(cell.BorderColor),
                    new Rectangle(cell.CellRectangle.X + 1, cell.CellRectangle.Y + 1, cell.CellRectangle.Width - 2,
                        cell.CellRectangle.Height - 2)
                );
            }

            TextRenderer.DrawText(e.Graphics, cell.Text, cell.Font, cell.CellRectangle, cell.ForeColor,
                getTextAlignment(cell.TextAlignment)
            );
        }
        else if (cell.CellStyle == CellStyle.Split)
        {
            if (isHover)
            {
                e.Graphics.FillRectangle(new SolidBrush(_hoverColor), cell.CellRectangle);
            }

            // A pressed split cell is filled flat with its pressed color, and its halves and
            // arrows are skipped.
            if (isMouseDownCell)
            {
                e.Graphics.FillRectangle(new SolidBrush(cell.MouseDownColor), cell.CellRectangle);
            }
            else
            {
                Point topLeft = new Point(cell.CellRectangle.Left, cell.CellRectangle.Top);
                Point topRight = new Point(cell.CellRectangle.Right, cell.CellRectangle.Top);
                Point bottomRight = new Point(cell.CellRectangle.Right, cell.CellRectangle.Bottom);
                Point bottomLeft = new Point(cell.CellRectangle.Left, cell.CellRectangle.Bottom);
                // The diagonal split runs from 5/8 of the width at the top to 3/8 at the bottom;
                // on an 80 px cell it goes from Left + 50 down to Left + 30.
                Point splitTop = new Point(cell.CellRectangle.Left + cell.CellRectangle.Width * 5 / 8,
                    cell.CellRectangle.Top);
                Point splitBottom = new Point(cell.CellRectangle.Left + cell.CellRectangle.Width * 3 / 8,
                    cell.CellRectangle.Bottom);

                // Anti-aliasing is turned on only for the diagonal and reset to default before the
                // text is drawn.
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.FillPolygon(new SolidBrush(cell.SplitBackColor1),
                    new Point[] { topLeft, splitTop, splitBottom, bottomLeft });
                e.Graphics.FillPolygon(new SolidBrush(cell.SplitBackColor2),
                    new Point[] { splitTop, topRight, bottomRight, splitBottom });

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;

                // Each arrow is centered in its own half of the cell.
                Rectangle textRect1 = new Rectangle(cell.CellRectangle.Left, cell.CellRectangle.Top,
                    cell.CellRectangle.Width / 2, cell.CellRectangle.Height);
                Rectangle textRect2 = new Rectangle(cell.CellRectangle.Left + cell.CellRectangle.Width / 2,
                    cell.CellRectangle.Top,
                    cell.CellRectangle.Width / 2, cell.CellRectangle.Height);
                TextRenderer.DrawText(e.Graphics, cell.SplitText1, cell.Font, textRect1, cell.SplitForeColor1,
                    getTextAlignment(cell.TextAlignment));
                TextRenderer.DrawText(e.Graphics, cell.SplitText2, cell.Font, textRect2, cell.SplitForeColor2,
                    getTextAlignment(cell.TextAlignment));
            }
        }

        // Draws a line along the top of the center row, but only once a snapshot exists.
        if (cell.RowIndex == _centerLineIndex)
        {
            if (_domSnapshot != null)
            {
                e.Graphics.DrawLine(new Pen(_textColor, 1), new Point(
                        cell.CellRectangle.Left,
                        cell.CellRectangle.Top
                    ),
                    new Point(
                        cell.CellRectangle.Right,
                        cell.CellRectangle.Top
                    )
                );
            }
        }
    }

    /// <summary>
    /// Draws only the cells that have both display indexes set.
    /// </summary>
    private void PaintRow(Row row, PaintEventArgs e)
    {
        var visibleCells = row.Cells.Where(x => x.Visible).ToList();

        foreach (var cell in visibleCells)
        {
            PaintCell(cell, e);
        }
    }

    #endregion
    
    /// <summary>
    /// Finds the cell under a point, checking the header first and then the visible cells of
    /// visible rows. Hidden cells have empty rectangles and never match. Rectangle.Contains
    /// excludes the right and bottom edges, so a point on a shared border matches only one cell.
    /// </summary>
    private Cell? GetCellFromCoordinate(Point p)
    {
        if (_headerRow.Cells.Any(x => x.CellRectangle.Contains(p)))
        {
            return _headerRow.Cells.FirstOrDefault(x => x.CellRectangle.Contains(p));
        }

        var allCells = _rows
            .Where(x => x.Visible)
            .SelectMany(x => x.Cells)
            .Where(x => x.Visible);

        if (!allCells.Any(x => x.CellRectangle.Contains(p)))
        {
            return null;
        }

        return allCells.FirstOrDefault(x => x.CellRectangle.Contains(p));
    }

    #region Scrolling and Zooming

    /// <summary>
    /// Puts the center row in the middle of the view: a center of 100 with 26 visible rows gives a
    /// first row of 87. It neither relayouts nor repaints, so the change shows on the next
    /// UpdateCells.
    /// </summary>
    public void RecenterDOM()
    {
        _firstVisibleRowIndex = _centerLineIndex - _visibleRowCount / 2;
    }

    #endregion

    #region Scales

    /// <summary>
    /// Returns a weight for price x between the rows at startIndex and endIndex, using the curve
    /// chosen in ScaleDistribution; Uniform gives 0. Each curve returns 0 when a row it needs has
    /// no price.
    /// </summary>
    private decimal GetScaleDistribution(int startIndex, int endIndex, decimal step, decimal x)
    {
        switch (ScaleDistribution)
        {
            case DOMScaleDistribution.Normal:
                return GetNormalScale(startIndex, endIndex, step, x);

            case DOMScaleDistribution.HalfNormal:
                return GetHalfNormalScale(startIndex, endIndex, step, x);

            case DOMScaleDistribution.Triangle:
                return GetTriangleScale(startIndex, endIndex, x);

            case DOMScaleDistribution.Exponential:
                return GetExponentialScale(startIndex, endIndex, step, x);

            case DOMScaleDistribution.Uniform:
            default:
                return 0;
        }
    }

    /// <summary>
    /// The weight falls by a quarter for each grouping step between the start row's price and x. A
    /// start of 100, x of 98 and step of 0.5 give 4 steps, and 0.75^4 ≈ 0.316.
    /// </summary>
    private decimal GetExponentialScale(int startIndex, int endIndex, decimal step, decimal x)
    {
        if (_rows[startIndex].Price == null)
        {
            return 0;
        }

        var groupedCount = (_rows[startIndex].Price!.Value - x) / step;

        return Convert.ToDecimal(Math.Pow(0.75, (double)Math.Abs(groupedCount)));
    }

    /// <summary>
    /// Gaussian density centered midway between the two rows' prices, with a standard deviation of
    /// one eighth of their spread, scaled by step.
    /// </summary>
    private decimal GetNormalScale(int startIndex, int endIndex, decimal step, decimal x)
    {
        if (_rows[startIndex].Price == null)
        {
            return 0;
        }

        if (_rows[endIndex].Price == null)
        {
            return 0;
        }

        // Calculate the mean (center) of the distribution
        var min = Math.Min(_rows[startIndex].Price!.Value, _rows[endIndex].Price!.Value);
        var max = Math.Max(_rows[startIndex].Price!.Value, _rows[endIndex].Price!.Value);

        double mean = (double)(min + (max - min) / 2);

        // Calculate the standard deviation (width)
        double standardDeviation = (double)((max - min) / 8);

        // Calculate the value of the Gaussian function at x
        double exponent = -0.5 * Math.Pow(((double)x - mean) / standardDeviation, 2);
        // Prices of 100 and 108 give a mean of 104 and a deviation of 1. At x = 104 the density is
        // about 0.399, which a 0.5 step scales to about 0.2.
        var scale = Convert.ToDecimal(Math.Exp(exponent) /
                                      (standardDeviation * Math.Sqrt(2 * Math.PI)));
        return scale * step;
    }

    /// <summary>
    /// One-sided Gaussian that peaks at the start row's price. The deviation is set so that the end
    /// row's price lies 2√2 deviations away, and the result is scaled by step.
    /// </summary>
    private decimal GetHalfNormalScale(int startIndex, int endIndex, decimal step, decimal x)
    {
        if (_rows[startIndex].Price == null)
        {
            return 0;
        }

        if (_rows[endIndex].Price == null)
        {
            return 0;
        }


        // Calculate the mean (center) of the distribution
        var mean = _rows[startIndex].Price!.Value;

        // Calculate the distance between the mean and max values
        var distanceToMax = Math.Abs(_rows[endIndex].Price!.Value - _rows[startIndex].Price!.Value);

        // Calculate the standard deviation by dividing the distance by twice the square root of 2
        var stdDev = (double)distanceToMax / (2 * Math.Sqrt(2));


        // A distance of 8 gives a deviation of 8 / 2.83 ≈ 2.83.
        double standardDeviation = stdDev;

        // Calculate the constant for the exponential function
        double exponent = -0.5 * Math.Pow(((double)x - (double)mean) / standardDeviation, 2);

        // Calculate the value of the half-normal distribution at x
        double halfNormal = Math.Exp(exponent) /
                            (standardDeviation * Math.Sqrt(2 * Math.PI));

        // When startIndex is above endIndex, prices below the start price are zeroed; otherwise
        // prices above it are.
        bool isDown = startIndex > endIndex;

        if (isDown)
        {
            if ((double)x < (double)mean)
            {
                halfNormal = 0;
            }
        }
        else
        {
            if ((double)x > (double)mean)
            {
                halfNormal = 0;
            }
        }

        return Convert.ToDecimal(halfNormal) * step;
    }

    /// <summary>
    /// Straight line from 1 at the start row's price to 0 at the end row's price, evaluated at x.
    /// Prices beyond either end extrapolate past that range. With 100 and 110, x = 105 gives 0.5.
    /// </summary>
    private decimal GetTriangleScale(int startIndex, int endIndex, decimal x)
    {
        if (_rows[startIndex].Price == null)
        {
            return 0;
        }

        if (_rows[endIndex].Price == null)
        {
            return 0;
        }

        var p1 = _rows[startIndex].Price!.Value;
        var p2 = _rows[endIndex].Price!.Value;

        decimal y1 = 1.0M; // Scale value at starting price
        decimal y2 = 0.0M; // Scale value at ending price

        // Calculate the slope (m)
        decimal m = (y2 - y1) / (p2 - p1);

        // Calculate the y-intercept (b)
        decimal b = y1 - m * p1;

        // Calculate the scale value at the current price
        return m * x + b;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Every move repaints the whole control, which keeps the hover highlight and the drag preview
    /// following the cursor.
    /// </summary>
    protected override async void OnMouseMove(MouseEventArgs e)
    {
        try
        {
            base.OnMouseMove(e);
            Invalidate();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseMove));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Paints in order: the header, the visible rows, then the overlays. Without a snapshot, the
    /// loading text is drawn over the cells and nothing else follows.
    /// </summary>
    protected override async void OnPaint(PaintEventArgs e)
    {
        try
        {
            base.OnPaint(e);

            PaintRow(_headerRow, e);

            var visibleRows = _rows.Where(x => x.Visible).ToList();

            foreach (var row in visibleRows)
            {
                PaintRow(row, e);
            }

            if (_domSnapshot == null)
            {
                TextRenderer.DrawText(e.Graphics, "loading...", new Font("Segoe UI", 12), Bounds, _textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                return;
            }

            //need overlay over row with order executed to indicate how many open orders remaining
            if (_mouseDownCell != null && _mouseDownCell.ColumnIndex == (int)DOMColumnsType.Orders &&
                _mouseDownCell.Orders.Count(x => !(x.ExecutionAlgoOrder ?? false)) != 0)
            {
                // A ghost of the dragged orders follows the cursor, drawn only while the cursor is
                // over a cell other than the pressed one.
                var mouseDownLocation = PointToClient(Cursor.Position);

                //get mouse cell
                var mouseDownCell = GetCellFromCoordinate(mouseDownLocation);

                // Outside every cell, or over the pressed cell, no ghost is drawn and this paint
                // ends here.
                if (mouseDownCell == null || mouseDownCell.Equals(_mouseDownCell))
                {
                    return;
                }

                // The ghost has the pressed cell's size, with the cursor one fifth in from its
                // left edge and at its vertical middle. A 75 × 24 cell with the cursor at (300,
                // 200) starts at (285, 188).
                var width = _mouseDownCell.CellRectangle.Width;
                var height = _mouseDownCell.CellRectangle.Height;
                var x = mouseDownLocation.X - width / 5;
                var y = mouseDownLocation.Y - height / 2;

                var overlayRectangle = new Rectangle(x, y, width, height);
                // An alpha of 80 for the body and 100 for the edge stripe keeps the cells under
                // the ghost visible.
                var overlayFillColor = Color.FromArgb(80, _mouseDownCell.OrderColor);

                e.Graphics.FillRectangle(new SolidBrush(overlayFillColor), overlayRectangle);

                var overlayEdgeColor = Color.FromArgb(100, _mouseDownCell.OrderColor);

                e.Graphics.FillRectangle(
                    new SolidBrush(overlayEdgeColor),
                    new Rectangle(
                        overlayRectangle.Right - 5,
                        overlayRectangle.Top,
                        5,
                        overlayRectangle.Height
                    )
                );

                TextRenderer.DrawText(e.Graphics, _mouseDownCell.MovingText, _font,
                    overlayRectangle,
                    _mouseDownCell.ForeColor
                );
            }

            if (_drawGroupingLevel) 
            {
                // The badge is centered over the Price column, 40 px from the top and at least 120
                // px wide. The column's position and width come from the first visible row's Price
                // cell.
                var domColumnRectangle = _rows[_firstVisibleRowIndex].Cells[(int)DOMColumnsType.Price].CellRectangle;

                var displayText = $"Grouping: {NumberUtils.ToNiceNumber(_priceIncrement)}";
                var textWidth = Math.Max(120, TextRenderer.MeasureText(displayText, _font).Width + 20);

                var textRectangle = new Rectangle(
                    domColumnRectangle.Left + (domColumnRectangle.Width - textWidth)/2,
                    40,
                    textWidth,
                    30
                );
                Sandwich.Forms.Utils.PaintRoundedRectangle(textRectangle, 10, ThemeColors.DisabledGray, e);
                TextRenderer.DrawText(e.Graphics, displayText, _font, textRectangle, ThemeColors.PlainTextGray,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnPaint));
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async void OnResize(EventArgs e)
    {
        try
        {
            base.OnResize(e);

            // Uses a rectangle one pixel smaller than the client area, then runs a full relayout.
            _innerRect = new Rectangle(0, 0, Width - 1, Height - 1);
            UpdateCells();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnResize));
            }
            catch (Exception)
            {
            }
        }
    }

    protected override async void OnMouseWheel(MouseEventArgs e)
    {
        try
        {
            // Marks the wheel event handled so it isn't passed on to a parent.
            base.OnMouseWheel(e);
            ((HandledMouseEventArgs)e).Handled = true;

            if (_domSnapshot == null)
            {
                return;
            }
            
            if (_domSnapshot.Items == null)
            {
                return;
            }

            if (_domSnapshot.Items.Count == 0)
            {
                return;
            }

            // Ctrl+wheel changes the grouping: it shows the badge and restarts its one-second
            // timer, then moves to the next step on a wheel-down or the previous step on a
            // wheel-up, stopping at either end. A current step not found in the list leaves the
            // grouping alone.
            if (ModifierKeys.HasFlag(Keys.Control))
            {
                _drawGroupingLevel = true;
                _groupingTimer.Stop();
                _groupingTimer.Start();
                Invalidate();
                //Manage grouping levels

                var index = _priceIncrements.IndexOf(_priceIncrement);

                if (index == -1)
                {
                    return;
                }

                if (e.Delta < 0)
                {
                    if (index == _priceIncrements.Count - 1)
                    {
                        return;
                    }

                    PriceIncrement = _priceIncrements[index + 1];
                }
                else
                {
                    if (index == 0)
                    {
                        return;
                    }

                    PriceIncrement = _priceIncrements[index - 1];
                }
            }
            else
            {
                // A plain wheel scrolls five rows per notch. Scrolling down is capped by the rows
                // left below the view and by rowsCount - _visibleRowCount; scrolling up is capped
                // at row 0. With 200 rows, 26 visible and a first row of 172, only 2 rows remain,
                // so the first row becomes 174.
                var decrement = 5;

                var rowsCount = _domSnapshot.Items.Count;

                if (e.Delta < 0)
                {
                    var rowsToShift = Math.Min(decrement,
                        rowsCount - (_firstVisibleRowIndex + _visibleRowCount));
                    _firstVisibleRowIndex =
                        Math.Min(_firstVisibleRowIndex + rowsToShift,
                            Math.Max(0, rowsCount - _visibleRowCount));
                }
                else
                {
                    var rowsToShift = Math.Min(decrement, _firstVisibleRowIndex);
                    _firstVisibleRowIndex = Math.Max(0, _firstVisibleRowIndex - rowsToShift);
                }
            }

            // Applies the new first row, or the recentering done by the PriceIncrement setter.
            UpdateCells();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseWheel));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Records the press. The field is cleared first so a press outside every cell leaves it null;
    /// otherwise it copies the cell under the cursor, plus the row's orders and price for body
    /// rows, and repaints that cell in its pressed color.
    /// </summary>
    protected override async void OnMouseDown(MouseEventArgs e)
    {
        try
        {
            base.OnMouseDown(e);

            _mouseDownCell = null;

            var cell = GetCellFromCoordinate(e.Location);

            if (cell == null)
            {
                return;
            }

            _mouseDownCell = new MouseDownCell(cell, e.Button);

            if (cell.RowIndex >= 0)
            {
                // Header presses keep the empty orders list and no price.
                _mouseDownCell.Orders = _rows[cell.RowIndex].Orders;
                _mouseDownCell.Price = _rows[cell.RowIndex].Price;
            }

            InvalidateCell(cell);
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseDown));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Completes an order drag. The release must use the pressed button and land on the Orders cell
    /// of a different row that has a price. Only the pressed row's non-algo orders are amended, to
    /// that row's price.
    /// </summary>
    protected override async void OnMouseUp(MouseEventArgs e)
    {
        try
        {
            try
            {
                base.OnMouseUp(e);

                if (_mouseDownCell == null)
                {
                    return;
                }

                if (e.Button != _mouseDownCell.MouseButton)
                {
                    return;
                }

                var cell = GetCellFromCoordinate(e.Location);

                if (cell == null)
                {
                    return;
                }

                if (cell.RowIndex < 0)
                {
                    return;
                }

                if (cell.ColumnIndex != _mouseDownCell.ColumnIndex)
                {
                    return;
                }

                var row = _rows[cell.RowIndex];

                if (row.Price == null)
                {
                    return;
                }

                if (cell.ColumnIndex != (int)DOMColumnsType.Orders)
                {
                    return;
                }

                // Releasing on the pressed row is a click, not a drag, so nothing is amended.
                if (_mouseDownCell.RowIndex == cell.RowIndex)
                {
                    return;
                }

                // Algo orders never move by drag, so a press on a row holding only algo orders
                // amends nothing.
                var nonExecutionOrders = _mouseDownCell.Orders.Where(x => !(x.ExecutionAlgoOrder ?? false)).ToList();

                if (!nonExecutionOrders.Any())
                {
                    return;
                }

                AmendOrders?.Invoke(this, new DOMAmendOrdersEventArgs(nonExecutionOrders, row.Price.Value));
            }
            catch (Exception err)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseUp));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Runs on every path, early returns included, so no stale press survives a
                // release.
                _mouseDownCell = null;
                UpdateCells();
            }
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseUp));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// WinForms raises MouseClick before MouseUp, so _mouseDownCell is still set here. A click
    /// counts only when it is released with the pressed button on the same cell as the press, which
    /// keeps drags from acting as clicks.
    /// </summary>
    protected override async void OnMouseClick(MouseEventArgs e)
    {
        try
        {
            try
            {
                base.OnMouseClick(e);

                if (_mouseDownCell == null)
                {
                    return;
                }

                if (_mouseDownCell.MouseButton != e.Button)
                {
                    return;
                }

                var cell = GetCellFromCoordinate(e.Location);

                if (cell == null)
                {
                    return;
                }

                if (_mouseDownCell.RowIndex != cell.RowIndex)
                {
                    return;
                }

                if (_mouseDownCell.ColumnIndex != cell.ColumnIndex)
                {
                    return;
                }

                // A left click on the Price header opens the grouping menu under it once a
                // snapshot exists, unless this click is the one that just closed the menu.
                if (e.Button == MouseButtons.Left && cell.RowIndex == -1 &&
                    cell.ColumnIndex == (int)DOMColumnsType.Price)
                {
                    if (_domSnapshot == null)
                    {
                        return;
                    }

                    if (_groupingWasOpen)
                    {
                        _groupingWasOpen = false;
                        return;
                    }

                    var priceCell = cell.CellRectangle;

                    // Places the menu one pixel in from the header's left edge, along its bottom,
                    // converted to screen coordinates.
                    var location = new Point(priceCell.Left + 1, priceCell.Bottom);

                    cmsGrouping.Show(PointToScreen(location));
                    return;
                }

                if (cell.RowIndex < 0)
                {
                    return;
                }
                
                var row = _rows[cell.RowIndex];

                // A right click on Price raises Recenter and recenters the view; on Orders it asks
                // to cancel the row's orders. Other columns do nothing.
                if (e.Button == MouseButtons.Right)
                {
                    if (cell.ColumnIndex == (int)DOMColumnsType.Price)
                    {
                        Recenter?.Invoke(this, EventArgs.Empty);
                        RecenterDOM();
                    }
                    else if (cell.ColumnIndex == (int)DOMColumnsType.Orders)
                    {
                        // ToList hands the event a separate list from the row's own.
                        CancelOrders?.Invoke(this, new DOMCancelOrdersEventArgs(row.Orders.ToList()));
                    }

                    return;
                }

                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                if (row.Price == null)
                {
                    return;
                }

                // A left click on Bids buys and a left click on Asks sells, at the row's price;
                // other columns do nothing.
                if (cell.ColumnIndex == (int)DOMColumnsType.Bids)
                {
                    PlaceOrder?.Invoke(this, new DOMPlaceOrderEventArgs(row.Price.Value, BuySell.Buy));
                }
                else if (cell.ColumnIndex == (int)DOMColumnsType.Asks)
                {
                    PlaceOrder?.Invoke(this, new DOMPlaceOrderEventArgs(row.Price.Value, BuySell.Sell));
                }
            }
            catch (Exception err)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseClick));
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                // Relayouts on every path, which also applies any recenter requested above.
                UpdateCells();
            }
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseClick));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Repaints so that no cell stays drawn as hovered once the cursor has left.
    /// </summary>
    protected override async void OnMouseLeave(EventArgs e)
    {
        try
        {
            base.OnMouseLeave(e);
            Invalidate();
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseLeave));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Runs the same click handling for the second press of a double click.
    /// </summary>
    protected override async void OnMouseDoubleClick(MouseEventArgs e)
    {
        try
        {
            base.OnMouseDoubleClick(e);
            OnMouseClick(e);
        }
        catch (Exception err)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(err, nameof(OnMouseDoubleClick));
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Unsubscribes from theme changes only when disposing. The font collection is disposed before
    /// its unmanaged memory is freed. Errors here are logged without waiting on the logger.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        try
        {
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_domTraderSnapshotBuffer);

            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing && _fontData != IntPtr.Zero)
            {
                _fontCollection.Dispose();
                Marshal.FreeCoTaskMem(_fontData);
                _fontData = IntPtr.Zero;
            }

            base.Dispose(disposing);
        }
        catch (Exception err)
        {
            WinFormsServiceProvider.Logger?.Error_UI(err, nameof(Dispose));
        }
    }

    #endregion

    #region Designer

    /// <summary>
    /// Designer setup: creates the grouping menu inside components and hooks up its Opening and
    /// Closing handlers.
    /// </summary>
    private void InitializeComponent()
    {
        components = new Container();
        cmsGrouping = new ContextMenuStrip(components);
        SuspendLayout();
        // 
        // cmsGrouping
        // 
        cmsGrouping.Name = "cmsGrouping";
        cmsGrouping.Size = new Size(181, 26);
        cmsGrouping.Closing += cmsGrouping_Closing;
        cmsGrouping.Opening += cmsGrouping_Opening;
        // 
        // ucDOMTraderVisual
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Name = "ucDOMTraderVisual";
        Size = new Size(286, 660);
        ResumeLayout(false);
    }

    #endregion

    #region Private Classes

    /// <summary>
    /// Per-row state from the last UpdateCells: the price and orders of its snapshot entry, and a
    /// display index that is null while the row is off screen.
    /// </summary>
    private class Row
    {
        public int RowIndex { get; set; }

        public bool Visible => DisplayRowIndex != null;

        public int? DisplayRowIndex { get; set; }

        public decimal? Price { get; set; }

        public List<Cell> Cells = [];

        public List<SWOrderDTO> Orders { get; set; } = [];
    }

    /// <summary>
    /// Serves both as a persistent drawn cell and as the scratch cell that UpdateCells fills;
    /// Update copies one into the other. Two cells are equal when their row and column indexes
    /// match, which lets OnPaint compare a MouseDownCell with the cell under the cursor.
    /// </summary>
    private class Cell
    {
        public Cell(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; private set; }

        public bool Visible
        {
            get { return DisplayRowIndex != null && DisplayColumnIndex != null; }
        }

        public int? DisplayRowIndex { get; set; }

        public int? DisplayColumnIndex { get; set; }

        public int ColumnIndex { get; private set; }

        public Rectangle CellRectangle { get; set; }

        public CellStyle CellStyle { get; set; }

        public Color BackColor { get; set; }

        public Color SplitBackColor1 { get; set; }

        public Color SplitBackColor2 { get; set; }

        public Color ForeColor { get; set; }

        public Color SplitForeColor1 { get; set; }

        public Color SplitForeColor2 { get; set; }

        public Color MouseDownColor { get; set; }

        public Color OrderColor { get; set; }

        public bool DrawOrders { get; set; }

        public Color BorderColor { get; set; }

        public bool ShowBorder { get; set; }

        public Font Font { get; set; }

        public string Text { get; set; }

        public string SplitText1 { get; set; }

        public string SplitText2 { get; set; }

        public decimal? Value { get; set; }

        public string MovingText { get; set; }

        public decimal? MovingValue { get; set; }

        public decimal? OrderSizeToPlace { get; set; }

        public HorizontalAlignment TextAlignment { get; set; } = HorizontalAlignment.Right;

        public bool IsDirty { get; set; }

        /// <summary>
        /// Copies the drawn state from another cell and returns whether anything visible changed,
        /// storing that result in IsDirty. Value and MovingValue are copied without setting the
        /// flag. Font, TextAlignment and OrderSizeToPlace are not copied, so each cell keeps the
        /// ones it was created with.
        /// </summary>
        public bool Update(Cell cell)
        {
            var isDirty = false;

            if (Text != cell.Text)
            {
                Text = cell.Text;
                isDirty = true;
            }

            if (CellStyle != cell.CellStyle)
            {
                CellStyle = cell.CellStyle;
                isDirty = true;
            }

            if (SplitText1 != cell.SplitText1)
            {
                SplitText1 = cell.SplitText1;
                isDirty = true;
            }

            if (SplitText2 != cell.SplitText2)
            {
                SplitText2 = cell.SplitText2;
                isDirty = true;
            }

            if (Value != cell.Value)
            {
                Value = cell.Value;
            }


            if (MovingText != cell.MovingText)
            {
                MovingText = cell.MovingText;
                isDirty = true;
            }

            if (MovingValue != cell.MovingValue)
            {
                MovingValue = cell.MovingValue;
            }

            if (BackColor != cell.BackColor)
            {
                BackColor = cell.BackColor;
                isDirty = true;
            }

            if (SplitBackColor1 != cell.SplitBackColor1)
            {
                SplitBackColor1 = cell.SplitBackColor1;
                isDirty = true;
            }

            if (SplitBackColor2 != cell.SplitBackColor2)
            {
                SplitBackColor2 = cell.SplitBackColor2;
                isDirty = true;
            }

            if (ForeColor != cell.ForeColor)
            {
                ForeColor = cell.ForeColor;
                isDirty = true;
            }

            if (SplitForeColor1 != cell.SplitForeColor1)
            {
                SplitForeColor1 = cell.SplitForeColor1;
                isDirty = true;
            }

            if (SplitForeColor2 != cell.SplitForeColor2)
            {
                SplitForeColor2 = cell.SplitForeColor2;
                isDirty = true;
            }

            if (MouseDownColor != cell.MouseDownColor)
            {
                MouseDownColor = cell.MouseDownColor;
                isDirty = true;
            }

            if (OrderColor != cell.OrderColor)
            {
                OrderColor = cell.OrderColor;
                isDirty = true;
            }

            if (DrawOrders != cell.DrawOrders)
            {
                DrawOrders = cell.DrawOrders;
                isDirty = true;
            }

            if (BorderColor != cell.BorderColor)
            {
                BorderColor = cell.BorderColor;
                isDirty = true;
            }

            if (ShowBorder != cell.ShowBorder)
            {
                ShowBorder = cell.ShowBorder;
                isDirty = true;
            }

            if (DisplayRowIndex != cell.DisplayRowIndex)
            {
                DisplayRowIndex = cell.DisplayRowIndex;
                isDirty = true;
            }

            if (DisplayColumnIndex != cell.DisplayColumnIndex)
            {
                DisplayColumnIndex = cell.DisplayColumnIndex;
                isDirty = true;
            }

            if (CellRectangle != cell.CellRectangle)
            {
                CellRectangle = cell.CellRectangle;
                isDirty = true;
            }

            // IsDirty reflects only this latest Update call.
            IsDirty = isDirty;

            return isDirty;
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Identity by position: the same RowIndex and ColumnIndex, whatever the contents.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj == this)
            {
                return true;
            }

            if (obj is not Cell other)
            {
                return false;
            }

            return other.RowIndex == RowIndex && other.ColumnIndex == ColumnIndex;
        }
    }

    /// <summary>
    /// Copy of the pressed cell's drawn state, taken through Update, plus the row's orders and
    /// price and the button used. The mouse handlers compare later cells and buttons against it.
    /// </summary>
    private class MouseDownCell : Cell
    {
        public List<SWOrderDTO> Orders { get; set; } = [];

        public MouseDownCell(Cell cell, MouseButtons mouseButton) : base(cell.RowIndex, cell.ColumnIndex)
        {
            // Brings over the rectangle, colors and moving text as they were at the moment of the
            // press.
            Update(cell);
            MouseButton = mouseButton;
        }

        public decimal? Price { get; set; }

        public MouseButtons MouseButton { get; private set; }
    }

    #endregion

    /// <summary>
    /// Single draws one background and one text; Split draws two diagonal halves, each with its own
    /// text.
    /// </summary>
    private enum CellStyle
    {
        Single,
        Split
    }

    /// <summary>
    /// Column order from left to right. The numeric values index the cell lists, and UpdateCells
    /// uses 2, 3 and 4 directly for Sells, Price and Buys.
    /// </summary>
    private enum DOMColumnsType
    {
        Orders,
        Bids,
        Sells,
        Price,
        Buys,
        Asks
    }
}
