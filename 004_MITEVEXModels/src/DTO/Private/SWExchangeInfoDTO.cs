/*
 * Holds a settable snapshot of one exchange's state for an API key: key validity, loading stage,
 * load flags for balances, positions, orders and fills, private REST and socket data stability,
 * and order and position counts.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Collections.Concurrent;

namespace MITEVEX.Models.DTO.Private
{
    public record SWExchangeInfoDTO : ISWExchangeInfo
    {
        /// <summary>
        /// Starts as a new empty key rather than null, so its members can be read before
        /// assignment.
        /// </summary>
        public ApiKeyDTO KeyDTO { get; set; } = new();
        public bool KeyValid { get; set; } = false;
        public SWExchangeLoadingStatus LoadingStatus { get; set; } = SWExchangeLoadingStatus.None;
        public bool IsFullyLoadedAndReady { get; set; } = false;

        public bool BalancesLoaded { get; set; } = false;
        public bool PositionsLoaded { get; set; } = false;
        public bool OrdersLoaded { get; set; } = false;
        public bool FillsLoaded { get; set; } = false;

        public bool PrivateDataIsStable { get; set; } = false;
        public bool PrivateRestDataIsStable { get; set; } = false;
        public bool PrivateSocketDataIsStable { get; set; } = false;
        /// <summary>
        /// DateTime.MinValue means no stability change time has been set yet.
        /// </summary>
        public DateTime PrivateDataStabilityChangedUTC { get; set; } = DateTime.MinValue;

        public int ActiveOrdersCount { get; set; } = 0;
        public int RemovedCompletedOrdersCount { get; set; } = 0;
        public int PositionsCount { get; set; } = 0;
        public bool IsMainAccount { get; set; } = false;
        public bool IsDisposed { get; set; } = false;
    }
}
