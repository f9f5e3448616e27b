/*
 * Queues account tasks for a Lighter exchange account and carries out batch order placement, batch
 * cancellation and balance refreshes. Each Create_ override builds a task through a base overload,
 * giving it a queue description keyed by user, adds it to a single-concurrent-thread queue and
 * returns it. The batch methods turn order models into Lighter transaction infos and pass them to
 * the sign-and-send helpers. They then pair the returned transaction hashes with orders by
 * position to build per-order feedback or placement events. The balance refreshes fetch the
 * account and keep only USDT and USDC assets. They sum Position and LockedBalance into totals,
 * write totals and per-asset figures into the user's buffered balances, publish a balance event,
 * and raise a margin-ratio event when the ratio is unsafe.
 */
using Nethereum.ABI;
using Nethereum.Signer;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Configuration;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Services.SWMarket;
using MITEVEX.Engine.Services.SWMarket.Extensions;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.EngineModels.Models.PrivateModels.SWRequest;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text.Json;
using MITEVEX.Models.KuCustomLabel;
using MITEVEX.Models.KuCustomLabel.Helpers;
using MITEVEX.Engine.Helpers;
using Microsoft.VisualBasic;
using System.Data;
using MITEVEX.Models.EngineModels.TradingFeedback.LiquidationInfos;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        public override TaskBase Create_GetBalance(string userUniqueKey)
        {
            // For userUniqueKey "u1" the queue description is "u1-LighterSWExchange", the same
            // pattern the other user-level Create_ methods here use. The enqueue result is
            // discarded and the task is returned at once, so callers follow progress on the
            // returned task.
            TaskBase taskBase = Create_GetBalance(queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_GetPositions(string userUniqueKey)
        {
            TaskBase taskBase = Create_GetPositions(queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_GetOpenOrders(string userUniqueKey)
        {
            TaskBase taskBase = Create_GetOpenOrders(queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_CancelOrder(string exchangeID, string symbolId, string userUniqueKey, SWOrderProfile requestedOrderProfile, string clientOrderID, string orderID, string symbol, string trackerID, long presendingTimestampUtcMs)
        {
            // Cancel tasks also put the exchange id in front of the description, so exchange "e1"
            // and user "u1" give "e1-u1-LighterSWExchange".
            TaskBase taskBase = Create_CancelOrder(exchangeID, symbolId, userUniqueKey, requestedOrderProfile, clientOrderID, orderID, symbol, trackerID, presendingTimestampUtcMs, queueDescription: $"{exchangeID}-{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public async Task<List<SWCancelOrderFeedback>?> BatchCancelOrdersAsync(HashSet<string> orderIds, string userUniqueKey, int nonce, string tokenUniqueKey)
        {
            // Each id is parsed with int.Parse, so a non-numeric id throws before anything is
            // signed or sent. The HashSet input means a repeated id yields one cancel.
            LighterCancelOrderInfo[] lighterCancelOrderInfos = orderIds.Select(x => new LighterCancelOrderInfo
            {
                OrderIndex = int.Parse(x),
                Type = LighterTxType.CancelOrder
            }).ToArray();
            List<LighterCancelOrderInfo> transactionInputs = [.. lighterCancelOrderInfos];
            // The caller's nonce goes to the helper as the nonce for the batch; the helper also
            // applies the per-batch limit.
            LighterBatchTxResponse response = await SignAndSendRequestLimitedByMaxNumberPerBatchAsync(userUniqueKey: userUniqueKey, nonce: nonce, transactionInputs: transactionInputs);
            // Infos and response.TxHash are paired by position, so the feedback count is the
            // smaller of the two. For example, three ids with two hashes give feedback for the
            // first two infos only. OrderID is the parsed index turned back into a string.
            SWCancelOrderFeedback[] feedbacks = [.. lighterCancelOrderInfos.Zip(response.TxHash).Select<(LighterCancelOrderInfo, string), SWCancelOrderFeedback>(((LighterCancelOrderInfo Info, string TransactionHash) x) => new(true, tokenUniqueKey, isSend: true, null)
            {
                OrderID = x.Info.OrderIndex.ToString()
            })];
            return feedbacks.ToList();
        }

        public async Task<SWCancelOrderFeedback> BatchCancelAllOrdersAsync(SWApiKey swApiKey, int nonce, string tokenUniqueKey)
        {
            // One CancelAllOrders transaction is sent, using AllowExpiry and a Time of 0, rather
            // than one transaction per order.
            LighterCancelAllOrdersInfo lighterCancelOrderInfo = new()
            {
                Type = LighterTxType.CancelAllOrders,
                TimeInForce = LighterTimeInForce.AllowExpiry,
                Time = 0
            };
            LighterBatchTxResponse response = await SignAndSendRequestAsync(swApiKey.UserUniqueKey_ForAPIKey, nonce, lighterCancelOrderInfo);
            // A failed send becomes a failed feedback with code -1 and the response message.
            // OrderID stays empty because no single order is targeted.
            if (!response.Success)
            {
                return new(false, tokenUniqueKey, isSend: true, new(-1, response.Message))
                {
                    OrderID = ""
                };
            }
            // On success the feedback carries no failure response and also an empty OrderID.
            SWCancelOrderFeedback swCancelOrderFeedback = new(true, tokenUniqueKey, isSend: true, null)
            {
                OrderID = ""
            };
            return swCancelOrderFeedback;
        }

        public override TaskBase Create_UpdateOpenOrders(List<UpdateOpenOrderInfo> newOpenOrders, string userUniqueKey)
        {
            TaskBase taskBase = Create_UpdateOpenOrders(newOpenOrders, userUniqueKey, queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_GetAccountInfo(string userUniqueKey)
        {
            TaskBase taskBase = Create_GetAccountInfo(queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_Withdraw(double amount, string receiverAddress, string userUniqueKey)
        {
            TaskBase taskBase = Create_Withdraw(amount, receiverAddress, userUniqueKey, queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        public override TaskBase Create_SetLeverage(string userUniqueKey, string symbolId, int leverage, string tokenUniqueKey)
        {
            TaskBase taskBase = Create_SetLeverage(userUniqueKey, symbolId, leverage, tokenUniqueKey, queueDescription: $"{userUniqueKey}-LighterSWExchange");
            _ = AddTaskToSingleConcurrentThreadQueue(taskBase);
            return taskBase;
        }

        /// <summary>
        /// Gets a nonce for each order and reports every order as pending. It then sends all orders
        /// that got a nonce as one batch and maps the result back to the feedback objects it
        /// returns.
        /// </summary>
        private async Task<List<SWPlaceOrderFeedback>> BatchPlaceOrdersAsync(string userUniqueKey, string tokenUniqueKey, List<SWPlaceOrder> orders)
        {
            List<BatchOrderSendOrderInfo> batchOrderInfos = [];
            foreach (SWPlaceOrder swPlaceOrder in orders)
            {
                // The client order id is the stop-loss id for a stop loss, else the take-profit id
                // for a take profit, else the plain client order id. ToLighterPlaceOrder makes the
                // same choice.
                string? clientOrderId = swPlaceOrder.IsStopLoss ? swPlaceOrder.StopLossID : swPlaceOrder.IsTakeProfit ? swPlaceOrder.TakeProfitID : swPlaceOrder.ClientOrderID;
                // A nonce is requested per order, in list order. A null nonce fails only that
                // order, and the rest of the batch goes on.
                int? nonce = await _nonceManager.GetNonce(userUniqueKey);
                SWPlaceOrderFeedback feedback;
                if (nonce.HasValue)
                {
                    LighterPlaceOrderInfo placeOrders = ToLighterPlaceOrder(swPlaceOrder, nonce.Value);
                    feedback = new(success: true, tokenUniqueKey, isSend: true, null)
                    {
                        TradeState = TradeState.Open,
                        ClientOrderID = clientOrderId
                    };
                    batchOrderInfos.Add(new(feedback, placeOrders));
                }
                else
                {
                    // The failed entry is stored with a null transaction info, so the filters
                    // below leave it out of the send and the hash pairing. Its feedback is still
                    // returned.
                    string responseText = "Unable to acquire unique nonce";
                    feedback = new(success: false, tokenUniqueKey, isSend: true, new(-1, responseText))
                    {
                        TradeState = TradeState.Failed,
                        ClientOrderID = clientOrderId
                    };
                    batchOrderInfos.Add(new(feedback, null));
                }
                // Every feedback, failed or not, is emitted as a pending place-order event before
                // the batch is sent.
                string jsonString = JsonSerializer.Serialize(feedback, SWConstants.DefaultJsonSerializerOptions);
                EmitPendingPlaceOrderTrade_SWPlaceOrderFeedbackEvent(jsonString, userUniqueKey);
            }
            // Cleanup runs after all nonces are taken and before the send, so it runs even when
            // every order failed to get a nonce.
            await _nonceManager.Cleanup(userUniqueKey);
            // Only entries with a transaction info are sent; their list order is kept for the hash
            // pairing below.
            LighterPlaceOrderInfo[] lighterPlaceOrderInfos = [.. batchOrderInfos
            .Where(x => x.LighterPlaceOrderInfo != null)
            .Select(x => x.LighterPlaceOrderInfo!)];
            if (lighterPlaceOrderInfos.Length > 0)
            {
                // The first included order's nonce is used as the batch nonce. An empty selection
                // skips the send entirely, and the nonce-failed feedbacks are returned unchanged.
                LighterBatchTxResponse response = await SignAndSendRequestLimitedByMaxNumberPerBatchAsync(userUniqueKey: userUniqueKey, nonce: lighterPlaceOrderInfos[0].Nonce, transactionInputs: [.. lighterPlaceOrderInfos]);
                CancellationToken stoppingToken = GetStoppingToken();
                if (response.Success)
                {
                    // The map goes from ClientOrderIndex to tx hash, with both paired by position
                    // and stopping at the shorter list. A repeated ClientOrderIndex in one batch
                    // makes ToDictionary throw ArgumentException.
                    SWConcDictionary<string, (string TempOrderID, LighterOrderPlacementFeedback Feedback)> trackerIdOrderPlacementFeedbackPairs = await _sWPlaceOrderFeedbackRepository.SelectAllSWPlaceOrderFeedBackWithCancelMatchingClOIDAsync(response.TxHash.Zip(batchOrderInfos.Where(x => x.LighterPlaceOrderInfo != null).Select(x => x.LighterPlaceOrderInfo!.ClientOrderIndex)).ToDictionary(x => x.Second, x => x.First));
                    foreach ((string tempOrderID, LighterOrderPlacementFeedback lighterOrderPlacementFeedback) in trackerIdOrderPlacementFeedbackPairs.Values)
                    {
                        // Repository results are matched back to batch entries by TrackerID. A
                        // result with no matching entry produces no placement event.
                        BatchOrderSendOrderInfo? info = batchOrderInfos.FirstOrDefault(x => x.SWPlaceOrderFeedback.TrackerID == lighterOrderPlacementFeedback.TradingFeedbackBase.TrackerID);
                        if (info != null)
                        {
                            WriteOutLighterOrderPlacementEvent(info.SWPlaceOrderFeedback, lighterOrderPlacementFeedback, tempOrderID, userUniqueKey, stoppingToken);
                        }
                    }
                }
                else
                {
                    // A failed send marks every entry as failed with code -1 and the response
                    // message, including entries that had already failed for lack of a nonce.
                    foreach (BatchOrderSendOrderInfo batchOrderSendOrderInfo in batchOrderInfos)
                    {
                        batchOrderSendOrderInfo.SWPlaceOrderFeedback.Success = false;
                        batchOrderSendOrderInfo.SWPlaceOrderFeedback.TradeState = TradeState.Failed;
                        batchOrderSendOrderInfo.SWPlaceOrderFeedback.FailureResponse = new(-1, response.Message);
                    }
                }
            }
            // Only the first feedback is checked by IsNewOrderAsync, and that feedback may be a
            // failed one. The result decides the buffer reset for the whole batch.
            TradingFeedbackBase feedback1 = batchOrderInfos.Select(x => x.SWPlaceOrderFeedback).FirstOrDefault();
            if (feedback1 != null && await IsNewOrderAsync(feedback1, responseText: ""))
            {
                IEnumerable<Task> tasks = batchOrderInfos
                .Where(x => x.SWPlaceOrderFeedback.Success == true)
                .Select(async (BatchOrderSendOrderInfo order) =>
                {
                    // One Account buffer delete is started per successful order, all with the same
                    // user, and they are awaited together.
                    await DeleteExchangeBuffer(SWExchangeDataTopicTypes.Account, userUniqueKey);
                });
                await Task.WhenAll(tasks);
            }
            // The returned feedbacks keep input order, one per order, including those that failed
            // before sending.
            return [.. batchOrderInfos.Select(info => info.SWPlaceOrderFeedback)];
        }

        public async Task<List<SWPlaceOrderFeedback>> PlaceTpSlsAsync(TradingFeedbackBase requestedFeedback, LighterTpSlOrderGroup lighterTpSlOrderGroup, string userUniqueKey, int nonce, string tokenUniqueKey)
        {
            // double.IsNormal is false for 0, NaN, infinities and subnormal values. A trigger
            // price of 0 therefore returns an empty list without sending anything.
            if (!double.IsNormal(lighterTpSlOrderGroup.TriggerPrice))
            {
                return [];
            }
            // The whole TP/SL group goes out as one signed request with the caller's nonce.
            LighterBatchTxResponse response = await SignAndSendRequestAsync<LighterTpSlOrderGroup>(userUniqueKey: userUniqueKey, nonce: nonce, lighterTpSlOrderGroup);
            CancellationToken stoppingToken = GetStoppingToken();
            if (response.Success)
            {
                // Keys are ClientOrderIndex and values are tx hashes, paired by position. A null
                // Orders list throws here because of the null-forgiving access.
                SWConcDictionary<string, (string TempOrderID, LighterOrderPlacementFeedback Feedback)> trackerIdOrderPlacementFeedbackPairs =
                    await _sWPlaceOrderFeedbackRepository.SelectAllSWPlaceOrderFeedBackWithCancelMatchingClOIDAsync(
                    clientOrderIndexTxHash:
                        lighterTpSlOrderGroup.Orders!.Select(x => x.ClientOrderIndex)
                        .Zip(response.TxHash)
                        .ToDictionary(x => x.First, x => x.Second),
                    stoppingToken);
                foreach ((string tempOrderID, LighterOrderPlacementFeedback lighterOrderPlacementFeedback) in trackerIdOrderPlacementFeedbackPairs.Values)
                {
                    // Every placement event here reuses the one requested feedback, whichever
                    // order of the group it belongs to.
                    WriteOutLighterOrderPlacementEvent(requestedFeedback, lighterOrderPlacementFeedback, tempOrderID, userUniqueKey, stoppingToken);
                }
            }
            // The result is always an empty list; outcomes leave only through the placement events
            // above.
            return [];
        }

        /// <summary>
        /// Maps one order model to a CreateOrder transaction with the given nonce, a random
        /// OrderIndex, zero iceberg amount and zero expiry.
        /// </summary>
        private static LighterPlaceOrderInfo ToLighterPlaceOrder(SWPlaceOrder swPlaceOrder, int nonce)
        {
            var generatedLighterOrderTempId = GenerateLighterOrderID();
            var clientId = swPlaceOrder.IsStopLoss ? swPlaceOrder.StopLossID : swPlaceOrder.IsTakeProfit ? swPlaceOrder.TakeProfitID : swPlaceOrder.ClientOrderID;


            LighterPlaceOrderInfo placeOrders = new()
            {
                OrderIndex = int.Parse(generatedLighterOrderTempId),
                ClientOrderIndex = clientId!,
                MarketIndex = int.Parse(swPlaceOrder.SWInstrument.InstrumentID!),
                Price = swPlaceOrder.Price.Value,
                BaseAmount = swPlaceOrder.Volume.Value,
                AvgExecutionPrice = swPlaceOrder.AvgFillPrice.Value,
                ReduceOnly = swPlaceOrder.IsReduceOnly,
                IcebergAmount = 0,
                TriggerPrice = swPlaceOrder.TriggerPrice.Value,
                OrderExpiry = 0,
                Nonce = nonce,
                Type = LighterTxType.CreateOrder,
                OrderType = swPlaceOrder.OrderType.ToLighter(),
                TimeInForce = swPlaceOrder.TimeInForce.ToLighter(),
                Side = swPlaceOrder.Side == SWOrderSide.BUY,
            };
            return placeOrders;
        }

        /// <summary>
        /// A random non-negative int gives a decimal string of up to 10 digits, from 0 to
        /// 2147483646.
        /// </summary>
        private static string GenerateLighterOrderID()
        {
            // A cryptographic source is used, but the value is not checked against earlier ids.
            var generatedLighterOrderTempId = RandomNumberGenerator.GetInt32(int.MaxValue).ToString();
            return generatedLighterOrderTempId;
        }




        /// <summary>
        /// Updates the first buffered balance with account totals and publishes it. It then writes
        /// each stable-coin asset's own figures into its buffered entry and always returns an empty
        /// list.
        /// </summary>
        public async Task<List<Task<SWBalance?>>> FetchAndUpdateBalance(SWUser swUser, SWExchange swExchange)
        {
            CancellationToken stoppingToken = GetStoppingToken();
            LighterAccountsResponse? response = (await FetchAccount(swExchange, swUser.SWApiKey.UserUniqueKey_ForAPIKey));
            // Symbol matching here ignores case, so "usdc" and "USDC" both pass. A null response
            // or a null Accounts list leaves accounts null.
            LighterAccountAsset[]? accounts = response?.Accounts?.Where(x => x.Symbol.Equals("USDT", StringComparison.OrdinalIgnoreCase) || x.Symbol.Equals("USDC", StringComparison.OrdinalIgnoreCase)).ToArray();
            string[] symbols = accounts?.Select(x => x.Symbol).ToArray() ?? [];
            // The reads run at once, and Task.WhenAll keeps their results in symbols order, so
            // currentBalances[i] belongs to symbols[i].
            Task<HashSet<SWBalance>?>[] tasks = symbols.Select(async x => await swUser.UserBuffer.SWBalancesBuffer.GetValueOrDefault(x)).ToArray();
            HashSet<SWBalance>?[] currentBalances = await Task.WhenAll(tasks);
            // Example: Positions "100.5" and "50" give 150.5. No matching assets give NaN through
            // DefaultIfEmpty, and null accounts give NaN through the ?? fallback. A value that is
            // not an invariant-culture number throws FormatException.
            double availableBalanceForTrading = accounts?.Select(x => double.Parse(x.Position, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            double marginUsed = accounts?.Select(x => double.Parse(x.LockedBalance, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            if (accounts != null)
            {
                // Receives the symbols together with the buffered sets read just before, in
                // matching order.
                ExecuteWhenIsBalanceChangeRequired(swUser, symbols, currentBalances);
                // FirstOrDefault takes the projection of the first set only. If the first symbol's
                // set is null or empty, balance is null even when a later set holds a balance.
                SWBalance? balance = currentBalances.Select(x => x?.Any() == true ? x.First() : null).FirstOrDefault();
                if (balance is not null)
                {
                    // The totals replace the buffered values. A buffered 100 with totals of 150.5
                    // publishes 150.5. The per-symbol pass below then sets that entry to its own
                    // asset's figure.
                    balance.MaxBalance_ = availableBalanceForTrading;
                    balance.MarginUsed_ = marginUsed;
                    balance.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                    if (IsMarginRatioUnsafe(balance.MarginRatio))
                    {
                        await PublishReceiveMarginRatioEvent(swUser: swUser, marginRatio: balance.MarginRatio, positionRiskComment: "", stoppingToken);
                    }
                    string json = JsonSerializer.Serialize(balance, SWConstants.DefaultJsonSerializerOptions);
                    eventPublisher.Publish(
                        eventName: SubscribeEventNames.OnReceived_SWBalance,
                        routingKey: balance.UserUniqueKey,
                        message: json,
                        stoppingToken);
                }
                else
                {
                    // With no balance to publish, the per-asset pass below is skipped as well.
                    return [];
                }
                // Runs one update per kept asset, all awaited together. The key is the asset
                // Symbol with its original casing.
                IEnumerable<Task> tasks1 = accounts.Select(async (LighterAccountAsset x) =>
                {
                    string symbolLower = x.Symbol;
                    // A missing key gets an empty set. Both branches then read the set back; if it
                    // is still null, that asset is skipped.
                    if (!swUser.UserBuffer.SWBalancesBuffer.ContainsKey(symbolLower))
                    {

                        if (!swUser.UserBuffer.SWBalancesBuffer.TryAdd(symbolLower, []))
                        {
                            _ = swUser.UserBuffer.SWBalancesBuffer.TryGetValue(symbolLower, out HashSet<SWBalance>? hashset);
                            if (hashset is null)
                            {
                                return;
                            }

                            await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(hashset, hashset);

                        }
                        else
                        {
                            _ = swUser.UserBuffer.SWBalancesBuffer.TryGetValue(symbolLower, out HashSet<SWBalance>? hashset);
                            if (hashset is null)
                            {
                                return;
                            }

                            await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(hashset, hashset);

                        }
                    }
                    // These per-asset figures are parsed the same way as the totals, so a
                    // malformed value throws here as well.
                    double equity = double.Parse(x.Position, System.Globalization.CultureInfo.InvariantCulture);
                    double marginUsed = double.Parse(x.LockedBalance, System.Globalization.CultureInfo.InvariantCulture);
                    // Only a balance whose Symbol exactly equals the key is changed. A set without
                    // one, such as a newly added empty set, stays as it was.
                    await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(symbolLower, (set) =>
                    {
                        SWBalance? existingBalance = set.FirstOrDefault(x => x.Symbol == symbolLower);
                        if (existingBalance is not null)
                        {
                            existingBalance.MaxBalance_ = equity;
                            existingBalance.MarginUsed_ = marginUsed;
                            existingBalance.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                        }
                    });
                });
                await Task.WhenAll(tasks1);

            }
            // The list is empty on every path, so callers cannot use the return value to get
            // balances.
            return [];


        }

        /// <summary>
        /// Like FetchAndUpdateBalance, this path assigns the totals to the buffered balance. It
        /// uses only balances of this user whose TrackerID equals the exchange's enum name and
        /// whose Symbol equals their buffer key.
        /// </summary>
        public async Task<List<Task<SWBalance?>>> FetchAndUpdateBalance_HttpReqOnly(SWUser swUser, SWExchange swExchange)
        {
            CancellationToken stoppingToken = GetStoppingToken();
            LighterAccountsResponse? response = await FetchAccount(swExchange, swUser.SWApiKey.UserUniqueKey_ForAPIKey);
            LighterAccountAsset[]? accounts = response?.Accounts?.Where(x => x.Symbol.Equals("USDT", StringComparison.OrdinalIgnoreCase) || x.Symbol.Equals("USDC", StringComparison.OrdinalIgnoreCase)).ToArray();
            string[] symbols = accounts?.Select(x => x.Symbol).ToArray() ?? [];

            double availableBalanceForTrading = accounts?.Select(x => double.Parse(x.Position, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            double marginUsed = accounts?.Select(x => double.Parse(x.LockedBalance, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            if (accounts != null)
            {
                // For each buffer entry, only the first balance whose user key, tracker and symbol
                // all match is taken, so there is at most one per key.
                SWBalance[] balances = swUser.UserBuffer.SWBalancesBuffer.SelectMany(x =>
                {
                    SWBalance? balance = x.Value.Where(y => y.UserUniqueKey == swUser.SWApiKey.UserUniqueKey_ForAPIKey
                    && y.TrackerID == Enum.GetName(swExchange)
                    && y.Symbol == x.Key).FirstOrDefault();
                    return balance != null ? [balance] : Array.Empty<SWBalance>();
                }).ToArray();
                // No matching buffered balance means nothing is published and no margin check
                // runs.
                if (balances.Length == 0)
                {
                    return [];
                }
                // balances[0] gets the totals and is published before the per-asset pass below
                // changes it.
                SWBalance balance = balances[0];
                balance.MaxBalance_ = availableBalanceForTrading;
                balance.MarginUsed_ = marginUsed;
                balance.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                string json = JsonSerializer.Serialize(balance, SWConstants.DefaultJsonSerializerOptions);
                eventPublisher.Publish(
                    eventName: SubscribeEventNames.OnReceived_SWBalance,
                    routingKey: balance.UserUniqueKey,
                    message: json,
                    stoppingToken);
                foreach (LighterAccountAsset b in accounts)
                {
                    // This match ignores case, so a buffered "usdt" balance takes the "USDT"
                    // asset's figures. If balances[0] matches, its buffered fields end up with
                    // per-asset values rather than the published totals.
                    SWBalance? balanceValue = balances.FirstOrDefault(x => x.Symbol.Equals(b.Symbol, StringComparison.OrdinalIgnoreCase));
                    if (balanceValue != null)
                    {
                        balanceValue.MaxBalance_ = double.Parse(b.Position, System.Globalization.CultureInfo.InvariantCulture);
                        balanceValue.MarginUsed_ = double.Parse(b.LockedBalance, System.Globalization.CultureInfo.InvariantCulture);
                        balanceValue.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                    }
                }
                // The margin ratio is read after the per-asset pass. The other two refresh paths
                // read it before publishing.
                if (IsMarginRatioUnsafe(balance.MarginRatio))
                {
                    await PublishReceiveMarginRatioEvent(swUser: swUser, marginRatio: balance.MarginRatio, positionRiskComment: "", stoppingToken);
                }
            }
            // As in the other refresh paths, the returned list is always empty.
            return [];
        }

        /// <summary>
        /// This follows the same flow as FetchAndUpdateBalance, including assigning the totals to the
        /// buffered balance and returning early when none is buffered.
        /// </summary>
        public async Task<List<Task<SWBalance?>>> FetchAndUpdateBalance_WebsocketReqOnly(SWUser swUser, SWExchange swExchange)
        {
            CancellationToken stoppingToken = GetStoppingToken();
            LighterAccountsResponse? response = (await FetchAccount(swExchange, swUser.SWApiKey.UserUniqueKey_ForAPIKey));
            // The same case-insensitive USDT and USDC filter as the other paths; a null response
            // leaves accounts null.
            LighterAccountAsset[]? accounts = response?.Accounts?.Where(x => x.Symbol.Equals("USDT", StringComparison.OrdinalIgnoreCase) || x.Symbol.Equals("USDC", StringComparison.OrdinalIgnoreCase)).ToArray();
            string[] symbols = accounts?.Select(x => x.Symbol).ToArray() ?? [];
            Task<HashSet<SWBalance>?>[] tasks = symbols.Select(async x => await swUser.UserBuffer.SWBalancesBuffer.GetValueOrDefault(x)).ToArray();
            HashSet<SWBalance>?[] currentBalances = await Task.WhenAll(tasks);
            double availableBalanceForTrading = accounts?.Select(x => double.Parse(x.Position, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            double marginUsed = accounts?.Select(x => double.Parse(x.LockedBalance, System.Globalization.CultureInfo.InvariantCulture)).DefaultIfEmpty(double.NaN).Sum() ?? double.NaN;
            if (accounts != null)
            {
                ExecuteWhenIsBalanceChangeRequired(swUser, symbols, currentBalances);
                // Only the first symbol's buffered set decides which balance is published.
                SWBalance? balance = currentBalances.Select(x => x?.Any() == true ? x.First() : null).FirstOrDefault();
                if (balance is not null)
                {
                    balance.MaxBalance_ = availableBalanceForTrading;
                    balance.MarginUsed_ = marginUsed;
                    balance.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                    if (IsMarginRatioUnsafe(balance.MarginRatio))
                    {
                        await PublishReceiveMarginRatioEvent(swUser: swUser, marginRatio: balance.MarginRatio, positionRiskComment: "", stoppingToken);
                    }
                    string json = JsonSerializer.Serialize(balance, SWConstants.DefaultJsonSerializerOptions);
                    eventPublisher.Publish(
                        eventName: SubscribeEventNames.OnReceived_SWBalance,
                        routingKey: balance.UserUniqueKey,
                        message: json,
                        stoppingToken);
                }
                else
                {
                    // Returning here also skips the per-asset pass, so buffered assets are not
                    // updated on this call.
                    return [];
                }
                IEnumerable<Task> tasks1 = accounts.Select(async (LighterAccountAsset x) =>
                {
                    string symbolLower = x.Symbol;
                    if (!swUser.UserBuffer.SWBalancesBuffer.ContainsKey(symbolLower))
                    {

                        if (!swUser.UserBuffer.SWBalancesBuffer.TryAdd(symbolLower, []))
                        {
                            _ = swUser.UserBuffer.SWBalancesBuffer.TryGetValue(symbolLower, out HashSet<SWBalance>? hashset);
                            if (hashset is null)
                            {
                                return;
                            }

                            await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(hashset, hashset);

                        }
                        else
                        {
                            _ = swUser.UserBuffer.SWBalancesBuffer.TryGetValue(symbolLower, out HashSet<SWBalance>? hashset);
                            if (hashset is null)
                            {
                                return;
                            }

                            await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(hashset, hashset);

                        }
                    }
                    double equity = double.Parse(x.Position, System.Globalization.CultureInfo.InvariantCulture);
                    double marginUsed = double.Parse(x.LockedBalance, System.Globalization.CultureInfo.InvariantCulture);
                    // Exact Symbol match against the key. An asset whose set has no such balance
                    // is left unchanged.
                    await swUser.UserBuffer.SWBalancesBuffer.TryUpdate(symbolLower, (set) =>
                    {
                        SWBalance? existingBalance = set.FirstOrDefault(x => x.Symbol == symbolLower);
                        if (existingBalance is not null)
                        {
                            existingBalance.MaxBalance_ = equity;
                            existingBalance.MarginUsed_ = marginUsed;
                            existingBalance.TimestampUtcMs = DateTimeExtension.UtcNowUnixTimeMilliseconds();
                        }
                    });
                });
                await Task.WhenAll(tasks1);

            }
            // Always an empty list.
            return [];


        }


    }
}
