/*
 * Works out which wallet-to-wallet transfers Binance offers, carries out transfers within one
 * account (internal) and between the main account and sub-accounts (account transfers), and sets
 * per-instrument account settings. A transfer request goes through these steps: its currency is
 * resolved through Bob, Binance request parameters are built, BinancePrivateExchange is called,
 * success is read from the returned transaction id, the affected balances are re-imported, and
 * feedback is reported. Internal transfers under portfolio margin go to PMInternalTransfer
 * instead. Account instrument settings depend on the hedge-mode flags, the portfolio-margin flag
 * and the futures credit trading mode.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.WebService.Models;
using System.Net.WebSockets;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        #region Constructors
        #endregion

        #region Exchange Data Import and Parsing

        /// <summary>
        /// Builds the transfer directions offered in futures credit mode. The six possible entries
        /// pair the Spot and Funding wallets with the USDT-margined wallet, and Spot with Funding.
        /// Each entry lists the currencies whose source-wallet balance has a positive available
        /// amount. An entry is still added when that list is empty.
        /// </summary>
        private async Task<ConcurrentHashSet<SupportedInternalTransfer>> LoadBinanceFutureCreditsModeInternalTransfers()
        {
            // Awaited once before any entry is built, so all entries report the same
            // PermitsUniversalTransfer value.
            var apiKeyRestrictions = await BinancePrivateExchange.GetApiKeyRestrictions();
            var coinMarginedFuturesCoins = Bob.GetSWInstruments()
                .ToList()
                .Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                .Select(c => c.BaseCurrency)
                .ToList();

            var result = new ConcurrentHashSet<SupportedInternalTransfer>();

            // Only these four assets are offered in directions that involve the USDT-margined
            // wallet. The Spot and Funding directions further down are not filtered by this list.
            List<string> spotAndFundingToUsdtMarginedAssets = new List<string>() { "BNB", "BTC", "ETH", "SOL" };

            // All three blocks test the same flag. When USDT-margined authentication has failed,
            // none of them runs and an empty set is returned.
            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                // Add Interal Transfer from Spot To USDT Margined Futures
                var transferAssets = _balances.Values
                    .Where(b => spotAndFundingToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();

                // Example: spot balances of BTC 0.5 and DOGE 10 available give TransferableCoins
                // of just BTC, because DOGE is not in the asset list.
                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    TransferableCoins = transferAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );

                // For the reverse direction the source wallet is USDT-margined, so its balances
                // are filtered instead of the spot ones.
                var transferFromAssets = _balances.Values
                    .Where(b => spotAndFundingToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();
                // Add Internal Transfer from USDT Margined Futures To Spot
                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    TransferableCoins = transferFromAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );
            }

            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                // Add Internal Transfer from Funding To USDT Margined Futures
                var transferAssets = _balances.Values
                    .Where(b => spotAndFundingToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();

                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    TransferableCoins = transferAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );

                // Same query as the USDT-margined source list above, run again for the transfer to
                // Funding.
                var transferFromAssets = _balances.Values
                    .Where(b => spotAndFundingToUsdtMarginedAssets.Contains(b.BaseCurrency) && b.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();
                // Add Internal Transfer from USDT Margined Futures To Funding
                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.USDTMarginedFuture,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = transferFromAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );
            }

            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                // No asset whitelist applies here. Any funding currency with a positive available
                // balance can move to Spot.
                var fundingToSpotTransferAssets = _balances.Values
                    .Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Funding && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();

                // Add Internal Transfer from Funding To Spot
                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    TransferableCoins = fundingToSpotTransferAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );

                // Likewise, any spot currency with a positive available balance can move to
                // Funding.
                var spotToFundingTransferAssets = _balances.Values
                    .Where(b => b.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && b.BaseCurrency_Available > 0)
                    .Select(b => b.BaseCurrency)
                    .ToList();

                // Add Internal Transfer from Spot To Funding
                result.Add(new SupportedInternalTransfer()
                {
                    FromExchangeInstrumentKind = ExchangeInstrumentKind.Spot,
                    ToExchangeInstrumentKind = ExchangeInstrumentKind.Funding,
                    TransferableCoins = spotToFundingTransferAssets,
                    HasApiKeyPermissions = apiKeyRestrictions.PermitsUniversalTransfer
                }
                );
            }

            return result;
        }

        #endregion

        #region Processing Events

        #region Transfers
        /// <summary>
        /// Maps the from/to wallet pair to a Binance transfer type and queues the balance imports
        /// that pair needs. It calls AssetTransfer and then runs the queued imports. Each path
        /// below this check reports feedback before returning, whether it fails early, fails at the
        /// exchange or succeeds.
        /// </summary>
        public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
        {
            if (BinancePrivateExchange.IsPortfolioMargin)
            {
                // Portfolio-margin accounts are handled completely by PMInternalTransfer. The
                // result is returned as it comes back, with no feedback call here.
                return await PMInternalTransfer(transfer);
            }

            SWTransferFeedback result = new SWTransferFeedback();
            result.ExchangeName = this.PrivateExchange.ExchangeName;
            result.ExchangeSite = this.PrivateExchange.ExchangeSite;

            // An unknown currency fails before any request is built or sent.
            if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out var swCurrency))
            {
                result.Success = false;
                result.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + this.PrivateExchange.ExchangeName.ToString();
                await ProvideInternalTransferFeedback(result, transfer);
                return result;
            }

            result.CurrencySW = swCurrency.CurrencySW;

            var parameters = new Binance_Internal_Transfer();
            // The exchange-side currency code is sent, while the feedback keeps the internal
            // CurrencySW.
            parameters.Asset = swCurrency.CurrencyExchange;
            parameters.Amount = transfer.Amount;
            parameters.Timestamp = SWDateTime.UTCNow.Ticks;

            // The balance imports added in the branches below are started only after AssetTransfer
            // returns, and are awaited together.
            var updateTasks = new List<Func<Task>>();

            // Ten pairs are mapped. Each one queues the spot import plus either the coin-margined
            // or the USDT-margined import. The Funding wallet is refreshed separately by
            // GetAndUpdateFundingBalances after the transfer call.
            if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                parameters.TransferType = Binance_Transfer_Types.MAIN_CMFUTURE;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                parameters.TransferType = Binance_Transfer_Types.CMFUTURE_MAIN;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                parameters.TransferType = Binance_Transfer_Types.UMFUTURE_MAIN;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                parameters.TransferType = Binance_Transfer_Types.MAIN_UMFUTURE;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Spot
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Funding)
            {
                // Spot to Funding queues the USDT-margined import next to the spot import. The
                // funding side comes from the GetAndUpdateFundingBalances call further down.
                parameters.TransferType = Binance_Transfer_Types.MAIN_FUNDING;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Funding)
            {
                parameters.TransferType = Binance_Transfer_Types.UMFUTURE_FUNDING;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Funding)
            {
                parameters.TransferType = Binance_Transfer_Types.CMFUTURE_FUNDING;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.Spot)
            {
                // The reverse pair, Funding to Spot, queues the same two imports as Spot to
                // Funding.
                parameters.TransferType = Binance_Transfer_Types.FUNDING_MAIN;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                parameters.TransferType = Binance_Transfer_Types.FUNDING_UMFUTURE;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions());
            }
            else if (transfer.FromExchangeInstrumentKind == ExchangeInstrumentKind.Funding
                && transfer.ToExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                parameters.TransferType = Binance_Transfer_Types.FUNDING_CMFUTURE;
                updateTasks.Add(() => ImportSpotAccountInformationAndParseIntoSWBalances());
                updateTasks.Add(() => ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts());
            }

            else
            {
                // Any pair not listed above, for example CrossMargin to Spot, fails here without
                // calling the exchange.
                result.Success = false;
                result.ErrorMessage = $"This type of transfer is not yet supported for {PrivateExchange.ExchangeName} in Sandwich. Please log a feature request.";
                await ProvideInternalTransferFeedback(result, transfer);
                return result;
            }

            try
            {
                var resp = await BinancePrivateExchange.AssetTransfer(parameters);
                // Success is set only when TranId is present and greater than zero. A response
                // without a usable TranId leaves Success unchanged, but the balances are still
                // refreshed and feedback is still reported.
                if (resp.TranId.HasValue)
                {
                    if (resp.TranId.Value > 0)
                    {
                        result.Success = true;
                    }
                }

                // Runs after every response that did not throw, whatever the TranId was.
                GetAndUpdateFundingBalances();
            }
            catch (ExchangeException exception)
            {
                // When the exchange rejects the transfer, the queued balance imports are skipped
                // and the exchange's error text goes into the feedback.
                result.Success = false;
                result.ExchangeFeedback = exception.ExchangeError.ToString();
                result.ErrorMessage = exception.ExchangeError.ExchangeErrorMessage;
                await ProvideInternalTransferFeedback(result, transfer);
                return result;
            }

            // The queued delegates are invoked only here, so the imports start after the transfer
            // has completed and run at the same time.
            await Task.WhenAll(updateTasks.Select(u => u())).WithAggregatedExceptions();

            await ProvideInternalTransferFeedback(result, transfer);
            return result;
        }

        /// <summary>
        /// Account transfers are always reported as supported for Binance.
        /// </summary>
        public override Task<bool> SupportsAccountTransfers()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Moves funds between accounts. A main account uses UniversalTransfer with emails and
        /// wallet types. A sub-account uses SubToMasterTransfer with only asset and amount set.
        /// Either a positive TranId or a positive TxnId counts as success. Afterwards the source
        /// and target wallets are re-imported.
        /// </summary>
        public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
        {
            SWTransferFeedback result = new SWTransferFeedback();
            result.ExchangeName = this.PrivateExchange.ExchangeName;
            result.ExchangeSite = this.PrivateExchange.ExchangeSite;

            if (!Bob.TryGetSWCurrency(transfer.CurrencySW, out var swCurrency))
            {
                result.Success = false;
                result.ErrorMessage = "Could not retrieve SWCurrency from CurrencySW " + transfer.CurrencySW + " on Exchange " + this.PrivateExchange.ExchangeName.ToString();
                await ProvideAccountTransferFeedback(result, transfer);
                return result;
            }

            result.CurrencySW = swCurrency.CurrencySW;

            var parameters = new Binance_SubAccount_Transfer();
            parameters.Asset = swCurrency.CurrencyExchange;
            parameters.Amount = transfer.Amount;

            if (BinancePrivateExchange.IsMainAccount)
            {
                // The literal "Main Account" marks the main side. Example: From "Main Account" to
                // "x" gives ToEmail x and FromEmail empty. A transfer in which neither name is
                // "Main Account" leaves both emails empty.
                parameters.ToEmail = transfer.FromAccountName == "Main Account" ? transfer.ToAccountName : "";
                parameters.FromEmail = transfer.ToAccountName == "Main Account" ? transfer.FromAccountName : "";
                // Funding, and any kind without its own mapping, is sent as SPOT by
                // GetAccountTypeFromExchangeInstrumentKind.
                parameters.FromAccountType = GetAccountTypeFromExchangeInstrumentKind(transfer.FromExchangeInstrumentKind);
                parameters.ToAccountType = GetAccountTypeFromExchangeInstrumentKind(transfer.ToExchangeInstrumentKind);
            }

            try
            {
                Binance_Transfer_Response resp;
                if (BinancePrivateExchange.IsMainAccount)
                {
                    resp = await BinancePrivateExchange.UniversalTransfer(parameters);
                }
                else
                {
                    resp = await BinancePrivateExchange.SubToMasterTransfer(parameters);
                }
                // The two endpoints return the identifier in different fields, so either one being
                // positive marks success.
                if ((resp.TranId.HasValue && resp.TranId.Value > 0) || (resp.TxnId.HasValue && resp.TxnId.Value > 0))
                {
                    result.Success = true;
                }
            }
            catch (ExchangeException exception)
            {
                // On an exchange error the balance refresh is skipped and the feedback is reported
                // right away.
                result.Success = false;
                result.ExchangeFeedback = exception.ExchangeError.ToString();
                result.ErrorMessage = exception.ExchangeError.ExchangeErrorMessage;
                await ProvideAccountTransferFeedback(result, transfer);
                return result;
            }

            var updateTasks = new List<Task>();

            // GetUpdateTask starts the import before returning its task. The source import is
            // therefore already running when the target import starts. When both kinds are the
            // same, the same import runs twice.
            var fromTask = await GetUpdateTask(transfer.FromExchangeInstrumentKind);
            if (fromTask != null) updateTasks.Add(fromTask);

            var toTask = await GetUpdateTask(transfer.ToExchangeInstrumentKind);
            if (toTask != null) updateTasks.Add(toTask);

            // Only non-null tasks are collected. A Funding or other unmapped kind contributes
            // nothing, beyond the warning logged in GetUpdateTask.
            await Task.WhenAll(updateTasks).WithAggregatedExceptions();
            await ProvideAccountTransferFeedback(result, transfer);
            return result;
        }

        /// <summary>
        /// Returns the import task without awaiting it, so the caller can wait on both imports
        /// together. The method's own await covers only the warning on the default path.
        /// </summary>
        private async Task<Task?> GetUpdateTask(ExchangeInstrumentKind instrumentKind)
        {
            switch (instrumentKind)
            {
                case ExchangeInstrumentKind.Spot:
                    return ImportSpotAccountInformationAndParseIntoSWBalances();
                case ExchangeInstrumentKind.USDTMarginedFuture:
                    return ImportUSDTMarginedAccountInformationAndParseIntoSWBalancesAndSWPositions();
                case ExchangeInstrumentKind.CoinMarginedFuture:
                    return ImportCoinMarginedAccountInformationAndParseIntoSWBalancesAndPositionsMarginAmounts();
                default:
                    // Logged once, however often an unmapped kind such as Funding comes through.
                    // The caller then receives null.
                    await Logger.LogWarningMessageOnce("Binance encountered unknown ExchangeInstrumentKind in GetUpdateTask. Please send these logs to the development team.");
                    return null;
            }
        }

        /// <summary>
        /// Sums every balance row that matches both the kind and the currency. When no row matches,
        /// the sum is zero.
        /// </summary>
        public override decimal? GetAvailableBalanceForTransfers(ExchangeInstrumentKind? kind, string currency)
        {
            // In futures credit trading mode, USDT-margined balances report their wallet balance
            // rather than the available amount. Example: rows with wallet balances 100 and 50
            // return 150 here, whatever their available amounts are.
            if (BinancePrivateExchange.IsBinanceFuturesCreditTradingMode && kind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                return GetBalancesInternal().Where(b => b.ExchangeInstrumentKind == kind && b.BaseCurrency == currency).Sum(b => b.BaseCurrency_WalletBalance);
            }

            return GetBalancesInternal()
                .Where(b => b.ExchangeInstrumentKind == kind && b.BaseCurrency == currency)
                .Sum(b => b.BaseCurrency_Available);
        }

        /// <summary>
        /// CrossMargin maps to MARGIN. Funding and every other kind fall back to SPOT.
        /// </summary>
        private Binance_Account_Type GetAccountTypeFromExchangeInstrumentKind(ExchangeInstrumentKind kind)
        {
            switch (kind)
            {
                case ExchangeInstrumentKind.Spot: return Binance_Account_Type.SPOT;
                case ExchangeInstrumentKind.CoinMarginedFuture: return Binance_Account_Type.COIN_FUTURE;
                case ExchangeInstrumentKind.USDTMarginedFuture: return Binance_Account_Type.USDT_FUTURE;
                case ExchangeInstrumentKind.CrossMargin: return Binance_Account_Type.MARGIN;
                default: return Binance_Account_Type.SPOT;
            }
        }
        #endregion

        #region AccountInstrument Preparation

        /// <summary>
        /// Builds the default adjustment settings for futures instruments. Under portfolio margin,
        /// only cross-margin leverage can be adjusted per account instrument, and margin mode and
        /// isolated leverage are fixed. Otherwise all three can be adjusted per account instrument.
        /// Kinds other than the two futures kinds keep the constructor defaults.
        /// </summary>
        protected internal override AccountInstrument SetupDefaultAccountInstrumentsValues(ISWInstrument swi)
        {
            // Tied to the requestor key's UniqueId, which identifies the account the settings
            // belong to.
            var result = new AccountInstrument(PrivateExchange.Requestor.Key.UniqueId);
            if (BinancePrivateExchange.IsPortfolioMargin)
            {
                if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    result.CanAdjustHedgeMode = true;
                    // Position mode follows the current exchange-level hedge flag for
                    // coin-margined futures.
                    result.PositionMode = CoinMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                    result.MarginModeAdjustmentLevel = AdjustmentLevel.None;
                    result.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.None;
                }
                else if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                {
                    result.CanAdjustHedgeMode = true;
                    // The USDT-margined branch follows its own hedge flag, which can differ from
                    // the coin-margined one.
                    result.PositionMode = USDTMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                    result.MarginModeAdjustmentLevel = AdjustmentLevel.None;
                    result.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.None;
                }
            }
            else
            {
                if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    result.CanAdjustHedgeMode = true;
                    result.PositionMode = CoinMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                    result.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                }
                else if (swi.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                {
                    result.CanAdjustHedgeMode = true;
                    result.PositionMode = USDTMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                    result.MarginModeAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.CrossMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                    result.IsolatedMarginLeverageAdjustmentLevel = AdjustmentLevel.AccountInstrument;
                }
            }
            return result;
        }


        /// <summary>
        /// Brings an existing account instrument in line with current exchange state and returns
        /// whether anything was changed. Position mode is rewritten only when the instrument's
        /// HedgeMode differs from the flag for its kind.
        /// </summary>
        protected internal override Task<bool> PerformAdditionalChangesToAccountInstrument(AccountInstrument ai)
        {
            bool hasChanged = false;
            if (ai.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
            {
                // Example: if CoinMarginedInHedgeMode is true and the instrument's HedgeMode is
                // false, PositionMode becomes Hedge and the method reports a change.
                if (ai.HedgeMode != CoinMarginedInHedgeMode)
                {
                    hasChanged = true;
                    ai.PositionMode = CoinMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                }
            }
            else if (ai.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
            {
                if (ai.HedgeMode != USDTMarginedInHedgeMode)
                {
                    hasChanged = true;
                    ai.PositionMode = USDTMarginedInHedgeMode ? PositionMode.Hedge : PositionMode.Oneway;
                }
            }

            // In futures credit trading mode, futures instruments are reported as changed on every
            // call, even when the values below were already set.
            if(BinancePrivateExchange.IsBinanceFuturesCreditTradingMode)
            {
                if(ai.ExchangeInstrumentKind == ExchangeInstrumentKind.CoinMarginedFuture)
                {
                    // Coin-margined instruments are marked not tradeable while credit trading mode
                    // is active.
                    ai.AccountInstrumentTradeable = false;
                    hasChanged = true;
                }

                if (ai.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTMarginedFuture)
                {
                    // USDT-margined instruments are set to settle in BNFCR in this mode.
                    ai.SettlementCurrency = "BNFCR";
                    hasChanged = true;
                }
            }

            // Returned as an already completed task, since no step here awaits anything.
            return Task.FromResult(hasChanged);
        }

        #endregion

        #endregion
    }
}
