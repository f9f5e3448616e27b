/*
 * Dialog that lets the user star or unstar tradeable instruments from every permissioned exchange
 * and saves the starred set as the trade favourites. The constructor adds one image radio button
 * per exchange next to the designer's All button and tags every filter button with its exchange or
 * kind. Load then fetches instruments from all exchanges at once, copies them into display objects
 * marked with the current favourites, offers to drop favourites that can no longer be found, and
 * indexes them by exchange and kind. UpdateData is the single refresh path used by load, filter
 * buttons and search text, and star clicks change only the in-memory display objects until Accept
 * writes them to user settings.
 */
using MITEVEX.Engine.Models.Public;
using MITEVEX.Core.Utilities;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmAddWatchlistItem : Form
    {
        /// <summary>
        /// Set in Load's finally block, so the "No matches" text in dgvInstruments_Paint only
        /// appears once loading has finished, whether it succeeded or not.
        /// </summary>
        bool _loaded;

        /// <summary>
        /// Index built by GroupInstruments: exchange, then filter kind, then instruments. The
        /// ExchangeName.None key stands for "all exchanges" and the All kind for "all kinds", so
        /// every filter combination is a plain two-step lookup.
        /// </summary>
        Dictionary<ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>> _groupedInstruments = new();
        /// <summary>
        /// Every loaded instrument, including ones hidden by the current filters; Accept reads the
        /// stars from this list, not from the grid.
        /// </summary>
        List<SWInstrument_Display> _allInstruments = new();

        /// <summary>
        /// None collects instrument kinds that have no filter button of their own, such as options,
        /// so those instruments only show under All.
        /// </summary>
        enum FilterInstrumentKind
        {
            All,
            Linear,
            Inverse,
            Quanto,
            Spot,
            None
        }

        #region Main

        public frmAddWatchlistItem()
        {
            // Everything below runs after InitializeComponent because it uses the designer's
            // controls.
            InitializeComponent();

            // SetColors runs before the exchange buttons are created, so its bold and
            // OverrideTheme settings reach only the kind buttons and rbtnAllExchanges, not the
            // per-exchange buttons.
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            // Only the three designer columns are shown; without this the grid would add a column
            // for every public property of the bound display objects.
            dgvInstruments.AutoGenerateColumns = false;

            Sandwich.Forms.Utils.SetDataGridDoubleBuffered(dgvInstruments);

            // Reading Handle creates the text box's native window if it does not exist yet, so the
            // message has a target. The cue banner is a Windows edit-control message: Mono's user32
            // has no Unicode SendMessage.
            if (OperatingSystem.IsWindows())
                SendMessage(txtSearch.Handle, 0x1501, 1, "Search");

            // Starting width for a form that fits the exchange row: both paddings of
            // pnlFilterExchange and pnlMain, the All button and 10 spare pixels. With the designer
            // values that is 25+25+4+4+38+10 = 106, and each exchange button adds 25, so three
            // exchanges give 181.
            var width = pnlFilterExchange.Padding.Left + pnlFilterExchange.Padding.Right +
                        pnlMain.Padding.Left + pnlMain.Padding.Right +
                        rbtnAllExchanges.Width + 10;

            // Load asks for the exchange list again; the buttons made here and the instruments
            // fetched there both come from this call.
            var exchanges = WinFormsServiceProvider.CredentialsManager.GetPermissionedFullTradeExchanges();

            foreach (var exchange in exchanges)
            {
                // The button shows only an exchange image, with no text, so a narrow fixed width
                // of 25 is enough.
                var rbtn = new swRadioButton
                {
                    ButtonStyle = swRadioButton.RadioButtonStyle.Line,
                    Parent = pnlFilterExchange,
                    Dock = DockStyle.Left,
                };

                var rbtnWidth = 25;
                rbtn.Width = rbtnWidth;
                width += rbtnWidth;

                // UpdateData and Rbtn_EnabledChanged find the exchange through this tag, so it
                // must hold the ExchangeName value itself.
                rbtn.Tag = exchange;
                rbtn.Image = ImageUtils.GetExchangeImage(exchange);
                rbtn.ImageAlign = ContentAlignment.MiddleCenter;

                // Exchange buttons share the kind buttons' CheckedChanged handler, and
                // EnabledChanged greys the image when UpdateData disables a button.
                rbtn.CheckedChanged += rbtnFilter_CheckedChanged;
                rbtn.EnabledChanged += Rbtn_EnabledChanged;
                // Docked controls are laid out from the back of the z-order to the front, so
                // bringing each new button to the front docks it after the ones already there; the
                // buttons line up left to right after All, in the order the exchanges are listed.
                rbtn.BringToFront();
            }

            // ExchangeName.None matches the "all exchanges" key that GroupInstruments creates, so
            // checking All looks up that combined bucket.
            rbtnAllExchanges.Tag = ExchangeName.None;
            rbtnAllKinds.Tag = FilterInstrumentKind.All;
            rbtnLinear.Tag = FilterInstrumentKind.Linear;
            rbtnInverse.Tag = FilterInstrumentKind.Inverse;
            rbtnQuanto.Tag = FilterInstrumentKind.Quanto;
            rbtnSpot.Tag = FilterInstrumentKind.Spot;

            // Width is assigned first and then MinimumSize is updated to match, so the form cannot
            // be narrowed below the exchange row.
            Width = width;
            MinimumSize = new(width, MinimumSize.Height);
        }

        /// <summary>
        /// Every step sits inside try blocks that only log, so a failed fetch or lookup leaves the
        /// dialog open with whatever data was gathered instead of crashing the async void handler.
        /// </summary>
        private async void frmAddWatchlistItem_Load(object sender, EventArgs e)
        {
            try
            {
                // The busy indicator is closed in the inner finally, so it goes away even when
                // loading throws.
                var busy = new ucBusy(this);
                busy.Show();

                try
                {
                    //Get all the available instruments on all exchanges and all kinds
                    var allInstruments = new List<SWInstrumentDTO>();

                    var exchanges = WinFormsServiceProvider.CredentialsManager.GetPermissionedFullTradeExchanges();
                    // ToList starts every exchange's fetch at once; each task yields only that
                    // exchange's tradeable instruments.
                    var results = exchanges.Select(async exchange =>
                    {
                        var bob = await WinFormsServiceProvider.SubWay.GetBob(exchange, ExchangeSite.Live);
                        return bob.GetSWInstruments().Where(x => x.SWInstrumentTradeable).ToList(); //Filter for tradeable items only
                    }).ToList();

                    try
                    {
                        // Awaiting all tasks together lets one failing exchange be logged without
                        // discarding the others; the loop below then checks each task on its own.
                        await Task.WhenAll(results).WithAggregatedExceptions();
                    }
                    catch (Exception ex)
                    {
                        WinFormsServiceProvider.Logger?.Debug("There was at least 1 error while getting the instruments on the watchlist add item window. The errors will be logged below.");
                    }

                    // Faulted tasks log their base exception, completed ones add their
                    // instruments, and any other status, such as cancelled, gets a generic log
                    // line.
                    foreach (var result in results)
                    {
                        if (result.Exception is not null)
                        {
                            WinFormsServiceProvider.Logger?.Debug(result.Exception.GetBaseException().Message);
                        }
                        else if (result.Status == TaskStatus.RanToCompletion)
                        {
                            allInstruments.AddRange(result.Result);
                        }
                        else
                        {
                            WinFormsServiceProvider.Logger?.Debug("There was an unknown error with one of the exchanges on the watchlist add item window.");
                        }
                    }

                    //Set local data
                    _allInstruments = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(allInstruments))!;

                    //Make a clone of the favourites and set them on the instruments
                    var favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();
                    // An instrument is starred when a favourite matches it on both ExchangeName
                    // and SymbolSW.
                    _allInstruments.ForEach(x =>
                    {
                        x.IsFavourite = favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolSW == x.SymbolSW);
                    });

                    //Check to see if the starred instruments exist anymore
                    var missingFavourites = new List<FavouriteSymbol>();
                    // Favourites are checked one at a time against their exchange's instrument
                    // lookup. A favourite whose lookup throws is counted as missing as well, and
                    // the error is logged.
                    foreach (var favourite in favourites)
                    {
                        try
                        {
                            var bob = await WinFormsServiceProvider.SubWay.GetBob(favourite.ExchangeName, ExchangeSite.Live);
                            if (!bob.TryGetSWInstrument(favourite.SymbolSW, out var _))
                                missingFavourites.Add(favourite);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                missingFavourites.Add(favourite);
                                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmAddWatchlistItem_Load));
                            }
                            catch (Exception iex) { }
                        }
                    }

                    //Confirm removal of starred items that no longer exist
                    if (missingFavourites.Count > 0)
                    {
                        // The message lists one "Exchange: symbol" line per missing favourite
                        // before asking to remove them.
                        var msg = "Could not look up the following instruments" + Environment.NewLine + Environment.NewLine;
                        foreach (var favourite in missingFavourites)
                            msg += $"{favourite.ExchangeName}: {favourite.SymbolExchange}" + Environment.NewLine;
                        msg += Environment.NewLine + "It is possible that they have been delisted.";
                        msg += Environment.NewLine + Environment.NewLine + "Would you like to remove these items?";

                        // Only OK removes them from settings; on Cancel they stay saved and,
                        // having no row here, Accept keeps them as they are.
                        if (swMessageBox.Show(msg, "Remove delisted items", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            //Remove missing & update UserSettings
                            favourites = favourites.Except(missingFavourites).ToList();
                            UserSettings.Instance.TradeSettings.UpdateFavouritesTo(favourites);
                            UserSettings.Instance.Save();
                        }
                    }

                    //Group the list by exchange and instrument kind
                    _groupedInstruments = GroupInstruments(_allInstruments);

                    // First fill of the grid; it also sets which filter buttons are enabled.
                    UpdateData();
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmAddWatchlistItem_Load));
                    }
                    catch (Exception iex) { }
                }
                finally
                {
                    _loaded = true;
                    busy.Close();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmAddWatchlistItem_Load));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Places each instrument in up to four lists that share the same object: all exchanges/all
        /// kinds, all exchanges/its kind, its exchange/all kinds, and its exchange/its kind. For
        /// example a linear perp on exchange X lands in [None][All], [None][Linear], [X][All] and
        /// [X][Linear]. Because the lists share objects, a star toggled in any view shows in every
        /// other view.
        /// </summary>
        Dictionary<ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>> GroupInstruments(List<SWInstrument_Display> allInstruments)
        {
            var groupedInstruments = new Dictionary<ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>>();

            //Add "All" exchange list
            var allKindsDict = new Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>();
            // The all-exchanges bucket exists even with no instruments, so the default All/All
            // lookup always finds a list.
            allKindsDict.Add(FilterInstrumentKind.All, new List<SWInstrument_Display>());
            groupedInstruments.Add(ExchangeName.None, allKindsDict);

            foreach (var instrument in allInstruments)
            {
                var displayKind = GetDisplayKind(instrument.GetInstrumentKindSW());

                Dictionary<FilterInstrumentKind, List<SWInstrument_Display>> groupByKindAll;
                if (groupedInstruments.TryGetValue(ExchangeName.None, out groupByKindAll!))
                {
                    List<SWInstrument_Display> instAll;
                    if (groupByKindAll.TryGetValue(FilterInstrumentKind.All, out instAll!))
                    {
                        instAll.Add(instrument);
                    }

                    List<SWInstrument_Display> instSpe;
                    // Kind lists are created on first use, so a kind with no instruments has no
                    // entry and GetFilteredInstruments returns an empty list for it.
                    if (!groupByKindAll.TryGetValue(displayKind, out instSpe!))
                    {
                        groupByKindAll.Add(displayKind, new List<SWInstrument_Display> { instrument });
                    }
                    else
                    {
                        instSpe.Add(instrument);
                    }
                }

                //Check the exchange list exists
                Dictionary<FilterInstrumentKind, List<SWInstrument_Display>> dict;
                // First instrument seen for an exchange creates its dictionary with both the All
                // list and its kind list already holding it.
                if (!groupedInstruments.TryGetValue(instrument.ExchangeName, out dict!))
                {
                    var kindDict = new Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>();
                    kindDict.Add(FilterInstrumentKind.All, new List<SWInstrument_Display> { instrument });
                    kindDict.Add(displayKind, new List<SWInstrument_Display> { instrument });
                    groupedInstruments.Add(instrument.ExchangeName, kindDict);
                    continue;
                }

                //Add to "All" list
                List<SWInstrument_Display> inst;
                if (dict.TryGetValue(FilterInstrumentKind.All, out inst!))
                {
                    inst.Add(instrument);
                }

                //Add to specific kind list
                List<SWInstrument_Display> instDepe;
                if (!dict.TryGetValue(displayKind, out instDepe!))
                {
                    var insts = new List<SWInstrument_Display> { instrument };
                    dict.Add(displayKind, insts);
                    continue;
                }
                else
                {
                    instDepe.Add(instrument);
                }
            }

            return groupedInstruments;
        }

        #endregion

        #region Visual

        /// <summary>
        /// Applies the current theme; called from the constructor and again on every theme change.
        /// </summary>
        void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;

            pnlFilterKind.BackColor = ThemeColors.FRM_BackColor;
            pnlFilterExchange.BackColor = ThemeColors.FRM_BackColor;
            pnlSearchSpacer.BackColor = ThemeColors.FRM_BackColor;

            pnlSearch.BackColor = ThemeColors.OB_RowColor2;
            txtSearch.BackColor = ThemeColors.OB_RowColor2;
            txtSearch.ForeColor = ThemeColors.TXT_ForeColor;

            foreach (var control in pnlFilterKind.Controls)
            {
                if (control is swRadioButton rbtn)
                {
                    rbtn.OverrideTheme = true;
                    rbtn.FontBold = true;
                }
            }
            rbtnAllExchanges.OverrideTheme = true;
            rbtnAllExchanges.FontBold = true;

            //Colour the search icon
            if (lblSearch.Image is Bitmap img)
            {
                // Recolours the current bitmap, so after a theme change the already recoloured
                // icon is the one that gets recoloured again.
                lblSearch.Image = ThemeIcons.ChangeColor(img, ThemeColors.LBL_PlainText);
            }

            //Colour the close button icon
            if (btnCancelSearch.Image is Bitmap img2)
            {
                btnCancelSearch.Image = ThemeIcons.ChangeColor(img2, ThemeColors.LBL_PlainText);
            }

            //Apply data grid view color scheme
            ThemeDGV.ApplyColorSchemeToDGV(dgvInstruments);
            // Overrides the designer's row height of 30 and its hidden headers once the theme's
            // grid styling has been applied.
            dgvInstruments.RowTemplate.Height = 24;
            dgvInstruments.ColumnHeadersVisible = true;
        }

        /// <summary>
        /// Raised by the theme system, which can happen at any time while the dialog is open.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// The clear button shows only while there is search text, and the grid is refiltered on
        /// every keystroke.
        /// </summary>
        private async void txtSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(txtSearch.Text))
                {
                    btnCancelSearch.Visible = false;
                }
                else
                {
                    btnCancelSearch.Visible = true;
                }

                UpdateData();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(txtSearch_TextChanged));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Draws a gradient border in the separator colour around the search box.
        /// </summary>
        private async void pnlSearch_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var panel = sender as Panel;
                if (panel == null) return;
                Sandwich.Forms.Utils.PaintGradientBorder(panel, e, ThemeColors.FTR_SeparatorLineColor);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(pnlSearch_Paint));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which hides this button and refreshes the grid.
        /// </summary>
        private async void btnCancelSearch_Click(object sender, EventArgs e)
        {
            try
            {
                txtSearch.Clear();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnCancelSearch_Click));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// When a filter changes, or search text changes, update the instruments list displayed. Though we don't need to regroup the instruments since they haven't changed. 
        /// </summary>
        void UpdateData()
        {
            // Exchange and kind buttons are collected here so their Enabled state can be updated
            // after the search is applied.
            var exchangeRbtns = new List<RadioButton>();

            var selExchange = ExchangeName.None;

            foreach (var control in pnlFilterExchange.Controls)
            {
                if (control is RadioButton rbtn)
                {
                    var tag = rbtn.Tag;

                    // Only buttons tagged with an ExchangeName are treated as exchange filters;
                    // untagged controls such as the label are skipped. If none is checked, None
                    // ("all") is used.
                    if (tag is ExchangeName exchange)
                    {
                        exchangeRbtns.Add(rbtn);
                        if (rbtn.Checked)
                        {
                            selExchange = exchange;
                        }
                    }
                }
            }

            var kindRbtns = new List<RadioButton>();

            var selKind = FilterInstrumentKind.All;

            foreach (var control in pnlFilterKind.Controls)
            {
                if (control is RadioButton rbtn)
                {
                    var tag = rbtn.Tag;

                    if (tag is FilterInstrumentKind kind)
                    {
                        kindRbtns.Add(rbtn);
                        if (rbtn.Checked)
                        {
                            selKind = kind;
                        }
                    }
                }
            }

            //Get instruments to display
            var instruments = GetFilteredInstruments(selExchange, selKind);
            // Search text is applied after the exchange and kind lookup, to the grid rows and to
            // each button test below.
            var filtered = GetSearchInstruments(instruments);

            // An exchange button stays enabled only if that exchange, with the current kind and
            // search text, would show at least one row. For example, with Spot checked and "BTC"
            // typed, an exchange with no spot instrument matching "btc" is disabled.
            foreach (var rbtn in exchangeRbtns)
            {
                var tag = rbtn.Tag;

                if (tag is ExchangeName exchange)
                {
                    var insts = GetFilteredInstruments(exchange, selKind);
                    var filt = GetSearchInstruments(insts);

                    rbtn.Enabled = filt.Count != 0;
                }
            }

            // The same test for kind buttons, using the currently selected exchange.
            foreach (var rbtn in kindRbtns)
            {
                var tag = rbtn.Tag;

                if (tag is FilterInstrumentKind kind)
                {
                    var insts = GetFilteredInstruments(selExchange, kind);
                    var filt = GetSearchInstruments(insts);

                    rbtn.Enabled = filt.Count != 0;
                }
            }

            // Starred instruments come first, then the rest by SymbolExchange. A star toggled
            // later does not move its row until the next refresh.
            dgvInstruments.DataSource = filtered.OrderByDescending(x => x.IsFavourite).ThenBy(x => x.SymbolExchange).ToList();
        }

        /// <summary>
        /// Returns a copy of the indexed list, or a new empty list when the exchange or kind has no
        /// entry, so callers never change the index.
        /// </summary>
        List<SWInstrument_Display> GetFilteredInstruments(ExchangeName exchangeName, FilterInstrumentKind instrumentKind)
        {
            //Get instruments for exchange
            Dictionary<FilterInstrumentKind, List<SWInstrument_Display>> dict;
            if (!_groupedInstruments.TryGetValue(exchangeName, out dict!))
            {
                return new List<SWInstrument_Display>();
            }

            //Get Instruments for instrument kind
            List<SWInstrument_Display> insts;
            if (!dict.TryGetValue(instrumentKind, out insts!))
            {
                return new List<SWInstrument_Display>();
            }

            return insts.ToList();
        }

        List<SWInstrument_Display> GetSearchInstruments(List<SWInstrument_Display> instruments)
        {
            // The box forces upper case, so both sides are lowered before comparing. A leading "*"
            // matches symbol endings ("*usd" keeps names ending in "usd"), a trailing "*" matches
            // beginnings, and otherwise any substring matches. Every "*" is stripped, so "*btc*"
            // takes the first branch and is treated as an ending match for "btc". Empty text keeps
            // every instrument, since every string contains "".
            var filter = txtSearch.Text.ToLower();
            if (filter.StartsWith("*"))
            {
                // Either the exchange's symbol or SymbolSW may match.
                instruments = instruments.Where(x => x.SymbolExchange.ToLower().EndsWith(filter.Replace("*", "")) || x.SymbolSW.ToLower().EndsWith(filter.Replace("*", ""))).ToList();
            }
            else if (filter.EndsWith("*"))
            {
                instruments = instruments.Where(x => x.SymbolExchange.ToLower().StartsWith(filter.Replace("*", "")) || x.SymbolSW.ToLower().StartsWith(filter.Replace("*", ""))).ToList();
            }
            else
            {
                instruments = instruments.Where(x => x.SymbolExchange.ToLower().Contains(filter) || x.SymbolSW.ToLower().Contains(filter)).ToList();
            }
            return instruments;
        }

        /// <summary>
        /// Replaces the bound values of the two image columns: the Favourite column gets a full or
        /// empty star from IsFavourite, and the ExchangeName column gets the exchange's image. A
        /// row index of -1 is the header row.
        /// </summary>
        private async void dgvInstruments_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;

                var dgv = (DataGridView)sender;
                var inst = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
                var headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                var header = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (header == "Favourite")
                {
                    e.Value = inst.IsFavourite ? global::Sandwich.Properties.Resources.Star_Full : global::Sandwich.Properties.Resources.Star_Empty_White;
                }

                if (header == "ExchangeName")
                {
                    e.Value = ImageUtils.GetExchangeImage(inst.ExchangeName);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvInstruments_CellFormatting));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Custom-draws only the Symbol column: SymbolExchange in bold, then DisplayInstrumentKind
        /// just to its right in a smaller sub-text colour.
        /// </summary>
        private async void dgvInstruments_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1) return;

                var dgv = (DataGridView)sender;
                var inst = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
                var headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                var header = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (headerText != "Symbol") return;

                var selected = dgv.SelectedRows.Contains(dgv.Rows[e.RowIndex]);

                //Paint the custom text
                var foreColor = ThemeColors.DGV_ForeColor;
                var foreInstKindColor = ThemeColors.LBL_SubText;
                var fontStyle = FontStyle.Regular;
                var text2 = inst.DisplayInstrumentKind;
                // Uses the cell style's selection colour for the selected row, matching the other
                // columns.
                var rowColor = selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

                //Erase the current values in the cell
                e.Graphics.FillRectangle(new SolidBrush(rowColor), e.CellBounds);

                //Calculate widths for text to fill
                var font1 = new Font("Segoe UI Semibold", 9, fontStyle);
                var font2 = new Font(e.CellStyle.Font.FontFamily, 8, fontStyle);
                // text1Width is an absolute x position (cell left plus measured text width), so it
                // is both the width of the first rectangle and the left edge of the second.
                var text1Width = e.CellBounds.Left + TextRenderer.MeasureText(inst.SymbolExchange ?? "", font1).Width;
                var text2Width = TextRenderer.MeasureText(text2, font2).Width;

                //Draw text1 (extra width, and check for null strings for some reason)
                var rect = new Rectangle(e.CellBounds.Left, e.CellBounds.Top, text1Width, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, inst.SymbolExchange ?? "", font1, rect, foreColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);

                //Draw text2 on the left on top of the other text (for alignment)
                rect = new Rectangle(text1Width, e.CellBounds.Top, text1Width + text2Width, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, text2, font2, rect, foreInstKindColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);

                //Prevent default rendering
                e.Handled = true;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvInstruments_CellPainting));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// The grid is read-only, so a click on the star cell is the way to toggle a favourite. The
        /// change goes to the shared display object, and InvalidateRow repaints the row so
        /// CellFormatting shows the new star; nothing is saved until Accept.
        /// </summary>
        private async void dgvInstruments_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0) return;

                var dgv = (DataGridView)sender;
                var inst = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
                var headerText = dgv.Columns[e.ColumnIndex].HeaderText;
                var header = dgv.Columns[e.ColumnIndex].DataPropertyName;

                if (header == "Favourite")
                {
                    inst.IsFavourite = !inst.IsFavourite;
                    dgv.InvalidateRow(e.RowIndex);
                    return;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvInstruments_CellMouseDown));
                }
                catch (Exception iex) { }
            }
        }

        private async void dgvInstruments_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Before loading finishes the grid is empty on purpose, so the message would
                // otherwise appear during loading.
                if (!_loaded) return;

                var dgv = sender as DataGridView;
                if (dgv == null) return;

                //Show "No matches" if there are no rows
                if (dgv.Rows.Count > 0) return;

                // Draws the message at a fixed point near the top left of the empty grid.
                TextRenderer.DrawText(e.Graphics, "No matches", new Font("Segoe UI", 9, FontStyle.Bold | FontStyle.Italic), new Point(30, 30), ThemeColors.DisabledGray, TextFormatFlags.Left);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(dgvInstruments_Paint));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Writes the favourites to user settings and saves them before setting DialogResult, which
        /// closes the modal dialog as OK.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // Save rebuilds the whole favourites list from the stars in _allInstruments, not
                // from the filtered grid, so stars hidden by the current filters are kept. Any
                // favourite that never got a row here is kept as it was. That includes one on an
                // exchange whose fetch failed, and a delisted one the user chose to keep.
                var favourites = _allInstruments.Where(x => x.IsFavourite).Select(x => new FavouriteSymbol(x)).ToList();
                // Favourites with no matching loaded instrument on exchange and SymbolSW are
                // appended unchanged.
                favourites.AddRange(UserSettings.Instance.TradeSettings.Favourites.Where(f => !_allInstruments.Exists(x => x.ExchangeName == f.ExchangeName && x.SymbolSW == f.SymbolSW)));
                UserSettings.Instance.TradeSettings.UpdateFavouritesTo(favourites);
                UserSettings.Instance.Save();

                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swFormFooter1_Accept));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Closes the dialog without saving, so star toggles made here are dropped.
        /// </summary>
        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swFormFooter1_Cancel));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Checking a button raises CheckedChanged on both the button that was checked and the one
        /// that was unchecked; returning on the unchecked one makes UpdateData run once per switch.
        /// </summary>
        private async void rbtnFilter_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var rbtn = sender as RadioButton;

                if (rbtn == null) return;
                if (!rbtn.Checked) return;

                UpdateData();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(rbtnFilter_CheckedChanged));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// Wired only to the per-exchange buttons. Disabled buttons get a grey copy of the exchange
        /// image, and enabled ones get the image fetched again, so re-enabling brings back the
        /// coloured icon.
        /// </summary>
        private async void Rbtn_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                var rbtn = sender as RadioButton;
                if (rbtn == null) return;

                if (rbtn.Tag is ExchangeName exchangeName)
                {
                    var image = ImageUtils.GetExchangeImage(exchangeName);
                    if (image is Bitmap bitmap)
                    {
                        if (!rbtn.Enabled)
                            image = ThemeIcons.ChangeColor(bitmap, ThemeColors.DisabledGray);
                        rbtn.Image = image;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Rbtn_EnabledChanged));
                }
                catch (Exception iex) { }
            }
        }

        /// <summary>
        /// The panel's border is drawn in its Paint handler, so a resize needs a full repaint to
        /// redraw it at the new size.
        /// </summary>
        private async void pnlSearch_Resize(object sender, EventArgs e)
        {
            try
            {
                pnlSearch.Invalidate();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(pnlSearch_Resize));
                }
                catch (Exception iex) { }
            }
        }


        /// <summary>
        /// Futures and perpetuals of the same style share one filter; Option, None and any other
        /// kind map to FilterInstrumentKind.None, which has no button.
        /// </summary>
        FilterInstrumentKind GetDisplayKind(InstrumentKindSW kindSW)
        {
            switch (kindSW)
            {
                case InstrumentKindSW.Inverse_Future:
                case InstrumentKindSW.Inverse_Perp:
                    return FilterInstrumentKind.Inverse;
                case InstrumentKindSW.Linear_Future:
                case InstrumentKindSW.Linear_Perp:
                    return FilterInstrumentKind.Linear;
                case InstrumentKindSW.Quanto_Future:
                case InstrumentKindSW.Quanto_Perp:
                    return FilterInstrumentKind.Quanto;
                case InstrumentKindSW.Spot:
                    return FilterInstrumentKind.Spot;
                case InstrumentKindSW.None:
                case InstrumentKindSW.Option:
                default:
                    return FilterInstrumentKind.None;
            }
        }

        #endregion

        #region Native

        /// <summary>
        /// With CharSet.Unicode this binds to the wide version of SendMessage, and lParam is passed
        /// as a pointer to a UTF-16 string.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Winapi)]
        static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, [MarshalAs(UnmanagedType.LPWStr)] String lParam);

        #endregion
    }
}
