using UnityEngine;
using System;

/// <summary>
/// Common time functions
/// </summary>
public static class TimeHelper
{
	#region Properties
	
	/// <summary>
	/// Returns the current timestamp, in milliseconds
	/// </summary>
	/// <value>The time stamp milliseconds.</value>
	public static double timeStampMilliseconds
	{
		get
		{
			DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// The result is in milliseconds, not the seconds used by TimeManager.
			return (DateTime.UtcNow- unixEpoch).TotalMilliseconds;
		}
	}

	/// <summary>
	/// Parses time interval into a time value.
	/// </summary>
	/// <returns>The time interval.</returns>
	/// <param name="timeIntervalSeconds">Time interval seconds.</param>
	public static ParsedTimeInterval ParseTimeInterval(float timeIntervalSeconds)
	{
		ParsedTimeInterval result = new ParsedTimeInterval();
		// Example: 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second. The fractional
		// seconds left over are discarded.
		result.days = Mathf.FloorToInt(timeIntervalSeconds / (24 * 3600));
		timeIntervalSeconds -= (result.days * 86400);
		result.hours = Mathf.FloorToInt(timeIntervalSeconds / 3600);
		timeIntervalSeconds -= (result.hours * 3600);
		result.minutes = Mathf.FloorToInt(timeIntervalSeconds / 60);
		timeIntervalSeconds -= (result.minutes * 60);
		// Negative input floors toward negative infinity, which produces negative fields.
		result.seconds = Mathf.FloorToInt(timeIntervalSeconds);
		timeIntervalSeconds -= result.seconds;
		return result;
	}
	
	#endregion
	
	#region Structures
	
	public struct ParsedTimeInterval 
	{
		public int days;
		public int hours;
		public int minutes;
		public int seconds;
	}
	
	#endregion
}
