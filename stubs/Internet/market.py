# Part of the exchange stand-in (exchange_server.py), not an exchange: simulated spot markets for the venue modules.
# markets.json lists the symbols with a start price; each price moves by a seeded random walk, a trade prints
# at every move, the order book is built around the moving price, and the 24h figures come from the walk's own
# history (a day of it is walked before the server starts answering).
import json, math, os, random, threading, time
from collections import deque

SPEC = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "markets.json")))
STEP_SECONDS = SPEC.get("stepSeconds", 0.5)
LEVELS = 20
DAY_MS = 24 * 3600 * 1000


def ms():
    return int(time.time() * 1000)


class Market:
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

    def move(self, now):
        """One step of the walk and the trade it prints; returns the trade."""
        old = self.price
        self.price = max(self.tick, self.round_price(old * math.exp(self.rng.gauss(0, self.volatility))))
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


RNG = random.Random(SPEC.get("seed", 1))
MARKETS = {s["symbol"]: Market(s, RNG) for s in SPEC["symbols"]}
LOCK = threading.RLock()
_listeners = []


def listen(callback):
    """callback(market, trade, changes) runs after every step of every market, under LOCK."""
    with LOCK:
        _listeners.append(callback)


def unlisten(callback):
    with LOCK:
        if callback in _listeners:
            _listeners.remove(callback)


def _run():
    while True:
        time.sleep(STEP_SECONDS)
        with LOCK:
            for market in MARKETS.values():
                trade = market.move(ms())
                changes = market.rebuild()
                for callback in list(_listeners):
                    try:
                        callback(market, trade, changes)
                    except Exception:
                        _listeners.remove(callback)


threading.Thread(target=_run, daemon=True).start()
