/*
 * Presents user-entered custom balances as a spot-only exchange. The private exchange stores the
 * list of custom balances, and this class turns that list into aggregated balance entries. The
 * first balance subscription registers OnBalanceUpdate with the private exchange under a semaphore
 * and marks balances, positions, orders and fills as loaded. Each update zeroes the existing
 * entries, regroups the custom balances by a composite key and raises a balances-changed
 * notification. Adding and removing a balance edit the stored list and write the whole list back.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.CustomBalance;

public class CustomBalanceSWExchange : SWExchangeBase, ICustomBalanceSWExchange
{
    public CustomBalanceSWExchange(
        PrivateExchangeBase privateExchangeBase,
        ExchangeServicePackage exchangeServicePackage,
        SubWay subWay,
        ClassificationHelper classificationHelper,
        SWFunnel sWFunnel)
        : base(
            privateExchangeBase,
            exchangeServicePackage,
            subWay,
            classificationHelper,
            sWFunnel)
    {
    }

    /// <summary>
    /// Both properties cast the same PrivateExchange, and the cast throws if it is not a
    /// CustomBalancePrivateExchange.
    /// </summary>
    private CustomBalancePrivateExchange _privateExchange => (CustomBalancePrivateExchange)PrivateExchange;
    private CustomBalancePrivateExchange _customBalancePrivateExchange => (CustomBalancePrivateExchange)PrivateExchange;

    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        SetupSlowChangingTimer();
    }

    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind>
        {
            ExchangeInstrumentKind.Spot
        };
    }

    protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        throw new NotSupportedException();
    }

    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
    {
        // The base subscription is made without a snapshot, whatever value the caller passed for
        // includeSnapshot.
        await base.SubscribeToBalanceDeltas(subscribeType, callBack, includeSnapshot: false);
        try
        {

            await _balancesSubscriptionSemaphore.WaitAsync();

            // The flag is checked under the semaphore, so only a subscriber that finds it false
            // registers OnBalanceUpdate with the private exchange.
            if(_swExchangeInfo.BalancesLoaded == false)
            {
                await _customBalancePrivateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalanceUpdate);

                _swExchangeInfo.BalancesLoaded = true;
                _swExchangeInfo.PositionsLoaded = true;
                _swExchangeInfo.OrdersLoaded = true;
                _swExchangeInfo.FillsLoaded = true;

                await NotifySWExchangeInfoChanged();
            }
            
        }
        finally
        {
            _balancesSubscriptionSemaphore.Release();
        }

    }

    private async Task OnBalanceUpdate(List<MITEVEX.Models.EngineModels.CustomBalance> arg)
    {
        // Existing entries are zeroed rather than removed, so a balance missing from the new list
        // stays in _balances with zero wallet balance and NAV and no available amount.
        foreach (var kvp in _balances)
        {
            kvp.Value.BaseCurrency_WalletBalance = 0;
            kvp.Value.BaseCurrency_NAV = 0;
            kvp.Value.BaseCurrency_Available = null;
        }

        // Rows that share CoinGeckoId, Name, Location and Description merge into one entry. For
        // example, two such rows holding 1.5 and 0.5 become one entry whose wallet balance, NAV
        // and available amount are all 2.
        foreach(var uniqueBalance in arg.Select(x => $"{x.CoinGeckoId}-{x.Name}-{x.Location}-{x.Description}").Distinct().ToList())
        {
            if(!_balances.TryGetValue(uniqueBalance, out var swBalance))
            {
                swBalance = GetNewSWBalance(uniqueBalance);
                _balances.TryAdd(uniqueBalance, swBalance);
            }

            var coinList = arg.Where(x => $"{x.CoinGeckoId}-{x.Name}-{x.Location}-{x.Description}" == uniqueBalance).ToList();
            foreach (var c in coinList)
            {
                SetBaseCurrencyOnSWBalance(swBalance, c.Symbol);

                swBalance.SWDisplayBaseCurrency = swBalance.BaseCurrency;

                swBalance.BaseCurrency_WalletBalance += c.CoinBalance;
                // NAV and available are reassigned after every row, so once the loop ends they
                // equal the summed wallet balance, and unrealised PnL stays zero.
                swBalance.BaseCurrency_UPnl = 0;
                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                swBalance.BaseCurrency_Available = swBalance.BaseCurrency_WalletBalance;
            }

            swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
            // The raw rows are kept as the Tag. Descriptive fields come from the first row, which
            // always exists because every key was built from at least one row.
            swBalance.Tag = coinList;
            swBalance.Location = coinList[0].Location;
            swBalance.CoinGeckoId = coinList[0].CoinGeckoId;
            swBalance.CoinGeckoSymbol = coinList[0].Symbol;
            swBalance.CoinGeckoName = coinList[0].Name;
        }

        await NotifyBalancesChanged();
    }

    public List<MITEVEX.Models.EngineModels.CustomBalance> GetCustomBalances() => _privateExchange.GetBalances();
    /// <summary>
    /// Appends to the list returned by GetBalances and writes the whole list back, with no check
    /// for an existing CustomBalanceId.
    /// </summary>
    public async Task AddCustomBalance(MITEVEX.Models.EngineModels.CustomBalance balance)
    {
        var balances = _privateExchange.GetBalances();
        balances.Add(balance);

        await _privateExchange.SetBalances(balances);
    }

    public async Task<bool> RemoveCustomBalance(Guid customBalanceId)
    {
        var removed = false;
        var balances = _privateExchange.GetBalances();
        var filtered = balances.Where(x => x.CustomBalanceId == customBalanceId).ToArray();

        // A row is removed only when exactly one row has the id. With no match or with duplicates,
        // nothing is removed and false is returned, yet the list is still written back.
        if(filtered.Count() == 1)
        {
            removed = balances.Remove(filtered.First());
        }
        
        await _privateExchange.SetBalances(balances);

        return removed;
    }
}
