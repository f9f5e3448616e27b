/*
 * Exposes only a read-only CallerName string.
 */
namespace MITEVEX.Models.Interfaces;

public interface ISWTradeHelper
{
    public string CallerName { get; }
}
