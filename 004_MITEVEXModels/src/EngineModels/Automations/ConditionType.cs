/*
 * Kinds of automation condition: last price, BBO, time based, or sweep price.
 */
namespace MITEVEX.Models.EngineModels.Automations;
public enum ConditionType
{
    LastPrice,
    BBO,
    TimeBased,
    SweepPrice,
}
