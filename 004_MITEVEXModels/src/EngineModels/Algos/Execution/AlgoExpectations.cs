/*
 * Empty base class that ScaleExpectations derives from.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class AlgoExpectations
    {
    }
}
