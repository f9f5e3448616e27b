/*
 * Builds a one-line summary of a trade action; volume is shown unsigned, and with no
 * AccountInstrument the symbol and currency parts come out empty.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.UIModels;

public static class Extensions
{
    public static string ToDisplayString(this TradeAction tradeAction) => $"{tradeAction.AccountInstrument?.SymbolExchange} {tradeAction.Type} {tradeAction.BuySell} {NumberUtils.ToNiceNumber(Math.Abs(tradeAction.OrderVolume))} {tradeAction.AccountInstrument?.GetDefaultQuantityCurrency()}";

}
