/*
 * Full order contract combining ISWOrderAPI with symbol display properties, adding site,
 * instrument kind, exchange symbol and an instrument hash code.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private;

[GenerateUpdateMethod(typeof(ISWOrder))]
public interface ISWOrder : ISWOrderAPI, IRequiredInstrumentPropertiesForSymbolDisplay
{
    ExchangeSite ExchangeSite { get; set; }
    ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
    string SymbolExchange { get; set; }
    int InstrumentHashCode { get; set; }
}
