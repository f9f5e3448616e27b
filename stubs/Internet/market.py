# Part of the exchange stand-in (exchange_server.py), not an exchange: simulated spot markets for the venue modules.
# markets.json lists the symbols with a start price; each price moves by a seeded random walk, a trade prints
# at every move, the order book is built around the moving price, and the 24h figures come from the walk's own
# history (a day of it is walked before the server starts answering). Its "linear" list adds USDT perpetuals that
# follow a spot market's walk (same price and history, their own book and trades); listeners subscribe per
# category ("spot" or "linear").
import json, math, os, random, threading, time
from collections import deque

SPEC = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "markets.json")))
STEP_SECONDS = SPEC.get("stepSeconds", 0.5)
LEVELS = 20
DAY_MS = 24 * 3600 * 1000


def ms():
    return int(time.time() * 1000)


class Market:
    category = "spot"

    def __init__(self, spec, rng):
        self.symbol, self.base, self.quote = spec["symbol"], spec["base"], spec["quote"]
        self.tick, self.step, self.min_qty = spec["tick"], spec["step"], spec["minQty"]
        self.volatility, self.depth_qty = spec["volatility"], spec["depthQty"]
        self.rng = rng
        self.price = spec["price"]
        self.trades = deque(maxlen=1000)          # dicts: id, price, qty, buyer_maker, time
        self.history = deque()                    # (time, price, qty) over the last 24h
        self.next_trade_id = 1
        self.update_id = 1
        self.bids, self.asks = {}, {}             # price -> qty
        now = ms()
        for t in range(now - DAY_MS, now, 60000):   # the day before the start, a move a minute
            self.move(t)
        self.trades.clear()
        self.rebuild()

    def round_price(self, price):
        return round(round(price / self.tick) * self.tick, 10)

    def round_qty(self, qty):
        return max(self.min_qty, round(round(qty / self.step) * self.step, 10))

    def next_price(self):
        return max(self.tick, self.round_price(self.price * math.exp(self.rng.gauss(0, self.volatility))))

    def move(self, now):
        """One step of the walk and the trade it prints; returns the trade."""
        old = self.price
        self.price = self.next_price()
        trade = {"id": self.next_trade_id, "price": self.price, "time": now, "buyer_maker": self.price < old,
                 "qty": self.round_qty(self.depth_qty * self.rng.random() * 0.2)}
        self.next_trade_id += 1
        self.trades.append(trade)
        self.history.append((now, trade["price"], trade["qty"]))
        while self.history and self.history[0][0] < now - DAY_MS:
            self.history.popleft()
        return trade

    def rebuild(self):
        """Lays the book around the price; returns the changed levels (qty 0 for a level that went)."""
        best_bid = self.round_price(self.price - self.tick / 2)
        if best_bid >= self.price:
            best_bid = self.round_price(best_bid - self.tick)
        best_ask = self.round_price(best_bid + self.tick)
        changes = []
        for book, side, best, sign in ((self.bids, "bid", best_bid, -1), (self.asks, "ask", best_ask, 1)):
            wanted = {self.round_price(best + sign * i * self.tick): i for i in range(LEVELS)}
            for price in [p for p in book if p not in wanted]:
                del book[price]
                changes.append((side, price, 0.0))
            for price, i in wanted.items():
                if price not in book or self.rng.random() < 0.3:
                    book[price] = self.round_qty(self.depth_qty * (0.2 + self.rng.random()) * (1 + i / 5))
                    changes.append((side, price, book[price]))
        self.update_id += 1
        return changes

    def book(self, limit=LEVELS):
        return (sorted(self.bids.items(), reverse=True)[:limit], sorted(self.asks.items())[:limit])

    def day(self):
        """24h figures from the history: open, high, low, last, volume, quote volume, count, first time."""
        prices = [p for _, p, _ in self.history]
        return {"open": prices[0], "high": max(prices), "low": min(prices), "last": self.price,
                "volume": round(sum(q for _, _, q in self.history), 8),
                "quoteVolume": round(sum(p * q for _, p, q in self.history), 8),
                "count": len(self.history), "openTime": self.history[0][0]}


class Perpetual(Market):
    """A USDT perpetual on a spot market's walk: its price and 24h history are the spot market's, its book and
    trades its own; funding comes from the premium of its book's mid over the index (the spot price)."""
    category = "linear"

    def __init__(self, spec, spot, rng):
        self.spot, self.settle = spot, spec.get("settle", spot.quote)
        self.max_leverage, self.mmr = spec["maxLeverage"], spec["maintenanceMargin"]
        self.funding_interval = spec["fundingInterval"]
        self.isolated = spec.get("marginMode") == "isolated"      # the margin mode a new position starts in
        Market.__init__(self, dict(spec, base=spot.base, quote=spot.quote, price=spot.price, volatility=0), rng)
        self.history = deque(spot.history)

    def next_price(self):
        return self.spot.price

    def index(self):
        return self.spot.price

    def mark(self):
        return self.price

    def funding_rate(self):
        """Premium of the mid over the index, plus the interest part (0.01%) clamped to +-0.05% of it."""
        bids, asks = self.book(1)
        premium = ((bids[0][0] + asks[0][0]) / 2 - self.index()) / self.index()
        return round(premium + min(max(0.0001 - premium, -0.0005), 0.0005), 6)

    def next_funding(self):
        interval = self.funding_interval * 60000
        return (ms() // interval + 1) * interval


RNG = random.Random(SPEC.get("seed", 1))
MARKETS = {s["symbol"]: Market(s, RNG) for s in SPEC["symbols"]}
LINEAR = {s["symbol"]: Perpetual(s, MARKETS[s["spot"]], random.Random(SPEC.get("seed", 1) + 1))
          for s in SPEC.get("linear", [])}
LOCK = threading.RLock()
_listeners = {"spot": [], "linear": []}


def listen(callback, category="spot"):
    """callback(market, trade, changes) runs after every step of every market of the category, under LOCK."""
    with LOCK:
        _listeners[category].append(callback)


def unlisten(callback, category="spot"):
    with LOCK:
        if callback in _listeners[category]:
            _listeners[category].remove(callback)


def _run():
    while True:
        time.sleep(STEP_SECONDS)
        with LOCK:
            for market in list(MARKETS.values()) + list(LINEAR.values()):
                trade = market.move(ms())
                changes = market.rebuild()
                listeners = _listeners[market.category]
                for callback in list(listeners):
                    try:
                        callback(market, trade, changes)
                    except Exception:
                        listeners.remove(callback)


threading.Thread(target=_run, daemon=True).start()
