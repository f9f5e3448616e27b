/*
 * Spreader leg feedback that adds the current and previous funding timestamps, both nullable.
 */
using MITEVEX.Models.DTO.Algo.Bots.Legs;

namespace MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs
{
    public interface ISpreaderBotLegFeedback : IBotLegFeedback
    {
        DateTime? FundingDateTimeUTC { get; set; }
        DateTime? PreviousFundingDateTimeUTC { get; set; }
    }
}
