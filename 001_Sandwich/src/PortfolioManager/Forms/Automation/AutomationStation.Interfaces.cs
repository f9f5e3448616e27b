/*
 * Contract for a control that reads and writes one automation condition model.
 */
using System.Threading.Tasks;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public interface ICondition
    {
        /// <summary>
        /// Follows the Try pattern: the bool reports success, and the condition or an error message
        /// comes back through out parameters.
        /// </summary>
        bool TryGetCondition(out ConditionModelBase condition, out string errorMessage);
        Task SetCondition(ConditionModelBase condition); 
    }
}
