/*
 * Records one clock-sync measurement from a named source: local times before and after a REST
 * call, server and PC clock times, round-trip statistics, millisecond deltas and a validity flag.
 */
using MITEVEX.Core.Utilities;
using System;

namespace MITEVEX.Models.DTO.System;

public record TimeDataDTO : ITimeData, IGetDTO<TimeDataDTO>
{
    public string Source { get; set; }
    public DateTime? DateTimeUtcBeforeRestCall { get; set; }
    public DateTime? DateTimeUtcAfterRestCall { get; set; }
    public DateTime? ServerTimeUTC { get; set; }
    public DateTime? PCClockTimeUTC { get; set; }
    public RttStats RttStats  { get; set; }
    public long? OracleDeltaMilliseconds { get; set; }
    public long TimestampDeltaMilliseconds { get; set; }
    public long RestRoundtripTimeMilliseconds { get; set; }
    public bool Valid { get; set; }

    /// <summary>
    /// Returns a shallow copy; RttStats is copied as it stands, not deep-cloned.
    /// </summary>
    public TimeDataDTO GetDTO() => this with {};
}
