/*
 * Amends resting Lighter orders, works out spot and derivative available balances, and switches an
 * instrument's margin mode. An amend converts decimal price and quantity into whole step units and
 * submits them. It then settles the outcome by polling a cached transaction feedback first and a
 * REST lookup second, and reports every exit through ProvideTradingFeedback. The balance methods
 * branch on the shared _accountTradingMode: Unified accounts combine Spot and Unified balances or
 * derive cross collateral, and Simple accounts read a single balance kind. The margin-mode change
 * updates the local account instrument only after the exchange call returns without throwing.
 */
using MessagePack;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Lighter
{
    public partial class LighterSWExchange : SWExchangeBase
    {
        /// <summary>
        /// Runs guard checks in order (tracked order, instrument, non-zero step sizes, market
        /// index) and fails fast on the first miss. It then fills a LighterAmendOrderInfo and
        /// submits it. The result comes from TryGetAmendOrderErrorMessage or the REST fallback. An
        /// empty string marks success, a non-empty string marks failure, and null leaves the state
        /// at Sending.
        /// </summary>
        public override async Task<SWTradeFeedback> AmendOrder(SWAmendOrder amendOrder)
        {
            var amendOrderInfo = new LighterAmendOrderInfo();

            var tradeFeedback = BuildSWNativeAmendOrderFeedback(amendOrder);

            // Only orders held in _orders can be amended, because their stored price, quantity and
            // Id supply the values the request needs.
            if (!_orders.TryGetValue(amendOrder.OrderId, out var order))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Order not available in Sandwich on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            if (!Bob.TryGetSWInstrument(order.SymbolSW, out var swInstrument))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Could not find SWInstrument for {order.SymbolExchange} on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }
            // Zero step sizes are rejected because they are divisors below. A null step size
            // passes both checks and divides by 1 through GetValueOrDefault(1).
            if (swInstrument.QuantityStepSize == 0)
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Can not amend order with SWInstrument {swInstrument.SymbolSW} with a quantity step size of {swInstrument.QuantityStepSize} for order with OrderId {order.Id} on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }
            if (swInstrument.PriceStepSize == 0)
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Can not amend order with SWInstrument {swInstrument.SymbolSW} with a price step size of {swInstrument.PriceStepSize} for order with OrderId {order.Id} on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(swInstrument.SymbolExchange, out var marketIndex))
            {
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Could not find MarketIndex for {order.SymbolExchange} on Exchange {Key.ExchangeName}.";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            // The integrator account and fee are attached only when all three conditions hold.
            // Otherwise those fields keep their defaults on amendOrderInfo.
            if (_lighterPrivateExchange.HasApprovedIntegrator &&
                !_exchangeServicePackage.EngineSideBillingPolicy.PreferCreditBilling &&
                !_exchangeServicePackage.EngineSideBillingPolicy.ShouldZeroRateOrder(order.OrderCreationSource))
            {
                amendOrderInfo.IntegratorAccountIndex = LighterPrivateExchange.IntegratorAccountIndex;
                amendOrderInfo.IntegratorFeeInHundredthsOfBps = GetIntegratorFeeInHundredthsOfBps();
            }

            // The feedback carries a DTO of the order as it stood before the amend, so listeners
            // can compare old and new values.
            tradeFeedback.SetOriginalOrder(order.GetDTO());
            // order.Id has to be numeric text here, because it is parsed into the exchange's order
            // index.
            amendOrderInfo.orderIndex = long.Parse(order.Id);
            amendOrderInfo.MarketIndex = marketIndex.Value;

            // The exchange request needs both price and base amount, so a missing side is taken
            // from the existing order. Both values are truncated toward zero into step units. For
            // example, price 2500.379 with step 0.01 gives 250037.
            if (amendOrder.Price != null && amendOrder.Quantity is null)
            {
                amendOrderInfo.Price = (int)(amendOrder.Price.Value / swInstrument.PriceStepSize.GetValueOrDefault(1));
                // Quantity is kept from the order. Math.Abs strips any sign, so 1.2345 with step
                // 0.001 sends a base amount of 1234.
                amendOrderInfo.BaseAmount = (long)(Math.Abs(order.QuantityExchange) / swInstrument.QuantityStepSize.GetValueOrDefault(1));
            }
            else if (amendOrder.Price is null && amendOrder.Quantity is not null)
            {
                // A quantity-only amend reuses the order's current price, so an order with no
                // stored price cannot be amended this way.
                if (order.Price is null)
                {
                    tradeFeedback.TradeState = TradeState.Failed;
                    tradeFeedback.ErrorMessage = $"Can not amend order Quantity for order with null Price for order with OrderId {order.Id} on Exchange {Key.ExchangeName}.";
                    await ProvideTradingFeedback(tradeFeedback);
                    return tradeFeedback;
                }
                amendOrderInfo.Price = (int)(order.Price.Value / swInstrument.PriceStepSize.GetValueOrDefault(1));
                // The new quantity's sign is dropped as well. For example, -0.5 with step 0.1
                // gives a base amount of 5.
                amendOrderInfo.BaseAmount = (long)(Math.Abs(amendOrder.Quantity.Value) / swInstrument.QuantityStepSize.GetValueOrDefault(1));
            }
            else if (amendOrder.Price is not null && amendOrder.Quantity is not null)
            {
                amendOrderInfo.Price = (int)(amendOrder.Price.Value / swInstrument.PriceStepSize.GetValueOrDefault(1));
                amendOrderInfo.BaseAmount = (long)(Math.Abs(amendOrder.Quantity.Value) / swInstrument.QuantityStepSize.GetValueOrDefault(1));
            }
            else
            {
                // Neither price nor quantity was supplied, so there is nothing to send.
                tradeFeedback.TradeState = TradeState.Failed;
                tradeFeedback.ErrorMessage = $"Amend order does not update Price or Quantity";
                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }

            LighterTxResponse txResponse;
            try
            {
                // The state is Sending both before and after the call. A later success or failure
                // only comes from the error-message lookup below.
                tradeFeedback.TradeState = TradeState.Sending;
                txResponse = await _lighterPrivateExchange.AmendOrder(amendOrderInfo);
                tradeFeedback.TradeState = TradeState.Sending;
            }
            catch (Exception e)
            {
                tradeFeedback.TradeState = TradeState.Failed;
                // The inner exception's message is preferred when present. An ExchangeException
                // can then add its own details on top.
                tradeFeedback.ErrorMessage = e.InnerException?.Message ?? e.Message;

                if (e is ExchangeException ex)
                {
                    tradeFeedback.PopulateFailedTradeFeedbackFromExchangeException(ex);
                }

                await ProvideTradingFeedback(tradeFeedback);
                return tradeFeedback;
            }
            // The cached feedback is checked first. If it never arrives, the REST lookup is tried.
            // A REST exception is only logged, which leaves errorMessage null.
            var errorMessage = await TryGetAmendOrderErrorMessage(txResponse.TxHash);
            if (errorMessage == null)
            {
                try
                {
                    errorMessage = await _lighterPrivateExchange.GetModifyOrderErrorRest(txResponse.TxHash);
                }
                catch (Exception e)
                {
                    await Logger.Error(e, nameof(AmendOrder));
                }
            }
            if (errorMessage != null)
            {
                // An empty string is the success signal from either source. Any other text is
                // treated as the exchange's rejection reason.
                if (errorMessage == string.Empty)
                {
                    tradeFeedback.TradeState = TradeState.Successful;
                }
                else
                {
                    tradeFeedback.TradeState = TradeState.Failed;
                    tradeFeedback.ErrorMessage = errorMessage;
                }
            }

            // The raw transaction response is attached whatever the outcome, including when the
            // state stays Sending.
            tradeFeedback.ExchangeFeedback = txResponse;
            await ProvideTradingFeedback(tradeFeedback);
            return tradeFeedback;
        }
        /// <summary>
        /// Polls TryGetAmendOrderFeedback up to _waitForAccountTxAttemps times and waits
        /// _waitForAccountTxWaitTimeMs after each miss, including the last. It returns the first
        /// non-null value, which may be an empty string. It returns null if nothing arrives, and
        /// returns null at once when the attempt count is zero or less.
        /// </summary>
        private async Task<string?> TryGetAmendOrderErrorMessage(string hash)
        {
            for (int i = 0; i < _waitForAccountTxAttemps; i++)
            {
                var error = _lighterPrivateExchange.TryGetAmendOrderFeedback(hash);
                if (error != null)
                {
                    return error;
                }
                await Task.Delay(_waitForAccountTxWaitTimeMs);
            }
            return null;
        }

        /// <summary>
        /// Fills slot 1 with the base currency and slot 2 with the quote currency. Unified mode
        /// adds Spot and Unified holdings together, and Simple mode reads Spot wallet balances
        /// only. A slot whose balance is missing keeps its currency label but gets no amounts or
        /// trading power.
        /// </summary>
        protected override AvailableBalanceDTO CalculateSpotAvailableBalances(AvailableBalanceDTO ab, AccountInstrumentDTO instrument)
        {
            switch (_accountTradingMode)
            {
                case LighterAccountTradingMode.Unified:
                    {
                        ab.AvailableBalance1Currency = instrument.BaseCurrency;
                        var balanceSpot = GetBalanceForCurrency(instrument.BaseCurrency, ExchangeInstrumentKind.Spot);
                        var balanceUnified = GetBalanceForCurrency(instrument.BaseCurrency, ExchangeInstrumentKind.Unified);
                        // Proceeds when at least one balance exists and, if both exist, they share
                        // a user currency. This matches the two exceptions in
                        // UpdateUnifiedAccountSpotBalanceInfo, so that call cannot throw here.
                        // Mismatched currencies leave slot 1 unset.
                        if ((balanceSpot != null || balanceUnified != null) && (balanceSpot == null || balanceUnified == null || balanceSpot.UserCurrency == balanceUnified.UserCurrency))
                        {
                            UpdateUnifiedAccountSpotBalanceInfo(ab, balanceSpot, balanceUnified, false);
                            // Selling power is the base currency's available amount expressed in
                            // the user currency.
                            ab.SpotAndNetModeSellingPowerInUserCurrency = ab.AvailableBalance1InUserCurrency;
                        }
                        ab.AvailableBalance2Currency = instrument.QuoteCurrency;
                        var balanceSpot2 = GetBalanceForCurrency(instrument.QuoteCurrency, ExchangeInstrumentKind.Spot);
                        var balanceUnified2 = GetBalanceForCurrency(instrument.QuoteCurrency, ExchangeInstrumentKind.Unified);
                        if ((balanceSpot2 != null || balanceUnified2 != null) && (balanceSpot2 == null || balanceUnified2 == null || balanceSpot2.UserCurrency == balanceUnified2.UserCurrency))
                        {
                            UpdateUnifiedAccountSpotBalanceInfo(ab, balanceSpot2, balanceUnified2, true);
                            // Buying power is the quote currency's available amount in the user
                            // currency. The quote call runs second, so its UserCurrency is the one
                            // left on ab.
                            ab.SpotAndNetModeBuyingPowerInUserCurrency = ab.AvailableBalance2InUserCurrency;
                        }

                        return ab;
                    }
                case LighterAccountTradingMode.Simple:
                    {
                        ab.AvailableBalance1Currency = instrument.BaseCurrency;
                        var balanceSpot = GetBalanceForCurrency(instrument.BaseCurrency, ExchangeInstrumentKind.Spot);
                        if (balanceSpot != null)
                        {
                            UpdateSimpleAccountSpotBalanceInfo(ab, balanceSpot, false);
                            ab.SpotAndNetModeSellingPowerInUserCurrency = ab.AvailableBalance1InUserCurrency;
                        }
                        ab.AvailableBalance2Currency = instrument.QuoteCurrency;
                        var balanceSpot2 = GetBalanceForCurrency(instrument.QuoteCurrency, ExchangeInstrumentKind.Spot);
                        if (balanceSpot2 != null)
                        {
                            UpdateSimpleAccountSpotBalanceInfo(ab, balanceSpot2, true);
                            ab.SpotAndNetModeBuyingPowerInUserCurrency = ab.AvailableBalance2InUserCurrency;
                        }
                        return ab;
                    }
                case LighterAccountTradingMode.None:
                    {
                        // With no trading mode known yet, ab is returned with only what the caller
                        // already put in it.
                        Logger.Error($"{nameof(LighterAccountTradingMode)} has not been set yet on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set.", nameof(CalculateSpotAvailableBalances));
                        return ab;
                    }
                default:
                    {
                        Logger.Error($"Unexpected {nameof(LighterAccountTradingMode)} {_accountTradingMode} on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set. Please ask a develper to look into this.", nameof(CalculateSpotAvailableBalances));
                        return ab;
                    }
            }
        }

        /// <summary>
        /// Simple accounts report the wallet balance, not an available figure. A missing
        /// user-currency value becomes 0, and ab.UserCurrency is overwritten on every call.
        /// </summary>
        private void UpdateSimpleAccountSpotBalanceInfo(AvailableBalanceDTO ab, SWBalance balance, bool isSecondBalance)
        {
            if (isSecondBalance)
            {
                ab.AvailableBalance2 = balance.BaseCurrency_WalletBalance;
                ab.AvailableBalance2InUserCurrency = balance.UserCurrency_WalletBalance ?? 0;
            }
            else
            {
                ab.AvailableBalance1 = balance.BaseCurrency_WalletBalance;
                ab.AvailableBalance1InUserCurrency = balance.UserCurrency_WalletBalance ?? 0;
            }
            ab.UserCurrency = balance.UserCurrency;
        }

        /// <summary>
        /// Adds the Available figures of the Spot and Unified balances, counting a missing side as
        /// 0. For example, Spot 10 plus Unified 5 gives 15 in the chosen slot. It throws if both
        /// balances are null or their user currencies differ.
        /// </summary>
        private void UpdateUnifiedAccountSpotBalanceInfo(AvailableBalanceDTO ab, SWBalance balanceSpot, SWBalance balanceUnified, bool isSecondBalance)
        {
            if (balanceSpot is null && balanceUnified is null)
            {
                throw new Exception("Cannot update avaialable balances with null balance");
            }
            if (balanceSpot != null && balanceUnified != null && balanceSpot.UserCurrency != balanceUnified.UserCurrency)
            {
                throw new Exception("Cannot update avaialable balances with different user currencies");
            }
            if (isSecondBalance)
            {
                ab.AvailableBalance2 = (balanceSpot?.BaseCurrency_Available ?? 0) + (balanceUnified?.BaseCurrency_Available ?? 0);
                ab.AvailableBalance2InUserCurrency = (balanceSpot?.UserCurrency_Available ?? 0) + (balanceUnified?.UserCurrency_Available ?? 0);
            }
            else
            {
                ab.AvailableBalance1 = (balanceSpot?.BaseCurrency_Available ?? 0) + (balanceUnified?.BaseCurrency_Available ?? 0);
                ab.AvailableBalance1InUserCurrency = (balanceSpot?.UserCurrency_Available ?? 0) + (balanceUnified?.UserCurrency_Available ?? 0);
            }
            // The ! operator holds here because the case where both balances are null throws
            // above.
            ab.UserCurrency = balanceSpot?.UserCurrency ?? balanceUnified!.UserCurrency;
        }

        /// <summary>
        /// Only Cross and Isolated margin are supported. Unified cross margin uses a collateral
        /// total built from every margined asset. Unified isolated margin and Simple mode read the
        /// settlement currency's initial margin directly, before CalculateNetModeBalances fills in
        /// the rest.
        /// </summary>
        protected override async Task<AvailableBalanceDTO> CalculateDerivativeAvailableBalances(AvailableBalanceDTO ab, AccountInstrument instrument)
        {
            if (instrument.MarginMode != MarginMode.Cross && instrument.MarginMode != MarginMode.Isolated)
            {
                await Logger.Error($"Unexpected MarginMode {instrument.MarginMode} on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set. Please ask a develper to look into this.", nameof(CalculateDerivativeAvailableBalances));
                return ab;
            }

            switch (_accountTradingMode)
            {
                case LighterAccountTradingMode.Unified:
                    {
                        if (instrument.MarginMode == MarginMode.Cross)
                        {
                            decimal crossCollateral = 0;
                            string userCurrency = _exchangeServicePackage.EngineSettingsService.GetUserBaseCurrency();
                            // Every asset with positive initial margin adds to cross collateral.
                            // USDC uses _lastAccountAvailableCollateral when it is known, and
                            // otherwise falls through to the loan-to-value path. An asset with no
                            // loan-to-value aborts the whole calculation and returns ab without
                            // AvailableBalance1 or its currency set.
                            foreach (var asset in _balances.Values.Where(x => x.BaseCurrency_InitialMargin > 0))
                            {
                                if (asset.BaseCurrency == "USDC" && _lastAccountAvailableCollateral.HasValue)
                                {
                                    crossCollateral += _lastAccountAvailableCollateral.Value;
                                }
                                else if (_lighterBob.TryGetLoanToValueFromAssetName(asset.BaseCurrency, out var ltv))
                                {
                                    // The asset's initial margin is scaled by its loan-to-value
                                    // before conversion, so 2 units at 0.5 contribute 1 unit's
                                    // worth in the user currency. A failed conversion contributes
                                    // 0.
                                    crossCollateral += (await CurrencyConverter.ConvertCurrency(
                                        asset.BaseCurrency, userCurrency,
                                        asset.BaseCurrency_InitialMargin * ltv.Value,
                                        Key.ExchangeName, Key.Site)).ReturnedValue.GetValueOrDefault();
                                }
                                else
                                {
                                    await Logger.Error($"Could not look up LoanToValue on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set.", nameof(CalculateDerivativeAvailableBalances));
                                    return ab;
                                }
                            }
                            ab.AvailableBalance1Currency = instrument.SettlementCurrency;
                            // The collateral total is written only if a Unified balance exists for
                            // the settlement currency. It also supplies the balance passed to
                            // CalculateNetModeBalances.
                            var balance = GetBalanceForCurrency(instrument.SettlementCurrency, ExchangeInstrumentKind.Unified);
                            if (balance != null)
                            {
                                ab.AvailableBalance1 = crossCollateral;
                                CalculateNetModeBalances(ab, instrument, balance);
                            }

                            return ab;
                        }
                        else if (instrument.MarginMode == MarginMode.Isolated)
                        {
                            ab.AvailableBalance1Currency = instrument.SettlementCurrency;
                            var balance = GetBalanceForCurrency(instrument.SettlementCurrency, ExchangeInstrumentKind.Unified);
                            if (balance != null)
                            {
                                // Isolated mode uses the settlement currency's Unified initial
                                // margin, and a null value becomes 0.
                                ab.AvailableBalance1 = balance.BaseCurrency_InitialMargin.GetValueOrDefault();
                                CalculateNetModeBalances(ab, instrument, balance);
                            }
                            return ab;
                        }
                        else
                        {
                            // The check at the top already rejects every other margin mode, so
                            // this branch only repeats that rejection.
                            await Logger.Error($"Unexpected MarginMode {instrument.MarginMode} on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set. Please ask a develper to look into this.", nameof(CalculateDerivativeAvailableBalances));
                            return ab;
                        }
                    }
                case LighterAccountTradingMode.Simple:
                    {
                        ab.AvailableBalance1Currency = instrument.SettlementCurrency;
                        // Simple accounts hold derivative margin under the PerpetualSwap balance
                        // kind instead of Unified.
                        var balance = GetBalanceForCurrency(instrument.SettlementCurrency, ExchangeInstrumentKind.PerpetualSwap);
                        if (balance != null)
                        {
                            ab.AvailableBalance1 = balance.BaseCurrency_InitialMargin.GetValueOrDefault();
                            CalculateNetModeBalances(ab, instrument, balance);
                        }
                        return ab;
                    }
                case LighterAccountTradingMode.None:
                    {
                        await Logger.Error($"{nameof(LighterAccountTradingMode)} has not been set yet on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set.", nameof(CalculateDerivativeAvailableBalances));
                        return ab;
                    }
                default:
                    {
                        await Logger.Error($"Unexpected {nameof(LighterAccountTradingMode)} {_accountTradingMode} on Exchange {Key.ExchangeName}, available balance for {instrument.SymbolExchange} can not be set. Please ask a develper to look into this.", nameof(CalculateDerivativeAvailableBalances));
                        return ab;
                    }
            }
        }

        /// <summary>
        /// Resolves the account instrument through its Unified-kind exchange symbol and checks the
        /// new mode against the current one. It then maps the mode to Lighter's encoding and
        /// submits it together with the instrument's current leverage expressed as an initial
        /// margin fraction. Error exits are reported through ProvideMarginAndLeverageFeedback,
        /// except the unchanged-mode case, which republishes the instrument instead.
        /// </summary>
        public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode)
        {
            var marginModeFeedback = new SWMarginAndLeverageFeedback();
            marginModeFeedback.ExchangeName = PrivateExchange.ExchangeName;
            marginModeFeedback.ExchangeSite = PrivateExchange.ExchangeSite;

            if (!Bob.TryGetSWInstrumentInternal(symbolSW, out var swInstrument))
            {
                marginModeFeedback.ErrorMessage = $"Could not retrieve SWInstrument from symbolSW  {symbolSW} on Exchange {PrivateExchange.ExchangeName}";
                await ProvideMarginAndLeverageFeedback(marginModeFeedback);
                return marginModeFeedback;
            }

            UniqueExchangeSymbol ues = new UniqueExchangeSymbol(swInstrument.SymbolExchange, ExchangeInstrumentKind.Unified);

            if (!GetAccountInstrumentFromUniqueExchangeSymbolInternal(ues, out var accountInstrument))
            {
                marginModeFeedback.ErrorMessage = $"Failed to look up account instrument for symbolSW {symbolSW} on {PrivateExchange.ExchangeName}.";
                await ProvideMarginAndLeverageFeedback(marginModeFeedback);
                return marginModeFeedback;
            }

            // A request for the mode already set is not sent. Success stays false and the message
            // explains why.
            if (accountInstrument.MarginMode == newMarginMode)
            {
                marginModeFeedback.ErrorMessage = $"Margin mode is already set to {newMarginMode} for this instrument.";

                //we need to do this to restore redux state to be correct, even though no adjustment is made
                var instrumentNotification = new SWInstrumentsNotification();
                instrumentNotification.AddedOrUpdated = new List<SWInstrumentDTO> { accountInstrument.GetDTO() };
                await UpdateAccountInstruments(instrumentNotification);
                return marginModeFeedback;
            }

            if (!_lighterBob.TryGetMarketIndexFromSymbolExchange(accountInstrument.SymbolExchange, out var marketIndex))
            {
                marginModeFeedback.ErrorMessage = $"Could not find market index for {accountInstrument.SymbolExchange} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                await ProvideMarginAndLeverageFeedback(marginModeFeedback);
                return marginModeFeedback;
            }

            // GetLighterMarginMode uses -1 to mean the mode has no Lighter encoding.
            int lighterMarginmode = GetLighterMarginMode(newMarginMode);
            if (lighterMarginmode == -1)
            {
                marginModeFeedback.ErrorMessage = $"Could determine correct encoding for MarginMode: {newMarginMode} on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                await ProvideMarginAndLeverageFeedback(marginModeFeedback);
                return marginModeFeedback;
            }

            decimal? leverage;
            // Leverage is read for the current mode, not the new one, so the existing leverage
            // carries over into the new mode.
            if (accountInstrument.MarginMode == MarginMode.Cross)
            {
                leverage = accountInstrument.CrossMarginLeverage;
            }
            else
            {
                leverage = accountInstrument.IsolatedMarginLeverage;
            }

            // Null or zero leverage is rejected because the leverage is the divisor in the
            // fraction below.
            if (leverage is null or 0)
            {
                marginModeFeedback.ErrorMessage = $"Inavlid instrument leverage on {Bob.ExchangeName}. Please send logs for this error to be fixed.";
                await ProvideMarginAndLeverageFeedback(marginModeFeedback);
                return marginModeFeedback;
            }

            var updateMarginAndLeverage = new LighterUpdateMarginAndLeverage();
            updateMarginAndLeverage.MarketIndex = marketIndex.Value;
            // 100 / leverage gives a percentage, and multiplying by 100 gives hundredths of a
            // percent. For example, 20x gives 500 and 3x gives round(3333.33), which is 3333.
            updateMarginAndLeverage.InitialMarginFraction = (int)Math.Round(100m / leverage.Value * 100m, 0);
            updateMarginAndLeverage.MarginMode = lighterMarginmode;

            try
            {
                var txResponse = await _lighterPrivateExchange.AdjustAccountInstrumentMarginModeAndLeverage(updateMarginAndLeverage);
                marginModeFeedback.ExchangeFeedback = txResponse;
                // The local margin mode changes only after the exchange call returns. The
                // account-instrument update is then published. If the call throws, the instrument
                // keeps its old mode and only e.Message is reported.
                accountInstrument.MarginMode = newMarginMode;
                marginModeFeedback.Success = true;
                InvokeAccountInstrumentsUpdatedAndCleanDirtyPOCOs();
            }
            catch (Exception e)
            {
                marginModeFeedback.ErrorMessage = e.Message;
            }

            // Both the success path and the exception path end here, so exactly one margin
            // feedback is provided for each submitted attempt.
            await ProvideMarginAndLeverageFeedback(marginModeFeedback);
            return marginModeFeedback;
        }
    }
}
