/*
 * Lets the user view and edit per-coin balances held in the key file's custom-balance accounts,
 * and writes them back to each account's exchange on Save. Balances are read from each loaded
 * account's private exchange into one master list of display rows. The grid shows that list, or a
 * filtered copy for one account, through a binding source. Edits happen outside the read-only
 * grid, in a floating numeric control for the balance and input boxes for location and
 * description. Adds, removes and changed values mark the owning account dirty. Dirty flags decide
 * what Save writes and block any reload that would discard them.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmCustomBalance : Form
    {
        /// <summary>
        /// Master list of rows for every account. The grid binds to it directly when no account is
        /// picked, otherwise to a filtered copy built by ApplyFiltering, so changes here only show
        /// after ApplyFiltering runs.
        /// </summary>
        private List<CustomBalanceDisplay> _customBalances = new();
        /// <summary>
        /// Picker entries. The first is a placeholder with a null ApiKey, which filtering and the
        /// add logic treat as no specific account, followed by one entry per custom-balance key.
        /// The Single lookups need each key object to appear here exactly once.
        /// </summary>
        private List<CustomBalanceAccountDisplay> _customBalanceAccounts = new();
        /// <summary>
        /// Second picker, listing only real accounts, which btnAdd_Click places inside genericPopup
        /// when it cannot tell which account a new balance belongs to.
        /// </summary>
        private ucCustomBalanceAccountPicker ucCustomBalanceAccountPicker2 = new();
        /// <summary>
        /// Created once and reused for every add, so its height and child picker are set again on
        /// each use.
        /// </summary>
        private frmGenericDialog genericPopup = new() { Title = "Select account" };
        private BindingSource _customBalancesBindingSource = new();
        /// <summary>
        /// Which grid cell the floating balance editor belongs to. Row and Col of -1 mean no editor
        /// has been opened yet.
        /// </summary>
        private EditCellData _editCellData = new() { Col = -1, Row = -1, IsEditing = false };
        /// <summary>
        /// Floating editor for the Balance column, placed over the grid just below the clicked cell
        /// rather than hosted by the grid.
        /// </summary>
        private NumericValueControl.NumericValueControl _editQuantityNumericValueControl = new NumericValueControl.NumericValueControl();
        /// <summary>
        /// Guards _editCellData across the paint, click, visibility and accept handlers. It is
        /// static, so every open instance of this form shares it.
        /// </summary>
        private static readonly object _editCellDataLockObject = new object();

        /// <summary>
        /// Grid row: a CustomBalance plus the key of the account that owns it. Rows are filtered,
        /// saved and traced back to their account's dirty flag through that key.
        /// </summary>
        private class CustomBalanceDisplay : CustomBalance
        {
            /// <summary>
            /// Copies the given balance's values into the new row. A null balance leaves every
            /// inherited property at its default.
            /// </summary>
            public CustomBalanceDisplay(ApiKey apiKeyDetail, CustomBalance balance)
            {
                ApiKeyDetail = apiKeyDetail;
                if (balance != null)
                {
                    Update(balance);
                }
            }

            /// <summary>
            /// Copies every readable, writable CustomBalance property from balance onto this row,
            /// writing only where the values differ. For example, val 2.5 against prevVal 0 is
            /// written, while null against null is skipped. A property that throws is logged, and
            /// the loop moves on to the next one.
            /// </summary>
            private void Update(CustomBalance balance)
            {
                foreach (var prop in properties)
                {
                    try
                    {

                        if (!prop.CanWrite || !prop.CanRead)
                        {
                            continue;
                        }

                        var val = prop.GetValue(balance);
                        var prevVal = prop.GetValue(this);

                        // True when one side is null and the other is not, or both are set but
                        // unequal. Both operand orders are tested so Equals is never called on a
                        // null.
                        if ((val != null && !val.Equals(prevVal)) || (prevVal != null && !prevVal.Equals(val)))
                        {
                            prop.SetValue(this, val);

                        }
                    }
                    catch (Exception Ex)
                    {
                        WinFormsServiceProvider.Logger?.Error_UI(Ex, nameof(Update));
                    }
                }
            }

            public ApiKey ApiKeyDetail { get; set; }

            /// <summary>
            /// Bound to the Account column. An account with no name shows as an empty string.
            /// </summary>
            public string AccountName
            {
                get { return ApiKeyDetail.AccountName ?? ""; }
            }


            /// <summary>
            /// Built once from CustomBalance itself, so this subclass's ApiKeyDetail and
            /// AccountName are never part of the copy. Non-public instance properties are included.
            /// </summary>
            private static PropertyInfo[] properties = typeof(CustomBalance).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
        }

        public frmCustomBalance()
        {
            InitializeComponent(); //do this first to sort out inherited properties
            SetupTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;


            // The grid always binds to the binding source. ApplyFiltering swaps the list
            // underneath it, so the grid's own DataSource never changes.
            dgvBalances.DataSource = _customBalancesBindingSource;
            dgvBalances.EditingControlShowing += DgvBalances_EditingControlShowing;
            dgvBalances.CellValidating += DgvBalances_CellValidating;
            // Drives the OK button of the account-choice popup used by btnAdd_Click.
            ucCustomBalanceAccountPicker2.SelectedIndexChanged += UcCustomBalanceAccountPicker2_SelectedIndexChanged;



            _customBalancesBindingSource.DataSource = _customBalances;


            //setup the numeric value control to pretend it is a cell editor
            _editQuantityNumericValueControl.Visible = false;
            // Balances may be negative and are stepped in units of 0.00001.
            _editQuantityNumericValueControl.IncrementSize = 0.00001m;
            _editQuantityNumericValueControl.IsApproxomateValue = false;
            _editQuantityNumericValueControl.CurrencyType = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
            _editQuantityNumericValueControl.AllowNegativeValues = true;
            // Subscribed after Visible is set false above, so that first change runs no handler
            // while _editCellData still holds -1.
            _editQuantityNumericValueControl.VisibleChanged += _editQuantityNumericValueControl_VisibleChanged;
            _editQuantityNumericValueControl.NewValueAccepted += _editQuantityNumericValueControl_NewValueAccepted;
            // Added to the form, not to the grid, which is why EditBalance converts the cell
            // position from grid to form coordinates.
            Controls.Add(_editQuantityNumericValueControl);

        }



        /// <summary>
        /// Re-applies colours whenever the theme changes. Failures are logged, and a failure of the
        /// logging itself is swallowed.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetupTheme();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Called from the constructor and on each theme change, so the grid behaviour flags are
        /// reapplied each time. ReadOnly keeps the grid from opening its own editors; all editing
        /// goes through the click handlers. AutoGenerateColumns false keeps only the designer
        /// columns.
        /// </summary>
        private void SetupTheme()
        {
            BackColor = ThemeColors.FRM_BackColor;
            ThemeDGV.ApplyColorSchemeToDGV(dgvBalances, false);

            dgvBalances.AllowUserToOrderColumns = false;
            dgvBalances.ReadOnly = true;
            dgvBalances.AutoGenerateColumns = false;

            pnlFooterBorder.BackColor = ThemeColors.FTR_SeparatorLineColor;
            ucCustomBalanceAccountPicker.ApplyHeaderPanelTheme();


            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeaderBar);
        }

        private void DgvBalances_CellValidating(object? sender, DataGridViewCellValidatingEventArgs e)
        {
            var col = dgvBalances.Columns[e.ColumnIndex].HeaderText;

            // For the Balance column, text that does not parse as a decimal is replaced in the
            // editor by the cell's current value, so "1.2x" reverts to "1.2". The validation
            // itself is not cancelled.
            if (col == "Balance" && !decimal.TryParse(e.FormattedValue.ToString(), out var num))
            {
                dgvBalances.EditingControl.Text = dgvBalances.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
                return;
            }

        }

        private void DgvBalances_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The in-grid editor gets a white background and near-black text whatever the theme.
            e.CellStyle.BackColor = Color.White;
            e.CellStyle.ForeColor = Color.FromArgb(24, 24, 24);
        }

        private void UcCustomBalanceAccountPicker2_SelectedIndexChanged(object? sender, EventArgs e)
        {
            // Only acts while the picker is hosted in the popup. A null selection becomes the
            // literal "All", which keeps OK disabled; choosing an account enables it.
            if (ucCustomBalanceAccountPicker2.ParentForm is frmGenericDialog dlg)
            {
                object value = ucCustomBalanceAccountPicker2.SelectedValue ?? "All";

                if (value != (object)"All")
                {
                    dlg.EnableOkayButton();
                }
                else
                    dlg.DisableOkayButton();
            }
        }

        /// <summary>
        /// Subscribes to key file changes, which FormClosing undoes. It then fills the account list
        /// and shows either the balances or the key-file error panel.
        /// </summary>
        private async void frmCustomBalance_Load(object sender, EventArgs e)
        {
            try
            {
                WinFormsServiceProvider.KeyFileManager.SubscribeToOnKeyFileChanged(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnFileDetailsChanged);

                // Placeholder entry with a null ApiKey, kept at index 0 ahead of the sorted
                // accounts.
                _customBalanceAccounts.Add(new(null));

                var customAccounts = WinFormsServiceProvider.KeyFileManager.GetKeys().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.CustomBalance);

                // With no custom accounts the picker is not bound here. SetupFormState still
                // decides between the error panel and an empty grid.
                if (customAccounts == null || customAccounts.Count() == 0)
                {
                    await SetupFormState();
                    return;
                }

                // Accounts are added after the placeholder in DisplayName order.
                foreach (var acc in customAccounts.Select(x => new CustomBalanceAccountDisplay(x)).OrderBy(x => x.DisplayName))
                {
                    _customBalanceAccounts.Add(acc);
                }

                ucCustomBalanceAccountPicker.DataSource = _customBalanceAccounts;
                ucCustomBalanceAccountPicker.SelectedValue = "All";

                await SetupFormState();
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(frmCustomBalance_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs on key file changes. It appends custom-balance keys not already listed and rebinds
        /// both pickers. isDefault means only the placeholder was present, for instance when the
        /// form opened without a validated key file; then the rebind happens even with nothing new.
        /// Otherwise, a change with no new accounts leaves everything as it is, and new accounts
        /// become the selection in both pickers.
        /// </summary>
        private async Task Instance_OnFileDetailsChanged(EventArgs e)
        {
            bool isDefault = _customBalanceAccounts.Count == 1;

            // Keeps only keys whose UniqueId matches no existing entry, so repeated notifications
            // add no duplicates for the Single lookups to reject.
            var customAccounts = WinFormsServiceProvider.KeyFileManager.GetKeys().Where(x => x.ExchangeName == MITEVEX.WebService.Models.ExchangeName.CustomBalance).Where(x => _customBalanceAccounts.Count(y => y.ApiKey != null && y.ApiKey.UniqueId == x.UniqueId) == 0);

            if (!isDefault && ((customAccounts == null || customAccounts.Count() == 0)))
                return;

            foreach (var acc in customAccounts.Select(x => new CustomBalanceAccountDisplay(x)).OrderBy(x => x.DisplayName))
            {
                _customBalanceAccounts.Add(acc);
            }

            ucCustomBalanceAccountPicker.DataSource = _customBalanceAccounts;
            ucCustomBalanceAccountPicker.SelectedValue = "All";

            // The popup picker never offers the placeholder.
            ucCustomBalanceAccountPicker2.DataSource = _customBalanceAccounts.Where(x => x.ApiKey != null).ToList();

            if (!isDefault)
            {
                // Selects the last entry. Because new accounts are appended in DisplayName order,
                // this is the alphabetically last of them: adding "Cold" and "Ledger" selects
                // "Ledger".
                ucCustomBalanceAccountPicker.SelectedValue = _customBalanceAccounts.Last();
                ucCustomBalanceAccountPicker2.SelectedValue = _customBalanceAccounts.Where(x => x.ApiKey != null).Last();
            }
        }


        private void frmCustomBalance_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Pairs with the subscription in Load; without it, the closed form's handler would
            // stay registered.
            WinFormsServiceProvider.KeyFileManager.SubscribeToOnKeyFileChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnFileDetailsChanged);
        }


        /// <summary>
        /// Opens the key manager modally, then re-checks the key file state. SetupFormState throws
        /// if any account has unsaved edits, and that exception is logged here.
        /// </summary>
        private async void btnOpenKeyManager_Click(object sender, EventArgs e)
        {
            try
            {
                using (var frm = new frmApiKeyManager())
                {
                    frm.ShowDialog();
                    await SetupFormState();
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error("Caught an exception when loading keys: " + Ex.ToString(), nameof(btnOpenKeyManager_Click));
                }

                catch (Exception) { }
            }
        }

        private async void ucCustomBalanceAccountPicker1_SelectedIndexChanged(object? sender, EventArgs e)
        {
            try
            {
                // Each picker change rebuilds the grid's view.
                ApplyFiltering();
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(ucCustomBalanceAccountPicker1_SelectedIndexChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Binds either the master list, when no account or the placeholder is picked, or a new
        /// list of rows whose ApiKeyDetail is the same object as the picked account's key. Because
        /// the filtered list is a copy, adds and removes must call this again to show up.
        /// ResetBindings makes the grid re-read the list, since a plain List raises no change
        /// events.
        /// </summary>
        private void ApplyFiltering()
        {
            var portfolio = _customBalances;

            if (ucCustomBalanceAccountPicker.SelectedValue is CustomBalanceAccountDisplay acc && acc.ApiKey != null)
            {
                portfolio = _customBalances.Where(x => x.ApiKeyDetail == acc.ApiKey).ToList();
            }

            _customBalancesBindingSource.DataSource = portfolio;
            _customBalancesBindingSource.ResetBindings(false);
        }
        /// <summary>
        /// Sets the panels from the key file state and, when it is validated, rebuilds the master
        /// list from each account's exchange. Throws while any account is dirty, because the
        /// rebuild would drop unsaved edits.
        /// </summary>
        private async Task SetupFormState()
        {
            if (_customBalanceAccounts.Count(x => x.IsDirty) > 0)
            {
                throw new Exception("Cannot setup form state when there have been changes to custom balances as this reloads all the balaces from all custom accounts in the key file");
            }

            // Without a validated key file, the error panel with its key manager button replaces
            // the header bar, and Save is disabled.
            if (!WinFormsServiceProvider.KeyFileManager.Validated)
            {
                pnlError.Visible = true;
                pnlHeaderBar.Visible = false;
                ucFormFooter.AcceptButtonEnabled = false;
                ucCustomBalanceAccountPicker.Visible = false;
            }
            else
            {
                pnlHeaderBar.Visible = true;
                pnlError.Visible = false;
                ucFormFooter.AcceptButtonEnabled = true;
                ucCustomBalanceAccountPicker.Visible = true;

                // The master list is rebuilt from scratch, so earlier rows are replaced by new
                // display objects.
                _customBalances.Clear();

                foreach (var customBalance in _customBalanceAccounts.Where(x => x.ApiKey != null))
                {
                    // Accounts with no exchange under their UniqueId contribute no rows. The cast
                    // expects a custom-balance exchange and throws for any other kind.
                    if (WinFormsServiceProvider.SubWay.TryGetSWExchangeInternal(customBalance.ApiKey.UniqueId, out var exchange))
                    {
                        var balances = ((MITEVEX.Engine.Exchanges.CustomBalance.CustomBalancePrivateExchange)exchange.PrivateExchange).GetBalances();

                        if (balances != null && balances.Count > 0)
                        {
                            // Each row keeps its account's key object, which filtering, saving and
                            // dirty lookups compare by reference.
                            _customBalances.AddRange(balances.Select(x => new CustomBalanceDisplay(customBalance.ApiKey, x)));
                        }
                    }
                }

                ApplyFiltering();
            }
        }

        /// <summary>
        /// Adds a zero balance for a chosen coin to one account. The target is the picked account;
        /// failing that, the only real account if there is exactly one. Otherwise the user chooses
        /// in a popup whose OK stays disabled until an account is selected.
        /// </summary>
        private async void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                var acc = ucCustomBalanceAccountPicker.SelectedValue as CustomBalanceAccountDisplay;

                if (acc?.ApiKey == null)
                {
                    if (_customBalanceAccounts.Where(x => x.ApiKey != null).Count() == 1)
                    {
                        acc = _customBalanceAccounts.First(x => x.ApiKey != null);
                    }
                }

                if (acc?.ApiKey == null)
                {
                    ucCustomBalanceAccountPicker2.SelectedValue = null;
                    ucCustomBalanceAccountPicker2.DataSource = _customBalanceAccounts.Where(x => x.ApiKey != null).ToList();
                    // The popup picker is re-parented into the reused dialog on each add.
                    ucCustomBalanceAccountPicker2.Parent = genericPopup;
                    ucCustomBalanceAccountPicker2.Dock = DockStyle.Fill;
                    genericPopup.Height = 175;
                    genericPopup.DisableOkayButton();

                    // Cancelling the popup abandons the add before any coin is picked.
                    if (genericPopup.ShowDialog() == DialogResult.Cancel)
                        return;

                    acc = ucCustomBalanceAccountPicker2.SelectedValue as CustomBalanceAccountDisplay;
                }

                using var frm = new frmCustomBalanceCoinPicker();

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    var coin = frm.SelectedCoin;

                    // A new row starts at balance 0 with the coin's id, name and upper-cased
                    // symbol, so symbol "eth" is stored as "ETH".
                    var item = new CustomBalanceDisplay(acc.ApiKey,
                        new CustomBalance()
                        {
                            CoinBalance = 0,
                            CoinGeckoId = coin.Id,
                            Name = coin.Name,
                            Symbol = coin.Symbol.ToUpper()
                        });
                    _customBalances.Add(item);
                    // Marking the account dirty makes Save write it and stops SetupFormState from
                    // reloading over it.
                    acc.IsDirty = true;
                    ApplyFiltering();
                    // Leaves only the new row selected. Rows are matched to the added item by
                    // reference.
                    dgvBalances.ClearSelection();

                    foreach (DataGridViewRow row in dgvBalances.Rows)
                    {
                        if (row.DataBoundItem == item)
                        {
                            row.Selected = true;
                        }
                    }
                }



            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(Ex, nameof(btnAdd_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Removes the rows of all selected cells. With full-row selection, one row yields a cell
        /// per column, so the same balance can be listed several times. The repeated Remove finds
        /// nothing, and the account is simply marked dirty again.
        /// </summary>
        private async void btnRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvBalances.SelectedCells.Count > 0)
                {
                    List<CustomBalanceDisplay> customSelectedList = new();

                    foreach (DataGridViewCell cell in dgvBalances.SelectedCells)
                    {
                        var balanceDisplay = dgvBalances.Rows[cell.RowIndex].DataBoundItem as CustomBalanceDisplay;

                        if (balanceDisplay != null)
                        {
                            customSelectedList.Add(balanceDisplay);
                        }
                    }

                    foreach (var balance in customSelectedList)
                    {
                        _customBalances.Remove(balance);

                        // Single throws unless exactly one account entry holds this key object;
                        // the exception is caught and logged below.
                        _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                    }



                    ApplyFiltering();
                }


            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(Ex, nameof(btnRemove_Click));
                }
                catch (Exception) { }
            }
        }

        private async void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Closes the dialog without writing. Edits live only in this form's lists until
                // Save.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(Ex, nameof(btnCancel_Click));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Writes every dirty account's balances to its exchange, then closes with OK. It returns
        /// early, leaving the form open, when the user declines to load unloaded accounts or when
        /// an account does not finish loading.
        /// </summary>
        private async void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

                // Deferred query: each enumeration below re-reads IsDirty.
                var dirtyAccounts = _customBalanceAccounts.Where(x => x.IsDirty);

                if (dirtyAccounts == null || dirtyAccounts.Count() == 0)
                {
                    DialogResult = DialogResult.OK;
                    return;
                }

                // Names of dirty accounts whose UniqueId is not among the loaded exchanges. These
                // must be loaded before their balances can be written.
                var changedAccounts = dirtyAccounts.Where(x => !WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Select(m => m.SWExchangeInfo.KeyDTO.UniqueId).Contains(x.ApiKey.UniqueId)).Select(x => x.DisplayName);

                if (changedAccounts.Count() > 0)
                {
                    var result = swMessageBox.Show($"You have made changes to the following accounts:{Environment.NewLine}" +
                                $"{String.Join(Environment.NewLine, changedAccounts)}" +
                                $"{Environment.NewLine}{Environment.NewLine}" +
                                "You must load them for your changes to take effect. Would you like to load them now?", "Load Modified Accounts", MessageBoxButtons.YesNo);

                    if (result != DialogResult.Yes)
                        return;

                    // Every dirty account is passed to LoadKeys, not only the unloaded ones named
                    // in the message.
                    await WinFormsServiceProvider.SubWay.LoadKeys(dirtyAccounts.Select(x => x.ApiKey.GetApiKeyDTO()).ToList());

                }

                // Starts with every dirty account. An account leaves the list once its exchange is
                // found with loading status Done.
                var accountsWhichDidntLoad = new List<CustomBalanceAccountDisplay>(dirtyAccounts);

                // Polls at most 50 times with 100 ms pauses, so roughly five seconds in all.
                // Accounts that are already loaded pass in the first round.
                for (var i = 0; i < 50; i++)
                {
                    foreach (var acc in dirtyAccounts)
                    {
                        if (accountsWhichDidntLoad.Contains(acc) &&
                            WinFormsServiceProvider.SubWay.TryGetSWExchangeInternal(acc.ApiKey.UniqueId, out var exchange) &&
                            exchange.SWExchangeInfo.LoadingStatus == MITEVEX.Models.EngineModels.SWExchangeLoadingStatus.Done)
                        {
                            accountsWhichDidntLoad.Remove(acc);
                        }
                    }

                    if (!accountsWhichDidntLoad.Any())
                        break;

                    await Task.Delay(100);
                }

                // Nothing is written if any account is unfinished, and the form stays open with
                // its edits.
                if (accountsWhichDidntLoad.Any())
                {
                    swMessageBox.Show($"The following accounts failed to load: {Environment.NewLine}" +
                                $"{String.Join(Environment.NewLine, accountsWhichDidntLoad.Select(x => x.DisplayName))}" +
                                $"{Environment.NewLine}{Environment.NewLine}" +
                                "Please try loading them before adding new balances", "Accounts failed to load", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                foreach (var dirtyAccount in dirtyAccounts)
                {
                    var balances = _customBalances.Where(x => x.ApiKeyDetail == dirtyAccount.ApiKey).ToList<CustomBalance>();
                    // The JSON round trip turns the display rows into new plain CustomBalance
                    // objects. Subclass-only values are dropped, and the list handed to the
                    // exchange shares no objects with the grid rows.
                    balances = JsonConvert.DeserializeObject<List<CustomBalance>>(JsonConvert.SerializeObject(balances));

                    if (WinFormsServiceProvider.SubWay.TryGetSWExchangeInternal(dirtyAccount.ApiKey.UniqueId, out var exchange))
                    {
                        await ((MITEVEX.Engine.Exchanges.CustomBalance.CustomBalancePrivateExchange)exchange.PrivateExchange).SetBalances(balances);
                    }
                }

                DialogResult = DialogResult.OK;



            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(Ex, nameof(btnSave_Click));
                }
                catch (Exception) { }
            }
        }

        private async void dgvBalances_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // When exactly one cell is selected, a change to its content marks that row's
                // account dirty.
                if (dgvBalances.SelectedCells.Count != 1)
                    return;

                var balance = dgvBalances.Rows[dgvBalances.SelectedCells[0].RowIndex].DataBoundItem as CustomBalanceDisplay;

                if (balance != null)
                {
                    _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(Ex, nameof(dgvBalances_CurrentCellDirtyStateChanged));
                }
                catch (Exception) { }
            }

        }

        private async void dgvBalances_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

        }

        /// <summary>
        /// Custom-paints cells whose style has right padding, which the designer gives to Balance
        /// (55), Location (30) and Description (30). The painter draws the coin symbol into the
        /// Balance padding and a pencil into every such column. The pencil marks the 30-pixel zone
        /// from which dgvBalances_CellMouseClick opens editors. Afterwards it outlines the cell the
        /// floating editor belongs to.
        /// </summary>
        private async void dgvBalances_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                // Header cells (row -1) keep default painting.
                if (e.RowIndex == -1)
                    return;

                DataGridView dgv = (DataGridView)sender;
                var balance = (CustomBalanceDisplay)dgv.Rows[e.RowIndex].DataBoundItem;
                var col = dgv.Columns[e.ColumnIndex];
                var headerText = col.HeaderText;
                var dataProperty = col.DataPropertyName;

                // Background and content are drawn first so the extra text lands on top. Handled
                // then stops the grid from painting the cell again over it.
                if (e.CellStyle.Padding.Right > 0)
                {
                    e.PaintBackground(e.ClipBounds, true);
                    e.PaintContent(e.ClipBounds);

                    if (headerText == "Balance")
                    {
                        string message = balance.Symbol;
                        if (message != null)
                        {
                            // Measure the size of the text to center it vertically
                            using Font fontDrawer = new("Consolas", 8, FontStyle.Bold);
                            Size textSize = TextRenderer.MeasureText(e.Graphics, message, fontDrawer, e.CellBounds.Size, TextFormatFlags.NoPadding);
                            // The symbol starts 55 pixels from the right edge, inside the Balance
                            // padding. With cell height 22 and text height 13, textY is the cell's
                            // Y plus 4.
                            int textX = e.CellBounds.X + e.CellBounds.Width - 55;
                            int textY = e.CellBounds.Y + (e.CellBounds.Height - textSize.Height) / 2 - 0; // Center vertically

                            SolidBrush textBrush = new(((e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected) ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor);
                            TextRenderer.DrawText(e.Graphics, message, fontDrawer, new Point(textX, textY), ThemeColors.DGV_ForeColorCurrency);
                        }
                    }

                    string pencilEmoji = "✏️";

                    Font emojiFont = new("Segoe UI Emoji", 7);

                    SizeF emojiSize = e.Graphics.MeasureString(pencilEmoji, emojiFont);

                    Rectangle cellRect = e.CellBounds;
                    // The pencil sits 25 pixels from the right edge, vertically centred and raised
                    // by 2 pixels.
                    PointF emojiPoint = new()
                    {
                        Y = cellRect.Y + (cellRect.Height - emojiSize.Height) / 2 - 2,
                        X = cellRect.X + cellRect.Width - 25
                    };

                    SolidBrush brush = new(ThemeColors.DGV_EditValueTextIconColor);
                    e.Graphics.DrawString(pencilEmoji, emojiFont, brush, emojiPoint);

                    e.Handled = true;
                }

                // Outlines the cell whose balance is being edited.
                lock (_editCellDataLockObject)
                {
                    if (_editCellData.IsEditing && e.RowIndex == _editCellData.Row && e.ColumnIndex == _editCellData.Col)
                    {
                        Rectangle rect = e.CellBounds;
                        // Shrinks by one pixel because DrawRectangle covers one pixel beyond the
                        // given width and height, which would put the right and bottom edges
                        // outside the cell.
                        rect.Width -= 1;
                        rect.Height -= 1;

                        e.Graphics.DrawRectangle(new Pen(ThemeColors.NVC_PaddingFillColor), rect);
                    }
                }
            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(dgvBalances_CellPainting));
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Opens an editor when a click lands in the last 30 pixels of a Balance, Location or
        /// Description cell, where the pencil is painted. e.X is relative to the cell, so in a
        /// 125-pixel Balance cell a click at X 100 opens the editor (100 &gt; 95) and a click at X
        /// 90 does not.
        /// </summary>
        private async void dgvBalances_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Clicks on the header row are ignored.
                if (e.RowIndex < 0)
                    return;

                DataGridView dgv = (DataGridView)sender;
                var col = dgv.Columns[e.ColumnIndex];
                var headerText = col.HeaderText;
                var dataProperty = col.DataPropertyName;

                var balance = (CustomBalanceDisplay)dgv.Rows[e.RowIndex].DataBoundItem;
                Rectangle dgvCellRectangle = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);


                if (headerText == "Balance" && (e.X > dgvCellRectangle.Width - 30))
                {
                    lock (_editCellDataLockObject)
                    {
                        // Recorded before EditBalance shows the control, because showing it raises
                        // VisibleChanged, which tints the cell at these coordinates. The lock is
                        // re-entrant, so that handler can take it again on this thread.
                        _editCellData = new()
                        {
                            Col = e.ColumnIndex,
                            Row = e.RowIndex,
                            OriginalBackColour = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.SelectionBackColor,
                            IsEditing = true
                        };

                        // The editor goes just below the cell at its left edge and takes the
                        // cell's width.
                        EditBalance(balance, new Point(dgvCellRectangle.X, dgvCellRectangle.Y + dgvCellRectangle.Height), dgvCellRectangle.Size);
                    }

                }

                // Location and Description are edited in a modal input box. Cancel keeps the old
                // value, and the account is marked dirty only when the text actually changed.
                if (headerText == "Location" && (e.X > dgvCellRectangle.Width - 30))
                {
                    string loc = balance.Location;
                    using (frmInputBox ib = new())
                    {
                        ib.TextBoxIcon = "📍";
                        ib.Title = "Edit Custom Balance";
                        ib.PlaceHolderText = "Location";
                        ib.Value = balance.Location; ;
                        var result = ib.ShowDialog();

                        if (result == DialogResult.OK)
                            loc = ib.Value;
                    }

                    if (balance.Location != loc)
                    {
                        balance.Location = loc;
                        _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                    }
                }

                if (headerText == "Description" && (e.X > dgvCellRectangle.Width - 30))
                {
                    string desc = balance.Description;
                    using (frmInputBox ib = new())
                    {
                        ib.TextBoxIcon = "📝";
                        ib.Title = "Edit Custom Balance";
                        ib.PlaceHolderText = "Description";
                        ib.Value = balance.Description; ;
                        var result = ib.ShowDialog();

                        if (result == DialogResult.OK)
                            desc = ib.Value;
                    }

                    if (balance.Description != desc)
                    {
                        balance.Description = desc;
                        _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                    }
                }

            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(dgvBalances_CellMouseClick));
                }
                catch (Exception) { }
            }
        }

        private void dgvBalances_SelectionChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Places the shared numeric control at the given grid position and shows it with the
        /// current balance. The location goes through screen coordinates into form coordinates,
        /// because the control belongs to the form. MinimumValue int.MinValue lets negative
        /// balances through.
        /// </summary>
        void EditBalance(CustomBalanceDisplay balance, Point location, Size size)
        {
            _editQuantityNumericValueControl.Padding = new Padding(1);
            _editQuantityNumericValueControl.Location = PointToClient(dgvBalances.PointToScreen(location));
            _editQuantityNumericValueControl.Width = size.Width;

            _editQuantityNumericValueControl.ClearCurrenyList();
            _editQuantityNumericValueControl.Value = balance.CoinBalance;
            _editQuantityNumericValueControl.MinimumValue = int.MinValue;
            _editQuantityNumericValueControl.BringToFront();
            // Becoming visible fires VisibleChanged, which gives the cell the edit background
            // colour.
            _editQuantityNumericValueControl.Visible = true;
            _editQuantityNumericValueControl.Focus();

        }

        /// <summary>
        /// Keeps the edited cell's look in step with the editor. Hiding the editor restores the
        /// cell's original selection colour and ends editing; showing it applies the edit colour.
        /// </summary>
        private async void _editQuantityNumericValueControl_VisibleChanged(object? sender, EventArgs e)
        {
            try
            {

                lock (_editCellDataLockObject)
                {
                    if (!_editQuantityNumericValueControl.Visible)
                    {
                        dgvBalances.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = _editCellData.OriginalBackColour;
                        _editCellData.IsEditing = false;
                    }
                    else
                    {
                        dgvBalances.Rows[_editCellData.Row].Cells[_editCellData.Col].Style.SelectionBackColor = ThemeColors.DGV_CellEditBackColor;
                    }
                }

            }
            catch (Exception Ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(_editQuantityNumericValueControl_VisibleChanged));
                }
                catch (Exception) { }
            }
        }


        /// <summary>
        /// Writes the accepted value into the edited row and marks the account dirty if the value
        /// changed. The row index is copied under the lock and used after it. The finally block
        /// always hides the editor, even after a failure, and VisibleChanged then restores the cell
        /// and ends the edit.
        /// </summary>
        private async Task _editQuantityNumericValueControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                var row = -1;
                lock (_editCellDataLockObject)
                {
                    row = _editCellData.Row;
                }


                var bal = e.GetValue();
                var balance = (CustomBalanceDisplay)dgvBalances.Rows[row].DataBoundItem;

                // An equal value leaves the dirty flag untouched, so reopening the editor and
                // accepting the same number changes nothing.
                if (balance.CoinBalance != bal)
                {
                    balance.CoinBalance = bal;
                    _customBalanceAccounts.Single(x => x.ApiKey == balance.ApiKeyDetail).IsDirty = true;
                }



            }
            catch (Exception Ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(Ex, nameof(_editQuantityNumericValueControl_NewValueAccepted));
            }
            finally
            {
                _editQuantityNumericValueControl.Visible = false;
            }
        }
    }
}
