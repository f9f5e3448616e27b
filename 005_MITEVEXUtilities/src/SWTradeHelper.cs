/*
 * Tracks live market data for one account instrument and turns a quantity typed in one unit into
 * matching base, quote, user, contract and multiplier quantities, each with a status and feedback
 * text. Init waits until the online monitor reports online, then takes the manager semaphore to
 * mark initialisation, fetches _bob from _subway and subscribes callbacks for BBO, prices, trades,
 * trade metadata and the default-currency order book. Those callbacks fill the price properties,
 * _lastTrade and the order-book snapshots, and raise the matching events. SetQty goes through
 * ValidateQty to CalculateDetailQuantities, which takes the price from GetPriceForValidation and
 * picks a ValidateDefaultQty_ method by the instrument's DefaultQuantityCurrencyType before the
 * results are stored. A one-shot timer, re-armed after each tick, recomputes pre-trade metrics,
 * and Dispose waits for a running Init before unsubscribing and stopping the timer.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Text;

namespace MITEVEX.Utilities;

/// <summary>
/// Built through the internal constructor for one instrument; Init works with SWTradeHelperManager,
/// taking its static SWTradeHelperManagerSemaphore before it marks initialisation or removes itself
/// from the manager's list.
/// </summary>
public class SWTradeHelper : ISWTradeHelper
{
    /// <summary>
    /// Collaborators fixed at construction: the converter does every cross-currency step in the
    /// quantity calculations, the settings service supplies the user currency through
    /// GetUserBaseCurrency, and _subway hands out _bob during Init.
    /// </summary>
    private ILogger _logger;
    private ITheCurrencyConverter _theCurrencyConverter;
    private IEngineSettingsService _engineSettingsService;
    private ISubWay _subway;

    /// <summary>
    /// Init polls OnlineAtLastCheck every 100 ms and subscribes to nothing until it reports true.
    /// </summary>
    private readonly OnlineMonitor _onlineMonitor;
    /// <summary>
    /// Runs as a one-shot timer: each arming passes Timeout.Infinite as the period, and
    /// PreTradeMetricTimer_Tick re-arms it only after its work is done, so ticks never overlap.
    /// Dispose stops, disposes and nulls it, which turns the tick's null-conditional re-arm into a
    /// no-op.
    /// </summary>
    private System.Threading.Timer? _preTradeMetricTimer;
    /// <summary>
    /// Used as the due time for the first tick and for every re-arm; because each delay starts
    /// after the previous tick has finished, metrics are recomputed at most about twice a second.
    /// </summary>
    private int _preTradeMetricTimerInterval = 500; // we want this quite fast though performance will be impacted.


    public DateTime? ReturnTimeStampUTC { get; internal set; } = null;
    /// <summary>
    /// Read by Init: if it is true while Init is still waiting to go online, or once Init holds the
    /// manager semaphore, the helper removes itself from the manager's list and returns without
    /// subscribing.
    /// </summary>
    public bool Returned { get; internal set; } = false;
    /// <summary>
    /// Nulls the backing delegates of these field-like events, which detaches all their handlers at
    /// once; this works only inside the declaring class, where the event name refers to the
    /// delegate field.
    /// </summary>
    internal void ClearAllEvents()
    {
        OnUsageChanged = null; // take it off - we return because item removed from usage list so we do not need to stay subscribed
        OnBBOChanged = null;
        OnPricesChanged = null;
        OnTradeMetaDatumChanged = null;
        OnSelectedCurrencyOBChanged = null;
        OnRecentTrade = null;
    }

    // Inputs: Basic Info and Pre Populated Supplied Quantities for Calculations
    public AccountInstrumentDTO Instrument { get; private set; } = null;
    /// <summary>
    /// Null until Init fetches it from _subway. ChangeOrderbookQtyCurrency returns early while it
    /// is null, the out-of-the-money price methods call Init first, and Dispose sends unsubscribes
    /// only when it was obtained.
    /// </summary>
    private IBob? _bob = null;

    /// <summary>
    /// Initialised is set after every subscription succeeds, or when Init finds the helper already
    /// disposing; InitialisationError is set when a subscription step throws; InitialisedCalled is
    /// set under the manager semaphore once Init goes on to subscribe. Dispose polls these three
    /// together, so each assignment has to stay where it is.
    /// </summary>
    public bool Initialised { get; private set; } = false;
    public bool InitialisationError { get; private set; } = false;
    public bool InitialisedCalled { get; private set; } = false;

    /// <summary>
    /// Printed as the first line of ReportDiagnostics.
    /// </summary>
    public string CallerName { get; internal set; }


    private List<object> _refs = new List<object>();
    public int RefCount => _refs.Count();

    /// <summary>
    /// Set as the very first step of Dispose; Init reads it while holding _initSlim and skips
    /// subscribing when it is true.
    /// </summary>
    public bool Disposing { get; private set; } = false;

    /// <summary>
    /// PreTradeMetrics.Update reports whether anything changed, and OnPreTradeMetricsChanged is
    /// raised only then.
    /// </summary>
    public SWPreTradeMetrics PreTradeMetrics { get; private set; } = new SWPreTradeMetrics();
    /// <summary>
    /// The last computed detail for each unit. ValidateQty replaces all five together after each
    /// calculation, and GetQtyToTrade, GetPercentageOf24HrVol and the diagnostics read them.
    /// ConvertCurrencyType computes the same details without storing them here.
    /// </summary>
    public SWTradeQtyDetail QtyBase { get; private set; } = new SWTradeQtyDetail();
    public SWTradeQtyDetail QtyQuote { get; private set; } = new SWTradeQtyDetail();
    public SWTradeQtyDetail QtyUser { get; private set; } = new SWTradeQtyDetail();
    public SWTradeQtyDetail QtyContracts { get; private set; } = new SWTradeQtyDetail();
    public SWTradeQtyDetail QtyMultiplier { get; private set; } = new SWTradeQtyDetail();

    /// <summary>
    /// Positional record, so deconstruction depends on this order: base, quote, user, contracts,
    /// multiplier. CalculateDetailQuantities and its callers deconstruct in exactly this order, and
    /// the contract method puts its default-currency detail in the fourth slot.
    /// </summary>
    private record Quantities(SWTradeQtyDetail QtyBase, SWTradeQtyDetail QtyQuote, SWTradeQtyDetail QtyUser, SWTradeQtyDetail QtyContracts, SWTradeQtyDetail QtyMultiplier);


    /// <summary>
    /// Initial count 1, so only one Init at a time gets past WaitAsync; a second caller waits, then
    /// finds Initialised set and returns without subscribing again.
    /// </summary>
    private SemaphoreSlim _initSlim = new SemaphoreSlim(1);

    // constructor
    internal SWTradeHelper(ILogger logger, ITheCurrencyConverter theCurrencyConverter, IEngineSettingsService engineSettingsService, ISubWay subway, OnlineMonitor onlineMonitor, AccountInstrumentDTO instrument)
    {
        // Only stores dependencies and arms the timer. Nothing is subscribed until Init runs, so
        // prices, BBO and order books stay null until then.
        _logger = logger;
        _theCurrencyConverter = theCurrencyConverter;
        _engineSettingsService = engineSettingsService;
        _subway = subway;
        _onlineMonitor = onlineMonitor;
        Instrument = instrument;

        // The timer is created without a due time, so it does nothing until Change arms it for a
        // single tick after the interval.
        _preTradeMetricTimer = new System.Threading.Timer(PreTradeMetricTimer_Tick);
        _preTradeMetricTimer?.Change(_preTradeMetricTimerInterval, Timeout.Infinite);

    }


    /// <summary>
    /// OnBBOChanged, OnPricesChanged, OnTradeMetaDatumChanged, OnRecentTrade and the two order-book
    /// events are raised from the _bob subscription callbacks; OnPreTradeMetricsChanged is raised
    /// from NotifyIfPreTradeMetricsChanged, which also runs on the timer's thread-pool thread.
    /// </summary>
    public event EventHandler? OnUsageChanged;
    public event EventHandler? OnBBOChanged;
    public event EventHandler? OnPricesChanged;
    public event EventHandler? OnTradeMetaDatumChanged;
    public event EventHandler<OrderBookSnapshot>? OnSelectedCurrencyOBChanged;
    public event EventHandler<OrderBookSnapshot>? OnDefaultCurrencyOBChanged;
    public event EventHandler<SWTradeDTO>? OnRecentTrade;
    public event EventHandler? OnPreTradeMetricsChanged;

    /// <summary>
    /// The user's limit price; GetPriceForValidation prefers it over the mid price only for limit
    /// orders and only when it is non-zero.
    /// </summary>
    public decimal? Price { get; set; }

    /// <summary>
    /// Overwritten together by CallBack_Prices, including with null when the feed carries no value.
    /// </summary>
    public decimal? LastPrice { get; private set; } = null;
    public decimal? IndexPrice { get; private set; } = null;
    public decimal? MarkPrice { get; private set; } = null;

    /// <summary>
    /// Written only by UpdateBBOandFireEvent. GetPriceForValidation needs both to be positive
    /// before it returns a mid price.
    /// </summary>
    public decimal? Bid { get; private set; } = null;
    public decimal? Ask { get; private set; } = null;

    public decimal? High24Hr { get; private set; }
    public decimal? Low24Hr { get; private set; }
    public decimal? Change24Hr { get; private set; }
    /// <summary>
    /// Filled by CallBack_TradeMetaDatum, which always sets Volume24HrCurrency to the default
    /// quantity currency; GetPercentageOf24HrVol uses that currency to pick which stored quantity
    /// to divide by the volume.
    /// </summary>
    public decimal? Volume24Hr { get; private set; } = null;
    public string? Volume24HrCurrency { get; private set; } = null;
    public decimal? Volume24HrUserCurrency { get; private set; } = null;

    /// <summary>
    /// OpenInterest arrives in the default quantity currency; OpenInterestUserCurrency is derived
    /// from it through ConvertCurrencyType each time metadata arrives.
    /// </summary>
    public decimal? OpenInterest { get; private set; } = null;
    public decimal? OpenInterestUserCurrency { get; private set; } = null;
    public string? OpenInterestCurrency { get; private set; } = null;

    public decimal? FundingRate { get; private set; } = null;
    public DateTime? FundingRateTime { get; private set; } = null;
    public decimal? FundingAPR { get; private set; } = null;

    public BuySell Side { get; set; }
    /// <summary>
    /// OrderType selects the price GetPriceForValidation uses and which maximums
    /// PerformDefaultCurrencyChecks applies; TimeInForce is passed to the max-size helpers and
    /// named in the limit messages for IOC and FOK.
    /// </summary>
    public OrderType OrderType { get; set; }
    public TimeInForce TimeInForce { get; set; }

    public bool IsAlgoOrder { get; set; } = false;
    /// <summary>
    /// When true, PerformDefaultCurrencyChecks judges a market order by the limit-order maximums
    /// instead of the market ones.
    /// </summary>
    public bool MaxSlippageSet { get; set; } = false;

    // other methods

    public bool IsCorrectInstrument(IAccountInstrument instrument)
    {
        // Identity test on exchange name, site, exchange symbol and instrument kind; a null on
        // either side gives false. SymbolSW is not compared here, while ResetInstrument compares
        // on SymbolSW instead of the exchange symbol.
        if (Instrument == null) return false;
        if (instrument == null) return false;
        if (Instrument.ExchangeName != instrument.ExchangeName) return false;
        if (Instrument.ExchangeSite != instrument.ExchangeSite) return false;
        if (Instrument.SymbolExchange != instrument.SymbolExchange) return false;
        if (Instrument.ExchangeInstrumentKind != instrument.ExchangeInstrumentKind) return false;

        return true;
    }

    /// <summary>
    /// The three delegates read this helper's state when ExchangeUtils invokes them, not when they
    /// are created: the validation price, the stored QtyQuote value and the latest default-currency
    /// order book, each wrapped in a completed task.
    /// </summary>
    public Task<List<SWPlaceOrder>> GetCorrectlySizedOrders(SWPlaceOrder swOrder)
    {
        Func<Task<decimal?>> PriceFunc = () => { return Task.FromResult(GetPriceForValidation()); };
        Func<Task<decimal?>> DefaultQtyFunc = () => { return Task.FromResult(this.QtyQuote?.Value); };
        Func<Task<OrderBookSnapshot>> OBFunc = () => { return Task.FromResult(_lastOBSnapshotDefaultCurrency); };

        return ExchangeUtils.GetCorrectlySizedOrders(_theCurrencyConverter, Instrument, swOrder, PriceFunc, DefaultQtyFunc, OBFunc);
    }

    /// <summary>
    /// Returns true outright when the instrument has no step size. Otherwise value is converted
    /// into the default quantity currency, or for contract instruments into the multiplier currency
    /// with the step scaled by the multiplier, and it passes only if it reaches one step. Example:
    /// step 1 and multiplier 10 give a minimum of 10, so a value converting to 7 gives false and
    /// one converting to 12 gives true. A null conversion or null ReturnedValue gives false.
    /// </summary>
    public async Task<bool> CanIncrementQuantity(string fromCurrency, decimal value)
    {
        if (!Instrument.QuantityStepSize.HasValue) return true; // this applies to all except Deribit futures

        decimal minIncrement = Instrument.QuantityStepSize.Value;
        string convertTo = Instrument.GetDefaultQuantityCurrency();
        if (Instrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
        {
            if (!Instrument.Multiplier.HasValue) throw new Exception("Multiplier not set for Instrument where DefaultQuantityCurrencyType is CurrencyType.Contracts. Please log a request to have this fixed.");
            minIncrement = minIncrement * Instrument.Multiplier.Value;
            convertTo = Instrument.GetMultiplierCurrency();
        }

        var conversion = await _theCurrencyConverter.ConvertCurrency(fromCurrency, convertTo, value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
        if (conversion == null) return false;
        if (!conversion.ReturnedValue.HasValue) return false;

        if (conversion.ReturnedValue.Value < minIncrement) return false;

        return true;
    }

    /// <summary>
    /// Runs the full calculation for the supplied unit and returns one detail, leaving the stored
    /// Qty properties and events untouched. SettlementCurrency and any unlisted type return an
    /// empty detail, and a null value yields the uncalculated details CalculateDetailQuantities
    /// builds for null.
    /// </summary>
    public async Task<SWTradeQtyDetail> ConvertCurrencyType(CurrencyType suppliedCurrency, decimal? value, CurrencyType requiredCurrency)
    {
        var (qtyBase, qtyQuote, qtyUser, qtyContracts, qtyMultiplier) = await CalculateDetailQuantities(suppliedCurrency, value);

        return requiredCurrency switch
        {
            CurrencyType.BaseCurrency => qtyBase,
            CurrencyType.QuoteCurrency => qtyQuote,
            CurrencyType.Contracts => qtyContracts,
            CurrencyType.UserCurrency => qtyUser,
            CurrencyType.MultiplierCurrency => qtyMultiplier,
            _ => new SWTradeQtyDetail()
        };
    }

    /// <summary>
    /// Checks run in order and the first match wins. The default quantity currency is tested first,
    /// so when it equals the base currency the instrument's DefaultQuantityCurrencyType is returned
    /// rather than BaseCurrency. The literal "cont" maps to Contracts, and an unmatched string or a
    /// null Instrument gives None.
    /// </summary>
    public CurrencyType GetCurrencyTypeFromCurrency(string currency)
    {
        if (Instrument == null) return CurrencyType.None;
        if (currency == Instrument.GetDefaultQuantityCurrency()) return Instrument.DefaultQuantityCurrencyType;
        if (currency == Instrument.BaseCurrency) return CurrencyType.BaseCurrency;
        if (currency == Instrument.QuoteCurrency) return CurrencyType.QuoteCurrency;

        if (currency == "cont") return CurrencyType.Contracts;
        if (currency == Instrument.SettlementCurrency) return CurrencyType.SettlementCurrency;

        if (currency == Instrument.GetMultiplierCurrency()) return CurrencyType.MultiplierCurrency;

        if (currency == _engineSettingsService.GetUserBaseCurrency()) return CurrencyType.UserCurrency;

        return CurrencyType.None;
    }


    /// <summary>
    /// Recalculates and stores every unit from the supplied one, then runs the pre-trade metric
    /// check.
    /// </summary>
    public Task SetQty(CurrencyType suppliedQtyUnit, decimal? value)
    {
        return ValidateQty(suppliedQtyUnit, value);
    }

    /// <summary>
    /// Maps the string to a type in the order base, quote, multiplier, settlement; any other string
    /// falls back to UserCurrency.
    /// </summary>
    public Task SetQty(string currency, decimal? value)
    {
        CurrencyType type = CurrencyType.UserCurrency;

        if (currency == Instrument.BaseCurrency)
        {
            type = CurrencyType.BaseCurrency;
        }
        else if (currency == Instrument.QuoteCurrency)
        {
            type = CurrencyType.QuoteCurrency;
        }
        else if (currency == Instrument.GetMultiplierCurrency())
        {
            type = CurrencyType.MultiplierCurrency;
        }
        else if (currency == Instrument.SettlementCurrency)
        {
            type = CurrencyType.SettlementCurrency;
        }

        return SetQty(type, value);
    }

    /// <summary>
    /// Returns the stored value for the requested unit, or null when that detail or its value is
    /// missing. MultiplierCurrency, SettlementCurrency and any other type fall through to
    /// LogErrorAndReturnNull.
    /// </summary>
    public decimal? GetQtyToTrade(CurrencyType type)
    {
        return type switch
        {
            CurrencyType.BaseCurrency => QtyBase?.Value.HasValue != true ? null : QtyBase.Value.Value,
            CurrencyType.QuoteCurrency => QtyQuote?.Value.HasValue != true ? null : QtyQuote.Value.Value,
            CurrencyType.Contracts => QtyContracts?.Value.HasValue != true ? null : QtyContracts.Value.Value,
            CurrencyType.UserCurrency => QtyUser?.Value.HasValue != true ? null : QtyUser.Value.Value,
            _ => LogErrorAndReturnNull()
        };
    }

    /// <summary>
    /// Logs through LogErrorMessageOnce under the key GetQtyToTrade and then gives the switch arm a
    /// null of type decimal?.
    /// </summary>
    private decimal? LogErrorAndReturnNull()
    {
        _logger.LogErrorMessageOnce("Unknown DefaultQuantityUnit " + Instrument.DefaultQuantityCurrencyType.ToString() + " for SymbolExchange " + Instrument.SymbolExchange + " on Exchange " + Instrument.ExchangeName.ToString() + " " + Instrument.ExchangeSite.ToString() + ". Developer: Investigate.", "GetQtyToTrade");
        return null;
    }

    /// <summary>
    /// Reads the stored quantity in the instrument's own order unit; NotifyIfPreTradeMetricsChanged
    /// uses it as the size for the fill estimates.
    /// </summary>
    public decimal? GetQtyToTrade()
    {
        return GetQtyToTrade(Instrument.DefaultQuantityCurrencyType);
    }

    /// <summary>
    /// Insertion order is base, quote, user, multiplier, contracts. CalculateDetailQuantities
    /// stamps the same SuppliedCurrency on all five details, so the diagnostics read it from the
    /// first entry.
    /// </summary>
    private Dictionary<CurrencyType, SWTradeQtyDetail> GetAllQuantities()
    {
        return new Dictionary<CurrencyType, SWTradeQtyDetail>
        {
            { CurrencyType.BaseCurrency, QtyBase},
            { CurrencyType.QuoteCurrency, QtyQuote},
            { CurrencyType.UserCurrency, QtyUser},
            { CurrencyType.MultiplierCurrency, QtyMultiplier},
            { CurrencyType.Contracts, QtyContracts},
        };

    }

    /// <summary>
    /// get the minimum trade qty we can order - if whole contract only, then this function converts to contracts
    ///  USE THIS INSTEAD OF InstrumentHelper.GetMinimumValueInDefaultQuantityCurrency
    /// </summary>
    /// <returns></returns>
    public Task<decimal?> GetMinimumValueInDefaultQuantityCurrency()
    {
        // Null without a MinValue or without a validation price; otherwise InstrumentHelper does
        // the conversion at that price.
        if (!Instrument.MinValue.HasValue) return Task.FromResult<decimal?>(null);

        var price = GetPriceForValidation();

        if (!price.HasValue) return Task.FromResult<decimal?>(null);

        return InstrumentHelper.GetMinimumValueInDefaultQuantityCurrency(_theCurrencyConverter, Instrument, price.Value);
    }

    /// <summary>
    /// Returns the limit price for limit orders when one is set. Otherwise it returns the mid of
    /// bid and ask, which needs both sides positive and at least one trade seen; a trade from the
    /// last two hours must lie within 10% of the mid, else null. Example: bid 99 and ask 101 give
    /// mid 100, so a recent trade at 105 returns 100 and one at 115 returns null. The trade only
    /// gates the result; its price is never returned.
    /// </summary>
    public decimal? GetPriceForValidation()
    {
        if (OrderType == OrderType.Limit) // limit order - default to limit price user has inputted
        {
            if (Price.HasValue && Price.Value != 0) return Price.Value;
        }

        // set the default at the mid price if we have no inputted limit price (market order)

        if (!Ask.HasValue) return null;
        if (!Bid.HasValue) return null;

        if (Bid.Value <= 0) return null;
        if (Ask.Value <= 0) return null;

        if (_lastTrade == null) return null; // want to wait for a valid last price

        var mid = (Bid.Value + Ask.Value) / 2;

        if (_lastTrade.DateTimeUTC < DateTime.UtcNow.AddHours(-2)) return mid; // we only want to validate the last price if it's traded within the last two hours.

        // validate the last price
        // it needs to be within 10% of the mid price
        var lastPrice = _lastTrade.Price;
        // The band is inclusive: with mid 100, a last price of exactly 90 or 110 still passes.
        var decPercentMargin = 0.1m;
        if (lastPrice < (1 - decPercentMargin) * mid) return null; // last price is too low, do not use
        if (lastPrice > (1 + decPercentMargin) * mid) return null; // last price is too high, do not use

        return mid;
    }

    /// <summary>
    /// Collects every price source for the diagnostics text; the order-book entries come from the
    /// latest default-currency snapshot and are null until one arrives.
    /// </summary>
    private Dictionary<string, decimal?> GetAllTradeHelperPrices()
    {
        var bboPrices = _lastOBSnapshotDefaultCurrency?.GetBBO();

        var dict = new Dictionary<string, decimal?> {
            { "Limit Price", Price },
            { "Last Price", LastPrice }
        };
        dict.Add("Last Trade", _lastTrade?.Price);
        dict.Add("Best Bid", Bid);
        dict.Add("Best Offer", Ask);
        dict.Add("Ordebook Bid", bboPrices?.Bid);
        dict.Add("Orderbook Ask", bboPrices?.Offer);
        dict.Add("Mark Price", MarkPrice);
        dict.Add("Index Price", IndexPrice);

        return dict;
    }

    /// <summary>
    /// Latest snapshots kept by the two order-book callbacks. The default one feeds the fill
    /// estimates, order sizing and diagnostics; the selected one is replayed by RefreshEvents.
    /// </summary>
    OrderBookSnapshot? _lastOBSnapshotDefaultCurrency = null;
    OrderBookSnapshot? _lastOBSnapshotSelectedCurrency = null;

    /// <summary>
    /// Kept so the exact same subscription objects can be passed back to _bob when unsubscribing in
    /// ChangeOrderbookQtyCurrency and Dispose.
    /// </summary>
    SWOrderBookSubscription _selectedCurrencyOrderbookSubscription = null;
    SWOrderBookSubscription _defaultCurrencyOrderbookSubscription = null;

    /// <summary>
    /// Set by CallBack_Trades; GetPriceForValidation returns null until it is set.
    /// </summary>
    SWTradeDTO? _lastTrade = null; //last trade on our instrument

    /// <summary>
    /// Snaps qty to a multiple of QuantityStepSize, down with Floor or up with Ceiling, then
    /// formats it with as many decimals as the step has and parses it back, trimming extra digits.
    /// Example: step 0.01 and qty 1.237 give 1.23 rounding down and 1.24 rounding up. Without a
    /// step size qty comes back unchanged. The format and the parse both use the current culture,
    /// so group separators round-trip.
    /// </summary>
    private decimal ApplyMinQtyStepSize(decimal qty, bool roundDown)
    {
        if (Instrument.QuantityStepSize.HasValue)
        {
            if (roundDown)
            {
                qty = Math.Floor(qty / Instrument.QuantityStepSize.Value) * Instrument.QuantityStepSize.Value;
            }
            else
            {
                qty = Math.Ceiling(qty / Instrument.QuantityStepSize.Value) * Instrument.QuantityStepSize.Value;
            }
            int decimals = Instrument.QuantityStepSize.GetDecimals();
            qty = Convert.ToDecimal(qty.ToString($"N{decimals}"));
        }

        return qty;
    }
    /// <summary>
    /// Same snapping, but to the nearest step. Math.Round on a decimal with no MidpointRounding
    /// argument rounds halves to even: step 0.5 and qty 1.25 give 2.5 steps, which round to 2, so
    /// 1.0; qty 1.3 gives 2.6 steps, so 1.5.
    /// </summary>
    private decimal ApplyMinQtyStepSize(decimal qty)
    {
        if (Instrument.QuantityStepSize.HasValue)
        {
            qty = Math.Round(qty / Instrument.QuantityStepSize.Value, 0) * Instrument.QuantityStepSize.Value;
            int decimals = Instrument.QuantityStepSize.GetDecimals();
            qty = Convert.ToDecimal(qty.ToString($"N{decimals}"));
        }

        return qty;
    }

    /// <summary>
    /// The five properties are assigned only after the calculation completes, so a calculation that
    /// throws leaves the previous set in place and raises nothing.
    /// </summary>
    private async Task ValidateQty(CurrencyType suppliedQtyUnit, decimal? value)
    {
        // value param expected to be suppliedQtyUnit 
        var (qtyBase, qtyQuote, qtyUser, qtyContracts, qtyMultiplier) = await CalculateDetailQuantities(suppliedQtyUnit, value);

        // update
        QtyBase = qtyBase;
        QtyQuote = qtyQuote;
        QtyUser = qtyUser;
        QtyContracts = qtyContracts;
        QtyMultiplier = qtyMultiplier;

        // notify
        NotifyIfPreTradeMetricsChanged();
    }

    /// <summary>
    /// A null value skips all calculation and returns five details with nothing computed. Otherwise
    /// the validation price is read once and the work goes to the method for the instrument's
    /// DefaultQuantityCurrencyType; only Contracts, BaseCurrency and QuoteCurrency are handled, and
    /// any other type throws. The base and quote methods return empty contract and multiplier
    /// details.
    /// </summary>
    private async Task<Quantities> CalculateDetailQuantities(CurrencyType suppliedCurrency, decimal? value)
    {
        var detailQtyUser = new SWTradeQtyDetail();
        var detailQtyQuote = new SWTradeQtyDetail();
        var detailQtyBase = new SWTradeQtyDetail();
        var detailQtyCont = new SWTradeQtyDetail();
        var detailQtyMult = new SWTradeQtyDetail();

        if (value != null)
        {
            var priceQty = GetPriceForValidation();
            if (Instrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
            {
                (detailQtyBase, detailQtyQuote, detailQtyUser, detailQtyCont, detailQtyMult) = await ValidateDefaultQty_Contract(suppliedCurrency, value.Value, priceQty);
            }
            else if (Instrument.DefaultQuantityCurrencyType == CurrencyType.BaseCurrency)
            {
                (detailQtyBase, detailQtyQuote, detailQtyUser, detailQtyCont, detailQtyMult) = await ValidateDefaultQty_BaseCurrency(suppliedCurrency, value.Value, priceQty);
            }
            else if (Instrument.DefaultQuantityCurrencyType == CurrencyType.QuoteCurrency)
            {
                (detailQtyBase, detailQtyQuote, detailQtyUser, detailQtyCont, detailQtyMult) = await ValidateDefaultQty_QuoteCurrency(suppliedCurrency, value.Value, priceQty);
            }
            else
            {
                throw new Exception($"Default Qty Unit of {Instrument.DefaultQuantityCurrencyType} not catered for yet");
            }
        }

        // set the supplied currency we used to calculate any populated
        detailQtyBase.SuppliedCurrency = suppliedCurrency;
        detailQtyQuote.SuppliedCurrency = suppliedCurrency;
        detailQtyUser.SuppliedCurrency = suppliedCurrency;
        detailQtyMult.SuppliedCurrency = suppliedCurrency;
        detailQtyCont.SuppliedCurrency = suppliedCurrency;

        return new Quantities(detailQtyBase, detailQtyQuote, detailQtyUser, detailQtyCont, detailQtyMult);
    }

    /// <summary>
    /// Works contract-first: the supplied amount becomes a contract count, the multiplier amount is
    /// contracts times the multiplier, and base, quote and user amounts are derived from that
    /// multiplier amount through SetQuantity. Each StringBuilder records its unit's steps for the
    /// diagnostics Path. Instrument.Multiplier must have a value on every path that divides or
    /// multiplies by it.
    /// </summary>
    private async Task<Quantities> ValidateDefaultQty_Contract(CurrencyType suppliedCurrency, decimal value, decimal? priceNull)
    {
        decimal? qtyUser = null;
        decimal? qtyBase = null;
        decimal? qtyQuote = null;
        decimal? qtyCont = null;
        decimal? qtyMult = null;
        // qtyMaxCurr holds the order amount in MaxValueCurrency and is passed to
        // PerformDefaultCurrencyChecks for the value limits.
        decimal? qtyMaxCurr = null;

        string userCurrency = _engineSettingsService.GetUserBaseCurrency();
        string maxValueCurrency = Instrument.MaxValueCurrency;

        StringBuilder contPath = new StringBuilder();
        StringBuilder multPath = new StringBuilder();
        StringBuilder basePath = new StringBuilder();
        StringBuilder quotePath = new StringBuilder();
        StringBuilder userPath = new StringBuilder();

        // Without a price, only units that need no price can give a contract count: contracts, the
        // multiplier currency and, through the converter, the user currency. A base or quote
        // amount in any other currency leaves qtyCont null, and then the multiplier amount and
        // every price-based unit stay null too.
        if (!priceNull.HasValue) // return conts = supplied value
        {
            string suppliedCurr = "";
            // Turns the type into a currency string for the comparisons below; Contracts and
            // unlisted types leave it empty.
            switch (suppliedCurrency)
            {
                case CurrencyType.BaseCurrency:
                    suppliedCurr = Instrument.BaseCurrency;
                    break;
                case CurrencyType.QuoteCurrency:
                    suppliedCurr = Instrument.QuoteCurrency;
                    break;
                case CurrencyType.SettlementCurrency:
                    suppliedCurr = Instrument.SettlementCurrency;
                    break;
                case CurrencyType.UserCurrency:
                    suppliedCurr = userCurrency;
                    break;
                case CurrencyType.MultiplierCurrency:
                    suppliedCurr = Instrument.GetMultiplierCurrency();
                    break;
            }

            // The multiplier currency is tested before the user currency, so when both are the
            // same currency the amount is divided directly with no conversion call. Example:
            // multiplier 10 and 25 supplied give 2.5 contracts, which the step rounding below
            // turns into 2 with a step of 1.
            if (suppliedCurrency == CurrencyType.Contracts)
            {
                qtyCont = value;
                AddValueToPath(contPath, "supplied currency is cont", qtyCont);
            }
            else if (suppliedCurr == Instrument.GetMultiplierCurrency())
            {
                qtyCont = value / Instrument.Multiplier.Value;
                AddValueToPath(contPath, $"supplied currency same as multiplier: value / multiplier ({value}/{Instrument.Multiplier.Value})", qtyCont);
            }
            else if (suppliedCurr == userCurrency)
            {
                // The user amount is converted into the multiplier currency at the converter's own
                // rate and then divided by the multiplier.
                var conversion = await _theCurrencyConverter.ConvertCurrency(userCurrency, Instrument.GetMultiplierCurrency(), value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                qtyCont = conversion.ReturnedValue / Instrument.Multiplier.Value;
                AddValueToPath(contPath, $"CC converted {value} {userCurrency} to {Instrument.GetMultiplierCurrency()} @ {conversion.ExchangeRate}", conversion.ReturnedValue);
                AddValueToPath(contPath, $"converted value / multiplier ({conversion.ReturnedValue}/{Instrument.Multiplier.Value})", qtyCont);
            }

            if (qtyCont.HasValue)
            {
                qtyCont = ApplyMinQtyStepSize(qtyCont.Value, roundDown: true); // round down to the stepsize.
                AddValueToPath(contPath, "ApplyMinQtyStepSize (round down)", qtyCont);
            }
        }
        else // visible price so do conversion
        {
            // With a price, the supplied amount always becomes a contract count, through the
            // lambda below for every unit except contracts themselves.
            decimal price = priceNull.Value;

            // Returns the supplied value as a contract count. The multiplier currency divides
            // directly; a currency that is not base, quote or settlement is converted first; base
            // and quote are crossed with the price when the multiplier is in the other leg; a
            // settlement-currency multiplier or an unknown multiplier type goes through the
            // converter. A null conversion result counts as 0. The type argument is reset from the
            // currency string, so a user currency equal to the quote currency is handled as quote.
            var calcAltQtyReturnedInMultiplier = new Func<CurrencyType, string, Task<decimal>>(async (type, currency) =>
            {
                if (type == CurrencyType.MultiplierCurrency || type == Instrument.MultiplierCurrencyType || currency == Instrument.GetMultiplierCurrency())
                {
                    var qtyMult = value / Instrument.Multiplier.Value;
                    AddValueToPath(contPath, $"supplied currency is multiplier: value/multiplier ({value}/{Instrument.Multiplier.Value})", qtyMult);
                    return qtyMult;
                }

                if (currency == Instrument.QuoteCurrency)
                {
                    type = CurrencyType.QuoteCurrency;
                }
                else if (currency == Instrument.BaseCurrency)
                {
                    type = CurrencyType.BaseCurrency;
                }
                else if (currency == Instrument.SettlementCurrency)
                {
                    type = CurrencyType.SettlementCurrency;
                }
                else
                {
                    // A currency outside the instrument is converted straight into the multiplier
                    // currency and then divided by the multiplier.
                    var conversion = await _theCurrencyConverter.ConvertCurrency(currency, Instrument.GetMultiplierCurrency(), value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    decimal convertedValue = conversion.ReturnedValue ?? 0;
                    var qtyMult = convertedValue / Instrument.Multiplier.Value;

                    AddValueToPath(contPath, $"user currency is something not in the instrument. CC converted {value} {currency} to {Instrument.GetMultiplierCurrency()} @ {conversion.ExchangeRate} to get value in multiplier currency", convertedValue);
                    AddValueToPath(contPath, $"converted value / multiplier ({convertedValue}/{Instrument.Multiplier.Value})", qtyMult);
                    return qtyMult;
                }

                // we end up here if type is base, quote or settlement

                if (Instrument.MultiplierCurrencyType != CurrencyType.BaseCurrency
                   && Instrument.MultiplierCurrencyType != CurrencyType.QuoteCurrency
                   && Instrument.MultiplierCurrencyType != CurrencyType.SettlementCurrency)
                {
                    // An unknown multiplier type is logged, but the value is still converted so
                    // that a number comes back.
                    var error = "Unknown MultiplierCurrencyType " + Instrument.MultiplierCurrencyType.ToString() + " for SymbolExchange " + Instrument.SymbolExchange + " on Exchange " + Instrument.ExchangeName.ToString() + " " + Instrument.ExchangeSite.ToString() + ".Developer: Investigate.";
                    await _logger.Error(error, "ValidateDefaultQty_Contract");

                    AddValueToPath(contPath, error, 0);
                    var conversion = await _theCurrencyConverter.ConvertCurrency(currency, Instrument.GetMultiplierCurrency(), value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    decimal convertedValue = conversion.ReturnedValue ?? 0;

                    var qtyMult = convertedValue / Instrument.Multiplier.Value;

                    AddValueToPath(contPath, $"CC converted {value} {currency} to {Instrument.GetMultiplierCurrency()} @ {conversion.ExchangeRate} to get value in multiplier currency", convertedValue);
                    AddValueToPath(contPath, $"converted value / multiplier|unknown ({convertedValue}/{Instrument.Multiplier.Value})", qtyMult);
                    return qtyMult;
                }

                // settlement-settled currency
                if (Instrument.MultiplierCurrencyType == CurrencyType.SettlementCurrency)
                {
                    // With the multiplier in the settlement currency the price is not used; the
                    // converter supplies the rate.
                    var conversion = await _theCurrencyConverter.ConvertCurrency(currency, Instrument.GetMultiplierCurrency(), value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    decimal convertedValue = conversion.ReturnedValue ?? 0;
                    var qtyMult = convertedValue / Instrument.Multiplier.Value;
                    AddValueToPath(contPath, $"CC converted {value} {currency} to {Instrument.GetMultiplierCurrency()} @ {conversion.ExchangeRate} to get value in multiplier currency", convertedValue);
                    AddValueToPath(contPath, $"converted value / multiplier|settlement ({convertedValue}/{Instrument.Multiplier.Value})", qtyMult);

                    return qtyMult;
                }

                decimal qtyMultiplierInSettlementCC;

                // Price crossing with the multiplier in the other leg: 2 base at price 100 with
                // multiplier 10 give 200 / 10 = 20 contracts; 1000 quote at price 100 with
                // multiplier 1 give 10 contracts.
                if (type == CurrencyType.BaseCurrency)
                {
                    // want to know how much the settlement in multiplier CC is worth when value is expressed as base, therefor need to multiply
                    var qtyMult = value * price;
                    qtyMultiplierInSettlementCC = qtyMult / Instrument.Multiplier.Value;
                    AddValueToPath(contPath, "we expect multiplier type to be quote since type is base");
                    AddValueToPath(contPath, $"(value * price) / multiplier|quote (({qtyMult} * {price})/{Instrument.Multiplier.Value})", qtyMultiplierInSettlementCC);
                }
                else
                {
                    // want to know how much the settlement in multiplier CC is worth when value is expressed as quote, therefor need to divide
                    var qtyMult = value / price;
                    qtyMultiplierInSettlementCC = qtyMult / Instrument.Multiplier.Value;
                    AddValueToPath(contPath, "we expect multiplier type to be base since type is quote");
                    AddValueToPath(contPath, $"(value / price) / multiplier|base (({qtyMult}/{price})/{Instrument.Multiplier.Value})", qtyMultiplierInSettlementCC);
                }

                return qtyMultiplierInSettlementCC;
            });

            // Dispatches on the supplied unit; SettlementCurrency and any unlisted type give 0
            // contracts, which PerformDefaultCurrencyChecks can then flag against MinQuantity.
            switch (suppliedCurrency)
            {
                case CurrencyType.Contracts:
                    qtyCont = value;
                    AddValueToPath(contPath, "supplied currency is cont", qtyCont);
                    break;
                case CurrencyType.MultiplierCurrency:
                    var qtyMultAlt = await calcAltQtyReturnedInMultiplier(CurrencyType.MultiplierCurrency, Instrument.GetMultiplierCurrency());
                    qtyCont = qtyMultAlt;
                    break;
                case CurrencyType.BaseCurrency:
                    var qtyBaseAlt = await calcAltQtyReturnedInMultiplier(CurrencyType.BaseCurrency, Instrument.BaseCurrency);
                    qtyCont = qtyBaseAlt;
                    break;
                case CurrencyType.QuoteCurrency:
                    var qtyQuoteAlt = await calcAltQtyReturnedInMultiplier(CurrencyType.QuoteCurrency, Instrument.QuoteCurrency);
                    qtyCont = qtyQuoteAlt;
                    break;
                case CurrencyType.UserCurrency:
                    var qtyUserAlt = await calcAltQtyReturnedInMultiplier(CurrencyType.UserCurrency, userCurrency);
                    qtyCont = qtyUserAlt;
                    break;
                default:
                    qtyCont = 0; // qtyCont built from this function has to be in cont - so no conversion so return 0
                    AddValueToPath(contPath, "unknown supplied currency", 0);
                    break;
            }

            // A typed contract count is rounded down, so no more than was entered is sent; a
            // converted count goes to the nearest step, so with a step of 1 a converted 19.999
            // becomes 20 rather than 19.
            if (suppliedCurrency == CurrencyType.Contracts)
            {
                qtyCont = ApplyMinQtyStepSize(qtyCont.Value, roundDown: true); // round down to the stepsize.
                AddValueToPath(contPath, " supplied currency is conts ApplyMinQtyStepSize(round down)", qtyCont);
            }
            else
            {
                qtyCont = ApplyMinQtyStepSize(qtyCont.Value); // round to the nearest stepsize.
                AddValueToPath(contPath, " supplied currency is not cont ApplyMinQtyStepSize(round nearest)", qtyCont);
            }

        }

        // we have qtyCont so now build the rest
        if (qtyCont.HasValue)
        {
            // Derived from the step-rounded contract count, so every other unit describes the
            // amount that would actually be ordered. Example: 20 contracts with multiplier 10 give
            // 200.
            qtyMult = qtyCont.Value * Instrument.Multiplier.Value;
            AddValueToPath(multPath, $"qtyCont * multiplier ({qtyCont} * {Instrument.Multiplier.Value})", qtyMult);
        }

        // Turns the multiplier amount into the requested unit. A unit in the multiplier currency
        // gets it unchanged. The user currency is converted before the price check, so it can be
        // filled even without a price. Everything else needs a price: a quote multiplier gives
        // base = qtyMult / price, a base multiplier gives quote = qtyMult * price, and a
        // settlement multiplier is converted to the opposite leg and crossed with the price.
        // Results are rounded for display.
        var SetQuantity = new Func<CurrencyType, string, StringBuilder, Task<decimal?>>(async (type, currency, sb) =>
        {
            decimal qty = 0;

            if (type == Instrument.MultiplierCurrencyType || currency == Instrument.GetMultiplierCurrency())
            {
                AddValueToPath(sb, $"same as multiplier currency", qtyMult);
                return qtyMult; // convN retuned from fnc above is the same as the multiplier
            }

            // With an unknown multiplier type only the user currency is computed; every other unit
            // gets null, which later becomes an Error detail.
            if (Instrument.MultiplierCurrencyType != CurrencyType.BaseCurrency
               && Instrument.MultiplierCurrencyType != CurrencyType.QuoteCurrency
               && Instrument.MultiplierCurrencyType != CurrencyType.SettlementCurrency)
            {
                var error = "Unknown MultiplierCurrencyType " + Instrument.MultiplierCurrencyType.ToString() + " for SymbolExchange " + Instrument.SymbolExchange + " on Exchange " + Instrument.ExchangeName.ToString() + " " + Instrument.ExchangeSite.ToString() + ". Developer: Investigate.";
                await _logger.Error(error, "ValidateDefaultQty_Contract");

                AddValueToPath(sb, error, 0);
                if (type == CurrencyType.UserCurrency)
                {
                    var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.GetMultiplierCurrency(), userCurrency, qtyMult, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    qty = conversion.ReturnedValue ?? 0;
                    AddValueToPath(sb, $"Type is user currency. CC converted {qtyMult} {Instrument.GetMultiplierCurrency()} to {userCurrency} @ {conversion.ExchangeRate}", qty);

                    qty = NumberUtils.RoundDecimalForDisplay(qty);
                    AddValueToPath(sb, $"RoundDecimalForDisplay", qty);

                    return qty;
                }

                return null;
            }

            // from here we are in the situation where multipler CC is base (in quantity), quote or settlement

            if (type == CurrencyType.UserCurrency)
            {
                var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.GetMultiplierCurrency(), userCurrency, qtyMult, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                qty = conversion.ReturnedValue ?? 0;
                AddValueToPath(sb, $"CC converted {qtyMult} {Instrument.GetMultiplierCurrency()} to {userCurrency} @ {conversion.ExchangeRate}", qty);

                qty = NumberUtils.RoundDecimalForDisplay(qty);
                AddValueToPath(sb, $"RoundDecimalForDisplay", qty);

                return qty;
            }

            if (!priceNull.HasValue)
            {
                AddValueToPath(sb, "No price - returning null", 0);
                return null;
            }

            decimal price = priceNull.Value; // from this point on we do conversions using the price provided

            if (Instrument.MultiplierCurrencyType == CurrencyType.SettlementCurrency)
            {
                AddValueToPath(sb, "multiplierCurrencyType is settlementCurrency");

                decimal qtySett;

                if (type == CurrencyType.BaseCurrency)
                {
                    var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.GetMultiplierCurrency(), Instrument.QuoteCurrency, qtyMult, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    qtySett = conversion.ReturnedValue ?? 0;
                    AddValueToPath(sb, $"CC converted {qtyMult} {Instrument.GetMultiplierCurrency()} to {Instrument.QuoteCurrency} @ {conversion.ExchangeRate}", qtySett);
                    qty = qtySett / price;
                    AddValueToPath(sb, $"multiplier value / price ({qtySett} / {price})", qty);
                }
                else if (type == CurrencyType.QuoteCurrency)
                {
                    var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.GetMultiplierCurrency(), Instrument.BaseCurrency, qtyMult, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    qtySett = conversion.ReturnedValue ?? 0;
                    AddValueToPath(sb, $"CC converted {qtyMult} {Instrument.GetMultiplierCurrency()} to {Instrument.BaseCurrency} @ {conversion.ExchangeRate}", qtySett);
                    qty = qtySett * price;
                    AddValueToPath(sb, $"multiplier value * price ({qtySett} * {price})", qty);
                }
            }
            else if (Instrument.MultiplierCurrencyType == CurrencyType.QuoteCurrency)
            {
                AddValueToPath(sb, "multiplierCurrencyType is quote");

                // Example: 200 quote at price 100 gives 2 base. Quote itself was already answered
                // by the multiplier-currency check, so the else arm only meets other types, such
                // as one requested for the max-value currency; it logs and gives 0.
                if (type == CurrencyType.BaseCurrency)
                {
                    qty = qtyMult.Value / price;
                    AddValueToPath(sb, $"qtyMult / price ({qtyMult.Value}/{price})", qty);
                }
                else
                {
                    var error = "Quantity Conversionion Error: " + Instrument.MultiplierCurrencyType.ToString() + " for SymbolExchange " + Instrument.SymbolExchange + " on Exchange " + Instrument.ExchangeName.ToString() + " " + Instrument.ExchangeSite.ToString() + ". Developer: Investigate.";

                    qty = 0;
                    AddValueToPath(sb, error, 0);

                    await _logger.Error(error, "ValidateDefaultQty_Contract");
                }
            }
            else // Instrument.MultiplierCurrencyType == CurrencyType.BaseCurrency - this is the default assumption for the rest
            {
                AddValueToPath(sb, "multiplierCurrencyType is base (assumed)");

                // Example: 0.5 base at price 20000 gives 10000 quote; any other requested type
                // logs and gives 0.
                if (type == CurrencyType.QuoteCurrency)
                {
                    qty = qtyMult.Value * price;
                    AddValueToPath(sb, $"qtyMult * price ({qtyMult.Value}*{price})", qty);
                }
                else
                {
                    var error = "Quantity Conversionion Error: " + Instrument.MultiplierCurrencyType.ToString() + " for SymbolExchange " + Instrument.SymbolExchange + " on Exchange " + Instrument.ExchangeName.ToString() + " " + Instrument.ExchangeSite.ToString() + ". Developer: Investigate.";

                    qty = 0;
                    AddValueToPath(sb, error, 0);

                    await _logger.Error(error, "ValidateDefaultQty_Contract");
                }
            }

            qty = NumberUtils.RoundDecimalForDisplay(qty);
            AddValueToPath(sb, $"RoundDecimalForDisplay", qty);
            return qty;
        });

        // The order matters only for qtyQuote, which the max-value conversion below reads.
        qtyUser = await SetQuantity(CurrencyType.UserCurrency, userCurrency, userPath);
        qtyBase = await SetQuantity(CurrencyType.BaseCurrency, Instrument.BaseCurrency, basePath);
        qtyQuote = await SetQuantity(CurrencyType.QuoteCurrency, Instrument.QuoteCurrency, quotePath);

        // When MaxValueCurrency is none of this instrument's currencies, the quote amount is
        // converted; otherwise SetQuantity computes it directly, with a throwaway builder so its
        // steps stay out of the stored paths.
        var type = GetCurrencyTypeFromCurrency(maxValueCurrency);
        if (type == CurrencyType.None) // not in symbol, so need to do conversion
        {
            var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, maxValueCurrency, qtyQuote, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
            decimal convertedValue = conversion.ReturnedValue ?? 0;
            qtyMaxCurr = NumberUtils.RoundDecimalForDisplay(convertedValue);
        }
        else
        {
            // type is base, quote, settlement, contracts, user or multiplier
            qtyMaxCurr = await SetQuantity(type, maxValueCurrency, new StringBuilder());
        }

        // build details objects

        SWTradeQtyDetail detailQtyUser;
        // A missing value means SetQuantity could not price that unit, so it is reported as an
        // Error with no quantity.
        if (!qtyUser.HasValue)
        {
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyUser);
        }

        SWTradeQtyDetail detailQtyBase;
        if (!qtyBase.HasValue)
        {
            detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyBase);
        }

        SWTradeQtyDetail detailQtyQuote;
        if (!qtyQuote.HasValue)
        {
            detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyQuote);
        }

        // The multiplier detail is always Good, even when qtyMult is null because no contract
        // count could be formed.
        SWTradeQtyDetail detailQtyMult = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyMult);

        // build default currency object
        SWTradeQtyDetail detailedQtyDefault = PerformDefaultCurrencyChecks(
            suppliedCurrency,
            value,
            qtyCont,
            qtyMaxCurr);

        // The contract detail comes from the min and max checks and carries the contract-path
        // trace.
        detailedQtyDefault.Path = contPath.ToString();

        // Compares a derived amount with the raw supplied value; any difference, usually from step
        // rounding, becomes a Warning carrying the amount actually used. Example: 1000 quote
        // supplied, with the rounded contracts worth 990 quote, gives a Warning with 990 and the
        // quote currency.
        var detailWarning = new Func<decimal, string, SWTradeQtyDetail>((decimal qty, string currency) =>
        {
            if (qty != value)
            {
                string feedback = "± " + NumberUtils.ToNiceNumber(qty) + " " + currency;
                return new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qty, feedback);
            }
            else
            {
                return new SWTradeQtyDetail(SWTradeQtyStatus.Good, qty);
            }

        });

        // Only the unit the user typed gets this warning check; contracts get theirs inside
        // PerformDefaultCurrencyChecks, and the other units keep their Good or Error status.
        switch (suppliedCurrency)
        {
            case CurrencyType.BaseCurrency:
                if (qtyBase.HasValue) detailQtyBase = detailWarning(qtyBase.Value, Instrument.BaseCurrency);
                break;
            case CurrencyType.QuoteCurrency:
                if (qtyQuote.HasValue) detailQtyQuote = detailWarning(qtyQuote.Value, Instrument.QuoteCurrency);
                break;
            case CurrencyType.UserCurrency:
                if (qtyUser.HasValue) detailQtyUser = detailWarning(qtyUser.Value, userCurrency);
                break;
            case CurrencyType.MultiplierCurrency:
                if (qtyMult.HasValue) detailQtyMult = detailWarning(qtyMult.Value, Instrument.GetMultiplierCurrency());
                break;
        }

        detailQtyMult.Path = multPath.ToString();
        detailQtyBase.Path = basePath.ToString();
        detailQtyQuote.Path = quotePath.ToString();
        detailQtyUser.Path = userPath.ToString();

        // The contract detail goes into the fourth slot, where CalculateDetailQuantities expects
        // the default-currency result.
        return new Quantities(detailQtyBase, detailQtyQuote, detailQtyUser, detailedQtyDefault, detailQtyMult);
    }

    /// <summary>
    /// Base-first variant: the supplied amount becomes a base amount, which is step-rounded; quote
    /// is then base times price, and user comes from quote, base or the converter. Base carries the
    /// min and max checks, quote and user carry the min-value and warning checks, and the contract
    /// and multiplier slots come back empty. Without a price only a supplied base amount survives,
    /// and quote and user are reported as errors.
    /// </summary>
    private async Task<Quantities> ValidateDefaultQty_BaseCurrency(CurrencyType suppliedCurrency, decimal value, decimal? priceNull)
    {
        string userCurrency = _engineSettingsService.GetUserBaseCurrency();

        decimal qtyBase = 0;
        decimal qtyQuote = 0;
        decimal qtyUser = 0;
        SWTradeQtyDetail detailQtyUser;

        decimal? totalBaseQuantity = null;

        StringBuilder basePath = new StringBuilder();
        StringBuilder quotePath = new StringBuilder();
        StringBuilder userPath = new StringBuilder();


        if (!priceNull.HasValue) // perform no conversions - can't do anything we don't have a price and are converting quote<=>base
        {

            if (suppliedCurrency == CurrencyType.BaseCurrency)
            {
                qtyBase = value;
                qtyBase = ApplyMinQtyStepSize(qtyBase, roundDown: true);
                AddValueToPath(basePath, "ApplyMinQtyStepSize (round down)", qtyBase);
            }
        }
        else // visible price so do conversion
        {
            decimal price = priceNull.Value;

            decimal tempBase;
            switch (suppliedCurrency)
            {
                case CurrencyType.BaseCurrency:
                    tempBase = value;
                    AddValueToPath(basePath, "supplied currency is base", tempBase);
                    break;
                case CurrencyType.QuoteCurrency:
                    // A zero price gives 0 base instead of a division error.
                    tempBase = price == 0 ? 0 : value / price;
                    AddValueToPath(basePath, $"supplied currency is quote ({value} / price: {price})", tempBase);
                    break;
                case CurrencyType.UserCurrency:
                    // handle the conversion
                    if (userCurrency == Instrument.BaseCurrency)
                    {
                        tempBase = value;
                        AddValueToPath(basePath, "supplied currrency is user same as base", tempBase);
                    }
                    else
                    {
                        // A user currency other than base is brought to quote first, unless it
                        // already is quote, and then divided by the price. Example: 45000 quote
                        // after conversion at price 90000 gives 0.5 base.
                        decimal tempQuote = value;
                        if (userCurrency != Instrument.QuoteCurrency)
                        {
                            var conversion = await _theCurrencyConverter.ConvertCurrency(userCurrency, Instrument.QuoteCurrency, value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                            tempQuote = conversion.ReturnedValue ?? 0;
                            AddValueToPath(basePath, $"supplied currrency is user not same as quote. CC converted {value} {userCurrency} to {Instrument.QuoteCurrency} @ {conversion.ExchangeRate}", tempQuote);
                        }
                        else
                        {
                            AddValueToPath(basePath, "supplied currrency is user same as quote");
                        }

                        // do base conversion
                        tempBase = price == 0 ? 0 : tempQuote / price;
                        AddValueToPath(basePath, $"tempQuote / price ({tempQuote} / {price})", tempBase);
                    }
                    break;
                default:
                    tempBase = 0;
                    AddValueToPath(basePath, "unknown supplied currency", tempBase);
                    break;
            }


            // Example with step 0.001: a typed 0.1239 base becomes 0.123, while a converted
            // 0.12349 rounds to the nearest step, 0.123, and a converted 0.1236 becomes 0.124.
            if (suppliedCurrency == CurrencyType.BaseCurrency)
            {
                // order is critical so do not move qtyBase = ApplyMinQtyStepSize
                qtyBase = ApplyMinQtyStepSize(tempBase, roundDown: true);
                AddValueToPath(basePath, "ApplyMinQtyStepSize (round down)", qtyBase);
            }
            else
            {
                // we do not want to throw a warning because of rounding. order is critical so do not move qtyBase = ApplyMinQtyStepSize
                qtyBase = ApplyMinQtyStepSize(tempBase);
                AddValueToPath(basePath, "ApplyMinQtyStepSize (round nearest)", qtyBase);
            }

            // do quote conversion
            qtyQuote = qtyBase * price;
            AddValueToPath(quotePath, $"base * price ({qtyBase} * {price})", qtyQuote);
            // Quote comes from the step-rounded base, so it shows what will be ordered: 0.123 base
            // at price 100 gives 12.3 before display rounding.
            qtyQuote = NumberUtils.RoundDecimalForDisplay(qtyQuote);
            AddValueToPath(quotePath, $"RoundDecimalForDisplay", qtyQuote);

            // handle user conversion
            if (userCurrency == Instrument.QuoteCurrency)
            {
                qtyUser = qtyQuote;
                AddValueToPath(userPath, "user currency is quote", qtyUser);
            }
            else if (userCurrency == Instrument.BaseCurrency)
            {
                qtyUser = qtyBase;
                AddValueToPath(userPath, "user currency is base", qtyUser);
            }
            else
            {
                // Unlike quote above, the user figure is converted from the unrounded base times
                // price, so it follows the amount before step rounding.
                decimal qtyQuoteRaw = tempBase * price; // careful not to use rounded qty
                var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, userCurrency, qtyQuoteRaw, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                qtyUser = conversion.ReturnedValue ?? 0;

                AddValueToPath(userPath, $"Used cc to convert quoteRaw (qtyBaseRaw * price): {qtyQuoteRaw} to {userCurrency} @ {conversion.ExchangeRate}", qtyUser);
                // For USD a fractional display value is rounded once more: below 1000 it keeps two
                // decimals and above 1000 none, so 123.456 becomes 123.46 and 2500.4 becomes 2500.
                qtyUser = NumberUtils.RoundDecimalForDisplay(qtyUser);
                AddValueToPath(userPath, $"RoundDecimalForDisplay", qtyUser);

                // perform userCurrency validation here  - 
                if (userCurrency == "USD" && qtyUser.ToString().Contains("."))
                {
                    // need to do some extra rounding when in USD - otherwsie there are issues recovering the default qty unit of base
                    // BTC-PERPETUAL 1 base = 48094.9798 USD  and so if  we get 48094.9798 USD qty we cannot get back to 1.0000 BTC

                    if (qtyUser < 1000) qtyUser = Convert.ToDecimal(qtyUser.ToString("N2"));
                    // A value of exactly 1000 matches neither test and keeps its fraction; the
                    // tests run in sequence, so 999.996 becomes 1000.00 in the first and is not
                    // rounded again.
                    if (qtyUser > 1000) qtyUser = Convert.ToDecimal(qtyUser.ToString("N0"));

                    AddValueToPath(userPath, "user currency is USD and has '.' do additional rounding", qtyUser);
                }
            }



        }

        var minQuantityString = NumberUtils.FormatQuantity(Instrument.MinQuantity);
        // minValueString is used in the "min = " messages below.
        var minValueString = NumberUtils.FormatQuantity(Instrument.MinValue);

        // build default currency object
        CurrencyType typeDefault = GetCurrencyTypeFromCurrency(Instrument.MaxValueCurrency);
        // totalBaseQuantity holds the order amount in MaxValueCurrency for the value limits: base,
        // quote and user figures are reused, and any other currency is converted from quote and
        // rounded for display.
        switch (typeDefault)
        {
            case CurrencyType.BaseCurrency:
                totalBaseQuantity = qtyBase;
                break;
            case CurrencyType.QuoteCurrency:
                totalBaseQuantity = qtyQuote;
                break;
            case CurrencyType.UserCurrency:
                totalBaseQuantity = qtyUser;
                break;
            default:
                var convfnes = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, Instrument.MaxValueCurrency, qtyQuote, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                decimal convertedValue = convfnes.ReturnedValue ?? 0;
                totalBaseQuantity = NumberUtils.RoundDecimalForDisplay(convertedValue);
                break;
        }

        SWTradeQtyDetail detailQtyBase;
        // With no price, a typed base amount still goes through the min and max checks; any other
        // supplied unit has no base figure and becomes an Error.
        if (!priceNull.HasValue && suppliedCurrency != CurrencyType.BaseCurrency)
        {
            detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            detailQtyBase = PerformDefaultCurrencyChecks(
             suppliedCurrency,
             value,
             qtyBase,
             totalBaseQuantity);
        }
        detailQtyBase.Path = basePath.ToString();

        SWTradeQtyDetail detailQtyQuote;
        if (!priceNull.HasValue)
        {
            detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            // min value currency check
            if (Instrument.MinValue.HasValue && Instrument.MinValueCurrency == Instrument.QuoteCurrency) // testing for quote currency only. For all other currencies means doing a conversion to the user currency.
            {
                // The min value is enforced on the quote figure only when it is set in the quote
                // currency. Example: MinValue 10 with qtyQuote 8.5 gives an Error reading min = 10
                // and the quote currency.
                if (Instrument.MinValue.Value > qtyQuote)
                {
                    string exclaimMin = "min = " + minValueString + " " + Instrument.MinValueCurrency;
                    detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Error, qtyQuote, exclaimMin);
                }
                else
                {
                    // default way to build
                    if (suppliedCurrency == CurrencyType.QuoteCurrency && qtyQuote != value)
                    {
                        string feedback = "± " + NumberUtils.ToNiceNumber(qtyQuote) + " " + Instrument.QuoteCurrency;
                        detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qtyQuote, feedback);
                    }
                    else
                    {
                        detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyQuote);
                    }
                }
            }
            else // default way to build
            {
                if (suppliedCurrency == CurrencyType.QuoteCurrency && qtyQuote != value)
                {
                    string feedback = "± " + NumberUtils.ToNiceNumber(qtyQuote) + " " + Instrument.QuoteCurrency;
                    detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qtyQuote, feedback);
                }
                else
                {
                    detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyQuote);
                }
            }
        }

        detailQtyQuote.Path = quotePath.ToString();

        // handle user object
        if (!priceNull.HasValue)
        {
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else if (suppliedCurrency == CurrencyType.UserCurrency && qtyUser != value)
        {
            string feedback = "± " + NumberUtils.ToNiceNumber(qtyUser) + " " + userCurrency;
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qtyUser, feedback);
        }
        else
        {
            // Reached only when the user typed another unit or the user figure matched exactly, so
            // a user-currency Warning above takes priority over this min-value Error.
            if (Instrument.MinValue.HasValue && Instrument.MinValueCurrency == Instrument.QuoteCurrency) // testing for quote currency at it's conversion from quote to user that creates the min value of quantity
            {
                if (Instrument.MinValue.Value > qtyQuote)
                {
                    // do conversion
                    var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, userCurrency, new decimal(1), Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                    // The converter is asked for the value of one quote unit in the user currency
                    // so that the minimum can be shown in the user's terms: MinValue 10 at 0.9
                    // reports about 9. Without a rate the message falls back to the quote-currency
                    // minimum with no quantity.
                    if (conversion.ReturnedValue.HasValue)
                    {
                        string error = $"min ≈ {Math.Round(Instrument.MinValue.Value * conversion.ReturnedValue.Value, 2)} {userCurrency}";
                        detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Error, qtyUser, error);
                    }
                    else
                    {
                        string exclaimMin = "min = " + minValueString + " " + Instrument.MinValueCurrency;
                        detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, exclaimMin);
                    }

                }
                else
                {
                    detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyUser);
                }
            }
            else // default way to build
            {
                detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyUser);
            }
        }

        detailQtyUser.Path = userPath.ToString();
        // The contract and multiplier slots stay empty for base-quoted instruments.
        return new Quantities(detailQtyBase, detailQtyQuote, detailQtyUser, new SWTradeQtyDetail(), new SWTradeQtyDetail());
    }

    /// <summary>
    /// Quote-first mirror of the base method: the supplied amount becomes a quote amount, which is
    /// step-rounded; base is quote divided by price, and user comes from quote, base or the
    /// converter. Quote carries the min and max checks and base the min-value check in the base
    /// currency. Unlike the base method, the user conversion starts from the rounded quote.
    /// </summary>
    private async Task<Quantities> ValidateDefaultQty_QuoteCurrency(CurrencyType suppliedCurrency, decimal value, decimal? priceNull)
    {
        string userCurrency = _engineSettingsService.GetUserBaseCurrency();

        decimal qtyBase = 0;
        decimal qtyQuote = 0;
        decimal qtyUser = 0;
        SWTradeQtyDetail detailQtyUser;

        decimal? totalBaseQuantity = null;

        StringBuilder basePath = new StringBuilder();
        StringBuilder quotePath = new StringBuilder();
        StringBuilder userPath = new StringBuilder();


        if (!priceNull.HasValue) // perform no conversions - can't do anything we don't have a price and are converting quote<=>base
        {

            if (suppliedCurrency == CurrencyType.QuoteCurrency)
            {
                qtyQuote = value;
                qtyQuote = ApplyMinQtyStepSize(qtyQuote, roundDown: true);
                AddValueToPath(quotePath, "ApplyMinQtyStepSize (round down)", qtyQuote);
            }
        }
        else // visible price so do conversion
        {
            decimal price = priceNull.Value;

            decimal tempQuote;
            switch (suppliedCurrency)
            {
                case CurrencyType.BaseCurrency:
                    // Example: 2 base at price 100 give 200 quote before rounding.
                    tempQuote = value * price;
                    AddValueToPath(quotePath, $"supplied currency is base ({value} * price: {price})", tempQuote);
                    break;
                case CurrencyType.QuoteCurrency:
                    tempQuote = value;
                    AddValueToPath(quotePath, "supplied currency is quote", tempQuote);
                    break;
                case CurrencyType.UserCurrency:
                    // handle the conversion
                    if (userCurrency == Instrument.QuoteCurrency)
                    {
                        tempQuote = value;
                        AddValueToPath(quotePath, "supplied value user same as quote", tempQuote);
                    }
                    else
                    {
                        var conversion = await _theCurrencyConverter.ConvertCurrency(userCurrency, Instrument.QuoteCurrency, value, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                        tempQuote = conversion.ReturnedValue ?? 0;
                        AddValueToPath(quotePath, $"supplied value is user. CC converted {value} {userCurrency} to {Instrument.QuoteCurrency} @ {conversion.ExchangeRate}", tempQuote);
                    }

                    break;
                default:
                    tempQuote = 0;
                    AddValueToPath(quotePath, "unknown supplied currency", 0);
                    break;
            }

            if (suppliedCurrency == CurrencyType.QuoteCurrency)
            {
                qtyQuote = ApplyMinQtyStepSize(tempQuote, roundDown: true);
                AddValueToPath(quotePath, "supplied currency is quote ApplyMinQtyStepSize(round down)", qtyQuote);
            }
            else
            {
                // we do not want to throw a warning because of rounding
                qtyQuote = ApplyMinQtyStepSize(tempQuote);
                AddValueToPath(quotePath, "supplied currency is no quote ApplyMinQtyStepSize(round nearest)", qtyQuote);
            }

            // Base is rounded for display but not to a step: 1000 quote at price 400 gives 2.5
            // base, and a zero price gives 0.
            qtyBase = price == 0 ? 0 : qtyQuote / price;
            AddValueToPath(basePath, $"qtyQuote / price ({qtyQuote}/{price})", qtyBase);
            qtyBase = NumberUtils.RoundDecimalForDisplay(qtyBase);
            AddValueToPath(basePath, $"RoundDecimalForDisplay", qtyBase);

            // handle user conversion
            if (userCurrency == Instrument.QuoteCurrency)
            {
                qtyUser = qtyQuote;
                AddValueToPath(userPath, "user currency is quote", qtyUser);
            }
            else if (userCurrency == Instrument.BaseCurrency)
            {
                qtyUser = qtyBase;
                AddValueToPath(userPath, "user currency is base", qtyUser);
            }
            else
            {
                var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, userCurrency, qtyQuote, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                qtyUser = conversion.ReturnedValue ?? 0;
                AddValueToPath(userPath, $"CC converted {qtyQuote} {Instrument.QuoteCurrency} to {userCurrency} @ {conversion.ExchangeRate}", qtyUser);

                // Same USD rounding as in the base method: two decimals below 1000, whole numbers
                // above it, and exactly 1000 left alone.
                qtyUser = NumberUtils.RoundDecimalForDisplay(qtyUser);
                AddValueToPath(userPath, $"RoundDecimalForDisplay", qtyUser);

                // perform userCurrency validation here  - 
                if (userCurrency == "USD" && qtyUser.ToString().Contains("."))
                {
                    // need to do some extra rounding when in USD - otherwsie there are issues recovering the default qty unit of base
                    // BTC-PERPETUAL 1 base = 48094.9798 USD  and so if  we get 48094.9798 USD qty we cannot get back to 1.0000 BTC

                    if (qtyUser < 1000) qtyUser = Convert.ToDecimal(qtyUser.ToString("N2"));
                    if (qtyUser > 1000) qtyUser = Convert.ToDecimal(qtyUser.ToString("N0"));

                    AddValueToPath(userPath, "user currency is USD & '.' more rounding", qtyUser);
                }
            }
        }


        var minQuantityString = NumberUtils.FormatQuantity(Instrument.MinQuantity);
        var minValueString = NumberUtils.FormatQuantity(Instrument.MinValue);

        // build default currency object
        var typeDefault = GetCurrencyTypeFromCurrency(Instrument.MaxValueCurrency);
        // Same max-value lookup as the base method, reusing the quote, base or user figure before
        // falling back to a conversion from quote.
        switch (typeDefault)
        {
            case CurrencyType.QuoteCurrency:
                totalBaseQuantity = qtyQuote;
                break;
            case CurrencyType.BaseCurrency:
                totalBaseQuantity = qtyBase;
                break;
            case CurrencyType.UserCurrency:
                totalBaseQuantity = qtyUser;
                break;
            default:
                var conversion = await _theCurrencyConverter.ConvertCurrency(Instrument.QuoteCurrency, Instrument.MaxValueCurrency, qtyQuote, Instrument.ExchangeName, Instrument.ExchangeSite, 0);
                var convertedValue = conversion.ReturnedValue ?? 0;
                totalBaseQuantity = NumberUtils.RoundDecimalForDisplay(convertedValue);
                break;
        }

        SWTradeQtyDetail detailQtyQuote;
        // Without a price only a typed quote amount is checked; any other supplied unit produces
        // an Error.
        if (!priceNull.HasValue && suppliedCurrency != CurrencyType.QuoteCurrency)
        {
            detailQtyQuote = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else
        {
            detailQtyQuote = PerformDefaultCurrencyChecks(
            suppliedCurrency,
            value,
            qtyQuote,
            totalBaseQuantity);
        }

        detailQtyQuote.Path = quotePath.ToString();

        SWTradeQtyDetail detailQtyBase;
        if (!priceNull.HasValue)
        {
            detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else if (Instrument.MinValue.HasValue && Instrument.MinValueCurrency == Instrument.BaseCurrency && Instrument.MinValue.Value > qtyBase) // min value currency check for base currency only
        {
            // The min value is checked against base only when it is set in the base currency.
            // Example: MinValue 0.01 with 0.005 base gives an Error showing min = 0.01 and the
            // base currency.
            string exclaimMin = "min = " + minValueString + " " + Instrument.MinValueCurrency;
            detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Error, qtyBase, exclaimMin);
        }
        else
        {
            // default way to build
            if (suppliedCurrency == CurrencyType.BaseCurrency && qtyBase != value)
            {
                string feedback = "± " + NumberUtils.ToNiceNumber(qtyBase) + " " + Instrument.BaseCurrency;
                detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qtyBase, feedback);
            }
            else
            {
                detailQtyBase = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyBase);
            }

        }

        detailQtyBase.Path = basePath.ToString();

        // handle user object
        if (!priceNull.HasValue)
        {
            // Unlike the base method, there is no min-value check on the user figure here.
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Error, null, "No price to perform conversion");
        }
        else if (suppliedCurrency == CurrencyType.UserCurrency && qtyUser != value)
        {
            string feedback = "± " + NumberUtils.ToNiceNumber(qtyUser) + " " + userCurrency;
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Warning, qtyUser, feedback);
        }
        else
        {
            detailQtyUser = new SWTradeQtyDetail(SWTradeQtyStatus.Good, qtyUser);
        }

        detailQtyUser.Path = userPath.ToString();
        return new Quantities(detailQtyBase, detailQtyQuote, detailQtyUser, new SWTradeQtyDetail(), new SWTradeQtyDetail());
    }

    /// <summary>
    /// Checks run in a fixed order and the first hit returns: minimum quantity, market or limit
    /// maximum quantity, market or limit maximum value, then the contract rounding warning. Market
    /// orders with MaxSlippageSet are judged by the limit maximums. A null quantity fails every min
    /// and max comparison, because lifted comparisons with null are false. MaxSizeWarning results
    /// keep the quantity.
    /// </summary>
    private SWTradeQtyDetail PerformDefaultCurrencyChecks(CurrencyType suppliedCurrencyType, decimal suppliedValue, decimal? quantityInDefaultCurrency, decimal? quantityInMaxValueCurrency)
    {
        decimal? maxQuantity = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(Instrument, OrderType.Market, TimeInForce);
        decimal? maxLimit = InstrumentHelper.GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(Instrument, OrderType.Limit, TimeInForce);
        decimal? maxValue = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(Instrument, OrderType.Market, TimeInForce);
        decimal? maxLimitValue = InstrumentHelper.GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(Instrument, OrderType.Limit, TimeInForce);

        // Pads the time-in-force name into the limit messages: IOC gives "max limit IOC quantity
        // exceeded", anything other than IOC or FOK gives "max limit quantity exceeded".
        string allowIOCFOK = TimeInForce == TimeInForce.IOC || TimeInForce == TimeInForce.FOK
           ? $" {TimeInForce.ToString()} "
           : " ";

        // Example: MinQuantity 1 with 0.5 in the default currency gives an Error reading min = 1
        // and that currency.
        if (Instrument.MinQuantity.HasValue && Instrument.MinQuantity.Value > quantityInDefaultCurrency)
        {
            string exclaimMin = "min = " + NumberUtils.FormatQuantity(Instrument.MinQuantity) + " " + Instrument.GetDefaultQuantityCurrency();
            return new SWTradeQtyDetail(SWTradeQtyStatus.Error, quantityInDefaultCurrency, exclaimMin);
        }

        if (OrderType == OrderType.Market && !MaxSlippageSet && maxQuantity.HasValue && maxQuantity < quantityInDefaultCurrency)
        {
            string exclaimMax = "max market quantity exceeded";
            return new SWTradeQtyDetail(SWTradeQtyStatus.MaxSizeWarning, quantityInDefaultCurrency, exclaimMax);
        }

        // && binds tighter than ||, so this reads as Limit, or Market with MaxSlippageSet.
        if (OrderType == OrderType.Limit || OrderType == OrderType.Market && MaxSlippageSet)
        {
            if (maxLimit.HasValue && maxLimit < quantityInDefaultCurrency)
            {
                string exclaimMax = "max limit" + allowIOCFOK + "quantity exceeded";
                return new SWTradeQtyDetail(SWTradeQtyStatus.MaxSizeWarning, quantityInDefaultCurrency, exclaimMax);
            }
        }

        if (OrderType == OrderType.Market && !MaxSlippageSet && maxValue.HasValue && maxValue < quantityInMaxValueCurrency)
        {
            string exclaimMax = "max market value exceeded";
            return new SWTradeQtyDetail(SWTradeQtyStatus.MaxSizeWarning, quantityInDefaultCurrency, exclaimMax);
        }

        if (OrderType == OrderType.Limit || OrderType == OrderType.Market && MaxSlippageSet)
        {
            if (maxLimitValue.HasValue && maxLimitValue < quantityInMaxValueCurrency)
            {
                string exclaimMax = "max limit" + allowIOCFOK + "value exceeded";
                return new SWTradeQtyDetail(SWTradeQtyStatus.MaxSizeWarning, quantityInDefaultCurrency, exclaimMax);
            }
        }

        // Only for typed contracts: if step rounding changed the count, the Warning states what
        // will be sent, so 2.7 typed with a step of 1 gives will submit -> 2.
        if (suppliedCurrencyType == CurrencyType.Contracts)
        {
            if (quantityInDefaultCurrency != suppliedValue)
            {
                string action = $"will submit -> {quantityInDefaultCurrency} {Instrument.GetDefaultQuantityCurrency()}";
                return new SWTradeQtyDetail(SWTradeQtyStatus.Warning, quantityInDefaultCurrency, action);
            }
        }
        return new SWTradeQtyDetail(SWTradeQtyStatus.Good, quantityInDefaultCurrency);
    }

    /// <summary>
    /// Path fragments chain as " -&gt; step = value", or " -&gt; step" without a value, for example
    /// " -&gt; supplied currency is cont = 3 -&gt; ApplyMinQtyStepSize (round down) = 3".
    /// </summary>
    private void AddValueToPath(StringBuilder sb, string change, decimal? newValue = null)
    {
        if (!newValue.HasValue)
        {
            sb.Append($" -> {change}");
            return;
        }

        sb.Append($" -> {change} = {newValue}");
    }
    /// <summary>
    /// Runs after each SetQty and on every timer tick, so the event may be raised from a
    /// thread-pool thread. The buy estimate uses the quantity and the sell estimate the same
    /// quantity negated; without a default-currency snapshot or a quantity, both stay empty. The
    /// event fires only when PreTradeMetrics.Update reports a change, so repeated ticks with the
    /// same inputs stay silent.
    /// </summary>
    private void NotifyIfPreTradeMetricsChanged()
    {

        // 1. Check we have a quantity to trade
        decimal? qty = GetQtyToTrade();

        // 2. Check estimated fill on quantity
        var estimatedFillBuy = new EstimatedMarketFill();
        var estimatedFillSell = new EstimatedMarketFill();

        if (_lastOBSnapshotDefaultCurrency != null)
        {
            if (qty.HasValue)
            {
                estimatedFillBuy = _lastOBSnapshotDefaultCurrency.EstimateMarketFill(qty.Value);
                estimatedFillSell = _lastOBSnapshotDefaultCurrency.EstimateMarketFill(-1.0M * qty.Value);
            }
        }

        // 3. Quantity as % of traded volume
        decimal? percentageOf24HrVol = GetPercentageOf24HrVol();

        if (!PreTradeMetrics.Update(estimatedFillBuy, estimatedFillSell, qty, percentageOf24HrVol))
        {
            return;
        }

        // the metrics have changed
        OnPreTradeMetricsChanged?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Finds which stored quantity matches Volume24HrCurrency and divides it by the 24h volume,
    /// rounded to four decimals; the result is a fraction, not a percent: 5 against 400 gives
    /// 0.0125. Null when the volume is missing or zero, the currency matches nothing, or the
    /// quantity is missing or zero.
    /// </summary>
    private decimal? GetPercentageOf24HrVol()
    {
        decimal? retVal = null;
        if (!Volume24Hr.HasValue) return retVal;
        if (Volume24Hr.Value == 0) return retVal;

        CurrencyType type = CurrencyType.None;

        // CallBack_TradeMetaDatum stores the default quantity currency here, so this first arm is
        // the usual match.
        if (Volume24HrCurrency == Instrument.GetDefaultQuantityCurrency())
        {
            type = Instrument.DefaultQuantityCurrencyType;
        }
        else if (Volume24HrCurrency == Instrument.BaseCurrency)
        {
            type = CurrencyType.BaseCurrency;
        }
        else if (Volume24HrCurrency == Instrument.QuoteCurrency)
        {
            type = CurrencyType.QuoteCurrency;
        }
        else if (Volume24HrCurrency == Instrument.GetMultiplierCurrency())
        {
            type = CurrencyType.MultiplierCurrency;
        }
        else if (Volume24HrCurrency == _engineSettingsService.GetUserBaseCurrency())
        {
            type = CurrencyType.UserCurrency;
        }

        if (type == CurrencyType.None) return retVal;

        var qty = GetQtyToTrade(type);

        if (!qty.HasValue) return retVal;
        if (qty.Value == 0) return retVal;

        return Math.Round(qty.Value / Volume24Hr.Value, 4);
    }

    /// <summary>
    /// Makes sure Init has run, then polls _bob every 100 ms, up to 100 times or about ten seconds,
    /// for a price entry that has a LastPrice; InstrumentHelper computes the sell price from that
    /// last price. It throws when no price entry was found.
    /// </summary>
    public async Task<decimal> GetHighestOutTheMoneySellPrice()
    {
        if (!Initialised) await Init();

        SWPriceDTO price = null;

        // lets wait for a last trade price to arrive form the exchange.
        for (int attempt = 0; attempt < 100; attempt++)
        {
            await Task.Delay(100);
            if (_bob.TryGetSWPrice(Instrument.SymbolSW, out price))
            {
                if (price.LastPrice != null)
                {
                    break;
                }
            }
        }

        if (price == null)
        {
            throw new Exception("TradeHelper waited for SWPrice on " + Instrument.SymbolSW + " at exchange " + _bob.ExchangeName.ToString() + " but nothing returned.");
        }

        decimal highestOutTheMoneySellPrice = InstrumentHelper.GetHighestOutTheMoneySellPrice(Instrument, price.LastPrice!.Value);

        return highestOutTheMoneySellPrice;
    }

    /// <summary>
    /// Same wait-and-poll as the sell variant, passing the last price to InstrumentHelper for the
    /// lowest out-of-the-money buy price.
    /// </summary>
    public async Task<decimal> GetLowestOutTheMoneyBuyPrice()
    {
        if (!Initialised) await Init();

        SWPriceDTO price = null;

        // lets wait for a last trade price to arrive form the exchange.
        for (int attempt = 0; attempt < 100; attempt++)
        {
            await Task.Delay(100);
            if (_bob.TryGetSWPrice(Instrument.SymbolSW, out price))
            {
                if (price.LastPrice != null)
                {
                    break;
                }
            }
        }

        if (price == null)
        {
            throw new Exception("TradeHelper waited for SWPrice on " + Instrument.SymbolSW + " at exchange " + _bob.ExchangeName.ToString() + " but nothing returned.");
        }

        decimal lowestOutTheMoneyBuyPrice = InstrumentHelper.GetLowestOutTheMoneyBuyPrice(Instrument, price.LastPrice!.Value);

        return lowestOutTheMoneyBuyPrice;
    }

    /// <summary>
    /// get the minimum trade qty we can order - if whole contract only, then this function converts to contracts
    ///  USE THIS INSTEAD OF InstrumentHelper.GetMinimumTradeQuantity
    /// </summary>
    /// <returns></returns>
    public decimal GetMinimumTradeQuantity(decimal price)
    {
        // Starts from MinQuantity, or 0.0001 without one, raises it until its value at price meets
        // a quote-currency MinValue, then rounds up to the step. Example: MinQuantity 0.001, price
        // 20000 and MinValue 100 give 20 < 100, so 100 / 20000 = 0.005 before step rounding. A
        // zero price skips the raise.
        decimal minimumTradeQuantity;

        if (Instrument.MinQuantity.HasValue)
        {
            minimumTradeQuantity = Instrument.MinQuantity.Value;
        }
        else
        {
            minimumTradeQuantity = 0.0001m;
        }

        if (Instrument.MinValue.HasValue && Instrument.MinValueCurrency == Instrument.QuoteCurrency) // testing for quote currency only. For all other currencies means doing a conversion to the user currency.
        {
            if (minimumTradeQuantity * price < Instrument.MinValue.Value && price != 0)
            {
                minimumTradeQuantity = Instrument.MinValue.Value / price;
            }
        }

        return InstrumentHelper.RoundQuantityStepSizeUp(Instrument, minimumTradeQuantity);
    }
    /// <summary>
    /// Swaps the selected-currency order-book subscription. A new subscription is sent only when it
    /// differs from the default one; when they match, CallBack_OrderBookDefaultCurrency forwards
    /// default snapshots to the selected callback instead.
    /// </summary>
    public async Task ChangeOrderbookQtyCurrency(OrderbookQuantityCurrencyType orderbookQtyCurrencyType)
    {
        if (_bob == null) return;
        if (_selectedCurrencyOrderbookSubscription == null) return;

        // The two enum types are compared by number, the same mapping Init relies on when it casts
        // DefaultQuantityCurrencyType.
        if ((int)_selectedCurrencyOrderbookSubscription.CurrencyType == (int)orderbookQtyCurrencyType) return; //no need to do any change

        if (Instrument == null) return;

        // The field is replaced before any await, so CallBack_OrderBookSelectedCurrency starts
        // filtering on the new currency at once and ignores snapshots still arriving in the old
        // one.
        var previousSub = _selectedCurrencyOrderbookSubscription;
        _selectedCurrencyOrderbookSubscription = new SWOrderBookSubscription(CallBack_OrderBookSelectedCurrency, Instrument, orderbookQtyCurrencyType);

        // The previous subscription is unsubscribed in finally, so it is dropped even if
        // subscribing the new one throws.
        try
        {
            // the default currency orderbook is already subscribed, so only subscribe when the selected currency differs
            if (_defaultCurrencyOrderbookSubscription != null)
            {
                if (_selectedCurrencyOrderbookSubscription.CurrencyType != _defaultCurrencyOrderbookSubscription.CurrencyType) // don't need to do anything if it's the same
                {
                    await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, Instrument.SymbolSW, _selectedCurrencyOrderbookSubscription);
                }
            }
        }
        finally
        {
            // need to unsubscribe the previous subscription due to the engines multiple-subscriber-with-different-ClOrdId per topic baked in design
            await _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, previousSub);
        }
    }

    /// <summary>
    /// Waits until online, then under the manager semaphore checks Returned and sets
    /// InitialisedCalled, then under _initSlim fetches _bob and subscribes five feeds at once. A
    /// failure sets InitialisationError and rethrows with Initialised still false, so a later call
    /// can try again.
    /// </summary>
    public async Task Init()
    {
        // wait until we are online
        while (!_onlineMonitor.OnlineAtLastCheck)
        {
            // While offline the helper may be returned; it then removes itself from the manager's
            // list under the manager semaphore and stops, with InitialisedCalled still false so
            // Dispose does not wait.
            if (Returned)
            {
                await SWTradeHelperManager.SWTradeHelperManagerSemaphore.WaitAsync();
                try
                {
                    SWTradeHelperManager.RemoveHelperFromListImmediately(this);
                }
                finally
                {
                    SWTradeHelperManager.SWTradeHelperManagerSemaphore.Release();
                }
                return;
            }

            await Task.Delay(100);
        }

        // Returned is checked again because it can change during the wait above; InitialisedCalled
        // is set under the same semaphore, so from then on Dispose waits for Initialised or
        // InitialisationError.
        await SWTradeHelperManager.SWTradeHelperManagerSemaphore.WaitAsync(); // need to think about lock and what could happen with multiple users

        try
        {
            if (Returned)
            {
                SWTradeHelperManager.RemoveHelperFromListImmediately(this);
                return;
            }
            InitialisedCalled = true;
        }
        finally
        {
            SWTradeHelperManager.SWTradeHelperManagerSemaphore.Release();
        }

        try
        {
            await _initSlim.WaitAsync();

            // Second and later callers stop here once the first caller has subscribed.
            if (Initialised) return;
            // Dispose polls Initialised, so marking it here lets a Dispose that began first go on;
            // _bob stays null, so Dispose only stops the timer.
            if (Disposing)
            {
                Initialised = true; // stops loop leaking out
                return;
            }


            _bob = await _subway.GetBob(Instrument.ExchangeName, Instrument.ExchangeSite, true);

            // start listening for prices and boading prior to exec comms
            _selectedCurrencyOrderbookSubscription = new SWOrderBookSubscription(CallBack_OrderBookSelectedCurrency, Instrument, (OrderbookQuantityCurrencyType)Instrument.DefaultQuantityCurrencyType);
            // Both subscriptions start in the default quantity currency, but only the default one
            // is sent to _bob; the selected callback gets those snapshots through the default
            // callback while their currency types match.
            _defaultCurrencyOrderbookSubscription = new SWOrderBookSubscription(CallBack_OrderBookDefaultCurrency, Instrument, (OrderbookQuantityCurrencyType)Instrument.DefaultQuantityCurrencyType);

            var subscriptions = new List<Task>()
            {
               _bob.SubscribeToSWBBO(SWSubscribeType.Subscribe, Instrument.SymbolSW, CallBack_BBO),
               _bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, Instrument.SymbolSW, CallBack_Prices),
               _bob.SubscribeToSWTrades(SWSubscribeType.Subscribe, Instrument.SymbolSW, CallBack_Trades),
               _bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, Instrument.SymbolSW, CallBack_TradeMetaDatum),
               _bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, Instrument.SymbolSW, _defaultCurrencyOrderbookSubscription),
            };

            // The five subscriptions run concurrently, and Initialised is set only after all of
            // them have completed.
            await Task.WhenAll(subscriptions).WithAggregatedExceptions();

            Initialised = true;
        }
        catch
        {
            InitialisationError = true;
            throw;
        }
        finally
        {
            _initSlim.Release();
        }
    }

    private Task UpdateBBOandFireEvent(decimal bid, decimal offer)
    {
        bool changed = false;
        // Bid and ask are compared and set separately, but at most one OnBBOChanged is raised per
        // update, and none when both are unchanged.
        if (Ask != offer)
        {
            changed = true;
            Ask = offer;
        }

        if (Bid != bid)
        {
            changed = true;
            Bid = bid;
        }

        if (changed) OnBBOChanged?.Invoke(this, EventArgs.Empty);

        return Task.CompletedTask;
    }

    private Task CallBack_Prices(ISWPrice price)
    {
        // Messages whose SymbolSW differs from this instrument's are ignored, as in every callback
        // below.
        if (price.SymbolSW != Instrument.SymbolSW) return Task.CompletedTask;

        LastPrice = price.LastPrice;
        MarkPrice = price.MarkPrice;
        IndexPrice = price.IndexPrice;

        // OnPricesChanged fires on every matching message, even when no value changed.
        OnPricesChanged?.Invoke(this, EventArgs.Empty);

        return Task.CompletedTask;
    }
    private async Task CallBack_BBO(IBBO bbo)
    {
        if (bbo.SymbolSW != Instrument.SymbolSW) return;
        await UpdateBBOandFireEvent(bbo.Bid, bbo.Offer);
    }
    private Task CallBack_Trades(SWTradeDTO trade)
    {
        if (trade.SymbolSW != Instrument.SymbolSW) return Task.CompletedTask;

        // Storing the trade lets GetPriceForValidation start returning a price.
        _lastTrade = trade;

        OnRecentTrade?.Invoke(this, trade);

        return Task.CompletedTask;
    }
    private async Task CallBack_TradeMetaDatum(ISWTradeMetaDatum swTradeMetadatum)
    {
        if (swTradeMetadatum.SymbolSW != Instrument.SymbolSW) return;

        High24Hr = swTradeMetadatum.High24Hr;
        Low24Hr = swTradeMetadatum.Low24Hr;
        Change24Hr = swTradeMetadatum.Change24Hr;

        // Volumes and open interest arrive in the default quantity currency, so that currency is
        // recorded next to them.
        Volume24Hr = swTradeMetadatum.Volume24HrInDefaultCurrency;
        Volume24HrCurrency = Instrument.GetDefaultQuantityCurrency();
        Volume24HrUserCurrency = swTradeMetadatum.Volume24HrInUserCurrency;
        OpenInterest = swTradeMetadatum.OpenInterestInDefaultCurrency;
        OpenInterestCurrency = Instrument.GetDefaultQuantityCurrency() ?? "N/A";

        var openInterestCurrencyType = GetCurrencyTypeFromCurrency(OpenInterestCurrency);
        // Open interest runs through the full quantity calculation at the current validation price
        // without touching the stored Qty properties; because of the await,
        // OnTradeMetaDatumChanged is raised only after this conversion.
        OpenInterestUserCurrency = (await ConvertCurrencyType(openInterestCurrencyType, OpenInterest, CurrencyType.UserCurrency)).Value;

        FundingRate = swTradeMetadatum.PredictedFundingRate;
        FundingRateTime = swTradeMetadatum.PredictedFundingTimeUTC;
        FundingAPR = swTradeMetadatum.PredictedFundingAPR;

        OnTradeMetaDatumChanged?.Invoke(this, EventArgs.Empty);
    }
    private Task CallBack_OrderBookSelectedCurrency(OrderBookSnapshot obs)
    {
        if (obs.SymbolSW != Instrument.SymbolSW) return Task.CompletedTask;

        if (_selectedCurrencyOrderbookSubscription != null)
        {
            // A snapshot is accepted only when its currency string matches the selected
            // subscription's, which drops snapshots still arriving in the old currency after
            // ChangeOrderbookQtyCurrency.
            if (Instrument.GetCurrencyString(obs.CurrencyType) != Instrument.GetCurrencyString(_selectedCurrencyOrderbookSubscription.CurrencyType)) return Task.CompletedTask;
        }

        _lastOBSnapshotSelectedCurrency = obs;

        OnSelectedCurrencyOBChanged?.Invoke(this, obs);
        return Task.CompletedTask;

    }

    private async Task CallBack_OrderBookDefaultCurrency(OrderBookSnapshot obs)
    {
        if (obs.SymbolSW != Instrument.SymbolSW) return;

        // Stored before any event, so handlers and the timer see the newest book.
        _lastOBSnapshotDefaultCurrency = obs;
        OnDefaultCurrencyOBChanged?.Invoke(this, obs);

        if (_selectedCurrencyOrderbookSubscription != null && _defaultCurrencyOrderbookSubscription != null)
        {
            // While the selected currency equals the default one, no separate selected
            // subscription is sent to _bob, so each default snapshot doubles as the selected one.
            if (_selectedCurrencyOrderbookSubscription.CurrencyType == _defaultCurrencyOrderbookSubscription.CurrencyType)
            {
                await CallBack_OrderBookSelectedCurrency(obs);
            }
        }
    }

    /// <summary>
    /// async void timer callback: every exception is caught, including one thrown by the logger,
    /// because an exception escaping an async void method on a thread-pool thread goes unhandled.
    /// The finally re-arms the one-shot timer after the work, and an ObjectDisposedException there
    /// means Dispose disposed the timer in between.
    /// </summary>
    private async void PreTradeMetricTimer_Tick(object? state)
    {
        try
        {
            NotifyIfPreTradeMetricsChanged();
        }
        catch (Exception ex)
        {
            try
            {
                await _logger.Error(ex, nameof(PreTradeMetricTimer_Tick));
            }
            catch (Exception) { }
        }
        finally
        {
            try
            {
                _preTradeMetricTimer?.Change(_preTradeMetricTimerInterval, Timeout.Infinite);
            }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>
    /// Replays the current state to subscribers, for example ones attached after data has already
    /// arrived; nothing is raised before Init finishes, and the order-book events fire only once a
    /// snapshot exists.
    /// </summary>
    public void RefreshEvents()
    {
        if (Initialised)
        {
            OnPricesChanged?.Invoke(this, EventArgs.Empty);
            OnBBOChanged?.Invoke(this, EventArgs.Empty);
            OnTradeMetaDatumChanged?.Invoke(this, EventArgs.Empty);
            if (_lastOBSnapshotSelectedCurrency != null)
                OnSelectedCurrencyOBChanged?.Invoke(this, _lastOBSnapshotSelectedCurrency);
            if (_lastOBSnapshotDefaultCurrency != null)
                OnDefaultCurrencyOBChanged?.Invoke(this, _lastOBSnapshotDefaultCurrency);
        }
    }

    /// <summary>
    /// Sets Disposing first, so an Init not yet past _initSlim skips subscribing. If Init has
    /// already gone that far, Dispose polls every 50 ms until Init finishes or fails, then
    /// unsubscribes the same callbacks and subscription objects that were registered and stops the
    /// timer. When _bob was never obtained, only the timer is stopped.
    /// </summary>
    public async Task Dispose()
    {
        Disposing = true;

        // if we are in the middle of being intied then we need to wait for it to complete before we can unsubscribe
        if (InitialisedCalled)
        {
            while (!Initialised && !InitialisationError)
            {
                await Task.Delay(50);
            }
        }

        // if we have not got a _bob then there is nnothing to unsubscribe from so just exit
        if (_bob == null)
        {
            _preTradeMetricTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _preTradeMetricTimer?.Dispose();
            _preTradeMetricTimer = null;
            return;
        }


        var subscriptions = new List<Task>()
        {
            _bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, CallBack_Prices),
            _bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, CallBack_Trades),
            _bob.SubscribeToSWBBO(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, CallBack_BBO),
            _bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, CallBack_TradeMetaDatum),
            _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, _defaultCurrencyOrderbookSubscription),
            _bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, Instrument.SymbolSW, _selectedCurrencyOrderbookSubscription
            ),
        };

        await Task.WhenAll(subscriptions).WithAggregatedExceptions();

        // The timer is stopped only after the unsubscribes have finished.
        _preTradeMetricTimer?.Change(Timeout.Infinite, Timeout.Infinite);
        _preTradeMetricTimer?.Dispose();
        _preTradeMetricTimer = null;
    }

    /// <summary>
    /// Swaps in new instrument details for the same exchange, site and SymbolSW and keeps all
    /// subscriptions. Stored quantities stay as last calculated until the next SetQty.
    /// </summary>
    public void ResetInstrument(AccountInstrumentDTO instrument)
    {
        if (Instrument.ExchangeName != instrument.ExchangeName || Instrument.ExchangeSite != instrument.ExchangeSite || Instrument.SymbolSW != instrument.SymbolSW)
        {
            throw new Exception("TradeHelper: Cannot reset the trade helper to an instrument with a different underlying");
        }

        Instrument = instrument;

    }

    /// <summary>
    /// Lists each event that has handlers, with the target type and method of every handler,
    /// comma-separated with a trailing comma; the generic order-book and trade events are listed
    /// after the plain EventHandler ones. A handler with no target, such as a static method, shows
    /// as null.
    /// </summary>
    public string ReportDiagnostics()
    {
        string retVal = "";

        retVal += "CallerName: " + CallerName + Environment.NewLine;
        retVal += " IAccountInstrument.SymbolSW: " + Instrument.SymbolSW + Environment.NewLine;
        retVal += " IAccountInstrument.ExchangeName: " + Instrument.ExchangeName.ToString() + Environment.NewLine;
        retVal += " IAccountInstrument.ExchangeSite: " + Instrument.ExchangeSite.ToString() + Environment.NewLine;

        var eventList = new List<EventReportingDTO>() {
         new EventReportingDTO("OnUsageChanged", OnUsageChanged),
         new EventReportingDTO("OnBBOChanged", OnBBOChanged),
         new EventReportingDTO("OnPricesChanged", OnPricesChanged),
         new EventReportingDTO("OnTradeMetaDatumChanged", OnTradeMetaDatumChanged),
         new EventReportingDTO("OnPreTradeMetricsChanged", OnPreTradeMetricsChanged)
      };

        foreach (EventReportingDTO ev in eventList)
        {
            if (ev.EventHandler != null)
            {
                retVal += " [" + ev.EventHandlerName + " Subscribers: ";
                foreach (var m in ev.EventHandler.GetInvocationList())
                {
                    retVal += (m.Target?.GetType().Name ?? "null") + "." + m.Method.Name + ", ";
                }
                retVal += "]" + Environment.NewLine;
            }

        }

        if (OnSelectedCurrencyOBChanged != null)
        {
            retVal += " [OnSelectedCurrencyOBChanged Subscribers: ";
            foreach (var m in OnSelectedCurrencyOBChanged.GetInvocationList())
            {
                retVal += (m.Target?.GetType().Name ?? "null") + "." + m.Method.Name + ", ";
            }
            retVal += "]" + Environment.NewLine;
        }

        if (OnDefaultCurrencyOBChanged != null)
        {
            retVal += " [OnDefaultCurrencyOBChanged Subscribers: ";
            foreach (var m in OnDefaultCurrencyOBChanged.GetInvocationList())
            {
                retVal += (m.Target?.GetType().Name ?? "null") + "." + m.Method.Name + ", ";
            }
            retVal += "]" + Environment.NewLine;
        }


        if (OnRecentTrade != null)
        {
            retVal += " [OnRecentTrade Subscribers: ";
            foreach (var m in OnRecentTrade.GetInvocationList())
            {
                retVal += (m.Target?.GetType().Name ?? "null") + "." + m.Method.Name + ", ";
            }
            retVal += "]";
        }

        return retVal;

    }
    /// <summary>
    /// Dumps every price source, the last trade time, each stored quantity with its currency
    /// string, the shared supplied currency, and each detail's status, feedback and calculation
    /// path, in that order.
    /// </summary>
    public string GetCurrentValuesForDiagnostics()
    {
        var sb = new StringBuilder();

        sb.AppendLine("Trade Helper Price Data");

        var allPrices = GetAllTradeHelperPrices();
        foreach (var kvp in allPrices)
        {
            sb.AppendLine($"{kvp.Key}: {kvp.Value}");
        }

        sb.AppendLine($"Last Trade Time UTC: {_lastTrade?.DateTimeUTC}");

        sb.AppendLine("Trade Helper Quantities");

        var allQuantities = GetAllQuantities();
        foreach (var kvp in allQuantities)
        {
            sb.AppendLine($"{kvp.Key}({Instrument.GetCurrencyString(kvp.Key)}): {kvp.Value?.Value}");
        }

        // All five details share one SuppliedCurrency after a calculation, so the first entry is
        // enough.
        sb.AppendLine($"Supplied currency for conversions was: {allQuantities.First().Value.SuppliedCurrency}");

        sb.AppendLine("Full Trade Helper Quantity Detail");

        foreach (var kvp in allQuantities)
        {
            sb.AppendLine($"{kvp.Key}");
            sb.AppendLine($"Status:{kvp.Value?.Status}");
            sb.AppendLine($"Feedback:{kvp.Value?.Feedback}");
            sb.AppendLine($"Path: {kvp.Value?.Path}");
        }

        return sb.ToString();
    }
}
