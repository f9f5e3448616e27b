/*
 * One lending-market row, keyed by CurrencyPair in LendingMarkets. Minimum borrow amounts and
 * leverage are nullable, so fields missing from the JSON stay null rather than 0.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    // https://www.gate.io/docs/developers/apiv4/en/#list-all-supported-currency-pairs-supported-in-lending
    class GateIO_Lending_Market
    {
        [JsonPropertyName("currency_pair")]
        public string CurrencyPair { get; set; }

        [JsonPropertyName("base_min_borrow_amount")]
        public decimal? BaseMinBorrowAmount { get; set; }

        [JsonPropertyName("quote_min_borrow_amount")]
        public decimal? QuoteMinBorrowAmount { get; set; }

        [JsonPropertyName("leverage")]
        public decimal? Leverage { get; set; }
    }
}
