/*
 * Reads Windows Update group-policy values from HKLM and turns them into a typed result and a
 * one-sentence status. GetWindowsUpdateSchedule opens the policy key and its AU subkey read-only
 * and reads each DWORD through ReadDword, where a missing key or value gives null. It then brings
 * hours and days into range, adds text descriptions, and passes the raw values to BuildStatus,
 * which returns the first of five cases that matches. Nothing is written to the registry.
 */
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace MITEVEX.Engine.PC;

/// <summary>
/// A null property means the value was not set, could not be read as an int, or was out of range.
/// </summary>
public class WindowsUpdateScheduleResult
{
    public bool AutomaticUpdatesDisabled { get; init; }
    public int? AuOptions { get; init; }
    public string AuOptionsDescription { get; init; }
    public int? ScheduledInstallTimeHour { get; init; }
    public int? ScheduledInstallDay { get; init; }
    public string ScheduledInstallDayDescription { get; init; }
    public bool? AlwaysAutoRebootAtScheduledTime { get; init; }
    public int? AlwaysAutoRebootDelayMinutes { get; init; }
    public bool? SetActiveHours { get; init; }
    public int? ActiveHoursStart { get; init; }
    public int? ActiveHoursEnd { get; init; }
    public bool IsManagedByPolicy { get; init; }
    public string Status { get; init; } = "";
}

/// <summary>
/// The attribute makes the platform analyzer warn when this class is called from code that is not
/// limited to Windows.
/// </summary>
[SupportedOSPlatform("windows")]
public static class WindowsUpdateScheduleReader
{
    private const string WindowsUpdatePolicyKey = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate";
    private const string AutomaticUpdatesPolicyKey = @"SOFTWARE\Policies\Microsoft\Windows\WindowsUpdate\AU";

    public static WindowsUpdateScheduleResult GetWindowsUpdateSchedule()
    {
        // The false argument opens the key read-only. OpenSubKey returns null when a key is
        // absent, and ReadDword accepts a null key.
        using var windowsUpdateKey = Registry.LocalMachine.OpenSubKey(WindowsUpdatePolicyKey, false);
        using var auKey = Registry.LocalMachine.OpenSubKey(AutomaticUpdatesPolicyKey, false);

        var noAutoUpdate = ReadDword(auKey, "NoAutoUpdate");
        var auOptions = ReadDword(auKey, "AUOptions");
        var scheduledInstallTime = ReadDword(auKey, "ScheduledInstallTime");
        var scheduledInstallDay = ReadDword(auKey, "ScheduledInstallDay");
        var alwaysAutoRebootAtScheduledTime = ReadDword(auKey, "AlwaysAutoRebootAtScheduledTime");
        var alwaysAutoRebootDelay = ReadDword(auKey, "AlwaysAutoRebootAtScheduledTimeMinutes");
        var setActiveHours = ReadDword(windowsUpdateKey, "SetActiveHours");
        var activeHoursStart = ReadDword(windowsUpdateKey, "ActiveHoursStart");
        var activeHoursEnd = ReadDword(windowsUpdateKey, "ActiveHoursEnd");

        // Only the exact value 1 counts as disabled. A missing or other value leaves updates
        // treated as enabled.
        var automaticUpdatesDisabled = noAutoUpdate == 1;
        // The presence of either key counts as policy management, even if it holds none of the
        // values read here.
        var isManagedByPolicy = windowsUpdateKey != null || auKey != null;

        return new WindowsUpdateScheduleResult
        {
            AutomaticUpdatesDisabled = automaticUpdatesDisabled,
            AuOptions = auOptions,
            AuOptionsDescription = DescribeAuOptions(auOptions),
            ScheduledInstallTimeHour = NormalizeHour(scheduledInstallTime),
            ScheduledInstallDay = NormalizeInstallDay(scheduledInstallDay),
            ScheduledInstallDayDescription = DescribeInstallDay(scheduledInstallDay),
            AlwaysAutoRebootAtScheduledTime = ToNullableBool(alwaysAutoRebootAtScheduledTime),
            AlwaysAutoRebootDelayMinutes = alwaysAutoRebootDelay,
            SetActiveHours = ToNullableBool(setActiveHours),
            ActiveHoursStart = NormalizeHour(activeHoursStart),
            ActiveHoursEnd = NormalizeHour(activeHoursEnd),
            IsManagedByPolicy = isManagedByPolicy,
            Status = BuildStatus(
                automaticUpdatesDisabled,
                auOptions,
                scheduledInstallTime,
                scheduledInstallDay,
                alwaysAutoRebootAtScheduledTime,
                alwaysAutoRebootDelay,
                setActiveHours,
                activeHoursStart,
                activeHoursEnd,
                isManagedByPolicy)
        };
    }

    /// <summary>
    /// Checks the cases in priority order: disabled, then a fixed schedule, then active hours, then
    /// any policy key, then none. For example, AUOptions 4, time 3, day 1, reboot 1 and delay 15
    /// give "Updates are configured to auto-install every Sunday at about 03:00. Automatic restart
    /// at the scheduled time is enabled with a 15-minute delay."
    /// </summary>
    private static string BuildStatus(
        bool automaticUpdatesDisabled,
        int? auOptions,
        int? scheduledInstallTime,
        int? scheduledInstallDay,
        int? alwaysAutoReboot,
        int? alwaysAutoRebootDelay,
        int? setActiveHours,
        int? activeHoursStart,
        int? activeHoursEnd,
        bool isManagedByPolicy)
    {
        if (automaticUpdatesDisabled)
        {
            return "Automatic Updates is disabled by policy.";
        }

        // A fixed schedule needs AUOptions 4 and an hour from 0 to 23. A day outside 0 to 7 makes
        // the text fall back to "on the configured schedule".
        if (auOptions == 4 && IsValidHour(scheduledInstallTime))
        {
            var day = DescribeInstallDay(scheduledInstallDay);
            var hourText = $"{scheduledInstallTime:00}:00";
            var restartText = alwaysAutoReboot == 1
                ? (alwaysAutoRebootDelay is > 0
                    ? $" Automatic restart at the scheduled time is enabled with a {alwaysAutoRebootDelay}-minute delay."
                    : " Automatic restart at the scheduled time is enabled.")
                : " Restart timing may still depend on active hours, user activity, or Windows orchestration.";

            return $"Updates are configured to auto-install {day ?? "on the configured schedule"} at about {hourText}.{restartText}";
        }

        // For example, start 8 and end 17 with SetActiveHours 1 gives "(08:00-17:00)". If either
        // hour is missing or out of range, this case is skipped.
        if (setActiveHours == 1 && IsValidHour(activeHoursStart) && IsValidHour(activeHoursEnd))
        {
            return $"No fixed scheduled install time was found in policy. Automatic restart is intended to occur outside active hours ({activeHoursStart:00}:00-{activeHoursEnd:00}:00).";
        }

        if (isManagedByPolicy)
        {
            return "Windows Update policy keys were found, but no clear fixed install time was configured. The device may be using default restart behavior, active hours, or enterprise management settings.";
        }

        return "No Windows Update policy schedule was found in the standard policy registry keys. The PC may be using default Windows behavior or user-configured settings outside these keys.";
    }

    /// <summary>
    /// A REG_DWORD value comes back as an int and is returned directly. Other types go through
    /// Convert.ToInt32.
    /// </summary>
    private static int? ReadDword(RegistryKey key, string name)
    {
        var value = key?.GetValue(name);

        if (value is int intValue)
        {
            return intValue;
        }

        try
        {
            // A numeric string such as "3" converts to 3. Text that is not a number, or a value
            // too large for an int, throws, and that exception becomes null.
            return value == null ? null : Convert.ToInt32(value);
        }
        catch
        {
            return null;
        }
    }

    private static bool? ToNullableBool(int? value)
    {
        // Zero maps to false and any other number to true, so 2 gives true.
        return value.HasValue ? value.Value != 0 : null;
    }

    private static int? NormalizeHour(int? value)
    {
        return IsValidHour(value) ? value : null;
    }

    private static bool IsValidHour(int? value)
    {
        return value.HasValue && value.Value >= 0 && value.Value <= 23;
    }

    private static int? NormalizeInstallDay(int? value)
    {
        // 0 means every day and 1 to 7 mean Sunday to Saturday, matching DescribeInstallDay.
        return value is >= 0 and <= 7 ? value : null;
    }

    private static string DescribeAuOptions(int? value)
    {
        // Values other than 2 to 5, and a missing value, have no description and return null.
        return value switch
        {
            2 => "Notify before download",
            3 => "Auto download and notify before install",
            4 => "Auto download and schedule install",
            5 => "Allow local admin to choose setting",
            _ => null
        };
    }

    private static string DescribeInstallDay(int? value)
    {
        return value switch
        {
            0 => "every day",
            1 => "every Sunday",
            2 => "every Monday",
            3 => "every Tuesday",
            4 => "every Wednesday",
            5 => "every Thursday",
            6 => "every Friday",
            7 => "every Saturday",
            _ => null
        };
    }
}
