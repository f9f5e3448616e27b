# Stand-in for the exchanges' servers that Sandwich reaches (not the exchanges): one HTTPS and websocket server on
# this machine, started by run-offline.sh in its private namespace. Requests are routed by host name to the venue
# modules beside it (binance.py, bybit.py), which answer from the simulated markets of market.py; what no venue
# module answers falls back to exchange_time_server.py's time endpoints, else 404.
# Usage: python3 exchange_server.py CERT KEY
import http.server, json, queue, socket, ssl, struct, sys, threading, urllib.parse
import base64, hashlib
import exchange_time_server, binance, bybit

VENUES = {"binance.com": binance, "bybit.com": bybit}
PORTS = (443, 9443)   # 9443: stream.binance.com


def venue_for(host):
    host = (host or "").split(":")[0]
    return next((module for name, module in VENUES.items() if host == name or host.endswith("." + name)), None)


class Request:
    """One HTTP request: method, host, path, query (name -> value), headers (lower-case names), body (text)."""
    def __init__(self, handler, body):
        self.method, self.headers = handler.command, {k.lower(): v for k, v in handler.headers.items()}
        self.host = self.headers.get("host", "").split(":")[0]
        url = urllib.parse.urlsplit(handler.path)
        self.path = url.path
        self.query = {k: v[-1] for k, v in urllib.parse.parse_qs(url.query, keep_blank_values=True).items()}
        self.body = body

    def json(self):
        return json.loads(self.body) if self.body else {}


class WebSocket:
    """Server side of one websocket connection: text frames in and out, pings answered, a close answered with its
    status code. A reader thread puts each whole text message on a queue; send() may be called from any thread."""
    def __init__(self, handler):
        self._rfile, self._sock = handler.rfile, handler.connection
        self._lock = threading.Lock()
        self.messages = queue.Queue()
        self.open = True
        threading.Thread(target=self._read, daemon=True).start()

    def _frame(self, opcode, payload):
        head = bytes([0x80 | opcode])
        n = len(payload)
        head += bytes([n]) if n < 126 else (bytes([126]) + struct.pack(">H", n) if n < 65536 else bytes([127]) + struct.pack(">Q", n))
        with self._lock:
            self._sock.sendall(head + payload)

    def send(self, message):
        if not self.open:
            return False
        try:
            self._frame(1, (message if isinstance(message, str) else json.dumps(message)).encode())
            return True
        except OSError:
            self.open = False
            return False

    def _read(self):
        parts = []
        try:
            while self.open:
                b1, b2 = self._rfile.read(2)
                opcode, n = b1 & 0x0F, b2 & 0x7F
                if n == 126: n = struct.unpack(">H", self._rfile.read(2))[0]
                elif n == 127: n = struct.unpack(">Q", self._rfile.read(8))[0]
                mask = self._rfile.read(4) if b2 & 0x80 else b"\0\0\0\0"
                payload = bytes(c ^ mask[i % 4] for i, c in enumerate(self._rfile.read(n)))
                if opcode == 8:      # close: answered with the client's status code
                    self._frame(8, payload[:2] or struct.pack(">H", 1000))
                    break
                if opcode == 9:      # ping
                    self._frame(10, payload)
                elif opcode in (0, 1, 2):
                    parts.append(payload)
                    if b1 & 0x80:
                        self.messages.put(b"".join(parts).decode("utf-8", "replace"))
                        parts = []
        except (OSError, ValueError):
            pass
        self.open = False
        self.messages.put(None)

    def receive(self, timeout=None):
        """The next text message, None once the connection is closed, "" when the timeout passes first."""
        try:
            return self.messages.get(timeout=timeout)
        except queue.Empty:
            return ""


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def handle_one(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0) or 0)).decode()
        request = Request(self, body)
        venue = venue_for(request.host)
        if self.headers.get("Upgrade", "").lower() == "websocket":
            return self.upgrade(request, venue)
        answer = venue.rest(request) if venue else None
        if answer is None:
            make = exchange_time_server.ANSWERS.get(request.path)
            answer = (200, make()) if make else (404, {"error": "not served here"})
        status, obj = answer
        data = json.dumps(obj).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def upgrade(self, request, venue):
        if venue is None or not hasattr(venue, "websocket"):
            self.send_response(404)
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        accept = base64.b64encode(hashlib.sha1((self.headers["Sec-WebSocket-Key"] +
                                                "258EAFA5-E914-47DA-95CA-C5AB0DC85B11").encode()).digest()).decode()
        self.send_response(101, "Switching Protocols")
        self.send_header("Upgrade", "websocket")
        self.send_header("Connection", "Upgrade")
        self.send_header("Sec-WebSocket-Accept", accept)
        self.end_headers()
        self.wfile.flush()
        ws = WebSocket(self)
        try:
            venue.websocket(request, ws)
        finally:
            ws.open = False
            self.close_connection = True

    do_GET = do_POST = do_DELETE = do_PUT = handle_one

    def log_message(self, *args): pass


def serve(port, context):
    server = http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.daemon_threads = True
    server.socket = context.wrap_socket(server.socket, server_side=True, do_handshake_on_connect=False)
    server.serve_forever()


if __name__ == "__main__":
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[1], sys.argv[2])
    for port in PORTS[1:]:
        threading.Thread(target=serve, args=(port, context), daemon=True).start()
    serve(PORTS[0], context)
