/*
 * Distribution shapes that a DOM scale can use.
 */
namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    public enum DOMScaleDistribution
    {
        Normal,
        HalfNormal,
        Triangle,
        Exponential,
        Uniform
    }
}
