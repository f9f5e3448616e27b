/*
 * Asynchronously builds a functional tester from a logger, an exchange, an execution algo helper
 * and a currency converter.
 */
using MITEVEX.Models.Interfaces.Algos.Execution;
namespace MITEVEX.Models.Interfaces;
public interface IFunctionalTesterFactory
{
    Task<IFunctionalTesterBase> GetFunctionalTester(ILogger logger, ISWExchange swExchange, IExecutionAlgoHelper executionAlgoHelper, ITheCurrencyConverter currencyConverter);
}
