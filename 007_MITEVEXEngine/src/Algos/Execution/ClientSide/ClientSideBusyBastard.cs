/*
 * Binds the generic client-side algo to TheBusyBastard's parameter and feedback types and fixes
 * its algo name, so lifecycle, socket handling and persistence all come from the base class.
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
    /// These type arguments decide what Create's params cast and GetFeedback's cast expect:
    /// TheBusyBastardParams and TheBusyBastardFeedbackDTO.
    /// </summary>
    public class ClientSideBusyBastard : ClientSideAlgo<
                                                 TheBusyBastardParams,
                                                 TheBusyBastardFeedbackDTO,
                                                 AlgoExpectations>
    {
        /// <summary>
        /// Constructor for a fresh algo. The name is always TheBusyBastard and cannot be chosen by
        /// the caller.
        /// </summary>
        public ClientSideBusyBastard(ILogger logger,
                                     IClock clock,
                                     AlgosServicePackage algosServicePackage,
                                     ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                                     NewDelhiHttpRequestor newDelhiHttpRequestor,
                                     ExecutionAlgoManager executionAlgoManager,
                                     ExecutionAlgoHelper executionAlgoHelper) :
                                     base(logger, clock, ExecutionAlgoName.TheBusyBastard, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Replaces the base feedback object with the algo-specific one. The guid read here is
            // the value held before Create, and Create later overwrites this object's AlgoGuid
            // with the server-assigned guid.
            _algoFeedbackBase = new TheBusyBastardFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Creates no feedback object, so the feedback comes from whatever the base builds from the
        /// file contents.
        /// </summary>
        public ClientSideBusyBastard(ILogger logger, IClock clock, string fileContents,
            AlgosServicePackage algosServicePackage,
            ClientSideAlgoBosSocket clientSideAlgoBosSocket,
            NewDelhiHttpRequestor newDelhiHttpRequestor,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) :
            base(logger, clock, fileContents, ExecutionAlgoName.TheBusyBastard, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {

        }
    }
}
