/*
 * Abstract base for an authenticated exchange client built on NativeWebBase. It holds Bob and the
 * _subWay and _sWFunnel values for subclasses, and requires Init and ValidateApiKey.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges;

public abstract class PrivateExchangeBase : NativeWebBase
{
    public Bob Bob { get; private set; }

    /// <summary>
    /// Null when Bob is null.
    /// </summary>
    public MarketDataProviderBase MarketDataProviderBase => Bob?.MarketDataProvider;

    protected readonly SubWay _subWay;
    protected readonly SWFunnel _sWFunnel;

    public abstract Task Init();

    public PrivateExchangeBase(Bob bob, HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(requestor, exchangeServicePackage)
    {
        this.Bob = bob;
        _subWay = subWay;
        _sWFunnel = sWFunnel;
    }

    /// <summary>
    /// Internal, so only code within this assembly can request key validation.
    /// </summary>
    internal abstract Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter);

    public override void Dispose()
    {
        _disposed = true;
        // Reports the unload with the requestor key's Id; this must run before base.Dispose, which
        // disposes the requestor this call reads.
        Requestor.SyncContext.PrivateExchangeUnloaded(Requestor.Key.Id);
        base.Dispose();
    }

    /// <summary>
    /// Exchanges without historical trades keep this, which throws.
    /// </summary>
    public virtual Task<Dictionary<string, List<object>>?> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams) => throw new NotSupportedException();
}
