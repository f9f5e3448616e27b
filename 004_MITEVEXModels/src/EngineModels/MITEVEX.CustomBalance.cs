/*
 * Records a balance held outside the exchanges, identified by a new Guid per instance unless one
 * is supplied at init.
 */
namespace MITEVEX.Models.EngineModels
{
    public class CustomBalance
    {
        public Guid CustomBalanceId { get; init; } = Guid.NewGuid();
        public string? CoinGeckoId { get; set; }
        /// <summary>
        /// Write-only alias: a value set through Id is stored in CoinGeckoId.
        /// </summary>
        public string Id { set { CoinGeckoId = value; } }
        public string Symbol { get; set; } = null!;
        public string? Name { get; set; }
        public decimal CoinBalance { get; set; }
        public string Location { get; set; } = null!;
        public string? Description { get; set; }
    }
}
