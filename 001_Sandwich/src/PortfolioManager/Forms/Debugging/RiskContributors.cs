/*
 * Plain row type that the risk form binds into the per-asset contribution grids.
 */
namespace Sandwich.PortfolioManager.Forms.Debugging
{
    public class RiskContributors
    {
        public string Asset { get; set; }
        public double VaRContribution { get; set; }
    }
}
