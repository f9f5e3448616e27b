/*
 * Bot kinds: Spreader or LiquidityGobbler, with Unknown as the zero default.
 */
namespace MITEVEX.Models.EngineModels.Algos.Bots;

public enum BotName
{
    Unknown,
    Spreader,
    LiquidityGobbler
}
