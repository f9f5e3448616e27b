/*
 * Full fill contract, extending ISWFillAPI with exchange, site, instrument kind and exchange
 * symbol.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    [GenerateUpdateMethod(typeof( ISWFill))]
    public interface ISWFill : ISWFillAPI
    {
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        string SymbolExchange { get; set; }
    }
}
