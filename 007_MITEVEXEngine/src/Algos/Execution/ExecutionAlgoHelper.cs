/*
 * Builds execution algos and their blank parameter objects from an ExecutionAlgoName, and answers
 * per-algo questions by switching on the name or the parameter type. When EngineStatics.ClientSide
 * is set it builds client-side classes, which also get a socket and HTTP requestor for the API
 * key; otherwise it builds server-side classes. CloneAlgoFrom chains three steps:
 * CloneAlgoParameters deep-copies a running algo's parameters and can cut them down to the
 * outstanding part, InstantiateSessionAlgo builds a fresh algo, and that algo's Create receives
 * the copy. Every algo it builds is handed this helper as its own reference, along with the shared
 * logger, service package and algo manager.
 */
using System.Text.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.ClientSide;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Algo.Execution;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;


namespace MITEVEX.Engine.Algos.Execution;

using MITEVEX.Core.Utilities;

public class ExecutionAlgoHelper : IExecutionAlgoHelper
{
    /// <summary>
    /// Looks up the exchange for an API key id and, in client-side mode, the per-key algo socket
    /// and HTTP requestor.
    /// </summary>
    private readonly SubWay _subWay;

    /// <summary>
    /// Passed unchanged into every algo constructor below.
    /// </summary>
    private readonly ExecutionAlgoManager _executionAlgoManager;

    /// <summary>
    /// Provides the billing policy and sleep helper used here, and is also passed into every algo
    /// constructor.
    /// </summary>
    private readonly AlgosServicePackage _algosServicePackage;

    /// <summary>
    /// Passed on to every algo instance built by this helper.
    /// </summary>
    private ILogger _logger { get; init; }

    #region Public Init method

    private readonly List<OrderCreationSource> _algoSources;

    public ExecutionAlgoHelper(ILogger logger, 
        SubWay subWay,
        ExecutionAlgoManager executionAlgoManager,
        AlgosServicePackage algosServicePackage)
    {
        // Creation sources counted as algo-made by OrderCreationSourceWasAnyOfTheAlgos. This list
        // is kept separately from the name switches below.
        _algoSources = new List<OrderCreationSource>
        {
            OrderCreationSource.TheBusyBastard,
            OrderCreationSource.AdaptiveChase,
            OrderCreationSource.Iceberg,
            OrderCreationSource.LimitChase,
            OrderCreationSource.POV,
            OrderCreationSource.Scale,
            OrderCreationSource.SmartTWAP,
            OrderCreationSource.Swarm,
            OrderCreationSource.TimeSlice,
            OrderCreationSource.WickCatcher,
        };

        _subWay = subWay;
        _logger = logger;
        _executionAlgoManager = executionAlgoManager;
        _algosServicePackage = algosServicePackage;
    }

    #endregion

    #region Public

    /// <summary>
    /// This is the billing policy used in ALL algos.
    /// </summary>
    public IEngineSideBillingPolicy GetBillingPolicy()
    {
        return _algosServicePackage.EngineSideBillingPolicy;
    }

    /// <summary>
    /// Instantiates the algo from the current algo info, parameters and feedback DTO's
    /// </summary>
    public Task<ExecutionAlgoParameters> CloneAlgoParameters(ISessionAlgo algo, bool outstandingVolumeOnly)
    {
        // The algo info supplies the API key id, the symbol, the algo name and the start time used
        // by the clone steps below.
        AlgoInfoDTO algoInfo = algo.GetAlgoInfo();

        // Throws when no exchange is registered under the algo's API key id. The null check after
        // it separately covers a lookup that reports success but yields null.
        if (!_subWay.TryGetSWExchangeInternal(algoInfo.ApiKeyUniqueId, out SWExchangeBase? swExchange))
        {
            throw new Exception("Account not loaded");
        }

        if (swExchange == null)
        {
            throw new Exception("Could not get SWExchange! Reload exchange and try again.");
        }

        // The instrument is looked up by the algo's SW symbol on that exchange and is attached to
        // the copy below, so the clone carries the account's current instrument rather than the
        // one stored in the old parameters.
        if (!swExchange.TryGetAccountInstrument(algoInfo.SymbolSW, out AccountInstrumentDTO? accountInstrument))
        {
            throw new Exception("Could not get AccountInstrument from SWExchange! Reload exchange and try again.");
        }

        ExecutionAlgoParameters funcPrms = algo.GetParamsBase();

        // A serialize and deserialize round trip produces an independent copy, so later edits to
        // newPrms never reach the running algo's parameters. Deserializing into
        // algo.GetParamType() gives the concrete parameter class, which the TimeSliceParams and
        // SmartTWAPParams checks below need in order to match.
        ExecutionAlgoParameters newPrms = SWSerializer.Deserialize(SWSerializer.Serialize((object)funcPrms), algo.GetParamType()) as ExecutionAlgoParameters
                                          ?? throw new Exception("Could not clone algo parameters");

        // The key and instrument are replaced after copying, so values that came through
        // serialization are not used for these two fields.
        newPrms.ApiKeyDTO = swExchange.SWExchangeInfo.KeyDTO;
        newPrms.AccountInstrument = accountInstrument;

        ExecutionAlgoFeedbackDTO funcFeedback = algo.GetFeedbackBase();

        // Example: with TotalOrderQuantity 10 and FilledVolume 4, the clone asks for 6. With
        // outstandingVolumeOnly false, the full original quantity and timespan are kept.
        if (outstandingVolumeOnly)
        {
            newPrms.TotalOrderQuantity -= funcFeedback.FilledVolume;

            if (newPrms is TimeSliceParams timeSlice)
            {
                // Elapsed time runs from the start to the feedback time, not to now, and is 0 for
                // an algo that never started. Example: a 600 s TimeSlice started at 12:00:00 with
                // feedback at 12:03:20 has 200 s taken, so 400 s remain. After 700 s the Math.Max
                // clamps the result to 0 instead of going negative.
                int timeTaken = algoInfo.StartedUTC == null ? 0 : Convert.ToInt32(funcFeedback.FeedbackDateTimeUTC.Subtract(algoInfo.StartedUTC.Value).TotalSeconds);
                timeSlice.TotalTimeSpanInSeconds = Math.Max(timeSlice.TotalTimeSpanInSeconds - timeTaken, 0);
            }
            else if(newPrms is SmartTWAPParams twap)
            {
                // Same remaining-time cut as the TimeSlice branch, applied to the SmartTWAP
                // timespan.
                int timeTaken = algoInfo.StartedUTC == null ? 0 : Convert.ToInt32(funcFeedback.FeedbackDateTimeUTC.Subtract(algoInfo.StartedUTC.Value).TotalSeconds);
                twap.TotalTimeSpanInSeconds = Math.Max(twap.TotalTimeSpanInSeconds - timeTaken, 0);
            }
        }

        // All work above is synchronous, so the task is already complete when returned.
        return Task.FromResult(newPrms);
    }

    public async Task<AlgoCreationFeedback> CloneAlgoFrom(ISessionAlgo algo, bool outstandingVolumeOnly, OrderCreationSource creationSource)
    {
        // Parameters are cloned first, so a missing account or instrument throws before any new
        // algo object is built.
        ExecutionAlgoParameters newPrms = await CloneAlgoParameters(algo, outstandingVolumeOnly);

        AlgoInfoDTO algoInfo = algo.GetAlgoInfo();

        (bool isSuccessful, ISessionAlgo newAlgo, ExecutionAlgoParameters _) = await InstantiateSessionAlgo(algoInfo.AlgoName, algoInfo.ApiKeyUniqueId);

        // A name without a factory case gives false here and is turned into an exception rather
        // than a null algo.
        if (!isSuccessful)
        {
            throw new Exception($"Unable to Instantiate algo from {algoInfo.AlgoName}");
        }

        return await newAlgo.Create(newPrms, creationSource);
    }

    public async Task<(bool, ISessionAlgo, ExecutionAlgoParameters)> InstantiateSessionAlgo(ExecutionAlgoName algoName, string apiKeyUniqueId)
    {
        // The static client-side flag picks the branch. Client-side algos need per-key transport
        // objects, so the API key id is mandatory only in this branch.
        if (EngineStatics.ClientSide)
        {
            if (string.IsNullOrEmpty(apiKeyUniqueId))
            {
                throw new Exception("apiKeyUniqueId is required for client-side algo instantiation. The algo must be associated with a loaded API key.");
            }
            
            // Both transport objects are fetched before the switch runs, so an unrecognised name
            // still awaits the socket lookup before returning false.
            ClientSideAlgoBosSocket algoBosSocket = await _subWay.GetAlgoBosSocketForApiKey(apiKeyUniqueId);
            NewDelhiHttpRequestor httpRequestor = _subWay.GetHttpRequestorForApiKey(apiKeyUniqueId);
            
            // Each case pairs a new algo with an empty parameter object of its matching type and a
            // fresh SWClock. The default case returns nulls behind the null-forgiving operator, so
            // callers must check the first element before using the others, as CloneAlgoFrom does.
            return algoName switch
            {
                ExecutionAlgoName.AdaptiveChase => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideAdaptiveChase(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new AdaptiveChaseParams()),

                ExecutionAlgoName.Iceberg => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideIceberg(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new IcebergParams()),

                ExecutionAlgoName.LimitChase => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideLimitChase(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new LimitChaseParams()),

                ExecutionAlgoName.POV => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSidePOV(_logger, new SWClock(), _algosServicePackage,
                    algoBosSocket, httpRequestor, _executionAlgoManager, this), new POVParams()),

                ExecutionAlgoName.Scale => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideScale(_logger, new SWClock(), _algosServicePackage,
                    algoBosSocket, httpRequestor, _executionAlgoManager, this), new ScaleParams()),

                ExecutionAlgoName.SmartTWAP => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideSmartTWAP(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new SmartTWAPParams()),

                ExecutionAlgoName.Swarm => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideSwarm(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new SwarmParams()),

                ExecutionAlgoName.TheBusyBastard => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideBusyBastard(_logger, new SWClock(), _algosServicePackage,
                    algoBosSocket, httpRequestor, _executionAlgoManager, this), new TheBusyBastardParams()),

                ExecutionAlgoName.TimeSlice => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideTimeSlice(_logger, new SWClock(), _algosServicePackage,
                    algoBosSocket, httpRequestor, _executionAlgoManager, this), new TimeSliceParams()),

                ExecutionAlgoName.WickCatcher => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideWickCatcher(_logger, new SWClock(),
                    _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new WickCatcherParams()),

                _ => (false, null!, null!),
            };
        }
        
        // Server-side
        return algoName switch
        {
            ExecutionAlgoName.AdaptiveChase => (true, new AdaptiveChase(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new AdaptiveChaseParams()),

            ExecutionAlgoName.Iceberg => (true, new Iceberg(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new IcebergParams()),

            ExecutionAlgoName.LimitChase => (true, new LimitChase(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new LimitChaseParams()),

            ExecutionAlgoName.POV => (true, new POV(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new POVParams()),

            ExecutionAlgoName.Scale => (true, new Scale(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new ScaleParams()),

            ExecutionAlgoName.SmartTWAP => (true, new SmartTWAP(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new SmartTWAPParams()),

            ExecutionAlgoName.Swarm => (true, new Swarm(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new SwarmParams()),

            ExecutionAlgoName.TheBusyBastard => (true, new TheBusyBastard(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new TheBusyBastardParams()),

            ExecutionAlgoName.TimeSlice => (true, new TimeSlice(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new TimeSliceParams()),

            ExecutionAlgoName.WickCatcher => (true, new WickCatcher(_logger, new SWClock(), _algosServicePackage, _executionAlgoManager, this), new WickCatcherParams()),

            _ => (false, null!, null!),
        };
    }

    /// <summary>
    /// Instantiates an algo from serialized file contents.
    /// </summary>
    /// <param name="algoName">(<see cref="ExecutionAlgoName"/></param>
    /// <param name="fileContents">serialized algo contents</param>
    /// <param name="apiKeyUniqueId">API key unique ID, required for client-side execution</param>
    internal async Task<(bool, ISessionAlgo, ExecutionAlgoParameters)> TryInstantiateAlgoFromFileContents(ExecutionAlgoName algoName, string fileContents, string apiKeyUniqueId)
    {
        // Mirrors InstantiateSessionAlgo, including the required API key id when running
        // client-side.
        if (EngineStatics.ClientSide)
        {
            if (string.IsNullOrEmpty(apiKeyUniqueId))
            {
                throw new Exception("apiKeyUniqueId is required for client-side algo instantiation. The algo must be associated with a loaded API key.");
            }
            
            // Fetched before the switch, so an unrecognised name still awaits the socket lookup
            // before returning false.
            ClientSideAlgoBosSocket algoBosSocket = await _subWay.GetAlgoBosSocketForApiKey(apiKeyUniqueId);
            NewDelhiHttpRequestor httpRequestor = _subWay.GetHttpRequestorForApiKey(apiKeyUniqueId);
            
            // fileContents goes to each algo's constructor. The returned parameter object is still
            // a blank instance and is not filled from the file contents.
            return algoName switch
            {
                ExecutionAlgoName.AdaptiveChase => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideAdaptiveChase(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new AdaptiveChaseParams()),

                ExecutionAlgoName.Iceberg => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideIceberg(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new IcebergParams()),

                ExecutionAlgoName.LimitChase => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideLimitChase(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new LimitChaseParams()),

                ExecutionAlgoName.POV => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSidePOV(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new POVParams()),

                ExecutionAlgoName.Scale => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideScale(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new ScaleParams()),

                ExecutionAlgoName.SmartTWAP => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideSmartTWAP(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new SmartTWAPParams()),

                ExecutionAlgoName.Swarm => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideSwarm(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new SwarmParams()),

                ExecutionAlgoName.TheBusyBastard => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideBusyBastard(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new TheBusyBastardParams()),

                ExecutionAlgoName.TimeSlice => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideTimeSlice(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new TimeSliceParams()),

                ExecutionAlgoName.WickCatcher => (true, new MITEVEX.Engine.Algos.Execution.ClientSide.ClientSideWickCatcher(_logger, new SWClock(),
                    fileContents, _algosServicePackage, algoBosSocket, httpRequestor, _executionAlgoManager, this), new WickCatcherParams()),

                _ => (false, null!, null!),
            };
        }
        
        // Server-side
        return algoName switch
        {
            ExecutionAlgoName.AdaptiveChase => (true, new AdaptiveChase(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new AdaptiveChaseParams()),

            ExecutionAlgoName.Iceberg => (true, new Iceberg(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new IcebergParams()),

            ExecutionAlgoName.LimitChase => (true, new LimitChase(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new LimitChaseParams()),

            ExecutionAlgoName.POV => (true, new POV(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new POVParams()),

            ExecutionAlgoName.Scale => (true, new Scale(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new ScaleParams()),

            ExecutionAlgoName.SmartTWAP => (true, new SmartTWAP(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new SmartTWAPParams()),

            ExecutionAlgoName.Swarm => (true, new Swarm(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new SwarmParams()),

            ExecutionAlgoName.TheBusyBastard => (true, new TheBusyBastard(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new TheBusyBastardParams()),

            ExecutionAlgoName.TimeSlice => (true, new TimeSlice(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new TimeSliceParams()),

            ExecutionAlgoName.WickCatcher => (true, new WickCatcher(_logger, new SWClock(), fileContents, _algosServicePackage, _executionAlgoManager, this), new WickCatcherParams()),

            _ => (false, null!, null!),
        };
    }

    /// <summary>
    /// Decides whether reduce-only can be offered for an algo on an instrument. Algos are grouped
    /// by the reduce-only features each group needs from the instrument.
    /// </summary>
    public bool ReduceOnlySupportedForAlgo(ExecutionAlgoName algoName, SWInstrumentDTO swInstrument)
    {
        switch (algoName)
        {
            case ExecutionAlgoName.TheBusyBastard:
            case ExecutionAlgoName.Iceberg:
            case ExecutionAlgoName.LimitChase:
            case ExecutionAlgoName.Scale:
            case ExecutionAlgoName.WickCatcher:

                // These five algos need FOK among the instrument's reduce-only time-in-force
                // values.
                return swInstrument.ReduceOnlyTIFSupported!.Contains(TimeInForce.FOK);

            case ExecutionAlgoName.POV:
            case ExecutionAlgoName.SmartTWAP:
            case ExecutionAlgoName.TimeSlice:

                // These three need reduce-only market orders plus both FOK and Unknown in the
                // reduce-only time-in-force list. Missing any one of the three makes the result
                // false.
                return swInstrument.ReduceOnlyMarketSupported && swInstrument.ReduceOnlyTIFSupported.Contains(TimeInForce.FOK) && swInstrument.ReduceOnlyTIFSupported.Contains(TimeInForce.Unknown);

            case ExecutionAlgoName.Swarm:

                // Swarm needs only reduce-only market support.
                return swInstrument.ReduceOnlyMarketSupported;

            case ExecutionAlgoName.AdaptiveChase:

                // AdaptiveChase needs reduce-only market support and FOK.
                return swInstrument.ReduceOnlyMarketSupported && swInstrument.ReduceOnlyTIFSupported.Contains(TimeInForce.FOK);
        }

        // Reached only by a name with no case above, which reports no reduce-only support.
        return false;
    }

    /// <summary>
    /// Returns a blank parameter object for the name. ExecutionAlgoName.TheBusyBastard has no case here,
    /// so it returns false with null parameters even though it can be instantiated above.
    /// </summary>
    public bool CreateAlgoParameters(ExecutionAlgoName algoName, out ExecutionAlgoParameters? algoParameters)
    {
        switch (algoName)
        {
            case ExecutionAlgoName.AdaptiveChase:

                algoParameters = new AdaptiveChaseParams();

                return true;

            case ExecutionAlgoName.Iceberg:

                algoParameters = new IcebergParams();

                return true;

            case ExecutionAlgoName.LimitChase:

                algoParameters = new LimitChaseParams();

                return true;

            case ExecutionAlgoName.POV:

                algoParameters = new POVParams();

                return true;

            case ExecutionAlgoName.Scale:

                algoParameters = new ScaleParams();

                return true;

            case ExecutionAlgoName.SmartTWAP:

                algoParameters = new SmartTWAPParams();

                return true;

            case ExecutionAlgoName.Swarm:

                algoParameters = new SwarmParams();

                return true;

            case ExecutionAlgoName.TimeSlice:

                algoParameters = new TimeSliceParams();

                return true;

            case ExecutionAlgoName.WickCatcher:

                algoParameters = new WickCatcherParams();

                return true;
        }

        // The out value is set to null on this path too, so it is always assigned, and the false
        // result tells the caller not to use it.
        algoParameters = null;

        return false;
    }


    public bool HasLimitOrders(ExecutionAlgoParameters prms, out string warningMessage)
    {
        // The message stays empty whenever the method returns false.
        warningMessage = "";

        // Only TimeSlice and POV parameters are checked. An OrderType equal to the enum's default
        // value gives no warning; any other OrderType value returns true with the warning. Every
        // other parameter type returns false, whatever its settings.
        if (prms is TimeSliceParams timeSlicePrms 
            && timeSlicePrms.OrderType != default)
        {
            warningMessage = "You are not placing taker orders. You could be left with open orders when the algo is finished running";

            return true;
        }
        else if (prms is POVParams povPrms
                 && povPrms.OrderType != default)
        {
            warningMessage = "You are not placing taker orders. You could be left with open orders when the algo is finished running";

            return true;
        }

        return false;
    }

    /// <summary>
    /// Descriptions use blank-line paragraph breaks for display. ExecutionAlgoName.TheBusyBastard and any
    /// name without a case return "Unknown".
    /// </summary>
    public string GetAlgoDescription(ExecutionAlgoName algoName)
    {
        switch (algoName)
        {
            case ExecutionAlgoName.Iceberg:

                return "An Iceberg algorithm is a large order that has been broken down into smaller limit orders, with the intention of hiding the full order size from the market. " +
                       "\r\n\r\nThe individual clip sizes of the order are determined by the Number of Clips selected. " +
                       "\r\n\r\nThe user is able to specify the degree of randomness for individual clip order size to further reduce market visibility.";

            case ExecutionAlgoName.LimitChase:

                return "A Limit Chase algorithm places a limit order at a user-defined Chase Distance away from the prevailing best bid or offer and continually adjusts its price to ensure that it is within the maximum Chase Distance from the best bid or offer. " +
                       "\r\n\r\nSelecting a Chase Distance of 0% will match the prevailing best bid or offer price. " +
                       "\r\n\r\nNote that for BUY orders the limit price will only be adjusted HIGHER to remain within the maximum Chase Distance. " +
                       "\r\n\r\nFor SELL orders the limit price will only be adjusted LOWER to remain within the maximum Chase Distance.";

            case ExecutionAlgoName.WickCatcher:

                return "A Wick Catcher algorithm places a limit order at a user-defined Stalk Distance away from the prevailing best bid or offer and continually adjusts its price up or down to ensure that it maintains this Stalk Distance from the best bid or offer +- the user-defined Stalk Tolerance. " +
                       "\r\n\r\nSelecting a Stalk Distance of 0% will match the prevailing best bid or offer price.";

            case ExecutionAlgoName.POV:

                return "A POV algorithm is used to execute the total order volume as a percentage of market trade volume, at a user-defined participation rate and time interval between individual clip entries. " +
                       "\r\n\r\nPOV is useful in executing larger trade orders, whilst looking to reduce market impact, at a market participation rate defined by the user. " +
                       "\r\n\r\nThe user is further able to specify the degree of randomness for the time interval between clips.";

            case ExecutionAlgoName.Scale:

                return "The Scale algorithm places multiple limit orders across a user-defined price range, with the user further able to adjust the price distribution factor. " +
                       "\r\n\r\nThe individual clip sizes of the order are determined by the Number of Clips selected. " +
                       "\r\n\r\nThis algorithm is also referred to as \"Ladder Orders\".";

            case ExecutionAlgoName.SmartTWAP:

                return "The Smart TWAP algo attempts to achieve an average execution price targeting the market TWAP over a period.";

            case ExecutionAlgoName.Swarm:

                return "A Swarm algorithm is used to fragment a large order into smaller market orders. \r\nAiming to reduce the slippage typically incurred in a large single order and to reduce visibility in the market. " +
                       "\r\n\r\nOrders are executed in parallel as fast as possible, with the individual clip sizes of the order determined by the Number of Clips selected.";

            case ExecutionAlgoName.TimeSlice:

                return "A Time Slice algorithm is used to break large orders into multiple smaller orders placed over a specific, user-defined time period.\r\n\r\nTime Slice is useful in executing larger trade orders, whilst looking to reduce market impact, by breaking up the orders into smaller clips.\r\n\r\nThe individual clip sizes of the order are determined by the Number of Clips selected, distributed over the Total Timespan.\r\n\r\nThe user is further able to specify the degree of randomness for both individual clip order size and the time interval between clips.";

            case ExecutionAlgoName.AdaptiveChase:

                return "An Adaptive Chase pursues the market price up to a limit. If that limit is set, it will behave like an Iceberg. If that limit is not set, it will behave like a Limit Chase. To ensure that the algo fills in its entirety, the last order will trade at market even if post-only or a limit price is specified.";

            default:

                return "Unknown";
        }
    }

    public bool TryGetLimitPrice(ExecutionAlgoParameters executionAlgoParameters, out decimal? limitPrice)
    {
        // Starts as null so that parameter types without a case, such as ScaleParams, SwarmParams
        // and TheBusyBastardParams, leave it unset.
        limitPrice = null;

        switch (executionAlgoParameters)
        {
            case IcebergParams iceberg:

                limitPrice = iceberg.LimitPrice;

                break;

            case LimitChaseParams lim:

                limitPrice = lim.LimitPrice;

                break;

            case POVParams pov:

                limitPrice = pov.LimitPrice;

                break;

            case TimeSliceParams ts:
                limitPrice = ts.LimitPrice;
                break;

            case SmartTWAPParams twap:

                limitPrice = twap.LimitPrice;

                break;

            case AdaptiveChaseParams adaptiveChase:

                limitPrice = adaptiveChase.LimitPrice;

                break;

            case WickCatcherParams wickCatcher:
                limitPrice = wickCatcher.LimitPrice;
                break;
        }

        // The result comes from HasValue alone, so it is false for any parameter type that falls
        // through the switch.
        return limitPrice.HasValue;
    }

    public async Task<List<ValidationFeedback>> GetValdidationFeedBack(ExecutionAlgoName algoName, ExecutionAlgoParameters prms, OrderCreationSource orderCreationSource)
    {
        List<ValidationFeedback> response;

        // Routes to the static Validate method of the server-side algo class in every case,
        // passing this helper and the creation source, in both client-side and server-side modes.
        switch (algoName)
        {
            case ExecutionAlgoName.Iceberg:

                response = await Iceberg.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.LimitChase:

                response = await LimitChase.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.POV:

                response = await POV.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.Scale:

                response = await Scale.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.SmartTWAP:

                response = await SmartTWAP.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.Swarm:

                response = await Swarm.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.TimeSlice:

                response = await TimeSlice.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.AdaptiveChase:

                response = await AdaptiveChase.Validate(prms, this, orderCreationSource);

                break;

            case ExecutionAlgoName.WickCatcher:

                response = await WickCatcher.Validate(prms, this, orderCreationSource);

                break;

            default:

                // Names without a case, TheBusyBastard among them, get one Error entry instead of
                // an exception, so callers see a failed validation rather than a crash.
                response = [new ValidationFeedback { ValidationFeedbackType = ValidationFeedbackType.Error, Message = "Algo validation has not yet been built" }];

                break;
        }

        return response;
    }

    public List<decimal[]> GetScaleAlgoTradeQuantitiesAndPrices(ISWInstrument instrument, decimal totalOrderQty, decimal individualOrderQty, decimal lowerPrice, decimal upperPrice, decimal scaleFactor = 0, decimal minValueInDefaultCurrency = 0)
    {
        // Pass-through to Scale's static calculation. The scale factor and minimum value default
        // to 0 when the caller omits them.
        return Scale.GetTradeQuantitiesAndPrices(instrument, totalOrderQty, individualOrderQty, lowerPrice, upperPrice, scaleFactor, minValueInDefaultCurrency);
    }

    public bool GetAlgoCacheAndLogFilePath(Guid algoGuid, out List<string> filePaths)
    {
        // The list is set empty at the start, so every false return leaves it empty rather than
        // null.
        filePaths = [];

        string cacheFolder = MITEVEX.Utilities.FilePathService.FilePathService.GetExecutionAlgoCacheFolder();

        // A missing cache folder is reported as no files found, not as an error.
        if (!Directory.Exists(cacheFolder))
        {
            return false;
        }

        // Directory.GetFiles without a search option lists the top folder only. Any returned path
        // that contains the Guid's default lowercase, hyphenated text counts as a match, whether
        // the match is in the file name or the folder name.
        List<string> filteredFiles = Directory.GetFiles(cacheFolder).Where(x => x.Contains(algoGuid.ToString())).ToList();

        if (filteredFiles.Count == 0)
        {
            return false;
        }

        foreach (string filePath in filteredFiles)
        {
            // Re-checks each path, because a file can be removed between the directory listing and
            // this loop; such files are left out of the result.
            if(File.Exists(filePath))
                filePaths.Add(filePath);
        }

        // True only when at least one matched file still existed when it was checked.
        return filePaths.Any();
    }

    public bool OrderCreationSourceWasAnyOfTheAlgos(OrderCreationSource source)
    {
        // Compares the source against the list built in the constructor, so adding a new algo
        // source means adding it to that list as well.
        return source.HasAny(_algoSources);
    }

    #endregion

    #region Sleep Protection

    internal async Task<(bool, string)> ComputerIsSetToSleep()
    {
        var message = "";

        // The first tuple element is a nullable bool, and it alone decides the result: null means
        // the check failed, false means sleep is not allowed, and true means sleep is allowed.
        var sleepStatus = await _algosServicePackage.SleepHelper.ComputerIsSetToSleep();

        // null means we failed to check the status due to an error - don't block algo launch
        if (!sleepStatus.Item1.HasValue)
            return (false, message);

        // Sleep being disallowed needs no warning, so the message stays empty.
        if (sleepStatus.Item1.HasValue && !sleepStatus.Item1.Value)
            return (false, message);

        // Reached only when the status is true. The two paragraphs are joined by two line breaks
        // for display, and true tells the caller to show the warning.
        message = "Your computer is set to allow sleep. Algos cannot run if your computer sleeps." + Environment.NewLine + Environment.NewLine;

        message += "Northwind strongly recommends that you adjust your sleep settings to prevent your computer going to sleep. Unintended consequences can arise when a computer sleeps whilst an algo is running.";

        return (true, message);
    }

    ///<inheritdoc cref="IExecutionAlgoHelper.GetMinQuantityOrValueMultiplier(ExecutionAlgoName)"/>
    public decimal GetMinQuantityOrValueMultiplier(ExecutionAlgoName algoName)
    {
        // smart twap, adaptive chase
        if (algoName == ExecutionAlgoName.SmartTWAP || algoName == ExecutionAlgoName.AdaptiveChase)
            return 30;

        // Every name other than SmartTWAP and AdaptiveChase uses the instrument minimum unchanged.
        return 1;
    }

    ///<inheritdoc cref="IExecutionAlgoHelper.GetMinQuantityForAlgoInDefaultQuantityCurrency(ExecutionAlgoName, SWInstrumentDTO)"/>
    public decimal? GetMinQuantityForAlgoInDefaultQuantityCurrency(ExecutionAlgoName algoName, SWInstrumentDTO instrumentDTO)
    {
        // Example: an instrument MinQuantity of 0.001 gives 0.03 for SmartTWAP and 0.001 for
        // Iceberg. A null MinQuantity gives a null result through C# lifted multiplication.
        decimal multiplier = GetMinQuantityOrValueMultiplier(algoName);

        return instrumentDTO.MinQuantity * multiplier;
    }

    ///<inheritdoc cref="IExecutionAlgoHelper.GetMinValueForAlgoInMinValueCurrency(ExecutionAlgoName, SWInstrumentDTO)"/>
    public decimal? GetMinValueForAlgoInMinValueCurrency(ExecutionAlgoName algoName, SWInstrumentDTO instrumentDTO)
    {
        // Scales the instrument's MinValue the same way. A null MinValue gives a null result.
        decimal multiplier = GetMinQuantityOrValueMultiplier(algoName);

        return instrumentDTO.MinValue * multiplier;
    }

    ///<inheritdoc cref="IExecutionAlgoHelper.GetMinValueForAlgoInDefaultQuantityCurrency(ExecutionAlgoName, decimal?)"/>
    public decimal? GetMinValueForAlgoInDefaultQuantityCurrency(ExecutionAlgoName algoName, decimal? instrumentMinValueInDefaultQuantityCurrency)
    {
        // The minimum value, already converted to the default quantity currency by the caller, is
        // scaled by the same multiplier. A null input stays null.
        decimal multiplier = GetMinQuantityOrValueMultiplier(algoName);

        return instrumentMinValueInDefaultQuantityCurrency * multiplier;
    }

    #endregion


}
