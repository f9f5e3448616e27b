/*
 * Runs a dialog that moves a coin balance inside one exchange account, either between instrument
 * kinds (internal transfer) or between the main account and its sub-accounts, a mode fixed at
 * construction. Load and account changes rebuild the account list, then load the exchange's
 * supported transfers, fill the From and To menus, show permission or warning text, list the coins
 * and compute the transferable maximum, in that order, since each step reads the selections the
 * previous one made. Balance updates arrive through a buffer and only recompute the maximum, while
 * selection changes also reset the entered amount. Accept validates the inputs, calls the
 * exchange's transfer method, reports the result in a toast and refreshes on success; closing
 * detaches from the shared managers.
 */
using ConcurrentCollections;
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Extensions;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Network;
using MITEVEX.Engine.UserInterface;
using SW.ExchangeModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.CustomControls.Controls.TelegramMessagingReceiver;
using Sandwich.Forms.ToastNotifications;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Properties;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmWalletTransfer : Form
    {
        #region Variables

        /// <summary>
        /// Receives balance-update events so the display handler can hand them off quickly; the
        /// buffer later calls OnBalancesBufferAction on its own schedule.
        /// </summary>
        private SWBuffer<EmptyBufferType> _onBalancedBuffer;
        /// <summary>
        /// Chooses sub-account mode or internal mode for the whole life of the form; nearly every
        /// method branches on it.
        /// </summary>
        private bool _isSubaccountTransfer = false;
        /// <summary>
        /// Unrounded available balance for the current From side and coin. It is reset to 0 before
        /// each recompute, set by SetInternalTransferAmount or SetSubAccountTransferAmount, and
        /// read by DisplayTransferableAmount and the Max link.
        /// </summary>
        private decimal _maxAmount = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Null when nothing is selected in the account menu; the transfer-set properties below
        /// dereference it, so they need an account to be selected.
        /// </summary>
        private SandwichManager_Account _selectedAccount => (SandwichManager_Account)ucAccount.SelectedItem;

        /// <summary>
        /// Internal transfer routes the selected account's exchange reports, each a From kind and
        /// To kind pair with its coins and permission state.
        /// </summary>
        private ConcurrentHashSet<SupportedInternalTransfer> _selectedInternalTransfers => _selectedAccount.SWExchange.SupportedInternalTransfers;

        /// <summary>
        /// Finds the route whose From and To kinds match the two menus exactly.
        /// </summary>
        private SupportedInternalTransfer _selectedInternalTransfer
        {
            get
            {
                // Returns null when either menu holds no instrument kind, for example while the
                // menus are empty during a rebuild.
                if (!(ucFrom.SelectedItem is ExchangeInstrumentKind fromKind) || !(ucTo.SelectedItem is ExchangeInstrumentKind toKind))
                    return null;

                // Null as well when the pair exists in the menus but no route joins them.
                return _selectedInternalTransfers.Where(t => t.FromExchangeInstrumentKind == fromKind && t.ToExchangeInstrumentKind == toKind).FirstOrDefault();
            }
        }

        /// <summary>
        /// Account transfer routes (main account and sub-accounts) of the selected account's
        /// exchange.
        /// </summary>
        private ConcurrentHashSet<SupportedAccountTransfer> _selectedAccountTransfers => _selectedAccount.SWExchange.SupportedAccountTransfers;

        /// <summary>
        /// Works in two shapes, depending on whether the menus show account names alone or account
        /// names with instrument kinds beneath them.
        /// </summary>
        private SupportedAccountTransfer _selectedAccountTransfer
        {
            get
            {
                if (ucFrom.HasSubItems || ucTo.HasSubItems)
                {
                    // When either side lacks a selection of the expected shape, a fresh empty
                    // instance comes back rather than null, so its account names are null;
                    // CheckForWarningAndPermissions tests those names for this reason.
                    if (!(ucFrom.SelectedItem is SubItemObject fromObj) || !(ucTo.SelectedItem is SubItemObject toObj))
                        return new SupportedAccountTransfer();

                    // In sub-item mode each selection carries the account name as its main item
                    // and the instrument kind as its sub item, and all four must match a route.
                    var fromExchangeInstrumentKind = (ExchangeInstrumentKind)fromObj.SubItem;
                    var toExchangeInstrumentKind = (ExchangeInstrumentKind)toObj.SubItem;
                    var fromAccount = (string)fromObj.MainItem;
                    var toAccount = (string)toObj.MainItem;

                    return _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount && a.ToAccountName == toAccount && a.FromExchangeInstrumentKind == fromExchangeInstrumentKind && a.ToExchangeInstrumentKind == toExchangeInstrumentKind).FirstOrDefault();
                }
                else
                {
                    // In plain mode only the account names are compared, and the first route
                    // between the two names wins.
                    if (!(ucFrom.SelectedItem is string fromAccount) || !(ucTo.SelectedItem is string toAccount))
                        return new SupportedAccountTransfer();

                    return _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount && a.ToAccountName == toAccount).FirstOrDefault();
                }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The optional flag picks sub-account mode; without it the form runs internal transfers.
        /// </summary>
        public frmWalletTransfer(bool isSubaccountTranfer = false)
        {
            InitializeComponent();

            _isSubaccountTransfer = isSubaccountTranfer;

            // Balance events are queued here instead of being handled directly; the buffer is
            // disposed in frmWalletTransfer_FormClosing.
            _onBalancedBuffer = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(OnBalancesBufferAction, 1000, "walletTransfer|OnBalances");

            lblUserWarning.Visible = false;

            // The same name feeds the title and the account tooltip, so the two stay consistent
            // between modes.
            var name = _isSubaccountTransfer ? "Sub-Account Transfer" : "Internal Transfer";
            lblTitle.Text = name;
            var toolTip = @$"Only loaded accounts that permit {name.ToLower()}s are displayed.";
            toolTip1.SetToolTip(lblInfoAccount, toolTip);
            // These subscriptions on shared singletons are removed in
            // frmWalletTransfer_FormClosing; the handlers reload the account list or refresh the
            // balance.
            SandwichManager.Instance.OnAccountsChanged += Instance_OnAccountsChanged;
            DOM_Balances.Instance.DisplayListUpdated += Instance_OnBalances;

            swSearchableDropDown1.Font = new Font("Segoe UI Semibold", 9);

            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Opens the dialog for one given account and disables the account menu so the user cannot
        /// switch away from it.
        /// </summary>
        public frmWalletTransfer(SandwichManager_Account account, bool isSubaccountTranfer = false) : this(isSubaccountTranfer)
        {
            ucAccount.SelectedItem = account;
            ucAccount.Enabled = false;
        }

        #endregion

        #region Theme Colours

        private void ThemeColors_ThemeChanged(object sender, EventArgs e) => SetColours();

        /// <summary>
        /// Applies the current theme colours and is called again on each ThemeChanged event.
        /// </summary>
        private void SetColours()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;

            ucAmount.BackColor = ThemeColors.NVC_BackColor;
            ucAmount.ForeColor = ThemeColors.NVC_NumbrColor;
            ucAmount.PaddingFillColour = ThemeColors.CMB_ButtonBorderColor1;

            // Hands the whole control tree to ThemeIcons so icon images follow the theme too.
            ThemeIcons.SetColours(Controls, false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Async void event handler, so failures are caught and logged here instead of escaping.
        /// </summary>
        private async void frmWalletTransfer_Load(object sender, EventArgs e)
        {
            try
            {
                await SetAvailableAccounts();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmWalletTransfer_Load");
            }
        }

        /// <summary>
        /// Accounts can start or stop while the dialog is open, so the whole account list and
        /// everything derived from it is rebuilt.
        /// </summary>
        private async void Instance_OnAccountsChanged(object sender, AccountEventArgs e)
        {
            try
            {
                await SetAvailableAccounts();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnAccountsChanged");
            }
        }

        /// <summary>
        /// Handles balance display updates from DOM_Balances; only an empty token is queued,
        /// because the handler needs no data beyond the signal.
        /// </summary>
        private async void Instance_OnBalances(object sender, EventArgs a)
        {
            try
            {
                //Dont want to slow down display update
                await _onBalancedBuffer.Enqueue(EmptyBufferType.Empty);
            }
            catch (Exception ex)
            {
                // Queueing failures are logged once as a debug message rather than as UI errors.
                Loggers.Instance?.LoggerAsync?.LogDebugMessageOnce(@$"Error enquing on balance in frmWalletTransfer. Error: {ex.Message}. Stack: { ex.StackTrace }", null);
            }
        }

        /// <summary>
        /// Buffer callback: skips work when no account or exchange is available, otherwise
        /// refreshes the transferable amount without touching what the user typed.
        /// </summary>
        private Task OnBalancesBufferAction(EmptyBufferType empty)
        {
            try
            {
                if (_selectedAccount == null)
                    return Task.CompletedTask;

                if (_selectedAccount.SWExchange == null)
                    return Task.CompletedTask;

                SetTransferableAmountOnUpdate();
            }
            catch (Exception e)
            {
                Loggers.Instance?.LoggerSync?.Error(e, "OnBalancesBufferAction");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives Invoke a Func&lt;Task&gt; delegate so the awaited task of SetAvailableAccounts can
        /// be returned to the off-thread caller.
        /// </summary>
        private async Task InvokeSetAvailableAccounts()
        {
            await SetAvailableAccounts();
        }

        /// <summary>
        /// Rebuilds the account list and everything that depends on it; it can be reached from
        /// background event threads, hence the marshalling check.
        /// </summary>
        private async Task SetAvailableAccounts()
        {
            try
            {
                if (InvokeRequired)
                {
                    // Re-enters this method on the UI thread and awaits that run, so the body
                    // below only runs on the UI thread.
                    await Invoke(InvokeSetAvailableAccounts);
                }
                else
                {

                    // Only running accounts whose exchange supports the current mode's transfer
                    // type are listed.
                    var accounts = SandwichManager.Instance.GetAccounts();
                    ucAccount.Clear();

                    foreach (var acc in accounts)
                    {
                        if (acc.Status != SandwichManager_Account_Status.Running)
                            continue;

                        if (_isSubaccountTransfer && acc.SWExchange.SupportsAccountTransfers())
                            ucAccount.Add(acc);
                        else if (!_isSubaccountTransfer && acc.SWExchange.SupportsInternalTransfers())
                            ucAccount.Add(acc);
                    }

                    // Keeps an existing selection, such as the account given to the second
                    // constructor, and otherwise falls back to the first listed account.
                    if (ucAccount.SelectedItem == null)
                        ucAccount.SelectedItem = ucAccount.FirstOrDefault();

                    // Supported transfers must be loaded before the From and To menus are filled,
                    // because those menus are built from the loaded routes.
                    await LoadSupportedTransfers();

                    if (_isSubaccountTransfer)
                        SetAvailableSubAccounts();
                    else
                        SetAvailableInternalAccounts();

                    // Runs after the menus are filled so the warning reflects the route just
                    // selected.
                    CheckForWarningAndPermissions();
                
                    // Coins come before the amount because the amount calculation reads the
                    // selected coin.
                    SetAvailableTransferCoins();
                    SetTransferableAmountOnLoad();
                }
            }
            catch (ObjectDisposedException)
            {
                /*Ignore*/
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetAvailableAccounts");
            }
        }

        /// <summary>
        /// Fills From with each distinct source kind and To with each distinct target kind of the
        /// internal routes.
        /// </summary>
        private void SetAvailableInternalAccounts()
        {
            try
            {
                ucFrom.Clear();
                ucTo.Clear();

                // Both menus stay empty when no account is selected.
                if (_selectedAccount == null)
                    return;

                _selectedInternalTransfers.Select(t => t.FromExchangeInstrumentKind).Distinct().ToList().ForEach(a => ucFrom.Add(a));
                ucFrom.SelectedItem = ucFrom.FirstOrDefault();

                _selectedInternalTransfers.Select(t => t.ToExchangeInstrumentKind).Distinct().ToList().ForEach(a => ucTo.Add(a));
                // To starts on a target that the selected From kind can transfer to.
                ucTo.SelectedItem = _selectedInternalTransfers.Where(t => Equals(t.FromExchangeInstrumentKind, ucFrom.SelectedItem)).Select(t => (object)t.ToExchangeInstrumentKind).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetAvailableInternalAccounts");
            }
        }

        /// <summary>
        /// Lists the main account as the only source and every account it can send to as targets,
        /// then adds instrument kinds under each account.
        /// </summary>
        private void SetAvailableSubAccounts()
        {
            try
            {
                // Switches both menus back to plain mode before clearing, so the names are added
                // as ordinary items.
                ucFrom.HasSubItems = false;
                ucTo.HasSubItems = false;

                ucFrom.Clear();
                ucTo.Clear();

                if (_selectedAccount == null)
                    return;

                // This literal is both the displayed item and the value matched against
                // FromAccountName in the routes, so the two must stay identical.
                ucFrom.Add(@"Main Account");
                ucFrom.SelectedItem = ucFrom.FirstOrDefault();
                
                var toAccts = _selectedAccountTransfers.Where(t => t.FromAccountName == "Main Account").Select(t => t.ToAccountName).Distinct().ToList();

                toAccts.ForEach(t => ucTo.Add(t));
                ucTo.SelectedItem = ucTo.FirstOrDefault();

                if (toAccts.Count == 0 && _selectedAccountTransfer != null)
                    _selectedAccountTransfer.UserWarningMessage = "No sub accounts could be found for this account";

                // Turns the plain account lists into account/kind pairs.
                SetDropdownItemsIfRequired();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetAvailableSubAccounts");
            }
        }

        /// <summary>
        /// Puts both menus into sub-item mode and, under each listed account, adds the instrument
        /// kinds the routes allow on that side.
        /// </summary>
        private void SetDropdownItemsIfRequired()
        {
            try
            {
                var fromKinds = new List<object>();

                ucFrom.HasSubItems = true;

                foreach (var parent in ucFrom.ParentItems())
                {
                    // Only the last parent's list survives the loop; with Main Account as the
                    // single From parent, those are its kinds.
                    fromKinds = _selectedAccountTransfers.Where(a => a.FromAccountName == parent as string).Select(a => a.FromExchangeInstrumentKind as object).Distinct().ToList();
                    ucFrom.AddSubItemRangeToParent(parent, fromKinds);
                }

                // Selects Main Account with its first kind, or a null kind when none were found.
                ucFrom.SelectedItem = new SubItemObject("Main Account", fromKinds.FirstOrDefault());


                var toKinds = new List<object>();

                ucTo.HasSubItems = true;

                foreach (var parent in ucTo.ParentItems())
                {
                    toKinds = _selectedAccountTransfers.Where(a => a.ToAccountName == parent as string).Select(a => a.ToExchangeInstrumentKind as object).Distinct().ToList();
                    ucTo.AddSubItemRangeToParent(parent, toKinds);
                }

                // Selects the first To account other than the main account, paired with the first
                // kind collected for the last To parent visited.
                ucTo.SelectedItem = new SubItemObject(ucTo.ParentItems().Where(a => a != "Main Account").ToList().FirstOrDefault(), toKinds.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetDropdownItemsIfRequired");
            }
        }

        /// <summary>
        /// Rebuilds the coin list for the selected route and keeps the previous coin when the new
        /// route still offers it.
        /// </summary>
        private void SetAvailableTransferCoins()
        {
            try
            {
                // Captured before Clear so the choice can be restored afterwards.
                var selCoin = swSearchableDropDown1.SelectedItem as string;

                swSearchableDropDown1.Clear();

                // Without both sides selected, the coin list stays empty.
                if (ucFrom.SelectedItem == null || ucTo.SelectedItem == null)
                    return;

                var transferableCoins = new List<string>();

                if (_isSubaccountTransfer)
                {
                    if (_selectedAccountTransfer != null)
                        transferableCoins = _selectedAccountTransfer.TransferableCoins;
                }
                else
                {
                    if (_selectedInternalTransfer != null)
                        transferableCoins = _selectedInternalTransfer.TransferableCoins;
                }

                // Coins are sorted alphabetically; an empty or null list leaves the dropdown
                // empty.
                if (transferableCoins != null && transferableCoins.Count > 0)
                    swSearchableDropDown1.Items = transferableCoins.ConvertAll(x => (object)x).OrderBy(c => c).ToList();

                // Example: with ETH selected and a new list of BTC and USDT, ETH is missing, so
                // BTC, the first item, is selected.
                if (selCoin != null && swSearchableDropDown1.Items.Contains(selCoin))
                    swSearchableDropDown1.SelectedItem = selCoin;
                else
                    swSearchableDropDown1.SelectedItem = swSearchableDropDown1.Items.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetAvailableTransferCoins");
            }
        }

        /// <summary>
        /// Recomputes the maximum when balances change; unlike SetTransferableAmountOnLoad it
        /// leaves the entered amount as it is.
        /// </summary>
        private void SetTransferableAmountOnUpdate()
        {
            try
            {
                if (InvokeRequired)
                {
                    // Runs the method again synchronously on the UI thread, then returns so the
                    // body does not also run on the calling thread.
                    Invoke(new Action(() => SetTransferableAmountOnUpdate()));
                    return;
                }

                // With no account or source, the maximum cannot be computed, so its labels are
                // hidden instead of showing a stale figure.
                if (_selectedAccount == null || ucFrom.SelectedItem == null)
                {
                    lblTransferableAmount.Visible = false;
                    lblMaxTransfer.Visible = false;
                    return;
                }

                _maxAmount = 0;

                // May be null when the route offers no coins; the balance calls below receive it
                // as it is.
                var selectedCoin = (string)swSearchableDropDown1.SelectedItem;

                if (_isSubaccountTransfer)
                    SetSubAccountTransferAmount(selectedCoin);
                else
                    SetInternalTransferAmount(selectedCoin);

                DisplayTransferableAmount(selectedCoin);
            }
            catch (ObjectDisposedException)
            {
                /*Ignore*/
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetTransferableAmountOnUpdate");
            }
        }

        /// <summary>
        /// Same calculation as SetTransferableAmountOnUpdate, called on the UI thread after a
        /// selection change, and it also clears the amount the user entered.
        /// </summary>
        private void SetTransferableAmountOnLoad()
        {
            try
            {
                if (_selectedAccount == null || ucFrom.SelectedItem == null)
                {
                    lblTransferableAmount.Visible = false;
                    lblMaxTransfer.Visible = false;
                    return;
                }

                _maxAmount = 0;

                var selectedCoin = (string)swSearchableDropDown1.SelectedItem;

                if (_isSubaccountTransfer)
                    SetSubAccountTransferAmount(selectedCoin);
                else
                    SetInternalTransferAmount(selectedCoin);

                DisplayTransferableAmount(selectedCoin);

                ucAmount.Value = 0; //Set to zero on select to avoid infinite reset loop
                ucAmount.ClearTextBox();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetTransferableAmountOnLoad");
            }
        }

        /// <summary>
        /// Turns _maxAmount into the amount control's upper bound, its step size and the Max link
        /// text.
        /// </summary>
        private void DisplayTransferableAmount(string selectedCoin)
        {
            try
            {
                // Sub-account transfers always truncate to 8 places, while internal transfers use
                // the coin's scale from GetScale; for example, XRP on Binance truncates 12.3456 to
                // 12.34.
                var amount = _isSubaccountTransfer ? Math.Round(_maxAmount, 8, MidpointRounding.ToZero) : RoundInternalTransferAmounts(_maxAmount, selectedCoin);

                // Caps what can be entered at the rounded maximum, so an amount above the
                // available balance cannot be entered.
                ucAmount.MaximumValue = amount;
                // The step is ten to the power of minus the scale: USDT on Binance with scale 4
                // steps by 0.0001, and other coins step by 0.00000001.
                ucAmount.IncrementSize = (decimal)Math.Pow(10, (double)-1 * GetScale(selectedCoin));
                lblMaxTransfer.Text = $@"{amount} {swSearchableDropDown1.SelectedItem}";
                lblTransferableAmount.Visible = true;
                lblMaxTransfer.Visible = true;

                // Resizes the link to fit its new text, because the text length changes with the
                // amount.
                SetLabelSize(lblMaxTransfer);

                if (swSearchableDropDown1.SelectedItem != null)
                    ucAmount.SelectedCurrency = swSearchableDropDown1.SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "DisplayTransferableAmount");
            }
        }

        /// <summary>
        /// Reads the available balance of the selected source kind for the coin; a null balance
        /// counts as 0.
        /// </summary>
        private void SetInternalTransferAmount(string selectedCoin)
        {
            try
            {
                _maxAmount = _selectedAccount.SWExchange.GetAvailableBalanceForTransfers((ExchangeInstrumentKind)ucFrom.SelectedItem, selectedCoin) ?? 0;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetInternalTransferAmount");
            }
        }

        /// <summary>
        /// Works out the source account and instrument kind from either menu shape, then asks the
        /// exchange for the matching balance.
        /// </summary>
        private void SetSubAccountTransferAmount(string selectedCoin)
        {
            try
            {
                string fromAccount;
                ExchangeInstrumentKind? exchangeInstrumentKind;

                if (ucFrom.SelectedItem is SubItemObject obj)
                {
                    fromAccount = (string)obj.MainItem;
                    exchangeInstrumentKind = (ExchangeInstrumentKind)obj.SubItem;
                }
                else
                {
                    fromAccount = (string)ucFrom.SelectedItem;
                    // In plain mode the kind comes from the first route leaving that account.
                    exchangeInstrumentKind = _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount).Select(a => a.FromExchangeInstrumentKind).FirstOrDefault();

                    // When no kind is found, the maximum stays 0 rather than querying the
                    // exchange.
                    if (!exchangeInstrumentKind.HasValue)
                    {
                        _maxAmount = 0;
                        return;
                    }
                }


                // The main account and sub-accounts are queried through different exchange calls;
                // a null result counts as 0 in both.
                if (fromAccount == "Main Account")
                    _maxAmount = _selectedAccount.SWExchange.GetAvailableBalanceForTransfers(exchangeInstrumentKind, selectedCoin) ?? 0;
                else
                    _maxAmount = _selectedAccount.SWExchange.GetAvailableSubAccountBalanceForTransfer(fromAccount, exchangeInstrumentKind, selectedCoin) ?? 0;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetSubAccountTransferAmount");
            }
        }

        /// <summary>
        /// Sizes the label to its measured text width plus 10 pixels of slack.
        /// </summary>
        private void SetLabelSize(swLinkLabel lbl)
        {
            var messageSize = TextRenderer.MeasureText(lbl.Text, lbl.Font);
            lbl.Width = messageSize.Width + 10;
        }

        /// <summary>
        /// Changing account reloads its routes and repopulates every dependent control in the same
        /// order as SetAvailableAccounts.
        /// </summary>
        private async void ucAccount_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // The busy overlay covers the reload and is closed in finally even when a step
                // throws.
                var busy = new ucBusy(this);

                try
                {
                    busy.Show();

                    await LoadSupportedTransfers();

                    if (_isSubaccountTransfer)
                        SetAvailableSubAccounts();
                    else
                        SetAvailableInternalAccounts();

                    CheckForWarningAndPermissions();

                    SetAvailableTransferCoins();
                    SetTransferableAmountOnLoad();
                }
                finally
                {
                    busy.Close();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucAccount_SelectedItemChanged");
            }
        }

        /// <summary>
        /// A new source can change the allowed coins, the balance and the permission state, so all
        /// three are refreshed.
        /// </summary>
        private void ucFrom_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                SetAvailableTransferCoins();
                SetTransferableAmountOnLoad();
                CheckForWarningAndPermissions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucFrom_SelectedItemChanged");
            }
        }

        /// <summary>
        /// Refreshes the same three things as a source change, since the route depends on both
        /// sides.
        /// </summary>
        private void ucTo_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                SetAvailableTransferCoins();
                SetTransferableAmountOnLoad();
                CheckForWarningAndPermissions();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucTo_SelectedItemChanged");
            }
        }

        /// <summary>
        /// Exchanges the contents and selections of From and To, keeping sub-item pairs when the
        /// menus use them.
        /// </summary>
        private async void btnSwap_Click(object sender, EventArgs e)
        {
            try
            {
                // Selections and items are captured first, because clearing the menus discards
                // them.
                var from = ucFrom.SelectedItem;
                var to = ucTo.SelectedItem;

                var fromItems = ucFrom.GetAllMenuItems();
                var toItems = ucTo.GetAllMenuItems();

                // Returns before anything is cleared, so an empty pair of menus is left as it was.
                if (from == null && to == null)
                    return;

                ucFrom.Clear();
                ucTo.Clear();

                foreach (var it in fromItems)
                    if (ucTo.HasSubItems)
                        ucTo.AddItemSubItemPair(it.Key, it.Value);
                    else
                        ucTo.Add(it.Key);

                foreach (var it in toItems)
                    if (ucTo.HasSubItems)
                        ucFrom.AddItemSubItemPair(it.Key, it.Value);
                    else
                        ucFrom.Add(it.Key);

                // Selections are assigned only after both menus hold the swapped items, so each
                // selected value is present in its menu.
                ucFrom.SelectedItem = to;
                ucTo.SelectedItem = from;

                // The route direction has changed, so routes are reloaded and coins, warnings and
                // the maximum are recomputed.
                await SetTransferCoinsAndAmounts();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnSwap_Click");
            }
        }

        /// <summary>
        /// Reloads routes, then refreshes warnings, coins and the amount, in that order.
        /// </summary>
        private async Task SetTransferCoinsAndAmounts()
        {
            try
            {
                await LoadSupportedTransfers();
                CheckForWarningAndPermissions();
                SetAvailableTransferCoins();
                SetTransferableAmountOnLoad();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetTransferCoinsAndAmounts");
            }
        }

        private void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucFooter_Cancel");
            }
        }

        /// <summary>
        /// Validates the inputs in order (account, coin, amount) and stops at the first one
        /// missing, producing a feedback object with an error message instead of calling the
        /// exchange.
        /// </summary>
        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                var d = new ucBusy(this);

                try
                {
                    SWTransferFeedback feedback;

                    if (_selectedAccount == null)
                        feedback = new SWTransferFeedback() { ErrorMessage = @"Please select an account and try again. Accounts are only shown if they allow internal / subaccount transfers." };

                    else if (swSearchableDropDown1.SelectedItem == null)
                        feedback = new SWTransferFeedback() { ErrorMessage = @"Please specify a coin and try again." };

                    else if (ucAmount.CurrentTextBoxValue == null)
                        feedback = new SWTransferFeedback() { ErrorMessage = @"Please specify an amount and try again." };

                    else
                    {
                        // The overlay is shown only once validation has passed.
                        d.Show();

                        if (_isSubaccountTransfer)
                        {
                            var transfer = new SWAccountTransfer
                            {
                                Amount = ucAmount.CurrentTextBoxValue.Value,
                                CurrencySW = (string)swSearchableDropDown1.SelectedItem
                            };

                            // When both menus are in sub-item mode, each selection is split into
                            // its account name and instrument kind; otherwise only the names are
                            // sent.
                            if (ucFrom.HasSubItems && ucTo.HasSubItems)
                            {
                                transfer.FromAccountName = (string)((SubItemObject)ucFrom.SelectedItem).MainItem;
                                transfer.ToAccountName = (string)((SubItemObject)ucTo.SelectedItem).MainItem;
                                transfer.FromExchangeInstrumentKind = (ExchangeInstrumentKind)((SubItemObject)ucFrom.SelectedItem).SubItem;
                                transfer.ToExchangeInstrumentKind = (ExchangeInstrumentKind)((SubItemObject)ucTo.SelectedItem).SubItem;
                            }
                            else
                            {
                                transfer.FromAccountName = (string)ucFrom.SelectedItem;
                                transfer.ToAccountName = (string)ucTo.SelectedItem;
                            }

                            feedback = await _selectedAccount.SWExchange.AccountTransfer(transfer);
                        }
                        else
                        {
                            // The internal path checks every input again before the casts below,
                            // which need non-null selections.
                            if (ucFrom?.SelectedItem != null && ucTo?.SelectedItem != null && ucAmount?.CurrentTextBoxValue != null && swSearchableDropDown1?.SelectedItem != null)
                            {
                                var transfer = new SWInternalTransfer
                                {
                                    FromExchangeInstrumentKind = (ExchangeInstrumentKind)ucFrom.SelectedItem,
                                    ToExchangeInstrumentKind = (ExchangeInstrumentKind)ucTo.SelectedItem,
                                    Amount = ucAmount.CurrentTextBoxValue.Value,
                                    CurrencySW = (string)swSearchableDropDown1.SelectedItem
                                };

                                feedback = await _selectedAccount.SWExchange.InternalTransfer(transfer);
                            }
                            else
                                feedback = new SWTransferFeedback() { ErrorMessage = @"Please make valid selections and try again." };


                        }

                        d.Close();
                    }

                    // A failure shows the exchange's error message as a warning toast; a success
                    // shows its display string.
                    var type = feedback.Success ? ToastType.Success : ToastType.Warning;
                    var displayString = feedback.Success ? feedback.DisplayString : feedback.ErrorMessage;

                    ToastManager.Instance.ShowToast(displayString, type);

                    if (feedback.Success)
                    {
                        // After a successful transfer the routes are reloaded without an overlay,
                        // and the coins and maximum are refreshed to reflect the new balances.
                        await LoadSupportedTransfersAfterTransfer();
                        SetAvailableTransferCoins();
                        SetTransferableAmountOnLoad();
                    }
                }
                finally
                {
                    // Closes the overlay when an exception skipped the close above; the disposed
                    // check avoids closing it twice.
                    if (!d.IsDisposed)
                        d.Close();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "ucFooter_Accept");
            }
        }

        /// <summary>
        /// Loads the selected account's routes for the current mode; load errors are logged here so
        /// callers still go on to fill the menus.
        /// </summary>
        private async Task LoadSupportedTransfers()
        {
            var busy = new ucBusy(this);

            try
            {
                try
                {
                    if (_selectedAccount != null)
                    {
                        if (_isSubaccountTransfer)
                            await _selectedAccount.SWExchange.LoadAccountTransfers();
                        else
                            await _selectedAccount.SWExchange.LoadInternalTransfers();
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "LoadSupportedTransfers");
                }
            }
            finally
            {
                // The overlay is closed in finally whether the load succeeds or fails.
                busy.Close();
            }
        }

        /// <summary>
        /// Same load as LoadSupportedTransfers without an overlay, used after a transfer while the
        /// Accept handler manages its own.
        /// </summary>
        private async Task LoadSupportedTransfersAfterTransfer()
        {
            try
            {
                if (_selectedAccount != null)
                {
                    if (_isSubaccountTransfer)
                        await _selectedAccount.SWExchange.LoadAccountTransfers();
                    else
                        await _selectedAccount.SWExchange.LoadInternalTransfers();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "LoadSupportedTransfersAfterTransfer");
            }
        }

        /// <summary>
        /// Hides the warning first, then shows a permission message when the route lacks API key
        /// permissions, or else the route's own warning text.
        /// </summary>
        private void CheckForWarningAndPermissions()
        {
            lblUserWarning.Visible = false;

            if (_isSubaccountTransfer)
            {
                if (_selectedAccountTransfer != null)
                {
                    // Requiring both names skips the empty placeholder that
                    // _selectedAccountTransfer returns when either side has no selection.
                    if (_selectedAccountTransfer.FromAccountName != null && _selectedAccountTransfer.ToAccountName != null && !_selectedAccountTransfer.HasApiKeyPermissions)
                    {
                        lblUserWarning.ForeColor = ThemeColors.LBL_ErrorText;
                        lblUserWarning.Text = $@"You do not have API key permissions to perform this transfer. Please enable them through the exchange website.";
                        lblUserWarning.Visible = true;
                    }
                    else if (!string.IsNullOrEmpty(_selectedAccountTransfer.UserWarningMessage))
                    {
                        lblUserWarning.ForeColor = ThemeColors.LBL_ErrorText;
                        lblUserWarning.Text = _selectedAccountTransfer.UserWarningMessage;
                        lblUserWarning.Visible = true;
                    }
                }
            }
            else
            {
                if (_selectedInternalTransfer != null)
                {
                    if (!_selectedInternalTransfer.HasApiKeyPermissions)
                    {
                        lblUserWarning.ForeColor = Color.Firebrick;
                        lblUserWarning.Text = $@"You do not have API key permissions to perform this transfer. Please enable them through the exchange website.";
                        lblUserWarning.Visible = true;
                    }
                    else if (!string.IsNullOrEmpty(_selectedInternalTransfer.UserWarningMessage))
                    {
                        lblUserWarning.ForeColor = Color.Firebrick;
                        lblUserWarning.Text = _selectedInternalTransfer.UserWarningMessage;
                        lblUserWarning.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the amount with the same rounded maximum shown in the link, so it stays within the
        /// control's maximum value.
        /// </summary>
        private void lblMaxTransfer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                ucAmount.Value = _isSubaccountTransfer ? Math.Round(_maxAmount, 8, MidpointRounding.ToZero) : RoundInternalTransferAmounts(_maxAmount, (string)swSearchableDropDown1.SelectedItem);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblMaxTransfer_LinkClicked");
            }
        }

        /// <summary>
        /// Detaches from the shared managers and disposes the buffer so no callbacks arrive after
        /// the form closes.
        /// </summary>
        private void frmWalletTransfer_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                SandwichManager.Instance.OnAccountsChanged -= Instance_OnAccountsChanged;
                DOM_Balances.Instance.DisplayListUpdated -= Instance_OnBalances;
                BufferManager.Instance.DisposeOfBuffer(_onBalancedBuffer);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmWalletTransfer_FormClosing");
            }
        }

        /// <summary>
        /// Truncates toward zero so the amount never rounds up past the available balance; for
        /// example, ADA on Binance (scale 6) turns 1.2345679 into 1.234567.
        /// </summary>
        private decimal RoundInternalTransferAmounts(decimal amount, string selectedCoin)
        {
            var scale = GetScale(selectedCoin);
            
            return Math.Round(amount, scale, MidpointRounding.ToZero);
        }

        /// <summary>
        /// Gives the number of decimal places used for rounding and step size; every exchange other
        /// than Binance uses 8.
        /// </summary>
        private int GetScale(string selectedCoin)
        {
            if(_selectedAccount.ExchangeName != ExchangeName.Binance)
                return 8;

            // On Binance the listed coins get 8, 6, 4 or 2 places, and any other coin, or a null
            // coin, falls back to 8.
            return selectedCoin switch
            {
                "BTC" => 8,
                "ADA" or "USDC" => 6,
                "EOS" or "USDT" => 4,
                "XRP" => 2,
                _ => 8,
            };
        }

        #endregion

        #region User Events

        /// <summary>
        /// Both info labels share this handler and show their tooltip text in a message box; a
        /// sender that is not a Label is ignored.
        /// </summary>
        private void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is Label lbl))
                    return;

                swMessageBox.Show(toolTip1.GetToolTip(lbl), "Transfer Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "lblInfo_Click");
            }
        }

        /// <summary>
        /// A new coin changes the available balance and the step size, so the maximum is recomputed
        /// and the entered amount cleared.
        /// </summary>
        private void swSearchableDropDown1_SelectionChanged(object sender, ObjectEventArgs e)
        {
            try
            {
                SetTransferableAmountOnLoad();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swSearchableDropDown1_SelectionChanged");
            }
        }

        #endregion
    }
}
