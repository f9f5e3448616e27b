/*
 * Polls the account's balance endpoint on a one-shot timer and pushes the fetched list to
 * registered callbacks. The same endpoint is also used to validate API keys and to build an
 * aggregated total. Init arms the timer, and each run re-arms it in its finally block, so each
 * poll starts 30 seconds after the previous one ends rather than on a fixed period. A new
 * subscriber forces an immediate run. BalancesDone becomes true after the first fetch that
 * succeeds, and Dispose nulls the timer so an in-flight run cannot re-arm it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;

namespace MITEVEX.Engine.Exchanges.Trezor;

public class TrezorPrivateExchange : PrivateExchangeBase
{
    /// <summary>
    /// Casts the base Requestor on each access, so a requestor of any other type makes every query
    /// here throw InvalidCastException.
    /// </summary>
    private TrezorHttpRequestor _rest => (TrezorHttpRequestor)Requestor;
    public TrezorPrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, SWFunnel sWFunnel) : base(bob, requestor,exchangeServicePackage, subWay, sWFunnel)
    {

    }
    public override async Task Init()
    {
        // Period -1 makes the timer fire once; BalanceTimerCallback reschedules it after each run.
        _balanceTimer = new System.Threading.Timer(BalanceTimerCallback, null, _balanceTimerDelayBetweenEvents, -1);
        await base.Requestor.Init(false);
    }

    private System.Threading.Timer _balanceTimer;
    public bool BalancesDone { get; private set; }
    private int _balanceTimerDelayBetweenEvents => 30000;
    /// <summary>
    /// Only the keys matter: the dictionary acts as a concurrent set of callbacks, so a delegate
    /// registered twice is kept once.
    /// </summary>
    private SWConcDictionary<Func<List<Trezor_Balance>, Task>, bool> _balanceSubscribers = new SWConcDictionary<Func<List<Trezor_Balance>, Task>, bool>();
    public Task SubscribeToBalances(SWSubscribeType subscribeType, Func<List<Trezor_Balance>, Task> callBack)
    {
        if (subscribeType == SWSubscribeType.Subscribe)
        {
            // TryAdd returns false for a callback that is already registered, so only a new one
            // triggers the immediate fetch.
            if (_balanceSubscribers.TryAdd(callBack, true))
            {
                _balanceTimer?.Change(0, -1);
            }
        }
        else
        {
            // The timer keeps firing after removal but skips the fetch once no subscribers remain.
            _balanceSubscribers.TryRemove(callBack, out var ignore);
        }
        return Task.CompletedTask;
    }
    private async void BalanceTimerCallback(object state)
    {
        try
        {
            if (_balanceSubscribers.Count > 0)
            {
                var balances = await Balance();
                BalancesDone = true;
                // Copying the keys with ToList keeps subscribers added or removed during this
                // round from affecting it.
                await NotifyChanges<Trezor_Balance>(_balanceSubscribers.Keys.ToList(), balances);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex);
            }
            catch (Exception EX)
            {
                // we ignore any excecption comming from the logger because
                //its asynchronous and will likely fail often e.g. when the context is disposed
                //after ubsubscribing
                return;
            }
        }
        finally
        {
            // Runs after success, after failure and after the return in the inner catch, so
            // polling continues after errors.
            _balanceTimer?.Change(_balanceTimerDelayBetweenEvents, -1);
        }
    }
    internal async override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameters)
    {
        var keyInfo = new SWApiKeyValidationResultInfo();
        var queryParams = new QueryParameters
            
        {
            Method = HttpMethod.Get,
            EndPoint = "/balance",
            PerformAuthentication = true
        };
        try
        {
            // Any successful authenticated call counts as a valid key, and the response body is
            // ignored.
            var result = await _rest.Query<object>(queryParams);
            keyInfo.Valid = true;
        }
        catch (Exception ex)
        {
            keyInfo.Valid = false;
            if (ex is ExchangeException exchEx)
            {
                // Only an ExchangeException supplies a message; other failures leave Error unset.
                keyInfo.Error = exchEx.ExchangeError.ExchangeErrorMessage;
            }
        }
        return keyInfo;
    }

    public async Task<List<Trezor_Balance>> Balance(bool showOnlyNonZero = true) 
    {

        var queryParams = new QueryParameters
        {
            Method = HttpMethod.Get,
            EndPoint = "/balance",
            PerformAuthentication = true
        };

        var resp = (await _rest.Query<Trezor_Balance_Response>(queryParams)).Result;
        // Filtering drops entries whose Confirmed and Unconfirmed are both 0, so (0,0) and (5,0)
        // leave only the second.
        return showOnlyNonZero ? resp.Balances.Where(x => x.Confirmed > 0 || x.Unconfirmed > 0).ToList() : resp.Balances;
    }

    public async Task<Trezor_Balance> Total() 
    {
        try
        {
            var balances = await Balance(false);

            // Addr holds a count as text: entries with Total 0, 2 and 7 give "2".
            var addr = balances.Count(x => x.Total > 0).ToString(); //Any non zero balance accounts
            var conf = balances.Sum(x => x.Confirmed);
            var unconf = balances.Sum(x => x.Unconfirmed);

            return new Trezor_Balance { AccountName = _rest.Key.AccountName, Addr = addr, Confirmed = conf, Unconfirmed = unconf };
        }
        catch(Exception ex)
        {
            await Logger.Error(ex);
            // On failure the error is logged and a default Trezor_Balance is returned instead of
            // throwing.
            return new Trezor_Balance();
        }
    }

    public override Task<Dictionary<string, List<object>>> GetHistoricalTrades(HistoricalTradesParams historicalTradesParams)
    {
        throw new NotImplementedException();
    }

    public override void Dispose()
    {
        _balanceTimer?.Dispose();
        _balanceTimer = null;
        base.Dispose();
    }
}
