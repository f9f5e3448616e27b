/*
 * Turns an execution algo's parameters and feedback into label/value rows for a WinForms algo
 * information panel. It also checks an algo before launch and loads API-key accounts, using
 * dialogs for both. The public Create* methods take an ISessionAlgo and read its parameters and
 * feedback. They build a PriceQuantityHelper holding step sizes and currencies, then pass these to
 * private builders, which format values through AlgoUIHelper and colour them with theme colours.
 * Algos loaded from cache take a separate path, decided by WasLoadedFromCache and
 * CanGetFeedBackAndParamsFromCachedAlgo. Shared state lives only in the UserSettings.Instance and
 * WinFormsServiceProvider singletons, which are read on each call.
 */
namespace Sandwich.PortfolioManager.Forms.Algos;
using System.Diagnostics;
using Microsoft.IdentityModel.Tokens;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.Enums;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities.Algos;
using MITEVEX.WebService.Models;
using static Sandwich.Theming.ThemeColors;

/// <summary>
/// Holds no fields of its own, so every call rebuilds its rows from the algo, the settings and the
/// service singletons. Each returned list keeps the order in which its rows are added.
/// </summary>
public static class WinFormsAlgoUIHelper
{

    #region Arrow Drag

    /// <summary>
    /// Looks up the AdaptiveChase defaults for the given aggression level on every call, so a
    /// change to the user settings applies on the next drag. Only the max-order-size percentage is
    /// taken from those defaults; the quantity, minimum value and instrument pass through
    /// unchanged.
    /// </summary>
    public static decimal GetMaxClipSizeFromAggressionLevel(
        AggressionLevel level,
        decimal qty,
        decimal minValueInDefaultQuantityCurrency,
        AccountInstrumentDTO accountInstrument)
        => AlgoUIHelper.GetMaxClipSizeFromMaxOrderSizePercentageOfTotal(
            UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level).MaxOrderSizePercentageOfTotal,
            qty,
            minValueInDefaultQuantityCurrency,
            accountInstrument);


    /// <summary>
    /// Mirrors the max-clip method but passes the min-order-size percentage from the same per-level
    /// defaults to the shared helper.
    /// </summary>
    public static decimal GetMinClipSizeFromAggressionLevel(
        AggressionLevel level,
        decimal qty,
        decimal minValueInDefaultQuantityCurrency,
        AccountInstrumentDTO accountInstrument)
        => AlgoUIHelper.GetMinClipSizeFromAggressionLevel(
            UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level).MinOrderSizePercentageOfTotal,
            qty,
            minValueInDefaultQuantityCurrency,
            accountInstrument);


    /// <summary>
    /// Passes the per-level orderbook distance in basis points, together with the given price, to
    /// the shared helper that works out the level.
    /// </summary>
    public static decimal GetOrderbookLevelFromAgressionLevel(AggressionLevel level, decimal price)
        => AlgoUIHelper.GetOrderbookLevelFromAgressionLevel(
            UserSettings.Instance.AdaptiveChaseSettings.GetDefault(level).OrderbookLevelInBps,
            price);

    #endregion Arrow Drag

    #region Algo Information Panel

    /// <summary>
    /// Builds the four timing rows in the order Created, Started Running, Finished Running,
    /// Duration. A null algo gives an empty list.
    /// </summary>
    private static List<AlgoDetailDisplayPair> GetTime(ISessionAlgo? algo)
    {
        var displayPairs = new List<AlgoDetailDisplayPair>();

        if (algo == null)
        {
            return displayPairs;
        }

        var info = algo.GetAlgoInfo();

        var created = AlgoUIHelper.GetTimeString(info.CreatedUTC);
        var started = AlgoUIHelper.GetTimeString(info.StartedUTC);
        var ended = AlgoUIHelper.GetTimeString(info.EndedUTC);

        // A default TimeSpan is zero ticks. It stays zero when the algo never started or came from
        // cache, and the Duration row then shows "-".
        var span = new TimeSpan();

        // Duration is worked out only for live algos that have started; cached algos keep "-" even
        // when they have start and end times. If the algo started at 10:00 and ended at 10:45, the
        // span is 45 minutes. If it started at 10:00 and is still running at 10:20, the span is
        // measured against UtcNow, so it reads 20 minutes and grows on each refresh.
        if (info.StartedUTC.HasValue && !algo.WasLoadedFromCache())
        {
            span = info.EndedUTC.HasValue ? (info.EndedUTC.Value - info.StartedUTC.Value) : (DateTime.UtcNow - info.StartedUTC.Value);
        }

        var runningTime = span.Ticks == 0 ? "-" : TimeUtils.GetTimeStringFromSpan(span);

        // The rows are added in display order, which differs from the numbering of the variables:
        // Finished is added before Duration.
        AlgoDetailDisplayPair displayPair1 = new("Created", created);

        displayPairs.Add(displayPair1);

        AlgoDetailDisplayPair displayPair2 = new("Started Running", started);

        displayPairs.Add(displayPair2);

        AlgoDetailDisplayPair displayPair4 = new("Finished Running", ended);

        displayPairs.Add(displayPair4);

        AlgoDetailDisplayPair displayPair3 = new("Duration", runningTime);

        displayPairs.Add(displayPair3);

        return displayPairs;
    }

    /// <summary>
    /// Chooses the historical or the live layout from the algo's cache flag.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateGroupedOrders(ISessionAlgo algo)
        => CreateGroupedOrders(algo, algo.WasLoadedFromCache());

    /// <summary>
    /// Historical algos give four counts taken from the stored feedback. Live algos give two
    /// feedback counts, then three counts taken from the current order list, so five rows in all.
    /// </summary>
    private static List<AlgoDetailDisplayPair> CreateGroupedOrders(ISessionAlgo sessionAlgo, bool isHistorical)
    {
        var displayPairs = new List<AlgoDetailDisplayPair>();

        if (sessionAlgo == null) { return displayPairs; }

        ExecutionAlgoFeedbackDTO feedback;
        ExecutionAlgoParameters parameters;

        if (isHistorical)
        {
            // If a cached algo lacks parameters or feedback, the result is an empty list instead
            // of partial rows.
            if (!sessionAlgo.CanGetFeedBackAndParamsFromCachedAlgo(out feedback, out parameters))
            {
                return displayPairs;
            }

            // Counts use "N0", so large numbers get group separators and no decimals, e.g. 12345
            // shows as "12,345" under en-US culture.
            displayPairs.Add(new("Placed", feedback.TotalNumberOfOrdersPlaced.ToString("N0")));

            displayPairs.Add(new("Failed", feedback.NumberOfFailedOrders.ToString("N0")));

            displayPairs.Add(new("Successful", feedback.NumberOfSuccessfulOrders.ToString("N0")));

            displayPairs.Add(new("Unknown", feedback.NumberOfUnknownOrders.ToString("N0")));

            return displayPairs;
        }

        // Live algos have no stored success or unknown counts here; the order states listed by
        // GroupOrders take their place.
        feedback = sessionAlgo.GetFeedbackBase();

        displayPairs.Add(new("Placed", feedback.TotalNumberOfOrdersPlaced.ToString("N0")));

        displayPairs.Add(new("Failed", feedback.NumberOfFailedOrders.ToString("N0")));

        var orders = GroupOrders(sessionAlgo.GetOrders());

        displayPairs.AddRange(orders);

        return displayPairs;
    }
    /// <summary>
    /// Builds progress rows chosen by the feedback's runtime type. Cached algos and feedback types
    /// with no progress fields get an empty list.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateProgressUpdate(ISessionAlgo sessionAlgo)
    {
        var displayPairs = new List<AlgoDetailDisplayPair>();
        if (sessionAlgo == null) { return displayPairs; };
        // Cached algos get no progress rows at all, because their next-placement and remaining
        // times would no longer describe a running algo.
        if (sessionAlgo.WasLoadedFromCache()) { return displayPairs; }

        var feedback = sessionAlgo.GetFeedbackBase();
        var parameters = sessionAlgo.GetParamsBase();

        // The type tests run one after another and the first match returns. A feedback type that
        // matched two of these tests would only ever show the first one's rows.
        if (feedback is TimeSliceFeedbackDTO tsf)
        {
            var finalPlacementTime = tsf.FinalOrderPlacementTimeUTC;
            // Shows the time left until the final order placement, as formatted by the shared
            // helper from the UTC timestamp.
            AlgoDetailDisplayPair displayPair1 = new("Time Remaining", AlgoUIHelper.GetTimeToTimeSpanString(finalPlacementTime));
            displayPairs.Add(displayPair1);

            var nextPlacementTime = tsf.NextOrderPlacementTimeUTC;
            AlgoDetailDisplayPair displayPair2 = new("Next Placement", AlgoUIHelper.GetTimeToTimeSpanString(nextPlacementTime));
            displayPairs.Add(displayPair2);

            // Stays "-" when no next size is known. Otherwise the absolute value is shown, so a
            // sell algo's negative size appears positive, followed by the instrument's default
            // quantity currency.
            string nextOrderSize = "-";
            if (tsf.NextOrderPlacementSize.HasValue)
            {
                nextOrderSize = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(tsf.NextOrderPlacementSize.Value))) + " " + parameters.AccountInstrument.GetDefaultQuantityCurrency();
            }

            AlgoDetailDisplayPair displayPair3 = new("Next Order Quantity", nextOrderSize);
            displayPairs.Add(displayPair3);

            return displayPairs;
        }

        if (feedback is POVFeedbackDTO povf)
        {
            string marketVol = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(povf.MarketVolume)) + " " + parameters.AccountInstrument.GetDefaultQuantityCurrency();
            AlgoDetailDisplayPair displayPair1 = new("Market Volume", marketVol);
            displayPairs.Add(displayPair1);

            // The rate is made absolute and formatted with "P2"; 0.0534 shows as "5.34%" under
            // en-US culture.
            var prc = Math.Abs(povf.RealisedParticipationRate);
            string participate = prc.ToString("P2");
            AlgoDetailDisplayPair displayPair2 = new("Realised Participate Rate", participate);
            displayPairs.Add(displayPair2);

            string volIninterval = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(povf.VolumeInLatestInterval)) + " " + parameters.AccountInstrument.GetDefaultQuantityCurrency();
            AlgoDetailDisplayPair displayPair3 = new("Volume in Latest Interval", volIninterval);
            displayPairs.Add(displayPair3);

            var nextPlacementTime = povf.NextOrderPlacementTimeUTC;
            AlgoDetailDisplayPair displayPair4 = new("Next Placement", AlgoUIHelper.GetTimeToTimeSpanString(nextPlacementTime));
            displayPairs.Add(displayPair4);

            return displayPairs;
        }

        // Scale, Swarm and LimitChase feedback return at once with no rows, so the later type
        // tests are not reached for them.
        if (feedback is ScaleFeedbackDTO sf)
        {
            return displayPairs;
        }

        if (feedback is SwarmFeedbackDTO swarmf)
        {
            return displayPairs;
        }

        if (feedback is LimitChaseFeedbackDTO LimitChasef)
        {
            return displayPairs;
        }

        if (feedback is IcebergFeedbackDTO icef)
        {
            string nextOrderSize = "-";

            if (icef.NextOrderPlacementSize.HasValue)
            {
                nextOrderSize = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(icef.NextOrderPlacementSize.Value))) + " " + parameters.AccountInstrument.GetDefaultQuantityCurrency();
            }

            AlgoDetailDisplayPair displayPair3 = new("Next Order Quantity", nextOrderSize);
            displayPairs.Add(displayPair3);

            return displayPairs;
        }

        if (feedback is AdaptiveChaseFeedbackDTO aof)
        {
            // Adds a heading row with an empty value so that the two prices below read as values
            // taken at the snapshot.
            displayPairs.Add(new("At Snapshot", ""));

            // A missing price step size falls back to 1 here, so the reference price is rounded to
            // whole units of the quote currency.
            var refPricestr = AlgoUIHelper.GetPriceString(aof.ReferencePrice, parameters.AccountInstrument.PriceStepSize ?? 1, parameters.AccountInstrument.QuoteCurrency);

            displayPairs.Add(new("Reference Price", refPricestr));

            var bestPriceStr = AlgoUIHelper.GetPriceString(aof.BestPrice, parameters.AccountInstrument.PriceStepSize ?? 1, parameters.AccountInstrument.QuoteCurrency);

            displayPairs.Add(new("Best Price", bestPriceStr));

            return displayPairs;
        }

        if (feedback is WickCatcherFeedbackDTO wcf)
        {
            // Adds a heading row with an empty value, grouping the reference price under the last
            // interval.
            displayPairs.Add(new("At Last Interval", ""));

            var refPricestr = AlgoUIHelper.GetPriceString(wcf.ReferencePrice, parameters.AccountInstrument.PriceStepSize ?? 1, parameters.AccountInstrument.QuoteCurrency);

            // No return here, so WickCatcher falls through to the final return with its two rows.
            displayPairs.Add(new("Reference Price", refPricestr));
        }

        // Any feedback type not tested above also ends here with whatever rows were added, which
        // for unmatched types is none.
        return displayPairs;
    }
    /// <summary>
    /// Builds the parameter rows for a session algo. A cached algo must have both parameters and
    /// feedback, or the list comes back empty.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateParametersDisplayList(ISessionAlgo algo)
    {
        List<AlgoDetailDisplayPair> displayPairs = new();

        if (algo == null) { return displayPairs; };

        var helper = new PriceQuantityHelper();
        var prms = algo.GetParamsBase();

        // For cached algos the parameters are overwritten by the out value of the cache check. The
        // list is empty if that check finds either the parameters or the feedback missing.
        if (algo.WasLoadedFromCache() && !algo.CanGetFeedBackAndParamsFromCachedAlgo(out var _, out prms))
        {
            return displayPairs;
        }

        // Without an instrument, the helper keeps its defaults: empty currencies and step sizes of
        // 0.00001.
        if (prms.AccountInstrument != null)
        {
            helper.PriceCurrency = prms.AccountInstrument.QuoteCurrency;
            // The "??" keeps the 0.00001 default only when the instrument has no step size. Any
            // value the instrument does supply is used as-is.
            helper.PriceStepSize = prms.AccountInstrument.PriceStepSize ?? helper.PriceStepSize;
            helper.QuantityCurrency = prms.AccountInstrument.GetDefaultQuantityCurrency();
            helper.QuantityStepSize = prms.AccountInstrument.QuantityStepSize ?? helper.QuantityStepSize;
        }

        return GetParameters(prms, helper);
    }
    /// <summary>
    /// Entry point for parameters that are not tied to a session algo. A null instrument leaves the
    /// currencies blank and the step sizes at their defaults.
    /// </summary>
    public static List<AlgoDetailDisplayPair> GetParameters(ExecutionAlgoParameters parameters, ISWInstrument? instrument)
    {
        PriceQuantityHelper helper = new();

        if (instrument != null)
        {
            helper.PriceCurrency = instrument.QuoteCurrency;
            helper.PriceStepSize = instrument.PriceStepSize ?? helper.PriceStepSize;
            helper.QuantityCurrency = instrument.GetDefaultQuantityCurrency();
            helper.QuantityStepSize = instrument.QuantityStepSize ?? helper.QuantityStepSize;
        }

        return GetParameters(parameters, helper);
    }

    /// <summary>
    /// Shared builder behind both GetParameters overloads. Total Volume always comes first and
    /// Reduce Only always comes last. The rows between them depend on the parameter subtype, and a
    /// subtype not listed here gets only those two rows.
    /// </summary>
    private static List<AlgoDetailDisplayPair> GetParameters(ExecutionAlgoParameters prms, PriceQuantityHelper helper)
    {
        List<AlgoDetailDisplayPair> displayPairs = new();

        var quantityCurrency = helper.QuantityCurrency;
        var priceCurrency = helper.PriceCurrency;

        var quantityStepSize = helper.QuantityStepSize;
        var priceStepSize = helper.PriceStepSize;

        // The quantity is shown as an absolute value, and the colour carries the side. Buy is
        // green, while Sell or any other side is red.
        string orderQty = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(prms.TotalOrderQuantity))) + " " + quantityCurrency;

        AlgoDetailDisplayPair displayPair1 = new("Total Volume", orderQty);
        displayPair1.ValueLabelColor = (prms.BuySell == BuySell.Buy) ? PositiveGreen : NegativeRed;
        displayPairs.Add(displayPair1);

        if (prms is TimeSliceParams ts)
        {
            // Seconds are converted to an int before the TimeSpan is built; 5400 gives a 1 hour 30
            // minute span. Convert.ToInt32 throws OverflowException for values outside the int
            // range.
            var time = TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, Convert.ToInt32(ts.TotalTimeSpanInSeconds)));
            AlgoDetailDisplayPair displayPair2 = new("Total Timespan", time);
            displayPairs.Add(displayPair2);

            var clips = ts.NumberOfClips;
            AlgoDetailDisplayPair displayPair3 = new("Number of Clips", clips.ToString("N0"));
            displayPairs.Add(displayPair3);
            AlgoDetailDisplayPair displayPair4 = new("Clip Size", AlgoUIHelper.GetIndividualQuantityStringWihCurrency(ts.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
            displayPairs.Add(displayPair4);

            // The "≈" marks the interval as approximate, since the seconds are rounded to a whole
            // number and interval randomness may vary the real spacing.
            var clipTime = "≈" + TimeUtils.GetTimeStringFromSpan(new(0, 0, Convert.ToInt32(ts.TimeIntervalInSeconds)));
            AlgoDetailDisplayPair displayPair5 = new("Time Interval", clipTime);
            displayPairs.Add(displayPair5);

            var sizeVari = AlgoUIHelper.GetVariabilityFromDecimal(ts.SizeVariability);
            AlgoDetailDisplayPair displayPair6 = new("Size Randomness", sizeVari);
            displayPairs.Add(displayPair6);

            var timeVari = AlgoUIHelper.GetVariabilityFromDecimal(ts.TimeVariability);
            AlgoDetailDisplayPair displayPair7 = new("Interval Randomness", timeVari);
            displayPairs.Add(displayPair7);
            // Limit maps to "Maker" and Mix to "Mix". Every other order type, including market,
            // shows as "Taker".
            var orderType = "Taker";
            if (ts.OrderType == TimeSliceOrderTypes.Limit)
            {
                orderType = "Maker";
            }
            else if (ts.OrderType == TimeSliceOrderTypes.Mix)
            {
                orderType = "Mix";
            }
            AlgoDetailDisplayPair displayPair8 = new("Order Type", orderType);
            displayPairs.Add(displayPair8);

            var MaxSlippage = AlgoUIHelper.GetMaxSlippageString(ts.MaxSlippage);
            AlgoDetailDisplayPair displayPair9 = new("Max Slippage", MaxSlippage);
            displayPairs.Add(displayPair9);

            AlgoDetailDisplayPair displayPair10 = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(ts.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair10);

            AlgoDetailDisplayPair displayPair11 = new("Would Fill", AlgoUIHelper.RoundToPriceLimitWithCurrency(ts.WouldFillPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair11);
        }
        else if (prms is POVParams pov)
        {
            AlgoDetailDisplayPair displayPair2 = new("Participation Rate", pov.ParticipationRate.ToString("P2"));
            displayPairs.Add(displayPair2);

            // IntervalInSeconds is passed straight to the TimeSpan constructor; 90 becomes a span
            // of 1 minute 30 seconds before formatting.
            AlgoDetailDisplayPair displayPair3 = new("Interval/Cadence", TimeUtils.GetTimeStringFromSpan(new(0, 0, pov.IntervalInSeconds)));
            displayPairs.Add(displayPair3);

            var timeVari = AlgoUIHelper.GetVariabilityFromDecimal(pov.TimeVariability);
            AlgoDetailDisplayPair displayPair5 = new("Interval Randomness", timeVari);
            displayPairs.Add(displayPair5);

            var orderType = "Taker";
            if (pov.OrderType == POVOrderTypes.Limit)
            {
                orderType = "Maker";
            }
            else if (pov.OrderType == POVOrderTypes.Mix)
            {
                orderType = "Mix";
            }

            AlgoDetailDisplayPair displayPair6 = new("Order Type", orderType);
            displayPairs.Add(displayPair6);

            var MaxSlippage = AlgoUIHelper.GetMaxSlippageString(pov.MaxSlippage);
            AlgoDetailDisplayPair displayPair7 = new("Max Slippage", MaxSlippage);
            displayPairs.Add(displayPair7);

            AlgoDetailDisplayPair displayPair8 = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(pov.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair8);

            AlgoDetailDisplayPair displayPair9 = new("Would Fill", AlgoUIHelper.RoundToPriceLimitWithCurrency(pov.WouldFillPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair9);
        }
        else if (prms is ScaleParams scale)
        {
            var clips = scale.NumberOfClips;
            AlgoDetailDisplayPair displayPairClips = new("Number of Clips", clips.ToString("N0"));
            displayPairs.Add(displayPairClips);

            AlgoDetailDisplayPair displayPair2 = new("Clip Size", AlgoUIHelper.GetIndividualQuantityStringWihCurrency(scale.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
            displayPairs.Add(displayPair2);

            AlgoDetailDisplayPair displayPair3 = new("Upper Price Bound", AlgoUIHelper.RoundToPriceLimitWithCurrency(scale.UpperPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair3);

            AlgoDetailDisplayPair displayPair4 = new("Lower Price Bound", AlgoUIHelper.RoundToPriceLimitWithCurrency(scale.LowerPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair4);

            // Only Uniform is named as such. Every other distribution type is shown as exponential
            // with its factor, e.g. "Exponential - Factor 2".
            var distType = scale.DistributionType == ScaleDistributionType.Uniform ? "Uniform" : $"Exponential - Factor {scale.DistributionFactor}";
            AlgoDetailDisplayPair displayPair5 = new("Distribution", distType);
            displayPairs.Add(displayPair5);

            // A check mark means the option is on and a cross means it is off. The same pattern is
            // used for Post Only and Reduce Only.
            var ns = scale.OffBook ? "✓" : "❌";
            displayPairs.Add(new("Off Book", ns));
        }
        else if (prms is SwarmParams swarm)
        {
            AlgoDetailDisplayPair displayPair2 = new("Number of Clips", $"{swarm.NumberOfClips:N0}");
            displayPairs.Add(displayPair2);

            AlgoDetailDisplayPair displayPair3 = new("Placement Speed", $"{swarm.OrdersPerSecond:N0} Clips / Sec");
            displayPairs.Add(displayPair3);

            AlgoDetailDisplayPair displayPair4 = new("Clip Size", AlgoUIHelper.GetIndividualQuantityStringWihCurrency(swarm.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
            displayPairs.Add(displayPair4);

            var sizeVari = AlgoUIHelper.GetVariabilityFromDecimal(swarm.SizeVariability);
            AlgoDetailDisplayPair displayPair5 = new("Size Randomness", sizeVari);
            displayPairs.Add(displayPair5);
        }
        else if (prms is LimitChaseParams lim)
        {
            AlgoDetailDisplayPair displayPair = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(lim.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair);

            // Shows the raw number of seconds with an "s" suffix, e.g. "15s", without going
            // through the time-span formatter.
            AlgoDetailDisplayPair displayPairFirst = new("Time Interval", lim.TimeIntervalSeconds.ToString() + "s");
            displayPairs.Add(displayPairFirst);

            // A missing chase distance shows as "0%". Otherwise "P2" formats it, so 0.0025 shows
            // as "0.25%" under en-US culture.
            AlgoDetailDisplayPair displayPair2 = new("Chase Distance", lim.ChaseDistance.HasValue ? lim.ChaseDistance.Value.ToString("P2") : "0%");
            displayPairs.Add(displayPair2);

            // The clip size bounds are optional; each row appears only when its value is set, so
            // the list can have zero, one or both of them.
            if (lim.MinOrderSize.HasValue)
            {
                var minOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(lim.MinOrderSize.Value))) + " " + quantityCurrency;
                displayPairs.Add(new("Min Clip Size", minOr));
            }

            if (lim.MaxOrderSize.HasValue)
            {
                var maxOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(lim.MaxOrderSize.Value))) + " " + quantityCurrency;
                displayPairs.Add(new("Max Clip Size", maxOr));
            }

            // A missing minimum chase size is formatted as zero, not omitted.
            AlgoDetailDisplayPair displayPair4 = new("Min Chase Size", AlgoUIHelper.GetIndividualQuantityStringWihCurrency(lim.MinChaseSize.GetValueOrDefault(), quantityStepSize, quantityCurrency));
            displayPairs.Add(displayPair4);
        }
        else if (prms is WickCatcherParams wick)
        {
            AlgoDetailDisplayPair displayPair = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(wick.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair);

            AlgoDetailDisplayPair displayPairFirst = new("Time Interval", wick.TimeIntervalSeconds.ToString() + "s");
            displayPairs.Add(displayPairFirst);

            AlgoDetailDisplayPair displayPair2 = new("Stalk Distance", wick.StalkDistance.ToString("P2"));
            displayPairs.Add(displayPair2);

            if (wick.MinOrderSize.HasValue)
            {
                var minOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(wick.MinOrderSize.Value))) + " " + quantityCurrency;
                displayPairs.Add(new("Min Clip Size", minOr));
            }

            if (wick.MaxOrderSize.HasValue)
            {
                var maxOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(wick.MaxOrderSize.Value))) + " " + quantityCurrency;
                displayPairs.Add(new("Max Clip Size", maxOr));
            }

            // The sensitivity is read from the UI dictionary key "PriceSensitivity". If the
            // dictionary is null, the key is absent or the text does not parse as a
            // WickCatcherSensitivityLevel, "Override" is shown. Enum.TryParse also accepts numeric
            // text.
            var sensitivity = wick.ConvenienceDictionaryForUserInterface != null && wick.ConvenienceDictionaryForUserInterface.TryGetValue("PriceSensitivity", out var priceSens) && Enum.TryParse<WickCatcherSensitivityLevel>(priceSens, out var priceSensi)
                ? priceSensi.ToString() : "Override";

            AlgoDetailDisplayPair displayPair3 = new("Price Sensitivity", sensitivity);
            displayPairs.Add(displayPair3);
        }
        else if (prms is IcebergParams ice)
        {
            AlgoDetailDisplayPair displayPair = new("Limit Price", AlgoUIHelper.RoundToPriceLimitWithCurrency(ice.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair);

            AlgoDetailDisplayPair displayPair2 = new("Number of Clips", ice.NumberOfClips.ToString("N0"));
            displayPairs.Add(displayPair2);

            AlgoDetailDisplayPair displayPair3 = new("Clip Size", AlgoUIHelper.GetIndividualQuantityStringWihCurrency(ice.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
            displayPairs.Add(displayPair3);

            var sizeVari = AlgoUIHelper.GetVariabilityFromDecimal(ice.SizeVariability);
            AlgoDetailDisplayPair displayPair5 = new("Size Randomness", sizeVari);
            displayPairs.Add(displayPair5);
        }
        else if (prms is SmartTWAPParams smartTWAP)
        {
            AlgoDetailDisplayPair displayPair2 = new("Total Timespan", TimeUtils.GetTimeStringFromSpan(new(0, 0, Convert.ToInt32(smartTWAP.TotalTimeSpanInSeconds))));
            displayPairs.Add(displayPair2);

            // "P0" rounds to a whole percent; 0.052 shows as "5%" under en-US culture.
            AlgoDetailDisplayPair displayPair3 = new("Deviation", smartTWAP.DeviationPercent.ToString("P0") ?? "");
            displayPairs.Add(displayPair3);

            var MaxSlippage = AlgoUIHelper.GetMaxSlippageString(smartTWAP.MaxSlippage);
            AlgoDetailDisplayPair displayPair4 = new("Max Slippage", MaxSlippage);
            displayPairs.Add(displayPair4);

            AlgoDetailDisplayPair displayPair5 = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(smartTWAP.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair5);

            AlgoDetailDisplayPair displayPair6 = new("Would Fill", AlgoUIHelper.RoundToPriceLimitWithCurrency(smartTWAP.WouldFillPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair6);
        }
        else if (prms is AdaptiveChaseParams aof)
        {
            // Uses the same lookup pattern as WickCatcher but reads the "Strategy" key, parsed as
            // an AggressionLevel; failure shows "Override".
            var strategy = aof.ConvenienceDictionaryForUserInterface != null && aof.ConvenienceDictionaryForUserInterface.TryGetValue("Strategy", out var strat) && Enum.TryParse<AggressionLevel>(strat, out var agg)
                ? agg.ToString() : "Override";

            AlgoDetailDisplayPair displayPairFirst = new("Strategy", strategy);
            displayPairs.Add(displayPairFirst);

            // The chase distance is rounded with the price step and labelled with the price
            // currency, so it is shown as a price amount.
            AlgoDetailDisplayPair displayPair2 = new("Orderbook Level", AlgoUIHelper.RoundToPriceLimitWithCurrency(aof.ChaseDistance, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair2);

            // AdaptiveChase bounds are not nullable, so both clip size rows are always added, as
            // absolute values with the quantity currency.
            var minOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(aof.MinOrderSize))) + " " + quantityCurrency;
            displayPairs.Add(new("Min Clip Size", minOr));

            var maxOr = NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(aof.MaxOrderSize))) + " " + quantityCurrency;
            displayPairs.Add(new("Max Clip Size", maxOr));

            AlgoDetailDisplayPair displayPair3 = new("Price Limit", AlgoUIHelper.RoundToPriceLimitWithCurrency(aof.LimitPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair3);

            AlgoDetailDisplayPair displayPair4 = new("Would Fill", AlgoUIHelper.RoundToPriceLimitWithCurrency(aof.WouldFillPrice, priceStepSize, priceCurrency));
            displayPairs.Add(displayPair4);

            // optional
            AlgoDetailDisplayPair displayPair5 = new("Lockout Period", aof.LockoutPeriod.HasValue == false ? "❌" : TimeUtils.GetTimeStringFromSpan(aof.LockoutPeriod.Value) ?? "");
            displayPairs.Add(displayPair5);

            var ns = aof.PostOnly ? "✓" : "❌";
            displayPairs.Add(new("Post Only", ns));
        }

        // Applies to every parameter subtype, so the Reduce Only row ends each list.
        string? reduceOnly = prms.ReduceOnly ? "✓" : "❌";

        displayPairs.Add(new("Reduce Only", reduceOnly));

        return displayPairs;
    }
    /// <summary>
    /// Uses the algo's current parameters and feedback directly, with no separate branch for cached
    /// algos. The step sizes and currencies come from GetPriceQuantityHelper.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreatePricesDiplayList(ISessionAlgo algo)
    {
        if (algo == null) { return []; };

        ExecutionAlgoParameters parameters = algo.GetParamsBase();

        return GetPrices(parameters, algo.GetFeedbackBase(), GetPriceQuantityHelper(parameters));
    }

    /// <summary>
    /// Get creates prices to user interface.
    /// </summary>
    /// <returns>average execution price, arrival price, sweep prices, market VWAP and TWAP</returns>
    private static List<AlgoDetailDisplayPair> GetPrices(
        ExecutionAlgoParameters parameters,
        ExecutionAlgoFeedbackDTO feedback,
        PriceQuantityHelper helper)
    {
        var displayPairs = new List<AlgoDetailDisplayPair>();

        var priceCurrency = helper.PriceCurrency;

        var priceStepSize = helper.PriceStepSize;

        // A local function that captures the step size and currency, so every price row is rounded
        // and labelled the same way.
        string GetPrice(decimal? value) => AlgoUIHelper.GetPriceString(value, priceStepSize, priceCurrency);

        var avgEntry = feedback.AverageExecutionPrice;
        var arrivalPrice = feedback.ArrivalPrice;
        var sweepPriceAlgo = feedback.SweepPriceAtAlgoStart;
        var sweepPriceLeft = feedback.PriceToSweepRemainder;
        var vwap = feedback.MarketVWAP;
        var twap = feedback.MarketTWAP;

        // The best price is picked from the execution, arrival, start sweep, VWAP and TWAP prices;
        // the sweep-remaining price is not a candidate. For a buy, the lowest present price wins,
        // and for a sell the highest.
        var bestPrice = GetBestPrice(parameters.BuySell, avgEntry, arrivalPrice, sweepPriceAlgo, vwap, twap);

        var isBest = new List<bool>();

        // Only the first row equal to the best price is flagged. Each later row checks that no
        // earlier one was flagged. For example, on a buy with average 100, arrival 101, VWAP 99.5
        // and TWAP 99.5, the best price is 99.5 and only the VWAP row is flagged.
        bool avgEntryIsBest = IsBest(avgEntry, bestPrice);
        isBest.Add(avgEntryIsBest);
        AlgoDetailDisplayPair displayPair1 = new("━Avg Exec Px", GetPrice(avgEntry)) { IsBest = avgEntryIsBest, ValueLabelColor = AlgoMetrics_AverageExecutionPriceForeColor };
        // Sets the same colour the initializer already set, so the row ends up with the
        // average-execution colour either way.
        displayPair1.ValueLabelColor = AlgoMetrics_AverageExecutionPriceForeColor;
        displayPairs.Add(displayPair1);

        bool arrivalPriceIsBest = !isBest.Contains(true) && IsBest(arrivalPrice, bestPrice);
        isBest.Add(arrivalPriceIsBest);
        AlgoDetailDisplayPair displayPair2 = new("┉Arrival Px", GetPrice(arrivalPrice)) { IsBest = arrivalPriceIsBest, ValueLabelColor = AlgoMetrics_ArrivalPriceForeColor };
        displayPairs.Add(displayPair2);

        bool sweepPriceAlgoIsBest = !isBest.Contains(true) && IsBest(sweepPriceAlgo, bestPrice);
        isBest.Add(sweepPriceAlgoIsBest);
        AlgoDetailDisplayPair displayPair3 = new("┉Sweep Px", GetPrice(sweepPriceAlgo)) { IsBest = sweepPriceAlgoIsBest, ValueLabelColor = AlgoMetrics_SweepPriceForeColor };
        displayPairs.Add(displayPair3);

        // The sweep-remaining row can still be flagged if its price equals the best price among
        // the others and no earlier row was flagged.
        bool sweepPriceLeftIsBest = !isBest.Contains(true) && IsBest(sweepPriceLeft, bestPrice);
        isBest.Add(sweepPriceLeftIsBest);
        AlgoDetailDisplayPair displayPair4 = new("━Sweep Remaining", GetPrice(sweepPriceLeft)) { IsBest = sweepPriceLeftIsBest, ValueLabelColor = AlgoMetrics_SweepRemainingPriceForeColor };
        displayPairs.Add(displayPair4);

        bool vwapIsBest = !isBest.Contains(true) && IsBest(vwap, bestPrice);
        isBest.Add(vwapIsBest);
        AlgoDetailDisplayPair displayPair5 = new("━Market VWAP", GetPrice(vwap)) { IsBest = vwapIsBest, ValueLabelColor = AlgoMetrics_MarketVWAPForeColor };
        displayPairs.Add(displayPair5);

        bool twapIsBest = !isBest.Contains(true) && IsBest(twap, bestPrice);
        isBest.Add(twapIsBest);
        AlgoDetailDisplayPair displayPair6 = new("━Market TWAP", GetPrice(twap)) { IsBest = twapIsBest, ValueLabelColor = AlgoMetrics_MarketTWAPForeColor };
        displayPairs.Add(displayPair6);

        return displayPairs;
    }
    /// <summary>
    /// Builds slippage rows for the algo's current parameters and feedback. A null algo gives an
    /// empty list.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreatePerformanceDisplayList(ISessionAlgo algo)
    {
        if (algo == null) { return new(); };

        ExecutionAlgoParameters parameters = algo.GetParamsBase();

        return GetPerformanceMetrics(parameters, algo.GetFeedbackBase(), GetPriceQuantityHelper(parameters));
    }

    /// <summary>
    /// Get creates prices to user interface.
    /// </summary>
    private static List<AlgoDetailDisplayPair> GetPerformanceMetrics(
        ExecutionAlgoParameters parameters,
        ExecutionAlgoFeedbackDTO feedback,
        PriceQuantityHelper helper)
    {
        // Each row compares the average execution price with one benchmark: arrival, start sweep,
        // market VWAP and market TWAP. The row is labelled by the benchmark and coloured by
        // GetSlippageColor.
        List<AlgoDetailDisplayPair> displayPairs = new()
        {
            // arrival slippage
            new("Arrival Price", AlgoUIHelper.FormatSlippage(feedback.AverageExecutionPrice, feedback.ArrivalPrice, parameters.BuySell))
            {
                ValueLabelColor = GetSlippageColor(feedback.AverageExecutionPrice, feedback.ArrivalPrice, parameters.BuySell)
            },

            // sweep slippage
            new("Sweep Price", AlgoUIHelper.FormatSlippage(feedback.AverageExecutionPrice, feedback.SweepPriceAtAlgoStart, parameters.BuySell))
            {
                ValueLabelColor = GetSlippageColor(feedback.AverageExecutionPrice, feedback.SweepPriceAtAlgoStart, parameters.BuySell)
            },

            // vwap slippage
            new("Market VWAP", AlgoUIHelper.FormatSlippage(feedback.AverageExecutionPrice, feedback.MarketVWAP, parameters.BuySell))
            {
                ValueLabelColor = GetSlippageColor(feedback.AverageExecutionPrice, feedback.MarketVWAP, parameters.BuySell)
            },

            // twap slippage
            new("Market TWAP", AlgoUIHelper.FormatSlippage(feedback.AverageExecutionPrice, feedback.MarketTWAP, parameters.BuySell))
            {
                ValueLabelColor = GetSlippageColor(feedback.AverageExecutionPrice, feedback.MarketTWAP, parameters.BuySell)
            }
        };

        return displayPairs;
    }
    /// <summary>
    /// Unlike CreateParametersDisplayList, a missing step size here becomes 0 through
    /// GetValueOrDefault, not the 0.00001 default. Without an instrument, all helper defaults stay
    /// as they are.
    /// </summary>
    private static PriceQuantityHelper GetPriceQuantityHelper(ExecutionAlgoParameters parameters)
    {
        PriceQuantityHelper helper = new();

        if (parameters.AccountInstrument != null)
        {
            helper.PriceCurrency = parameters.AccountInstrument.QuoteCurrency;
            helper.PriceStepSize = parameters.AccountInstrument.PriceStepSize.GetValueOrDefault();
            helper.QuantityCurrency = parameters.AccountInstrument.GetDefaultQuantityCurrency();
            helper.QuantityStepSize = parameters.AccountInstrument.QuantityStepSize.GetValueOrDefault();
        }

        return helper;
    }
    /// <summary>
    /// Prompts for the key file password if needed, then loads only the requested accounts into the
    /// service. An empty or null id list does nothing.
    /// </summary>
    public static async Task LoadAccounts(List<string> apiKeyUniqueIds)
    {
        if (apiKeyUniqueIds == null || apiKeyUniqueIds.Count == 0)
        {
            return;
        }

        // Duplicates are removed first, because the matched-account count is later compared with
        // the number of ids. ["a", "a", "b"] becomes ["a", "b"], and two matched keys then pass.
        apiKeyUniqueIds = apiKeyUniqueIds.Distinct().ToList();

        // Stops with an error dialog when no key file path is set or the file no longer exists on
        // disk.
        if (string.IsNullOrEmpty(WinFormsServiceProvider.KeyFileManager.FilePath)
            || !File.Exists(WinFormsServiceProvider.KeyFileManager.FilePath))
        {
            swMessageBox.Show("The API Key file could not be located.\r\n\r\nTo manage your accounts: Go to Keys -> Manage Keys\"",
                "No API Keyfile",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return;
        }

        // Repeats until the key file manager reports it is validated. A wrong password with Retry
        // asks again, and closing the prompt or choosing Cancel returns without loading anything.
        while (true)
        {
            if (!WinFormsServiceProvider.KeyFileManager.Validated)
            {
                // The form is disposed at the end of each loop pass, so a retry shows a fresh
                // prompt.
                using var frm = new frmTextFeedback("API Keyfile Password", "Password", true);

                var result = frm.ShowDialog();

                if (result != DialogResult.OK) { return; }

                if (!WinFormsServiceProvider.KeyFileManager.ValidatePassword(frm.TextFeedback))
                {
                    var dresult = swMessageBox.Show(
                        "Incorrect password.\r\nPlease try again.",
                        "Incorrect password",
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Error);

                    if (dresult != DialogResult.Retry) { return; }
                }
            }

            // This also covers a manager that was already validated before the call, which passes
            // without any prompt.
            if (WinFormsServiceProvider.KeyFileManager.Validated)
            {
                break;
            }
        }

        var accounts = WinFormsServiceProvider.KeyFileManager.GetKeys();

        if (accounts == null)
        {
            swMessageBox.Show(
                "Could not load account(s)",
                "Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return;
        }

        // The match must be exact: if any id has no key, or an id matches more than one key, the
        // counts differ and the load stops with an error.
        var accountFiltered = accounts.Where(x => apiKeyUniqueIds.Contains(x.UniqueId)).ToList();

        if (accountFiltered.Count != apiKeyUniqueIds.Count)
        {
            swMessageBox.Show(
                "The specified account could not be found in the selected API Key file.\r\n\r\nTo manange your accounts: Go to Keys -> Manage Keys",
                "Account not found",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            return;
        }

        // Each matched key is converted to an API key DTO and loaded in one call.
        await WinFormsServiceProvider.SubWay.LoadKeys(accountFiltered.Select(x => x.GetApiKeyDTO()).ToList());
    }
    /// <summary>
    /// Builds the fee rows from live feedback, showing "-" for any value that is missing.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateExchangeFeesDisplayList(ISessionAlgo algo)
    {
        if (algo == null) { return []; };

        List<AlgoDetailDisplayPair> displayPairs = new();

        var textColor = AlgoMetrics_PlainLabelValueForeColor;

        var feedback = algo.GetFeedbackBase();

        string amount = "-";

        if (feedback.ExchangeFeesPaidInUserCurrency.HasValue)
        {
            // If no currency was recorded when the algo was created, null or empty, the user's
            // current base currency labels the amount.
            var currency = feedback.UserCurrencyAtTimeOfCreation.IsNullOrEmpty() ?
                    UserSettings.Instance.UserBaseCurrency : feedback.UserCurrencyAtTimeOfCreation;

            amount = NumberUtils.ToNiceNumber(
                    NumberUtils.RoundDecimalForDisplay(feedback.ExchangeFeesPaidInUserCurrency.Value)) + " " + currency;
        }

        displayPairs.Add(new("Amount", amount) { ValueLabelColor = textColor });

        string basisPoints = "-";

        if (feedback.ExchangeFeesPaidInBasisPoints.HasValue)
        {
            // Basis points use "N2"; 3.456 shows as "3.46 bps".
            basisPoints = feedback.ExchangeFeesPaidInBasisPoints.Value.ToString("N2") + " bps";
        }

        displayPairs.Add(new("Basis Points", basisPoints) { ValueLabelColor = textColor });

        // "P2" formats the maker share, so 0.75 shows as "75.00%" under en-US culture. This row
        // has no explicit colour.
        string maker = feedback.MakerPercentage.HasValue ? feedback.MakerPercentage.Value.ToString("P2") : "-";

        displayPairs.Add(new("Maker Percentage", maker));

        return displayPairs;
    }

    /// <summary>
    /// Produces the timing rows from GetTime. A cached algo must also have both its parameters and
    /// its feedback available, or the list is empty.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateDurationInfoDiplayList(ISessionAlgo algo)
    {
        var displayPairs = new List<AlgoDetailDisplayPair>();

        if (algo == null) { return displayPairs; };

        var prms = algo.GetParamsBase();
        var feedback = algo.GetFeedbackBase();

        if (algo.WasLoadedFromCache() && !algo.CanGetFeedBackAndParamsFromCachedAlgo(out feedback, out prms))
        {
            return displayPairs;
        }

        displayPairs.AddRange(GetTime(algo));

        return displayPairs;
    }

    /// <summary>
    /// Shows the realised participation rate as an absolute value in a single Rate row.
    /// </summary>
    public static List<AlgoDetailDisplayPair> CreateParticipationDisplayList(ISessionAlgo algo)
    {
        var rate = AlgoUIHelper.RoundPercentageForDisplay(Math.Abs(algo.GetFeedbackBase().RealisedParticipationRate));

        return [new("Rate", rate)];
    }

    #endregion Algo Information Panel

    /// <summary>
    /// Maps a deviance fraction to a label: up to 0.03 is "Aggressive", up to 0.07 is "Neutral",
    /// and anything above is "Passive". For example, 0.05 gives "Neutral" and 0.1 gives "Passive".
    /// </summary>
    public static string GetAggressionFromDeviance(decimal deviance)
    {
        if (deviance <= 0.03m) { return "Aggressive"; }
        else if (deviance <= 0.07m) { return "Neutral"; }

        return "Passive";
    }

    /// <summary>
    /// Runs the algo-specific validation and decides whether the algo may start. Feedback is
    /// handled by precedence: NotSupported, then SystemRequirement, then Error, then Warning. The
    /// first category found returns false, except warnings, where the user chooses. The result is
    /// true only when there is no blocking feedback, or the user answers Yes to the warnings.
    /// </summary>
    public static async Task<bool> ValidateAlgo(ExecutionAlgoName algoName, ExecutionAlgoParameters prms)
    {
        var feedback = await GetValdidationFeedBack(algoName, prms);

        string message = "";

        var unsupported = feedback.Where(f => f.ValidationFeedbackType == MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.NotSupported).ToList();

        if (unsupported.Count > 0)
        {
            // Only the first unsupported message is shown, even if there are several.
            swMessageBox.Show(unsupported.First().Message, "Not Supported", MessageBoxButtons.OK,MessageBoxIcon.Error);

            return false;
        }

        var systemRequirement = feedback.Where(f => f.ValidationFeedbackType == MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.SystemRequirement).ToList();

        if (systemRequirement.Count > 0)
        {
            message = systemRequirement.First().Message;

            // Two actions are passed with the message box, in this order. The first opens a
            // Windows settings page and the second a help page, both through the shell.
            var buttonClicks = new Action[] {() =>
            {
                var psi = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "ms-settings:powersleep"
                };

                Process.Start(psi);
            },
            () =>
            {
                var psi = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "https://support.example/faqs/why-must-my-pc-not-be-allowed-to-go-to-sleep"
                };

                Process.Start(psi);
            }};

            swMessageBox.Show(message, buttonClicks, "System Requirement", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return false;
        }

        // When this point is reached, the message is still empty, because both earlier branches
        // return.
        var errors = feedback.Where(f => f.ValidationFeedbackType == MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.Error).ToList();

        if (errors.Count > 0)
        {
            // The wording follows the count. With 1 error the text starts "There was 1 error: ",
            // and with 3 it starts "There were 3 errors: ". Each message then follows on its own
            // paragraph.
            message = $"{message}There {(errors.Count() == 1 ? "was " : "were ")}{errors.Count}{(errors.Count() == 1 ? " error: " : " errors: ")}{Environment.NewLine}{Environment.NewLine}";

            foreach (var error in errors)
            {
                message += $"{error.Message}{Environment.NewLine}{Environment.NewLine}";
            }

            swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return false;
        }

        // Stays true when there are no warnings, so an algo with no feedback at all passes.
        var continueWithWarningsIfAny = true;

        var warnings = feedback.Where(f => f.ValidationFeedbackType == MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.Warning).ToList();

        if (warnings.Count > 0)
        {
            message = $"{message}There {(warnings.Count() == 1 ? "was " : "were ")}{warnings.Count}{(warnings.Count() == 1 ? " warning: " : " warnings: ")}{Environment.NewLine}{Environment.NewLine}";

            foreach (var warning in warnings)
            {
                message += $"{warning.Message}{Environment.NewLine}{Environment.NewLine}";
            }

            message += $"Would you like to continue?";

            // Only a Yes answer lets the algo continue; No returns false.
            continueWithWarningsIfAny = (swMessageBox.Show(message, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes);
        }

        return continueWithWarningsIfAny;
    }

    /// <summary>
    /// Calls the static Validate method of the named algo with the shared execution helper and an
    /// order-creation source. Any other algo name gets a single NotSupported entry, which
    /// ValidateAlgo shows and rejects.
    /// </summary>
    public static async Task<List<MITEVEX.Models.EngineModels.Algos.ValidationFeedback>> GetValdidationFeedBack(ExecutionAlgoName algoName, ExecutionAlgoParameters prms)
        => algoName switch
        {
            ExecutionAlgoName.Iceberg => await Iceberg.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.LimitChase => await LimitChase.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.POV => await POV.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.Scale => await Scale.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.SmartTWAP => await SmartTWAP.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.Swarm => await Swarm.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.TimeSlice => await TimeSlice.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.AdaptiveChase => await AdaptiveChase.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            ExecutionAlgoName.WickCatcher => await WickCatcher.Validate(prms, WinFormsServiceProvider.ExecutionAlgoHelper, OrderCreationSource.Sandwich),
            _ => new() { new() { ValidationFeedbackType = MITEVEX.Models.EngineModels.Algos.Execution.ValidationFeedbackType.NotSupported, Message = "Algo validation has not yet been built" } },
        };

    #region Private Helpers

    /// <summary>
    /// Counts orders by state. Open includes Untriggered orders. Orders in any other state are not
    /// counted, so the three numbers can add up to less than the number of orders.
    /// </summary>
    private static List<AlgoDetailDisplayPair> GroupOrders(List<SWOrderDTO> orders)
    {
        AlgoDetailDisplayPair displayPair1 = new("Open", orders.Where(o => o.OrderState == MITEVEX.Models.EngineModels.OrderState.Open || o.OrderState == MITEVEX.Models.EngineModels.OrderState.Untriggered).Count().ToString("N0"));
        AlgoDetailDisplayPair displayPair2 = new("Filled", orders.Where(o => o.OrderState == MITEVEX.Models.EngineModels.OrderState.Filled).Count().ToString("N0"));
        AlgoDetailDisplayPair displayPair3 = new("Cancelled", orders.Where(o => o.OrderState == MITEVEX.Models.EngineModels.OrderState.Cancelled).Count().ToString("N0"));

        return new()
        {
            displayPair1,
            displayPair2,
            displayPair3
        };
    }
    /// <summary>
    /// Equal values, including both null, are grey. For a buy, a benchmark above the average
    /// execution price is green; for a sell, a benchmark below it is green. Anything else is red.
    /// With a buy at average 100, a VWAP of 101 is green and 99 is red. When just one value is
    /// null, both lifted comparisons are false, so the result is red.
    /// </summary>
    private static Color GetSlippageColor(decimal? avgEntry, decimal? price, BuySell buySell)
        => price == avgEntry
            ? PlainTextGray
            : buySell == BuySell.Buy
                ? price > avgEntry ? PositiveGreen : NegativeRed
                : price < avgEntry ? PositiveGreen : NegativeRed;

    /// <summary>
    /// Values that are present are sorted ahead of nulls, then ascending for a buy or descending
    /// for a sell, and the first one is taken. Buy [101, null, 99.5] gives 99.5, and sell gives
    /// 101. An all-null or empty input gives null.
    /// </summary>
    private static decimal? GetBestPrice(BuySell buySell, params decimal?[] values) => buySell == BuySell.Buy
        ? values
            .OrderByDescending(x => x.HasValue)
            .ThenBy(x => x)
            .FirstOrDefault()
        : values
            .OrderByDescending(x => x.HasValue)
            .ThenByDescending(x => x)
            .FirstOrDefault();
    /// <summary>
    /// A missing price never counts as best, and neither does any price when there is no best
    /// price.
    /// </summary>
    private static bool IsBest(decimal? price, decimal? bestPrice)
    {
        if (!price.HasValue || !bestPrice.HasValue)
        {
            return false;
        }

        return price == bestPrice;
    }

    #endregion Private Helpers

    #region PriceQuantityHelper
    /// <summary>
    /// Carries the step sizes and currencies for one formatting pass. The defaults, 0.00001 step
    /// sizes and empty currencies, apply when no instrument value replaces them.
    /// </summary>
    private class PriceQuantityHelper
    {
        public decimal PriceStepSize { get; set; } = 0.00001m;

        public decimal QuantityStepSize { get; set; } = 0.00001m;

        public string PriceCurrency { get; set; } = "";

        public string QuantityCurrency { get; set; } = "";
    }
    #endregion PriceQuantityHelper

    /// <summary>
    /// A historical algo's parameters and last feedback; false when either is missing.
    /// </summary>
    static bool CanGetFeedBackAndParamsFromCachedAlgo(this ISessionAlgo cachedAlgo, out ExecutionAlgoFeedbackDTO feedBack, out ExecutionAlgoParameters parameters)
    {
        // Both out values are assigned before the check, so callers receive them even when the
        // method returns false.
        parameters = cachedAlgo.GetParamsBase();
        feedBack = cachedAlgo.GetFeedbackBase();
        return parameters != null && feedBack != null;
    }
}

