/*
 * Collects what exchange code needs into one object. This covers currency conversion, execution
 * algo management, socket tracking, exchange and JSON error handling, send coordination, settings,
 * the cashier, the web service, diagnostics, billing policy and server health aggregation, plus
 * the base logger, online monitor and buffer manager. Unlike the other packages, it has no SubWay
 * or funnel and holds the concrete billing policy class rather than IEngineSideBillingPolicy.
 * Every member is a get-only property assigned once in the constructor.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Engine.Billing;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Services;

namespace MITEVEX.Engine.ServicePackages;

public class ExchangeServicePackage : BaseServicesPackage
{
    public TheCurrencyConverter TheCurrencyConverter { get; }
    public ExecutionAlgoManager ExecutionAlgoManager { get; }
    public BosSocketTracker BosSocketTracker { get; }
    public ExchangeErrorHelper ExchangeErrorHelper { get; }
    public SyncSendCoordinator SyncSendCoordinator { get; }
    public IEngineSettingsService EngineSettingsService { get; }
    public Cashier Cashier { get; }
    public SW_WebService SW_WebService { get; }
    public JsonErrors JsonErrors { get; }
    public IDiagnosticTool DiagnosticTool { get; }
    /// <summary>
    /// The concrete Billing class is required here, so this package cannot be built from an
    /// IEngineSideBillingPolicy alone.
    /// </summary>
    public Billing.EngineSideBillingPolicy EngineSideBillingPolicy { get; }
    public NewDelhi.EngineSideModels.ServerHealthAggregator ServerHealthAggregator { get; }

    /// <summary>
    /// The server health aggregator comes third in the argument list but is assigned last. The
    /// assignments are independent of each other, so their order has no effect.
    /// </summary>
    public ExchangeServicePackage(
        ILogger logger,
        OnlineMonitor onlineMonitor,
        NewDelhi.EngineSideModels.ServerHealthAggregator serverHealthAggregator,
        TheCurrencyConverter theCurrencyConverter,
        IBufferManager bufferManager,
        ExecutionAlgoManager executionAlgoManager,
        BosSocketTracker bosSocketTracker,
        ExchangeErrorHelper exchangeErrorHelper,
        SyncSendCoordinator syncSendCoordinator,
        IEngineSettingsService engineSettingsService,
        Cashier cashier,
        MITEVEX.Engine.Services.SW_WebService sW_WebService,
        JsonErrors jsonErrors,
        IDiagnosticTool diagnosticTool,
        Billing.EngineSideBillingPolicy engineSideBillingPolicy)
        : base(logger, onlineMonitor, bufferManager)
    {
        TheCurrencyConverter = theCurrencyConverter;
        ExecutionAlgoManager = executionAlgoManager;
        BosSocketTracker = bosSocketTracker;
        ExchangeErrorHelper = exchangeErrorHelper;
        SyncSendCoordinator = syncSendCoordinator;
        EngineSettingsService = engineSettingsService;
        Cashier = cashier;
        SW_WebService = sW_WebService;
        JsonErrors = jsonErrors;
        DiagnosticTool = diagnosticTool;
        EngineSideBillingPolicy = engineSideBillingPolicy;
        ServerHealthAggregator = serverHealthAggregator;
    }
}
