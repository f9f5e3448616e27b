using System.Text.Json.Serialization;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.SimExchange.Matching;

/// <summary>
/// Settings of one simulated instrument. Everything but the fee provider is persisted.
/// </summary>
public class SimulationConfiguration
{
    public string Symbol { get; set; }
    public SimulatedVolatility Volatility { get; set; } = SimulatedVolatility.Medium;
    public SimulatedTrend Trend { get; set; } = SimulatedTrend.Sideways;
    public SimulatedThroughput Throughput { get; set; } = SimulatedThroughput.Low;
    [JsonIgnore]
    public IFeeProvider FeeProvider { get; set; }
    public decimal StepSize { get; set; }
    public int QuoteCurrencyDecimalPlaces { get; set; }
    public double MidPrice { get; set; }
    /// <summary>
    /// Synthetic orders rest 1 to BookDepth-1 price levels away from mid.
    /// </summary>
    public int BookDepth { get; set; } = 10;
    /// <summary>
    /// Distance between synthetic price levels, as a fraction of mid.
    /// </summary>
    public double PriceLevelDistance { get; set; } = 0.001;
    public int TimerIntervalMilliseconds { get; set; } = 1000;
    public int Seed { get; set; } = 42;
    public double MeanTradeSize { get; set; } = 0.01;
    public List<Interval> CandleIntervals { get; set; } = new();
    public int HistoricalCandleRetentionCount { get; set; } = 10000;
    public int HistoricalCandleDataPointLimit { get; set; } = 1000;
    public bool RollCandlesForwardWithoutTrades { get; set; } = true;
    public bool TradingHalted { get; set; }
}

public class SimulatedMarketConditions
{
    public SimulatedVolatility Volatility { get; set; }
    public SimulatedTrend Trend { get; set; }
    public SimulatedThroughput Throughput { get; set; }
}

public enum SimulatedVolatility
{
    Low,
    Medium,
    High
}

public enum SimulatedTrend
{
    Upwards,
    Sideways,
    Downwards
}

public enum SimulatedThroughput
{
    Low,
    Medium,
    High
}

public enum SimulationEngineState
{
    Ready,
    Running,
    Stopped
}

/// <summary>
/// Geometric Brownian motion with Poisson jumps. Dt is the length of one step.
/// </summary>
public class GBMParameters
{
    public double Mu { get; }
    public double Sigma { get; }
    public double Lambda { get; }
    public double JumpMean { get; }
    public double Drift { get; }
    public double JumpStdDev { get; }
    public double Dt { get; } = 0.01;

    public GBMParameters(double mu, double sigma, double lambda, double jumpMean, double drift, double jumpStdDev)
    {
        Mu = mu;
        Sigma = sigma;
        Lambda = lambda;
        JumpMean = jumpMean;
        Drift = drift;
        JumpStdDev = jumpStdDev;
    }
}

/// <summary>
/// Arrivals at a constant rate: the waits between them are exponential with mean 1/rate seconds.
/// </summary>
public class PoissonProcess
{
    private readonly double _rate;
    private readonly Random _random;

    public PoissonProcess(double rate, int seed)
    {
        _rate = rate;
        _random = new Random(seed);
    }

    public double GenerateNextOrderTime()
    {
        return -Math.Log(1 - _random.NextDouble()) / _rate;
    }
}
