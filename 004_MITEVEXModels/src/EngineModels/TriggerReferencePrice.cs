/*
 * Price a trigger is measured against: mark, index or last, with None as the default.
 */
namespace MITEVEX.Models.EngineModels;

public enum TriggerReferencePrice
{
    None,
    MarkPrice,
    IndexPrice,
    LastPrice
}
