# Part of the exchange stand-in (exchange_server.py), not Bybit: the v5 private side that Sandwich uses, for a classic
# account (SPOT, CONTRACT and FUND wallets) whose key may trade spot and move funds between its wallets and to its one
# sub-account. Any key and secret are taken (signatures are not checked); each key gets its own wallets with
# markets.json's starting balances (wallet, contractWallet, fundWallet) and a sub-account whose wallets start empty.
# Orders match against market.py's simulated books: a market or
# crossing limit order fills at once at the book's prices, a limit order that does not cross rests and fills when the
# random walk reaches its price; fills take markets.json's fees in the coin received, and cancels free what was held.
# The private websocket (/v5/private) takes auth and pushes the order, execution and wallet topics as orders change.
# Transfers (inter-transfer between the account's wallets, universal-transfer between it and its sub-account) move
# what the source wallet can spare (the spot wallet less what open orders hold) and refuse the rest as Bybit does.
import hashlib, json, sys, time, uuid
from decimal import Decimal, InvalidOperation
import market

TAKER, MAKER = Decimal(str(market.SPEC["takerFee"])), Decimal(str(market.SPEC["makerFee"]))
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
        self.last_time = 0
        self.changed_orders, self.new_executions = {}, []

    def now(self):
        """Milliseconds, strictly rising within the account, so every update of an order is newer than the last."""
        self.last_time = max(market.ms(), self.last_time + 1)
        return self.last_time

    # ---- balances
    def locked(self, coin):
        total = Decimal(0)
        for o in self.orders.values():
            if o["status"] in OPEN:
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
        """What a transfer may take out of one wallet: its balance, less what open orders hold in the spot wallet."""
        amount = wallets[account_type].get(coin, Decimal(0))
        return amount - self.locked(coin) if wallets is self.wallets and account_type == "SPOT" else amount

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

    # ---- orders
    def order_view(self, o):
        m = market.MARKETS[o["symbol"]]
        leaves = Decimal(0) if o["status"] not in OPEN else o["qty"] - (o["cumValue"] if o["quoteQty"] else o["cumQty"])
        return {"orderId": o["orderId"], "orderLinkId": o["orderLinkId"], "blockTradeId": "", "symbol": o["symbol"],
                "price": text(o["price"] or 0), "qty": text(o["qty"]), "side": o["side"], "isLeverage": "0",
                "positionIdx": 0, "orderStatus": o["status"], "cancelType": o["cancelType"], "rejectReason": o["rejectReason"],
                "avgPrice": text(o["cumValue"] / o["cumQty"]) if o["cumQty"] else "0",
                "leavesQty": text(0 if o["quoteQty"] else leaves),
                "leavesValue": text(leaves if o["quoteQty"] else leaves * (o["price"] or 0)),
                "cumExecQty": text(o["cumQty"]), "cumExecValue": text(o["cumValue"]), "cumExecFee": text(o["cumFee"]),
                "feeCurrency": m.base if o["side"] == "Buy" else m.quote, "timeInForce": o["timeInForce"],
                "orderType": o["orderType"], "stopOrderType": "", "orderIv": "", "triggerPrice": "0", "takeProfit": "0",
                "stopLoss": "0", "tpTriggerBy": "", "slTriggerBy": "", "triggerDirection": 0, "triggerBy": "",
                "lastPriceOnCreated": o["lastPriceOnCreated"], "reduceOnly": False, "closeOnTrigger": False,
                "smpType": "None", "smpGroup": 0, "smpOrderId": "", "tpslMode": "", "tpLimitPrice": "", "slLimitPrice": "",
                "placeType": "", "marketUnit": "quoteCoin" if o["quoteQty"] else "baseCoin",
                "createdTime": str(o["createdTime"]), "updatedTime": str(o["updatedTime"]), "category": "spot"}

    def touch(self, o, status=None):
        if status:
            o["status"] = status
        o["updatedTime"] = self.now()
        self.changed_orders[o["orderId"]] = o

    def fill(self, o, m, price, qty, maker):
        """One execution of o: qty base at price; the fee is taken in the coin received."""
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
             "createdTime": now, "updatedTime": now}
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
            if o["symbol"] == m.symbol and o["status"] in OPEN and o["price"] is not None and \
                    (price <= o["price"] if o["side"] == "Buy" else price >= o["price"]):
                self.fill(o, m, o["price"], o["qty"] - o["cumQty"], True)
        self.publish()

    # ---- private websocket
    def publish(self):
        """Pushes what changed since the last push to the sockets that subscribed to it."""
        orders, executions = [self.order_view(o) for o in self.changed_orders.values()], self.new_executions
        self.changed_orders, self.new_executions = {}, []
        if not orders and not executions:
            return
        for topic, data in (("order", orders), ("execution", executions), ("wallet", [self.wallet_view()])):
            if data:
                for ws, topics in list(self.sockets):
                    if topic in topics:
                        ws.send({"id": str(uuid.uuid4()), "topic": topic, "creationTime": market.ms(), "data": data})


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
    permissions = {"ContractTrade": [], "Spot": ["SpotTrade"], "Wallet": ["AccountTransfer", "SubMemberTransfer"],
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
    if request.query.get("accountType") != "SPOT":
        return envelope({}, 10001, "accountType only support SPOT for this account")
    return envelope({"list": [a.wallet_view()]})


def orders_of(a, request, closed):
    q = request.query
    found = [o for o in sorted(a.orders.values(), key=lambda o: -o["createdTime"])
             if q.get("category") == "spot" and (not q.get("symbol") or o["symbol"] == q["symbol"])]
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
    found = [e for e in a.executions if q.get("category") == "spot" and in_window(int(e["execTime"]), request)
             and (not q.get("symbol") or e["symbol"] == q["symbol"]) and (not q.get("orderId") or e["orderId"] == q["orderId"])]
    return envelope(page(found, request, 50, 100))


def create(a, request, body):
    code, result = a.create(body)
    return envelope(result) if code == 0 else envelope({}, code, result)


def cancel(a, request, body):
    o = a.orders.get(body.get("orderId")) or next((o for o in a.orders.values() if body.get("orderLinkId") and
                                                   o["orderLinkId"] == body["orderLinkId"]), None)
    if body.get("category") != "spot" or o is None or o["status"] not in OPEN:
        return envelope({}, 170213, "Order does not exist.")
    a.cancel(o)
    a.publish()
    return envelope({"orderId": o["orderId"], "orderLinkId": o["orderLinkId"]})


def cancel_all(a, request, body):
    done = [o for o in a.orders.values() if body.get("category") == "spot" and o["status"] in OPEN
            and (not body.get("symbol") or o["symbol"] == body["symbol"])]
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


PRIVATE = {"/v5/user/query-api": query_api, "/v5/account/info": account_info, "/v5/account/wallet-balance": wallet_balance,
           "/v5/order/realtime": realtime, "/v5/order/history": history, "/v5/execution/list": executions,
           "/v5/order/create": create, "/v5/order/cancel": cancel, "/v5/order/cancel-all": cancel_all,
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
