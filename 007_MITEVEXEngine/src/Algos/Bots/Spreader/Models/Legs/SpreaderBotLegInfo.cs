/*
 * Holds a spreader leg's final buy and sell volume thresholds in a SpreaderBotLegInfoDTO kept in
 * the base _dto, marking IsDirty only when a threshold's value changes.
 */
using MITEVEX.Engine.Algos.Bots.Models.Legs;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Algo.Bots.Spreader.Legs;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Algos.Bots.Spreader.Models.Legs;

public class SpreaderBotLegInfo : BotLegInfo
{
    
    private SpreaderBotLegInfoDTO _sdto => (SpreaderBotLegInfoDTO)_dto;

    /// <summary>
    /// Starts from an empty DTO and stamps UpdatedDateTimeUTC from the injected clock; there is no
    /// constructor that wraps an existing DTO.
    /// </summary>
    public SpreaderBotLegInfo(IClock clock, Guid botLegGuid) : base(clock)
    {
        _dto = new SpreaderBotLegInfoDTO();
        UpdatedDateTimeUTC = _clock.UTCNow;
        BotLegGuid = botLegGuid;
    }



    public decimal VolumeBeyondWhichToPlaceFinalBuyTrade
    {
        get => _sdto.VolumeBeyondWhichToPlaceFinalBuyTrade;
        set
        {
            if (_sdto.VolumeBeyondWhichToPlaceFinalBuyTrade != value)
            {
                _sdto.VolumeBeyondWhichToPlaceFinalBuyTrade = value;
                // Decimal equality ignores scale, so writing 5.00 over 5.0 leaves both the value
                // and IsDirty unchanged.
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    public decimal VolumeBeyondWhichToPlaceFinalSellTrade
    {
        get => _sdto.VolumeBeyondWhichToPlaceFinalSellTrade;
        set
        {
            if (_sdto.VolumeBeyondWhichToPlaceFinalSellTrade != value)
            {
                _sdto.VolumeBeyondWhichToPlaceFinalSellTrade = value;
                if (!IsDirty) IsDirty = true;
            }
        }
    }

    /// <summary>
    /// A shallow record copy: editing the returned thresholds does not change this leg's values.
    /// </summary>
    public override BotLegInfoDTO GetDTO() => _sdto with { };

}
