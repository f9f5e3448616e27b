namespace MITEVEX.Engine.RiskManagement
{
    // Class to track historical position values
    public class HistoricalPosition
    {
        public string Symbol { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public string QuoteCurrency { get; set; }
        public decimal ConversionRate { get; set; } // Rate to convert to user currency
        /// <summary>
        /// Stored as given; it is not derived here from Quantity, Price and ConversionRate.
        /// </summary>
        public decimal ValueInUser { get; set; }
    }
}
