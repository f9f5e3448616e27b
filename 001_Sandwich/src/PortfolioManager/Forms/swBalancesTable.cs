/*
 * Shows account balances in a grouped, filterable grid and lets the user open a trading window
 * from a row. Balance updates from DOM_Balances arrive through a buffer that calls action, which
 * replaces the grid's rows with the latest display list, but only while the control is visible. A
 * NAV band filter hides small holdings and follows the user settings, both at load and whenever
 * those settings change. A double-click resolves the row to a loaded exchange account and a
 * matching spot instrument before the DMA window opens. Context menu items show the raw balance
 * JSON and the currency conversions used for each column.
 */
using Sandwich.Forms.ToastNotifications;
using System.ComponentModel;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms;

/// <summary>
/// Exposes its grid, columns and display settings through IswTable, so a host can treat this
/// control like any other table.
/// </summary>
public class swBalancesTable : UserControl, IswTable
{
    /// <summary>
    /// Replaces the last-item buffer built in the constructor with a straight-through one that runs
    /// action for each enqueued item. Load subscribes whatever buffer this field holds at that
    /// moment, so DOM_Balances only feeds the new buffer if this runs before Load. Dispose and the
    /// Name setter also act on the buffer the field holds when they run.
    /// </summary>
    internal void SetBufferToAll()
    {
        _balancesBuffer = WinFormsServiceProvider.BufferManager.CreateStraightThroughBuffer<EmptyBufferType>(action,
            "swBalancesTableBuffer_StrightThrough");
    }

    /// <summary>
    /// The buffer that runs action. It must exist before InitializeComponent runs, because that
    /// method sets Name and the Name setter renames this buffer.
    /// </summary>
    private SWSingleActionBuffer<EmptyBufferType> _balancesBuffer;
    /// <summary>
    /// Hides rows whose user-currency NAV lies inside the dust band. It is set up in
    /// swBalancesTable_Load and kept current by Instance_OnSettingsChanged.
    /// </summary>
    public FilterBy HideDustFilter { get; } = new FilterBy();
    public swDataGridView<DisplayBalance> _dgv;

    /// <summary>
    /// The order of steps matters here. The grid and buffer are created before InitializeComponent
    /// because it assigns Name, and the Name setter dereferences both. With either one null, that
    /// assignment would throw.
    /// </summary>
    public swBalancesTable()
    {
        _dgv = new swDataGridView<DisplayBalance>(this);
        // The last-item buffer is expected to hand action only the most recent queued item rather
        // than every one. Since the items are EmptyBufferType, each call simply means that a
        // refresh is due.
        _balancesBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 200,
            "swBalancesTableBuffer");

        InitializeComponent();

        // This subscribes to an event on a shared settings instance, so Dispose must unsubscribe
        // it, or the instance would keep this control alive.
        UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
        _dgv.CellMouseDoubleClick += _dgv_CellMouseDoubleClick;

        SetupBalancesToolStripMenuItems();
        SetupDisplayColumns();
    }

    /// <summary>
    /// Records that a hidden control has already skipped one refresh, so later hidden refreshes
    /// return at once without touching the flag again.
    /// </summary>
    private bool _dataCleared;

    /// <summary>
    /// Rebuilds the grid from DOM_Balances.Instance.GetDisplayList on every pass made while the
    /// control is visible. A sequence while hidden: the first call sets _dataCleared and returns
    /// without updating, and each later hidden call returns at the first check. Once visible, the
    /// next call clears the flag and updates. swBalancesTable_VisibleChanged enqueues an item on
    /// becoming visible, so skipped updates are made up then.
    /// </summary>
    private async Task action(EmptyBufferType empty)
    {
        try
        {
            if (!Visible && _dataCleared)
                return;

            if (!Visible && !_dataCleared)
                _dataCleared = true;
            else
            {
                _dataCleared = false;
                // Passes the whole current display list in each time. The filters on _dgv,
                // including HideDustFilter, decide which rows are shown.
                await _dgv.UpdateUnderlyingDataList(DOM_Balances.Instance.GetDisplayList());
            }
        }
        catch (ObjectDisposedException)
        {
            // This counts disposal exceptions across the life of the control and logs only on each
            // fifth one. The warning goes out at counts 5, 10, 15 and so on, and other counts are
            // dropped silently.
            _objectDisposedExceptionCounter++;
            if (_objectDisposedExceptionCounter % 5 == 0)
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce(
                    Name + " has encountered " + _objectDisposedExceptionCounter +
                    " ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
        }
        catch (Exception e)
        {
            // Any other failure is sent to the user-facing feedback channel as an error, carrying
            // only the exception message, and the refresh is lost until the next item arrives.
            await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, LoggerLevel.Error);
        }
    }

    /// <summary>
    /// This and the properties below forward to the inner grid and its DisplaySettings, so the grid
    /// alone holds these values.
    /// </summary>
    public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;
    /// <summary>
    /// Keeps the designer from showing or serialising this property, since it only returns the
    /// control itself.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Control Table => this;
    public IswDataGridView DataGrid => _dgv;

    public int RowHeight
    {
        get => _dgv.DisplaySettings.RowHeight;
        set => _dgv.DisplaySettings.RowHeight = value;
    }

    public int ColumnHeaderHeight
    {
        get => _dgv.DisplaySettings.ColumnHeaderHeight;
        set => _dgv.DisplaySettings.ColumnHeaderHeight = value;
    }

    public bool ShowCountOnGroupTitles
    {
        get => _dgv.DisplaySettings.ShowGroupCount;
        set => _dgv.DisplaySettings.ShowGroupCount = value;
    }

    public bool ShowGroupLinesVertical
    {
        get => _dgv.DisplaySettings.ShowVerticleLines;
        set => _dgv.DisplaySettings.ShowVerticleLines = value;
    }

    public bool ShowGroupLinesHorizontal
    {
        get => _dgv.DisplaySettings.ShowHorizontalLines;
        set => _dgv.DisplaySettings.ShowHorizontalLines = value;
    }

    /// <summary>
    /// This hides Control.Name so that a rename carries through to the inner grid and the buffer.
    /// With Name "Balances", the grid becomes "Balances_UnderlyingGrid" and the buffer
    /// "swTable_Balances_Balances".
    /// </summary>
    public new string Name
    {
        get => base.Name;
        set
        {
            base.Name = value;
            _dgv.Name = value + "_UnderlyingGrid";
            _balancesBuffer.Name = "swTable_" + value + "_Balances";
        }
    }

    public async Task NewDataFromSim(List<SWBalanceDTO> data)
    {
    }

    /// <summary>
    /// The dust filter is built and added before the subscription, so the first data that arrives
    /// is already filtered. If any step throws, the error is logged and the subscription line is
    /// never reached, which leaves the grid without balance updates.
    /// </summary>
    private async void swBalancesTable_Load(object sender, EventArgs e)
    {
        try
        {
            //This is hard referenced is the table changes and need updating
            HideDustFilter.FilterByColumn =
                DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency_NAV)));

            if (HideDustFilter.FilterByColumn == null)
            {
                // A missing NAV column is turned into an exception, so the catch below logs it and
                // neither the filter nor the subscription is set up.
                throw new NullReferenceException();
            }

            if (UserSettings.Instance.HideDust)
            {
                // NotBetween over the band set below removes rows whose NAV is near zero. With
                // DustLimit 5, Value is -5 and Value2 is 5, so a row at 2.3 is hidden and rows at
                // 12 or -8 stay.
                HideDustFilter.FilterOperator = FilterOperator.NotBetween;
            }
            else
            {
                HideDustFilter.FilterOperator = FilterOperator.NoFilter;
            }

            // The band is symmetric around zero so that small negative balances count as dust as
            // well. The values are set even under NoFilter, so turning the setting on later only
            // needs the operator to change.
            HideDustFilter.Value = -UserSettings.Instance.DustLimit;
            HideDustFilter.Value2 = UserSettings.Instance.DustLimit;
            _dgv.Filters.Add(HideDustFilter);

            // Registers the buffer held at this moment. After this, balance list updates reach
            // action through the buffer instead of arriving on the event thread.
            DOM_Balances.Instance.SubscribeToDisplayListUpdated(_balancesBuffer);
        }
        catch (Exception ex)
        {
            try
            {
                // The logging call sits in its own try because this is an async void handler. An
                // exception escaping it could not be awaited by any caller.
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// This runs on every settings change, not only on changes to the dust settings. The filter is
    /// overwritten each time from the current HideDust and DustLimit values.
    /// </summary>
    private async void Instance_OnSettingsChanged(object sender, EventArgs e)
    {
        try
        {
            // The operator and range are refreshed here. The grid is then reprocessed so rows move
            // in or out of the dust band without waiting for new balance data.
            HideDustFilter.FilterOperator = UserSettings.Instance.HideDust ? FilterOperator.NotBetween : FilterOperator.NoFilter;
            HideDustFilter.Value = -UserSettings.Instance.DustLimit;
            HideDustFilter.Value2 = UserSettings.Instance.DustLimit;

            await _dgv.ProcessUpdate(true, true, true);
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Opens the DMA trading window for the coin on the double-clicked row, and leaves quietly on
    /// any unsuitable click. Data that is missing or not loaded gives a toast through
    /// TryGetBalanceAndAccountForTrading. An exchange that has no matching instrument gives a
    /// message box.
    /// </summary>
    private async void _dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        try
        {
            // RowIndex is -1 when the column header is double-clicked.
            if (e.RowIndex == -1)
                return;

            if (_dgv.SelectedRows.Count != 1)
                return;

            // A group heading row has no single balance behind it. Each row's Tag holds the
            // DisplayRow wrapper that carries the IsGroup flag and the balance.
            if (((DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag).IsGroup)
                return;

            var balance = await TryGetBalanceAndAccountForTrading();
            if (!balance.Item1)
                return;

            // Stops silently when the user may not trade on that exchange, with no toast or log.
            if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(balance.Item2.ExchangeName))
                return;

            // Candidates must be spot instruments that are tradeable both overall and for this
            // account, and must have the row's coin as their base currency and a quote currency in
            // Statics.PopularQuoteCurrencies. A BTC balance would match BTC pairs against the
            // listed quotes only.
            var symbol = balance.Item3.GetAccountInstruments()
                .Where(x => x.InstrumentKind == InstrumentKind.Spot && x.SWInstrumentTradeable &&
                            x.AccountInstrumentTradeable && x.BaseCurrency == balance.Item2.BaseCurrency &&
                            Statics.PopularQuoteCurrencies.Contains(x.QuoteCurrency)).ToList();

            if (symbol.IsNullOrEmpty())
            {
                swMessageBox.Show(
                    $"Cannot find an instrument on exchange {balance.Item2.ExchangeName} with {balance.Item2.BaseCurrency} as the base currency.",
                    "No valid instrument found", icon: MessageBoxIcon.Error, buttons: MessageBoxButtons.OK);
                return;
            }

            MITEVEX.Models.DTO.Public.SWInstrumentDTO? selectedInstrument = null;
            // With more than one candidate the user picks one in a dialog, and cancelling ends the
            // action. With exactly one it is used directly.
            if (symbol.Count > 1)
            {
                using (var f = new TradeDMA.frmSelectSpotInstrument(symbol))
                {
                    if (f.ShowDialog() != DialogResult.OK)
                        return;

                    selectedInstrument = f.SelectedInstrument;
                }
            }
            else
            {
                selectedInstrument = symbol.Single();
            }

            if (selectedInstrument != null!)
            {
                // The chosen DTO is resolved to the account's own instrument by SymbolSW. The DMA
                // window needs that instrument's exchange symbol and kind along with the account's
                // key.
                if (balance.Item3.IBob.TryGetSWInstrument(selectedInstrument.SymbolSW, out var swinst))
                    await frmSandwich.RunningInstance.ShowTradeDMA(balance.Item3.SWExchangeInfo.KeyDTO,
                        swinst.SymbolExchange,
                        swinst.InstrumentKind);
                else
                {
                    // A failed lookup is only logged, so the user sees nothing happen.
                    await WinFormsServiceProvider.Logger.Error(
                        "Could not retrive SWInstrument with SymbolSW " + selectedInstrument.SymbolSW +
                        " to open DMA from exposures table");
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
    /// Runs the two lookups in order and stops at the first failure. On failure it shows the
    /// message as an error toast, logs it, and returns false. The tuple then carries the balance or
    /// exchange found so far, and either may be null, so callers must check Item1 before using
    /// them.
    /// </summary>
    private async Task<(bool, DisplayBalance, ISWExchange)> TryGetBalanceAndAccountForTrading()
    {
        ISWExchange swExchange = null;

        if (!TryGetBalance(out var balance, out var message))
        {
            ToastManager.Instance.ShowToast(message, ToastType.Error);
            await WinFormsServiceProvider.Logger.Error(message);
            return (false, balance, swExchange);
        }

        if (!TryGetAccountFromBalance(balance, out swExchange, out message))
        {
            ToastManager.Instance.ShowToast(message, ToastType.Error);
            await WinFormsServiceProvider.Logger.Error(message);
            return (false, balance, swExchange);
        }

        return (true, balance, swExchange);
    }

    /// <summary>
    /// Reads the balance from the single selected row. Zero or several selected rows, or a row
    /// whose wrapper holds no balance, give false with a user-facing message.
    /// </summary>
    private bool TryGetBalance(out DisplayBalance balance, out string message)
    {
        balance = null;
        message = "";

        if (_dgv.SelectedRows.Count != 1)
        {
            message = "Could not find exposure! Reload exchange and try again.";
            return false;
        }

        balance = ((DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag).Row;
        if (balance == null)
        {
            message = "Could not find exposure! Reload exchange and try again.";
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looks up the loaded exchange by the balance's ApiKeyUniqueId. An account that is not loaded,
    /// or that is still loading, gives false with a message telling the user what to do.
    /// </summary>
    private bool TryGetAccountFromBalance(DisplayBalance balance, out ISWExchange swExchange, out string message)
    {
        message = "";

        if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(balance.ApiKeyUniqueId, out swExchange))
        {
            message =
                "It would seem that this account is no longer loaded. Please reload it and try again.";
            return false;
        }

        // A found account can still be unusable. The instrument list that the double-click handler
        // reads is taken from this exchange object.
        if (!swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
        {
            message =
                "The associated account has not finished loading yet.\r\n\r\nPlease try again when it is done loading.";
            return false;
        }

        return true;
    }

    /// <summary>
    /// Puts Detail, Currency Conversions and a separator at positions 0, 1 and 2, in that order, so
    /// they sit ahead of the grid's own entries.
    /// </summary>
    private void SetupBalancesToolStripMenuItems()
    {
        swToolStripMenuItem miDetails = new()
        {
            Text = "Detail",
            Image = Properties.Resources.Info_White
        };
        miDetails.Click += MiDetails_Click;
        _dgv.InsertToolStripMenuItem(0, miDetails, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

        swToolStripMenuItem miCurrencyConversions = new()
        {
            Text = "Currency Conversions",
            Image = Properties.Resources.CurrencyConversion_White
        };
        miCurrencyConversions.Click += MiCurrencyConversions_Click;
        _dgv.InsertToolStripMenuItem(1, miCurrencyConversions, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

        ToolStripSeparator miSeparator = new();
        _dgv.InsertToolStripMenuItem(2, miSeparator, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
    }

    /// <summary>
    /// Shows the selected balance's Tag as indented JSON. A string Tag is treated as JSON text and
    /// reformatted. Any other Tag is serialised, and Json.NET writes a null Tag as "null".
    /// </summary>
    private async void MiDetails_Click(object sender, EventArgs e)
    {
        try
        {
            if (_dgv.SelectedRows.Count != 1)
                return;

            var balance = ((DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag).Row;

            var json = balance.Tag as string;
            if (json == null)
            {
                json = JsonConvert.SerializeObject(balance.Tag, Formatting.Indented);
            }
            else
            {
                try
                {
                    // If the string is not valid JSON, the parse throws and json keeps the raw
                    // string, so the dialog shows it as it was.
                    json = JToken.Parse(json).ToString(Formatting.Indented);
                }
                catch (Exception)
                {
                }
            }

            using (var mf = new frmJsonDetail(421))
            {
                mf.Text = "Balance Json Detail";
                mf.Json = json;
                mf.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Lists, for each column whose value was converted from another currency, the header shown to
    /// the user and the conversion text. A blank line separates the entries.
    /// </summary>
    private async void MiCurrencyConversions_Click(object sender, EventArgs e)
    {
        try
        {
            if (_dgv.SelectedRows.Count != 1)
                return;

            var q = (DisplayRow<DisplayBalance>)_dgv.SelectedRows[0].Tag;
            var colDisplayLUT = new Dictionary<string, string>();
            // Maps each column's bound property name to its header. TryAdd keeps the first column
            // when names repeat, so a duplicate does not throw.
            foreach (DataGridViewColumn col in _dgv.Columns)
                colDisplayLUT.TryAdd(col.DataPropertyName, col.HeaderText);

            var dtls = "";
            // Conversions are keyed by the name of the bound property. An entry with no matching
            // grid column is left out, and if nothing matches, the dialog opens with empty text.
            foreach (var ccKey in q.Row.CurrencyConversions.Keys)
            {
                if (q.Row.CurrencyConversions.TryGetValue(ccKey, out var cc) && colDisplayLUT.TryGetValue(ccKey, out var colDisplayValue))
                    dtls += "For column '" + colDisplayValue + "' converted " + cc.ToDisplayString() + Environment.NewLine + Environment.NewLine;
            }

            using (var mf = new frmJsonDetail(900))
            {
                mf.Json = dtls;
                mf.Text = "Detail on the Currency Conversions in this row";
                mf.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Defines all 22 columns with ColumnIndex values 0 to 21 and hands them to the grid in one
    /// call. The UserCurrency_NAV binding must stay, because swBalancesTable_Load finds the dust
    /// filter column by that property and stops setup if it is missing.
    /// </summary>
    private void SetupDisplayColumns()
    {
        List<DisplayColumn> displayColumns = new List<DisplayColumn>();

        DisplayColumn exchangeColumn = new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeName)),
            ColumnHeader = "Exchange",
            AllowGroupBy = true,
            ColumnIndex = 0,
            ColumnWidth = 106,
            ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
        };
        // Puts an exchange image before the exchange name, chosen by ImageUtils.GetExchangeImage
        // from the ExchangeName value.
        Affix.AddImageAffix(AffixType.Prefix, exchangeColumn, DisplayColumnAffixType.Image, typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeName)), true,
            ImageUtils.GetExchangeImage, setPropMembersColSettings: true);
        displayColumns.Add(exchangeColumn);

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

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.AccountName)),
            ColumnHeader = "Acc. Name",
            AllowGroupBy = true,
            ColumnIndex = 2,
            ColumnWidth = 140,
            ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
        });

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ExchangeInstrumentKindToDisplay)),
            ColumnHeader = "Asset Type",
            AllowGroupBy = true,
            ColumnIndex = 3,
            ColumnWidth = 119,
            DisplayEnumValuesAsBlank = { ExchangeInstrumentKind.None }
        });

        DisplayColumn coinColumn = new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrencyToDisplay)),
            ColumnHeader = "Coin",
            AllowGroupBy = true,
            ColumnIndex = 4,
            ColumnWidth = 85,
            ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
        };
        // The column shows BaseCurrencyToDisplay, but its icon is chosen from BaseCurrency.
        Affix.AddImageAffix(AffixType.Prefix, coinColumn, DisplayColumnAffixType.Image, typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)), true,
            ImageUtils.GetCoinImage, setPropMembersColSettings: true);
        displayColumns.Add(coinColumn);

        DisplayColumn priceUserColumn = new DisplayColumn()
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
        // Appends the row's UserCurrency as a text suffix, so a value shows with its currency code
        // after it.
        Affix.AddTextAffix(AffixType.Suffix, priceUserColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(priceUserColumn);

        // This is the column that HideDustFilter filters on.
        DisplayColumn navUserColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, navUserColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(navUserColumn);

        DisplayColumn upnlUserColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, upnlUserColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(upnlUserColumn);

        DisplayColumn walletBalanceCoinColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, walletBalanceCoinColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(walletBalanceCoinColumn);

        DisplayColumn upnlCoinColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, upnlCoinColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(upnlCoinColumn);

        DisplayColumn navCoinColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, navCoinColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(navCoinColumn);

        DisplayColumn upnlBtcColumn = new DisplayColumn()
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
        // No property is given here, so the suffix is the literal text BTC on every row.
        Affix.AddTextAffix(AffixType.Suffix, upnlBtcColumn, DisplayColumnAffixType.Text, null, "BTC",
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(upnlBtcColumn);

        DisplayColumn navBtcColumn = new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BTC_NAV)),
            ColumnHeader = "NAV (BTC)",
            IsVisible = false,
            ToolTipText = "Net Asset Value (NAV) = Wallet Balance + UPnL",
            DisplayZeroValuesAsBlank = true,
            ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
            DefaultFormat = "N8",
            ColumnFormatting_AllowUserToSetFormat = true,
            ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
            ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
            HideInPrivacyMode = true,
            ColumnIndex = 12,
            ColumnWidth = 98
        };
        Affix.AddTextAffix(AffixType.Suffix, navBtcColumn, DisplayColumnAffixType.Text, null, "BTC",
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(navBtcColumn);

        DisplayColumn availableCoinColumn = new DisplayColumn()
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
        Affix.AddTextAffix(AffixType.Suffix, availableCoinColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);
        displayColumns.Add(availableCoinColumn);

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
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.BaseCurrency)),
            ColumnHeader = "Curr (Base)",
            IsVisible = false,
            ToolTipText = "Base Currency",
            ColumnIndex = 15,
            ColumnWidth = 102
        });

        DisplayColumn walletBalanceUserColumn = new DisplayColumn()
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
            ColumnAlignment = DataGridViewContentAlignment.MiddleRight
        };
        // Adding the column before its affix still works. The list holds the same object, and the
        // grid only receives the list at the end of this method.
        displayColumns.Add(walletBalanceUserColumn);
        Affix.AddTextAffix(AffixType.Suffix, walletBalanceUserColumn, DisplayColumnAffixType.Text,
            typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UserCurrency)),
            getFontColour: CustomDataGridViewCommon.GetCurrencySuffixFontColour,
            setPropMembersColSettings: true);

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.UpdateDateTime)),
            ColumnHeader = "Reception Time",
            IsVisible = false,
            ColumnIndex = 17,
            ColumnWidth = 112,
            HideOnGroupedRows = true
        });

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.Classification)),
            ColumnHeader = "Classification",
            AllowGroupBy = true,
            IsVisible = false,
            ColumnIndex = 18,
            ColumnWidth = 50
        });

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.Network)),
            ColumnHeader = "Network",
            AllowGroupBy = true,
            IsVisible = false,
            ColumnIndex = 19,
            ColumnWidth = 50
        });

        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ZapperLastUpdated)),
            ColumnHeader = "Zapper Refresh",
            IsVisible = false,
            ColumnIndex = 20,
            ColumnWidth = 112,
            HideOnGroupedRows = true
        });

        // The user can never make this column visible. Account lookup reads ApiKeyUniqueId from
        // the row's balance object, not from this column.
        displayColumns.Add(new DisplayColumn()
        {
            DataBoundProperty = typeof(DisplayBalance).GetProperty(nameof(DisplayBalance.ApiKeyUniqueId)),
            ColumnHeader = "ApiKeyUniqueId",
            ColumnIndex = 21,
            IsVisible = false,
            AllowUserToChangeVisibility = false
        });

        _dgv.SetDisplayColumns(displayColumns);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        // Removes the handler from the shared settings instance. Otherwise that instance would
        // keep calling into a disposed control.
        UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
        DOM_Balances.Instance.UnSubscribeToAutomationReadyStateChanged(_balancesBuffer.Id);

        // The buffer is handed back to the manager that created it, and this runs whether or not
        // disposing is true.
        WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_balancesBuffer);

        base.Dispose(disposing);
    }

    /// <summary>
    /// Only becoming visible queues an item. Hiding queues nothing, and action checks Visible
    /// itself, so while hidden it skips rebuilding the grid. This refresh catches up on any update
    /// skipped in that time.
    /// </summary>
    private async void swBalancesTable_VisibleChanged(object sender, EventArgs e)
    {
        try
        {
            if (Visible)
            {
                await _balancesBuffer.Enqueue(EmptyBufferType.Empty);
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
    /// Counts ObjectDisposedException hits in action for this control's lifetime. It is never
    /// reset.
    /// </summary>
    private int _objectDisposedExceptionCounter;

    /// <summary>
    /// InitializeComponent never assigns this field, so the null check in Dispose is what stops it
    /// from throwing.
    /// </summary>
    private IContainer components;

    /// <summary>
    /// Setting Name here goes through the Name setter above, which renames _dgv and
    /// _balancesBuffer, so both must already exist. Load and VisibleChanged are attached here
    /// rather than in the constructor body.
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
