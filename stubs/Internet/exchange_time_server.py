# Stand-in for the internet servers that Sandwich's start reaches: the exchanges' public time endpoints that
# TimeHelper averages into its clock check. Not the exchanges: it answers each time path with this machine's
# clock, in the shape that venue's parser reads, and 404 to everything else. run-offline.sh starts it on this
# machine for the host names the program uses.
import http.server, json, ssl, sys, time

def ms(): return int(time.time() * 1000)

ANSWERS = {
    "/api/v3/time": lambda: {"serverTime": ms()},                      # Binance spot
    "/fapi/v1/time": lambda: {"serverTime": ms()},                     # Binance USDT-margined
    "/dapi/v1/time": lambda: {"serverTime": ms()},                     # Binance coin-margined
    "/v5/market/time": lambda: {"retCode": 0, "retMsg": "OK", "result": {"timeSecond": ms() // 1000}, "time": ms()},
    "/api/v2/public/get_time": lambda: {"jsonrpc": "2.0", "id": 0, "result": ms()},   # Deribit
    "/api/v5/public/time": lambda: {"code": 0, "msg": "", "data": [{"ts": ms()}]},     # OKX
    "/0/public/Time": lambda: {"error": [], "result": {"unixtime": ms() // 1000}},     # Kraken
    "/v1/common/timestamp": lambda: {"status": "ok", "data": ms()},                   # HTX
    "/api/v2/public/time": lambda: {"code": "00000", "msg": "success", "requestTime": ms(), "data": {"serverTime": ms()}},
    "/api/v3/brokerage/time": lambda: {"epochMillis": ms()},                           # Coinbase
    "/info": lambda: {"statuses": [], "time": ms()},                                   # Hyperliquid exchangeStatus
}

class Handler(http.server.BaseHTTPRequestHandler):
    def answer(self):
        make = ANSWERS.get(self.path.split("?")[0])
        body = json.dumps(make() if make else {"error": "not served here"}).encode()
        self.send_response(200 if make else 404)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self): self.answer()

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        self.answer()

    def log_message(self, *args): pass

if __name__ == "__main__":
    cert, key = sys.argv[1], sys.argv[2]
    server = http.server.ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(cert, key)
    server.socket = context.wrap_socket(server.socket, server_side=True)
    server.serve_forever()
