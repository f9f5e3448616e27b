/*
 * Tracks which account, exchange, site and instrument a trading form has selected, and moves that
 * selection in ordered steps. Change is the entry point. It issues a new token, switches account
 * or exchange through ChangeAccountExchange, refills the instrument list through LoadInstruments,
 * and then selects an instrument through ChangeInstrument. Changed is raised with the token after
 * each kind of switch. Token checks after the awaits let an older Change that a newer one has
 * overtaken stop before it writes more state. After Initialise, account-load and reload-all
 * progress, settings changes and the selected account's instrument updates re-enter Change or
 * refresh favourite flags, and Dispose removes those subscriptions.
 */
using Google.Authenticator;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace Sandwich.PortfolioManager.Forms.TradeDMA;

/// <summary>
/// The selection fields below are written directly by Change, by its helpers and by the event
/// handlers, and only the token counter is guarded by a semaphore.
/// </summary>
public class SWChangeHelperDMA : IDisposable
{
    /// <summary>
    /// When false, Initialise skips the progress subscriptions and Change ignores any account
    /// passed to it, so it selects by exchange name only.
    /// </summary>
    public bool AccountAware { get; init; } = true;

    /// <summary>
    /// This is the last instrument passed through ChangeInstrument. It is not cleared on an
    /// exchange switch, unlike _selInstrument, so GetDefaultInstrument can look for a similar
    /// instrument on the new exchange.
    /// </summary>
    private SWInstrument_Display? _previouslySelectedInstrument;
    /// <summary>
    /// Holds the loaded instruments as JSON round-tripped copies. ChangeAccountExchange sets it to
    /// null whenever the exchange or site changes, so readers must allow for null.
    /// </summary>
    private List<SWInstrument_Display> _instrumentsExt = new();
    private ExchangeName _defaultExchange = ExchangeName.BitMEX;
    private ExchangeName _selExchangeName;
    private ExchangeSite _selExchangeSite;
    private ISWExchange? _selSWExchange;
    private SWInstrument_Display? _selInstrument;
    /// <summary>
    /// A one-slot semaphore that serialises the increment and read of _token in IssueNewToken.
    /// </summary>
    private SemaphoreSlim _tokenSemaphore = new(1);
    /// <summary>
    /// Holds the token of the most recent Change call. An older call sees a mismatch at its next
    /// check and returns.
    /// </summary>
    private int _token;
    private bool _allowInstrumentChanges = true;
    /// <summary>
    /// Set when a reload-all starts, and used to restore the selection when the reload finishes.
    /// </summary>
    private SWInstrument_Display? _tempInstrument;
    /// <summary>
    /// The args carry the token of the Change that caused the event, together with a ChangeType of
    /// Account, Exchange or Instrument.
    /// </summary>
    public event EventHandler<ChangeEventArgs>? Changed;
    /// <summary>
    /// Raised after each load or skipped load, and also when the by-exchange path empties the list
    /// before loading.
    /// </summary>
    public event EventHandler? InstrumentsUpdated;
    public event EventHandler? InstrumentMarginLeverageChanged;

    public SWChangeHelperDMA()
    {

    }

    /// <summary>
    /// Must run before the helper can react to outside events. Progress subscriptions depend on
    /// AccountAware, while settings changes are always watched so favourite flags stay current.
    /// </summary>
    public void Initialise()
    {
        if (AccountAware)
        {
            WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.Subscribe, Instance_OnSwExchangeLoadChanged);
            WinFormsServiceProvider.SubWay.SubscribeToReloadAllProgress(SWSubscribeType.Subscribe, Instance_OnReloadAll);
        }

        UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
    }

    /// <summary>
    /// Exposes the live field rather than a copy, so it may be null between an exchange switch and
    /// the next load.
    /// </summary>
    public IReadOnlyList<SWInstrument_Display> Instruments => _instrumentsExt;

    public ExchangeName DefaultExchange => _defaultExchange;

    public ExchangeName SelectedExchange => _selExchangeName;

    public ExchangeSite SelectedSite => _selExchangeSite;

    public ISWExchange? SelectedSWExchange => _selSWExchange;

    public SWInstrument_Display? SelectedInstrument => _selInstrument;

    public int Token => _token;

    /// <summary>
    /// Three paths exist: an account is given, or only an instrument, or only an exchange name.
    /// Example: Change(null, null, X), with X neither All nor None, clears any account, switches to
    /// X on the live site, loads its instruments and selects a default one. All tells it to resolve
    /// the exchange from the account or the instrument.
    /// </summary>
    public async Task Change(ISWExchange? swExchange, ISWInstrument? instrument, ExchangeName? selectedExchange = null)
    {
        ExchangeName exchangeName = selectedExchange ?? _selExchangeName;
        // The token is issued before any await so that a later call's token supersedes this one at
        // every later check.
        int token = await IssueNewToken();

        // With a known account, switch to it, reload its instruments if the account or market
        // changed or the list was cleared, and then select the matching instrument or a default.
        if (AccountAware && swExchange is not null)
        {
            // (1) - we at least know the account

            // (2) - attach if not at to margin or leverage changes

            // (3) - change account exchange and possibly site

            if (await ChangeAccountExchange(swExchange, null, token) || _instrumentsExt == null)
            {
                // (4) - load instruments
                await LoadInstruments(swExchange, null, null, token);
            }

            // (5) - change instrument 

            var displayInstrument = GetActualDisplayInstrumentFromLoadedInstruments(instrument);
            // The value is null when no instrument was given or it is absent from the account's
            // list. The fallback keeps a selection, and ChangeInstrument throws if the default is
            // also null.
            if (displayInstrument != null)
            {
                await ChangeInstrument(displayInstrument, token);
            }
            else
            {
                await ChangeInstrument(GetDefaultInstrument(), token);
            }


        }
        else
        {
            // There is an instrument but no usable account. Prefer a loaded account for the
            // instrument's exchange, and otherwise switch by exchange name to its live site.
            if (instrument is not null)
            {
                // (1) - attempt to get an ISWExchange based on instrument (only if it is loaded, and only if it is the only instrument loaded for that exchange)
                ISWExchange? swExchange2 = null;

                if (AccountAware)
                {
                    // Gives a Live account, otherwise a Test one, otherwise null.
                    swExchange2 = GetSingleLoadedAccount(instrument.ExchangeName);
                }

                // (2) - other wise load all instruments for exchange instrument and change to that instrument only 

                if (swExchange2 is not null)
                {
                    // (1) - token check

                    if (token != _token)
                    { return; }

                    // (2) - change to account and instrument.. and return

                    await Change(swExchange2, instrument, ExchangeName.All);

                    // The recursive Change issued a newer token and did all the work, so this call
                    // has nothing left to do.
                    return;
                }

                // (1) - change the account exchange

                await ChangeAccountExchange(null, instrument.ExchangeName, token);

                // - (1) - token check

                if (token != _token)
                { return; }

                // (2) - load instruments

                await LoadInstruments(null, instrument.ExchangeName, ExchangeSite.Live, token);

                // - (1) - token check

                if (token != _token)
                { return; }

                // (3) - set instrument

                var displayInstrument = GetActualDisplayInstrumentFromLoadedInstruments(instrument);

                // The list was just loaded for this instrument's own exchange on the live site, so
                // a missing match raises an exception to the caller.
                if (displayInstrument == null)
                    throw new Exception("DMA: CHANGE! not expecting the instrument to be null here");

                // - (1) - token check

                if (token != _token)
                { return; }

                // A final token check has passed, so this call is still the latest one.
                await ChangeInstrument(displayInstrument, token);
            }
            else if (exchangeName != ExchangeName.All && exchangeName != ExchangeName.None)
            {
                // (1) - attempt to get an ISWExchange based on instrument (only if it is loaded, and only if it is the only instrument loaded for that exchange)

                ISWExchange? swExchange2 = null;

                if (AccountAware && instrument is not null)
                {
                    swExchange2 = GetSingleLoadedAccount(instrument.ExchangeName);
                }

                // (2) - if ISWExchange is found - then change to that ISWExchange

                if (swExchange2 is not null)
                {
                    // The recursive Change issues a newer token, which also makes this call's
                    // token stale.
                    await Change(swExchange2, null, ExchangeName.All);
                    return;
                }

                // (3) - change the account exchange

                var accountChanged = await ChangeAccountExchange(null, exchangeName, token);

                // - (1) - token check

                if (token != _token)
                { return; }

                // (4) - load instruments

                if (accountChanged)
                {
                    // An empty list, rather than null, lets LoadInstruments' skip check fail so a
                    // fetch happens. Listeners are told first so they clear their view during the
                    // load.
                    _instrumentsExt = new();
                    InstrumentsUpdated?.Invoke(this, new EventArgs());

                    await LoadInstruments(null, exchangeName, ExchangeSite.Live, token);

                    // - (1) - token check

                    if (token != _token)
                    { return; }
                }

                // (5) - change instrument

                await ChangeInstrument(GetDefaultInstrument(), token);

            }
        }
    }

    /// <summary>
    /// Clears the selection fields first so that ChangeAccountExchange and ChangeInstrument see
    /// differences and raise Changed again. The saved account, instrument and exchange are then
    /// replayed through Change.
    /// </summary>
    public async Task Reload()
    {
        SWInstrument_Display? selectedInstrument = _selInstrument;
        ExchangeName exchangeName = _selExchangeName;

        var account = _selSWExchange;

        _selInstrument = null;
        _selExchangeName = ExchangeName.All;
        _selSWExchange = null;

        await Change(account, selectedInstrument, exchangeName);
    }

    /// <summary>
    /// Clearing _selInstrument defeats the equality check in ChangeInstrument, so the given
    /// instrument is selected again and Changed fires.
    /// </summary>
    public async Task ReloadInstrument(SWInstrument_Display instrument)
    {
        _selInstrument = null;
        await Change(_selSWExchange, instrument, _selExchangeName);
    }

    /// <summary>
    /// Only accounts reporting fully loaded and ready count. The site is not filtered here.
    /// </summary>
    public List<ISWExchange> GetLoadedAccounts(ExchangeName exchangeName)
    {
        return WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().ToList().Where(x => x.SWExchangeInfo.IsFullyLoadedAndReady && x.SWExchangeInfo.KeyDTO.ExchangeName == exchangeName).ToList();
    }

    /// <summary>
    /// Chooses among possibly several loaded accounts: the first on the Live site, otherwise the
    /// first on Test. An empty list, or accounts only on other sites, yields null.
    /// </summary>
    private ISWExchange? GetSingleLoadedAccount(ExchangeName exchangeName)
    {
        var loadedAccountsForExch = GetLoadedAccounts(exchangeName);

        if (loadedAccountsForExch.Count() > 0)
        {
            var prime = loadedAccountsForExch.FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.Site == ExchangeSite.Live);

            if (prime != null)
            {
                return prime;
            }

            var spot = loadedAccountsForExch.FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.Site == ExchangeSite.Test);

            if (spot != null)
            {
                return spot;
            }
        }

        return null;
    }

    /// <summary>
    /// With an account, its instruments are taken. Otherwise the exchange's instruments for the
    /// given site are fetched, unless the current list already belongs to that pair. Favourite
    /// flags are set and InstrumentsUpdated is raised even when the fetch was skipped, but not when
    /// a token check returns early.
    /// </summary>
    private async Task LoadInstruments(ISWExchange? swWExchange, ExchangeName? exchangeName, ExchangeSite? exchangeSite, int token)
    {
        if (swWExchange != null)
        {
            var instruments = swWExchange.GetAccountInstruments();
            string json = JsonConvert.SerializeObject(instruments);
            // The JSON round trip turns the account's instrument objects into new
            // SWInstrument_Display instances, so flags set later do not touch the source objects.
            _instrumentsExt = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(json);
        }
        else if (exchangeName.HasValue && exchangeSite.HasValue)
        {
            // Only the first item is checked, so the list is treated as holding a single exchange
            // and site.
            if (_instrumentsExt?.Count > 0 && _instrumentsExt[0].ExchangeName == exchangeName && _instrumentsExt[0].ExchangeSite == exchangeSite)
            {
                // no need
            }
            else
            {
                // Other Change calls may run during this await, hence the token check right after
                // it.
                var exchange = await WinFormsServiceProvider.SubWay.GetBob(exchangeName.Value, exchangeSite.Value, true);

                // (1) - token check

                if (token != _token)
                { return; }

                var instruments = exchange.GetSWInstruments().ToList();

                // (2) - token check

                if (token != _token)
                { return; }

                // An exchange with no instruments stops the change with an exception instead of
                // leaving an empty list.
                if (instruments != null && instruments.Count() == 0)
                {
                    throw new Exception($"DMA... Exchange Instruments not expected to be empty here. Exchange: {exchangeName}");
                }

                _instrumentsExt = JsonConvert.DeserializeObject<List<SWInstrument_Display>>(JsonConvert.SerializeObject(instruments));
            }

        }
        else
        {
            // Reached when there is no account and either the name or the site is missing.
            throw new Exception("DMA: LoadInstruments... not all params can be null");
        }

        SetFavouriteInstruments();

        InstrumentsUpdated?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Maps any ISWInstrument to the loaded list's own object by exchange name and SymbolSW. Null
    /// input or no match gives null. A null or empty list, or more than one match, throws.
    /// </summary>
    private SWInstrument_Display? GetActualDisplayInstrumentFromLoadedInstruments(ISWInstrument? instrument)
    {
        if (instrument is null)
        {
            return null;
        }

        if (_instrumentsExt == null)
        {
            throw new Exception($"DMA: _instrumentExt == null. selX:{_selExchangeName}, instX:{instrument.ExchangeName}");
        }


        if (_instrumentsExt.Count() == 0)
        {
            throw new Exception($"DMA: _instrumentExt.Count == 0. selX:{_selExchangeName}, instX:{instrument.ExchangeName}");
        }

        var instr = _instrumentsExt.Where(x => x.ExchangeName == instrument.ExchangeName && x.SymbolSW == instrument.SymbolSW).ToList();

        if (instr.Count() > 1)
        {
            throw new Exception("DMA: More then one instrument found");
        }

        if (instr.Count() != 0)
        {
            return instr[0];
        }

        return null;
    }

    /// <summary>
    /// Marks each loaded item whose exchange name and SymbolSW appear among the user's favourites.
    /// Items not found have their flag reset to false.
    /// </summary>
    private void SetFavouriteInstruments()
    {
        if (_instrumentsExt == null)
        {
            return;
        }

        var favourites = UserSettings.Instance.TradeSettings.Favourites.ToList();

        _instrumentsExt.ForEach(x =>
        {
            x.IsFavourite = favourites.Exists(f => f.ExchangeName == x.ExchangeName && f.SymbolSW == x.SymbolSW);
        });
    }

    /// <summary>
    /// Sets both the current and the remembered instrument and raises Changed of kind Instrument.
    /// Selecting the instrument that is already current does nothing, and a null instrument throws.
    /// </summary>
    private Task ChangeInstrument(SWInstrument_Display? instrument, int token)
    {
        if (instrument == null)
            throw new Exception("Not expecting instrument to be null here");

        if (!_allowInstrumentChanges)
            return Task.CompletedTask;

        if (_selInstrument == instrument)
        {
            return Task.CompletedTask;
        }

        _selInstrument = instrument;
        _previouslySelectedInstrument = instrument;

        Changed?.Invoke(this, new(token, ChangeType.Instrument));

        return Task.CompletedTask;
    }

    /// <summary>
    /// Returns true if the account changed, or if the exchange/site pair changed. Example: no
    /// account is selected and exchange A is live, and the call is (null, B). The account is
    /// unchanged but the exchange differs, so the list and instrument are cleared, Changed fires
    /// Instrument then Exchange, and the method returns true.
    /// </summary>
    private async Task<bool> ChangeAccountExchange(ISWExchange? swExchange, ExchangeName? exchangeName, int token)
    {
        ExchangeName exch;
        ExchangeSite site;

        if (swExchange == null && exchangeName == null) throw new Exception("DMA: Not both account and axchangeName can be null");

        if (swExchange != null && _selSWExchange == swExchange)
        {
            return false;
        }

        bool changed = false;

        // Moving from an account to none also counts. Detaching must happen before the field is
        // overwritten, because AttachToLeverageOrMarginChanged acts on the field.
        if (_selSWExchange != swExchange)
        {
            changed = true;

            // (1) - detatch 

            await AttachToLeverageOrMarginChanged(false);

            // (2) - account chnaged

            _selSWExchange = swExchange;

            // (3) - attach

            await AttachToLeverageOrMarginChanged(true);

            Changed?.Invoke(this, new(token, ChangeType.Account));
        }

        exch = swExchange != null ? swExchange.SWExchangeInfo.KeyDTO.ExchangeName : exchangeName!.Value;
        // Without an account, the site is always Live.
        site = swExchange != null ? swExchange.SWExchangeInfo.KeyDTO.Site : ExchangeSite.Live;

        if (_selExchangeName != exch || _selExchangeSite != site)
        {
            changed = true;

            // (4) - market chnaged

            _selExchangeName = exch;
            _selExchangeSite = site;

            // (5) - deselect instrument

            _instrumentsExt = null;
            // Clearing the instrument ensures the next ChangeInstrument call raises Changed, even
            // for an instrument with the same symbol.
            _selInstrument = null;

            Changed?.Invoke(this, new(token, ChangeType.Instrument));
            Changed?.Invoke(this, new(token, ChangeType.Exchange));
        }

        return changed;
    }

    /// <summary>
    /// The semaphore gives concurrent callers distinct, increasing values. Example: two calls
    /// receive 5 and 6, and only the holder of 6 passes later checks.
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
    /// Picks one of the exchange's favourites. Among BTC-based favourites it prefers the set in
    /// fut, then perp, then any BTC one, and otherwise takes the exchange's first favourite. The
    /// choice is then looked up in the loaded list by SymbolSW, read from its Instrument when
    /// present.
    /// </summary>
    private bool ExchangeHasFavourites(ExchangeName exchangeName, out SWInstrument_Display? firstFavouriteInstrument)
    {
        firstFavouriteInstrument = null;
        FavouriteSymbol? favourite = null;

        var favsInExchange = UserSettings.Instance.TradeSettings.Favourites.Where(x => x.ExchangeName == exchangeName);

        if (!favsInExchange.Any())
        {
            return false;
        }

        var btcExchange = favsInExchange.Where(x => x.BaseCurrency == "BTC");
        var fut = btcExchange.Where(x => x.Instrument?.GetInstrumentKindSW() == InstrumentKindSW.Linear_Perp);
        var perp = btcExchange.Where(x => x.Instrument?.GetInstrumentKindSW() == InstrumentKindSW.Spot);

        if (fut.Any())
        {
            favsInExchange = fut;
        }
        else if (perp.Any())
        {
            favsInExchange = perp;
        }
        else if (btcExchange.Any())
        {
            favsInExchange = btcExchange;
        }

        favourite = favsInExchange.FirstOrDefault();

        if (favourite != null)
        {
            if (favourite.Instrument != null)
            {
                firstFavouriteInstrument = _instrumentsExt.SingleOrDefault(x => x.ExchangeName == exchangeName && x.SymbolSW == favourite.Instrument.SymbolSW);
            }
            else if (_instrumentsExt?.Count > 0)
            {
                firstFavouriteInstrument = _instrumentsExt?.SingleOrDefault(x => x.ExchangeName == exchangeName && x.SymbolSW == favourite.SymbolSW);
            }
        }

        return firstFavouriteInstrument != null;
    }

    /// <summary>
    /// Tries, in order: the previous instrument's SymbolSW; the same kind, display base and quote
    /// currency; the same kind and display base. After those come a BTC Linear_Perp with USDT in
    /// the symbol, then one with USDC, then a BTC Spot containing USD, and last a BTC Linear_Future
    /// containing a pair name that depends on the exchange. Null means nothing matched, and
    /// ChangeInstrument turns that into an exception.
    /// </summary>
    private SWInstrument_Display? GetDefaultInstrument()
    {
        SWInstrument_Display? instrument = null;

        if (_previouslySelectedInstrument != null)
        {
            // (1) - exact symbol match

            instrument = _instrumentsExt.Where(x => x.SymbolSW == _previouslySelectedInstrument.SymbolSW).FirstOrDefault();

            if (instrument != null)
            {
                return instrument;
            }

            // (2) - instrumentkind, base currency and quote currency match 

            instrument = _instrumentsExt.Where(x => x.GetInstrumentKindSW() == _previouslySelectedInstrument.GetInstrumentKindSW() && x.SWDisplayBaseCurrency == _previouslySelectedInstrument.SWDisplayBaseCurrency).Where(x => x.QuoteCurrency == _previouslySelectedInstrument.QuoteCurrency).FirstOrDefault();

            if (instrument != null)
            {
                return instrument;
            }

            // (3) - same instrumentkind, base currency

            instrument = _instrumentsExt.Where(x => x.GetInstrumentKindSW() == _previouslySelectedInstrument.GetInstrumentKindSW() && x.SWDisplayBaseCurrency == _previouslySelectedInstrument.SWDisplayBaseCurrency).FirstOrDefault();

            if (instrument != null)
            {
                return instrument;
            }
        }

        var perpsBTC = _instrumentsExt.Where(x => x.GetInstrumentKindSW() == InstrumentKindSW.Linear_Perp && x.BaseCurrency == "BTC").ToList();

        // (1) - attempt to find a BTCUSD + perp mask

        instrument = perpsBTC.FirstOrDefault(x => x.SymbolSW.Contains("USDT"));

        if (instrument != null)
        {
            return instrument;
        }

        // (2) - attempt to find a BTCUSDC + perp mask

        instrument = perpsBTC.FirstOrDefault(x => x.SymbolSW.Contains("USDC"));

        if (instrument != null)
        {
            return instrument;
        }

        // (3) - attempt to find a BTCUSD + swap mask

        var swaps = _instrumentsExt.Where(x => x.GetInstrumentKindSW() == InstrumentKindSW.Spot && x.BaseCurrency == "BTC").ToList();

        instrument = swaps.FirstOrDefault(x => x.SymbolSW.Contains("USD"));

        if (instrument != null)
        {
            return instrument;
        }

        string currPairName = "";

        // The three exchange names listed look for BTCZAR, and every other exchange looks for
        // BTCUSD.
        switch (_selExchangeName)
        {
            case ExchangeName.Luno:
            case ExchangeName.VALR:
            case ExchangeName.AltCoinTrader:
                currPairName = "BTCZAR";
                break;
            default:
                currPairName = "BTCUSD";
                break;
        }

        // (4) - attempt to find a btczar or btc usd future based on exchange 

        var futs = _instrumentsExt.Where(x => x.GetInstrumentKindSW() == InstrumentKindSW.Linear_Future && x.BaseCurrency == "BTC" && x.SymbolSW.Contains(currPairName)).ToList();

        if (futs.Count > 0)
        {
            return futs.First();
        }

        return null;
    }

    /// <summary>
    /// Subscribes or unsubscribes the handler on the selected account, or does nothing when no
    /// account is selected. Failures are logged instead of thrown, so an account switch can carry
    /// on.
    /// </summary>
    private async Task AttachToLeverageOrMarginChanged(bool attach)
    {
        try
        {
            if (_selSWExchange == null)
            {
                return;
            }

            if (attach)
            {
                _selSWExchange!.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.Subscribe, Account_LeverageOrMarginChanged);
            }
            else
            {
                _selSWExchange!.SubscribeToAccountInstrumentsUpdated(SWSubscribeType.UnSubscribe, Account_LeverageOrMarginChanged);
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error(ex, nameof(AttachToLeverageOrMarginChanged));
        }
    }

    /// <summary>
    /// This is an async void event handler, so exceptions are caught here and logged. A failure
    /// while logging is swallowed.
    /// </summary>
    private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
    {
        try
        {
            SetFavouriteInstruments();
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnSettingsChanged));
            }
            catch (Exception)
            { }
        }
    }

    /// <summary>
    /// On Started, the selected instrument is remembered and the selection moves by name to a fixed
    /// exchange without an account. On Done, Change returns to the remembered instrument, which may
    /// attach a newly loaded account.
    /// </summary>
    private async Task Instance_OnReloadAll(ReloadAllDTO e)
    {
        try
        {
            if (e.Status == ReloadAllStatus.Started)
            {
                if (_selInstrument != null)
                {
                    // remember the current selected instrument
                    _tempInstrument = _selInstrument;
                }

                await Change(null, null, ExchangeName.BitMEX);
            }

            if (e.Status == ReloadAllStatus.Done)
            {
                if (_tempInstrument == null)
                {
                    return;
                }

                await Change(null, _tempInstrument, ExchangeName.All);
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnReloadAll));
        }
    }

    /// <summary>
    /// If no account is selected but an exchange is, a loaded account for that exchange is adopted
    /// and the current instrument kept. If the selected account is no longer loaded, the selection
    /// falls back to exchange-only with the same instrument.
    /// </summary>
    private async Task Instance_OnSwExchangeLoadChanged(SWExchangeLoadProgressDTO e)
    {
        try
        {
            if (_selSWExchange == null)
            {
                if (_selExchangeName == ExchangeName.All || _selExchangeName == ExchangeName.None)
                {
                    return;
                }

                var acc = GetSingleLoadedAccount(_selExchangeName);

                if (acc == null)
                {
                    return;
                }

                await Change(acc, _selInstrument, ExchangeName.All);
            }
            else
            {
                var accs = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();

                if (accs.Contains(_selSWExchange) == false)
                {
                    await Change(null, _selInstrument, ExchangeName.All);
                }
            }
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnSwExchangeLoadChanged));
        }
    }

    /// <summary>
    /// Reloads the account's instruments using the current token. If the notification lists the
    /// selected instrument's HashCode, the fresh copy is reselected through ReloadInstrument and
    /// InstrumentMarginLeverageChanged is raised.
    /// </summary>
    private async Task Account_LeverageOrMarginChanged(AccountInstrumentsNotification aiNotification)
    {
        try
        {
            if (_selInstrument == null)
            {
                // nothing to worry about here
                return;
            }

            if (_selSWExchange == null)
            {
                // because account is null that means account is undefined (swchange allowed to change account for the xchange even for the same exchange)
                return;
            }

            // (1) - load more instruments

            await LoadInstruments(_selSWExchange, null, null, _token);

            // Comparison is by HashCode, so notifications about other instruments only refresh the
            // list.
            if (aiNotification.AddedOrUpdated.Select(x => x.HashCode).ToHashSet().Contains(_selInstrument.HashCode) == false)
            {
                return;
            }

            // (2) - get the new instrument defintion

            var displayInstrument = GetActualDisplayInstrumentFromLoadedInstruments(_selInstrument);

            if (displayInstrument == null)
            {
                return;
            }

            await ReloadInstrument(displayInstrument);

            InstrumentMarginLeverageChanged?.Invoke(this, new EventArgs());
        }
        catch (Exception ex)
        {
            await WinFormsServiceProvider.Logger.Error(ex, nameof(Account_LeverageOrMarginChanged));
        }
    }

    /// <summary>
    /// Removes the account handler, both progress subscriptions and the settings handler. The
    /// progress unsubscriptions run even when AccountAware was false.
    /// </summary>
    public void Dispose()
    {
        AttachToLeverageOrMarginChanged(false);
        WinFormsServiceProvider.SubWay.SubscribeToSWExchangeLoadProgress(SWSubscribeType.UnSubscribe, Instance_OnSwExchangeLoadChanged);
        WinFormsServiceProvider.SubWay.SubscribeToReloadAllProgress(SWSubscribeType.UnSubscribe, Instance_OnReloadAll);
        UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
    }
}
