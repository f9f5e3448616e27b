/*
 * Order types a POV algorithm may use: market, limit, or a mix.
 */
namespace MITEVEX.Models.EngineModels.Algos.Execution;

public enum POVOrderTypes
{
    Market, 
    Limit, 
    Mix
}
