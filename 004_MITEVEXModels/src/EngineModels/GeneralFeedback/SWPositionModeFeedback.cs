/*
 * Result of setting a position mode on an exchange: success flag, error text that defaults to
 * empty, display text and the raw exchange reply, with ToString returning SWSerializer.Serialize
 * of itself.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.WebService.Models;
using System.Text.Json;

namespace MITEVEX.Models.EngineModels.GeneralFeedback;

public class SWPositionModeFeedback
{
    public string ErrorMessage { get; set; } = "";
    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public PositionMode PositionMode { get; set; }
    public bool Success { get; set; }
    public string DisplayString { get; set; }
    public object ExchangeFeedback { get; set; }

    public override string ToString()
    {
        return SWSerializer.Serialize(this);
    }

}
