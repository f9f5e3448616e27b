/*
 * Closes the generic SWNotification over WatchlistItem, adding only a parameterless constructor.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.UIModels.Watchlist
{
    public class WatchlistItemNotification : SWNotification<WatchlistItem>
    {
        public WatchlistItemNotification() { }
    }
}
