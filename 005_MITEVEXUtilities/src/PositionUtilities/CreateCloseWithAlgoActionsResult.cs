/*
 * Result holder pairing a required position and validation feedback list with an optional
 * close-with-algo trade action.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.UIModels;

namespace MITEVEX.Utilities.PositionUtilities
{
    public class CreateCloseWithAlgoActionsResult
    {
        public required SWPositionDTO Position { get; init; }
        public ClosePositionAlgoTradeAction? ClosePositionAlgoTradeAction { get; init; }
        public required List<ValidationFeedback> ValidationFeedback { get; init; }
    }
}
