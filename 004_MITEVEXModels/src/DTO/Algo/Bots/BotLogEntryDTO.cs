/*
 * A bot log record holding a UTC timestamp, entry type, text and the bot identifier as a string;
 * only the UTC value is serialised and printed.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Algos.Bots;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.DTO.Algo.Bots;

public record BotLogEntryDTO
{
    public string BotGuid { get; set; }
    public DateTime DateTimeUTC { get; set; }

    /// <summary>
    /// Converted from the stored UTC value on every read, so it is never sent in JSON.
    /// </summary>
    [JsonIgnore]
    public DateTime DateTime => DateTimeUTC.ToLocalTime();

    public BotLogEntryType BotLogEntryType { get; set; }
    public string Entry { get; set; }

    public BotLogEntryDTO(DateTime dateTimeUTC, BotLogEntryType botLogEntryType, string entry, string botGuid)
    {
        BotGuid = botGuid;
        DateTimeUTC = dateTimeUTC;
        BotLogEntryType = botLogEntryType;
        Entry = entry;
    }

    public override string ToString()
    {
        // The text uses the UTC time and the shared UTC date format, not local time.
        return $"{DateTimeUTC.ToString(TimeUtils.DateFormatUTC)} - {BotLogEntryType} - {Entry}";
    }
}
