using System;
using EVDAFEN.JSON;

/// <summary>
/// Unix time (seconds since 1970-01-01 UTC) for DateTime. UnixEpoch doubles as the "never" value
/// of dates that were not set.
/// </summary>
public static class DateTimeExtensions
{
	public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>Seconds since the epoch; local (and unspecified) times are converted to UTC first.</summary>
	public static double ToUnixTime(this DateTime pDate)
	{
		return (pDate.ToUniversalTime() - UnixEpoch).TotalSeconds;
	}

	/// <summary>The UTC time the given number of seconds after the epoch.</summary>
	public static DateTime FromUnixTime(int pSeconds)
	{
		return UnixEpoch.AddSeconds(pSeconds);
	}

	/// <summary>The UTC time of a JSON number of seconds; UnixEpoch when the value is null, not a number or out of range.</summary>
	public static DateTime FromJsonUnixTime(JValue pValue)
	{
		if (pValue == null || !pValue.IsNumber)
		{
			return UnixEpoch;
		}
		try
		{
			return UnixEpoch.AddSeconds((double)pValue);
		}
		catch (ArgumentException)
		{
			return UnixEpoch;
		}
	}
}
