/*
 * Candle intervals, with Unknown as zero. Values are implicit and do not follow duration, because
 * FortyFiveMinutes, ThreeHours, TwoWeeks and OneYear come after OneMonth.
 */
namespace MITEVEX.Models.EngineModels;

public enum Interval
{
    Unknown,
    OneSecond,
    OneMinute,
    ThreeMinute,
    FiveMinute,
    TenMinute,
    FifteenMinute,
    ThirtyMinute,
    OneHour,
    TwoHours,
    FourHours,
    SixHours,
    EightHours,
    TwelveHours,
    OneDay,
    TwoDays,
    ThreeDays,
    OneWeek,
    OneMonth,
    ThreeMonths,
    FortyFiveMinutes,
    ThreeHours,
    TwoWeeks,
    OneYear
}
