/*
 * Pairs a source's exchange currency code with its SW code, plus a stored hash code.
 */
using System;

namespace MITEVEX.Models.DTO.Public
{
    public interface ISWCurrency
    {
        int HashCode { get; set; }
        int BobId { get; set; }
        string CurrencyExchange { get; set; }
        string CurrencySW { get; set; }
    }
}
