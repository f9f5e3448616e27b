/*
 * Contract for a component that selects a session algo asynchronously through SelectAlgo,
 * returning a Task that callers can await.
 */
using System.Windows.Forms;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UIModels;
using MITEVEX.Utilities;
using MITEVEX.WebService;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public interface IAlgoInsight
    {
        Task SelectAlgo(ISessionAlgo algo);
    }
}
