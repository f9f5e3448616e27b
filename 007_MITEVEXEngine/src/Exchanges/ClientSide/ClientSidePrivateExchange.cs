/*
 * Exposes one account's private exchange operations by passing them to a remote service. HTTP
 * queries go through the inherited Requestor, and pushed updates arrive through a private socket.
 * Init registers this instance with the socket under the account key's UniqueId, then connects the
 * socket and starts the requestor together. Pushed balances, positions, orders, fills, reconnect
 * feedback, instrument and rate-limit updates come in through the explicit pipeline methods and
 * are relayed to one downstream pipeline set by RegisterClientSidePipeLine. They are dropped while
 * none is set or after disposal. Each HTTP method builds a QueryParameters with a verb, a relative
 * endpoint and, where needed, a serialized body, and returns the query's Result unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConcurrentCollections;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.API;
using MITEVEX.Models.EngineModels.GeneralFeedback;
using MITEVEX.Models.EngineModels.TradingFeedback;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.ClientSide;

internal class ClientSidePrivateExchange : PrivateExchangeBase, IClientSidePrivatePipeline
{
    /// <summary>
    /// Downstream consumer of the pushed updates. It is set at most once through
    /// RegisterClientSidePipeLine and cleared by Dispose, and while it is null every handler below
    /// does nothing.
    /// </summary>
    private IClientSidePrivatePipeline _clientSidePipeline;
    /// <summary>
    /// Socket passed in by the constructor's caller. This instance registers itself on it in Init
    /// and sends channel subscriptions through it, always keyed by the account's UniqueId.
    /// </summary>
    private ClientSidePrivateBosSocket _clientSidePrivateSocket;

    public ClientSidePrivateExchange(Bob bob, HttpRequestorBase requestor,
        ExchangeServicePackage exchangeServicePackage, ClientSidePrivateBosSocket clientSidePrivateBosSocket,
        SubWay subWay, SWFunnel sWFunnel
    )
        : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
    {
        _clientSidePrivateSocket = clientSidePrivateBosSocket;
    }

    public override async Task Init()
    {
        // Registration comes before Connect, so this instance is already recorded under the key's
        // UniqueId when the connection opens. Socket connection and requestor startup then run
        // concurrently, and awaiting WhenAll rethrows if either of them fails.
        _clientSidePrivateSocket.RegisterClientSidePipeLine(Requestor.Key.UniqueId, this);
        Task concoPrivatesocket = _clientSidePrivateSocket.Connect();

        Task requestorStart = Requestor.Init();

        await Task.WhenAll(concoPrivatesocket, requestorStart);
    }

    internal void RegisterClientSidePipeLine(IClientSidePrivatePipeline pipeLine)
    {
        // A second registration throws instead of replacing the first, so the consumer set first
        // keeps receiving updates. After Dispose the field is null again, so a later call would be
        // accepted.
        if (_clientSidePipeline != null)
        {
            throw new Exception("Cannot register more than one with ClientSidePrivateExchange!");
        }

        _clientSidePipeline = pipeLine;
    }

    public async Task SubscribeToChannel(SWSubscribeType subscribeType, SWChannel channel)
    {
        // The channel request carries this account's UniqueId, the same key used when this
        // instance was registered on the socket in Init.
        await _clientSidePrivateSocket.SubscribeToChannel(subscribeType, Requestor.Key.UniqueId, channel);
    }

    #region Client-Side Pipelines

    /// <summary>
    /// These are explicit interface implementations, so they are reached only through an
    /// IClientSidePrivatePipeline reference, such as the one handed to the socket in Init. Each
    /// returns a completed task and discards the data when the instance is disposed or no consumer
    /// is registered. Otherwise it returns the consumer's own task, so the caller awaits the
    /// downstream work.
    /// </summary>
    Task IClientSidePrivatePipeline.HandleBalances(List<SWBalanceDTO> balances)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleBalances(balances);
    }

    Task IClientSidePrivatePipeline.HandlePositions(List<SWPositionAPIDTO> positions)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandlePositions(positions);
    }

    Task IClientSidePrivatePipeline.HandleOrders(List<SWOrderAPIDTO> orders)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleOrders(orders);
    }

    Task IClientSidePrivatePipeline.HandleFills(List<SWFillAPIDTO> fills)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleFills(fills);
    }

    /// <summary>
    /// Reconnect feedback follows the same gate, so a consumer registered later never sees a
    /// retry-limit notice that arrived before it.
    /// </summary>
    Task IClientSidePrivatePipeline.HandleReconFeedback(ReconTriesExceeded reconTriesExceeded)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleReconFeedback(reconTriesExceeded);
    }

    Task IClientSidePrivatePipeline.HandleAccountInstruments(AccountInstrumentsNotification ain)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleAccountInstruments(ain);
    }

    /// <summary>
    /// Rate-limit snapshots are relayed as the same list instance that was received, with no
    /// filtering or copying here.
    /// </summary>
    Task IClientSidePrivatePipeline.HandleRateLimits(List<RateLimitSnapshotDTO> rateLimits)
    {
        if (_disposed || _clientSidePipeline == null)
        {
            return Task.CompletedTask;
        }

        return _clientSidePipeline.HandleRateLimits(rateLimits);
    }

    #endregion

    #region BOS HTTP actions

    /// <summary>
    /// Account-scoped reads put the key's UniqueId in the path. With a UniqueId of abc, this
    /// becomes private/abc/balances. The query's Result is returned as is, with no checks on the
    /// response.
    /// </summary>
    public async Task<List<SWBalanceDTO>> GetSWBalances()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/balances"
        };
        var result = await Requestor.Query<List<SWBalanceDTO>>(para);
        return result.Result;
    }

    public async Task<List<SWPositionAPIDTO>> GetSWPositions()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/positions"
        };
        var result = await Requestor.Query<List<SWPositionAPIDTO>>(para);
        return result.Result;
    }

    public async Task<List<SWOrderAPIDTO>> GetSWOrders()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/orders"
        };
        var result = await Requestor.Query<List<SWOrderAPIDTO>>(para);
        return result.Result;
    }

    public async Task<List<SWFillAPIDTO>> GetSWFills()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/fills"
        };
        var result = await Requestor.Query<List<SWFillAPIDTO>>(para);
        return result.Result;
    }

    /// <summary>
    /// The response is deserialized straight into a ConcurrentHashSet rather than a List, so
    /// callers receive a set that can be read and changed from several threads.
    /// </summary>
    public async Task<ConcurrentHashSet<SupportedAccountTransfer>> GetSupportedAccountTransfers()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/account-transfers"
        };
        var result = await Requestor.Query<ConcurrentHashSet<SupportedAccountTransfer>>(para);
        return result.Result;
    }

    public async Task<ConcurrentHashSet<SupportedInternalTransfer>> GetSupportedInternalTransfers()
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.GET,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/internal-transfers"
        };
        var result = await Requestor.Query<ConcurrentHashSet<SupportedInternalTransfer>>(para);
        return result.Result;
    }

    /// <summary>
    /// Transfers are POSTs whose body is the transfer object serialized with SWSerializer. The
    /// feedback object is handed back without being inspected.
    /// </summary>
    public async Task<SWTransferFeedback> AccountTransfer(SWAccountTransfer transfer)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/account-transfer",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(transfer)
        };
        var result = await Requestor.Query<SWTransferFeedback>(para);
        return result.Result;
    }

    public async Task<SWTransferFeedback> InternalTransfer(SWInternalTransfer transfer)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/internal-transfer",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(transfer)
        };
        var result = await Requestor.Query<SWTransferFeedback>(para);
        return result.Result;
    }

    /// <summary>
    /// Each adjustment call wraps its arguments in a dedicated request type before serializing, so
    /// the body has named fields rather than bare values. Instrument-level calls address a
    /// SymbolSW, and position-level calls address a PositionId.
    /// </summary>
    public async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentLeverage(string symbolSW, decimal leverage)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/instrument-leverage",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new AdjustAccountInstrumentLeverageRequest()
            {
                SymbolSW = symbolSW,
                Leverage = leverage
            })
        };
        var result = await Requestor.Query<SWMarginAndLeverageFeedback>(para);
        return result.Result;
    }

    public async Task<SWMarginAndLeverageFeedback> AdjustAccountInstrumentMarginMode(string symbolSW,
        MarginMode newMarginMode)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/instrument-margin-mode",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new AdjustAccountInstrumentMarginModeRequest()
            {
                SymbolSW = symbolSW,
                NewMarginMode = newMarginMode
            })
        };
        var result = await Requestor.Query<SWMarginAndLeverageFeedback>(para);
        return result.Result;
    }

    /// <summary>
    /// Position-level calls identify the position by its id, so the same leverage endpoint pattern
    /// serves positions independently of their symbol.
    /// </summary>
    public async Task<SWMarginAndLeverageFeedback> AdjustPositionLeverage(string positionId, decimal leverage)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/position-leverage",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new AdjustPositionLeverageRequest()
            {
                PositionId = positionId,
                Leverage = leverage
            })
        };
        var result = await Requestor.Query<SWMarginAndLeverageFeedback>(para);
        return result.Result;
    }

    public async Task<SWMarginAndLeverageFeedback> AdjustPositionMarginMode(string positionId,
        MarginMode newMarginMode)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/position-margin-mode",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new AdjustPositionMarginModeRequest()
            {
                PositionId = positionId,
                NewMarginMode = newMarginMode
            })
        };
        var result = await Requestor.Query<SWMarginAndLeverageFeedback>(para);
        return result.Result;
    }

    /// <summary>
    /// The amount is sent as given in the request body; its sign and range are not checked here.
    /// </summary>
    public async Task<SWMarginAndLeverageFeedback> TransferPositionMargin(string positionId, decimal amount)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/position-margin-transfer",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new TransferPositionMarginRequest()
            {
                PositionId = positionId,
                Amount = amount
            })
        };
        var result = await Requestor.Query<SWMarginAndLeverageFeedback>(para);
        return result.Result;
    }

    /// <summary>
    /// Posts to the position-hedge-mode endpoint. The exchangeInstrumentKindWide flag is forwarded
    /// unchanged in the request body, next to the symbol and the new mode.
    /// </summary>
    public async Task<SWPositionModeFeedback> ChangePositionMode(string symbolSW, PositionMode newPositionnMode,
        bool exchangeInstrumentKindWide)
    {
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/" + Requestor.Key.UniqueId + "/position-hedge-mode",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(new ChangePositionModeRequest()
            {
                SymbolSW = symbolSW,
                NewPositionMode = newPositionnMode,
                ExchangeInstrumentKindWide = exchangeInstrumentKindWide
            })
        };
        var result = await Requestor.Query<SWPositionModeFeedback>(para);
        return result.Result;
    }

    public async Task<SWPlaceOrderFeedback> PlaceOrder(SWPlaceOrderDTO order)
    {
        // Unlike the account-scoped calls above, the order endpoints carry no UniqueId in the
        // path; the serialized order is the only body.
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/orders",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(order)
        };
        var result = await Requestor.Query<SWPlaceOrderFeedback>(para);
        return result.Result;
    }

    public async Task<List<SWPlaceOrderFeedback>> PlaceBatchOrder(List<SWPlaceOrderDTO> orders)
    {
        // The whole list is sent in one POST, and the response is read back as a list of placement
        // feedback objects.
        QueryParameters para = new()
        {
            Method = HttpMethod.POST,
            EndPoint = "private/orders/batch",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(orders)
        };
        var result = await Requestor.Query<List<SWPlaceOrderFeedback>>(para);
        return result.Result;
    }

    public async Task<List<SWTradeFeedback>> CancelOrders(List<SWCancelOrder> orders)
    {
        // Each SWCancelOrder is converted to an SWCancelOrderDTO before serialization, and the
        // resulting list is sent as the body of a DELETE request.
        QueryParameters para = new()
        {
            Method = HttpMethod.DELETE,
            EndPoint = "private/orders/batch",
            JsonToPost = MITEVEX.Core.Utilities.SWSerializer.Serialize(orders.Select(x => new SWCancelOrderDTO(x)).ToList())
        };
        // The cancel feedback list is cast element by element to SWTradeFeedback, so the method
        // can return the broader type. Cast succeeds only if each element converts by reference to
        // SWTradeFeedback.
        return (await Requestor.Query<List<SWCancelOrderFeedback>>(para)).Result.Cast<SWTradeFeedback>().ToList();
    }

    #endregion

    #region Exchange actions

    /// <summary>
    /// No request is made: every call reports the key as valid, wrapped in an already completed
    /// task.
    /// </summary>
    internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
    {
        return Task.FromResult(new SWApiKeyValidationResultInfo() { Valid = true });
    }

    #endregion

    public override void Dispose()
    {
        // Clearing the pipeline means pushed updates that arrive later are dropped by the handlers
        // above. The socket field is also cleared, so Init and SubscribeToChannel belong before
        // disposal.
        _clientSidePrivateSocket = null;
        _clientSidePipeline = null;
        base.Dispose();
    }
}
