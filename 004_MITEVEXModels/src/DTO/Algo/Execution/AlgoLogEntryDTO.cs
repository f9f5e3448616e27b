/*
 * Represents one timestamped event in an algorithm's log and ties it to the algorithm through a
 * guid string. It formats the entry as "UTC time - event type - text".
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Algos.Execution;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Execution
{
    public class AlgoLogEntryDTO
    {
        /// <summary>
        /// A new Guid is generated for every instance, and there is no setter to change it.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public AlgoLogEntryDTO() { }

        public string AlgoGuid { get; set; }

        public DateTime DateTimeUTC { get; set; }

        /// <summary>
        /// The local time is derived from DateTimeUTC on every read and excluded from JSON, so only
        /// the UTC value is stored.
        /// </summary>
        [JsonIgnore]
        public DateTime DateTime => DateTimeUTC.ToLocalTime();

        public AlgoEventType AlgoEventType { get; set; }

        public string Entry { get; set; }

        public AlgoLogEntryDTO(DateTime dateTimeUTC, AlgoEventType algoEventType, string entry, string algoGuid)
        {
            DateTimeUTC = dateTimeUTC;
            AlgoEventType = algoEventType;
            Entry = entry;
            this.AlgoGuid = algoGuid;
        }

        public override string ToString()
        {
            return $"{DateTimeUTC.ToString(TimeUtils.DateFormatUTC)} - {AlgoEventType} - {Entry}";
        }


    }
}
