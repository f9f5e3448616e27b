/*
 * Supplies bot code with a smaller set of dependencies than the algos package. It holds exchange
 * access through SubWay and SWFunnel, currency conversion and engine settings, on top of the base
 * logger, online monitor and buffer manager.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.ServicePackages;

public class BotServicePackage : BaseServicesPackage
{
    public SubWay SubWay { get; }
    public SWFunnel Funnel { get; }
    public TheCurrencyConverter TheCurrencyConverter { get; }
    public IEngineSettingsService EngineSettingsService { get; }

    /// <summary>
    /// Stores each argument unchanged, and none is checked for null.
    /// </summary>
    public BotServicePackage(
        ILogger logger,
        IBufferManager bufferManager,
        SubWay subWay,
        SWFunnel funnel,
        TheCurrencyConverter theCurrencyConverter,
        OnlineMonitor onlineMonitor,
        IEngineSettingsService engineSettingsService)
        : base(logger, onlineMonitor, bufferManager)
    {
        SubWay = subWay;
        Funnel = funnel;
        TheCurrencyConverter = theCurrencyConverter;
        EngineSettingsService = engineSettingsService;
    }
}
