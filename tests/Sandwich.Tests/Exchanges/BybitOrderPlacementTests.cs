using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Bybit;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Exchanges;

public class BybitOrderPlacementTests
{
    /// <summary>Keeps the body of the request and answers as Bybit's order/create does.</summary>
    private class OrderCreated : HttpMessageHandler
    {
        public string Body { get; private set; }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Body = await request.Content.ReadAsStringAsync();
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("""{"retCode":0,"retMsg":"OK","result":{"orderId":"1321003749386327552","orderLinkId":"link-1"},"retExtInfo":{},"time":1672211918471}""", Encoding.UTF8, "application/json") };
        }
    }

    /// <summary>Answers Bybit's execution/list as the stand-in does: executions from startTime on, oldest first, a page at a time.</summary>
    private class ExecutionPages : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            long Parameter(string name) => long.Parse(Regex.Match(request.RequestUri!.Query, name + "=([0-9]+)").Groups[1].Value);
            // 101 executions, one a millisecond from 1,700,000,000,000.
            var list = Enumerable.Range(0, 101).Select(i => 1700000000000L + i).Where(t => t >= Parameter("startTime")).Take((int)Parameter("limit"))
                .Select(t => $$"""{"category":"spot","symbol":"BTCUSDT","execId":"e{{t}}","execPrice":"55000","execQty":"0.001","side":"Buy","orderId":"1","execTime":"{{t}}"}""");
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent($$"""{"retCode":0,"retMsg":"OK","result":{"list":[{{string.Join(",", list)}}],"nextPageCursor":""},"retExtInfo":{},"time":1700000001000}""", Encoding.UTF8, "application/json") });
        }
    }

    [Fact]
    public async Task Executions_history_past_a_full_page_holds_each_execution_once()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Bybit, Site = ExchangeSite.Live, Id = "key", Secret = "secret" };
        var requestor = new BybitHttpRequestor(key, new EmptySyncContext(ExchangeName.Bybit, logger), null, true, services);
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(new ExecutionPages()));
        var privateExchange = VenueTestHelpers.PrivateExchange<BybitPrivateExchange>(null, requestor, services);

        var executions = await privateExchange.GetHistoricalExecutions("spot", DateTimeOffset.FromUnixTimeMilliseconds(1700000000000).UtcDateTime);

        Assert.Equal(Enumerable.Range(0, 101).Select(i => $"e{1700000000000L + i}"), executions.Select(e => e.ExecId));
    }

    [Fact]
    public async Task A_placed_order_sends_its_side_and_order_type_in_the_signed_body()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Bybit, Site = ExchangeSite.Live, Id = "key", Secret = "secret" };
        var requestor = new BybitHttpRequestor(key, new EmptySyncContext(ExchangeName.Bybit, logger), null, true, services);
        var answer = new OrderCreated();
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(answer));
        var privateExchange = VenueTestHelpers.PrivateExchange<BybitPrivateExchange>(null, requestor, services);

        // As BybitSWExchange.CreateOrder builds a spot limit buy.
        var result = await privateExchange.PlaceOrder(new Bybit_PlaceOrder { Category = "spot", Symbol = "BTCUSDT", Side = Bybit_Side.Buy, OrderType = Bybit_Order_Type.Limit, TimeInForce = "GTC", Price = 55000m, Quantity = 0.01m, OrderLinkId = "link-1", PositionIndex = "0" });

        Assert.Equal("1321003749386327552", result.OrderId);
        Assert.Contains("\"side\":\"Buy\"", answer.Body);
        Assert.Contains("\"orderType\":\"Limit\"", answer.Body);
        Assert.Contains("\"qty\":\"0.01\"", answer.Body);
        Assert.Contains("\"price\":\"55000\"", answer.Body);
        Assert.Contains("\"category\":\"spot\"", answer.Body);
    }

    [Fact]
    public async Task Cancel_all_reports_an_order_it_does_not_track_as_failed()
    {
        var logger = new TestLogger();
        var services = VenueTestHelpers.Services(logger);
        var key = new ApiKey { ExchangeName = ExchangeName.Bybit, Site = ExchangeSite.Live, Id = "key", Secret = "secret" };
        var requestor = new BybitHttpRequestor(key, new EmptySyncContext(ExchangeName.Bybit, logger), null, true, services);
        // Bybit's documented order/cancel-all reply, for an order placed outside this program.
        VenueTestHelpers.SetField(requestor, "_httpClient", new HttpClient(new VenueTestHelpers.Answers(_ => """{"retCode":0,"retMsg":"OK","result":{"list":[{"orderId":"1616024329462743808","orderLinkId":"1616024329462743809"}],"success":"1"},"retExtInfo":{},"time":1707381118116}""")));
        using var bob = new BybitBob(1, new BybitMarketDataProvider(requestor, services, null, null), services);
        var swExchange = new BybitSWExchange(VenueTestHelpers.PrivateExchange<BybitPrivateExchange>(bob, requestor, services), services, null, new ClassificationHelper(), global::Sandwich.Tests.Automations.TestEngine.Services.GetRequiredService<SWFunnel>());
        VenueTestHelpers.SetField(swExchange, "<Bob>k__BackingField", bob);

        var feedback = Assert.Single(await swExchange.CancelAllOrders());

        Assert.Equal(("1616024329462743808", TradeState.Failed), (feedback.ExchangeOrderId, feedback.TradeState));
    }
}
