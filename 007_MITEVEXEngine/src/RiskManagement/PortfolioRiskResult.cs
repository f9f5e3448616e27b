namespace MITEVEX.Engine.RiskManagement
{
    // Result class for portfolio risk calculations
    public class PortfolioRiskResult
    {
        private string ApiKeyUniqueID { get; set; }
        public int HoldingPeriodDays { get; set; }

        // VaR values for different methodologies
        public double HistoricalVaR { get; set; }
        /// <summary>
        /// These are plain doubles; this class fixes no sign, unit or confidence level for the VaR
        /// and ES figures.
        /// </summary>
        public double ParametricVaR { get; set; }
        public double ModifiedVaR { get; set; }

        // Expected Shortfall (CVaR) values
        public double HistoricalES { get; set; }
        public double ParametricES { get; set; }

        // Component contributions
        public Dictionary<string, double> VaRContributions { get; set; }

        // Basic statistics
        public string UserCurrency { get; set; }
        /// <summary>
        /// These arrays start null, and nothing here ties their lengths together.
        /// </summary>
        public double[] DailyReturns { get; set; }
        public DateTime[] Dates { get; set; }
        public double[] PortfolioValues { get; set; }
    }
}
