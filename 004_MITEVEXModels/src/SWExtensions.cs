/*
 * Extension helpers in three groups: conversions between the NuGet and Velopack semantic version
 * types, tick-based sizing of time intervals, and formatting of automation notifications.
 * GetExpectedResultCount relies on GetEstimatedTicks for the interval length, so any interval
 * missing from that switch also makes the count throw. The notification builder joins each
 * condition's short message and then shapes the text for the notification channel.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Collections.Concurrent;
using NuGet.Versioning;
using Velopack;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models;

public static class SWExtensions
{
    /// <summary>
    /// Converts by printing the full version string and parsing it with the other library, so Parse
    /// throws if the target type rejects that string.
    /// </summary>
    public static Velopack.SemanticVersion ToVelopackVersion(this NuGet.Versioning.SemanticVersion version)
        => Velopack.SemanticVersion.Parse(version.ToFullString());

    public static NuGet.Versioning.SemanticVersion ToNuGetVersion(this Velopack.SemanticVersion version)
        => NuGet.Versioning.SemanticVersion.Parse(version.ToFullString());

    /// <summary>
    /// These variants return false instead of throwing when the text does not parse.
    /// </summary>
    public static bool TryToVelopackVersion(this string value, out Velopack.SemanticVersion? version)
        => Velopack.SemanticVersion.TryParse(value, out version);

    public static bool TryToNuGetVersion(this string value, out NuGet.Versioning.SemanticVersion? version)
        => NuGet.Versioning.SemanticVersion.TryParse(value, out version);

    public static int GetExpectedResultCount(this Interval interval, DateTime startTime, DateTime endTime)
    {
        // Works in raw ticks; an end at or before the start gives zero rather than a negative
        // count.
        long diff = endTime.Ticks - startTime.Ticks;
        if (diff <= 0) 
            return 0;

        long intervalTicks = GetEstimatedTicks(interval);

        // Ceiling division: a partial interval counts as one more result. For 61 minutes at
        // FifteenMinute, (61 + 15 - 1) / 15 in minute units gives 5, while exactly 60 minutes
        // gives 4.
        return (int)((diff + intervalTicks - 1) / intervalTicks);
    }

    /// <summary>
    /// Fixed lengths per interval; months are taken as 30 and 90 days, so counts for those
    /// intervals are estimates rather than calendar-exact.
    /// </summary>
    public static long GetEstimatedTicks(this Interval interval) =>
        interval switch
        {
            Interval.OneSecond => TimeSpan.TicksPerSecond,
            Interval.OneMinute => TimeSpan.TicksPerMinute,
            Interval.ThreeMinute => 3 * TimeSpan.TicksPerMinute,
            Interval.FiveMinute => 5 * TimeSpan.TicksPerMinute,
            Interval.TenMinute => 10 * TimeSpan.TicksPerMinute,
            Interval.FifteenMinute => 15 * TimeSpan.TicksPerMinute,
            Interval.ThirtyMinute => 30 * TimeSpan.TicksPerMinute,
            Interval.OneHour => TimeSpan.TicksPerHour,
            Interval.TwoHours => 2 * TimeSpan.TicksPerHour,
            Interval.FourHours => 4 * TimeSpan.TicksPerHour,
            Interval.SixHours => 6 * TimeSpan.TicksPerHour,
            Interval.EightHours => 8 * TimeSpan.TicksPerHour,
            Interval.TwelveHours => 12 * TimeSpan.TicksPerHour,
            Interval.OneDay => TimeSpan.TicksPerDay,
            Interval.TwoDays => 2 * TimeSpan.TicksPerDay,
            Interval.ThreeDays => 3 * TimeSpan.TicksPerDay,
            Interval.OneWeek => 7 * TimeSpan.TicksPerDay,
            Interval.OneMonth => 30 * TimeSpan.TicksPerDay,
            Interval.ThreeMonths => 90 * TimeSpan.TicksPerDay,
            _ => throw new ArgumentOutOfRangeException(nameof(interval), interval, "Unknown interval."),
        };

    /// <summary>
    /// Telegram text starts with "Name:", and each condition goes on its own line. For webhooks the
    /// whole text is wrapped as a JSON object with a single "text" field. Other types get plain
    /// text.
    /// </summary>
    public static string BuildNotificationMessage(this AutomationParameters automationParameters, NotificationType notificationType)
    {
        System.Text.StringBuilder stringBuilder = new();

        if (notificationType == NotificationType.Telegram)
        {
            // No separator follows the colon, so the first condition's text comes directly after
            // the name.
            stringBuilder.Append($"{automationParameters.Name}:");
        }

        foreach (IConditionParameters conditionParameters in automationParameters.ConditionParameters)
        {
            stringBuilder.Append(conditionParameters.GetShortMessage());
            // A line break follows every condition including the last; with no conditions the text
            // is empty apart from the Telegram name prefix.
            stringBuilder.Append(Environment.NewLine);
        }

        string text = stringBuilder.ToString();

        if (notificationType == NotificationType.Webhook)
        {
            // Serializing the anonymous object escapes the line breaks and quotes in the text,
            // giving a single JSON string value.
            text = JsonSerializer.Serialize(new { text });
        }

        return text;
    }
}
