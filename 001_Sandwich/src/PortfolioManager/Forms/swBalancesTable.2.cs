/*
 * Shows account balances in a configurable grid and keeps it in step with the shared balances list
 * held by DOM_Balances. The constructor builds the grid, a buffer whose callback reloads the grid,
 * the context-menu entries and the column set. Load then attaches a hide-dust filter to the NAV
 * (User) column and subscribes to list updates. Each update, and each time the control becomes
 * visible, enqueues an empty item, and the buffer callback pulls the current display list into the
 * grid. Settings changes re-tune the same filter object in place, and Dispose detaches both
 * singleton subscriptions and releases the buffer.
 */
using System.ComponentModel;
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    public class swBalancesTable : UserControl, IswTable
    {
        /// <summary>
        /// Added to the grid's filter list once in Load and then changed in place by the settings
        /// handler. Because the grid holds this same object, later changes need no re-adding, only
        /// a reprocess.
        /// </summary>
        public FilterBy HideDustFilter { get; } = new();
        /// <summary>
        /// The item type carries no data: enqueueing only signals that a refresh is due, and the
        /// callback reads the current list itself.
        /// </summary>
        private SWBuffer<EmptyBufferType> _balancesBuffer;
        /// <summary>
        /// Wraps DisplayBalance rows and holds the columns, filters, display settings and context
        /// menu that the members below forward to.
        /// </summary>
        public swDataGridView<DisplayBalance> _dgv;
        private IContainer? components = null;

        public swBalancesTable()
        {
            // The grid and the buffer must exist before InitializeComponent, because it assigns
            // Name through the hiding property below, which renames both of them.
            _dgv = new(this);

            // The buffer runs the action callback on enqueued items. The argument 200 and the name
            // are passed through unchanged, and the name is replaced once Name is set.
            _balancesBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(
                action,
                200,
                "swBalancesTableBuffer");

            InitializeComponent();

            // Subscribed here rather than in Load so that settings changes reach the filter for
            // the whole life of the control. Dispose removes this handler.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            SetupBalancesToolStripMenuItems();

            SetupDisplayColumns();
        }

        /// <summary>
        /// Buffer callback that reloads the grid from DOM_Balances. While the control is hidden it
        /// returns without touching the grid: the first hidden pass sets _dataCleared and later
        /// hidden passes find it already set. A visible pass clears the flag and reloads.
        /// VisibleChanged enqueues a fresh signal on becoming visible, so updates skipped while
        /// hidden are caught up then.
        /// </summary>
        private async Task action(EmptyBufferType empty)
        {
            try
            {
                if (!Visible)
                {
                    if (_dataCleared)
                    {
                        return;
                    }
                    else
                    {
                        _dataCleared = true;
                        return;
                    }
                }
                else
                {
                    _dataCleared = false;
                }

                // Replaces the grid's underlying data with a freshly built display list on every
                // visible pass, rather than applying changes one by one.
                await _dgv.UpdateUnderlyingDataList(DOM_Balances.Instance.GetDisplayList());
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                // Other failures are reported as user feedback with only the message text, not the
                // full exception.
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message);
            }
        }

        /// <summary>
        /// The members from here on keep no state of their own. They read and write the grid's
        /// column list and DisplaySettings, so their values live in _dgv.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;
        /// <summary>
        /// Hidden from the designer and from serialization, since it only returns the control
        /// itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;
        public IswDataGridView DataGrid => _dgv;
        public int RowHeight
        {
            get
            {
                return _dgv.DisplaySettings.RowHeight;
            }
            set
            {
                _dgv.DisplaySettings.RowHeight = value;
            }
        }
        public int ColumnHeaderHeight
        {
            get
            {
                return _dgv.DisplaySettings.ColumnHeaderHeight;
            }
            set
            {
                _dgv.DisplaySettings.ColumnHeaderHeight = value;
            }
        }
        public bool ShowCountOnGroupTitles
        {
            get
            {
                return _dgv.DisplaySettings.ShowGroupCount;
            }
            set
            {
                _dgv.DisplaySettings.ShowGroupCount = value;
            }
        }
        public bool ShowGroupLinesVertical
        {
            get
            {
                return _dgv.DisplaySettings.ShowVerticleLines;
            }
            set
            {
                _dgv.DisplaySettings.ShowVerticleLines = value;
            }
        }
        public bool ShowGroupLinesHorizontal
        {
            get
            {
                return _dgv.DisplaySettings.ShowHorizontalLines;
            }
            set
            {
                _dgv.DisplaySettings.ShowHorizontalLines = value;
            }
        }
        /// <summary>
        /// Hides Control.Name, so renaming through a swBalancesTable reference also renames the
        /// grid and the buffer. For example, "Main" gives "Main_UnderlyingGrid" and
        /// "swTable_Main_Buffer". Assignments made through a plain Control reference reach only
        /// base.Name.
        /// </summary>
        public new string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;

                _dgv.Name = value + "_UnderlyingGrid";
                _balancesBuffer.Name = "swTable_" + value + "_Buffer";
            }
        }

        /// <summary>
        /// Hands simulated balances to the shared DOM_Balances store and does not update the grid
        /// directly.
        /// </summary>
        public async Task NewDataFromSim(List<SWBalance> data)
        {
            await DOM_Balances.Instance.PostSimData(data);
        }

        /// <summary>
        /// Load handler, wired in InitializeComponent, that completes the filter set-up and starts
        /// listening for list updates. It needs the columns created by SetupDisplayColumns.
        /// </summary>
        private void swBalancesTable_Load(object? sender, EventArgs e)
        {
            try
            {
                // Finds the column bound to UserCurrency_NAV by comparing property info.
                // SingleOrDefault throws if more than one column matches and returns null if none
                // does.
                HideDustFilter.FilterByColumn = DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency_NAV)));

                if (HideDustFilter.FilterByColumn == null)
                {
                    // A missing column is turned into an exception so that it gets logged. The
                    // filter is then never added and DisplayListUpdated is never subscribed, so
                    // the grid gets no live updates from the store.
                    throw new NullReferenceException();
                }

                // Must match the operator choice in Instance_OnSettingsChanged, which repeats this
                // mapping on every settings change.
                if (UserSettings.Instance.HideDust)
                {
                    HideDustFilter.FilterOperator = FilterOperator.NotBetween;
                }
                else
                {
                    HideDustFilter.FilterOperator = FilterOperator.NoFilter;
                }

                // The bounds form a band symmetric around zero: a DustLimit of 5 gives Value -5
                // and Value2 5.
                HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
                HideDustFilter.Value2 = UserSettings.Instance.DustLimit;

                _dgv.Filters.Add(HideDustFilter);

                // Subscribed only after the filter is in place, so the first buffered reload
                // already applies it.
                DOM_Balances.Instance.DisplayListUpdated += Instance_DisplayListUpdated;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }
        /// <summary>
        /// Runs whenever the shared list changes and only signals the buffer, leaving the grid
        /// reload to the buffer callback. As an async void handler it catches its own errors, since
        /// nothing awaits it.
        /// </summary>
        private async void Instance_DisplayListUpdated(object? sender, EventArgs a)
        {
            try
            {
                await _balancesBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }
        /// <summary>
        /// The FilterOperator is refreshed here from the current HideDust setting, and the band
        /// bounds from the current DustLimit. The grid is then reprocessed so the new filter takes
        /// effect at once.
        /// </summary>
        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                // The same object was added to _dgv.Filters in Load, so these assignments change
                // the grid's filter directly. If settings change before Load, the object is not
                // yet in the grid's list.
                HideDustFilter.FilterOperator = UserSettings.Instance.HideDust ? FilterOperator.NotBetween : FilterOperator.NoFilter;
                HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
                HideDustFilter.Value2 = UserSettings.Instance.DustLimit;
                await this._dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }
        /// <summary>
        /// Inserts Detail at position 0, Currency Conversions at 1 and a separator at 2, ahead of
        /// any items already in the grid's context menu. All three share the same menu-item key.
        /// </summary>
        private void SetupBalancesToolStripMenuItems()
        {
            swToolStripMenuItem miDetails = new();
            miDetails.Text = "Detail";
            miDetails.Image = Properties.Resources.Info_White;
            miDetails.Click += MiDetails_Click;
            this._dgv.InsertToolStripMenuItem(0, miDetails, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            swToolStripMenuItem miCurrencyConversions = new();
            miCurrencyConversions.Text = "Currency Conversions";
            miCurrencyConversions.Image = Properties.Resources.CurrencyConversion_White;
            miCurrencyConversions.Click += MiCurrencyConversions_Click;
            this._dgv.InsertToolStripMenuItem(1, miCurrencyConversions, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

            ToolStripSeparator sep1 = new();
            this._dgv.InsertToolStripMenuItem(2, sep1, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
        }
        /// <summary>
        /// Shows the selected row's tagged object as indented JSON. Nothing happens unless exactly
        /// one row is selected.
        /// </summary>
        private void MiDetails_Click(object? sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }

                // Each grid row's Tag is expected to hold its DisplayRow. The payload that gets
                // serialized is the Tag of that row's Row, not the DisplayBalance itself.
                DisplayRow<DisplayBalance> dr = (DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag!;
                string json = JsonConvert.SerializeObject(dr.Row.Tag, Newtonsoft.Json.Formatting.Indented);
                using frmJsonDetail frm = new(421);
                frm.Text = "Balance Json Detail";
                frm.Json = json;
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }
        /// <summary>
        /// Lists the currency conversions recorded for the selected row, labelled with the header
        /// of the column each one applies to. Requires exactly one selected row.
        /// </summary>
        private void MiCurrencyConversions_Click(object? sender, EventArgs e)
        {
            try
            {
                if (_dgv.SelectedRows.Count != 1)
                {
                    return;
                }

                DisplayRow<DisplayBalance> dr = (DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag!;

                // Maps a bound property name to its header text. TryAdd keeps the first header
                // when two columns share a property name.
                Dictionary<string, string> colToName = new();
                foreach (DataGridViewColumn col in _dgv.Columns)
                {
                    colToName.TryAdd(col.DataPropertyName!, col.HeaderText);
                }

                string json = "";
                // The row must be a CCUser for this cast to succeed; otherwise the exception is
                // logged by the catch below.
                foreach (string prop in ((CCUser)dr.Row).CurrencyConversions.Keys)
                {
                    // A conversion appears only if its key matches a grid column's bound property.
                    // With no match the text stays empty and the dialog opens blank.
                    if (((CCUser)dr.Row).CurrencyConversions.TryGetValue(prop, out CurrencyConversion ccn)
                        && colToName.TryGetValue(prop, out string colVal))
                    {
                        // Entries are separated by blank lines. A key matching the NAV (User)
                        // column yields "For column 'NAV (User)' converted ", followed by the
                        // conversion's string form.
                        json += "For column '" + colVal + "' converted " + ccn + Environment.NewLine + Environment.NewLine;
                    }
                }

                using frmJsonDetail frm = new(900);
                frm.Json = json;
                frm.Text = "Detail on the Currency Conversions in this row";
                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }
        /// <summary>
        /// Builds the column definitions. ColumnIndex, not the order in the list, sets display
        /// order, and the 21 columns use indices 0 to 20 once each. Load depends on the NAV (User)
        /// column bound to UserCurrency_NAV being present exactly once.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> displayColumns = new();
            DisplayColumn dcExchangeName = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeName)),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 106,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Prefixes the exchange name with an icon looked up from the same ExchangeName value.
            Affix.AddImageAffix(AffixType.Prefix, dcExchangeName, DisplayColumnAffixType.Image,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeName)),
                true, ImageUtils.GetExchangeImage, "Icon");

            displayColumns.Add(dcExchangeName);

            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeSite)),
                ColumnHeader = "Site",
                IsVisible = false,
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 63,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            DisplayColumn dcAccName = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.AccountName)),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 140,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dcAccName);

            // The text shown comes from BaseCurrencyToDisplay, but the icon is looked up from
            // BaseCurrency.
            DisplayColumn dcBaseCurr = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrencyToDisplay)),
                ColumnHeader = "Coin",
                AllowGroupBy = true,
                ColumnIndex = 4,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, dcBaseCurr, DisplayColumnAffixType.Image,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                true, ImageUtils.GetCoinImage, "Icon");
            displayColumns.Add(dcBaseCurr);

            // Coin-denominated amounts get their currency suffix from BaseCurrency, and
            // user-currency amounts get theirs from UserCurrency. On grouped rows the suffix is
            // hidden, since a group can mix currencies.
            DisplayColumn dcWalletBalance = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency_WalletBalance)),
                ColumnHeader = "Wallet Balance (Coin)",
                DisplayZeroValuesAsBlank = true,
                DefaultFormat = "G",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnIndex = 8,
                ColumnWidth = 158,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight

            };
            Affix.AddTextAffix(AffixType.Suffix, dcWalletBalance, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcWalletBalance);

            DisplayColumn dcUPnlCurr = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency_UPnl)),
                ColumnHeader = "UPnL (Coin)",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 9,
                ColumnWidth = 105,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
            };
            Affix.AddTextAffix(AffixType.Suffix, dcUPnlCurr, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");

            displayColumns.Add(dcUPnlCurr);

            DisplayColumn dcBalCurr = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency_NAV)),
                ColumnHeader = "NAV (Coin)",
                ToolTipText = "Net Asset Value (NAV) = Wallet Balance + UPnL",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 10,
                ColumnWidth = 100
            };
            Affix.AddTextAffix(AffixType.Suffix, dcBalCurr, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcBalCurr);

            DisplayColumn dcUPnlUser = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency_UPnl)),
                ColumnHeader = "UPnL (User)",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.TwoDecimals,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ColumnIndex = 7,
                ColumnWidth = 106
            };
            Affix.AddTextAffix(AffixType.Suffix, dcUPnlUser, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcUPnlUser);

            DisplayColumn dcUserBalNAV = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency_NAV)),
                ColumnHeader = "NAV (User)",
                ToolTipText = "Net Asset Value (NAV) = Wallet Balance + UPnL",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.TwoDecimals,
                HideInPrivacyMode = true,
                ColumnIndex = 6,
                ColumnWidth = 101
            };
            Affix.AddTextAffix(AffixType.Suffix, dcUserBalNAV, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcUserBalNAV);

            DisplayColumn dcPrice = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.PriceInUserCurrency)),
                ColumnHeader = "Price (User)",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.TwoDecimals,
                ColumnIndex = 5,
                ColumnWidth = 105
            };
            Affix.AddTextAffix(AffixType.Suffix, dcPrice, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcPrice);

            // The BTC columns have no bound suffix property and use the fixed text "BTC" instead.
            DisplayColumn dcBTC_UPnl = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BTC_UPnl)),
                ColumnHeader = "UPnL (BTC)",
                IsVisible = false,
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ColumnIndex = 11,
                ColumnWidth = 103
            };
            Affix.AddTextAffix(AffixType.Suffix, dcBTC_UPnl, DisplayColumnAffixType.Text,
                null,
                contentFunc: "BTC",
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcBTC_UPnl);

            DisplayColumn dcBTC_NAV = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BTC_NAV)),
                ColumnHeader = "NAV (BTC)",
                IsVisible = false,
                ToolTipText = "Net Asset Value (NAV) = Wallet Balance + UPnL",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 12,
                ColumnWidth = 98
            };
            Affix.AddTextAffix(AffixType.Suffix, dcBTC_NAV, DisplayColumnAffixType.Text,
                null,
                contentFunc: "BTC",
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcBTC_NAV);

            DisplayColumn dcBaseCurr_Available = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency_Available)),
                ColumnHeader = "Available (Coin)",
                IsVisible = false,
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                HideInPrivacyMode = true,
                ColumnIndex = 13,
                ColumnWidth = 126
            };
            Affix.AddTextAffix(AffixType.Suffix, dcBaseCurr_Available, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcBaseCurr_Available);

            DisplayColumn dcExchangeInstrumentKind = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeInstrumentKind)),
                ColumnHeader = "Asset Type",
                AllowGroupBy = true,
                ColumnIndex = 3,
                ColumnWidth = 119
            };
            // Instrument kinds equal to Unknown show as empty cells instead of the enum name.
            dcExchangeInstrumentKind.DisplayEnumValuesAsBlank.Add(MITEVEX.WebService.Models.ExchangeInstrumentKind.Unknown);

            displayColumns.Add(dcExchangeInstrumentKind);

            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
                ColumnHeader = "User Currency",
                IsVisible = false,
                ColumnIndex = 14,
                ColumnWidth = 114
            });

            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UpdateDateTime)),
                ColumnHeader = "Reception Time",
                IsVisible = false,
                ColumnIndex = 17,
                ColumnWidth = 112,
                HideOnGroupedRows = true
            });

            DisplayColumn dcBaseCurrCode = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
                ColumnHeader = "Curr (Base)",
                IsVisible = false,
                ToolTipText = "Base Currency",
                ColumnIndex = 15,
                ColumnWidth = 102
            };
            displayColumns.Add(dcBaseCurrCode);

            DisplayColumn dcWalletBalanceUser = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency_WalletBalance)),
                ColumnHeader = "Wallet Balance (User)",
                IsVisible = false,
                DisplayZeroValuesAsBlank = true,
                DefaultFormat = "G",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnIndex = 16,
                ColumnWidth = 159,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            };
            Affix.AddTextAffix(AffixType.Suffix, dcWalletBalanceUser, DisplayColumnAffixType.Text,
                typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
                contentFunc: null,
                hideOnGroupedRows: true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
            displayColumns.Add(dcWalletBalanceUser);

            DisplayColumn dcClass = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.Classification)),
                ColumnHeader = "Classification",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 18,
                ColumnWidth = 50
            };
            displayColumns.Add(dcClass);

            displayColumns.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ZapperLastUpdated)),
                ColumnHeader = "Zapper Refresh",
                IsVisible = false,
                ColumnIndex = 19,
                ColumnWidth = 112,
                HideOnGroupedRows = true
            });

            // Hidden, and the user cannot make it visible from the column options.
            DisplayColumn dcApiKeyUniqueId = new()
            {
                DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ApiKeyUniqueId)),
                ColumnHeader = "ApiKeyUniqueId",
                ColumnIndex = 20,
                IsVisible = false,
                AllowUserToChangeVisibility = false
            };
            displayColumns.Add(dcApiKeyUniqueId);

            // Hands the full set to the grid in one call; DisplayColumns and the Load lookup read
            // from the grid afterwards.
            this._dgv.SetDisplayColumns(displayColumns);
        }
        /// <summary>
        /// Unsubscribes from both singletons whatever the disposing flag, so they stop calling into
        /// a disposed control. Removing a handler that was never added, as when Load failed, does
        /// nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            DOM_Balances.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;

            // Released through the manager that created it, not disposed directly.
            BufferManager.Instance.DisposeOfBuffer(_balancesBuffer);

            base.Dispose(disposing);
        }
        /// <summary>
        /// Set by the buffer callback when it skips a hidden pass and cleared on the next visible
        /// pass.
        /// </summary>
        private bool _dataCleared = false;
        /// <summary>
        /// When the control becomes visible, queues a reload so the grid catches up on updates the
        /// callback skipped while hidden. Becoming hidden needs nothing here, because the callback
        /// checks visibility itself.
        /// </summary>
        private async void swBalancesTable_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {
                if (!Visible)
                {
                    return;
                }

                await _balancesBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Setting Name here goes through the hiding property, so the grid and buffer are renamed
        /// after the control. It also wires the Load and VisibleChanged handlers that drive
        /// filtering and refreshes.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Margin = new Padding(4, 3, 4, 3);
            Name = "swBalancesTable";
            Size = new Size(175, 173);
            Load += swBalancesTable_Load;
            VisibleChanged += swBalancesTable_VisibleChanged;
            ResumeLayout(false);
        }
    }
}
