using ConcurrentCollections;
using HtmlAgilityPack;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Globalization;

namespace MITEVEX.Engine.Exchanges.AltCoinTrader;

/// <summary>
/// AltCoinTrader has no market data API, so public data is read from the hard coded coin page,
/// which the program opens and sets as CoinPage. While anyone subscribes, the page is read every
/// few seconds and its order book and latest trades are handed to the subscribers of its symbol.
/// </summary>
public class AltCoinTraderMarketDataProvider : MarketDataProviderBase
{
    private const string QuoteCurrency = "ZAR";
    private const string TableXPath = "//table[@class='table table-striped table-hover table-sm sortable-theme-minimal']";
    private const int PollIntervalMs = 5000;

    public string HardCodedCurrency { get; } = "BTC";
    public Uri HardCodedUri { get; } = new Uri("https://www.altcointrader.co.za/btc");
    public IAltCoinTraderCoinPage CoinPage { get; set; }

    public SWConcDictionary<string, AltCoinTraderInstrument> AltCoinTraderInstruments { get; } = new SWConcDictionary<string, AltCoinTraderInstrument>();

    private readonly SWConcDictionary<string, ConcurrentHashSet<Func<List<SWTrade>, Task>>> _tradeSubscribers = new();
    private readonly SWConcDictionary<string, ConcurrentHashSet<Func<OrderBookSnapshot?, Task>>> _orderbookSubscribers = new();
    private System.Threading.Timer _pollTimer;

    public AltCoinTraderMarketDataProvider(HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel)
        : base(requestor, exchangeServicePackage, subWay, sWFunnel)
    {
    }

    public override async Task Init()
    {
        await Requestor.Init(false);

        var instrument = new AltCoinTraderInstrument { BaseCurrency = HardCodedCurrency, QuoteCurrency = QuoteCurrency, SymbolExchange = HardCodedCurrency + QuoteCurrency };
        AltCoinTraderInstruments[instrument.SymbolExchange] = instrument;
        InvokeExchangeCurrenciesUpdated();
        InvokeExchangeInstrumentsUpdated();

        _pollTimer = new System.Threading.Timer(OnPollTimer, null, PollIntervalMs, Timeout.Infinite);
    }

    public Task SubscribeToAltCoinTradePrice(SWSubscribeType subscribeType, string symbolExchange, Func<List<SWTrade>, Task> callBack)
        => SubscribeToMarketDataTopic(_tradeSubscribers, subscribeType, symbolExchange, callBack, null);

    public Task SubscribeToOrderbookUpdates(SWSubscribeType subscribeType, string symbolExchange, Func<OrderBookSnapshot?, Task> callBack)
        => SubscribeToMarketDataTopic(_orderbookSubscribers, subscribeType, symbolExchange, callBack, null);

    /// <summary>
    /// One-shot timer re-armed after each read, so reads never overlap; an exception must not leave
    /// this async void handler.
    /// </summary>
    private async void OnPollTimer(object state)
    {
        try
        {
            if (CoinPage != null && (_tradeSubscribers.Count > 0 || _orderbookSubscribers.Count > 0))
            {
                var html = await CoinPage.GetHtmlForPublicData(false);
                await ProcessCoinPageHtml(html);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex, nameof(OnPollTimer));
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            _pollTimer?.Change(PollIntervalMs, Timeout.Infinite);
        }
    }

    /// <summary>
    /// The page's first two tables are the buy and sell orders and, when there are more, the last
    /// one is the trade history; each row starts with price and amount. Nothing is sent for an
    /// empty page.
    /// </summary>
    internal async Task ProcessCoinPageHtml(string html)
    {
        if (string.IsNullOrEmpty(html))
        {
            return;
        }

        var doc = new HtmlDocument();
        doc.LoadHtml(html);
        var tables = doc.DocumentNode.SelectNodes(TableXPath);
        if (tables == null || tables.Count < 2)
        {
            return;
        }

        string symbolExchange = HardCodedCurrency + QuoteCurrency;
        DateTime now = SWDateTime.UTCNow;

        if (_orderbookSubscribers.TryGetValue(symbolExchange, out var orderbookSubscribers))
        {
            var snapshot = new OrderBookSnapshot
            {
                ExchangeName = ExchangeName,
                ExchangeSite = ExchangeSite,
                SymbolExchange = symbolExchange,
                ExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                CurrencyType = CurrencyType.BaseCurrency,
                DateTimeUTC = now,
                Bids = ReadPriceAndAmountRows(tables[0]).Select(x => new OrderBookEntry { Price = x.Price, Size = x.Amount }).ToList(),
                Offers = ReadPriceAndAmountRows(tables[1]).Select(x => new OrderBookEntry { Price = x.Price, Size = x.Amount }).ToList()
            };
            await NotifyChanged(orderbookSubscribers.ToList(), snapshot);
        }

        if (tables.Count > 2 && _tradeSubscribers.TryGetValue(symbolExchange, out var tradeSubscribers))
        {
            var trades = ReadPriceAndAmountRows(tables[tables.Count - 1])
                .Select(x => new SWTrade { ExchangeName = ExchangeName, SymbolExchange = symbolExchange, Price = x.Price, Volume = x.Amount, DateTimeUTC = now })
                .ToList();
            if (trades.Count > 0)
            {
                await NotifyChanged(tradeSubscribers.ToList(), trades);
            }
        }
    }

    private static List<(decimal Price, decimal Amount)> ReadPriceAndAmountRows(HtmlNode table)
    {
        var rows = new List<(decimal, decimal)>();
        foreach (var tr in table.Descendants("tr").Where(tr => tr.Elements("td").Count() > 1))
        {
            var cells = tr.Elements("td").ToList();
            if (decimal.TryParse(cells[0].InnerText.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var price)
                && decimal.TryParse(cells[1].InnerText.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var amount))
            {
                rows.Add((price, amount));
            }
        }
        return rows;
    }

    public override void Dispose()
    {
        _pollTimer?.Dispose();
        _pollTimer = null;
        base.Dispose();
    }
}
