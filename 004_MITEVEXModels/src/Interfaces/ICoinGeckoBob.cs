/*
 * Loads and returns CoinGecko coins and fiat currencies, with a flag for whether coins are
 * populated.
 */
using MITEVEX.Models.EngineModels;
namespace MITEVEX.Models.Interfaces;
public interface ICoinGeckoBob
{
    bool HasCoinsPopulated { get; }
    Task UpdateCoins();
    List<CoinGeckoCoin> GetCoins();
    Task<List<CoinGeckoCoin>> GetFiatCurrencies();
}
