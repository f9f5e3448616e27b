/*
 * Shows a live grid of exposure rows taken from DOM_Exposures, hides small totals with a dust
 * filter driven by user settings, and opens a trade DMA window when a row is double-clicked.
 * Update signals from DOM_Exposures reach a buffer that runs action. action swaps in the latest
 * display list only while the control is visible, and VisibleChanged sends a fresh signal when the
 * control is shown again so the grid catches up. The Load handler has to run before any data
 * flows: it ties HideDustFilter to the Total (User) column and only then subscribes the buffer.
 * Settings changes rewrite that same filter object in place and reprocess the grid. Dispose
 * unhooks the settings event and hands the buffer back to the buffer manager.
 */
using Sandwich.Forms.ToastNotifications;
using System.ComponentModel;
using Microsoft.IdentityModel.Tokens;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using Sandwich.PortfolioManager.Forms.TradeDMA;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// User control that wraps one swDataGridView of DisplayExposure rows and exposes it through
    /// IswTable via Table, DataGrid and DisplayColumns.
    /// </summary>
    public class swExposuresTable : UserControl, IswTable
    {
        /// <summary>
        /// Carries empty signals, not data; each signal that reaches action makes it pull the whole
        /// display list again from DOM_Exposures.
        /// </summary>
        SWSingleActionBuffer<EmptyBufferType> _exposuresBuffer;
        public swDataGridView<DisplayExposure> _dgv;

        /// <summary>
        /// Set by action when a signal arrives while the control is hidden, and reset by the next
        /// signal that arrives while it is visible. The grid is not touched in either hidden
        /// branch.
        /// </summary>
        private bool _dataCleared = false;
        /// <summary>
        /// Counts ObjectDisposedExceptions caught in action over the control's lifetime; a warning
        /// goes out on every fifth one (5, 10, 15 and so on).
        /// </summary>
        int _objectDisposedExceptionCounter = 0;

        private IContainer components = null;

        /// <summary>
        /// One filter instance for the control's whole life: it is added to _dgv.Filters once in
        /// the Load handler and then changed in place by Instance_OnSettingsChanged, so the grid
        /// always sees the current settings without adding a second filter.
        /// </summary>
        public FilterBy HideDustFilter { get; } = new();

        /// <summary>
        /// The order matters here: InitializeComponent assigns Name, and the Name setter writes to
        /// both _dgv and _exposuresBuffer, so both must exist before it runs. The columns are set
        /// up before Load fires because the Load handler looks up the Total (User) column by its
        /// bound property.
        /// </summary>
        public swExposuresTable()
        {
            _dgv = new swDataGridView<DisplayExposure>(this);
            // action is registered as the callback this buffer runs for each signal it dispatches;
            // the name given here is replaced when InitializeComponent sets Name.
            _exposuresBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 200, "swExposuresTable");

            InitializeComponent();

            _dgv.CellMouseDoubleClick += _dgv_CellMouseDoubleClick;
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            SetupDisplayColumns();
        }

        /// <summary>
        /// Runs for each buffered signal; the EmptyBufferType payload carries nothing. While
        /// hidden, every signal is dropped: the first one only sets _dataCleared, and later ones
        /// return at once. While visible, the flag is reset and the grid is handed the current
        /// display list. ObjectDisposedException is counted and logged now and then. Any other
        /// exception goes to SWFunnel as an Error-level feedback message and is not rethrown.
        /// </summary>
        async Task action(EmptyBufferType empty)
        {
            try
            {
                // Already hidden and flagged: skip without touching any state.
                if (!Visible && _dataCleared == true)
                    return;

                // First signal since the control was hidden: record the flag and skip.
                // VisibleChanged enqueues a new signal once the control is shown again.
                if (!Visible && _dataCleared == false)
                {
                    _dataCleared = true;
                    return;
                }

                _dataCleared = false;

                // Replaces the grid's whole underlying list with the current snapshot from
                // DOM_Exposures; the HideDustFilter registered in Load applies to the rows shown.
                await _dgv.UpdateUnderlyingDataList(DOM_Exposures.Instance.GetDisplayList());
            }
            catch (ObjectDisposedException)
            {
                // {Name} in the message below resolves to this class's own Name property, so it
                // reads as the grid name ending in "_UnderlyingGrid".
                _objectDisposedExceptionCounter++;

                //Debug builds pry these out, and they can be swallowed
                if (_objectDisposedExceptionCounter % 5 == 0)
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");

                return;
            }
            catch (Exception e)
            {
                // Failures other than disposal go to SWFunnel as user-facing feedback at Error
                // level instead of the logger.
                await WinFormsServiceProvider.SWFunnel.AppFeedback(e.Message, MITEVEX.Models.Logging.LoggerLevel.Error);
            }
        }

        /// <summary>
        /// Settings can change at any time. The dust band is symmetric around zero: a DustLimit of
        /// 10 gives Value -10 and Value2 10. The filter operator is refreshed here from HideDust,
        /// and the band limits from DustLimit.
        /// </summary>
        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            // All three filter fields are written before ProcessUpdate so the grid never
            // reprocesses with an operator from the new settings and bounds from the old ones.
            try
            {
                HideDustFilter.FilterOperator = UserSettings.Instance.HideDust ? FilterOperator.NotBetween : FilterOperator.NoFilter;
                HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
                HideDustFilter.Value2 = UserSettings.Instance.DustLimit;
                // Reprocesses the rows already loaded so the new filter applies right away,
                // without waiting for the next buffer signal.
                await _dgv.ProcessUpdate(true, true, true);
            }
            catch (Exception x)
            {
                // This is an async void handler, so an exception that escaped here would go to the
                // UI synchronization context; the nested try stops a failing logger from doing
                // that.
                try { await WinFormsServiceProvider.Logger.Error(x); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// A double-click on a single, non-group data row opens the trade DMA window for that row,
        /// but only when the row and its account resolve and the user may trade on its exchange.
        /// Balance rows open their own instrument directly. Other rows are matched to a tradeable
        /// spot instrument whose base is the row's coin; if more than one matches, the user picks
        /// from a dialog.
        /// </summary>
        private async void _dgv_CellMouseDoubleClick(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // RowIndex -1 is the column header row in a DataGridView, which has no exposure
                // behind it.
                if (e.RowIndex == -1)
                    return;

                if (_dgv.SelectedRows.Count != 1)
                    return;

                // Group rows are aggregates built by grid grouping and have no single exposure or
                // account to trade, so they are ignored.
                if (((DisplayRow<DisplayExposure>)_dgv.SelectedRows[0].Tag).IsGroup)
                    return;

                // On failure this helper has already shown a critical toast and logged the reason,
                // so the handler only has to return.
                var expacc = await TryGetExposureAndAccountForTrading();
                if (!expacc.success)
                    return;

                //Switch instrument

                if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(expacc.exposure.ExchangeName))
                    return;

                // Balance rows already carry the instrument's SymbolSW, so the DMA window opens on
                // that instrument, using the kind from the resolved instrument and the exchange
                // symbol from the row.
                if (expacc.exposure.DataType == SWDataType.Balances)
                {
                    // If the account cannot resolve the row's SymbolSW, the failure is logged but
                    // no message is shown to the user.
                    if (!expacc.account.IBob.TryGetSWInstrument(expacc.exposure.SymbolSW, out var ticker))
                    {
                        await WinFormsServiceProvider.Logger.Error($"Could not retrive SWInstrument with SymbolSW {expacc.exposure.SymbolSW} to open DMA from exposures table");
                        return;
                    }

                    await frmSandwich.RunningInstance.ShowTradeDMA(expacc.account.SWExchangeInfo.KeyDTO, expacc.exposure.SymbolExchange, ticker.InstrumentKind, true);
                    return;
                }

                //position row

                var accIns = expacc.account.GetAccountInstruments();
                MITEVEX.Models.DTO.Public.SWInstrumentDTO? selectedInstrument = null;

                // Keeps only spot instruments that are tradeable at both the instrument and the
                // account level, whose base is the row's coin and whose quote is in
                // Statics.PopularQuoteCurrencies. For example, a coin row with one popular-quote
                // spot market gives one match and no dialog.
                var accInsForCoin = accIns.Where(x => x.InstrumentKind == InstrumentKind.Spot && x.SWInstrumentTradeable == true && x.AccountInstrumentTradeable == true && x.BaseCurrency == expacc.exposure.Coin && Statics.PopularQuoteCurrencies.Contains(x.QuoteCurrency)).ToList();
                // No match: tell the user and stop, because there is nothing to open.
                if (accInsForCoin.IsNullOrEmpty())
                {
                    swMessageBox.Show($"Cannot find an instrument on exchange {expacc.exposure.ExchangeName} with {expacc.exposure.Coin} as the base currency.", "No valid instrument found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else if (accInsForCoin.Count > 1)
                {
                    // Several matches: the user chooses. Closing or cancelling the dialog ends the
                    // handler, and the using block disposes the form on either path.
                    using (var frm = new frmSelectSpotInstrument(accInsForCoin))
                        if (frm.ShowDialog() != DialogResult.OK) return;
                        else selectedInstrument = frm.SelectedInstrument;
                }
                else
                {
                    // The list has exactly one element on this branch, so Single returns it
                    // without throwing.
                    selectedInstrument = accInsForCoin.Single();
                }

                // Guards the case where the dialog returned OK but SelectedInstrument was left
                // null.
                if (selectedInstrument == null)
                    return;
                else if (!expacc.account.IBob.TryGetSWInstrument(selectedInstrument.SymbolSW, out var swInstrument))
                {
                    await WinFormsServiceProvider.Logger.Error($"Could not retrive SWInstrument with SymbolSW {selectedInstrument.SymbolSW} to open DMA from exposures table");
                    return;
                }
                else
                {
                    // Unlike the balance path, the exchange symbol here comes from the resolved SW
                    // instrument, not from the exposure row.
                    await frmSandwich.RunningInstance.ShowTradeDMA(expacc.account.SWExchangeInfo.KeyDTO, swInstrument.SymbolExchange, swInstrument.InstrumentKind, true);
                    return;
                }
            }
            catch (Exception x)
            {
                // Error_UI is used here, as in VisibleChanged; the nested try keeps a logging
                // failure from escaping this async void handler.
                try { await WinFormsServiceProvider.Logger.Error_UI(x); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Chains TryGetExposure and TryGetAccountFromExposure. The first failure shows a critical
        /// toast with that step's message, logs the same message, and returns success false. The
        /// account is null if the exposure step failed, and may be non-null if the account was
        /// found but not ready, so callers must check success before using either value.
        /// </summary>
        async Task<(bool success, DisplayExposure exposure, ISWExchange account)> TryGetExposureAndAccountForTrading()
        {
            // Starts as null so the tuple can be returned when the exposure lookup fails before
            // any account lookup.
            ISWExchange? swExchange = null;

            if (!TryGetExposure(out DisplayExposure exposure, out string? message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Critical);
                await WinFormsServiceProvider.Logger.Error(message);
                return (false, exposure, swExchange);
            }

            if (!TryGetAccountFromExposure(exposure, out swExchange, out message))
            {
                ToastManager.Instance.ShowToast(message, ToastType.Critical);
                await WinFormsServiceProvider.Logger.Error(message);
                return (false, exposure, swExchange);
            }

            return (true, exposure, swExchange);
        }

        /// <summary>
        /// Succeeds only when exactly one grid row is selected and its Tag holds a DisplayRow whose
        /// Row is not null. Both failures give the same reload message; on failure, exposure is
        /// null or holds the null Row.
        /// </summary>
        bool TryGetExposure(out DisplayExposure exposure, out string message)
        {
            exposure = null;
            message = "";

            if (_dgv.SelectedRows.Count != 1)
            {
                message = "Could not find exposure! Reload exchange and try again.";
                return false;
            }

            // Assumes every selected row's Tag is a DisplayRow<DisplayExposure>; the cast throws
            // for any other Tag.
            exposure = ((DisplayRow<DisplayExposure>)(_dgv.SelectedRows[0].Tag)).Row;

            if (exposure == null)
            {
                message = "Could not find exposure! Reload exchange and try again.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the account through SubWay by the exposure's ApiKeyUniqueId, then requires the
        /// account to be fully loaded and ready. Each failure sets its own user-facing message.
        /// </summary>
        bool TryGetAccountFromExposure(DisplayExposure exposure, out ISWExchange? swExchange, out string message)
        {
            message = "";

            if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(exposure.ApiKeyUniqueId, out swExchange))
            {
                message = "It would seem that this account is no longer loaded. Please reload it and try again.";
                return false;
            }

            // An account found but still loading counts as a failure; swExchange keeps the found
            // instance in that case.
            if (!swExchange.SWExchangeInfo.IsFullyLoadedAndReady)
            {
                message = $"The associated account has not finished loading yet.\r\n\r\nPlease try again when it is done loading.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exposes the grid's live column list, so changes made through it act on the grid's
        /// columns.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns { get { return _dgv.DisplayColumns; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table { get { return this; } }

        /// <summary>
        /// The concrete grid exposed through the IswDataGridView interface, for example to the Load
        /// handler when it looks up the dust filter column.
        /// </summary>
        public IswDataGridView DataGrid
        {
            get
            {
                return _dgv;
            }
        }

        /// <summary>
        /// Hides Control.Name, and the getter returns the grid's name rather than the value that
        /// was set. Setting "Foo" stores "Foo" in base.Name, "Foo_UnderlyingGrid" in the grid and
        /// "swTable_Foo_Exposures" in the buffer, and reading Name then gives "Foo_UnderlyingGrid".
        /// Code that holds this control as a Control reads base.Name instead.
        /// </summary>
        public new string Name
        {
            get
            {
                return _dgv.Name;
            }
            set
            {
                base.Name = value;
                _dgv.Name = value + "_UnderlyingGrid";
                _exposuresBuffer.Name = "swTable_" + value + "_Exposures";
            }
        }

        /// <summary>
        /// Builds 23 columns with indices 0 to 22 and hands them to the grid in one call. Amounts
        /// in the coin are suffixed with the row's Coin, and the "(User)" twins with the row's
        /// UserCurrency. Site, Classification, Symbol, Symbol (Exch) and ApiKeyUniqueId start
        /// hidden. Effective_Exposure_UC must stay bound here, because the Load handler throws if
        /// it cannot find that column.
        /// </summary>
        void SetupDisplayColumns()
        {
            List<DisplayColumn> displayColumnsList = new List<DisplayColumn>();

            DisplayColumn visibleDisplayColumn = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.ExchangeName)),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 106,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Prefixes each cell with an image that ImageUtils.GetExchangeImage picks from the
            // row's ExchangeName.
            Affix.AddImageAffix(AffixType.Prefix, visibleDisplayColumn, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.ExchangeName)), true, ImageUtils.GetExchangeImage, "Icon", true);
            displayColumnsList.Add(visibleDisplayColumn);

            displayColumnsList.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.ExchangeSite)),
                ColumnHeader = "Site",
                IsVisible = false,
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 63,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            DisplayColumn classification = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Classification)),
                ColumnHeader = "Classification",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 2,
                ColumnWidth = 50
            };
            displayColumnsList.Add(classification);

            DisplayColumn accountName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.AccountName)),
                ColumnHeader = "Acc. Name",
                AllowGroupBy = true,
                ColumnIndex = 3,
                ColumnWidth = 140,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumnsList.Add(accountName);

            DisplayColumn symbolSW = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.SymbolSW)),
                ColumnHeader = "Symbol",
                IsVisible = false,
                AllowGroupBy = true,
                ToolTipText = "A generalised symbol in Sandwich that has consistency across instruments and exchanges",
                ColumnIndex = 4,
                ColumnWidth = 82,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // The icon for the SW symbol comes from the row's Coin, not from the symbol itself.
            Affix.AddImageAffix(AffixType.Prefix, symbolSW, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), true, ImageUtils.GetCoinImage, "Icon", true);
            displayColumnsList.Add(symbolSW);

            DisplayColumn symbolExchange = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.SymbolExchange)),
                ColumnHeader = "Symbol (Exch)",
                IsVisible = false,
                AllowGroupBy = true,
                ToolTipText = "The symbol of the instrument as reported by the exchange",
                ColumnIndex = 5,
                ColumnWidth = 82,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Uses the same Coin-based icon as the Symbol column.
            Affix.AddImageAffix(AffixType.Prefix, symbolExchange, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), true, ImageUtils.GetCoinImage, "Icon", true);
            displayColumnsList.Add(symbolExchange);

            DisplayColumn coin = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)),
                ColumnHeader = "Coin",
                AllowGroupBy = true,
                ColumnIndex = 6,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            Affix.AddImageAffix(AffixType.Prefix, coin, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), true, ImageUtils.GetCoinImage, "Icon", true);
            displayColumnsList.Add(coin);

            DisplayColumn underlying = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Underlying)),
                ColumnHeader = "Underlying",
                AllowGroupBy = true,
                ColumnIndex = 7,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // This icon comes from Underlying, so it can differ from the Coin icon on the same
            // row.
            Affix.AddImageAffix(AffixType.Prefix, underlying, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Underlying)), true, ImageUtils.GetCoinImage, "Icon", true);
            displayColumnsList.Add(underlying);

            displayColumnsList.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.DataType)),
                ColumnHeader = "Bal/Pos",
                AllowGroupBy = true,
                ColumnIndex = 8,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            displayColumnsList.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)),
                ColumnHeader = "UserCurrency",
                AllowGroupBy = true,
                ColumnIndex = 9,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            displayColumnsList.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Side)),
                ColumnHeader = "Side",
                AllowGroupBy = true,
                ColumnIndex = 10,
                ColumnWidth = 65,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            });

            // Wallet, NAV and Total, in both coin and user currency, set HideInPrivacyMode; the
            // UPnL and Positions columns do not.
            DisplayColumn eeFromWalletBalance = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromWalletBalance)),
                ColumnHeader = "Wallet",
                DisplayZeroValuesAsBlank = true,
                DefaultFormat = "G",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnIndex = 11,
                ColumnWidth = 158,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };
            // The currency suffix text comes from the row's Coin, coloured by
            // GetCurrencySuffixFontColour.
            Affix.AddTextAffix(AffixType.Suffix, eeFromWalletBalance, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeFromWalletBalance);

            // Bound to EE_FromUPnL, despite the variable name, and shown under the "UPnL" header.
            DisplayColumn effectiveExposure = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromUPnL)),
                ColumnHeader = "UPnL",
                ToolTipText = "The UPnL on a positional level is allocated to the balance of the settlement currency.",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 12,
                ColumnWidth = 105,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
            };
            Affix.AddTextAffix(AffixType.Suffix, effectiveExposure, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(effectiveExposure);

            DisplayColumn nav = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromNAV)),
                ColumnHeader = "NAV",
                ToolTipText = "NAV = Wallet + UPnL",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 13,
                ColumnWidth = 100
            };
            Affix.AddTextAffix(AffixType.Suffix, nav, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(nav);

            // Bound to EE_FromPositions; the variable name notional does not match the header
            // "Positions".
            DisplayColumn notional = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromPositions)),
                ColumnHeader = "Positions",
                ToolTipText = "Effective Exposure from Positions\nAggregated if positions are in hedge mode",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 14,
                ColumnWidth = 100,
            };
            Affix.AddTextAffix(AffixType.Suffix, notional, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(notional);

            DisplayColumn eeTotal = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Effective_Exposure)),
                ColumnHeader = "Total",
                ToolTipText = "Total Effective Exposure = NAV + Positions",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 15,
                ColumnWidth = 100,
            };
            Affix.AddTextAffix(AffixType.Suffix, eeTotal, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Coin)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeTotal);

            DisplayColumn eeFromWalletBalanceUC = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromWalletBalance_UC)),
                ColumnHeader = "Wallet (User)",
                DisplayZeroValuesAsBlank = true,
                DefaultFormat = "G",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnIndex = 16,
                ColumnWidth = 158,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight
            };
            // From here on, suffixes come from UserCurrency, because these columns hold amounts
            // converted to the user's currency.
            Affix.AddTextAffix(AffixType.Suffix, eeFromWalletBalanceUC, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeFromWalletBalanceUC);

            DisplayColumn eeFromUPnLUC = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromUPnL_UC)),
                ColumnHeader = "UPnL (User)",
                ToolTipText = "The UPnL on a positional level is allocated to the balance of the settlement currency.",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                DefaultFormat = "N8",
                ColumnFormatting_AllowUserToSetFormat = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 17,
                ColumnWidth = 105,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
            };
            Affix.AddTextAffix(AffixType.Suffix, eeFromUPnLUC, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeFromUPnLUC);

            DisplayColumn eeFromNAVUC = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromNAV_UC)),
                ColumnHeader = "NAV (User)",
                ToolTipText = "NAV = Wallet + UPnL. Displayed in terms of User Currency",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 18,
                ColumnWidth = 100
            };
            Affix.AddTextAffix(AffixType.Suffix, eeFromNAVUC, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeFromNAVUC);

            DisplayColumn notionalUC = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.EE_FromPositions_UC)),
                ColumnHeader = "Positions (User)",
                ToolTipText = "Effective Exposure from Positions in terms of User Currency\nAggregated if positions are in hedge mode",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 19,
                ColumnWidth = 100
            };
            Affix.AddTextAffix(AffixType.Suffix, notionalUC, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(notionalUC);

            // This is the column the Load handler picks for HideDustFilter, so rows are shown or
            // hidden by their total in user currency.
            DisplayColumn eeTotalUC = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Effective_Exposure_UC)),
                ColumnHeader = "Total (User)",
                ToolTipText = "Total Effective Exposure = NAV + Positions. Displayed in terms of User Currency",
                DisplayZeroValuesAsBlank = true,
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ColumnFormatting_AllowUserToSetFormat = true,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                HideInPrivacyMode = true,
                ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
                ColumnIndex = 20,
                ColumnWidth = 100
            };
            Affix.AddTextAffix(AffixType.Suffix, eeTotalUC, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
            displayColumnsList.Add(eeTotalUC);

            // P2 multiplies by 100 and keeps two decimals, so 0.1234 is shown as 12.34 %. Users
            // cannot change this column's format.
            displayColumnsList.Add(new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Perc_EE)),
                ColumnHeader = "% EE",
                ColumnIndex = 21,
                ColumnWidth = 80,
                ToolTipText = "Percentage Effective Nominal Exposure",
                ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
                ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
                DisplayZeroValuesAsBlank = true,
                DefaultFormat = "P2",
                ColumnFormatting_AllowUserToSetFormat = false
            });

            // Kept in the column set but hidden, and users cannot make it visible.
            DisplayColumn apiKeyUniqueId = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.ApiKeyUniqueId)),
                ColumnHeader = nameof(DisplayExposure.ApiKeyUniqueId),
                ColumnIndex = 22,
                IsVisible = false,
                AllowUserToChangeVisibility = false
            };
            displayColumnsList.Add(apiKeyUniqueId);

            // Hands the whole list to the grid in one call.
            _dgv.SetDisplayColumns(displayColumnsList);
        }

        private async void swExposuresTable_LoadAsync(object sender, EventArgs e)
        {
            try
            {
                // Finds the filter column by comparing PropertyInfo objects from the same type.
                // SingleOrDefault returns null when there is no match and throws if there are two
                // or more matches.
                HideDustFilter.FilterByColumn = DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayExposure).GetProperty(nameof(DisplayExposure.Effective_Exposure_UC)));
                // A missing column is thrown here so it lands in the catch and gets logged; the
                // filter is then never added and the buffer never subscribed, so the grid receives
                // no updates.
                if (HideDustFilter.FilterByColumn == null)
                    throw new NullReferenceException();
                // Uses the same rule as Instance_OnSettingsChanged: a DustLimit of 10 sets
                // NotBetween with bounds -10 and 10, and with HideDust off the operator is
                // NoFilter while the bounds are still filled in.
                if (UserSettings.Instance.HideDust)
                    HideDustFilter.FilterOperator = FilterOperator.NotBetween;
                else
                    HideDustFilter.FilterOperator = FilterOperator.NoFilter;
                HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
                HideDustFilter.Value2 = UserSettings.Instance.DustLimit;

                // Added once; later settings changes mutate this same instance instead of adding
                // another.
                _dgv.Filters.Add(HideDustFilter);

                // Subscribing comes last, so the first update already runs through the dust
                // filter.
                DOM_Exposures.Instance.SubscribeToDisplayListUpdated(_exposuresBuffer);
            }
            catch (Exception x)
            {
                try { await WinFormsServiceProvider.Logger.Error(x); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Detaches from the UserSettings singleton, because otherwise that long-lived instance
        /// keeps a reference to this control and calls its handler after disposal. The buffer is
        /// then handed back to the buffer manager. These steps run whether disposing is true or
        /// false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            DOM_Exposures.Instance.UnSubscribeToAutomationReadyStateChanged(this._exposuresBuffer.Id);
            // Hands the buffer back to the manager that created it in the constructor.
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(this._exposuresBuffer);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Any signal that arrived while the control was hidden was dropped in action, so showing
        /// the control enqueues a new one to pull the current list. Hiding enqueues nothing.
        /// </summary>
        private async void swExposuresTable_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (Visible)
                    await _exposuresBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception x)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(x); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sets font-based autoscaling and assigns Name through this class's Name setter, which
        /// also renames the grid and the buffer. It then hooks Load, which sets up the filter and
        /// subscription, and VisibleChanged, which refreshes the grid when the control is shown.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swExposuresTable";
            Load += swExposuresTable_LoadAsync;
            VisibleChanged += swExposuresTable_VisibleChanged;
            ResumeLayout(false);
        }
    }
}
