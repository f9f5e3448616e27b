# Part of the exchange stand-in (exchange_server.py), not Binance: the public market data that Sandwich reads from
# Binance, answered from market.py's simulated markets. REST: pings, spot exchangeInfo (the markets as TRADING
# symbols with their price and lot filters), futures exchangeInfo and fundingInfo (no futures listed), 24h tickers,
# recent trades and the depth snapshot. Websocket (any Binance stream host): SUBSCRIBE, UNSUBSCRIBE and
# LIST_SUBSCRIPTIONS, and the !miniTicker@arr, <sym>@ticker (each second), <sym>@trade and <sym>@depth@100ms
# (each step of the walk, update ids continuing the depth snapshot's lastUpdateId) streams.
import json, time
import market

RATE_LIMITS = [{"rateLimitType": "REQUEST_WEIGHT", "interval": "MINUTE", "intervalNum": 1, "limit": 6000},
               {"rateLimitType": "ORDERS", "interval": "SECOND", "intervalNum": 10, "limit": 100},
               {"rateLimitType": "RAW_REQUESTS", "interval": "MINUTE", "intervalNum": 5, "limit": 61000}]
MAX_QTY = 9000


def num(x):
    return f"{x:.8f}"


def levels(side):
    return [[num(p), num(q)] for p, q in side]


def symbol_info(m):
    return {"symbol": m.symbol, "status": "TRADING", "baseAsset": m.base, "quoteAsset": m.quote,
            "orderTypes": ["LIMIT", "LIMIT_MAKER", "MARKET", "STOP_LOSS_LIMIT", "TAKE_PROFIT_LIMIT"],
            "filters": [{"filterType": "PRICE_FILTER", "minPrice": num(m.tick), "maxPrice": num(1e6), "tickSize": num(m.tick)},
                        {"filterType": "LOT_SIZE", "minQty": num(m.min_qty), "maxQty": num(MAX_QTY), "stepSize": num(m.step)}]}


def ticker(m):
    """The 24h ticker under the REST names (call under market.LOCK)."""
    day, (bids, asks) = m.day(), m.book(1)
    last = m.trades[-1]["qty"] if m.trades else 0
    return {"symbol": m.symbol, "priceChange": num(day["last"] - day["open"]),
            "priceChangePercent": f"{100 * (day['last'] - day['open']) / day['open']:.3f}",
            "weightedAvgPrice": num(day["quoteVolume"] / day["volume"] if day["volume"] else day["last"]),
            "prevClosePrice": num(day["open"]), "lastPrice": num(day["last"]), "lastQty": num(last),
            "bidPrice": num(bids[0][0]), "bidQty": num(bids[0][1]), "askPrice": num(asks[0][0]), "askQty": num(asks[0][1]),
            "openPrice": num(day["open"]), "highPrice": num(day["high"]), "lowPrice": num(day["low"]),
            "volume": num(day["volume"]), "quoteVolume": num(day["quoteVolume"]), "openTime": day["openTime"],
            "closeTime": market.ms(), "firstId": m.next_trade_id - day["count"], "lastId": m.next_trade_id - 1,
            "count": day["count"]}


SOCKET_TICKER_KEYS = {"symbol": "s", "priceChange": "p", "priceChangePercent": "P", "weightedAvgPrice": "w",
                      "prevClosePrice": "x", "lastPrice": "c", "lastQty": "Q", "bidPrice": "b", "bidQty": "B",
                      "askPrice": "a", "askQty": "A", "openPrice": "o", "highPrice": "h", "lowPrice": "l", "volume": "v",
                      "quoteVolume": "q", "openTime": "O", "closeTime": "C", "firstId": "F", "lastId": "L", "count": "n"}


def rest(request):
    """(status, body) for a REST call, or None when this module does not serve the path."""
    path, query = request.path, request.query
    if path in ("/api/v3/ping", "/fapi/v1/ping", "/dapi/v1/ping"):
        return 200, {}
    if path in ("/fapi/v1/exchangeInfo", "/dapi/v1/exchangeInfo"):
        return 200, {"timezone": "UTC", "serverTime": market.ms(), "rateLimits": [], "symbols": []}
    if path == "/fapi/v1/fundingInfo":
        return 200, []
    if path == "/api/v3/exchangeInfo":
        return 200, {"timezone": "UTC", "serverTime": market.ms(), "rateLimits": RATE_LIMITS,
                     "symbols": [symbol_info(m) for m in market.MARKETS.values()]}
    if path not in ("/api/v3/ticker/24hr", "/api/v3/trades", "/api/v3/depth"):
        return None
    names = json.loads(query["symbols"]) if "symbols" in query else [query["symbol"]] if "symbol" in query else None
    if names is None and path != "/api/v3/ticker/24hr":
        return 400, {"code": -1102, "msg": "Mandatory parameter 'symbol' was not sent, was empty/null, or malformed."}
    if names is not None and any(n not in market.MARKETS for n in names):
        return 400, {"code": -1121, "msg": "Invalid symbol."}
    with market.LOCK:
        if path == "/api/v3/ticker/24hr":
            tickers = [ticker(market.MARKETS[n]) for n in names or market.MARKETS]
            return 200, tickers[0] if "symbol" in query else tickers
        m = market.MARKETS[names[0]]
        limit = int(query.get("limit", 500 if path == "/api/v3/trades" else 100))
        if path == "/api/v3/trades":
            return 200, [{"id": t["id"], "price": num(t["price"]), "qty": num(t["qty"]), "quoteQty": num(t["price"] * t["qty"]),
                          "time": t["time"], "isBuyerMaker": t["buyer_maker"], "isBestMatch": True}
                         for t in list(m.trades)[-min(limit, 1000):]]
        bids, asks = m.book(limit)
        return 200, {"lastUpdateId": m.update_id, "bids": levels(bids), "asks": levels(asks)}


def websocket(request, ws):
    """Serves one websocket connection until it closes: one raw stream connection (/ws) with its subscriptions."""
    streams = {}        # subscribed stream names, in order

    def on_step(m, trade, changes):
        name, now = m.symbol.lower(), market.ms()
        if name + "@trade" in streams:
            ws.send({"e": "trade", "E": now, "s": m.symbol, "t": trade["id"], "p": num(trade["price"]), "q": num(trade["qty"]),
                     "T": trade["time"], "m": trade["buyer_maker"], "M": True})
        if name + "@depth@100ms" in streams:
            ws.send({"e": "depthUpdate", "E": now, "s": m.symbol, "U": m.update_id, "u": m.update_id,
                     "b": [[num(p), num(q)] for side, p, q in changes if side == "bid"],
                     "a": [[num(p), num(q)] for side, p, q in changes if side == "ask"]})

    def each_second():
        now = market.ms()
        with market.LOCK:
            if "!miniTicker@arr" in streams:
                ws.send([{"e": "24hrMiniTicker", "E": now, "s": m.symbol, "c": num(d["last"]), "o": num(d["open"]),
                          "h": num(d["high"]), "l": num(d["low"]), "v": num(d["volume"]), "q": num(d["quoteVolume"])}
                         for m, d in ((m, m.day()) for m in market.MARKETS.values())])
            for m in market.MARKETS.values():
                if m.symbol.lower() + "@ticker" in streams:
                    ws.send(dict({"e": "24hrTicker", "E": now}, **{SOCKET_TICKER_KEYS[k]: v for k, v in ticker(m).items()}))

    market.listen(on_step)
    try:
        due = time.monotonic() + 1
        while True:
            message = ws.receive(max(0.0, due - time.monotonic()))
            if message is None:
                break
            if time.monotonic() >= due:
                each_second()
                due = time.monotonic() + 1
            if not message:
                continue
            try:
                request = json.loads(message)
                method, params, rid = request.get("method"), request.get("params") or [], request.get("id")
            except (ValueError, AttributeError):
                ws.send({"error": {"code": 3, "msg": "Invalid JSON"}})
                continue
            if method == "SUBSCRIBE":
                streams.update((p, True) for p in params)
            elif method == "UNSUBSCRIBE":
                for p in params:
                    streams.pop(p, None)
            elif method != "LIST_SUBSCRIPTIONS":
                ws.send({"error": {"code": 2, "msg": "Invalid request: unknown method"}, "id": rid})
                continue
            ws.send({"result": list(streams) if method == "LIST_SUBSCRIPTIONS" else None, "id": rid})
    finally:
        market.unlisten(on_step)
