/*
 * Describes one allowed transfer between named accounts and instrument kinds: which coins can
 * move, whether the API key permits it, and a warning for the user.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class SupportedAccountTransfer
{
	public string FromAccountName { get; set; }
	public string ToAccountName { get; set; }
	public ExchangeInstrumentKind FromExchangeInstrumentKind { get; set; }
	public ExchangeInstrumentKind ToExchangeInstrumentKind { get; set; }
	public List<string> TransferableCoins { get; set; }
	public bool HasApiKeyPermissions { get; set; }
	public string UserWarningMessage { get; set; }
}
