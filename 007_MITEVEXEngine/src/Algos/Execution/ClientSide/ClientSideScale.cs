/*
 * Supplies the Scale parameter and feedback types and the Scale name to the generic client-side
 * algo. The lifecycle, pushed updates and persistence all run in the base class.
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
    /// Sets the casts in Create and GetFeedback to ScaleParams and ScaleFeedbackDTO respectively.
    /// </summary>
    public class ClientSideScale : ClientSideAlgo<
                                                 ScaleParams,
                                                 ScaleFeedbackDTO,
                                                 AlgoExpectations>
    {
        /// <summary>
        /// Constructor for a new Scale algo. The name is always Scale.
        /// </summary>
        public ClientSideScale(ILogger logger,
                               IClock clock,
                               AlgosServicePackage algosServicePackage,
                               ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                               NewDelhiHttpRequestor newDelhiHttpRequestor,
                               ExecutionAlgoManager executionAlgoManager,
                               ExecutionAlgoHelper executionAlgoHelper) :
                               base(logger, clock, ExecutionAlgoName.Scale, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Replaces the base feedback with a Scale feedback object keyed by the pre-Create
            // guid. Create later sets its AlgoGuid to the guid the server returns.
            _algoFeedbackBase = new ScaleFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Restoring constructor. Its empty body keeps whatever feedback object the base built from
        /// the file contents.
        /// </summary>
        public ClientSideScale(ILogger logger, IClock clock, string fileContents,
            AlgosServicePackage algosServicePackage,
            ClientSideAlgoBosSocket clientSideAlgoBosSocket,
            NewDelhiHttpRequestor newDelhiHttpRequestor,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) :
            base(logger, clock, fileContents, ExecutionAlgoName.Scale, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {

        }
    }
}
