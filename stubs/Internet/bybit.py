# Part of the exchange stand-in (exchange_server.py), not Bybit: the v5 public market data that Sandwich reads from
# Bybit (spot and linear instruments, tickers, recent trades, system status; the public spot and linear websockets'
# order book, trade and ticker topics with ping/pong), answered from market.py's simulated markets: its spot markets
# and its USDT perpetuals (mark, index and funding from market.py, open interest from the stand-in's accounts).
# Inverse has no instruments here; its socket answers pings and subscriptions. The private side is bybit_account.py.
import json, uuid
import market, bybit_account


def num(value):
    """A number as Bybit writes it: a plain decimal string."""
    text = f"{value:.10f}".rstrip("0").rstrip(".")
    return text if text not in ("", "-0") else "0"


def envelope(result, code=0, message="OK"):
    return {"retCode": code, "retMsg": message, "result": result, "retExtInfo": {}, "time": market.ms()}


def instrument(m):
    return {"symbol": m.symbol, "baseCoin": m.base, "quoteCoin": m.quote, "innovation": "0", "status": "Trading",
            "marginTrading": "none",
            "lotSizeFilter": {"basePrecision": num(m.step), "quotePrecision": "0.00000001", "minOrderQty": num(m.min_qty),
                              "maxOrderQty": num(m.depth_qty * 1000), "maxLimitOrderQty": num(m.depth_qty * 1000),
                              "maxMarketOrderQty": num(m.depth_qty * 100), "minOrderAmt": num(round(m.min_qty * m.price, 8)),
                              "maxOrderAmt": num(m.depth_qty * 1000 * m.price)},
            "priceFilter": {"tickSize": num(m.tick)},
            "riskParameters": {"priceLimitRatioX": "0.05", "priceLimitRatioY": "0.1"}}


def linear_instrument(m):
    return {"symbol": m.symbol, "contractType": "LinearPerpetual", "status": "Trading", "baseCoin": m.base,
            "quoteCoin": m.quote, "settleCoin": m.settle, "launchTime": str(m.history[0][0]), "deliveryTime": "0",
            "deliveryFeeRate": "", "priceScale": str(len(num(m.tick).partition(".")[2])),
            "leverageFilter": {"minLeverage": "1", "maxLeverage": num(m.max_leverage), "leverageStep": "0.01"},
            "priceFilter": {"minPrice": num(m.tick), "maxPrice": num(m.price * 100), "tickSize": num(m.tick)},
            "lotSizeFilter": {"maxOrderQty": num(m.depth_qty * 100), "minOrderQty": num(m.min_qty), "qtyStep": num(m.step),
                              "postOnlyMaxOrderQty": num(m.depth_qty * 100), "maxMktOrderQty": num(m.depth_qty * 20),
                              "minNotionalValue": "5"},
            "unifiedMarginTrade": True, "fundingInterval": m.funding_interval, "copyTrading": "none",
            "upperFundingRate": "0.0075", "lowerFundingRate": "-0.0075"}


def ticker(m, with_book=True):
    day = m.day()
    data = {"symbol": m.symbol, "lastPrice": num(m.price), "prevPrice24h": num(day["open"]),
            "price24hPcnt": num(round(m.price / day["open"] - 1, 4)), "highPrice24h": num(day["high"]),
            "lowPrice24h": num(day["low"]), "turnover24h": num(day["quoteVolume"]), "volume24h": num(day["volume"]),
            "usdIndexPrice": num(m.price) if m.quote == "USDT" else ""}
    if with_book:
        bids, asks = m.book(1)
        data.update({"bid1Price": num(bids[0][0]), "bid1Size": num(bids[0][1]),
                     "ask1Price": num(asks[0][0]), "ask1Size": num(asks[0][1])})
    if m.category == "linear":
        hour = next((p for t, p, _ in m.history if t >= market.ms() - 3600000), m.price)
        interest = bybit_account.open_interest(m.symbol)
        del data["usdIndexPrice"]
        data.update({"indexPrice": num(m.index()), "markPrice": num(m.mark()), "prevPrice1h": num(hour),
                     "openInterest": num(interest), "openInterestValue": num(round(float(interest) * m.mark(), 8)),
                     "fundingRate": num(m.funding_rate()), "nextFundingTime": str(m.next_funding()),
                     "tickDirection": "PlusTick" if len(m.trades) < 2 or m.trades[-1]["price"] >= m.trades[-2]["price"] else "MinusTick"})
    return data


def markets_of(request, category):
    symbol = request.query.get("symbol")
    found = {"spot": market.MARKETS, "linear": market.LINEAR}.get(category, {})
    return [m for s, m in sorted(found.items()) if not symbol or s == symbol]


def rest(request):
    """(status, body) for a REST call, or None when this module does not serve the path."""
    path, category = request.path, request.query.get("category", "")
    if not path.startswith("/v5/"):
        return None
    if path == "/v5/system/status":
        return 200, envelope({"list": []})
    if path in ("/v5/market/instruments-info", "/v5/market/tickers", "/v5/market/recent-trade"):
        if category not in ("spot", "linear", "inverse", "option"):
            return 200, envelope({}, 10001, "params error: category is invalid")
        with market.LOCK:
            markets = markets_of(request, category) if request.query.get("status", "Trading") == "Trading" else []
            if path == "/v5/market/instruments-info":
                items = [instrument(m) if category == "spot" else linear_instrument(m) for m in markets]
            elif path == "/v5/market/tickers":
                items = [ticker(m) for m in markets]
            else:
                limit = int(request.query.get("limit") or 60)
                items = [{"execId": str(t["id"]), "symbol": m.symbol, "price": num(t["price"]), "size": num(t["qty"]),
                          "side": "Sell" if t["buyer_maker"] else "Buy", "time": str(t["time"]), "isBlockTrade": False}
                         for m in markets[:1] for t in reversed(list(m.trades)[-limit:])]
        return 200, envelope({"category": category, "list": items, "nextPageCursor": ""})
    return bybit_account.rest(request)


class Topics:
    """The public topics one connection subscribed to, pushed after every step of its category's markets."""
    def __init__(self, ws, markets):
        self.ws, self.topics, self.markets = ws, set(), markets

    def push(self, m, trade, changes):
        now = market.ms()
        for topic in [t for t in self.topics if t.endswith("." + m.symbol)]:
            kind = topic.split(".")[0]
            if kind == "orderbook" and changes:
                depth = int(topic.split(".")[1])
                levels = {side: sorted([(p, q) for s, p, q in changes if s == side], reverse=side == "bid")[:depth]
                          for side in ("bid", "ask")}
                self.book(topic, m, "delta", levels["bid"], levels["ask"], now)
            elif kind == "publicTrade":
                self.ws.send({"topic": topic, "type": "snapshot", "ts": now, "data": [
                    {"i": str(trade["id"]), "T": trade["time"], "p": num(trade["price"]), "v": num(trade["qty"]),
                     "S": "Sell" if trade["buyer_maker"] else "Buy", "s": m.symbol, "BT": False}]})
            elif kind == "tickers":
                self.ws.send({"topic": topic, "type": "snapshot", "ts": now, "cs": m.update_id, "data": ticker(m)})

    def book(self, topic, m, kind, bids, asks, now):
        self.ws.send({"topic": topic, "type": kind, "ts": now, "cts": now, "data": {
            "s": m.symbol, "b": [[num(p), num(q)] for p, q in bids], "a": [[num(p), num(q)] for p, q in asks],
            "u": m.update_id, "seq": m.update_id}})

    def subscribe(self, topic):
        """Adds a topic of a market of the category and sends its first snapshot; False for a topic this server lacks."""
        parts = topic.split(".")
        m = self.markets.get(parts[-1])
        if m is None or parts[0] not in ("orderbook", "publicTrade", "tickers") or len(parts) != (3 if parts[0] == "orderbook" else 2):
            return False
        with market.LOCK:
            self.topics.add(topic)
            if parts[0] == "orderbook":
                bids, asks = m.book(int(parts[1]))
                self.book(topic, m, "snapshot", bids, asks, market.ms())
            elif parts[0] == "tickers":
                self.ws.send({"topic": topic, "type": "snapshot", "ts": market.ms(), "cs": m.update_id, "data": ticker(m)})
        return True


def websocket(request, ws):
    """Serves one websocket connection until it closes: /v5/public/<category> or /v5/private."""
    if request.path == "/v5/private":
        return bybit_account.websocket(request, ws)
    conn_id = str(uuid.uuid4())
    category = request.path.rsplit("/", 1)[-1]
    markets = {"spot": market.MARKETS, "linear": market.LINEAR}.get(category)
    topics = Topics(ws, markets or {})
    if markets is not None:
        market.listen(topics.push, category)
    try:
        while True:
            text = ws.receive(timeout=30)
            if text is None:
                break
            if not text:
                continue
            try:
                message = json.loads(text)
            except ValueError:
                continue
            op, req_id = message.get("op"), message.get("req_id", "")
            if op == "ping":
                ws.send({"success": True, "ret_msg": "pong", "conn_id": conn_id, "req_id": req_id, "op": "ping"})
            elif op in ("subscribe", "unsubscribe"):
                args = message.get("args") or []
                if op == "subscribe":
                    bad = [t for t in args if not topics.subscribe(t)]
                else:
                    with market.LOCK:
                        bad = [t for t in args if t not in topics.topics]
                        topics.topics.difference_update(args)
                ws.send({"success": not bad, "ret_msg": f"Invalid symbol :{bad}" if bad else "", "conn_id": conn_id,
                         "req_id": req_id, "op": op})
    finally:
        if markets is not None:
            market.unlisten(topics.push, category)
