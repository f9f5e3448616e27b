/*
 * Last price of a base/quote pair, with an optional 24-hour base-currency volume that may be null.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface ICurrencyConverterPrice
    {
        int BobId { get; set; }
        string SymbolSW { get; set; }
        string BaseCurrency { get; set; }
        string QuoteCurrency { get; set; }
        decimal LastPrice { get; set; }
        decimal? BaseCurrency24HrVolume { get; set; }
    }
}
