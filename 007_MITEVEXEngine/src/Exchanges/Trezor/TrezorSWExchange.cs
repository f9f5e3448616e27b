/*
 * Presents the account as a spot-only exchange whose balances come from the private exchange's
 * balance polling. The first balance-delta subscription registers OnBalanceUpdate with the private
 * exchange and starts a 100 ms check timer. That timer re-arms itself until the private exchange
 * reports its first successful fetch, then marks balances, orders, positions and fills as loaded.
 * Each balance update replaces the stored balances with a single BTC entry.
 */
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;


namespace MITEVEX.Engine.Exchanges.Trezor;

public class TrezorSWExchange : SWExchangeBase
{
    private TrezorPrivateExchange TrezorPrivateExchange => (TrezorPrivateExchange)PrivateExchange;
    public TrezorSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {

    }
    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        // Created without a due time, so it stays idle until SubscribeToBalanceDeltas arms it.
        _timerBalancesDone = new System.Threading.Timer(TimerBalancesDone_Tick);
        SetupSlowChangingTimer();
    }
    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind>
        {
             ExchangeInstrumentKind.Spot
        };
    }
    private System.Threading.Timer _timerBalancesDone;
    private async void TimerBalancesDone_Tick(object state)
    {
        try
        {
            // Checked every 100 ms; once it is true the timer is not re-armed, so the flags are
            // set and announced once per arming.
            if (TrezorPrivateExchange.BalancesDone)
            {
                _swExchangeInfo.BalancesLoaded = true;
                _swExchangeInfo.OrdersLoaded = true;
                _swExchangeInfo.PositionsLoaded = true;
                _swExchangeInfo.FillsLoaded = true;
                await NotifySWExchangeInfoChanged();              
            }
            else
            {
                _timerBalancesDone?.Change(100, -1);
            }
        }
        catch (Exception ex)
        {
            try
            {
                await Logger.Error(ex);
            }
            catch (Exception) { }
        }
    }

    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
    {
        await base.SubscribeToBalanceDeltas(subscribeType, callBack, includeSnapshot);
        // Keeps concurrent subscribers from racing between the BalancesLoaded check and the
        // registration.
        await _balancesSubscriptionSemaphore.WaitAsync();
        try
        {
            if (!_swExchangeInfo.BalancesLoaded)
            {
                // Delegates to the same method on the same instance compare equal, so repeated
                // calls before loading register OnBalanceUpdate only once.
                await TrezorPrivateExchange.SubscribeToBalances(SWSubscribeType.Subscribe, OnBalanceUpdate);
                _timerBalancesDone?.Change(100, -1);
            }
        }
        finally
        {
            _balancesSubscriptionSemaphore.Release();
        }
    }
    private async Task OnBalanceUpdate(List<Trezor_Balance> balances)
    {
        // Cleared first so that only the single BTC entry built below remains.
        _balances.Clear();        
        var BaseCurrency = "BTC";
        string key = GetBalanceKey(ExchangeInstrumentKind.Spot, BaseCurrency, "");
        MITEVEX.Engine.Models.Private.SWBalance newBal = GetNewSWBalance(key);
        newBal.ExchangeInstrumentKind = ExchangeInstrumentKind.Spot;
        newBal.Tag = balances;
        SetBaseCurrencyOnSWBalance(newBal, BaseCurrency);
        await SetSWBalanceDisplayBaseCurrency(newBal);
        // The summed totals are divided by 100000000 to give BTC: totals of 150000000 and 50000000
        // yield 2.0.
        newBal.BaseCurrency_WalletBalance = Convert.ToDecimal(balances.Sum(x => x.Total) / 100000000.0);
        // NAV equals the wallet balance; margins and PnL are not tracked, so they are null, except
        // UPnl, which is 0.
        newBal.BaseCurrency_NAV = newBal.BaseCurrency_WalletBalance;
        newBal.BaseCurrency_InitialMargin = null;
        newBal.BaseCurrency_VariationMargin = null;
        newBal.BaseCurrency_UPnl = 0;//UPnL doesnt apply here unless we track fiat value
        newBal.BaseCurrency_RPnl = null;
        newBal.BaseCurrency_TotalPnl = null;
        _balances.TryAdd(key, newBal);
        await NotifyBalancesChanged();
    }



    protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind,
        SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        throw new NotImplementedException();
    }
}
