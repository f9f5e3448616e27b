/*
 * Result of an internal transfer of one currency on an exchange, holding the transfer, success
 * flag, error text that defaults to empty, display text and the raw exchange reply; ToString
 * serializes it through SWSerializer.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;
using System.Text.Json;

namespace MITEVEX.Models.EngineModels.GeneralFeedback;

public class SWTransferFeedback
{
    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public string CurrencySW { get; set; }

    public bool Success { get; set; }
    public string ErrorMessage { get; set; } = "";
    public SWInternalTransfer InternalTransfer { get; set; }

    public string DisplayString { get; set; }
    public object ExchangeFeedback { get; set; }

    public override string ToString()
    {
        return SWSerializer.Serialize(this);
    }

}
