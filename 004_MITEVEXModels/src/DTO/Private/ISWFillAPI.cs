/*
 * Core fill fields: account and key, source and order ids, symbol, side, filled quantities in
 * base, quote and user currency, price, execution time and maker flag.
 */
using System;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private
{
  
    [GenerateUpdateMethod(typeof(ISWFillAPI))]
    public interface ISWFillAPI{
     
        /// <summary>
        /// HashCode here is a settable property, separate from object.GetHashCode.
        /// </summary>
        int HashCode { get; set; }
        string AccountName { get; set; }
        string ApiKeyUniqueId { get; set; }

        object Tag { get; set; }
        Guid SourceGuid { get; set; }
        string Id { get; set; }
        string OrderId { get; set; }
        string ClientOrderId { get; set; }

        string SymbolSW { get; set; }
        BuySell BuySell { get; set; }
        string UserCurrency { get; set; }
       
       
       
        decimal FilledQuantity { get; set; }
        decimal FilledQuantityQuote { get; set; }
        /// <summary>
        /// Nullable, unlike the base and quote filled quantities.
        /// </summary>
        decimal? FilledQuantityUserCurrency { get; set; }
        string QuantityExchangeUnit { get; set; }
        decimal Price { get; set; }
        DateTime ExecutionTimeUTC { get; set; }
        /// <summary>
        /// Nullable, so a fill may carry no maker or taker flag.
        /// </summary>
        bool? IsMaker { get; set; }
    }
}
