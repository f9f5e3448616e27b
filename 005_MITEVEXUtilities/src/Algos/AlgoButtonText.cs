/*
 * Names the captions an algo button can show; GetDisplayText turns each into screen text.
 */
namespace MITEVEX.Utilities.Algos
{
    public enum AlgoButtonText
    {
        None,
        Start,
        Stop,
        CancelOrders,
        Archive,
        Delete,
        LoadAccount,
        Loading,
        LoadError,
        SendLogs,
        Unknown
    }
}
