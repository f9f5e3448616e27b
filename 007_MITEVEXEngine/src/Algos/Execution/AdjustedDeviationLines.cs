/*
 * Holds three decimal levels, upper, target and lower, as settable properties.
 */
namespace MITEVEX.Engine.Algos.Execution
{
    public class AdjustedDeviationLines
    {
        public decimal Upper { get; set; }
        public decimal Target { get; set; }
        public decimal Lower { get; set; }
    }
}
