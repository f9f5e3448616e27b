/*
 * Lets the user star or unstar tradeable instruments from every permissioned exchange in a grid
 * that can be filtered by exchange, instrument kind and search text, then saves the starred set as
 * the trade favourites. The constructor adds one image radio button per exchange and tags every
 * filter button with its exchange or kind, and the Load handler fetches the instruments and builds
 * a two-level lookup of exchange, then kind, then instruments. Filter changes and search edits go
 * through UpdateData, which reads the checked buttons, fills the grid and enables only buttons
 * that would give results. Stars change only the in-memory copies until Accept writes them to the
 * user settings.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System.Runtime.InteropServices;

namespace Sandwich.PortfolioManager.Forms.HelperForms;

public partial class frmAddWatchlistItem : Form
{
    /// <summary>
    /// Set once loading ends, even after a failure, so the "No matches" text is not drawn while the
    /// grid is still empty during loading.
    /// </summary>
    private bool _loaded = false;
    /// <summary>
    /// Keyed by exchange, then by kind; ExchangeName.All and FilterInstrumentKind.All hold the
    /// combined lists, so every pairing of filter buttons is a single lookup.
    /// </summary>
    private Dictionary<WebService.Models.ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>> _groupedInstruments = new();
    /// <summary>
    /// Flat list of every loaded instrument, used on Accept so favourites hidden by the current
    /// filter are still saved.
    /// </summary>
    private List<SWInstrument_Display> _allInstruments = new();

    /// <summary>
    /// None collects instrument kinds GetDisplayKind does not map; no button carries it, so those
    /// instruments appear only under the All kind filter.
    /// </summary>
    private enum FilterInstrumentKind
    {
        All,
        USDM,
        CoinM,
        Quanto,
        Spot,
        None,
    }

    /// <summary>
    /// Win32 SendMessage with the string parameter marshalled as a wide string; used once, on the
    /// search box, in the constructor.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

    public frmAddWatchlistItem()
    {
        // SetColors reads controls built here, so it has to come after InitializeComponent.
        InitializeComponent();
        SetColors();

        ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

        // Without this the grid would add a column for every public property of the bound list on
        // top of the three designer columns.
        dgvInstruments.AutoGenerateColumns = false;

        dgvInstruments.SetDataGridDoubleBuffered();

        // Reading Handle forces the native text box to be created, which the message needs.
        SendMessage(txtSearch.Handle, 0x1501, 1, "Search");

        // The same exchange list is read again on Load, so every exchange that gets instruments
        // also gets a button here.
        foreach (var exchangeName in CredentialsManager.Instance.GetPermissionedFullTradeExchanges())
        {
            // The exchange button shows only the exchange image, and its Tag is what UpdateData
            // and Rbtn_EnabledChanged use to recognise it.
            var rbtn = new swRadioButton
            {
                ButtonStyle = swRadioButton.RadioButtonStyle.Underline,
                Parent = pnlFilterExchange,
                Dock = DockStyle.Left,
                Width = 25,
                Tag = exchangeName,
                Image = ImageUtils.GetExchangeImage(exchangeName),
                ImageAlign = ContentAlignment.MiddleCenter,
            };
            rbtn.CheckedChanged += rbtnFilter_CheckedChanged;
            rbtn.EnabledChanged += Rbtn_EnabledChanged;

            // Left-docked controls are laid out from the back of the z-order, so bringing each new
            // button to the front places it after the ones already added, to the right of All.
            rbtn.BringToFront();
        }

        // UpdateData skips any control whose Tag is not an exchange or a kind, so these Tags are
        // what make the designer buttons take part in filtering.
        rbtnAllExchanges.Tag = WebService.Models.ExchangeName.All;
        rbtnAllKinds.Tag = FilterInstrumentKind.All;
        rbtnUSDM.Tag = FilterInstrumentKind.USDM;
        rbtnCoinM.Tag = FilterInstrumentKind.CoinM;
        rbtnQuanto.Tag = FilterInstrumentKind.Quanto;
        rbtnSpot.Tag = FilterInstrumentKind.Spot;
    }

    private async void frmAddWatchlistItem_Load(object sender, EventArgs e)
    {
        try
        {
            // Busy indicator shown over the form for the whole load; it is closed in the finally
            // block so it never stays open after an error.
            var bob = new ucBusy(this, string.Empty, true);

            bob.Show();

            try
            {
                var exchanges = CredentialsManager.Instance.GetPermissionedFullTradeExchanges();

                // Starts one task per exchange at once and keeps only tradeable instruments; the
                // list holds the tasks so each outcome can be checked on its own afterwards.
                var exchangeInstruments = exchanges.Select(async exchange => (await SubWay.Instance.GetBob(exchange)).GetSWInstruments().Where(x => x.Tradeable).ToList()).ToList();

                try
                {
                    // WhenAll throws if any exchange fails, but the other tasks have still
                    // finished, so the error is only noted here and the loop below keeps the
                    // results that did arrive.
                    await Task.WhenAll(exchangeInstruments);
                }
                catch (Exception)
                {
                    Loggers.Instance?.LoggerAsync?.Debug($"There was at least 1 error while getting the instruments on the watchlist add item window. The errors will be logged below.");
                }

                List<SWInstrument> instruments = new();

                foreach (var task in exchangeInstruments)
                {
                    // A faulted task is logged with its base exception, a cancelled one with a
                    // general message, and only successful ones add instruments.
                    if (task.Exception != null)
                        Loggers.Instance?.LoggerAsync?.Debug(task.Exception.GetBaseException().Message);
                    else if (!task.IsCompletedSuccessfully)
                        Loggers.Instance?.LoggerAsync?.Debug($"There was an unknown error with one of the exchanges on the watchlist add item window.");
                    else
                        instruments.AddRange(task.Result);
                }

                // The JSON round trip turns each engine instrument into a new
                // SWInstrument_Display, so toggling stars never touches the engine's own objects.
                _allInstruments = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(instruments));

                var favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();

                // An instrument counts as a favourite only when both exchange and SymbolSW match a
                // saved entry.
                _allInstruments.ForEach(x => x.IsFavourite = favourites.Exists(f => (f.ExchangeName == x.ExchangeName) && (f.SymbolSW == x.SymbolSW)));

                _groupedInstruments = GroupInstruments(_allInstruments);

                UpdateData();
            }
            finally
            {
                _loaded = true;
                bob.Close();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmAddWatchlistItem_Load));
        }
    }

    /// <summary>
    /// Builds the exchange and kind lookup in one pass; each instrument goes into four lists.
    /// Example: A is Linear on exchange X and B is Spot on X; the result has All→All=[A,B],
    /// All→USDM=[A], All→Spot=[B], X→All=[A,B], X→USDM=[A] and X→Spot=[B].
    /// </summary>
    private Dictionary<WebService.Models.ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>> GroupInstruments(List<SWInstrument_Display> allInstruments)
    {
        var groups = new Dictionary<WebService.Models.ExchangeName, Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>>();

        // The All exchange entry is made up front with an empty All list, so a form with no
        // instruments still returns empty results instead of missing keys.
        var allExchangesDict = new Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>();
        allExchangesDict.Add(FilterInstrumentKind.All, new());
        groups.Add(WebService.Models.ExchangeName.All, allExchangesDict);

        foreach (var instrument in allInstruments)
        {
            var kind = GetDisplayKind(instrument.InstrumentKindSW);

            if (groups.TryGetValue(WebService.Models.ExchangeName.All, out var allExchanges))
            {
                if (allExchanges.TryGetValue(FilterInstrumentKind.All, out var allKinds))
                    allKinds.Add(instrument);

                if (!allExchanges.TryGetValue(kind, out var KindOnAnyExchange))
                    allExchanges.Add(kind, new List<SWInstrument_Display> { instrument });
                else
                    KindOnAnyExchange.Add(instrument);
            }

            // For an exchange seen for the first time, its All list and its kind list both start
            // with this instrument; GetDisplayKind never returns All, so the two Add calls never
            // use the same key.
            if (!groups.TryGetValue(instrument.ExchangeName, out var exchange))
            {
                var kinds = new Dictionary<FilterInstrumentKind, List<SWInstrument_Display>>();
                kinds.Add(FilterInstrumentKind.All, new List<SWInstrument_Display> { instrument});
                kinds.Add(kind, new List<SWInstrument_Display> { instrument });
                groups.Add(instrument.ExchangeName, kinds);
            }
            else
            {
                if (exchange.TryGetValue(FilterInstrumentKind.All, out var allKinds))
                    allKinds.Add(instrument);

                if (!exchange.TryGetValue(kind, out var instruments))
                    exchange.Add(kind, new List<SWInstrument_Display> { instrument });
                else
                    instruments.Add(instrument);
            }
        }

        return groups;
    }

    /// <summary>
    /// Runs from the constructor and on every theme change; it also replaces some designer settings
    /// (bold filter text, row height 24 instead of 30, visible column headers).
    /// </summary>
    private void SetColors()
    {
        BackColor = ThemeColors.FRM_BackColor_DMA;

        pnlFilterKind.BackColor = ThemeColors.FRM_BackColor;
        pnlFilterExchange.BackColor = ThemeColors.FRM_BackColor;
        pnlSearchSpacer.BackColor = ThemeColors.FRM_BackColor;
        pnlSearch.BackColor = ThemeColors.OB_RowColor2;
        txtSearch.BackColor = ThemeColors.OB_RowColor2;
        txtSearch.ForeColor = ThemeColors.TXT_ForeColor;

        foreach (var ctrl in pnlFilterKind.Controls)
        {
            if (ctrl is swRadioButton rbtn)
            {
                rbtn.OverrideTheme = true;
                rbtn.FontBold = true;
            }
        }
        rbtnAllExchanges.OverrideTheme = true;
        rbtnAllExchanges.FontBold = true;

        // The icons are recoloured from whatever image the control holds now, so the result
        // follows the current theme's plain text colour.
        if (lblSearch.Image is Bitmap currSearchBitmap)
            lblSearch.Image = ThemeIcons.ChangeColor(currSearchBitmap, ThemeColors.LBL_PlainText);

        if (btnCancelSearch.Image is Bitmap bobBitmap2)
            btnCancelSearch.Image = ThemeIcons.ChangeColor(bobBitmap2, ThemeColors.LBL_PlainText);

        // Applies the shared grid theme; the row height and header visibility below are set after
        // it so they win over anything the scheme sets.
        ThemeDGV.ApplyColorSchemeToDGV(dgvInstruments, alternatingRows: false);
        dgvInstruments.RowTemplate.Height = 24;
        dgvInstruments.ColumnHeadersVisible = true;
    }

    private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
    {
        try
        {
            SetColors();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
        }
    }

    private void txtSearch_TextChanged(object sender, EventArgs e)
    {
        try
        {
            // The clear button is only visible while there is search text to clear.
            if (string.IsNullOrEmpty(txtSearch.Text))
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
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(txtSearch_TextChanged));
        }
    }

    private void pnlSearch_Paint(object sender, PaintEventArgs e)
    {
        try
        {
            if (sender is not Panel panel)
                return;

            // The search panel draws its own border because the text box inside has none.
            panel.PaintGradientBorder(e, ThemeColors.FTR_SeparatorLineColor);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(pnlSearch_Paint));
        }
    }

    private void btnCancelSearch_Click(object sender, EventArgs e)
    {
        try
        {
            // Clearing the text fires txtSearch_TextChanged, which hides this button and refreshes
            // the grid.
            txtSearch.Clear();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnCancelSearch_Click));
        }
    }

    /// <summary>
    /// Finds the checked exchange and kind from the button Tags, falling back to All when none is
    /// checked, then binds the matching instruments. Each exchange button is enabled only if that
    /// exchange has matches for the current kind and search, and each kind button only if that kind
    /// has matches on the current exchange.
    /// </summary>
    private void UpdateData()
    {
        var exchangeButtons = new List<RadioButton>();
        var selectedExchangeName = WebService.Models.ExchangeName.All;

        foreach (var btn in pnlFilterExchange.Controls)
        {
            var rbtn = btn as RadioButton;
            if (rbtn is null)
                continue;
            if (rbtn.Tag is not WebService.Models.ExchangeName buttonExchange)
                continue;

            exchangeButtons.Add(rbtn);

            if (rbtn.Checked)
                selectedExchangeName = buttonExchange;
        }

        var kindButtons = new List<RadioButton>();
        var selectedFilterInstrumentKind = FilterInstrumentKind.All;

        foreach (var btn in pnlFilterKind.Controls)
        {
            var rbtn = btn as RadioButton;
            if (rbtn is null)
                continue;
            if (rbtn.Tag is not FilterInstrumentKind filter)
                continue;

            kindButtons.Add(rbtn);

            if (rbtn.Checked)
                selectedFilterInstrumentKind = filter;
        }

        var selectedExchangeInstruments = GetFilteredInstruments(selectedExchangeName, selectedFilterInstrumentKind);
        var filteredInstruments = GetSearchInstruments(selectedExchangeInstruments);

        foreach (var btn in exchangeButtons)
        {
            if (btn.Tag is not WebService.Models.ExchangeName buttonExchange)
                continue;

            var buttonInstruments = GetFilteredInstruments(buttonExchange, selectedFilterInstrumentKind);

            btn.Enabled = GetSearchInstruments(buttonInstruments).Count != 0;
        }

        foreach (var btn in kindButtons)
        {
            if (btn.Tag is not FilterInstrumentKind buttonKind)
                continue;

            var buttonInstruments = GetFilteredInstruments(selectedExchangeName, buttonKind);

            btn.Enabled = GetSearchInstruments(buttonInstruments).Count != 0;
        }

        // Favourites sort first, then by exchange symbol; a new list is bound each time, so stars
        // toggled in the grid do not re-sort until the next refresh.
        dgvInstruments.DataSource = filteredInstruments.OrderByDescending(x => x.IsFavourite).ThenBy(x => x.SymbolExchange).ToList();
    }

    /// <summary>
    /// Returns a copy of the grouped list, or an empty list for an exchange or kind with no
    /// entries, so callers can filter the result without changing the lookup.
    /// </summary>
    private List<SWInstrument_Display> GetFilteredInstruments(WebService.Models.ExchangeName exchangeName, FilterInstrumentKind instrumentKind)
    {
        if (!_groupedInstruments.TryGetValue(exchangeName, out var kinds))
            return new List<SWInstrument_Display>();

        if (!kinds.TryGetValue(instrumentKind, out var filteredInstruments))
            return new List<SWInstrument_Display>();

        return filteredInstruments.ToList();
    }

    /// <summary>
    /// Matching ignores case and checks both SymbolExchange and SymbolSW. A leading "*" matches the
    /// end, a trailing "*" matches the start, and otherwise any substring matches; every "*" is
    /// removed before comparing. Example: typing "*usdt" shows as "*USDT" because the box is upper
    /// case, then becomes "usdt" and keeps symbols ending in it. Empty text keeps every instrument.
    /// </summary>
    private List<SWInstrument_Display> GetSearchInstruments(List<SWInstrument_Display> instruments)
    {
        var filter = txtSearch.Text.ToLower();

        if (filter.StartsWith("*"))
            instruments = instruments.Where(x => x.SymbolExchange.ToLower().EndsWith(filter.Replace("*", "")) || x.SymbolSW.ToLower().EndsWith(filter.Replace("*", ""))).ToList();
        else if (filter.EndsWith("*"))
            instruments = instruments.Where(x => x.SymbolExchange.ToLower().StartsWith(filter.Replace("*", "")) || x.SymbolSW.ToLower().StartsWith(filter.Replace("*", ""))).ToList();
        else
            instruments = instruments.Where(x => x.SymbolExchange.ToLower().Contains(filter) || x.SymbolSW.ToLower().Contains(filter)).ToList();

        return instruments;
    }

    /// <summary>
    /// Bound values are swapped for images here: the Favourite column gets a full or empty star,
    /// and the ExchangeName column gets the exchange logo.
    /// </summary>
    private void dgvInstruments_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
    {
        try
        {
            // A row index of -1 is the header row, which has no bound instrument.
            if (e.RowIndex == -1)
                return;

            var dgv = (DataGridView)sender!;
            var instrument = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
            var colValue = dgv.Columns[e.ColumnIndex];
            var colHeader = colValue.HeaderText;
            var colProperty = colValue.DataPropertyName;

            if (colProperty == nameof(SWInstrument_Display.Favourite))
                e.Value = instrument.IsFavourite ? Properties.Resources.Star_Full : Properties.Resources.Star_Empty_White;

            if (colProperty == nameof(SWInstrument_Display.ExchangeName))
                e.Value = ImageUtils.GetExchangeImage(instrument.ExchangeName);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvInstruments_CellFormatting));
        }
    }

    /// <summary>
    /// Draws the Symbol cell itself, with the exchange symbol in semibold followed by the
    /// instrument kind in smaller sub-text colour; setting Handled stops the default text from
    /// being drawn over it.
    /// </summary>
    private void dgvInstruments_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
    {
        try
        {
            if (e.RowIndex == -1)
                return;

            var dgv = (DataGridView)sender!;
            var instrument = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
            var colValue = dgv.Columns[e.ColumnIndex];
            var colHeader = colValue.HeaderText;
            var colProperty = colValue.DataPropertyName;

            // The column is chosen by its header text, so renaming the "Symbol" header would bring
            // back default painting.
            if (colHeader != "Symbol")
                return;

            var selected = dgv.SelectedRows.Contains(dgv.Rows[e.RowIndex]);
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
            var color = ThemeColors.DGV_ForeColor;
            var color2 = ThemeColors.LBL_SubText;
            var fontStyle = FontStyle.Regular;

            var sub = instrument.DisplayInstrumentKind;
            var rowColor = selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor;

            e.Graphics.FillRectangle(new SolidBrush(rowColor), e.CellBounds);

            var headerfont = new Font($"Segoe UI Semibold", 9F, fontStyle);
            var subFont = new Font(e.CellStyle.Font.FontFamily, 8F, fontStyle);
            // This is an x position, not a width: cell left plus the symbol's measured width.
            // Example: a cell starting at 25 with a symbol 60 pixels wide gives 85, and the kind
            // text starts at x 85.
            var headerWidth = e.CellBounds.Left + TextRenderer.MeasureText(instrument.SymbolExchange ?? "", headerfont).Width;
            var headerRect = new Rectangle(e.CellBounds.Left, e.CellBounds.Top, headerWidth, e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics, instrument.SymbolExchange ?? "", headerfont, headerRect, color, flags);

            var subTextWidth = TextRenderer.MeasureText(sub, subFont).Width;
            headerRect = new Rectangle(headerWidth, e.CellBounds.Top, headerWidth + subTextWidth, e.CellBounds.Height);
            TextRenderer.DrawText(e.Graphics, sub, subFont, headerRect, color2, flags);

            e.Handled = true;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvInstruments_CellPainting));
        }
    }

    /// <summary>
    /// A click on the star column flips the favourite flag on the bound object only; nothing is
    /// saved until Accept.
    /// </summary>
    private void dgvInstruments_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            if (e.RowIndex < 0)
                return;

            var dgv = (DataGridView)sender!;
            var instrument = (SWInstrument_Display)dgv.Rows[e.RowIndex].DataBoundItem;
            var colValue = dgv.Columns[e.ColumnIndex];
            var colHeader = colValue.HeaderText;
            var colProperty = colValue.DataPropertyName;

            if (colProperty == nameof(SWInstrument_Display.Favourite))
            {
                instrument.IsFavourite = !instrument.IsFavourite;

                // Repainting the row runs CellFormatting again, which picks the new star image.
                dgv.InvalidateRow(e.RowIndex);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvInstruments_CellMouseDown));
        }
    }

    /// <summary>
    /// Writes "No matches" over an empty grid, but only after loading has finished.
    /// </summary>
    private void dgvInstruments_Paint(object? sender, PaintEventArgs e)
    {
        try
        {
            if (!_loaded)
                return;

            var dgv = sender as DataGridView;
            if (dgv is null)
                return;

            if (dgv.Rows.Count > 0)
                return;

            TextRenderer.DrawText(e.Graphics, $"No matches", new Font("Segoe UI", 9F, FontStyle.Bold | FontStyle.Italic), new Point(30, 30), ThemeColors.DisabledGray, TextFormatFlags.Default);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(dgvInstruments_Paint));
        }
    }

    /// <summary>
    /// Collects starred instruments from every exchange and kind, not only those the filter shows.
    /// Instruments from exchanges that failed to load are not in this list, so their favourites
    /// are kept as they were.
    /// </summary>
    private void swFormFooter1_Accept(object sender, EventArgs e)
    {
        try
        {
            var favourites = _allInstruments
                .Where(x => x.IsFavourite)
                .Select(x => new FavouriteSymbol(x))
                .ToList();
            // Keeps saved favourites with no loaded instrument; without this, favourites from an
            // exchange that failed to load would be lost on save.
            favourites.AddRange(UserSettings.Instance.TradeSettings.Favourites.Where(f => !_allInstruments.Exists(x => (x.ExchangeName == f.ExchangeName) && (x.SymbolSW == f.SymbolSW))));

            // Replaces the whole favourites list, then saves the settings before the dialog result
            // is set, so an exception in either leaves the dialog open and logs the error.
            UserSettings.Instance.TradeSettings.UpdateFavouritesTo(favourites);

            UserSettings.Instance.Save();

            // When the form is shown modally, setting DialogResult closes it and returns this
            // value to the caller.
            DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swFormFooter1_Accept));
        }
    }

    private void swFormFooter1_Cancel(object sender, EventArgs e)
    {
        try
        {
            DialogResult = DialogResult.Cancel;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swFormFooter1_Cancel));
        }
    }

    /// <summary>
    /// Shared by every filter button, including those made in the constructor.
    /// </summary>
    private void rbtnFilter_CheckedChanged(object sender, EventArgs e)
    {
        try
        {
            if (sender is not RadioButton rbtn)
                return;
            // CheckedChanged fires for both the button that loses the check and the one that gains
            // it, so refreshing only on the checked one runs UpdateData once per switch.
            if (!rbtn.Checked)
                return;

            UpdateData();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(rbtnFilter_CheckedChanged));
        }
    }

    /// <summary>
    /// Greys out an exchange button's image when UpdateData disables it.
    /// </summary>
    private void Rbtn_EnabledChanged(object? sender, EventArgs e)
    {
        try
        {
            if (sender is not RadioButton rbtn)
                return;

            if (rbtn.Tag is WebService.Models.ExchangeName exchangeName)
            {
                // A fresh logo is fetched each time, so enabling the button again brings back the
                // original colours, not a recoloured copy.
                var exchangeImage = ImageUtils.GetExchangeImage(exchangeName);

                if (exchangeImage is not Bitmap bobBitmap)
                    return;

                if (!rbtn.Enabled)
                    exchangeImage = ThemeIcons.ChangeColor(bobBitmap, ThemeColors.DisabledGray);

                rbtn.Image = exchangeImage;
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Rbtn_EnabledChanged));
        }
    }
    /// <summary>
    /// The border drawn in pnlSearch_Paint depends on the panel size, so the whole panel is
    /// repainted after a resize.
    /// </summary>
    private void pnlSearch_Resize(object sender, EventArgs e)
    {
        try
        {
            pnlSearch.Invalidate();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(pnlSearch_Resize));
        }
    }

    /// <summary>
    /// Maps the instrument kind to the filter kind: both Inverse kinds become CoinM, Linear and
    /// LinearEarnings become USDM, and Quanto and Spot map to themselves. Anything else becomes
    /// None, which no filter button selects.
    /// </summary>
    private FilterInstrumentKind GetDisplayKind(InstrumentKindSW kindSW)
    {
        switch (kindSW)
        {
            case InstrumentKindSW.Inverse: return FilterInstrumentKind.CoinM;
            case InstrumentKindSW.Inverse2: return FilterInstrumentKind.CoinM;
            case InstrumentKindSW.Linear: return FilterInstrumentKind.USDM;
            case InstrumentKindSW.LinearEarnings: return FilterInstrumentKind.USDM;
            case InstrumentKindSW.Quanto: return FilterInstrumentKind.Quanto;
            case InstrumentKindSW.Spot: return FilterInstrumentKind.Spot;
        }

        return FilterInstrumentKind.None;
    }
}
