/*
 * Converts between DateTime values and millisecond or second counts measured from 1970-01-01, and
 * formats TimeSpans as short unit strings. The midpoint helpers convert their inputs to epoch
 * milliseconds, average them and convert back. Conversions subtract the epoch without consulting
 * DateTime.Kind, so callers must pass UTC values themselves.
 */
using System;

namespace MITEVEX.Core.Utilities;

public static class TimeUtils
{
	/// <summary>
	/// Example "2022-08-25 21:29:09:613Z", 24hr format
	/// </summary>
	public static string DateFormatUTC => "yyyy-MM-dd HH:mm:ss:fffZ";
	public static string DateFormatDefault => "yyyy-MM-dd HH:mm:ss";

	public const int MS_IN_SECOND = 1000;
	public const int MS_IN_MINUTE = 60 * MS_IN_SECOND;
	/// <summary>
	/// 60 * 60 * 1000 = 3,600,000.
	/// </summary>
	public const int MS_IN_HOUR = 60 * MS_IN_MINUTE;

	public static DateTime DateTimeFromMilliseconds( this long milliseconds )
	{
		return new DateTime( 1970, 1, 1 ).AddMilliseconds( milliseconds );
	}

	public static DateTime DateTimeFromSeconds( this long seconds )
	{
		return new DateTime( 1970, 1, 1 ).AddSeconds( seconds );
	}

	public static DateTime GetAverageDateTime( DateTime one, DateTime two )
	{
		long oneMilliseconds = MillisecondsFromDateTimeUTC( one );
		long twoMilliseconds = MillisecondsFromDateTimeUTC( two );

		// OPTIMIZATION: conditional guarantees a positive number during durect subtraction and operation is commutative.
		return oneMilliseconds < twoMilliseconds
			? DateTimeFromMilliseconds( ( ( twoMilliseconds - oneMilliseconds ) / 2 ) + oneMilliseconds )
			: DateTimeFromMilliseconds( ( ( oneMilliseconds - twoMilliseconds ) / 2 ) + twoMilliseconds );
	}

	public static DateTime GetAverageDateTime( DateTime one, DateTime two, DateTime three )
	{
		long oneMilliseconds = MillisecondsFromDateTimeUTC( one );
		long twoMilliseconds = MillisecondsFromDateTimeUTC( two );
		long threeMilliseconds = MillisecondsFromDateTimeUTC( three );

		// OPTIMIZATION: this prevents weird subtraction when the year calc is not of the same year range.
		// this is absolutely essential.
		long smallestMilliseconds = Math.Min( Math.Min( oneMilliseconds, twoMilliseconds ), threeMilliseconds );

		long oneDiff = oneMilliseconds - smallestMilliseconds;
		long twoDiff = twoMilliseconds - smallestMilliseconds;
		long threeDiff = threeMilliseconds - smallestMilliseconds;

		long averageMilliseconds = ( oneDiff + twoDiff + threeDiff ) / 3;
		return DateTimeFromMilliseconds( smallestMilliseconds + averageMilliseconds );
	}

	/// <summary>
	/// Returns only the largest whole unit, so 1 day 23 hours gives "1d"; a negative span fails
	/// every check and returns its seconds component.
	/// </summary>
	public static string GetRoundedTimeStringFromSpan( TimeSpan span )
	{
		if( span.TotalDays >= 1 ) return $"{span.Days}d";
		if( span.TotalHours >= 1 ) return $"{span.Hours}h";
		if( span.TotalMinutes >= 1 ) return $"{span.Minutes}m";
		return $"{span.Seconds}s";
	}

	/// <summary>
	/// Skips zero parts, so 1 day 5 minutes gives "1d5m"; milliseconds are dropped, and a span
	/// under one second returns an empty string.
	/// </summary>
	public static string GetTimeStringFromSpan( TimeSpan span )
	{
		string res = "";
		if( span.Days >= 1 ) res += $"{span.Days}d";
		if( span.Hours >= 1 ) res += $"{span.Hours}h";
		if( span.Minutes >= 1 ) res += $"{span.Minutes}m";
		if( span.Seconds >= 1 ) res += $"{span.Seconds}s";
		return res;
	}

	public static long MillisecondsFromDateTimeUTC( this DateTime dateTimeUTC )
	{
		DateTime epoch = new DateTime( 1970, 1, 1 );
		// Convert.ToInt64 rounds the fractional millisecond total to the nearest integer rather
		// than truncating.
		return Convert.ToInt64( ( dateTimeUTC - epoch ).TotalMilliseconds );
	}

	public static long SecondsFromDateTimeUTC( this DateTime dateTimeUTC )
	{
		DateTime epoch = new DateTime( 1970, 1, 1 );
		return Convert.ToInt64( ( dateTimeUTC - epoch ).TotalSeconds );
	}
}
