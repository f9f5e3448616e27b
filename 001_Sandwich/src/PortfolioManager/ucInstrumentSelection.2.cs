/*
 * Lets the user pick one trading instrument from a grid, filtered by a search box and by a column
 * of owner-drawn category radio buttons. Setting Instruments, typing a search, or clicking a
 * category each runs GetFilteredInstruments, which keeps tradeable instruments that match the
 * search pattern. UpdateRbtnLabelsDisplayed then recounts every category, and
 * SetDataSourceFromFilteredRbtnData rebinds the grid to the checked category. Clicking a row sets
 * SelectedInstrument and raises InstrumentSelectionChanged, while clicking the favourite column
 * toggles and saves the favourite instead. When the control is shown, it checks the category
 * holding SelectedInstrument and scrolls to that row. Colours are read from ThemeColors and
 * reapplied whenever the theme changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.Forms;
using Sandwich.Theming;
using Timer = System.Threading.Timer;

namespace Sandwich.PortfolioManager
{
    /// <summary>
    /// The grid, radio buttons and search box are created in InitializeComponent, and all filtering
    /// state lives in the fields below. Any member that touches controls must run on the UI thread,
    /// which is why RefreshAllData marshals itself there.
    /// </summary>
    public class ucInstrumentSelection : UserControl
    {
        #region Public Properties

        /// <summary>
        /// Win32 SendMessage with a string lParam marshalled as a UTF-16 pointer. The constructor
        /// uses it once, against the search box's native handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam,
                                 [MarshalAs(UnmanagedType.LPWStr)]string lParam);

        /// <summary>
        /// Exposes the inner search box. The attributes hide it from the designer's property grid
        /// and keep it out of generated designer code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            EditorBrowsable(EditorBrowsableState.Never)]
        public TextBox SearchBox => txtSearch;
        /// <summary>
        /// Holds the per-button data used for both painting and filtering. rbtn_Paint draws
        /// MainText with Count appended, plus SubText below it. UpdateRbtnLabelsDisplayed
        /// recomputes Count and enables the button only when Count is above zero. InstrumentKind
        /// drives the kind filter; Favourites and Active Interest leave it at the default and are
        /// recognised by button identity instead.
        /// </summary>
        public class RadioButtonHelper
        {
            public string MainText { get; set; } = "";
            public string SubText { get; set; } = "";
            public RadioButtonHelper(RadioButton rbtn)
            {
                RadioButton = rbtn;
            }
            public RadioButton RadioButton { get; private set; }
            public int Count { get; set; }
            public InstrumentKindSW InstrumentKind { get; set; }
        }

        /// <summary>
        /// Row index under the mouse pointer, set by CellMouseEnter and read by CellFormatting to
        /// highlight that row. It starts at 0, so the first row is drawn highlighted until the
        /// pointer enters another row.
        /// </summary>
        private int _selectedRowIndex = 0;

        /// <summary>
        /// Raised from CellMouseDown with the clicked instrument, right after SelectedInstrument is
        /// set to it.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<InstrumentSelectedEventArgs> InstrumentSelectionChanged;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            EditorBrowsable(EditorBrowsableState.Never)]
        public List<SWInstrument_Display> Instruments
        {
            get => _instruments;
            // Assigning a new list recounts the categories and rebinds the grid, marshalled to the
            // UI thread so callers on other threads can use it. Changing the existing list in
            // place does not trigger this, so nothing refreshes until the next search or click.
            set
            {
                _instruments = value;
                RefreshAllData();
            }
        }

        /// <summary>
        /// Accounts whose orders and positions define Active Interest. The setter does not refresh
        /// anything, so new accounts only affect counts and rows on the next refresh.
        /// </summary>
        [Browsable(false)]
        public List< SandwichManager_Account> SelectedAccounts 
        {
            get => _selectedAccounts;
            set => _selectedAccounts = value; 
        }

        List<SWInstrument_Display> _instruments = new List<SWInstrument_Display>();
        List<SandwichManager_Account> _selectedAccounts = new List<SandwichManager_Account>();
        /// <summary>
        /// Set when a row is clicked. On becoming visible, it decides which category is checked and
        /// which row to scroll to. CellFormatting compares rows against it by kind and symbol to
        /// colour the matching row. Setting it from outside does not repaint or rebind.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            EditorBrowsable(EditorBrowsableState.Never)]
        public SWInstrument_Display SelectedInstrument { get; set; }
        /// <summary>
        /// Maps each category button to its helper and is filled in the constructor. Several
        /// methods iterate over it, and rbtn_Paint skips any button that is not registered here.
        /// </summary>
        Dictionary<RadioButton, RadioButtonHelper> _rbtnHelpers = new Dictionary<RadioButton, RadioButtonHelper>();
        /// <summary>
        /// Star images swapped into the favourite column by CellFormatting. They are loaded once
        /// per control and disposed in Dispose.
        /// </summary>
        private readonly Image _starFull = Properties.Resources.Star_Full;
        private readonly Image _starEmpty = Properties.Resources.Star_Empty_White;
        #endregion

        #region Colours
        /// <summary>
        /// The colour properties read ThemeColors on every access, so any code that reads them
        /// after a theme change gets the new theme.
        /// </summary>
        private Color _backColour
        {
            get => ThemeColors.CMS_ToolStripDropDownBackground;
        }
        private Color _foreColour
        {
            get => ThemeColors.CMS_ForeColor;
        }
        private Color _secondaryColour
        {
            get => Color.DarkGray;
        }

        private Color _checkedColour
        {
            get => ThemeColors.CMS_MenuItemSelected;
        }

        private Color _mouseDownColour
        {
            get => ThemeColors.CMS_MenuItemSelected;
        }
        #endregion

        /// <summary>
        /// InitializeComponent must come first, because SetThemeColors and the helper registrations
        /// use the controls it creates. The ThemeChanged subscription is removed again in Dispose.
        /// </summary>
        public ucInstrumentSelection()
        {
            // ensures the custom properties are set to our specified values in the Designer despite custom constructor
            InitializeComponent();
            SetThemeColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Passes the literal "Search" to the search box's native handle. Reading Handle here
            // forces that handle to be created during construction.
            SendMessage(txtSearch.Handle, 0x1501, 1, $"Search");

            // Registration order matters: SetDataSourceFromFilteredRbtnData takes the first
            // checked helper in this order, and UpdateRbtnLabelsDisplayed walks the same keys.
            _rbtnHelpers.Add(rbtnActiveInterest, new RadioButtonHelper(rbtnActiveInterest)
                                                 {
                                                     MainText = "Active Interest",
                                                     SubText = "Symbols with positions or orders",
                                                 });
            _rbtnHelpers.Add(rbtnFavourites, new RadioButtonHelper(rbtnFavourites)
                                             {
                                                 MainText = "Favourites",
                                                 SubText = "Favourited Instruments",
                                             });
            _rbtnHelpers.Add(rbtnCoinSwaps, new RadioButtonHelper(rbtnCoinSwaps)
                                            {
                                                MainText = "Coin-Perpetuals",
                                                SubText = "Coin-Margined Perpetuals",
                                                InstrumentKind = InstrumentKindSW.Swap,
                                            });
            _rbtnHelpers.Add(rbtnCoinFutures, new RadioButtonHelper(rbtnCoinFutures)
                                              {
                                                  MainText = "Coin-Futures",
                                                  SubText = "Coin-Margined Futures",
                                                  InstrumentKind = InstrumentKindSW.CoinFuture,
                                              });
            _rbtnHelpers.Add(rbtnUSDSwaps, new RadioButtonHelper(rbtnUSDSwaps)
                                           {
                                               MainText = "USDⓈ-Perpetuals",
                                               SubText = "Stablecoin Margined Perpetuals",
                                               InstrumentKind = InstrumentKindSW.USDTSwap,
                                           });
            _rbtnHelpers.Add(rbtnUSDFutures, new RadioButtonHelper(rbtnUSDFutures)
                                             {
                                                 MainText = "USDⓈ-Futures",
                                                 SubText = "Stablecoin Margined Futures",
                                                 InstrumentKind = InstrumentKindSW.USDTFuture,
                                             });
            _rbtnHelpers.Add(rbtnQuantos, new RadioButtonHelper(rbtnQuantos)
                                          {
                                              MainText = "Quantos",
                                              SubText = "Cross Currency Margined Instruments",
                                              InstrumentKind = InstrumentKindSW.Quanto,
                                          });
            _rbtnHelpers.Add(rbtnSpot, new RadioButtonHelper(rbtnSpot)
                                       {
                                           MainText = "Spot",
                                           SubText = "Trade the Underlying",
                                           InstrumentKind = InstrumentKindSW.Spot,
                                       });
            // Other has an empty SubText, so its button paints only the title line with its count.
            _rbtnHelpers.Add(rbtnOther, new RadioButtonHelper(rbtnOther)
                                        {
                                            MainText = "Other",
                                            SubText = "",
                                            InstrumentKind = InstrumentKindSW.Other,
                                        });

            // Configure the DataGridView
            dgvInstruments.AutoGenerateColumns = false;
            // AutoGenerateColumns is off, so only the designer's three columns show. This first
            // binding is replaced by a filtered BindingList as soon as
            // SetDataSourceFromFilteredRbtnData runs.
            dgvInstruments.DataSource = Instruments;
            
            Forms.Utils.SetDataGridDoubleBuffered(dgvInstruments);
        }

        /// <summary>
        /// The try/catch keeps a failure in recolouring from escaping into whatever raises
        /// ThemeChanged. The exception is logged instead.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Pushes the current theme onto the control, grid, search box and category buttons. It is
        /// called once from the constructor and again on each theme change, so every colour it sets
        /// must come from the theme rather than from designer values.
        /// </summary>
        public void SetThemeColors()
        {
            BackColor = _backColour;
            dgvInstruments.BackgroundColor = _backColour;
            // do not clip on these two, this if for cases where its empty, so we can paint on the DataGridView
            dgvInstruments.DefaultCellStyle.BackColor = _backColour;
            dgvInstruments.DefaultCellStyle.ForeColor = ThemeColors.CMS_ForeColor;
            dgvInstruments.DefaultCellStyle.SelectionForeColor = _foreColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.BackColor = _backColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.SelectionBackColor = _backColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.ForeColor = _foreColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.SelectionForeColor = _foreColour;
            // Selection back colour matches the hover colour used in CellFormatting, so a selected
            // row and a hovered row look the same.
            dgvInstruments.DefaultCellStyle.SelectionBackColor = ThemeColors.CMS_MenuItemSelected;
            
            pnlSearch.BackColor = ThemeColors.TXT_BackColor;
            txtSearch.BackColor = ThemeColors.TXT_BackColor;
            txtSearch.ForeColor = ThemeColors.TXT_ForeColor;

            // pnlRadioButtons also contains panel5, the separator holder, which the type test
            // skips.
            foreach (var rbtn in pnlRadioButtons.Controls)
            {
                if(rbtn is RadioButton btn)
                {
                    btn.FlatAppearance.CheckedBackColor = _checkedColour;
                    btn.FlatAppearance.MouseDownBackColor = _mouseDownColour;
                    btn.BackColor = _backColour;
                }
            }

            // Recolours the bitmap currently on the label. On later theme changes, the input is
            // the previously recoloured image rather than the original resource.
            if (lblSearch.Image is System.Drawing.Bitmap lblBitmap)
            {
                lblSearch.Image = ThemeIcons.ChangeColor(lblBitmap, ThemeColors.LBL_PlainText);
            }
            if (btnCancelSearch.Image is System.Drawing.Bitmap btnBitmap)
            {
                btnCancelSearch.Image = ThemeIcons.ChangeColor(btnBitmap, ThemeColors.LBL_PlainText);
            }
        }

        /// <summary>
        /// Draws the two-line caption over each category button. For example, Spot with Count 12
        /// paints "Spot (12)" in 10pt SemiBold 10px down, and "Trade the Underlying" in 7.5pt 28px
        /// down, word-wrapped. Both positions are offsets from e.ClipRectangle, so they are
        /// relative to the region being repainted.
        /// </summary>
        private void rbtn_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                RadioButton rbtn = (RadioButton)sender;
                if (!_rbtnHelpers.TryGetValue(rbtn, out RadioButtonHelper? helper)) return;

                // Count here is whatever UpdateRbtnLabelsDisplayed last stored. That method calls
                // Refresh afterwards, so the new number gets drawn.
                string mainText = $"{helper.MainText}" + $" ({helper.Count})";
                string subText = helper.SubText;

                // dynamically set the colour based on Enabled
                Color mainTextColour = rbtn.Enabled ? _foreColour : ThemeColors.CMS_ForeColorDisabled;
                // Buttons with a count of zero are disabled by UpdateRbtnLabelsDisplayed, so they
                // are drawn in the disabled colour.
                Color subTextColour = rbtn.Enabled ? _secondaryColour : ThemeColors.CMS_ForeColorDisabled;
                
                // Draw mainText at Y = 10
                var mainTextBounds = new Rectangle(e.ClipRectangle.X,
                                                   e.ClipRectangle.Y + 10,
                                                   e.ClipRectangle.Width,
                                                   e.ClipRectangle.Size.Height - 10);
                using Font mainFont = new Font("Segoe UI SemiBold", 10);
                TextRenderer.DrawText(e.Graphics, mainText, mainFont, mainTextBounds, mainTextColour);

                // Draw subText at Y = 28
                var subTextBounds = new Rectangle(e.ClipRectangle.X + 2,
                                                  e.ClipRectangle.Y + 28,
                                                  e.ClipRectangle.Width - 2,
                                                  e.ClipRectangle.Size.Height - 28);
                using Font subFont = new Font("Segoe UI", 7.5F);
                TextFormatFlags wrapTextFlag = TextFormatFlags.WordBreak;
                TextRenderer.DrawText(e.Graphics, subText, subFont, subTextBounds, subTextColour, wrapTextFlag);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// Clearing the text raises TextChanged, and that handler hides this button and refreshes
        /// counts and rows.
        /// </summary>
        private void btnCancelSearch_Click(object sender, EventArgs e)
        {
            try
            {
                txtSearch.Clear();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// Uses a synchronous Invoke, so a caller on another thread waits until the UI thread has
        /// finished refreshing. Counts are updated before rebinding, and both use the current
        /// search text.
        /// </summary>
        void RefreshAllData()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => RefreshAllData()));
                return;
            }
            UpdateRbtnLabelsDisplayed();
            SetDataSourceFromFilteredRbtnData();
        }

        // when the control becomes visible
        private void ucCustomDropdown_VisibleChanged(object? sender, EventArgs e)
        {
            // Runs on each visibility change but acts only when shown. It clears the search,
            // checks the category for SelectedInstrument, rebinds, then scrolls to that
            // instrument's row.
            try
            {
                // ignore calls where it becomes invisible
                if (!Visible)
                {
                    return;
                }

                // Clear raises TextChanged, which already recounts and rebinds with an empty
                // filter under the previously checked category.
                txtSearch.Clear();

                // if selected instrument is not null, check the corresponding RadioButton
                if (SelectedInstrument != null)
                {

                    // Priority is favourite first, then Active Interest, then instrument kind.
                    // Setting Checked from code does not raise Click, so rbtn_Click does not run;
                    // the explicit rebind further down covers that.
                    if (SelectedInstrument.IsFavourite)
                    {
                        rbtnFavourites.Checked = true;
                    }
                    else if (IsInstrumentInActiveInterest(SelectedInstrument, GetActiveInterestInstruments(Instruments)))
                    {
                        rbtnActiveInterest.Checked = true;
                    }
                    else
                    {
                        switch (SelectedInstrument.InstrumentKindSW)
                        {
                            // Other and Unknown leave whichever button is already checked, so
                            // rbtnOther is never chosen here.
                            case InstrumentKindSW.Other or InstrumentKindSW.Unknown:
                                break;
                            case InstrumentKindSW.Spot:
                                rbtnSpot.Checked = true;
                                break;
                            case InstrumentKindSW.Swap:
                                rbtnCoinSwaps.Checked = true;
                                break;
                            case InstrumentKindSW.CoinFuture:
                                rbtnCoinFutures.Checked = true;
                                break;
                            case InstrumentKindSW.USDTSwap:
                                rbtnUSDSwaps.Checked = true;
                                break;
                            case InstrumentKindSW.USDTFuture:
                                rbtnUSDFutures.Checked = true;
                                break;
                            case InstrumentKindSW.Quanto:
                                rbtnQuantos.Checked = true;
                                break;
                            // Any kind not listed above falls back to the Favourites view.
                            default:
                                rbtnFavourites.Checked = true;
                                break;

                        }
                    }
                }

                SetDataSourceFromFilteredRbtnData();

                // get the index of the row in DGV matching whats in SelectedInstrument
                int selectedRowIndex = 0;
                // Looks for the row whose kind and symbol match SelectedInstrument. If nothing
                // matches, or SelectedInstrument is null, the index stays 0 and the grid scrolls
                // to the top.
                foreach (DataGridViewRow row in dgvInstruments.Rows)
                {
                    SWInstrument_Display curInstrument = (SWInstrument_Display)row.DataBoundItem;
                    if (curInstrument.InstrumentKindSW == SelectedInstrument?.InstrumentKindSW
                        && curInstrument.SymbolSW == SelectedInstrument?.SymbolSW)
                    {
                        selectedRowIndex = row.Index;
                        break;
                    }
                }

                // Scroll to the selected row
                if (dgvInstruments.RowCount > selectedRowIndex)
                {
                    // The RowCount check skips scrolling on an empty grid: with 0 rows and an
                    // index of 0, the test is false.
                    dgvInstruments.FirstDisplayedScrollingRowIndex = selectedRowIndex;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// Matches by InstrumentKindSW and SymbolSW rather than by reference, so an equal
        /// instrument from a refreshed list still counts. An empty list returns false.
        /// </summary>
        private bool IsInstrumentInActiveInterest(SWInstrument_Display selectedInstrument, List<SWInstrument_Display> instruments)
        {
            bool isInstrumentInActiveInterest = false;

            foreach (SWInstrument_Display instrument in instruments)
            {
                if (instrument.InstrumentKindSW == selectedInstrument.InstrumentKindSW &&
                    instrument.SymbolSW == selectedInstrument.SymbolSW)
                {
                    isInstrumentInActiveInterest = true;
                    break;
                }
            }

            return isInstrumentInActiveInterest;
        }

        /// <summary>
        /// Returns a new list holding only Tradeable instruments whose lowercased SymbolExchange
        /// matches the search text. A leading * means suffix match, a trailing * means prefix
        /// match, and otherwise it is a substring match; every * is removed from the pattern. For
        /// example, "*usdt" keeps names ending in usdt, and "btc*" keeps names starting with btc.
        /// Empty text, or "*" alone, keeps all tradeable instruments. The box uppercases typed
        /// text, and both sides are lowercased here.
        /// </summary>
        private List<SWInstrument_Display> GetFilteredInstruments()
        {
            List<SWInstrument_Display> filteredInstruments = Instruments.ToList();
            filteredInstruments = filteredInstruments.Where(x => x.Tradeable).ToList();

            string filter = txtSearch.Text.ToLower();

            if (filter.StartsWith("*"))
            {
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().EndsWith(filter.Replace("*", ""))).ToList();
            }
            else if (filter.EndsWith("*"))
            {
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().StartsWith(filter.Replace("*", ""))).ToList();
            }
            else
            {
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().Contains(filter)).ToList();
            }

            return filteredInstruments;
        }

        /// <summary>
        /// Collects instruments from the given list that some non-null selected account has a live
        /// order or a position in. Matching uses SymbolExchange and InstrumentKind. Because callers
        /// pass the search-filtered list, the search also narrows this category. Results keep
        /// discovery order, orders before positions, with duplicates skipped. A null or empty
        /// account list gives an empty result. SingleOrDefault throws if two instruments share the
        /// same symbol and kind pair.
        /// </summary>
        private List<SWInstrument_Display> GetActiveInterestInstruments(List<SWInstrument_Display> instruments)
        {
            List<SWInstrument_Display> activeInterestInstruments = new List<SWInstrument_Display>();

            if (SelectedAccounts != null && SelectedAccounts.Count > 0)
            {
                // Orders in these states are treated as finished. Any other state counts as an
                // order that could still execute.
                List<OrderState> nonActiveStates = new List<OrderState>() { OrderState.Filled, OrderState.Cancelled, OrderState.Rejected, OrderState.Expired, OrderState.Closed, OrderState.Cancelled };
                foreach (SandwichManager_Account account in SelectedAccounts)
                {
                    if (account != null)
                    {
                        // Get Orders that have any potential risk of execution
                        foreach (var order in account.Orders)
                        {
                            if (!nonActiveStates.Contains(order.OrderState))
                            {
                                var instrument = instruments.SingleOrDefault(x => x.SymbolExchange == order.SymbolExchange && x.InstrumentKind == order.InstrumentKind);
                                if (instrument != null && !activeInterestInstruments.Contains(instrument))
                                {
                                    activeInterestInstruments.Add(instrument);
                                }
                            }
                        }
                        // Get symbols with positions
                        foreach (var position in account.Positions)
                        {
                            var instrument = instruments.SingleOrDefault(x => x.SymbolExchange == position.SymbolExchange && x.InstrumentKind == position.InstrumentKind);
                            if (instrument != null && !activeInterestInstruments.Contains(instrument))
                            {
                                activeInterestInstruments.Add(instrument);
                            }
                        }
                    }
                }
            }

            return activeInterestInstruments;
        }

        #region DataGridView
        // IF you change the radio button
        private void rbtn_Click(object? sender, EventArgs e)
        {
            // For these button-style radio buttons, Click fires after the button has checked
            // itself, so the rebind sees the new choice.
            try
            {
                // Update the DataGridView
                SetDataSourceFromFilteredRbtnData();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// Rebinds the grid to the search-filtered instruments in the checked category. If no
        /// button is checked, the grid is left as it was. Favourites and kind categories are sorted
        /// by SymbolExchange; Active Interest keeps the order GetActiveInterestInstruments found.
        /// </summary>
        private void SetDataSourceFromFilteredRbtnData()
        {
            List <SWInstrument_Display> instruments = GetFilteredInstruments();

            // get the checked button
            RadioButtonHelper? helper = _rbtnHelpers.Values.FirstOrDefault(x => x.RadioButton.Checked);

            if (helper == null) { return; }

            // if its Favourties, only show favourites
            if (helper.RadioButton == rbtnFavourites)
            {
                instruments = instruments.Where(x => x.IsFavourite)
                                         .OrderBy(x => x.SymbolExchange)
                                         .ToList();
            }
            else if (helper.RadioButton == rbtnActiveInterest)
            {
                instruments = GetActiveInterestInstruments(instruments);
            }
            else
            {
                instruments = instruments.Where(x => x.InstrumentKindSW == helper.InstrumentKind)
                                         .OrderBy(x => x.SymbolExchange)
                                         .ToList();
            }

            // clip drawing whilst the DataSource is still set otherwise it does not clip
            dgvInstruments.SuspendLayout();
            // Binds a fresh BindingList over the filtered copy, so the Instruments list itself is
            // not the grid's source after the first rebind.
            dgvInstruments.DataSource = new BindingList<SWInstrument_Display>(instruments);
            // Removes any selection left by rebinding, so no row is drawn with selection colours
            // until it is clicked.
            dgvInstruments.ClearSelection();
            dgvInstruments.ResumeLayout();
        }

        /// <summary>
        /// Recounts each category against the search-filtered list and enables only buttons with a
        /// count above zero. For example, if "BTC" matches 3 spot instruments and no quantos, Spot
        /// shows (3) and Quantos is disabled. Disabling a checked button does not uncheck it. The
        /// final Refresh repaints every button with its new count.
        /// </summary>
        private void UpdateRbtnLabelsDisplayed()
        {
            // when updating the number of instruments managed per INST_KIND, take account of the current search term
            List<SWInstrument_Display> instruments = GetFilteredInstruments();

            foreach (var rbtn in _rbtnHelpers.Keys.ToList())
            {
                RadioButtonHelper? helper;
                if (_rbtnHelpers.ContainsKey(rbtn))
                {
                    helper = _rbtnHelpers[rbtn];
                    int theCount = 0;
                    if (rbtn == rbtnFavourites)
                    {
                        theCount = instruments.Count(c => c.IsFavourite);
                    }
                    else if (rbtn == rbtnActiveInterest)
                    {
                        theCount = GetActiveInterestInstruments(instruments).Count;
                    }
                    else
                    {
                        theCount = instruments.Count(x => x.InstrumentKindSW == helper.InstrumentKind);
                    }
                    helper.Count = theCount;

                    // disable if count is 0
                    if (helper.Count == 0)
                    {
                        rbtn.Enabled = false;
                    }
                    else
                    {
                        rbtn.Enabled = true;
                    }
                }
            }
            Refresh();

        }
        #endregion

        #region DataGridView Events

        // Sets _selectedRowIndex based on the CellMouseEnter event
        private void dgvInstruments_CellMouseEnter(object? sender, DataGridViewCellEventArgs e)
        {
            // Tracks the hovered row. The whole grid is invalidated so the previously hovered row
            // repaints in the normal colour through CellFormatting.
            try
            {
                DataGridView dgv = (DataGridView)sender;

                // Ignore headers
                if (e.RowIndex < 0)
                {
                    return;
                }
                _selectedRowIndex = e.RowIndex;
                dgv.Invalidate(); // get it to redraw
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// A click in the favourite column toggles the favourite, saves it to UserSettings, and
        /// recounts. It rebinds only when Favourites is showing, so an unfavourited row drops out
        /// at once. A click in any other column selects the row's instrument and raises
        /// InstrumentSelectionChanged.
        /// </summary>
        private void dgvInstruments_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Ignore headers
                if (e.RowIndex < 0)
                {
                    return;
                }

                DataGridView dgv = (DataGridView)sender;

                SWInstrument_Display item = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;

                string headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProperty = dgv.Columns[e.ColumnIndex].DataPropertyName;
                // If Favourites - do it first
                bool rbtnFavouritesIsChecked = rbtnFavourites.Checked;
                // The column is recognised by DataPropertyName, so renaming that property in the
                // designer breaks toggling.
                if (dataProperty == "Favourite")
                {

                    item.IsFavourite = !item.IsFavourite;

                    // update WeFormat
                    dgv.InvalidateRow(e.RowIndex);

                    if (item.IsFavourite)
                    {
                        UserSettings.Instance.TradeSettings.AddFavourite(item);
                    }
                    else
                    {
                        // Removal is keyed on SymbolSW and ExchangeName, while adding passes the
                        // whole item.
                        UserSettings.Instance.TradeSettings.RemoveFavourite(item.SymbolSW, item.ExchangeName);
                    }
                    UserSettings.Instance.Save();

                    // Update the labels
                    UpdateRbtnLabelsDisplayed();

                    // If the favourites button is the selected one, then update the combobox immediately
                    if (rbtnFavouritesIsChecked)
                    {
                        SetDataSourceFromFilteredRbtnData();
                    }
                    return;
                }
                // otherwise - just update SelectedInstrument and the Search
                if (!(!item.IsFavourite && rbtnFavouritesIsChecked))
                {
                    // Reached when the item is a favourite or when the Favourites view is not
                    // checked. A non-favourite row clicked while Favourites is checked is ignored.
                    SelectedInstrument = item;
                    InstrumentSelectionChanged?.Invoke(this, new InstrumentSelectedEventArgs(item));
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        private void txtSearch_TextChanged(object? sender, EventArgs e)
        {
            // Shows the clear button only when there is text, then recounts and rebinds on every
            // change. This includes changes made by Clear from code.
            try
            {
                // if the text box is empty, hide the close button
                if (String.IsNullOrEmpty(txtSearch.Text))
                {
                    btnCancelSearch.Visible = false;
                }
                else
                {
                    btnCancelSearch.Visible = true;
                }
                UpdateRbtnLabelsDisplayed();
                SetDataSourceFromFilteredRbtnData();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        // the favourite column has to use a dataGridViewImageCell, sets the underlying Value to be the image
        private void dgvInstruments_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        {
            // Runs per cell before painting. The row matching SelectedInstrument gets the link
            // colour for normal and selected text. The hovered row gets the menu-selected
            // background, and every other row the dropdown background. Selection back colour is
            // set equal to back colour, so selection alone does not change a row's background.
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }
                DataGridView dgv = (DataGridView)sender;

                SWInstrument_Display item = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
                string headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProperty = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (SelectedInstrument != null && item.InstrumentKindSW == SelectedInstrument.InstrumentKindSW && item.SymbolSW == SelectedInstrument.SymbolSW)
                {
                    dgv.Rows[e.RowIndex].DefaultCellStyle.ForeColor = dgv.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = ThemeColors.LBL_ActiveLinkColor;
                }

                // Set selected row as highlighted 
                Color newColor = e.RowIndex == _selectedRowIndex ? ThemeColors.CMS_MenuItemSelected : ThemeColors.CMS_ToolStripDropDownBackground;
                dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = dgv.Rows[e.RowIndex].DefaultCellStyle.SelectionBackColor = newColor;

                if (dataProperty == "Favourite")
                {
                    // The favourite column binds no usable image, so its display value is replaced
                    // with the full or empty star.
                    e.Value = (item.IsFavourite) ? _starFull : _starEmpty;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        // Paints the Symbol Cell of dgvInstruments
        private void dgvInstruments_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
        {
            // Custom-draws only the Symbol column; other columns return without setting Handled
            // and paint normally. It fills the background, draws SymbolExchange, then
            // DisplayInstrumentKind in a smaller secondary colour directly to its right, and then
            // the hedge indicator. Selected rows swap to the grid's selection text colours.
            try
            {

                // Ignore headers
                if (e.RowIndex == -1)
                {
                    return;
                }

                DataGridView dgv = (DataGridView)sender;

                SWInstrument_Display item = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;

                string headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProperty = dgv.Columns[e.ColumnIndex].DataPropertyName;
                
                if (headerText != "Symbol")
                {
                    return;
                }

                bool rowIsSelected = dgv.SelectedRows.Contains(dgv.Rows[e.RowIndex]);

                Color foreColour = ThemeColors.CMS_ForeColor;
                Color superScriptColour = _secondaryColour;
                FontStyle exchangeStringFontStyle = FontStyle.Regular;

                if (rowIsSelected)
                {
                    foreColour = ThemeColors.DGV_SelectionForeColor;
                    superScriptColour = ThemeColors.DGV_ForeColor;
                }


                // the string
                string displayString = item.DisplayInstrumentKind;

                Color mouseOverBackColoUr = rowIsSelected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

                using (var backBrush = new SolidBrush(mouseOverBackColoUr))
                {
                    e.Graphics.FillRectangle(backBrush, e.CellBounds);
                }
                // fonts
                using Font exchangeStringFont = new Font("Segoe UI Semibold", 9, exchangeStringFontStyle);
                using Font typeStringFont = new Font(e.CellStyle.Font.FontFamily, 8, exchangeStringFontStyle);

                // Exchange symbol string
                int symbolXOffset = e.CellBounds.Left + TextRenderer.MeasureText(item.SymbolExchange ?? "", exchangeStringFont).Width;
                // symbolXOffset is the absolute x where the symbol text ends. For example, a cell
                // left of 25 with a measured width of 60 gives 85, which is where the kind text
                // starts.
                var exchangeStringBounds = new Rectangle(e.CellBounds.Left, e.CellBounds.Top, symbolXOffset, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, item.SymbolExchange ?? "", exchangeStringFont, exchangeStringBounds, foreColour, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                // Instrument Kind String

                int instrumentKindOffset = TextRenderer.MeasureText(displayString, typeStringFont).Width;
                exchangeStringBounds = new Rectangle(symbolXOffset, e.CellBounds.Top, symbolXOffset + instrumentKindOffset, e.CellBounds.Height);

                TextRenderer.DrawText(e.Graphics, displayString, typeStringFont, exchangeStringBounds, superScriptColour, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);

                // Moves the offset past the kind text; with a kind width of 30, the hedge image is
                // drawn at x 115. It is centred vertically by taking half the spare height.
                symbolXOffset += instrumentKindOffset;

                // Hedge mode
                using Image hedgeIndicatorImg = item.HedgeMode ? Properties.Resources.HedgeMode : Properties.Resources.Blank;

                // Calculate the position for the hedge mode indicator
                Rectangle hedgeIndicatorRect = new Rectangle(
                    symbolXOffset,
                    e.CellBounds.Top + (e.CellBounds.Height - hedgeIndicatorImg.Height) / 2,
                    hedgeIndicatorImg.Width,
                    hedgeIndicatorImg.Height);
                // Draw the hedge mode indicator
                e.Graphics.DrawImage(hedgeIndicatorImg, hedgeIndicatorRect);

                // Stops the grid drawing its default text over the custom painting.
                e.Handled = true;

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }

        }

        // Show the "No Match" text prompt when dgvInstruments contains no rows
        private void dgvInstruments_Paint(object? sender, PaintEventArgs e)
        {
            // Writes "No matches" at 20,15 when the grid has no rows. It relies on the empty grid
            // area using the themed background set in SetThemeColors.
            try
            {
                // only paint when no data
                if (sender is not DataGridView dgv) return;
                if (dgv.Rows.Count > 0) return;

                TextRenderer.DrawText(e.Graphics, "No matches", new Font("Segoe UI", 9, FontStyle.Bold | FontStyle.Italic), new Point(20, 15), ThemeColors.CMS_ForeColorDisabled);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        // Draw a small divider.
        private void pnlSep_Paint(object? sender, PaintEventArgs e)
        {
            // Paints a 1px separator as two gradients. The top half fades from the panel colour
            // into the separator colour, and the bottom half fades back. For a height of 654, each
            // half is 326px, and the second starts at y 325, overlapping the first by one pixel.
            try
            {
                if (sender is not Panel panel) return;
                Graphics g = e.Graphics;

                var rectangle = new Rectangle(0, 0, 1, (panel.Height - 1) / 2);
                using (var brush = new LinearGradientBrush(new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), panel.BackColor, ThemeColors.FTR_SeparatorLineColor))
                {
                    g.FillRectangle(brush, rectangle);
                }

                rectangle = new Rectangle(rectangle.Left, rectangle.Bottom - 1, rectangle.Right, (panel.Height - 1) / 2);
                using (var brush = new LinearGradientBrush(new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom), ThemeColors.FTR_SeparatorLineColor, panel.BackColor))
                {
                    g.FillRectangle(brush, rectangle);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        #endregion

        #region Designer

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Unhooking ThemeChanged stops the theme source from calling back into a disposed
            // control. The star images were loaded by this control, so it disposes them here.
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                _starFull.Dispose();
                _starEmpty.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            txtSearch = new TextBox();
            pnlSearch = new Panel();
            lblSearch = new Label();
            btnCancelSearch = new Button();
            pnlRadioButtons = new Panel();
            rbtnOther = new RadioButton();
            rbtnSpot = new RadioButton();
            rbtnQuantos = new RadioButton();
            rbtnUSDFutures = new RadioButton();
            rbtnUSDSwaps = new RadioButton();
            rbtnCoinFutures = new RadioButton();
            rbtnCoinSwaps = new RadioButton();
            rbtnActiveInterest = new RadioButton();
            rbtnFavourites = new RadioButton();
            panel5 = new Panel();
            pnlSep = new Panel();
            panel4 = new Panel();
            dgvInstruments = new DataGridView();
            ImageSymbol = new DataGridViewImageColumn();
            colSymbol = new DataGridViewTextBoxColumn();
            colFavourite = new DataGridViewImageColumn();
            pnlSearchSpacer = new Panel();
            pnlSearch.SuspendLayout();
            pnlRadioButtons.SuspendLayout();
            panel5.SuspendLayout();
            panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).BeginInit();
            pnlSearchSpacer.SuspendLayout();
            SuspendLayout();
            // 
            // txtSearch
            // 
            txtSearch.BackColor = Color.White;
            txtSearch.BorderStyle = BorderStyle.None;
            txtSearch.CharacterCasing = CharacterCasing.Upper;
            txtSearch.Dock = DockStyle.Fill;
            txtSearch.Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point);
            txtSearch.ForeColor = Color.FromArgb(64, 64, 64);
            txtSearch.Location = new Point(37, 2);
            txtSearch.Margin = new Padding(4, 3, 4, 3);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(463, 18);
            txtSearch.TabIndex = 0;
            txtSearch.TextChanged += txtSearch_TextChanged;
            // 
            // pnlSearch
            // 
            pnlSearch.BackColor = Color.White;
            pnlSearch.Controls.Add(txtSearch);
            pnlSearch.Controls.Add(lblSearch);
            pnlSearch.Controls.Add(btnCancelSearch);
            pnlSearch.Dock = DockStyle.Fill;
            pnlSearch.Location = new Point(25, 0);
            pnlSearch.Margin = new Padding(4, 3, 4, 3);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Padding = new Padding(0, 2, 0, 2);
            pnlSearch.Size = new Size(538, 25);
            pnlSearch.TabIndex = 1;
            // 
            // lblSearch
            // 
            lblSearch.Dock = DockStyle.Left;
            lblSearch.Image = Properties.Resources.Search;
            lblSearch.Location = new Point(0, 2);
            lblSearch.Margin = new Padding(4, 0, 4, 0);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(37, 21);
            lblSearch.TabIndex = 2;
            // 
            // btnCancelSearch
            // 
            btnCancelSearch.Dock = DockStyle.Right;
            btnCancelSearch.FlatAppearance.BorderSize = 0;
            btnCancelSearch.FlatStyle = FlatStyle.Flat;
            btnCancelSearch.Image = Properties.Resources.Close;
            btnCancelSearch.Location = new Point(500, 2);
            btnCancelSearch.Margin = new Padding(4, 3, 4, 3);
            btnCancelSearch.Name = "btnCancelSearch";
            btnCancelSearch.Size = new Size(38, 21);
            btnCancelSearch.TabIndex = 1;
            btnCancelSearch.UseVisualStyleBackColor = true;
            btnCancelSearch.Visible = false;
            btnCancelSearch.Click += btnCancelSearch_Click;
            // 
            // pnlRadioButtons
            // 
            pnlRadioButtons.AutoScroll = true;
            pnlRadioButtons.Controls.Add(rbtnOther);
            pnlRadioButtons.Controls.Add(rbtnSpot);
            pnlRadioButtons.Controls.Add(rbtnQuantos);
            pnlRadioButtons.Controls.Add(rbtnUSDFutures);
            pnlRadioButtons.Controls.Add(rbtnUSDSwaps);
            pnlRadioButtons.Controls.Add(rbtnCoinFutures);
            pnlRadioButtons.Controls.Add(rbtnCoinSwaps);
            pnlRadioButtons.Controls.Add(rbtnActiveInterest);
            pnlRadioButtons.Controls.Add(rbtnFavourites);
            pnlRadioButtons.Controls.Add(panel5);
            pnlRadioButtons.Dock = DockStyle.Left;
            pnlRadioButtons.Location = new Point(0, 35);
            pnlRadioButtons.Margin = new Padding(4, 3, 4, 3);
            pnlRadioButtons.Name = "pnlRadioButtons";
            pnlRadioButtons.Padding = new Padding(0, 10, 0, 0);
            pnlRadioButtons.Size = new Size(219, 664);
            pnlRadioButtons.TabIndex = 2;
            // 
            // rbtnOther
            // 
            rbtnOther.Appearance = Appearance.Button;
            rbtnOther.Dock = DockStyle.Top;
            rbtnOther.FlatAppearance.BorderSize = 0;
            rbtnOther.FlatStyle = FlatStyle.Flat;
            rbtnOther.ForeColor = Color.White;
            rbtnOther.Location = new Point(0, 490);
            rbtnOther.Margin = new Padding(4, 3, 4, 3);
            rbtnOther.Name = "rbtnOther";
            rbtnOther.Size = new Size(207, 60);
            rbtnOther.TabIndex = 8;
            rbtnOther.TabStop = true;
            rbtnOther.UseVisualStyleBackColor = true;
            rbtnOther.Click += rbtn_Click;
            rbtnOther.Paint += rbtn_Paint;
            // 
            // rbtnSpot
            // 
            rbtnSpot.Appearance = Appearance.Button;
            rbtnSpot.Dock = DockStyle.Top;
            rbtnSpot.FlatAppearance.BorderSize = 0;
            rbtnSpot.FlatStyle = FlatStyle.Flat;
            rbtnSpot.ForeColor = Color.White;
            rbtnSpot.Location = new Point(0, 430);
            rbtnSpot.Margin = new Padding(4, 3, 4, 3);
            rbtnSpot.Name = "rbtnSpot";
            rbtnSpot.Size = new Size(207, 60);
            rbtnSpot.TabIndex = 7;
            rbtnSpot.TabStop = true;
            rbtnSpot.UseVisualStyleBackColor = true;
            rbtnSpot.Click += rbtn_Click;
            rbtnSpot.Paint += rbtn_Paint;
            // 
            // rbtnQuantos
            // 
            rbtnQuantos.Appearance = Appearance.Button;
            rbtnQuantos.Dock = DockStyle.Top;
            rbtnQuantos.FlatAppearance.BorderSize = 0;
            rbtnQuantos.FlatStyle = FlatStyle.Flat;
            rbtnQuantos.ForeColor = Color.White;
            rbtnQuantos.Location = new Point(0, 370);
            rbtnQuantos.Margin = new Padding(4, 3, 4, 3);
            rbtnQuantos.Name = "rbtnQuantos";
            rbtnQuantos.Size = new Size(207, 60);
            rbtnQuantos.TabIndex = 9;
            rbtnQuantos.TabStop = true;
            rbtnQuantos.UseVisualStyleBackColor = true;
            rbtnQuantos.Click += rbtn_Click;
            rbtnQuantos.Paint += rbtn_Paint;
            // 
            // rbtnUSDFutures
            // 
            rbtnUSDFutures.Appearance = Appearance.Button;
            rbtnUSDFutures.Dock = DockStyle.Top;
            rbtnUSDFutures.FlatAppearance.BorderSize = 0;
            rbtnUSDFutures.FlatStyle = FlatStyle.Flat;
            rbtnUSDFutures.ForeColor = Color.White;
            rbtnUSDFutures.Location = new Point(0, 310);
            rbtnUSDFutures.Margin = new Padding(4, 3, 4, 3);
            rbtnUSDFutures.Name = "rbtnUSDFutures";
            rbtnUSDFutures.Size = new Size(207, 60);
            rbtnUSDFutures.TabIndex = 6;
            rbtnUSDFutures.TabStop = true;
            rbtnUSDFutures.UseVisualStyleBackColor = true;
            rbtnUSDFutures.Click += rbtn_Click;
            rbtnUSDFutures.Paint += rbtn_Paint;
            // 
            // rbtnUSDSwaps
            // 
            rbtnUSDSwaps.Appearance = Appearance.Button;
            rbtnUSDSwaps.Dock = DockStyle.Top;
            rbtnUSDSwaps.FlatAppearance.BorderSize = 0;
            rbtnUSDSwaps.FlatStyle = FlatStyle.Flat;
            rbtnUSDSwaps.ForeColor = Color.White;
            rbtnUSDSwaps.Location = new Point(0, 250);
            rbtnUSDSwaps.Margin = new Padding(4, 3, 4, 3);
            rbtnUSDSwaps.Name = "rbtnUSDSwaps";
            rbtnUSDSwaps.Size = new Size(207, 60);
            rbtnUSDSwaps.TabIndex = 5;
            rbtnUSDSwaps.TabStop = true;
            rbtnUSDSwaps.UseVisualStyleBackColor = true;
            rbtnUSDSwaps.Click += rbtn_Click;
            rbtnUSDSwaps.Paint += rbtn_Paint;
            // 
            // rbtnCoinFutures
            // 
            rbtnCoinFutures.Appearance = Appearance.Button;
            rbtnCoinFutures.Dock = DockStyle.Top;
            rbtnCoinFutures.FlatAppearance.BorderSize = 0;
            rbtnCoinFutures.FlatStyle = FlatStyle.Flat;
            rbtnCoinFutures.ForeColor = Color.White;
            rbtnCoinFutures.Location = new Point(0, 190);
            rbtnCoinFutures.Margin = new Padding(4, 3, 4, 3);
            rbtnCoinFutures.Name = "rbtnCoinFutures";
            rbtnCoinFutures.Size = new Size(207, 60);
            rbtnCoinFutures.TabIndex = 4;
            rbtnCoinFutures.TabStop = true;
            rbtnCoinFutures.UseVisualStyleBackColor = true;
            rbtnCoinFutures.Click += rbtn_Click;
            rbtnCoinFutures.Paint += rbtn_Paint;
            // 
            // rbtnCoinSwaps
            // 
            rbtnCoinSwaps.Appearance = Appearance.Button;
            rbtnCoinSwaps.Dock = DockStyle.Top;
            rbtnCoinSwaps.FlatAppearance.BorderSize = 0;
            rbtnCoinSwaps.FlatStyle = FlatStyle.Flat;
            rbtnCoinSwaps.ForeColor = Color.White;
            rbtnCoinSwaps.Location = new Point(0, 130);
            rbtnCoinSwaps.Margin = new Padding(4, 3, 4, 3);
            rbtnCoinSwaps.Name = "rbtnCoinSwaps";
            rbtnCoinSwaps.Size = new Size(207, 60);
            rbtnCoinSwaps.TabIndex = 3;
            rbtnCoinSwaps.TabStop = true;
            rbtnCoinSwaps.UseVisualStyleBackColor = true;
            rbtnCoinSwaps.Click += rbtn_Click;
            rbtnCoinSwaps.Paint += rbtn_Paint;
            // 
            // rbtnActiveInterest
            // 
            rbtnActiveInterest.Appearance = Appearance.Button;
            rbtnActiveInterest.Dock = DockStyle.Top;
            rbtnActiveInterest.FlatAppearance.BorderSize = 0;
            rbtnActiveInterest.FlatStyle = FlatStyle.Flat;
            rbtnActiveInterest.ForeColor = Color.White;
            rbtnActiveInterest.Location = new Point(0, 70);
            rbtnActiveInterest.Margin = new Padding(4, 3, 4, 3);
            rbtnActiveInterest.Name = "rbtnActiveInterest";
            rbtnActiveInterest.Size = new Size(207, 60);
            rbtnActiveInterest.TabIndex = 1;
            rbtnActiveInterest.TabStop = true;
            rbtnActiveInterest.Tag = "Active Interest";
            rbtnActiveInterest.UseVisualStyleBackColor = true;
            rbtnActiveInterest.Click += rbtn_Click;
            rbtnActiveInterest.Paint += rbtn_Paint;
            // 
            // rbtnFavourites
            // 
            rbtnFavourites.Appearance = Appearance.Button;
            rbtnFavourites.Dock = DockStyle.Top;
            rbtnFavourites.FlatAppearance.BorderSize = 0;
            rbtnFavourites.FlatStyle = FlatStyle.Flat;
            rbtnFavourites.ForeColor = Color.White;
            rbtnFavourites.Location = new Point(0, 10);
            rbtnFavourites.Margin = new Padding(4, 3, 4, 3);
            rbtnFavourites.Name = "rbtnFavourites";
            rbtnFavourites.Size = new Size(207, 60);
            rbtnFavourites.TabIndex = 2;
            rbtnFavourites.TabStop = true;
            rbtnFavourites.UseVisualStyleBackColor = true;
            rbtnFavourites.Click += rbtn_Click;
            rbtnFavourites.Paint += rbtn_Paint;
            // 
            // panel5
            // 
            panel5.Controls.Add(pnlSep);
            panel5.Dock = DockStyle.Right;
            panel5.Location = new Point(207, 10);
            panel5.Margin = new Padding(4, 3, 4, 3);
            panel5.Name = "panel5";
            panel5.Size = new Size(12, 654);
            panel5.TabIndex = 1;
            // 
            // pnlSep
            // 
            pnlSep.Dock = DockStyle.Right;
            pnlSep.Location = new Point(11, 0);
            pnlSep.Margin = new Padding(4, 3, 4, 3);
            pnlSep.Name = "pnlSep";
            pnlSep.Size = new Size(1, 654);
            pnlSep.TabIndex = 0;
            pnlSep.Paint += pnlSep_Paint;
            // 
            // panel4
            // 
            panel4.Controls.Add(dgvInstruments);
            panel4.Dock = DockStyle.Fill;
            panel4.Location = new Point(219, 35);
            panel4.Margin = new Padding(4, 3, 4, 3);
            panel4.Name = "panel4";
            panel4.Padding = new Padding(10, 10, 0, 0);
            panel4.Size = new Size(369, 664);
            panel4.TabIndex = 3;
            // 
            // dgvInstruments
            // 
            dgvInstruments.AllowUserToAddRows = false;
            dgvInstruments.AllowUserToDeleteRows = false;
            dgvInstruments.AllowUserToResizeColumns = false;
            dgvInstruments.AllowUserToResizeRows = false;
            dgvInstruments.BackgroundColor = Color.FromArgb(37, 86, 95);
            dgvInstruments.BorderStyle = BorderStyle.None;
            dgvInstruments.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dgvInstruments.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.Font = new Font("Segoe UI Semibold", 10F, FontStyle.Bold, GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = Color.White;
            dataGridViewCellStyle1.SelectionBackColor = Color.FromArgb(37, 86, 95);
            dataGridViewCellStyle1.SelectionForeColor = Color.White;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvInstruments.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvInstruments.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvInstruments.ColumnHeadersVisible = false;
            dgvInstruments.Columns.AddRange(new DataGridViewColumn[] { ImageSymbol, colSymbol, colFavourite });
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.FromArgb(41, 57, 85);
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = Color.Gainsboro;
            dataGridViewCellStyle2.SelectionBackColor = Color.FromArgb(49, 68, 102);
            dataGridViewCellStyle2.SelectionForeColor = Color.White;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvInstruments.DefaultCellStyle = dataGridViewCellStyle2;
            dgvInstruments.Dock = DockStyle.Fill;
            dgvInstruments.EnableHeadersVisualStyles = false;
            dgvInstruments.GridColor = SystemColors.Control;
            dgvInstruments.Location = new Point(10, 10);
            dgvInstruments.Margin = new Padding(4, 3, 4, 3);
            dgvInstruments.MultiSelect = false;
            dgvInstruments.Name = "dgvInstruments";
            dgvInstruments.ReadOnly = true;
            dgvInstruments.RowHeadersVisible = false;
            dgvInstruments.RowTemplate.Height = 30;
            dgvInstruments.ScrollBars = ScrollBars.Vertical;
            dgvInstruments.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvInstruments.Size = new Size(359, 654);
            dgvInstruments.TabIndex = 0;
            dgvInstruments.CellFormatting += dgvInstruments_CellFormatting;
            dgvInstruments.CellMouseDown += dgvInstruments_CellMouseDown;
            dgvInstruments.CellMouseEnter += dgvInstruments_CellMouseEnter;
            dgvInstruments.CellPainting += dgvInstruments_CellPainting;
            dgvInstruments.Paint += dgvInstruments_Paint;
            // 
            // ImageSymbol
            // 
            ImageSymbol.DataPropertyName = "CoinImage";
            ImageSymbol.HeaderText = "";
            ImageSymbol.Name = "ImageSymbol";
            ImageSymbol.ReadOnly = true;
            ImageSymbol.Width = 25;
            // 
            // colSymbol
            // 
            colSymbol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colSymbol.DataPropertyName = "SymbolExchange";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.Font = new Font("Segoe UI", 8.25F, FontStyle.Bold, GraphicsUnit.Point);
            colSymbol.DefaultCellStyle = dataGridViewCellStyle3;
            colSymbol.HeaderText = "Symbol";
            colSymbol.Name = "colSymbol";
            colSymbol.ReadOnly = true;
            colSymbol.Resizable = DataGridViewTriState.True;
            // 
            // colFavourite
            // 
            colFavourite.DataPropertyName = "Favourite";
            colFavourite.HeaderText = "";
            colFavourite.Name = "colFavourite";
            colFavourite.ReadOnly = true;
            colFavourite.Width = 25;
            // 
            // pnlSearchSpacer
            // 
            pnlSearchSpacer.Controls.Add(pnlSearch);
            pnlSearchSpacer.Dock = DockStyle.Top;
            pnlSearchSpacer.Location = new Point(0, 10);
            pnlSearchSpacer.Name = "pnlSearchSpacer";
            pnlSearchSpacer.Padding = new Padding(25, 0, 25, 0);
            pnlSearchSpacer.Size = new Size(588, 25);
            pnlSearchSpacer.TabIndex = 4;
            // 
            // ucInstrumentSelection
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(37, 86, 95);
            Controls.Add(panel4);
            Controls.Add(pnlRadioButtons);
            Controls.Add(pnlSearchSpacer);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucInstrumentSelection";
            Padding = new Padding(0, 10, 0, 0);
            Size = new Size(588, 699);
            VisibleChanged += ucCustomDropdown_VisibleChanged;
            pnlSearch.ResumeLayout(false);
            pnlSearch.PerformLayout();
            pnlRadioButtons.ResumeLayout(false);
            panel5.ResumeLayout(false);
            panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dgvInstruments).EndInit();
            pnlSearchSpacer.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Designer-managed fields, all assigned in InitializeComponent.
        /// </summary>
        private DataGridViewImageColumn ImageSymbol;
        private DataGridViewTextBoxColumn colSymbol;
        private Panel pnlSearchSpacer;

        private DataGridViewImageColumn colFavourite;
        private System.ComponentModel.IContainer components;
        private TextBox txtSearch;

        Panel pnlSearch;
        Button btnCancelSearch;
        Panel pnlRadioButtons;
        Panel pnlSep;
        Panel panel4;
        DataGridView dgvInstruments;

        private RadioButton rbtnOther;
        private RadioButton rbtnSpot;
        private RadioButton rbtnUSDFutures;
        private RadioButton rbtnUSDSwaps;
        private RadioButton rbtnCoinFutures;
        private RadioButton rbtnCoinSwaps;
        private RadioButton rbtnFavourites;
        private RadioButton rbtnActiveInterest;
        private Panel panel5;
        private Label lblSearch;
        private RadioButton rbtnQuantos;
        #endregion
    }
}
