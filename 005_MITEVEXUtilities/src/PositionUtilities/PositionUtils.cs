/*
 * Builds the orders and algo parameters used to close open positions. For a market close,
 * CreateCloseAtMarketActions resolves each position's instrument and passes it to
 * CreateCloseAtMarketAction. That method builds a market order and calls GetCorrectlySizedOrders,
 * which hands price, amount and order-book delegates to ExchangeUtils for sizing. The TWAP and
 * adaptive chase builders check their inputs, fill the algo parameters, run the algo helper's
 * validation and gather its messages into one result. The price helpers prefer mark price over
 * last price and treat zero as missing.
 */
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels.Algos.Execution;

namespace MITEVEX.Utilities.PositionUtilities
{
    /// <summary>
    /// Holds static and extension methods only, with no fields, so calls share no state.
    /// </summary>
    public static class PositionUtils
    {
        
        /// <summary>
        /// Does no sizing itself: it wraps the position price, the entry amount and an order-book
        /// fetch in lazy delegates and passes them to ExchangeUtils, which decides which of them to
        /// call. The price delegate can yield null when the position has neither a mark price nor a
        /// last price.
        /// </summary>
        public static Task<List<SWPlaceOrder>> GetCorrectlySizedOrders(PlaceOrderTradeAction placeOrderAction, SWPositionDTO position, ITheCurrencyConverter theCurrencyConverter, IBob bob)
        {
            // Mark price gets the highest priority, but Last price (trade price) can also be used. 
            var getPrice = () => Task.FromResult(position.GetPrice());

            // The amount is the position's entry quantity in quote currency and may be null.
            var getAmount = () => Task.FromResult<decimal?>(position.EntryQuantityQuoteCurrency);
          

            // Subscribes to the full order book, waits for the first snapshot and returns it, or
            // null if none arrives in time. The subscription is removed on every exit path.
            var getOrderQueueValue = async () =>
            {
                // The callback and the polling loop below share this variable through the closure:
                // the callback only writes it and the loop only reads it.
                OrderBookSnapshot snapshot = null;

                var callback = (OrderBookSnapshot ob) =>
                {
                    snapshot = ob;
                    return Task.CompletedTask;
                };

                // The book's quantity currency type is cast from the instrument's default quantity
                // currency type.
                var orderBookSub = new SWOrderBookSubscription(callback, placeOrderAction.AccountInstrument, (OrderbookQuantityCurrencyType)placeOrderAction.AccountInstrument.DefaultQuantityCurrencyType);

                try
                {
                    await bob.SubscribeToSWFullOrderBook(SWSubscribeType.Subscribe, placeOrderAction.Order.SymbolSW, orderBookSub);

                    // 25 * 10 = 250 checks with a 20 ms delay between them, so the wait lasts
                    // about 5 seconds at most before giving up.
                    for (var i = 0; i < 25 * 10; i++)
                    {
                        if (snapshot != null)
                            break;

                        await Task.Delay(20);
                    }

                    // Still null here if the timeout ran out without any snapshot.
                    return snapshot;

                }
                finally
                {
                    // The unsubscribe task is discarded rather than awaited, so the return does
                    // not wait on it and any failure it raises is not observed here.
                    _ = bob.SubscribeToSWFullOrderBook(SWSubscribeType.UnSubscribe, placeOrderAction.Order.SymbolSW, orderBookSub);
                }

            };

            return ExchangeUtils.GetCorrectlySizedOrders(theCurrencyConverter, placeOrderAction.AccountInstrument, placeOrderAction.Order, getPrice, getAmount, getOrderQueueValue);
        }


        /// <summary>
        /// Positions whose symbol has no account instrument are logged and skipped, so the result
        /// can be shorter than the input; an empty input gives an empty list. The positions are
        /// handled one after another, each awaited in turn, so their order-book waits add up.
        /// </summary>
        public static async Task<List<ClosePositionPlaceOrderTradeAction>> CreateCloseAtMarketActions(decimal closePercentage, List<SWPositionDTO> positionsPerAccount, ISWExchange swExchange, OrderCreationSource orderCreationSource, ITheCurrencyConverter currencyConverter, IBob bob)
        {
            var closeAtMarketActionsPerAccount = new List<ClosePositionPlaceOrderTradeAction>();

            foreach (var position in positionsPerAccount)
            {
                if (!swExchange.TryGetAccountInstrument(position.SymbolSW, out var accountInstrument))
                {
                    await GlobalServices.Logger.Error($"Could not get AccountInstrument from SWExchange for {position.SymbolSW}! Reload exchange and try again.");
                    continue;
                }

                // Every action built here uses the same exchange key.
                var action = await CreateCloseAtMarketAction(position, swExchange.SWExchangeInfo.KeyDTO, accountInstrument, closePercentage, orderCreationSource, currencyConverter, bob);

                closeAtMarketActionsPerAccount.Add(action);
            }

            return closeAtMarketActionsPerAccount;
        }

        /// <summary>
        /// The order quantity is the given percentage of the position's exchange quantity, worked
        /// out by InstrumentHelper from the instrument's settings.
        /// </summary>
        public static async Task<ClosePositionPlaceOrderTradeAction> CreateCloseAtMarketAction(SWPositionDTO position, ApiKeyDTO apiKeyDTO, AccountInstrumentDTO instrument, decimal percentageToClose, OrderCreationSource orderCreationSource, ITheCurrencyConverter currencyConverter, IBob bob)
        {
            var placeOrder = new SWPlaceMarketOrder()
            {
                SymbolSW = position.SymbolSW,
                Quantity = InstrumentHelper.GetCloseAtMarketQuantity(instrument, position.QuantityExchange, percentageToClose),
            };

            // Reads BuySell from the order built just above, so this step has to follow the
            // initializer that sets Quantity.
            placeOrder.OrderSide = ExchangeUtils.GetOrderSide(placeOrder.BuySell, position.PositionSide);
            // True only when the instrument supports reduce-only market orders and is not in hedge
            // mode; every other combination sends false.
            placeOrder.ReduceOnly = instrument.ReduceOnlyMarketSupported && !instrument.HedgeMode; // In Hedge mode no need to send ReduceOnly

            // Margin mode is copied from the position only for instruments that require it.
            if (instrument.MarginModeRequired)
            {
                placeOrder.MarginMode = position.MarginMode;
            }

            // The bitwise OR keeps the caller's source flags and always adds Positions to them.
            placeOrder.AddOrderCreationSource(orderCreationSource | OrderCreationSource.Positions);

            var placeOrderTradeAction = new PlaceOrderTradeAction(apiKeyDTO: apiKeyDTO, accountInstrument: instrument, order: placeOrder); // Key doesn't matter for GetCorrectlySizedOrders (yet)

            // The sized orders are stored next to the original action and the position, so the
            // caller gets all three in one object.
            var correctlySizedOrders = await GetCorrectlySizedOrders(placeOrderTradeAction, position, currencyConverter, bob);

            return new ClosePositionPlaceOrderTradeAction(placeOrderTradeAction: placeOrderTradeAction, correctlySizedOrders: correctlySizedOrders, position: position);
        }

        /// <summary>
        /// Missing instrument or key comes back as a result with HasError set, but a configuration
        /// of the wrong type throws. Callers must handle both outcomes.
        /// </summary>
        public static async Task<ConstructAlgoParametersForClosingPositionResult> ConstructTWAPAlgoParameters(IExecutionAlgoHelper algoHelper, ClosePositionWithAlgoParameters closePositionWithAlgoParameters, OrderCreationSource orderCreationSource)
        {
            var validationFeedbacks = new List<ValidationFeedback>();

            var errorMessage = "";
            if(closePositionWithAlgoParameters.AccountInstrument == null)
                return new ConstructAlgoParametersForClosingPositionResult { HasError = true, ErrorMessage = "No instrument selected"};

            if (closePositionWithAlgoParameters.ApiKey == null)
                return new ConstructAlgoParametersForClosingPositionResult { HasError = true, ErrorMessage = "key is null" };

            // The as cast gives null instead of throwing when the configuration is of another
            // type, and the check below turns that null into an exception.
            var twapConfig = closePositionWithAlgoParameters.ClosePositionWithAlgoConfiguration as ClosePositionWithTWAPConfiguration;

            if (twapConfig == null)
            {
                throw new Exception("Trying to ConstructTWAPAlgoParameters but ClosePositionWithAlgoConfiguration is not ClosePositionWithTWAPConfiguration");
            }

            // The sign of Quantity picks the side: a negative value gives Sell, zero or positive
            // gives Buy, so -5 becomes Sell. GetOrderSide then combines that side with the
            // position side.
            var parameters = new SmartTWAPParams
            {
                // General Execution Algo Parameters
                SymbolSW = closePositionWithAlgoParameters.AccountInstrument.SymbolSW,
                AccountInstrument = closePositionWithAlgoParameters.AccountInstrument,
                ApiKeyDTO = closePositionWithAlgoParameters.ApiKey,
                MinValueInDefaultQuantityCurrency = closePositionWithAlgoParameters.MinValueInDefaultQuantityCurrency,
                TotalOrderQuantity = closePositionWithAlgoParameters.Quantity,
                OrderSide = ExchangeUtils.GetOrderSide(closePositionWithAlgoParameters.Quantity < 0 ? BuySell.Sell : BuySell.Buy, closePositionWithAlgoParameters.Position.PositionSide),

                // TWAP specific
                TotalTimeSpanInSeconds = twapConfig.TotalTimeSpanInSeconds,
                DeviationPercent = twapConfig.Deviation,
                ReduceOnly = true, // We only allow selecting AccountInstruments where ReduceOnly is not required
            };

            var hasError = false;

            // Replaces the empty list set up at the top with the helper's feedback.
            validationFeedbacks = await algoHelper.GetValdidationFeedBack(ExecutionAlgoName.SmartTWAP, parameters, orderCreationSource | OrderCreationSource.Positions);

            // Any feedback of type Error sets HasError, but every message, warnings included, goes
            // into ErrorMessage with a newline. A single warning therefore gives a non-empty
            // ErrorMessage while HasError stays false.
            foreach(var validation in validationFeedbacks)
            {
                if(validation.ValidationFeedbackType == ValidationFeedbackType.Error)
                {
                    hasError = true;
                }

                errorMessage += validation.Message + "\n";

            }

            // The parameters are returned even when validation found errors.
            return new ConstructAlgoParametersForClosingPositionResult { HasError = hasError, ErrorMessage = errorMessage, AlgoParameters = parameters, ValidationFeedbacks = validationFeedbacks};
        }

        /// <summary>
        /// Needs two subtypes. The parameters object must be the adaptive chase subtype, which
        /// supplies order sizes and chase distance, and its configuration must be the adaptive
        /// chase configuration, which supplies the aggression levels shown in the interface. A
        /// wrong type in either place throws, while a missing instrument or key returns an error
        /// result.
        /// </summary>
        public static async Task<ConstructAlgoParametersForClosingPositionResult> ConstructAdaptiveChaseAlgoParameters(IExecutionAlgoHelper algoHelper, ClosePositionWithAlgoParameters closePositionWithAlgoParameters, OrderCreationSource orderCreationSource)
        {
            var errorMessage = "";

            var validationFeedbacks = new List<ValidationFeedback>();

            if (closePositionWithAlgoParameters.AccountInstrument == null)
                return new ConstructAlgoParametersForClosingPositionResult { HasError = true, ErrorMessage = "No instrument selected" };

            if (closePositionWithAlgoParameters.ApiKey == null)
                return new ConstructAlgoParametersForClosingPositionResult { HasError = true, ErrorMessage = "key is null" };

            var adaptiveChaseParams = closePositionWithAlgoParameters as ClosePositionWithAdaptiveChaseParameters;

            if (adaptiveChaseParams == null)
            {
                throw new Exception("Expecting closePositionWithAlgoParameters to be of type ClosePositionWithAdaptiveChaseParameters");
            }

            var closePositionConfiguration = closePositionWithAlgoParameters.ClosePositionWithAlgoConfiguration;

            var adaptiveChaseConfiguration = closePositionConfiguration as ClosePositionWithAdaptiveChaseConfiguration;

            if (adaptiveChaseConfiguration == null)
            {
                throw new Exception("Trying to ConstructAdaptiveChaseAlgoParameters but ClosePositionWithAlgoConfiguration is not ClosePositionWithAdaptiveChaseConfiguration");
            }

            // Sizes and chase distance come from the parameters subtype, not from the
            // configuration.
            var parameters = new AdaptiveChaseParams
            {
                // General Execution Algo Parameters
                SymbolSW = closePositionWithAlgoParameters.AccountInstrument.SymbolSW,
                AccountInstrument = closePositionWithAlgoParameters.AccountInstrument,
                ApiKeyDTO = closePositionWithAlgoParameters.ApiKey,
                MinValueInDefaultQuantityCurrency = closePositionWithAlgoParameters.MinValueInDefaultQuantityCurrency,
                TotalOrderQuantity = closePositionWithAlgoParameters.Quantity,
                OrderSide = ExchangeUtils.GetOrderSide(closePositionWithAlgoParameters.Quantity < 0 ? BuySell.Sell : BuySell.Buy, closePositionWithAlgoParameters.Position.PositionSide),

                // Adaptive chase specific
                MaxOrderSize = adaptiveChaseParams.MaxOrderSize,
                MinOrderSize = adaptiveChaseParams.MinOrderSize,
                ChaseDistance = adaptiveChaseParams.ChaseDistance,
                ReduceOnly = true, // We only allow selecting AccountInstruments where ReduceOnly is not required
            };

            var hasError = false;

            validationFeedbacks = await algoHelper.GetValdidationFeedBack(ExecutionAlgoName.AdaptiveChase, parameters, orderCreationSource | OrderCreationSource.Positions);

            foreach (var validation in validationFeedbacks)
            {
                if (validation.ValidationFeedbackType == ValidationFeedbackType.Error)
                {
                    hasError = true;
                }

                errorMessage += validation.Message + "\n";

            }

            // Adds the single "Strategy" entry only when all three aggression levels are equal; if
            // any level differs, only the three separate entries below are added.
            if(adaptiveChaseConfiguration.MaxSizeAggressionLevel == adaptiveChaseConfiguration.MinSizeAggressionLevel && adaptiveChaseConfiguration.MinSizeAggressionLevel == adaptiveChaseConfiguration.ChaseAggressionLevel)
            {
                // This represents the strategy being displayed to the client
                parameters.ConvenienceDictionaryForUserInterface.Add("Strategy", adaptiveChaseConfiguration.MaxSizeAggressionLevel.ToString());
            }
            
            // These entries are added after validation has run, so the algo helper never sees
            // them.
            parameters.ConvenienceDictionaryForUserInterface.Add("ChaseDistance", adaptiveChaseConfiguration.ChaseAggressionLevel.ToString());
            parameters.ConvenienceDictionaryForUserInterface.Add("MinOrderSize", adaptiveChaseConfiguration.MinSizeAggressionLevel.ToString());
            parameters.ConvenienceDictionaryForUserInterface.Add("MaxOrderSize", adaptiveChaseConfiguration.MaxSizeAggressionLevel.ToString());

            return new ConstructAlgoParametersForClosingPositionResult { HasError = hasError, ErrorMessage = errorMessage, AlgoParameters = parameters, ValidationFeedbacks = validationFeedbacks };
        }

        /// <summary>
        /// Returns null when the instrument has no MinValue or no MinValueCurrency, or when the
        /// position has no usable price. Otherwise InstrumentHelper converts the minimum value
        /// using that price.
        /// </summary>
        public static Task<decimal?> GetMinValueInDefaultCurrency(ITheCurrencyConverter currencyConverter, AccountInstrumentDTO accountInstrument, SWPositionDTO position)
        {
            if (accountInstrument.MinValue == null || string.IsNullOrEmpty(accountInstrument.MinValueCurrency))
            {
                // If for some reason the instrument is not configured to have a MinValue (this should actually never happen, but whatever)
                return Task.FromResult((decimal?)null);
            }

            var priceNullable = GetPrice(position);

            if (priceNullable == null)
            {
                return Task.FromResult((decimal?)null);
            }

            return InstrumentHelper.GetMinimumValueInDefaultQuantityCurrency(currencyConverter, accountInstrument, priceNullable.Value);
        }

        /// <summary>
        /// Groups positions by ApiKeyUniqueId; each list keeps the input order of its positions,
        /// and an empty input gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, List<SWPositionDTO>> GroupByUniqueAccountId(this List<SWPositionDTO> positions)
        {
            return positions.GroupBy(x => x.ApiKeyUniqueId).ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Tries the mark price first and falls back to the last price, treating both null and zero
        /// as missing. With mark 0 and last 101.5 the result is 101.5; when both are null or zero
        /// it is null.
        /// </summary>
        public static decimal? GetPrice(this SWPositionDTO position)
        {
            decimal? price = null;

            if (position.MarkPriceQuoteCurrency != null && position.MarkPriceQuoteCurrency != 0)
            {
                price = (decimal)position.MarkPriceQuoteCurrency;
            }
            else if (position.LastPriceQuoteCurrency != null && position.LastPriceQuoteCurrency != 0)
            {
                price = (decimal)position.LastPriceQuoteCurrency;
            }

            return price;
        }

        /// <summary>
        /// Returns true exactly when GetPrice found a non-null price, and that price is passed out
        /// unchanged.
        /// </summary>
        public static bool TryGetPrice(this SWPositionDTO position, out decimal? price)
        {
            price = GetPrice(position);

            return price != null;
        }
    }
}
