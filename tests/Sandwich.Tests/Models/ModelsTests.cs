using System.Globalization;
using System.Text.Json;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Notifications;
using MITEVEX.Models.EngineModels.Automations.Notifications.CreationParameters;
using MITEVEX.Models.UIModels;
using MITEVEX.WebService.Models;
using Xunit;

namespace Sandwich.Tests.Models;

public class ModelsTests
{
    private static T Invariant<T>(Func<T> action)
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try { return action(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void Trade_confirmation_text_shows_the_volume_with_its_own_decimals()
    {
        var instrument = new AccountInstrumentDTO { SymbolExchange = "BTCUSDT", BaseCurrency = "BTC", DefaultQuantityCurrencyType = CurrencyType.BaseCurrency };
        var action = new PlaceOrderTradeAction(new ApiKeyDTO { ExchangeName = ExchangeName.Binance }, instrument,
            new SWPlaceLimitOrder { Quantity = -1234.5000m, Price = 100m });

        Assert.Equal("BTCUSDT Limit Sell 1,234.5 BTC", Invariant(() => action.ToDisplayString()));
        Assert.StartsWith(" Buy 0.0012 ETHUSDT at 2.", Invariant(() =>
            new SWPlaceLimitOrder { OrderSide = OrderSide.Buy, Quantity = 0.00120m, SymbolSW = "ETHUSDT", Price = 2m }.ToString()));
    }

    [Fact]
    public void Prices_round_to_the_step_and_show_the_step_decimals_without_trailing_zeros()
    {
        var instrument = new SWInstrumentDTO { PriceStepSize = 0.050m };

        Assert.Equal("100.35", Invariant(() => instrument.FormatPrice(100.37m)));
        Assert.Equal("-", instrument.FormatPrice(null));
    }

    [Fact]
    public void A_webhook_notification_comes_back_from_json_as_a_webhook()
    {
        NotificationModelBase model = new WebhookNotificationModel
        {
            Parameters = new WebhookNotificationParameters { FullURL = "http://localhost/hook", Body = "{}" },
        };

        var back = JsonSerializer.Deserialize<NotificationModelBase>(JsonSerializer.Serialize(model));

        var webhook = Assert.IsType<WebhookNotificationModel>(back);
        Assert.Equal("http://localhost/hook", webhook.Parameters.FullURL);
    }
}
