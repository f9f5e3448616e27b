/*
 * Configures the client-side algo for POV by supplying its parameter and feedback types and a
 * fixed name. All behaviour is inherited from the generic base.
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
    /// The params handed to Create must be POVParams, and pushed feedback must be a POVFeedbackDTO,
    /// or the base class's casts throw.
    /// </summary>
    public class ClientSidePOV : ClientSideAlgo<
                                                 POVParams,
                                                 POVFeedbackDTO,
                                                 AlgoExpectations>
    {
        /// <summary>
        /// Constructor for a new POV algo. The name is always POV.
        /// </summary>
        public ClientSidePOV(ILogger logger,
                             IClock clock,
                             AlgosServicePackage algosServicePackage,
                             ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                             NewDelhiHttpRequestor newDelhiHttpRequestor,
                             ExecutionAlgoManager executionAlgoManager,
                             ExecutionAlgoHelper executionAlgoHelper) :
                             base(logger, clock, ExecutionAlgoName.POV, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Sets a POV feedback object using the guid held before Create. Create then overwrites
            // that feedback's AlgoGuid with the server-assigned guid.
            _algoFeedbackBase = new POVFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Restoring constructor. Nothing is replaced after the base constructor, so the feedback
        /// stays as restored from the file contents.
        /// </summary>
        public ClientSidePOV(ILogger logger, IClock clock, string fileContents,
            AlgosServicePackage algosServicePackage,
            ClientSideAlgoBosSocket clientSideAlgoBosSocket,
            NewDelhiHttpRequestor newDelhiHttpRequestor,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) :
            base(logger, clock, fileContents, ExecutionAlgoName.POV, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {

        }
    }
}
