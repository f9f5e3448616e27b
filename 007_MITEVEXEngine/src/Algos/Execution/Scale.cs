/*
 * Runs a scale execution algorithm: it splits a total quantity into a ladder of limit orders
 * priced from a lower to an upper bound, spaced evenly or geometrically. Create validates the
 * parameters, builds the quantity and price ladders with GetTradeQuantitiesAndPrices, negates
 * quantities for sells and registers the algo with the manager. A self-rescheduling timer then
 * drives placement. In on-book mode the whole ladder goes out as one batch. In off-book mode one
 * rung goes out at a time, from both the timer and order notifications, with a semaphore so only
 * one caller works at once. The algo finishes once the placed volume or order count reaches its
 * target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

using MITEVEX.Models.DTO.Private;

namespace MITEVEX.Engine.Algos.Execution
{
	public class Scale : SessionAlgoBase<ScaleParams, ScaleFeedbackDTO, ScaleExpectations>
	{
		/// <summary>
		/// Client order id taken from the last placement response; off-book mode waits on this
		/// order before sending the next rung. It stays null until a placement returns a result,
		/// and ConstructAlgoFromSerialisedFileContents does not set it.
		/// </summary>
		private string _clientOrderIdOfMostRecentOrder;

		/// <summary>
		/// Typed view of the base feedback object; the first constructor and
		/// ConstructAlgoFromSerialisedFileContents both store a ScaleFeedback there.
		/// </summary>
		protected ScaleFeedback _scaleFeedback 
		{
			get { return (ScaleFeedback)_algoFeedbackBase; } 
	  }
		/// <summary>
		/// Parallel to _tradeQuantities: index i of each list describes one rung, with prices
		/// ascending from the lower bound.
		/// </summary>
		private List<decimal> _tradePrices = new();
		/// <summary>
		/// Rung sizes; after Create they are negative for sells, so checks against volume targets
		/// compare with Math.Abs.
		/// </summary>
		private List<decimal> _tradeQuantities = new();
		/// <summary>
		/// Count of one, taken with a zero timeout, so a second caller returns at once instead of
		/// queueing.
		/// </summary>
		private SemaphoreSlim _mainLogicSemaphore = new(1);
		public Scale(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
			: base(logger, clock, algosServicePackage, executionAlgoManager, executionAlgoHelper)
		{
			_algoFeedbackBase = new ScaleFeedback(clock, GetAlgoGuid());
		}
		public Scale(ILogger logger, IClock clock, string serialisedAlgo, AlgosServicePackage algosServicePackage, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
			: base(logger, clock, serialisedAlgo, algosServicePackage, executionAlgoManager, executionAlgoHelper)
		{
		}
		/// <summary>
		/// Gathers every problem into a list instead of throwing; a failed cast returns only that
		/// one entry, because the other checks need the typed parameters.
		/// </summary>
		public static async Task<List<ValidationFeedback>> Validate(ExecutionAlgoParameters prms, ExecutionAlgoHelper executionAlgoHelper, OrderCreationSource orderCreationSource)
		{
			List<ValidationFeedback> feedback = new();

			ScaleParams typedParams;
			try
			{
				typedParams = (ScaleParams)prms;
			}
			catch(Exception)
			{
				feedback.Add(new ValidationFeedback() { PropertyName = "prms", Message = "Could not cast prms into the correct type. Are you passing the correct object?", ValidationFeedbackType = ValidationFeedbackType.Error});
				return feedback;
			}

			// The bounds are inclusive, so factors of exactly -1 and 1 pass. A null factor also
			// passes the range check, because lifted comparisons with null are false.
			const int upperRangeBoundary = 1;
			const int lowerRangeBoundary = -1;

			// The caller's creation source is combined with the Scale flag before the shared
			// checks run.
			feedback.AddRange(await DefaultAlgoValidation(prms, executionAlgoHelper, OrderCreationSource.Scale | orderCreationSource));
			feedback.AddRange(IndividualClipSizeAlgoValidation(prms, typedParams.IndividualOrderQuantity));

			if (typedParams.UpperPrice < typedParams.LowerPrice)
			{
				feedback.Add(new ValidationFeedback() { PropertyName = "Price Bounds", Message = "Upper price bound cannot be less than lower price bound", ValidationFeedbackType = ValidationFeedbackType.Error});
			}
			if (typedParams.UpperPrice == typedParams.LowerPrice)
			{
				feedback.Add(new ValidationFeedback() { PropertyName = "Price Bounds", Message = "Upper price bound cannot be equal to lower price bound", ValidationFeedbackType = ValidationFeedbackType.Error });
			}

			if(typedParams.DistributionType == ScaleDistributionType.Exponential)
			{
				if(typedParams.DistributionFactor == null)
				{
					feedback.Add(new ValidationFeedback() { PropertyName = "DistributionFactor", Message = "DistributionFactor cannot be null for exponential distribution.", ValidationFeedbackType = ValidationFeedbackType.Error });
				}
			}

			if (typedParams.DistributionFactor > upperRangeBoundary || typedParams.DistributionFactor < lowerRangeBoundary)
			{
				feedback.Add(new ValidationFeedback() { PropertyName = "DistributionFactor", Message = "DistributionFactor must be a value between -1 and 1.", ValidationFeedbackType = ValidationFeedbackType.Error });
			}

			return feedback;
		}
		public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource) 
		{
			try
			{
				SetupAlgoInfoOnCreation(prms, ExecutionAlgoName.Scale, _clock.UTCNow, creationSource);

				// A successful Create leaves the state at Ready, so a repeated call is refused
				// here.
				if (_algoInfoBase.State != AlgorithmState.None)
				{
					string errorMessage = $"Cannot create {_algoInfoBase.AlgoName.ToString()} Algo more than once.";
					await AddWarningLogEntryAndNotify(errorMessage, false);

					return new AlgoCreationFeedback(new Exception(errorMessage));
				}

				// Warnings are dropped; only the first remaining message is thrown, and the catch
				// below turns it into the returned failure feedback.
				var validationResults = (await Validate(prms, _executionAlgoHelper, creationSource)).Where(f => f.ValidationFeedbackType != ValidationFeedbackType.Warning).ToList();
				if (validationResults.Count > 0) throw new Exception(validationResults.FirstOrDefault()?.Message ?? "null");

				_algoParams = (ScaleParams)prms;

				CreateAlgoEventLogger();

				_dataCaptureAndFeedbackTimer = new Timer(DataCaptureAndFeedback_Timer_Tick);
				_timer = new Timer(Timer_Tick);

				if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
				{
					// Rounding the total down to the step size before splitting keeps the ladder's
					// sum on a step boundary.
					_algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
				}

				if (_algoParams.DistributionFactor.HasValue)
				{
					// A factor of zero is treated as uniform, which matches the linear spacing
					// that GetTradeQuantitiesAndPrices uses when the factor is 0.
					if(_algoParams.DistributionFactor.Value == decimal.Zero)
					{
						_algoParams.DistributionType = ScaleDistributionType.Uniform;
					}
				}

				SetupTradeQuantitiesAndPricesAndExpectations();

				// The order count is taken from the ladder length before the sell sign flip;
				// SubmitAllOrders and the completion checks read it.
				_scaleFeedback.TotalNumberOfOrdersToPlace = _tradeQuantities.Count();
				if(_algoParams.BuySell == BuySell.Sell)
				{
					_tradeQuantities = _tradeQuantities.Select(x => -1 * x).ToList();
				}

				_scaleFeedback.TotalVolumeToPlace = _tradeQuantities.Sum();
				await SetUserCurrencyTotalOrderAmountAtCreation();

				// The algo is registered with the manager before it is marked Ready, so a
				// registration failure leaves the state unchanged and reaches the catch.
				await _executionAlgoManager.AddAlgo(this);
				_algoInfoBase.State = AlgorithmState.Ready;

				await AddLogEntryAndNotify(_algoInfoBase);
				await AddLogEntryAndNotify(_scaleFeedback, true, false);

				return new AlgoCreationFeedback(GetAlgoGuid().ToString());
			}
			catch (Exception ex)
			{
				// Failure path: after the shared and algo-specific handling, the event logger
				// created above is released.
				await HandleExceptionInMainCodePath(ex);
				await AlgoSpecificExceptionHandling(ex);
				DisposeAlgoEventLogger();

				return new AlgoCreationFeedback(ex);
			}
		}
		protected override void ConstructAlgoFromSerialisedFileContents(string serialisedAlgo)
		{
			var persistedAlgo = SWSerializer.Deserialize<PersistedSessionAlgo<ScaleParams, ScaleFeedbackDTO, ScaleExpectations>>(serialisedAlgo);

			if (persistedAlgo == null || persistedAlgo.AlgoInfo == null)
			{
				throw new Exception($"Failed to deserialize {GetType().Name} algo.");
			}
			else
			{
				try
				{
					_algoInfoBase = new InternalAlgoInfo(_clock, persistedAlgo.AlgoInfo.AlgoGuid, persistedAlgo.AlgoInfo);

					// A reloaded algo never comes back as Running; a run that was in progress is
					// restored as Stopped.
					if (_algoInfoBase.State == AlgorithmState.Running) _algoInfoBase.State = AlgorithmState.Stopped;

					_algoParams = persistedAlgo.AlgoParams;
					_algoFeedbackBase = new ScaleFeedback(_clock, persistedAlgo.AlgoFeedback);
					_cachedLogs = persistedAlgo.RecentAlgoLogs;
					_algoExpectations = persistedAlgo.AlgoExpectationsBase;

					_feedbackSnapshots.AddRange(persistedAlgo.AlgoFeedbackSnapshots);
					_uniqueOrderIds = persistedAlgo.AlgoInfo.UniqueOrderIds;

					_wasLoadedFromCache = true;

				}
				catch (Exception)
				{
					_logger.Warn($"Failed to construct {GetType().Name} algo from serialised file contents.");
					throw;
				}
			}
		}
		public override ScaleFeedbackDTO GetFeedback() 
		{
			return (ScaleFeedbackDTO)_scaleFeedback.GetDTO();
		}
		/// <summary>
		/// The first tick fires at once; each later tick is scheduled two seconds after the
		/// previous one finishes.
		/// </summary>
		protected override long GetNextTimerMillisecondInterval(bool firstRequest = false)
		{
			if(firstRequest)
			{
				return 0;
			}

			return 2 * 1000;
		}
		/// <summary>
		/// Runs as a one-shot timer callback. The Timer created in Create has no due time until
		/// Change is called, and this method reschedules itself at the end, so ticks never overlap.
		/// As async void, it must catch every exception, because no caller can observe one.
		/// </summary>
		private async void Timer_Tick(object state)
		{
			try
			{
				if (IsInTerminalState()) return;
				RaiseExceptionIfAccountOrSWExchangeIsNull(out _);

				if (!_algoParams.OffBook)
				{
					// Once the target is reached, the algo terminates only when Running. In any
					// other state the tick falls through and reschedules without placing more
					// orders.
					if (ScaleNormalConditionHasDoneTheWorkItIsSupposedToDo())
					{
						if (_algoInfoBase.State == AlgorithmState.Running)
						{
							await TerminateScaleAlgo();
							return;
						}
					}
					else
					{
						await SubmitAllOrders();
					}

				}
				else if (_algoParams.OffBook)
				{
					// Off-book mode ends only when every rung has been placed and none of the
					// algo's orders is still active.
					await SubmitNextOffBookOrderIfNecessary();

					var activeOrders = GetActiveOrders();
					if (_scaleFeedback.TotalNumberOfOrdersPlaced >= _scaleFeedback.TotalNumberOfOrdersToPlace && activeOrders.Count() == 0)
					{
						if (_algoInfoBase.State == AlgorithmState.Running)
						{
							await TerminateScaleAlgo();
							return;
						}
					}
				}

				_timer?.Change(GetNextTimerMillisecondInterval(), Timeout.Infinite);
			}
			catch (Exception ex)
			{
				try
				{
					await HandleExceptionInMainCodePath(ex);
					await AlgoSpecificExceptionHandling(ex);
				}
				catch (Exception)
				{ }
			}
		}
		/// <summary>
		/// Ignores notifications that carry none of this algo's orders. The base handler runs first
		/// so the feedback counters are current, and nothing happens here until the timer has
		/// placed the first rung.
		/// </summary>
		protected override async Task OnOrders(SWOrderNotification incoming)
		{
			try
			{
				if (_disposed) return;

				if (!incoming.AddedOrUpdated.Any(o => o.SourceGuid == GetAlgoGuid())) return;

				await base.OnOrders(incoming);
				if (_scaleFeedback.TotalNumberOfOrdersPlaced == 0) return;

				if (_algoParams.OffBook)
				{
					await SubmitNextOffBookOrderIfNecessary();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await HandleExceptionInMainCodePath(ex);
					await AlgoSpecificExceptionHandling(ex);
				}
				catch (Exception)
				{ }
			}
		}
		/// <summary>
		/// Builds one GTC limit order per rung and sends them in a single batch. Buy prices are
		/// rounded down and sell prices rounded up to the price step, so no rung is placed past its
		/// computed level on the unfavourable side.
		/// </summary>
		private async Task SubmitAllOrders()
		{ 
			List<SWPlaceOrder> placeOrders = new();
			for (int i = 0; i < _scaleFeedback.TotalNumberOfOrdersToPlace; i++)
			{
				var limitOrder = new SWPlaceLimitOrder();
				limitOrder.SourceGuid = GetAlgoGuid();
				limitOrder.SymbolSW = _algoParams.AccountInstrument.SymbolSW;
				limitOrder.Quantity = _tradeQuantities[i];

				limitOrder.Price = _algoParams.BuySell == BuySell.Buy ?
					InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, _tradePrices[i])
					: InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, _tradePrices[i]);

				limitOrder.OrderSide = _algoParams.OrderSide;
				limitOrder.MarginMode = _algoParams.AccountInstrument.MarginMode;
				limitOrder.TimeInForce = TimeInForce.GTC;

				if (_algoParams.ReduceOnly) limitOrder.ReduceOnly = true;

				placeOrders.Add(limitOrder);
			}

			var response = await PlaceBatchOrder(placeOrders, _scaleFeedback.LastPrice);
			// The last order of the batch response is kept as the most recent order.
			if (response.Count > 0) _clientOrderIdOfMostRecentOrder = response.LastOrDefault().ClientOrderId;

			await ProcessOrderPlacementFeedback(response);
		}
		/// <summary>
		/// Places one rung by its index into the ladders, with the same rounding and flags as the
		/// batch path.
		/// </summary>
		private async Task SubmitOrder(int orderIndex)
		{
			var limitOrder = new SWPlaceLimitOrder();
			limitOrder.SourceGuid = GetAlgoGuid();
			limitOrder.SymbolSW = _algoParams.AccountInstrument.SymbolSW;

			limitOrder.Quantity = GetNextTradeSize(orderIndex);
			limitOrder.Price = GetNextTradePrice(orderIndex);

			limitOrder.OrderSide = _algoParams.OrderSide;
			limitOrder.MarginMode = _algoParams.AccountInstrument.MarginMode;
			limitOrder.TimeInForce = TimeInForce.GTC;

			if (_algoParams.ReduceOnly) limitOrder.ReduceOnly = true;

			var response = await PlaceOrder(limitOrder, _scaleFeedback.LastPrice);
			if(response.Count > 0) _clientOrderIdOfMostRecentOrder = response.LastOrDefault().ClientOrderId;

			await ProcessOrderPlacementFeedback(response);
		}
		/// <summary>
		/// Throws instead of indexing past the ladder, which would only happen if the counters and
		/// the lists disagree.
		/// </summary>
		private decimal GetNextTradeSize(int orderIndex)
		{
			if (orderIndex >= _tradeQuantities.Count)
			{
				throw new Exception($"Unable to get next trade volume - {_algoInfoBase.AlgoName.ToString()} algo in invalid internal state.");
			}

			return _tradeQuantities[orderIndex];
		}
		private decimal GetNextTradePrice(int orderIndex)
		{
			if (orderIndex >= _tradePrices.Count)
			{
				throw new Exception($"Unable to get next trade price - {_algoInfoBase.AlgoName.ToString()} algo in invalid internal state.");
			}

			var nextTradePrice = _tradePrices[orderIndex];

			return _algoParams.BuySell == BuySell.Buy ?
				InstrumentHelper.RoundPriceStepSizeDown(_algoParams.AccountInstrument, nextTradePrice)
				: InstrumentHelper.RoundPriceStepSizeUp(_algoParams.AccountInstrument, nextTradePrice);
		}
		/// <summary>
		/// Off-book step: places the next rung if the previous one has cleared. Buys start at the
		/// highest rung and walk down, and sells start at the lowest and walk up. With 5 rungs and
		/// 2 placed, a buy gets index 5-2-1=2 and a sell gets index 2. When every rung is placed,
		/// the index becomes -1 for buys or 5 for sells, and the guard below returns.
		/// </summary>
		private async Task SubmitNextOffBookOrderIfNecessary()
		{
			if (await _mainLogicSemaphore.WaitAsync(0) == false) return; // meaning that it is already running

			try
			{
				// A completed algo places nothing more, even if rungs remain.
				if (IsInCompletedState()) return;

				int orderIndex = _algoParams.BuySell == BuySell.Buy ? _scaleFeedback.TotalNumberOfOrdersToPlace - _scaleFeedback.TotalNumberOfOrdersPlaced - 1 :
										_scaleFeedback.TotalNumberOfOrdersPlaced;

				if (orderIndex < 0 || orderIndex == _scaleFeedback.TotalNumberOfOrdersToPlace) return;

				if (_scaleFeedback.TotalNumberOfOrdersPlaced == 0)
				{
					await SubmitOrder(orderIndex); // submit the first order
					return;
				}

				// Placed volume can reach the target before all rungs are sent; the absolute
				// values handle negative sell volumes.
				if (Math.Abs(_scaleFeedback.VolumePlaced) >= Math.Abs(_scaleFeedback.TotalVolumeToPlace)) return; // no more volume needs to be placed

				// Only the most recent order gates the next one. A new rung goes out once that
				// order is no longer active, or, with no order tracked (as after a reload), once no
				// order of this algo is active.
				SWOrderDTO order = null;
				if (_clientOrderIdOfMostRecentOrder == null)
				{
					if (_orders.Values.Any(o => o.IsActive)) return;
				}
				else if (!_orders.TryGetValue(_clientOrderIdOfMostRecentOrder, out order) || order == null) return;

				// Here order is null only when no id is tracked and no order of this algo is
				// active.
				if (order == null || !order.IsActive)
				{
					// this could also mean that it is canceled
					await SubmitOrder(orderIndex);
				}
			}
			catch (Exception ex)
			{
				await HandleExceptionInMainCodePath(ex);
				await AlgoSpecificExceptionHandling(ex);
				return;
			}
			finally
			{
				// Released on every path, including the early returns and the catch.
				_mainLogicSemaphore?.Release();
			}
		}
		/// <summary>
		/// Either limit ends on-book mode; the batch submission counts all rungs as placed in one
		/// call.
		/// </summary>
		private bool ScaleNormalConditionHasDoneTheWorkItIsSupposedToDo()
		{ 
			return Math.Abs(_scaleFeedback.VolumePlaced) >= Math.Abs(_scaleFeedback.TotalVolumeToPlace) ||
				_scaleFeedback.TotalNumberOfOrdersPlaced >= _scaleFeedback.TotalNumberOfOrdersToPlace;
		}
		/// <summary>
		/// Stops the timer and pauses briefly before marking the run finished. The state check
		/// makes a second call do nothing, so the end time and notification happen once.
		/// </summary>
		private async Task TerminateScaleAlgo()
		{
			if (_algoInfoBase.State != AlgorithmState.FinishedRunning)
			{
				_timer?.Change(Timeout.Infinite, Timeout.Infinite);
				await Task.Delay(500);

				_algoInfoBase.State = AlgorithmState.FinishedRunning;
				_algoInfoBase.EndedUTC = _clock.UTCNow;
				await AddLogEntryAndNotify(_algoInfoBase);
			}
		}
		/// <summary>
		/// The expectations get their own copies from ToList, so the later sign flip on
		/// _tradeQuantities does not change them.
		/// </summary>
		private void SetupTradeQuantitiesAndPricesAndExpectations() 
		{
			_tradeQuantities.Clear();
			_tradePrices.Clear();

			var result = GetTradeQuantitiesAndPrices(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity, _algoParams.IndividualOrderQuantity, _algoParams.LowerPrice, _algoParams.UpperPrice, _algoParams.DistributionFactor.GetValueOrDefault(), _algoParams.MinValueInDefaultQuantityCurrency);
			_tradeQuantities = result[0].ToList();
			_tradePrices = result[1].ToList();

			_algoExpectations = new ScaleExpectations();
			_algoExpectations.TradeQuantities = result[0].ToList();
			_algoExpectations.TradePrices = result[1].ToList();
		}
		/// <summary>
		/// Returns positive quantities in element 0 and prices in element 1. Every rung first gets
		/// the minimum size; the remaining quantity is then spread evenly, and any leftover is
		/// handed out in step-sized chunks. Example with step size 1, MinQuantity 1, total 10, clip
		/// 2, prices 100 to 108, factor 0: there are 5 rungs priced 100, 102, 104, 106, 108. Each
		/// gets 1, the remainder 5 adds 1 to each rung, and the result is five rungs of 2.
		/// </summary>
		public static List<decimal[]> GetTradeQuantitiesAndPrices(ISWInstrument instrument, decimal totalOrderQty, decimal individualOrderQty, decimal lowerPrice, decimal upperPrice, decimal scaleFactor = 0, decimal minValueInDefaultCurrency = 0)
		{			
			totalOrderQty = Math.Abs(totalOrderQty);
			individualOrderQty = Math.Abs(individualOrderQty);

			if (instrument.QuantityStepSize.HasValue)
			{
				totalOrderQty = InstrumentHelper.RoundQuantityStepSizeDown(instrument, totalOrderQty);
				minValueInDefaultCurrency = InstrumentHelper.RoundQuantityStepSizeUp(instrument, minValueInDefaultCurrency);
			}

			var min = Math.Max(instrument.MinQuantity ?? 0, minValueInDefaultCurrency);
			decimal sum = 0;
			// Convert.ToInt32 rounds half to even, so 10 / 4 = 2.5 gives 2 orders.
			int numberOfOrders = Convert.ToInt32(totalOrderQty / individualOrderQty);
			int numberOfIntervals = numberOfOrders - 1;

			decimal rangeDiff = upperPrice - lowerPrice;
			// Maps the factor to a weight; for example, a factor of 0.5 gives 0.1 + 0.05 * 0.4 =
			// 0.12.
			decimal exponentialWeight = scaleFactor == 0 ? 0 : 0.1m + ((scaleFactor / 10) * 0.4m);

			// Large positive-factor ladders get a flatter curve. For example, 150 orders subtract
			// min(0.1, 0.05) = 0.05 from the weight, never going below 0.05.
			if (numberOfOrders > 100 && scaleFactor > 0)
			{
				var something = Math.Min(0.1m, ((numberOfOrders - 100) / 1000m));
				exponentialWeight = Math.Max(0.05m, exponentialWeight - something);
			}

			decimal[] tradeQuantities = new decimal[numberOfOrders];
			decimal[] tradePrices = new decimal[numberOfOrders];

			decimal tradePriceDiff;

			// A single order has no intervals and skips this loop, so its quantity comes entirely
			// from the remainder passes below.
			if (numberOfIntervals > 0)
			{
				for (int i = 0; i < numberOfOrders; i++)
				{
					if (scaleFactor == 0)
					{
						decimal upperPriceForLinear = rangeDiff / numberOfIntervals;
						tradePriceDiff = lowerPrice + (i * upperPriceForLinear);
					}
					else
					{
						decimal weight = 1 - (scaleFactor * exponentialWeight);
						// The price steps form a geometric series with ratio weight whose sum over
						// numberOfIntervals steps equals rangeDiff, so the last rung lands on
						// upperPrice. A positive factor gives a weight below 1, so the gaps shrink
						// toward the top; a negative factor makes them grow.
						decimal nextTradeSize = ((weight - 1) / (decimal)(Math.Pow((double)weight, numberOfIntervals) - 1)) * rangeDiff;

						tradePriceDiff = i == 0 ? lowerPrice : tradePrices[i - 1] + (nextTradeSize * (decimal)Math.Pow((double)weight, i - 1));
					}

					if (sum + min > totalOrderQty)
					{
						// we will use whatever is left later
						break;
					}

					sum += min;

					tradeQuantities[i] = min;
					tradePrices[i] = tradePriceDiff;
				}
			}
			// The leftover is split evenly and each share is rounded down to the step size; the
			// loop stops when the leftover runs out or every rung has had a share.
			var totalQtyRemainder = totalOrderQty - tradeQuantities.Sum(x => x);
			var tradeQtyRemainder = totalQtyRemainder / numberOfOrders;
			for (int i = 0; totalQtyRemainder > 0 && i < numberOfOrders; i++)
			{
				var quantity = Math.Abs(InstrumentHelper.RoundQuantityStepSizeDown(instrument, tradeQtyRemainder));
				tradeQuantities[i] += quantity;
				totalQtyRemainder -= quantity;
			}

			totalQtyRemainder = totalOrderQty - tradeQuantities.Sum(x => x);
			var random = new Random();
			var stepSize = instrument.QuantityStepSize ?? 1;
			var hundredStepSize = numberOfIntervals * stepSize * 1000;
			var tenStepSize = numberOfIntervals * stepSize * 100;
			var oneStepSize = stepSize * 100;
			var low = stepSize * 10;

			// Rounding leaves a remainder that is handed out in chunks to a random rung.
			// Random.Next excludes its upper bound, so only indices 0 to numberOfIntervals-2 are
			// chosen. Above numberOfIntervals*step*1000 the chunk is 100 steps, above
			// numberOfIntervals*step*100 it is 10 steps, and otherwise it is one step. With no
			// step size, the last chunk is capped at the remainder.
			while (totalQtyRemainder > 0)
			{
				var rnd = random.Next(0, numberOfIntervals - 1);
				if (totalQtyRemainder > hundredStepSize)
				{
					tradeQuantities[rnd] += oneStepSize;
					totalQtyRemainder -= oneStepSize;
				}
				else if (totalQtyRemainder > tenStepSize)
				{
					tradeQuantities[rnd] += low;
					totalQtyRemainder -= low;
				}
				else
				{
					var increment = instrument.QuantityStepSize.HasValue ? stepSize : Math.Min(stepSize, totalQtyRemainder);
					tradeQuantities[rnd] += increment;
					totalQtyRemainder -= increment;
				}
			}
			return new List<decimal[]>() { tradeQuantities, tradePrices };
		}
		/// <summary>
		/// Lists the rungs not yet placed, starting with the next one, in the order off-book mode
		/// will send them. The list is empty once the algo has an end time.
		/// </summary>
		public List<SWOrderDTO> GetOffBookScaleOrders() 
		{
			var retVal = new List<SWOrderDTO>();
			if (_algoInfoBase.EndedUTC != null) return retVal;
			var paramsBase = GetParamsBase();

			int orderIndex = _algoParams.BuySell == BuySell.Buy ? _scaleFeedback.TotalNumberOfOrdersToPlace - _scaleFeedback.TotalNumberOfOrdersPlaced - 1 :
										_scaleFeedback.TotalNumberOfOrdersPlaced;

			if (paramsBase.BuySell == BuySell.Buy)
			{
				for (int i = orderIndex; i >= 0; i--)
				{
					var dto = new SWOrderDTO()
					{
						BuySell = paramsBase.BuySell,
						Price = _tradePrices[i],
						QuantityExchangeUnit = paramsBase.AccountInstrument.GetDefaultQuantityCurrency(),
						QuantityExchange = _tradeQuantities[i],
						OrderSide = paramsBase.OrderSide
					};

					retVal.Add(dto);
				}
			}
			else
			{
				for (int i = orderIndex; i < _tradePrices.Count; i++)
				{
					var dto = new SWOrderDTO()
					{
						BuySell = paramsBase.BuySell,
						Price = _tradePrices[i],
						QuantityExchangeUnit = paramsBase.AccountInstrument.GetDefaultQuantityCurrency(),
						QuantityExchange = _tradeQuantities[i],
						OrderSide = paramsBase.OrderSide
					};

					retVal.Add(dto);
				}
			}
			return retVal;
		}
		/// <summary>
		/// A Running algo is not disposed. The warning is sent on a background task so Dispose
		/// returns at once, and any other state goes on to base disposal.
		/// </summary>
		public override void Dispose()
		{
			var stateCondition = AlgorithmState.Running;
			if (_algoInfoBase.State == stateCondition)
			{
				_ = Task.Run(async () =>
				{
					try
					{
						await AddWarningLogEntryAndNotify($"Cannot Dispose of {_algoInfoBase.AlgoName.ToString()} Algo when it is in a '{stateCondition.ToString()}' state. Please stop it or wait for completion, then try again.", false);
					}
					catch (Exception)
					{ }
				});
				return;
			}
			base.Dispose();
		}
	}
}
