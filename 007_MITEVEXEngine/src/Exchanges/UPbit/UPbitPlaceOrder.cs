using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Exchanges.UPbit;

/// <summary>
/// Order request body. Which of Volume and Price must be set depends on OrderType, as the field
/// notes below describe. The class itself enforces none of these combinations, so callers must
/// build them correctly.
/// </summary>
public class UPbitPlaceOrder
{
    // REQUIRED FIELDS
    // ===============

    // Market ID (KRW-BTC 형식)
    [JsonPropertyName("market")]
    public string Market { get; set; }

    // 주문 종류
    [JsonPropertyName("side")]
    public string Side { get; set; } // Options: ASK(매도), BID(매수)

    // 주문 수량(지정가 주문일 시 필수) (ex. 0.01)
    [JsonPropertyName("volume")]
    public decimal? Volume { get; set; }

    // 주문 가격 (Ex. 1000.5, 지정가 주문과 시장가 매수시 필수, 시장가 매도시 입력 불가)
    [JsonPropertyName("price")]
    public decimal? Price { get; set; }

    // 주문 타입
    // limit - 지정가 주문
    // price - 시장가 주문 (매수)
    // market - 시장가 주문 (매도)
    // best - Best 주문(time_in_force 필요)
    [JsonPropertyName("ord_type")]
    public string OrderType { get; set; }

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; }

    // OPTIONAL FIELDS
    // ===============
    // IOC - 지금 바로 주문 가능한 수량만 주문하고 나머지 주문 취소
    // FOK - 주문한 모든 수량에 체결이 가능하지 않으면 주문 전체를 취소
    // PO - 주문하려는 수량이 모두 체결될 때까지 지속적으로 주문 재 시도(체결 수량 부분 수정), ord_type must be set as "limit"
    [JsonPropertyName("time_in_force")]
    public string TimeInForce { get; set; }
}
