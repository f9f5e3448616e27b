/*
 * Plugs the adaptive chase algorithm into the shared client-side algo base by passing up its algo
 * name, its dependencies and its parameter, feedback and expectation types. One constructor starts
 * a fresh run and builds that run's feedback object. The other takes file contents and hands them
 * to the base unchanged.
 */
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.Engine.Algos.Execution.Models;

namespace MITEVEX.Engine.Algos.Execution.ClientSide
{
    public class ClientSideAdaptiveChase : ClientSideAlgo<AdaptiveChaseParams, AdaptiveChaseFeedbackDTO, AlgoExpectations>
    {
        public ClientSideAdaptiveChase(
            ILogger logger, 
            IClock clock, 
            AlgosServicePackage algosServicePackage, 
            ClientSideAlgoBosSocket clientSideAlgoBosSocket, 
            NewDelhiHttpRequestor newDelhiHttpRequestor, 
            ExecutionAlgoManager executionAlgoManager, 
            ExecutionAlgoHelper executionAlgoHelper) 
            : base(logger, clock, ExecutionAlgoName.AdaptiveChase, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // This body runs only after the base constructor has finished, so GetAlgoGuid returns
            // the guid the base already holds, and the new feedback carries that same guid.
            _algoFeedbackBase = new AdaptiveChaseFeedback(clock, GetAlgoGuid());
        }
        
        /// <summary>
        /// This constructor passes fileContents to the base and, unlike the one above, never
        /// assigns _algoFeedbackBase itself.
        /// </summary>
        public ClientSideAdaptiveChase(
            ILogger logger, 
            IClock clock, 
            string fileContents, 
            AlgosServicePackage algosServicePackage, 
            ClientSideAlgoBosSocket clientSideAlgoBosSocket, 
            NewDelhiHttpRequestor newDelhiHttpRequestor, 
            ExecutionAlgoManager executionAlgoManager, 
            ExecutionAlgoHelper executionAlgoHelper) 
            : base(logger, clock, fileContents, ExecutionAlgoName.AdaptiveChase, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
        }
    }
}
