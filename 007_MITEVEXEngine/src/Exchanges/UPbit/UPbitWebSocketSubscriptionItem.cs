using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitWebSocketSubscriptionTicket : IUPbitWebSocketSubscriptionField
{
    [JsonPropertyName("ticket")]
    public string Ticket { get; set; }
}

public class UPbitWebSocketSubscriptionItem : IUPbitWebSocketSubscriptionField
{
    [JsonPropertyName("type")]
    public string Type { get; set; } // "ticker" 현재가, "trade" 체결, "orderbook" 호가

    [JsonPropertyName("level")]
    public decimal? Level { get; set; }

    [JsonPropertyName("codes")] // 예: ["KRW-BTC", "KRW-ETH"]
    public List<string> Codes { get; set; } = [];

    // 현재가 or 체결 전용 파라미터
    [JsonPropertyName("isOnlySnapshot")]
    public bool? IsOnlySnapshot { get; set; } = false;

    [JsonPropertyName("isOnlyRealtime")]
    public bool? IsOnlyRealtime { get; set; } = false;
}

/// <summary>
/// The new Level hides the nullable base one with a decimal defaulting to 0. When the item is
/// serialized as this runtime type, a level value is always present for orderbook items.
/// </summary>
public class UPbitWebSocketOrderBookSubscriptionTypeItem : UPbitWebSocketSubscriptionItem
{
    // 호가 Aggregation 단위 / 마켓별로 제공되는 Aggregation 단위는 호가 종목 및 거래 유형에 따라 상이할 수 있으며, Level 키 값을 선택적으로 사용할 수 있습니다.
    [JsonPropertyName("level")]
    public new decimal Level { get; set; } = 0;
}
