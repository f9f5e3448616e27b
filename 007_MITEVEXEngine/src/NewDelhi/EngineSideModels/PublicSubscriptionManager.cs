/*
 * Routes public subscribe and unsubscribe requests that arrive on an engine-side public socket to
 * the matching feed, and sends each feed update back over that socket. HandleSubscriptionRequest
 * checks the channel, resolves the exchange Bob through SubWay on first use, then calls a
 * per-channel handler. Each handler registers one of this class's callback methods with the Bob,
 * or with the server health aggregator, and replies with a success response. The callbacks wrap
 * each update in an SWPublicSocketMessage and send it, dropping it once the manager is disposed.
 * Dispose sets that flag, then walks the Bob's list of this manager's subscriptions and
 * unregisters each callback.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;

namespace MITEVEX.Engine.NewDelhi.EngineSideModels;

class PublicSubscriptionManager : IDisposable
{
	private readonly ILogger _logger;
	private readonly SubWay _subWay;
	private readonly ServerHealthAggregator _serverHealthAggregator;
	/// <summary>
	/// Set by Dispose and checked at the top of HandleSubscriptionRequest and of every callback, so
	/// nothing more is sent once it is true.
	/// </summary>
	bool _disposed;
	/// <summary>
	/// Only supplies the exchange name and site used to resolve _bob.
	/// </summary>
	BobDTO _apiBob;
	/// <summary>
	/// Stays null until the first request for a known channel; every handler except the server
	/// health one dereferences it.
	/// </summary>
	Bob _bob;

	EngineSidePublicSocket _serverSocket;

	internal PublicSubscriptionManager(BobDTO apiBob, ILogger logger, SubWay subWay, EngineSidePublicSocket newDelhiPublicServerSocket, ServerHealthAggregator serverHealthAggregator)
	{
		_apiBob = apiBob;
		_serverSocket = newDelhiPublicServerSocket;
		_logger = logger;
		_subWay = subWay;
		_serverHealthAggregator = serverHealthAggregator;
	}

	internal async Task HandleSubscriptionRequest(SWPublicSocketMessage sm)
	{
		// Requests after Dispose are dropped without a reply.
		if (_disposed) return;

		// A channel name missing from NewDelhiChannels gets an error reply carrying the request's
		// message id and BobId, and no Bob is resolved.
		if (!NewDelhiStatics.NewDelhiChannels.TryGetValue(sm.SubscriptionRequest.Channel, out var chnl))
		{
			var err = "Unknown Channel " + sm.SubscriptionRequest.Channel;
			_logger?.Error(err, nameof(HandleSubscriptionRequest));
			await _serverSocket.CreateErrorMessageAndSendItBack(
				sm.MessageId,
				err
			, sm.SubscriptionRequest.BobId, "");

			return;
		}
		// Resolved only after the channel check, so the handlers below can assume _bob is set;
		// ServerHealth does not use it but still triggers the lookup.
		await EnsureBobIsSet();

		// One handler serves both directions; this flag becomes the subscribe type passed to the
		// feed and echoed in the reply.
		var subscriptionType = sm.SubscriptionRequest.Subscribe ? SWSubscribeType.Subscribe : SWSubscribeType.UnSubscribe;

		switch (chnl)
		{
			case SWChannel.Currencies:
				await HandleSWCurrenciesSubscription(sm, subscriptionType);
				break;

			case SWChannel.Instruments:
				await HandleSWInstrumentsSubscription(sm, subscriptionType);
				break;

			case SWChannel.BBOs:
				await HandleBBOSubscription(sm, subscriptionType);
				break;

			case SWChannel.Prices:
				await HandleSWPriceSubscription(sm, subscriptionType);
				break;

			case SWChannel.Trades:
				await HandleSWTradeSubscription(sm, subscriptionType);
				break;

			case SWChannel.TradeMetadata:
				await HandleSWTradeMetadatumSubscription(sm, subscriptionType);
				break;

			case SWChannel.FullOrderbookSnapshots:
				await HandleFullOrderbookSnapshotSubscription(sm, subscriptionType);
				break;

			case SWChannel.FullOrderbookDeltas:
				await HandleFullOrderbookDeltaSubscription(sm, subscriptionType);
				break;

			case SWChannel.CurrencyConverterPrices:
				await HandleCurrencyConverterPriceSubscription(sm, subscriptionType);
				break;

			case SWChannel.ServerHealth:
				await HandleServerHealthSubscription(sm, subscriptionType);
				break;

			// Reached when a name maps to a channel value that has no handler here; the client
			// gets the same error reply as for an unknown name.
			default:
				var error = "Unknown Channel " + sm.SubscriptionRequest.Channel;
				_logger?.Error(error, nameof(HandleSubscriptionRequest));
				await _serverSocket.CreateErrorMessageAndSendItBack(
					sm.MessageId,
					error
				, sm.SubscriptionRequest.BobId, "");
				break;
		}
	}

	private async Task HandleServerHealthSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		// Passing the OnServerHealthUpdate method group in both directions yields delegates that
		// compare equal (same target and method), which lets an unsubscribe match the earlier
		// subscribe; the other handlers rely on the same property.
		_serverHealthAggregator.Subscribe(subscriptionType, OnServerHealthUpdate);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);

		// Only on subscribe, the current snapshot is pushed right after the success response, so
		// the client gets data before the next aggregator update and sees the response first.
		if (subscriptionType == SWSubscribeType.Subscribe)
		{
			await OnServerHealthUpdate(_serverHealthAggregator.GetCurrentSnapshot());
		}
	}

	private async Task HandleSWCurrenciesSubscription(SWPublicSocketMessage sm,
		SWSubscribeType subscriptionType)
	{
		_bob.SubscribeToSWCurrenciesDeltas(subscriptionType, OnSWCurrenciesUpdated);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleSWInstrumentsSubscription(SWPublicSocketMessage sm,
		SWSubscribeType subscriptionType)
	{
		_bob.SubscribeToSWInstrumentDeltas(subscriptionType, OnSWInstrumentsUpdated);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleBBOSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		// A missing TimeIntervalMilliseconds becomes 0 through GetValueOrDefault.
		await _bob.SubscribeToSWBBO(subscriptionType, 
			sm.SubscriptionRequest.SymbolSW, OnBBO,
			sm.SubscriptionRequest.TimeIntervalMilliseconds.GetValueOrDefault());
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleSWPriceSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _bob.SubscribeToSWPrices(subscriptionType,
			sm.SubscriptionRequest.SymbolSW, OnSWPrice,
			sm.SubscriptionRequest.TimeIntervalMilliseconds.GetValueOrDefault());
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleSWTradeSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _bob.SubscribeToSWTrades(subscriptionType,
			sm.SubscriptionRequest.SymbolSW, OnSWTrade);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleSWTradeMetadatumSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _bob.SubscribeToSWTradeMetadata(subscriptionType,
			sm.SubscriptionRequest.SymbolSW, OnSWTradeMetadatum,
			sm.SubscriptionRequest.TimeIntervalMilliseconds.GetValueOrDefault());
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private async Task HandleFullOrderbookSnapshotSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		// If the symbol has no instrument, the exception propagates out of
		// HandleSubscriptionRequest and no response is sent; otherwise the subscription uses the
		// instrument's default quantity currency type, cast to the orderbook enum.
		if (_bob.TryGetSWInstrumentInternal(sm.SubscriptionRequest.SymbolSW, out var inst))
		{
			var orderbookSubscription = new SWOrderBookSubscription(
				OnFullOrderbookSnapshot,
				inst,
				(OrderbookQuantityCurrencyType)inst.DefaultQuantityCurrencyType);

			await _bob.SubscribeToSWFullOrderBook(subscriptionType, sm.SubscriptionRequest.SymbolSW, orderbookSubscription);
			await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
		}
		else
			throw new Exception($"Could not retrieve SWInstrument for {sm.SubscriptionRequest.SymbolSW} on exchange {_bob.ExchangeName}");
	}

	private async Task HandleFullOrderbookDeltaSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		if (_bob.TryGetSWInstrumentInternal(sm.SubscriptionRequest.SymbolSW, out var inst))
		{
			// Deltas are always requested at the 100 ms frequency; UnsubscribeFromAllFeeds builds
			// an object with the same settings when tearing down.
			var orderbookSubscription = new SWOrderBookDeltasSubscription(
				OnFullOrderbookDeltaUpdate,
				inst,
				(OrderbookQuantityCurrencyType)inst.DefaultQuantityCurrencyType,
				OrderbookUpdateFrequency.OneHundredMilliseconds);

			await _bob.SubscribeToSWFullOrderBookDeltas(subscriptionType, sm.SubscriptionRequest.SymbolSW, orderbookSubscription);
			await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
		}
		else
			throw new Exception($"Could not retrieve SWInstrument for {sm.SubscriptionRequest.SymbolSW} on exchange {_bob.ExchangeName}");
	}

	private async Task HandleCurrencyConverterPriceSubscription(SWPublicSocketMessage sm, SWSubscribeType subscriptionType)
	{
		await _bob.SubscribeToCurrencyConverterPrice(subscriptionType, sm.SubscriptionRequest.SymbolSW,
			OnCurrencyConverterPrice);
		await CreateSuccessfulSubscriptionResponseAndSendItBack(sm, subscriptionType);
	}

	private Task OnServerHealthUpdate(ServerHealthSnapshot snapshot)
	{
		if (_disposed) return Task.CompletedTask;

		// Copies the snapshot's timestamp, stability and latencies into the public DTO.
		return _serverSocket.Send(new SWPublicSocketMessage
		{
			ServerHealth = new PublicServerHealthSnapshotDTO
			{
				TimestampUtc = snapshot.TimestampUtc,
				ExchangeStability = snapshot.ExchangeStability,
				Latencies = snapshot.Latencies
			}
		});
	}

	private Task OnSWCurrenciesUpdated(SWCurrencyNotification swCurrencies)
	{
		// The notification argument is ignored: each change resends the full currency set read
		// from _bob, and nothing is sent while _bob is null.
		if (_disposed || _bob == null) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage { Currencies = _bob.GetSWCurrencies() });
	}

	private Task OnSWInstrumentsUpdated(SWInstrumentsNotification swInstruments)
	{
		if (_disposed || _bob == null) return Task.CompletedTask;
		// Likewise resends every instrument, each converted with GetDTO, rather than only the
		// changed ones.
		return _serverSocket.Send(new SWPublicSocketMessage
		{ 
			Instruments = _bob.GetSWInstrumentsInternal().Select(x =>x.GetDTO()).ToList() 
		});
	}

	private Task OnBBO(BBODTO dto)
	{
		if (_disposed) return Task.CompletedTask;
		// Each update is sent alone, wrapped in a one-element list; the price, trade, metadata,
		// converter and snapshot callbacks do the same.
		return _serverSocket.Send(new SWPublicSocketMessage { BBOs = new List<BBODTO> { dto } });
	}

	private Task OnSWPrice(SWPriceDTO dto)
	{
		if (_disposed) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage { Prices = new List<SWPriceDTO> { dto } });
	}

	private Task OnSWTrade(SWTradeDTO dto)
	{
		if (_disposed) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage { Trades = new List<SWTradeDTO> { dto } });
	}

	private Task OnSWTradeMetadatum(SWTradeMetadatumDTO dto)
	{
		if (_disposed) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage { TradeMetadata = new List<SWTradeMetadatumDTO> { dto } });
	}

	private Task OnCurrencyConverterPrice(CurrencyConverterPrice dto)
	{
		if (_disposed) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage { CurrencyConverterPrices = new List<CurrencyConverterPrice> { dto } });
	}

	private Task OnFullOrderbookSnapshot(OrderBookSnapshot dto)
	{
		if (_disposed) return Task.CompletedTask;
		return _serverSocket.Send(new SWPublicSocketMessage
		{
			FullOrderbookSnapshots = new List<OrderBookSnapshot> { dto }
		});
	}

	private Task OnFullOrderbookDeltaUpdate(SWOrderBookUpdate dto)
	{
		if (_disposed) return Task.CompletedTask;
		// Unlike the other feeds, the delta update is assigned directly, not wrapped in a list.
		return _serverSocket.Send(new SWPublicSocketMessage
		{
			FullOrderbookDeltas = dto
		});
	}

	/// <summary>
	/// Builds one status entry per subscription the Bob reports for this instance, stamped with the
	/// Bob's id and the caller's message id; the channel comes back as a string, which
	/// UnsubscribeFromAllFeeds parses.
	/// </summary>
	internal List<SubscriptionStatusResponse> RequestSubscriptionStatus(uint originalMessageId)
	{
		return _bob.GetSWSubscriptions(this)
			.Select(x => new SubscriptionStatusResponse
			{
				BobId = _bob.Id,
				OriginalMessageId = originalMessageId,
				Channel = x.Channel,
				SymbolSW = x.SymbolSW,
				CurrencyType = x.CurrencyType
			}).ToList();
	}

	private async Task EnsureBobIsSet()
	{
		// Looked up once and cached, so later requests reuse the same Bob.
		if (_bob == null)
		{
			_bob = await _subWay.GetBobInternal(_apiBob.ExchangeName, _apiBob.ExchangeSite, true);
		}
	}

	/// <summary>
	/// The reply echoes BobId, channel and symbol from the request and sets OriginalMessageId to
	/// its MessageId so the client can pair them; Success is always true because failures take
	/// other paths.
	/// </summary>
	public async Task CreateSuccessfulSubscriptionResponseAndSendItBack(SWPublicSocketMessage osr, SWSubscribeType subscribeType)
	{
		var response = new SWPublicSocketMessage
		{
			SubscriptionResponse = new SubscriptionResponse
			{
				BobId = osr.SubscriptionRequest.BobId,
				OriginalMessageId = osr.MessageId,
				Channel = osr.SubscriptionRequest.Channel,
				SymbolSW = osr.SubscriptionRequest.SymbolSW,
				Subscribe = subscribeType == SWSubscribeType.Subscribe,
				Success = true
			}
		};


		await _serverSocket.Send(response);
	}

	private async Task UnsubscribeFromAllFeeds()
	{
		// Server health is removed first and regardless of _bob, because that subscription is held
		// by the aggregator.
		_serverHealthAggregator?.Subscribe(SWSubscribeType.UnSubscribe, OnServerHealthUpdate);
		// A null _bob means no request for a known channel was ever handled, so there is nothing
		// else to remove.
		if (_bob is not null)
		{
			// Only Channel and SymbolSW of each entry are read here, so the message id passed has
			// no effect.
			var srs = RequestSubscriptionStatus(0);

			foreach (var sr in srs)
			{
				// A name that does not parse (Enum.TryParse is case-sensitive here) is logged once
				// and skipped, so the remaining subscriptions are still removed.
				if (!Enum.TryParse<SWChannel>(sr.Channel, out var chnl))
				{
					await _logger.LogWarningMessageOnce($"Unexpected Channel {sr.Channel} encountered in {GetType().Name}");
					continue;
				}
				switch (chnl)
				{
					case SWChannel.Currencies:
						_bob.SubscribeToSWCurrenciesDeltas(SWSubscribeType.UnSubscribe, OnSWCurrenciesUpdated);
						break;
					case SWChannel.Instruments:
						_bob.SubscribeToSWInstrumentDeltas(SWSubscribeType.UnSubscribe, OnSWInstrumentsUpdated);
						break;
					case SWChannel.BBOs:
						await _bob.SubscribeToSWBBO(
							SWSubscribeType.UnSubscribe,
							sr.SymbolSW,
							OnBBO);
						break;
					case SWChannel.Prices:
						await _bob.SubscribeToSWPrices(
							SWSubscribeType.UnSubscribe,
							sr.SymbolSW,
							OnSWPrice);
						break;
					case SWChannel.Trades:
						await _bob.SubscribeToSWTrades(SWSubscribeType.UnSubscribe,
							sr.SymbolSW, OnSWTrade);
						break;
					case SWChannel.TradeMetadata:
						await _bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe,
							sr.SymbolSW,
							OnSWTradeMetadatum);
						break;
					case SWChannel.FullOrderbookSnapshots:
						// The subscription object is rebuilt with the same callback, instrument
						// and currency type as at subscribe time; if the instrument can no longer
						// be found, the entry is skipped instead of throwing.
						if (_bob.TryGetSWInstrumentInternal(sr.SymbolSW, out var inst))
						{
							var orderbookSubscription = new SWOrderBookSubscription(
								OnFullOrderbookSnapshot,
								inst,
								(OrderbookQuantityCurrencyType)inst.DefaultQuantityCurrencyType);
							await _bob.SubscribeToSWFullOrderBook(
								SWSubscribeType.UnSubscribe,
								sr.SymbolSW,
								orderbookSubscription);
						}
						break;
					case SWChannel.FullOrderbookDeltas:
						if (_bob.TryGetSWInstrumentInternal(sr.SymbolSW, out var instDelta))
						{
							var orderbookSubscription = new SWOrderBookDeltasSubscription(
								OnFullOrderbookDeltaUpdate,
								instDelta,
								(OrderbookQuantityCurrencyType)instDelta.DefaultQuantityCurrencyType,
								OrderbookUpdateFrequency.OneHundredMilliseconds);
							await _bob.SubscribeToSWFullOrderBookDeltas(
								SWSubscribeType.UnSubscribe,
								sr.SymbolSW,
								orderbookSubscription);
						}
						break;

					case SWChannel.CurrencyConverterPrices:
						await _bob.SubscribeToCurrencyConverterPrice(SWSubscribeType.UnSubscribe, sr.SymbolSW, OnCurrencyConverterPrice);
						break;

					// Channels without a Bob feed, such as ServerHealth, need nothing here.
					default:
						break;
				}
			}
		}
	}
	public void Dispose()
	{
		// The flag is set before unsubscribing, so callbacks that fire while feeds are being
		// removed send nothing.
		_disposed = true;
		UnsubscribeFromAllFeeds();
	}
}
