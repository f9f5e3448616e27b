/*
 * Works out order-size limits, price bounds, step-size rounding and currency conversions for an
 * ISWInstrument. The two BasedOnOrderType methods choose the limit that applies to an order type
 * and apply the 0.95 margin. GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency combines
 * them. It converts the value limit into quote currency, then passes it through the private
 * quote-to-default converter and keeps whichever cap is smaller. Conversions that need another
 * currency go through the ITheCurrencyConverter that is passed in, and throw when it returns no
 * value. The rounding helpers that divide by a step size return the input unchanged when that step
 * is null or zero.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Utilities
{
    public static class InstrumentHelper
    {
        /// <summary>
        /// Both max-limit methods multiply by this value. For example, a limit of 7 becomes 6.65
        /// before any step rounding.
        /// </summary>
        public static readonly decimal SafetyMarginForMaxOrderSize = 0.95m;

        /// <summary>
        /// Chooses the instrument's maximum quantity for the order type, takes 95% of it, and
        /// rounds down to the quantity step. Rounding down means the result never exceeds the
        /// margin-reduced limit.
        /// </summary>
        public static decimal? GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(
            ISWInstrument instrument, OrderType orderType, TimeInForce timeInForce)
        {
            decimal? maxQuantity = null;
            switch (orderType)
            {
                case OrderType.Market:
                    maxQuantity = instrument.MaxQuantityMarket;
                    break;
                case OrderType.Limit:
                    // For Hyperliquid, a Limit order with IOC is held to the market-order quantity
                    // limit, not the limit-order one.
                    if (instrument.ExchangeName == WebService.Models.ExchangeName.Hyperliquid && timeInForce == TimeInForce.IOC)
                    {
                        maxQuantity = instrument.MaxQuantityMarket;
                    }
                    else
                    {
                        maxQuantity = instrument.MaxQuantityLimit;
                    }
                    break;
                // Any order type other than Market or Limit throws, so callers can only pass those
                // two.
                default:
                    throw new Exception(
                        $"Could not get max quantity for order type {orderType} for {instrument.SymbolSW} on {instrument.ExchangeName}");
            }

            // A null limit means the instrument has no quantity cap for this order type.
            if (maxQuantity is null) return null;
            // Example: a limit of 7 with a step of 0.5 gives 6.65, then 6.65 / 0.5 = 13.3, floored
            // to 13, so the result is 6.5.
            return RoundQuantityStepSizeDown(instrument, maxQuantity.Value * SafetyMarginForMaxOrderSize);
        }

        /// <summary>
        /// Uses the same order-type and Hyperliquid IOC choice as the quantity version, but returns
        /// the maximum order value in MaxValueCurrency.
        /// </summary>
        public static decimal? GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(
            ISWInstrument instrument, OrderType orderType, TimeInForce timeInForce)
        {
            decimal? maxQuantity = null;
            switch (orderType)
            {
                case OrderType.Market:
                    maxQuantity = instrument.MaxValueMarket;
                    break;
                case OrderType.Limit:
                    if (instrument.ExchangeName == WebService.Models.ExchangeName.Hyperliquid && timeInForce == TimeInForce.IOC)
                    {
                        maxQuantity = instrument.MaxValueMarket;
                    }
                    else
                    {
                        maxQuantity = instrument.MaxValueLimit;
                    }
                    break;
                default:
                    throw new Exception(
                        $"Could not get max value for order type {orderType} for {instrument.SymbolSW} on {instrument.ExchangeName}");
            }

            if (maxQuantity is null) return null;
            // There is no step rounding here, because the result is a value limit and not a
            // quantity.
            return maxQuantity.Value * SafetyMarginForMaxOrderSize;
        }

        /// <summary>
        /// Returns the tighter of the quantity cap and the value cap, both in the default quantity
        /// currency. It returns null only when neither cap is available. The price is used to turn
        /// the value cap into a quantity.
        /// </summary>
        public static async Task<decimal?> GetMaximumQuantityWithSafetyMarginInDefaultQuantityCurrency(ITheCurrencyConverter currencyConverter,
            ISWInstrument instrument, OrderType orderType, TimeInForce timeInForce, decimal price)
        {
            var maxQuantityInDefaultCurrency =
                GetMaxQuantityWithSafetyMarginBasedOnOrderTypeInDefaultQuantityCurrency(instrument, orderType,
                    timeInForce);
            var maxValueInMaxValueCurrency =
                GetMaxValueWithSafetyMarginBasedOnOrderTypeInMaxValueCurrency(instrument, orderType, timeInForce);

            decimal? maxValueInQuoteCurrency = null;
            // When the value limit is already in quote currency, no conversion call is made.
            if (instrument.MaxValueCurrency == instrument.QuoteCurrency)
            {
                maxValueInQuoteCurrency = maxValueInMaxValueCurrency;
            }
            else
            {
                //instrument.MaxValueCurrency is the asset value is specified in
                //instrument.QuoteCurrency is the currency we're trading in
                maxValueInQuoteCurrency = (await currencyConverter.ConvertCurrency(
                    instrument.MaxValueCurrency,
                    instrument.QuoteCurrency, maxValueInMaxValueCurrency, instrument.ExchangeName,
                    instrument.ExchangeSite)).ReturnedValue;
            }


            // Null is returned when neither cap is known, or when the value cap's conversion gave
            // no value and there is no quantity cap.
            if (maxQuantityInDefaultCurrency is null && maxValueInQuoteCurrency is null)
            {
                return null;
            }

            // If the value cap is missing or could not be converted, only the quantity cap
            // applies.
            if (maxValueInQuoteCurrency is null) return maxQuantityInDefaultCurrency;

            // roundDown is true so that the quantity derived from the value cap is floored to the
            // step and stays within that cap.
            var maxQuantityConvertedFromValueCurrency = await ConvertQuantityInQuoteCurrencyToDefaultCurrency(currencyConverter, instrument, price, maxValueInQuoteCurrency.Value, true);

            if (maxQuantityInDefaultCurrency is null)
            {
                return maxQuantityConvertedFromValueCurrency;
            }

            // Example: a quantity cap of 2.5 and a value-derived cap of 1.9 gives 1.9.
            return Math.Min(maxQuantityConvertedFromValueCurrency, maxQuantityInDefaultCurrency.Value);

        }

        /// <summary>
        /// Turns the instrument's minimum order value into a minimum quantity in the default
        /// quantity currency. It returns null when the minimum, its currency, the price, or the
        /// converted value is missing.
        /// </summary>
        public static async Task<decimal?> GetMinimumValueInDefaultQuantityCurrency(
            ITheCurrencyConverter currencyConverter,
            ISWInstrument instrument, decimal price)
        {
            if (instrument.MinValue is null) return null;
            if (string.IsNullOrEmpty(instrument.MinValueCurrency)) return null;
            // A zero price returns early. Without this check, the base-currency branches of the
            // conversion would divide by zero.
            if (price == 0) return null;

            // The minimum value is always sent through the converter, even when MinValueCurrency
            // already equals the quote currency.
            decimal? minValueInQuote =  (await currencyConverter.ConvertCurrency(
                instrument.MinValueCurrency,
                instrument.QuoteCurrency, instrument.MinValue, instrument.ExchangeName,
                instrument.ExchangeSite)).ReturnedValue;

            if (minValueInQuote is null) return null;

            // roundDown is false, so the quantity is rounded up to the step and the order still
            // meets the minimum value. Example: a minimum of 10 quote at price 3 in base currency
            // gives 3.333…, which rounds up to 3.4 with a step of 0.1.
            return await ConvertQuantityInQuoteCurrencyToDefaultCurrency(currencyConverter, instrument, price,
                minValueInQuote.Value, false);

        }

        /// <summary>
        /// Scales a per-interval funding rate to a yearly rate, without compounding. It returns
        /// null when there is no rate, or when the interval is null or zero.
        /// </summary>
        public static decimal? CalculateAPR(ISWInstrument instrument, decimal? fundingRate)
        {
            if (instrument.FundingIntervalInMinutes is null || instrument.FundingIntervalInMinutes == 0m) return null;
            if (fundingRate is null) return null;
            // This is 525600 minutes a year divided by the interval. Example: 0.0001 every 480
            // minutes gives 0.0001 × 1095 = 0.1095.
            return
                    fundingRate.Value * 365 * 60 * 24 / instrument.FundingIntervalInMinutes.Value
                ;

        }

        /// <summary>
        /// Returns a signed quantity that closes the given fraction of a position. The sign is
        /// opposite to the position's sign.
        /// </summary>
        public static decimal GetCloseAtMarketQuantity(ISWInstrument instrument, decimal positionQuantity,
            decimal closePercentage)
        {
            // A long or zero position gives a negative (sell) quantity. A short position gives a
            // positive (buy) quantity.
            var multiplyer = positionQuantity >= 0 ? -1 : 1;
            var closeAmount = Math.Abs(positionQuantity);
            // The size is rounded up to the step. Example: a position of −3, closePercentage 0.5
            // and a step of 1 gives 1.5, rounded up to 2, returned as +2.
            return multiplyer * RoundQuantityStepSizeUp(instrument, closeAmount * closePercentage);

        }

        /// <summary>
        /// Truncation drops the fraction toward zero. Example: −1.25 with a step of 0.1 gives
        /// −12.5, truncated to −12, so the result is −1.2. Floor would give −1.3.
        /// </summary>
        public static decimal RoundPriceStepSizeTowardsZero(ISWInstrument instrument, decimal price)
        {
            if (instrument.PriceStepSize is not null)
            {
                if (instrument.PriceStepSize.Value != decimal.Zero)
                    return Math.Truncate(price / instrument.PriceStepSize.Value) *
                           instrument.PriceStepSize.Value;
            }

            return price;
        }

        /// <summary>
        /// Rounds to the nearest step, and a tie moves away from zero. Example: 1.25 with a step of
        /// 0.1 gives 12.5, which rounds to 13, so the result is 1.3.
        /// </summary>
        public static decimal RoundPriceStepSizeAwayFromZero(ISWInstrument instrument, decimal price)
        {
            if (instrument.PriceStepSize is not null)
            {
                if (instrument.PriceStepSize.Value != decimal.Zero)
                    return Math.Round(price / instrument.PriceStepSize.Value, MidpointRounding.AwayFromZero) *
                           instrument.PriceStepSize.Value;
            }

            return price;
        }
        
        /// <summary>
        /// Rounds up, normally used for sell orders
        /// </summary>
        public static decimal RoundPriceStepSizeUp(this ISWInstrument instrument, decimal price)
        {
            // Example: 100.01 with a step of 0.05 gives 2000.2, rounded up to 2001, so the result
            // is 100.05. A null or zero step returns the price unchanged.
            if (instrument.PriceStepSize is not null)
            {
                if (instrument.PriceStepSize.Value != decimal.Zero)
                    return Math.Ceiling(price / instrument.PriceStepSize.Value) * instrument.PriceStepSize.Value;
            }

            return price;
        }

        /// <summary>
        /// Rounds down, normally used for buy order
        /// </summary>
        
        public static decimal RoundPriceStepSizeDown(this ISWInstrument instrument, decimal price)
        {
            // Example: 100.04 with a step of 0.05 gives 2000.8, floored to 2000, so the result is
            // 100.00. For negative prices, floor moves away from zero, unlike the TowardsZero
            // variant.
            if (instrument.PriceStepSize is not null)
            {
                if (instrument.PriceStepSize.Value != decimal.Zero)
                    return Math.Floor(price / instrument.PriceStepSize.Value) * instrument.PriceStepSize.Value;
            }

            return price;
        }



        /// <summary>
        /// Ceiling moves toward positive infinity, so a negative quantity becomes smaller in size.
        /// Example: −1.25 with a step of 0.1 gives −1.2.
        /// </summary>
        public static decimal RoundQuantityStepSizeUp(ISWInstrument instrument, decimal quantity)
        {
            if (instrument.QuantityStepSize is not null)
            {
                if (instrument.QuantityStepSize.Value != decimal.Zero)
                    return Math.Ceiling(quantity / instrument.QuantityStepSize.Value) * instrument.QuantityStepSize.Value;
            }

            return quantity;
        }

        /// <summary>
        /// Floor moves toward negative infinity. Example: 6.65 with a step of 0.5 gives 6.5, and
        /// −1.25 with a step of 0.1 gives −1.3.
        /// </summary>
        public static decimal RoundQuantityStepSizeDown(ISWInstrument instrument, decimal quantity)
        {
            if (instrument.QuantityStepSize is not null)
            {
                if (instrument.QuantityStepSize.Value != decimal.Zero)
                    return Math.Floor(quantity / instrument.QuantityStepSize.Value) * instrument.QuantityStepSize.Value;
            }

            return quantity;
        }

        /// <summary>
        /// Truncation makes the quantity smaller in size for either sign. Example: −1.25 with a
        /// step of 0.1 gives −1.2.
        /// </summary>
        public static decimal RoundQuantityStepSizeTowardsZero(ISWInstrument instrument, decimal quantity)
        {
            if (instrument.QuantityStepSize is not null)
            {
                if (instrument.QuantityStepSize.Value != decimal.Zero)
                    return Math.Truncate(quantity / instrument.QuantityStepSize.Value) *
                           instrument.QuantityStepSize.Value;
            }

            return quantity;
        }

        /// <summary>
        /// A tie rounds away from zero. Example: 0.25 with a step of 0.1 gives 2.5, which rounds to
        /// 3, so the result is 0.3.
        /// </summary>
        public static decimal RoundQuantityStepSizeAwayFromZero(ISWInstrument instrument, decimal quantity)
        {
            if (instrument.QuantityStepSize is not null)
            {
                if (instrument.QuantityStepSize.Value != decimal.Zero)
                    return Math.Round(quantity / instrument.QuantityStepSize.Value, MidpointRounding.AwayFromZero) *
                           instrument.QuantityStepSize.Value;
            }

            return quantity;
        }

        /// <summary>
        /// Delegates to NumberUtils.RoundValueDownToStepSize. If that returns null, the quantity
        /// comes back unrounded.
        /// </summary>
        public static decimal RoundToQuantityStepSize(this ISWInstrument instrument, decimal quantity)
        {
            return NumberUtils.RoundValueDownToStepSize(quantity,
                instrument.QuantityStepSize).GetValueOrDefault(quantity);
        }


        /// <summary>
        /// Math.Round without a mode uses banker's rounding: 12.5 goes to 12 and 13.5 goes to 14. A
        /// tie can therefore land on either side.
        /// </summary>
        public static decimal RoundToValueStepSize(this ISWInstrument instrument, decimal quantity)
        {
            if (instrument.ValueStepSize is not null)
            {
                if (instrument.ValueStepSize.Value != decimal.Zero)
                    return Math.Round(quantity / instrument.ValueStepSize.Value) * instrument.ValueStepSize.Value;
            }

            return quantity;
        }





        /// <summary>
        /// Multiplies a contract count by the instrument's multiplier. It returns null for null
        /// input.
        /// </summary>
        public static decimal? ConvertQuantityFromContractsToMultiplierCurrency(decimal? quantityInContracts, ISWInstrument sWInstrument)
        {
            if (quantityInContracts is null) return null;
            // Zero returns before the checks, so a zero quantity converts even when the multiplier
            // data is missing.
            if (quantityInContracts == 0) return 0;

            // For a non-zero quantity, the method throws if the multiplier currency type is None
            // or the multiplier is null.
            if (sWInstrument.MultiplierCurrencyType == CurrencyType.None)
            {
                throw new Exception("MultiplierCurrency not set for symbolSW " + sWInstrument.SymbolSW +
                                    " on exchange " + sWInstrument.ExchangeName +
                                    ". Cannot convert from contracts to another currencytype without this information. Please send logs for a developer to look into this.");
            }

            if (sWInstrument.Multiplier == null)
            {
                throw new Exception("Multiplier not set for symbolSW " + sWInstrument.SymbolSW +
                                    " on exchange " + sWInstrument.ExchangeName +
                                    ". Cannot convertr from contracts to another currencytype without this information. Please send logs for a developer to look into this.");
            }

            // Example: 3 contracts with a multiplier of 0.01 gives 0.03 in the multiplier
            // currency.
            return quantityInContracts * sWInstrument.Multiplier;
        }

        /// <summary>
        /// The lower bound for a buy price is the last price times BidPriceLimitMultiplierDown, or
        /// times 0.8 when that is null.
        /// </summary>
        public static decimal GetLowestOutTheMoneyBuyPrice(ISWInstrument instrument, decimal lastPrice)
        {
            decimal price;
            if (instrument.BidPriceLimitMultiplierDown is not null)
            {
                price = lastPrice * instrument.BidPriceLimitMultiplierDown.Value;
            }
            else
            {
                price = lastPrice * 0.8m;
            }

            // Rounding up keeps the bound inside the band. Example: a last price of 100 and a step
            // of 0.3 gives 80, rounded up to 80.1.
            return RoundPriceStepSizeUp(instrument, price);
        }

        /// <summary>
        /// The upper bound for a buy price uses BidPriceLimitMultiplierUp, or 1.2 when that is
        /// null.
        /// </summary>
        public static decimal GetHighestIntoTheBookBuyPrice(ISWInstrument instrument, decimal lastPrice)
        {
            decimal price;
            if (instrument.BidPriceLimitMultiplierUp is not null)
            {
                price = lastPrice * instrument.BidPriceLimitMultiplierUp.Value;
            }
            else
            {
                price = lastPrice * 1.2m;
            }

            // Rounding down keeps the bound inside the band. Example: 101 × 1.2 = 121.2, which
            // becomes 121 with a step of 1.
            return RoundPriceStepSizeDown(instrument, price);
        }

        /// <summary>
        /// The upper bound for a sell price uses AskPriceLimitMultiplierUp, or 1.2 when that is
        /// null, rounded down to the price step.
        /// </summary>
        public static decimal GetHighestOutTheMoneySellPrice(ISWInstrument instrument, decimal lastPrice)
        {
            decimal price;
            if (instrument.AskPriceLimitMultiplierUp is not null)
            {
                price = lastPrice * instrument.AskPriceLimitMultiplierUp.Value;
            }
            else
            {
                price = lastPrice * 1.2m;
            }

            return RoundPriceStepSizeDown(instrument, price);
        }

        /// <summary>
        /// The lower bound for a sell price uses AskPriceLimitMultiplierDown, or 0.8 when that is
        /// null, rounded up to the price step.
        /// </summary>
        public static decimal GetLowestIntoTheBookSellPrice(ISWInstrument instrument, decimal lastPrice)
        {
            decimal price;
            if (instrument.AskPriceLimitMultiplierDown is not null)
            {
                price = lastPrice * instrument.AskPriceLimitMultiplierDown.Value;
            }
            else
            {
                price = lastPrice * 0.8m;
            }

            return RoundPriceStepSizeUp(instrument, price);
        }

        /// <summary>
        /// Turns an exchange quantity in the instrument's default quantity currency into quote
        /// currency, using averagePrice to convert from base currency. This is the reverse of the
        /// private quote-to-default method below, without rounding.
        /// </summary>
        public static async Task<decimal> ConvertQuantityToQuoteCurrencyFromDefaultAndAveragePrice(ITheCurrencyConverter currencyConverter, ISWInstrument swInstrument, decimal averagePrice, decimal quantityExchange)
        {
            switch (swInstrument.DefaultQuantityCurrencyType)
            {

                case CurrencyType.QuoteCurrency:
                    return quantityExchange;
                case CurrencyType.BaseCurrency:
                    // Example: 0.5 base at an average price of 40000 gives 20000 quote.
                    return averagePrice * quantityExchange;
                case CurrencyType.SettlementCurrency:
                    // If the settlement currency matches the quote or base currency, that
                    // currency's rule is used and the converter is not called.
                    if (swInstrument.SettlementCurrency == swInstrument.QuoteCurrency)
                    {
                        return quantityExchange;
                    }
                    if (swInstrument.SettlementCurrency == swInstrument.BaseCurrency)
                    {
                        return averagePrice * quantityExchange;
                    }

                    // For any other settlement currency, the converter turns the quantity into
                    // quote currency. A null result throws.
                    var convertedSettlementToQuote = await currencyConverter.ConvertCurrency(swInstrument.SettlementCurrency, swInstrument.QuoteCurrency, quantityExchange, swInstrument.ExchangeName, swInstrument.ExchangeSite);

                    if (convertedSettlementToQuote.ReturnedValue is not null)
                    {
                        return convertedSettlementToQuote.ReturnedValue.Value;
                    }

                    throw new Exception($"Currency converter failed to convert from {swInstrument.SettlementCurrency} to {swInstrument.QuoteCurrency} on {swInstrument.ExchangeName}. Cannot convert exchange quantity to quote currency.");

                case CurrencyType.Contracts:
                    if (swInstrument.Multiplier is null)
                    {
                        throw new Exception($"Cannot convert exchange quantity to quote currency due to missing multiplier for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");
                    }
                    // A contract count is scaled by the multiplier, then converted according to
                    // the currency the multiplier is in.
                    switch (swInstrument.MultiplierCurrencyType)
                    {

                        case CurrencyType.QuoteCurrency:
                            return swInstrument.Multiplier.Value * quantityExchange;
                        case CurrencyType.BaseCurrency:
                            // Example: 3 contracts with a multiplier of 0.01 in base, at a price
                            // of 50000, gives 0.01 × 50000 × 3 = 1500.
                            return swInstrument.Multiplier.Value * averagePrice * quantityExchange;
                        case CurrencyType.SettlementCurrency:
                            if (swInstrument.SettlementCurrency == swInstrument.QuoteCurrency)
                            {
                                return swInstrument.Multiplier.Value * quantityExchange;
                            }
                            if (swInstrument.SettlementCurrency == swInstrument.BaseCurrency)
                            {
                                return swInstrument.Multiplier.Value * averagePrice * quantityExchange;
                            }
                            // The converter is given the raw contract count, and only its result
                            // is multiplied by the multiplier.
                            var convertedMultiplierToQuote = await currencyConverter.ConvertCurrency(swInstrument.SettlementCurrency, swInstrument.QuoteCurrency, quantityExchange, swInstrument.ExchangeName, swInstrument.ExchangeSite);

                            if (convertedMultiplierToQuote.ReturnedValue is not null)
                            {
                                return swInstrument.Multiplier.Value * convertedMultiplierToQuote.ReturnedValue.Value;
                            }

                            throw new Exception($"Currency converter failed to convert from {swInstrument.SettlementCurrency} to {swInstrument.QuoteCurrency} on {swInstrument.ExchangeName}. Cannot convert exchange quantity to quote currency.");

                        default:
                            throw new Exception($"Cannot convert exchange quantity to quote currency due to unknown multiplier currency type for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");

                    }
                default:
                    throw new Exception($"Cannot convert exchange quantity to quote currency due to unknown multiplier currency type for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");
            }
        }

        /// <summary>
        /// Turns a quote-currency amount into the instrument's default quantity currency. It then
        /// rounds to the quantity step, down when roundDown is true and up otherwise.
        /// </summary>
        private static async Task<decimal> ConvertQuantityInQuoteCurrencyToDefaultCurrency(ITheCurrencyConverter currencyConverter,
            ISWInstrument swInstrument, decimal price, decimal quantityQuote, bool roundDown)
        {
            decimal result;
            switch (swInstrument.DefaultQuantityCurrencyType)
            {
                case CurrencyType.QuoteCurrency:
                    result = quantityQuote;
                    break;
                case CurrencyType.BaseCurrency:
                    // Base quantity is the quote amount divided by price. Example: 1000 / 40000 =
                    // 0.025.
                    result = quantityQuote / price;
                    break;
                case CurrencyType.SettlementCurrency:
                    if (swInstrument.SettlementCurrency == swInstrument.QuoteCurrency)
                    {
                        result = quantityQuote;
                    }
                    else if (swInstrument.SettlementCurrency  == swInstrument.BaseCurrency)
                    {
                        result = quantityQuote / price;
                    }
                    else
                    {
                        // For any other settlement currency, the quote amount goes through the
                        // converter. A null result throws.
                        var convertedQuoteToSettlement = await currencyConverter.ConvertCurrency( swInstrument.QuoteCurrency, swInstrument.SettlementCurrency,quantityQuote, swInstrument.ExchangeName, swInstrument.ExchangeSite);

                        if (convertedQuoteToSettlement.ReturnedValue is not null)
                        {
                            result = convertedQuoteToSettlement.ReturnedValue.Value;
                        }
                        else
                        {
                            throw new Exception($"Currency converter failed to convert from {swInstrument.QuoteCurrency} to {swInstrument.SettlementCurrency} on {swInstrument.ExchangeName}. Cannot convert from quote to default currency.");
                        }
                    }
                    break;
                case CurrencyType.Contracts:
                    if (swInstrument.Multiplier is null)
                    {
                        throw new Exception($"Cannot convert quote quantity to default currency due to missing multiplier for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");
                    }
                    switch (swInstrument.MultiplierCurrencyType)
                    {
                        case CurrencyType.QuoteCurrency:
                            result = quantityQuote / swInstrument.Multiplier.Value;
                            break;
                        case CurrencyType.BaseCurrency:
                            // Example: 1000 quote at a price of 40000 with a multiplier of 0.01 in
                            // base gives 2.5 contracts.
                            result = quantityQuote / price / swInstrument.Multiplier.Value;
                            break;
                        case CurrencyType.SettlementCurrency:
                            if (swInstrument.SettlementCurrency == swInstrument.QuoteCurrency)
                            {
                                result = quantityQuote / swInstrument.Multiplier.Value;
                            }
                            else if (swInstrument.SettlementCurrency == swInstrument.BaseCurrency)
                            {
                                result = quantityQuote / price / swInstrument.Multiplier.Value;
                            }
                            else
                            {
                                var convertedQuoteToSettlement =  await currencyConverter.ConvertCurrency( swInstrument.QuoteCurrency, swInstrument.SettlementCurrency,quantityQuote, swInstrument.ExchangeName, swInstrument.ExchangeSite);

                                if (convertedQuoteToSettlement.ReturnedValue is not null)
                                {
                                    // The converted settlement amount is divided by the multiplier
                                    // to give a contract count.
                                    result = convertedQuoteToSettlement.ReturnedValue.Value / swInstrument.Multiplier.Value;
                                }
                                else
                                {
                                    throw new Exception($"Currency converter failed to convert from {swInstrument.QuoteCurrency} to {swInstrument.SettlementCurrency} on {swInstrument.ExchangeName}. Cannot convert from quote to default currency.");
                                }
                            }
                            break;
                        default:
                            throw new Exception($"Cannot convert quote quantity to default currency due to unknown multiplier currency type for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");
                    }
                    break;
                default:
                    throw new Exception($"Cannot convert quote quantity to default currency due to unknown multiplier currency type for instrument {swInstrument.SymbolSW} on {swInstrument.ExchangeName}.");
            }

            // Example: 2.5 contracts with a step of 1 gives 2 when rounding down for a cap, or 3
            // when rounding up for a minimum.
            return roundDown ? RoundQuantityStepSizeDown(swInstrument, result) : RoundQuantityStepSizeUp(swInstrument, result);

        }




    }
}
