/*
 * Adds to the billing credentials the exchanges a user is permitted to use: catered-for exchanges,
 * full-trade exchanges, and those allowed for a given execution algo.
 */
using MITEVEX.WebService.Models;
using System.Numerics;
using MITEVEX.Models.EngineModels.Algos.Execution;
namespace MITEVEX.Models.Interfaces;
public interface ICredentials: IBillingCredentials
{
    List<ExchangeName> GetPermissionedCateredForExchanges();
    List<ExchangeName> GetPermissionedFullTradeExchanges();
    List<ExchangeName> GetPermissionedExchangesForAlgo(ExecutionAlgoName algoName);
}
