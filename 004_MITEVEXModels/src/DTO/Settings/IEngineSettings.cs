/*
 * Settable user and engine settings: API key file paths, login and log timestamps, user base
 * currency, dust hiding, per-monitor mute times and messaging settings.
 */
using System;
using System.Collections.Generic;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.DTO.Settings
{
    public interface IEngineSettings
    {
        string ApiKeyFilePath { get; set; }
        int KeyExpiryNotificationWithinDays { get; set; }
        List<string> RecentApiKeyFilePaths { get; set; }
        bool ShowKeyExpiryNotification { get; set; }
        string LastLoggedInUserEmail { get; set; }
        DateTime LogsLastSent { get; set; }
        string UserBaseCurrency { get; set; }
        /// <summary>
        /// HideDust and DustLimit are separate fields, so DustLimit keeps its value while hiding is
        /// off.
        /// </summary>
        bool HideDust { get; set; }
        decimal DustLimit { get; set; }

        /// <summary>
        /// Each nanny, and HelicopterMom, has its own nullable mute-until time, so each can be
        /// unset on its own.
        /// </summary>
        DateTime? BufferNannyMuteUntil { get; set; }
        DateTime? RateLimitNannyMuteUntil { get; set; }
        DateTime? TimeSyncNannyMuteUntil { get; set; }
        DateTime? SystemNannyMuteUntil { get; set; }
        DateTime? InternetHealthNannyMuteUntil { get; set; }
        DateTime? SecurityNannyMuteUntil { get; set; }
        DateTime? HelicopterMomMuteUntil { get; set; }
        TelegramSettings TelegramSettings { get; set; }
        TelegramBotSecrets? TelegramSecrets { get; set; }
        byte[]? TelegramSecretsEncrpted { get; set; }
        string? SandwichServerPublicKeyBase64 { get; set; }
        string? SandwichServerPrivateKeyBase64 { get; set; }
    }
}
