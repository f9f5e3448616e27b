/*
 * Shows the watch list in a typed grid and keeps it refreshed through a buffer. The constructor
 * creates the grid and a buffer that calls `action`; `action` pulls the current display list from
 * the WatchListDOM singleton into the grid. Load binds a hidden exchange filter and subscribes the
 * buffer to DOM list updates, VisibleChanged queues a refresh whenever the control is shown, and
 * Dispose unsubscribes and disposes the buffer. Column callbacks colour cells and handle clicks,
 * which can open the trade window, raise InstrumentClicked or remove a favourite from the user
 * settings.
 */
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Reflection;
using Properties = Sandwich.Properties;
using Forms = Sandwich.Forms;
using CustomControls = Sandwich.CustomControls;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.SubscriptionModels;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms
{
	/// <summary>
	/// Satisfies IswTable by returning itself as Table and the inner grid as DataGrid, so callers
	/// reach columns, filters and rows through the grid.
	/// </summary>
	public class swWatchListTable : UserControl, CustomControls.AdvancedDataGridView.IswTable
	{
		/// <summary>
		/// Raised only by InstrumentClick, and only after the user's credentials allow trading on
		/// the row's exchange.
		/// </summary>
		public event EventHandler<DisplayWatchListItem?>? InstrumentClicked;
		/// <summary>
		/// The tuple's flag is true for a right mouse-up anywhere in the grid, which sends a null
		/// item. It is false for a right mouse-down on the instrument column, which sends that
		/// row's item.
		/// </summary>
		public event EventHandler<(bool, DisplayWatchListItem?)>? InstrumentRightClickedAndDirectionIsDown;

		swDataGridView<DisplayWatchListItem> _dgv;
		ILogger _logger;
		/// <summary>
		/// Read only in the constructor, so changing it later does not change the buffer's delay.
		/// </summary>
		private int _millisecondDelayAfterEachProcess = 500;
		/// <summary>
		/// The payload type carries nothing, so each enqueue only signals that a refresh is wanted.
		/// </summary>
		private SWSingleActionBuffer<EmptyBufferType> _buffer;
		/// <summary>
		/// Kept so the selection can be applied again once the grid first receives rows, because a
		/// selection made while the grid is empty matches nothing.
		/// </summary>
		private SWInstrumentDTO? _selectedInstrumnet;
		/// <summary>
		/// Set once, by the first non-empty data change, and never reset in this class.
		/// </summary>
		private bool _initialDataHasBeenSet;
		/// <summary>
		/// Records that a refresh already passed through `action` while the control was hidden;
		/// `action` uses it to return early on later hidden passes.
		/// </summary>
		private bool _dataCleared = false;

		/// <summary>
		/// Counts swallowed ObjectDisposedExceptions so that a warning is logged on every fifth one
		/// rather than on each one.
		/// </summary>
		private int _objectDisposedExceptionCounter;

		private System.ComponentModel.IContainer? components = null;

		// WatchListTable Control
		public swWatchListTable()
		{
			_dgv = new swDataGridView<DisplayWatchListItem>(this);
			// Both the grid and the buffer must exist before InitializeComponent runs. It assigns
			// Name, and the Name setter writes to both `_dgv.Name` and `_buffer.Name`.
			_buffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, _millisecondDelayAfterEachProcess, $"swWatchlistTableBuffer");

			_dgv.DataGridChanged += _dgv_DataGridChanged;
			_dgv.CellMouseDown += _dgv_CellMouseDown;
			_dgv.CellMouseUp += _dgv_CellMouseUp;

			InitializeComponent();

			_logger = WinFormsServiceProvider.Logger;

			// Columns are set up before the context menu items, which are added to the same grid.
			SetupDisplayColumns();

			SetupToolStripMenuItems();
		}
		/// <summary>
		/// Any right mouse-up raises the event with a null item, whatever the row, column or
		/// whether a matching mouse-down fired.
		/// </summary>
		private void _dgv_CellMouseUp(object? sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				InstrumentRightClickedAndDirectionIsDown?.Invoke(this, (true, null));
			}
		}

		/// <summary>
		/// Only a right mouse-down on a real cell (row and column indices zero or more) in the
		/// instrument column raises the event with that row's item.
		/// </summary>
		private void _dgv_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
				{
					if (sender is swDataGridView<DisplayWatchListItem> dgv)
					{
						var column = dgv.Columns[e.ColumnIndex];

						if (column != null)
						{
							// The property is looked up by a string literal. If
							// DisplayWatchListItem has no property with that name, the lookup
							// returns null and the event is never raised from here.
							PropertyInfo? instrumentProperty = typeof(DisplayWatchListItem)?.GetProperty("DisplayInstrumnet");

							if (instrumentProperty != null && column.DataPropertyName == instrumentProperty.Name)
							{
								// Takes the item at the same position in the grid's DataList as
								// the clicked row index.
								DisplayWatchListItem? rowValue = dgv.DataList[e.RowIndex];

								InstrumentRightClickedAndDirectionIsDown?.Invoke(this, (false, rowValue));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// While incoming data is empty the flag stays false, so the check repeats until the first
		/// change that carries rows. Only that change applies the stored selection again.
		/// </summary>
		private void _dgv_DataGridChanged(object? sender, swDataGridEventArgs e)
		{
			if (e.Data.Any() && _initialDataHasBeenSet == false)
			{
				_initialDataHasBeenSet = true;
				if (_selectedInstrumnet != null)
				{
					SelectInstrumnet(_selectedInstrumnet);
				}
			}
		}

		/// <summary>
		/// Runs when the buffer processes a queued signal. When the control is visible it clears
		/// the flag and loads the full display list. When it is hidden, the first pass only sets
		/// `_dataCleared` and pushes nothing, and later hidden passes return at once. Example:
		/// hidden, hidden, visible gives flag set, early return, then a reload with the flag
		/// cleared.
		/// </summary>
		private async Task action(EmptyBufferType empty)
		{
			try
			{
				if (Visible == false && _dataCleared) return;
				if (Visible == false && _dataCleared == false)
				{
					_dataCleared = true;
				}
				else
				{
					_dataCleared = false;
					// Replaces the grid's data with the whole current display list from the shared
					// WatchListDOM instance.
					await _dgv.UpdateUnderlyingDataList(WatchListDOM.Instance.GetDisplayList());
				}
			}
			catch (ObjectDisposedException)
			{
				_objectDisposedExceptionCounter++;
				// With the counter at 5, 10, 15 and so on, the remainder is zero and the warning
				// branch runs; other counts are silent.
				if ((_objectDisposedExceptionCounter % 5) == 0)
				{
					var name = this.Name;
					await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
				}
			}
			catch (Exception ex)
			{
				// Any other failure goes to AppFeedback at Debug level and is not rethrown.
				await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Debug);
			}
		}
		#region Properties
		public BindingList<DisplayColumn> DisplayColumns => _dgv.DisplayColumns;

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Table { get { return this; } }

		public IswDataGridView DataGrid => _dgv;

		/// <summary>
		/// Hides the base Name. The getter returns the grid's name, not the value that was set.
		/// Setting "Main" stores "Main" on the control, "Main_UnderlyingGrid" on the grid and
		/// "swTable_Main_WatchList" on the buffer, and reading Name then gives
		/// "Main_UnderlyingGrid".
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
				_dgv.Name = $"{value}_UnderlyingGrid";
				_buffer.Name = $"swTable_{value}_WatchList";
			}
		}

		/// <summary>
		/// Created empty here. Load binds it to the exchange-name column, marks it hidden and adds
		/// it to the grid's filters.
		/// </summary>
		public FilterBy ExchangeFilter { get; } = new FilterBy();
		#endregion

		#region Methods
		/// <summary>
		/// Builds each column from a DisplayWatchListItem property and hands the whole list to the
		/// grid in one call at the end. ColumnIndex runs from 0 to 20 and then jumps to 23 and 24.
		/// Columns marked AllowUserToChangeVisibility = false keep the visibility set here.
		/// </summary>
		private void SetupDisplayColumns()
		{
			List<DisplayColumn> displayColumns = new List<DisplayColumn>();

			DisplayColumn exchangeName = new DisplayColumn
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName)),
				ColumnHeader = "Exchange",
				AllowGroupBy = true,
				ColumnIndex = 0,
				ColumnWidth = 94,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};

			// Puts an exchange image before the exchange name. The image is chosen by
			// GetExchangeImage from the same ExchangeName property.
			Affix.AddImageAffix(AffixType.Prefix, exchangeName, DisplayColumnAffixType.Image, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName)), true, ImageUtils.GetExchangeImage, "Icon").HideForBlankValues = false;

			displayColumns.Add(exchangeName);


			DisplayColumn exchangeSite = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeSite)),
				ColumnHeader = "Site",
				IsVisible = false,
				AllowGroupBy = true,
				ColumnIndex = 1,
				ColumnWidth = 63,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};
			displayColumns.Add(exchangeSite);

			// This column is hidden, but its data property name is the one the right mouse-down
			// handler matches against.
			DisplayColumn instrumentName = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.DisplayInstrumnet)),
				ColumnHeader = "Instrument",
				DataGridViewColumnType = DataGridViewColumnType.DataGridViewSWInstrumentCell,
				IsVisible = false,
				AllowGroupBy = false,
				ColumnIndex = 2,
				ColumnWidth = 82,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft,
				CellMouseClick = InstrumentClick,
				UseMouseOverFormatting = true,
				AllowUserToChangeVisibility = false
			};
			displayColumns.Add(instrumentName);

			// Text comes from FormatTradeCellValueText, colour from TradeStyling, and clicks go to
			// TradeColClick.
			DisplayColumn trade = new DisplayColumn()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Trade)),
				ColumnHeader = "Trade",
				ConditionalCellStyle = TradeStyling,
				UseMouseOverFormatting = true,
				ColumnIndex = 3,
				IsVisible = true,
				AllowUserToChangeVisibility = false,
				ColumnWidth = 83,
				ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
				ToolTipText = "Trade",
				FormatCellValueText = FormatTradeCellValueText,
				CellMouseClick = TradeColClick,
			};
			displayColumns.Add(trade);

			DisplayColumn type = new DisplayColumn
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.InstrumentKind)),
				ColumnHeader = "Type",
				FormatCellValueText = CustomDataGridViewCommon.FormatNoneAsBlank,
				IsVisible = true,
				AllowGroupBy = true,
				ColumnIndex = 4,
				ColumnWidth = 85,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};

			displayColumns.Add(type);

			DisplayColumn symbolSW = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.SymbolSW)),
				ColumnHeader = "Symbol",
				IsVisible = false,
				AllowGroupBy = true,
				ToolTipText = "A generalised symbol in Sandwhich that has consistency across instruments and exchanges",
				ColumnIndex = 5,
				ColumnWidth = 82,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};
			// The coin image for the symbol column is chosen from BaseCurrency, not from the
			// symbol itself.
			Affix.AddImageAffix(AffixType.Prefix, symbolSW, DisplayColumnAffixType.Image, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon").HideForBlankValues = false;
			// Adds a non-user-toggleable text suffix bound to "TradeSymbol" with a placeholder
			// size of 35.
			Affix tf = Affix.AddTextAffix(AffixType.Suffix, symbolSW, DisplayColumnAffixType.Text, null, "Trade", false, null, suffixDgvDataBoundProperty: "TradeSymbol");
			tf.AllowUserToChangeVisibility = false;
			tf.PlaceHolderSize = 35;
			displayColumns.Add(symbolSW);

			DisplayColumn symbolExchange = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.SymbolExchange)),
				ColumnHeader = "Symbol (Exch)",
				AllowGroupBy = true,
				ToolTipText = "The symbol of the instrument as reported by the exchange",
				ColumnIndex = 6,
				ColumnWidth = 119,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};
			Affix.AddImageAffix(AffixType.Prefix, symbolExchange, DisplayColumnAffixType.Image, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon").HideForBlankValues = false;
			displayColumns.Add(symbolExchange);

			DisplayColumn underlying = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Underlying)),
				ColumnHeader = "Underlying",
				AllowGroupBy = true,
				ToolTipText = "The base currency of the instrument as reported by SW without any prefix multipliers",
				ColumnIndex = 7,
				ColumnWidth = 119,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
			};
			Affix.AddImageAffix(AffixType.Prefix, underlying, DisplayColumnAffixType.Image, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Underlying)), true, ImageUtils.GetCoinImage, "Icon").HideForBlankValues = false;

			displayColumns.Add(underlying);

			// Uses N8 by default and shows zero as blank. FormatLastPrice colours the value by
			// comparing it with the previous last price.
			DisplayColumn lastPrice = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.LastPrice)),
				ColumnHeader = "Last Price",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				ConditionalCellStyle = FormatLastPrice,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 8,
				ColumnWidth = 101
			};
			// Each price column gets a suffix showing the row's QuoteCurrency, coloured by
			// GetCurrencySuffixFontColour.
			Affix.AddTextAffix(AffixType.Suffix, lastPrice, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(lastPrice);

			DisplayColumn markPrice = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.MarkPrice)),
				ColumnHeader = "Mark Price",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 9,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, markPrice, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(markPrice);

			DisplayColumn indexPrice = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.IndexPrice)),
				ColumnHeader = "Index Price",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 10,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, indexPrice, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(indexPrice);

			// The standard P2 format multiplies by 100, so a stored 0.0123 appears as about 1.23
			// %. PositiveNegativeChange picks the colour from the sign.
			DisplayColumn change24Hr = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Change24Hr)),
				ColumnHeader = "24Hour Change",
				DefaultFormat = "P2",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.None,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				ConditionalCellStyle = PositiveNegativeChange,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 11,
				ColumnWidth = 101
			};
			displayColumns.Add(change24Hr);

			DisplayColumn volume24HrDefCurrency = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrDefaultCurrency)),
				ColumnHeader = "24Hour Volume",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 12,
				ColumnWidth = 101
			};
			// The default-currency volume is suffixed with Volume24HrCurrency, while the user
			// volume column below uses UserCurrency.
			Affix.AddTextAffix(AffixType.Suffix, volume24HrDefCurrency, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(volume24HrDefCurrency);

			DisplayColumn volume24HrUserCurrency = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrUserCurrency)),
				ColumnHeader = "24Hour Volume (User)",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 13,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, volume24HrUserCurrency, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.UserCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(volume24HrUserCurrency);

			DisplayColumn high24Hr = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.High24Hr)),
				ColumnHeader = "High 24Hour",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 14,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, high24Hr, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(high24Hr);

			DisplayColumn low24Hr = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Low24Hr)),
				ColumnHeader = "Low 24Hour",
				DefaultFormat = "N8",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 15,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, low24Hr, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.QuoteCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(low24Hr);

			// N0 shows open interest with no decimal places, suffixed by OpenInterestCurrency.
			DisplayColumn openInterest = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.OpenInterestDefaultCurrency)),
				ColumnHeader = "Open Interest",
				DefaultFormat = "N0",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.Magnitude,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 16,
				ColumnWidth = 101
			};
			Affix.AddTextAffix(AffixType.Suffix, openInterest, DisplayColumnAffixType.Text, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.OpenInterestCurrency)), null, true, CustomDataGridViewCommon.GetCurrencySuffixFontColour, "Currency");
			displayColumns.Add(openInterest);

			// FundingOrange colours every data row, whatever the sign or size of the rate.
			DisplayColumn fundingrate = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingRate)),
				ColumnHeader = "Funding",
				DefaultFormat = "P2",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.None,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 17,
				ColumnWidth = 101,
				ConditionalCellStyle = FundingOrange
			};
			displayColumns.Add(fundingrate);

			// HideOnGroupedRows is set on this column and the funding interval column that
			// follows.
			DisplayColumn fundingtime = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingTime)),
				ColumnHeader = "Funding Time UTC",
				HideOnGroupedRows = true,
				ColumnIndex = 18,
				ColumnWidth = 89,
			};
			displayColumns.Add(fundingtime);

			DisplayColumn fundingintervalinhours = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingIntervalInHours)),
				ColumnHeader = "Funding Interval In Hours",
				HideOnGroupedRows = true,
				ColumnIndex = 19,
				ColumnWidth = 89,
			};
			displayColumns.Add(fundingintervalinhours);

			DisplayColumn fundingAPR = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.FundingAPR)),
				ColumnHeader = "Funding APR",
				DefaultFormat = "P2",
				ColumnFormatting_AllowUserToSetFormat = true,
				ColumnFormatting_SelectedFormat = Sandwich.Forms.ColumnFormatting.None,
				ColumnAlignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
				DisplayZeroValuesAsBlank = true,
				ColumnIndex = 20,
				ColumnWidth = 101,
				ConditionalCellStyle = FundingOrange
			};
			displayColumns.Add(fundingAPR);

			// The image column always shows the full-star resource, and a click runs FavColClick,
			// which removes the row's favourite.
			DisplayColumn favourite = new DisplayColumn()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Fav)),
				ColumnHeader = "",
				DataGridViewColumnType = DataGridViewColumnType.DataGridViewImageColumn,
				ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
				ColumnIndex = 23,
				ColumnWidth = 31,
				IsVisible = false,
				AllowUserToChangeVisibility = false,
				Image = Properties.Resources.Star_Full,
				CellMouseClick = FavColClick,
				UseMouseOverFormatting = true
			};
			displayColumns.Add(favourite);

			DisplayColumn instrumentBaseCurrency = new()
			{
				DataBoundProperty = typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency)),
				ColumnHeader = "Base Currency",
				HideOnGroupedRows = true,
				ColumnIndex = 24,
				ColumnWidth = 89,
				IsVisible = false,
				AllowUserToChangeVisibility = false
			};
			Affix.AddImageAffix(AffixType.Prefix, instrumentBaseCurrency, DisplayColumnAffixType.Image, typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.BaseCurrency)), true, ImageUtils.GetCoinImage, "Icon").HideForBlankValues = false;
			displayColumns.Add(instrumentBaseCurrency);

			_dgv.SetDisplayColumns(displayColumns);
		}

		/// <summary>
		/// Unlike the other style callbacks, this one changes the passed style object in place
		/// instead of copying it. With last 101 and previous 100 the value is positive; equal
		/// prices also count as positive because of &gt;=. If either price is missing, the style is
		/// left unchanged.
		/// </summary>
		private DataGridViewCellStyle FormatLastPrice(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
		{
			if (rowValue is not DisplayWatchListItem row)
			{
				return cellStyle;
			}

			if (!row.LastPrice.HasValue)
			{
				return cellStyle;
			}

			if (!row.PreviousLastPrice.HasValue)
			{
				return cellStyle;
			}

			var colour = row.LastPrice.Value >= row.PreviousLastPrice.Value ? ThemeColors.DGV_ForeColorQuantityPositive : ThemeColors.DGV_ForeColorQuantityNegative;
			cellStyle.ForeColor = colour;
			cellStyle.SelectionForeColor = colour;

			return cellStyle;
		}

		/// <summary>
		/// Works on a copy, so the shared style passed in is not changed. Below zero gets the
		/// negative colour and above zero the positive one. Any other value, such as zero, returns
		/// the original style. Exceptions are logged and the original style is returned.
		/// </summary>
		private DataGridViewCellStyle PositiveNegativeChange(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
		{
			try
			{
				if ((rowValue != null) && (rowValue is DisplayWatchListItem))
				{
					var newStyle = new DataGridViewCellStyle(cellStyle);
					DisplayWatchListItem item = (DisplayWatchListItem)rowValue;
					if (item.Change24Hr < 0)
					{
						newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
						newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
					}
					else if (item.Change24Hr > 0)
					{
						newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
						newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
					}
					else
					{
						return cellStyle;
					}

					return newStyle;
				}
				else
				{
					return cellStyle;
				}
			}
			catch (Exception e)
			{
				WinFormsServiceProvider.Logger?.Error(e, nameof(PositiveNegativeChange));
				return cellStyle;
			}
		}

		/// <summary>
		/// Any DisplayWatchListItem row gets orange on a copied style; the cell value is ignored.
		/// </summary>
		private DataGridViewCellStyle FundingOrange(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
		{
			try
			{
				if (rowValue == null || rowValue is not DisplayWatchListItem)
				{
					return cellStyle;
				}

				var newStyle = new DataGridViewCellStyle(cellStyle);

				newStyle.ForeColor = ThemeColors.WarningOrange;
				newStyle.SelectionForeColor = ThemeColors.WarningOrange;

				return newStyle;
			}
			catch (Exception e)
			{
				WinFormsServiceProvider.Logger?.Error(e, nameof(FundingOrange));
				return cellStyle;
			}
		}


		/// <summary>
		/// Anything other than a DisplayRow passes its display value through. Group rows, and rows
		/// on exchanges where the user cannot trade, show blank (null). All other rows show the
		/// literal "Trade".
		/// </summary>
		private object FormatTradeCellValueText(object dataRow, object value, object displayValue, object formatCellValueSelectedOption)
		{
			if (dataRow is not DisplayRow<DisplayWatchListItem> displayRow) return displayValue;

			if (displayRow.IsGroup) return null!;

			if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayRow.Row.ExchangeName)) return null!;

			return "Trade";
		}
		/// <summary>
		/// Static because it uses only its arguments and theme colours. A cell whose value is
		/// "Trade" gets the edit-icon colour; anything else, including the blank cells from
		/// FormatTradeCellValueText, gets the disabled colour.
		/// </summary>
		private static DataGridViewCellStyle TradeStyling(object rowValue, object cellValue, DataGridViewCellStyle cellStyle)
		{
			try
			{
				if (rowValue == null || rowValue is not DisplayWatchListItem)
				{
					return cellStyle;
				}

				var newStyle = new DataGridViewCellStyle(cellStyle);
				if (cellValue == "Trade")
				{
					newStyle.ForeColor = ThemeColors.DGV_EditValueTextIconColor;
					newStyle.SelectionForeColor = ThemeColors.DGV_EditValueTextIconColor;
				}
				else
				{
					newStyle.ForeColor = ThemeColors.CMS_ForeColorDisabled;
					newStyle.SelectionForeColor = ThemeColors.CMS_ForeColorDisabled;
				}

				return newStyle;
			}
			catch (Exception e)
			{
				WinFormsServiceProvider.Logger?.Error(e, nameof(TradeStyling));
				return cellStyle;
			}
		}
		/// <summary>
		/// Checks in a fixed order: trading permission first, then instrument kind, and only then
		/// opens the DMA trade window with a new SWInstrument built from the row's instrument.
		/// </summary>
		private async Task TradeColClick(object dataRow)
		{
			if (dataRow is not DisplayRow<DisplayWatchListItem> row) return;
			if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(row.Row.ExchangeName))
			{
				var message = "Trading on this exchange is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
				CustomControls.swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The message box has already been shown; the exception then propagates to
				// whatever runs the column's click delegate.
				throw new Exception(message);
			}

			if (row.Row.InstrumentKind == MITEVEX.Models.EngineModels.InstrumentKind.Spot)
			{
				CustomControls.swMessageBox.Show("Unfortunately Sandwich does not support margin trading on spot instruments yet. Please send a feature request if you'd find this useful. Help -> Feature Request.", "Margin Trading", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			await frmSandwich.RunningInstance.ShowTradeDMA(new MITEVEX.Engine.Models.Public.SWInstrument(row.Row.Instrument));
		}

		/// <summary>
		/// Removes the favourite by SymbolSW and exchange name, then saves the settings, both
		/// inside Task.Run so the work runs on a thread-pool thread rather than the UI thread.
		/// </summary>
		private async Task FavColClick(object dataRow)
		{
			if (dataRow is not DisplayRow<DisplayWatchListItem> favourite) return;

			await Task.Run(() =>
			{
				Sandwich.Forms.UserSettings.Instance.TradeSettings.RemoveFavourite(favourite.Row.SymbolSW, favourite.Row.ExchangeName);
				Sandwich.Forms.UserSettings.Instance.Save();
			});
		}

		/// <summary>
		/// Shows an error naming the exchange and stops if the user cannot trade there; otherwise
		/// raises InstrumentClicked with the row's item.
		/// </summary>
		private async Task InstrumentClick(object dataRow)
		{
			if (dataRow is not DisplayRow<DisplayWatchListItem> row) return;
			if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(row.Row.ExchangeName))
			{
				CustomControls.swMessageBox.Show($"Trading on {row.Row.ExchangeName} is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			InstrumentClicked?.Invoke(this, row.Row);
		}

		/// <summary>
		/// Stores the instrument first so _dgv_DataGridChanged can apply it again later. User
		/// selection is enabled only around the programmatic selection and then disabled again.
		/// Every row matching both exchange name and SymbolSW is selected, so duplicates all get
		/// selected. A null argument just clears the selection.
		/// </summary>
		public void SelectInstrumnet(SWInstrumentDTO instrumnet)
		{
			_selectedInstrumnet = instrumnet;
			_dgv.AllowUserSelection = true;
			_dgv.ClearSelection();
			if (instrumnet != null)
			{
				foreach (var row in _dgv.DisplayRows)
				{
					if (row.Row.Instrument.ExchangeName == instrumnet.ExchangeName && row.Row.Instrument.SymbolSW == instrumnet.SymbolSW)
					{
						row.Selected = true;
					}
				}
			}
			_dgv.AllowUserSelection = false;
		}

		#endregion Methods

		#region right click menu
		/// <summary>
		/// Inserts items at positions 0 to 3: the Trade DMA item uses DisplayTradeContextMenuItems
		/// to decide when it shows, and the separators and remove item use the common details
		/// predicate.
		/// </summary>
		private void SetupToolStripMenuItems()
		{
			CustomControls.swToolStripMenuItem tradems = new CustomControls.swToolStripMenuItem();
			tradems.Text = "Trade DMA";
			tradems.Image = Properties.Resources.Candle_White;
			tradems.Click += new EventHandler(miTradeDMA_Click);
			_dgv.InsertToolStripMenuItem(0, tradems, DisplayTradeContextMenuItems);

			ToolStripSeparator aatssseparator = new ToolStripSeparator();
			_dgv.InsertToolStripMenuItem(1, aatssseparator, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

			CustomControls.swToolStripMenuItem miRemoveWatchList = new CustomControls.swToolStripMenuItem();
			miRemoveWatchList.Text = "Remove From Watchlist";
			miRemoveWatchList.Image = Properties.Resources.Cancel_White;
			miRemoveWatchList.Click += MiRemoveFromWatchList_Click;
			_dgv.InsertToolStripMenuItem(2, miRemoveWatchList, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);

			ToolStripSeparator aatfseparator = new ToolStripSeparator();
			_dgv.InsertToolStripMenuItem(3, aatfseparator, CustomDataGridViewCommon.DisplayDetailsContextMenuItem);
		}

		/// <summary>
		/// Requires exactly one selected row and takes its item from the row Tag, which must be a
		/// DisplayRow. Unlike FavColClick, it removes and saves on the calling thread, and it does
		/// not catch its own exceptions.
		/// </summary>
		private void MiRemoveFromWatchList_Click(object? sender, EventArgs e)
		{
			DisplayWatchListItem? favourite = null;

			if (_dgv.SelectedRows.Count != 1)
			{
				throw new Exception("Favourite not in list.");
			}

			favourite = ((DisplayRow<DisplayWatchListItem>)_dgv.SelectedRows[0].Tag).Row;
			if (favourite == null)
			{
				throw new Exception("Could not find alert! Reload exchange and try again.");
			}

			Sandwich.Forms.UserSettings.Instance.TradeSettings.RemoveFavourite(favourite.SymbolSW, favourite.ExchangeName);
			Sandwich.Forms.UserSettings.Instance.Save();
		}

		/// <summary>
		/// async void, so every failure, including the thrown checks, is caught and logged here. A
		/// failure while logging is ignored as well. The checks match TradeColClick: one selected
		/// row, trading permission, then the spot refusal.
		/// </summary>
		private async void miTradeDMA_Click(object? sender, EventArgs e)
		{
			try
			{
				DisplayWatchListItem? favourite = null;

				if (_dgv.SelectedRows.Count != 1)
				{
					throw new Exception("Favourite not in list.");
				}

				favourite = ((DisplayRow<DisplayWatchListItem>)_dgv.SelectedRows[0].Tag).Row;
				if (favourite == null)
				{
					throw new Exception("Could not find alert! Reload exchange and try again.");
				}

				if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(favourite.ExchangeName))
				{
					var message = "Trading on this exchange is not supported yet. Please send a feature request if you'd find this helpful. Help -> Feature Request.";
					CustomControls.swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					throw new Exception(message);
				}

				if (favourite.InstrumentKind == MITEVEX.Models.EngineModels.InstrumentKind.Spot)
				{
					CustomControls.swMessageBox.Show("Unfortunately Sandwich does not support margin trading on spot instruments yet. Please send a feature request if you'd find this useful. Help -> Feature Request.", "Margin Trading", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				await frmSandwich.RunningInstance.ShowTradeDMA(new MITEVEX.Engine.Models.Public.SWInstrument(favourite.Instrument));
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miTradeDMA_Click));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Hides the trade item for null rows, group rows and header cells (index -1), and shows it
		/// only when the user can trade on the row's exchange.
		/// </summary>
		private bool DisplayTradeContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayWatchListItem>? displayRow)
		{
			if (displayRow == null || displayRow.IsGroup) return false;

			if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1) return false;

			if (WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(displayRow.Row.ExchangeName) == true) return true;

			return false;
		}

		#endregion

		#region Events
		/// <summary>
		/// The column is found by comparing PropertyInfo objects. SingleOrDefault throws if more
		/// than one column matches, and no match throws explicitly. Either failure is logged and
		/// skips the later steps, including the DOM subscription, so the buffer would then never
		/// receive list updates.
		/// </summary>
		private async void swWatchListTable_Load(object? sender, EventArgs e)
		{
			try
			{
				ExchangeFilter.FilterByColumn = this.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName)));

				if (ExchangeFilter.FilterByColumn == null) throw new NullReferenceException();

				ExchangeFilter.HiddenFilter = true;

				_dgv.Filters.Add(ExchangeFilter);

				// Subscribes last, after the filter is in place, so DOM updates queue refreshes
				// through the buffer only once filtering is ready.
				WatchListDOM.Instance.SubscribeToDisplayListUpdated(_buffer);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swWatchListTable_Load));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Unsubscribes by the buffer's Id and disposes the buffer through the manager on every
		/// call, whether or not `disposing` is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			WatchListDOM.Instance.UnSubscribeToAutomationReadyStateChanged(_buffer.Id);

			WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_buffer);

			base.Dispose(disposing);
		}

		/// <summary>
		/// Queues a refresh only when the control becomes visible; hiding it queues nothing here.
		/// </summary>
		private async void swWatchListTable_VisibleChanged(object? sender, EventArgs a)
		{
			try
			{
				if (Visible)
				{
					await _buffer.Enqueue(EmptyBufferType.Empty);
				}
			}
			catch (Exception e)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(e, nameof(swWatchListTable_VisibleChanged));
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion Events

		#region Component Designer generated code
		/// <summary>
		/// The Name assignment goes through the hiding Name property, so it also names the grid and
		/// the buffer. Load and VisibleChanged are wired here rather than in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			AutoScaleDimensions = new SizeF(7F, 15F);
			AutoScaleMode = AutoScaleMode.Font;
			Name = "swWatchListTable";
			Load += swWatchListTable_Load;
			VisibleChanged += swWatchListTable_VisibleChanged;
			ResumeLayout(false);
		}
		#endregion
	}
}
