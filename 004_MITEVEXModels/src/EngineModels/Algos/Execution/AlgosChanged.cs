/*
 * Event payload pairing an algo overview with its change kind.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class AlgosChanged
    {
        public AlgoOverview AlgoOverview { get; set; }

        public AlgoChangedType EventType { get; set; }
    }
}
