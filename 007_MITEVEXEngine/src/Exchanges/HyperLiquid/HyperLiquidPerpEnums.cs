/*
 * Enums for order request type, time in force and account abstraction state; AbstractionState
 * carries a string enum converter, so it serialises as text rather than numbers.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.HyperLiquid
{
    public enum HyperLiquidRequestType
    {
        order
    }
    public enum HyperLiquidTimeInForce
    {
        Alo,
        Ioc,
        Gtc
    }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AbstractionState
    {
        [JsonPropertyName("default")]
        Default,
        [JsonPropertyName("unifiedAccount")]
        UnifiedAccount,
        [JsonPropertyName("portfolioMargin")]
        PortfolioMargin,
        [JsonPropertyName("dexAbstraction")]
        DexAbstraction,
        [JsonPropertyName("disabled")]
        Disabled,
        /// <summary>
        /// Unknown is the only member without a JsonPropertyName attribute.
        /// </summary>
        Unknown
    }
}
