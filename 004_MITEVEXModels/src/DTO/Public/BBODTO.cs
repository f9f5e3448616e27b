/*
 * Holds one best bid and offer snapshot for an instrument on an exchange site: prices, sizes, the
 * currency the sizes are in and a UTC time; GetDTO returns a copy of it.
 */
namespace MITEVEX.Models.DTO.Public
{
    using System;
    using MITEVEX.Models.EngineModels;
    using MITEVEX.WebService.Models;

    public record BBODTO : IBBO, IGetDTO<BBODTO>
    {
        // Constructors
        public BBODTO() { }
        public BBODTO(ExchangeName exchangeName, ExchangeSite exchangeSite, int bobId)
        {
            this.BobId = bobId;
            this.ExchangeName = exchangeName;
            this.ExchangeSite = exchangeSite;
        }

        // Properties
        public int BobId { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }
        public string SymbolExchange { get; set; }
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; set; }
        public string SymbolSW { get; set; }
        public CurrencyType SizeCurrencyType { get; set; }
        public DateTime DateTimeUTC { get; set; }
        public decimal Bid { get; set; }
        public decimal BidSize { get; set; }
        public decimal Offer { get; set; }
        public decimal OfferSize { get; set; }

        // Methods
        public BBODTO GetDTO()
        {
            // The with expression makes a shallow member-wise copy, and every property is a value
            // type or string, so setting properties on the copy leaves this record unchanged.
            return this with { };
        }
    }
}
