/*
 * Adapts a private exchange whose account state is pushed by a server into the shared SW exchange
 * base. Subscribe calls register the caller's callback with the base, then ask the client-side
 * private exchange to open the matching server channel, guarded per channel by a semaphore and a
 * loaded flag. Server pushes arrive through the IClientSidePrivatePipeline handlers, which
 * Init_Internal registers. These merge DTOs into the base's balance, position, order, fill and
 * account-instrument dictionaries and then raise the base's change notifications. Trading,
 * transfer and margin calls are converted or forwarded to the client-side private exchange.
 */
using ConcurrentCollections;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
	public class ClientSideSWExchange : SWExchangeBase, IClientSidePrivatePipeline
	{
		/// <summary>
		/// The explicit cast throws InvalidCastException if the base was built with any other
		/// PrivateExchangeBase subtype, so every member using this property depends on that.
		/// </summary>
		private ClientSidePrivateExchange ClientSidePrivateExchange => (ClientSidePrivateExchange)PrivateExchange;

		public ClientSideSWExchange(PrivateExchangeBase privateExchangeBase, ExchangeServicePackage exchangeServicePackage, SubWay subWay, ClassificationHelper classificationHelper,
									SWFunnel sWFunnel) : base(privateExchangeBase, exchangeServicePackage, subWay, classificationHelper, sWFunnel)
		{
		}

		/// <summary>
		/// The server the order is routed to assigns its client id.
		/// </summary>
		protected override Task AssignClientIdToOrder(SWPlaceOrder order, ExchangeInstrumentKind exchangeInstrumentKind, SWPlaceOrderFeedback sWPlaceOrderFeedback)
		{
			// Nothing is written to the order or the feedback here. The already completed task
			// lets the awaiting base code continue at once.
			return Task.CompletedTask;
		}

		/// <summary>
		/// The kinds of the account instruments the server has sent.
		/// </summary>
		public override List<ExchangeInstrumentKind> SupportedExchangeInstrumentKinds()
		{
			// Distinct collapses repeated kinds. For example, instruments of kinds A, A and B
			// yield [A, B]. The list is empty until account instruments have been received.
			return GetAccountInstrumentsInternal().Select(x => x.ExchangeInstrumentKind).Distinct().ToList();
		}

		protected override async Task Init_Internal()
		{
			await Init_Internal_Common();

			// Registration follows the awaited common initialisation, so the handlers below are
			// hooked up only after it has completed.
			ClientSidePrivateExchange.RegisterClientSidePipeLine(this);
		}

		public override async Task SubscribeToBalanceDeltas(SWSubscribeType subscribeType, Func<SWBalanceNotification, Task> callBack, bool includeSnapshot = false)
		{
			// The base is always called with includeSnapshot false, so the caller's argument is
			// not passed on.
			await base.SubscribeToBalanceDeltas(subscribeType, callBack, false);

			try
			{
				// The semaphore serialises concurrent callers, so only the first one sees
				// BalancesLoaded as false and sends the server subscription.
				await _balancesSubscriptionSemaphore.WaitAsync();
				if (!_swExchangeInfo.BalancesLoaded)
				{
					await ClientSidePrivateExchange!.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.Balances);
					// The flag is set only after SubscribeToChannel returns. If that call throws,
					// the flag stays false and the next caller tries again.
					_swExchangeInfo.BalancesLoaded = true;
					await NotifySWExchangeInfoChanged();
				}
			}
			finally
			{
				_balancesSubscriptionSemaphore.Release();
			}
		}

		public override async Task SubscribeToPositionsDeltas(SWSubscribeType subscribeType, Func<SWPositionNotification, Task> callBack, bool includeSnapshot = false)
		{
			// Follows the same pattern as balances, with the positions semaphore, flag and
			// channel.
			await base.SubscribeToPositionsDeltas(subscribeType, callBack, false);

			try
			{
				await _positionsSubscriptionSemaphore.WaitAsync();
				if (!_swExchangeInfo.PositionsLoaded)
				{
					await ClientSidePrivateExchange!.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.Positions);
					_swExchangeInfo.PositionsLoaded = true;
					await NotifySWExchangeInfoChanged();
				}
			}
			finally
			{
				_positionsSubscriptionSemaphore.Release();
			}
		}

		public override async Task SubscribeToOrderDeltas(SWSubscribeType subscribeType, Func<SWOrderNotification, Task> callBack, bool includeSnapshot = false)
		{
			// Follows the same pattern as balances, with the orders semaphore, flag and channel.
			await base.SubscribeToOrderDeltas(subscribeType, callBack, false);

			try
			{
				await _ordersSubscriptionSemaphore.WaitAsync();
				if (!_swExchangeInfo.OrdersLoaded)
				{
					await ClientSidePrivateExchange!.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.Orders);
					_swExchangeInfo.OrdersLoaded = true;
					await NotifySWExchangeInfoChanged();
				}
			}
			finally
			{
				_ordersSubscriptionSemaphore.Release();
			}
		}

		public override async Task SubscribeToFillDeltas(SWSubscribeType subscribeType, Func<SWFillNotification, Task> callBack, bool includeSnapshot = false)
		{
			// Follows the same pattern as balances, with the fills semaphore, flag and channel.
			await base.SubscribeToFillDeltas(subscribeType, callBack, false);

			try
			{
				await _fillSubscriptionSemaphore.WaitAsync();
				if (!_swExchangeInfo.FillsLoaded)
				{
					await ClientSidePrivateExchange!.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.Fills);
					_swExchangeInfo.FillsLoaded = true;
					await NotifySWExchangeInfoChanged();
				}
			}
			finally
			{
				_fillSubscriptionSemaphore.Release();
			}
		}

		public override async Task<bool> SubscribeToAccountInstrumentsUpdated(SWSubscribeType subscribeType, Func<AccountInstrumentsNotification, Task> callback, bool includeSnapshot = false)
		{
			// The base's result is discarded, and the method returns true whenever no exception
			// escapes.
			await base.SubscribeToAccountInstrumentsUpdated(subscribeType, callback, false);
			
			try {
				// There is no loaded flag here, so every call sends a subscribe request for the
				// channel. The semaphore only keeps these requests from overlapping.
				await _accountInstrumentSubscriptionSemaphore.WaitAsync();
				await ClientSidePrivateExchange.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.AccountInstruments);
			} finally {
				_accountInstrumentSubscriptionSemaphore.Release();
			}
			
			return true;
		}

		public override async Task SubscribeToRateLimitUpdates(SWSubscribeType subscribeType, Func<List<RateLimitSnapshotDTO>, Task> callback)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
			{
				// The callback is added before the channel is opened, so it is already in the set
				// when the first update is passed along. Each call sends its own subscribe or
				// unsubscribe regardless of other subscribers.
				_onRateLimitUpdateSubscribers.Add(callback);
				await ClientSidePrivateExchange.SubscribeToChannel(SWSubscribeType.Subscribe, SWChannel.RateLimits);
			}
			else
			{
				await ClientSidePrivateExchange.SubscribeToChannel(SWSubscribeType.UnSubscribe, SWChannel.RateLimits);
				// Removal happens after the channel is closed. TryRemove does nothing if the
				// callback was never added.
				_onRateLimitUpdateSubscribers.TryRemove(callback);
			}
		}
		
		#region IClientSidePrivatePipeline

		/// <summary>
		/// Balances are keyed by the string form of UniqueId. Known entries are updated in place
		/// and unknown ones are added. One change notification is raised per batch, even for an
		/// empty list.
		/// </summary>
		async Task IClientSidePrivatePipeline.HandleBalances(List<SWBalanceDTO> balances)
		{
			if (_swExchangeInfo.IsDisposed) return;

			foreach (var balance in balances)
			{
				if (_balances.TryGetValue(balance.UniqueId.ToString(), out var swBalance))
					swBalance.Update(balance);
				else
					_balances.TryAdd(balance.UniqueId.ToString(), new SWBalance(balance));
			}

			await NotifyBalancesChanged();
		}

		/// <summary>
		/// A position that is already stored is only updated from the API DTO. Its
		/// instrument-derived fields are filled once, when it is first added.
		/// </summary>
		async Task IClientSidePrivatePipeline.HandlePositions(List<SWPositionAPIDTO> positions)
		{
			if (_swExchangeInfo.IsDisposed) return;

			foreach (var api in positions)
			{
				// Check if we already have this position, if so update
				if (_positions.TryGetValue(api.UniqueId.ToString(), out var existingPos))
				{
					SWModelsDTOPrivateExtensions.Update(existingPos, api);
					continue;
				}

				// If not, create a new one and add it
				var newSWPos = new SWPositionDTO();
				SWModelsDTOPrivateExtensions.Update(newSWPos, api);
				// Set some other properties from instrument
				if (Bob.TryGetSWInstrument(api.SymbolSW, out var instrumentDTO))
				{
					newSWPos.ExchangeName = instrumentDTO!.ExchangeName;
					newSWPos.ExchangeSite = instrumentDTO.ExchangeSite;
					newSWPos.SymbolExchange = instrumentDTO.SymbolExchange;
					newSWPos.ExchangeInstrumentKind = instrumentDTO.ExchangeInstrumentKind;
					newSWPos.InstrumentKind = instrumentDTO.InstrumentKind;
					newSWPos.BaseCurrency = instrumentDTO.BaseCurrency;
					newSWPos.QuoteCurrency = instrumentDTO.QuoteCurrency;
					newSWPos.SettlementCurrency = instrumentDTO.SettlementCurrency;
					// A missing instrument multiplier becomes 1. For example, null gives 1, while
					// 10 stays 10.
					newSWPos.Multiplier = instrumentDTO.Multiplier ?? 1;
					newSWPos.ExpiryDateTime = instrumentDTO.ExpiryDateTime;
					newSWPos.OptionKind = instrumentDTO.OptionKind;
				}
				
				_positions.TryAdd(api.UniqueId.ToString(), new SWPosition(newSWPos));
			}

			await NotifyPositionsChanged();
		}

		/// <summary>
		/// Orders follow the same merge as positions. New orders copy fewer instrument fields:
		/// there is no settlement currency, multiplier, expiry or option kind.
		/// </summary>
		async Task IClientSidePrivatePipeline.HandleOrders(List<SWOrderAPIDTO> orders)
		{
			if (_swExchangeInfo.IsDisposed) return;

			foreach (var order in orders)
			{
				// Check if we already have this order, if so update and continue
				if (_orders.TryGetValue(order.UniqueId.ToString(), out var existingOrder))
				{
					SWModelsDTOPrivateExtensions.Update(existingOrder, order);
					continue;
				}

				// If not, create a new one and add it
				var newOrder = new SWOrderDTO();
				SWModelsDTOPrivateExtensions.Update(newOrder, order);
				// Set some other properties from instrument
				if (Bob.TryGetSWInstrument(order.SymbolSW, out var instrumentDTO))
				{
					newOrder.ExchangeName = instrumentDTO.ExchangeName;
					newOrder.ExchangeSite = instrumentDTO.ExchangeSite;
					newOrder.SymbolExchange = instrumentDTO.SymbolExchange;
					newOrder.ExchangeInstrumentKind = instrumentDTO.ExchangeInstrumentKind;
					newOrder.InstrumentKind = instrumentDTO.InstrumentKind;
					newOrder.BaseCurrency = instrumentDTO.BaseCurrency;
					newOrder.QuoteCurrency = instrumentDTO.QuoteCurrency;
				}
				
				_orders.TryAdd(order.UniqueId.ToString(), new SWOrder(newOrder));
			}

			await NotifyOrdersChanged();
		}

		/// <summary>
		/// Fills are keyed by HashCode rather than UniqueId. newFills gathers both updated and
		/// newly added fills. For example, two known fills and one new fill give NotifyFills a list
		/// of three.
		/// </summary>
		async Task IClientSidePrivatePipeline.HandleFills(List<SWFillAPIDTO> fills)
		{
			if (_swExchangeInfo.IsDisposed) return;

			List<SWFill> newFills = new List<SWFill>();
			
			foreach (var fill in fills)
			{
				// Check if we already have this fill, if so update
				if (_fills.TryGetValue(fill.HashCode.ToString(), out var existingFill))
				{
					SWModelsDTOPrivateExtensions.Update(existingFill, fill);
					newFills.Add(existingFill);
					continue;
				}

				// If not, create a new one and add it
				var newFill = new SWFillDTO();
				SWModelsDTOPrivateExtensions.Update(newFill, fill);
				// Set some other properties from instrument
				if (Bob.TryGetSWInstrument(fill.SymbolSW, out var instrumentDTO))
				{
					newFill.ExchangeName = instrumentDTO.ExchangeName;
					newFill.ExchangeSite = instrumentDTO.ExchangeSite;
					newFill.SymbolExchange = instrumentDTO.SymbolExchange;
					newFill.ExchangeInstrumentKind = instrumentDTO.ExchangeInstrumentKind;
				}
				
				var swFill = new SWFill(newFill); 
				_fills.TryAdd(fill.HashCode.ToString(), swFill);
				newFills.Add(swFill);
			}
			
			await NotifyFills(newFills);
		}

		async Task IClientSidePrivatePipeline.HandleReconFeedback(ReconTriesExceeded reconTriesExceeded)
		{
			if (_swExchangeInfo.IsDisposed) return;

			// Subscribers are awaited one after another. An exception from one is logged and does
			// not stop the rest.
			foreach (var callBack in _reconFeedbackSubscribers)
			{
				try
				{
					await callBack(reconTriesExceeded);
				}
				catch (Exception ex)
				{
					await Logger.Error(ex, "HandleReconFeedback");
				}
			}
		}

		/// <summary>
		/// Only account instruments that are already stored are updated. Symbols in AddedOrUpdated
		/// that are not found are skipped rather than added.
		/// </summary>
		async Task IClientSidePrivatePipeline.HandleAccountInstruments(AccountInstrumentsNotification ain)
		{
			if (_swExchangeInfo.IsDisposed) return;
			
			var notification = new AccountInstrumentsNotification();
			foreach (var dto in ain.AddedOrUpdated)
			{
				if (TryGetAccountInstrumentInternal(dto.SymbolSW, out var swInstrument))
				{
					swInstrument.Update(dto);
					
					// Only instruments that actually changed are reported. Clearing IsDirty keeps
					// an identical later push from being reported again.
					if (swInstrument.IsDirty)
					{
						notification.AddedOrUpdated.Add(swInstrument.GetDTO());
						swInstrument.IsDirty = false;
					}
				}
			}
			
			if (ain.Deleted.Count > 0)
			{
				foreach (var dto in ain.Deleted)
				{
					// Deleted symbols are removed and reported with their last DTO. Unknown
					// symbols are ignored.
					if (_accountInstruments.TryRemove(dto.SymbolSW, out var swInstrument))
					{
						notification.Deleted.Add(swInstrument.GetDTO());
					}
				}
			}
			
			// The buffer receives a notification only when at least one update or deletion was
			// applied.
			if (notification.AddedOrUpdated.Count > 0 || notification.Deleted.Count > 0)
			{
				await _accountInstrumentsNotificationBuffer.Enqueue(notification);
			}
		}

		async Task IClientSidePrivatePipeline.HandleRateLimits(List<RateLimitSnapshotDTO> rateLimits)
		{
			if (_swExchangeInfo.IsDisposed) return;

			await PassAlongRateLimitUpdates(rateLimits);
		}

		#endregion

		#region Trading Private

		/// <summary>
		/// The single cancel is sent as a one-element batch. If the batch comes back empty,
		/// FirstOrDefault yields null despite the null-forgiving operator.
		/// </summary>
		public override async Task<SWTradeFeedback> CancelOrder(SWCancelOrder order) => (await CancelOrders(new List<SWCancelOrder> { order })).FirstOrDefault()!;

		public override Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders)
		{
			return ClientSidePrivateExchange.CancelOrders(orders);
		}

		protected override async Task<SWPlaceOrderFeedback> PlaceOrder_Internal(SWPlaceOrder order)
		{
			// Every order carries the API key id taken from the requestor, plus the fields shared
			// by all order kinds.
			var swPlaceOrderDTO = new SWPlaceOrderDTO {
				ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId,
				SymbolSW = order.SymbolSW,
				Quantity = order.Quantity,
				OrderSide = order.OrderSide,
				MarginMode = order.MarginMode,
				ReduceOnly = order.ReduceOnly
			};
			
			// Limit orders add price, time in force, post-only and expiry. Market orders set only
			// the type. Any other subclass throws before anything is sent.
			switch (order)
			{
				case SWPlaceLimitOrder limitOrder:
					swPlaceOrderDTO.Price = limitOrder.Price;
					swPlaceOrderDTO.TimeInForce = limitOrder.TimeInForce;
					swPlaceOrderDTO.PostOnly = limitOrder.PostOnly;
					swPlaceOrderDTO.ExpiryDateTimeUTC = limitOrder.ExpiryDateTimeUTC;
					swPlaceOrderDTO.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
					break;
				case SWPlaceMarketOrder:
					swPlaceOrderDTO.OrderType = MITEVEX.Models.EngineModels.OrderType.Market;
					break;
				default:
					throw new NotImplementedException("Only market and limit orders are currently supported. Please ask a developer to look at this.");
			}
			
			return await ClientSidePrivateExchange.PlaceOrder(swPlaceOrderDTO);
		}

		/// <summary>
		/// Each order is mapped exactly as in PlaceOrder_Internal. An unsupported order anywhere in
		/// the list throws during mapping, so none of the batch is sent. An empty list is still
		/// forwarded as an empty batch.
		/// </summary>
		protected override async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder_Internal(List<SWPlaceOrder> orders)
		{
			List<SWPlaceOrderDTO> swPlaceOrderDTOs = new List<SWPlaceOrderDTO>();
			foreach (var order in orders)
			{
				var swPlaceOrderDTO = new SWPlaceOrderDTO {
					ApiKeyUniqueId = PrivateExchange.Requestor.Key.UniqueId,
					SymbolSW = order.SymbolSW,
					Quantity = order.Quantity,
					OrderSide = order.OrderSide,
					MarginMode = order.MarginMode,
					ReduceOnly = order.ReduceOnly
				};
			
				switch (order)
				{
					case SWPlaceLimitOrder limitOrder:
						swPlaceOrderDTO.Price = limitOrder.Price;
						swPlaceOrderDTO.TimeInForce = limitOrder.TimeInForce;
						swPlaceOrderDTO.PostOnly = limitOrder.PostOnly;
						swPlaceOrderDTO.ExpiryDateTimeUTC = limitOrder.ExpiryDateTimeUTC;
						swPlaceOrderDTO.OrderType = MITEVEX.Models.EngineModels.OrderType.Limit;
						break;
					case SWPlaceMarketOrder:
						swPlaceOrderDTO.OrderType = MITEVEX.Models.EngineModels.OrderType.Market;
						break;
					default:
						throw new NotImplementedException("Only market and limit orders are currently supported. Please ask a developer to look at this.");
				}
				
				swPlaceOrderDTOs.Add(swPlaceOrderDTO);
			}
			return await ClientSidePrivateExchange.PlaceBatchOrder(swPlaceOrderDTOs);
		}
		#endregion

		#region Transfers

		/// <summary>
		/// The support flags are constant true. Which transfers are actually possible comes from
		/// the client-side private exchange.
		/// </summary>
		public override bool SupportsInternalTransfers() => true;
		public override async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers() => await ClientSidePrivateExchange.GetSupportedInternalTransfers();
		public override async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer) => await ClientSidePrivateExchange.InternalTransfer(transfer);
		public override Task<bool> SupportsAccountTransfers() => Task.FromResult(true);
		public override async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers() => await ClientSidePrivateExchange.GetSupportedAccountTransfers();
		public override async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer) => await ClientSidePrivateExchange.AccountTransfer(transfer);

		#endregion

		#region Margin + Leverage

		/// <summary>
		/// Leverage, margin-mode and position-mode changes are forwarded unchanged. Their feedback
		/// comes entirely from the client-side private exchange.
		/// </summary>
		public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage) => await ClientSidePrivateExchange.AdjustAccountInstrumentLeverage(symbolSW, leverage);
		public override async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW, MarginMode newMarginMode) => await ClientSidePrivateExchange.AdjustAccountInstrumentMarginMode(symbolSW, newMarginMode);
		public override async Task<SWMarginAndLeverageFeedback> AdjustPositionMarginMode(string positionId, MarginMode newMarginMode) => await ClientSidePrivateExchange.AdjustPositionMarginMode(positionId, newMarginMode);
		public override async Task<SWMarginAndLeverageFeedback> AdjustPositionLeverage(string positionId, decimal leverage) => await ClientSidePrivateExchange.AdjustPositionLeverage(positionId, leverage);
		public override async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount) => await ClientSidePrivateExchange.TransferPositionMargin(positionId, amount);
		public override async Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionMode, bool exchangeInstrumentKindWide = true) => await ClientSidePrivateExchange.ChangePositionMode(symbolSW, newPositionMode, exchangeInstrumentKindWide);
		#endregion
	}
}
