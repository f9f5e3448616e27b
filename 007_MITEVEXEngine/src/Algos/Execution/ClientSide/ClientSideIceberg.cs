/*
 * Specialises the client-side algo for Iceberg, with IcebergParams and IcebergFeedbackDTO as its
 * types. All server calls, socket handling and persistence come from the base class.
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
    /// Create casts incoming params to IcebergParams, and GetFeedback casts stored feedback to
    /// IcebergFeedbackDTO, so both must match these arguments.
    /// </summary>
    public class ClientSideIceberg : ClientSideAlgo<
                                                 IcebergParams,
                                                 IcebergFeedbackDTO,
                                                 AlgoExpectations>
    {
        /// <summary>
        /// New-algo constructor that fixes the name to Iceberg.
        /// </summary>
        public ClientSideIceberg(ILogger logger,
                                 IClock clock,
                                 AlgosServicePackage algosServicePackage,
                                 ClientSideAlgoBosSocket clientSideAlgoBosSocket,
                                 NewDelhiHttpRequestor newDelhiHttpRequestor,
                                 ExecutionAlgoManager executionAlgoManager,
                                 ExecutionAlgoHelper executionAlgoHelper) :
                                 base(logger, clock, ExecutionAlgoName.Iceberg, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Installs an Iceberg-specific feedback object keyed by the pre-Create guid. Create
            // later sets its AlgoGuid to the guid the server returns.
            _algoFeedbackBase = new IcebergFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Restoring constructor. It adds nothing after the base, so the feedback object is
        /// whatever the base rebuilt from the file contents.
        /// </summary>
        public ClientSideIceberg(ILogger logger, IClock clock, string fileContents,
            AlgosServicePackage algosServicePackage,
            ClientSideAlgoBosSocket clientSideAlgoBosSocket,
            NewDelhiHttpRequestor newDelhiHttpRequestor,
            ExecutionAlgoManager executionAlgoManager,
            ExecutionAlgoHelper executionAlgoHelper) :
            base(logger, clock, fileContents, ExecutionAlgoName.Iceberg, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {

        }
    }
}
