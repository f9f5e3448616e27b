/*
 * Time-in-force options by their standard abbreviations, with Unknown as the zero default.
 */
namespace MITEVEX.Models.EngineModels;

public enum TimeInForce
{
    Unknown,
    FOK,
    IOC,
    GTC,
    GTD,
    DAY
}
