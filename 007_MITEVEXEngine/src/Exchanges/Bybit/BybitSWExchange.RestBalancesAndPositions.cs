/*
 * Pulls Bybit wallet balances, derivative positions and spot open orders over REST and folds them
 * into this exchange's shared `_balances` map and position state. Most fetch methods first check a
 * permission flag on `_accountConfig`, call `_bybitPrivateExchange`, and pass the result to an
 * update method. When an ExchangeException's code is in AuthenticationErrors, they log a warning
 * and usually clear that flag so later calls return early; other exceptions are rethrown. Balance
 * updates create missing entries keyed by instrument kind and coin and skip entries whose update
 * time rejects the REST data. They reconcile against the returned coin set only when no entry was
 * skipped. Price and trade-metadata handlers patch positions already held for a symbol and notify
 * listeners only when a value actually changed.
 */
using log4net;
using MessagePack.Resolvers;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using static MessagePack.MessagePackSerializer;
using System.Linq;
using MITEVEX.WebService.Models;
using ConcurrentCollections;
using System.Text.Json;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Core.Utilities;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Threading.Channels;
using System.ComponentModel.DataAnnotations;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Skipped for classic accounts. It fetches the UNIFIED wallet, fills in per-coin
        /// available-to-withdraw amounts, then stores everything through UpdateBalances with
        /// reconciliation requested.
        /// </summary>
        protected async Task GetUnifiedWalletBalancesAndUpdate()
        {
            try
            {
                if (_accountConfig.IsClassicAccount)
                    return;

                var balances = await _bybitPrivateExchange.GetWalletBalance("UNIFIED");
                // A coin with a null or non-positive WalletBalance fails the comparison and gets
                // no withdrawable-amount request.
                var coinsWithBalances = balances.Coins.Where(c => c.WalletBalance > 0)
                                                      .Select(b => b.Coin.ToUpper()).ToHashSet();

                // Make these requests one at a time to avoid hitting rate limits
                var tasks = new Dictionary<string, Task<Bybit_Unified_AvailableToWithdraw>>();
                // Each request is started and then followed by a 50 ms pause, so the requests
                // themselves overlap; three coins start at roughly 0, 50 and 100 ms.
                foreach (var coin in coinsWithBalances)
                {
                    tasks.Add(coin, _bybitPrivateExchange.GetUnifiedAvailableToWithdraw(coin));
                    await Task.Delay(50);
                }
                // Only tasks that completed successfully with a non-null result are read below.
                await Task.WhenAll(tasks.Values).WithAggregatedExceptions();

                // Update the AvailableToWithdraw balances on the full wallet list
                foreach (var coin in balances.Coins)
                {
                    // Coins with no task, a faulted task or a null result keep whatever
                    // AvailableToWithdraw the wallet response already carried.
                    if (tasks.TryGetValue(coin.Coin, out var task) && task.IsCompletedSuccessfully && task.Result != null)
                    {
                        if (task.Result.AvailableWithdrawal.HasValue)
                            coin.AvailableToWithdraw = task.Result.AvailableWithdrawal;
                    }
                }

                // Passing true only requests reconciliation; UpdateBalances turns it off if any
                // entry turns out to be stale.
                await UpdateBalances(ExchangeInstrumentKind.Unified, balances, true);
            }
            catch (ExchangeException ex)
            {
                // No permission flag is cleared here, so the next call still checks only
                // IsClassicAccount and requests the wallet again.
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned to view Unified trading balances. {GetMessageToAppendToAuthenticationFailure()}");
                else
                    throw;
            }
        }

        protected async Task GetContractWalletBalancesAndUpdate()
        {
            try
            {
                // Returns without touching balances when contract order permission is off or the
                // account is IsUnifiedAccount2.
                if (!_accountConfig.HasContractOrderPermissions || _accountConfig.IsUnifiedAccount2) // InU account does not support the Contract wallet
                    return;

                var balances = await _bybitPrivateExchange.GetWalletBalance("CONTRACT");
                // The wallet kind comes from the account config rather than a fixed value, so
                // contract balances land under that kind's keys.
                await UpdateBalances(_accountConfig.ContractWalletKind, balances, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for viewing the Contract wallet kind. Account balances will not be visible. {GetMessageToAppendToAuthenticationFailure()}");
                    // Clearing the flag makes the guard above return on every later call.
                    _accountConfig.HasContractOrderPermissions = false;
                }

                else
                    throw;
            }
        }

        /// <summary>
        /// Creates any missing balance entries, copies REST values onto each entry that the
        /// update-time check accepts, then notifies listeners. `enforceRecon` starts as passed in
        /// and becomes false as soon as any entry is skipped as stale, so a partly stale response
        /// never drives reconciliation.
        /// </summary>
        private async Task UpdateBalances(ExchangeInstrumentKind exchangeInstrumentKind, Bybit_WalletBalance walletBalance, bool enforceRecon)
        {
            // Captured before the USD addition below, so for Unified wallets the set handed to
            // reconciliation always contains USD.
            var coinsFromRest = walletBalance.Coins.Select(b => b.Coin).ToHashSet();

            if (exchangeInstrumentKind == ExchangeInstrumentKind.Unified)
            {
                // We always want to create a balance for the USD Unified Wallet, even if it's a zero-balance.
                coinsFromRest.Add("USD");
                // The USD entry uses the same key a USD coin in the response would, so such a coin
                // is also written by the loop below onto this entry.
                var key = GetBalanceKey(exchangeInstrumentKind, "USD");

                if (!_balances.TryGetValue(key, out var baseCurrencyBalanceForUnifiedWallet))
                {
                    baseCurrencyBalanceForUnifiedWallet = GetNewSWBalance(key);
                    SetBaseCurrencyOnSWBalance(baseCurrencyBalanceForUnifiedWallet, "USD");
                    await SetSWBalanceDisplayBaseCurrency(baseCurrencyBalanceForUnifiedWallet, false);
                    baseCurrencyBalanceForUnifiedWallet.ExchangeInstrumentKind = exchangeInstrumentKind;
                    _balances.TryAdd(key, baseCurrencyBalanceForUnifiedWallet);
                }

                // For the USD entry only Tag and available balance are set here; wallet balance,
                // PnL and margin come only from a USD coin in the response.
                if (await ShouldUpdateSWBalanceBasedOnSWUpdateTime(walletBalance.RestRequestTimeUTC, baseCurrencyBalanceForUnifiedWallet))
                {
                    baseCurrencyBalanceForUnifiedWallet.Tag = walletBalance;
                    // A null TotalAvailableBalance is stored as 0.
                    baseCurrencyBalanceForUnifiedWallet.BaseCurrency_Available = walletBalance.TotalAvailableBalance.GetValueOrDefault();
                }
                else
                    enforceRecon = false;
            }

            foreach (var balance in walletBalance.Coins)
            {
                var key = GetBalanceKey(exchangeInstrumentKind, balance.Coin);

                if (!_balances.TryGetValue(key, out var swBalance))
                {
                    swBalance = GetNewSWBalance(key);
                    SetBaseCurrencyOnSWBalance(swBalance, balance.Coin);
                    await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                    swBalance.ExchangeInstrumentKind = exchangeInstrumentKind;
                    _balances.TryAdd(key, swBalance);
                }

                // A stale entry is left unchanged, and one skip disables reconciliation for the
                // whole call.
                if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(walletBalance.RestRequestTimeUTC, swBalance))
                {
                    enforceRecon = false;
                    continue;
                }

                swBalance.Tag = balance;
                // Each null numeric field from the response is stored as 0.
                swBalance.BaseCurrency_WalletBalance = balance.WalletBalance.GetValueOrDefault();
                swBalance.BaseCurrency_UPnl = balance.UnrealisedPnl.GetValueOrDefault();
                swBalance.BaseCurrency_RPnl = balance.CumRealisedPnl.GetValueOrDefault();
                // NAV is wallet balance plus unrealised PnL, e.g. 1000 + (-25) = 975.
                swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance + swBalance.BaseCurrency_UPnl;
                swBalance.BaseCurrency_InitialMargin = balance.TotalPositionIM.GetValueOrDefault();
                // The maintenance-margin total is stored in the VariationMargin field.
                swBalance.BaseCurrency_VariationMargin = balance.TotalPositionMM.GetValueOrDefault();

                // Spot entries take the full wallet balance as available; other kinds overwrite
                // available only when the response has a value, otherwise the previous figure
                // stays.
                if (exchangeInstrumentKind == ExchangeInstrumentKind.Spot)
                {
                    swBalance.BaseCurrency_Available = swBalance.BaseCurrency_WalletBalance;
                }
                else
                {
                    if (balance.AvailableToWithdraw.HasValue)
                        swBalance.BaseCurrency_Available = balance.AvailableToWithdraw.Value;
                }
            }

            if (enforceRecon)
                await ReconcileBalancesAndRemoveIfNecessary(coinsFromRest, exchangeInstrumentKind);

            await NotifyBalancesChanged();
            // Both notifications fire on every call, even when every entry was skipped as stale.
            await _bufferMarginAdjustments.Enqueue(EmptyBufferType.Empty); // Notify any listeners of the margin adjustment that a balance has changed. It's possible that the account is no longer undermargined after a rest update.
        }

        protected async Task GetFundingWalletBalancesAndUpdate()
        {
            try
            {
                if (!_accountConfig.IsAuthorisedForInternalTransfers) // Simplest indication as to whether we are authorised for Funding wallet balances or not
                    return;

                var balances = await _bybitPrivateExchange.GetFundingBalances();
                // Set to false by any stale record so that reconciliation is skipped below.
                bool enforceRecon = true;

                // A null response returns without reconciling or notifying listeners.
                if (balances == null)
                    return;

                foreach (var balance in balances)
                {
                    var key = GetBalanceKey(ExchangeInstrumentKind.Funding, balance.Coin);

                    if (!_balances.TryGetValue(key, out var swBalance))
                    {
                        swBalance = GetNewSWBalance(key);
                        SetBaseCurrencyOnSWBalance(swBalance, balance.Coin);
                        await SetSWBalanceDisplayBaseCurrency(swBalance, false);
                        swBalance.ExchangeInstrumentKind = ExchangeInstrumentKind.Funding;
                        _balances.TryAdd(key, swBalance);
                    }

                    // Each funding record carries its own RestRequestTimeUTC, so records in one
                    // response can be accepted or skipped independently.
                    if (!await ShouldUpdateSWBalanceBasedOnSWUpdateTime(balance.RestRequestTimeUTC, swBalance))
                    {
                        enforceRecon = false;
                        continue;
                    }

                    swBalance.Tag = balance;
                    // Missing wallet or transfer values leave the entry's previous figures in
                    // place.
                    if (balance.WalletBalance.HasValue)
                        swBalance.BaseCurrency_WalletBalance = balance.WalletBalance.Value;
                    if (balance.TransferBalance.HasValue)
                        swBalance.BaseCurrency_Available = balance.TransferBalance.Value;
                    // Funding entries carry no PnL, so NAV is just the wallet balance.
                    swBalance.BaseCurrency_NAV = swBalance.BaseCurrency_WalletBalance;
                }

                if (enforceRecon)
                {
                    // An empty response yields an empty set, which is still passed to
                    // reconciliation.
                    var coinsFromRest = balances.Select(b => b.Coin).ToHashSet();
                    await ReconcileBalancesAndRemoveIfNecessary(coinsFromRest, ExchangeInstrumentKind.Funding);
                }

                await NotifyBalancesChanged();
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for Inverse Derivative trading. Account balances will not be visible. {GetMessageToAppendToAuthenticationFailure()}");
                    // Clearing this flag makes the guard at the top return on later calls.
                    _accountConfig.IsAuthorisedForInternalTransfers = false;
                }
                else
                    throw;
            }
        }
       
        /// <summary>
        /// Loads linear positions symbol by symbol for the eligible instruments. The permission
        /// check sits outside the try, and an authentication error clears that permission.
        /// </summary>
        private async Task GetLinearDerivativePositionsForInitialHedgeModesAndUpdate()
        {
            if (!_accountConfig.HasContractPositionPermissions) 
                return;

            try
            {
                var symbols = GetEligibleLinearDerivativeSymbols();
                var linearPositions = await GetLinearPositions(symbols);

                await UpdateLinearPositions(linearPositions, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned to view Derivative Positions. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasContractPositionPermissions = false;
                }
                else
                    throw;
            }
        }

        private HashSet<string> GetEligibleLinearDerivativeSymbols()
        {
            // Keeps only LinearDerivative instruments; classic accounts also drop USDC-settled
            // ones.
            var instruments = Bob.GetSWInstruments().Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.LinearDerivative);

            if (_accountConfig.IsClassicAccount)
                instruments = instruments.Where(i => i.SettlementCurrency != "USDC");

            return instruments.Select(s => s.SymbolExchange).ToHashSet();
        }

        /// <summary>
        /// Queries the first symbol alone, then in batches sized by the currently available rate
        /// for the position-list topic, pausing one second between batches. It stops once all
        /// symbols are covered or five minutes have passed since the start. An empty set makes
        /// First() throw InvalidOperationException.
        /// </summary>
        private async Task<List<Bybit_Position>> GetLinearPositions(HashSet<string> symbols)
        {
            var linearPositions = new List<Bybit_Position>();
            int symbolsQueried = 0, requestsPerSec;
            DateTime startTime = SWDateTime.UTCNow;

            // We have to get our linear positions one symbol at a time
            var linearPosAtFree = await _bybitPrivateExchange.GetPositionInfoBySymbol("linear", symbols.First()); // Always get a result for the free query
            linearPositions.Add(linearPosAtFree);
            symbolsQueried++;

            while (symbolsQueried < symbols.Count && SWDateTime.UTCNow < startTime.AddMinutes(5))
            {
                requestsPerSec = await GetAvailableRequestsPerSecondForRateLimitTopic("/v5/position/list", "linear");
                // Take caps the last batch: with 25 symbols and 10 per second, batches of 1, 10,
                // 10 and 4 are queried.
                var queue = symbols.Skip(symbolsQueried).Take(requestsPerSec).ToList();
                var tasks = queue.Select(currency => _bybitPrivateExchange.GetPositionInfoBySymbol("linear", currency)).ToList();

                await Task.WhenAll(tasks).WithAggregatedExceptions();

                // Faulted requests are dropped, so their symbols are absent from the returned
                // list.
                linearPositions.AddRange(tasks.Where(t => t.IsCompletedSuccessfully).Select(t => t.Result).ToList());
                // If the available rate is zero, no symbol is queried that round and the loop
                // waits another second, bounded only by the five-minute limit.
                symbolsQueried += requestsPerSec;
                await Task.Delay(1000);
            }

            return linearPositions;
        }

        private async Task GetLinearDerivativePositionsAndUpdate()
        {
            try
            {
                if (!_accountConfig.HasContractPositionPermissions)
                    return;

                // Routine refreshes query by settlement currency through the shared helper instead
                // of symbol by symbol.
                var linearPositions = await GetLinearPrivateDataBySettlementCurrency<Bybit_Position>(_bybitPrivateExchange.GetLinearPositionInfoBySettleCoin);
                await UpdateLinearPositions(linearPositions, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned to view Derivative Positions. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasContractPositionPermissions = false;
                }
                else
                    throw;
            }
        }

        private async Task GetInverseDerivativePositionsAndUpdate()
        {
            try
            {
                if (!_accountConfig.HasContractPositionPermissions)
                    return;

                var positions = await _bybitPrivateExchange.GetCurrentInversePositions();
                await UpdateInversePositions(positions, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned to view Inverse Derivative Positions. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasContractPositionPermissions = false;
                }
                else
                    throw;
            }
        }

        private async Task GetInverseDerivativePositionsForInitialHedgeModesAndUpdate()
        {
            try
            {
                if (!_accountConfig.HasContractPositionPermissions)
                    return;

                HashSet<string> symbols;
                // Same eligibility rule as the linear case: classic accounts exclude USDC-settled
                // inverse instruments.
                if (!_accountConfig.IsClassicAccount)
                    symbols = Bob.GetSWInstruments().Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative).Select(s => s.SymbolExchange).ToHashSet();
                else
                    symbols = Bob.GetSWInstruments().Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative && i.SettlementCurrency != "USDC").Select(s => s.SymbolExchange).ToHashSet();

                // With 23 symbols this is 3 requests of 10, 10 and 3, or 23 single-symbol requests
                // when IsUnifiedAccount2; each is followed by a 100 ms pause.
                var chunkSize = _accountConfig.IsUnifiedAccount2 ? 1 : 10;
                var symbolGroups = symbols.Chunk(chunkSize).ToList();
                var inversePositions = new List<Bybit_Position>();

                foreach (var group in symbolGroups)
                {
                    var positions = await _bybitPrivateExchange.GetInversePositionInfoBySymbol(group.ToList());
                    inversePositions.AddRange(positions);
                    await Task.Delay(100);
                }

                await UpdateInversePositions(inversePositions, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned to view Inverse Derivative Positions. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasContractPositionPermissions = false;
                }
                else
                    throw;
            }
        }

        private async Task OnSWTradeMetadata(SWTradeMetadatumDTO sWTradeMetadatum)
        {
            // Symbols not held as account instruments are ignored.
            if (!TryGetAccountInstrumentInternal(sWTradeMetadatum.SymbolSW, out var accountInstrument))
                return;

            var positionsChanged = false;
            foreach (var position in GetPositionsForSymbolAndKind(accountInstrument))
            {
                // Open interest is written only when a value is present and differs from the
                // stored one.
                if(sWTradeMetadatum.OpenInterestInDefaultCurrency.HasValue && position.InstrumentOpenInterest != sWTradeMetadatum.OpenInterestInDefaultCurrency.Value)
                {
                    positionsChanged = true;
                    position.InstrumentOpenInterest = sWTradeMetadatum.OpenInterestInDefaultCurrency.Value;
                }
            }

            // One notification per message, however many positions changed.
            if (positionsChanged)
                await NotifyPositionsChanged();
        }

        private async Task OnSWPrice(SWPriceDTO swPrice)
        {
            if (!TryGetAccountInstrumentInternal(swPrice.SymbolSW, out var accountInstrument))
                return;

            var positionsChanged = false;
            foreach (var position in GetPositionsForSymbolAndKind(accountInstrument))
            {
                // Mark and last price are checked separately; either change alone triggers the
                // notification.
                if (swPrice.MarkPrice.HasValue && position.MarkPriceQuoteCurrency != swPrice.MarkPrice)
                {
                    positionsChanged = true;
                    position.MarkPriceQuoteCurrency = swPrice.MarkPrice.Value;
                }

                if (swPrice.LastPrice.HasValue && position.LastPriceQuoteCurrency != swPrice.LastPrice)
                {
                    positionsChanged = true;
                    position.LastPriceQuoteCurrency = swPrice.LastPrice.Value;
                }
            }

            if (positionsChanged)
                await NotifyPositionsChanged();
        }

        protected async Task GetSpotOrdersAndUpdate()
        {
            try
            {
                // Returns early once an authentication error has cleared spot trading permission.
                if (!_accountConfig.HasSpotTradingPermissions)
                    return;

                var orders = await _bybitPrivateExchange.GetSpotOpenOrders();
                await UpdateSpotOrders(orders, true);
            }
            catch (ExchangeException ex)
            {
                if (_accountConfig.AuthenticationErrors.Contains(ex.ExchangeError.ExchangeErrorCode))
                {
                    await Logger.LogWarningMessageOnce($"The API key you used to connect to {PrivateExchange.ExchangeName} is not permissioned for Spot orders. {GetMessageToAppendToAuthenticationFailure()}");
                    _accountConfig.HasSpotTradingPermissions = false;
                }
                else
                    throw;
            }
        }
    }
}
