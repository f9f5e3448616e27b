/*
 * Holds an optional oracle time plus constituent and invalid time lists, which start empty rather
 * than null.
 */
using MITEVEX.Models.DTO.System;

namespace MITEVEX.Engine.Time
{
    public class SWOracleTime
    {
        public TimeDataDTO? OracleTime { get; set; }
        public List<TimeDataDTO> Constituents { get; set; } = new();
        public List<TimeDataDTO> InvalidTimes { get; set; } = new();
    }
}
