/*
 * Returns the CoinClassification for a symbol string.
 */
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;

public interface IClassificationHelper
{
    CoinClassification GetCoinClassification(string symbol);
}
