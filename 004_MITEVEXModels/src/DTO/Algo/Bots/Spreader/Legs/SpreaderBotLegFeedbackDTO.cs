using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;

/// <summary>
/// Read-only part of the <see cref="ISpreaderBotLegInfo"/> sent to user
/// This object simply provides visibility to what's happeneing behind the scenes (for feedback and debugging purposes)
/// Note that we can't expose the underlying service instances to the user, so this feedback mechanism needs to be provided
/// </summary>
public record SpreaderBotLegFeedbackDTO : BotLegFeedbackDTO, ISpreaderBotLegFeedback
{
    /// <summary>
    /// Both stay null until assigned; DateTime.Kind is not checked, so values must already be UTC.
    /// </summary>
    public DateTime? FundingDateTimeUTC { get; set; }

    public DateTime? PreviousFundingDateTimeUTC { get; set; }
}
