/*
 * Holds one signed input quantity in user currency and two optional signed outputs, in default and
 * user currency.
 */
namespace MITEVEX.Engine.Algos.Bots.Models
{
    internal class OrderQuantities
    {
        public decimal SignedInputQuantityInUserCurrency { get; set; }
        public decimal? SignedOutputQuantityInDefaultCurrency { get; set; }
        public decimal? SignedOutputQuantityInUserCurrency { get; set; }
    }
}
