using MITEVEX.Models.EngineModels.TradingFeedback;
using System;
using System.Collections.Generic;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    /// <summary>
    /// Represents feedback from an algorithm's order placement attempt.
    /// Contains information about the algo, timing, and any errors that occurred.
    /// </summary>
    public record AlgoOrderPlacementFeedback
    {
        /// <summary>
        /// Gets or sets the unique identifier of the algo that placed the order.
        /// </summary>
        public Guid AlgoGuid { get; set; }

        /// <summary>
        /// Gets or sets the UTC date and time when the order was placed.
        /// </summary>
        public DateTime DateTimeUTC { get; set; }

        /// <summary>
        /// Gets or sets details last trade feedback associated with the algo
        /// </summary>
        public List<SWTradeFeedback> TradeFeedback { get; set; }

        public AlgoOrderPlacementFeedback()
        {
            // Starts empty so callers can add without a null check. Record equality compares this
            // list by reference, not by contents.
            TradeFeedback = [];
        }
    }
}
