/*
 * Connects a Bitget account to the engine's sub-wallet layer. It handles startup, reports which
 * instrument kinds it supports, and moves coins between the account's wallets. Init_Internal runs
 * the shared setup and arms a reconciliation timer. It then checks futures permissions, waits for
 * instruments and loads leverage and margin settings before it arms a refresh timer.
 * GetSupportedInternalTransfers refreshes the shared _balances and builds one direction entry per
 * wallet pair, with the Funding wallet included only for a main account. InternalTransfer resolves
 * the currency, calls the private exchange's AssetTransfer, reports feedback, and then refreshes
 * transfer options and balances.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bitget;

public partial class BitgetSWExchange : SWExchangeBase
{

    /// <summary>
    /// Null until Init_Internal creates it after the first leverage and margin load has finished.
    /// </summary>
    System.Threading.Timer? _leverageAndMarginUpdateTimer;

    /// <summary>
    /// Casts on every access, so it throws InvalidCastException if PrivateExchange is some other
    /// PrivateExchangeBase type.
    /// </summary>
    BitgetPrivateExchange _bitgetPrivateExchange => (BitgetPrivateExchange)PrivateExchange;

    /// <summary>
    /// Casts on every access in the same way, so market data must come from a
    /// BitgetMarketDataProvider.
    /// </summary>
    BitgetMarketDataProvider _bitgetMarketDataProvider => (BitgetMarketDataProvider)Bob.MarketDataProvider;


    bool _firstLeverageAndMarginLoad = true;

    /// <summary>
    /// Coins allowed to move from Spot into Funding. Contains compares exact, case-sensitive
    /// strings, so a balance with the currency "usdt" would not match.
    /// </summary>
    List<string> _transferableToFunding = new List<string> { "BTC", "USDT", "ETH", "DAI", "USDC", "WLD"
    , "BGB"
    };

    List<string> _permissionErrorCodes = new List<string> { "40014" };
    int _reconCounter;

    bool _spotPermissionFailed;
    bool _futuresPermissionFailed;

    /// <summary>
    /// Passes every dependency straight to the base class and adds no setup of its own.
    /// </summary>
    public BitgetSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper, SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
    {

    }

    /// <summary>
    /// Order matters: the leverage and margin refresh timer is armed only after the awaited first
    /// load, so the first timer run never overlaps that initial load.
    /// </summary>
    protected async override Task Init_Internal()
    {

        await Init_Internal_Common();

        // No due time is given here, so the timer stays idle until Change arms it.
        _bpoReconTimer = new System.Threading.Timer(BPOReconTimer_Tick);

        // Fires once, one minute from now. The Timeout.Infinite period means it does not repeat by
        // itself.
        _bpoReconTimer.Change(TimeUtils.MS_IN_MINUTE, Timeout.Infinite);

        await CheckFuturesPermissionsOnAccountLoad();

        // The leverage and margin query below starts only after this await returns.
        await WaitForSWInstruments(10);

        await Logger.Info("Querying Bitget margin mode and leverage values takes some time unfortunately. Sandwich is calling the exchange endpoints as fast as rate limits allow. The account will only be considered loaded once this is complete.");

        // Awaited, so Init_Internal does not complete until every leverage and margin value has
        // been queried.
        await PerformLeverageAndMarginUpdate();

        _leverageAndMarginUpdateTimer = new System.Threading.Timer(LeverageAndMarginUpdateTimer_callBack);

        // First refresh comes two minutes after the initial load, with no fixed period set here.
        _leverageAndMarginUpdateTimer.Change(TimeUtils.MS_IN_MINUTE * 2, Timeout.Infinite);

    }





    /// <summary>
    /// Funding is missing from this list even though GetSupportedInternalTransfers uses it as a
    /// transfer endpoint for main accounts.
    /// </summary>
    public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
    {
        return new List<ExchangeInstrumentKind>() { ExchangeInstrumentKind.Spot, ExchangeInstrumentKind.USDTMarginedFuture, ExchangeInstrumentKind.USDCFuture, ExchangeInstrumentKind.CoinMarginedFuture };
    }

    public override bool SupportsInternalTransfers() => true;


    /// <summary>
    /// Every direction is added even when its coin list is empty, so callers get the full set of
    /// directions with zero or more coins each.
    /// </summary>
    public override async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
    {

        ConcurrentHashSet<SupportedInternalTransfer> supportedInternalTransfers = new ConcurrentHashSet<SupportedInternalTransfer>();

        try
        {

            // Takes the base coins of derivative instruments that accept their own base coin as
            // margin. For example, an instrument with base BTC whose margin coins include BTC adds
            // "BTC". Repeats are possible but harmless, because the list is only used with
            // Contains.
            List<string> CoinMarginedAllowedList = _bitgetMarketDataProvider.DerivativeInstruments.Values.Where(x => x.SupportMarginCoins.Contains(x.BaseCoin)).Select(x => x.BaseCoin).ToList();

            // Refreshes _balances first so the coin lists below reflect current available amounts.
            await GetBalancesAndUpdate();


            // Holds "USDT" only if Spot has a USDT balance with an available amount above zero.
            // Otherwise it is empty.
            List<string> usdtBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0 && b.BaseCurrency == "USDT").Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                TransferableCoins = usdtBalances,
                HasApiKeyPermissions = true
            });

            List<string> usdcBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0 && b.BaseCurrency == "USDC").Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture,
                TransferableCoins = usdcBalances,
                HasApiKeyPermissions = true,
            });

            // Spot coins can go to coin-margined futures only if they appear in
            // CoinMarginedAllowedList.
            List<string> coinAllowedBalancesAnother = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0 && CoinMarginedAllowedList.Contains(b.BaseCurrency)).Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture,
                TransferableCoins = coinAllowedBalancesAnother,
                HasApiKeyPermissions = true,
            });



            // Going back to Spot, any coin with a positive available balance in the futures wallet
            // qualifies, with no filter by coin.
            List<string> bfutumBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                TransferableCoins = bfutumBalances,
                HasApiKeyPermissions = true
            });
            List<string> ufutumBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDCFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                TransferableCoins = ufutumBalances,
                HasApiKeyPermissions = true
            });

            List<string> bfutcmBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
            supportedInternalTransfers.Add(new SupportedInternalTransfer
            {
                FromExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture,
                ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                TransferableCoins = bfutcmBalances,
                HasApiKeyPermissions = true
            });


            // Directions into or out of Funding are offered only when the private exchange reports
            // a main account.
            if (_bitgetPrivateExchange.IsMainAccount)
            {
                List<string> fundingBalances = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    TransferableCoins = fundingBalances,
                    HasApiKeyPermissions = true
                });

                List<string> fundingBalancesUSDT = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0 && b.BaseCurrency == "USDT").Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    TransferableCoins = fundingBalancesUSDT,
                    HasApiKeyPermissions = true
                });

                List<string> fundingBalancesUSDC = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0 && b.BaseCurrency == "USDC").Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture,
                    TransferableCoins = fundingBalancesUSDC,
                    HasApiKeyPermissions = true
                });


                List<string> fundingBalancesAllowed = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0 && CoinMarginedAllowedList.Contains(b.BaseCurrency)).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture,
                    TransferableCoins = fundingBalancesAllowed,
                    HasApiKeyPermissions = true
                });


                // Unlike Funding to Spot, Spot to Funding is limited to the _transferableToFunding
                // coins.
                List<string> fundingBalancesTransferableToFunding = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0 && _transferableToFunding.Contains(b.BaseCurrency)).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = fundingBalancesTransferableToFunding,
                    HasApiKeyPermissions = true
                });

                List<string> bfutumBalancesToFunding = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0 ).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = bfutumBalancesToFunding,
                    HasApiKeyPermissions = true
                });

                List<string> ufutumBalancesToFunding = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDCFuture && b.BaseCurrency_Available > 0 ).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.USDCFuture,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = ufutumBalancesToFunding,
                    HasApiKeyPermissions = true
                });

                List<string> bfutcmBalancesToFunding = _balances.Values.Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture && b.BaseCurrency_Available > 0).Select(b => b.BaseCurrency).ToList();
                supportedInternalTransfers.Add(new SupportedInternalTransfer
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.CoinMarginedFuture,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = bfutcmBalancesToFunding,
                    HasApiKeyPermissions = true
                });
            }

            return supportedInternalTransfers;

        }
        catch (Exception exc)
        {
            // A failure partway through returns only the directions added before the exception.
            await Logger.Error(exc, "GetSupportedInternalTransfers");
            return supportedInternalTransfers;
        }
    }

    /// <summary>
    /// Success is set only on the exchange paths. An unknown currency returns early with Success
    /// false and makes no exchange call.
    /// </summary>
    public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
    {

        SWTransferFeedback transferFeedback = new SWTransferFeedback();

        transferFeedback.ExchangeName = PrivateExchange.ExchangeName;
        transferFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

        // Currencies are mapped through Bob. If the mapping fails, feedback is still sent so the
        // caller learns of the failure.
        if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out SWCurrencyDTO swCurrency))
        {
            transferFeedback.Success = false;
            transferFeedback.ErrorMessage = $"Could not retrieve SWCurrency from CurrencySW {transfer.CurrencySW} on Exchange {PrivateExchange.ExchangeName}";
            await ProvideInternalTransferFeedback(transferFeedback, transfer);
            return transferFeedback;
        }


        transferFeedback.CurrencySW = swCurrency.CurrencySW;


        Bitget_Transfer internalTransfer = new Bitget_Transfer();
        internalTransfer.Coin = swCurrency.CurrencyExchange;
        // Invariant culture keeps '.' as the decimal separator whatever the host's locale, so 1.5
        // is sent as "1.5" and not "1,5".
        internalTransfer.Amount = transfer.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Both instrument kinds are turned into Bitget account types before the request is sent.
        internalTransfer.FromAccountType = GetAccountType(transfer.FromExchangeInstrumentKind);
        internalTransfer.ToAccountType = GetAccountType(transfer.ToExchangeInstrumentKind);

        try
        {

            // A null response leaves Success as it was. The method still falls through to the
            // refresh and feedback steps below.
            if (await _bitgetPrivateExchange.AssetTransfer(internalTransfer) != null)
            {
                transferFeedback.Success = true;
            }
        }
        catch (ExchangeException exchangeException)
        {
            transferFeedback.Success = false;
            transferFeedback.ExchangeFeedback = exchangeException.ExchangeError.ToString();
            transferFeedback.ErrorMessage = exchangeException.ExchangeError.ExchangeErrorMessage;
            await ProvideInternalTransferFeedback(transferFeedback, transfer);
            return transferFeedback;
        }

        // The rebuilt transfer set is not kept here. The call runs because it also refreshes
        // balances. Feedback goes out before the final balance refresh.
        await GetSupportedInternalTransfers();
        await ProvideInternalTransferFeedback(transferFeedback, transfer);
        await GetBalancesAndUpdate();
        return transferFeedback;

    }



    /// <summary>
    /// Account-to-account transfers are offered only from a main account.
    /// </summary>
    public override Task<bool> SupportsAccountTransfers() => Task.FromResult(_bitgetPrivateExchange.IsMainAccount);

    /// <summary>
    /// Gets the set from the main account's sub-account lookup, which also updates balances.
    /// </summary>
    public async override Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers() => await GetSubAccountsAndUpdateBalancesForMain();

}
