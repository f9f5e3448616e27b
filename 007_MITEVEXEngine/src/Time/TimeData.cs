/*
 * Holds one time sample from a REST call, with local clock readings before and after, the server
 * and PC times, round-trip stats and an oracle delta. Three derived values are computed on each
 * read, and GetDTO snapshots everything into a TimeDataDTO.
 */
using System;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.Interfaces;


namespace MITEVEX.Engine.Time
{
    public class TimeData : ITimeData, IGetDTO<TimeDataDTO>
    {
        public string Source { get; set; }
        public DateTime? DateTimeUtcBeforeRestCall { get; set; }
        public DateTime? DateTimeUtcAfterRestCall { get; set; }
        public DateTime? ServerTimeUTC { get; set; }
        public DateTime? PCClockTimeUTC { get; set; }
        public RttStats RttStats { get; set; }
        public long? OracleDeltaMilliseconds { get; set; }


        /// <summary>
        /// These are not stored. Each read recomputes them from the current field values through
        /// extension methods, so changing a field changes the result.
        /// </summary>
        public long TimestampDeltaMilliseconds => this.GetTimestampDeltaMilliseconds();
        public long RestRoundtripTimeMilliseconds => this.GetRestRoundtripTimeMilliseconds();
        public bool Valid => MITEVEX.Engine.Models.Public.ExtensionMethods.Valid(this);

        /// <summary>
        /// The derived values are evaluated once here, so the DTO keeps the values as they were at
        /// call time.
        /// </summary>
        public TimeDataDTO GetDTO()
        {
            return new TimeDataDTO()
            {
                Source = Source,
                DateTimeUtcBeforeRestCall = DateTimeUtcBeforeRestCall,
                DateTimeUtcAfterRestCall = DateTimeUtcAfterRestCall,
                ServerTimeUTC = ServerTimeUTC,
                PCClockTimeUTC = PCClockTimeUTC,
                RttStats = RttStats,
                OracleDeltaMilliseconds = OracleDeltaMilliseconds,
                TimestampDeltaMilliseconds = TimestampDeltaMilliseconds,
                RestRoundtripTimeMilliseconds = RestRoundtripTimeMilliseconds,
                Valid = Valid,
            };
        }
    }
}
