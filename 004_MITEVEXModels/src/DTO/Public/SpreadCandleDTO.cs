using MITEVEX.Models.EngineModels;
using System.Text.Json.Serialization;
namespace MITEVEX.Models.DTO.Public;

public record SpreadCandleDTO : ISpreadCandle
{
    public string SymbolSW { get; set; } = null!;
    public DateTime StartDateTimeUTC { get; set; }
    public Interval Interval { get; set; }
    public decimal Open { get; set; }
    public decimal Close { get; set; }
    public decimal High { get; set; }
    public decimal Low { get; set; }
    public bool Final { get; set; }
}

public record SpreadCandleDTOExtended : SpreadCandleDTO
{
    [JsonConstructor]
    private SpreadCandleDTOExtended() : base() { }
    /// <summary>
    /// Copies every candle field through the record copy constructor, then tags bot and side.
    /// </summary>
    public SpreadCandleDTOExtended(SpreadCandleDTO spreadCandleDTO,  SpreadSide side, Interval interval, Guid botGuid) : base(spreadCandleDTO) 
    {
        BotGuid = botGuid;
        Side = side;
        Interval = interval;
        base.Interval = interval;
    }
    public Guid BotGuid { get; set; }
    public SpreadSide Side { get; set; }
    /// <summary>
    /// Hides the base Interval; the constructor sets both this one and the base one, so reads typed as
    /// SpreadCandleDTO see the same value.
    /// </summary>
    public Interval Interval { get; set; }
}
