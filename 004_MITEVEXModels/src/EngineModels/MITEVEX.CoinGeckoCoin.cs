/*
 * Carries a coin's id, name and symbol; ToString returns only the symbol, which may be null.
 */
namespace MITEVEX.Models.EngineModels
{
    public class CoinGeckoCoin
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }

        public override string ToString()
        {
            return Symbol;
        }
    }
}
