#!/bin/bash
# Starts Sandwich.exe on a machine with no internet. Stand-in for the network the start path needs, not part of
# the program: in a private namespace of this process only, the host names that the online monitor pings and the
# clock check asks and the exchanges' hosts resolve to this machine, and exchange_server.py answers them over HTTPS
# and websockets (the exchanges' time endpoints, Binance's and Bybit's simulated markets) with a throwaway
# certificate authority that only this namespace's Mono trusts. Nothing outside the namespace changes.
# Usage (from 001_Sandwich/bin/Debug/net48, with DISPLAY set): bash ../../../../stubs/Internet/run-offline.sh
set -e
here=$(cd "$(dirname "$0")" && pwd)
if [ -z "$IN_OFFLINE_NAMESPACE" ]; then
  exec env IN_OFFLINE_NAMESPACE=1 unshare --user --map-root-user --mount --net bash "$0" "$@"
fi
work=$(mktemp -d)
hosts="www.google.com www.microsoft.com api.binance.com fapi.binance.com dapi.binance.com www.bitmex.com api.bybit.com
  api.coinbase.com www.deribit.com api.huobi.pro api.kraken.com www.okx.com api.valr.com api.bitget.com api.upbit.com
  app.hyperliquid.xyz api.hyperliquid.xyz stream.binance.com ws-api.binance.com fstream.binance.com dstream.binance.com
  stream.bybit.com"
names=$(for h in $hosts; do printf "DNS:%s," "$h"; done)
openssl req -x509 -newkey rsa:2048 -nodes -keyout "$work/ca.key" -out "$work/ca.crt" -days 2 -subj "/CN=Offline stand-in CA" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -keyout "$work/server.key" -out "$work/server.csr" -subj "/CN=localhost" 2>/dev/null
printf "subjectAltName=%s\n" "${names%,}" > "$work/ext"
openssl x509 -req -in "$work/server.csr" -CA "$work/ca.crt" -CAkey "$work/ca.key" -CAcreateserial -days 2 \
  -extfile "$work/ext" -out "$work/server.crt" 2>/dev/null
cp -r /usr/share/.mono/new-certs "$work/trust"
cp "$work/ca.crt" "$work/trust/Trust/$(openssl x509 -hash -noout -in "$work/ca.crt").0"
mount --bind "$work/trust" /usr/share/.mono/new-certs
{ cat /etc/hosts; echo "127.0.0.1 $(echo $hosts)"; } > "$work/hosts"
mount --bind "$work/hosts" /etc/hosts
ip link set lo up 2>/dev/null || true
python3 "$here/exchange_server.py" "$work/server.crt" "$work/server.key" &
server=$!
# The Telegram Bot API stand-in: the app setting TelegramBotApiServer points at it for this run (a copy of
# Sandwich.exe.config mounted over the one here); the user's side is the unix socket telegram_user.sock here.
python3 "$here/telegram_bot_api.py" serve 8081 "$PWD/telegram_user.sock" &
telegram=$!
sed 's#</appSettings>#  <add key="TelegramBotApiServer" value="http://127.0.0.1:8081" />\n  </appSettings>#' Sandwich.exe.config > "$work/app.config"
mount --bind "$work/app.config" Sandwich.exe.config
trap 'kill $server $telegram 2>/dev/null; rm -rf "$work"' EXIT
sleep 1
MONO_IOMAP=all mono Sandwich.exe "$@"
