/*
 * Groups the dependencies used by automation code into one object. On top of the shared logger,
 * online monitor and buffer manager kept by the base package, it holds exchange access, currency
 * conversion, billing policy, diagnostics, execution algo management, the engine's user interface,
 * credentials, settings and email. Every value is fixed at construction and exposed through a
 * get-only property, so a holder can read the services but cannot swap them.
 */
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.ServicePackages;

public class AutomationServicePackage : BaseServicesPackage
{
    public SubWay SubWay { get; }
    public SWFunnel Funnel { get; }
    public TheCurrencyConverter TheCurrencyConverter { get; }
    public IEngineSideBillingPolicy EngineSideBillingPolicy { get; }
    public DiagnosticTool DiagnosticTool { get; }
    public ExecutionAlgoManager ExecutionAlgoManager {  get; }
    public EngineRequiredUserInterface EngineRequiredUserInterface { get; }
    public ICredentialsManager CredentialsManager { get; }
    public IEngineSettingsService EngineSettingsService { get; }
    public IEmailService EmailService { get; }

    /// <summary>
    /// Unlike the algos package, the buffer manager sits in the middle of the list and no sleep
    /// helper is taken. References are stored as given, with no null checks.
    /// </summary>
    public AutomationServicePackage(
        ILogger logger,
        SubWay subWay,
        SWFunnel funnel,
        OnlineMonitor onlineMonitor,
        TheCurrencyConverter theCurrencyConverter,
        DiagnosticTool diagnosticTool,
        IBufferManager bufferManager,
        ExecutionAlgoManager executionAlgoManager,
        EngineRequiredUserInterface engineRequiredUserInterface,
        ICredentialsManager credentialsManager,
        IEngineSettingsService engineSettingsService,
        IEngineSideBillingPolicy billingPolicy,
        IEmailService emailService)
        : base(logger, onlineMonitor, bufferManager)
    {
        SubWay = subWay;
        Funnel = funnel;
        TheCurrencyConverter = theCurrencyConverter;
        DiagnosticTool = diagnosticTool;
        ExecutionAlgoManager = executionAlgoManager;
        EngineRequiredUserInterface = engineRequiredUserInterface;
        CredentialsManager = credentialsManager;
        EngineSettingsService = engineSettingsService;
        EngineSideBillingPolicy = billingPolicy;
        EmailService = emailService;
    }
}
