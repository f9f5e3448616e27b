/*
 * Per-API-key exchange status: key validity, loading state and per-category load flags, private
 * data stability over REST and sockets, order and position counts, and main-account and disposed
 * flags.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Private
{
    public interface ISWExchangeInfo
    {
        public ApiKeyDTO KeyDTO { get; set; }
        bool KeyValid { get; set; }
        // Exchange Loading
        public SWExchangeLoadingStatus LoadingStatus { get; set; }
        /// <summary>
        /// Getter-only, like the stability flags and PrivateDataStabilityChangedUTC, so callers
        /// cannot set these through this interface.
        /// </summary>
        bool IsFullyLoadedAndReady {get;}
        bool BalancesLoaded { get; set; }
        bool PositionsLoaded { get; set; }
        bool OrdersLoaded { get; set; }
        bool FillsLoaded{ get; set; }
  

        // Exchange Data Stability
        bool PrivateDataIsStable { get; }

        bool PrivateRestDataIsStable {get;}
        bool PrivateSocketDataIsStable { get;}

        DateTime PrivateDataStabilityChangedUTC{ get; }

        // Orders
        public int ActiveOrdersCount { get; set; }
        /// <summary>
        /// Count of completed orders that were removed, kept beside the active count.
        /// </summary>
        public int RemovedCompletedOrdersCount { get; set; }

        // Positions
        public int PositionsCount { get; set; }


        bool IsMainAccount { get; set; }

        bool IsDisposed { get; set; }
    }
}
