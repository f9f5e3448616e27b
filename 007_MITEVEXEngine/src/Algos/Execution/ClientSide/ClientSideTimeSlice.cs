/*
 * TimeSlice execution algo for a client-side engine, typed to TimeSliceParams,
 * TimeSliceFeedbackDTO and the plain AlgoExpectations. It defines only two constructors, and
 * creation, running and messaging come from ClientSideAlgo. One constructor starts a new algo with
 * fresh TimeSliceFeedback. The other rebuilds a saved algo from file contents through the base
 * constructor.
 */
using MessagePack;

using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;

using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;

using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution.ClientSide
{
    /// <summary>
    /// Serialized with MessagePack using property names as keys.
    /// </summary>
    [MessagePackObject(keyAsPropertyName: true)]
    public class ClientSideTimeSlice : ClientSideAlgo<TimeSliceParams, TimeSliceFeedbackDTO, AlgoExpectations>
    {
        public ClientSideTimeSlice(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ClientSideAlgoBosSocket clientSideAlgoBosSocket, NewDelhiHttpRequestor newDelhiHttpRequestor, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, ExecutionAlgoName.TimeSlice, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // Fresh feedback is tied to the guid the algo has at construction.
            _algoFeedbackBase = new TimeSliceFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Sets no feedback itself and relies on the base constructor that takes fileContents.
        /// </summary>
        public ClientSideTimeSlice(ILogger logger, IClock clock, string fileContents, AlgosServicePackage algosServicePackage, ClientSideAlgoBosSocket clientSideAlgoBosSocket, NewDelhiHttpRequestor newDelhiHttpRequestor, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, fileContents, ExecutionAlgoName.TimeSlice, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
        }
    }
}
