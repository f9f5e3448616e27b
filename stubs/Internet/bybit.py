# Part of the exchange stand-in (exchange_server.py), not Bybit: the v5 public market data and the private account
# side that Sandwich uses, answered from market.py's simulated markets.
import market


def rest(request):
    """(status, body) for a REST call, or None when this module does not serve the path."""
    return None


def websocket(request, ws):
    """Serves one websocket connection until it closes."""
    while ws.receive() is not None:
        pass
