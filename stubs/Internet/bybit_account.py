# Part of the exchange stand-in (exchange_server.py), not Bybit: the v5 private side that Sandwich uses, for a classic
# account (SPOT, CONTRACT and FUND wallets) whose key may trade spot and USDT perpetuals (contract orders and positions)
# and move funds between its wallets and to its one sub-account. Any key and secret are taken (signatures are not
# checked); each key gets its own wallets with markets.json's starting balances (wallet, contractWallet, fundWallet)
# and a sub-account whose wallets start empty.
# Orders match against market.py's simulated books: a market or crossing limit order fills at once at the book's
# prices, a limit order that does not cross rests and fills when the random walk reaches its price; spot fills take
# markets.json's fees in the coin received, and cancels free what was held. Linear fills open, grow, shrink, close or
# flip the symbol's one-way position (positionIdx 0) with its average entry price; realised PnL and fees (in USDT) go
# to the CONTRACT wallet; unrealised PnL, margins and the liquidation price follow the perpetual's mark price, the
# position's leverage and its margin mode (cross or isolated, with margin added or removed by hand).
# The private websocket (/v5/private) takes auth and pushes the order, execution, wallet and position topics as
# orders and positions change.
# Transfers (inter-transfer between the account's wallets, universal-transfer between it and its sub-account) move
# what the source wallet can spare (the spot wallet less what open orders hold, the contract wallet less its margin)
# and refuse the rest as Bybit does.
import hashlib, json, sys, time, uuid
from decimal import Decimal, InvalidOperation
import market

TAKER, MAKER = Decimal(str(market.SPEC["takerFee"])), Decimal(str(market.SPEC["makerFee"]))
LINEAR_TAKER, LINEAR_MAKER = Decimal(str(market.SPEC["linearTakerFee"])), Decimal(str(market.SPEC["linearMakerFee"]))
DEFAULT_LEVERAGE = Decimal(10)
OPEN = ("New", "PartiallyFilled")
ACCOUNTS = {}     # api key -> Account


def dec(value):
    return Decimal(str(value))


def text(value):
    s = format(value, "f")
    s = s.rstrip("0").rstrip(".") if "." in s else s
    return s if s not in ("", "-0") else "0"


def envelope(result, code=0, message="OK"):
    return {"retCode": code, "retMsg": message, "result": result if code == 0 else {}, "retExtInfo": {}, "time": market.ms()}


class Account:
    def __init__(self, key):
        self.key, self.user_id = key, int(hashlib.sha256(key.encode()).hexdigest()[:7], 16)
        self.created = market.ms()
        self.wallet = {coin: dec(amount) for coin, amount in market.SPEC["wallet"].items()}
        self.wallets = {"SPOT": self.wallet,
                        "CONTRACT": {c: dec(v) for c, v in market.SPEC.get("contractWallet", {}).items()},
                        "FUND": {c: dec(v) for c, v in market.SPEC.get("fundWallet", {}).items()}}
        self.subs = {str(self.user_id + 1): {"username": "subaccount1", "wallets": {t: {} for t in self.wallets}}}
        self.transfer_ids = set()
        self.orders, self.executions, self.sockets = {}, [], []
        self.positions = {}       # linear symbol -> size (signed), entry, leverage, tradeMode, extra margin, realised
        self.last_time = 0
        self.changed_orders, self.new_executions, self.changed_positions = {}, [], set()

    def now(self):
        """Milliseconds, strictly rising within the account, so every update of an order is newer than the last."""
        self.last_time = max(market.ms(), self.last_time + 1)
        return self.last_time

    # ---- balances
    def locked(self, coin):
        total = Decimal(0)
        for o in self.orders.values():
            if o["status"] in OPEN and o["category"] == "spot":
                m = market.MARKETS[o["symbol"]]
                if o["side"] == "Buy" and m.quote == coin:
                    total += (o["qty"] - o["cumQty"]) * o["price"]
                elif o["side"] == "Sell" and m.base == coin:
                    total += o["qty"] - o["cumQty"]
        return total

    def member_wallets(self, member_id):
        """The wallets (account type -> coin -> amount) of this account (its uid) or of its sub-account, else None."""
        return self.wallets if member_id == str(self.user_id) else self.subs.get(member_id, {}).get("wallets")

    def transferable(self, wallets, account_type, coin):
        """What a transfer may take out of one wallet: its balance, less what open orders hold in the spot wallet and
        what positions and orders hold in the contract wallet."""
        amount = wallets[account_type].get(coin, Decimal(0))
        if wallets is self.wallets and account_type == "SPOT":
            return amount - self.locked(coin)
        return self.contract_available(coin) if wallets is self.wallets and account_type == "CONTRACT" else amount

    def transfer(self, body, from_wallets, to_wallets):
        """Moves body's amount of its coin between two wallets; (0, result) or (retCode, retMsg) as Bybit refuses."""
        source, target, coin = body.get("fromAccountType"), body.get("toAccountType"), body.get("coin") or ""
        if from_wallets is None or to_wallets is None:
            return 131202, "Invalid memberId"
        if source not in from_wallets or target not in to_wallets:
            return 131203, "Request parameter error: accountType is invalid"
        if from_wallets is to_wallets and source == target:
            return 131211, "fromAccountType can't be the same as toAccountType"
        if not body.get("transferId") or body["transferId"] in self.transfer_ids:
            return 131214, "TransferId exist" if body.get("transferId") else "Request parameter error: transferId is required"
        try:
            amount = dec(body.get("amount"))
        except (InvalidOperation, TypeError):
            return 131215, "Amount error"
        if not amount.is_finite() or amount <= 0:
            return 131215, "Amount error"
        if amount != amount.quantize(Decimal("1e-8")):
            return 131210, "Amount accuracy error"
        if coin not in transfer_coins(self, source) & transfer_coins(self, target):
            return 131206, "Cannot be transferred"
        if amount > self.transferable(from_wallets, source, coin):
            return 131212, "Insufficient balance"
        self.transfer_ids.add(body["transferId"])
        from_wallets[source][coin] -= amount
        to_wallets[target][coin] = to_wallets[target].get(coin, Decimal(0)) + amount
        return 0, {"transferId": body["transferId"], "status": "SUCCESS"}

    def usd(self, coin):
        if coin == "USDT":
            return Decimal(1)
        m = market.MARKETS.get(coin + "USDT")
        return dec(m.price) if m else Decimal(0)

    def wallet_view(self):
        coins = []
        for coin, total in sorted(self.wallet.items()):
            locked = self.locked(coin)
            if total == 0 and locked == 0:
                continue
            coins.append({"coin": coin, "equity": text(total), "usdValue": text(total * self.usd(coin)),
                          "walletBalance": text(total), "free": text(total - locked), "locked": text(locked),
                          "availableToWithdraw": text(total - locked), "borrowAmount": "0", "accruedInterest": "0",
                          "totalOrderIM": "0", "totalPositionIM": "0", "totalPositionMM": "0", "unrealisedPnl": "0",
                          "cumRealisedPnl": "0", "bonus": "0", "collateralSwitch": False, "marginCollateral": False})
        equity = sum(total * self.usd(coin) for coin, total in self.wallet.items())
        return {"accountType": "SPOT", "totalEquity": text(equity), "totalWalletBalance": text(equity),
                "totalMarginBalance": "", "totalAvailableBalance": "", "totalPerpUPL": "", "totalInitialMargin": "",
                "totalMaintenanceMargin": "", "accountIMRate": "", "accountMMRate": "", "accountLTV": "", "coin": coins}

    # ---- linear positions and the CONTRACT wallet
    def position(self, symbol):
        if symbol not in self.positions:
            now = self.now()
            self.positions[symbol] = {"size": Decimal(0), "entry": Decimal(0), "leverage": DEFAULT_LEVERAGE,
                                      "tradeMode": 1 if market.LINEAR[symbol].isolated else 0,
                                      "extra": Decimal(0), "realised": Decimal(0),
                                      "created": now, "updated": now}
        return self.positions[symbol]

    def touch_position(self, symbol):
        self.position(symbol)["updated"] = self.now()
        self.changed_positions.add(symbol)

    def contract(self, coin="USDT"):
        return self.wallets["CONTRACT"].get(coin, Decimal(0))

    def held(self, symbol):
        """The margin a position holds: its initial margin, and in isolated mode what was added to it."""
        p = self.position(symbol)
        return abs(p["size"]) * p["entry"] / p["leverage"] + (p["extra"] if p["tradeMode"] == 1 else 0)

    def figures(self, symbol):
        """Value, IM, MM, margin held, unrealised PnL, mark, liquidation and bankruptcy prices of a position."""
        p, m = self.position(symbol), market.LINEAR[symbol]
        size, entry, mark = abs(p["size"]), p["entry"], dec(m.mark())
        value = size * entry
        im, mm = value / p["leverage"], value * dec(m.mmr)
        upnl = (mark - entry) * p["size"]
        held = self.held(symbol)
        liq = bust = Decimal(0)
        if size:
            # isolated: the position's own margin stands behind it; cross: the wallet less the other positions' margin
            cover = held if p["tradeMode"] == 1 else self.contract(m.settle) - self.position_margin(m.settle, symbol)
            sign = 1 if p["size"] > 0 else -1
            bust = max(Decimal(0), entry - sign * cover / size)
            liq = max(Decimal(0), entry - sign * (cover - mm) / size)
        tick = dec(m.tick)
        return {"value": value, "im": im, "mm": mm, "held": held, "upnl": upnl, "mark": mark,
                "liq": (liq / tick).quantize(Decimal(1)) * tick, "bust": (bust / tick).quantize(Decimal(1)) * tick}

    def position_margin(self, coin, leave_out=None):
        return sum((self.held(s) for s, p in self.positions.items()
                    if p["size"] and s != leave_out and market.LINEAR[s].settle == coin), Decimal(0))

    def order_margin(self, coin):
        total = Decimal(0)
        for o in self.orders.values():
            if o["status"] in OPEN and o["category"] == "linear" and not o["reduceOnly"] and market.LINEAR[o["symbol"]].settle == coin:
                total += (o["qty"] - o["cumQty"]) * o["price"] / self.position(o["symbol"])["leverage"]
        return total

    def contract_available(self, coin="USDT"):
        """What the CONTRACT wallet can still put up: balance less position and order margin, less cross losses."""
        loss = sum((min(self.figures(s)["upnl"], Decimal(0)) for s, p in self.positions.items()
                    if p["size"] and p["tradeMode"] == 0 and market.LINEAR[s].settle == coin), Decimal(0))
        return max(Decimal(0), self.contract(coin) - self.position_margin(coin) - self.order_margin(coin) + loss)

    def position_view(self, symbol):
        p, f = self.position(symbol), self.figures(symbol)
        return {"positionIdx": 0, "riskId": 1, "riskLimitValue": "2000000", "symbol": symbol,
                "side": "" if not p["size"] else ("Buy" if p["size"] > 0 else "Sell"), "size": text(abs(p["size"])),
                "avgPrice": text(p["entry"]), "positionValue": text(f["value"]), "tradeMode": p["tradeMode"],
                "positionStatus": "Normal", "autoAddMargin": 0, "adlRankIndicator": 2 if p["size"] else 0,
                "leverage": text(p["leverage"]), "positionBalance": text(f["held"]), "markPrice": text(f["mark"]),
                "liqPrice": text(f["liq"]) if f["liq"] > 0 else "", "bustPrice": text(f["bust"]) if f["bust"] > 0 else "",
                "positionMM": text(f["mm"]), "positionIM": text(f["im"]), "tpslMode": "Full", "takeProfit": "0",
                "stopLoss": "0", "trailingStop": "0", "unrealisedPnl": text(f["upnl"]), "curRealisedPnl": "0",
                "cumRealisedPnl": text(p["realised"]), "isReduceOnly": False, "createdTime": str(p["created"]),
                "updatedTime": str(p["updated"]), "category": "linear"}

    def contract_view(self):
        coins, total = [], Decimal(0)
        for coin, balance in sorted(self.wallets["CONTRACT"].items()):
            held = [(s, self.figures(s)) for s, p in self.positions.items() if p["size"] and market.LINEAR[s].settle == coin]
            upnl = sum((f["upnl"] for _, f in held), Decimal(0))
            realised = sum((p["realised"] for s, p in self.positions.items() if market.LINEAR[s].settle == coin), Decimal(0))
            total += (balance + upnl) * self.usd(coin)
            coins.append({"coin": coin, "equity": text(balance + upnl), "usdValue": text((balance + upnl) * self.usd(coin)),
                          "walletBalance": text(balance), "free": "", "locked": "0",
                          "availableToWithdraw": text(self.contract_available(coin)), "borrowAmount": "0",
                          "accruedInterest": "0", "totalOrderIM": text(self.order_margin(coin)),
                          "totalPositionIM": text(sum((f["held"] for _, f in held), Decimal(0))),
                          "totalPositionMM": text(sum((f["mm"] for _, f in held), Decimal(0))),
                          "unrealisedPnl": text(upnl), "cumRealisedPnl": text(realised), "bonus": "0",
                          "collateralSwitch": False, "marginCollateral": False})
        return {"accountType": "CONTRACT", "totalEquity": text(total), "totalWalletBalance": "", "totalMarginBalance": "",
                "totalAvailableBalance": "", "totalPerpUPL": "", "totalInitialMargin": "", "totalMaintenanceMargin": "",
                "accountIMRate": "", "accountMMRate": "", "accountLTV": "", "coin": coins}

    # ---- orders
    def order_view(self, o):
        m = market_of(o)
        linear = o["category"] == "linear"
        leaves = Decimal(0) if o["status"] not in OPEN else o["qty"] - (o["cumValue"] if o["quoteQty"] else o["cumQty"])
        return {"orderId": o["orderId"], "orderLinkId": o["orderLinkId"], "blockTradeId": "", "symbol": o["symbol"],
                "price": text(o["price"] or 0), "qty": text(o["qty"]), "side": o["side"], "isLeverage": "" if linear else "0",
                "positionIdx": 0, "orderStatus": o["status"], "cancelType": o["cancelType"], "rejectReason": o["rejectReason"],
                "avgPrice": text(o["cumValue"] / o["cumQty"]) if o["cumQty"] else "0",
                "leavesQty": text(0 if o["quoteQty"] else leaves),
                "leavesValue": text(leaves if o["quoteQty"] else leaves * (o["price"] or 0)),
                "cumExecQty": text(o["cumQty"]), "cumExecValue": text(o["cumValue"]), "cumExecFee": text(o["cumFee"]),
                "feeCurrency": "" if linear else m.base if o["side"] == "Buy" else m.quote, "timeInForce": o["timeInForce"],
                "orderType": o["orderType"], "stopOrderType": "", "orderIv": "", "triggerPrice": "0", "takeProfit": "0",
                "stopLoss": "0", "tpTriggerBy": "", "slTriggerBy": "", "triggerDirection": 0, "triggerBy": "",
                "lastPriceOnCreated": o["lastPriceOnCreated"], "reduceOnly": o["reduceOnly"], "closeOnTrigger": False,
                "smpType": "None", "smpGroup": 0, "smpOrderId": "", "tpslMode": "", "tpLimitPrice": "", "slLimitPrice": "",
                "placeType": "", "marketUnit": "" if linear else "quoteCoin" if o["quoteQty"] else "baseCoin",
                "createdTime": str(o["createdTime"]), "updatedTime": str(o["updatedTime"]), "category": o["category"]}

    def touch(self, o, status=None):
        if status:
            o["status"] = status
        o["updatedTime"] = self.now()
        self.changed_orders[o["orderId"]] = o

    def fill(self, o, m, price, qty, maker):
        """One execution of o: qty base at price; the fee is taken in the coin received."""
        if o["category"] == "linear":
            return self.fill_linear(o, m, price, qty, maker)
        rate = MAKER if maker else TAKER
        value = price * qty
        if o["side"] == "Buy":
            fee = qty * rate
            self.wallet[m.quote] = self.wallet.get(m.quote, Decimal(0)) - value
            self.wallet[m.base] = self.wallet.get(m.base, Decimal(0)) + qty - fee
        else:
            fee = value * rate
            self.wallet[m.base] = self.wallet.get(m.base, Decimal(0)) - qty
            self.wallet[m.quote] = self.wallet.get(m.quote, Decimal(0)) + value - fee
        o["cumQty"] += qty
        o["cumValue"] += value
        o["cumFee"] += fee
        done = (o["qty"] - o["cumValue"] < price * dec(m.step)) if o["quoteQty"] else o["cumQty"] >= o["qty"]
        self.touch(o, "Filled" if done else "PartiallyFilled")
        execution = {"category": "spot", "symbol": m.symbol, "execId": str(uuid.uuid4()), "execPrice": text(price),
                     "execQty": text(qty), "execValue": text(value), "execFee": text(fee), "feeRate": text(rate),
                     "feeCurrency": m.base if o["side"] == "Buy" else m.quote, "execType": "Trade", "isMaker": maker,
                     "orderId": o["orderId"], "orderLinkId": o["orderLinkId"], "orderPrice": text(o["price"] or 0),
                     "orderQty": text(o["qty"]), "orderType": o["orderType"], "stopOrderType": "", "side": o["side"],
                     "leavesQty": text(0 if o["quoteQty"] else o["qty"] - o["cumQty"]), "execTime": str(o["updatedTime"]),
                     "isLeverage": "0", "closedSize": "", "markPrice": "", "indexPrice": "", "underlyingPrice": "",
                     "tradeIv": "", "markIv": "", "blockTradeId": "", "seq": len(self.executions) + 1}
        self.executions.append(execution)
        self.new_executions.append(execution)

    def fill_linear(self, o, m, price, qty, maker):
        """One execution of a linear order: the position grows, shrinks, closes or flips; the closed part's PnL
        and the fee (on the traded value, in the settle coin) go to the CONTRACT wallet."""
        rate = LINEAR_MAKER if maker else LINEAR_TAKER
        value = price * qty
        fee = value * rate
        p = self.position(m.symbol)
        signed = qty if o["side"] == "Buy" else -qty
        closed = Decimal(0)
        if p["size"] and (p["size"] > 0) != (signed > 0):
            closed = min(qty, abs(p["size"]))
            pnl = closed * (price - p["entry"]) * (1 if p["size"] > 0 else -1)
            p["extra"] = p["extra"] * (abs(p["size"]) - closed) / abs(p["size"])
            p["realised"] += pnl
            self.wallets["CONTRACT"][m.settle] = self.contract(m.settle) + pnl
            if qty > closed:
                p["entry"] = price
            elif closed == abs(p["size"]):
                p["entry"] = Decimal(0)
        else:
            p["entry"] = (abs(p["size"]) * p["entry"] + value) / (abs(p["size"]) + qty)
        p["size"] += signed
        p["realised"] -= fee
        self.wallets["CONTRACT"][m.settle] = self.contract(m.settle) - fee
        self.touch_position(m.symbol)
        o["cumQty"] += qty
        o["cumValue"] += value
        o["cumFee"] += fee
        self.touch(o, "Filled" if o["cumQty"] >= o["qty"] else "PartiallyFilled")
        execution = {"category": "linear", "symbol": m.symbol, "execId": str(uuid.uuid4()), "execPrice": text(price),
                     "execQty": text(qty), "execValue": text(value), "execFee": text(fee), "feeRate": text(rate),
                     "feeCurrency": "", "execType": "Trade", "isMaker": maker, "orderId": o["orderId"],
                     "orderLinkId": o["orderLinkId"], "orderPrice": text(o["price"] or 0), "orderQty": text(o["qty"]),
                     "orderType": o["orderType"], "stopOrderType": "", "side": o["side"],
                     "leavesQty": text(o["qty"] - o["cumQty"]), "execTime": str(o["updatedTime"]), "isLeverage": "",
                     "closedSize": text(closed), "markPrice": num(m.mark()), "indexPrice": num(m.index()),
                     "underlyingPrice": "", "tradeIv": "", "markIv": "", "blockTradeId": "", "seq": len(self.executions) + 1}
        self.executions.append(execution)
        self.new_executions.append(execution)

    def take(self, o, m):
        """Fills o against the opposite side of the book, level by level, as far as its price allows."""
        bids, asks = m.book()
        step = dec(m.step)
        for level_price, level_qty in (asks if o["side"] == "Buy" else bids):
            price, available = dec(level_price), dec(level_qty)
            if o["price"] is not None and (price > o["price"] if o["side"] == "Buy" else price < o["price"]):
                break
            if o["quoteQty"]:
                qty = min(available, ((o["qty"] - o["cumValue"]) / price // step) * step)
            else:
                qty = min(available, o["qty"] - o["cumQty"])
            if qty <= 0:
                break
            self.fill(o, m, price, qty, False)
            if o["status"] == "Filled":
                break

    def crosses(self, o, m):
        bids, asks = m.book(1)
        return o["price"] is None or (o["price"] >= dec(asks[0][0]) if o["side"] == "Buy" else o["price"] <= dec(bids[0][0]))

    def create(self, p):
        if p.get("category") == "linear":
            return self.create_linear(p)
        if p.get("category") != "spot":
            return 10005, "Permission denied, please check your API key permissions."
        m = market.MARKETS.get(p.get("symbol"))
        if m is None:
            return 170121, "Invalid symbol."
        side, kind = p.get("side"), p.get("orderType")
        if side not in ("Buy", "Sell") or kind not in ("Limit", "Market"):
            return 10001, "params error: side or orderType invalid"
        link = p.get("orderLinkId") or ""
        if link and any(o["orderLinkId"] == link for o in self.orders.values()):
            return 170141, "Duplicate clientOrderId."
        try:
            qty = dec(p.get("qty"))
            price = dec(p["price"]) if kind == "Limit" else None
        except (InvalidOperation, KeyError, TypeError):
            return 10001, "params error: qty or price invalid"
        quote_qty = kind == "Market" and side == "Buy" and p.get("marketUnit", "quoteCoin") == "quoteCoin"
        min_value = dec(round(m.min_qty * m.price, 8))
        if qty <= 0 or (price is not None and price <= 0):
            return 10001, "params error: qty and price must be positive"
        if quote_qty:
            if qty < min_value:
                return 170140, "Order value exceeded lower limit."
        elif qty % dec(m.step):
            return 170137, "Order quantity has too many decimals."
        elif qty < dec(m.min_qty):
            return 170136, "Order quantity exceeded lower limit."
        if price is not None:
            if price % dec(m.tick):
                return 170134, "Order price has too many decimals."
            if price * qty < min_value:
                return 170140, "Order value exceeded lower limit."
        coin = m.quote if side == "Buy" else m.base
        need = qty if quote_qty or side == "Sell" else qty * (price if price is not None else dec(m.book(1)[1][0][0]))
        if need > self.wallet.get(coin, Decimal(0)) - self.locked(coin):
            return 170131, "Insufficient balance."
        tif = p.get("timeInForce") or ("GTC" if kind == "Limit" else "IOC")
        now = self.now()
        o = {"orderId": str(uuid.uuid4().int)[:19], "orderLinkId": link, "symbol": m.symbol, "side": side,
             "orderType": kind, "price": price, "qty": qty, "quoteQty": quote_qty, "timeInForce": tif, "status": "New",
             "cumQty": Decimal(0), "cumValue": Decimal(0), "cumFee": Decimal(0), "cancelType": "UNKNOWN",
             "rejectReason": "EC_NoError", "lastPriceOnCreated": text(dec(m.price)),
             "createdTime": now, "updatedTime": now, "category": "spot", "reduceOnly": False}
        return self.place(o, m)

    def create_linear(self, p):
        m = market.LINEAR.get(p.get("symbol"))
        if m is None:
            return 10001, "params error: symbol invalid"
        side, kind = p.get("side"), p.get("orderType")
        if side not in ("Buy", "Sell") or kind not in ("Limit", "Market"):
            return 10001, "params error: side or orderType invalid"
        if str(p.get("positionIdx") or 0) != "0":
            return 10001, "position idx not match position mode"
        link = p.get("orderLinkId") or ""
        if link and any(o["orderLinkId"] == link for o in self.orders.values()):
            return 110072, "OrderLinkedID is duplicate"
        try:
            qty = dec(p.get("qty"))
            price = dec(p["price"]) if kind == "Limit" else None
        except (InvalidOperation, KeyError, TypeError):
            return 10001, "params error: qty or price invalid"
        if qty <= 0 or (price is not None and price <= 0):
            return 10001, "params error: qty and price must be positive"
        if qty % dec(m.step) or qty < dec(m.min_qty):
            return 10001, "The number of contracts exceeds minimum limit allowed"
        if price is not None and price % dec(m.tick):
            return 10001, "params error: price must be a multiple of the tick size"
        position, signed = self.position(m.symbol), qty if side == "Buy" else -qty
        reduce_only = str(p.get("reduceOnly")).lower() == "true"
        closes = abs(position["size"]) if position["size"] and (position["size"] > 0) != (signed > 0) else Decimal(0)
        if reduce_only:
            if not closes:
                return 110017, "Reduce-only rule not satisfied"
            qty = min(qty, closes)
        bids, asks = m.book(1)
        reference = price if price is not None else dec((asks if side == "Buy" else bids)[0][0])
        need = max(Decimal(0), qty - closes) * reference / position["leverage"] + qty * reference * LINEAR_TAKER
        if need > self.contract_available(m.settle):
            return 110007, "Insufficient available balance"
        tif = p.get("timeInForce") or ("GTC" if kind == "Limit" else "IOC")
        now = self.now()
        o = {"orderId": str(uuid.uuid4()), "orderLinkId": link, "symbol": m.symbol, "side": side,
             "orderType": kind, "price": price, "qty": qty, "quoteQty": False, "timeInForce": tif, "status": "New",
             "cumQty": Decimal(0), "cumValue": Decimal(0), "cumFee": Decimal(0), "cancelType": "UNKNOWN",
             "rejectReason": "EC_NoError", "lastPriceOnCreated": text(dec(m.price)),
             "createdTime": now, "updatedTime": now, "category": "linear", "reduceOnly": reduce_only}
        return self.place(o, m)

    def place(self, o, m):
        """Books a new order and matches it as far as its type and time in force let it."""
        kind, tif = o["orderType"], o["timeInForce"]
        self.orders[o["orderId"]] = o
        self.touch(o)
        if tif == "PostOnly" and self.crosses(o, m):
            o["rejectReason"] = "EC_PostOnlyWillTakeLiquidity"
            self.touch(o, "Cancelled")
        elif tif == "FOK" and not self.fillable(o, m):
            o["rejectReason"] = "EC_FOKOrderNotFullyFilled"
            self.touch(o, "Cancelled")
        else:
            self.take(o, m)
            if o["status"] in OPEN and (kind == "Market" or tif in ("IOC", "FOK")):
                self.touch(o, "PartiallyFilledCanceled" if o["cumQty"] else "Cancelled")
        self.publish()
        return 0, {"orderId": o["orderId"], "orderLinkId": o["orderLinkId"]}

    def fillable(self, o, m):
        bids, asks = m.book()
        levels = [(dec(p), dec(q)) for p, q in (asks if o["side"] == "Buy" else bids)]
        return sum(q for p, q in levels if (p <= o["price"] if o["side"] == "Buy" else p >= o["price"])) >= o["qty"]

    def cancel(self, o):
        o["cancelType"] = "CancelByUser"
        self.touch(o, "PartiallyFilledCanceled" if o["cumQty"] else "Cancelled")

    def on_step(self, m, trade):
        """Resting orders of m fill at their own price once the walk's trade reaches it."""
        price = dec(trade["price"])
        for o in list(self.orders.values()):
            if o["symbol"] == m.symbol and o["category"] == m.category and o["status"] in OPEN and o["price"] is not None and \
                    (price <= o["price"] if o["side"] == "Buy" else price >= o["price"]):
                self.fill(o, m, o["price"], o["qty"] - o["cumQty"], True)
        self.publish()

    # ---- private websocket
    def publish(self):
        """Pushes what changed since the last push to the sockets that subscribed to it."""
        orders, executions = [self.order_view(o) for o in self.changed_orders.values()], self.new_executions
        positions = [self.position_view(s) for s in sorted(self.changed_positions)]
        self.changed_orders, self.new_executions, self.changed_positions = {}, [], set()
        if not orders and not executions and not positions:
            return
        for topic, data in (("order", orders), ("execution", executions), ("position", positions),
                            ("wallet", [self.wallet_view(), self.contract_view()])):
            if data:
                for ws, topics in list(self.sockets):
                    if topic in topics:
                        ws.send({"id": str(uuid.uuid4()), "topic": topic, "creationTime": market.ms(), "data": data})


def market_of(o):
    return (market.LINEAR if o["category"] == "linear" else market.MARKETS)[o["symbol"]]


def num(value):
    return text(dec(value))


def open_interest(symbol):
    """The long side of every stand-in account's position in the linear symbol."""
    return sum((max(a.positions[symbol]["size"], 0) for a in ACCOUNTS.values() if symbol in a.positions), Decimal(0))


def account(key):
    if key not in ACCOUNTS:
        ACCOUNTS[key] = Account(key)
    return ACCOUNTS[key]


def on_step(m, trade, changes):
    for a in list(ACCOUNTS.values()):
        try:
            a.on_step(m, trade)
        except Exception as e:        # a fault here must not end the matching (market drops a listener that raises)
            print("bybit_account:", repr(e), file=sys.stderr)


market.listen(on_step)
market.listen(on_step, "linear")


def page(items, request, limit_default, limit_max):
    limit = min(int(request.query.get("limit") or limit_default), limit_max)
    start = int(request.query.get("cursor") or 0)
    return {"category": request.query.get("category", ""), "list": items[start:start + limit],
            "nextPageCursor": str(start + limit) if start + limit < len(items) else ""}


def in_window(moment, request, days=7):
    end = int(request.query.get("endTime") or 0)
    start = int(request.query.get("startTime") or (end or market.ms()) - days * 86400000)
    return start <= moment and (not end or moment <= end)


def rest(request):
    """(status, body) for a private v5 call of the account whose key the request carries, or None."""
    body = request.json() if request.method == "POST" else {}
    key = request.headers.get("x-bapi-api-key") or body.get("api_key")
    path = request.path
    if path not in PRIVATE:
        return None
    if not key:
        return 200, envelope({}, 10003, "API key is invalid.")
    with market.LOCK:
        return 200, PRIVATE[path](account(key), request, body)


def query_api(a, request, body):
    permissions = {"ContractTrade": ["Order", "Position"], "Spot": ["SpotTrade"], "Wallet": ["AccountTransfer", "SubMemberTransfer"],
                   "Options": [], "Derivatives": [], "CopyTrading": [], "BlockTrade": [], "Exchange": [], "NFT": []}
    return envelope({"id": str(a.user_id), "note": "offline stand-in key", "apiKey": a.key, "readOnly": 0, "secret": "",
                     "permissions": permissions, "ips": ["*"], "type": 1, "deadlineDay": -1, "expiredAt": "",
                     "createdAt": time.strftime("%Y-%m-%dT%H:%M:%SZ", time.gmtime(a.created / 1000)),
                     "unified": 0, "uta": 0, "userID": a.user_id, "inviterID": 0, "vipLevel": "No VIP",
                     "mktMakerLevel": "0", "affiliateID": 0, "rsaPublicKey": "", "isMaster": True, "parentUid": "0"})


def account_info(a, request, body):
    return envelope({"unifiedMarginStatus": 1, "marginMode": "REGULAR_MARGIN", "dcpStatus": "OFF", "timeWindow": 10,
                     "smpGroup": 0, "isMasterTrader": False, "updatedTime": str(a.created)})


def wallet_balance(a, request, body):
    kind = request.query.get("accountType")
    if kind not in ("SPOT", "CONTRACT"):
        return envelope({}, 10001, "accountType only support SPOT and CONTRACT for this account")
    return envelope({"list": [a.wallet_view() if kind == "SPOT" else a.contract_view()]})


def orders_of(a, request, closed):
    q = request.query
    found = [o for o in sorted(a.orders.values(), key=lambda o: -o["createdTime"])
             if q.get("category") == o["category"] and (not q.get("symbol") or o["symbol"] == q["symbol"])
             and (not q.get("settleCoin") or market_of(o).settle == q["settleCoin"])]
    if q.get("orderId") or q.get("orderLinkId"):
        found = [o for o in found if o["orderId"] == q.get("orderId") or (q.get("orderLinkId") and o["orderLinkId"] == q["orderLinkId"])]
    elif closed:
        found = [o for o in found if o["status"] not in OPEN and in_window(o["createdTime"], request)
                 and (not q.get("orderStatus") or o["status"] == q["orderStatus"])]
    else:
        found = [o for o in found if o["status"] in OPEN]
    return found


def realtime(a, request, body):
    return envelope(page([a.order_view(o) for o in orders_of(a, request, False)], request, 20, 50))


def history(a, request, body):
    return envelope(page([a.order_view(o) for o in orders_of(a, request, True)], request, 20, 50))


def executions(a, request, body):
    q = request.query
    found = [e for e in a.executions if q.get("category") == e["category"] and in_window(int(e["execTime"]), request)
             and (not q.get("symbol") or e["symbol"] == q["symbol"]) and (not q.get("orderId") or e["orderId"] == q["orderId"])]
    return envelope(page(found, request, 50, 100))


def create(a, request, body):
    code, result = a.create(body)
    return envelope(result) if code == 0 else envelope({}, code, result)


def cancel(a, request, body):
    o = a.orders.get(body.get("orderId")) or next((o for o in a.orders.values() if body.get("orderLinkId") and
                                                   o["orderLinkId"] == body["orderLinkId"]), None)
    if o is None or body.get("category") != o["category"] or o["status"] not in OPEN:
        return envelope({}, 170213 if body.get("category") == "spot" else 110001, "Order does not exist.")
    a.cancel(o)
    a.publish()
    return envelope({"orderId": o["orderId"], "orderLinkId": o["orderLinkId"]})


def cancel_all(a, request, body):
    done = [o for o in a.orders.values() if body.get("category") == o["category"] and o["status"] in OPEN
            and (not body.get("symbol") or o["symbol"] == body["symbol"])
            and (not body.get("settleCoin") or market_of(o).settle == body["settleCoin"])]
    for o in done:
        a.cancel(o)
    a.publish()
    return envelope({"list": [{"orderId": o["orderId"], "orderLinkId": o["orderLinkId"]} for o in done], "success": "1"})


def transfer_coins(a, account_type):
    """The coins a wallet type takes: the spot and funding wallets (and a unified one) every coin of the markets, the
    derivatives wallet USDT (the perpetuals' settlement coin) and what it holds already; None for an unknown type."""
    if account_type == "CONTRACT":
        return {"USDT"} | set(a.wallets["CONTRACT"])
    if account_type in ("SPOT", "FUND", "UNIFIED"):
        return {c for m in market.MARKETS.values() for c in (m.base, m.quote)} | set(a.wallets.get(account_type, {}))
    return None


def transfer_coin_list(a, request, body):
    source, target = request.query.get("fromAccountType"), request.query.get("toAccountType")
    coins_from, coins_to = transfer_coins(a, source), transfer_coins(a, target)
    if coins_from is None or coins_to is None:
        return envelope({}, 131203, "Request parameter error: accountType is invalid")
    if source == target:
        return envelope({}, 131211, "fromAccountType can't be the same as toAccountType")
    return envelope({"list": sorted(coins_from & coins_to)})


def account_coins_balance(a, request, body):
    q = request.query
    member = q.get("memberId") or str(a.user_id)
    wallets, kind = a.member_wallets(member), q.get("accountType")
    if wallets is None:
        return envelope({}, 131202, "Invalid memberId")
    if kind not in wallets:
        return envelope({}, 131203, "Request parameter error: accountType is invalid")
    coins = [c for c in sorted(wallets[kind]) if not q.get("coin") or c in q["coin"].split(",")]
    return envelope({"accountType": kind, "bizType": 0, "memberId": member, "balance": [
        {"coin": c, "walletBalance": text(wallets[kind][c]), "transferBalance": text(a.transferable(wallets, kind, c)),
         "bonus": "0"} for c in coins]})


def sub_members(a, request, body):
    return envelope({"subMembers": [{"uid": uid, "username": s["username"], "memberType": 1, "status": 1, "accountMode": 1,
                                     "remark": ""} for uid, s in a.subs.items()]})


def inter_transfer(a, request, body):
    code, result = a.transfer(body, a.wallets, a.wallets)
    return envelope(result) if code == 0 else envelope({}, code, result)


def universal_transfer(a, request, body):
    code, result = a.transfer(body, a.member_wallets(body.get("fromMemberId")), a.member_wallets(body.get("toMemberId")))
    return envelope(result) if code == 0 else envelope({}, code, result)


def amend(a, request, body):
    """A resting linear order takes a new quantity and/or price; one that now crosses fills at once."""
    o = a.orders.get(body.get("orderId")) or next((o for o in a.orders.values() if body.get("orderLinkId") and
                                                   o["orderLinkId"] == body["orderLinkId"]), None)
    if o is None or body.get("category") != o["category"] or o["category"] != "linear" or o["status"] not in OPEN:
        return envelope({}, 110001, "Order does not exist.")
    m = market_of(o)
    try:
        qty = dec(body["qty"]) if body.get("qty") not in (None, "") else o["qty"]
        price = dec(body["price"]) if body.get("price") not in (None, "") else o["price"]
    except InvalidOperation:
        return envelope({}, 10001, "params error: qty or price invalid")
    if qty == o["qty"] and price == o["price"]:
        return envelope({}, 10001, "The order remains unchanged as the parameters entered match the existing ones.")
    if qty <= o["cumQty"] or qty % dec(m.step) or price <= 0 or price % dec(m.tick):
        return envelope({}, 10001, "params error: qty or price invalid")
    o["qty"], o["price"] = qty, price
    a.touch(o)
    if a.crosses(o, m):
        a.take(o, m)
    a.publish()
    return envelope({"orderId": o["orderId"], "orderLinkId": o["orderLinkId"]})


def linear_symbol(request, body):
    """The linear market a position call names, or an error envelope."""
    q = body or request.query
    if q.get("category") != "linear":
        return None, envelope({}, 10001, "params error: only category linear has positions on this account")
    m = market.LINEAR.get(q.get("symbol"))
    return (m, None) if m else (None, envelope({}, 10001, "params error: symbol invalid"))


def positions(a, request, body):
    q = request.query
    if q.get("category") == "inverse":
        return envelope({"category": "inverse", "list": [], "nextPageCursor": ""})
    if q.get("category") != "linear" or not (q.get("symbol") or q.get("settleCoin")):
        return envelope({}, 10001, "params error: symbol or settleCoin is required")
    if q.get("symbol"):
        m, error = linear_symbol(request, None)
        if error:
            return error
        found = [m.symbol]
    else:
        found = [s for s, p in sorted(a.positions.items()) if p["size"] and market.LINEAR[s].settle == q["settleCoin"]]
    return envelope(page([a.position_view(s) for s in found], request, 20, 200))


def leverage_of(m, body):
    try:
        buy, sell = dec(body.get("buyLeverage")), dec(body.get("sellLeverage"))
    except InvalidOperation:
        return None
    if buy != sell or not 1 <= buy <= dec(m.max_leverage) or buy % dec("0.01"):
        return None
    return buy


def set_leverage(a, request, body):
    m, error = linear_symbol(request, body)
    if error:
        return error
    p, leverage = a.position(m.symbol), leverage_of(m, body)
    if leverage is None:
        return envelope({}, 10001, f"leverage invalid: buy and sell the same, from 1 to {num(m.max_leverage)}")
    if leverage == p["leverage"]:
        return envelope({}, 110043, "Set leverage not modified")
    if p["size"] and p["tradeMode"] == 1:
        more = abs(p["size"]) * p["entry"] * (1 / leverage - 1 / p["leverage"])
        if more > a.contract_available(m.settle):
            return envelope({}, 110044, "Available margin is insufficient")
    p["leverage"] = leverage
    a.touch_position(m.symbol)
    a.publish()
    return envelope({})


def switch_isolated(a, request, body):
    m, error = linear_symbol(request, body)
    if error:
        return error
    p, leverage = a.position(m.symbol), leverage_of(m, body)
    mode = body.get("tradeMode")
    if mode not in (0, 1, "0", "1") or leverage is None:
        return envelope({}, 10001, "params error: tradeMode 0 or 1 and a valid leverage are required")
    if int(mode) == p["tradeMode"]:
        return envelope({}, 110026, "Cross/isolated margin mode is not modified")
    if p["size"] and abs(p["size"]) * p["entry"] / leverage > a.contract_available(m.settle) + a.held(m.symbol):
        return envelope({}, 110044, "Available margin is insufficient")
    p["tradeMode"], p["leverage"], p["extra"] = int(mode), leverage, Decimal(0)
    a.touch_position(m.symbol)
    a.publish()
    return envelope({})


def add_margin(a, request, body):
    """Adds margin to (or, negative, takes it from) an isolated position, within what the wallet has free and
    what keeps the position above its maintenance margin and its initial margin less its loss; the position's
    leverage becomes its value over the margin it now holds."""
    m, error = linear_symbol(request, body)
    if error:
        return error
    p = a.position(m.symbol)
    try:
        amount = dec(body.get("margin"))
    except InvalidOperation:
        return envelope({}, 10001, "params error: margin invalid")
    if not p["size"]:
        return envelope({}, 110009, "Position does not exist")
    if p["tradeMode"] != 1:
        return envelope({}, 110070, "Cross margin mode does not support adding or reducing margin")
    f = a.figures(m.symbol)
    if amount > a.contract_available(m.settle):
        return envelope({}, 110044, "Available margin is insufficient")
    if -amount > max(Decimal(0), min(f["held"] - f["mm"], f["held"] + f["upnl"] - f["im"])):
        return envelope({}, 110034, "The margin to reduce is more than the position can give up")
    held = f["held"] + amount
    p["leverage"] = max(Decimal(1), min(dec(m.max_leverage), (f["value"] / held).quantize(Decimal("0.01"))))
    p["extra"] = held - f["value"] / p["leverage"]
    a.touch_position(m.symbol)
    a.publish()
    return envelope(a.position_view(m.symbol))


PRIVATE = {"/v5/user/query-api": query_api, "/v5/account/info": account_info, "/v5/account/wallet-balance": wallet_balance,
           "/v5/order/realtime": realtime, "/v5/order/history": history, "/v5/execution/list": executions,
           "/v5/order/create": create, "/v5/order/cancel": cancel, "/v5/order/cancel-all": cancel_all,
           "/v5/order/amend": amend, "/v5/position/list": positions, "/v5/position/set-leverage": set_leverage,
           "/v5/position/switch-isolated": switch_isolated, "/v5/position/add-margin": add_margin,
           "/v5/asset/transfer/query-transfer-coin-list": transfer_coin_list, "/v5/user/query-sub-members": sub_members,
           "/v5/asset/transfer/query-account-coins-balance": account_coins_balance,
           "/v5/asset/transfer/inter-transfer": inter_transfer, "/v5/asset/transfer/universal-transfer": universal_transfer}


def websocket(request, ws):
    """The private stream: auth first, then the order, execution and wallet topics of that key's account."""
    conn_id, a, topics = str(uuid.uuid4()), None, set()
    try:
        while True:
            message = ws.receive(timeout=30)
            if message is None:
                break
            try:
                message = json.loads(message) if message else {}
            except ValueError:
                continue
            op, args, req_id = message.get("op"), message.get("args") or [], message.get("req_id", "")
            if op == "ping":
                ws.send({"req_id": req_id, "op": "pong", "args": [str(market.ms())], "conn_id": conn_id})
            elif op == "auth":
                with market.LOCK:
                    a = account(args[0]) if args else None
                    if a:
                        a.sockets.append((ws, topics))
                ws.send({"success": a is not None, "ret_msg": "" if a else "Request not authorized", "op": "auth",
                         "conn_id": conn_id, "req_id": req_id})
            elif op in ("subscribe", "unsubscribe"):
                ok = a is not None and all(t in ("order", "execution", "wallet", "position") for t in args)
                if ok:
                    with market.LOCK:
                        (topics.update if op == "subscribe" else topics.difference_update)(args)
                ws.send({"success": ok, "ret_msg": "" if ok else "Request not authorized", "op": op,
                         "conn_id": conn_id, "req_id": req_id})
    finally:
        if a:
            with market.LOCK:
                a.sockets.remove((ws, topics))
