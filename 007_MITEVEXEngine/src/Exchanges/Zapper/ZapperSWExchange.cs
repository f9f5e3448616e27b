/*
 * Presents a wallet-tracking data source as an exchange that reports balances but supports no
 * orders. Subscribing to balance deltas, while balances are not yet loaded, subscribes to
 * portfolio and NFT updates on the private exchange and starts a one-shot timer. The timer polls
 * every 100 ms until the private exchange reports its balances done, then marks balances,
 * positions, orders and fills loaded and sends a notification. The portfolio and NFT callbacks
 * each rebuild their own dictionary and then rebuild the shared balances from both, so an update
 * of one kind keeps the entries of the other.
 */
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Zapper;
public class ZapperSWExchange : SWExchangeBase
{
    /// <summary>
    /// Created in Init_Internal with no due time, so it stays idle until SubscribeToBalanceDeltas
    /// starts it; after Dispose sets it to null, the ?. calls no longer restart it.
    /// </summary>
    private System.Threading.Timer? _timerBalancesDone;
    /// <summary>
    /// The cast runs on every access, so PrivateExchange must be a ZapperPrivateExchange or each
    /// use throws InvalidCastException.
    /// </summary>
    private ZapperPrivateExchange _zapperPrivateExchange => (ZapperPrivateExchange)PrivateExchange;
    /// <summary>
    /// The wallet half of the balances, written only by OnPortfolioUpdate, so an NFT update cannot
    /// erase it.
    /// </summary>
    private readonly SWConcDictionary<string, SWBalance> _walletBalances = new();
    /// <summary>
    /// The NFT half, written only by OnNFTUpdate and merged with the wallet half whenever either
    /// half changes.
    /// </summary>
    private readonly SWConcDictionary<string, SWBalance> _nftBalances = new();
    public ZapperSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel)
        : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {
    }

    protected override async Task Init_Internal()
    {
        await Init_Internal_Common();
        SetupSlowChangingTimer();
        _timerBalancesDone = new System.Threading.Timer(TimerBalancesDone_Tick);
    }

    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new()
        {
            ExchangeInstrumentKind.Wallet
        };
    }

    /// <summary>
    /// Timer callbacks cannot be awaited, so every exception is caught and logged here instead of
    /// escaping the async void method.
    /// </summary>
    private async void TimerBalancesDone_Tick(object? state)
    {
        try
        {
            if (_zapperPrivateExchange.BalancesDone)
            {
                _swExchangeInfo.BalancesLoaded = true;
                _swExchangeInfo.PositionsLoaded = true;
                _swExchangeInfo.OrdersLoaded = true;
                _swExchangeInfo.FillsLoaded = true;
                await NotifySWExchangeInfoChanged();
            }
            else
            {
                // A period of -1 means the timer does not repeat, so each tick that finds balances
                // not done starts exactly one more tick 100 ms later; polling stops once the
                // loaded flags are set, because nothing restarts the timer.
                _timerBalancesDone?.Change(100, -1);
            }
        }
        catch (Exception e)
        {
            _ = Logger?.Error(e, nameof(TimerBalancesDone_Tick));
        }
    }

    public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
    {
        // The base class handles the callback registration before the portfolio and NFT sources
        // are started.
        await base.SubscribeToBalanceDeltas(subscribeType, callBack, includeSnapshot);

        // The semaphore stops concurrent callers from interleaving the loaded check with the
        // subscription calls.
        await _balancesSubscriptionSemaphore.WaitAsync();
        try
        {
            // Once balances are loaded, later callers only go through the base registration and do
            // not subscribe to the sources again.
            if (!_swExchangeInfo.BalancesLoaded)
            {
                await _zapperPrivateExchange.SubscribeToPortfolio(SWSubscribeType.Subscribe, OnPortfolioUpdate);
                await _zapperPrivateExchange.SubscribeToNFT(SWSubscribeType.Subscribe, OnNFTUpdate);
                _timerBalancesDone?.Change(100, -1);
            }
        }
        finally
        {
            _balancesSubscriptionSemaphore.Release();
        }
    }

    private async Task OnPortfolioUpdate(Zapper_Portfolio portfolio)
    {
        try
        {
            SWConcDictionary<string, SWBalance> newBalances = new();
            // App balances
            foreach (var app in portfolio.AppBalances)
            {
                try
                {
                    // A network X and an app id Y give the key "X-Y".
                    var balanceId = $"{app.Network}-{app.AppId}";
                    SWBalance sWBalance = GetNewSWBalance(balanceId);
                    sWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.App;
                    sWBalance.Tag = app;
                    sWBalance.ExchangeBalanceKey = balanceId;
                    sWBalance.Network = app.Network;
                    sWBalance.AppName = app.AppName;
                    // App entries have no base currency, so the base NAV is fixed at 1 and the
                    // value is carried only by USD_NAV.
                    sWBalance.BaseCurrency = "-";
                    sWBalance.BaseCurrency_UPnl = 0;
                    sWBalance.BaseCurrency_NAV = 1;
                    sWBalance.USD_NAV = app.BalanceUSD;
                    sWBalance.BaseCurrency_InitialMargin = null;
                    sWBalance.BaseCurrency_VariationMargin = null;
                    sWBalance.BaseCurrency_RPnl = null;
                    sWBalance.BaseCurrency_TotalPnl = null;
                    // UpdatedAt is read as Unix milliseconds.
                    sWBalance.ZapperLastUpdated = DateTimeOffset.FromUnixTimeMilliseconds(app.UpdatedAt).DateTime;
                    sWBalance.SWDisplayBaseCurrency = app.AppName;
                    // On a duplicate key the first entry stays and the later one is dropped, with
                    // the warning logged once.
                    if (!newBalances.TryAdd(balanceId, sWBalance))
                        await Logger.LogWarningMessageOnce($"Zapper balance error: Duplicate app balance {balanceId} on zapper.");
                }
                catch (Exception e)
                {
                    Logger?.Error(e, nameof(OnPortfolioUpdate));
                }
            }

            // Token balances
            foreach (var token in portfolio.TokenBalances)
            {
                try
                {
                    // The key is the network plus the symbol, so two tokens with the same symbol
                    // on one network collide, and only the first is kept.
                    string balanceId = $"{token.Network}-{token.Token.BaseToken.Symbol}";
                    SWBalance sWBalance = GetNewSWBalance(balanceId);
                    sWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Coin;
                    sWBalance.Tag = token;
                    sWBalance.ExchangeBalanceKey = balanceId;
                    sWBalance.Network = token.Token.BaseToken.Network;
                    sWBalance.ZapperLastUpdated = DateTimeOffset.FromUnixTimeMilliseconds(token.UpdatedAt).DateTime;
                    sWBalance.TokenId = token.Token.BaseToken.Symbol;
                    SetBaseCurrencyOnSWBalance(sWBalance, token.Token.BaseToken.Symbol);
                    sWBalance.BaseCurrency_WalletBalance = token.Token.Balance;
                    sWBalance.BaseCurrency_UPnl = 0;
                    sWBalance.BaseCurrency_NAV = token.Token.Balance;
                    sWBalance.BaseCurrency_Available = token.Token.Balance;
                    sWBalance.USD_NAV = token.Token.BalanceUSD;
                    sWBalance.BaseCurrency_InitialMargin = null;
                    sWBalance.BaseCurrency_VariationMargin = null;
                    sWBalance.BaseCurrency_RPnl = null;
                    sWBalance.BaseCurrency_TotalPnl = null;
                    sWBalance.SWDisplayBaseCurrency = token.Token.BaseToken.Symbol;
                    if (!newBalances.TryAdd(balanceId, sWBalance))
                        await Logger.LogWarningMessageOnce($"Zapper balance error: Duplicate app balance {balanceId} on zapper.");
                }
                catch (Exception e)
                {
                    await Logger.Error(e, nameof(OnPortfolioUpdate));
                }
            }

            // The wallet half is replaced with this snapshot before the shared balances are
            // rebuilt from both halves, which carries the last NFT snapshot into the result.
            _walletBalances.UpdateToOnly(newBalances);
            _balances.UpdateToOnly(_walletBalances.Merge(_nftBalances));
            await NotifyBalancesChanged();
        }
        catch (Exception e)
        {
            await Logger.Error(e, nameof(OnPortfolioUpdate));
        }
    }

    private async Task OnNFTUpdate(List<Zapper_Edge> nfts)
    {
        try
        {
            SWConcDictionary<string, SWBalance> newBalances = new();
            foreach (var nft in nfts)
            {
                // The collection name, NFT name, node id and token id are joined with '|' to form
                // one key for each held item.
                var balanceId = $"{nft.Node.Collection.Name}|{nft.Node.Name}|{nft.Node.Id}|{nft.Node.TokenId}";
                SWBalance sWBalance = GetNewSWBalance(balanceId);
                sWBalance.BaseCurrency = nft.Node.Name;
                sWBalance.SWDisplayBaseCurrency = nft.Node.Collection.Name;
                sWBalance.Classification = CoinClassification.NFT;
                // Each NFT counts as one unit; USD_NAV stays null when the node has no estimated
                // value.
                sWBalance.BaseCurrency_NAV = 1;
                sWBalance.BaseCurrency_WalletBalance = 1;
                sWBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.NFT;
                sWBalance.Tag = nft;
                sWBalance.TokenId = nft.Node.TokenId;
                sWBalance.USD_NAV = nft.Node.EstimatedValue?.ValueUsd;
                if (!newBalances.TryAdd(balanceId, sWBalance))
                    await Logger.LogWarningMessageOnce($"Zapper balance error: Duplicate NFT {balanceId} on zapper.");
            }

            // This mirrors OnPortfolioUpdate: the NFT half is replaced first, so the merge keeps
            // the current wallet entries.
            _nftBalances.UpdateToOnly(newBalances);
            _balances.UpdateToOnly(_walletBalances.Merge(_nftBalances));
            await NotifyBalancesChanged();
        }
        catch (Exception e)
        {
            Logger?.Error(e, nameof(OnNFTUpdate));
        }
    }

    public override void Dispose()
    {
        // The timer is stopped and set to null before the base class is disposed, so a pending
        // tick cannot restart it.
        _timerBalancesDone?.Dispose();
        _timerBalancesDone = null;
        base.Dispose();
    }

    protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
    {
        // Placing orders is not supported here, so any order routed to this exchange throws.
        throw new NotSupportedException();
    }
}
