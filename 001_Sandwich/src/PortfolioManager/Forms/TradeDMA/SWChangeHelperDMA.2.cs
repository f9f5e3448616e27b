/*
 * Tracks which account, exchange, site and instrument a DMA trading form has selected, and keeps a
 * list of display instruments for the current exchange. Public Change is the entry point. It
 * issues a token, then switches account or exchange through ChangeAccountExchange and refills the
 * list through LoadInstruments, either from the account's instruments or from the exchange's IBob.
 * Finally it selects an instrument (the requested one, a favourite or a default) through
 * ChangeInstrument. Changed events carry that token, and code after most awaits compares it with
 * _token so that a newer Change abandons an older one. Initialise subscribes to manager and
 * settings events, and Dispose removes those handlers and the selected account's instruments
 * handler.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class SWChangeHelperDMA : IDisposable
    {
        /// <summary>
        /// Raised with the token of the Change call in progress and a ChangeType of Account,
        /// Exchange or Instrument; one exchange or site switch raises Instrument and then Exchange.
        /// </summary>
        public event EventHandler<ChangeEventArgs>? Changed;
        /// <summary>
        /// Raised after LoadInstruments fills the list, and also when an exchange switch replaces
        /// the list with an empty one before loading.
        /// </summary>
        public event EventHandler? InstrumentsUpdated;

        /// <summary>
        /// Raised only after the selected account's instruments update and the selected instrument
        /// has been found again and reselected.
        /// </summary>
        public event EventHandler? InstrumentMarginLeverageChanged;

        /// <summary>
        /// When false, ChangeInstrument returns without touching the selection or raising Changed.
        /// </summary>
        private bool _allowInstrumentChanges = true;

        private ExchangeName _selExchangeName;
        private MITEVEX.WebService.Models.ExchangeSite _selExchangeSite;
        private SandwichManager_Account? _selAccount;
        private SWInstrument_Display? _selInstrument;
        /// <summary>
        /// Incremented by IssueNewToken on every Change; a running Change holds its own copy and
        /// returns early once this no longer matches.
        /// </summary>
        private int _token = 0;

        /// <summary>
        /// Keeps the selected instrument across a reload-all cycle: saved on Start, restored on
        /// Complete.
        /// </summary>
        private SWInstrument_Display? _tempInstrument;

        /// <summary>
        /// When false, Initialise skips the account and reload subscriptions and Change never
        /// selects an account, so everything runs by exchange and Main site only.
        /// </summary>
        public bool AccountAware { get; init; } = true;

        /// <summary>
        /// Replaced wholesale rather than edited; ChangeAccountExchange sets it to null when the
        /// exchange or site changes, and Instruments hands out the current list itself.
        /// </summary>
        private List<SWInstrument_Display> _instrumentsExt = new List<SWInstrument_Display>();

        private ExchangeName _defaultExchange = ExchangeName.Bitmex;

        /// <summary>
        /// Count of one, so the increment and read of _token in IssueNewToken happen one caller at
        /// a time.
        /// </summary>
        private SemaphoreSlim _tokenSemaphore = new SemaphoreSlim(1);

        public SWChangeHelperDMA()
        {

        }

        /// <summary>
        /// Call after construction; without it, account changes, reload-all and favourite edits are
        /// not tracked.
        /// </summary>
        public void Initialise()
        {
            if (this.AccountAware)
            {
                SandwichManager.Instance.OnAccountsChanged += Instance_OnAccountsChanged;
                SandwichManager.Instance.OnReloadAll += Instance_OnReloadAll;
            }

            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
        }

        /// <summary>
        /// Recomputes IsFavourite on the loaded list; exceptions are logged rather than rethrown
        /// because this runs as an event handler.
        /// </summary>
        private void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                SetFavouriteInstruments();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnSettingsChanged");
            }
        }

        /// <summary>
        /// On Start the selection is moved to Bitmex with no account and no instrument, and on
        /// Complete the saved instrument goes back through Change, which can pick a connected
        /// account for its exchange again.
        /// </summary>
        private async void Instance_OnReloadAll(object? sender, ReloadAllEventArgs e)
        {
            try
            {
                if (e.Status == ReloadStatus.Start)
                {
                    if (_selInstrument != null)
                    {
                        this._tempInstrument = _selInstrument;
                    }

                    await Change(null, null, ExchangeName.Bitmex);
                }
                else if (e.Status == ReloadStatus.Complete)
                {
                    if (this._tempInstrument != null)
                    {
                        await Change(null, this._tempInstrument, ExchangeName.Unknown);
                    }
                }

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnReloadAll");
            }
        }

        /// <summary>
        /// With no account selected, a newly connected account on the current exchange (other than
        /// Unknown or SandWich) is adopted with the same instrument. If the selected account has
        /// left the manager's list, the form falls back to no account, and Change may then pick
        /// another connected account for that instrument's exchange.
        /// </summary>
        private async void Instance_OnAccountsChanged(object? sender, AccountEventArgs e)
        {
            try
            {
                if (_selAccount == null)
                {
                    if (this._selExchangeName != ExchangeName.Unknown && this._selExchangeName != ExchangeName.SandWich)
                    {
                        SandwichManager_Account? account = GetSingleLoadedAccount(this._selExchangeName);
                        if (account != null)
                        {
                            await Change(account, this._selInstrument, ExchangeName.Unknown);
                        }
                    }
                }
                else
                {
                    List<SandwichManager_Account> accounts = SandwichManager.Instance.GetAccounts().ToList();
                    if (!accounts.Contains(this._selAccount))
                    {
                        await Change(null, this._selInstrument, ExchangeName.Unknown);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnAccountsChanged");
            }
        }

        /// <summary>
        /// Refills the list from the account, which needs no token check, and then finds the
        /// selected symbol in the new list. ReloadInstrument clears the selection first, so the
        /// same symbol is selected again as a new object and Changed fires.
        /// </summary>
        private async void Account_LeverageOrMarginChanged(object? sender, EventArgs e)
        {
            try
            {
                if (this._selInstrument != null && _selAccount != null && _selAccount.SWExchange != null)
                {
                    await LoadInstruments(_selAccount, null, null, _token);
                    SWInstrument_Display? instrument = GetActualDisplayInstrumentFromLoadedInstruments(this._selInstrument);
                    if (instrument != null)
                    {
                        await ReloadInstrument(instrument);
                        this.InstrumentMarginLeverageChanged?.Invoke(this, new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Account_LeverageOrMarginChanged");
            }
        }

        /// <summary>
        /// Detaches the account handler through AttachToLeverageOrMarginChanged, which needs
        /// _selAccount still set.
        /// </summary>
        public void Dispose()
        {
            SandwichManager.Instance.OnAccountsChanged -= Instance_OnAccountsChanged;
            SandwichManager.Instance.OnReloadAll -= Instance_OnReloadAll;
            UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            this.AttachToLeverageOrMarginChanged(false);
        }

        /// <summary>
        /// Returns the live list, so a caller holding it does not see a later replacement.
        /// </summary>
        public IReadOnlyList<SWInstrument_Display> Instruments
        {
            get
            {
                return _instrumentsExt;
            }
        }

        public ExchangeName DefaultExchange
        {
            get
            {
                return _defaultExchange;
            }
        }

        public ExchangeName SelectedExchange
        {
            get
            {
                return _selExchangeName;
            }
        }

        public MITEVEX.WebService.Models.ExchangeSite SelectedSite
        {
            get
            {
                return _selExchangeSite;
            }
        }

        public SandwichManager_Account? SelectedAccount
        {
            get
            {
                return this._selAccount;
            }
        }

        public SWInstrument_Display? SelectedInstrument
        {
            get
            {
                return this._selInstrument;
            }
        }

        public int Token
        {
            get
            {
                return _token;
            }
        }

        /// <summary>
        /// Arguments are tried in order: a non-null account (when AccountAware) wins, then
        /// instrument, then exchange name. For example, Change(null, instrumentOnDeribit, Unknown)
        /// with a connected Deribit Main account recurses as Change(thatAccount,
        /// instrumentOnDeribit, Unknown).
        /// </summary>
        public async Task Change(SandwichManager_Account? account, SWInstrument? instrument, ExchangeName exchangeName)
        {
            // Taking a new token first makes any older Change still awaiting stop at its next
            // token check.
            int token = await IssueNewToken();

            if (AccountAware && account != null)
            {
                // Instruments are reloaded only when the account or exchange actually changed or
                // the list was cleared; the same account reuses the loaded list.
                if (await ChangeAccountExchange(account, null, token) || _instrumentsExt == null)
                {
                    await LoadInstruments(account, null, null, token);
                }

                // A null instrument gives null here, so the default instrument is chosen.
                SWInstrument_Display? instrument_actual = GetActualDisplayInstrumentFromLoadedInstruments(instrument);
                if (instrument_actual != null)
                {
                    await ChangeInstrument(instrument_actual, token);
                }
                else
                {
                    // If no default can be found this passes null, and ChangeInstrument throws.
                    await ChangeInstrument(GetDefaultInstrument()!, token);
                }

                return;
            }

            // Instrument-only path: a connected account for the instrument's exchange is
            // preferred, Main before Test.
            if (instrument != null)
            {
                SandwichManager_Account? accountTemp = null;
                if (AccountAware)
                {
                    accountTemp = GetSingleLoadedAccount(instrument.ExchangeName);
                }

                if (accountTemp != null)
                {
                    // The recursive call issues its own newer token, so the check has to happen
                    // before it.
                    if (token != _token)
                    {
                        return;
                    }

                    await Change(accountTemp, instrument, ExchangeName.Unknown);
                    return;
                }

                // Exchange-only mode always uses the Main site.
                await ChangeAccountExchange(null, instrument.ExchangeName, token);

                if (token != _token)
                {
                    return;
                }
                // LoadInstruments returns at once if the list already holds this exchange and
                // site.
                await LoadInstruments(null, instrument.ExchangeName, ExchangeSite.Main, token);

                if (token != _token)
                {
                    return;
                }

                // The instrument must exist by exchange and SymbolSW in the freshly loaded list;
                // otherwise this throws.
                SWInstrument_Display? instrument_actual = GetActualDisplayInstrumentFromLoadedInstruments(instrument);
                if (instrument_actual == null)
                {
                    throw new Exception("DMA: CHANGE! not expecting the instrument to be null here");
                }

                if (token != _token)
                {
                    return;
                }

                await ChangeInstrument(instrument_actual, token);
                return;
            }

            // Unknown and SandWich are ignored here, so a call with no account, no instrument and
            // one of those names only issues a token.
            if (exchangeName != ExchangeName.Unknown && exchangeName != ExchangeName.SandWich)
            {
                SandwichManager_Account? accountTemp = null;
                if (AccountAware && instrument != null)
                {
                    accountTemp = GetSingleLoadedAccount(instrument.ExchangeName);
                }
                if (accountTemp != null)
                {
                    await Change(accountTemp, null, ExchangeName.Unknown);
                    return;
                }


                bool changed = await ChangeAccountExchange(null, exchangeName, token);
                if (token != _token)
                {
                    return;
                }

                // The list ChangeAccountExchange left null becomes an empty list so listeners see
                // an empty instrument set before the load.
                if (changed)
                {
                    _instrumentsExt = new List<SWInstrument_Display>();
                    InstrumentsUpdated?.Invoke(this, new EventArgs());

                    await LoadInstruments(null, exchangeName, ExchangeSite.Main, token);

                    if (token != _token)
                    {
                        return;
                    }
                }

                // A favourite for this exchange wins over the built-in default.
                if (ExchangeHasFavourites(exchangeName, out SWInstrument_Display? instrumentTemp))
                {
                    await ChangeInstrument(instrumentTemp!, token);
                }
                else
                {
                    await ChangeInstrument(GetDefaultInstrument()!, token);
                }
            }
        }

        /// <summary>
        /// Clearing the stored fields makes ChangeAccountExchange see both an account change and an
        /// exchange change. It therefore clears and reloads the list and raises every event again.
        /// The handler is detached before _selAccount is nulled because detaching needs the
        /// account.
        /// </summary>
        public async Task Reload()
        {
            var temp_instrument = this._selInstrument;
            var temp_exchange = this._selExchangeName;
            var temp_account = this._selAccount;

            _selInstrument = null;
            _selExchangeName = ExchangeName.Unknown;
            this.AttachToLeverageOrMarginChanged(false);
            _selAccount = null;

            await Change(temp_account, temp_instrument, temp_exchange);
        }

        /// <summary>
        /// Clearing the selection defeats ChangeInstrument's same-object check, so Changed fires
        /// even for the already selected instrument.
        /// </summary>
        public async Task ReloadInstrument(SWInstrument_Display instrument)
        {
            _selInstrument = null;
            await Change(_selAccount, instrument, _selExchangeName);
        }

        /// <summary>
        /// Only accounts whose status is Connected and whose exchange matches are returned, in
        /// manager order.
        /// </summary>
        public List<SandwichManager_Account> GetLoadedAccounts(ExchangeName exchangeName)
        {
            return SandwichManager.Instance.GetAccounts().ToList()
                .Where(x => x.Status == SandwichManager_Account_Status.Connected && x.ExchangeName == exchangeName).ToList();
        }

        /// <summary>
        /// Main accounts come first, then Test; other sites are never returned. For example, with a
        /// Test and a Main account both connected, the Main one is returned.
        /// </summary>
        private SandwichManager_Account? GetSingleLoadedAccount(ExchangeName exchangeName)
        {
            List<SandwichManager_Account> accounts = GetLoadedAccounts(exchangeName);
            if (accounts.Count() > 0)
            {
                SandwichManager_Account? account = accounts.FirstOrDefault(x => x.Site == ExchangeSite.Main);
                if (account != null)
                {
                    return account;
                }
                account = accounts.FirstOrDefault(x => x.Site == ExchangeSite.Test);
                if (account != null)
                {
                    return account;
                }
            }

            return null;
        }

        /// <summary>
        /// Needs an account, or else both an exchange name and a site; with neither it throws.
        /// After a successful load, favourite flags are set and InstrumentsUpdated is raised.
        /// </summary>
        private async Task LoadInstruments(SandwichManager_Account? account, ExchangeName? exchangeName, ExchangeSite? exchangeSite, int token)
        {
            try
            {
                if (account != null)
                {
                    var instruments = account.SWExchange.AccountInstruments.Values.ToList();
                    // Serialising and deserialising builds new SWInstrument_Display objects from
                    // matching JSON properties, so flags set on them do not touch the account's
                    // own instruments.
                    _instrumentsExt = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(instruments))!;
                }
                else if (exchangeName != null && exchangeSite != null)
                {
                    // Only the first element is checked to decide that the list already belongs to
                    // this exchange and site.
                    if (_instrumentsExt?.Count > 0 && _instrumentsExt[0].ExchangeName == exchangeName && _instrumentsExt[0].ExchangeSite == exchangeSite)
                    {
                        // exit as we already have the instruments... this is for call outs from the event handler
                        return;
                    }

                    IBob bob = await SubWay.Instance.GetBob(exchangeName.Value, exchangeSite.Value, true);

                    // A newer Change may have started while the IBob was fetched; its result must
                    // not overwrite the list.
                    if (token != _token)
                    {
                        return;
                    }

                    List<SWInstrument> instruments = bob.GetSWInstruments().ToList();
                    if (token != _token)
                    {
                        return;
                    }

                    if (instruments != null)
                    {
                        // An empty instrument set from the exchange is treated as an error, not
                        // stored.
                        if (instruments.Count() == 0)
                        {
                            throw new Exception($"DMA... Exchange Instruments not expected to be empty here. Exchange: {exchangeName}");
                        }

                        _instrumentsExt = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(instruments))!;
                    }
                }
                else
                {
                    throw new Exception("DMA: LoadInstruments... not all params can be null");
                }

                SetFavouriteInstruments();
                InstrumentsUpdated?.Invoke(this, new EventArgs());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the list's own object for a symbol so later reference comparisons in
        /// ChangeInstrument work. It throws when the list is null or empty, or when more than one
        /// entry shares the exchange and SymbolSW.
        /// </summary>
        private SWInstrument_Display? GetActualDisplayInstrumentFromLoadedInstruments(SWInstrument? instrument)
        {
            if (instrument == null)
            {
                return null;
            }

            if (_instrumentsExt == null)
            {
                throw new Exception($"DMA: _instrumentExt == null. selX:{this._selExchangeName}, instX:{instrument.ExchangeName}");
            }

            if (_instrumentsExt.Count() == 0)
            {
                throw new Exception($"DMA: _instrumentExt.Count == 0. selX:{this._selExchangeName}, instX:{instrument.ExchangeName}");
            }

            List<SWInstrument_Display> matches = _instrumentsExt.Where(x => x.ExchangeName == instrument.ExchangeName && x.SymbolSW == instrument.SymbolSW).ToList();
            if (matches.Count() > 1)
            {
                throw new Exception("DMA: More then one instrument found");
            }
            if (matches.Count() == 1)
            {
                return matches[0];
            }

            return null;
        }

        /// <summary>
        /// Each instrument is flagged true if any saved favourite has the same exchange and
        /// SymbolSW, and false otherwise, so removed favourites get cleared too.
        /// </summary>
        private void SetFavouriteInstruments()
        {
            if (_instrumentsExt == null)
            {
                return;
            }

            List<FavouriteSymbol> favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();

            _instrumentsExt.ForEach(x => x.IsFavourite = favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolSW == x.SymbolSW));
        }

        /// <summary>
        /// Selection is compared by reference: the same object returns silently, while an equal
        /// symbol from a reloaded list counts as a change.
        /// </summary>
        private async Task ChangeInstrument(SWInstrument_Display instrument, int token)
        {
            if (instrument == null)
            {
                throw new Exception("Not expecting instrument to be null here");
            }
            if (!_allowInstrumentChanges)
            {
                return;
            }

            if (_selInstrument == instrument)
            {
                return;
            }

            _selInstrument = instrument;
            this.Changed?.Invoke(this, new ChangeEventArgs(token, ChangeType.Instrument));
        }

        /// <summary>
        /// Returns true when the account or the exchange and site changed. With an account, the
        /// exchange and site come from it; otherwise the given exchange with Main is used. For
        /// example, moving from a Bitmex Main account to exchange-only Bitmex raises Account but
        /// keeps the list, and still returns true.
        /// </summary>
        private async Task<bool> ChangeAccountExchange(SandwichManager_Account? account, ExchangeName? exchangeName, int token)
        {
            ExchangeName exchangeName_temp = ExchangeName.Unknown;
            ExchangeSite exchangeSite_temp = ExchangeSite.Main;

            if (account == null && exchangeName == null)
            {
                throw new Exception("DMA: Not both account and axchangeName can be null");
            }

            if (account != null && this._selAccount == account)
            {
                return false;
            }

            bool changed = false;

            if (this._selAccount != account)
            {
                changed = true;

                // Detach before replacing and attach after, so only the current account's
                // instrument updates reach Account_LeverageOrMarginChanged.
                this.AttachToLeverageOrMarginChanged(false);

                this._selAccount = account;

                this.AttachToLeverageOrMarginChanged(true);

                this.Changed?.Invoke(this, new ChangeEventArgs(token, ChangeType.Account));
            }

            exchangeName_temp = account != null ? account.ExchangeName : exchangeName!.Value;
            exchangeSite_temp = account != null ? account.Site : ExchangeSite.Main;

            if (this._selExchangeName != exchangeName_temp || this._selExchangeSite != exchangeSite_temp)
            {
                changed = true;

                this._selExchangeName = exchangeName_temp;
                this._selExchangeSite = exchangeSite_temp;

                // The old exchange's list and selection are invalid now; callers must reload
                // before picking an instrument.
                _instrumentsExt = null!;
                _selInstrument = null;

                this.Changed?.Invoke(this, new ChangeEventArgs(token, ChangeType.Instrument));
                this.Changed?.Invoke(this, new ChangeEventArgs(token, ChangeType.Exchange));
            }

            return changed;
        }

        /// <summary>
        /// Returns the incremented value, which becomes the caller's token for all later checks.
        /// </summary>
        private async Task<int> IssueNewToken()
        {
            try
            {
                await _tokenSemaphore.WaitAsync();
                _token++;
                return _token;
            }
            finally
            {
                _tokenSemaphore.Release();
            }
        }

        /// <summary>
        /// Uses the first favourite for the exchange in settings order. Its Instrument's SymbolSW
        /// is used when present, otherwise its own SymbolSW. SingleOrDefault throws if two loaded
        /// entries match.
        /// </summary>
        private bool ExchangeHasFavourites(ExchangeName exchangeName, out SWInstrument_Display? firstFavouriteInstrument)
        {
            firstFavouriteInstrument = null;

            FavouriteSymbol? favourite = UserSettings.Instance.TradeSettings.Favourites.FirstOrDefault(x => x.ExchangeName == exchangeName);
            if (favourite != null)
            {
                if (favourite.Instrument != null)
                {
                    firstFavouriteInstrument = _instrumentsExt.SingleOrDefault(x => x.ExchangeName == exchangeName && x.SymbolSW == favourite.Instrument.SymbolSW);
                }
                else if (_instrumentsExt?.Count() > 0)
                {
                    firstFavouriteInstrument = _instrumentsExt.SingleOrDefault(x => x.ExchangeName == exchangeName && x.SymbolSW == favourite.SymbolSW);
                }
            }

            return firstFavouriteInstrument != null;
        }

        /// <summary>
        /// Tries three tiers in order and returns the first match of the first tier that has one.
        /// The tiers are perpetual futures containing BTCUSD, then indeterminate futures containing
        /// BTC, then BTC-based pairs containing a per-exchange symbol. For example, on Deribit with
        /// neither kind of future it looks for a pair containing BTCZAR. It returns null when
        /// nothing matches.
        /// </summary>
        private SWInstrument_Display? GetDefaultInstrument()
        {
            List<SWInstrument_Display> instruments = _instrumentsExt.Where(x => x.InstrumentKindSW == InstrumentKindSW.CryptoPerpetualFuture && x.SymbolSW.Contains("BTCUSD")).ToList();
            if (instruments.Count > 0)
            {
                return instruments.First();
            }

            instruments = _instrumentsExt.Where(x => x.InstrumentKindSW == InstrumentKindSW.IndeterminateFuture && x.SymbolSW.Contains("BTC")).ToList();
            if (instruments.Count > 0)
            {
                return instruments.First();
            }

            string instrument = "";

            switch (_selExchangeName)
            {
                case ExchangeName.Coinstore:
                case ExchangeName.PixieXBT:
                case ExchangeName.Deribit:
                    instrument = "BTCZAR"; break;

                default:
                    instrument = "BTCUSD"; break;
            }

            instruments = _instrumentsExt.Where(x => x.InstrumentKindSW == InstrumentKindSW.CryptoCurrencyPair && x.BaseCurrency == "BTC" && x.SymbolSW.Contains(instrument)).ToList();
            if (instruments.Count > 0)
            {
                return instruments.First();
            }

            return null;
        }

        /// <summary>
        /// Does nothing when no account is selected; errors are logged so a failed detach does not
        /// abort the caller.
        /// </summary>
        private void AttachToLeverageOrMarginChanged(bool attach)
        {
            try
            {
                if (this._selAccount == null)
                {
                    return;
                }

                if (attach)
                {
                    _selAccount.SWExchange.AccountInstrumentsUpdated += Account_LeverageOrMarginChanged;
                }
                else
                {
                    _selAccount.SWExchange.AccountInstrumentsUpdated -= Account_LeverageOrMarginChanged;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "AttachToLeverageOrMarginChanged");
            }
        }
    }
}
