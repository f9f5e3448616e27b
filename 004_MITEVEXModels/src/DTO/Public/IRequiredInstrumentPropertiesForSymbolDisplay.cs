/*
 * Read-only instrument properties needed to show a symbol, inherited by ISWPosition. Expiry and
 * strike are nullable for instruments that lack them.
 */
using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface IRequiredInstrumentPropertiesForSymbolDisplay
    {
        ExchangeName ExchangeName { get; }
        InstrumentKind InstrumentKind { get; }
        string BaseCurrency { get; }
        string SWDisplayBaseCurrency { get; }
        string QuoteCurrency { get; }
        string SettlementCurrency { get; }
        DateTime? ExpiryDateTime { get; }
        OptionKind OptionKind { get; }
        decimal? StrikePrice { get; }
    }
}
