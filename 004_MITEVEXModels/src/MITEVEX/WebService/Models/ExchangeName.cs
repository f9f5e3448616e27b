/*
 * Identifies an exchange or data source; All is -2 and None is 0.
 */
namespace MITEVEX.WebService.Models;

public enum ExchangeName
{
    /// <summary>
    /// Internal use only, publicly used in Trade Ticket
    /// </summary>
    All = -2,
    None = 0,
    BitMEX,
    Deribit,
    Luno,
    OKX,
    VALR,
    Bybit,
    Binance,
    Trezor,
    Etherscan,
    FTX,
    CustomBalance,
    Bitfinex,
    /// <summary>
    /// The explicit 14 leaves 13 unassigned: Bitfinex is 12 and later members count up from 14, so
    /// inserting a member before either explicit value shifts later numbers.
    /// </summary>
    FXCM = 14,
    HTX,
    CoinGecko,
    Zapper,
    dYdX,
    AltCoinTrader,
    KrakenSpot,
    KrakenFutures,
    FTXUS,
    Backtesting,
    GateIO,
    Coinbase,
    SimExchange,
    Bitget,
    UPbit,
    Lighter,
    Hyperliquid,
    Ig,
    Bitstamp,
    StarkWareSpot,
    Gemini,
    DigitalOcean,
    Delta,
    Hitbtc3,
    Phemex,
    VirtualVault,
    ZKSync,
    Paradex,
}
