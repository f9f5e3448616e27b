using ConcurrentCollections;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using get = MITEVEX.Engine.Exchanges.Bybit;
using SWC = MITEVEX.Engine.Exchanges.Bybit;

namespace MITEVEX.Engine.Exchanges.Bybit
{
    public partial class BybitSWExchange : SWExchangeBase
    {
        async Task<Bybit_PlaceOrder> CreateOrder(string category, SWPlaceOrder swOrder, SWInstrument swInstrument)
        {
            Bybit_PlaceOrder order = new();

            order.Category = category;
            order.Symbol = swInstrument.SymbolExchange;
            order.SyncHelper = swOrder.SyncHelper;
            // A zero quantity is sent as Buy.
            order.Side = swOrder.Quantity >= 0 ? SWC.Bybit_Side.Buy : SWC.Bybit_Side.Sell;
            order.OrderLinkId = swOrder.ClientOrderId;

            if(_accountConfig.IsUnifiedAccount2 && swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.InverseDerivative)
            {
                // The UTA2 inverse check comes first, so it overrides any OrderSide and always
                // sends "0".
                order.PositionIndex = "0";
            }
            else if (swOrder.OrderSide == OrderSide.OpenLong || swOrder.OrderSide == OrderSide.CloseShort)
            {
                order.PositionIndex = "1";
            }
            else if (swOrder.OrderSide == OrderSide.OpenShort || swOrder.OrderSide == OrderSide.CloseLong)
            {
                order.PositionIndex = "2";
            }
            else
            {
                order.PositionIndex = "0";  // Use one-way mode when no setting on the OrderSide.
            }

            if (swOrder.ReduceOnly)
            {
                order.ReduceOnly = "true";
            }

            // Every order that is not a limit order is sent as a market order.
            if (swOrder is SWPlaceLimitOrder)
            {
                SWPlaceLimitOrder placeLimitOrder = swOrder as SWPlaceLimitOrder;
                order.OrderType = Bybit_Order_Type.Limit;
                // Only these three TimeInForce values set a value. Any other value leaves
                // TimeInForce unset. PostOnly is only honoured under GoodTillCancel.
                if (placeLimitOrder.TimeInForce == TimeInForce.FOK)
                {
                    order.TimeInForce = Bybit_Time_In_Force.FOK.ToString();
                }
                else if (placeLimitOrder.TimeInForce == TimeInForce.IOC)
                {
                    order.TimeInForce = Bybit_Time_In_Force.IOC.ToString();
                }
                else if (placeLimitOrder.TimeInForce == TimeInForce.GTC)
                {
                    if (placeLimitOrder.PostOnly)
                    {
                        order.TimeInForce = Bybit_Time_In_Force.PostOnly.ToString();
                    }
                    else
                    {
                        order.TimeInForce = Bybit_Time_In_Force.GTC.ToString();
                    }
                }
                order.Price = placeLimitOrder.Price;
                // The sign has already chosen Side, so only the magnitude is sent.
                order.Quantity = Math.Abs(swOrder.Quantity); // send in the order size as ABSOLUTE and SIDE will determine whether it is Buy or Sell.
            }
            else
            {
                order.OrderType = Bybit_Order_Type.Market;
                order.Quantity = Math.Abs(swOrder.Quantity);

                if (swInstrument.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot && swOrder.BuySell == BuySell.Buy)   // CC-17270 - Bybit spot market orders for Buys are the only order type that expects a value in a currency other than the base currency
                {
                    // Order Quantity value is in the Base Currency, so this gets converted to the Quote Currency.
                    decimal? result = (await _exchangeServicePackage.TheCurrencyConverter.ConvertCurrency(swInstrument.BaseCurrency, swInstrument.QuoteCurrency, swOrder.Quantity, ExchangeName.Bybit, PrivateExchange.Requestor.Key.Site)).ReturnedValue;
                    // Throwing here means no order is built or placed with an unconverted base
                    // amount. CreateAndPlaceOrder never reaches PlaceOrder.
                    if (!result.HasValue)
                    {
                        throw new Exception($"Unable to convert from base to quote currency for a Bybit Spot trade in symbolExchange {swInstrument.SymbolExchange}");
                    }
                    // This overwrites the absolute quantity set above. For example, 0.5 base at
                    // 60000 quote per base is sent as 30000.
                    order.Quantity = result.Value;
                }
            }

            return order;
        }

        async Task<Bybit_PlaceOrCancelOrder_Response> CreateAndPlaceOrder(string category, SWPlaceOrder swOrder, SWInstrument swInstrument)
        {
            Bybit_PlaceOrder order = await CreateOrder(category, swOrder, swInstrument);

            return await _bybitPrivateExchange.PlaceOrder(order);
        }

        protected async Task<bool> EnsureThisOrderIsAddedToOrders(SWEnsureOrderAddedInfo eoai)
        {
            try
            {
                switch (eoai.ExchangeInstrumentKind)
                {
                    case ExchangeInstrumentKind.InverseDerivative:
                        return await this.EnsureThisOrderIsAddedToSWOrders(eoai, _bybitPrivateExchange.QueryInverseOrderRealtime, UpdateInverseOrders);

                    case ExchangeInstrumentKind.Spot:
                        return await this.EnsureThisOrderIsAddedToSWOrders(eoai, _bybitPrivateExchange.QuerySpotOrderRealtime, UpdateSpotOrders);

                    case ExchangeInstrumentKind.LinearDerivative:    // Linear Perpetual and Futures
                        return await this.EnsureThisOrderIsAddedToSWOrders(eoai, _bybitPrivateExchange.QueryLinearOrderRealtime, UpdateLinearOrders);

                    // Unhandled kinds count as added (true) after a warning, so no recon is
                    // scheduled for them.
                    default:
                        await Logger.Warn($"{PrivateExchange.ExchangeName} EnsureThisOrderIsAddedToSWOrders received a request for ExchangeInstrumentKind {eoai.ExchangeInstrumentKind} that is doesn't handle. Please send logs for a developer to fix this.");
                        return true;
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, nameof(EnsureThisOrderIsAddedToOrders));
                await EnsureThisOrderIsBroughtBackDuringRecon(eoai);
                return false;
            }
        }

        public override async Task<decimal?> GetAvailableSubAccountBalanceForTransfer(string subAccountName, ExchangeInstrumentKind? kind, string currency)
        {
            if (_subAccounts.TryGetValue(subAccountName, out SWSubAccount subAccount))
            {
                foreach (var avb in subAccount.Balances.Values)
                {
                    // The first matching balance in dictionary order wins. A null kind only
                    // matches balances whose kind is also null. The method returns null for an
                    // unknown sub account, no match, or no available value.
                    if (avb.ExchangeInstrumentKind == kind && avb.BaseCurrency == currency && avb.BaseCurrency_Available.HasValue)
                    {
                        return avb.BaseCurrency_Available;
                    }
                }
            }

            return null;
        }

        async Task UpdateTransferableCoinsIfNecessary()
        {
            // The method only runs while the map is empty, so the transferable coins are fetched
            // once per configuration. If the await on the tasks throws, nothing is stored and the
            // next call tries again.
            if (_accountConfig.IsAuthorisedForAccountTransfers && _accountConfig.TransferableAccountsAndCoins.Count == 0)
            {
                var accountTypes = new HashSet<Bybit_AccountType>() { get.Bybit_AccountType.FUND, get.Bybit_AccountType.UNIFIED, get.Bybit_AccountType.CONTRACT, get.Bybit_AccountType.SPOT };

                // This lists the ordered pairs of distinct account types. Four types give 4 × 3 =
                // 12 pairs, with no self pairs.
                List<(Bybit_AccountType From, Bybit_AccountType To)> permissibleTransfers = accountTypes
                    .SelectMany((x, i) => accountTypes.Where((y, j) => i != j).Select(y => (x, y))) // Generate all pairs (a, b) where a != b
                    .ToList();

                var tasks = new List<Task<HashSet<string>>>();
                permissibleTransfers.ForEach(transfer =>
                {
                    tasks.Add(_bybitPrivateExchange.GetTransferableCoins(transfer.Item1.ToString(), transfer.Item2.ToString()));
                });

                await Task.WhenAll(tasks).WithAggregatedExceptions(); // This method no longer has its own exception handling so the result is the same as just doing "await Task.WhenAll(tasks);" but doing it this way to avoid the analyser complaining.

                // tasks[i] lines up with permissibleTransfers[i] because both lists are built in
                // the same order. Reordering either list would file coins under the wrong pair.
                for (int i = 0; i < tasks.Count; i++)
                {
                    if (tasks[i].IsCompletedSuccessfully)
                    {
                        if (tasks[i].Result.Count > 0)
                        {
                            // We are lazy in how we determine which account types don't have transferable coins when this is determined by a dropdown menu so, when we find some, we add them to our dictionary.
                            _accountConfig.TransferableAccountsAndCoins[(permissibleTransfers[i].Item1, permissibleTransfers[i].Item2)] = tasks[i].Result;
                        }
                        else if (tasks[i].Result.Count == 0)
                        {
                            /*
                             * A coin only gets added to the Spot wallet when you buy some, this means that some UIDs that have never bought coins will trigger a "no transfer coins permitted bu account types" error when theyu try to do transfer involving the Spot wallet.
                             * This is the weirdest. I spoke to Bybit about this (CC-17352) and they blamed it on the KYC level of the account which seemed bizarre but here we are.
                             */
                            var from = permissibleTransfers[i].Item1;
                            var to = permissibleTransfers[i].Item2;
                            // An empty answer for a pair is only replaced when SPOT is on one
                            // side. The fallback is every spot base currency. Empty non-SPOT pairs
                            // get no entry.
                            if (from == Bybit_AccountType.SPOT || to == Bybit_AccountType.SPOT)
                            {
                                _accountConfig.TransferableAccountsAndCoins[(from, to)] = Bob.GetSWInstruments().Where(i => i.ExchangeInstrumentKind == ExchangeInstrumentKind.Spot).Select(s => s.BaseCurrency).ToHashSet();
                            }
                        }
                    }
                }

                // Add to/from account type pairs to and from the Transferable Coins Account Types.
                foreach (var accountType in accountTypes)
                {
                    var coins = _accountConfig.TransferableAccountsAndCoins.Where(i => i.Key.Item1 == accountType || i.Key.Item2 == accountType).SelectMany(i => i.Value).ToHashSet();
                    // This runs on every pass, so the map is never empty afterwards and the method
                    // never recomputes it. Each self pair holds the union of coins from every pair
                    // that touches that account type.
                    _accountConfig.TransferableAccountsAndCoins[(accountType, accountType)] = coins;
                }
            }
        }

        async Task QuerySubaccountBalancesAndUpdate()
        {
            foreach (Bybit_SubMember account in (await _bybitPrivateExchange.QuerySubMembers()).SubMembers)
            {
                // Sub accounts take the unified flag of the main account. It decides which wallets
                // are queried below and which mapping turns wallet types into instrument kinds.
                bool isUnified = !_accountConfig.IsClassicAccount;  // We just look up the account it belongs to and assume that the Sub Accounts have the same isUnified rule (this is required if a unified account needs to be able to select Sub Accounts because the UI has to send an enum parameter value that the BaseAccountId function won't pick unless there is a way to look it up - we dodn't want a different ExchangeName for every type and didn't want to have to pass in the IsUnified bool to the baseAccountId*
                // This "username | uid" string is the _subAccounts key. It is copied onto every
                // response below so UpdateSubaccountBalances finds the same entry.
                string accountName = account.Username + " | " + account.Uid.ToString();                      // Format the account name to include both username and UID

                // Sub accounts are only added, never removed, so a member that disappears keeps
                // its entry.
                if (!_subAccounts.ContainsKey(accountName))
                {
                    SWSubAccount subAccount = new SWSubAccount();
                    subAccount.AccountName = accountName;
                    subAccount.AccountId = account.Uid.ToString();
                    subAccount.IsUnified = isUnified;
                    _subAccounts.TryAdd(accountName, subAccount);
                }

                var results = new List<Bybit_CoinBalance_Response>();
                // FUND is always queried. An exception here or from the SPOT query stops the loop,
                // and the remaining sub accounts are not updated on this pass.
                Bybit_FundingBalance_Result result = await _bybitPrivateExchange.QueryAccountCoinsBalance(account.Uid, get.Bybit_AccountType.FUND.ToString());
                results.Add(result.Result);

                if (!_accountConfig.IsUnifiedAccount2)   // The is a sub account of a Classic and UTA1 account so use this method as before.
                {
                    // If it is Unified, we need both the coins you can borrow against and the coins you can transfer to external accounts to construct our balances.
                    try
                    {
                        // CONTRACT is only asked for when the main account is not UTA2. A failure
                        // is logged once and the sub account keeps just its other wallets.
                        var result2 = await _bybitPrivateExchange.QueryAccountCoinsBalance(account.Uid, get.Bybit_AccountType.CONTRACT.ToString());
                        results.Add(result2.Result);
                    }
                    catch
                    {
                        await Logger.LogDebugMessageOnce("We do not currently have a way to tell between UTA1 and UTA2 for subaccounts so we try get CONTRACT wallet and if it fails we ignore");
                    }
                }

                if (!isUnified)
                {
                    // SPOT is only queried for classic sub accounts.
                    var result3 = await _bybitPrivateExchange.QueryAccountCoinsBalance(account.Uid, get.Bybit_AccountType.SPOT.ToString());
                    results.Add(result3.Result);
                }

                results.ForEach(r => r.AccountName = accountName);
                await UpdateSubaccountBalances(results, isUnified);
            }
        }

        async Task UpdateSubaccountBalances(List<Bybit_CoinBalance_Response> bybitCoinBalances, bool isUnified)
        {
            foreach (var response in bybitCoinBalances)
            {
                if (!_subAccounts.TryGetValue(response.AccountName, out SWSubAccount swSubAccount))
                {
                    swSubAccount = new SWSubAccount();
                    swSubAccount.AccountName = response.AccountName;
                    swSubAccount.AccountId = response.MemberId;
                    swSubAccount.IsUnified = isUnified;
                    _subAccounts.TryAdd(response.AccountName, swSubAccount);
                }

                var dict = isUnified ? _accountConfig.UnifiedBybitAccountTypeToEikMapping : _accountConfig.ClassicBybitAccountTypeToEikMapping;
                // The indexer throws when the response's account type has no entry in the chosen
                // mapping, and that stops the update of later responses.
                var eik = dict[response.AccountType];
                
                foreach (var bybitBalance in response.Balances)
                {
                    // AvailableBalances are for a specific AvailableBalanceType at a particular ExchangeInstrumentKind
                    string availableBalanceKey = GetBalanceKey(eik, bybitBalance.Coin);

                    // Existing balances are updated in place. Coins missing from a later response
                    // are not removed and keep their last values.
                    if (!swSubAccount.Balances.TryGetValue(availableBalanceKey, out SWBalance balance))
                    {
                        balance = GetNewSWBalance(availableBalanceKey);
                        SetBaseCurrencyOnSWBalance(balance, bybitBalance.Coin);
                        await SetSWBalanceDisplayBaseCurrency(balance);
                        balance.ExchangeInstrumentKind = eik;
                        swSubAccount.Balances.TryAdd(availableBalanceKey, balance);
                    }

                    balance.Tag = bybitBalance;
                    balance.BaseCurrency_WalletBalance = bybitBalance.WalletBalance ?? 0;
                    // Available uses the transferable amount, not the wallet balance. Null amounts
                    // are stored as 0.
                    balance.BaseCurrency_Available = bybitBalance.TransferBalance ?? 0;
                }
            }
        }


        async Task ProcessAllTransferCombinations(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, HashSet<(string, string)> accountCombinations)
        {
            foreach (var walletCombo in _accountConfig.TransferableAccountsAndCoins.Keys)
            {
                var transferableCoins = _accountConfig.TransferableAccountsAndCoins[walletCombo];

                ProcessMainToSubTransfers(supportedAccountTransfers, walletCombo, transferableCoins);
                await ProcessSubToSubTransfers(supportedAccountTransfers, walletCombo, transferableCoins, accountCombinations);
            }
        }

        void ProcessMainToSubTransfers(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, (Bybit_AccountType from, Bybit_AccountType to) walletCombo, HashSet<string> transferableCoins)
        {
            var dict = _accountConfig.GetAccountTypeToEikMapping(!_accountConfig.IsClassicAccount);

            foreach (var account in _subAccounts.Values)
            {
                // When the from wallet has no mapping for the main account, both main-to-sub and
                // sub-to-main are skipped for this pair.
                if (dict.TryGetValue(walletCombo.from, out var mainFromInstrumentKind))
                {
                    ProcessMainToSubTransfer(supportedAccountTransfers, account, walletCombo, mainFromInstrumentKind, transferableCoins);
                    ProcessSubToMainTransfer(supportedAccountTransfers, account, walletCombo, transferableCoins);
                }
            }
        }

        void ProcessMainToSubTransfer(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, SWSubAccount account, (Bybit_AccountType from, Bybit_AccountType to) walletCombo, ExchangeInstrumentKind mainFromInstrumentKind, HashSet<string> transferableCoins)
        {
            if (!_accountConfig.TryGetExchangeInstrumentKind(walletCombo.to, account.IsUnified, out var subToInstrumentKind))
            {
                return; // Could not find subToInstrumentKind, so skip.
            }

            // Main account coins only count when their available amount is above zero.
            var mainFromAccountCoins = GetAvailableCoinsForInstrumentKind(mainFromInstrumentKind);
            var commonCoins = transferableCoins.Intersect(mainFromAccountCoins).ToList();

            if (commonCoins.Any())
            {
                AddSupportedAccountTransfer(supportedAccountTransfers, "Main Account", account.AccountName, mainFromInstrumentKind, subToInstrumentKind, commonCoins);
            }
        }

        void ProcessSubToMainTransfer(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, SWSubAccount account, (Bybit_AccountType from, Bybit_AccountType to) walletCombo, HashSet<string> transferableCoins)
        {
            if (!_accountConfig.TryGetExchangeInstrumentKind(walletCombo.from, account.IsUnified, out var subFromInstrumentKind) ||
                !_accountConfig.TryGetExchangeInstrumentKind(walletCombo.to, !_accountConfig.IsClassicAccount, out var mainToInstrumentKind))
            {
                return; // Could not find both instrument kinds, so skip
            }

            // Sub account coins count whenever a balance entry exists for that kind, whatever its
            // amount.
            var subAccountCoins = GetSubAccountAvailableCoins(account, walletCombo.from, subFromInstrumentKind, transferableCoins);
            var commonCoins = transferableCoins.Intersect(subAccountCoins).ToList();

            if (commonCoins.Any())
            {
                AddSupportedAccountTransfer(supportedAccountTransfers, account.AccountName, "Main Account", subFromInstrumentKind, mainToInstrumentKind, commonCoins);
            }
        }


        async Task ProcessSubToSubTransfers(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, 
            (Bybit_AccountType from, Bybit_AccountType to) walletCombo, HashSet<string> transferableCoins, 
            HashSet<(string, string)> accountCombinations)
        {
            foreach (var combo in accountCombinations)
            {
                if (!TryGetSubAccountPair(combo, out var fromAccount, out var toAccount))
                {
                    await LogSubAccountWarning(combo);
                    continue;
                }

                ProcessSubToSubTransfer(supportedAccountTransfers, walletCombo, transferableCoins, fromAccount, toAccount);
            }
        }

        void ProcessSubToSubTransfer(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, (Bybit_AccountType from, Bybit_AccountType to) walletCombo, 
            HashSet<string> transferableCoins, SWSubAccount fromAccount, SWSubAccount toAccount)
        {
            if (!_accountConfig.TryGetExchangeInstrumentKind(walletCombo.from, fromAccount.IsUnified, out var fromInstrumentKind) ||
                !_accountConfig.TryGetExchangeInstrumentKind(walletCombo.to, toAccount.IsUnified, out var toInstrumentKind))
            {
                return; // Could not find both instrument kinds, so skip
            }

            var fromAccountCoins = GetSubAccountAvailableCoins(fromAccount, walletCombo.from, fromInstrumentKind, transferableCoins);
            var commonCoins = transferableCoins.Intersect(fromAccountCoins).ToList();

            if (commonCoins.Any())
            {
                AddSupportedAccountTransfer(supportedAccountTransfers, fromAccount.AccountName, toAccount.AccountName, fromInstrumentKind, toInstrumentKind, commonCoins);
            }
        }

        HashSet<string> GetAvailableCoinsForInstrumentKind(ExchangeInstrumentKind instrumentKind)
        {
            return _balances.Values
                .Where(b => b.ExchangeInstrumentKind == instrumentKind && b.BaseCurrency_Available > 0)
                .Select(b => b.BaseCurrency)
                .ToHashSet();
        }

        HashSet<string> GetSubAccountAvailableCoins(SWSubAccount account, Bybit_AccountType accountType, ExchangeInstrumentKind instrumentKind, 
            HashSet<string> transferableCoins)
        {
            if (accountType == Bybit_AccountType.UNIFIED)
            {
                // The full set is returned, so intersecting with it keeps every transferable coin.
                return transferableCoins; // Weird quirk of Unified Trading Accounts. Transferable coins taken from the Wallet Balance endpoint do not specify which balance they are available for (EIK type wise) so you basically just have to assume that all balances have it.
            }

            return account.Balances.Values
                .Where(b => b.ExchangeInstrumentKind == instrumentKind)
                .Select(b => b.BaseCurrency)
                .ToHashSet();
        }

        bool TryGetSubAccountPair((string, string) accountCombo, out SWSubAccount fromAccount, out SWSubAccount toAccount)
        {
            // The non-short-circuit & is needed so both TryGetValue calls always run; with && the
            // second out parameter would not be definitely assigned. The result is true only when
            // both names are present.
            return _subAccounts.TryGetValue(accountCombo.Item1, out fromAccount) & _subAccounts.TryGetValue(accountCombo.Item2, out toAccount);
        }

        async Task LogSubAccountWarning((string, string) accountCombo)
        {
            // This should never actually happen if the array is being iterated so is more of a safety check.

            if (!_subAccounts.ContainsKey(accountCombo.Item1))
            {
                await Logger.LogWarningMessageOnce($"Unable to retrieve Sub Account balances for account: {accountCombo.Item1}. Sub Account transfers for this account/UID will not be available.");
            }

            if (!_subAccounts.ContainsKey(accountCombo.Item2))
            {
                await Logger.LogWarningMessageOnce($"Unable to retrieve Sub Account balances for account: {accountCombo.Item2}. Sub Account transfers for this account/UID will not be available.");
            }
        }

        void AddSupportedAccountTransfer(ConcurrentHashSet<SupportedAccountTransfer> supportedAccountTransfers, string fromAccountName, string toAccountName, 
            ExchangeInstrumentKind fromInstrumentKind, ExchangeInstrumentKind toInstrumentKind, List<string> transferableCoins)
        {
            // HasApiKeyPermissions is filled in for each entry from the main account's
            // authorisation, so a pair is listed even when transfers are not permitted.
            supportedAccountTransfers.Add(new SupportedAccountTransfer()
            {
                FromAccountName = fromAccountName,
                ToAccountName = toAccountName,
                FromExchangeInstrumentKind = fromInstrumentKind,
                ToExchangeInstrumentKind = toInstrumentKind,
                TransferableCoins = transferableCoins,
                HasApiKeyPermissions = _accountConfig.IsAuthorisedForAccountTransfers
            });
        }

        HashSet<(string, string)> GetSubAccountCombinations()
        {
            // These are ordered pairs of distinct sub accounts, so each direction is separate.
            // Three sub accounts give 3 × 2 = 6 pairs.
            return _subAccounts.Keys
                .SelectMany((x, i) => _subAccounts.Keys.Where((y, j) => i != j).Select(y => (x, y)))
                .ToHashSet();
        }

        /// <summary>
        /// Returns null when the source kind holds no positive balance in any coin the destination
        /// accepts, so callers must skip null.
        /// </summary>
        SupportedInternalTransfer CreateInternalTransfer((ExchangeInstrumentKind key, ExchangeInstrumentKind destinationKey) combo)
        {
            // Get available coins for the 'From' account
            HashSet<string> fromCoins = GetAvailableCoinsForInstrumentKind(combo.key);

            // Get transferable coins for the 'To' account
            HashSet<string> allowedCoins = GetTransferableCoinsForDestination(combo.destinationKey);

            // Find common coins (intersection of both sets)
            List<string> commonCoins = fromCoins.Intersect(allowedCoins).ToList();

            // Skip if there are no common coins
            if (!commonCoins.Any()) return null;

            // Add the supported internal transfer
            return new SupportedInternalTransfer()
            {
                FromExchangeInstrumentKind = combo.key,
                ToExchangeInstrumentKind = combo.destinationKey,
                TransferableCoins = commonCoins,
                HasApiKeyPermissions = _accountConfig.IsAuthorisedForInternalTransfers
            };
        }
    }
}
