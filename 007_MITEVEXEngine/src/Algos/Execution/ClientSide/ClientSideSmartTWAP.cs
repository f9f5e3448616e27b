/*
 * SmartTWAP execution algo for a client-side engine. It prepares its quantities and volume models
 * locally, then asks a remote service through NewDelhiHttpRequestor to create the algo. One
 * constructor starts a new algo with fresh feedback, and the other passes saved file contents to
 * ClientSideAlgo. Create runs these steps in order: connect the private socket, set up the algo
 * info, refuse a second creation, round the quantity, compute a slightly shifted target quantity,
 * build the three volume models and the expectations, mark the algo Ready and send the remote
 * request. On success the algo is registered with the manager and the socket pipeline. Exceptions
 * are handled and returned as failed feedback.
 */
using System.Threading.Tasks;
using MessagePack;

using MITEVEX.Engine.Algos.Execution.Models;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;

using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces;

using MITEVEX.Utilities;

using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Execution.ClientSide
{
    /// <summary>
    /// Serialized with MessagePack using property names as keys.
    /// </summary>
    [MessagePackObject(keyAsPropertyName: true)]
    public class ClientSideSmartTWAP : ClientSideAlgo<SmartTWAPParams, SmartTWAPFeedbackDTO, SmartTWAPExpectations>
    {
        /// <summary>
        /// Upper, target and lower volume models, all built together in Create from the same
        /// parameters.
        /// </summary>
        VolumeModel _upperBoundaryVolumeModel;
        VolumeModel _targetVolumeModel;
        VolumeModel _lowerBoundaryVolumeModel;

        /// <summary>
        /// Total quantity moved by two increments (down for Buy, up for Sell) and used as the
        /// target when building the volume models.
        /// </summary>
        private decimal _totalOrderQuantityToPreventUndertrading { get; set; }

        public ClientSideSmartTWAP(ILogger logger, IClock clock, AlgosServicePackage algosServicePackage, ClientSideAlgoBosSocket clientSideAlgoBosSocket, NewDelhiHttpRequestor newDelhiHttpRequestor, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, ExecutionAlgoName.SmartTWAP, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
            // A new algo starts with empty feedback tied to the current algo guid. Create replaces
            // that guid with the one the server assigns.
            _algoFeedbackBase = new SmartTWAPFeedback(clock, GetAlgoGuid());
        }

        /// <summary>
        /// Sets no feedback itself. It relies on the base constructor that takes fileContents.
        /// </summary>
        public ClientSideSmartTWAP(ILogger logger, IClock clock, string fileContents, AlgosServicePackage algosServicePackage, ClientSideAlgoBosSocket clientSideAlgoBosSocket, NewDelhiHttpRequestor newDelhiHttpRequestor, ExecutionAlgoManager executionAlgoManager, ExecutionAlgoHelper executionAlgoHelper)
            : base(logger, clock, fileContents, ExecutionAlgoName.SmartTWAP, algosServicePackage, clientSideAlgoBosSocket, newDelhiHttpRequestor, executionAlgoManager, executionAlgoHelper)
        {
        }

        public override async Task<AlgoCreationFeedback> Create(ExecutionAlgoParameters prms, OrderCreationSource creationSource)
        {
            try
            {
                //perform serviceside setup
                await _clientSidePrivateSocket.Connect();
                //serverside setup
                SetupAlgoInfoOnCreation(prms, _algoInfoBase.AlgoName, _clock.UTCNow, creationSource);

                // The check runs after SetupAlgoInfoOnCreation. A second Create finds the state no
                // longer None and returns failure feedback with a logged warning.
                if (_algoInfoBase.State != AlgorithmState.None)
                {
                    string warning = "Cannot create " + _algoInfoBase.AlgoName.ToString() + " Algo more than once.";
                    await AddWarningLogEntryAndNotify(warning, false);
                    return new AlgoCreationFeedback(new Exception(warning));
                }

                _algoParams = (SmartTWAPParams)prms;
                CreateAlgoEventLogger();

                // Applies only when the instrument has a step size. Buy rounds down and Sell
                // rounds up to a step.
                if (_algoParams.AccountInstrument.QuantityStepSize.HasValue)
                {
                    if (_algoParams.BuySell == BuySell.Buy)
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeDown(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                    }
                    else
                    {
                        _algoParams.TotalOrderQuantity = InstrumentHelper.RoundQuantityStepSizeUp(_algoParams.AccountInstrument, _algoParams.TotalOrderQuantity);
                    }
                }

                await SetUserCurrencyTotalOrderAmountAtCreation();

                // Example: MinValueInDefaultQuantityCurrency 0.1 and MinQuantity 0.05 give an
                // increment of 0.1. With TotalOrderQuantity 10, Buy gives 10 − 2·0.1·1 = 9.8 and
                // Sell gives 10 − 2·0.1·(−1) = 10.2. A null MinQuantity counts as 0.
                decimal incrementCoefficient = Math.Max(_algoParams.MinValueInDefaultQuantityCurrency, _algoParams.AccountInstrument.MinQuantity.GetValueOrDefault());
                decimal buySell = _algoParams.BuySell == BuySell.Buy ? decimal.One : decimal.MinusOne;
                _totalOrderQuantityToPreventUndertrading = _algoParams.TotalOrderQuantity - new decimal(2) * incrementCoefficient * buySell;

                // Uses the shifted quantity, not TotalOrderQuantity. Info log entries from the
                // setup go through AddInfoLogEntryAndNotify.
                SmartTWAPVolumeModelsAndExpectations expectationsAndModels = await SmartTWAP.SetupVolumeModelsAndAlgoExpectations(_algoParams, _totalOrderQuantityToPreventUndertrading, false, AddInfoLogEntryAndNotify);
                _algoExpectations = expectationsAndModels.Expectations;
                _upperBoundaryVolumeModel = expectationsAndModels.UpperBoundaryVolumeModel;
                _targetVolumeModel = expectationsAndModels.TargetVolumeModel;
                _lowerBoundaryVolumeModel = expectationsAndModels.LowerBoundaryVolumeModel;

                // Set before the server request; a rejection below turns it to Error, so Start
                // refuses the algo.
                _algoInfoBase.State = AlgorithmState.Ready;

                //we ask the brains to create the algo.
                AlgoCreationFeedback creationFeedback = await _newDelhiHttpRequestor.CreateAlgo(prms, _algoInfoBase.AlgoName);

                // Guid assignment, manager registration and pipeline registration happen only on
                // success with a non-empty guid. Otherwise the state becomes Error, and the
                // feedback is still returned and both log entries are still written.
                if (creationFeedback.Success && !string.IsNullOrEmpty(creationFeedback.Guid))
                {
                    // A malformed guid string makes the Guid constructor throw, and the catch
                    // block below returns failure feedback.
                    Guid algoGuid = new Guid(creationFeedback.Guid);

                    _algoInfoBase.AlgoGuid = algoGuid;
                    _algoFeedbackBase.AlgoGuid = algoGuid;
                    // Registration with the manager and the socket pipeline happens only after the
                    // server guid is set, so both see the server's guid.
                    await _executionAlgoManager.AddAlgo(this);
                    _clientSidePrivateSocket.RegisterClientSidePipeLine(algoGuid.ToString(), this);
                }
                else
                {
                    _algoInfoBase.State = AlgorithmState.Error;
                }

                // Both entries are written on success and on failure.
                await AddLogEntryAndNotify(_algoInfoBase);
                await AddLogEntryAndNotify(_algoFeedbackBase);
                return creationFeedback;
            }
            catch (Exception mainCodePathException)
            {
                // Both handlers run and the exception is returned inside the feedback, never
                // rethrown.
                await HandleExceptionInMainCodePath(mainCodePathException);
                await AlgoSpecificExceptionHandling(mainCodePathException);
                return new AlgoCreationFeedback(mainCodePathException);
            }
        }
    }
}
