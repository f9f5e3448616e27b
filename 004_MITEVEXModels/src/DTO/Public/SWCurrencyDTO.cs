/*
 * Record pairing a currency's exchange code with its SW code; GetDTO returns a shallow copy made
 * with a with-expression.
 */
namespace MITEVEX.Models.DTO.Public;
public record SWCurrencyDTO : ISWCurrency, IGetDTO<SWCurrencyDTO>
{
    public int HashCode { get; set; }
    public int BobId { get; set; }
    public string CurrencyExchange { get; set; } = null!;
    public string CurrencySW { get; set; } = null!;
    public SWCurrencyDTO GetDTO()
    {
        return this with { };
    }
}
