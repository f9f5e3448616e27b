/*
 * Lets the user pick one trading instrument: a left column of owner-drawn radio buttons chooses a
 * category (favourites, symbols with live orders or positions, or one instrument kind), the search
 * box narrows by symbol text, and the grid lists what matches. Assigning Instruments, typing a
 * search, clicking a category and showing the control all end in
 * SetDataSourceFromFilteredRbtnData, which applies GetFilteredInstruments and the checked
 * category, then rebinds the grid to a fresh list; UpdateRbtnLabelsDisplayed recounts each
 * category from the same search-filtered list. Clicking a row's symbol sets SelectedInstrument and
 * raises InstrumentSelectionChanged, while clicking its star toggles and saves the favourite
 * instead. The hovered row index is shared between the mouse and formatting handlers, and colours
 * are read live from ThemeColors, so a theme change needs only SetThemeColors.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;
using System.ComponentModel;
using MITEVEX.Models.DTO.Private;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.ServiceProviders;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using System.Collections.Concurrent;

namespace Sandwich.PortfolioManager
{
    public partial class ucInstrumentSelection : UserControl
    {
        #region Init

        /// <summary>
        /// Native SendMessage with a string lParam, used once in the constructor to give the search
        /// box its "Search" text through the native text box handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam,
                    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Exposes the inner search box so a host can reach it, for example to focus it; hidden
        /// from the designer and from serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TextBox SearchBox => txtSearch;

        /// <summary>
        /// The size the drop-down gave it (Mono sizes a drop-down from its hosted control's preferred size).
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) => Size;

        /// <summary>
        /// Raised from a mouse-down on a non-star cell, carrying the clicked instrument;
        /// SelectedInstrument is already updated when handlers run.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<InstrumentSelectedEventArgs> InstrumentSelectionChanged;

        /// <summary>
        /// Row under the mouse, set by CellMouseEnter and read by CellFormatting to paint that row
        /// in the selected colour. Starting at 0 means the first row shows as hovered until the
        /// mouse enters a row.
        /// </summary>
        int _selectedRowIndex = 0;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public List<SWInstrument_Display> Instruments
        {
            // The same list object the caller assigned; the grid is bound to filtered copies, not
            // to this list.
            get { return _instruments; }
            // Every assignment rebuilds the category counts and the grid, marshalled onto the UI
            // thread if needed, so a caller may set it from a worker thread.
            set
            {
                _instruments = value;
                RefreshAllData();
            }
        }
        /// <summary>
        /// Starts empty so the filters and counts work before any caller assigns instruments.
        /// </summary>
        private List<SWInstrument_Display> _instruments = new();

        /// <summary>
        /// Accounts whose orders and positions define the Active Interest category; null or empty
        /// makes that category empty.
        /// </summary>
        [Browsable(false)]
        public List<ISWExchange> SelectedAccounts
        {
            get { return _selectedAccounts; }
            // Unlike Instruments, assigning accounts does not refresh; the new accounts take
            // effect on the next search, category click, show or Instruments assignment.
            set
            {
                _selectedAccounts = value;
            }
        }
        private List<ISWExchange> _selectedAccounts = new();

        /// <summary>
        /// Instrument the caller reports as current; compared by instrument kind and SymbolSW (not
        /// by reference) to highlight its row and to pick the starting category when the control is
        /// shown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SWInstrument_Display SelectedInstrument { get; set; }

        /// <summary>
        /// These colours are read from ThemeColors on each access, so after a theme change they
        /// return the new theme's values without being reset.
        /// </summary>
        private Color _backColour => ThemeColors.CMS_ToolStripDropDownBackground;
        private Color _foreColour => ThemeColors.CMS_ForeColor;
        private Color _secondaryColour => ThemeColors.LBL_DMASubText;
        private Color _checkedColour => ThemeColors.CMS_MenuItemSelected;
        private Color _mouseDownColour => ThemeColors.CMS_MenuItemSelected;

        /// <summary>
        /// One helper per category button, holding the text, count and instrument kind that
        /// rbtn_Paint draws and the filters use. A button missing from this map is not painted by
        /// rbtn_Paint and never counts as the checked category.
        /// </summary>
        private Dictionary<RadioButton, RadioButtonHelper> _rbtnHelpers = new Dictionary<RadioButton, RadioButtonHelper>();
        /// <summary>
        /// Star images shared by every row's favourite cell in CellFormatting; the control owns
        /// them and disposes them in Dispose.
        /// </summary>
        private readonly Image _starFull = Properties.Resources.Star_Full;
        private readonly Image _starEmpty = Properties.Resources.Star_Empty_White;

        /// <summary>
        /// Builds the designer layout, applies the theme, registers the category helpers and binds
        /// the grid. The grid shows nothing useful until Instruments is assigned and a category is
        /// checked.
        /// </summary>
        public ucInstrumentSelection()
        {
            // Must run first: every later step touches controls the designer creates.
            InitializeComponent();

            //Theme
            SetThemeColors();
            // Unsubscribed in Dispose, so the static ThemeColors event does not keep a disposed
            // control alive or call into it.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            //Search
            SendMessage(this.txtSearch.Handle, 0x1501, 1, "Search");

            // Favourites and Active Interest carry no InstrumentKind;
            // SetDataSourceFromFilteredRbtnData and UpdateRbtnLabelsDisplayed recognise them by
            // the button itself, not by kind.
            _rbtnHelpers.Add(rbtnActiveInterest, new RadioButtonHelper(rbtnActiveInterest) { MainText = "Active Interest", SubText = "Symbols with positions or orders" });
            _rbtnHelpers.Add(rbtnFavourites, new RadioButtonHelper(rbtnFavourites) { MainText = "Favourites", SubText = "Favourited Instruments" });
            _rbtnHelpers.Add(rbtnInversePerps, new RadioButtonHelper(rbtnInversePerps) { MainText = InstrumentKindSW.Inverse_Perp.ToDisplayString(), SubText = "Base Currency Margined Perpetuals", InstrumentKind = InstrumentKindSW.Inverse_Perp });
            _rbtnHelpers.Add(rbtnInverseFutures, new RadioButtonHelper(rbtnInverseFutures) { MainText = InstrumentKindSW.Inverse_Future.ToDisplayString(), SubText = "Base Currency Margined Futures", InstrumentKind = InstrumentKindSW.Inverse_Future });
            _rbtnHelpers.Add(rbtnLinearPerps, new RadioButtonHelper(rbtnLinearPerps) { MainText = InstrumentKindSW.Linear_Perp.ToDisplayString(), SubText = "Quote Currency Margined Perpetuals", InstrumentKind = InstrumentKindSW.Linear_Perp });
            _rbtnHelpers.Add(rbtnLinearFutures, new RadioButtonHelper(rbtnLinearFutures) { MainText = InstrumentKindSW.Linear_Future.ToDisplayString(), SubText = "Quote Currency Margined Futures", InstrumentKind = InstrumentKindSW.Linear_Future });
            _rbtnHelpers.Add(rbtnQuantoPerps, new RadioButtonHelper(rbtnQuantoPerps) { MainText = InstrumentKindSW.Quanto_Perp.ToDisplayString(), SubText = "Cross Currency Margined Perps", InstrumentKind = InstrumentKindSW.Quanto_Perp });
            _rbtnHelpers.Add(rbtnQuantoFutures, new RadioButtonHelper(rbtnQuantoFutures) { MainText = InstrumentKindSW.Quanto_Future.ToDisplayString(), SubText = "Cross Currency Margined Futures", InstrumentKind = InstrumentKindSW.Quanto_Future });
            _rbtnHelpers.Add(rbtnSpot, new RadioButtonHelper(rbtnSpot) { MainText = InstrumentKindSW.Spot.ToDisplayString(), SubText = "Trade the Underlying", InstrumentKind = InstrumentKindSW.Spot });
            // "Other" collects instruments whose kind is None, and its empty SubText leaves the
            // second line of the button blank.
            _rbtnHelpers.Add(rbtnOther, new RadioButtonHelper(rbtnOther) { MainText = "Other", SubText = "", InstrumentKind = InstrumentKindSW.None });

            // With auto-generation off, only the three designer columns appear, bound by their
            // DataPropertyName (CoinImage, SymbolExchange, Favourite).
            dgvInstruments.AutoGenerateColumns = false;
            // Binds the initial empty list; each later refresh replaces this with a new
            // BindingList of filtered rows.
            dgvInstruments.DataSource = Instruments;
            // Double buffering limits flicker, since every hover invalidates the whole grid.
            Sandwich.Forms.Utils.SetDataGridDoubleBuffered(dgvInstruments);
        }

        /// <summary>
        /// Every handler here is async void and catches everything, because an exception leaving an
        /// async void method is rethrown on the UI context and would end the app; the error is
        /// logged, and a failure of the logger itself is ignored.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Pushes the current theme colours onto the control, the grid styles, the search box and
        /// every category button; owner-drawn text (buttons, symbol cells, separator) reads colours
        /// at paint time instead.
        /// </summary>
        public void SetThemeColors()
        {
            BackColor = _backColour;
            dgvInstruments.BackgroundColor = _backColour;
            dgvInstruments.DefaultCellStyle.BackColor = _backColour;
            dgvInstruments.DefaultCellStyle.ForeColor = ThemeColors.CMS_ForeColor;
            dgvInstruments.DefaultCellStyle.SelectionForeColor = _foreColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.BackColor = _backColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.SelectionBackColor = _backColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.ForeColor = _foreColour;
            dgvInstruments.ColumnHeadersDefaultCellStyle.SelectionForeColor = _foreColour;
            // Selected rows use the menu-selection colour, the same colour CellFormatting gives
            // the hovered row, so hover and selection look alike.
            dgvInstruments.DefaultCellStyle.SelectionBackColor = ThemeColors.CMS_MenuItemSelected;

            pnlSearch.BackColor = ThemeColors.TXT_BackColor;
            txtSearch.BackColor = ThemeColors.TXT_BackColor;
            txtSearch.ForeColor = ThemeColors.TXT_ForeColor;

            // Only RadioButtons are recoloured; the separator panel in the same container paints
            // itself.
            foreach (var c in pnlRadioButtons.Controls)
            {
                if (c is RadioButton rbtn)
                {
                    rbtn.FlatAppearance.CheckedBackColor = _checkedColour;
                    rbtn.FlatAppearance.MouseDownBackColor = _mouseDownColour;
                    rbtn.BackColor = _backColour;
                }
            }

            // Icons are recoloured from their current bitmap, so each theme change recolours the
            // image the previous change produced.
            if (lblSearch.Image is Bitmap lblIcon)
                lblSearch.Image = ThemeIcons.ChangeColor(lblIcon, ThemeColors.LBL_PlainText);

            if (btnCancelSearch.Image is Bitmap)
                btnCancelSearch.Image = ThemeIcons.ChangeColor(btnCancelSearch.Image as Bitmap, ThemeColors.LBL_PlainText);
        }

        /// <summary>
        /// Draws the category's text over the flat button: the name with its count on one line,
        /// then the smaller description, wrapped, below it. Both colours switch to the disabled
        /// colour when UpdateRbtnLabelsDisplayed has disabled the button for a zero count.
        /// </summary>
        private async void rbtn_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var rbtn = (RadioButton)sender;
                RadioButtonHelper helper;
                if (!_rbtnHelpers.TryGetValue(rbtn, out helper))
                    return;

                // For example, MainText "Favourites" with Count 4 draws "Favourites (4)".
                string mainText = $"{helper.MainText}" + $" ({helper.Count})";
                string subText = helper.SubText;

                Color mainTextColour = (rbtn.Enabled) ? _foreColour : ThemeColors.CMS_ForeColorDisabled;
                Color subTextColour = (rbtn.Enabled) ? _secondaryColour : ThemeColors.CMS_ForeColorDisabled;

                // The main line starts 10 pixels below the top of the paint area; the description
                // starts 28 pixels down and 2 pixels in, leaving room for the 10-point line above
                // it. Both are placed relative to the clip rectangle.
                Rectangle r = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y + 10, e.ClipRectangle.Width, e.ClipRectangle.Size.Height - 10);
                using Font f = new Font("Segoe UI SemiBold", 10F);
                TextRenderer.DrawText(e.Graphics, mainText, f, r, mainTextColour, TextFormatFlags.Default);

                r = new Rectangle(e.ClipRectangle.X + 2, e.ClipRectangle.Y + 28, e.ClipRectangle.Width - 2, e.ClipRectangle.Size.Height - 28);
                using Font subFont = new Font("Segoe UI", 7.5f);
                TextRenderer.DrawText(e.Graphics, subText, subFont, r, subTextColour, TextFormatFlags.WordBreak);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Clearing the text fires txtSearch_TextChanged, which hides this button again and
        /// restores the unfiltered counts and rows.
        /// </summary>
        private async void btnCancelSearch_Click(object sender, EventArgs e)
        {
            try
            {
                txtSearch.Clear();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Full rebuild after new instruments arrive: recount categories, rebind the grid, then try
        /// to keep the user's scroll position.
        /// </summary>
        private void RefreshAllData()
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the refresh.
                Invoke(new Action(() => { RefreshAllData(); }));
                return;
            }

            // Remembered before rebinding, because replacing the DataSource resets the scroll to
            // the top.
            int selectedIndexOrig = dgvInstruments.FirstDisplayedScrollingRowIndex;

            UpdateRbtnLabelsDisplayed();
            SetDataSourceFromFilteredRbtnData();

            try
            {
                // Restoring fails when the old index does not fit the new list, for example -1
                // from an empty grid or an index past the new row count; the exception is ignored
                // and the grid stays at the top.
                dgvInstruments.FirstDisplayedScrollingRowIndex = selectedIndexOrig;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Each time the control becomes visible it clears the search, checks the category that
        /// holds SelectedInstrument, rebinds, and scrolls that instrument's row into view. Hiding
        /// it does nothing.
        /// </summary>
        private async void ucCustomDropdown_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Visible)
                    return;
                // Clearing fires txtSearch_TextChanged, which recounts and rebinds with the
                // previously checked category before the category below is chosen.
                txtSearch.Clear();

                // Priority order: Favourites wins over Active Interest, which wins over the
                // instrument's own kind.
                if (SelectedInstrument != null)
                {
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
                        // Setting Checked in code unchecks the other buttons in the same panel but
                        // does not raise Click, so rbtn_Click does not rebind; the explicit call
                        // after this block does.
                        switch (SelectedInstrument.GetInstrumentKindSW())
                        {
                            // A kind of None leaves whichever category was already
                            // checked.
                            case InstrumentKindSW.None:
                                break;
                            case InstrumentKindSW.Spot:
                                rbtnSpot.Checked = true;
                                break;
                            case InstrumentKindSW.Inverse_Perp:
                                rbtnInversePerps.Checked = true;
                                break;
                            case InstrumentKindSW.Inverse_Future:
                                rbtnInverseFutures.Checked = true;
                                break;
                            case InstrumentKindSW.Linear_Perp:
                                rbtnLinearPerps.Checked = true;
                                break;
                            case InstrumentKindSW.Linear_Future:
                                rbtnLinearFutures.Checked = true;
                                break;
                            case InstrumentKindSW.Quanto_Perp:
                                rbtnQuantoPerps.Checked = true;
                                break;
                            case InstrumentKindSW.Quanto_Future:
                                rbtnQuantoFutures.Checked = true;
                                break;
                            // Any kind not listed above falls back to the Favourites category.
                            default:
                                rbtnFavourites.Checked = true;
                                break;
                        }
                    }
                }

                // Rebinds for the category just checked; with a null SelectedInstrument this
                // simply reloads the current category.
                SetDataSourceFromFilteredRbtnData();

                // Stays 0 when the instrument is not in the list, so the grid then scrolls to the
                // first row.
                int index = 0;
                foreach (DataGridViewRow row in dgvInstruments.Rows)
                {
                    SWInstrument_Display display = (SWInstrument_Display)row.DataBoundItem;
                    // When SelectedInstrument is null the kind comparison is false, so SymbolSW is
                    // never read on null.
                    if (display.GetInstrumentKindSW() == SelectedInstrument?.GetInstrumentKindSW() && display.SymbolSW == SelectedInstrument.SymbolSW)
                    {
                        index = row.Index;
                        break;
                    }
                }

                // Guards the empty grid: with 0 rows, index 0 is not below RowCount and no scroll
                // is attempted.
                if (dgvInstruments.RowCount > index)
                    dgvInstruments.FirstDisplayedScrollingRowIndex = index;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// True when any instrument in the list has the same instrument kind and SymbolSW as the
        /// selected one; an empty list gives false.
        /// </summary>
        private bool IsInstrumentInActiveInterest(SWInstrument_Display selectedInstrument, List<SWInstrument_Display> instruments)
        {
            bool inActiveInterest = false;
            foreach (SWInstrument_Display instrument in instruments)
            {
                if (instrument.GetInstrumentKindSW() == selectedInstrument.GetInstrumentKindSW() && instrument.SymbolSW == selectedInstrument.SymbolSW)
                {
                    inActiveInterest = true;
                    break;
                }
            }

            return inActiveInterest;
        }

        /// <summary>
        /// Returns tradeable instruments whose SymbolExchange matches the search text, ignoring
        /// case. A leading asterisk matches the end of the symbol, a trailing asterisk the start,
        /// otherwise the text may appear anywhere; all asterisks are stripped before matching.
        /// </summary>
        private List<SWInstrument_Display> GetFilteredInstruments()
        {
            // Copies the list so the filters below never change the caller's Instruments.
            List<SWInstrument_Display> filteredInstruments = Instruments.ToList();
            filteredInstruments = filteredInstruments.Where(x => x.SWInstrumentTradeable).ToList();

            // Lowered so it compares against the lowered symbols, whatever casing the text box
            // applies.
            var filter = txtSearch.Text.ToLower();
            // For example "*usdt" keeps symbols ending in "usdt" and "btc*" keeps those starting
            // with "btc". Empty text, or text of only asterisks, matches every symbol, since every
            // string contains and ends with the empty string.
            if (filter.StartsWith("*"))
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().EndsWith(filter.Replace("*", ""))).ToList();
            else if (filter.EndsWith("*"))
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().StartsWith(filter.Replace("*", ""))).ToList();
            else
                filteredInstruments = filteredInstruments.Where(x => x.SymbolExchange.ToLower().Contains(filter)).ToList();

            return filteredInstruments;
        }

        /// <summary>
        /// Picks from the given candidates the instruments with a live order or a non-zero position
        /// in any selected account, without duplicates. Order follows the accounts, and within each
        /// account orders come before positions. Returns an empty list when no accounts are
        /// selected.
        /// </summary>
        private List<SWInstrument_Display> GetActiveInterestInstruments(List<SWInstrument_Display> instruments)
        {
            List<SWInstrument_Display> activeInstruments = new();
            if (SelectedAccounts != null && SelectedAccounts.Count > 0)
            {
                // Orders in these states are finished, so they do not count as interest; every
                // other state does.
                List<OrderState> nonLiveOrderStates = new List<OrderState>()
                {
                    OrderState.Filled,
                    OrderState.Cancelled,
                    OrderState.Unknown,
                    OrderState.Cancelled
                };
                foreach (var account in SelectedAccounts)
                {
                    if (account != null)
                    {
                        foreach (SWOrderDTO order in account.GetOrders())
                        {
                            if (nonLiveOrderStates.Contains(order.OrderState))
                                continue;

                            // Matched on SymbolExchange and InstrumentKind; SingleOrDefault
                            // expects at most one candidate per pair and throws if there are more.
                            SWInstrument_Display? display = instruments.SingleOrDefault(x => x.SymbolExchange == order.SymbolExchange && x.InstrumentKind == order.InstrumentKind);
                            if (display != null)
                            {
                                // List.Contains keeps an instrument that has both several orders
                                // and a position to a single entry.
                                if (!activeInstruments.Contains(display))
                                    activeInstruments.Add(display);
                            }
                        }

                        foreach (SWPositionDTO position in account.GetPositions())
                        {
                            // A closed position with zero quantity is not interest.
                            if (position.QuantityExchange == 0)
                                continue;
                            SWInstrument_Display? display = instruments.SingleOrDefault(x => x.SymbolExchange == position.SymbolExchange && x.InstrumentKind == position.InstrumentKind);
                            if (display != null)
                            {
                                if (!activeInstruments.Contains(display))
                                    activeInstruments.Add(display);
                            }
                        }
                    }
                }
            }

            return activeInstruments;
        }

        /// <summary>
        /// Shared by every category button; the button is already checked when Click fires, so
        /// rebinding reads the new category.
        /// </summary>
        private async void rbtn_Click(object sender, EventArgs e)
        {
            try
            {
                SetDataSourceFromFilteredRbtnData();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Combines the search filter with the checked category and binds the result. Favourites
        /// and instrument kinds are sorted by SymbolExchange; Active Interest keeps the order
        /// GetActiveInterestInstruments produced. With no category checked the grid keeps its
        /// current rows.
        /// </summary>
        private void SetDataSourceFromFilteredRbtnData()
        {
            List<SWInstrument_Display> filteredInstruments = GetFilteredInstruments();
            RadioButtonHelper helper = _rbtnHelpers.Values.FirstOrDefault(x => x.RadioButton.Checked);

            if (helper == null)
                return;

            if (helper.RadioButton == rbtnFavourites)
            {
                filteredInstruments = filteredInstruments.Where(x => x.IsFavourite).OrderBy(x => x.SymbolExchange).ToList();
            }
            else if (helper.RadioButton == rbtnActiveInterest)
            {
                // Only candidates that passed the search are checked against orders and positions,
                // so the search also narrows this category.
                filteredInstruments = GetActiveInterestInstruments(filteredInstruments);
            }
            else
            {
                filteredInstruments = filteredInstruments.Where(x => x.GetInstrumentKindSW() == helper.InstrumentKind).OrderBy(x => x.SymbolExchange).ToList();
            }

            dgvInstruments.SuspendLayout();
            // A new BindingList each time, so the grid never keeps a view of an older filtered
            // list.
            dgvInstruments.DataSource = new BindingList<SWInstrument_Display>(filteredInstruments);
            // Rebinding selects a row by default; clearing it leaves only the hover highlight and
            // the selected-instrument colour in view.
            dgvInstruments.ClearSelection();
            dgvInstruments.ResumeLayout();
        }

        /// <summary>
        /// Stores each category's count under the current search and disables any category with
        /// none, then repaints the whole control so rbtn_Paint draws the new counts and colours.
        /// </summary>
        private void UpdateRbtnLabelsDisplayed()
        {
            List<SWInstrument_Display> instruments = GetFilteredInstruments();

            // Iterates a copy of the keys, so the map can be read while looping without touching
            // the enumeration.
            foreach (var item in _rbtnHelpers.Keys.ToList())
            {
                if (_rbtnHelpers.ContainsKey(item))
                {
                    RadioButtonHelper helper = _rbtnHelpers[item];

                    int count = 0;
                    if (item == rbtnFavourites)
                    {
                        count = instruments.Count(c => c.IsFavourite);
                    }
                    else if (item == rbtnActiveInterest)
                    {
                        count = GetActiveInterestInstruments(instruments).Count();
                    }
                    else
                    {
                        // "Other" counts instruments whose kind is None, through its helper's
                        // InstrumentKind.
                        count = instruments.Count(x => x.GetInstrumentKindSW() == helper.InstrumentKind);
                    }

                    helper.Count = count;
                    if (helper.Count == 0)
                        item.Enabled = false;
                    else
                        item.Enabled = true;
                }
            }

            Refresh();
        }

        #region Events

        /// <summary>
        /// Moves the hover highlight: records the row and invalidates the whole grid so
        /// CellFormatting repaints the old and new hovered rows. Headers, with index -1, are
        /// ignored.
        /// </summary>
        private async void dgvInstruments_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                var dgv = (DataGridView)sender;

                if (e.RowIndex < 0)
                    return;

                _selectedRowIndex = e.RowIndex;
                dgv.Invalidate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Left column and symbol select the row's instrument; the star column toggles its
        /// favourite instead. Acts on mouse-down, not on click.
        /// </summary>
        private async void dgvInstruments_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                //Ignore headers.
                if (e.RowIndex < 0)
                    return;

                var dgv = (DataGridView)sender;
                SWInstrument_Display display = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;

                string title = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProp = dgv.Columns[e.ColumnIndex].DataPropertyName;

                // Read before the toggle so a row unfavourited in the Favourites view is known to
                // need a rebind.
                bool inFavourites = rbtnFavourites.Checked;

                if (dataProp == "Favourite")
                {
                    // Flips the display object in place, then records the change in the trade
                    // settings and saves them at once.
                    display.IsFavourite = !display.IsFavourite;
                    dgv.InvalidateRow(e.RowIndex);

                    if (display.IsFavourite)
                    {
                        UserSettings.Instance.TradeSettings.AddFavourite(display);
                    }
                    else
                    {
                        UserSettings.Instance.TradeSettings.RemoveFavourite(display.SymbolSW, display.ExchangeName);
                    }

                    UserSettings.Instance.Save();
                    // Favourite counts change with every toggle, so the category labels are
                    // recomputed.
                    UpdateRbtnLabelsDisplayed();

                    // In the Favourites view an unstarred row must leave the list, so the grid is
                    // rebuilt; in other views the row stays and only its star changes.
                    if (inFavourites)
                        SetDataSourceFromFilteredRbtnData();
                }
                else
                {
                    // In the Favourites view only rows still marked favourite can be selected;
                    // elsewhere any row can. The non-short-circuit "|" evaluates both sides, with
                    // the same result as "||" here.
                    if (display.IsFavourite | !inFavourites)
                    {
                        SelectedInstrument = display;
                        InstrumentSelectionChanged?.Invoke(this, new InstrumentSelectedEventArgs(display));
                    }
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows the clear button only while there is text, then recounts categories and rebinds
        /// the grid for the new filter.
        /// </summary>
        private async void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtSearch.Text))
                    btnCancelSearch.Visible = false;
                else
                    btnCancelSearch.Visible = true;


                UpdateRbtnLabelsDisplayed();
                SetDataSourceFromFilteredRbtnData();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets the row colours on each cell format: the selected instrument's row gets the
        /// active-link text colour, the hovered row the selected background, every other row the
        /// dropdown background. For the star column it also supplies the image to show.
        /// </summary>
        private async void dgvInstruments_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)//Formatting colheaders.
                    return;

                //Get Data
                var dgv = (DataGridView)sender;
                SWInstrument_Display display = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;

                string title = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProp = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (SelectedInstrument != null && display.GetInstrumentKindSW() == SelectedInstrument.GetInstrumentKindSW() && display.SymbolSW == SelectedInstrument.SymbolSW)
                {
                    // Text and selection text are set to the same colour so the selected
                    // instrument keeps its colour when its row is selected.
                    dgv.Rows[e.RowIndex].DefaultCellStyle.ForeColor = dgv.Rows[e.RowIndex].DefaultCellStyle.SelectionForeColor = ThemeColors.LBL_ActiveLinkColor;
                }

                // For example with _selectedRowIndex 3, row 3 gets the menu-selected colour and
                // row 2 the plain background.
                Color color = e.RowIndex == _selectedRowIndex ? ThemeColors.CMS_MenuItemSelected : ThemeColors.CMS_ToolStripDropDownBackground;
                dgv.Rows[e.RowIndex].DefaultCellStyle.BackColor = dgv.Rows[e.RowIndex].DefaultCellStyle.SelectionBackColor = color;

                //Has to be last in the method as it sets the value of e.Value.
                if (dataProp == "Favourite")
                {
                    // Replaces the bound value with one of the two shared star images.
                    e.Value = (display.IsFavourite) ? _starFull : _starEmpty;
                    return;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Paints the Symbol cell itself: the symbol, then the instrument kind in smaller text,
        /// then the hedge-mode icon, with "(View Only)" right-aligned when the account cannot trade
        /// it. Other columns are left to the grid's default painting.
        /// </summary>
        private async void dgvInstruments_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //Paints only required content for the Instruments dgv
            try
            {
                if (e.RowIndex == -1)//Formatting colheaders.
                    return;

                //Get Data
                var dgv = (DataGridView)sender;
                SWInstrument_Display display = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;

                string title = dgv.Columns[e.ColumnIndex].HeaderText;
                string dataProp = dgv.Columns[e.ColumnIndex].DataPropertyName;

                // Chosen by header text, so renaming the Symbol column's HeaderText turns this
                // custom painting off.
                if (title != "Symbol")
                    return;

                bool isSelected = dgv.SelectedRows.Contains(dgv.Rows[e.RowIndex]);
                int width = e.CellBounds.Width;

                Color foreColour = ThemeColors.CMS_ForeColor;
                Color subTextFore = _secondaryColour;
                FontStyle style = new FontStyle();

                if (isSelected)
                {
                    foreColour = ThemeColors.DGV_SelectionForeColor;
                    subTextFore = ThemeColors.DGV_ForeColor;
                }

                string subText = display.DisplayInstrumentKind;

                // The background chosen by CellFormatting is filled first, since the default
                // painting is skipped.
                Color fillColour = (isSelected) ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

                using (var fillBrush = new SolidBrush(fillColour))
                    e.Graphics.FillRectangle(fillBrush, e.CellBounds);

                using Font font = new Font("Segoe UI Semibold", 9.0F, style);
                using Font subTextFont = new Font(e.CellStyle.Font.FontFamily, 8.0F, style);
                // Right edge available for the symbol and kind text, shrunk by the view-only label
                // and the icon below.
                int totalWidth = e.CellBounds.Right;

                // For example in a cell from x 25 to 334 with a label 60 wide, the label fills x
                // 274 to 334 and totalWidth drops to 274.
                if (!display.AccountInstrumentTradeable)
                {
                    string s = "(View Only)";
                    var viewOnlyWidth = TextRenderer.MeasureText(s, subTextFont).Width;
                    totalWidth -= viewOnlyWidth;

                    Rectangle r = new Rectangle(e.CellBounds.Right - viewOnlyWidth, e.CellBounds.Top, viewOnlyWidth, e.CellBounds.Height);
                    TextRenderer.DrawText(e.Graphics, s, subTextFont, r, subTextFore, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
                }

                using Image hedgeModeImage = (display.HedgeMode) ? Properties.Resources.HedgeMode : Properties.Resources.Blank;
                // The Blank image still takes its width, so text stops short of the right edge
                // whether or not hedge mode is shown.
                totalWidth -= hedgeModeImage.Width;

                // Holds an x position, not a width: the symbol's right edge, capped at totalWidth.
                // For example Left 25 with text 80 wide gives 105 unless totalWidth is smaller.
                int symbolWidth = Math.Min(e.CellBounds.Left + TextRenderer.MeasureText(display.SymbolExchange ?? "", font).Width, totalWidth);
                Rectangle r1 = new Rectangle(e.CellBounds.Left, e.CellBounds.Top, symbolWidth, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, display.SymbolExchange ?? "", font, r1, foreColour, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

                // The kind text starts where the symbol ends and is cut with an ellipsis if it
                // would pass totalWidth.
                int subTextWidth = Math.Min(TextRenderer.MeasureText(subText, subTextFont).Width, totalWidth - symbolWidth);
                Rectangle r2 = new Rectangle(symbolWidth, e.CellBounds.Top, subTextWidth, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, subText, subTextFont, r2, subTextFore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);

                symbolWidth += subTextWidth;

                // The icon sits right after the kind text, centred vertically in the row.
                Rectangle rImage = new Rectangle(symbolWidth, e.CellBounds.Top + (e.CellBounds.Height - hedgeModeImage.Height) / 2, hedgeModeImage.Width, hedgeModeImage.Height);
                e.Graphics.DrawImage(hedgeModeImage, rImage);

                // Stops the grid from painting the cell again over this drawing.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// When the grid has no rows it writes "No matches" near the top left in the disabled
        /// colour; with rows it draws nothing extra.
        /// </summary>
        private async void dgvInstruments_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var dgv = sender as DataGridView;
                if (dgv == null)
                    return;

                if (dgv.Rows.Count > 0)
                    return;

                TextRenderer.DrawText(e.Graphics, "No matches", new Font("Segoe UI", 9, FontStyle.Bold | FontStyle.Italic), new Point(20, 15), ThemeColors.CMS_ForeColorDisabled);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Draws the one-pixel divider as two gradients: the top half fades from the panel colour
        /// into the separator colour and the bottom half fades back. With a height of 654 each half
        /// is (654 - 1) / 2 = 326 pixels, the second starting at 325.
        /// </summary>
        private async void pnlSep_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var panel = sender as Panel;
                if (panel == null)
                    return;

                Graphics g = e.Graphics;
                Rectangle g_Rect = new Rectangle(0, 0, 1, (panel.Height - 1) / 2);
                using (var gpBorder = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(g_Rect.Left, g_Rect.Top), new Point(g_Rect.Right, g_Rect.Bottom), panel.BackColor, ThemeColors.FTR_SeparatorLineColor))
                {
                    g.FillRectangle(gpBorder, g_Rect);
                }

                // Starts one pixel above the first rectangle's bottom, so the two halves overlap
                // by a pixel and leave no gap at the middle.
                g_Rect = new Rectangle(g_Rect.Left, g_Rect.Bottom - 1, g_Rect.Right, (panel.Height - 1) / 2);
                using (var gpBorder = new System.Drawing.Drawing2D.LinearGradientBrush(new Point(g_Rect.Left, g_Rect.Top), new Point(g_Rect.Right, g_Rect.Bottom), ThemeColors.FTR_SeparatorLineColor, panel.BackColor))
                {
                    g.FillRectangle(gpBorder, g_Rect);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); }
                catch (Exception) { }
            }
        }

        #endregion


        /// <summary>
        /// Per-button data for the category list: the text drawn by rbtn_Paint, the count written
        /// by UpdateRbtnLabelsDisplayed, and the instrument kind used to filter for that category.
        /// </summary>
        public class RadioButtonHelper
        {
            public RadioButtonHelper(RadioButton rbtn)
            {
                RadioButton = rbtn;
            }

            /// <summary>
            /// The button this helper belongs to; used to find the helper of the checked button.
            /// </summary>
            public RadioButton RadioButton { get; private set; }
            public string MainText { get; set; } = "";
            public string SubText { get; set; } = "";
            /// <summary>
            /// Matching instruments under the current search; zero disables the button.
            /// </summary>
            public int Count { get; set; }
            /// <summary>
            /// Left at the enum default for Favourites and Active Interest, which the filters
            /// recognise by button instead.
            /// </summary>
            public InstrumentKindSW InstrumentKind { get; set; }


        }
    }
}
