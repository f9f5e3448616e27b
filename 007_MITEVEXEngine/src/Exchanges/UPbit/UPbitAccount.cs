/*
 * Holds one account balance row read from JSON, with currency, amounts and average buy price, and
 * shares the IUPbitAsset interface with UPbitAsset.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitAccount : IUPbitAsset
{
    /// <summary>
    /// Left out of JSON, so deserializing never fills it, and it stays null until assigned.
    /// </summary>
    [JsonIgnore]
    public DateTime? RestRequestTimeUTC { get; set; }
    
    [JsonPropertyName("currency")]
    public string Currency { get; set; }

    [JsonPropertyName("balance")]
    public decimal Balance { get; set; }

    [JsonPropertyName("locked")]
    public string Locked { get; set; }

    [JsonPropertyName("avg_buy_price")]
    public decimal? AvgBuyPrice { get; set; }

    [JsonPropertyName("avg_buy_price_modified")]
    public bool AvgBuyPriceModified { get; set; }

    [JsonPropertyName("unit_currency")]
    public string UnitCurrency { get; set; }
}
