/*
 * Loads instrument lists for each exchange and site, merges them, and lets the user browse them by
 * kind tab and search text, star favourites and sort the rows. Each load fetches the instruments,
 * converts them to a type that carries a favourite flag, and stores them in one entry of _bobs.
 * That entry list feeds the instrument grid, the tab counts and the loaded-exchanges grid.
 * GetFilteredInstruments turns _bobs into display rows, DisplayLabelData narrows those rows to the
 * selected tab, and UpdateLabelData recounts every tab, so most handlers call both after changing
 * state. Favourite toggles are written to user settings and saved at once.
 */
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using WeifenLuo.WinFormsUI.Docking;
#pragma warning disable 0169

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWTradeSMO : DockContent
    {
        /// <summary>
        /// Tab descriptors pairing each kind label with its caption and the kind it filters on;
        /// LabelsInit fills this list, and the filtering and counting methods read it.
        /// </summary>
        List<InstrumentLabelHelper> _labels = new List<InstrumentLabelHelper>();

        /// <summary>
        /// UpdateLabels dereferences this field, so LabelsInit sets it to the favourites label
        /// before the first repaint; clicking a tab replaces it.
        /// </summary>
        private Label _selectedLabel;
        /// <summary>
        /// Label under the mouse, or null; it gets a light highlight unless it is also the selected
        /// tab.
        /// </summary>
        private Label _hoverLabel;

        List<SWExchangeBase> _accounts = new List<SWExchangeBase>();
        /// <summary>
        /// One entry per loaded exchange and site, and the source for every instrument view. It is
        /// kept in step with the BindingList behind dgvBob: LoadInstruments adds to both and the
        /// remove button removes from both.
        /// </summary>
        List<BOB_Data> _bobs = new List<BOB_Data>();

        public frmSWTradeSMO()
        {
            InitializeComponent();

            Utils.SetDataGridDoubleBuffered(dgvSymbolDetails);
            Utils.SetDataGridDoubleBuffered(dgvInstruments);

            // Selects the favourites tab and writes the tab counts, which are all zero here
            // because _bobs is still empty.
            LabelsInit();

            dgvBob.AutoGenerateColumns = false;
            // LoadInstruments and the remove handler cast DataSource to BindingList<BOB_Data>, so
            // it must stay that type.
            dgvBob.DataSource = new BindingList<BOB_Data>();
        }

        /// <summary>
        /// Replaces or creates the _bobs entry for this exchange and site, then rebuilds the raw
        /// symbol grid and both tab views. Errors are logged and not rethrown, so the callers'
        /// catch blocks only see failures from the logger itself.
        /// </summary>
        private async Task LoadInstruments(ExchangeName exchangeName, ExchangeSite site)
        {
            try
            {
                var bob = await WinFormsServiceProvider.SubWay.GetBob(exchangeName, site, true);
                var instr = bob.GetSWInstruments()
                    .ToList();

                // The JSON round trip builds new SWInstrumentDTOExt objects from the serialized
                // properties, which gives each instrument the IsFavourite flag that the derived
                // record adds.
                var strInstr = Newtonsoft.Json.JsonConvert.SerializeObject(instr);
                var extInstr = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SWInstrumentDTOExt>>(strInstr);

                var favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();

                extInstr.ForEach(x =>
                {
                    // A favourite matches on exchange name plus exchange symbol, so the same
                    // symbol on two exchanges is tracked separately.
                    x.IsFavourite = (favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolExchange == x.SymbolExchange));
                });

                // SingleOrDefault would throw on two matching entries; an entry is only added when
                // none exists, so each pair appears at most once.
                var boblog = _bobs.SingleOrDefault(x => x.ExchangeName == exchangeName && x.Site == site);
                if (boblog == null)
                {
                    boblog = new BOB_Data { ExchangeName = exchangeName, Site = site };
                    _bobs.Add(boblog);
                    ((BindingList<BOB_Data>)dgvBob.DataSource).Add(boblog);
                }
                // The setter raises notices for Instructions and InstrumentCount, so the dgvBob
                // row refreshes its count.
                boblog.Instruments = extInstr;

                // This grid shows every loaded instrument, including ones that are not tradeable,
                // unlike the tab views.
                var inst = new List<SWInstrumentDTO>();
                _bobs.ForEach(x => { inst.AddRange(x.Instruments); });

                var bl = new BindingList<SWInstrumentDTO>(inst);

                // Clearing the columns and turning on auto generation makes the grid build its
                // columns from the bound items instead of using the designer set.
                dgvSymbolDetails.Columns.Clear();

                dgvSymbolDetails.AutoGenerateColumns = true;
                dgvSymbolDetails.DataSource = bl;

                // Both calls run GetFilteredInstruments, so the counts and the rows follow the
                // current view mode and search text.
                UpdateLabelData();
                DisplayLabelData();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "LoadInstruments");
            }
        }

        private record SWInstrumentDTOExt : SWInstrumentDTO
        {
            public bool IsFavourite { get; set; }
        }



        /// <summary>
        /// Replaces _accounts with a list deserialized from a fixed JSON file; if the file is
        /// missing, File.ReadAllText throws.
        /// </summary>
        private void LoadTestData()
        {
            var s = File.ReadAllText(@"C:\Users\Misato\AppData\Local\Sandwich\Settings\AccountsForTesting.Json");
            _accounts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<SWExchangeBase>>(s);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            LoadTestData();
        }

        /// <summary>
        /// Loads live instruments for the exchange named on this item. A failure while logging is
        /// swallowed so that it cannot escape this async void handler.
        /// </summary>
        private async void binanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                await LoadInstruments(ExchangeName.Binance, ExchangeSite.Live);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "binanceToolStripMenuItem_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Same pattern as the other menu handler, for the exchange named on this item.
        /// </summary>
        private async void fTXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                await LoadInstruments(ExchangeName.FTX, ExchangeSite.Live);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "fTXToolStripMenuItem_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        #region Instruments
        /// <summary>
        /// One row of dgvInstruments: a single instrument in exchange view, or all instruments that
        /// share a kind and standard symbol in standardised view. Symbol and KindSW read the first
        /// instrument, so a row needs at least one; GetFilteredInstruments adds one to every row it
        /// builds.
        /// </summary>
        class DisplayInstrument
        {
            public bool IsStandardView { get; set; }
            public string Symbol
            {
                get
                {
                    if (!IsStandardView)
                        return this.Instruments[0].SymbolExchange;
                    else
                        return this.Instruments[0].SymbolSW;
                }
            }
            public string Exchange
            {
                get
                {
                    // Joins the distinct exchange names, so instruments from exchanges A, A and B
                    // show as "A, B".
                    return String.Join(", ", this.Instruments.Select(x => x.ExchangeName).Distinct().ToList());
                }
            }
            public InstrumentKindSW KindSW
            {
                get
                {
                    return this.Instruments[0].GetInstrumentKindSW();
                }
            }
            public List<SWInstrumentDTOExt> Instruments { get; set; } = new List<SWInstrumentDTOExt>();
        }

        /// <summary>
        /// Builds display rows from tradeable instruments across all loaded entries, grouped by the
        /// checked view button and filtered by the search box; the caller then applies the
        /// favourites or kind filter.
        /// </summary>
        List<DisplayInstrument> GetFilteredInstruments()
        {
            var instruments = new List<SWInstrumentDTOExt>();
            _bobs.ForEach(x =>
            {
                instruments.AddRange(x.Instruments);
            });

            // Non-tradeable instruments are dropped here, which matches what
            // BOB_Data.InstrumentCount counts.
            instruments = instruments.Where(x => x.SWInstrumentTradeable).ToList();

            var favourites = UserSettings.Instance.TradeSettings.Favourites;

            List<DisplayInstrument> data = new List<DisplayInstrument>();

            if (rbtnInstrViewExchange.Checked)
                foreach (var instrument in instruments)
                {
                    var s = new DisplayInstrument();
                    s.Instruments.Add(instrument);
                    s.IsStandardView = false;
                    data.Add(s);
                }
            else if (rbtnInstrViewStandard.Checked)
            {
                // Keyed by kind and standard symbol. A linear perp with standard symbol X on two
                // exchanges becomes one row holding two instruments under key "Linear_Perp|X",
                // while a spot X gets a separate row.
                var s = new Dictionary<string, DisplayInstrument>();

                foreach (var instrument in instruments)
                {
                    var key = $"{instrument.GetInstrumentKindSW()}|{instrument.SymbolSW}";

                    if (!s.ContainsKey(key))
                    {
                        var disp = new DisplayInstrument();
                        disp.IsStandardView = true;
                        s.Add(key, disp);
                    }

                    s[key].Instruments.Add(instrument);
                }

                data = s.Values.ToList();
            }


            // The search is case-insensitive. A leading star keeps symbols ending with the text, a
            // trailing star keeps those starting with it, and anything else is a substring match;
            // every star is stripped, so "*x*" acts as a suffix match on "x". An empty box keeps
            // all rows, because Contains("") is true.
            var filter = txtInstrumentSearch.Text.ToLower();

            if (filter.StartsWith("*"))
                data = data.Where(x => x.Symbol.ToLower().EndsWith(filter.Replace("*", ""))).ToList();
            else if (filter.EndsWith("*"))
                data = data.Where(x => x.Symbol.ToLower().StartsWith(filter.Replace("*", ""))).ToList();
            else
                data = data.Where(x => x.Symbol.ToLower().Contains(filter)).ToList();

            return data;
        }

        /// <summary>
        /// The grid is unbound first, so it stays empty when no tab is selected or the selected
        /// label has no helper.
        /// </summary>
        void DisplayLabelData()
        {
            dgvInstruments.DataSource = null;

            if (_selectedLabel == null)
                return;

            var lbl = _labels.SingleOrDefault(x => x.Label == _selectedLabel);
            if (lbl == null)
                return;

            var data = GetFilteredInstruments();

            // Only the favourites tab mixes kinds; on a kind tab every row has the same kind, so
            // the Kind column is hidden there.
            colInstrumentsKind.Visible = lbl.IsFavourites;
            // A row counts as a favourite if any of its instruments is starred, so a standardised
            // group with one favourite among several is shown.
            if (lbl.IsFavourites)
                data = data.Where(x => x.Instruments.Count(i => i.IsFavourite) > 0).OrderBy(x => x.Symbol).ToList();
            else
                data = data.Where(x => x.KindSW == lbl.Kind).OrderBy(x => x.Symbol).ToList();

            dgvInstruments.SuspendLayout();
            // Keeps the designer's star, Symbol, Kind and Exchange columns, which bind by
            // DataPropertyName.
            dgvInstruments.AutoGenerateColumns = false;
            dgvInstruments.DataSource = new BindingList<DisplayInstrument>(data);
            dgvInstruments.ResumeLayout();
        }

        void UpdateLabelData()
        {
            var data = GetFilteredInstruments();

            foreach (var labelHelper in _labels)
            {
                var cnt = 0;
                // The favourites count sums starred instruments while the kind counts count rows.
                // Two standardised rows holding two and one favourites show "Favourites (3)" but
                // list only two rows.
                if (labelHelper.IsFavourites)
                    cnt = data.Sum(x => x.Instruments.Count(c => c.IsFavourite));
                else 
                    cnt = data.Where(x => x.KindSW == labelHelper.Kind).Count();

                // The caption comes from the helper's Text, so the designer text is overwritten;
                // "Coin-Swaps" shows as "Coin-Perps (n)".
                labelHelper.Label.Text = $"{labelHelper.Text} ({cnt})";
            }

            if (rbtnInstrViewExchange.Checked)
            {
                colInstrumentsExchange.HeaderText = "Exchange";
                colInstrumentsSymbol.HeaderText = "Symbol (Exch)";
            }
            else
            {
                colInstrumentsExchange.HeaderText = "Exchange(s)";
                colInstrumentsSymbol.HeaderText = "Symbol (Std)";
            }
        }

        /// <summary>
        /// Ties one tab label to its caption and kind; Kind is not used when IsFavourites is true.
        /// </summary>
        class InstrumentLabelHelper
        {
            public Label Label { get; set; }
            public string Text { get; set; }
            public InstrumentKindSW Kind { get; set; }
            public bool IsFavourites { get; set; } = false;
        }

        /// <summary>
        /// Registers the seven tabs in top-to-bottom order, attaches click and hover handlers to
        /// each, and selects favourites.
        /// </summary>
        void LabelsInit()
        {
            _labels.Clear();
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblFavourites, Text = "Favourites", IsFavourites = true});
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblCoinSwap, Text = "Coin-Perps", Kind = InstrumentKindSW.Inverse_Perp });
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblCoinFutures, Text = "Coin-Futures", Kind = InstrumentKindSW.Inverse_Future });
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblUSDTSwaps, Text = "USDⓈ-Perps", Kind = InstrumentKindSW.Linear_Perp });
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblUSDTFutures, Text = "USDⓈ-Futures", Kind = InstrumentKindSW.Linear_Future });
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblSpot, Text = "Spot", Kind = InstrumentKindSW.Spot });
            _labels.Add(new InstrumentLabelHelper() { Label = this.lblNone, Text = "None", Kind = InstrumentKindSW.None });

            _labels.ForEach(label =>
            {
                label.Label.Click += lblTab_Click;
                label.Label.MouseEnter += lblTab_MouseEnter;
                label.Label.MouseLeave += lblTab_MouseLeave;
            });

            this._selectedLabel = this.lblFavourites;

            // UpdateLabels needs a non-null _selectedLabel, so the selection is set before this
            // call.
            UpdateLabels();
            UpdateLabelData();
        }

        /// <summary>
        /// Resets every tab to grey, paints the selected tab dark blue with white text, and gives a
        /// hovered tab that is not selected a light grey background.
        /// </summary>
        void UpdateLabels()
        {
            _labels.ForEach(label =>
            {
                label.Label.BackColor = Color.Empty;
                label.Label.ForeColor = Color.FromArgb(100, 100, 100);
            });

            this._selectedLabel.BackColor = Color.FromArgb(49, 91, 125);
            this._selectedLabel.ForeColor = Color.White;

            if (this._hoverLabel != null)
                if (this._hoverLabel != this._selectedLabel)
                    this._hoverLabel.BackColor = Color.Gainsboro;
        }

        #region EventHandlers
        private void lblTab_Click(object sender, EventArgs e)
        {
            // Only LabelsInit attaches this handler, so the sender is one of the tab labels.
            this._selectedLabel = (Label)sender;
            UpdateLabels();
            DisplayLabelData();
        }

        private void lblTab_MouseEnter(object sender, EventArgs e)
        {
            this._hoverLabel = (Label)sender;
            UpdateLabels();
        }

        private void lblTab_MouseLeave(object sender, EventArgs e)
        {
            this._hoverLabel = null;
            UpdateLabels();
        }
        #endregion

        /// <summary>
        /// Both radio buttons use this handler, so one toggle raises it twice, once for each
        /// button; each pass reads the current Checked states.
        /// </summary>
        private void rbtnInstrView_CheckedChanged(object sender, EventArgs e)
        {
            DisplayLabelData();
            UpdateLabelData();
        }

        private void txtInstrumentSearch_TextChanged(object sender, EventArgs e)
        {
            DisplayLabelData();
            UpdateLabelData();
        }

        /// <summary>
        /// Removes each selected loaded-exchange row from both _bobs and the grid's list, then
        /// refreshes the tab views so their instruments disappear.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            var lst = dgvBob.DataSource as BindingList<BOB_Data>;

            foreach (DataGridViewRow row in dgvBob.SelectedRows)
            {
                _bobs.Remove((BOB_Data)row.DataBoundItem);
                lst.Remove((BOB_Data)row.DataBoundItem);
            }

            DisplayLabelData();
            UpdateLabelData();
        }

        /// <summary>
        /// Instrument set for one exchange and site; it raises PropertyChanged so the BindingList
        /// behind dgvBob redraws the row.
        /// </summary>
        class BOB_Data : INotifyPropertyChanged
        {
            public ExchangeName ExchangeName { get; set; }
            public ExchangeSite Site { get; set; }
            List<SWInstrumentDTOExt> _instruments;
            public List<SWInstrumentDTOExt> Instruments
            {
                get { return _instruments; }
                set
                {
                    _instruments = value;
                    OnPropertyChanged();
                    OnPropertyChanged("InstrumentCount");
                }
            }

            /// <summary>
            /// A null list gives 0. This covers the moment in LoadInstruments when a new entry is
            /// already bound to the grid but has no instruments yet.
            /// </summary>
            public int InstrumentCount
            {
                get
                {
                    var x = this.Instruments;
                    if (x == null)
                        return 0;
                    else
                        return x.Count(y => y.SWInstrumentTradeable);
                }
            }

            public event PropertyChangedEventHandler? PropertyChanged;

            /// <summary>
            /// CallerMemberName supplies "Instruments" when the setter calls this with no argument.
            /// </summary>
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new(propertyName));
            }


        }
        #endregion

        #region DataGridViews
        /// <summary>
        /// Sorts a grid bound to BindingList&lt;T&gt; by the clicked column's DataPropertyName. The
        /// first click sorts ascending and repeat clicks alternate. Values compare as strings, so
        /// "10" sorts before "9".
        /// </summary>
        private void SortDGV<T>(object sender, DataGridViewCellMouseEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (dgv.DataSource == null)
                return;

            var sortOrder = dgv.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;

            foreach (DataGridViewColumn col in dgv.Columns)
                col.HeaderCell.SortGlyphDirection = SortOrder.None;

            // Both None and Descending lead to Ascending.
            var nextSortOrder = sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;

            var dataPropertyName = dgv.Columns[e.ColumnIndex].DataPropertyName;
            var property = typeof(T).GetProperty(dataPropertyName);
            var lst = ((BindingList<T>)dgv.DataSource).ToList();
            List<T> sorted;

            if (nextSortOrder == SortOrder.Ascending)
                sorted = lst.OrderBy(x => property.GetValue(x).ToString()).ToList();
            else
                sorted = lst.OrderByDescending(x => property.GetValue(x).ToString()).ToList();

            var obl = new BindingList<T>(sorted);

            dgv.DataSource = obl;

            dgv.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = nextSortOrder;
        }

        /// <summary>
        /// Clicking any row shows its instruments in the selected-symbol grid; clicking the star
        /// column, whose header is empty, also toggles favourites for the whole row.
        /// </summary>
        private void dgvInstruments_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            var dgv = (DataGridView)sender;

            var dataBoundItem = (DisplayInstrument)dgv.Rows[e.RowIndex].DataBoundItem;
            var column = dgv.Columns[e.ColumnIndex].HeaderText;

            dgvSelectedSymbolDetails.Columns.Clear();

            dgvSelectedSymbolDetails.AutoGenerateColumns = true;
            dgvSelectedSymbolDetails.DataSource = null;
            dgvSelectedSymbolDetails.DataSource = dataBoundItem.Instruments;

            if (column == "")
            {
                // isFav stays true only if every instrument is starred. A fully starred row is
                // cleared, and an empty or half-starred row becomes fully starred: one of two
                // starred gives isFav false, so both are set and added to settings.
                bool isFav = true;
                dataBoundItem.Instruments.ForEach(x => isFav = isFav && x.IsFavourite);

                dataBoundItem.Instruments.ForEach(x => x.IsFavourite = !isFav);
                dgv.InvalidateRow(e.RowIndex);

                foreach (var instrument in dataBoundItem.Instruments)
                {
                    instrument.IsFavourite = !isFav;
                    if (isFav)
                        UserSettings.Instance.TradeSettings.RemoveFavourite(instrument.SymbolSW, instrument.ExchangeName);
                    else
                        UserSettings.Instance.TradeSettings.AddFavourite(instrument);
                }
                // The save runs on every toggle, so the favourites are read back the next time
                // LoadInstruments runs.
                UserSettings.Instance.Save();

                var favLabelHelper = _labels.SingleOrDefault(x => x.IsFavourites == true);
                // Every toggle changes the counts, but the grid only needs rebuilding on the
                // favourites tab, where an unstarred row must drop out.
                UpdateLabelData();

                if (favLabelHelper != null)
                    if (favLabelHelper.Label == _selectedLabel)
                        DisplayLabelData();
            }
        }
        #endregion

        /// <summary>
        /// The star cell is empty when no instrument in the row is a favourite, full when all are,
        /// and half otherwise; one of three starred shows half.
        /// </summary>
        private void dgvInstruments_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex == -1)
                return;

            var dgv = (DataGridView)sender;

            var dataBoundItem = (DisplayInstrument)dgv.Rows[e.RowIndex].DataBoundItem;
            var column = dgv.Columns[e.ColumnIndex].HeaderText;
            var propertyName = dgv.Columns[e.ColumnIndex].DataPropertyName;

            if (column == "")
            {
                var cnt = dataBoundItem.Instruments.Count(x => x.IsFavourite);

                e.Value = cnt == 0 ? Properties.Resources.Star_Empty :
                    cnt == dataBoundItem.Instruments.Count ? Properties.Resources.Star_Full :
                    Properties.Resources.Star_Half;
            }
        }

        /// <summary>
        /// Header clicks re-sort the rows through SortDGV using DisplayInstrument's properties.
        /// </summary>
        private void dgvInstruments_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var dgv = (DataGridView)sender;
            if (dgv.DataSource == null)
                return;

            SortDGV<DisplayInstrument>(sender, e);
        }
    }
}
