/*
 * Bundles the services that algo code needs into one object, so a constructor can take a single
 * package instead of many parameters. The logger, online monitor and buffer manager go to the base
 * package. The exchange, conversion, billing, settings, credentials, email and sleep services are
 * exposed as get-only properties that are set once here.
 */
using MITEVEX.Engine.Services;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.ServicePackages;

public class AlgosServicePackage : BaseServicesPackage
{
    public Exchanges.SubWay SubWay { get; }
    public Exchanges.SWFunnel Funnel { get; }
    public Exchanges.CurrencyConverters.TheCurrencyConverter TheCurrencyConverter { get; }
    public IEngineSideBillingPolicy EngineSideBillingPolicy { get; }
    public IEngineSettingsService EngineSettingsService { get; }
    public ICredentialsManager CredentialsManager { get; }
    public IEmailService EmailService { get; }
    public PC.SleepHelper SleepHelper { get; }

    /// <summary>
    /// Arguments must be passed in this order, which differs from the sibling packages. The
    /// billingPolicy argument is stored as EngineSideBillingPolicy.
    /// </summary>
    public AlgosServicePackage(
        ILogger logger,
        IBufferManager bufferManager,
        Exchanges.SubWay subWay,
        Exchanges.SWFunnel funnel,
        Exchanges.CurrencyConverters.TheCurrencyConverter theCurrencyConverter,
        OnlineMonitor onlineMonitor,
        IEngineSettingsService engineSettingsService,
        ICredentialsManager credentialsManager,
        IEngineSideBillingPolicy billingPolicy,
        IEmailService emailService,
        PC.SleepHelper sleepHelper)
        : base(logger, onlineMonitor, bufferManager)
    {
        SubWay = subWay;
        Funnel = funnel;
        TheCurrencyConverter = theCurrencyConverter;
        EngineSettingsService = engineSettingsService;
        CredentialsManager = credentialsManager;
        EngineSideBillingPolicy = billingPolicy;
        EmailService = emailService;
        SleepHelper = sleepHelper;
    }
}
