namespace MITEVEX.Engine.Exchanges.AltCoinTrader;

/// <summary>
/// A coin page of the AltCoinTrader site, opened by the program (a browser form). The engine reads
/// public data and the user's orders through it and trades through it.
/// </summary>
public interface IAltCoinTraderCoinPage
{
    Task<string> GetHtmlForPublicData(bool forceRefresh);
    Task<List<AltCoinTraderOpenOrder>> GetOrders(bool forceRefresh, List<string> currencies);
    Task<bool> PlaceOrder(string baseCurrency, decimal quantity, decimal price);
    Task CancelOrder(string orderId);
    Task<bool> HasCloudFlareError();
    Task FixCloudFlareError();
}

/// <summary>
/// The balances page of the AltCoinTrader site, opened by the program. GetBalances reads it and
/// hands the result to the private exchange.
/// </summary>
public interface IBalancesPage
{
    Task GetBalances(bool forceRefresh);
}

public class AltCoinTraderInstrument
{
    public string SymbolExchange { get; set; }
    public string BaseCurrency { get; set; }
    public string QuoteCurrency { get; set; }
}

/// <summary>
/// An open order read from a coin page; Quantity is negative for buys.
/// </summary>
public class AltCoinTraderOpenOrder
{
    public string Id { get; set; }
    public string Symbol { get; set; }
    public string BaseCurrency { get; set; }
    public string QuoteCurrency { get; set; }
    public decimal Price { get; set; }
    public decimal Quantity { get; set; }
}

public class AltCoinTraderBalance
{
    public string BaseCurrency { get; set; }
    public decimal BaseCurrency_Available { get; set; }
    public decimal BaseCurrency_On_Orders { get; set; }
}
