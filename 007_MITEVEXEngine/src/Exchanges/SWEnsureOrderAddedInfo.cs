/*
 * Holds an exchange order id, its symbol and its instrument kind, plus a counter of refresh
 * attempts made for it.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges;

public class SWEnsureOrderAddedInfo
{
    public int NumberOfRefreshAttempts { get; set; }

    public string ExchangeOrderId { get; set; }

    public string SymbolExchange { get; set; }

    public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
}
