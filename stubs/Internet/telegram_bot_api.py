# Stand-in for the Telegram Bot API server (https://api.telegram.org), which these machines can't reach. Not
# Telegram: it keeps bots, chats, messages and updates in memory and answers the methods the program's client
# (stubs/Libraries/Telegram.BotAPI) posts to {server}/bot{token}/{method}: getMe, deleteWebhook, setMyCommands,
# getUpdates (long polling with offset and timeout), sendMessage, editMessageText, deleteMessage and
# answerCallbackQuery, with the API's JSON shapes and its "Bad Request" answers. A person plays the Telegram user
# through a unix socket (the commands below); run-offline.sh starts the server in the program's namespace.
#   serve PORT SOCKET                     the Bot API on 127.0.0.1:PORT, the user's side on the unix socket SOCKET
#   [--socket S] send CHAT TEXT [NAME]    the user CHAT (a private chat: chat id = user id) sends TEXT to the bot
#   [--socket S] press CHAT BUTTON [MSG]  the user presses the inline button labelled BUTTON (its emoji may be left
#                                         out) on message MSG, else on the bot's latest message that has it
#   [--socket S] chat CHAT                the chat as the user sees it (current texts, buttons, deleted messages)
#   [--socket S] bot                      the bot: getMe's answer, its commands and how often each method was called
import http.client, http.server, json, os, re, signal, socket, socketserver, sys, threading, time, urllib.parse

RESERVED = set("_*[]()~`>#+-=|{}.!")
MARKS = {"*": "Bold", "_": "Italic", "__": "Underline", "~": "Strikethrough", "||": "Spoiler"}
LINK = re.compile(r"\[((?:\\.|[^\]\\])*)\]\(((?:\\.|[^)\\])*)\)")


class BadRequest(Exception):
    pass


def unescape(text):
    return re.sub(r"\\(.)", r"\1", text, flags=re.S)


def plain_text(text, parse_mode):
    """The text a Telegram client shows: MarkdownV2 markup taken out, refused where the API refuses it."""
    if not text or not text.strip():
        raise BadRequest("message text is empty")
    if parse_mode != "MarkdownV2":
        return text
    out, open_marks, i = [], [], 0
    def offset(): return len(text[:i].encode("utf-8"))
    while i < len(text):
        c = text[i]
        if c == "\\" and i + 1 < len(text):
            out.append(text[i + 1]); i += 2
        elif c == "`":
            fence = "```" if text.startswith("```", i) else "`"
            end = re.compile(r"(?<!\\)(?:\\\\)*" + re.escape(fence)).search(text, i + len(fence))
            if not end:
                raise BadRequest(f"can't parse entities: Can't find end of {'Pre' if len(fence) == 3 else 'Code'} entity at byte offset {offset()}")
            out.append(unescape(text[i + len(fence):end.end() - len(fence)])); i = end.end()
        elif text.startswith(("__", "||"), i) or c in "*_~":
            mark = text[i:i + 2] if text.startswith(("__", "||"), i) else c
            if open_marks and open_marks[-1][0] == mark:
                open_marks.pop()
            else:
                open_marks.append((mark, offset()))
            i += len(mark)
        elif c == "[" and LINK.match(text, i):
            link = LINK.match(text, i)
            out.append(unescape(link.group(1))); i = link.end()
        elif c == ">" and (i == 0 or text[i - 1] == "\n"):
            i += 1
        elif c in RESERVED:
            raise BadRequest(f"can't parse entities: Character '{c}' is reserved and must be escaped with the preceding '\\'")
        else:
            out.append(c); i += 1
    if open_marks:
        mark, at = open_marks[-1]
        raise BadRequest(f"can't parse entities: Can't find end of {MARKS[mark]} entity at byte offset {at}")
    if len("".join(out)) > 4096:
        raise BadRequest("message is too long")
    return "".join(out)


def words(label):
    """A button's label without its emoji, so "💰 Summary ✅" can be pressed as "Summary"."""
    return " ".join(re.findall(r"[\w/.-]+", label, flags=re.ASCII))


def keyboard(markup):
    rows = (markup or {}).get("inline_keyboard") or []
    for button in (b for row in rows for b in row):
        if "callback_data" in button and not 1 <= len(button["callback_data"].encode("utf-8")) <= 64:
            raise BadRequest("BUTTON_DATA_INVALID")
    return {"inline_keyboard": [list(row) for row in rows]} if any(rows) else None


class Bot:
    def __init__(self, bot_id):
        self.me = {"id": bot_id, "is_bot": True, "first_name": "Sandwich stand-in bot", "username": f"bot{bot_id}_bot",
                   "can_join_groups": True, "can_read_all_group_messages": False, "supports_inline_queries": False}
        self.commands, self.calls, self.chats, self.updates, self.queries = [], {}, {}, [], {}
        self.next_update_id = 1

    def chat(self, chat_id):
        if chat_id not in self.chats:
            raise BadRequest("chat not found")
        return self.chats[chat_id]

    def add_update(self, kind, payload):
        self.updates.append({"update_id": self.next_update_id, kind: payload})
        self.next_update_id += 1
        LOCK.notify_all()

    def add_message(self, chat, sender, text, markup=None):
        chat["last_id"] += 1
        message = {"message_id": chat["last_id"], "from": sender, "chat": chat["chat"], "date": int(time.time()), "text": text}
        if markup:
            message["reply_markup"] = markup
        chat["messages"][message["message_id"]] = message
        return message

    # The Bot API methods: each takes the request's arguments and returns the "result".
    def getMe(self, args): return self.me
    def deleteWebhook(self, args): return True

    def setMyCommands(self, args):
        self.commands = args.get("commands") or []
        return True

    def getUpdates(self, args):
        offset, limit, timeout = args.get("offset"), args.get("limit") or 100, args.get("timeout") or 0
        if offset is not None:
            self.updates = [u for u in self.updates if u["update_id"] >= int(offset)]
        LOCK.wait_for(lambda: self.updates, timeout=int(timeout))
        return self.updates[:int(limit)]

    def sendMessage(self, args):
        chat = self.chat(int(args.get("chat_id", 0)))
        sender = {k: self.me[k] for k in ("id", "is_bot", "first_name", "username")}
        return self.add_message(chat, sender, plain_text(args.get("text"), args.get("parse_mode")), keyboard(args.get("reply_markup")))

    def editMessageText(self, args):
        message = self.chat(int(args.get("chat_id", 0)))["messages"].get(int(args.get("message_id", 0)))
        if message is None or message.get("deleted"):
            raise BadRequest("message to edit not found")
        if message["from"]["id"] != self.me["id"]:
            raise BadRequest("message can't be edited")
        text, markup = plain_text(args.get("text"), args.get("parse_mode")), keyboard(args.get("reply_markup"))
        if text == message["text"] and markup == message.get("reply_markup"):
            raise BadRequest("message is not modified: specified new message content and reply markup are exactly the same as a current content and reply markup of the message")
        message.update(text=text, edit_date=int(time.time()))
        message.pop("reply_markup", None)
        if markup:
            message["reply_markup"] = markup
        return message

    def deleteMessage(self, args):
        message = self.chat(int(args.get("chat_id", 0)))["messages"].get(int(args.get("message_id", 0)))
        if message is None or message.get("deleted"):
            raise BadRequest("message to delete not found")
        message["deleted"] = True
        return True

    def answerCallbackQuery(self, args):
        query = self.queries.get(str(args.get("callback_query_id")))
        if query is None or query.get("answered"):
            raise BadRequest("query is too old and response timeout expired or query ID is invalid")
        query["answered"] = args.get("text") or True
        return True

    # The user's side.
    def user_send(self, chat_id, text, name=None):
        if chat_id not in self.chats:
            user = {"id": chat_id, "is_bot": False, "first_name": name or f"User {chat_id}", "username": f"user{chat_id}"}
            self.chats[chat_id] = {"user": user, "last_id": 0, "messages": {},
                                   "chat": {"id": chat_id, "first_name": user["first_name"], "username": user["username"], "type": "private"}}
        chat = self.chats[chat_id]
        message = self.add_message(chat, chat["user"], text)
        self.add_update("message", message)
        return message

    def user_press(self, chat_id, label, message_id=None):
        chat = self.chat(chat_id)
        for message in sorted(chat["messages"].values(), key=lambda m: -m["message_id"]):
            if message_id not in (None, message["message_id"]) or message.get("deleted"):
                continue
            for button in (b for row in (message.get("reply_markup") or {}).get("inline_keyboard", []) for b in row):
                if label.strip() in (button["text"].strip(), words(button["text"])) and "callback_data" in button:
                    query = {"id": str(len(self.queries) + 1), "from": chat["user"], "message": message,
                             "chat_instance": str(chat_id), "data": button["callback_data"]}
                    self.queries[query["id"]] = query
                    self.add_update("callback_query", query)
                    return query
        raise BadRequest(f"no button '{label}' in this chat")


METHODS = ["getMe", "deleteWebhook", "setMyCommands", "getUpdates", "sendMessage", "editMessageText", "deleteMessage",
           "answerCallbackQuery"]
BOTS, CURRENT, LOCK = {}, [None], threading.Condition()


class BotApi(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keeps the client's pooled connections open, as the real server does

    def reply(self, status, body):
        data = json.dumps(body, ensure_ascii=False).encode("utf-8")
        try:
            self.send_response(status)
            self.send_header("Content-Type", "application/json")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)
        except OSError:
            pass

    def arguments(self):
        url = urllib.parse.urlsplit(self.path)
        args = {k: v[-1] for k, v in urllib.parse.parse_qs(url.query).items()}
        length = int(self.headers.get("Content-Length") or 0)
        if length:
            args.update(json.loads(self.rfile.read(length) or b"{}"))
        return url.path, args

    def answer(self):
        path, args = self.arguments()
        match = re.fullmatch(r"/bot(\d+):[\w-]+/(\w+)", path)
        if not match:
            code, description = (401, "Unauthorized") if path.startswith("/bot") else (404, "Not Found")
            return self.reply(code, {"ok": False, "error_code": code, "description": description})
        bot_id, name = int(match.group(1)), match.group(2)
        if name not in METHODS:
            return self.reply(404, {"ok": False, "error_code": 404, "description": "Not Found: method not found"})
        try:
            with LOCK:
                if bot_id not in BOTS:
                    BOTS[bot_id] = Bot(bot_id)
                bot = CURRENT[0] = BOTS[bot_id]
                bot.calls[name] = bot.calls.get(name, 0) + 1
                result = json.loads(json.dumps(getattr(bot, name)(args)))
            self.reply(200, {"ok": True, "result": result})
        except BadRequest as e:
            self.reply(400, {"ok": False, "error_code": 400, "description": f"Bad Request: {e}"})

    def do_GET(self): self.answer()
    def do_POST(self): self.answer()

    def log_message(self, *args): pass


class UserSide(BotApi):
    """The person's side, over the unix socket: /send, /press, /chat and /bot of the bot that connected last."""
    def answer(self):
        path, args = self.arguments()
        bot = CURRENT[0]
        if bot is None:
            return self.reply(409, {"ok": False, "description": "no bot has called the stand-in yet"})
        try:
            with LOCK:
                chat_id = int(args.get("chat_id", 0))
                if path == "/send":
                    result = bot.user_send(chat_id, args["text"], args.get("name"))
                elif path == "/press":
                    result = bot.user_press(chat_id, args["button"], int(args["message_id"]) if args.get("message_id") else None)
                elif path == "/chat":
                    result = sorted(bot.chat(chat_id)["messages"].values(), key=lambda m: m["message_id"])
                    result = [dict(m, answered=[q.get("answered") for q in bot.queries.values() if q["message"] is m]) for m in result]
                else:
                    result = {"me": bot.me, "commands": bot.commands, "calls": bot.calls}
                result = json.loads(json.dumps(result))
            self.reply(200, {"ok": True, "result": result})
        except BadRequest as e:
            self.reply(400, {"ok": False, "description": str(e)})


class UnixServer(socketserver.ThreadingMixIn, socketserver.UnixStreamServer):
    daemon_threads = True

    def get_request(self):
        request, _ = super().get_request()
        return request, ("user", 0)


class UnixConnection(http.client.HTTPConnection):
    def __init__(self, path):
        super().__init__("localhost")
        self.path = path

    def connect(self):
        self.sock = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
        self.sock.connect(self.path)


def show(message):
    who = "bot " if message["from"]["is_bot"] else "user"
    state = " (deleted)" if message.get("deleted") else " (edited)" if message.get("edit_date") else ""
    print(f"#{message['message_id']} {who}{state}: " + message["text"].replace("\r\n", "\n").replace("\n", "\n      "))
    for row in (message.get("reply_markup") or {}).get("inline_keyboard", []):
        print("      " + "  ".join(f"[{b['text'].strip()}]" for b in row))
    for answered in message.get("answered") or []:
        print(f"      (button pressed, query answered: {answered or 'not yet'})")


def main(argv):
    socket_path = os.path.join(os.path.dirname(os.path.abspath(__file__)), "../../001_Sandwich/bin/Debug/net48/telegram_user.sock")
    if argv[:1] == ["--socket"]:
        socket_path, argv = argv[1], argv[2:]
    if argv[:1] == ["serve"]:
        if os.path.exists(argv[2]):
            os.unlink(argv[2])
        api = http.server.ThreadingHTTPServer(("127.0.0.1", int(argv[1])), BotApi)
        user = UnixServer(argv[2], UserSide)
        signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
        threading.Thread(target=user.serve_forever, daemon=True).start()
        try:
            api.serve_forever()
        finally:
            os.unlink(argv[2])
        return
    paths = {"send": ("/send", ["chat_id", "text", "name"]), "press": ("/press", ["chat_id", "button", "message_id"]),
             "chat": ("/chat", ["chat_id"]), "bot": ("/bot", [])}
    if not argv or argv[0] not in paths:
        sys.exit("usage: telegram_bot_api.py serve PORT SOCKET | [--socket S] send CHAT TEXT [NAME] | press CHAT BUTTON [MSG] | chat CHAT | bot")
    path, names = paths[argv[0]]
    connection = UnixConnection(socket_path)
    connection.request("POST", path, json.dumps(dict(zip(names, argv[1:]))), {"Content-Type": "application/json"})
    reply = json.loads(connection.getresponse().read())
    if not reply["ok"]:
        sys.exit(reply["description"])
    result = reply["result"]
    if argv[0] == "chat":
        for message in result:
            show(message)
    elif argv[0] == "bot":
        print(json.dumps(result, ensure_ascii=False, indent=1))
    elif argv[0] == "send":
        show(result)
    else:
        print(f"pressed [{argv[2]}] on #{result['message']['message_id']}")


if __name__ == "__main__":
    main(sys.argv[1:])
