/*
 * Describes an allowed transfer between instrument kinds, the coins it can move and whether the
 * key permits it; the warning message defaults to empty rather than null.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class SupportedInternalTransfer
{
	public ExchangeInstrumentKind FromExchangeInstrumentKind { get; set; }
	public ExchangeInstrumentKind ToExchangeInstrumentKind { get; set; }
	public List<string> TransferableCoins { get; set; }
	public bool HasApiKeyPermissions { get; set; }
	public string UserWarningMessage { get; set; } = "";
}
