/*
 * Result of a margin-mode, leverage or isolated-margin change on an exchange, holding the success
 * flag, error text, affected position and raw exchange response. ErrorMessage starts empty, not
 * null, and ToString returns SWSerializer.Serialize of the whole object.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System.Text.Json;

namespace MITEVEX.Models.EngineModels.GeneralFeedback;

public class SWMarginAndLeverageFeedback
{
    public string ErrorMessage { get; set; } = "";

    public ExchangeName ExchangeName { get; set; }
    public ExchangeSite ExchangeSite { get; set; }
    public MarginMode MarginMode { get; set; }
    public decimal? Leverage { get; set; }
    public decimal? IsolatedMarginToAddOrReduce { get; set; }
    public decimal? NewIsolatedMarginAmount { get; set; }
    public SWPositionDTO Position { get; set; }

    public bool Success { get; set; }
    public string DisplayString { get; set; }
    public object ExchangeFeedback { get; set; }

    public override string ToString()
    {
        return SWSerializer.Serialize(this);
    }

}
