/*
 * Turns algo settings and market numbers into values and strings for the algo screens, with static
 * methods that keep no state. Clip sizes and order book offsets come either from per-level fields
 * of UISettingsDTO or from a share of the order quantity, kept between an instrument minimum and
 * the quantity itself. Slippage is worked out in basis points and signed per side, then formatted.
 * Prices and quantities are shown with the decimal count of their step size. Times are shown as
 * local clock text with a day-age label.
 */
using MITEVEX.Models.DTO.Algo;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Utilities.Algos
{
    public static class AlgoUIHelper
    {
        /// <summary>
        /// Both defaults are 0.00001, a step of five decimal places.
        /// </summary>
        public static decimal DefaultPriceStepSize => 0.00001M;
        public static decimal DefaultQuantityStepSize => 0.00001M;

        /// <summary>
        /// Picks the settings field for the level; any value outside the four named levels throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static decimal GetAdaptiveChaseMaxClipSizeFromAggressionLevel(UISettingsDTO uiSettings, AggressionLevel aggressionLevel)
        {
            return aggressionLevel switch
            {
                AggressionLevel.Passive => uiSettings.AdaptiveChasePassiveMaxClipSize,
                AggressionLevel.Neutral => uiSettings.AdaptiveChaseNeutralMaxClipSize,
                AggressionLevel.Aggressive => uiSettings.AdaptiveChaseAggressiveMaxClipSize,
                AggressionLevel.Custom => uiSettings.AdaptiveChaseCustomMaxClipSize,
                _ => throw new ArgumentOutOfRangeException(nameof(aggressionLevel), aggressionLevel, null),
            };
        }

        /// <summary>
        /// Same mapping as the maximum, for the minimum clip size.
        /// </summary>
        public static decimal GetAdaptiveChaseMinClipSizeFromAggressionLevel(UISettingsDTO uiSettings, AggressionLevel aggressionLevel)
        {
            return aggressionLevel switch
            {
                AggressionLevel.Passive => uiSettings.AdaptiveChasePassiveMinClipSize,
                AggressionLevel.Neutral => uiSettings.AdaptiveChaseNeutralMinClipSize,
                AggressionLevel.Aggressive => uiSettings.AdaptiveChaseAggressiveMinClipSize,
                AggressionLevel.Custom => uiSettings.AdaptiveChaseCustomMinClipSize,
                _ => throw new ArgumentOutOfRangeException(nameof(aggressionLevel), aggressionLevel, null),
            };
        }

        /// <summary>
        /// Same mapping again, for the order book level.
        /// </summary>
        public static decimal GetAdaptiveChaseOrderbookLevelFromAggressionLevel(UISettingsDTO uiSettings, AggressionLevel aggressionLevel)
        {
            return aggressionLevel switch
            {
                AggressionLevel.Passive => uiSettings.AdaptiveChasePassiveOrderbookLevel,
                AggressionLevel.Neutral => uiSettings.AdaptiveChaseNeutralOrderbookLevel,
                AggressionLevel.Aggressive => uiSettings.AdaptiveChaseAggressiveOrderbookLevel,
                AggressionLevel.Custom => uiSettings.AdaptiveChaseCustomOrderbookLevel,
                _ => throw new ArgumentOutOfRangeException(nameof(aggressionLevel), aggressionLevel, null),
            };
        }

        /// <summary>
        /// The floor is three times the larger of the instrument minimum (0 when unset) and the
        /// given minimum value, and the result is capped at the quantity. Example: qty -10, 0.2,
        /// MinQuantity 1, min value 0.5 gives a floor of 3, and max(2, 3) = 3, then min(3, 10) = 3.
        /// </summary>
        public static decimal GetMaxClipSizeFromMaxOrderSizePercentageOfTotal(decimal maxOrderSizePercentageOfTotal, decimal qty, decimal minValueInDefaultQuantityCurrency, AccountInstrumentDTO accountInstrument)
        {
            // The sign is dropped so sell quantities given as negatives still yield positive
            // sizes.
            qty = Math.Abs(qty);
            var minOrderQty = Math.Max((accountInstrument.MinQuantity ?? 0), minValueInDefaultQuantityCurrency) * 3;
            return Math.Min(Math.Max(qty * maxOrderSizePercentageOfTotal, minOrderQty), qty);
        }

        public static decimal GetMinClipSizeFromAggressionLevel(decimal minOrderSizePercentageOfTotal, decimal qty, decimal minValueInDefaultQuantityCurrency, AccountInstrumentDTO accountInstrument)
        {
            qty = Math.Abs(qty);
            // Unlike the maximum, the floor is not tripled: the same inputs give max(2, 1) = 2,
            // then min(2, 10) = 2.
            var minOrderQty = Math.Max(accountInstrument.MinQuantity ?? 0, minValueInDefaultQuantityCurrency);
            return Math.Min(Math.Max(qty * minOrderSizePercentageOfTotal, minOrderQty), qty);
        }

        public static decimal GetOrderbookLevelFromAgressionLevel(decimal orderbookLevelInBps, decimal price)
        {
            // One basis point is 1/10000 of the price, so 5 bps at price 20000 gives a distance of
            // 10.
            return price * orderbookLevelInBps / 10000;
        }

        public static decimal? CalculateSlippageInBasisPoints(decimal? avgEntry, decimal? price, BuySell buySell)
        {
            // Null when an input is missing or the price is zero, which would otherwise divide by
            // zero.
            if (avgEntry == null || price == null) return null;
            if (price.Value == 0) return null;
            if (avgEntry == price) return 0;

            // Positive when a buy averaged above the price or a sell below it: avgEntry 101
            // against 100 gives +100 for a buy and -100 for a sell.
            var bps = ((avgEntry.Value - price.Value) / price.Value) * 10000;
            if (buySell == BuySell.Sell)
            {
                bps = bps * -1;
            }
            return bps;
        }

        public static string GetIndividualQuantityStringWihCurrency(decimal individualOrderQuantity, decimal quantityStepSize, string currency)
        {
            return GetIndividualQuantityString(individualOrderQuantity, quantityStepSize) +" "+ currency;
        }

        public static string GetIndividualQuantityString(decimal individualOrderQuantity, decimal quantityStepSize)
        {
            // The absolute quantity is rounded to the step first, and the decimals shown are those
            // NumberUtils.GetDecimals reports for the rounded value. The ≈ prefix marks the
            // rounding, and N adds culture group separators.
            var toDisplay = NumberUtils.RoundToNearestValue(Math.Abs(individualOrderQuantity), quantityStepSize);
            var decimalPlacesToDisplay = NumberUtils.GetDecimals(toDisplay);
            return "≈" + toDisplay.ToString($"N{decimalPlacesToDisplay}");
        }

        public static string GetPriceString(decimal? price, decimal stepSize, string currency)
        {
            if(price == null)
            {
                return "-";
            }
            // Decimals come from the step size, not from the price, so the N format rounds the
            // price to the step's precision.
            return price.Value.ToString($"N{NumberUtils.GetDecimals(stepSize)}") +" "+ currency;
        }

        public static string RoundToPriceLimitWithCurrency(decimal? price, decimal priceStepSize, string currency)
        {
            if(price == null)
            {
                return "-";
            }
            return RoundToPriceLimit(price, priceStepSize) + " "+currency;
        }

        public static string RoundToPriceLimit(decimal? price, decimal priceStepSize)
        {
            if (price == null)
            {
                return "-";
            }
            // Same formatting as GetPriceString, without the currency.
            return price.Value.ToString($"N{NumberUtils.GetDecimals(priceStepSize)}");
        }

        public static string GetMaxSlippageString(decimal? dontMoveBookByMoreThanXPercent)
        {

            if(dontMoveBookByMoreThanXPercent == null)
            {
                // Null means no limit.
                return "Any";
            }

            // P2 multiplies by 100, so 0.015 shows as 1.50 % in the current culture.
            return dontMoveBookByMoreThanXPercent.Value.ToString("P2");

        }

        public static string GetTimeToTimeSpanString(DateTime? time)
        {
            TimeSpan ts = new TimeSpan();
            if (time != null)
            {
                // DateTime.UtcNow is subtracted, so the argument is expected in UTC. A past time
                // gives a negative span, which is passed on unchanged.
                ts = time.Value - DateTime.UtcNow;
            }

            // A null time, or one exactly equal to now, leaves a zero span and shows "-".
            if (ts.Ticks != 0)
            {
               return TimeUtils.GetTimeStringFromSpan(ts);
            }

            return "-";
        }

        public static string GetTimeAgoString(DateTime time)
        {
            // Compares local calendar dates; ToLocalTime treats an Unspecified kind as UTC.
            if(time.ToLocalTime().Date == DateTime.Today)
            {
                return "Today";
            }

            if(time.ToLocalTime().Date == DateTime.Today.AddDays(-1))
            {
                return "Yesterday";
            }

            var result = $"";
            var i = 2;

            // Walks back one day at a time from 2 days ago. A date 5 days back stops at i = 5 and
            // gives "5 days ago". Once i reaches 10 the loop gives up with ">10 days ago", which
            // also covers future dates.
            while(time.ToLocalTime().Date != DateTime.Today.AddDays(-1 * i))
            {
                i++;

                if (i > 9)
                {
                    result = ">";
                    break;
                }
            }
           
            return result + $"{i} days ago";
        }

        public static string GetTimeString(DateTime? time)
        {
            if(time == null)
            {
                return "-";
            }

            // "T" is the culture's long time pattern, and the day label follows it.
            return  time.Value.ToLocalTime().ToString("T") + " "+ GetTimeAgoString(time.Value);            
        }

        public static string GetVariabilityFromDecimal(decimal? value)
        {
            if(value == null) return "None";
            // Thresholds are inclusive, and zero or negative values count as Little.
            if (value <= 0.01M) return "Little";
            if(value <= 0.05M) return "Moderate";
            return "Significant";
        }

        public static bool CanGetFeedBackAndParamsFromCachedAlgo(ISessionAlgo cachedAlgo, out ExecutionAlgoFeedbackDTO feedBack, out ExecutionAlgoParameters parameters)
        {
            // Both out values are assigned even when false is returned, so callers should check
            // the result before using them.
            parameters =  cachedAlgo.GetParamsBase();
            feedBack = cachedAlgo.GetFeedbackBase();
            if (parameters == null || feedBack == null)
            {
                return false;
            }

            return true;
        }

        public static string FormatSlippage(decimal? avgEntry, decimal? price, BuySell buySell)
        {
            return FormatSlippage(CalculateSlippageInBasisPoints(avgEntry, price, buySell));
        }

        public static string FormatSlippage(decimal? slippage)
        {
            if (slippage == null) return "-";
            // The sign is always written, so zero shows "+0 bps". The magnitude is rounded to two
            // places before ToNiceNumber formats it.
            return (slippage < 0 ? "-" : "+") + Math.Round(Math.Abs(slippage.Value), 2).ToNiceNumber() +" bps";
        }

        public static string RoundPercentageForDisplay(decimal value)
        {
            // Rounds to six places, then lets TrimDecimal report the decimals left. Two fewer are
            // shown because P multiplies by 100, so 0.1234 with 4 decimals prints as 12.34 %.
            value = Math.Round(value, 6);
            value = NumberUtils.TrimDecimal(value, out int desiredDecimals);
            return value.ToString($"P{Math.Max(0, desiredDecimals - 2)}");
        }

        public static string GetDisplayText(this AlgoButtonText buttonText)
        {
            switch (buttonText)
            {
                // Two-word captions are split with CRLF so they wrap onto two lines. Other values,
                // such as Start or SendLogs, fall back to the enum name.
                case AlgoButtonText.CancelOrders:
                    return "Cancel\r\nOrders";
                case AlgoButtonText.LoadAccount:
                    return "Load\r\nAccount";
                case AlgoButtonText.Loading:
                    return "Loading...";
                case AlgoButtonText.LoadError:
                    return "Loading\r\nFailed";
                default:
                    return buttonText.ToString();
            }
        }
    }
}
