/*
 * Turns execution-algo state into ordered lists of label/value rows (AlgoDetailDisplayPair) for
 * the algo detail views. It also unlocks the API key file to load chosen accounts, and runs
 * pre-launch validation through message boxes. Live algos (ISessionAlgo) are read directly. Cached
 * algos (IHistoricAlgo) first have their parameters and feedback pulled from the concrete cached
 * type by CanGetFeedBackAndParamsFromCachedAlgo; any builder that does this returns an empty list
 * when that fails. Price and quantity text depend on a PriceQuantityHelper filled from the
 * instrument, which supplies currency suffixes and the step sizes that set decimal places.
 * Formatting helpers at the end turn null values into "-", "None" or "Any" rather than throwing.
 */
using Sandwich.CustomControls;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms.Algos
{
	public static class AlgoUIHelper
	{
		/// <summary>
		/// Public entry for the execution summary: returns an empty list for a null algo, otherwise
		/// the rows built by GetExecutionUpdate.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateExecutionUpdateDisplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();
			if (algo is null)
			{
				return result;
			}

			return GetExecutionUpdate(algo);
		}
		/// <summary>
		/// Builds rows in a fixed order: volumes, a blank spacer, average price (live algos only),
		/// sweep price, another spacer, then the four timing rows from GetTime. A cached algo whose
		/// parameters or feedback cannot be recovered yields an empty list.
		/// </summary>
		static List<AlgoDetailDisplayPair> GetExecutionUpdate(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			var parameters = algo.ParamsBase;
			var feedback = algo.FeedbackBase;

			// For cached algos, the ParamsBase and FeedbackBase read above are replaced by the
			// values held on the concrete cached type; the helper below and every row are then
			// built from those.
			if (algo is IHistoricAlgo cachedAlgo)
			{
				if (!CanGetFeedBackAndParamsFromCachedAlgo(cachedAlgo, out feedback, out parameters))
				{
					return result;
				}
			}

			// Step sizes fall back to 0 here when the instrument leaves them null, because
			// GetPriceQuantityHelper uses 0 rather than the helper's defaults.
			var helper = GetPriceQuantityHelper(parameters);
			var quantityCurrency = helper.QuantityCurrency;
			var priceCurrency = helper.PriceCurrency;
			var quantityStepSize = helper.QuantityStepSize;
			var priceStepSize = helper.PriceStepSize;

			// Math.Abs is applied, so the quantity appears without a sign whatever its sign in the
			// parameters.
			var totalVolume = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(parameters.TotalOrderQuantity)))} {quantityCurrency}";
			var totalVolumePair = new AlgoDetailDisplayPair("Total Volume", totalVolume);
			result.Add(totalVolumePair);

			// The fraction is scaled to a whole percent, e.g. an
			// UnfilledActiveVolumePercentOfTotal of 0.256 becomes 25.6 and rounds to "26%".
			var active = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(feedback.UnfilledActiveVolume)))} {quantityCurrency} ({Math.Round(Math.Abs(feedback.UnfilledActiveVolumePercentOfTotal * 100))}%)";
			var activeVolumePair = new AlgoDetailDisplayPair("Active Volume", active);
			result.Add(activeVolumePair);

			var filled = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(feedback.FilledVolume)))} {quantityCurrency} ({Math.Round(Math.Abs(feedback.PercentageofVolumeFilled * 100))}%)";
			var filledVolumePair = new AlgoDetailDisplayPair("Volume Filled", filled);
			filledVolumePair.ValueLabelColor = Theming.ThemeColors.LBL_ActiveLinkColor;
			result.Add(filledVolumePair);

			// The same blank pair instance is added twice as a visual separator, here and after
			// the sweep price.
			var spacerPair = new AlgoDetailDisplayPair("", "");
			result.Add(spacerPair);

			// Only live algos expose FillPrice, so cached algos get no "Average Price" row.
			if (algo is ISessionAlgo sessionAlgo)
			{
				var fillPrice = GetAveragePriceString(sessionAlgo);
				var averageExecutionPair = new AlgoDetailDisplayPair("Average Price", fillPrice);
				averageExecutionPair.ValueLabelColor = Theming.ThemeColors.LBL_ActiveLinkColor;
				result.Add(averageExecutionPair);
			}

			// The sweep price is rounded to the price step through NumberUtils.RoundToNearestValue
			// before formatting; a null sweep price shows "-".
			var sweepPrice = feedback.SweepPriceAtAlgoStart is null ? "-" : $"{NumberUtils.ToNiceNumber(NumberUtils.RoundToNearestValue(Math.Abs(feedback.SweepPriceAtAlgoStart.Value), priceStepSize))} {priceCurrency}";
			var sweepPricePair = new AlgoDetailDisplayPair("Sweep Price", sweepPrice);
			result.Add(sweepPricePair);

			result.Add(spacerPair);

			result.AddRange(GetTime(algo));

			return result;
		}
		/// <summary>
		/// Produces exactly four rows: Created, Started Running, Finished Running and Duration.
		/// Each defaults to "-" when the algo type or its timestamps give nothing.
		/// </summary>
		static List<AlgoDetailDisplayPair> GetTime(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();
			if (algo is null)
			{
				return result;
			}

			var created = "-";
			var running = "-";
			var ended = "-";
			// Live algos show local time of day plus a relative day word from GetTimeString, while
			// cached algos below use TimeUtils.DateFormatDefault.
			if (algo is ISessionAlgo sessionAlgo)
			{
				created = GetTimeString(sessionAlgo.CreatedUTC);
				running = GetTimeString(sessionAlgo.StartedUTC);
				ended = GetTimeString(sessionAlgo.EndedUTC);
			}
			else if (algo is IHistoricAlgo cachedAlgo)
			{
				created = cachedAlgo.CreatedUTC.ToLocalTime().ToString(TimeUtils.DateFormatDefault);
				running = cachedAlgo.StartedUTC is null ? "-" : cachedAlgo.StartedUTC.Value.ToLocalTime().ToString(TimeUtils.DateFormatDefault);
				ended = cachedAlgo.EndedUTC is null ? "-" : cachedAlgo.EndedUTC.Value.ToLocalTime().ToString(TimeUtils.DateFormatDefault);
			}

			// Duration is computed only for live algos that have started: end minus start once
			// ended, otherwise start to now, so a running algo's duration grows on each refresh.
			var span = new TimeSpan();
			if (algo.StartedUTC.HasValue && algo is ISessionAlgo)
			{
				span = algo.EndedUTC.HasValue ? (algo.EndedUTC.Value - algo.StartedUTC.Value) : DateTime.UtcNow - algo.StartedUTC.Value;
			}

			// A zero-tick span, which includes every cached algo and any live algo not yet
			// started, shows "-".
			var duration = span.Ticks == 0 ? "-" : TimeUtils.GetTimeStringFromSpan(span);

			var createdPair = new AlgoDetailDisplayPair("Created", created);
			result.Add(createdPair);

			var runningPair = new AlgoDetailDisplayPair("Started Running", running);
			result.Add(runningPair);

			var endedPair = new AlgoDetailDisplayPair("Finished Running", ended);
			result.Add(endedPair);

			var durationPair = new AlgoDetailDisplayPair("Duration", duration);
			result.Add(durationPair);

			return result;
		}
		/// <summary>
		/// Dispatches on runtime type; an algo that is neither live nor a HistoricAlgoBase,
		/// including null, gets an empty list.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateGroupedOrders(IExecutionAlgo algo)
		{
			if (algo is ISessionAlgo sessionAlgo)
			{
				return CreateGroupedOrders(sessionAlgo);
			}
			else if (algo is HistoricAlgoBase cachedAlgo)
			{
				return CreateGroupedOrders((IHistoricAlgo)cachedAlgo);
			}

			return new List<AlgoDetailDisplayPair>();
		}
		/// <summary>
		/// Live-algo order counts: "Placed" and "Failed" come from feedback when it exists, then
		/// the Open, Filled and Cancelled counts are tallied from the algo's own order list.
		/// </summary>
		static List<AlgoDetailDisplayPair> CreateGroupedOrders(ISessionAlgo sessionAlgo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (sessionAlgo is null)
			{
				return result;
			}

			var feedback = sessionAlgo.FeedbackBase;
			if (feedback != null)
			{
				result.Add(new AlgoDetailDisplayPair("Placed", feedback.TotalNumberOfOrdersPlaced.ToString("N0")));
				result.Add(new AlgoDetailDisplayPair("Failed", feedback.NumberOfFailedOrders.ToString("N0")));
			}

			// GroupOrders enumerates sessionAlgo.Orders three times, once per state bucket.
			result.AddRange(GroupOrders(sessionAlgo.Orders));

			return result;
		}
		/// <summary>
		/// Cached algos have no order list here, so all four counts come from the stored feedback;
		/// recovery failure returns an empty list.
		/// </summary>
		static List<AlgoDetailDisplayPair> CreateGroupedOrders(IHistoricAlgo historicalAlgo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (historicalAlgo is null)
			{
				return result;
			}

			ExecutionAlgoFeedback feedback;
			ExecutionAlgoParameters parameters;
			if (!CanGetFeedBackAndParamsFromCachedAlgo(historicalAlgo, out feedback, out parameters))
			{
				return result;
			}

			result.Add(new AlgoDetailDisplayPair("Placed", feedback.TotalNumberOfOrdersPlaced.ToString("N0")));
			result.Add(new AlgoDetailDisplayPair("Failed", feedback.NumberOfFailedOrders.ToString("N0")));
			result.Add(new AlgoDetailDisplayPair("Successful", feedback.NumberOfSuccessfulOrders.ToString("N0")));
			result.Add(new AlgoDetailDisplayPair("Unknown", feedback.NumberOfUnknownOrders.ToString("N0")));

			return result;
		}
		/// <summary>
		/// Only live algos have progress rows; cached and null algos get an empty list.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateProgressUpdate(IExecutionAlgo algo)
		{
			if (algo is ISessionAlgo sessionAlgo)
			{
				return CreateProgressUpdate(sessionAlgo);
			}

			return new List<AlgoDetailDisplayPair>();
		}
		/// <summary>
		/// Rows depend on the feedback's concrete type. TimeSlice, POV, Iceberg and AdaptiveChase
		/// feedback add rows; Scale, Swarm and LimitChase feedback, and any unmatched type, add
		/// none.
		/// </summary>
		static List<AlgoDetailDisplayPair> CreateProgressUpdate(ISessionAlgo sessionAlgo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (sessionAlgo is null)
			{
				return result;
			}

			// Time Remaining and Next Placement are countdowns from UTC now to the stored UTC
			// instants, formatted by GetTimeToTimeSpanString.
			if (sessionAlgo.FeedbackBase is TimeSliceFeedback timeSliceFeedback)
			{
				var time = timeSliceFeedback.FinalOrderPlacementTimeUTC;
				var durationPair = new AlgoDetailDisplayPair("Time Remaining", GetTimeToTimeSpanString(time));
				result.Add(durationPair);

				var nextOrderTime = timeSliceFeedback.NextOrderPlacementTimeUTC;
				var nextOrderPair = new AlgoDetailDisplayPair("Next Placement", GetTimeToTimeSpanString(nextOrderTime));
				result.Add(nextOrderPair);

				// A null next size shows "-"; otherwise the absolute size is shown with the
				// instrument's default quantity currency.
				var nextOrderQuantity = "-";
				if (timeSliceFeedback.NextOrderPlacementSize != null)
				{
					nextOrderQuantity = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(timeSliceFeedback.NextOrderPlacementSize.Value)))} {sessionAlgo.ParamsBase.AccountInstrument.DefaultQuantityCurrency}";
				}

				var nextOrderQuantityPair = new AlgoDetailDisplayPair("Next Order Quantity", nextOrderQuantity);
				result.Add(nextOrderQuantityPair);
			}
			else if (sessionAlgo.FeedbackBase is POVFeedback povFeedback)
			{
				// Market volume and latest-interval volume are shown without Math.Abs, unlike most
				// quantities in this class, so a negative value would keep its sign.
				var marketVolume = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(povFeedback.MarketVolume))} {sessionAlgo.ParamsBase.AccountInstrument.DefaultQuantityCurrency}";
				var mveAlgoDisplay = new AlgoDetailDisplayPair("Market Volume", marketVolume);
				result.Add(mveAlgoDisplay);

				// The rate is shown as an absolute percentage with two decimals, e.g. -0.1234
				// becomes 12.34 percent.
				var realisedParticipationRate = Math.Abs(povFeedback.RealisedParticipationRate).ToString("P2");
				var rpePair = new AlgoDetailDisplayPair("Realised Participate Rate", realisedParticipationRate);
				result.Add(rpePair);

				var volumeInLatestInterval = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(povFeedback.VolumeInLatestInterval))} {sessionAlgo.ParamsBase.AccountInstrument.DefaultQuantityCurrency}";
				var vliPair = new AlgoDetailDisplayPair("Volume in Latest Interval", volumeInLatestInterval);
				result.Add(vliPair);

				var nextOrderTime = povFeedback.NextOrderPlacementTimeUTC;
				var nextOrderPair = new AlgoDetailDisplayPair("Next Placement", GetTimeToTimeSpanString(nextOrderTime));
				result.Add(nextOrderPair);
			}
			else if (sessionAlgo.FeedbackBase is ScaleFeedback)
			{
			}
			else if (sessionAlgo.FeedbackBase is SwarmFeedback)
			{
			}
			else if (sessionAlgo.FeedbackBase is LimitChaseFeedback)
			{
			}
			else if (sessionAlgo.FeedbackBase is IcebergFeedback icebergFeedback)
			{
				// Same next-order-size formatting as the TimeSlice branch, with "-" when no size
				// is scheduled.
				var nextOrderQuantity = "-";
				if (icebergFeedback.NextOrderPlacementSize != null)
				{
					nextOrderQuantity = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(icebergFeedback.NextOrderPlacementSize.Value)))} {sessionAlgo.ParamsBase.AccountInstrument.DefaultQuantityCurrency}";
				}

				var nextOrderQuantityPair = new AlgoDetailDisplayPair("Next Order Quantity", nextOrderQuantity);
				result.Add(nextOrderQuantityPair);
			}
			else if (sessionAlgo.FeedbackBase is AdaptiveChaseFeedback adaptiveChaseFeedback)
			{
				// A label-only row with an empty value, used as a heading for the two snapshot
				// prices after it.
				result.Add(new AlgoDetailDisplayPair("At Snapshot", ""));

				// A null instrument price step falls back to 1, which gives prices formatted with
				// no decimal places.
				var refPrice = GetPriceString(adaptiveChaseFeedback.ReferencePrice, sessionAlgo.ParamsBase.AccountInstrument.PriceStepSize ?? 1m, sessionAlgo.ParamsBase.AccountInstrument.QuoteCurrency);
				result.Add(new AlgoDetailDisplayPair("Reference Price", refPrice));

				var bestprice = GetPriceString(adaptiveChaseFeedback.BestPrice, sessionAlgo.ParamsBase.AccountInstrument.PriceStepSize ?? 1m, sessionAlgo.ParamsBase.AccountInstrument.QuoteCurrency);
				result.Add(new AlgoDetailDisplayPair("Best Price", bestprice));
			}

			return result;
		}
		/// <summary>
		/// Builds the parameter rows for a live or cached algo. Unlike GetPriceQuantityHelper, step
		/// sizes keep the helper's 0.00001 defaults when the instrument leaves them null.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateParametersDisplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (algo is null)
			{
				return result;
			}

			var helper = new PriceQuantityHelper();

			var parameters = algo.ParamsBase;
			// Only the recovered parameters are used; the recovered feedback is discarded.
			if (algo is IHistoricAlgo cachedAlgo)
			{
				ExecutionAlgoFeedback feedback;
				if (!CanGetFeedBackAndParamsFromCachedAlgo(cachedAlgo, out feedback, out parameters))
				{
					return result;
				}
			}

			// Without an instrument, currencies stay empty strings and step sizes stay at the
			// defaults, so values print with no currency suffix.
			if (parameters.AccountInstrument is not null)
			{
				helper.PriceCurrency = parameters.AccountInstrument.QuoteCurrency;
				helper.PriceStepSize = parameters.AccountInstrument.PriceStepSize ?? helper.PriceStepSize;

				helper.QuantityCurrency = parameters.AccountInstrument.DefaultQuantityCurrency;
				helper.QuantityStepSize = parameters.AccountInstrument.QuantityStepSize ?? helper.QuantityStepSize;
			}

			return GetParameters(parameters, helper);
		}
		/// <summary>
		/// Public overload for callers that hold parameters and an instrument but no algo object,
		/// such as before a launch; it fills the helper the same way as
		/// CreateParametersDisplayList.
		/// </summary>
		public static List<AlgoDetailDisplayPair> GetParameters(ExecutionAlgoParameters parameters, SWInstrument instrument)
		{
			var helper = new PriceQuantityHelper();

			if (instrument is not null)
			{
				helper.PriceCurrency = instrument.QuoteCurrency;
				helper.PriceStepSize = instrument.PriceStepSize ?? helper.PriceStepSize;

				helper.QuantityCurrency = instrument.DefaultQuantityCurrency;
				helper.QuantityStepSize = instrument.QuantityStepSize ?? helper.QuantityStepSize;
			}

			return GetParameters(parameters, helper);
		}
		/// <summary>
		/// Emits Total Volume first, then rows specific to the parameter subtype, then Reduce Only,
		/// which every subtype gets. Unrecognised subtypes produce only the first and last rows.
		/// </summary>
		static List<AlgoDetailDisplayPair> GetParameters(ExecutionAlgoParameters prms, PriceQuantityHelper helper)
		{
			var result = new List<AlgoDetailDisplayPair>();

			var quantityCurrency = helper.QuantityCurrency;
			var priceCurrency = helper.PriceCurrency;
			var quantityStepSize = helper.QuantityStepSize;
			var priceStepSize = helper.PriceStepSize;

			var totalVolume = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(prms.TotalOrderQuantity)))} {quantityCurrency}";
            var totalVolumePair = new AlgoDetailDisplayPair("Total Volume", totalVolume);

			// Colour encodes side: Buy is green, and any other BuySell value, including Sell, is
			// red.
			totalVolumePair.ValueLabelColor = prms.BuySell == BuySell.Buy ? Theming.ThemeColors.PositiveGreen : Theming.ThemeColors.NegativeRed;
            result.Add(totalVolumePair);

            // Checked in declaration order, so an object matching several parameter types gets
            // only the first matching branch.
            if (prms is TimeSliceParams timeSliceParams)
			{
				// Seconds go through Convert.ToInt32 into a TimeSpan, e.g. 5400 seconds becomes
				// 1h30m before TimeUtils formats it.
				var totalTimeSpan = TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, Convert.ToInt32(timeSliceParams.TotalTimeSpanInSeconds)));
				var totalTimeSpanPair = new AlgoDetailDisplayPair("Total Timespan", totalTimeSpan);
				result.Add(totalTimeSpanPair);

				var numberOfClips = timeSliceParams.NumberOfClips;
				var numberOfClipsPair = new AlgoDetailDisplayPair("Number of Clips", $"{numberOfClips:N0}");
				result.Add(numberOfClipsPair);

				var individualQuantity = new AlgoDetailDisplayPair("Clip Size", GetIndividualQuantityString(timeSliceParams.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
				result.Add(individualQuantity);

				// The interval is prefixed with "≈" because TimeVariability can randomise the
				// actual spacing.
				var timeIntervalString = $"≈{TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, Convert.ToInt32(timeSliceParams.TimeIntervalInSeconds)))}";
				var timeInterval = new AlgoDetailDisplayPair("Time Interval", timeIntervalString);
				result.Add(timeInterval);

				// SizeVariability maps to Little, Moderate or Significant bands by
				// GetVariabilityFromDecimal; null shows "None".
				var sizeRandomness = GetVariabilityFromDecimal(timeSliceParams.SizeVariability);
				var sizeRandomnessPair = new AlgoDetailDisplayPair("Size Randomness", sizeRandomness);
				result.Add(sizeRandomnessPair);

				var intervalRandomness = GetVariabilityFromDecimal(timeSliceParams.TimeVariability);
				var intervalRandomnessPair = new AlgoDetailDisplayPair("Interval Randomness", intervalRandomness);
				result.Add(intervalRandomnessPair);

				// "Taker" is the fallback label for any OrderType that is neither Maker nor Mix.
				var orderType = "Taker";
				if (timeSliceParams.OrderType == TimeSliceOrderTypes.Maker)
				{
					orderType = "Maker";
				}
				else if (timeSliceParams.OrderType == TimeSliceOrderTypes.Mix)
				{
					orderType = "Mix";
				}
				var orderTypePair = new AlgoDetailDisplayPair("Order Type", orderType);
				result.Add(orderTypePair);

				var maxSlippage = GetMaxSlippageString(timeSliceParams.MaxSlippage);
				var maxSlippagePair = new AlgoDetailDisplayPair("Max Slippage", maxSlippage);
				result.Add(maxSlippagePair);

				var priceLimit = new AlgoDetailDisplayPair("Price Limit", RoundToPriceLimit(timeSliceParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(priceLimit);
			}
			else if (prms is POVParams POVParams)
			{
				// The rate is a fraction shown with two-decimal percent format, e.g. 0.1 shows as
				// 10.00 percent.
				var participationRatePair = new AlgoDetailDisplayPair("Participation Rate", POVParams.ParticipationRate.ToString("P2"));
				result.Add(participationRatePair);

				// IntervalInSeconds is passed straight to the TimeSpan constructor with no
				// Convert.ToInt32 step, unlike the TimeSlice fields.
				var intervalPair = new AlgoDetailDisplayPair("Interval/Cadence", TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, POVParams.IntervalInSeconds)));
				result.Add(intervalPair);

				var intervalRandomness = GetVariabilityFromDecimal(POVParams.TimeVariability);
				var intervalRandomnessPair = new AlgoDetailDisplayPair("Interval Randomness", intervalRandomness);
				result.Add(intervalRandomnessPair);

				var orderType = "Taker";
				if (POVParams.OrderType == POVOrderTypes.Maker)
				{
					orderType = "Maker";
				}
				else if (POVParams.OrderType == POVOrderTypes.Mix)
				{
					orderType = "Mix";
				}
				var orderTypePair = new AlgoDetailDisplayPair("Order Type", orderType);
				result.Add(orderTypePair);

				var maxSlippage = GetMaxSlippageString(POVParams.MaxSlippage);
				var maxSlippagePair = new AlgoDetailDisplayPair("Max Slippage", maxSlippage);
				result.Add(maxSlippagePair);

				var priceLimit = new AlgoDetailDisplayPair("Price Limit", RoundToPriceLimit(POVParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(priceLimit);


			}
			else if (prms is ScaleParams scaleParams)
			{
				var numberOfClips = scaleParams.NumberOfClips;
				var numberOfClipsPair = new AlgoDetailDisplayPair("Number of Clips", $"{numberOfClips:N0}");
				result.Add(numberOfClipsPair);

				var individualQuantity = new AlgoDetailDisplayPair("Clip Size", GetIndividualQuantityString(scaleParams.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
				result.Add(individualQuantity);

				var upperPricePair = new AlgoDetailDisplayPair("Upper Price Bound", RoundToPriceLimit(scaleParams.UpperPrice, priceStepSize, priceCurrency));
				result.Add(upperPricePair);

				var lowerPricePair = new AlgoDetailDisplayPair("Lower Price Bound", RoundToPriceLimit(scaleParams.LowerPrice, priceStepSize, priceCurrency));
				result.Add(lowerPricePair);

				// Anything other than Uniform is labelled exponential and shows the raw
				// DistributionFactor.
				var distributionString = scaleParams.DistributionType == ScaleDistributionType.Uniform ? "Uniform" : $"Exponential - Factor {scaleParams.DistributionFactor}";
				var distributionPair = new AlgoDetailDisplayPair("Distribution", distributionString);
				result.Add(distributionPair);

			}
			else if (prms is SwarmParams swarmParams)
			{
				var numberOfClips = swarmParams.NumberOfClips;
				var numberOfClipsPair = new AlgoDetailDisplayPair("Number of Clips", $"{numberOfClips:N0}");
				result.Add(numberOfClipsPair);

				var individualQuantity = new AlgoDetailDisplayPair("Clip Size", GetIndividualQuantityString(swarmParams.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
				result.Add(individualQuantity);

				var sizeRandomness = GetVariabilityFromDecimal(swarmParams.SizeVariability);
				var sizeRandomnessPair = new AlgoDetailDisplayPair("Size Randomness", sizeRandomness);
				result.Add(sizeRandomnessPair);
			}
			else if (prms is LimitChaseParams limptChaseParams)
			{
				var priceLimit = new AlgoDetailDisplayPair("Price Limit", RoundToPriceLimit(limptChaseParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(priceLimit);

				// A null chase distance is shown as "0%" rather than "None".
				var chaseDistance = new AlgoDetailDisplayPair("Chase Distance", limptChaseParams.Distance is null ? "0%" : limptChaseParams.Distance.Value.ToString("P2"));
				result.Add(chaseDistance);
			}
			else if (prms is IcebergParams icebergParams)
			{

				var limitPrice = new AlgoDetailDisplayPair("Limit Price", RoundToPriceLimit(icebergParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(limitPrice);

				var numberOfClips = icebergParams.NumberOfClips;
				var numberOfClipsPair = new AlgoDetailDisplayPair("Number of Clips", $"{numberOfClips:N0}");
				result.Add(numberOfClipsPair);

				var individualQuantity = new AlgoDetailDisplayPair("Clip Size", GetIndividualQuantityString(icebergParams.IndividualOrderQuantity, quantityStepSize, quantityCurrency));
				result.Add(individualQuantity);


				var sizeRandomness = GetVariabilityFromDecimal(icebergParams.SizeVariability);
				var sizeRandomnessPair = new AlgoDetailDisplayPair("Size Randomness", sizeRandomness);
				result.Add(sizeRandomnessPair);


			}
			else if (prms is SmartTWAPParams smartTWAPParams)
			{
				var totalTimeSpan = TimeUtils.GetTimeStringFromSpan(new TimeSpan(0, 0, Convert.ToInt32(smartTWAPParams.TotalTimeSpanInSeconds)));
				var totalTimeSpanPair = new AlgoDetailDisplayPair("Total Timespan", totalTimeSpan);
				result.Add(totalTimeSpanPair);

				// The deviation is shown as a whole percentage via P0, e.g. 0.05 displays as 5
				// percent.
				var deviation = new AlgoDetailDisplayPair("Deviation", $"{smartTWAPParams.DeviationPercent:P0}" ?? "");
				result.Add(deviation);

				var maxSlippage = GetMaxSlippageString(smartTWAPParams.MaxSlippage);
				var maxSlippagePair = new AlgoDetailDisplayPair("Max Slippage", maxSlippage);
				result.Add(maxSlippagePair);

				var priceLimit = new AlgoDetailDisplayPair("Price Limit", RoundToPriceLimit(smartTWAPParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(priceLimit);
			}
			else if (prms is AdaptiveChaseParams adaptiveChaseParams)
			{
				// Level is shown as a thousands-separated integer with no decimals.
				var level = new AlgoDetailDisplayPair("Level", $"{adaptiveChaseParams.Level:N0}");
				result.Add(level);

				var minClipSize = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(adaptiveChaseParams.MinOrderSize)))} {quantityCurrency}";
				result.Add(new AlgoDetailDisplayPair("Min Clip Size", minClipSize));

				var maxClipSize = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(Math.Abs(adaptiveChaseParams.MaxOrderSize)))} {quantityCurrency}";
				result.Add(new AlgoDetailDisplayPair("Max Clip Size", maxClipSize));

				var priceLimit = new AlgoDetailDisplayPair("Price Limit", RoundToPriceLimit(adaptiveChaseParams.LimitPrice, priceStepSize, priceCurrency));
				result.Add(priceLimit);

				// PostOnly and ReduceOnly use a tick or cross glyph rather than text.
				var postOnly = adaptiveChaseParams.PostOnly ? "✓" : "❌";
				result.Add(new AlgoDetailDisplayPair("Post Only", postOnly));
			}


			var reduceOnly = prms.ReduceOnly ? "✓" : "❌";
			result.Add(new AlgoDetailDisplayPair("Reduce Only", reduceOnly));

			return result;
		}

        /// <summary>
        /// Unlike the other builders, this does not unwrap cached algos; it reads ParamsBase and
        /// FeedbackBase directly.
        /// </summary>
        public static List<AlgoDetailDisplayPair> CreatePricesDiplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (algo is null)
			{
				return result;
			}

			var helper = GetPriceQuantityHelper(algo.ParamsBase);
			return GetPrices(algo.ParamsBase, algo.FeedbackBase, helper);
		}
		/// <summary>
		/// Lists six reference prices in a fixed order, each with its own theme colour. IsBest
		/// marks at most one row: the first, in this order, whose value equals the best price.
		/// </summary>
		static List<AlgoDetailDisplayPair> GetPrices(ExecutionAlgoParameters parameters, ExecutionAlgoFeedback feedback, PriceQuantityHelper helper)
		{
			var result = new List<AlgoDetailDisplayPair>();

			var priceCurrency = helper.PriceCurrency;
			var pricestepSize = helper.PriceStepSize;

			var avgExecPrice = feedback.AverageExecutionPrice;
			var arrivalPrice = feedback.ArrivalPrice;
			var sweepPriceAtStart = feedback.SweepPriceAtAlgoStart;
			var priceToSweepRemainder = feedback.PriceToSweepRemainder;
			var marketVWAP = feedback.MarketVWAP;
			var marketTWAP = feedback.MarketTWAP;
			// GetBestPrice looks at five of the six prices; the sweep-remainder price is tested
			// against the result but is not one of its candidates.
			var bestPrice = GetBestPrice(parameters.BuySell, avgExecPrice, arrivalPrice, sweepPriceAtStart, marketVWAP, marketTWAP);
			// Each entry records whether that row won. Later rows check found.Contains(true) so a
			// tie cannot highlight a second row, e.g. a buy with avg 100 and arrival 100 as the
			// lowest marks only "Avg Exec Price".
			var found = new List<bool>();

			found.Add(IsBest(avgExecPrice, bestPrice));
			var avgExecPrice_STR = GetPriceString(avgExecPrice, pricestepSize, priceCurrency);
			var AvgPricePair = new AlgoDetailDisplayPair("Avg Exec Price", avgExecPrice_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_AverageExecutionPriceForeColor };
			AvgPricePair.ValueLabelColor = Theming.ThemeColors.AlgoMetrics_AverageExecutionPriceForeColor;
			result.Add(AvgPricePair);

			found.Add(!found.Contains(true) && IsBest(arrivalPrice, bestPrice));
			var arrivalPrice_STR = GetPriceString(arrivalPrice, pricestepSize, priceCurrency);
            var arrivalPricePair = new AlgoDetailDisplayPair("Arrival Price", arrivalPrice_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_ArrivalPriceForeColor };
            result.Add(arrivalPricePair);

			found.Add(!found.Contains(true) && IsBest(sweepPriceAtStart, bestPrice));
			var sweepPrice_STR = GetPriceString(sweepPriceAtStart, pricestepSize, priceCurrency);
            var sweepPicePair = new AlgoDetailDisplayPair("Sweep Price", sweepPrice_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_SweepPriceForeColor };
            result.Add(sweepPicePair);

			found.Add(!found.Contains(true) && IsBest(priceToSweepRemainder, bestPrice));
			var priceToSweepRemainderPrice_STR = GetPriceString(priceToSweepRemainder, pricestepSize, priceCurrency);
            var priceToSweepRemainderPricePair = new AlgoDetailDisplayPair("Sweep Remaining", priceToSweepRemainderPrice_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_SweepRemainingPriceForeColor };
            result.Add(priceToSweepRemainderPricePair);

			found.Add(!found.Contains(true) && IsBest(marketVWAP, bestPrice));
			var marketVWAP_STR = GetPriceString(marketVWAP, pricestepSize, priceCurrency);
            var marketVWAPPair = new AlgoDetailDisplayPair("Market VWAP", marketVWAP_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_MarketVWAPForeColor };
            result.Add(marketVWAPPair);

			found.Add(!found.Contains(true) && IsBest(marketTWAP, bestPrice));
			var marketTWAP_STR = GetPriceString(marketTWAP, pricestepSize, priceCurrency);
            var marketTWAPPair = new AlgoDetailDisplayPair("Market TWAP", marketTWAP_STR) { IsBest = found.Last(), ValueLabelColor = Theming.ThemeColors.AlgoMetrics_MarketTWAPForeColor };
            result.Add(marketTWAPPair);

			return result;
		}

		public static List<AlgoDetailDisplayPair> CreatePerformanceDisplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();
			if (algo is null)
			{
				return result;
			}

			var parameters = algo.ParamsBase;
			var feedback = algo.FeedbackBase;

			var helper = GetPriceQuantityHelper(parameters);
			return GetPerformanceMetrics(parameters, feedback, helper);
		}
		/// <summary>
		/// Each row shows how far the average execution price sits from a benchmark, in basis
		/// points, coloured by whether that is favourable for the order's side.
		/// </summary>
		static List<AlgoDetailDisplayPair> GetPerformanceMetrics(ExecutionAlgoParameters parameters, ExecutionAlgoFeedback feedback, PriceQuantityHelper helper)
		{
			var result = new List<AlgoDetailDisplayPair>();

			var avgExecPrice = feedback.AverageExecutionPrice;
			var arrivalPrice = feedback.ArrivalPrice;
			var sweepPriceAtStart = feedback.SweepPriceAtAlgoStart;
			var marketVWAP = feedback.MarketVWAP;
			var marketTWAP = feedback.MarketTWAP;

			// GetSlippage and GetSlippageColor share the same operands, so the sign and the colour
			// are worked out from the same pair of prices.
			var arrivalMetric = new AlgoDetailDisplayPair("Arrival Price", GetSlippage(avgExecPrice, arrivalPrice));
			arrivalMetric.ValueLabelColor = GetSlippageColor(avgExecPrice, arrivalPrice, parameters.BuySell);
			result.Add(arrivalMetric);

			var sweepMetric = new AlgoDetailDisplayPair("Sweep Price", GetSlippage(avgExecPrice, sweepPriceAtStart));
			sweepMetric.ValueLabelColor = GetSlippageColor(avgExecPrice, sweepPriceAtStart, parameters.BuySell);
			result.Add(sweepMetric);

			var marketVWAPMetric = new AlgoDetailDisplayPair("Market VWAP", GetSlippage(avgExecPrice, marketVWAP));
			marketVWAPMetric.ValueLabelColor = GetSlippageColor(avgExecPrice, marketVWAP, parameters.BuySell);
			result.Add(marketVWAPMetric);

			var marketTWAPMetric = new AlgoDetailDisplayPair("Market TWAP", GetSlippage(avgExecPrice, marketTWAP));
			marketTWAPMetric.ValueLabelColor = GetSlippageColor(avgExecPrice, marketTWAP, parameters.BuySell);
			result.Add(marketTWAPMetric);

			return result;
		}
		/// <summary>
		/// Fills currencies and step sizes from the instrument, with a null step becoming 0.
		/// Without an instrument the helper keeps its 0.00001 steps and empty currencies.
		/// </summary>
		private static PriceQuantityHelper GetPriceQuantityHelper(ExecutionAlgoParameters parameters)
		{
			var helper = new PriceQuantityHelper();

			if (parameters.AccountInstrument is not null)
			{
				helper.PriceCurrency = parameters.AccountInstrument.QuoteCurrency;
				helper.PriceStepSize = parameters.AccountInstrument.PriceStepSize ?? 0;

				helper.QuantityCurrency = parameters.AccountInstrument.DefaultQuantityCurrency;
				helper.QuantityStepSize = parameters.AccountInstrument.QuantityStepSize ?? 0;
			}
			return helper;
		}
		/// <summary>
		/// Opens the API key file, prompting for its password until it is validated or the user
		/// cancels. It then loads only the keys whose UniqueId appears in apiKeyUniqueIds. Every
		/// failure path shows a message box and returns without loading anything.
		/// </summary>
		public static async Task LoadAccounts(List<string> apiKeyUniqueIds)
		{
			// A null or empty id list returns at once, before any file check or prompt.
			if ((apiKeyUniqueIds?.Count ?? 0) == 0)
			{
				return;
			}

			// The key file must already be configured and exist on disk; nothing here chooses or
			// creates it.
			if (string.IsNullOrEmpty(KeyFileManager.Instance.FilePath) || !System.IO.File.Exists(KeyFileManager.Instance.FilePath))
			{
				swMessageBox.Show("The API Key file could not be located.\r\n\r\nTo manage your accounts: Go to Keys -> Manage Keys\"", "No API Keyfile", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Repeats while KeyFileManager reports the file not validated. Each pass opens a fresh
			// password dialog, disposed by the using block, and cancelling it ends the whole load.
			while (!KeyFileManager.Instance.Validated)
			{
				using (var frmPw = new frmTextFeedback("API Keyfile Password", "Password", true))
				{
					if (frmPw.ShowDialog() != DialogResult.OK)
					{
						// cancelled
						return;
					}
					// On a wrong password the user chooses Retry to loop again; any other answer
					// aborts.
					if (!KeyFileManager.Instance.ValidatePassword(frmPw.TextFeedback))
					{
						if (swMessageBox.Show("Incorrect password.\r\nPlease try again.", "Incorrect password", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) != DialogResult.Retry)
						{
							return;
						}
					}

				}
			}

			// A null key collection aborts with an error; an empty one passes here and is caught
			// by the match check below.
			var keys = KeyFileManager.Instance.GetKeys();
			if (keys == null)
			{
				swMessageBox.Show("Could not load account(s)", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Keys are matched by UniqueId against the requested ids; ids with no matching key are
			// ignored as long as at least one key matches.
			var validKeys = keys.Where(x => apiKeyUniqueIds.Contains(x.UniqueId)).ToList();
			if (validKeys.Count == 0)
			{
				swMessageBox.Show("The specified account could not be found in the selected API Key file.\r\n\r\nTo manange your accounts: Go to Keys -> Manage Keys", "Account not found", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Only DTO forms of the matched keys are passed on to SandwichManager.LoadKeys.
			await SandwichManager.Instance.LoadKeys(validKeys.Select(x => x.GetDTO()).ToList());
		}

		/// <summary>
		/// Three fee rows: amount in the user's base currency, fees in basis points and maker
		/// share. Each shows "-" when its feedback value is null.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateExchangeFeesDisplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (algo is null)
			{
				return result;
			}

			var valueLabelColor = Theming.ThemeColors.AlgoMetrics_PlainLabelValueForeColor;

			var feesPaidInUserCurrency = "-";
			if (algo.FeedbackBase.ExchangeFeesPaidInUserCurrency != null)
			{
				// The currency suffix comes from the user's settings rather than from the
				// instrument, since the amount is already converted.
				feesPaidInUserCurrency = $"{NumberUtils.ToNiceNumber(NumberUtils.RoundDecimalForDisplay(algo.FeedbackBase.ExchangeFeesPaidInUserCurrency.Value))} {Sandwich.Forms.UserSettings.Instance.UserBaseCurrency}";
			}
			result.Add(new AlgoDetailDisplayPair("Amount", feesPaidInUserCurrency) { ValueLabelColor = valueLabelColor });

			string basisPoints = "-";
			if (algo.FeedbackBase.ExchangeFeesPaidInBasisPoints != null)
			{
				// Basis points are shown with two decimals, e.g. 3.456 becomes "3.46 bps".
				basisPoints = $"{algo.FeedbackBase.ExchangeFeesPaidInBasisPoints.Value.ToString("N2")} bps";
			}
			result.Add(new AlgoDetailDisplayPair("Basis Points", basisPoints) { ValueLabelColor = valueLabelColor });

			string makerPct = algo.FeedbackBase.MakerPercentage != null ? algo.FeedbackBase.MakerPercentage.Value.ToString("P2") : "-";
			result.Add(new AlgoDetailDisplayPair("Maker Percentage", makerPct));

			return result;
		}

		/// <summary>
		/// Returns the four timing rows from GetTime, or an empty list for a null algo or a cached
		/// algo whose data cannot be recovered.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateDurationInfoDiplayList(IExecutionAlgo algo)
		{
			var result = new List<AlgoDetailDisplayPair>();

			if (algo is null)
			{
				return result;
			}

			var parameters = algo.ParamsBase;
			var feedback = algo.FeedbackBase;

			if (algo is IHistoricAlgo cachedAlgo)
			{
				if (!CanGetFeedBackAndParamsFromCachedAlgo(cachedAlgo, out feedback, out parameters))
				{
					return result;
				}
			}

			// GetTime takes the original algo, not the recovered parameters or feedback, so only
			// timestamps feed these rows.
			result.AddRange(GetTime(algo));

			return result;
		}

		/// <summary>
		/// Single-row list with the absolute realised participation rate as a percentage trimmed of
		/// trailing zeros. It reads FeedbackBase without any null check.
		/// </summary>
		public static List<AlgoDetailDisplayPair> CreateParticipationDisplayList(IExecutionAlgo algo)
		{
			var value = RoundPercentageForDisplay(Math.Abs(algo.FeedbackBase.RealisedParticipationRate));
			var pair = new AlgoDetailDisplayPair("Rate", value);
			return new List<AlgoDetailDisplayPair>() { pair };
		}

		/// <summary>
		/// Maps a deviance fraction to a label: up to 0.03 is Aggressive, up to 0.07 is Neutral,
		/// anything larger is Passive, e.g. 0.05 gives Neutral.
		/// </summary>
		public static string GetAggressionFromDeviance(decimal deviance)
		{
			if (deviance <= 0.03m)
			{
				return "Aggressive";
			}

			if (deviance <= 0.07m)
			{
				return "Neutral";
			}

			return "Passive";
		}

		/// <summary>
		/// Gets validation feedback for the algo and handles it by severity: NotSupported, then
		/// power-profile issues, then errors, then warnings. The first severity present decides the
		/// result. Only warnings let the user choose to continue; an empty feedback list returns
		/// true.
		/// </summary>
		public static async Task<bool> ValidateAlgo(ExecutionAlgoName algoName, ExecutionAlgoParameters prms)
		{
			var validation = GetValdidationFeedBack(algoName, prms);

			string message = "";

			// For a NotSupported entry only the first message is shown, even if there are several.
			var critical = validation.Where(f => f.ValidationFeedbackType == ValidationFeedbackType.NotSupported).ToList();
			if (critical.Count > 0)
			{
				swMessageBox.Show(critical.First().Message, "Not Supported", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// The power-profile dialog gets two actions: act1 opens the Windows sleep settings
			// page, act2 opens a help page in the default browser, both through shell execution.
			var sleepErrors = validation.Where(f => f.ValidationFeedbackType == ValidationFeedbackType.CheckSystemPowerProfile).ToList();
			if (sleepErrors.Count > 0)
			{
				message = sleepErrors.First().Message;
				Action act1 = () =>
				{
					var ps = new ProcessStartInfo()
					{
						FileName = "ms-settings:powersleep",
						UseShellExecute = true
					};
					Process.Start(ps);
				};
				Action act2 = () =>
				{
					var ps = new ProcessStartInfo()
					{
						FileName = "https://www.tradingdesk.example/faqs/why-must-my-pc-not-be-allowed-to-go-to-sleep",
						UseShellExecute = true
					};
					Process.Start(ps);
				};
				swMessageBox.Show(message, new Action[] { act1, act2 }, "System Requirement", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// message is still empty here, since the power-profile branch returns, so the leading
			// {message} adds nothing.
			var errors = validation.Where(f => f.ValidationFeedbackType == ValidationFeedbackType.Error).ToList();
			if (errors.Count > 0)
			{
				// Builds a count header with singular or plural wording, e.g. two entries give
				// "There were 2 errors:", then lists each message separated by blank lines.
				message = $"{message}There {(errors.Count() == 1 ? "was " : "were ")}{errors.Count()}{(errors.Count() == 1 ? " error: " : " errors: ")}{Environment.NewLine}{Environment.NewLine}";
				foreach (var e in errors)
				{
					message = $"{message}{e.Message}{Environment.NewLine}{Environment.NewLine}";
				}
				swMessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			var warnings = validation.Where(f => f.ValidationFeedbackType == ValidationFeedbackType.Warning).ToList();
			if (warnings.Count > 0)
			{
				message = $"{message}There {(warnings.Count() == 1 ? "was " : "were ")}{warnings.Count()}{(warnings.Count() == 1 ? " warning: " : " warnings: ")}{Environment.NewLine}{Environment.NewLine}";
				foreach (var w in warnings)
				{
					message = $"{message}{w.Message}{Environment.NewLine}{Environment.NewLine}";
				}
				message = $"{message}Would you like to continue?";
				// Yes continues the launch; No or closing the dialog returns false.
				return swMessageBox.Show(message, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
			}

			return true;
		}
		/// <summary>
		/// Routes to the matching engine algo's static Validate. Names without a case return one
		/// NotSupported entry, which ValidateAlgo treats as blocking.
		/// </summary>
		static List<ValidationFeedback> GetValdidationFeedBack(ExecutionAlgoName algoName, ExecutionAlgoParameters prms)
		{
			switch (algoName)
			{
				case ExecutionAlgoName.Iceberg:
					return MITEVEX.Engine.Algos.Execution.Iceberg.Validate(prms);
				case ExecutionAlgoName.LimitChase:
					return MITEVEX.Engine.Algos.Execution.LimitChase.Validate(prms);
				case ExecutionAlgoName.POV:
					return MITEVEX.Engine.Algos.Execution.POV.Validate(prms);
				case ExecutionAlgoName.Scale:
					return MITEVEX.Engine.Algos.Execution.Scale.Validate(prms);
				case ExecutionAlgoName.SmartTWAP:
					return MITEVEX.Engine.Algos.Execution.SmartTWAP.Validate(prms);
				case ExecutionAlgoName.Swarm:
					return MITEVEX.Engine.Algos.Execution.Swarm.Validate(prms);
				case ExecutionAlgoName.TimeSlice:
					return MITEVEX.Engine.Algos.Execution.TimeSlice.Validate(prms);
				case ExecutionAlgoName.AdaptiveChase:
					return MITEVEX.Engine.Algos.Execution.AdaptiveChase.Validate(prms);
				default:
					return new List<ValidationFeedback>() { new ValidationFeedback() { ValidationFeedbackType = ValidationFeedbackType.NotSupported, Message = "Algo validation has not yet been built" } };
			};
		}
		/// <summary>
		/// Counts orders by state into three rows; orders in any other state, such as pending or
		/// rejected, appear in none of them. The list must be non-null.
		/// </summary>
		static List<AlgoDetailDisplayPair> GroupOrders(List<SWOrder> orders)
		{
			// "Open" covers both confirmed placements and confirmed amendments.
			var placedPair = new AlgoDetailDisplayPair("Open", orders.Where(o => o.OrderState == OrderState.PlacementConfirmed || o.OrderState == OrderState.UpdateConfirmed).Count().ToString("N0"));
			var filledPair = new AlgoDetailDisplayPair("Filled", orders.Where(o => o.OrderState == OrderState.Filled).Count().ToString("N0"));
			var cancelledPair = new AlgoDetailDisplayPair("Cancelled", orders.Where(o => o.OrderState == OrderState.CancellationConfirmed).Count().ToString("N0"));
			return new List<AlgoDetailDisplayPair>() { placedPair, filledPair, cancelledPair };
		}
		/// <summary>
		/// Formats the live fill price using the instrument's price step, falling back to 1 for no
		/// decimals, and its quote currency.
		/// </summary>
		private static string GetAveragePriceString(ISessionAlgo algo)
		{
			return GetPriceString(algo.FillPrice, algo.ParamsBase.AccountInstrument.PriceStepSize ?? 1m, algo.ParamsBase.AccountInstrument.QuoteCurrency);
		}
		/// <summary>
		/// Rounds the absolute clip size with NumberUtils.RoundToNearestValue against the quantity
		/// step. The decimal count is then taken from the rounded amount, not the step, and "≈" is
		/// prefixed because clip sizes may vary.
		/// </summary>
		static string GetIndividualQuantityString(decimal individualOrderQuantity, decimal quantityStepSize, string currency)
		{
			var amount = NumberUtils.RoundToNearestValue(Math.Abs(individualOrderQuantity), quantityStepSize);
			var dps = NumberUtils.GetDecimals(amount);
			return $"≈{amount.ToString($"N{dps}")} {currency}";
		}
		/// <summary>
		/// Formats a price with as many decimals as NumberUtils.GetDecimals reports for the step,
		/// e.g. two for 0.01 gives N2. The value itself is only rounded by the format string; null
		/// gives "-".
		/// </summary>
		private static string GetPriceString(decimal? price, decimal stepSize, string currency)
		{
			if (!price.HasValue)
			{
				return "-";
			}
			return $"{price.Value.ToString($"N{NumberUtils.GetDecimals(stepSize)}")} {currency}";
		}
		/// <summary>
		/// Same formatting as GetPriceString, but a missing limit reads "None", meaning no limit
		/// was set.
		/// </summary>
		private static string RoundToPriceLimit(decimal? price, decimal priceStepSize, string currency)
		{
			if (!price.HasValue)
			{
				return "None";
			}
			return $"{price.Value.ToString($"N{NumberUtils.GetDecimals(priceStepSize)}")} {currency}";
		}
		/// <summary>
		/// Null means no slippage cap and shows "Any"; a value shows as a two-decimal percent, e.g.
		/// 0.005 becomes 0.50 percent.
		/// </summary>
		private static string GetMaxSlippageString(decimal? dontMoveBookByMoreThanXPercent)
		{
			if (!dontMoveBookByMoreThanXPercent.HasValue)
			{
				return "Any";
			}
			else
			{
				return $"{dontMoveBookByMoreThanXPercent.Value.ToString("P2")}";
			}
		}
		/// <summary>
		/// Countdown from now to a UTC instant. A null time, or an exact zero difference, gives
		/// "-". A time already past gives a negative span, which TimeUtils then formats.
		/// </summary>
		private static string GetTimeToTimeSpanString(DateTime? time)
		{

			var span = new TimeSpan();
			if (time.HasValue)
			{
				span = time.Value - DateTime.UtcNow;
			}

			if (span.Ticks != 0)
			{
				return TimeUtils.GetTimeStringFromSpan(span);
			}

			return $"-";
		}
		/// <summary>
		/// Compares only the day of month of the local time with today and the previous days. After
		/// Today and Yesterday it steps back from two days up to nine, e.g. a time three days back
		/// gives "3 days ago". When no match is found within that range it returns "&gt;10 days
		/// ago".
		/// </summary>
		private static string GetTimeAgoString(DateTime time)
		{
			if (time.ToLocalTime().Day == DateTime.Today.Day)
			{
				return "Today";
			}
			else if (time.ToLocalTime().Day == DateTime.Today.AddDays(-1).Day)
			{
				return "Yesterday";
			}
			else
			{
				int i = 2;
				String prefix = "";
				while (time.ToLocalTime().Day != DateTime.Today.AddDays(-1 * i).Day)
				{
					i++;
					if (i > 9) { prefix = ">"; break; }
				}
				return prefix + $"{i} days ago";
			}
		}
		/// <summary>
		/// Local time of day in the culture's long time pattern followed by the relative day, e.g.
		/// a time of day plus " Today"; null gives "-".
		/// </summary>
		private static string GetTimeString(DateTime? time)
		{
			if (!time.HasValue)
			{
				return "-";
			}

			return time.Value.ToLocalTime().ToString("T") + " " + GetTimeAgoString(time.Value);
		}
		/// <summary>
		/// Bands a randomness fraction: null is None, up to 0.01 is Little, up to 0.05 is Moderate,
		/// above that is Significant, e.g. 0.03 gives Moderate.
		/// </summary>
		private static string GetVariabilityFromDecimal(decimal? value)
		{
			if (value == null)
			{
				return "None";
			}
			else if (value <= 0.01M)
			{
				return "Little";
			}
			else if (value <= 0.05M)
			{
				return "Moderate";
			}
			else
			{
				return "Significant";
			}
		}
		/// <summary>
		/// Copies Params and Feedback from whichever of the eight cached algo types matches.
		/// Returns false, with both outputs possibly null, for an unmatched type or when either
		/// value is null, so callers stop before dereferencing them.
		/// </summary>
		static bool CanGetFeedBackAndParamsFromCachedAlgo(IHistoricAlgo cachedAlgo, out ExecutionAlgoFeedback feedBack, out ExecutionAlgoParameters parameters)
		{
			parameters = null;
			feedBack = null;
			if (cachedAlgo is CachedTimeSlice timeSlice)
			{
				parameters = timeSlice.Params;
				feedBack = timeSlice.Feedback;
			}
			else if (cachedAlgo is CachedPOV pov)
			{
				parameters = pov.Params;
				feedBack = pov.Feedback;
			}
			else if (cachedAlgo is CachedScale scale)
			{
				parameters = scale.Params;
				feedBack = scale.Feedback;
			}
			else if (cachedAlgo is CachedSwarm swarm)
			{
				parameters = swarm.Params;
				feedBack = swarm.Feedback;
			}
			else if (cachedAlgo is CachedIceberg iceberg)
			{
				parameters = iceberg.Params;
				feedBack = iceberg.Feedback;
			}
			else if (cachedAlgo is CachedLimitChase limitChase)
			{
				parameters = limitChase.Params;
				feedBack = limitChase.Feedback;
			}
			else if (cachedAlgo is CachedSmartTWAP smartTwap)
			{
				parameters = smartTwap.Params;
				feedBack = smartTwap.Feedback;
			}
			else if (cachedAlgo is CachedAdaptiveChase adaptiveChase)
			{
				parameters = adaptiveChase.Params;
				feedBack = adaptiveChase.Feedback;
			}

			if (parameters is null || feedBack is null)
			{
				return false;
			}

			return true;
		}
		/// <summary>
		/// Distance of a benchmark from the average execution price in basis points. The sign is
		/// "-" when the benchmark is above the average, e.g. avg 100 and price 101 give
		/// (1/100)*10000 = "-100.00 bps". A missing value or a zero average gives "-", which also
		/// avoids dividing by zero.
		/// </summary>
		static string GetSlippage(decimal? avgEntry, decimal? price)
		{
			if (avgEntry is null || price is null)
			{
				return "-";
			}

			if (avgEntry.Value == 0)
			{
				return "-";
			}

			if (avgEntry.Value == price.Value)
			{
				return "0 bps";
			}

			var symbol = price > avgEntry ? "-" : "+";
			var bps = Math.Abs((price.Value - avgEntry.Value) / avgEntry.Value) * 10000;
			return $"{symbol}{bps.ToString("N2")} bps";
		}

		/// <summary>
		/// Rounds to six places, trims trailing zeros, then uses P with two fewer decimals than
		/// remain, since P multiplies by 100. E.g. 0.125 has three places and is shown with one, as
		/// 12.5 percent.
		/// </summary>
		static string RoundPercentageForDisplay(decimal value)
		{
			value = Math.Round(value, 6);
			value = NumberUtils.TrimDecimal(value, out Int32 dps);
			return value.ToString($"P{Math.Max(0, dps - 2)}");
		}

		/// <summary>
		/// Green means the benchmark is on the favourable side of the average fill: above it for a
		/// buy, below it for a sell. Equal values, including both null, are gray.
		/// </summary>
		static System.Drawing.Color GetSlippageColor(decimal? avgEntry, decimal? price, BuySell buySell)
		{
			// With only one value null the lifted comparisons below are false, so that case lands
			// in the red branch for either side.
			if (price == avgEntry)
			{
				return Theming.ThemeColors.PlainTextGray;
			}

			if (buySell == BuySell.Buy)
			{
				if (price > avgEntry)
				{
					return Theming.ThemeColors.PositiveGreen;
				}
				else
				{
					return Theming.ThemeColors.NegativeRed;
				}
			}
			else
			{
				if (price < avgEntry)
				{
					return Theming.ThemeColors.PositiveGreen;
				}
				else
				{
					return Theming.ThemeColors.NegativeRed;
				}
			}
		}

		/// <summary>
		/// Sorting by HasValue descending puts non-null prices first. A buy then takes the lowest
		/// and a sell the highest, e.g. a buy with {null, 101, 99} returns 99. When every value is
		/// null the result is null.
		/// </summary>
		static decimal? GetBestPrice(BuySell buySell, params decimal?[] values)
		{
			if (buySell == BuySell.Buy)
			{
				return values.OrderByDescending(x => x.HasValue).ThenBy(x => x).FirstOrDefault();
			}
			else
			{
				return values.OrderByDescending(x => x.HasValue).ThenByDescending(x => x).FirstOrDefault();
			}
		}
		/// <summary>
		/// A null on either side is never best, so with no prices at all no row gets highlighted.
		/// </summary>
		static bool IsBest(decimal? price, decimal? bestPrice)
		{
			if (price.HasValue == false || bestPrice.HasValue == false)
			{
				return false;
			}

			return price.Value == bestPrice.Value;
		}

		/// <summary>
		/// Mutable bag of currency labels and step sizes passed into the formatting methods; the
		/// 0.00001 step defaults and empty currencies stay in place unless an instrument overwrites
		/// them.
		/// </summary>
		class PriceQuantityHelper
		{
			public decimal PriceStepSize { get; set; } = 0.00001M;

			public decimal QuantityStepSize { get; set; } = 0.00001M;

			public string PriceCurrency { get; set; } = "";

			public string QuantityCurrency { get; set; } = "";
		}

	}
}
