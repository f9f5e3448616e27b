/*
 * Wires LimitChase's parameter and feedback types into the client-side algo and fixes its name.
 * Creation, start, stop, pushed updates and persistence are all inherited unchanged.
 */
using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution.ClientSide
{
    /// <summary>
    /// LimitChaseParams is the type Create casts its params to, and LimitChaseFeedbackDTO is the
    /// type GetFeedback casts the stored feedback to.
    /// </summary>
    public class ClientSideLimitChase : ClientSideAlgo<
                                                 LimitChaseParams,
                                                 LimitChaseFeedbackDTO,
                                                 AlgoExpectations>
    {
        /// <summary>
        /// Constructor for a new LimitChase algo. The name passed to the base is always LimitChase.
        /// </summary>
        public ClientSideLimitChase(ILogger logger,
                                    IClock clock,
                                    AlgosServicePackage algosServicePackage,
                                    ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                                    NewDelhiHttpRequestor newDelhiHttpRequestor,
                                    ExecutionAlgoManager executionAlgoManager,
                                    ExecutionAlgoHelper executionAlgoHelper) :
                                    base(logger, clock, ExecutionAlgoName.LimitChase, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Swaps in a LimitChase feedback object built with the guid as it stands before
            // Create. Create afterwards overwrites its AlgoGuid with the server's guid.
            _algoFeedbackBase = new LimitChaseFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Restoring constructor with an empty body. The feedback object is not replaced here, so
        /// the state the base restored from the file contents stays in place.
        /// </summary>
        public ClientSideLimitChase(ILogger logger, IClock clock, string fileContents,
            AlgosServicePackage algosServicePackage,
            ClientSideAlgoBosSocket clientSideAlgoBosSocket,
            NewDelhiHttpRequestor newDelhiHttpRequestor,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) :
            base(logger, clock, fileContents, ExecutionAlgoName.LimitChase, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {

        }
    }
}
