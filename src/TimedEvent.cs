using UnityEngine;

public class TimedEvent
{
	#region Members
	
	/// <summary>
	/// The cached id for the event
	/// </summary>
	private string _id; 

	/// <summary>
	/// The duration for the event
	/// </summary>
	private float _duration;

	/// <summary>
	/// Last time the event was triggered
	/// </summary>
	private double _lastTriggeredAt;

	#endregion

	#region Constructor

	public TimedEvent(string id_, float duration_)
	{
		id = id_;
		duration = duration_;

		// A timer that has never been saved gets a reset, which persists "now" and starts its
		// first period.
		if(elapsedTime < 0.0)
		{
			ResetTimer();
		}
	}

	public void ResetTimer()
	{
		// The timestamp is in milliseconds, so the duration has to be in milliseconds for count
		// and timeUntilNextEvent to make sense.
		lastTriggeredAt = TimeHelper.timeStampMilliseconds;
	}

	#endregion

	#region Properties

	public float duration
	{
		get { return _duration; }
		set { _duration = value; }
	}

	public string id
	{
		get { return _id; }
		set { _id = value; }
	}

	public double lastTriggeredAt
	{
		get
		{
			// Zero means nothing is cached yet, so a value of exactly 0 is always read back from
			// storage.
			if(_lastTriggeredAt > 0.0)
				return _lastTriggeredAt;

			//  Otherwise return the value we've saved...
			_lastTriggeredAt = Persistence.GetDouble(lastTriggerKey);
			return _lastTriggeredAt;
		}

		set
		{
			_lastTriggeredAt = value;
			Persistence.SetDouble(lastTriggerKey, value);
			Persistence.Save();
		}
	}

	public int count
	{
		get
		{
			// Example: an elapsed time of 2500 with a duration of 1000 gives 2 periods. A zero
			// duration makes this cast of infinity undefined.
			return (int)(elapsedTime / duration);
		}
	}

	public float timeUntilNextEvent
	{
		get
		{
			// This is the time left in the current period.
			// Example: an elapsed time of 2250 with a duration of 1000 gives 750.
			float eventTime = ((float)(elapsedTime / duration) % 1.0f);
			return (duration - eventTime * duration);
		}
	}

	public double elapsedTime
	{
		get
		{
			// This reads storage directly and skips the in-memory cache, so elapsed time depends
			// only on the persisted value.
			if(Persistence.HasKey(this.lastTriggerKey))
				return TimeHelper.timeStampMilliseconds - Persistence.GetDouble(this.lastTriggerKey);
			
			return -1.0;
		}
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Private computed property used when saving/loading records
	/// </summary>
	/// <value>The last trigger key.</value>
	private string lastTriggerKey
	{
		get
		{
			// Two events with the same id share one stored timestamp.
			return "TimedEvent_" + this.id;
		}
	}
	#endregion
}
