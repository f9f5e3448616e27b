/*
 * Holds a last price for a base/quote pair with an optional 24-hour base volume; GetDTO returns a
 * shallow copy made by a with expression.
 */
namespace MITEVEX.Models.DTO.Public
{
    public record CurrencyConverterPriceDTO : ICurrencyConverterPrice, IGetDTO<CurrencyConverterPriceDTO>
    {
        public int BobId { get; set; }
        public string SymbolSW { get; set; }
        public string BaseCurrency { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal LastPrice { get; set; }
        public decimal? BaseCurrency24HrVolume { get; set; }

        public CurrencyConverterPriceDTO GetDTO()
        {
            return this with { };
        }
    }
}
