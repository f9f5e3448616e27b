/*
 * A request to move an amount of one currency between two named accounts and instrument kinds.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class SWAccountTransfer
{
	public string FromAccountName { get; set; }
	public string ToAccountName { get; set; }
	public ExchangeInstrumentKind FromExchangeInstrumentKind { get; set; }
	public ExchangeInstrumentKind ToExchangeInstrumentKind { get; set; }
	public string CurrencySW { get; set; }
	public decimal Amount { get; set; }
}
