/*
 * Shows the loaded exchange accounts in a dockable grid and lets the user load, unload, reload,
 * edit and trade them through a menu bar and a right-click menu. New account lists arrive from
 * SandwichManager's OnAccountsChanged event and from a two-second polling timer. Both paths go
 * through ApplyAndSortDGV, which refills the bound _accounts list in the remembered sort order and
 * restores the row selection. KeyFileManager's OnKeyFileChanged decides whether the grid, a
 * password prompt or a no-keys prompt is shown. The grid's DataSource is only set in the Load
 * handler, so refreshes that come earlier do nothing. Exchange and Status cells are drawn by hand,
 * and column headers and widths shrink as the grid gets narrower.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.PortfolioManager.Models;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmPMAccounts : DockContent
    {
        int _dgvWidth;
        MITEVEX.Engine.Logging.Logger _logger;

        /// <summary>
        /// Bound to dgvAccounts in frmPMAccounts_Load. It is refilled in place (Clear, then Add)
        /// rather than replaced, so the grid keeps the same DataSource object.
        /// </summary>
        BindingList<SandwichManager_Account> _accounts = new BindingList<SandwichManager_Account>();

        /// <summary>
        /// The property the grid was last sorted by. It is kept across refreshes, so new account
        /// lists come in already sorted the way the user last chose.
        /// </summary>
        PropertyInfo _sortProprty;
        ListSortDirection _sortDirection = ListSortDirection.Ascending;
        /// <summary>
        /// Polls the account count every 2000 ms as a second path besides OnAccountsChanged. See
        /// _checkNrAccountsTimer_Tick.
        /// </summary>
        Timer _checkNrAccountsTimer;

        /// <summary>
        /// Subscribes to three singleton or static events. The Dispose override in the designer
        /// part unsubscribes all three, so any new subscription here needs a matching removal
        /// there.
        /// </summary>
        public frmPMAccounts()
        {
            InitializeComponent();
            DockAreas = DockAreas.DockLeft | DockAreas.DockRight;

            Utils.SetDataGridDoubleBuffered(dgvAccounts);

            // Centres the headers of the four narrow numeric columns. Their cell alignment is
            // already set per column in the designer.
            dgvAccounts.Columns["colRpm"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colLoad"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colOrders"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvAccounts.Columns["colPositions"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            SandwichManager.Instance.OnAccountsChanged += OnAccountsChanged;
            KeyFileManager.Instance.OnKeyFileChanged += Instance_OnKeyFileChanged;

            _dgvWidth = dgvAccounts.Width;

            _logger = Loggers.Instance.LoggerSync;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetThemeColors();
            // Runs the key-file check once at start, so the right panel (grid, password or no
            // keys) is shown before any key-file event arrives.
            Instance_OnKeyFileChanged(null, EventArgs.Empty);

            // The WinForms Timer ticks on the UI thread, so the tick handler can touch the grid
            // without Invoke.
            _checkNrAccountsTimer = new Timer();
            _checkNrAccountsTimer.Tick += _checkNrAccountsTimer_Tick;
            _checkNrAccountsTimer.Interval = 2000;
            _checkNrAccountsTimer.Start();
        }

        /// <summary>
        /// Refreshes the grid only when the manager's account count differs from the bound list's
        /// count. For example, 3 loaded against 2 shown triggers a refresh. A change that keeps the
        /// count the same, such as a status change, is not picked up here.
        /// </summary>
        private void _checkNrAccountsTimer_Tick(object sender, EventArgs e)
        {
            var accounts = SandwichManager.Instance.GetAccounts();
            if (accounts.Count != _accounts.Count)
            {
                ApplyAndSortDGV(accounts);
            }
        }

        /// <summary>
        /// Picks which view to show. Accounts exist: the grid. No accounts and the key file needs a
        /// password: the password panel. No accounts and no keys: the no-keys panel. No accounts
        /// but unprotected keys exist: the grid, which is then empty.
        /// </summary>
        private void Instance_OnKeyFileChanged(object sender, EventArgs e)
        {
            // Key-file events may come from another thread, so the handler re-runs itself on the
            // UI thread with the same arguments.
            if (this.InvokeRequired)
            {
                Invoke(new Action<object, EventArgs>(Instance_OnKeyFileChanged), sender, e);
                return;
            }

            try
            {
                var accounts = SandwichManager.Instance.GetAccounts();
                if (accounts.Count == 0)
                {
                    // Accounts not loaded yet, check if loaded keys are protected
                    if (KeyFileManager.Instance.PasswordValidationRequired())
                    {
                        // Loaded keys are protected, ask for password
                        dgvAccounts.Visible = false;
                        // The password panel fills pnlError, and pnlError is moved and resized to
                        // a small box near the top-left of the form.
                        pnlPassword.Visible = true;
                        pnlPassword.Dock = DockStyle.Fill;
                        txtPassword.Text = "";

                        pnlNoKeys.Visible = false;
                        pnlError.Visible = true;
                        // pnlError hosts both pnlPassword and pnlNoKeys. It must be visible for
                        // either child to show, and the early return keeps the grid hidden.
                        pnlError.Location = new Point(20, 40);
                        pnlError.Size = new Size(200, 90);
                        return;
                    }

                    // Loaded keys are not protected
                    if (KeyFileManager.Instance.GetKeys().Count == 0)
                    {
                        // There are no loaded keys, notify user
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

                // Reached when accounts are loaded, or when there are none but the key file has
                // unprotected keys.
                dgvAccounts.Visible = true;
                dgvAccounts.Dock = DockStyle.Fill;
                pnlError.Visible = false;
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnKeyFileChanged");
            }
        }

        /// <summary>
        /// Marshals to the UI thread with Invoke, then applies the event's account list.
        /// </summary>
        private void OnAccountsChanged(object sender, AccountEventArgs e)
        {
            try
            {
                // The recursive call after Invoke runs on the UI thread, so InvokeRequired is
                // false there and the list is applied.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => OnAccountsChanged(sender, e)));
                    return;
                }
                ApplyAndSortDGV(e.Accounts);
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                _logger?.Error(ex, "OnAccountsChanged");
            }
        }

        /// <summary>
        /// With no arguments it re-sorts the current rows. With newAccountList it replaces them.
        /// With columnIndex it handles a header click, switching direction when the same column is
        /// clicked again. Selected rows are matched by Key.UniqueId before the list is rebuilt and
        /// are re-selected afterwards.
        /// </summary>
        void ApplyAndSortDGV(List<SandwichManager_Account> newAccountList = null, int columnIndex = -1)
        {
            // DataSource is null until frmPMAccounts_Load runs, so event or timer refreshes that
            // arrive earlier are dropped.
            if (dgvAccounts.DataSource == null)
                return;

            // A clicked column wins over the remembered sort property. If there is neither, the
            // name stays empty, no property matches, and the list is applied in the order it came
            // in.
            string propertyName = "";
            if (columnIndex != -1)
                propertyName = dgvAccounts.Columns[columnIndex].DataPropertyName;
            else if (_sortProprty != null)
                propertyName = _sortProprty.Name;

            // Mapping ExchangeImage to ExchangeName lets the exchange column sort by its name.
            if (propertyName == "ExchangeImage")
                propertyName = "ExchangeName";

            // Without a new list, the current bound rows are copied so they can be re-sorted
            // before _accounts is cleared.
            List<SandwichManager_Account> accounts = newAccountList != null ? newAccountList : _accounts.ToList();

            PropertyInfo pi = typeof(SandwichManager_Account).GetProperty(propertyName);

            if (pi != null)
            {
                // Direction is flipped only on a header click (columnIndex set) on the same
                // property. For example, clicking Status gives ascending, clicking it again gives
                // descending, and a later timer refresh keeps descending. A different property
                // always starts ascending.
                if (_sortProprty == pi)
                {
                    // alternate
                    if (columnIndex != -1)
                    {
                        if (_sortDirection == ListSortDirection.Ascending)
                            _sortDirection = ListSortDirection.Descending;
                        else
                            _sortDirection = ListSortDirection.Ascending;
                    }
                }
                else
                {
                    //new column
                    _sortProprty = pi;
                    _sortDirection = ListSortDirection.Ascending;
                }

                // Sorting uses boxed property values from reflection through the default comparer,
                // so every sortable property's type must support comparison.
                if (_sortDirection == ListSortDirection.Ascending)
                    accounts = accounts.OrderBy(x => _sortProprty.GetValue(x)).ToList();
                else
                    accounts = accounts.OrderByDescending(x => _sortProprty.GetValue(x)).ToList();
            }

            // Selected UniqueIds are gathered before _accounts.Clear(), because clearing drops the
            // rows and their selection.
            var selectedUniqueIds = new List<string>();
            foreach (DataGridViewRow row1 in dgvAccounts.SelectedRows)
                selectedUniqueIds.Add(((SandwichManager_Account)row1.DataBoundItem).Key.UniqueId);

            // Each Add makes the BindingList raise a change event, so the grid rebuilds its rows
            // from the new order.
            _accounts.Clear();
            foreach (var acc in accounts)
                _accounts.Add(acc);

            // Rows whose account still exists are re-selected by UniqueId. An account that is no
            // longer in the list simply loses its selection.
            if (selectedUniqueIds.Count > 0)
            {
                dgvAccounts.ClearSelection();
                foreach (DataGridViewRow row1 in dgvAccounts.Rows)
                    if (selectedUniqueIds.Contains(((SandwichManager_Account)row1.DataBoundItem).Key.UniqueId))
                        row1.Selected = true;
            }
        }

        /// <summary>
        /// Re-applies the theme and repaints when the global theme changes. Errors are logged, not
        /// thrown.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
                this.Refresh();
            }
            catch(Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Themes the grid, the menu bar and the context menu, and colours the form background and
        /// the no-keys label.
        /// </summary>
        private void SetThemeColors()
        {
            ThemeDGV.ApplyColorSchemeToDGV(dgvAccounts, false);

            ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionOne);
            ThemeCMS.ApplyToolstripTheme(cmsAccounts, ThemeStyleOption.StyleOptionOne);

            this.BackColor = ThemeColors.FRM_BackColor;
            label2.ForeColor = ThemeColors.LBL_PlainText;
        }

        /// <summary>
        /// Binds _accounts here with AutoGenerateColumns off, so only the designer columns are
        /// shown, mapped by their DataPropertyName.
        /// </summary>
        private void frmPMAccounts_Load(object sender, EventArgs e)
        {
            try
            {
                ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionOne);

                dgvAccounts.AutoGenerateColumns = false;
                dgvAccounts.DataSource = _accounts;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmPMAccounts_Load");
            }
        }

        /// <summary>
        /// Sorts _accounts by the clicked column's property looked up on T. The direction is the
        /// opposite of the clicked header's current sort glyph, and every glyph is cleared first.
        /// </summary>
        void SortDGV<T>(object sender, DataGridViewCellMouseEventArgs e)
        {
            var dgv = (DataGridView)sender;

            if (dgv.DataSource == null)
                return;

            // The glyph is read before the loop resets all glyphs to None.
            SortOrder so = dgv.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
            foreach (DataGridViewColumn col in dgv.Columns)
                col.HeaderCell.SortGlyphDirection = SortOrder.None;


            SortOrder dir;
            if (so == SortOrder.Ascending)
                dir = SortOrder.Descending;
            else
                dir = SortOrder.Ascending;

            string propertyName = dgv.Columns[e.ColumnIndex].DataPropertyName;
            if (propertyName == "ExchangeImage")
                propertyName = "ExchangeName";

            // A column whose property is not found on T leaves the rows unchanged.
            PropertyInfo pi = typeof(T).GetProperty(propertyName);
            if (pi == null)
                return;

            List<SandwichManager_Account> items = new List<SandwichManager_Account>();
            if (dir == SortOrder.Ascending)
                items = _accounts.OrderBy(x => pi.GetValue(x)).ToList();
            else
                items = _accounts.OrderByDescending(x => pi.GetValue(x)).ToList();

            _accounts.Clear();
            foreach (var item in items)
                _accounts.Add(item);
        }

        /// <summary>
        /// Shrinks or restores columns at width breakpoints of 550, 480, 420, 380, 300 and 170. The
        /// tests are strict, so at exactly a breakpoint neither branch runs and the previous state
        /// stays. For example, at width 400: Status becomes blank and 19 wide, the count columns
        /// become O/P/L/R, and Site is hidden. Exchange is restored with its preferred width plus
        /// 20, and Load/Rpm stay visible.
        /// </summary>
        private void dgvAccounts_Resize(object sender, EventArgs e)
        {
            try
            {
                var dgv = ((DataGridView)sender);

                // The shrink steps run from widest to narrowest, and the restore steps below run
                // in reverse, so each band of widths ends in one fixed layout.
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

                if (dgv.Width < 420)
                {
                    dgv.Columns["colSite"].Visible = false;
                }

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

                // Below 170 the account name stops filling the grid and is fixed at 100, and the
                // grid can then scroll sideways.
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

                if (dgv.Width > 380)
                {
                    // The extra 20 leaves room for the exchange icon that dgvAccounts_CellPainting
                    // draws before the name.
                    int newWidth = dgvAccounts.Columns["colExchange"].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);

                    dgv.Columns["colExchange"].HeaderText = "Exchange";
                    dgv.Columns["colExchange"].Width = newWidth + 20;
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
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_Resize: {ex}");
            }
        }

        /// <summary>
        /// A header click sorts through ApplyAndSortDGV with the clicked column's index, which also
        /// toggles the direction.
        /// </summary>
        private void dgvAccounts_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                ApplyAndSortDGV(columnIndex: e.ColumnIndex);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_ColumnHeaderMouseClick: {ex}");
            }
        }

        /// <summary>
        /// Double-clicking a data row opens the key editor, but only when exactly one row is
        /// selected, since miEditKey_Click reads the first selected row.
        /// </summary>
        private void dgvAccounts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex >= 0)
                {
                    if (this.dgvAccounts.SelectedRows.Count == 1)
                    {
                        this.miEditKey_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_CellDoubleClick: {ex}");
            }
        }

        /// <summary>
        /// Draws Exchange and Status cells itself as an icon plus text. Other columns and header
        /// cells (row -1) are left to default painting.
        /// </summary>
        private void dgvAccounts_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                var dgv = (DataGridView)sender;
                var account = (SandwichManager_Account)dgv.Rows[e.RowIndex].DataBoundItem;
                if (account == null)
                    return;

                var column = dgv.Columns[e.ColumnIndex];
                var headerText = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;

                #region CreateColorBullet and DrawImage Delegates
                // Makes a 16x16 bitmap with an 11-pixel filled circle at (1,2), used as the status
                // bullet.
                Func<Color, Image> CreateColorBullet = delegate (Color c)
                {
                    var circle = new Bitmap(16, 16);
                    using (var graphics = Graphics.FromImage(circle))
                    using (var bulletBrush = new SolidBrush(c))
                    {
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        // HighQuality smoothing antialiases the circle's edge.
                        graphics.FillEllipse(bulletBrush, 1, 2, 11, 11);
                    }
                    return circle;
                };
                // Draws the image, then the text, in the cell. The image is centred vertically
                // with 2 pixels of left padding. The text starts 2 pixels after the image: for a
                // cell at X=0 with the 16-pixel bullet, the image is at x=2 and the text at x=20.
                Action<Image, string> DrawImage = delegate (Image image, string text)
                {
                    int pad = 2;
                    var bounds = new Point();
                    bounds.X = e.CellBounds.X;
                    // Vertical centring: for a 22-pixel-high cell at Y=0 and a 16-pixel image, Y =
                    // 0 + (22 - 16) / 2 = 3.
                    bounds.Y = e.CellBounds.Y + (e.CellBounds.Height - image.Height) / 2;

                    bounds.X += pad;

                    e.Graphics.DrawImage(image, bounds);

                    // When the Site column is hidden, a 3x3 dot in the image's bottom-right corner
                    // shows the site instead. It is Firebrick for PAPER and Green for any other
                    // site, the same colours dgvAccounts_CellFormatting uses for the Site text.
                    if (dataPropertyName == "ExchangeName" && !dgv.Columns["colSite"].Visible)
                    {
                        var dotsz = 3;
                        // The dot is placed at the image position plus 16 minus the dot size, so
                        // it assumes a 16-pixel icon.
                        var color = account.Site == ExchangeSite.PAPER ? Color.Firebrick : Color.Green;
                        using var dotBrush = new SolidBrush(color);
                        e.Graphics.FillRectangle(dotBrush, bounds.X + 16 - dotsz, bounds.Y + 16 - dotsz, dotsz, dotsz);
                    }

                    // The text position moves right past the image's real width, so wider exchange
                    // icons push the text further.
                    bounds.X += image.Width;

                    var font = e.CellStyle.Font;
                    var size = System.Windows.Forms.TextRenderer.MeasureText(text, font);
                    // Selected rows use the grid's SelectionForeColor so the text matches the
                    // selection styling.
                    using var brush = new SolidBrush((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected ?
                                               dgv.DefaultCellStyle.SelectionForeColor :
                                               dgv.DefaultCellStyle.ForeColor);

                    // The text is centred vertically on its own measured height, not the image's.
                    bounds.Y = e.CellBounds.Y + (e.CellBounds.Height - size.Height) / 2;
                    bounds.X += pad;
                    System.Windows.Forms.TextRenderer.DrawText(e.Graphics, text, font, bounds, brush.Color);
                };
                #endregion

                // Only the ExchangeName and Status columns are drawn here. All other columns go
                // through default painting.
                if ((dataPropertyName == "ExchangeName" || dataPropertyName == "Status"))
                {
                    Image img = null;
                    string text = null;

                    if (dataPropertyName == "ExchangeName")
                    {
                        img = ImageUtils.GetExchangeImage(account.ExchangeName);
                        text = account.ExchangeName.ToString();
                    }
                    if (dataPropertyName == "Status")
                    {
                        var color = Color.Transparent;
                        // Maps each status to a bullet colour. Any status not listed falls to
                        // default and gets black.
                        switch (account.Status)
                        {

                            case SandwichManager_Account_Status.Disposed:
                                color = ThemeColors.White;
                                break;
                            case SandwichManager_Account_Status.NotLoaded:
                                color = ThemeColors.Silver;
                                break;
                            case SandwichManager_Account_Status.Loading:
                                color = ThemeColors.LoadingBlue;
                                break;
                            case SandwichManager_Account_Status.Online:
                                color = ThemeColors.OnlineGreen;
                                break;
                            case SandwichManager_Account_Status.Offline:
                                color = ThemeColors.OfflineRed;
                                break;
                            case SandwichManager_Account_Status.LicenseError:
                                color = Color.DarkBlue;
                                break;
                            default:
                                color = Color.Black;
                                break;
                        }
                        img = CreateColorBullet(color);
                        text = account.Status.ToString();
                    }

                    // drw the string
                    if (img != null)
                    {
                        // Paints the themed background, including selection, before the image and
                        // text are drawn over it.
                        e.PaintBackground(e.ClipBounds, true);
                        try
                        {
                            DrawImage(img, text);
                        }
                        finally
                        {
                            // Only the status bullet is created on each paint, so only it is
                            // disposed. The exchange image comes from ImageUtils and is left as
                            // is.
                            if (dataPropertyName == "Status")
                                img.Dispose();
                        }
                        // Handled stops the grid from painting the cell's default text over the
                        // custom drawing.
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_CellPainting: {ex}");
            }
        }

        /// <summary>
        /// Auto-fits a column on a divider double-click. The two hand-drawn columns get extra room
        /// for their icons.
        /// </summary>
        private void dgvAccounts_ColumnDividerDoubleClick(object sender, DataGridViewColumnDividerDoubleClickEventArgs e)
        {
            try
            {
                var column = ((DataGridView)sender).Columns[e.ColumnIndex];
                var headerText = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;

                // 20 extra matches the width added for Exchange in dgvAccounts_Resize. 16 covers
                // the 16-pixel status bullet.
                int extraWidth = 0;
                switch (dataPropertyName)
                {
                    case "ExchangeName":
                        extraWidth = 20;
                        break;
                    case "Status":
                        extraWidth = 16;
                        break;
                    default:
                        break;
                }

                // The preferred width only measures the cell text, which is why the image columns
                // need the extra width.
                int newWidth = dgvAccounts.Columns[e.ColumnIndex].GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
                dgvAccounts.Columns[e.ColumnIndex].Width = newWidth + extraWidth;

                // Handled is set only when extra width was added, so the grid's own auto-fit does
                // not overwrite it. Other columns get the grid's default handling after this width
                // is set.
                e.Handled = extraWidth > 0;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_ColumnDividerDoubleClick: {ex}");
            }
        }

        /// <summary>
        /// Colours the Site text by site: Firebrick for PAPER, Green otherwise. The colour is set
        /// for both normal and selected states so selection does not hide it.
        /// </summary>
        private void dgvAccounts_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                var dgv = (DataGridView)sender;
                var account = (SandwichManager_Account)dgv.Rows[e.RowIndex].DataBoundItem;
                if (account == null)
                    return;

                var column = dgv.Columns[e.ColumnIndex];
                var headerText = column.HeaderText;
                var dataPropertyName = column.DataPropertyName;

                // The column is matched by its header text, so renaming the Site header would stop
                // the colouring.
                if (headerText == "Site")
                {
                    var siteColor = account.Site == ExchangeSite.PAPER ? Color.Firebrick : Color.Green;
                    e.CellStyle.SelectionForeColor = siteColor;
                    e.CellStyle.ForeColor = siteColor;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error($"dgvAccounts_CellFormatting: {ex}");
            }
        }

        /// <summary>
        /// A right-click on a data row selects it before the context menu opens, so the menu
        /// actions work on the row under the cursor.
        /// </summary>
        private void dgvAccounts_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                    return;

                if (e.Button == MouseButtons.Right)
                {
                    // Setting CurrentCell with FullRowSelect makes the clicked row the selection.
                    // cmsAccounts_Opening then reads that selection.
                    this.dgvAccounts.CurrentCell = this.dgvAccounts.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    cmsAccounts.Show(Cursor.Position);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(dgvAccounts_CellMouseClick));
            }
        }

        /// <summary>
        /// Handling DataError stops the grid's default error dialog. The exception is only logged.
        /// </summary>
        private void dgvAccounts_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            _logger?.Error($"{e.Exception}", "dgvAccounts_DataError");
        }

        #region ToolStrip Menu Click Events

        /// <summary>
        /// Rebuilds the Load submenus every time the menu opens, then re-themes the menu bar so the
        /// newly created items are styled too.
        /// </summary>
        private async void miLoad_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                await AddDropItemsToLoadDropDown();
                ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionOne);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miLoad_DropDownOpening");
            }
        }

        /// <summary>
        /// Unloads the keys of all selected rows. It stops with a warning if ExecutionAlgoManager
        /// says running algos use any of those keys.
        /// </summary>
        private async void miUnloadSelected_Click(object sender, EventArgs e)
        {
            try
            {
                // Keys are collected before the algo check, because the check runs on the whole
                // set.
                var keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    keys.Add(account.Key);
                }

                if (!ExecutionAlgoManager.Instance.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                await SandwichManager.Instance.RemoveKeys(keys);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miUnloadSelected_Click");
            }
        }

        /// <summary>
        /// Reloads the selected accounts by removing their keys, then loading the same keys again,
        /// after the same running-algo check.
        /// </summary>
        private async void miReloadSelectedCMS_Click(object sender, EventArgs e)
        {
            try
            {
                var keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    keys.Add(account.Key);
                }

                if (!ExecutionAlgoManager.Instance.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // RemoveKeys is awaited first, so the keys are gone before they are loaded again.
                await SandwichManager.Instance.RemoveKeys(keys);
                await SandwichManager.Instance.LoadKeys(keys).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Caught an exception when loading keys: " + ex.ToString(), "miReloadSelectedCMS_Click");
            }
        }

        /// <summary>
        /// Same flow as miUnloadSelected_Click, but over every grid row instead of only the
        /// selected ones.
        /// </summary>
        private async void miUnloadAll_Click(object sender, EventArgs e)
        {
            try
            {
                var keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.Rows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    keys.Add(account.Key);
                }

                if (!ExecutionAlgoManager.Instance.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                await SandwichManager.Instance.RemoveKeys(keys);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miUnloadAll_Click");
            }
        }

        /// <summary>
        /// Opens the key manager dialog with true and loads the keys chosen there, converted to
        /// DTOs, only when the dialog returns OK.
        /// </summary>
        private async void miLoadFromDialog_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new frmApiKeyManager(true))
                {
                    if (frm.ShowDialog() == DialogResult.OK)
                        await SandwichManager.Instance.LoadKeys(frm.SelectedKeys.Select(x => x.GetDTO()).ToList());
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Caught an exception when loading keys: " + ex.ToString(), "miLoadFromDialog_Click");
            }
        }

        /// <summary>
        /// Fills the Last Loaded and From Tag submenus from the key file and sets which Load items
        /// are enabled. It waits briefly for the key file path first.
        /// </summary>
        private async Task AddDropItemsToLoadDropDown()
        {
            var keyMan = KeyFileManager.Instance;
            // The encryption version check is awaited before any menu items change.
            await keyMan.CheckEncryptionVersionAndLogWarning();

            miLoadLast.DropDownItems.Clear();
            miLoadTag.DropDownItems.Clear();

            // Wait briefly for the key file path to become available
            int tries = 0;
            // Polls up to 10 times at 50 ms, so the path gets at most about 500 ms to appear
            // before the Load items are disabled.
            while (string.IsNullOrWhiteSpace(keyMan.FilePath) && tries < 10)
            {
                tries++;
                await Task.Delay(50);
            }

            // Without a key file path, all three Load items are disabled and the submenus stay
            // empty.
            if (string.IsNullOrWhiteSpace(keyMan.FilePath))
            {
                miLoadAll.Enabled = false;
                miLoadLast.Enabled = false;
                miLoadTag.Enabled = false;
                return;
            }

            miLoadAll.Enabled = true;
            // An unvalidated key file leaves Load All enabled but disables the last-loaded and tag
            // submenus.
            if (!keyMan.Validated)
            {
                miLoadLast.Enabled = false;
                miLoadTag.Enabled = false;
            }
            else
            {
                miLoadLast.DropDownItems.Clear();
                var lastLoaded = keyMan.GetLastLoaded();
                // Last Loaded is enabled only when the key file lists at least one last-loaded
                // key.
                miLoadLast.Enabled = lastLoaded.Count != 0;
                if (lastLoaded.Count > 0)
                {
                    // The "Load All" entry has no Tag, and miLoadLastKey_Click treats a null Tag
                    // as "load every last-loaded key".
                    var mi = new swToolStripMenuItem("Load All");
                    miLoadLast.DropDownItems.Add(mi);
                    mi.Click += miLoadLastKey_Click;
                    miLoadLast.DropDownItems.Add("-");
                    lastLoaded.ForEach(x =>
                    {
                        mi = new swToolStripMenuItem(x.AccountName ?? "");
                        miLoadLast.DropDownItems.Add(mi);
                        mi.Text = x.AccountName;
                        // Each entry keeps its key in Tag, so the shared click handler knows which
                        // single key to load.
                        mi.Tag = x;
                        mi.Click += miLoadLastKey_Click;
                        mi.Image = ImageUtils.GetExchangeImage(x.ExchangeName);
                    });
                }

                miLoadTag.DropDownItems.Clear();
                var groups = keyMan.GetAllGroups();
                // From Tag is enabled only when at least one group exists. Each group name becomes
                // an item whose text is later used as the tag to load.
                miLoadTag.Enabled = groups.Count != 0;
                groups.ForEach(x =>
                {
                    var item = new swToolStripMenuItem(x ?? "");
                    miLoadTag.DropDownItems.Add(item);
                    item.Text = x;
                    item.Click += miLoadTagName_Click;
                });

                // For a validated file, Load All is enabled only when the key file holds at least
                // one key.
                miLoadAll.Enabled = keyMan.GetKeys().Count != 0;
            }
        }

        /// <summary>
        /// Loads every key whose tag equals the clicked item's text. An empty result loads nothing.
        /// </summary>
        private async void miLoadTagName_Click(object sender, EventArgs e)
        {
            try
            {
                var mi = (ToolStripMenuItem)sender;
                var keys = KeyFileManager.Instance.GetKeysByTag(mi.Text);
                if (keys.Count > 0)
                    await SandwichManager.Instance.LoadKeys(keys.Select(x => x.GetDTO()).ToList());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error("Caught an exception when loading keys: " + ex.ToString(), "miLoadTagName_Click");
            }
        }

        /// <summary>
        /// Shared handler for the Last Loaded items. A null Tag loads the whole last-loaded list,
        /// an ApiKey Tag is turned into its DTO, and an ApiKeyDTO Tag is loaded as is.
        /// </summary>
        private async void miLoadLastKey_Click(object sender, EventArgs e)
        {
            try
            {
                var mi = (ToolStripMenuItem)sender;
                var keys = new List<ApiKeyDTO>();
                // A Tag of any other type leaves the list empty, so nothing is loaded.
                if (mi.Tag == null)
                    keys.AddRange(KeyFileManager.Instance.GetLastLoaded());
                else if (mi.Tag is ApiKey key)
                    keys.Add(key.GetDTO());
                else if (mi.Tag is ApiKeyDTO dto)
                    keys.Add(dto);

                if (keys.Count > 0)
                    await SandwichManager.Instance.LoadKeys(keys);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miLoadLastKey_Click");
            }
        }

        /// <summary>
        /// Loads every key in the key file. An empty file loads nothing.
        /// </summary>
        private async void miLoadAll_Click(object sender, EventArgs e)
        {
            try
            {
                var keys = KeyFileManager.Instance.GetKeys();
                if (keys.Count > 0)
                    await SandwichManager.Instance.LoadKeys(keys.Select(x => x.GetDTO()).ToList());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miLoadAll_Click");
            }
        }

        /// <summary>
        /// Reloads all accounts after checking every grid row's key against running algos.
        /// </summary>
        private void miReload_Click(object sender, EventArgs e)
        {
            try
            {
                var keys = new List<ApiKeyDTO>();
                foreach (DataGridViewRow row in dgvAccounts.Rows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    keys.Add(account.Key);
                }

                if (!ExecutionAlgoManager.Instance.CanUnloadOrReloadKeysBecauseOfRunningAlgos(keys, out string message))
                {
                    swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // false is passed for afterSleep, as this is a reload started from the menu.
                ReloadAccounts(false);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmPMAccounts.ReloadMenuItem3");
            }
        }

        /// <summary>
        /// Shows a busy overlay and reloads in the background. A second task closes the overlay
        /// after 60 seconds if the reload has not finished, so the form is not blocked forever.
        /// </summary>
        public void ReloadAccounts(bool afterSleep)
        {
            // The overlay is created and shown on the calling thread before either background task
            // starts.
            var busy = new ucBusy(this);
            // This flag is shared by both tasks: the reload sets it when done or failed, and the
            // timeout task reads it after its delay.
            bool finishedLoading = false;
            busy.Show();

            // Task.Run is not awaited, so ReloadAccounts returns right after showing the overlay.
            Task.Run(async () =>
            {
                try
                {
                    await SandwichManager.Instance.Reload(afterSleep);
                    finishedLoading = true;
                }
                catch (Exception ex)
                {
                    finishedLoading = true;
                    Loggers.Instance?.LoggerSync?.Error(ex, "frmPMAccounts.ReloadAccounts1");
                }
                finally
                {
                    finishedLoading = true;
                    // The finally block closes the overlay whether the reload succeeded or threw.
                    busy?.Close();
                }
            });

            // Safety net: release the busy overlay if reloading hangs
            Task.Run(async () =>
            {
                try
                {
                    // 60000 ms is the one-minute limit named in the warning below.
                    await Task.Delay(60000);
                    if (!finishedLoading)
                    {
                        Loggers.Instance?.LoggerSync?.Warn("Reload Accounts took longer than a minute. Re-enabling frmAccounts.");
                        busy?.Close();
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex, "frmPMAccounts.ReloadAccounts2");
                }
            });
        }

        /// <summary>
        /// Decides which context-menu items are enabled. Trade DMA needs every selected account to
        /// be Online and the user to be allowed to trade on its exchange. With no selection it
        /// stays enabled.
        /// </summary>
        private void cmsAccounts_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                bool canTrade = true;
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    // Any account that is not Online clears canTrade, but the loop goes on to
                    // check the remaining rows' exchanges.
                    if (account.Status != SandwichManager_Account_Status.Online)
                        canTrade = false;

                    // A failed exchange permission check ends the loop at once, since canTrade
                    // cannot become true again.
                    if (!CredentialsManager.Instance.UserCanTradeOnExchange(account.ExchangeName))
                    {
                        canTrade = false;
                        break;
                    }
                }

                miTradeDMA.Enabled = canTrade;
                // Edit Key needs exactly one selected row, because miEditKey_Click only reads the
                // first one.
                miEditKey.Enabled = dgvAccounts.SelectedRows.Count == 1;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "cmsAccounts_Opening");
            }
        }

        /// <summary>
        /// Opens direct trading for each selected account one after another, each awaited before
        /// the next. Each call gets an empty string, InstrumentKind.Spot and false.
        /// </summary>
        private async void miTradeDMA_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewRow row in dgvAccounts.SelectedRows)
                {
                    var account = (SandwichManager_Account)row.DataBoundItem;
                    await frmSandwich.RunningInstance.TradeDMA(account.Key, "", InstrumentKind.Spot, false);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miTradeDMA_Click");
            }
        }

        /// <summary>
        /// Opens a detail window for the first selected account, through ChildFormManager keyed by
        /// the account's ApiKeyUniqueId.
        /// </summary>
        private void miRestRequestDetails_Click(object sender, EventArgs e)
        {
            try
            {
                var account = dgvAccounts.SelectedRows[0].DataBoundItem as SandwichManager_Account;
                if (account == null)
                    return;

                ChildFormManager.Instance.ShowChildForm(account.ApiKeyUniqueId, typeof(frmAccountDetail), new object[] { account });
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "miRestRequestDetails_Click");
            }
        }

        /// <summary>
        /// Finds the first selected account's key in the loaded key file by UniqueId and opens it
        /// in the key editor. Also used by a row double-click.
        /// </summary>
        private void miEditKey_Click(object sender, EventArgs e)
        {
            try
            {
                var account = (SandwichManager_Account)dgvAccounts.SelectedRows[0].DataBoundItem;
                var key = KeyFileManager.Instance.GetKeys().Where(x => x.UniqueId == account.ApiKeyUniqueId).FirstOrDefault();
                // A missing key is thrown and caught below, so it ends up in the log rather than
                // in a message box.
                if (key == null)
                    throw new Exception("Could not find key. Do you have the correct KeyFile loaded?");

                using (var frm = new frmApiKey(key))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miEditKey_Click");
            }
        }

        #endregion

        /// <summary>
        /// Checks the entered password with KeyFileManager. A failed check marks the text box as in
        /// error. On success nothing changes here.
        /// </summary>
        private void btnPassword_Click(object sender, EventArgs e)
        {
            try
            {
                if (!KeyFileManager.Instance.ValidatePassword(txtPassword.Text))
                    txtPassword.IsError = true;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnPassword_Click");
            }
        }

        /// <summary>
        /// Handles the no-keys link. With no key file path it opens the key manager dialog with
        /// false and loads the keys chosen there. With a path it opens an empty key editor.
        /// </summary>
        private async void llblNoKeysYet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(KeyFileManager.Instance.FilePath))
                {
                    using (var frm = new frmApiKeyManager(false))
                    {
                        if (frm.ShowDialog() == DialogResult.OK)
                            await SandwichManager.Instance.LoadKeys(frm.SelectedKeys.Select(x => x.GetDTO()).ToList());
                    }
                }
                else
                {
                    using (var frm = new frmApiKey(null))
                    {
                        frm.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "llblNoKeysYet_LinkClicked");
            }
        }

        /// <summary>
        /// Enter ('\r') in the password box submits the same way the OK button does.
        /// </summary>
        private void txtPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == '\r')
                    btnPassword_Click(null, null);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "txtPassword_KeyPress");
            }
        }
    }
}
