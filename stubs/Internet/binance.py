# Part of the exchange stand-in (exchange_server.py), not Binance: the public market data that Sandwich reads from
# Binance, answered from market.py's simulated markets.
import market


def rest(request):
    """(status, body) for a REST call, or None when this module does not serve the path."""
    return None


def websocket(request, ws):
    """Serves one websocket connection until it closes."""
    while ws.receive() is not None:
        pass
