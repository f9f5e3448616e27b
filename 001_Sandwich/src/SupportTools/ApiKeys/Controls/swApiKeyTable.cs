/*
 * A WinForms user control that lists API keys in a groupable swDataGridView and lets the user
 * load, unload, edit, delete and tag them through cell clicks, the Space key and a context menu.
 * Refreshes are not drawn directly: every request enqueues EmptyBufferType.Empty into a buffer
 * made by BufferManager.CreateLastItemBuffer, whose handler `action` reads DOM_ApiKeys' display
 * list and pushes it into the grid. When the Tags column is grouped, `action` first expands each
 * key into one entry per tag. The Load handler queues the first refresh and subscribes the buffer
 * to DOM_ApiKeys display-list updates, and Dispose unsubscribes it by Id and disposes it. Load,
 * unload and delete requests go to WinFormsServiceProvider.SubWay and KeyFileManager, with unloads
 * and deletes first checked against running algos.
 */
using MITEVEX.Models.Logging;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Sandwich.SupportTools.ApiKeys.Controls
{
    /// <summary>
    /// Implements IswTable by exposing the control itself, its underlying grid and that grid's
    /// display columns, so callers work with the table without reaching into the private grid.
    /// </summary>
    public class swApiKeyTable : UserControl, IswTable
    {
        /// <summary>
        /// Holds the Tags column built in SetupDisplayColumns so that `action` and
        /// DisplayColumns_ListChanged can read its GroupByIndex. A value above -1 means the grid is
        /// currently grouped by tags.
        /// </summary>
        private DisplayColumn _tagsColumn;
        /// <summary>
        /// The grid that renders the rows; every row's Tag is expected to be a
        /// DisplayRow&lt;DisplayApiKey&gt;, which SelectedRows and the click handlers rely on.
        /// </summary>
        private swDataGridView<DisplayApiKey> _dgv;
        /// <summary>
        /// The single refresh path: anything that wants the grid rebuilt enqueues into this buffer
        /// and `action` does the work. The Load handler also registers it with DOM_ApiKeys, so
        /// model-side list changes arrive here too.
        /// </summary>
        private SWSingleActionBuffer<EmptyBufferType> _apiKeyBufferBuffer;
        /// <summary>
        /// Counts ObjectDisposedExceptions caught in `action`; it drives the every-fifth-occurrence
        /// warning there.
        /// </summary>
        private int _objectDisposedExceptionCounter;
        /// <summary>
        /// Records whether the last rebuild expanded keys per tag. DisplayColumns_ListChanged
        /// compares it with the current grouping state to decide whether a rebuild is needed, and
        /// `action` uses it to know when DisplayGroups must be restored.
        /// </summary>
        private bool _lastUpdateWithTagGroup = false;
        private bool rerun = false;
        private IContainer components;
        Dictionary<ApiKey, SWExchangeLoadingStatus> _accountStatuses = new Dictionary<ApiKey, SWExchangeLoadingStatus>();
        private SemaphoreSlim _displayListSemaphore = new SemaphoreSlim(1);

        /// <summary>
        /// Construction order matters: the grid must exist before InitializeComponent, and the
        /// columns and context menu are attached to the grid before the buffer is created.
        /// </summary>
        public swApiKeyTable()
        {
            // Created before InitializeComponent because InitializeComponent assigns Name, and
            // this class's Name setter writes _dgv.Name; with _dgv still null that assignment
            // would throw.
            _dgv = new swDataGridView<DisplayApiKey>(this );

            InitializeComponent();

            _dgv.AutoSelectFirstRow = true;

            _dgv.KeyDown += _dgv_KeyDown;
            _dgv.CellMouseUp += _dgv_CellMouseUp;
            _dgv.CellMouseDown += _dgv_CellMouseDown;
            // Column list changes, including a column being grouped or ungrouped, arrive here so a
            // change of tag grouping can trigger a rebuild.
            _dgv.DisplayColumns.ListChanged += DisplayColumns_ListChanged;
            SetupDisplayColumns();
            SetupToolStripMenuItems();
            // The buffer's handler is `action`; the EmptyBufferType payload carries no data, so
            // each enqueue simply asks for a fresh rebuild from DOM_ApiKeys.
            _apiKeyBufferBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(action, 150, "swApiKeyTableBuffer", null);

        }

        /// <summary>
        /// Rebuilds only when the tag-grouping state differs from the state the last rebuild used.
        /// For example, grouping by Tags makes GroupByIndex 0, so true != false and a rebuild is
        /// queued; `action` then sets the flag to true, and later column edits while still grouped
        /// queue nothing.
        /// </summary>
        private async void DisplayColumns_ListChanged(object? sender, ListChangedEventArgs e)
        {
            try
            {
                if ((_tagsColumn != null && _tagsColumn.GroupByIndex > -1) != _lastUpdateWithTagGroup)   //force update when the tag grouping state changes
                {
                    await _apiKeyBufferBuffer.Enqueue(EmptyBufferType.Empty);
                }
            }
            catch (Exception ex)
            {
                // A logging failure is swallowed here because an exception escaping an async void
                // handler is rethrown on the UI synchronization context and can end the process.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Builds the list the grid shows. Under tag grouping, a key with tags ["A","B","C"] keeps
        /// DisplayGroups ["A"] on the original and gains two copies with ["B"] and ["C"], so it
        /// appears once under each tag group. A key with no tags is left as it is.
        /// </summary>
        private async Task action(EmptyBufferType _)
        {
            try
            {
                // This list is the one extended with per-tag copies below; the copies exist only
                // in what the grid receives.
                List<DisplayApiKey> displayApiKeys = DOM_ApiKeys.Instance.GetDisplayList();
                if (_tagsColumn != null && _tagsColumn.GroupByIndex > -1)   //if the tags column has been added and we have elected to group by tags
                {
                    _lastUpdateWithTagGroup = true;
                    //we cannot simple replace the display keys list because of piggybacking on existing avdgv update code so we have to make duplicates of relevant keys simply
                    //change the way they are grouped
                    foreach (DisplayApiKey dispKey in displayApiKeys.ToList())  //grabs each DisplayApiKey in the DOM
                    {
                        //grabs the key's groups list then iterates
                        //if tags list is empty we will just set DisplayGroups to empty list
                        bool first = true;
                        foreach (string tag in dispKey.Groups.ToList())
                        {
                            if (first)
                            {
                                // The first tag reuses the existing entry, so a key with exactly
                                // one tag produces no copy.
                                dispKey.DisplayGroups = new List<string> { tag };
                                first = false; //we do not want to create a duplicate of the key for the first tag - simply change its DisplayGroups value
                            }
                            else //each additional tag results in a new DisplayKey create, DisplayGroups set to a list containing the tag
                            {
                                // The copy gets a single-tag DisplayGroups, and AccountStatus is
                                // assigned explicitly from the source key after construction.
                                DisplayApiKey disp = new DisplayApiKey(dispKey) { DisplayGroups = new List<string> { tag }, AccountStatus = dispKey.AccountStatus };
                                // Appended after the snapshot was taken, so the outer loop never
                                // revisits the copies.
                                displayApiKeys.Add(disp);
                            }
                        }
                    }
                }
                else //if we have just unchecked disable tags groupby OR enabled/disabled tags column visibility
                {
                    //reset tags back to full key and update lastupdate variable
                    if (_lastUpdateWithTagGroup)
                    {
                        // Cleared before restoring so the next ListChanged comparison sees the
                        // ungrouped state.
                        _lastUpdateWithTagGroup = false;
                        // Restores DisplayGroups on the entries of a fresh GetDisplayList call,
                        // not on displayApiKeys. Copies made by an earlier grouped pass are not
                        // touched here.
                        foreach (DisplayApiKey key in DOM_ApiKeys.Instance.GetDisplayList())
                        {
                            key.DisplayGroups = key.Groups;  //overwrite the display group string with the key's group string so it displays as it should in tags column
                        }
                    }
                }
                // Hands the finished list to the grid, which performs the row update and grouping
                // itself.
                await _dgv.UpdateUnderlyingDataList(displayApiKeys);
            }
            catch (ObjectDisposedException)
            {
                // The exception is counted and not rethrown.
                _objectDisposedExceptionCounter++;
                // Logs at the 5th, 10th, 15th and later occurrences rather than on every one;
                // LogWarningMessageOnce decides whether a repeat is actually written.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                // Any other failure is reported through SWFunnel.AppFeedback at Error level, using
                // only the exception message.
                await WinFormsServiceProvider.SWFunnel.AppFeedback(ex.Message, LoggerLevel.Error);
            }
        }

        #region Properties
        /// <summary>
        /// The grid's own BindingList is returned, so changes made through it raise the ListChanged
        /// handler wired in the constructor.
        /// </summary>
        public BindingList<DisplayColumn> DisplayColumns { get => _dgv.DisplayColumns; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control Table => this;

        public IswDataGridView DataGrid => _dgv;

        /// <summary>
        /// Each read builds a new list from the grid's current selection and skips rows whose Tag
        /// is not a DisplayRow&lt;DisplayApiKey&gt;. Callers therefore get a snapshot, and changing
        /// the returned list does not change the selection.
        /// </summary>
        public List<DisplayRow<DisplayApiKey>> SelectedRows
        {
            get
            {
                List<DisplayRow<DisplayApiKey>> retVal = new List<DisplayRow<DisplayApiKey>>();
                foreach (DataGridViewRow row in _dgv.SelectedRows)
                {
                    if (row.Tag is DisplayRow<DisplayApiKey> disp)
                    {
                        retVal.Add(disp);
                    }
                }

                return retVal;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Space with exactly one selected row toggles load state. It computes the same text the
        /// Load/Unload column would show and passes it to LoadUnloadKeys, so an invalid key (null
        /// text) or any status other than "Load"/"Unload" does nothing.
        /// </summary>
        private async void _dgv_KeyDown(object? sender, KeyEventArgs e)
        {
            try
            {
                if (SelectedRows.Count != 1 || e.KeyCode != Keys.Space)
                {
                    return;
                }

                // SelectedRows is rebuilt on each access here; both reads refer to the same single
                // selected row checked above.
                await LoadUnloadKeys(SelectedRows[0], FormatLoadUnloadCellValueText(SelectedRows[0], null, null, null)?.ToString());

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Records the cell under the last mouse press, with X holding the row index and Y the
        /// column index, so CellMouseUp can tell a click from a drag that ends on another cell.
        /// </summary>
        Point _cellMouseDown = Point.Empty;
        private async void _dgv_CellMouseDown(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                _cellMouseDown = new Point(e.RowIndex, e.ColumnIndex);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Treats a left-button press and release on the same data cell as a click, then dispatches
        /// on the column's DataPropertyName: the Load/Unload column loads or unloads, and the Edit
        /// column opens the editor for a non-group row.
        /// </summary>
        private async void _dgv_CellMouseUp(object? sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Release on a different cell than the press, or with no recorded press, is
                // ignored.
                if (_cellMouseDown.IsEmpty || _cellMouseDown.X != e.RowIndex || _cellMouseDown.Y != e.ColumnIndex)
                {
                    return;
                }

                if (e.Button != MouseButtons.Left)
                {
                    return;
                }

                if (e.RowIndex == -1)    //on the header
                {
                    return;
                }
                // The sender is the grid that raised the event, so the row and column indices
                // refer to it.
                DataGridView dgv = (DataGridView)sender;
                DisplayRow<DisplayApiKey> row = dgv.Rows[e.RowIndex].Tag as DisplayRow<DisplayApiKey>;
                if (row == null)
                {
                    return;
                }

                string columnName = dgv.Columns[e.ColumnIndex].DataPropertyName;
                // The formatted cell text is produced by FormatLoadUnloadCellValueText, so
                // LoadUnloadKeys receives the same "Load" or "Unload" the user sees.
                if (columnName == nameof(DisplayApiKey.AccountStatus))  //if the AccountStatus Column's cell was selected we can assume the value will be either Load or Unload
                {
                    await LoadUnloadKeys(row, dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].FormattedValue.ToString());
                }
                else if (columnName == nameof(DisplayApiKey.Edit))
                {
                    if (row.IsGroup == false)
                    {
                        // A key whose exchange is found by TryGetSWExchange counts as loaded, and
                        // editing it is refused.
                        if (WinFormsServiceProvider.SubWay.TryGetSWExchange(row.Row.UniqueId, out ISWExchange exchange))
                        {
                            swMessageBox.Show($"Cannot edit a key that has been loaded\r\n\r\nPlease unload the account to edit", "Cannot Edit Loaded Account", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        EditKey(row.Row);
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Acts only when columnVal is exactly "Load" or "Unload"; any other text, including null,
        /// does nothing. A group row is expanded to its member keys and deduplicated by UniqueId so
        /// each key is sent once. An unload is first checked with
        /// CanUnloadOrReloadKeysBecauseOfRunningAlgos, and if that refuses, its message is shown
        /// and nothing is unloaded.
        /// </summary>
        private async Task LoadUnloadKeys(DisplayRow<DisplayApiKey> apiKey, string? columnVal)
        {

            if (apiKey.IsGroup)
            {
                // FlattenCollection with `true` collects the DisplayApiKey entries beneath the
                // group row.
                List<DisplayApiKey> keys = apiKey.FlattenCollection(apiKey.Groups, true).ToList();
                keys = GetUniqueApiKeyList(keys);
                if (columnVal == "Load")
                {
                    // The display-list update is raised before LoadKeys is awaited.
                    await DOM_ApiKeys.Instance.RaiseDisplayListUpdated(this);
                    await WinFormsServiceProvider.SubWay.LoadKeys(keys.Cast<ApiKey>().Select(x => x.GetApiKeyDTO()).ToList());
                }
                else if (columnVal == "Unload")
                {
                    // The out string carries the text shown to the user when unloading is refused.
                    if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys.Cast<ApiKey>().Select(x => x.GetApiKeyDTO()).ToList(), out string retVal))
                    {
                        swMessageBox.Show(retVal, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    await WinFormsServiceProvider.SubWay.UnloadKeys(keys.Cast<ApiKey>().Select(x => x.GetApiKeyDTO()).ToList());
                }
            }
            else
            {
                if (columnVal == "Load")
                {
                    await DOM_ApiKeys.Instance.RaiseDisplayListUpdated(this);
                    // A single row is sent as a one-element list through the same LoadKeys call
                    // used for groups.
                    await WinFormsServiceProvider.SubWay.LoadKeys(new List<ApiKeyDTO>() { apiKey.Row.GetApiKeyDTO() });
                }
                else if (columnVal == "Unload")
                {
                    List<ApiKeyDTO> keys = new List<ApiKeyDTO>() { apiKey.Row.GetApiKeyDTO() };

                    if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string retVal))
                    {
                        swMessageBox.Show(retVal, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    await WinFormsServiceProvider.SubWay.UnloadKeys(keys);
                }
            }
        }

        /// <summary>
        /// Opens frmApiKey modally for the given key; the using block disposes the form once
        /// ShowDialog returns.
        /// </summary>
        private void EditKey(ApiKey apiKey)
        {
            using (var frm = new frmApiKey(apiKey, false))
            {
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Hides Control.Name. The setter names the control and derives the grid's name; the getter
        /// returns the grid's name. For example, setting "Keys" gives base.Name "Keys", _dgv.Name
        /// "Keys_UnderlyingGrid", and reading Name returns "Keys_UnderlyingGrid".
        /// </summary>
        public new string Name
        {
            get => _dgv.Name;
            set
            {
                base.Name = value;
                _dgv.Name = value + "_UnderlyingGrid";
            }
        }
        #endregion
        /// <summary>
        /// Queues the first rebuild, then subscribes the buffer to DOM_ApiKeys display-list updates
        /// so later model changes refresh the grid through the same buffer.
        /// </summary>
        private async void swApiKeyTable_Load(object sender, EventArgs e)
        {
            try
            {
                await _apiKeyBufferBuffer.Enqueue(EmptyBufferType.Empty);
                DOM_ApiKeys.Instance.SubscribeToDisplayListUpdated(_apiKeyBufferBuffer);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch (Exception) { }
            }
        }

        #region Setup Columns
        /// <summary>
        /// Defines the 24 grid columns with ColumnIndex 0 to 23 in list order, then passes them to
        /// the grid in one call. Each column binds to a DisplayApiKey property by reflection; some
        /// also carry text formatters or conditional styles defined below.
        /// </summary>
        private void SetupDisplayColumns()
        {
            List<DisplayColumn> displayColumns = new List<DisplayColumn>();

            DisplayColumn dispCol_Exchange = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.ExchangeName)),
                ColumnHeader = "Exchange",
                AllowGroupBy = true,
                ColumnIndex = 0,
                ColumnWidth = 110,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };
            // Adds an image prefix to the Exchange cells, with the image supplied by
            // ImageUtils.GetExchangeImage from the bound property.
            Affix.AddImageAffix(AffixType.Prefix, dispCol_Exchange, DisplayColumnAffixType.Image, dispCol_Exchange.DataBoundProperty, true, ImageUtils.GetExchangeImage, "Icon");
            displayColumns.Add(dispCol_Exchange);
            DisplayColumn dispCol_Account = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.AccountName)),
                ColumnHeader = "Account",
                AllowGroupBy = true,
                ColumnIndex = 1,
                ColumnWidth = 160,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
            };
            displayColumns.Add(dispCol_Account);
            // Valid is rendered as a check or cross by ValidCellValueText and coloured by
            // TrueFalseCellStyle.
            DisplayColumn dispCol_Valid = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Valid)),
                ColumnHeader = "Valid",
                AllowGroupBy = true,
                ColumnIndex = 2,
                ColumnWidth = 67,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                FormatCellValueText = ValidCellValueText,
                ConditionalCellStyle = TrueFalseCellStyle,
            };
            displayColumns.Add(dispCol_Valid);
            // The Edit column cannot be hidden by the user; CellMouseUp keys on its
            // DataPropertyName to open the editor, and FormatEditCellValueText blanks it on group
            // rows.
            DisplayColumn dispCol_Edit = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Edit)),
                ColumnHeader = "Edit",
                AllowGroupBy = false,
                ConditionalCellStyle = EditStyling,
                FormatCellValueText= FormatEditCellValueText,
                UseMouseOverFormatting = true,
                ColumnIndex = 3,
                IsVisible = true,
                AllowUserToChangeVisibility = false,
                ColumnWidth = 62,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter,
                ToolTipText = "Edit"
            };
            displayColumns.Add(dispCol_Edit);
            // Its DataPropertyName is what CellMouseUp matches to trigger load and unload;
            // mouse-over formatting is enabled as on the Edit column.
            DisplayColumn dispCol_AccountStatus = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.AccountStatus)),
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
            // The cell text from this formatter is passed straight to LoadUnloadKeys, so the
            // "Load" and "Unload" strings here and there must match.
            dispCol_AccountStatus.FormatCellValueText = FormatLoadUnloadCellValueText;
            displayColumns.Add(dispCol_AccountStatus);
            DisplayColumn dispCol_Site = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Site)),
                ColumnHeader = nameof(DisplayApiKey.Site),
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 5,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Site);
            DisplayColumn dispCol_Description = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Description)),
                ColumnHeader = nameof(DisplayApiKey.Description),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 6,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Description);
            // Bound to GroupString; `action` rewrites DisplayGroups when grouping by this column
            // changes, and the user cannot hide the column.
            DisplayColumn dispCol_Tags = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.GroupString)), //the GroupString property will get replaced when tagsgroupby is clicked or dispGridView is updated
                ColumnHeader = "Tags",
                AllowGroupBy = true,
                IsVisible = true,
                ColumnIndex = 7,
                ColumnWidth = 110,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility = false
            };
            // Kept so other members can read whether this column is the grouping column.
            _tagsColumn = dispCol_Tags;
            displayColumns.Add(dispCol_Tags);

            DisplayColumn dispCol_Permissions = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Permissions)),
                ColumnHeader = nameof(DisplayApiKey.Permissions),
                AllowGroupBy = false,
                ColumnIndex = 8,
                ColumnWidth = 101,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Permissions);
            DisplayColumn dispCol_Note1 = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Note1)),
                ColumnHeader = "Note 1",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 9,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Note1);
            DisplayColumn dispCol_Note2 = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Note2)),
                ColumnHeader = "Note 2",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 10,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Note2);
            DisplayColumn dispCol_ValidationError = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.ValidationError)),
                ColumnHeader = "Validation Error",
                AllowGroupBy = false,
                ColumnIndex = 11,
                ColumnWidth = 126,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_ValidationError);
            DisplayColumn dispCol_Expiry = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Expiry)),
                ColumnHeader = nameof(DisplayApiKey.Expiry),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 12,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Expiry);
            DisplayColumn dispCol_Email = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Email)),
                ColumnHeader = nameof(DisplayApiKey.Email),
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 13,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Email);
            DisplayColumn dispCol_UserID = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.UserID)),
                ColumnHeader = "User ID",
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 14,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_UserID);
            DisplayColumn dispCol_Name = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Name)),
                ColumnHeader = nameof(DisplayApiKey.Name),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 15,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Name);
            DisplayColumn dispCol_Created = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Created)),
                ColumnHeader = nameof(DisplayApiKey.Created),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 16,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Created);
            // Shows a check when the key was last loaded; its colour comes from
            // TrueFalseCellStyle, which reads Valid rather than LastLoaded.
            DisplayColumn dispCol_LastLoaded = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.LastLoaded)),
                ColumnHeader = "Last Loaded",
                AllowGroupBy = true,
                IsVisible = true,
                ColumnIndex = 17,
                ColumnWidth = 94,
                FormatCellValueText = LastLoadedCellValueText,
                ConditionalCellStyle = TrueFalseCellStyle,
                ColumnAlignment = DataGridViewContentAlignment.MiddleCenter
            };
            displayColumns.Add(dispCol_LastLoaded);
            // A hidden column bound to Tag under the header "_Tags" that the user cannot reveal.
            DisplayColumn dispCol_Tag = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Tag)),
                ColumnHeader = "_Tags",
                AllowGroupBy = false,
                IsVisible = false,
                AllowUserToChangeVisibility = false,
                ColumnIndex = 18,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Tag);
            DisplayColumn dispCol_Enabled = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Enabled)),
                ColumnHeader = nameof(DisplayApiKey.Enabled),
                AllowGroupBy = true,
                IsVisible = false,
                ColumnIndex = 19,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft
            };
            displayColumns.Add(dispCol_Enabled);
            // GUID, Id, Secret and ThirdEntry are all hidden, locked against user display, and
            // masked by ShowOnlyLastThree.
            DisplayColumn dispCol_Guid = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.GUID)),
                ColumnHeader = nameof(DisplayApiKey.GUID),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 20,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility=false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(dispCol_Guid);
            DisplayColumn dispCol_Id = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Id)),
                ColumnHeader = "ID",
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 21,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility=false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(dispCol_Id);
            DisplayColumn dispCol_Secret = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.Secret)),
                ColumnHeader = nameof(DisplayApiKey.Secret),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 22,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility=false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(dispCol_Secret);
            DisplayColumn dispCol_ThirdEntry = new DisplayColumn
            {
                DataBoundProperty = typeof(DisplayApiKey).GetProperty(nameof(DisplayApiKey.ThirdEntry)),
                ColumnHeader = nameof(DisplayApiKey.ThirdEntry),
                AllowGroupBy = false,
                IsVisible = false,
                ColumnIndex = 23,
                ColumnWidth = 94,
                ColumnAlignment = DataGridViewContentAlignment.MiddleLeft,
                AllowUserToChangeVisibility=false,
                FormatCellValueText = ShowOnlyLastThree
            };
            displayColumns.Add(dispCol_ThirdEntry);

            // Hands the full column set to the grid, which builds its columns from these
            // definitions.
            _dgv.SetDisplayColumns(displayColumns);

        }

        /// <summary>
        /// Colours Edit, Load and Unload text with the active edit colour and any other value with
        /// the disabled colour. It writes to a copy of the incoming style so the grid's style
        /// object is left unmodified, and returns that style unchanged for rows that are not
        /// DisplayApiKey or when styling throws.
        /// </summary>
        private DataGridViewCellStyle EditStyling(object? rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || rowValue is DisplayApiKey == false)
                {
                    return cellStyle;
                }

                DataGridViewCellStyle newStyle = new DataGridViewCellStyle(cellStyle);
                if (cellValue == "Edit" || cellValue == "Load" || cellValue == "Unload")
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
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }

        /// <summary>
        /// Same scheme as EditStyling but only "Load" and "Unload" get the active colour, so status
        /// names and blank cells in the Load/Unload column look disabled.
        /// </summary>
        private DataGridViewCellStyle LoadUnloadStyling(object? rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || rowValue is DisplayApiKey == false)
                {
                    return cellStyle;
                }

                DataGridViewCellStyle newStyle = new DataGridViewCellStyle(cellStyle);
                if (cellValue == "Load" || cellValue == "Unload")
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
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }
        #region CellFormat/Styling
        /// <summary>
        /// Shows "✓" for Valid true and "❌" for false. When Valid is null, or the row is not a
        /// DisplayRow&lt;DisplayApiKey&gt;, the default display value is kept.
        /// </summary>
        private object? ValidCellValueText(object? dataRow, object? value, object displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow == null)
            {
                return displayValue;
            }

            if (dataRow is DisplayRow<DisplayApiKey> displayRow)
            {
                if (displayRow.Row.Valid == null)
                {
                    return displayValue;
                }

                return ((bool)displayRow.Row.Valid) == true ? "✓" : "❌";
            }
            else
            {
                return displayValue;
            }
        }

        /// <summary>
        /// Colours the cell with the positive quantity colour when Valid is true and the negative
        /// one when false, and leaves the style unchanged when Valid is null or the row is not a
        /// DisplayApiKey.
        /// </summary>
        private DataGridViewCellStyle TrueFalseCellStyle(object? rowValue, object? cellValue, DataGridViewCellStyle cellStyle)
        {
            try
            {
                if (rowValue == null || rowValue is DisplayApiKey == false || ((DisplayApiKey)rowValue).Valid == null)
                {
                    return cellStyle;
                }

                DisplayApiKey disp = (DisplayApiKey)rowValue;
                DataGridViewCellStyle newStyle = new DataGridViewCellStyle(cellStyle);
                if (disp.Valid == true)
                {
                    newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }
                else
                {
                    newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }

                return newStyle;
            }
            catch (Exception ex)
            {
                WinFormsServiceProvider.Logger?.Error(ex);
                return cellStyle;
            }
        }

        /// <summary>
        /// Masks a long string down to its last three characters, for example "abcdef" becomes
        /// "...def". Strings of three characters or fewer and non-string values are returned
        /// unchanged.
        /// </summary>
        private object? ShowOnlyLastThree(object? arg1, object? value, object? displayValue, object? arg3)
        {
            if (displayValue is string s && s.Length > 3)
                return "..." + s.Substring(s.Length - 3);
            return displayValue;
        }

        /// <summary>
        /// Joins the row key's Groups with '|', for example ["A","B"] becomes "A|B", and falls back
        /// to the display value when there is no row or no Groups.
        /// </summary>
        private object PipeDelimitStringList(object? row, object displayValue, object? arg3)
        {
            if (row is DisplayRow<DisplayApiKey> displayRow && displayRow?.Row?.Groups is not null)
            {
                return string.Join('|', displayRow.Row.Groups);
            }
            return displayValue;
        }

        /// <summary>
        /// Turns load status into the action text the cell shows. An invalid or unvalidated single
        /// key gets null, so clicks and Space do nothing on it. Status None gives "Load", and Done
        /// or Error give "Unload", so a key that failed to load can still be unloaded. Any other
        /// status shows its enum name on single rows and the default value on group rows, and
        /// neither triggers an action.
        /// </summary>
        private object? FormatLoadUnloadCellValueText(object? dataRow, object? value, object? displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow == null || (dataRow is DisplayRow<DisplayApiKey> displayRow) == false)
            {
                return displayValue;
            }

            if (displayRow.IsGroup == false)
            {
                if (displayRow.Row.Valid == null || displayRow.Row.Valid == false)
                {
                    return null;
                }
            }

            if (displayRow.Row.AccountStatus == SWExchangeLoadingStatus.None) { return "Load"; }
            if (displayRow.Row.AccountStatus == SWExchangeLoadingStatus.Done || displayRow.Row.AccountStatus == SWExchangeLoadingStatus.Error) { return "Unload"; }
            if (displayRow.IsGroup) { return displayValue; }
            return displayRow.Row.AccountStatus.ToString(); //something wack
        }

        /// <summary>
        /// Keeps the Edit text only on single-key rows; group rows and non-DisplayRow values get
        /// null, so there is no edit text under a group header.
        /// </summary>
        private object? FormatEditCellValueText(object? dataRow, object? value, object displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow != null && dataRow is DisplayRow<DisplayApiKey> displayRow)
            {
                if (displayRow.IsGroup == false)
                {
                    return displayValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows "✓" when LastLoaded is true and nothing otherwise. When Valid is null or the row
        /// is not a DisplayRow&lt;DisplayApiKey&gt;, the default display value is kept.
        /// </summary>
        private object? LastLoadedCellValueText(object? dataRow, object? value, object displayValue, object? formatCellValueSelectedOption)
        {
            if (dataRow == null || (dataRow is DisplayRow<DisplayApiKey>) == false || ((DisplayRow<DisplayApiKey>)dataRow).Row.Valid == null)
            {
                return displayValue;
            }

            DisplayRow<DisplayApiKey> disp = (DisplayRow<DisplayApiKey>)dataRow;
            if (disp.Row.LastLoaded)
            {
                return "✓";
            }

            return null;
        }
        #endregion
        #endregion

        #region ContextMenu
        /// <summary>
        /// Inserts Load, a separator, Edit, a Tags submenu, Delete and a second separator at
        /// positions 0 to 5 of the grid's context menu. Each item is gated by
        /// DisplayContextMenuItems, so the menu entries apply only to single-key data rows.
        /// </summary>
        private void SetupToolStripMenuItems()
        {
            swToolStripMenuItem miLoad = new swToolStripMenuItem();
            miLoad.Text = "Load";
            miLoad.Image = Properties.Resources.List_White;
            miLoad.Click += miLoad_Click;
            _dgv.InsertToolStripMenuItem(0, miLoad, DisplayContextMenuItems);

            ToolStripSeparator tsSep1 = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(1, tsSep1, DisplayContextMenuItems);

            swToolStripMenuItem miEdit = new swToolStripMenuItem();
            miEdit.Text = "Edit";
            miEdit.Image = Properties.Resources.Pencil_White;
            miEdit.Click += miEdit_Click;
            _dgv.InsertToolStripMenuItem(2, miEdit, DisplayContextMenuItems);

            swToolStripMenuItem miTags = new swToolStripMenuItem();
            miTags.Text = "Tags";
            miTags.Image = Properties.Resources.Tag_White;
            _dgv.InsertToolStripMenuItem(3, miTags, DisplayContextMenuItems);
            // Builds the submenu items under Tags after the Tags item has been inserted.
            SetupTagsMenuItems(miTags);

            swToolStripMenuItem miDelete = new swToolStripMenuItem();
            miDelete.Text = "Delete";
            miDelete.Image = Properties.Resources.Minus_White;
            miDelete.Click += miDelete_Click;
            _dgv.InsertToolStripMenuItem(4, miDelete, DisplayContextMenuItems);

            ToolStripSeparator tsSep2 = new ToolStripSeparator();
            _dgv.InsertToolStripMenuItem(5, tsSep2, DisplayContextMenuItems);
        }

        /// <summary>
        /// Add New and Remove All get fixed handlers here. Add Existing and Remove One are filled
        /// each time the Tags submenu opens, so their entries reflect the current tag list and the
        /// current selection.
        /// </summary>
        private void SetupTagsMenuItems(swToolStripMenuItem miTags)
        {
            swToolStripMenuItem miAddNew = new swToolStripMenuItem();
            miAddNew.Text = "Add New";
            miAddNew.Click += async (sender, e) => 
            { 
                try 
                { 
                    await Tags_AddNew(); 
                } 
                catch (Exception ex) 
                {
                    try 
                    { 
                        await WinFormsServiceProvider.Logger.Error_UI(ex); 
                    } 
                    catch (Exception) { }
                } 
            };
            miTags.DropDownItems.Add(miAddNew);

            swToolStripMenuItem miAddExisting = new swToolStripMenuItem();
            miAddExisting.Text = "Add Existing";
            miTags.DropDownItems.Add(miAddExisting);

            ToolStripSeparator tsSep1 = new ToolStripSeparator();
            miTags.DropDownItems.Add(tsSep1);

            swToolStripMenuItem miRemoveOne = new swToolStripMenuItem();
            miRemoveOne.Text = "Remove One";
            miTags.DropDownItems.Add(miRemoveOne);

            swToolStripMenuItem miRemoveAll = new swToolStripMenuItem();
            miRemoveAll.Text = "Remove All";
            miRemoveAll.Click += async (sender, e) => 
            { 
                try 
                { 
                    await Tags_RemoveAll(); 
                } 
                catch (Exception ex) 
                {
                    try 
                    { 
                        await WinFormsServiceProvider.Logger.Error_UI(ex); 
                    } 
                    catch (Exception) { }
                } 
            };
            miTags.DropDownItems.Add(miRemoveAll);

            // Rebuilt on every opening rather than once, because available tags and selected keys
            // can change between openings.
            miTags.DropDownOpening += (sender, e) => 
            {
                Tags_SetupAddExistingMenuItems(miAddExisting);
                Tags_SetupRemoveOneMenuItems(miRemoveOne);
            };
        }

        /// <summary>
        /// Clears earlier entries, then adds one item per tag returned by
        /// KeyFileManager.GetAvailableTags. The parent is disabled when that list is null or empty.
        /// Each item's click handler reads the tag name back from the clicked item's Text.
        /// </summary>
        public void Tags_SetupAddExistingMenuItems(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Clear();
            List<string> availableTags  = WinFormsServiceProvider.KeyFileManager.GetAvailableTags();
            parent.Enabled = (availableTags?.Count ?? 0) > 0;
            if (parent.Enabled == false)
            {
                return;
            }

            availableTags!.ForEach(x =>
            {
                swToolStripMenuItem item = new swToolStripMenuItem(x);
                parent.DropDownItems.Add(item);
                item.Click += async (sender, e) => 
                { 
                    try 
                    { 
                        ToolStripMenuItem clickedItem = (ToolStripMenuItem)sender;
                        await Tags_AddExisting(clickedItem.Text!); 
                    } 
                    catch (Exception ex) 
                    {
                        try 
                        { 
                            await WinFormsServiceProvider.Logger.Error_UI(ex); 
                        } 
                        catch (Exception) { }
                    } 
                };
            });
        }

        /// <summary>
        /// Lists the union of tags on the selected keys, including keys under selected group rows.
        /// The item is disabled when there are none, and each entry removes only its own tag.
        /// </summary>
        public void Tags_SetupRemoveOneMenuItems(ToolStripMenuItem parent)
        {
            parent.DropDownItems.Clear();

            List<string> availableTags = GetSelectedKeyTags();

            parent.Enabled = availableTags.Count != 0;
            availableTags.ForEach(x => 
            {
                parent.DropDownItems.Add(x).Click += async (sender, e) =>
                {
                    try
                    {
                        ToolStripMenuItem clickedItem = (ToolStripMenuItem)sender;
                        await Tags_RemoveSinge(clickedItem.Text!);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await WinFormsServiceProvider.Logger.Error_UI(ex);
                        }
                        catch (Exception) { }
                    }
                };
            });
        }

        /// <summary>
        /// Loads every selected row's key as-is, without expanding group rows or deduplicating,
        /// unlike LoadSelectedKeys. Cast&lt;ApiKey&gt; throws InvalidCastException if a row's key
        /// is not an ApiKey, and that exception is logged below.
        /// </summary>
        private async void miLoad_Click(object? sender, EventArgs e)
        {
            try
            {
                List<ApiKeyDTO> selectedKeys = SelectedRows.Select(x => x.Row).Cast<ApiKey>().Select(y => y.GetApiKeyDTO()).ToList();

                await WinFormsServiceProvider.SubWay.LoadKeys(selectedKeys);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Delegates to EditSelectedKey; an exception from it, such as more than one single-key row
        /// being selected, is logged.
        /// </summary>
        private async void miEdit_Click(object? sender, EventArgs e)
        {
            try
            {
                EditSelectedKey();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Delegates to DeleteSelectedKeys; confirmation and the running-algo check happen inside
        /// it.
        /// </summary>
        private async void miDelete_Click(object? sender, EventArgs e)
        {
            try
            {
                await DeleteSelectedKeys();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Allows the context menu items only for a single-key row clicked on a data cell; group
        /// rows and header cells (index -1) return false.
        /// </summary>
        private bool DisplayContextMenuItems(DataGridViewCellMouseEventArgs dataGridViewCellMouseEventArgs, DisplayRow<DisplayApiKey>? displayRow)
        {
            if (displayRow == null || displayRow.IsGroup == true)   //we don't want any rows with group to be able to edit/delete/etc
            {
                return false;
            }

            if (dataGridViewCellMouseEventArgs.RowIndex == -1 || dataGridViewCellMouseEventArgs.ColumnIndex == -1)   //on the header
            {
                return false;
            }

            return true;
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Detaches the buffer from DOM_ApiKeys by its Id and disposes it through BufferManager
        /// whether or not disposing is true, then lets the base class dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            DOM_ApiKeys.Instance.UnSubscribeToAutomationReadyStateChanged(_apiKeyBufferBuffer.Id);
            WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_apiKeyBufferBuffer);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Expands selected group rows into their member keys (deduplicated by UniqueId within each
        /// group), merges them with directly selected keys, removes repeats with Distinct using the
        /// default equality comparer, and loads the result.
        /// </summary>
        public async Task LoadSelectedKeys()
        {
            List<DisplayRow<DisplayApiKey>> keys = SelectedRows.ToList();
            List<DisplayApiKey> displayKeys = keys.Where(x => x.IsGroup == false).Select(x => x.Row).ToList();
            foreach (DisplayRow<DisplayApiKey> dispKey in keys.Where(x => x.IsGroup).ToList())
            {
                keys.Remove(dispKey);
                displayKeys.AddRange(GetUniqueApiKeyList(dispKey.FlattenCollection(dispKey.Groups, true)));
            }

            displayKeys = displayKeys.Distinct().ToList();

            await WinFormsServiceProvider.SubWay.LoadKeys(displayKeys.Cast<ApiKey>().Select(x => x.GetApiKeyDTO()).ToList());
        }

        /// <summary>
        /// Opens the editor for the one selected single-key row. Group rows are ignored, and no
        /// such row means no action. SingleOrDefault throws InvalidOperationException when two or
        /// more single-key rows are selected. A key that is currently loaded is refused with a
        /// message.
        /// </summary>
        public void EditSelectedKey()
        {
            ApiKey? apiKey = SelectedRows.Where(x => x.IsGroup == false).Select(x => x.Row).Cast<ApiKey>().ToList().SingleOrDefault();
            if (apiKey == null)
            {
                return;
            }
            if (WinFormsServiceProvider.SubWay.TryGetSWExchange(apiKey!.UniqueId, out ISWExchange exchange))
            {
                swMessageBox.Show($"Cannot edit a key that has been loaded\r\n\r\nPlease unload the account to edit", "Cannot Edit Loaded Account", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            EditKey(apiKey!);
        }

        /// <summary>
        /// Collects the selected keys, expanding group rows, and returns early when there are none.
        /// It stops with a warning if running algos block the unload, then asks for confirmation
        /// listing exchange, site and account for each key. On Yes, each key is unloaded and then
        /// deleted from the key file, one key at a time.
        /// </summary>
        public async Task DeleteSelectedKeys()
        {
            List<DisplayApiKey> selectedKeys = SelectedRows.Where(x => x.IsGroup == false).Select(x => x.Row).ToList();
            foreach (DisplayRow<DisplayApiKey> key in SelectedRows.Where(x => x.IsGroup).ToList())
            {
                SelectedRows.Remove(key);
                selectedKeys.AddRange(GetUniqueApiKeyList(key.FlattenCollection(key.Groups, true)));

            }
            if (selectedKeys.Count == 0)
            {
                return;
            }
            List<ApiKeyDTO> selectedKeyDTOs = selectedKeys.Cast<ApiKey>().Select(x => x.GetApiKeyDTO()).ToList();

            if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(selectedKeyDTOs, out string algoSafeKeys))
            {
                swMessageBox.Show(algoSafeKeys, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string msg = "Are you sure you want to delete the following key(s)?\n";
            foreach (DisplayApiKey key in selectedKeys)
            {
                // Each key adds one tab-indented line to the confirmation text.
                msg += $"\t{key.ExchangeName} - {key.Site} - {key.AccountName}\n";
            }

            if (swMessageBox.Show(msg, "Delete API key(s)", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }

            // Each key is unloaded before its file entry is deleted, and each await completes
            // before the next key starts.
            foreach (DisplayApiKey selectKey in selectedKeys)
            {
                await WinFormsServiceProvider.SubWay.UnloadKey(selectKey.GetApiKeyDTO());
                await WinFormsServiceProvider.KeyFileManager.DeleteKey(selectKey);
            }
        }

        /// <summary>
        /// Keeps the first entry for each UniqueId and preserves order; for example keys with
        /// UniqueIds [1, 2, 1] reduce to the first two. Each item scans the result so far, so the
        /// cost grows with the square of the count.
        /// </summary>
        private List<DisplayApiKey> GetUniqueApiKeyList(List<DisplayApiKey> dispKeys)
        {
            List<DisplayApiKey> retVal = new List<DisplayApiKey>();
            foreach (DisplayApiKey item in dispKeys)
            {
                if (retVal.Where(x => x.UniqueId == item.UniqueId).Any() == false)
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the sorted, duplicate-free union of Groups across selected keys, including keys
        /// under selected group rows. For example, tags ["b","a"] and ["a","c"] give ["a","b","c"].
        /// An empty selection returns an empty list.
        /// </summary>
        public List<string> GetSelectedKeyTags()
        {
            List<DisplayRow<DisplayApiKey>> selectedRows = SelectedRows.ToList();
            List<DisplayApiKey> selectedItems = selectedRows.Where(x => x.IsGroup == false).Select(x => x.Row).ToList();
            foreach (DisplayRow<DisplayApiKey> key in selectedRows.Where(x => x.IsGroup).ToList())
            {
                selectedRows.Remove(key);
                selectedItems.AddRange(key.FlattenCollection(key.Groups, true));
            }
            List<string> retVal = new List<string>();
            foreach (DisplayApiKey item in selectedItems)
            {
                foreach (string group in item.Groups)
                {
                    if (retVal.Contains(group) == false)
                    {
                        retVal.Add(group);
                    }
                }
            }
            retVal.Sort();

            return retVal;
        }


        /// <summary>
        /// Prompts for a tag name in a modal input box and, on OK, adds frm.Value as a tag to every
        /// selected row's key. Cancel or an empty selection changes nothing, and errors are logged
        /// rather than rethrown.
        /// </summary>
        public async Task Tags_AddNew()
        {
            try
            {
                using (frmInputBox frm = new frmInputBox())
                {
                    frm.TextBoxIcon = "🏷"; 
                    frm.PlaceHolderText = "Tag Name";
                    frm.AcceptButtonText = "Add Tag";
                    frm.CancelButtonText = "Cancel";
                    frm.Title = "Create New Tag";
                    if(frm.ShowDialog() == DialogResult.OK)
                    {
                        List<ApiKey> selectedKeys = SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                        if (selectedKeys.Count > 0)
                        {
                            await WinFormsServiceProvider.KeyFileManager.AddTag(selectedKeys, frm.Value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Adds the given tag to every selected row's key; an empty selection does nothing.
        /// </summary>
        public async Task Tags_AddExisting(string text)
        {
            try
            {
                List<ApiKey> selectedKeys = SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();

                if (selectedKeys.Count > 0)
                {
                    await WinFormsServiceProvider.KeyFileManager.AddTag(selectedKeys, text);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Removes from the selected keys every tag that GetSelectedKeyTags finds on the selection.
        /// It does nothing unless there is at least one key and one tag.
        /// </summary>
        public async Task Tags_RemoveAll()
        {
            try
            {
                List<ApiKey> selectedKeys = SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();
                List<string> keyTags = GetSelectedKeyTags();

                if (selectedKeys.Count > 0 && keyTags.Count > 0)
                {
                    await WinFormsServiceProvider.KeyFileManager.RemoveTags(selectedKeys, keyTags);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Removes only the given tag from the selected keys by passing it as a one-element list.
        /// </summary>
        public async Task Tags_RemoveSinge(string text)
        {
            try
            {
                List<ApiKey> selectedKeys = SelectedRows.Select(x => x.Row).Cast<ApiKey>().ToList();

                if (selectedKeys.Count > 0)
                {
                    await WinFormsServiceProvider.KeyFileManager.RemoveTags(selectedKeys, new List<string> { text });
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }
        #endregion

        /// <summary>
        /// Assigning Name here goes through this class's hidden Name property, so the grid is named
        /// "swApiKeyTable_UnderlyingGrid". This method also wires the Load event that starts the
        /// first refresh.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "swApiKeyTable";
            Size = new Size(767, 439);
            Load += swApiKeyTable_Load;
            ResumeLayout(false);
        }
    }
}
