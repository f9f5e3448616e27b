using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

/// <summary>
/// One flat type for every socket message kind: ticker, trade, orderbook, asset, my order and
/// error. Fields a given message lacks stay null, or 0 for non-nullable Timestamp. Type tells which
/// kind arrived.
/// </summary>
public class UPbitBaseSocketMessage : IUPbitTickerSocketMessage, IUPbitBaseMessageString, IUPbitOrderbookSocketMessage, IUPbitMyAssetSocketMessage, IUPbitMyOrderSocketMessage, IUPbitTradeSocketMessage, IUPbitPublicTrade
{
    /// <summary>
    /// Has no exchange field name, so deserializing a message leaves it null unless it is assigned
    /// afterward.
    /// </summary>
    public string ReceivedMessageString { get; set; }
    
    // 공통 타입 필드
    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("method")]
    public string Method { get; set; }

    // 현재가용 수신 필드
    [JsonPropertyName("code")]
    public string Code { get; set; } // market/id와 동일

    [JsonPropertyName("trade_price")]
    public decimal? TradePrice { get; set; }

    [JsonPropertyName("trade_volume")]
    public decimal? TradeVolume { get; set; }

    [JsonPropertyName("ask_bid")]
    public string AskBid { get; set; }

    [JsonPropertyName("prev_closing_price")]
    public decimal? PrevClosingPrice { get; set; }

    [JsonPropertyName("change")]
    public string Change { get; set; } // 전일 대비 등락 방향(RISE - 상승, EVEN - 보합, FALL - 하락)

    [JsonPropertyName("change_price")]
    public decimal? ChangePrice { get; set; }

    /// <summary>
    /// Socket names lack the _utc suffix of the REST trade model, yet both map onto TradeDateUTC
    /// and TradeTimeUTC.
    /// </summary>
    [JsonPropertyName("trade_date")]
    public string TradeDateUTC { get; set; } // 현재가 업데이트용/체결 데이터 일자(UTC 기준)

    [JsonPropertyName("trade_time")]
    public string TradeTimeUTC { get; set; } // 현재가 업데이트용		체결 데이터 시각(UTC 기준)    
    
    /// <summary>
    /// Nullable, unlike Timestamp below, so an absent trade_timestamp stays null while an absent
    /// timestamp reads as 0.
    /// </summary>
    [JsonPropertyName("trade_timestamp")]
    public long? TradeTimestamp { get; set; } // 현재가용/체결 타임스탬프 - 체결 처리 시각
    
    [JsonPropertyName("timestamp")]
    public long Timestamp { get; set; } // 응답 생성 시간, 밀리초 단위 timestamp

    [JsonPropertyName("stream_type")]
    public string StreamType { get; set; } // 스냅샷/실시간 타입

    // Ticker 전용
    [JsonPropertyName("opening_price")]
    public decimal? OpeningPrice { get; set; } // 시가--

    [JsonPropertyName("high_price")]
    public decimal? HighPrice { get; set; } // 고가--

    [JsonPropertyName("low_price")]
    public decimal? LowPrice { get; set; } // 저가--

    [JsonPropertyName("signed_change_price")]
    public decimal? SignedChangePrice { get; set; } // 부호 있는 전일 대비 값--

    [JsonPropertyName("change_rate")]
    public decimal? ChangeRate { get; set; } // 전일 대비 등락율, 0보다 크면 상승, 0이면 변동 없음, 0보다 작으면 하락--

    [JsonPropertyName("signed_change_rate")]
    public decimal? SignedChangeRate { get; set; } // 부호 있는 전일 대비 등락율--

    [JsonPropertyName("acc_trade_volume")]
    public decimal? AccTradeVolume { get; set; } // 가장 최근 거래일(UTC)로부터 누적 거래량

    [JsonPropertyName("acc_trade_volume_24h")]
    public decimal? AccTradeVolume24h { get; set; } // 24시간 누적 거래량

    [JsonPropertyName("acc_trade_price")]
    public decimal? AccTradePrice { get; set; } // 가장 최근 거래일(UTC)로부터 누적 거래대금

    [JsonPropertyName("acc_trade_price_24h")]
    public decimal? AccTradePrice24h { get; set; } // 24시간 누적 거래대금

    [JsonPropertyName("acc_ask_volume")]
    public decimal? AccAskVolume { get; set; } // 누적 매도량

    [JsonPropertyName("acc_bid_volume")]
    public decimal? AccBidVolume { get; set; } // 누적 매수량

    [JsonPropertyName("highest_52_week_price")]
    public decimal? Highest52WeekPrice { get; set; }

    [JsonPropertyName("highest_52_week_date")]
    public string Highest52WeekDate { get; set; }

    [JsonPropertyName("lowest_52_week_price")]
    public decimal? Lowest52WeekPrice { get; set; }

    [JsonPropertyName("lowest_52_week_date")]
    public string Lowest52WeekDate { get; set; }

    [JsonPropertyName("market_state")]
    public string MarketState { get; set; } // 거래 상태 PREVIEW: 입금지원, ACTIVE: 거래 지원가능, DELISTED: 거래 지원종료

    [JsonPropertyName("is_trading_suspended")]
    public bool? IsTradingSuspended { get; set; } // 거래 정지 여부

    [JsonPropertyName("delisting_date")]
    public string DelistingDate { get; set; } // 상장폐지일, 상장폐지일이 공지되지 않은 경우 Null

    [JsonPropertyName("market_warning")]
    public string MarketWarning { get; set; } // 유의 종목 여부 (NONE - 해당없음, CAUTION - 투자유의)

    // Orderbook 전용
    [JsonPropertyName("sequential_id")]
    public long? SequentialId { get; set; } // ticker/orderbook/trade 공통

    [JsonPropertyName("total_ask_size")]
    public decimal? TotalAskSize { get; set; } // 호가 매도 총 잔량

    [JsonPropertyName("total_bid_size")]
    public decimal? TotalBidSize { get; set; } // 호가 매수 총 잔량

    /// <summary>
    /// Nullable here, while the orderbook subscription item sends a non-nullable level.
    /// </summary>
    [JsonPropertyName("level")]
    public decimal? Level { get; set; } // 호가 모아보기 단위, 해당 종목, 시점에 지원 가능한 모아보기 단위중에 Default

    /// <summary>
    /// Starts empty, so non-orderbook messages yield an empty list and no null check is needed.
    /// </summary>
    [JsonPropertyName("orderbook_units")]
    public List<UPbitOrderbookUnit> OrderbookUnits { get; set; } = []; // 호가 정보

    // Asset 전용
    [JsonPropertyName("asset_uuid")]
    public string AssetUUID { get; set; }

    /// <summary>
    /// No initializer, so this is null whenever a message has no "assets" field; check before
    /// iterating.
    /// </summary>
    [JsonPropertyName("assets")]
    public List<UPbitAsset> Assets { get; set; } // 자산 상세 정보
    
    [JsonPropertyName("asset_timestamp")]
    public long? AssetTimestamp { get; set; } // asset 응답 생성 시간, 밀리초 단위 timestamp

    // My Order 전용
    [JsonPropertyName("uuid")] // 주문 고유 아이디
    public string UUID { get; set; }

    [JsonPropertyName("order_type")] // 주문 종류
    public string OrderType { get; set; }

    [JsonPropertyName("state")] // 주문 상태
    public string State { get; set; }

    [JsonPropertyName("price")]
    public decimal? Price { get; set; } // 주문 금액(가격)
    
    [JsonPropertyName("avg_price")]
    public decimal? AvgPrice { get; set; } // 평균 체결 가격	

    [JsonPropertyName("volume")]
    public decimal? Volume { get; set; } // 주문 량

    [JsonPropertyName("remaining_volume")]
    public decimal? RemainingVolume { get; set; } // 남은 주문량

    [JsonPropertyName("executed_volume")]
    public decimal? ExecutedVolume { get; set; } // 체결된 양(trade업데이트시 데이터량)

    [JsonPropertyName("trades_count")]
    public int? TradesCount { get; set; } // 해당 주문에 걸린 체결 수

    [JsonPropertyName("reserved_fee")]
    public decimal? ReservedFee { get; set; } // 수수료로 예약된 비용	

    [JsonPropertyName("remaining_fee")]
    public decimal? RemainingFee { get; set; } // 남은 수수료

    [JsonPropertyName("paid_fee")]
    public decimal? PaidFee { get; set; } // 사용된 수수료	

    /// <summary>
    /// Read as decimal here, while the REST account models read the same "locked" name as a string.
    /// </summary>
    [JsonPropertyName("locked")]
    public decimal? Locked { get; set; } // 거래에 사용중인 비	

    [JsonPropertyName("executed_funds")]
    public decimal? ExecutedFunds { get; set; } // 체결된 금액	

    [JsonPropertyName("time_in_force")]
    public string TimeInForce { get; set; }

    [JsonPropertyName("order_timestamp")]
    public long? OrderTimestamp { get; set; } // 클라이언트 order 응답 생성 시간, 밀리초 단위 timestamp

    [JsonPropertyName("trade_uuid")]
    public string TradeUUID { get; set; } // 체결 고유 uuid

    [JsonPropertyName("trade_fee")]
    public decimal? TradeFee { get; set; } // 체결 수수료

    [JsonPropertyName("is_maker")]
    public bool? IsMaker { get; set; } // 메이커 여부

    [JsonPropertyName("identifier")]
    public string Identifier { get; set; } // 주문 생성시 사용한 uuid

    // error
    [JsonPropertyName("result")]
    public List<UPbitWebSocketSubscriptionItem> Result { get; set; }
}

/// <summary>
/// Prices are nullable but sizes are not, so a missing size reads as 0 while a missing price reads
/// as null.
/// </summary>
public class UPbitOrderbookUnit
{
    [JsonPropertyName("ask_price")]
    public decimal? AskPrice { get; set; }

    [JsonPropertyName("bid_price")]
    public decimal? BidPrice { get; set; }

    [JsonPropertyName("ask_size")]
    public decimal AskSize { get; set; }

    [JsonPropertyName("bid_size")]
    public decimal BidSize { get; set; }
}
