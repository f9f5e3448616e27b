/*
 * Row shapes for stored order books: a master row holds exchange, symbol, size and time, and
 * entries point to it via OrderBookMasterId. ZAPremium pairs a start time with a premium.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.DB
{
    public class OrderBookMaster
    {
        public int Id { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public string Symbol { get; set; }
        public int OrderBookSize { get; set; }
        public CurrencyType CurrencyType { get; set; }
        public DateTime DateTimeUTC { get; set; }
    }

    public class DBOrderBookEntry
    {
        public int Id { get; set; }
        public int OrderBookMasterId { get; set; }
        /// <summary>
        /// Separates the two sides of the book within one master row.
        /// </summary>
        public bool Bid { get; set; }
        public decimal Price { get; set; }
        public decimal Size { get; set; }
    }

    public class ZAPremium
    {
        public DateTime StartDateTimeUTC { get; set; }
        public decimal Premium { get; set; }
    }
}
