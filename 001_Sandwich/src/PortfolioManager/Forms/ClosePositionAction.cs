/*
 * Holds a request to close a position: a percentage, a close action type and an optional algo id.
 * Only the percentage can be changed after construction.
 */
using System;
using MITEVEX.Models.UIModels.PositionHelperModels;

namespace Sandwich.PortfolioManager.Forms
{
    public class ClosePositionAction
    {
        public decimal ClosePercentage { get; set; }
        public ClosePositionActionType CloseActionType { get; }
        public Guid? AlgoGuid { get; }
        public ClosePositionAction(decimal closePercentage, ClosePositionActionType closeAction, Guid? algoGuid = null)
        {
            ClosePercentage = closePercentage;
            CloseActionType = closeAction;
            AlgoGuid = algoGuid;
        }
    }
}
