/*
 * Lets the user move a coin balance inside one loaded account, either between instrument kinds
 * (internal mode) or between the main account and its sub-accounts (sub-account mode), with the
 * mode fixed by a constructor flag. Form load and every exchange load-progress event run
 * SetAvailableAccounts. It fills the account list, fetches the account's supported transfers into
 * one of two sets, builds the From/To dropdowns, shows warnings, lists coins and computes the
 * maximum amount, in that order. The computed selection properties read the dropdowns live and
 * look up the matching entry in those sets. Balance updates arrive through a buffer and only
 * refresh the maximum, without clearing the typed amount. Accept sends the transfer, and
 * FormClosing undoes the constructor's subscriptions.
 */
using Sandwich.Forms.ToastNotifications;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using MITEVEX.Models.DTO.Private;
using Sandwich.SupportTools.Utilities;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Engine.UserInterface;
using Sandwich.CustomControls;
using ConcurrentCollections;


namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public partial class frmWalletTransfer : Form
    {
        /// <summary>
        /// Created in the constructor as a last-item buffer that calls OnBalancesBufferAction. It
        /// is subscribed to balance display-list updates and disposed in FormClosing, so it lives
        /// exactly as long as the form.
        /// </summary>
        private SWSingleActionBuffer<EmptyBufferType> _onBalancedBuffer;
        /// <summary>
        /// Set once in the constructor. Nearly every method branches on it: which
        /// supported-transfer set is used, how the dropdowns are shaped, how amounts are rounded,
        /// and which transfer request is sent.
        /// </summary>
        private bool _isSubaccountTransfer = false;
        /// <summary>
        /// Replaced as a whole, not mutated, by LoadSupportedTransfers and
        /// LoadSupportedTransfersAfterTransfer. It starts empty, so lookups made before the first
        /// load find nothing.
        /// </summary>
        private ConcurrentHashSet<SupportedInternalTransfer> _selectedInternalTransfers = new();
        /// <summary>
        /// The sub-account counterpart of _selectedInternalTransfers, also replaced wholesale on
        /// each load. It holds entries with account names and instrument kinds on both sides.
        /// </summary>
        private ConcurrentHashSet<SupportedAccountTransfer> _selectedAccountTransfers = new();
        /// <summary>
        /// The raw transferable balance for the current account, From side and coin. Every
        /// recalculation resets it to 0 first. It is truncated only when displayed or applied
        /// through the Max link, so it can carry more decimals than the control shows.
        /// </summary>
        private decimal _maxAmount;
     
        /// <summary>
        /// Counts ObjectDisposedExceptions swallowed by SetAvailableAccounts and
        /// SetTransferableAmountOnUpdate. A warning is logged on every fifth one (5, 10, 15, ...)
        /// rather than on each occurrence.
        /// </summary>
        private int _objectDisposedExceptionCounter = 0;
        /// <summary>
        /// Recomputed from the account dropdown on every read, so it is null whenever nothing is
        /// selected. In the shown code only ISWExchange objects are added to that dropdown, so the
        /// cast holds.
        /// </summary>
        private ISWExchange? _selectedAccount
        {
            get
            {

                return (ISWExchange?)ucAccount.SelectedItem;

            }
        }

        /// <summary>
        /// Only matches in internal mode, where both dropdowns hold ExchangeInstrumentKind values
        /// directly. Any other shape, or a From/To pair not present in the set, yields null, and
        /// callers then show no coins and no warning.
        /// </summary>
        private SupportedInternalTransfer? _selectedInternalTransfer
        {
            get
            {

                if(ucFrom.SelectedItem is ExchangeInstrumentKind fromKind && ucTo.SelectedItem is ExchangeInstrumentKind toKind)
                {
                    return _selectedInternalTransfers.Where(t => t.FromExchangeInstrumentKind == fromKind && t.ToExchangeInstrumentKind == toKind).FirstOrDefault();

                }
                else return null;

            }
        }

        /// <summary>
        /// Evaluated afresh on every access. With hierarchical dropdowns, both selections must be
        /// account/kind SubItemObject pairs and all four fields must match; with flat dropdowns,
        /// only the two account names are compared. An incomplete selection returns a new empty
        /// SupportedAccountTransfer instead of null, so callers' null checks pass and they see
        /// default values. Null comes back only when the set has no match.
        /// </summary>
        private SupportedAccountTransfer _selectedAccountTransfer
        {
            get
            {
                if (ucFrom.HasSubItems || ucTo.HasSubItems)
                {
                    if (ucFrom.SelectedItem is not SubItemObject fromSub || ucTo.SelectedItem is not SubItemObject toSub)
                    {
                        return new SupportedAccountTransfer();
                    }
                    else
                    {
                        // In the hierarchical shape, MainItem is the account name and SubItem is
                        // the instrument kind, as built by SetDropdownItemsIfRequired.
                        ExchangeInstrumentKind fromExchangeInstrumentKind = (ExchangeInstrumentKind)fromSub.SubItem!;
                        ExchangeInstrumentKind toExchangeInstrumentKind = (ExchangeInstrumentKind)toSub.SubItem!;
                        string? fromAccount = (string?)fromSub.MainItem;
                        string? toAccount = (string?)toSub.MainItem;
                        return _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount && a.ToAccountName == toAccount && a.FromExchangeInstrumentKind == fromExchangeInstrumentKind && a.ToExchangeInstrumentKind == toExchangeInstrumentKind).FirstOrDefault();
                    }
                }
                else
                {
                    if(ucFrom!.SelectedItem is not string fromAccount || ucTo!.SelectedItem is not string toAccount)
                    {
                        return new SupportedAccountTransfer();
                    }
                    return _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount && a.ToAccountName == toAccount).FirstOrDefault();
                    
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run first because everything after it touches designer
        /// controls. The buffer must exist before it is handed to the balance subscription. Both
        /// subscriptions made here are reversed in frmWalletTransfer_FormClosing.
        /// </summary>
        public frmWalletTransfer(bool isSubaccountTranfer = false)
        {
            InitializeComponent();
            _isSubaccountTransfer = isSubaccountTranfer;
            _onBalancedBuffer = WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(OnBalancesBufferAction, 1000, "walletTransfer|OnBalances");
            lblUserWarning.Visible = false;
            // The title also feeds the account tooltip. For example, internal mode gives "Only
            // loaded accounts that permit internal transfers are displayed."
            var title = _isSubaccountTransfer ? "Sub-Account Transfer" : "Internal Transfer";
            lblTitle.Text = title;
            var info = $"Only loaded accounts that permit {title.ToLower()}s are displayed.";
            toolTip1.SetToolTip(lblInfoAccount, info);
            // Each load-progress event rebuilds the whole form through
            // Instance_OnSwExchangeLoadChanged, so newly finished accounts appear while the form
            // is open.
            WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
            DOM_Balances.Instance.SubscribeToDisplayListUpdated(_onBalancedBuffer!);
            // Replaces the regular font set in the designer with the semibold face the other
            // dropdowns use.
            swSearchableDropDown1.Font = new Font("Segoe UI Semibold", 9F);
            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Chains to the main constructor so all subscriptions still happen, then preselects the
        /// given account and locks the dropdown. SetAvailableAccounts falls back to the first
        /// account only when SelectedItem is null.
        /// </summary>
        public frmWalletTransfer(ISWExchange account, bool isSubaccountTranfer = false) : this(isSubaccountTranfer)
        {
            
            ucAccount.SelectedItem = account;
            ucAccount.Enabled = false;
        }

        /// <summary>
        /// Keeps the form in step with theme switches for as long as the handler stays attached.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            SetColours();
        }
        /// <summary>
        /// Applied once at construction and again on each theme change. The numeric control's
        /// colours are set by hand here, and ThemeIcons.SetColours is then applied to the form's
        /// own controls.
        /// </summary>
        private void SetColours()
        {
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;
            ucAmount.BackColor = ThemeColors.NVC_BackColor;
            ucAmount.ForeColor = ThemeColors.NVC_NumbrColor;
            ucAmount.PaddingFillColour = ThemeColors.CMB_ButtonBorderColor1;
            ThemeIcons.SetColours(this.Controls, false);

        }

        /// <summary>
        /// An async void handler, so every exception is caught here. Even a failure in logging is
        /// swallowed, so nothing escapes to the message loop.
        /// </summary>
        private async void frmWalletTransfer_Load(object sender, EventArgs e)
        {
            try
            {
                await SetAvailableAccounts();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Raised by the load-progress subscription, possibly off the UI thread.
        /// SetAvailableAccounts marshals itself onto the UI thread before touching controls.
        /// </summary>
        private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
        {
            try
            {
                await SetAvailableAccounts();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Buffer callback for balance updates. It does nothing until an account is chosen.
        /// SetTransferableAmountOnUpdate is async void, so this returns before the amount work
        /// ends, and that method handles its own errors.
        /// </summary>
        private async Task OnBalancesBufferAction(EmptyBufferType empty)
        {
            try
            {
                if (_selectedAccount is null) return;
                SetTransferableAmountOnUpdate();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }

        /// <summary>
        /// The full rebuild pipeline, and its order matters. Supported transfers need the selected
        /// account; the From/To lists need those transfers; warnings need the From/To selections;
        /// the coin list needs both selections; and the amount needs the coin. Moving a step
        /// earlier makes it read stale or empty state.
        /// </summary>
        private async Task SetAvailableAccounts()
        {
            try
            {
                // Invoke returns the Task produced by the async lambda. Casting it and awaiting it
                // makes callers on other threads wait for the UI-thread run to finish.
                if (InvokeRequired)
                {
                    await (Task)Invoke(async () => await SetAvailableAccounts());
                    return;
                }
                List<ISWExchange> availableAccounts = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
                ucAccount.Clear();

                foreach (ISWExchange? account in availableAccounts)
                {
                    // Accounts still loading are skipped; a later load-progress event adds them.
                    // Sub-account support is checked asynchronously, while internal-transfer
                    // support is a synchronous call.
                    if (account.SWExchangeInfo.LoadingStatus == SWExchangeLoadingStatus.Done)
                    {
                        if (_isSubaccountTransfer && await account.SupportsAccountTransfers())
                        {
                            ucAccount.Add(account);
                        }
                        else if (_isSubaccountTransfer == false && account.SupportsInternalTransfers())
                        {
                            ucAccount.Add(account);
                        }

                    }
                }
                // Keeps an existing selection, such as one made by the account-taking constructor.
                // Otherwise it takes the first entry, which is null when no account qualifies.
                if (ucAccount.SelectedItem is null)
                {
                    ucAccount.SelectedItem = ucAccount.FirstOrDefault();
                }
                await LoadSupportedTransfers();
                if (_isSubaccountTransfer)
                {
                    
                    await SetAvailableSubAccounts();
                }
                else
                {
                    await SetAvailableInternalAccounts();
                }
                //user permissions, whether they allow internal transfers or not.
                //Warning message.
                CheckForWarningAndPermissions();
                await SetAvailableTransferCoins();
                await SetTransferableAmountOnLoad();
            }
            catch (ObjectDisposedException)
            {
                // Raised when the form is disposed while awaited work is still pending. It is
                // counted instead of logged each time.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }

        }
        /// <summary>
        /// From gets the distinct source kinds and To the distinct target kinds across all
        /// supported pairs, and From starts on its first entry. For example, with pairs (A→B),
        /// (A→C) and (B→A), From lists A and B and selects A, while To lists B, C and A. To is not
        /// filtered by From, so the user can pick a pair that has no entry.
        /// </summary>
        private async Task SetAvailableInternalAccounts()
        {
            try
            {
                ucFrom.Clear();
                ucTo.Clear();
                if (_selectedAccount == null)
                {
                    return;
                }
                _selectedInternalTransfers.Select(t => t.FromExchangeInstrumentKind).Distinct().ToList().ForEach(a => ucFrom.Add(a));
                ucFrom.SelectedItem = ucFrom.FirstOrDefault();

                _selectedInternalTransfers.Select(t => t.ToExchangeInstrumentKind).Distinct().ToList().ForEach(a => ucTo.Add(a));
                // To starts on a target that the selected From kind can transfer to.
                ucTo.SelectedItem = _selectedInternalTransfers.Where(t => Equals(t.FromExchangeInstrumentKind, ucFrom.SelectedItem)).Select(t => (object)t.ToExchangeInstrumentKind).FirstOrDefault();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
        /// <summary>
        /// HasSubItems is reset first so Clear and Add work on flat lists. From offers only the
        /// main account, and To offers every account name the main account can send to. When
        /// targets exist, SetDropdownItemsIfRequired then turns both lists into account→kind
        /// hierarchies.
        /// </summary>
        private async Task SetAvailableSubAccounts()
        {
            try
            {
                ucFrom.HasSubItems = false;
                ucTo.HasSubItems = false;
                ucFrom.Clear();
                ucTo.Clear();
                if (_selectedAccount == null)
                {
                    return;
                }
                ucFrom.Add("Main Account");
                ucFrom.SelectedItem = ucFrom.FirstOrDefault();
                var toOptions = _selectedAccountTransfers.Where(t => t.FromAccountName == "Main Account").Select(t => t.ToAccountName).Distinct().ToList();
                toOptions.ForEach(t => ucTo.Add(t));
                ucTo.SelectedItem = ucTo.FirstOrDefault();

                if (toOptions.Count == 0 && _selectedAccountTransfer != null)
                {
                    _selectedAccountTransfer.UserWarningMessage = "No sub accounts could be found for this account";
                }
                else
                {
                    await SetDropdownItemsIfRequired();
                }

            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Attaches to each parent account the distinct instrument kinds it can send (From) or
        /// receive (To). After each loop, fromItems and toItems hold the list of the last parent
        /// processed. From has only one parent, so its selection is the main account with its first
        /// kind. The To selection pairs the first non-main parent with the first kind in toItems.
        /// </summary>
        private async Task SetDropdownItemsIfRequired()
        {
            try
            {
                var fromItems = new List<object>() { };
                // The drop down control which requires items to be added first in order to be able to add subitems to those items.
                ucFrom.HasSubItems = true;
                foreach (object? parent in ucFrom.ParentItems())
                {
                    fromItems = _selectedAccountTransfers.Where(a => a.FromAccountName == (string?)parent).Select(a => a.FromExchangeInstrumentKind).Distinct().Cast<object>().ToList();
                    ucFrom.AddSubItemRangeToParent(parent, fromItems);
                }
                ucFrom.SelectedItem = new SubItemObject("Main Account", fromItems.FirstOrDefault());

                var toItems = new List<object>() { };
                ucTo.HasSubItems = true;
                foreach (object? parent in ucTo.ParentItems())
                {
                    toItems = _selectedAccountTransfers.Where(a => a.ToAccountName == (string?)parent).Select(a => a.ToExchangeInstrumentKind).Distinct().Cast<object>().ToList();
                    ucTo.AddSubItemRangeToParent(parent, toItems);
                }

                ucTo.SelectedItem = new SubItemObject(ucTo.ParentItems().Where(a => (string?)a != "Main Account").ToList<object>().FirstOrDefault(), toItems.FirstOrDefault());
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
        /// <summary>
        /// Rebuilds the coin list for the current From/To pair and keeps the previous coin when it
        /// is still offered. For example, if "ABC" was selected and is in the new list, it stays
        /// selected; otherwise the first coin in sorted order is chosen, or null when the list is
        /// empty. With either side unselected, the list is left cleared.
        /// </summary>
        private async Task SetAvailableTransferCoins()
        {
            try
            {
                string? previousSelection = swSearchableDropDown1.SelectedItem as string;

                swSearchableDropDown1.Clear();

                if (ucFrom.SelectedItem is null || ucTo.SelectedItem is null)
                {
                    return;
                }
                List<string> transferableCoin = new List<string>();

                // Each mode reads coins from its own selection property. A missing match leaves
                // the list empty.
                if (_isSubaccountTransfer)
                {
                    if (_selectedAccountTransfer != null)
                        transferableCoin = _selectedAccountTransfer.TransferableCoins;
                }
                else
                {
                    if (_selectedInternalTransfer != null)
                        transferableCoin = _selectedInternalTransfer.TransferableCoins;
                }
                if (transferableCoin is not null && transferableCoin.Count > 0)
                {
                    swSearchableDropDown1.Items = transferableCoin.ConvertAll<object>(x => x).OrderBy(c => c).ToList();
                }
                if(previousSelection is not null && swSearchableDropDown1.Items.Contains(previousSelection))
                {
                    swSearchableDropDown1.SelectedItem = previousSelection;
                }
                else
                {
                    swSearchableDropDown1.SelectedItem = swSearchableDropDown1.Items.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
        /// <summary>
        /// Balance-tick path. It is the same computation as SetTransferableAmountOnLoad but leaves
        /// the typed amount alone, so a background update does not wipe the user's input. It may be
        /// called off the UI thread. Invoke re-enters on the UI thread, but because the method is
        /// async void, Invoke returns once the first await is reached.
        /// </summary>
        private async void SetTransferableAmountOnUpdate()
        {
            try
            {
                if (InvokeRequired)
                {
                    this.Invoke(() => SetTransferableAmountOnUpdate());
                    return;
                }
                if (_selectedAccount == null || ucFrom.SelectedItem is null)
                {
                    lblTransferableAmount.Visible = false;
                    lblMaxTransfer.Visible = false;
                    return;
                }
                _maxAmount = 0;

                // An unselected coin gives null here, and that null is passed on to the balance
                // lookups.
                string selectedCoin = (string)swSearchableDropDown1.SelectedItem;

                if (_isSubaccountTransfer)
                {
                    await SetSubAccountTransferAmount(selectedCoin);
                }
                else
                {
                    await SetInternalTransferAmount(selectedCoin);
                }
                
                await DisplayTransferableAmount(selectedCoin);
            }
            catch (ObjectDisposedException)
            {
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.");
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }
        /// <summary>
        /// Used after any selection change. After recomputing the maximum, it resets the amount to
        /// 0 and empties the text box, because an amount typed for the old selection may exceed the
        /// new maximum.
        /// </summary>
        private async Task SetTransferableAmountOnLoad()
        {
            try
            {
                if (_selectedAccount == null || ucFrom.SelectedItem is null)
                {
                    lblTransferableAmount.Visible = false;
                    lblMaxTransfer.Visible = false;
                    return;
                }
                _maxAmount = 0;

                string selectedCoin = (string)swSearchableDropDown1.SelectedItem;

                if (_isSubaccountTransfer)
                {
                    await SetSubAccountTransferAmount(selectedCoin);
                }
                else
                {
                    await SetInternalTransferAmount(selectedCoin);
                }

                await DisplayTransferableAmount(selectedCoin);

                ucAmount.Value = 0;
                ucAmount.ClearTextBox();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Sub-account mode always truncates to 8 decimals, for example 1.234567899 becomes
        /// 1.23456789. Internal mode truncates by the coin's scale. The increment step is
        /// 10^-scale, so scale 4 gives 0.0001. The label is then widened to fit its new text.
        /// </summary>
        private async Task DisplayTransferableAmount(string selectedCoin)
        {
            try
            {
                // Truncation never rounds up, so the displayed maximum and the control's upper
                // bound never exceed the actual balance.
                decimal rounded = _isSubaccountTransfer ? Math.Truncate(_maxAmount * 100000000m) / 100000000m : RoundInternalTransferAmounts(_maxAmount, selectedCoin);
                ucAmount.MaximumValue = rounded;
                var incrementScale = Math.Pow(10, -1 * GetScale(selectedCoin));
                ucAmount.IncrementSize = (decimal)incrementScale;
                lblMaxTransfer.Text = $"{rounded} {swSearchableDropDown1.SelectedItem}";
                lblTransferableAmount.Visible = true;
                lblMaxTransfer.Visible = true;
                SetLabelSize(lblMaxTransfer);
                if (swSearchableDropDown1.SelectedItem != null) { ucAmount.SelectedCurrency = swSearchableDropDown1.SelectedItem.ToString(); }

            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// The From selection is an instrument kind in internal mode. A null balance from the
        /// account counts as 0.
        /// </summary>
        private async Task SetInternalTransferAmount(string selectedCoin)
        {
            try
            {
                ExchangeInstrumentKind? fromKind = (ExchangeInstrumentKind?)ucFrom.SelectedItem;
                _maxAmount = _selectedAccount!.GetAvailableBalanceForTransfers(fromKind, selectedCoin) ?? 0;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Once hierarchies are built, From is an account/kind pair. While flat, From is just an
        /// account name, and the kind is taken from the first supported transfer leaving that
        /// account; with none, the maximum is 0. The main account's balance uses the general
        /// transfer balance, and any other account uses the sub-account call with its name.
        /// </summary>
        private async Task SetSubAccountTransferAmount(string selectedCoin)
        {
            try
            {
                string? fromAccount;
                ExchangeInstrumentKind? fromKind;

                if(ucFrom.SelectedItem is SubItemObject fromSubItem)
                {
                    fromAccount = (string?)fromSubItem.MainItem;
                    fromKind = (ExchangeInstrumentKind)fromSubItem.SubItem!;
                }
                else
                {
                    fromAccount = (string?)ucFrom.SelectedItem;
                    fromKind = _selectedAccountTransfers.Where(a => a.FromAccountName == fromAccount).Select(a => (ExchangeInstrumentKind?)a.FromExchangeInstrumentKind).FirstOrDefault();
                    if (fromKind is null)
                    {
                        _maxAmount = 0;
                        return;
                    }
                }

                if (fromAccount == "Main Account")
                {
                    _maxAmount = _selectedAccount!.GetAvailableBalanceForTransfers(fromKind, selectedCoin) ?? 0;
                }
                else
                {
                    _maxAmount = await _selectedAccount!.GetAvailableSubAccountBalanceForTransfer(fromAccount!, fromKind, selectedCoin) ?? 0;
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }
        /// <summary>
        /// Sizes the link to its measured text plus 10 pixels, so the rounded amount and coin are
        /// not clipped when docked right.
        /// </summary>
        private void SetLabelSize(swLinkLabel lbl)
        {
            System.Drawing.Size size = TextRenderer.MeasureText(lbl.Text, lbl.Font);
            lbl.Width = size.Width + 10;
        }

        /// <summary>
        /// Runs the same pipeline as SetAvailableAccounts minus the account list, behind a busy
        /// overlay. The finally block closes the overlay even when a step throws.
        /// </summary>
        private async void ucAccount_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                var busy = new ucBusy(this);
                try
                {
                    busy.Show();
                    await LoadSupportedTransfers();
                    if (_isSubaccountTransfer)
                    {

                        await SetAvailableSubAccounts();
                    }
                    else
                    {
                        await SetAvailableInternalAccounts();
                    }
                    CheckForWarningAndPermissions();
                    await SetAvailableTransferCoins();
                    await SetTransferableAmountOnLoad();
                }
                finally
                {
                    busy.Close();
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Does not re-fetch supported transfers. Coins are rebuilt first because both the maximum
        /// and the warning depend on the new pairing.
        /// </summary>
        private async void ucFrom_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                await SetAvailableTransferCoins();
                await SetTransferableAmountOnLoad();
                CheckForWarningAndPermissions();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Mirrors ucFrom_SelectedItemChanged for the To side.
        /// </summary>
        private async void ucTo_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                await SetAvailableTransferCoins();
                await SetTransferableAmountOnLoad();
                CheckForWarningAndPermissions();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Captures both selections and item sets, clears both dropdowns, refills each with the
        /// other's items (as parent/sub-item pairs when hierarchical, else plain keys), then swaps
        /// the selections and recomputes. It bails out only when both sides are empty.
        /// </summary>
        private async void btnSwap_Click(object sender, EventArgs e)
        {
            try
            {
                var previousFrom = ucFrom.SelectedItem;
                var previousTo = ucTo.SelectedItem;

                var allFrom = ucFrom.GetAllMenuItems();
                var allTo = ucTo.GetAllMenuItems();

                if (previousFrom == null && previousTo == null) return;

                ucFrom.Clear();
                ucTo.Clear();

                foreach (var kvp in allFrom)
                {
                    if (ucTo.HasSubItems)
                    {
                        ucTo.AddItemSubItemPair(kvp.Key, kvp.Value);
                    }
                    else
                    {
                        ucTo.Add(kvp.Key);
                    }
                }

                foreach (var kvp in allTo)
                {
                    if (ucTo.HasSubItems)
                    {
                        ucFrom.AddItemSubItemPair(kvp.Key, kvp.Value);
                    }
                    else
                    {
                        ucFrom.Add(kvp.Key);
                    }
                }

                ucFrom.SelectedItem = previousTo;
                ucTo.SelectedItem = previousFrom;

                await SetTransferCoinsAndAmounts();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Used after a swap. Unlike the dropdown handlers, it re-fetches supported transfers
        /// first, because the swapped pair may need fresh entries.
        /// </summary>
        private async Task SetTransferCoinsAndAmounts()
        {
            try
            {
                await LoadSupportedTransfers();
                CheckForWarningAndPermissions();
                await SetAvailableTransferCoins();
                await SetTransferableAmountOnLoad();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }
        }

        private async void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Checks run in order — account, coin, amount — and the first failure becomes error
        /// feedback shown as a toast without contacting the account. Otherwise the mode picks the
        /// request type, the overlay is closed after the call, and the finally block closes it
        /// again only if not yet disposed. A success refreshes transfers, coins (keeping the coin)
        /// and the maximum (clearing the amount).
        /// </summary>
        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                SWTransferFeedback feedback;
                var busy = new ucBusy(this);
                try
                {
                    if (_selectedAccount == null)
                    {
                        feedback = new() { ErrorMessage = $"Please select an account and try again. Accounts are only shown if they allow internal / subaccount transfers." };
                    }
                    else if (swSearchableDropDown1.SelectedItem == null)
                    {
                        feedback = new() { ErrorMessage = $"Please specify a coin and try again." };
                    }
                    else if (ucAmount.CurrentTextBoxValue is null)
                    {
                        feedback = new() { ErrorMessage = "Please specify an amount and try again." };
                    }
                    else
                    {
                        busy.Show();
                        if (_isSubaccountTransfer)
                        {
                            SWAccountTransfer? transfer = new() { Amount = ucAmount.CurrentTextBoxValue.Value , CurrencySW = (string)swSearchableDropDown1.SelectedItem!};
                            // Only when both sides are hierarchical are instrument kinds sent.
                            // With flat dropdowns, only account names are set and the kinds keep
                            // their defaults.
                            if (ucFrom.HasSubItems && ucTo.HasSubItems)
                            {
                                transfer.FromAccountName = (string?)((SubItemObject?)ucFrom.SelectedItem)!.MainItem;
                                transfer.ToAccountName = (string?)((SubItemObject?)ucTo.SelectedItem)?.MainItem;
                                transfer.FromExchangeInstrumentKind = (ExchangeInstrumentKind)((SubItemObject?)ucFrom.SelectedItem)!.SubItem!;
                                transfer.ToExchangeInstrumentKind = (ExchangeInstrumentKind)((SubItemObject?)ucTo.SelectedItem)!.SubItem!;
                            }
                            else
                            {
                                transfer.FromAccountName = (string?)ucFrom.SelectedItem;
                                transfer.ToAccountName = (string?)ucTo.SelectedItem;
                            }
                            feedback = await _selectedAccount!.AccountTransfer(transfer);
                        }
                        else
                        {
                            if (ucFrom?.SelectedItem is null ||
                                ucTo?.SelectedItem is null ||
                                ucAmount?.CurrentTextBoxValue is null ||
                                swSearchableDropDown1?.SelectedItem is null)
                            {
                                feedback = new() { ErrorMessage = "Please make valid selections and try again." };

                            }
                            else
                            {
                                SWInternalTransfer? transfer = new()
                                {
                                    FromExchangeInstrumentKind = (ExchangeInstrumentKind)ucFrom.SelectedItem,
                                    ToExchangeInstrumentKind = (ExchangeInstrumentKind)ucTo.SelectedItem,
                                    Amount = ucAmount.CurrentTextBoxValue.Value,
                                    CurrencySW = (string?)swSearchableDropDown1.SelectedItem
                                };
                                feedback = await _selectedAccount!.InternalTransfer(transfer);

                            }
                        }
                        busy.Close();
                    }
                    // Success shows the account's display text; failure shows its error message.
                    // Local validation failures also take the error path.
                    ToastType toastType = feedback.Success ? ToastType.Success : ToastType.Error;
                    string feedbackMessage = feedback.Success ? feedback.DisplayString! : feedback.ErrorMessage!;
                    ToastManager.Instance.ShowToast(feedbackMessage, toastType);
                    if (feedback.Success)
                    {
                        await LoadSupportedTransfersAfterTransfer();
                        await SetAvailableTransferCoins();
                        await SetTransferableAmountOnLoad();
                    }
                }
                finally
                {
                    if (!busy.IsDisposed) busy.Close();
                }

            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Fetches the current mode's supported transfers and replaces the whole set. With no
        /// account, the previous set is kept. Errors are logged and not rethrown, so callers carry
        /// on with whatever set was last loaded.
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
                        {
                            _selectedAccountTransfers = await _selectedAccount.GetSupportedAccountTransfers();

                        }
                        else
                        {
                            _selectedInternalTransfers = await _selectedAccount.GetSupportedInternalTransfers();

                        }

                    }
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);

                }
            }
            finally
            {
                busy.Close();
            }

        }
        /// <summary>
        /// The same fetch as LoadSupportedTransfers but without the busy overlay, so the
        /// post-transfer refresh does not flash a second overlay.
        /// </summary>
        private async Task LoadSupportedTransfersAfterTransfer()
        {
            try
            {
                if (_selectedAccount != null)
                {
                    if (_isSubaccountTransfer)
                    {
                        _selectedAccountTransfers = await _selectedAccount.GetSupportedAccountTransfers();
                    }
                    else
                    {
                        _selectedInternalTransfers = await _selectedAccount.GetSupportedInternalTransfers();
                    }

                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex);
            }

        }
        /// <summary>
        /// Hides the warning, then shows at most one message. A missing API-key permission takes
        /// priority over the entry's own warning text. In sub-account mode, the permission check
        /// also requires both account names, so the empty placeholder object from
        /// _selectedAccountTransfer raises no permission warning. Sub-account mode takes its colour
        /// from the theme; internal mode uses a fixed colour.
        /// </summary>
        private void CheckForWarningAndPermissions()
        {
            lblUserWarning.Visible = false;
            if (_isSubaccountTransfer)
            {
                if (_selectedAccountTransfer != null)
                {
                    if (_selectedAccountTransfer.FromAccountName != null && _selectedAccountTransfer.ToAccountName != null && !_selectedAccountTransfer.HasApiKeyPermissions)
                    {
                        lblUserWarning.ForeColor = ThemeColors.LBL_ErrorText;
                        lblUserWarning.Text = "You do not have API key permissions to perform this transfer. Please enable them through the exchange website.";
                        lblUserWarning.Visible = true;
                        return;
                    }
                    if (!string.IsNullOrEmpty(_selectedAccountTransfer.UserWarningMessage))
                    {
                        lblUserWarning.ForeColor = ThemeColors.LBL_ErrorText;
                        lblUserWarning.Text = _selectedAccountTransfer.UserWarningMessage;
                        lblUserWarning.Visible = true;
                        return;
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
                        lblUserWarning.Text = "You do not have API key permissions to perform this transfer. Please enable them through the exchange website.";
                        lblUserWarning.Visible = true;
                        return;
                    }
                    if (!string.IsNullOrEmpty(_selectedInternalTransfer.UserWarningMessage))
                    {
                        lblUserWarning.ForeColor = Color.Firebrick;
                        lblUserWarning.Text = _selectedInternalTransfer.UserWarningMessage;
                        lblUserWarning.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same truncation as DisplayTransferableAmount, so the filled amount equals
        /// the shown maximum and stays within the control's upper bound.
        /// </summary>
        private async void lblMaxTransfer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                ucAmount.Value = _isSubaccountTransfer ? Math.Truncate(_maxAmount * 100000000m) / 100000000m : RoundInternalTransferAmounts(_maxAmount, (string)swSearchableDropDown1.SelectedItem);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// Reverses the constructor's hookups and disposes the buffer, so load-progress and balance
        /// callbacks stop reaching a closing form.
        /// </summary>
        private async void frmWalletTransfer_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
                DOM_Balances.Instance.UnSubscribeToAutomationReadyStateChanged(_onBalancedBuffer.Id);
                WinFormsServiceProvider.BufferManager.DisposeOfBuffer(_onBalancedBuffer);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }
        /// <summary>
        /// Truncates to the coin's scale. For example, 12.3456789 with scale 4 gives factor 10000
        /// and 123456.789, which truncates to 123456 and yields 12.3456.
        /// </summary>
        private decimal RoundInternalTransferAmounts(decimal amount, string selectedCoin)
        {
            var scale = GetScale(selectedCoin);
            var factor = (decimal)Math.Pow(10, scale);
            return Math.Truncate(amount * factor) / factor;
        }
        /// <summary>
        /// Every account whose exchange differs from the one in the check uses 8 decimals. For that
        /// exchange, a per-coin table applies, and coins not listed also get 8.
        /// </summary>
        private int GetScale(string selectedCoin)
        {
            if (_selectedAccount!.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Binance)
            {
                return 8;
            }
            switch (selectedCoin)
            {
                case "BTC":
                    return 8;
                case "USDC":
                case "ADA":
                    return 6;
                case "USDT":
                case "EOS":
                    return 4;
                case "XRP":
                    return 2;
                default:
                    return 8;
            }
        }

        /// <summary>
        /// Shared by both info labels. It shows the label's tooltip text in a message box and
        /// returns quietly when the sender is not a Label.
        /// </summary>
        private async void lblInfo_Click(object sender, EventArgs e)
        {
            try
            {
                var lbl = sender as Label;
                if (lbl == null) return;

                swMessageBox.Show(toolTip1.GetToolTip(lbl), "Transfer Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }

        /// <summary>
        /// A new coin changes the balance lookup, so the maximum is recomputed and the amount input
        /// cleared.
        /// </summary>
        private async void swSearchableDropDown1_SelectionChanged(object sender, ObjectEventArgs e)
        {
            try
            {
                await SetTransferableAmountOnLoad();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex); } catch { }
            }
        }
    }
}
