/*
 * Select-and-execute visibility: follow user settings, always show, or always hide.
 */
namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    public enum PricingWidgetSelectAndExecuteSettings
    {
        ReadFromUserSettings,
        AlwaysShow,
        AlwaysHide
    }
}
