/*
 * Last, mark and index price for one instrument at one source; each is nullable, so any of them
 * can be missing.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWPrice
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolSW { get; set; }
        decimal? LastPrice { get; set; }
        decimal? MarkPrice { get; set; }
        decimal? IndexPrice { get; set; }
    }
}
