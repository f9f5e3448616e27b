/*
 * Expiry filter choices. None comes first, so it is the default value.
 */
namespace UI_Prototypes.QuickFilters.Filters
{
    public enum ExpiryFilterSelection
    {
        None,
        D7,
        D14,
        M1,
        M3,
    }
}
