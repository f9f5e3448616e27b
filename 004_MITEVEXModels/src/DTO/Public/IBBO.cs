/*
 * Best bid and offer snapshot for one instrument from one source, with a UTC timestamp. The unit
 * of the sizes is tagged by SizeCurrencyType.
 */
using System;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public
{
    public interface IBBO
    {
        int BobId { get; set; }
        ExchangeName ExchangeName { get; set; }
        ExchangeSite ExchangeSite { get; set; }
        string SymbolExchange { get; set; }
        ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        string SymbolSW { get; set; }
        CurrencyType SizeCurrencyType { get; set; }
        DateTime DateTimeUTC { get; set; }
        /// <summary>
        /// Prices and sizes are non-nullable, so an unset side reads 0.
        /// </summary>
        decimal Bid { get; set; }
        decimal BidSize { get; set; }
        decimal Offer { get; set; }
        decimal OfferSize { get; set; }
    }
}
