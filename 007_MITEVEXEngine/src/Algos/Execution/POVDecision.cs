/*
 * Holds a public, settable order flag and decimal quantity, defaulting to false and zero.
 */
namespace MITEVEX.Engine.Algos.Execution
{
    public class POVDecision
    {
        public bool ShouldPlaceOrder { get; set; }
        public decimal QuantityToSubmit { get; set; }
    }
}
