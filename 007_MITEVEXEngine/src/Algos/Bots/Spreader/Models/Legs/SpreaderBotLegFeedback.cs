/*
 * Holds a spreader leg's current and previous funding timestamps in a SpreaderBotLegFeedbackDTO
 * kept in the base _dto, marking IsDirty only when a timestamp actually changes.
 */
using MITEVEX.Engine.Algos.Bots.Models.Legs;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Bots.Spreader.Models.Legs;

public class SpreaderBotLegFeedback : BotLegFeedback, ISpreaderBotLegFeedback
{
    private SpreaderBotLegFeedbackDTO _sdto => (SpreaderBotLegFeedbackDTO)_dto;

    public SpreaderBotLegFeedback(IClock clock, Guid botLegGuid) : base(clock)
    {
        _dto = new SpreaderBotLegFeedbackDTO();
        UpdatedDateTimeUTC = _clock.UTCNow;
        BotLegGuid = botLegGuid;
    }

    public DateTime? FundingDateTimeUTC
    {
        get => _sdto.FundingDateTimeUTC;
        set
        {
            // DateTime equality compares ticks and ignores Kind, so an equal-tick Local value
            // counts as no change.
            if (_sdto.FundingDateTimeUTC != value)
            {
                _sdto.FundingDateTimeUTC = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// Stored independently: setting FundingDateTimeUTC does not move the old value here.
    /// </summary>
    public DateTime? PreviousFundingDateTimeUTC
    {
        get => _sdto.PreviousFundingDateTimeUTC;
        set
        {
            if (_sdto.PreviousFundingDateTimeUTC != value)
            {
                _sdto.PreviousFundingDateTimeUTC = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// A shallow record copy, so changing the snapshot's timestamps leaves this leg untouched.
    /// </summary>
    public override BotLegFeedbackDTO GetDTO() => _sdto with { };

}
