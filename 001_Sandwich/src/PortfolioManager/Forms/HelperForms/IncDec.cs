/*
 * Direction of a step change: increase or decrease.
 */
namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public enum IncDec
    {
        Increase,
        Decrease
    }
}
