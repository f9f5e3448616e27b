/*
 * Wraps a closing-algorithm configuration so its display text comes from the configuration itself.
 */
using MITEVEX.Models.DTO.Settings;

namespace Sandwich.PortfolioManager.Forms {
    public class DisplayClosingAlgo {
        public ClosePositionWithAlgoConfiguration Prms { get; set; }

        /// <summary>
        /// Prms must be set first, or this throws a NullReferenceException.
        /// </summary>
        public override string ToString() {
            return Prms.ToString();
        }
    }
}
