/*
 * Defines two event-argument types that carry order book data, plus OBProperties, a
 * designer-expandable bag of colors, sizes, fonts, currency and decimal settings for an order book
 * control. Nearly every settable OBProperties property stores its value and then calls Refresh,
 * which repaints whatever control was handed to SetParent; before SetParent runs, changes are only
 * stored. The constructor searches disk for a font file and loads it into a private font
 * collection. Font and MidFont prefer that font and fall back to Segoe UI when nothing was loaded.
 */
using Sandwich.Controls;
using Sandwich.Popups;
using MITEVEX.Models;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using static Sandwich.Forms.ChartPicker;
using static MITEVEX.Models.m3DGrid;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Describes a price level reached by a market trade: how much must trade first, the price at
    /// that point, the total quantity resting at that price and the book side; values are fixed at
    /// construction and the property keeps the spelling ToTradyQty.
    /// </summary>
    public class OrderBookPriceMoveOnMarketTradeQty : EventArgs
    {
        /// <param name="toTradeQty">Qty to trade before reaching best price</param>
        public OrderBookPriceMoveOnMarketTradeQty(decimal toTradeQty, decimal priceAtTradeQty, decimal totalQtyAtPrice, ucOrderBook.OBSide side)
        {
            this.ToTradyQty = toTradeQty;
            this.PriceAtTradeQty = priceAtTradeQty;
            this.TotalQtyAtPrice = totalQtyAtPrice;
            this.Side = side;
        }
        public decimal ToTradyQty { get; private set; }
        public decimal PriceAtTradeQty { get; private set; }
        public decimal TotalQtyAtPrice { get; private set; }
        public ucOrderBook.OBSide Side { get; private set; }

    }
    /// <summary>
    /// Describes one order book row the user acted on; PriceClicked and QtyClicked are separate
    /// flags, so a handler must check both to know which cell was hit.
    /// </summary>
    public class OrderBookEntryEventArgs : EventArgs
    {
        public OrderBookEntryEventArgs(decimal price, decimal size, decimal total, bool isBuySide, bool priceClicked, bool qtyClicked)
        {
            Price = price;
            Size = size;
            Total = total;
            IsBuySide = isBuySide;
            PriceClicked = priceClicked;
            QtyClicked = qtyClicked;
        }

        public decimal Price { get; private set; }
        public decimal Size { get; private set; }
        public decimal Total { get; private set; }
        public bool IsBuySide { get; private set; }
        public bool PriceClicked { get; private set; }
        public bool QtyClicked { get; private set; }
    }
    /// <summary>
    /// The expandable converter lets a property grid show these settings as a nested, expandable
    /// object instead of a single value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OBProperties
    {
        /// <summary>
        /// Control repainted by Refresh after every setter change; null until SetParent is called,
        /// and while null, setters only store values.
        /// </summary>
        Control _parent;
        private Color _hoverBackColor = Color.FromArgb(40, 41, 47);
        private Color _mouseDownColor = Color.Red;
        private Color _headerBackColor = Color.FromArgb(23, 24, 30);
        private Color _headerForeColor = Color.Gainsboro;
        private Color _textSellColor = Color.FromArgb(224, 64, 64);
        private Color _textBuyColor = Color.FromArgb(36, 174, 100);
        private Color _textQtyColor = Color.Gainsboro;
        private Color _textTotalColor = Color.Gainsboro;
        private Color _backColor = Color.Red;
        private Color _rowColor1 = Color.FromArgb(23, 24, 30);
        private Color _rowColor2 = Color.FromArgb(30, 31, 37);
        private Color _midColor = Color.FromArgb(35, 36, 41);
        private Color _spreadFontColor = Color.FromArgb(0, 0, 0);
        private float _midFontSize = 10f;
        private int _rowHeight = 24;
        private bool _showGrid = false;
        private Color _gridColor = Color.Yellow;
        private Color _dotColor = Color.Orange;
        /// <summary>
        /// Filled at most once, in the constructor; when it holds no family, Font and MidFont
        /// return Segoe UI instead.
        /// </summary>
        private PrivateFontCollection customFonts = new PrivateFontCollection();

        /// <summary>
        /// Setters store the new value and then call Refresh, so each change repaints the parent
        /// immediately and a batch of changes repaints once per property.
        /// </summary>
        public Color HoverBackColor { get { return _hoverBackColor; } set { _hoverBackColor = value; Refresh(); } }
        public Color MouseDownColor { get { return _mouseDownColor; } set { _mouseDownColor = value; Refresh(); } }
        public Color HeaderBackColor { get { return _headerBackColor; } set { _headerBackColor = value; Refresh(); } }
        public Color HeaderForeColor { get { return _headerForeColor; } set { _headerForeColor = value; Refresh(); } }
        public Color TextSellColor { get { return _textSellColor; } set { _textSellColor = value; Refresh(); } }
        public Color TextBuyColor { get { return _textBuyColor; } set { _textBuyColor = value; Refresh(); } }
        public Color TextQtyColor { get { return _textQtyColor; } set { _textQtyColor = value; Refresh(); } }
        public Color TextTotalColor { get { return _textTotalColor; } set { _textTotalColor = value; Refresh(); } }
        public Color BackColor { get { return _backColor; } set { _backColor = value; Refresh(); } }
        public Color RowColor1 { get { return _rowColor1; } set { _rowColor1 = value; Refresh(); } }
        public Color RowColor2 { get { return _rowColor2; } set { _rowColor2 = value; Refresh(); } }
        public Color MidColor { get { return _midColor; } set { _midColor = value; Refresh(); } }
        public Color SpreadFontColor { get { return _spreadFontColor; } set { _spreadFontColor = value; Refresh(); } }
        public float MidFontSize { get { return _midFontSize; } set { _midFontSize = value; Refresh(); } }
        /// <summary>
        /// Builds a new Font object on every read from the first loaded family and the current
        /// MidFontSize, so a MidFontSize change applies at the next read.
        /// </summary>
        public Font MidFont
        {
            get
            {
                if (customFonts.Families.Count() != 0)
                    return new Font(customFonts.Families[0], _midFontSize);
                else
                    return new Font("Segoe UI", _midFontSize);
            }
        }
        public int RowHeight { get { return _rowHeight; } set { _rowHeight = value; Refresh(); } }
        public bool ShowGrid { get { return _showGrid; } set { _showGrid = value; Refresh(); } }
        public Color GridColor { get { return _gridColor; } set { _gridColor = value; Refresh(); } }
        public Color DotColor { get { return _dotColor; } set { _dotColor = value; Refresh(); } }
        /// <summary>
        /// Always 8.5 point and independent of MidFontSize; like MidFont it returns a new Font
        /// instance on each read.
        /// </summary>
        public Font Font
        {
            get
            {
                if (customFonts.Families.Count() != 0)
                    return new Font(customFonts.Families[0], 8.5f);
                else
                    return new Font("Segoe UI", 8.5f);
            }
        }

        private bool _showTitleBar = true;
        private int _titleBarHeight = 35;
        private Color _titleBarColor = Color.FromArgb(23, 24, 30);
        public bool ShowTitleBar { get { return _showTitleBar; } set { _showTitleBar = value; Refresh(); } }
        public int TitleBarHeight { get { return _titleBarHeight; } set { _titleBarHeight = value; Refresh(); } }
        public Color TitleBarColor { get { return _titleBarColor; } set { _titleBarColor = value; Refresh(); } }
        private float _midHeight = 36;
        private float _headerHeight = 28;
        public float MidHeight { get { return _midHeight; } set { _midHeight = value; Refresh(); } }
        public float HeaderHeight { get { return _headerHeight; } set { _headerHeight = value; Refresh(); } }


        private ConcurrentDictionary<decimal, object> _prices = new ConcurrentDictionary<decimal, object>();
        /// <summary>
        /// Sets of prices keyed by decimal; unlike the other properties these are plain
        /// auto-properties, so replacing a dictionary or changing its contents does not call
        /// Refresh.
        /// </summary>
        public ConcurrentDictionary<decimal, object> CurrentOpenOrderPrices { get; set; } = new ConcurrentDictionary<decimal, object>();
        public ConcurrentDictionary<decimal, object> CurrentBuyOpenOrderPrices { get; set; } = new ConcurrentDictionary<decimal, object>();
        public ConcurrentDictionary<decimal, object> CurrentSellOpenOrderPrices { get; set; } = new ConcurrentDictionary<decimal, object>();

        private Color _groupBtnBorderColor = Color.FromArgb(23, 24, 30);
        public Color GroupBtnBorderColor { get { return _groupBtnBorderColor; } set { _groupBtnBorderColor = value; Refresh(); } }
        private Color _groupBtnHoverColor = Color.FromArgb(23, 24, 30);
        public Color GroupBtnHoverColor { get { return _groupBtnHoverColor; } set { _groupBtnHoverColor = value; Refresh(); } }
        private Color _groupBtnDownColor = Color.FromArgb(23, 24, 30);
        public Color GroupBtnDownColor { get { return _groupBtnDownColor; } set { _groupBtnDownColor = value; Refresh(); } }
        private Color _groupBtnFontColor = Color.FromArgb(23, 24, 30);
        public Color GroupBtnFontColor { get { return _groupBtnFontColor; } set { _groupBtnFontColor = value; Refresh(); } }

        private OBView _view;
        public OBView View { get { return _view; } set { _view = value; Refresh(); } }
        private Color _viewMouseOverColor = Color.FromArgb(23, 24, 30);
        public Color ViewMouseOverColor { get { return _viewMouseOverColor; } set { _viewMouseOverColor = value; Refresh(); } }

        private string _baseCurrency = "USD";
        private string _quoteCurrency = "USD";

        public string BaseCurrency { get { return _baseCurrency; } set { _baseCurrency = value; Refresh(); } }
        public string QuoteCurrency { get { return _quoteCurrency; } set { _quoteCurrency = value; Refresh(); } }

        private int _priceDecimals = 2;
        private int _qtyDecimals = 2;
        /// <summary>
        /// Null by default, meaning no increment is set; callers must handle the null case
        /// themselves.
        /// </summary>
        private decimal? _priceIncrement = null;
        public int PriceDecimals { get { return _priceDecimals; } set { _priceDecimals = value; Refresh(); } }
        public int QtyDecimals { get { return _qtyDecimals; } set { _qtyDecimals = value; Refresh(); } }
        public decimal? PriceIncrement { get { return _priceIncrement; } set { _priceIncrement = value; Refresh(); } }

        private Image _loadingImage = null;
        public Image LoadingImage { get { return this._loadingImage; } set { this._loadingImage = value; Refresh(); } }

        private ToolStripProfessionalRenderer _renderer = null;
        public ToolStripProfessionalRenderer Renderer { get { return this._renderer; } set { this._renderer = value; Refresh(); } }

        /// <summary>
        /// Chooses a search root and then looks for the font file beneath it; when no file is
        /// found, the collection stays empty and the fallback font is used.
        /// </summary>
        public OBProperties()
        {
            string myPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // When the running assembly's folder path contains "visualstudio", the search instead
            // starts from the source file path recorded at build time.
            if (myPath.ToLower().Contains("visualstudio"))
            {
                myPath = GetMyPath();
                while (!string.IsNullOrEmpty(myPath))
                {
                    myPath = System.IO.Path.GetDirectoryName(myPath);
                    bool hasBin = false;
                    foreach (var directory in System.IO.Directory.GetDirectories(myPath))
                    {
                        if (System.IO.Path.GetFileName(directory).ToLower() == "bin")
                        {
                            hasBin = true;
                            break;
                        }
                    }
                    if (hasBin)
                        break;
                }
            }

            // Case-insensitive recursive search below myPath; returns the first match in
            // depth-first order.
            var fontFile = FindFile(myPath, "IBMPlexSans-Medium.ttf");
            if (fontFile != null)
                customFonts.AddFontFile(fontFile);

        }
        /// <summary>
        /// CallerFilePath fills `from` with the full path of the source file containing the call,
        /// so this returns this file's build-time path, not a run-time location.
        /// </summary>
        string GetMyPath([CallerFilePath] string from = null) { return from; }

        /// <summary>
        /// Depth-first search that returns the full path of the first file whose name equals
        /// fileName, ignoring case, or null if none is found; files in a folder are checked before
        /// its subfolders are entered.
        /// </summary>
        string FindFile(string baseFolder, string fileName)
        {
            foreach (var directory in System.IO.Directory.GetFiles(baseFolder))
            {
                if (System.IO.Path.GetFileName(directory).ToLower() == fileName.ToLower())
                {
                    return directory;
                }
            }
            // Subfolders are visited in the order Directory.GetDirectories returns them, so when
            // several folders hold the file, that order decides which copy is used.
            foreach (var directory in System.IO.Directory.GetDirectories(baseFolder))
            {
                // Folders named bin are never searched at any depth, so a copy of the font inside
                // any bin folder is not found.
                if (System.IO.Path.GetFileName(directory).ToLower() == "bin")
                    continue;
                var found = FindFile(directory, fileName);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Does nothing until SetParent has supplied a control.
        /// </summary>
        private void Refresh()
        {
            if (this._parent != null)
                this._parent.Refresh();
        }

        /// <summary>
        /// Returns the same fixed text whatever the settings are.
        /// </summary>
        public override string ToString()
        {
            return "Something nice readable here";
        }
        /// <summary>
        /// Only stores the reference and does not repaint; passing null stops later setters from
        /// repainting, and a new control replaces the old repaint target.
        /// </summary>
        public void SetParent(Control parent)
        {
            this._parent = parent;
        }
    }
}
