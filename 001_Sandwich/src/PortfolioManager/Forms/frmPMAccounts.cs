/*
 * Docked panel that lists the loaded trading accounts and lets the user load, unload and reload
 * API keys. When nothing can be listed, it shows a password panel or a no-keys panel in place of
 * the grid. Updates from DOM_DisplayExchange reach UpdateSwExchangesKeys, move to the UI thread
 * and pass into ApplyAndSortDGV, which rebuilds the _accounts binding list in the remembered sort
 * order and keeps the selected rows. Key file changes run Instance_OnKeyFileChanged, which decides
 * whether the grid, the password panel or the no-keys panel is visible. Menu handlers collect
 * ApiKeyDTOs from grid rows or from the key file manager and pass them to
 * WinFormsServiceProvider.SubWay, and the constructor and Load subscriptions are released in
 * Dispose.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System.ComponentModel;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using System.Runtime.InteropServices;
using Sandwich.ServiceProviders;
using MITEVEX.WebService.Models;
using Sandwich.Forms;
using Sandwich.CustomControls;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Dockable window, allowed only on the left or right dock areas, whose grid is bound to a
    /// BindingList of DisplaySWExchange rows that is refilled in place on every display update.
    /// </summary>
    public class frmPMAccounts : DockContent
    {
        //Info
        private int _dgvWidth;
        private ILogger _logger;
        /// <summary>
        /// Serves as the grid's DataSource from Load onwards. ApiplyAndSortDGV clears and refills
        /// this same instance rather than replacing it, so the grid binding never has to be reset.
        /// </summary>
        private BindingList<DisplaySWExchange> _accounts = new BindingList<DisplaySWExchange>();
        /// <summary>
        /// The DisplaySWExchange property the list is currently sorted by. It stays null until a
        /// column header is clicked, and later display updates reuse it so the user's sort survives
        /// every refresh.
        /// </summary>
        private System.Reflection.PropertyInfo _sortProprty;
        /// <summary>
        /// The current sort direction. The header click handler flips it, and ApplyAndSortDGV
        /// resets it to Ascending whenever the sort property changes.
        /// </summary>
        private ListSortDirection _sortDirection;
        /// <summary>
        /// Subscription id returned by DOM_DisplayExchange in the constructor. Dispose passes it
        /// back to release the subscription.
        /// </summary>
        private Guid _domId;
        private System.Windows.Forms.Timer _checkNrAccountsTimer;
        /// <summary>
        /// Counts ObjectDisposedExceptions caught in UpdateSwExchangesKeys so that a warning is
        /// logged only on every fifth one.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;

        //Constructor
        public frmPMAccounts()
        {
            InitializeComponent();
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight;

            // Double buffering is switched on before any rows arrive. This matters because
            // CellPainting draws images by hand on every repaint.
            Utils.SetDataGridDoubleBuffered(dgvAccounts);
            // The four narrow numeric columns get centred headers to match their centred cell
            // styles. The column names here must match the Name values set in InitializeComponent,
            // or the indexer will throw.
            dgvAccounts.Columns["colRpm"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colLoad"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colOrders"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colPositions"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Cell tooltips are turned off for the whole grid. Column ToolTipText values are still
            // set in InitializeComponent.
            dgvAccounts.ShowCellToolTips = false;

            // Registers UpdateSwExchangesKeys as the callback for display list updates. The
            // callback can run on a non-UI thread, so it marshals onto the UI thread itself.
            _domId = DOM_DisplayExchange.Instance.CreateBufferAndSubscribeToDisplayListUpdated(UpdateSwExchangesKeys, "DOM_ApiKeys");
            _dgvWidth = dgvAccounts.Width;

            _logger = WinFormsServiceProvider.Logger;

            // Subscribes to theme changes and then applies the current theme straight away, so the
            // window is themed even if no change event ever fires. Dispose removes this handler.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetThemeColors();
        }

        
        //Events
        private async Task UpdateSwExchangesKeys(MITEVEX.Models.SubscriptionModels.EmptyBufferType update)
        {
            try
            {
                // On a background thread, Invoke runs the rebuild synchronously on the UI thread
                // and then returns. ApplyAndSortDGV touches the grid and its bound list, so it
                // must never run off the UI thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        ApplyAndSortDGV(DOM_DisplayExchange.Instance.GetDisplayList());
                    }));
                    return;
                }
                ApplyAndSortDGV(DOM_DisplayExchange.Instance.GetDisplayList());
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;

                // Logs a warning at counts 5, 10, 15 and so on, and stays silent for the counts in
                // between.
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "UpdateSwExchangesKeys");
            }
        }
        /// <summary>
        /// Sets which view is shown, from the state of loaded exchanges and the key file. Load
        /// calls it directly once, and it also runs on every key file change event.
        /// </summary>
        private async Task Instance_OnKeyFileChanged(EventArgs e)
        {
            // The key file event may be raised off the UI thread. In that case the method runs
            // itself again on the UI thread and awaits that call before returning.
            if (this.InvokeRequired)
            {
                await (Task)this.Invoke(async () =>
                {
                    await Instance_OnKeyFileChanged(e);
                });

                return;
            }

            try
            {
                // The password and no-keys panels are considered only when no exchange is loaded.
                // If at least one exchange is loaded, control falls through to the grid view no
                // matter what state the key file is in.
                if (WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Count == 0)
                {
                    //Zero trading accounts 


                    //First, check for password requirements
                    if (WinFormsServiceProvider.KeyFileManager.PasswordValidationRequired())
                    {
                        // Hides the grid, fills the window with the password panel and clears any
                        // earlier password entry. pnlError, which holds both sub-panels, is made
                        // visible and moved to a fixed spot.
                        dgvAccounts.Visible = false;
                        pnlPassword.Visible = true;
                        pnlPassword.Dock = DockStyle.Fill;
                        txtPassword.Text = "";
                        pnlNoKeys.Visible = false;
                        pnlError.Visible = true;
                        pnlError.Location = new Point(20, 40);
                        pnlError.Size = new Size(200, 90);
                        return;
                    }
                    else if (WinFormsServiceProvider.KeyFileManager.GetKeys().Count == 0)
                    {
                        dgvAccounts.Visible = false;
                        pnlPassword.Visible = false;
                        pnlNoKeys.Visible = true;
                        pnlNoKeys.Dock = DockStyle.Fill;
                        pnlError.Visible = true;
                        pnlError.Location = new Point(20, 40);
                        pnlError.Size = new Size(200, 90);
                        return;
                    }
                }

                //All is ok
                dgvAccounts.Visible = true;
                dgvAccounts.Dock = DockStyle.Fill;
                pnlError.Visible = false;
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "Instance_OnKeyFileChanged");
            }
        }
        /// <summary>
        /// Rebuilds _accounts in sorted order. It takes its rows from newAccountList, or from the
        /// current list when that argument is null, and sorts by the clicked column when
        /// columnIndex is set, or else by the remembered property.
        /// </summary>
        private void ApplyAndSortDGV(List<DisplaySWExchange> newAccountList = null, int columnIndex = -1)
        {
            // The DataSource is set only in Load. Any update that arrives before Load is ignored,
            // and the next update fills the grid instead.
            if (dgvAccounts.DataSource != null)
            {
                var propertyName = "";

                if (columnIndex != -1)
                {
                    propertyName = dgvAccounts.Columns[columnIndex].DataPropertyName;
                }
                else if (_sortProprty != null)
                {
                    propertyName = _sortProprty.Name;
                }

                // Any column bound to ExchangeImage is sorted by ExchangeName.
                if (propertyName == "ExchangeImage")
                    propertyName = "ExchangeName";

                var list = newAccountList != null ? newAccountList : _accounts.ToList();

                // Looks up the property by reflection on DisplaySWExchange. Column
                // DataPropertyName values must therefore be real property names on that type, or
                // the sort falls back to ExchangeName.
                var prop = typeof(DisplaySWExchange).GetProperty(propertyName);
                if (prop != null)
                {
                    // Choosing a new column always starts in Ascending order, which overrides the
                    // flip done by the header click handler. Example: the list is sorted by Status
                    // and the user clicks Load. The handler flips the direction, then this block
                    // resets it, so the first click gives ascending order and a second click on
                    // Load gives descending.
                    if (_sortProprty != prop)
                    {
                        _sortProprty = prop;
                        _sortDirection = ListSortDirection.Ascending;
                    }

                    if (_sortDirection == ListSortDirection.Ascending)
                    {
                        // Sorts on the boxed property value using the default comparer. The values
                        // in a sortable column must compare with each other.
                        list = list.OrderBy(x => _sortProprty.GetValue(x)).ToList();
                    }
                    else
                    {
                        list = list.OrderByDescending(x => _sortProprty.GetValue(x)).ToList();
                    }
                }
                else
                {
                    //default in exchange name
                    list = list.OrderBy(x => x.ExchangeName).ToList();
                }

                // Records the UniqueIds of the selected rows before the list is cleared. Clearing
                // the bound list drops the grid selection, so the ids are needed to restore it
                // afterwards.
                List<string> selectedItemKeys = new List<string>();
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    selectedItemKeys.Add(((DisplaySWExchange)row.DataBoundItem).ApiKeyDTO.UniqueId);
                }

                // Items are added one at a time to the existing BindingList, so the grid sees list
                // change notifications and does not need a new DataSource.
                _accounts.Clear();
                foreach (var item in list)
                {
                    _accounts.Add(item); // Directly update the binding list
                }

                // Rows whose UniqueId was selected before are selected again. A row that has gone
                // from the new list simply ends up unselected.
                if (selectedItemKeys.Count > 0)
                {
                    dgvAccounts.ClearSelection();
                    foreach (DataGridViewRow row in dgvAccounts.Rows)
                    {
                        if (selectedItemKeys.Contains(((DisplaySWExchange)row.DataBoundItem).ApiKeyDTO.UniqueId))
                        {
                            row.Selected = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reapplies themed colours and repaints. Like every async void handler here, it catches
        /// all exceptions, including failures in logging, so nothing escapes to the UI thread.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
                this.Refresh();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch(Exception){}
            }
        }
        /// <summary>
        /// Pushes the current ThemeColors onto the grid, both menus and the form. Only label2 in
        /// the panels gets a themed colour, while the password controls keep the colours set in
        /// InitializeComponent.
        /// </summary>
        private void SetThemeColors()
        {
            ThemeDGV.ApplyColorSchemeToDGV(dgvAccounts);
            ThemeCMS.ApplyToolstripTheme(menuStrip1);
            ThemeCMS.ApplyToolstripTheme(cmsAccounts);
            BackColor = ThemeColors.FRM_BackColor;

            //panels
            label2.ForeColor = ThemeColors.LBL_PlainText;
        }


        /// <summary>
        /// Binds the grid, subscribes to key file changes and then sets the first view.
        /// </summary>
        private async void frmPMAccounts_Load(object sender, EventArgs e)
        {
            try
            {
                ThemeCMS.ApplyToolstripTheme(menuStrip1);

                // AutoGenerateColumns is turned off before the DataSource is set. Otherwise
                // binding would add a column for every public DisplaySWExchange property next to
                // the designed ones.
                dgvAccounts.AutoGenerateColumns = false;
                dgvAccounts.DataSource = _accounts;

                // The subscription is made before the first direct call, so a key file change that
                // happens during the initial check still leads to another refresh.
                WinFormsServiceProvider.KeyFileManager.SubscribeToOnKeyFileChanged(SWSubscribeType.Subscribe, Instance_OnKeyFileChanged);
                await Instance_OnKeyFileChanged(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmPMAccounts_Load");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Makes the grid columns more compact as the grid narrows and restores them as it widens.
        /// Because each threshold uses strict &lt; and &gt;, a width exactly on a threshold changes
        /// neither way and keeps the earlier layout. Example: at 400 px, Status and the four count
        /// columns are compact because the width is under 550 and 480, Site stays visible because
        /// 400 is not under 420, Exchange gets its full header because 400 is over 380, and Load
        /// and Rpm are shown because 400 is over 300.
        /// </summary>
        private async void dgvAccounts_Resize(object sender, EventArgs e)
        {
            try
            {
                var dgv = (DataGridView)sender;

                // The Status header text is cleared, leaving a 19 px column that shows only the
                // coloured bullet drawn in CellPainting.
                if (dgv.Width < 550)
                {
                    dgv.Columns["colStatus"].HeaderText = "";
                    dgv.Columns["colStatus"].Width = 19;
                }

                if (dgv.Width < 480)
                {
                    dgv.Columns["colOrders"].HeaderText = "O";
                    dgv.Columns["colOrders"].Width = 25;

                    dgv.Columns["colPositions"].HeaderText = "P";
                    dgv.Columns["colPositions"].Width = 25;

                    dgv.Columns["colLoad"].HeaderText = "L";
                    dgv.Columns["colLoad"].Width = 30;

                    dgv.Columns["colRpm"].HeaderText = "R";
                    dgv.Columns["colRpm"].Width = 30;


                }

                // Hiding Site also turns on the small coloured square that CellPainting draws on
                // the exchange image, so the site is still shown.
                if (dgv.Width < 420)
                {
                    dgv.Columns["colSite"].Visible = false;
                }


                // Exchange shrinks to 21 px, just enough for the 16 px image plus the 2 px padding
                // used in CellPainting.
                if (dgv.Width < 380)
                {
                    dgv.Columns["colExchange"].HeaderText = "";
                    dgv.Columns["colExchange"].Width = 21;
                }

                if (dgv.Width < 300)
                {
                    dgv.Columns["colLoad"].Visible = false;
                    dgv.Columns["colRpm"].Visible = false;
                }

                // Below 170 px, Account Name stops filling and is fixed at 100 px.
                if (dgv.Width < 170)
                {
                    dgv.Columns["colAccountName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    dgv.Columns["colAccountName"].Width = 100;
                }
                if (dgv.Width > 170)
                {
                    dgv.Columns["colAccountName"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }

                if (dgv.Width > 300)
                {
                    dgv.Columns["colLoad"].Visible = true;
                    dgv.Columns["colRpm"].Visible = true;
                }

                // The preferred width covers only the text, so 20 px is added for the image and
                // padding that CellPainting draws before the text.
                if (dgv.Width > 380)
                {
                    var width = dgvAccounts.Columns["colExchange"].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);

                    dgv.Columns["colExchange"].HeaderText = "Exchange";
                    dgv.Columns["colExchange"].Width = width + 20;
                }


                if (dgv.Width > 420)
                {
                    dgv.Columns["colSite"].Visible = true;
                }

                if (dgv.Width > 480)
                {
                    dgv.Columns["colOrders"].HeaderText = "#O";
                    dgv.Columns["colOrders"].Width = 40;

                    dgv.Columns["colPositions"].HeaderText = "#P";
                    dgv.Columns["colPositions"].Width = 40;

                    dgv.Columns["colLoad"].HeaderText = "Load";
                    dgv.Columns["colLoad"].Width = 40;
                    
                    dgv.Columns["colRpm"].HeaderText = "Rpm";
                    dgv.Columns["colRpm"].Width = 40;
                }

                if (dgv.Width > 550)
                {
                    dgv.Columns["colStatus"].HeaderText = "Status";
                    dgv.Columns["colStatus"].Width = 85;
                }

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_Resize: {ex.ToString()}", "dgvAccounts_Resize");
                }catch(Exception) { }
            }
        }
        /// <summary>
        /// Flips the sort direction and sorts by the clicked column. ApplyAndSortDGV resets the
        /// direction to Ascending when the column differs from the current sort column.
        /// </summary>
        private async void dgvAccounts_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (_sortDirection == ListSortDirection.Ascending)
                {
                    _sortDirection = ListSortDirection.Descending;
                }
                else
                {
                    _sortDirection = ListSortDirection.Ascending;
                }

                ApplyAndSortDGV(null, e.ColumnIndex);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_ColumnHeaderMouseClick: {ex.ToString()}", "dgvAccounts_ColumnHeaderMouseClick");
                }catch (Exception) { }
            }
        }
        /// <summary>
        /// A double click on a data row, with exactly one row selected, opens the same key view as
        /// the context menu item. Header clicks, where RowIndex is -1, and multi-row selections are
        /// ignored.
        /// </summary>
        private async void dgvAccounts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex >= 0 && dgvAccounts.SelectedRows.Count == 1)
                {
                    miViewKey_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_CellDoubleClick: {ex.ToString()}", "dgvAccounts_CellDoubleClick");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Draws the Exchange and Status cells by hand: an image followed by text. All other
        /// columns use default painting.
        /// </summary>
        private async void dgvAccounts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Header cells have RowIndex -1 and are left to default painting.
                if (e.RowIndex == -1)
                {
                    return;
                }

                var dgv = (DataGridView)sender;

                var account = (DisplaySWExchange)dgv.Rows[e.RowIndex].DataBoundItem;
                if (account == null)
                    return;

                var column = dgv.Columns[e.ColumnIndex];
                var name = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;


                // Builds a new 16×16 bitmap with an 11 px filled circle in the given colour. The
                // caller owns each bitmap, which is why Status bitmaps are disposed after
                // painting.
                Func<Color, Image> createIndicatorImage = (c) =>
                {
                    var b = new Bitmap(16, 16);
                    using (Graphics g = Graphics.FromImage(b))
                    using (var brush = new SolidBrush(c))
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        g.FillEllipse(brush, 1, 2, 11, 11);
                    }
                    return b;
                };


                // Paints an image at the left edge, centred vertically, followed by the text.
                // Example: for a cell 22 px tall holding a 16 px image, the image sits 3 px down
                // and 2 px in, and the text starts 2 + 16 + 2 = 20 px from the cell's left edge.
                Action<Image, string> PaintImageAndText = (image, text) => 
                {
                    //The padding of 2, plus 2 between image and text
                    int padding = 2;

                    //Centre the image
                    Point paintPoint = new Point();
                    paintPoint.X = e.CellBounds.X;
                    paintPoint.Y = e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2;

                    //Add padding to image offset
                    paintPoint.X += padding;

                    //Paint Image
                    e.Graphics.DrawImage(image, paintPoint);

                    // When the Site column is hidden, a 3×3 px square is drawn at the lower right
                    // of the image's 16×16 area instead, red for Test sites and green for all
                    // other sites.
                    if (dataPropertyName == "ExchangeName" && !dgv.Columns["colSite"].Visible)
                    {
                        int sitePaintSize = 3; //px by px

                        Color siteColour = account.ApiKeyDTO.Site == ExchangeSite.Test ? Color.Firebrick : Color.Green;
                        using var siteBrush = new SolidBrush(siteColour);
                        e.Graphics.FillRectangle(siteBrush, paintPoint.X + 16 - sitePaintSize, paintPoint.Y + 16 - sitePaintSize, sitePaintSize, sitePaintSize);
                    }

                    //Bias further with image width - to allow space for the image
                    paintPoint.X += image.Width;

                    //Measure text
                    var labelFont = e.CellStyle.Font;
                    var textSize = TextRenderer.MeasureText(text, labelFont);
                    // The text brush follows the grid's default selected and unselected fore
                    // colours, so painted text matches the state of the row's other cells.
                    using var foreColour = new SolidBrush(e.State.HasFlag(DataGridViewElementStates.Selected) ? dgv.DefaultCellStyle.SelectionForeColor : dgv.DefaultCellStyle.ForeColor);

                    //Centre text
                    paintPoint.Y = e.CellBounds.Y + (e.CellBounds.Height - textSize.Height) / 2;

                    //Add padding
                    paintPoint.X += padding;

                    //Paint text
                    TextRenderer.DrawText(e.Graphics, text, labelFont, paintPoint, foreColour.Color);
                };

                if (dataPropertyName == "ExchangeName" || dataPropertyName == "Status")
                {
                    Image customCell = null;
                    string customText = null;

                    if (dataPropertyName == "ExchangeName")
                    {
                        customCell = ImageUtils.GetExchangeImage(account.ApiKeyDTO.ExchangeName);
                        customText = account.ApiKeyDTO.ExchangeName.ToString();
                    }

                    if (dataPropertyName == "Status")
                    {
                        Color c = Color.Transparent;

                        // Maps each loading status to a bullet colour. Any value not listed here
                        // gets a black bullet.
                        switch (account.Status)
                        {
                            case SWExchangeLoadingStatus.None:
                                c = ThemeColors.White;
                                break;
                            case SWExchangeLoadingStatus.Queued:
                                c = ThemeColors.Silver;
                                break;
                            case SWExchangeLoadingStatus.Loading:
                                c = ThemeColors.LoadingBlue;
                                break;
                            case SWExchangeLoadingStatus.Done:
                                c = ThemeColors.OnlineGreen;
                                break;
                            case SWExchangeLoadingStatus.Error:
                                c = ThemeColors.OfflineRed;
                                break;
                            case SWExchangeLoadingStatus.PartiallyLoaded:
                                c = Color.DarkBlue;
                                break;
                            default:
                                c = Color.Black;
                                break;
                        }


                        customCell = createIndicatorImage(c);
                        customText = account.Status.ToString();
                    }

                    if(customCell != null)
                    {
                        // Paints the cell's background and selection, then the image and text.
                        // Handled is set afterwards so the grid does not paint its default content
                        // on top.
                        e.PaintBackground(e.ClipBounds, true);
                        PaintImageAndText(customCell, customText);
                        // The status bullet is made for this paint only; exchange images are shared.
                        if (dataPropertyName == "Status")
                            customCell.Dispose();
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_CellPainting: {ex.ToString()}", "dgvAccounts_CellPainting");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Sizes a column to fit its content when its divider is double-clicked. Exchange gets 20
        /// px and Status gets 16 px extra so the painted image fits next to the text.
        /// </summary>
        private async void dgvAccounts_ColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            try
            {
                var dgv = (DataGridView)sender;
                var column = dgv.Columns[e.ColumnIndex];
                var name = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;

                int padding = 0;
                switch (dataPropertyName)
                {
                    case "ExchangeName": padding = 20; break;
                    case "Status": padding = 16; break;
                }

                var width = dgvAccounts.Columns[e.ColumnIndex].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
                dgvAccounts.Columns[e.ColumnIndex].Width = width + padding;
                // Handled is set only for the two painted columns. For any other column the grid's
                // own divider auto-size still runs afterwards.
                e.Handled = (padding > 0);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_ColumnDividerDoubleClick: {ex.ToString()}", "dgvAccounts_ColumnDividerDoubleClick");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Colours the Site column text red for Test sites and green for all other sites. The same
        /// colour is used for selected cells, so the site stays readable when its row is selected.
        /// </summary>
        private async void dgvAccounts_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {

                if (e.RowIndex == -1)
                {
                    return;
                }

                var dgv = (DataGridView)sender;

                var account = (DisplaySWExchange)dgv.Rows[e.RowIndex].DataBoundItem;
                if (account == null)
                    return;

                var column = dgv.Columns[e.ColumnIndex];
                var name = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;


                // The column is matched by header text. The Resize handler hides Site but never
                // renames it, so this match keeps working at any width.
                if (name == "Site")
                {
                    var siteColour = account.ApiKeyDTO.Site == ExchangeSite.Test ? Color.Firebrick : Color.Green;
                    e.CellStyle.SelectionForeColor = siteColour;
                    e.CellStyle.ForeColor = siteColour;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error($"dgvAccounts_CellFormatting: {ex.ToString()}", "dgvAccounts_CellFormatting");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// A right click on a data row first makes the clicked cell current, which selects its row
        /// under full-row selection. It then shows the account context menu at the mouse position.
        /// </summary>
        private async void dgvAccounts_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    return;
                }

                //Show context menu when right clicked
                if (e.Button == MouseButtons.Right)
                {
                    dgvAccounts.CurrentCell = dgvAccounts.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    cmsAccounts.Show(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "dgvAccounts_CellMouseClick");
                }
                catch (Exception) { }
            }
        }
        private async void dgvAccounts_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            try
            {
                //do not remove otherwise the datagrid swallows errors
                await _logger.Error($"{e.Exception}", "dgvAccounts_DataError");
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Rebuilds the Load dropdown items every time the menu opens, so they match the key file
        /// at that moment. The theme is reapplied afterwards so the new items are themed too.
        /// </summary>
        private async void miLoad_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                await AddDropItemsToLoadDropDown();
                ThemeCMS.ApplyToolstripTheme(menuStrip1);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miLoad_DropDownOpening");
                }catch(Exception) { }
            }
        }
        /// <summary>
        /// Unloads only the selected rows. The whole request is cancelled with a warning if the
        /// execution algo manager refuses it for these keys.
        /// </summary>
        private async void miUnloadSelected_Click(object sender, EventArgs e)
        {
            try
            {
                List<ApiKeyDTO> keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var item = (DisplaySWExchange)row.DataBoundItem;
                    keys.Add(item.ApiKeyDTO);
                }

                if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                await WinFormsServiceProvider.SubWay.UnloadKeys(keys);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miUnloadSelected_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Used by both the context menu and the Reload menu. It runs the same running-algo check
        /// as unload, then unloads and reloads the selected keys, and the load starts only after
        /// the unload task has finished.
        /// </summary>
        private async void miReloadSelectedCMS_Click(object sender, EventArgs e)
        {
            try
            {
                List<ApiKeyDTO> keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var item = (DisplaySWExchange)row.DataBoundItem;
                    keys.Add(item.ApiKeyDTO);
                }

                if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                await WinFormsServiceProvider.SubWay.UnloadKeys(keys);
                await WinFormsServiceProvider.SubWay.LoadKeys(keys);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Caught an exception when loading keys: " + ex.ToString(), "miReloadSelectedCMS_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Unlike Unload Selected, this gathers the key of every grid row, so the running-algo
        /// check covers every listed account.
        /// </summary>
        private async void miUnloadAll_Click(object sender, EventArgs e)
        {
            try
            {
                List<ApiKeyDTO> keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.Rows)
                {
                    var item = (DisplaySWExchange)row.DataBoundItem;
                    keys.Add(item.ApiKeyDTO);
                }

                if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                await WinFormsServiceProvider.SubWay.UnloadKeys(keys);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miUnloadAll_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Opens the key manager in selection mode and loads the keys the user picked, but only if
        /// the dialog closes with OK.
        /// </summary>
        private async void miLoadFromDialog_Click(object sender, EventArgs e)
        {
            try
            {
                using (frmApiKeyManager frm = new frmApiKeyManager(true))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        await WinFormsServiceProvider.SubWay.LoadKeys(frm.SelectedKeys.Select(x => x.GetApiKeyDTO()).ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Caught an exception when loading keys: " + ex.ToString(), "miLoadFromDialog_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Fills the Last Loaded and From Tag submenus and sets which Load items are enabled, using
        /// the key file manager's state.
        /// </summary>
        private async Task AddDropItemsToLoadDropDown()
        {
            var keydMan = WinFormsServiceProvider.KeyFileManager;

            await keydMan.CheckEncryptionVersionAndLogWarning();

            //LAST LOADED
            miLoadLast.DropDownItems.Clear();

            //TAGS
            miLoadTag.DropDownItems.Clear();

            //Method for full loading
            int attempts = 0;
            // Waits up to about 500 ms, in 10 checks 50 ms apart, for the key file path to be set.
            // If it is still empty after that, every load option except From Selection Dialog is
            // disabled.
            while (string.IsNullOrWhiteSpace(keydMan.FilePath) && attempts < 10)
            {
                attempts++;

                //If we have no key manager FilePath
                await Task.Delay(50);
            }

            if (string.IsNullOrWhiteSpace(keydMan.FilePath))
            {
                miLoadAll.Enabled = false;
                miLoadLast.Enabled = false;
                miLoadTag.Enabled = false;
                return;
            }
            miLoadAll.Enabled = true;

            // If the key file is not validated, the Last Loaded and tag lists are not read, and
            // those submenus stay disabled and empty.
            if (!keydMan.Validated)
            {
                miLoadLast.Enabled = false;
                miLoadTag.Enabled = false;
            }
            else
            {
                //Load Key
                miLoadLast.DropDownItems.Clear();
                var lastKeys = keydMan.GetLastLoaded();

                miLoadLast.Enabled = lastKeys.Count != 0;

                if (lastKeys.Count > 0)
                {
                    // The Load All entry has no Tag. miLoadLastKey_Click treats a null Tag as a
                    // request to load the whole last-loaded list.
                    var item = new swToolStripMenuItem("Load All");
                    miLoadLast.DropDownItems.Add(item);
                    item.Click += miLoadLastKey_Click;

                    //Seperator
                    miLoadLast.DropDownItems.Add("-");

                    lastKeys.ForEach(x =>
                    {
                        //Item
                        item = new swToolStripMenuItem(x.AccountName ?? "");
                        miLoadLast.DropDownItems.Add(item);
                        item.Text = x.AccountName;
                        // Each key item keeps its key in Tag, so the shared click handler can load
                        // just that key.
                        item.Tag = x;
                        item.Click += miLoadLastKey_Click;
                        item.Image = ImageUtils.GetExchangeImage(x.ExchangeName);
                    });
                }

                //Tags
                miLoadTag.DropDownItems.Clear();
                var tags = keydMan.GetAvailableTags();

                miLoadTag.Enabled = tags.Count != 0;

                //Item
                tags.ForEach(x =>
                {
                    swToolStripMenuItem item = new swToolStripMenuItem(x ?? "");
                    miLoadTag.DropDownItems.Add(item);
                    item.Text = x;
                    // The tag name is kept only in the item text. miLoadTagName_Click reads
                    // mi.Text to look the keys up, so the text must stay exactly equal to the tag.
                    item.Click += miLoadTagName_Click;
                });


                // This overrides the earlier enable step. Load All is disabled when the key file
                // holds no keys.
                miLoadAll.Enabled = keydMan.GetKeys().Count != 0;
            }
        }
        /// <summary>
        /// Loads every key whose tag matches the clicked item's text. Nothing is sent when the tag
        /// matches no key.
        /// </summary>
        private async void miLoadTagName_Click(object sender, EventArgs e)
        {
            try
            {
                var mi = (ToolStripMenuItem)sender;
                var apiKeyDTOs = WinFormsServiceProvider.KeyFileManager.GetApiKeyDTOsByTag(mi.Text);

                if (apiKeyDTOs.Count > 0)
                    await WinFormsServiceProvider.SubWay.LoadKeys(apiKeyDTOs);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Caught an exception when loading keys: " + ex.ToString(), "miLoadTagName_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Works out which keys to load from the clicked item's Tag.
        /// </summary>
        private async void miLoadLastKey_Click(object sender, EventArgs e)
        {
            try
            {
                var mi = (ToolStripMenuItem)sender;

                List<ApiKeyDTO> keys = new List<ApiKeyDTO>();
                // A null Tag means the Load All entry, so the full last-loaded list is loaded. An
                // ApiKey Tag is converted to its DTO, and an ApiKeyDTO Tag is used as it is. Any
                // other Tag leaves the list empty, so no load is sent.
                if (mi.Tag == null)
                {
                    keys.AddRange(WinFormsServiceProvider.KeyFileManager.GetLastLoaded());
                }
                else
                {
                    var apiKey = mi.Tag as MITEVEX.Engine.Credentials.ApiKey;
                    if (apiKey != null)
                    {
                        keys.Add(apiKey.GetApiKeyDTO());
                    }
                    else
                    {
                        var apiKeyDTO = mi.Tag as ApiKeyDTO;

                        if (apiKeyDTO != null)
                        {
                            keys.Add(apiKeyDTO);
                        }
                    }
                }

                if (keys.Count > 0)
                    await WinFormsServiceProvider.SubWay.LoadKeys(keys);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miLoadLastKey_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Loads every key in the key file, converting each one to its DTO first.
        /// </summary>
        private async void miLoadAll_Click(object sender, EventArgs e)
        {
            try
            {
                var loadableKeys = WinFormsServiceProvider.KeyFileManager.GetKeys();

                if (loadableKeys.Count > 0)
                    await WinFormsServiceProvider.SubWay.LoadKeys(loadableKeys.Select(x => x.GetApiKeyDTO()).ToList());
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miLoadAll_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Wired to Reload All. It checks whether every listed account may be reloaded, and only
        /// then reloads everything through ReloadAccounts.
        /// </summary>
        private async void miReload_Click(object sender, EventArgs e)
        {
            try
            {
                List<ApiKeyDTO> keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.Rows)
                {
                    var item = (DisplaySWExchange)row.DataBoundItem;
                    keys.Add(item.ApiKeyDTO);
                }

                if (!WinFormsServiceProvider.ExecutionAlgoManager.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ReloadAccounts(false);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "frmPMAccounts.ReloadMenuItem3");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Shows a busy overlay and reloads all accounts on a worker task. A second task acts as a
        /// watchdog that closes the overlay after 60 seconds if the reload has not finished. The
        /// method returns at once without awaiting either task.
        /// </summary>
        public void ReloadAccounts(bool afterSleep)
        {
            var busy = new ucBusy(this);
            // A local flag shared by both tasks. The reload task sets it on success, on failure
            // and in finally, and the watchdog reads it once after its delay.
            var finishedLoading = false;
            busy.Show();


            _ = Task.Run(async () =>
            {
                try
                {
                    await WinFormsServiceProvider.SubWay.ReloadAll(afterSleep);
                    finishedLoading = true;
                }
                catch (Exception ex)
                {
                    try
                    {
                        finishedLoading = true;
                        await WinFormsServiceProvider.Logger.Error(ex, "frmPMAccounts.ReloadAccounts1");
                    }
                    catch (Exception) { }
                }
                finally
                {
                    //Do this incase ReloadAccounts fails to open another form for another exchange. This will
                    // force the blocking UI to close causing Sandwich to lock up.
                    finishedLoading = true;
                    busy?.Close();
                }
            });

            _ = Task.Run(async () =>
            {
                //Wait for max 60 seconds before showing message
                await Task.Delay(60000);
                try
                {
                    // After 60 000 ms, if the reload has still not set the flag, a warning is
                    // logged and the overlay is closed so the window can be used again.
                    if (!finishedLoading)
                    {
                        await WinFormsServiceProvider.Logger.Warn("Reload Accounts took longer than a minute. Re-enabling frmAccounts.");
                        busy?.Close();
                    }
                }
                catch (Exception ex)
                {
                    try
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "frmPMAccounts.ReloadAccounts2");
                    }
                    catch (Exception) { }
                }
            });
        }


        /// <summary>
        /// Sets the context menu items from the selected rows before the menu is shown.
        /// </summary>
        private async void cmsAccounts_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                bool existsErrors = false;
                bool tradeDMA = true;

                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var dtagram = (DisplaySWExchange)row.DataBoundItem;

                    if (dtagram.Status == SWExchangeLoadingStatus.Error)
                    {
                        existsErrors = true;
                    }
                    // Trade DMA stays enabled only if every selected row has finished loading
                    // (status Done) and the user may trade on that row's exchange. A single row
                    // that fails either test disables it.
                    if (dtagram.Status != SWExchangeLoadingStatus.Done)
                    {
                        tradeDMA = false;
                    }
                    if (!WinFormsServiceProvider.CredentialsManager.UserCanTradeOnExchange(dtagram.ApiKeyDTO.ExchangeName))
                    {
                        tradeDMA = false;
                    }
                }

                miTradeDMA.Enabled = tradeDMA;
                // View Key works on one key only, so it is enabled only when exactly one row is
                // selected. Initialization Errors is shown only when some selected row has the
                // Error status.
                miViewKey.Enabled = dgvAccounts.SelectedRows.Count == 1;
                miLoadErrors.Visible = existsErrors;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "cmsAccounts_Opening");
                }
                catch (Exception) { }
            }
        }
        private async void miTradeDMA_Click(object sender, EventArgs e)
        {
            try
            {

                // Opens a spot trade window for each selected account in turn, awaiting each one
                // before opening the next.
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var account = (DisplaySWExchange)row.DataBoundItem;

                    await frmSandwich.RunningInstance.ShowTradeDMA(account.ApiKeyDTO, "", InstrumentKind.Spot);
                }
                
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miTradeDMA_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Opens the detail child form for the first selected account, but only after its exchange
        /// reports that it is fully loaded and ready.
        /// </summary>
        private async void miRestRequestDetails_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(dgvAccounts.SelectedRows[0].DataBoundItem is DisplaySWExchange account))
                {
                    return;
                }

                if (account.SWExchange == null || !account.SWExchange.SWExchangeInfo.IsFullyLoadedAndReady)
                {
                    swMessageBox.Show("The exchange has not finished loading yet");
                    return;
                }

                // Passes the key's UniqueId and the account row to ChildFormManager for a
                // frmAccountDetail.
                ChildFormManager.Instance.ShowChildForm(account.ApiKeyDTO.UniqueId, typeof(frmAccountDetail), new object[] { account });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "miRestRequestDetails_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Shows the first selected account's initialization errors, one per line. If there is no
        /// exchange object, an empty message is shown.
        /// </summary>
        private async void miLoadErrors_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(dgvAccounts.SelectedRows[0].DataBoundItem is DisplaySWExchange account))
                {
                    return;
                }

                swMessageBox.Show(
                    string.Join(Environment.NewLine, account.SWExchange?.GetAccountInitializationErrors() ?? new List<string>()),
                    "Initialization Errors");
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "miLoadErrors_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Finds the first selected row's key in the key file by UniqueId and shows it in
        /// frmApiKey. The second argument is true here, while the no-keys link passes false.
        /// </summary>
        private async void miViewKey_Click(object sender, EventArgs e)
        {
            try
            {
                DisplaySWExchange account = (DisplaySWExchange)dgvAccounts.SelectedRows[0].DataBoundItem;
                
                var key = WinFormsServiceProvider.KeyFileManager.GetKeys().Where(x => x.UniqueId == account.ApiKeyDTO.UniqueId).FirstOrDefault();

                // If the loaded key file has no key with that UniqueId, the thrown exception is
                // caught by this method's own catch and logged.
                if (key == null)
                {
                    throw new Exception("Could not find key. Do you have the correct KeyFile loaded?");
                }

                using (frmApiKey apiKeyToView = new frmApiKey(key, true))
                {
                    apiKeyToView.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "miViewKey_Click");
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Checks the typed password against the key file manager. A wrong password marks the text
        /// box as in error.
        /// </summary>
        private async void btnPassword_Click(object sender, EventArgs e)
        {
            try
            {
                if (!WinFormsServiceProvider.KeyFileManager.ValidatePassword(txtPassword.Text))
                {
                    txtPassword.IsError = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnPassword_Click");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// The "get started" link opens a different dialog depending on whether a key file path is
        /// known.
        /// </summary>
        private async void llblNoKeysYet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // With no key file path, the key manager dialog opens (argument false) and the
                // keys chosen on OK are loaded. With a path, frmApiKey opens with no key.
                if (string.IsNullOrEmpty(WinFormsServiceProvider.KeyFileManager.FilePath))
                {
                    using (var frm = new frmApiKeyManager(false))
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                        {
                            await WinFormsServiceProvider.SubWay.LoadKeys(frm.SelectedKeys.Select(x => x.GetApiKeyDTO()).ToList());
                        }
                    }
                }
                else
                {
                    using (var apiKeyToLoad = new frmApiKey(null, false))
                    {
                        apiKeyToLoad.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "llblNoKeysYet_LinkClicked");
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Makes pressing Enter in the password box act like clicking OK. The click handler is
        /// called with null arguments, which it does not read.
        /// </summary>
        private async void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == 13)
                {
                    //Enter key was pressed
                    btnPassword_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "txtPassword_KeyPress");
                }
                catch (Exception) { }
            }
        }

       

        /// <summary>
        /// Releases the DOM_DisplayExchange subscription by its stored id, the key file
        /// subscription and the theme handler before the base disposal. Once disposed, the form
        /// gets no further callbacks from these three sources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {            
            DOM_DisplayExchange.Instance.UnSubscribeToAutomationReadyStateChanged(_domId);
            WinFormsServiceProvider.KeyFileManager.SubscribeToOnKeyFileChanged(SWSubscribeType.UnSubscribe, Instance_OnKeyFileChanged);

            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Holds the context menu so that Dispose can dispose it with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DataGridView dgvAccounts;
        private DataGridViewTextBoxColumn colExchange;
        private DataGridViewTextBoxColumn colSite;
        private DataGridViewTextBoxColumn colStatus;
        private DataGridViewTextBoxColumn colAccountName;
        private DataGridViewTextBoxColumn colLoad;
        private DataGridViewTextBoxColumn colRpm;
        private DataGridViewTextBoxColumn colOrders;
        private DataGridViewTextBoxColumn colPositions;
        private ContextMenuStrip cmsAccounts;
        private swToolStripMenuItem miUnloadSelectedCMS;
        private swToolStripMenuItem miReloadSelectedCMS;
        private MenuStrip menuStrip1;
        private swToolStripMenuItem loadToolStripMenuItem;
        private swToolStripMenuItem miLoadAll;
        private ToolStripSeparator toolStripMenuItem2;
        private swToolStripMenuItem miLoadFromDialog;
        private swToolStripMenuItem miLoadTag;
        private ToolStripSeparator toolStripMenuItem3;
        private swToolStripMenuItem miLoadLast;
        private swToolStripMenuItem miUnload;
        private swToolStripMenuItem miUnloadAll;
        private ToolStripSeparator toolStripMenuItem5;
        private swToolStripMenuItem miUnloadSelected;
        private swToolStripMenuItem miReload;
        private swToolStripMenuItem miReloadAll;
        private ToolStripSeparator toolStripMenuItem4;
        private swToolStripMenuItem miReloadSelected;
        private ToolStripSeparator toolStripSeparator1;
        private swToolStripMenuItem miViewKey;
        private swToolStripMenuItem miTradeDMA;
        private swToolStripMenuItem miRestRequestDetails;
        private swToolStripMenuItem miLoadErrors;
        /// <summary>
        /// A container for pnlPassword and pnlNoKeys. Instance_OnKeyFileChanged shows, moves and
        /// resizes it, and picks which inner panel is visible.
        /// </summary>
        private Panel pnlError;
        private Panel pnlPassword;
        private swButton btnPassword;
        private swTextBox txtPassword;
        private Panel pnlNoKeys;
        private swLinkLabel llblNoKeysYet;
        private Label label2;

        /// <summary>
        /// Builds the controls and wires the event handlers. Each column's Name is used by the
        /// Resize and constructor lookups, and each DataPropertyName must match a DisplaySWExchange
        /// property for binding and reflection sorting. Both Reload menu entries are wired to
        /// existing handlers: Reload All to miReload_Click and Reload Selected to
        /// miReloadSelectedCMS_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle alternatingRowsStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle statusCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle loadCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rpmCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle ordersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle positionsCellStyle = new DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPMAccounts));
            this.dgvAccounts = new DataGridView();
            this.colExchange = new DataGridViewTextBoxColumn();
            this.colSite = new DataGridViewTextBoxColumn();
            this.colStatus = new DataGridViewTextBoxColumn();
            this.colAccountName = new DataGridViewTextBoxColumn();
            this.colLoad = new DataGridViewTextBoxColumn();
            this.colRpm = new DataGridViewTextBoxColumn();
            this.colOrders = new DataGridViewTextBoxColumn();
            this.colPositions = new DataGridViewTextBoxColumn();
            this.cmsAccounts = new ContextMenuStrip(this.components);
            this.miUnloadSelectedCMS = new swToolStripMenuItem();
            this.miReloadSelectedCMS = new swToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.miViewKey = new swToolStripMenuItem();
            this.miTradeDMA = new swToolStripMenuItem();
            this.miRestRequestDetails = new swToolStripMenuItem();
            this.miLoadErrors = new swToolStripMenuItem();
            this.menuStrip1 = new MenuStrip();
            this.loadToolStripMenuItem = new swToolStripMenuItem();
            this.miLoadAll = new swToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.miLoadFromDialog = new swToolStripMenuItem();
            this.miLoadTag = new swToolStripMenuItem();
            this.toolStripMenuItem3 = new ToolStripSeparator();
            this.miLoadLast = new swToolStripMenuItem();
            this.miUnload = new swToolStripMenuItem();
            this.miUnloadAll = new swToolStripMenuItem();
            this.toolStripMenuItem5 = new ToolStripSeparator();
            this.miUnloadSelected = new swToolStripMenuItem();
            this.miReload = new swToolStripMenuItem();
            this.miReloadAll = new swToolStripMenuItem();
            this.toolStripMenuItem4 = new ToolStripSeparator();
            this.miReloadSelected = new swToolStripMenuItem();
            this.pnlError = new Panel();
            this.pnlPassword = new Panel();
            this.btnPassword = new swButton();
            this.txtPassword = new swTextBox();
            this.pnlNoKeys = new Panel();
            this.llblNoKeysYet = new swLinkLabel();
            this.label2 = new Label();
            ((System.ComponentModel.ISupportInitialize)this.dgvAccounts).BeginInit();
            this.cmsAccounts.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.pnlError.SuspendLayout();
            this.pnlPassword.SuspendLayout();
            this.pnlNoKeys.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvAccounts
            // 
            this.dgvAccounts.AllowUserToAddRows = false;
            this.dgvAccounts.AllowUserToDeleteRows = false;
            this.dgvAccounts.AllowUserToResizeRows = false;
            alternatingRowsStyle.BackColor = Color.FromArgb(235, 239, 245);
            this.dgvAccounts.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            this.dgvAccounts.BackgroundColor = Color.White;
            this.dgvAccounts.BorderStyle = BorderStyle.None;
            this.dgvAccounts.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            columnHeadersStyle.BackColor = Color.White;
            columnHeadersStyle.Font = new Font("Segoe UI", 8F, FontStyle.Bold, GraphicsUnit.Point);
            columnHeadersStyle.ForeColor = Color.FromArgb(64, 64, 64);
            columnHeadersStyle.SelectionBackColor = Color.White;
            columnHeadersStyle.SelectionForeColor = Color.Black;
            this.dgvAccounts.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.dgvAccounts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvAccounts.Columns.AddRange(new DataGridViewColumn[] { this.colExchange, this.colSite, this.colStatus, this.colAccountName, this.colLoad, this.colRpm, this.colOrders, this.colPositions });
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = Color.White;
            defaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            defaultCellStyle.ForeColor = Color.FromArgb(64, 64, 64);
            defaultCellStyle.SelectionBackColor = Color.FromArgb(235, 235, 235);
            defaultCellStyle.SelectionForeColor = Color.Black;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.dgvAccounts.DefaultCellStyle = defaultCellStyle;
            this.dgvAccounts.EnableHeadersVisualStyles = false;
            this.dgvAccounts.GridColor = Color.LightGray;
            this.dgvAccounts.Location = new Point(276, 49);
            this.dgvAccounts.Margin = new Padding(4, 3, 4, 3);
            this.dgvAccounts.Name = "dgvAccounts";
            this.dgvAccounts.ReadOnly = true;
            this.dgvAccounts.RowHeadersVisible = false;
            this.dgvAccounts.RowTemplate.ReadOnly = true;
            this.dgvAccounts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvAccounts.Size = new Size(252, 168);
            this.dgvAccounts.TabIndex = 43;
            this.dgvAccounts.CellDoubleClick += new DataGridViewCellEventHandler(this.dgvAccounts_CellDoubleClick);
            this.dgvAccounts.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dgvAccounts_CellFormatting);
            this.dgvAccounts.CellMouseClick += new DataGridViewCellMouseEventHandler(this.dgvAccounts_CellMouseClick);
            this.dgvAccounts.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvAccounts_CellPainting);
            this.dgvAccounts.ColumnDividerDoubleClick += new DataGridViewColumnDividerDoubleClickEventHandler(this.dgvAccounts_ColumnDividerDoubleClick);
            this.dgvAccounts.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.dgvAccounts_ColumnHeaderMouseClick);
            this.dgvAccounts.DataError += new DataGridViewDataErrorEventHandler(this.dgvAccounts_DataError);
            this.dgvAccounts.Resize += new EventHandler(this.dgvAccounts_Resize);
            // 
            // colExchange
            // 
            this.colExchange.DataPropertyName = "ExchangeName";
            this.colExchange.HeaderText = "Exchange";
            this.colExchange.Name = "colExchange";
            this.colExchange.ReadOnly = true;
            this.colExchange.Resizable = DataGridViewTriState.False;
            this.colExchange.Width = 81;
            // 
            // colSite
            // 
            this.colSite.DataPropertyName = "Site";
            this.colSite.HeaderText = "Site";
            this.colSite.Name = "colSite";
            this.colSite.ReadOnly = true;
            this.colSite.Resizable = DataGridViewTriState.False;
            this.colSite.Width = 40;
            // 
            // colStatus
            // 
            this.colStatus.DataPropertyName = "Status";
            statusCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.colStatus.DefaultCellStyle = statusCellStyle;
            this.colStatus.HeaderText = "Status";
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Resizable = DataGridViewTriState.False;
            this.colStatus.Width = 85;
            // 
            // colAccountName
            // 
            this.colAccountName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colAccountName.DataPropertyName = "AccountName";
            this.colAccountName.HeaderText = "Account Name";
            this.colAccountName.Name = "colAccountName";
            this.colAccountName.ReadOnly = true;
            this.colAccountName.Resizable = DataGridViewTriState.False;
            // 
            // colLoad
            // 
            this.colLoad.DataPropertyName = "Load";
            loadCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colLoad.DefaultCellStyle = loadCellStyle;
            this.colLoad.HeaderText = "Load";
            this.colLoad.Name = "colLoad";
            this.colLoad.ReadOnly = true;
            this.colLoad.Resizable = DataGridViewTriState.False;
            this.colLoad.ToolTipText = "The load on the server";
            this.colLoad.Width = 40;
            // 
            // colRpm
            // 
            this.colRpm.DataPropertyName = "Rpm";
            rpmCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colRpm.DefaultCellStyle = rpmCellStyle;
            this.colRpm.HeaderText = "RPM";
            this.colRpm.Name = "colRpm";
            this.colRpm.ReadOnly = true;
            this.colRpm.Resizable = DataGridViewTriState.False;
            this.colRpm.ToolTipText = "Requests Per Minute. The number of rest requests made in the last minute.";
            this.colRpm.Width = 40;
            // 
            // colOrders
            // 
            this.colOrders.DataPropertyName = "Orders_Count";
            ordersCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colOrders.DefaultCellStyle = ordersCellStyle;
            this.colOrders.HeaderText = "#O";
            this.colOrders.Name = "colOrders";
            this.colOrders.ReadOnly = true;
            this.colOrders.Resizable = DataGridViewTriState.False;
            this.colOrders.ToolTipText = "Number of Open Orders";
            this.colOrders.Width = 40;
            // 
            // colPositions
            // 
            this.colPositions.DataPropertyName = "Positions_Count";
            positionsCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colPositions.DefaultCellStyle = positionsCellStyle;
            this.colPositions.HeaderText = "#P";
            this.colPositions.Name = "colPositions";
            this.colPositions.ReadOnly = true;
            this.colPositions.Resizable = DataGridViewTriState.False;
            this.colPositions.ToolTipText = "Number of Positions";
            this.colPositions.Width = 40;
            // 
            // cmsAccounts
            // 
            this.cmsAccounts.Items.AddRange(new ToolStripItem[] { this.miUnloadSelectedCMS, this.miReloadSelectedCMS, this.toolStripSeparator1, this.miViewKey, this.miTradeDMA, this.miRestRequestDetails, this.miLoadErrors });
            this.cmsAccounts.Name = "cmsAccounts";
            this.cmsAccounts.Size = new Size(181, 182);
            this.cmsAccounts.Opening += new CancelEventHandler(this.cmsAccounts_Opening);
            // 
            // miUnloadSelectedCMS
            // 
            this.miUnloadSelectedCMS.CentreImage = false;
            this.miUnloadSelectedCMS.Image = null;
            this.miUnloadSelectedCMS.ImageDisabled = null;
            this.miUnloadSelectedCMS.Name = "miUnloadSelectedCMS";
            this.miUnloadSelectedCMS.Padding = new Padding(0, 5, 0, 5);
            this.miUnloadSelectedCMS.RightText = null;
            this.miUnloadSelectedCMS.RightTextSelected = null;
            this.miUnloadSelectedCMS.Size = new Size(180, 30);
            this.miUnloadSelectedCMS.Text = "Unload Selected";
            this.miUnloadSelectedCMS.Click += new EventHandler(this.miUnloadSelected_Click);
            // 
            // miReloadSelectedCMS
            // 
            this.miReloadSelectedCMS.CentreImage = false;
            this.miReloadSelectedCMS.Image = null;
            this.miReloadSelectedCMS.ImageDisabled = null;
            this.miReloadSelectedCMS.Name = "miReloadSelectedCMS";
            this.miReloadSelectedCMS.Padding = new Padding(0, 5, 0, 5);
            this.miReloadSelectedCMS.RightText = null;
            this.miReloadSelectedCMS.RightTextSelected = null;
            this.miReloadSelectedCMS.Size = new Size(180, 30);
            this.miReloadSelectedCMS.Text = "Reload Selected";
            this.miReloadSelectedCMS.Click += new EventHandler(this.miReloadSelectedCMS_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(177, 6);
            // 
            // miViewKey
            // 
            this.miViewKey.CentreImage = false;
            this.miViewKey.Image = null;
            this.miViewKey.ImageDisabled = null;
            this.miViewKey.Name = "miViewKey";
            this.miViewKey.Padding = new Padding(0, 5, 0, 5);
            this.miViewKey.RightText = null;
            this.miViewKey.RightTextSelected = null;
            this.miViewKey.Size = new Size(180, 30);
            this.miViewKey.Text = "View Key";
            this.miViewKey.Click += new EventHandler(this.miViewKey_Click);
            // 
            // miTradeDMA
            // 
            this.miTradeDMA.CentreImage = false;
            this.miTradeDMA.Image = null;
            this.miTradeDMA.ImageDisabled = null;
            this.miTradeDMA.Name = "miTradeDMA";
            this.miTradeDMA.Padding = new Padding(0, 5, 0, 5);
            this.miTradeDMA.RightText = null;
            this.miTradeDMA.RightTextSelected = null;
            this.miTradeDMA.Size = new Size(180, 30);
            this.miTradeDMA.Text = "Trade DMA";
            this.miTradeDMA.Click += new EventHandler(this.miTradeDMA_Click);
            // 
            // miRestRequestDetails
            // 
            this.miRestRequestDetails.CentreImage = false;
            this.miRestRequestDetails.Image = null;
            this.miRestRequestDetails.ImageDisabled = null;
            this.miRestRequestDetails.Name = "miRestRequestDetails";
            this.miRestRequestDetails.Padding = new Padding(0, 5, 0, 5);
            this.miRestRequestDetails.RightText = null;
            this.miRestRequestDetails.RightTextSelected = null;
            this.miRestRequestDetails.Size = new Size(180, 30);
            this.miRestRequestDetails.Text = "Rest Request Details";
            this.miRestRequestDetails.Click += new EventHandler(this.miRestRequestDetails_Click);
            // 
            // miLoadErrors
            // 
            this.miLoadErrors.CentreImage = false;
            this.miLoadErrors.Image = null;
            this.miLoadErrors.ImageDisabled = null;
            this.miLoadErrors.Name = "miLoadErrors";
            this.miLoadErrors.Padding = new Padding(0, 5, 0, 5);
            this.miLoadErrors.RightText = null;
            this.miLoadErrors.RightTextSelected = null;
            this.miLoadErrors.Size = new Size(180, 30);
            this.miLoadErrors.Text = "Initialization Errors";
            this.miLoadErrors.Click += new EventHandler(this.miLoadErrors_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.loadToolStripMenuItem, this.miUnload, this.miReload });
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new Padding(7, 0, 0, 0);
            this.menuStrip1.RenderMode = ToolStripRenderMode.Professional;
            this.menuStrip1.Size = new Size(608, 37);
            this.menuStrip1.TabIndex = 45;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.CentreImage = false;
            this.loadToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.miLoadAll, this.toolStripMenuItem2, this.miLoadFromDialog, this.miLoadTag, this.toolStripMenuItem3, this.miLoadLast });
            this.loadToolStripMenuItem.Image = null;
            this.loadToolStripMenuItem.ImageDisabled = null;
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Padding = new Padding(0, 5, 0, 5);
            this.loadToolStripMenuItem.RightText = null;
            this.loadToolStripMenuItem.RightTextSelected = null;
            this.loadToolStripMenuItem.Size = new Size(53, 37);
            this.loadToolStripMenuItem.Text = "Load  ▼";
            this.loadToolStripMenuItem.DropDownOpening += new EventHandler(this.miLoad_DropDownOpening);
            // 
            // miLoadAll
            // 
            this.miLoadAll.CentreImage = false;
            this.miLoadAll.Image = (Image)resources.GetObject("miLoadAll.Image");
            this.miLoadAll.ImageDisabled = (Image)resources.GetObject("miLoadAll.ImageDisabled");
            this.miLoadAll.Name = "miLoadAll";
            this.miLoadAll.Padding = new Padding(0, 5, 0, 5);
            this.miLoadAll.RightText = null;
            this.miLoadAll.RightTextSelected = null;
            this.miLoadAll.Size = new Size(190, 30);
            this.miLoadAll.Text = "Load All";
            this.miLoadAll.Click += new EventHandler(this.miLoadAll_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(187, 6);
            // 
            // miLoadFromDialog
            // 
            this.miLoadFromDialog.CentreImage = false;
            this.miLoadFromDialog.Image = (Image)resources.GetObject("miLoadFromDialog.Image");
            this.miLoadFromDialog.ImageDisabled = (Image)resources.GetObject("miLoadFromDialog.ImageDisabled");
            this.miLoadFromDialog.Name = "miLoadFromDialog";
            this.miLoadFromDialog.Padding = new Padding(0, 5, 0, 5);
            this.miLoadFromDialog.RightText = null;
            this.miLoadFromDialog.RightTextSelected = null;
            this.miLoadFromDialog.Size = new Size(190, 30);
            this.miLoadFromDialog.Text = "From Selection Dialog";
            this.miLoadFromDialog.Click += new EventHandler(this.miLoadFromDialog_Click);
            // 
            // miLoadTag
            // 
            this.miLoadTag.CentreImage = false;
            this.miLoadTag.Image = (Image)resources.GetObject("miLoadTag.Image");
            this.miLoadTag.ImageDisabled = (Image)resources.GetObject("miLoadTag.ImageDisabled");
            this.miLoadTag.Name = "miLoadTag";
            this.miLoadTag.Padding = new Padding(0, 5, 0, 5);
            this.miLoadTag.RightText = null;
            this.miLoadTag.RightTextSelected = null;
            this.miLoadTag.Size = new Size(190, 30);
            this.miLoadTag.Text = "From Tag";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new Size(187, 6);
            // 
            // miLoadLast
            // 
            this.miLoadLast.CentreImage = false;
            this.miLoadLast.Image = (Image)resources.GetObject("miLoadLast.Image");
            this.miLoadLast.ImageDisabled = (Image)resources.GetObject("miLoadLast.ImageDisabled");
            this.miLoadLast.Name = "miLoadLast";
            this.miLoadLast.Padding = new Padding(0, 5, 0, 5);
            this.miLoadLast.RightText = null;
            this.miLoadLast.RightTextSelected = null;
            this.miLoadLast.Size = new Size(190, 30);
            this.miLoadLast.Text = "Last Loaded";
            // 
            // miUnload
            // 
            this.miUnload.CentreImage = false;
            this.miUnload.DropDownItems.AddRange(new ToolStripItem[] { this.miUnloadAll, this.toolStripMenuItem5, this.miUnloadSelected });
            this.miUnload.Image = null;
            this.miUnload.ImageDisabled = null;
            this.miUnload.Name = "miUnload";
            this.miUnload.Padding = new Padding(0, 5, 0, 5);
            this.miUnload.RightText = null;
            this.miUnload.RightTextSelected = null;
            this.miUnload.Size = new Size(65, 37);
            this.miUnload.Text = "Unload  ▼";
            // 
            // miUnloadAll
            // 
            this.miUnloadAll.CentreImage = false;
            this.miUnloadAll.Image = (Image)resources.GetObject("miUnloadAll.Image");
            this.miUnloadAll.ImageDisabled = (Image)resources.GetObject("miUnloadAll.ImageDisabled");
            this.miUnloadAll.Name = "miUnloadAll";
            this.miUnloadAll.Padding = new Padding(0, 5, 0, 5);
            this.miUnloadAll.RightText = null;
            this.miUnloadAll.RightTextSelected = null;
            this.miUnloadAll.Size = new Size(159, 30);
            this.miUnloadAll.Text = "Unload All";
            this.miUnloadAll.Click += new EventHandler(this.miUnloadAll_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new Size(156, 6);
            // 
            // miUnloadSelected
            // 
            this.miUnloadSelected.CentreImage = false;
            this.miUnloadSelected.Image = null;
            this.miUnloadSelected.ImageDisabled = null;
            this.miUnloadSelected.Name = "miUnloadSelected";
            this.miUnloadSelected.Padding = new Padding(0, 5, 0, 5);
            this.miUnloadSelected.RightText = null;
            this.miUnloadSelected.RightTextSelected = null;
            this.miUnloadSelected.Size = new Size(159, 30);
            this.miUnloadSelected.Text = "Unload Selected";
            this.miUnloadSelected.Click += new EventHandler(this.miUnloadSelected_Click);
            // 
            // miReload
            // 
            this.miReload.CentreImage = false;
            this.miReload.DropDownItems.AddRange(new ToolStripItem[] { this.miReloadAll, this.toolStripMenuItem4, this.miReloadSelected });
            this.miReload.Image = null;
            this.miReload.ImageDisabled = null;
            this.miReload.Name = "miReload";
            this.miReload.Padding = new Padding(0, 5, 0, 5);
            this.miReload.RightText = null;
            this.miReload.RightTextSelected = null;
            this.miReload.Size = new Size(63, 37);
            this.miReload.Text = "Reload  ▼";
            // 
            // miReloadAll
            // 
            this.miReloadAll.CentreImage = false;
            this.miReloadAll.Image = (Image)resources.GetObject("miReloadAll.Image");
            this.miReloadAll.ImageDisabled = (Image)resources.GetObject("miReloadAll.ImageDisabled");
            this.miReloadAll.Name = "miReloadAll";
            this.miReloadAll.Padding = new Padding(0, 5, 0, 5);
            this.miReloadAll.RightText = null;
            this.miReloadAll.RightTextSelected = null;
            this.miReloadAll.Size = new Size(157, 30);
            this.miReloadAll.Text = "Reload All";
            this.miReloadAll.Click += new EventHandler(this.miReload_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new Size(154, 6);
            // 
            // miReloadSelected
            // 
            this.miReloadSelected.CentreImage = false;
            this.miReloadSelected.Image = null;
            this.miReloadSelected.ImageDisabled = null;
            this.miReloadSelected.Name = "miReloadSelected";
            this.miReloadSelected.Padding = new Padding(0, 5, 0, 5);
            this.miReloadSelected.RightText = null;
            this.miReloadSelected.RightTextSelected = null;
            this.miReloadSelected.Size = new Size(157, 30);
            this.miReloadSelected.Text = "Reload Selected";
            this.miReloadSelected.Click += new EventHandler(this.miReloadSelectedCMS_Click);
            // 
            // pnlError
            // 
            this.pnlError.Controls.Add(this.pnlPassword);
            this.pnlError.Controls.Add(this.pnlNoKeys);
            this.pnlError.Location = new Point(13, 40);
            this.pnlError.Margin = new Padding(4, 3, 4, 3);
            this.pnlError.Name = "pnlError";
            this.pnlError.Size = new Size(210, 194);
            this.pnlError.TabIndex = 117;
            this.pnlError.Visible = false;
            // 
            // pnlPassword
            // 
            this.pnlPassword.Controls.Add(this.btnPassword);
            this.pnlPassword.Controls.Add(this.txtPassword);
            this.pnlPassword.Location = new Point(5, 100);
            this.pnlPassword.Margin = new Padding(4, 3, 4, 3);
            this.pnlPassword.Name = "pnlPassword";
            this.pnlPassword.Size = new Size(200, 90);
            this.pnlPassword.TabIndex = 112;
            // 
            // btnPassword
            // 
            this.btnPassword.BackColor = Color.FromArgb(19, 54, 59);
            this.btnPassword.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnPassword.FlatStyle = FlatStyle.Flat;
            this.btnPassword.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnPassword.FontStyle = FontStyle.Regular;
            this.btnPassword.Image = null;
            this.btnPassword.ImageAlign = ContentAlignment.MiddleRight;
            this.btnPassword.ImageDisabled = null;
            this.btnPassword.Location = new Point(7, 54);
            this.btnPassword.Name = "btnPassword";
            this.btnPassword.ShowBorder = true;
            this.btnPassword.Size = new Size(91, 27);
            this.btnPassword.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnPassword.TabIndex = 72;
            this.btnPassword.Text = "OK";
            this.btnPassword.UseVisualStyleBackColor = false;
            this.btnPassword.Click += new EventHandler(this.btnPassword_Click);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword.BorderStyle = swBorderStyle.UnderLine;
            this.txtPassword.Icon = "🔒";
            this.txtPassword.IsError = false;
            this.txtPassword.Location = new Point(7, 7);
            this.txtPassword.Margin = new Padding(4, 3, 4, 3);
            this.txtPassword.MultiLine = false;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Padding = new Padding(31, 19, 7, 3);
            this.txtPassword.PlaceHolderText = "API Keys Password";
            this.txtPassword.ReadOnly = false;
            this.txtPassword.ScrollBars = ScrollBars.None;
            this.txtPassword.ShowFocusColor = true;
            this.txtPassword.ShowIcon = true;
            this.txtPassword.ShowPlaceHolderText = true;
            this.txtPassword.ShowTextAbove = true;
            this.txtPassword.ShowTextWhenDisabled = true;
            this.txtPassword.Size = new Size(186, 38);
            this.txtPassword.TabIndex = 71;
            this.txtPassword.TextAlignment = HorizontalAlignment.Left;
            this.txtPassword.UsePasswordChar = true;
            this.txtPassword.KeyPress += new KeyPressEventHandler(this.txtPassword_KeyPress);
            // 
            // pnlNoKeys
            // 
            this.pnlNoKeys.Controls.Add(this.llblNoKeysYet);
            this.pnlNoKeys.Controls.Add(this.label2);
            this.pnlNoKeys.Location = new Point(5, 4);
            this.pnlNoKeys.Margin = new Padding(4, 3, 4, 3);
            this.pnlNoKeys.Name = "pnlNoKeys";
            this.pnlNoKeys.Size = new Size(200, 90);
            this.pnlNoKeys.TabIndex = 115;
            // 
            // llblNoKeysYet
            // 
            this.llblNoKeysYet.AutoSize = true;
            this.llblNoKeysYet.DisabledLinkColor = Color.DimGray;
            this.llblNoKeysYet.HideInPrivacyMode = false;
            this.llblNoKeysYet.LinkArea = new LinkArea(21, 7);
            this.llblNoKeysYet.LinkBehavior = LinkBehavior.HoverUnderline;
            this.llblNoKeysYet.Location = new Point(16, 48);
            this.llblNoKeysYet.Name = "llblNoKeysYet";
            this.llblNoKeysYet.PrivacyModeReplacementText = "***";
            this.llblNoKeysYet.Size = new Size(136, 21);
            this.llblNoKeysYet.TabIndex = 114;
            this.llblNoKeysYet.TabStop = true;
            this.llblNoKeysYet.Text = "To get started click Here";
            this.llblNoKeysYet.UseCompatibleTextRendering = true;
            this.llblNoKeysYet.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llblNoKeysYet_LinkClicked);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.label2.ForeColor = Color.FromArgb(44, 75, 133);
            this.label2.ImageAlign = ContentAlignment.MiddleLeft;
            this.label2.Location = new Point(16, 14);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(77, 15);
            this.label2.TabIndex = 113;
            this.label2.Text = "No Keys Yet!";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmPMAccounts
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(608, 685);
            this.CloseButton = false;
            this.CloseButtonVisible = false;
            this.Controls.Add(this.pnlError);
            this.Controls.Add(this.dgvAccounts);
            this.Controls.Add(this.menuStrip1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "frmPMAccounts";
            this.Opacity = 0.5D;
            this.ShowIcon = false;
            this.Text = "Loaded Accounts";
            this.Load += new EventHandler(this.frmPMAccounts_Load);
            ((System.ComponentModel.ISupportInitialize)this.dgvAccounts).EndInit();
            this.cmsAccounts.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.pnlError.ResumeLayout(false);
            this.pnlPassword.ResumeLayout(false);
            this.pnlNoKeys.ResumeLayout(false);
            this.pnlNoKeys.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
