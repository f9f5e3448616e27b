/*
 * Clock comparison data from one Source, with optional times around a REST call. The delta,
 * round-trip and Valid members are read-only and supplied by the implementing type.
 */
using System;

namespace MITEVEX.Models.DTO.System
{
    public interface ITimeData
    {
        string Source { get; set; }
        DateTime? DateTimeUtcBeforeRestCall { get; set; }
        DateTime? DateTimeUtcAfterRestCall { get; set; }
        DateTime? ServerTimeUTC { get; set; }
        DateTime? PCClockTimeUTC { get; set; }
        RttStats? RttStats { get; set; }
        long TimestampDeltaMilliseconds { get; }
        long RestRoundtripTimeMilliseconds { get; }
        bool Valid { get; }
    }
}
