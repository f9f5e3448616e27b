/*
 * Grades a trade quantity with explicit values, ordered from None to Error.
 */
namespace MITEVEX.Utilities
{
    public enum SWTradeQtyStatus
    {
        None = 0,
        Good = 1,
        Warning = 2,
        MaxSizeWarning = 3,
        Error = 4
    }
}
