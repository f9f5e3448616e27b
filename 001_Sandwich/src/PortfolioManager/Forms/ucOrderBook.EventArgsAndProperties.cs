/*
 * Defines three event-argument types that carry order book data (a price level reached by a market
 * trade, a clicked book entry, a change of quantity currency), plus OBProperties, a settings
 * object for the order book control. OBProperties keeps appearance, layout and currency settings
 * in private fields; each property with a setter stores its value and then calls Refresh, which
 * repaints the control registered through SetParent. Until SetParent is called, setters only store
 * values and nothing is repainted. The constructor searches the disk for one font file. MidFont
 * and Font build fonts from that file's family when it was found, and from Segoe UI otherwise.
 */
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using System.ComponentModel;
using System.Drawing.Text;
using Control = System.Windows.Forms.Control;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Immutable payload describing a market trade against one price level: how much is to be
    /// traded, at what price, and how much liquidity that level holds on the given side. Values are
    /// set only through the constructor.
    /// </summary>
    public class OrderBookPriceMoveOnMarketTradeQty : EventArgs
    {
        /// <summary>
        /// Holds the constructor's toTradeQty argument unchanged.
        /// </summary>
        public decimal ToTradyQty { get; private set; }
        public decimal PriceAtTradeQty { get; private set; }
        public decimal TotalQtyAtPrice { get; private set; }
        /// <summary>
        /// This should be the opposite side to where the trade occured
        /// e.g. If a market trade buyer has took all the sellers then we need the TotalQtyAtPrice to be coming from the sellside as that is the size of liquidity at that price on that side
        /// </summary>
        public ucOrderBook.OBSide Side { get; private set; }
        public OrderBookPriceMoveOnMarketTradeQty(decimal toTradeQty, decimal priceAtTradeQty, decimal totalQtyAtPrice, ucOrderBook.OBSide side)
        {
            ToTradyQty = toTradeQty;
            PriceAtTradeQty = priceAtTradeQty;
            TotalQtyAtPrice = totalQtyAtPrice;
            Side = side;
        }
    }
    /// <summary>
    /// Describes a click on one row of the book: its price, size and total, which side it belongs
    /// to, and whether the price or the quantity cell was hit. All values are fixed at construction
    /// because every setter is private.
    /// </summary>
    public class OrderBookEntryEventArgs : EventArgs
    {
        public decimal Price { get; private set; }
        public decimal Size { get; private set; }
        public decimal Total { get; private set; }
        public bool IsBuySide { get; private set; }
        /// <summary>
        /// PriceClicked and QtyClicked are stored as given, so a handler should test both flags
        /// rather than assume exactly one is set.
        /// </summary>
        public bool PriceClicked { get; private set; }
        public bool QtyClicked { get; private set; }
        public string QtyCurrency { get; private set; }
        public CurrencyType QtyCurrencyType { get; private set; }

        public OrderBookEntryEventArgs(decimal price, decimal size, decimal total, 
            bool isBuySide, bool priceClicked, bool qtyClicked, string qtyCurrency, CurrencyType qtyCurrencyType)
        {
            Price = price;
            Size = size;
            Total = total;
            IsBuySide = isBuySide;
            PriceClicked = priceClicked;
            QtyClicked = qtyClicked;
            QtyCurrency = qtyCurrency;
            QtyCurrencyType = qtyCurrencyType;
        }
    }
    /// <summary>
    /// Reports which quantity currency and currency type were chosen, so listeners can redraw or
    /// convert sizes.
    /// </summary>
    public class OrderBookQtyCurrencyChangedEventArgs : EventArgs
    {
        public OrderbookQuantityCurrencyType SelectedCurrencyType { get; private set; }
        public string SelectedCurrency { get; private set; }
        public OrderBookQtyCurrencyChangedEventArgs(OrderbookQuantityCurrencyType selectedCurrencyType, string selectedCurrency)
        {
            SelectedCurrencyType = selectedCurrencyType;
            SelectedCurrency = selectedCurrency;
        }
    }

    /// <summary>
    /// With ExpandableObjectConverter, a PropertyGrid shows this object as a collapsible node with
    /// its public properties as child rows. The text on the collapsed row comes from ToString.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OBProperties {
        #region Public Properties

        /// <summary>
        /// Every setter in this region follows the same pattern: it stores the backing field, then
        /// calls Refresh. There is no equality check, so assigning the current value still forces a
        /// repaint. While no parent is set, the value is only stored.
        /// </summary>
        public Color HoverBackColor
        {
            set
            {
                _hoverBackColor = value;
                Refresh();
            }
            get { return _hoverBackColor; }
        }
        public Color MouseDownColor
        {
            set
            {
                _mouseDownColor = value;
                Refresh();
            }
            get { return _mouseDownColor; }
        }
        public Color HeaderBackColor
        {
            set
            {
                _headerBackColor = value;
                Refresh();
            }
            get { return _headerBackColor; }
        }
        public Color HeaderForeColor
        {
            set
            {
                _headerForeColor = value;
                Refresh();
            }
            get { return _headerForeColor; }
        }
        public Color TextSellColor
        {
            set
            {
                _textSellColor = value;
                Refresh();
            }
            get { return _textSellColor; }
        }
        public Color TextBuyColor
        {
            set
            {
                _textBuyColor = value;
                Refresh();
            }
            get { return _textBuyColor; }
        }
        public Color TextQtyColor
        {
            set
            {
                _textQtyColor = value;
                Refresh();
            }
            get { return _textQtyColor; }
        }
        public Color TextTotalColor
        {
            set
            {
                _textTotalColor = value;
                Refresh();
            }
            get { return _textTotalColor; }
        }
        public Color BackColor
        {
            set
            {
                _backColor = value;
                Refresh();
            }
            get { return _backColor; }
        }
        public Color RowColor1
        {
            set
            {
                _rowColor1 = value;
                Refresh();
            }
            get { return _rowColor1; }
        }
        public Color RowColor2
        {
            set
            {
                _rowColor2 = value;
                Refresh();
            }
            get { return _rowColor2; }
        }
        public Color MidColor
        {
            set
            {
                _midColor = value;
                Refresh();
            }
            get { return _midColor; }
        }
        public Color SpreadFontColor
        {
            set
            {
                _spreadFontColor = value;
                Refresh();
            }
            get { return _spreadFontColor; }
        }
        /// <summary>
        /// MidFont reads this size on every get, so a change here shows up in the next font built
        /// by MidFont.
        /// </summary>
        public float MidFontSize
        {
            set
            {
                _midFontSize = value;
                Refresh();
            }
            get { return _midFontSize; }
        }

        /// <summary>
        /// Each get builds a new Font object at _midFontSize. It uses the first family loaded into
        /// customFonts by the constructor, and Segoe UI when the font file was not found. There is
        /// no setter, so the size is changed through MidFontSize.
        /// </summary>
        public Font MidFont
        {
            get
            {
                if (customFonts.Families.Count() > 0)
                {
                    return new Font(customFonts.Families[0], _midFontSize);
                }
                else
                {
                    return new Font("Segoe UI", _midFontSize);
                }
            }
        }

        public int RowHeight
        {
            set
            {
                _rowHeight = value;
                Refresh();
            }
            get { return _rowHeight; }
        }
        public bool ShowGrid
        {
            set
            {
                _showGrid = value;
                Refresh();
            }
            get { return _showGrid; }
        }
        public Color GridColor
        {
            set
            {
                _gridColor = value;
                Refresh();
            }
            get { return _gridColor; }
        }
        public Color DotColor
        {
            set
            {
                _dotColor = value;
                Refresh();
            }
            get { return _dotColor; }
        }

        /// <summary>
        /// Same lookup as MidFont, but at a fixed 8.5 point size. Each read likewise returns a
        /// newly created Font.
        /// </summary>
        public Font Font
        {
            get
            {
                if (customFonts.Families.Count() > 0)
                {
                    return new Font(customFonts.Families[0], 8.5f);
                }
                else
                {
                    return new Font("Segoe UI", 8.5f);
                }
            }
        }

        public bool ShowTitleBar
        {
            set
            {
                _showTitleBar = value;
                Refresh();
            }
            get { return _showTitleBar; }
        }
        public int TitleBarHeight
        {
            set
            {
                _titleBarHeight = value;
                Refresh();
            }
            get { return _titleBarHeight; }
        }
        public int TitleBarPadding
        {
            set
            {
                _titleBarPadding = value;
                Refresh();
            }
            get { return _titleBarPadding; }
        }
        public Color TitleBarColor
        {
            set
            {
                _titleBarColor = value;
                Refresh();
            }
            get { return _titleBarColor; }
        }
        public float MidHeight
        {
            set
            {
                _midHeight = value;
                Refresh();
            }
            get { return _midHeight; }
        }

        public float HeaderHeight
        {
            set
            {
                _headerHeight = value;
                Refresh();
            }
            get { return _headerHeight; }
        }

        public Color GroupBtnBorderColor
        {
            set
            {
                _groupBtnBorderColor = value;
                Refresh();
            }
            get { return _groupBtnBorderColor; }
        }
        public Color GroupBtnHoverColor
        {
            set
            {
                _groupBtnHoverColor = value;
                Refresh();
            }
            get { return _groupBtnHoverColor; }
        }
        public Color GroupBtnDownColor
        {
            set
            {
                _groupBtnDownColor = value;
                Refresh();
            }
            get { return _groupBtnDownColor; }
        }
        public Color GroupBtnFontColor
        {
            set
            {
                _groupBtnFontColor = value;
                Refresh();
            }
            get { return _groupBtnFontColor; }
        }

        /// <summary>
        /// Repaints like the other setters. An OBProperties that has never been assigned a view
        /// holds the enum's default (zero) value.
        /// </summary>
        public OBView View
        {
            set
            {
                _view = value;
                Refresh();
            }
            get { return _view; }
        }

        public Color ViewMouseOverColor
        {
            set
            {
                _viewMouseOverColor = value;
                Refresh();
            }
            get { return _viewMouseOverColor; }
        }

        public string PriceCurrency
        {
            set
            {
                _priceCurrency = value;
                Refresh();
            }
            get { return _priceCurrency; }
        }

        public string QtyCurrency
        {
            set
            {
                _qtyCurrency = value;
                Refresh();
            }
            get { return _qtyCurrency; }
        }

        public string DefaultQtyCurrency
        {
            set
            {
                _defaultQtyCurrency = value;
                Refresh();
            }
            get { return _defaultQtyCurrency; }
        }

        public int PriceDecimals
        {
            set
            {
                _priceDecimals = value;
                Refresh();
            }
            get { return _priceDecimals; }
        }

        public int QtyDecimals
        {
            set
            {
                _qtyDecimals = value;
                Refresh();
            }
            get { return _qtyDecimals; }
        }

        /// <summary>
        /// Nullable and null by default, so readers must handle the case where no increment has
        /// been configured.
        /// </summary>
        public decimal? PriceIncrement
        {
            set
            {
                _priceIncrement = value;
                Refresh();
            }
            get { return _priceIncrement; }
        }
        /// <summary>
        /// LoadingImage and Renderer are both optional and start as null. Assigning null is
        /// accepted and still triggers a repaint.
        /// </summary>
        public Image? LoadingImage
        {
            set
            {
                _loadingImage = value;
                Refresh();
            }
            get { return _loadingImage; }
        }
        public ToolStripProfessionalRenderer? Renderer
        {
            set
            {
                _renderer = value;
                Refresh();
            }
            get { return _renderer; }
        }

        #endregion

        #region Private Properties

        // Propeties colors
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
        private bool _showGrid;
        private Color _gridColor = Color.Yellow;
        private Color _dotColor = Color.Orange;
        /// <summary>
        /// Starts empty and is filled at most once, by the constructor. When it stays empty, both
        /// font properties fall back to Segoe UI.
        /// </summary>
        private PrivateFontCollection customFonts = new PrivateFontCollection();
        // Group Title bar
        private bool _showTitleBar = true;
        private int _titleBarHeight = 35;
        private int _titleBarPadding = 5;
        private Color _titleBarColor = Color.FromArgb(23, 24, 30);
        private float _midHeight = 36f;
        private float _headerHeight = 28f;
        private Color _groupBtnBorderColor = Color.FromArgb(23, 24, 30);
        private Color _groupBtnHoverColor = Color.FromArgb(23, 24, 30);
        private Color _groupBtnDownColor = Color.FromArgb(23, 24, 30);
        private Color _groupBtnFontColor = Color.FromArgb(23, 24, 30);
        private Color _viewMouseOverColor = Color.FromArgb(23, 24, 30);
        private string _priceCurrency = "USD";
        private string _qtyCurrency = "USD";
        private string _defaultQtyCurrency = "USD";
        private int _priceDecimals = 2;
        private int _qtyDecimals = 2;
        /// <summary>
        /// Left unassigned, so it takes the enum's zero value.
        /// </summary>
        private OBView _view;
        private Decimal? _priceIncrement = null;
        private Image? _loadingImage = null;
        private ToolStripProfessionalRenderer? _renderer = null;
        private SWConcDictionary<decimal, object> _prices = new SWConcDictionary<decimal, object>();

        /// <summary>
        /// These three dictionaries are keyed by decimal price. Unlike the properties above,
        /// replacing them or changing their contents does not call Refresh, so whoever updates them
        /// must trigger a repaint separately.
        /// </summary>
        public SWConcDictionary<decimal, object> CurrentOpenOrderPrices { get; set; } = new SWConcDictionary<decimal, object>();
        public SWConcDictionary<decimal, object> CurrentBuyOpenOrderPrices { get; set; } = new SWConcDictionary<decimal, object>();
        public SWConcDictionary<decimal, object> CurrentSellOpenOrderPrices { get; set; } = new SWConcDictionary<decimal, object>();

        #endregion

        /// <summary>
        /// Chooses a root folder and then searches below it for the font file. Normally the root is
        /// the executing assembly's folder. When that path contains visualstudio in any casing, the
        /// root becomes a folder derived from this source file's path as recorded at build time.
        /// </summary>
        public OBProperties()
        {
            string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            if (dir.ToLower().Contains("visualstudio"))
            {
                // The loop replaces dir with its parent on each pass and stops at the first folder
                // that has a direct subfolder named bin. For example, starting from the path of
                // this .cs file, the first pass examines Forms, then PortfolioManager, then src,
                // and so on, until a bin subfolder turns up.
                dir = GetMyPath();
                while (!string.IsNullOrEmpty(dir))
                {
                    dir = System.IO.Path.GetDirectoryName(dir);

                    string[] dirs = System.IO.Directory.GetDirectories(dir);
                    bool found = false;
                    foreach (string d in dirs)
                    {
                        if (System.IO.Path.GetFileName(d).ToLower() == "bin")
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
            }

            // When the file is not found, FindFile returns null, the collection stays empty, and
            // the control uses Segoe UI instead of failing.
            string fontFile = FindFile(dir, "IBMPlexSans-Medium.ttf");
            if (fontFile != null)
            {
                customFonts.AddFontFile(fontFile);
            }
        }

        /// <summary>
        /// The compiler fills the caller-file-path parameter with the full path of the calling
        /// source file. Because the constructor calls this without an argument, it returns the
        /// build-time path of this file, not a path on the running machine.
        /// </summary>
        private string GetMyPath([System.Runtime.CompilerServices.CallerFilePath] string from = "")
        {
            return from;
        }
        /// <summary>
        /// Depth-first search for a file name, compared case-insensitively. It checks the current
        /// folder's own files first, then recurses into each subfolder in the order GetDirectories
        /// returns them. Folders named bin are skipped at every depth, so a copy of the font inside
        /// a bin folder is never returned. For example, with Fonts/IBMPlexSans-Medium.ttf and
        /// bin/IBMPlexSans-Medium.ttf under the base folder, only the Fonts copy can be found.
        /// Returns the first match, or null when nothing matches.
        /// </summary>
        private string? FindFile(string baseFolder, string fileName)
        {
            string[] files = System.IO.Directory.GetFiles(baseFolder);
            foreach (string file in files)
            {
                if (System.IO.Path.GetFileName(file).ToLower() == fileName.ToLower())
                {
                    return file;
                }
            }
            string[] dirs = System.IO.Directory.GetDirectories(baseFolder);
            foreach (string dir in dirs)
            {
                if (System.IO.Path.GetFileName(dir).ToLower() != "bin")
                {
                    string? findFile = FindFile(dir, fileName);
                    if (findFile != null)
                    {
                        return findFile;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Null until SetParent is called. While it is null, Refresh does nothing.
        /// </summary>
        private Control? _parent;
        /// <summary>
        /// Repaints the parent on its UI thread. When called from another thread, Invoke marshals
        /// the call and blocks the caller until the repaint has finished. Control.Refresh
        /// invalidates the control and paints it immediately rather than waiting for the message
        /// loop.
        /// </summary>
        void Refresh()
        {
            if (_parent != null)
            {
                if (_parent.InvokeRequired)
                    _parent.Invoke(new Action(_parent.Refresh));
                else
                    _parent.Refresh();
            }
        }

        /// <summary>
        /// This text is what a PropertyGrid shows on the collapsed row for this object.
        /// </summary>
        public override string ToString()
        {
            return "Something nice readable here";
        }

        /// <summary>
        /// Registers the control that Refresh repaints. Setters called before this only store their
        /// values. Calling it again replaces the previous parent.
        /// </summary>
        public void SetParent(Control parent)
        {
            _parent = parent;
        }
    }
}
