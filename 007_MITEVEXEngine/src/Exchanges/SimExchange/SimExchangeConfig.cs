using MITEVEX.Engine.Exchanges.SimExchange.Matching;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.FilePathService;

namespace MITEVEX.Engine.Exchanges.SimExchange;

/// <summary>
/// The instruments listed on the simulated exchange, as persisted between runs.
/// </summary>
public class SimExchangeConfig
{
    public List<SimExchangeInstrumentEntry> SimExchangeInstruments { get; set; } = new();
}

public class SimExchangeInstrumentEntry
{
    public SimulationConfiguration SimulationConfiguration { get; set; }
    public SimExchangeInstrumentConfiguration SimExchangeInstrumentConfiguration { get; set; }
}

public class SimExchangeInstrumentConfiguration
{
    public string BaseCurrency { get; set; }
    public string QuoteCurrency { get; set; }
    public string SettlementCurrency { get; set; }
    public decimal MinQuantity { get; set; }
    public decimal MaxQuantityLimit { get; set; }
    public decimal MaxQuantityMarket { get; set; }
    public decimal PriceStepSize { get; set; }
    public bool PostOnlySupported { get; set; } = true;
    public bool MarketOrdersSupported { get; set; } = true;
    public bool CanDoNativeAmendOrder { get; set; }
    public bool CanCancelAdvancedOrder { get; set; }
    public bool MarginModeRequired { get; set; }
    public bool ReduceOnlyMarketSupported { get; set; }
    public List<TimeInForce> SupportedTimeInForce { get; set; } = new();
}

public static class SimExchangePersistence
{
    public static string GetConfigFilePath()
    {
        return Path.Combine(FilePathService.GetSettingsFolder(), "SimExchange.Json");
    }
}
