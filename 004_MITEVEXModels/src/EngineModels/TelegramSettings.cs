/*
 * Init-only Telegram options; every one defaults to off or None except ExcludeTestnets, which
 * defaults to true.
 */
namespace MITEVEX.Models.EngineModels;

public record TelegramSettings
{
    public bool Enabled { get; init; } = false;
    public bool PrivacyMode { get; init; } = false;
    public bool ExcludeTestnets { get; init; } = true;
    public bool Ping_AutoPing { get; init; } = false;
    public PingMetric Ping_MetricToShow { get; init; } = PingMetric.None;
    public bool Pos_ShowActionButtonsPerPosition { get; init; } = false;
}
