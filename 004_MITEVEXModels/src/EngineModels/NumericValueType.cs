/*
 * What a numeric value represents: quantity, price or cumulative P/L, with None as the default.
 */
namespace MITEVEX.Models.EngineModels;
public enum NumericValueType
{
    None,
    Quantity,
    Price,
    CumulativePL
}
