/*
 * Holds engine settings as a mutable record implementing IEngineSettings, with defaults on most
 * properties so a newly constructed instance starts with usable values. Key-file paths, expiry
 * notice options, base currency, dust filtering, the MuteUntil timestamps and Telegram settings
 * sit side by side with no logic linking them.
 */
using Newtonsoft.Json;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;

namespace MITEVEX.Models.DTO.Settings
{
    public record EngineSettingsDTO : IEngineSettings
    {
        public string? ApiKeyFilePath { get; set; }
        public int KeyExpiryNotificationWithinDays { get; set; } = 14;
        /// <summary>
        /// Starts as an empty list despite being nullable, so only an explicit null assignment
        /// makes it null.
        /// </summary>
        public List<string>? RecentApiKeyFilePaths { get; set; } = new();
        public bool ShowKeyExpiryNotification { get; set; } = true;
        public string? LastLoggedInUserEmail { get; set; }
        /// <summary>
        /// DateTime.Now is read in local time at construction, so each new instance gets its own
        /// default until a loader overwrites it.
        /// </summary>
        public DateTime LogsLastSent { get; set; } = DateTime.Now;
        public string UserBaseCurrency { get; set; } = "USD";
        public bool HideDust { get; set; } = false;
        /// <summary>
        /// Kept separately from HideDust; the record itself never checks one against the other.
        /// </summary>
        public decimal DustLimit { get; set; } = 1;
        /// <summary>
        /// Each MuteUntil value stays null unless set.
        /// </summary>
        public DateTime? BufferNannyMuteUntil { get; set; }
        public DateTime? RateLimitNannyMuteUntil { get; set; }
        public DateTime? RestRequestDurationnannyMuteUntil { get; set; }
        public DateTime? TimeSyncNannyMuteUntil { get; set; }
        public DateTime? SystemNannyMuteUntil { get; set; }
        public DateTime? InternetHealthNannyMuteUntil { get; set; }
        public DateTime? SecurityNannyMuteUntil { get; set; }
        public DateTime? StabilityNannyMuteUntil { get; set; }
        public DateTime? HelicopterMomMuteUntil { get; set; }
        public Models.EngineModels.TelegramSettings TelegramSettings { get; set; } = new();

        /// <summary>
        /// global::System.Text.Json skips the plain secrets, so only TelegramSecretsEncrpted reaches the
        /// saved JSON, and TelegramSecrets starts empty after loading.
        /// </summary>
        [global::System.Text.Json.Serialization.JsonIgnore]
        public Models.EngineModels.TelegramBotSecrets TelegramSecrets { get; set; } = new();
        /// <summary>
        /// global::System.Text.Json writes a byte array as one Base64 string.
        /// </summary>
        public byte[]? TelegramSecretsEncrpted { get; set; }
        /// <summary>
        /// Neither key carries JsonIgnore, so unlike TelegramSecrets both are serialized as plain
        /// strings with the rest of the record.
        /// </summary>
        public string? SandwichServerPublicKeyBase64 { get; set; }
        public string? SandwichServerPrivateKeyBase64 { get; set; }
    }
}
