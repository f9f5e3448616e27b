/*
 * Moves an amount of one currency between two instrument kinds, with no named accounts.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class SWInternalTransfer
{
	public ExchangeInstrumentKind FromExchangeInstrumentKind { get; set; }
	public ExchangeInstrumentKind ToExchangeInstrumentKind { get; set; }
	public string CurrencySW { get; set; }
	public decimal Amount { get; set; }
}
