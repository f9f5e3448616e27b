/*
 * Extends the position record with the instrument's read-only display properties. It adds settable
 * site, exchange symbol, instrument kind, multiplier and instrument hash code.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    [GenerateUpdateMethod(typeof(ISWPosition))]
    public interface ISWPosition : ISWPositionAPI, IRequiredInstrumentPropertiesForSymbolDisplay
    {
        ExchangeSite ExchangeSite { get; set; }
        string SymbolExchange { get; set; }
        ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        decimal Multiplier { get; set; }
        int InstrumentHashCode { get; set; }
    }
}
