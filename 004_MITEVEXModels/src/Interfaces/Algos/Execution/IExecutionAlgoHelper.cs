/*
 * Declares per-algo helper operations for execution algos: minimum quantity and value checks
 * against an instrument, cloning or instantiating session algos, building default parameters,
 * validation and scale-order planning. Most calls are keyed by ExecutionAlgoName; cloning,
 * instantiation and validation are async, while the minimum and sizing lookups are synchronous.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces.Algos.Execution;

public interface IExecutionAlgoHelper
{
    #region Mins

    public bool ReduceOnlySupportedForAlgo(
        ExecutionAlgoName algoName,
        SWInstrumentDTO swInstrument
    );

    public decimal? GetMinQuantityForAlgoInDefaultQuantityCurrency(
        ExecutionAlgoName algoName,
        SWInstrumentDTO instrumentDTO
    );

    public decimal? GetMinValueForAlgoInMinValueCurrency(
        ExecutionAlgoName algoName,
        SWInstrumentDTO instrumentDTO
    );

    /// <summary>
    /// Takes the instrument minimum as a nullable value already in the default quantity currency,
    /// unlike the two sibling getters that take the instrument itself.
    /// </summary>
    public decimal? GetMinValueForAlgoInDefaultQuantityCurrency(
        ExecutionAlgoName algoName,
        decimal? instrumentMinValueInDefaultQuantityCurrency
    );

    public decimal GetMinQuantityOrValueMultiplier(ExecutionAlgoName algoName);
    #endregion

    #region Cloning

    public Task<ExecutionAlgoParameters> CloneAlgoParameters(
        ISessionAlgo algo,
        bool outstandingVolumeOnly
    );

    public Task<AlgoCreationFeedback> CloneAlgoFrom(
        ISessionAlgo algo,
        bool outstandingVolumeOnly,
        OrderCreationSource creationSource
    );

    /// <summary>
    /// Returns an unnamed tuple, so callers read the success flag, algo and parameters by position.
    /// </summary>
    public Task<(bool, ISessionAlgo, ExecutionAlgoParameters)> InstantiateSessionAlgo(
        ExecutionAlgoName algoName,
        string apiKeyUniqueId
    );

    #endregion

    #region Misc

    public bool CreateAlgoParameters(
        ExecutionAlgoName algoName,
        out ExecutionAlgoParameters algoParameters
    );

    public bool HasLimitOrders(ExecutionAlgoParameters prms, out string warningMessage);

    public string GetAlgoDescription(ExecutionAlgoName algoName);

    public bool TryGetLimitPrice(
        ExecutionAlgoParameters executionAlgoParameters,
        out decimal? limitPrice
    );

    /// <summary>
    /// Both trailing parameters default to 0, so callers may omit the scale factor and the minimum
    /// value.
    /// </summary>
    public List<decimal[]> GetScaleAlgoTradeQuantitiesAndPrices(
        ISWInstrument instrument,
        decimal totalOrderQty,
        decimal individualOrderQty,
        decimal lowerPrice,
        decimal upperPrice,
        decimal scaleFactor = 0,
        decimal minValueInDefaultCurrency = 0
    );

    public Task<List<ValidationFeedback>> GetValdidationFeedBack(
        ExecutionAlgoName algoName,
        ExecutionAlgoParameters prms,
        OrderCreationSource orderCreationSource
    );

    /// <summary>
    /// Takes a flags-typed value, so a combined OrderCreationSource can be passed in.
    /// </summary>
    public bool OrderCreationSourceWasAnyOfTheAlgos(OrderCreationSource source);

    #endregion
}
