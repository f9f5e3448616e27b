/*
 * Shows a grid of exposure rows, one per account, coin and balance-or-position, with values in
 * native and user currency. The constructor builds the grid and an update buffer, then adds 22
 * column definitions. On Load, the control adds the dust filter and subscribes to exposure list
 * changes. Each list change or return to visibility puts an empty marker into the buffer. The
 * buffer's callback pulls the current list from DOM_Exposures and pushes it into the grid. A
 * settings change resets the dust band and reprocesses the grid. Dispose removes both
 * subscriptions and releases the buffer.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms;

public class swExposuresTable : UserControl, IswTable
{
  /// <summary>
  /// Row filter on the "Total (User)" column. On Load it is bound to that column and added to the
  /// grid. Its band runs from minus DustLimit to plus DustLimit. Its operator is chosen once, on
  /// Load, from UserSettings.HideDust.
  /// </summary>
  public FilterBy HideDustFilter { get; } = new FilterBy();

  /// <summary>
  /// The grid and the buffer must exist before InitializeComponent runs. InitializeComponent
  /// assigns Name, and this class's Name setter writes to both _dgv.Name and _exposuresBuffer.Name.
  /// If the order were swapped, that setter would throw a NullReferenceException.
  /// </summary>
  public swExposuresTable()
  {
    _dgv = new swDataGridView<DisplayExposure>(this);
    // The buffer carries only EmptyBufferType markers with no payload. Each run of action
    // therefore reads the latest display list itself, rather than data sent with the marker.
    _exposuresBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(action, 200, "swExposuresTableBuffer");
    InitializeComponent();
    UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
    SetupDisplayColumns();
  }

  /// <summary>
  /// Buffer callback that refreshes the grid. While the control is hidden, it does not touch the
  /// grid: the first hidden run flips _dataCleared to true, and later hidden runs return at once. A
  /// visible run clears the flag and replaces the grid's rows with DOM_Exposures' current display
  /// list.
  /// </summary>
  private async Task action(EmptyBufferType empty)
  {
    try
    {
      // Hidden and already flagged: nothing to do. The VisibleChanged handler enqueues a fresh
      // marker once the control is shown again.
      if (!Visible && _dataCleared) return;

      if (!Visible && (_dataCleared == false))
      {
        _dataCleared = true;
        return;
      }

      _dataCleared = false;
      // The list is fetched at run time, not when the marker was queued. So several markers queued
      // close together all show the newest data.
      await _dgv.UpdateUnderlyingDataList(DOM_Exposures.Instance.GetDisplayList());
    }
    catch (ObjectDisposedException) { }
    catch (Exception ex)
    {
      Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error);
    }
  }

  /// <summary>
  /// Handles a settings change. It resets the dust band only, not the filter operator, so a change
  /// to HideDust takes effect on the next Load. For example, DustLimit 10 gives Value -10 and
  /// Value2 10. Because the handler is async void, exceptions are caught here, since nothing awaits
  /// it.
  /// </summary>
  private async void Instance_OnSettingsChanged(object sender, EventArgs e)
  {
    try
    {
      HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
      HideDustFilter.Value2 = UserSettings.Instance.DustLimit;
      await _dgv.ProcessUpdate(true, true, true);
    }
    catch (Exception ex)
    {
      Loggers.Instance?.LoggerSync?.Error(ex);
    }
  }

  /// <summary>
  /// Passes through the grid's live column list, so changes made here act on the grid's own
  /// columns.
  /// </summary>
  public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

  /// <summary>
  /// These attributes keep the designer from showing this member or writing it into generated code.
  /// </summary>
  [Browsable(false)]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public Control Table => this;

  public IswDataGridView DataGrid => _dgv;

  /// <summary>
  /// Hides Control.Name so that one assignment also names the inner grid and the buffer. The getter
  /// returns the grid's name, not base.Name. For example, setting "Exposures" makes base.Name
  /// "Exposures", the grid "Exposures_UnderlyingGrid" and the buffer "swTable_Exposures_Buffer".
  /// Reading Name afterwards returns "Exposures_UnderlyingGrid".
  /// </summary>
  public new string Name
  {
    get { return _dgv.Name; }
    set
    {
      base.Name = value;
      _dgv.Name = value + "_UnderlyingGrid";
      _exposuresBuffer.Name = "swTable_" + value + "_Buffer";
    }
  }
  /// <summary>
  /// Builds every column definition in display order and hands the list to the grid once.
  /// ColumnIndex runs from 0 to 21, matching the order of Add calls. Each column is bound by a
  /// DisplayExposure property name passed to Type.GetProperty. If that property is renamed,
  /// GetProperty returns null and the column loses its binding.
  /// </summary>
  private void SetupDisplayColumns()
  {
    var columns = new List<DisplayColumn>();
    //exchange
    var column = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("ExchangeName"),
      ColumnHeader = "Exchange",
      AllowGroupBy = true,
      ColumnIndex = 0,
      ColumnWidth = 106,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    };
    // Puts the exchange's icon before the exchange name. The image is chosen by
    // ImageUtils.GetExchangeImage from the same ExchangeName property.
    Affix.AddImageAffix(AffixType.Prefix, column, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty("ExchangeName"), true, ImageUtils.GetExchangeImage, "Icon", true);
    columns.Add(column);
    //exch & site
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("ExchangeSite"),
      ColumnHeader = "Site",
      IsVisible = false,
      AllowGroupBy = true,
      ColumnIndex = 1,
      ColumnWidth = 63,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    });
    // Kept in a local but used only through the list, like the other column2 to column15 locals.
    var classColumn = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Classification"),
      ColumnHeader = "Classification",
      AllowGroupBy = true,
      IsVisible = false,
      ColumnIndex = 2,
      ColumnWidth = 50
    };
    columns.Add(classColumn);
    //exchange account name
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("AccountName"),
      ColumnHeader = "Acc. Name",
      AllowGroupBy = true,
      ColumnIndex = 3,
      ColumnWidth = 140,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    });
    //symbol in sandwich
    var column2 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("SymbolSW"),
      ColumnHeader = "Symbol",
      IsVisible = false,
      AllowGroupBy = true,
      ToolTipText = "A generalised symbol in Sandwich that has consistency across instruments and exchanges",
      ColumnIndex = 4,
      ColumnWidth = 82,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    };
    // The icon is looked up from Coin, not from SymbolSW, so every symbol form of one coin shows
    // the same image.
    Affix.AddImageAffix(AffixType.Prefix, column2, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty("Coin"), true, ImageUtils.GetCoinImage, "Icon", true);
    columns.Add(column2);
    //symbol on exchange
    var column3 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("SymbolExchange"),
      ColumnHeader = "Symbol (Exch)",
      IsVisible = false,
      AllowGroupBy = true,
      ToolTipText = "The symbol of the instrument as reported by the exchange",
      ColumnIndex = 5,
      ColumnWidth = 82,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
    };
    // Uses the same Coin-based icon as the Symbol column, even though this column shows the
    // exchange's own symbol.
    Affix.AddImageAffix(AffixType.Prefix, column3, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty("Coin"), true, ImageUtils.GetCoinImage, "Icon", true);
    columns.Add(column3);
    //coin
    var column4 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Coin"),
      ColumnHeader = "Coin",
      AllowGroupBy = true,
      ColumnIndex = 6,
      ColumnWidth = 65,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
    };
    // Prefixes the coin's icon to the coin name.
    Affix.AddImageAffix(AffixType.Prefix, column4, DisplayColumnAffixType.Image, typeof(DisplayExposure).GetProperty("Coin"), true, ImageUtils.GetCoinImage, "Icon", true);
    columns.Add(column4);
    //type
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("DataType"),
      ColumnHeader = "Bal/Pos",
      AllowGroupBy = true,
      ColumnIndex = 7,
      ColumnWidth = 65,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    });
    //user currency
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("UserCurrency"),
      ColumnHeader = "UserCurrency",
      AllowGroupBy = true,
      ColumnIndex = 8,
      ColumnWidth = 65,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    });
    //side
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Side"),
      ColumnHeader = "Side",
      AllowGroupBy = true,
      ColumnIndex = 9,
      ColumnWidth = 65,
      ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
    });
    //balance
    var column5 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromWalletBalance"),
      ColumnHeader = "Wallet",
      DisplayZeroValuesAsBlank = true,
      DefaultFormat = "G",
      ColumnFormatting_AllowUserToSetFormat = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnIndex = 10,
      ColumnWidth = 158,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
    };
    // Appends the Coin value as a currency suffix after the wallet amount. Its font colour comes
    // from GetCurrencySuffixFontColour. The other native-amount columns, UPnL through Total, use
    // the same suffix.
    Affix.AddTextAffix(AffixType.Suffix, column5, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("Coin"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column5);
    //upnl
    var column6 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromUPnL"),
      ColumnHeader = "UPnL",
      ToolTipText = "The UPnL on a positional level is allocated to the balance of the settlement currency.",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      DefaultFormat = "N8",
      ColumnFormatting_AllowUserToSetFormat = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 11,
      ColumnWidth = 105,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
    };
    // Same Coin suffix as the Wallet column. Unlike Wallet, NAV and Total, this column does not
    // set HideInPrivacyMode.
    Affix.AddTextAffix(AffixType.Suffix, column6, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("Coin"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column6);
    //nav
    var column7 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromNAV"),
      ColumnHeader = "NAV",
      ToolTipText = "NAV = Wallet + UPnL",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 12,
      ColumnWidth = 100
    };
    // Same Coin suffix as the Wallet column. No DefaultFormat is set here, so the Magnitude
    // formatting decides how the value looks.
    Affix.AddTextAffix(AffixType.Suffix, column7, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("Coin"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column7);
    //positions
    var column8 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromPositions"),
      ColumnHeader = "Positions",
      ToolTipText = "Effective Exposure from Positions\nAggregated if positions are in hedge mode",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 13,
      ColumnWidth = 100
    };
    // Same Coin suffix. Positions, like UPnL, stays visible in privacy mode.
    Affix.AddTextAffix(AffixType.Suffix, column8, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("Coin"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column8);
    //total
    var column9 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Effective_Exposure"),
      ColumnHeader = "Total",
      ToolTipText = "Total Effective Exposure = NAV + Positions",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 14,
      ColumnWidth = 100
    };
    // Same Coin suffix. The dust filter is bound to the Total (User) column further down, not to
    // this one.
    Affix.AddTextAffix(AffixType.Suffix, column9, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("Coin"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column9);
    // ====================================
    // ========== User Currency ===========
    // ====================================
    //balance UC
    var column10 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromWalletBalance_UC"),
      ColumnHeader = "Wallet (User)",
      DisplayZeroValuesAsBlank = true,
      DefaultFormat = "G",
      ColumnFormatting_AllowUserToSetFormat = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnIndex = 15,
      ColumnWidth = 158,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
    };
    // The user-currency columns take their suffix from UserCurrency instead of Coin. So a row's
    // native and converted amounts carry different currency labels.
    Affix.AddTextAffix(AffixType.Suffix, column10, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("UserCurrency"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column10);
    //upnl UC
    var column11 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromUPnL_UC"),
      ColumnHeader = "UPnL (User)",
      ToolTipText = "The UPnL on a positional level is allocated to the balance of the settlement currency.",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      DefaultFormat = "N8",
      ColumnFormatting_AllowUserToSetFormat = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 16,
      ColumnWidth = 105,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen
    };
    // UserCurrency suffix on the converted UPnL, formatted like the native UPnL column.
    Affix.AddTextAffix(AffixType.Suffix, column11, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("UserCurrency"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column11);
    //nav UC
    var column12 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromNAV_UC"),
      ColumnHeader = "NAV (User)",
      ToolTipText = "NAV = Wallet + UPnL. Displayed in terms of User Currency",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 17,
      ColumnWidth = 100
    };
    // UserCurrency suffix on the converted NAV.
    Affix.AddTextAffix(AffixType.Suffix, column12, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("UserCurrency"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column12);
    //positions UC
    var column13 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("EE_FromPositions_UC"),
      ColumnHeader = "Positions (User)",
      ToolTipText = "Effective Exposure from Positions in terms of User Currency\nAggregated if positions are in hedge mode",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 18,
      ColumnWidth = 100
    };
    // UserCurrency suffix on the converted positions value.
    Affix.AddTextAffix(AffixType.Suffix, column13, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("UserCurrency"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    columns.Add(column13);
    //total UC
    var column14 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Effective_Exposure_UC"),
      ColumnHeader = "Total (User)",
      ToolTipText = "Total Effective Exposure = NAV + Positions. Displayed in terms of User Currency",
      DisplayZeroValuesAsBlank = true,
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ColumnFormatting_AllowUserToSetFormat = true,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      HideInPrivacyMode = true,
      ColumnFormatting_SelectedFormat = ColumnFormatting.Magnitude,
      ColumnIndex = 19,
      ColumnWidth = 100
    };
    // UserCurrency suffix on the converted total. Load finds this column by its
    // Effective_Exposure_UC binding to attach the dust filter.
    Affix.AddTextAffix(AffixType.Suffix, column14, DisplayColumnAffixType.Text, typeof(DisplayExposure).GetProperty("UserCurrency"), null, true,
      CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency", true);
    // If this column is removed or rebound, Load's lookup finds nothing. The filter and the
    // list-update subscription are then never set up.
    columns.Add(column14);

    //% Nominal Exposure
    columns.Add(new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("Perc_EE"),
      ColumnHeader = "% EE",
      ColumnIndex = 20,
      ColumnWidth = 80,
      ToolTipText = "Percentage Effective Nominal Exposure",
      ColumnAlignment = DataGridViewContentAlignment.MiddleRight,
      ConditionalGroupRowCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      ConditionalCellStyle = CustomDataGridViewCommon.NegativePositiveRedGreen,
      DisplayZeroValuesAsBlank = true,
      DefaultFormat = "P2",
      ColumnFormatting_AllowUserToSetFormat = false
    });
    //api key id
    var column15 = new DisplayColumn()
    {
      DataBoundProperty = typeof(DisplayExposure).GetProperty("ApiKeyUniqueId"),
      ColumnHeader = "ApiKeyUniqueId",
      ColumnIndex = 21,
      IsVisible = false,
      AllowUserToChangeVisibility = false,
    };
    // A hidden column the user cannot show, kept so each row carries its API key id.
    columns.Add(column15);
    

    // Must run before Load, because Load searches _dgv.DisplayColumns for the filter's column.
    _dgv.SetDisplayColumns(columns);

  }


  [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
  private async void swExposuresTable_LoadAsync(object sender, EventArgs e)
  {
    try
    {
      // The lookup compares PropertyInfo objects. It finds a match only when the column was built
      // from the same property of DisplayExposure.
      HideDustFilter.FilterByColumn = _dgv.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayExposure).GetProperty("Effective_Exposure_UC"));

      if (HideDustFilter.FilterByColumn == null) throw new NullReferenceException();

      // With HideDust on, rows whose user-currency total lies inside the band are filtered out.
      // For example, with DustLimit 10, a total of -3 is hidden and 25 is shown. With HideDust
      // off, NoFilter applies, and the band values are still set but have no effect.
      if (UserSettings.Instance.HideDust)
      {
        HideDustFilter.FilterOperator = FilterOperator.NotBetween;
      }
      else
      {
        HideDustFilter.FilterOperator = FilterOperator.NoFilter;
      }
      HideDustFilter.Value = UserSettings.Instance.DustLimit * -1;
      HideDustFilter.Value2 = UserSettings.Instance.DustLimit;
      // Added after its operator and band are set. The Add happens only on Load, so the filter is
      // not registered twice.
      _dgv.Filters.Add(HideDustFilter);

      // The subscription is made here, after the filter exists. Exposure list changes raised
      // before Load are not seen.
      DOM_Exposures.Instance.DisplayListUpdated += Instance_DisplayListUpdated;

    }
    catch (Exception ex)
    {
      Loggers.Instance?.LoggerSync?.Error(ex);
    }
  }

  /// <summary>
  /// Turns every exposure list change into one buffer marker. The buffer, not this handler, then
  /// runs the grid refresh. Exceptions are caught because an async void handler has no caller to
  /// receive them.
  /// </summary>
  private async void Instance_DisplayListUpdated(object sender, EventArgs a)
  {
    try
    {
      await _exposuresBuffer.Enqueue(EmptyBufferType.Empty);
    }
    catch (Exception ex)
    {
      Loggers.Instance?.LoggerSync?.Error_UI(ex);
    }
  }

  /// <summary>
  /// Unsubscribing from the two singletons keeps them from holding references to this control after
  /// disposal. Removing a handler that was never added, as when Load did not run, has no effect.
  /// components is never assigned in this class, so that branch does nothing here.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
    DOM_Exposures.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
    // Releases the buffer before base.Dispose. Any callback that still reaches a disposed object
    // ends in action's ObjectDisposedException catch.
    BufferManager.Instance.DisposeOfBuffer(_exposuresBuffer);
    base.Dispose(disposing);

  }

  /// <summary>
  /// Only the change to visible matters. Queuing a marker then refreshes the grid with whatever
  /// changed while it was hidden. The change to hidden needs no work, because action skips hidden
  /// runs.
  /// </summary>
  private async void swExposuresTable_VisibleChanged(object sender, EventArgs e)
  {
    try
    {
      if (Visible == false) return;
      await _exposuresBuffer.Enqueue(EmptyBufferType.Empty);
    }
    catch (Exception ex)
    {
      Loggers.Instance?.LoggerSync?.Error_UI(ex);
    }
  }

  /// <summary>
  /// Assigning Name goes through this class's Name setter, so _dgv and _exposuresBuffer must
  /// already exist. Load and VisibleChanged are wired here; their handlers drive the filter setup
  /// and the refreshes.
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

  //======================
  private SWBuffer<EmptyBufferType> _exposuresBuffer;
  /// <summary>
  /// True once a refresh has been skipped because the control was hidden. Cleared by the next
  /// visible refresh.
  /// </summary>
  private bool _dataCleared;
  /// <summary>
  /// Created in the constructor and never replaced. The filters, the columns and the data refreshes
  /// all act on this one grid.
  /// </summary>
  public swDataGridView<DisplayExposure> _dgv;
  private IContainer components = null;
}
