/*
 * A WinForms user control that lists API keys in a grid, lets the user load, unload, edit, delete
 * and tag them, and redraws itself whenever the key list changes. Each refresh, whether from the
 * control's Load event, from DOM_ApiKeys.DisplayListUpdated or from a change to the tags column's
 * grouping, is enqueued on one buffer whose handler `action` reshapes the list and pushes it into
 * the grid. Cell clicks, the space key and context-menu items all resolve the selected rows,
 * flatten any group rows into their member keys, and pass DTOs to SandwichManager or
 * KeyFileManager. Unload and delete first ask ExecutionAlgoManager whether running algos allow it,
 * and stop with a warning box if they do not. Column formatters and style callbacks decide the
 * text and colour of each cell from the row's key, and the action cells depend on that text.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.Utilities;
using Sandwich.Utilities.IconsSW;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Options;

namespace Sandwich.SupportTools.ApiKeys.Controls
{
    /// <summary>
    /// Grid wrapper for API keys; implements IswTable so callers reach the inner grid through
    /// DataGrid and Table.
    /// </summary>
    public class swApiKeyTable : UserControl, IswTable
    {
        /// <summary>
        /// The "Tags" column, kept so `action` and DisplayColumns_ListChanged can test whether the
        /// user is grouping by it (GroupByIndex &gt; -1).
        /// </summary>
        private DisplayColumn _tagsColumn;
        private swDataGridView<DisplayApiKey> _dgv;
        /// <summary>
        /// Buffer created in the constructor with `action` as its handler; each refresh is enqueued
        /// here rather than written to the grid directly.
        /// </summary>
        private SWBuffer<List<DisplayApiKey>> _apiKeyBufferBuffer;
        private Dictionary<ApiKey, SandwichManager_Account_Status> _accountStatuses = new Dictionary<ApiKey, SandwichManager_Account_Status>();
        /// <summary>
        /// Whether the last list handed to the grid was split per tag; compared with the tags
        /// column's current grouping to decide if a rebuild is needed and whether DisplayGroups
        /// must be restored.
        /// </summary>
        private bool _lastUpdateWithTagGroup = false;
        /// <summary>
        /// Cell under the last mouse-down, stored as (row index in X, column index in Y) and
        /// matched against the mouse-up cell.
        /// </summary>
        private Point _cellMouseDown = Point.Empty;
        private bool rerun;
        private IContainer components;
        private SemaphoreSlim _displayListSemaphore = new SemaphoreSlim(1);

        #region Constructors
        public swApiKeyTable()
        {
            // The grid is created before InitializeComponent because that method assigns Name, and
            // the Name setter writes to _dgv.
            _dgv = new swDataGridView<DisplayApiKey>(this);
            InitializeComponent();
            _dgv.AutoSelectFirstRow = true;

			// Event Handlers
			this._dgv.KeyDown += this._dgv_KeyDown;
			_dgv.CellMouseUp += _dgv_CellMouseUp;
            _dgv.CellMouseDown += _dgv_CellMouseDown;
            this._dgv.DisplayColumns.ListChanged += DisplayColumns_ListChanged;

            // Config
            SetupDisplayColumns();
            SetupToolStripMenuItems();

            // Every later refresh goes through this buffer; `action` is its handler, and 150 and
            // the name are passed as given.
            _apiKeyBufferBuffer = BufferManager.Instance.CreateLastItemBuffer<List<DisplayApiKey>>(action, 150, $"swApiKeyTableBuffer");
        }
		#endregion

		#region Events handler
		/// <summary>
		/// Reacts to any change in the display-column list, but only enqueues a rebuild when
		/// grouping by the tags column has turned on or off since the last applied list. Example:
		/// the user drags Tags into the group-by area, GroupByIndex becomes 0 while
		/// _lastUpdateWithTagGroup is still false, so a fresh list is enqueued and `action` splits
		/// it per tag.
		/// </summary>
		private async void DisplayColumns_ListChanged(object? sender, ListChangedEventArgs e)
		{
			try
			{
				if ((this._tagsColumn != null
					&& this._tagsColumn.GroupByIndex > -1) != this._lastUpdateWithTagGroup)
				{
                    await this._apiKeyBufferBuffer.Enqueue(DOM_ApiKeys.Instance.GetDisplayList());
				}
			}
			catch (Exception ee)
			{
				Loggers.Instance.LoggerSync?.Error_UI(ee);
			}
		}

        /// <summary>
        /// Buffer handler that shapes the list before it reaches the grid. With the tags column
        /// grouped, a key with several tags is shown once per tag so it appears under each tag
        /// group. With grouping just turned off, each DisplayGroups is reset to the full Groups.
        /// Errors other than ObjectDisposedException are reported as warnings, not rethrown.
        /// </summary>
        private async Task action(List<DisplayApiKey> apiKeys)
        {
            try
            {
                if (this._tagsColumn != null
                    && this._tagsColumn.GroupByIndex > -1)
                {
                    this._lastUpdateWithTagGroup = true;

                    // Loop over a snapshot because clones are appended to apiKeys inside the loop,
                    // and adding to the list being enumerated would throw.
                    var tempList = apiKeys.ToList();
                    // Example: a key with Groups ["A","B","C"] keeps DisplayGroups ["A"], and two
                    // clones with ["B"] and ["C"] are appended, giving three rows. A key with no
                    // tags is left as it is.
                    foreach (var key in tempList)
                    {
                        bool first = true;
                        foreach (var tagGroup in key.Groups.ToList())
                        {
                            if (first)
                            {
                                key.DisplayGroups = new List<string>() { tagGroup };
                                first = false;
                            }
                            else
                            {
                                var tempKey = new DisplayApiKey(key);
                                tempKey.DisplayGroups = new List<string>() { tagGroup };
                                // AccountStatus is copied onto the clone explicitly so that the
                                // Load/Unload cell of every per-tag row shows the same status.
                                tempKey.AccountStatus = key.AccountStatus;
                                apiKeys.Add(tempKey);
                            }
                        }
                    }
                }
                else if (this._lastUpdateWithTagGroup)
                {
                    this._lastUpdateWithTagGroup = false;
                    // Resets DisplayGroups on the list returned by a new GetDisplayList call, not
                    // on the apiKeys argument, so the per-tag narrowing from a previous grouped
                    // pass is undone there.
                    foreach (var key in DOM_ApiKeys.Instance.GetDisplayList())
                        key.DisplayGroups = key.Groups;
                }

                // The reshaped list goes to the grid in one call; grouping and display are done by
                // the grid from DisplayGroups and the display columns.
                await this._dgv.UpdateUnderlyingDataList(apiKeys);
            }
            catch (ObjectDisposedException)
            {
                // ignore
            }
            catch (Exception e)
            {
                Loggers.Instance.LoggerSync?.AppFeedback(e.Message, LoggerLevel.WARN, ExchangeName.SWBACKTESTING);
            }
        }
        #endregion

        #region Properties
        public BindingList<DisplayColumn> DisplayColumns
        {
            get { return _dgv.DisplayColumns; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table
        {
            get { return this; }
        }

        public IswDataGridView DataGrid
        {
            get { return _dgv; }
        }

        /// <summary>
        /// Builds a new list on each read from the grid's selected rows, keeping only rows whose
        /// Tag is a DisplayRow&lt;DisplayApiKey&gt;. Callers may modify the result without touching
        /// the grid.
        /// </summary>
        public List<DisplayRow<DisplayApiKey>> SelectedRows
        {
            get
            {
                List<DisplayRow<DisplayApiKey>> displayRows = new List<DisplayRow<DisplayApiKey>>();
                foreach (DataGridViewRow row in _dgv.SelectedRows)
                    if (row.Tag is DisplayRow<DisplayApiKey> displayRow)
                        displayRows.Add(displayRow);
                return displayRows;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Space with exactly one row selected toggles that row as if its Load/Unload cell were
        /// clicked. The text comes from the same formatter the column uses, so an invalid key (null
        /// text, becoming "") does nothing.
        /// </summary>
        private async void _dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            if (this.SelectedRows.Count != 1 || e.KeyCode != Keys.Space)
                return;

            string columnVal = FormatLoadUnloadCellValueText(this.SelectedRows[0], null, null, null)?.ToString() ?? string.Empty;
            await LoadUnloadKeys(this.SelectedRows[0], columnVal);
        }
    
        #endregion

    
        /// <summary>
        /// Only records the cell; the action happens in _dgv_CellMouseUp if the button is released
        /// over the same cell.
        /// </summary>
        private void _dgv_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                this._cellMouseDown = new Point(e.RowIndex, e.ColumnIndex);
                return;
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }
        /// <summary>
        /// Left-click handler for the action columns. The Load/Unload column is bound to
        /// AccountStatus, so its click is matched by that property name and acts on the formatted
        /// text shown in the cell ("Load" or "Unload"). Header clicks (row -1) and rows without a
        /// DisplayRow tag are ignored.
        /// </summary>
        private async void _dgv_CellMouseUp(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Ensure the user actually clicked something.
                if (this._cellMouseDown.IsEmpty
                    || this._cellMouseDown.X != e.RowIndex
                    || this._cellMouseDown.Y != e.ColumnIndex)
                    return;

                switch (e.Button)
                {
                    case MouseButtons.Left:
                        if (e.RowIndex == -1)
                            break;

                        // The sender is cast directly, so this handler expects to be attached only
                        // to a DataGridView.
                        DataGridView dgv = (DataGridView)sender;
                        DisplayRow<DisplayApiKey>? dispRow = dgv.Rows[e.RowIndex].Tag as DisplayRow<DisplayApiKey>;
                        
                        if (dispRow is null)
                            break;

                        string colName = dgv.Columns[e.ColumnIndex].DataPropertyName;

                        // LOAD UNLOAD
                         if (colName == "AccountStatus")
                        {
                            // Passes the text the formatter produced; any text other than "Load"
                            // or "Unload", such as a raw status name, makes LoadUnloadKeys do
                            // nothing.
                            await this.LoadUnloadKeys(dispRow, dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString());
                        }
                         // EDIT
						 else if (colName == "Edit" && !dispRow.IsGroup)
						 {
							 // Group rows are excluded, which matches FormatEditCellValueText
							 // blanking the Edit cell on group rows.
							 EditKey(dispRow.Row);
						 }
						 break;
                }
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }

        #region Event Methods
        /// <summary>
        /// Acts on columnVal: "Load" loads, "Unload" unloads, and any other value does nothing. A
        /// group row is expanded to all its member keys, deduplicated by Id, so a key listed under
        /// several tags is sent once. Unloading is refused with a warning box when
        /// ExecutionAlgoManager reports running algos on any of the keys, and in that case no key
        /// is removed.
        /// </summary>
        private async Task LoadUnloadKeys(DisplayRow<DisplayApiKey> apiKey, string columnVal)
        {
			if (apiKey.IsGroup)
			{
				// FlattenCollection with `true` collects the keys beneath the group row; with tag
				// grouping a key can appear under several groups, hence the dedupe on the next
				// line.
				List<DisplayApiKey> dispApiKeys = apiKey.FlattenCollection(apiKey.Groups, true).ToList();
				dispApiKeys = GetUniqueApiKeyList(dispApiKeys);

				if (columnVal == "Load")
				{
					// Load for a group is not checked against running algos; only Unload is.
					await SandwichManager.Instance.LoadKeys(dispApiKeys.Cast<ApiKey>().Select(x => x.GetDTO()).ToList());
				}
				else if (columnVal == "Unload")
				{
                    List<ApiKeyDTO> keyList = dispApiKeys.Cast<ApiKey>().Select(x => x.GetDTO()).ToList();
                    if (!ExecutionAlgoManager.Instance
                            .CanUnloadOrReloadKeysBecauseOfRunningAlgos(keyList, out string messageIfNot))
                    {
                        swMessageBox.Show(messageIfNot, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    await SandwichManager.Instance.RemoveKeys(keyList);
				}
			}
			else
			{
				// Single-key path: same rules as the group path, applied to a one-element list.
				if (columnVal == "Load")
				{
					await SandwichManager.Instance.LoadKeys(new List<ApiKeyDTO>()
					{
						apiKey.Row.GetDTO()
					});
				}
				else if (columnVal == "Unload")
				{
					List<ApiKeyDTO> keyList = new List<ApiKeyDTO>()
					{
						apiKey.Row.GetDTO()
					};

					if (!ExecutionAlgoManager.Instance
						.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keyList, out string messageIfNot))
					{
						swMessageBox.Show(messageIfNot, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}
						
					await SandwichManager.Instance.RemoveKeys(keyList);
				}
			}
		}
		/// <summary>
		/// Opens the edit dialog modally and disposes it on close; nothing here refreshes the grid,
		/// so any change has to arrive through DisplayListUpdated.
		/// </summary>
		private void EditKey(ApiKey apiKey)
        {
            using (frmApiKey form = new frmApiKey(apiKey))
                form.ShowDialog();
        }
        #endregion



        #region Actions

        
        /// <summary>
        /// Hides Control.Name. Reading returns the inner grid's name, and writing sets the
        /// control's own name and the grid's name with a suffix. Example: setting "keys" gives the
        /// grid "keys_UnderlyingGrid", and Name then reads "keys_UnderlyingGrid".
        /// </summary>
        public new string Name
        {
            get { return this._dgv.Name; }
            set
            {
                base.Name = value;
                this._dgv.Name = value + "_UnderlyingGrid";
            }
        }
        /// <summary>
        /// Wired in InitializeComponent. It fills the grid once from the current list and only then
        /// subscribes to DisplayListUpdated, so later changes arrive through the buffer. Dispose
        /// removes the subscription.
        /// </summary>
        private async void swApiKeyTable_Load(object? sender, EventArgs e)
        {
            try
            {
                await this._apiKeyBufferBuffer.Enqueue(DOM_ApiKeys.Instance.GetDisplayList());
                DOM_ApiKeys.Instance.DisplayListUpdated += Instance_DisplayListUpdated;
            }
            catch (Exception ee)
            {
                Loggers.Instance.LoggerSync?.Error(ee);
            }
        }
        /// <summary>
        /// Every change notification enqueues the whole current display list; the buffer and
        /// `action` do the rest.
        /// </summary>
        private async void Instance_DisplayListUpdated(object? sender, EventArgs a)
        {
            try
            {
                await this._apiKeyBufferBuffer.Enqueue(DOM_ApiKeys.Instance.GetDisplayList());
            }
            catch (Exception ee)
            {
                Loggers.Instance.LoggerSync?.Error_UI(ee);
            }

        }


        /// <summary>
        /// Defines all 24 columns (ColumnIndex 0 to 23) and hands them to the grid in one call.
        /// Columns whose FormatCellValueText or ConditionalCellStyle is set get their text and
        /// colour from the methods below. Hidden columns with AllowUserToChangeVisibility false
        /// cannot be shown by the user.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> displayColumns = new List<DisplayColumn>();

            DisplayColumn exchangeName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("ExchangeName"),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 110,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            // Adds a prefix image to the Exchange column, taken from ImageUtils.GetExchangeImage
            // for the row's ExchangeName.
            Affix.AddImageAffix(AffixType.Prefix, exchangeName, DisplayColumnAffixType.Image, typeof(DisplayApiKey).GetProperty("ExchangeName"), true, ImageUtils.GetExchangeImage, "Icon", true);
            displayColumns.Add(exchangeName);

            DisplayColumn accountName = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("AccountName"),
                ColumnHeader = "Account",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 160,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,

            };
            displayColumns.Add(accountName);

            DisplayColumn valid = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Valid"),
                ColumnHeader = "Valid",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 67,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = this.ValidCellValueText,
                ConditionalCellStyle = TrueFalseCellStyle
            };
            displayColumns.Add(valid);

            // Bound to the Edit property; FormatEditCellValueText blanks it on group rows, and a
            // left click on it opens the edit dialog.
            DisplayColumn edit = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Edit"),
                ColumnHeader = "Edit",
                AllowGroupBy = false,
                ConditionalCellStyle = EditStyling,
                UseMouseOverFormatting = true,
                ColumnIndex = 3,
                IsVisible = true,
                AllowUserToChangeVisibility = false,
                ColumnWidth = 62,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                ToolTipText = "Edit"
            };
            edit.FormatCellValueText = FormatEditCellValueText;
            displayColumns.Add(edit);

            // Bound to AccountStatus but shows "Load"/"Unload" through
            // FormatLoadUnloadCellValueText. _dgv_CellMouseUp finds this column by the property
            // name "AccountStatus", so renaming the binding breaks the click action.
            DisplayColumn loadUnload = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("AccountStatus"),
                ColumnHeader = "Load/Unload",
                ConditionalCellStyle = LoadUnloadStyling,
                AllowGroupBy = true,
                UseMouseOverFormatting = true,
                ColumnIndex = 4,
                IsVisible = true,
                AllowUserToChangeVisibility = false,
                ColumnWidth = 111,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                ToolTipText = "Load/Unload"
            };
            loadUnload.FormatCellValueText = FormatLoadUnloadCellValueText;
            displayColumns.Add(loadUnload);

            DisplayColumn site = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Site"),
                ColumnHeader = "Site",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 5,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(site);

            DisplayColumn description = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Description"),
                ColumnHeader = "Description",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 6,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(description);

            // The tags column; storing it in _tagsColumn lets grouping by it trigger the per-tag
            // row split in `action`.
            DisplayColumn groupString = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("GroupString"),
                ColumnHeader = "Tags",
                AllowGroupBy = true,
                IsVisible = true,
                ColumnIndex = 7,
                ColumnWidth = 110,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false
            };
            this._tagsColumn = groupString;
            displayColumns.Add(groupString);

            DisplayColumn permissions = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Permissions"),
                ColumnHeader = "Permissions",
                AllowGroupBy = false,
                ColumnIndex = 8,
                ColumnWidth = 101,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(permissions);

            DisplayColumn note1 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Note1"),
                ColumnHeader = "Note 1",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 9,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(note1);

            DisplayColumn note2 = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Note2"),
                ColumnHeader = "Note 2",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 10,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(note2);

            DisplayColumn validationError = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("ValidationError"),
                ColumnHeader = "Validation Error",
                AllowGroupBy = false,
                ColumnIndex = 11,
                ColumnWidth = 126,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(validationError);

            DisplayColumn expiry = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Expiry"),
                ColumnHeader = "Expiry",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 12,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(expiry);

            DisplayColumn email = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Email"),
                ColumnHeader = "Email",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 13,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(email);

            DisplayColumn userId = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("UserID"),
                ColumnHeader = "User ID",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 14,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(userId);

            DisplayColumn name = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Name"),
                ColumnHeader = "Name",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 15,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(name);

            DisplayColumn created = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Created"),
                ColumnHeader = "Created",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 16,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(created);

            DisplayColumn lastLoaded = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("LastLoaded"),
                ColumnHeader = "Last Loaded",
                AllowGroupBy = true,
                IsVisible = true,
                ColumnIndex = 17,
                ColumnWidth = 94,
                FormatCellValueText = LastLoadedCellValueText,
                ConditionalCellStyle = TrueFalseCellStyle,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter
            };
            displayColumns.Add(lastLoaded);

            // Hidden column headed "_Tags" bound to the Tag property; the user cannot make it
            // visible.
            DisplayColumn tag = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Tag"),
                ColumnHeader = "_Tags",
                AllowGroupBy = false,
                IsVisible = false,
                AllowUserToChangeVisibility = false,
                ColumnIndex = 18,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };
            displayColumns.Add(tag);

            DisplayColumn enabled = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Enabled"),
                ColumnHeader = "Enabled",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 19,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(enabled);

            // GUID, Id, Secret and ThirdEntry are hidden, cannot be turned on by the user, and
            // would show only their last three characters through ShowOnlyLastThree.
            DisplayColumn guid = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("GUID"),
                ColumnHeader = "GUID",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 20,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(guid);

            DisplayColumn id = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Id"),
                ColumnHeader = "ID",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 21,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(id);

            DisplayColumn secret = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("Secret"),
                ColumnHeader = "Secret",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 22,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(secret);

            DisplayColumn thirdEntry = new DisplayColumn()
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty("ThirdEntry"),
                ColumnHeader = "ThirdEntry",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 23,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(thirdEntry);


            this._dgv.SetDisplayColumns(displayColumns);
        }
        /// <summary>
        /// Style callback for the Edit column: a copy of the incoming style gets the active colour
        /// when the cell value is "Edit", "Load" or "Unload", and the disabled colour otherwise
        /// (blank group cells included). Rows that are not DisplayApiKey, and any exception, get
        /// the original style back unchanged.
        /// </summary>
        private DataGridViewCellStyle? EditStyling(object rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue is null || rowValue is not DisplayApiKey)
                    return cellStyle;

                // Copies the style so the shared style object passed in is not changed for other
                // cells.
                DataGridViewCellStyle formattedStyle = new DataGridViewCellStyle(cellStyle);

                if (cellValue == "Edit" || cellValue == "Load" || cellValue == "Unload")
                {
                    formattedStyle.ForeColor = ThemeColors.DGV_EditValueTextIconColor;
                    formattedStyle.SelectionForeColor = ThemeColors.DGV_EditValueTextIconColor;
                }
                else
                {
                    formattedStyle.ForeColor = ThemeColors.CMS_ForeColorDisabled;
                    formattedStyle.SelectionForeColor = ThemeColors.CMS_ForeColorDisabled;
                }


                return formattedStyle;
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e);
                return cellStyle;
            }
        }
        /// <summary>
        /// Same as EditStyling but for the Load/Unload column: active colour only for "Load" or
        /// "Unload", disabled colour for raw status names and blanks.
        /// </summary>
        private DataGridViewCellStyle? LoadUnloadStyling(object rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue is null || rowValue is not DisplayApiKey)
                    return cellStyle;

                DataGridViewCellStyle formattedStyle = new DataGridViewCellStyle(cellStyle);

                if (cellValue == "Load" || cellValue == "Unload")
                {
                    formattedStyle.ForeColor = ThemeColors.DGV_EditValueTextIconColor;
                    formattedStyle.SelectionForeColor = ThemeColors.DGV_EditValueTextIconColor;
                }
                else
                {
                    formattedStyle.ForeColor = ThemeColors.CMS_ForeColorDisabled;
                    formattedStyle.SelectionForeColor = ThemeColors.CMS_ForeColorDisabled;
                }

                return formattedStyle;
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e);
                return cellStyle;
            }
        }




        /// <summary>
        /// Shows ✓ for Valid true and ❌ for false; rows of another type, and keys whose Valid is
        /// null, keep the grid's own display value.
        /// </summary>
        private object? ValidCellValueText(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null || dataRow is not DisplayRow<DisplayApiKey> dispKey || dispKey.Row.Valid is null)
                return displayValue;

            return dispKey.Row.Valid.Value ? "✓" : "❌";
        }
        /// <summary>
        /// Green-style colour when Valid is true and red-style when false; a null Valid or another
        /// row type keeps the incoming style.
        /// </summary>
        private DataGridViewCellStyle? TrueFalseCellStyle(object rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue is null || rowValue is not DisplayApiKey || ((DisplayApiKey)rowValue).Valid is null)
                    return cellStyle;

                DataGridViewCellStyle formattedStyle = new DataGridViewCellStyle(cellStyle);
                DisplayApiKey dispApiKey = (DisplayApiKey)rowValue;

                if (dispApiKey.Valid.Value)
                {
                    formattedStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    formattedStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                {
                    formattedStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    formattedStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }

                return formattedStyle;
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e);
                return cellStyle;
            }
        }
        /// <summary>
        /// Masks a string to its last three characters with a leading "...". Example: "abcdef"
        /// becomes "...def", and "ab" becomes "...ab" because Math.Max stops the start index going
        /// below zero. Non-string and null values pass through.
        /// </summary>
        private object? ShowOnlyLastThree(object row, object? value, object? displayValue, object arg3)
        {
            if (displayValue is String strValue)
                return $"...{strValue.Substring(Math.Max(0, strValue.Length - 3))}";

            return displayValue;
        }

        private object? PipeDelimitStringList(object row, object? displayValue, object? arg3)
        {
            if (row is not DisplayRow<DisplayApiKey> dispRow || dispRow?.Row?.Groups is null)
                return displayValue;

            return String.Join('|', dispRow.Row.Groups);
        }

        /// <summary>
        /// Produces the Load/Unload cell text, which is also the command the click and space
        /// handlers run. A non-group key that is not known to be valid gets null (blank).
        /// Not_Loaded gives "Load", and Account_Online or Account_BackOffline give "Unload". Any
        /// other status shows its enum name for a key, or the grid's value for a group row.
        /// </summary>
        private object? FormatLoadUnloadCellValueText(object dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null || dataRow is not DisplayRow<DisplayApiKey> dispRow)
                return displayValue;

            // Group rows skip the validity check because the Valid of a group row's Row is not
            // what decides its members' action.
            if (!dispRow.IsGroup && (dispRow.Row.Valid.HasValue is false || dispRow.Row.Valid.Value is false))
                return null;

            if (dispRow.Row.AccountStatus == SandwichManager_Account_Status.Not_Loaded)
                return "Load";
            else if (dispRow.Row.AccountStatus == SandwichManager_Account_Status.Account_Online ||
                     dispRow.Row.AccountStatus == SandwichManager_Account_Status.Account_BackOffline)
                return "Unload";

            if (dispRow.IsGroup)
                return displayValue;

            return dispRow.Row.AccountStatus.ToString();
        }
        /// <summary>
        /// Blanks the Edit cell on group rows and non-key rows; key rows keep their displayed
        /// value.
        /// </summary>
        private object? FormatEditCellValueText(object dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null
                || dataRow is not DisplayRow<DisplayApiKey> dispRow
                || dispRow.IsGroup is true)
                return null;

            return displayValue;
        }
        /// <summary>
        /// ✓ when the key has been loaded before, blank otherwise; keys with an unknown Valid keep
        /// the grid's own value.
        /// </summary>
        private object? LastLoadedCellValueText(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow is null || dataRow is not DisplayRow<DisplayApiKey> dispKey || dispKey.Row.Valid is null)
                return displayValue;

            return dispKey.Row.LastLoaded ? "✓" : null;
        }

        #endregion


        #region ToolStripMenuItems
        /// <summary>
        /// Adds Load, Edit, Tags and Delete items, with separators, at fixed positions 0 to 5 of
        /// the grid's context menu. Each item is passed DisplayContextMenuItems, which returns
        /// false for group rows and header cells.
        /// </summary>
        private void SetupToolStripMenuItems()
        {
            swToolStripMenuItem miLoad = new swToolStripMenuItem();
            miLoad.Text = "Load";
            miLoad.Image = Sandwich.Properties.Resources.List_White;
            miLoad.Click += this.miLoad_Click;
            this._dgv.InsertToolStripMenuItem(0, miLoad, this.DisplayContextMenuItems);

            ToolStripSeparator separator0 = new ToolStripSeparator();
            this._dgv.InsertToolStripMenuItem(1, separator0, this.DisplayContextMenuItems);

            swToolStripMenuItem miEdit = new swToolStripMenuItem();
            miEdit.Text = "Edit";
            miEdit.Image = Sandwich.Properties.Resources.Pencil_White;
            miEdit.Click += this.miEdit_Click;
            this._dgv.InsertToolStripMenuItem(2, miEdit, this.DisplayContextMenuItems);

            swToolStripMenuItem miTags = new swToolStripMenuItem();
            miTags.Text = "Tags";
            miTags.Image = Sandwich.Properties.Resources.Tag_White;
            // Tags has no Click handler of its own; it only opens the submenu built by
            // SetupTagsMenuItems.
            this._dgv.InsertToolStripMenuItem(3, miTags, this.DisplayContextMenuItems);
            SetupTagsMenuItems(miTags);

            swToolStripMenuItem miDelete = new swToolStripMenuItem();
            miDelete.Text = "Delete";
            miDelete.Image = Sandwich.Properties.Resources.Minus_White;
            miDelete.Click += this.miDelete_Click;
            this._dgv.InsertToolStripMenuItem(4, miDelete, this.DisplayContextMenuItems);

            ToolStripSeparator separator1 = new ToolStripSeparator();
            this._dgv.InsertToolStripMenuItem(5, separator1, this.DisplayContextMenuItems);
        }
        /// <summary>
        /// Builds the Tags submenu. Add New and Remove All act directly. Add Existing and Remove
        /// One get their child items rebuilt on every DropDownOpening, so their entries match the
        /// stored tags and the current selection at the time the menu opens.
        /// </summary>
        private void SetupTagsMenuItems(swToolStripMenuItem miTags)
        {
            // Add New
            swToolStripMenuItem miAddNew = new swToolStripMenuItem();
            miAddNew.Text = "Add New";
            miAddNew.Click += (sender, e) => Tags_AddNew();
            miTags.DropDownItems.Add(miAddNew);

            // Add Existing
            swToolStripMenuItem miAddExisting = new swToolStripMenuItem();
            miAddExisting.Text = "Add Existing";
            miTags.DropDownItems.Add(miAddExisting);

            // Seperator
            ToolStripSeparator toolStripSeparator0 = new ToolStripSeparator();
            miTags.DropDownItems.Add(toolStripSeparator0);

            // Remove One
            swToolStripMenuItem miRemoveOne = new swToolStripMenuItem();
            miRemoveOne.Text = "Remove One";
            miTags.DropDownItems.Add(miRemoveOne);

            // Remove All
            swToolStripMenuItem miRemoveAll = new swToolStripMenuItem();
            miRemoveAll.Text = "Remove All";
            miRemoveAll.Click += (sender, e) => Tags_RemoveAll();
            miTags.DropDownItems.Add(miRemoveAll);


            miTags.DropDownOpening += (sender, e) =>
            {
                Tags_SetupAddExistingMenuItems(miAddExisting);
                Tags_SetupRemoveOneMenuItems(miRemoveOne);
            };
        }

        /// <summary>
        /// Clears and refills the submenu with one item per stored tag; each item's click adds the
        /// tag named by its own Text to the selected keys. A null or empty tag list disables the
        /// parent, since null?.Count &gt; 0 evaluates to false.
        /// </summary>
        public void Tags_SetupAddExistingMenuItems(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Clear();
            List<string>? existingTags = KeyFileManager.Instance.GetAllGroups();
            parent.Enabled = existingTags?.Count > 0;

            if (parent.Enabled)
                existingTags.ForEach(x =>
                {
                    parent.DropDownItems.Add(x).Click += (sender, e) =>
                    {
                        ToolStripMenuItem miSelf = (ToolStripMenuItem)sender;
                        Tags_AddExisting(miSelf.Text);
                    };
                });
        }
        /// <summary>
        /// Lists the tags present on the current selection, group rows expanded; each item removes
        /// the tag named by its Text. With no tags the parent is disabled and left empty.
        /// </summary>
        public void Tags_SetupRemoveOneMenuItems(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Clear();
            List<string> keyTags = GetSelectedKeyTags();
            parent.Enabled = keyTags.Count != 0;

            keyTags.ForEach(x =>
            {
                parent.DropDownItems.Add(x).Click += (sender, e) =>
                {
                    ToolStripMenuItem miSelf = (ToolStripMenuItem)sender;
                    Tags_RemoveSinge(miSelf.Text);
                };
            });
        }


        /// <summary>
        /// Loads the Row of every selected row without expanding groups or checking running algos;
        /// the menu only opens on key rows.
        /// </summary>
        private async void miLoad_Click(object? sender, EventArgs e)
        {
            try
            {
                await SandwichManager.Instance.LoadKeys(this.SelectedRows.Select(x => x.Row).Cast<ApiKey>().Select(x => x.GetDTO()).ToList());
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }
        /// <summary>
        /// Edits only when exactly one non-group row is selected. With none, SingleOrDefault gives
        /// null and nothing opens; with more than one it throws InvalidOperationException, which is
        /// logged here.
        /// </summary>
        private void miEdit_Click(object? sender, EventArgs e)
        {
            try
            {
                ApiKey? apiKey = this.SelectedRows.Where(x => !x.IsGroup).Select(x => x.Row).Cast<ApiKey>().ToList().SingleOrDefault();

                if (apiKey is not null)
                    EditKey(apiKey);
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }
        private async void miDelete_Click(object? sender, EventArgs e)
        {
            try
            {
                await DeleteSelectedKeys();
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ee);
            }
        }

        /// <summary>
        /// Context-menu visibility predicate: true only for a key row (not a group) clicked on a
        /// real cell, not on a row or column header (index -1).
        /// </summary>
        private bool DisplayContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayApiKey>? displayRow)
        {
            if (displayRow is null || displayRow.IsGroup)
                return false;

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)
                return false;

            return true;
        }
        #endregion

        /// <summary>
        /// Unsubscribes from DOM_ApiKeys and releases the buffer on every call, whether or not
        /// disposing is true, so the singleton's event no longer references this control and no
        /// refresh is delivered after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            DOM_ApiKeys.Instance.DisplayListUpdated -= Instance_DisplayListUpdated;
            BufferManager.Instance.DisposeOfBuffer(this._apiKeyBufferBuffer);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Loads every selected key. Group rows are replaced by their member keys (deduplicated by
        /// Id), and the combined list goes through Distinct before one LoadKeys call. No
        /// running-algo check is done for loading.
        /// </summary>
        public async Task LoadSelectedKeys()
        {
            List<DisplayRow<DisplayApiKey>> displayRows = this.SelectedRows.ToList();
            List<DisplayApiKey> displayKeys = displayRows.Where(x => !x.IsGroup).Select(x => x.Row).ToList();

            // Get all the keys from the group to be flatten. Remove the flatten group.
            var tempList = displayRows.Where(x => x.IsGroup).ToList();
            foreach (var groupedRow in tempList)
            {
                displayRows.Remove(groupedRow);
                displayKeys.AddRange(GetUniqueApiKeyList(groupedRow.FlattenCollection(groupedRow.Groups, true)));
            }
            displayKeys = displayKeys.Distinct().ToList();
            await SandwichManager.Instance.LoadKeys(displayKeys.Cast<ApiKey>().Select(x => x.GetDTO()).ToList());
        }
        /// <summary>
        /// Same rule as miEdit_Click, but with no try block, so the exception for more than one
        /// selected key reaches the caller.
        /// </summary>
        public void EditSelectedKeys()
        {
            ApiKey? apiKey = this.SelectedRows.Where(x => !x.IsGroup).Select(x => x.Row).Cast<ApiKey>().ToList().SingleOrDefault();

            if (apiKey is not null)
                EditKey(apiKey);
        }
        /// <summary>
        /// Deletes the selected keys, with group rows expanded to their members. Nothing happens
        /// when the list is empty. Running algos block the whole delete with a warning, and the
        /// user must then confirm a list of exchange, site and account for each key. Each confirmed
        /// key is first removed from SandwichManager and then deleted from the key file, one key at
        /// a time.
        /// </summary>
        public async Task DeleteSelectedKeys()
        {
            // IT"S POSSIBLE to delete a group.

            List<DisplayRow<DisplayApiKey>> displayRows = this.SelectedRows.ToList();
            List<DisplayApiKey> displayKeys = displayRows.Where(x => !x.IsGroup).Select(x => x.Row).ToList();

            // Get all the keys from the group to be flatten. Remove the flatten group.
            var tempList = displayRows.Where(x => x.IsGroup).ToList();
            foreach (var groupedRow in tempList)
            {
                displayRows.Remove(groupedRow);
                displayKeys.AddRange(groupedRow.FlattenCollection(groupedRow.Groups, true));
            }

            if (displayKeys.Count != 0)
            {
                List<ApiKeyDTO> keysList = displayKeys.Cast<ApiKey>().Select(x => x.GetDTO()).ToList();
                if (!ExecutionAlgoManager.Instance
                    .CanUnloadOrReloadKeysBecauseOfRunningAlgos(keysList, out string messageIfNot))
                {
                    swMessageBox.Show(messageIfNot, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }


                string confirmationString = "Are you sure you want to delete the following key(s)?\r\n";
                foreach (DisplayApiKey key in displayKeys)
                    confirmationString += $"\t{key.ExchangeName} - {key.Site} - {key.AccountName}\r\n";

                if (swMessageBox.Show(confirmationString, "Delete API key(s)", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    // Each key is processed separately and awaited in turn; an exception stops the
                    // loop and leaves the later keys in place.
                    foreach (DisplayApiKey appKey in displayKeys)
                    {
                        await SandwichManager.Instance.RemoveKeys(new List<ApiKeyDTO>() { appKey.GetDTO() });
                        await KeyFileManager.Instance.DeleteKey(appKey);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps the first key seen for each Id, in the input order. Example: Ids [1,2,1,3] give
        /// [1,2,3]. The lookup scans the result each time, so cost grows with the square of the
        /// count.
        /// </summary>
        private List<DisplayApiKey> GetUniqueApiKeyList(List<DisplayApiKey> dispKeys)
        {
            List<DisplayApiKey> returnList = new List<DisplayApiKey>();
            foreach (DisplayApiKey item in dispKeys)
                if (!returnList.Where(x => x.Id == item.Id).Any())
                    returnList.Add(item);
            return returnList;
        }

        /// <summary>
        /// Gathers every tag on the selected keys, group rows expanded, without duplicates, and
        /// sorts them with the default string comparer. Example: keys tagged ["b","a"] and
        /// ["a","c"] give ["a","b","c"]. An empty selection returns an empty list.
        /// </summary>
        public List<string> GetSelectedKeyTags()
        {
            List<DisplayRow<DisplayApiKey>> displayRows = this.SelectedRows.ToList();
            List<DisplayApiKey> displayKeys = displayRows.Where(x => !x.IsGroup).Select(x => x.Row).ToList();

            // Get all the keys from the group to be flatten. Remove the flatten group.
            var tempList = displayRows.Where(x => x.IsGroup).ToList();
            foreach (var groupedRow in tempList)
            {
                displayRows.Remove(groupedRow);
                displayKeys.AddRange(groupedRow.FlattenCollection(groupedRow.Groups, true));
            }

            var returnList = new List<string>();
            foreach (DisplayApiKey key in displayKeys)
                foreach (string keyTag in key.Groups)
                {
                    if (!returnList.Contains(keyTag))
                        returnList.Add(keyTag);
                }
            returnList.Sort();
            return returnList;
        }

        /// <summary>
        /// Asks for a tag name in a modal input box and adds it to the Row of each selected row,
        /// only after OK and only when something is selected. Group rows are not expanded here,
        /// unlike GetSelectedKeyTags. Errors are logged, not shown.
        /// </summary>
        public void Tags_AddNew()
        {
            try
            {
                using (frmInputBox form = new frmInputBox())
                {
                    form.TextBoxIcon = "🏷";
                    form.PlaceHolderText = "Tag Name";
                    form.AcceptButtonText = "Add Tag";
                    form.CancelButtonText = "Cancel";
                    form.Title = "Create New Tag";

                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        List<ApiKey> keys = this.SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                        if (keys.Count > 0)
                            KeyFileManager.Instance.AddTag(keys, form.Value);
                    }
                }
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }
        /// <summary>
        /// Adds the given existing tag to the Row of each selected row; an empty selection does
        /// nothing.
        /// </summary>
        public void Tags_AddExisting(string text)
        {
            try
            {
                List<ApiKey> keys = this.SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                if (keys.Count > 0)
                    KeyFileManager.Instance.AddTag(keys, text);
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }
        /// <summary>
        /// Removes from the selected rows every tag returned by GetSelectedKeyTags, which is the
        /// full set of tags on the selection, so each selected key ends up with none of those tags.
        /// </summary>
        public void Tags_RemoveAll()
        {
            try
            {
                List<ApiKey> keys = this.SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                List<string> tags = GetSelectedKeyTags();

                if (keys.Count > 0 && tags.Count > 0)
                    KeyFileManager.Instance.RemoveTags(keys, tags);
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }
        /// <summary>
        /// Removes one tag, given by the clicked menu item's text, from the Row of each selected
        /// row.
        /// </summary>
        public void Tags_RemoveSinge(string text)
        {
            try
            {
                List<ApiKey> keys = this.SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                if (keys.Count > 0)
                    KeyFileManager.Instance.RemoveTags(keys, new List<string>() { text });
            }
            catch (Exception ee)
            {
                Loggers.Instance?.LoggerSync?.Error(ee);
            }
        }

        /// <summary>
        /// Sets the control's size and scaling, assigns Name through the overriding property, which
        /// also renames _dgv, and hooks Load, which starts the first fill and the change
        /// subscription.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "swApiKeyTable";
            this.Size = new Size(767, 439);
            this.Load += this.swApiKeyTable_Load;
            this.ResumeLayout(false);
        }
    }
}
