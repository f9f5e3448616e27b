/*
 * Extension methods that classify an ISWInstrument and format its values. IsDerivative checks the
 * kind against a fixed set. IsLinear, IsInverse, IsQuanto and GetInstrumentKindSW then require
 * base, quote and settlement currencies and compare the settlement currency with the quote
 * (linear) or the base (inverse); any other case is quanto. The currency getters map a
 * CurrencyType to a string through GetCurrencyString, FormatPrice snaps a price to the
 * instrument's step, and a last method gives a request's duration.
 */
namespace MITEVEX.Models.DTO.Public
{
    using MITEVEX.Core.Utilities;
    using MITEVEX.Models;
    using MITEVEX.Models.EngineModels;
    using System;
    using global::System.Linq;

    public static class Extensions
    {
        // Fields
        private static InstrumentKind[] DerivativeInstrumentKinds = new InstrumentKind[] { InstrumentKind.Future, InstrumentKind.Perp, InstrumentKind.Option };

        /// <summary>
        /// None and any unlisted value give an empty string, Contracts gives the fixed label
        /// "cont", and the other cases return the instrument's own currency property unchanged.
        /// </summary>
        public static string GetCurrencyString(this ISWInstrument swi, CurrencyType currencyType)
        {
            switch (currencyType)
            {
                case CurrencyType.None:
                    return "";

                case CurrencyType.BaseCurrency:
                    return swi.BaseCurrency;

                case CurrencyType.QuoteCurrency:
                    return swi.QuoteCurrency;

                case CurrencyType.SettlementCurrency:
                    return swi.SettlementCurrency;

                case CurrencyType.Contracts:
                    return "cont";

                default:
                    return "";
            }
        }

        public static bool IsDerivative(this ISWInstrument swi)
        {
            if (DerivativeInstrumentKinds.Contains(swi.InstrumentKind))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Non-derivatives return false before the currency check, so a spot instrument with
        /// missing currencies does not throw here.
        /// </summary>
        public static bool IsLinear(this ISWInstrument swi)
        {
            if (!swi.IsDerivative())
                return false;

            swi.CheckThatDerivativeCurrenciesHaveBeenSet();

            if (swi.IsLinearAfterDerivativeCurrenciesHaveBeenChecked())
            {
                return true;
            }

            return false;
        }

        public static bool IsInverse(this ISWInstrument swi)
        {
            if (!swi.IsDerivative())
                return false;

            swi.CheckThatDerivativeCurrenciesHaveBeenSet();

            if (swi.IsInverseAfterDerivativeCurrenciesHaveBeenChecked())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Quanto is what remains when the settlement currency equals neither the quote nor the
        /// base; for example base BTC, quote USD and settlement ETH gives true.
        /// </summary>
        public static bool IsQuanto(this ISWInstrument swi)
        {
            if (!swi.IsDerivative())
                return false;

            swi.CheckThatDerivativeCurrenciesHaveBeenSet();

            if (swi.IsLinearAfterDerivativeCurrenciesHaveBeenChecked())
            {
                return false;
            }
            if (swi.IsInverseAfterDerivativeCurrenciesHaveBeenChecked())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Linear is tested before inverse, so an instrument whose base, quote and settlement are
        /// all the same currency maps to a linear kind. Kinds other than spot, option, perp and
        /// future give None.
        /// </summary>
        public static InstrumentKindSW GetInstrumentKindSW(this ISWInstrument swi)
        {
            if (swi.InstrumentKind == InstrumentKind.Spot)
            {
                return InstrumentKindSW.Spot;
            }
            else if (swi.InstrumentKind == InstrumentKind.Option)
            {
                return InstrumentKindSW.Option;
            }
            else if (swi.InstrumentKind == InstrumentKind.Perp)
            {
                swi.CheckThatDerivativeCurrenciesHaveBeenSet();

                if (swi.IsLinearAfterDerivativeCurrenciesHaveBeenChecked())
                {
                    return InstrumentKindSW.Linear_Perp;
                }
                else if (swi.IsInverseAfterDerivativeCurrenciesHaveBeenChecked())
                {
                    return InstrumentKindSW.Inverse_Perp;
                }
                else
                {
                    return InstrumentKindSW.Quanto_Perp;
                }
            }
            else if (swi.InstrumentKind == InstrumentKind.Future)
            {
                swi.CheckThatDerivativeCurrenciesHaveBeenSet();

                if (swi.IsLinearAfterDerivativeCurrenciesHaveBeenChecked())
                {
                    return InstrumentKindSW.Linear_Future;
                }
                else if (swi.IsInverseAfterDerivativeCurrenciesHaveBeenChecked())
                {
                    return InstrumentKindSW.Inverse_Future;
                }
                else
                {
                    return InstrumentKindSW.Quanto_Future;
                }
            }
            return InstrumentKindSW.None;
        }

        /// <summary>
        /// Throws a plain Exception if any of the three currencies is null or empty, and the
        /// classifiers let it reach their callers.
        /// </summary>
        private static void CheckThatDerivativeCurrenciesHaveBeenSet(this ISWInstrument swi)
        {
            if (string.IsNullOrEmpty(swi.BaseCurrency)
                || string.IsNullOrEmpty(swi.QuoteCurrency)
                || string.IsNullOrEmpty(swi.SettlementCurrency))
            {
                throw new Exception("Base, Quote and Settlement currencies need to be set on this instrument.");
            }
        }

        /// <summary>
        /// Uses case-sensitive ordinal string equality: base BTC, quote USDT and settlement USDT is
        /// linear, but "usdt" against "USDT" is not.
        /// </summary>
        private static bool IsLinearAfterDerivativeCurrenciesHaveBeenChecked(this ISWInstrument swi)
        {
            if (swi.SettlementCurrency == swi.QuoteCurrency)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inverse means settled in the base currency, for example base BTC, quote USD and
        /// settlement BTC.
        /// </summary>
        private static bool IsInverseAfterDerivativeCurrenciesHaveBeenChecked(this ISWInstrument swi)
        {
            if (swi.SettlementCurrency == swi.BaseCurrency)
            {
                return true;
            }
            return false;
        }

        public static string GetMultiplierCurrency(this ISWInstrument swi)
        {
            return swi.GetCurrencyString(swi.MultiplierCurrencyType);
        }

        public static string GetExposureCurrency(this ISWInstrument swi)
        {
            return swi.GetCurrencyString(swi.ExposureCurrencyType);
        }

        public static string GetDefaultQuantityCurrency(this ISWInstrument swi)
        {
            return swi.GetCurrencyString(swi.DefaultQuantityCurrencyType);
        }

        public static string ToString(this ISWInstrument swi)
        {
            return swi.SymbolSW;
        }

        public static string FormatPrice(this ISWInstrument swi, decimal? price)
        {
            if (!price.HasValue
                || price.Value == decimal.Zero)
            {
                return "-";
            }

            var p = swi.PriceStepSize.GetDecimals();
            decimal newPrice;

            if (swi.PriceStepSize != null)
            {
                // The price is divided by the step, rounded as Convert.ToInt64 rounds a decimal
                // (to the nearest whole count, ties to even) and multiplied back: 100.37 with step
                // 0.05 gives 2007.4, then 2007, then 100.35. A quotient outside the long range
                // throws OverflowException.
                newPrice = Convert.ToInt64(
                           price / swi.PriceStepSize)
                           * swi.PriceStepSize.Value;
            }
            else
            {
                newPrice = price.Value;
            }

            // The N format shows p decimals with the current culture's group separator, so 1234.5
            // with p of 2 reads 1,234.50 under an English culture.
            return newPrice.ToString($"N{p}");
        }

        /// <summary>
        /// Returns 0 when either time is missing; otherwise it returns EndTime minus StartTime in
        /// milliseconds, which is negative if EndTime comes first.
        /// </summary>
        public static double DurationInMilliseconds(this RestRequestFeedbackDTO rrfdto)
        {
            if (!rrfdto.StartTime.HasValue
                || !rrfdto.StartTime.HasValue)
            {
                return 0.0;
            }

            if (!rrfdto.EndTime.HasValue
                || !rrfdto.EndTime.HasValue)
            {
                return 0.0;
            }

            return (rrfdto.EndTime.Value - rrfdto.StartTime.Value).TotalMilliseconds;
        }
    }
}
