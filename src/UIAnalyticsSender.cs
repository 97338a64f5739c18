/*
 * Sends one analytics event through AnalyticsManager when the chosen trigger fires. In aggregate
 * mode each trigger adds eventValue to a running count and restarts a delay, so a burst is sent as
 * one event aggregateDelay seconds after the last trigger. Sends within reTriggerDelay real
 * seconds of the last successful send are skipped, and a pending count is flushed on destroy.
 */
using UnityEngine;
using System.Collections;

public class UIAnalyticsSender : MonoBehaviour 
{
	public string category1 = "ui";
	public string category2 = string.Empty;
	public string category3 = string.Empty;
	public string eventName = string.Empty;
	public int eventValue = 1;
	
	public EventTrigger eventTrigger;
	public float reTriggerDelay = 1f;
	
	public bool aggregateEvents = false;
	public float aggregateDelay = 1f;
	
	private int queueCount = 0;
	/// <summary>
	/// Starting at negative infinity lets the first send pass the delay check.
	/// </summary>
	private float lastTrigger = float.NegativeInfinity;

	void Start () 
	{
		if ( eventTrigger == EventTrigger.OnStart )
		{
			LogEvent();
		}
	}
	
	void OnButtonClick()
	{
		if ( eventTrigger == EventTrigger.OnClick )
		{
			LogEvent();
		}
	}
	
	void OnButtonPress()
	{
		if ( eventTrigger == EventTrigger.OnPress )
		{
			LogEvent();
		}
	}
	
	void LogEvent()
	{
		IncrementEventCount();
		if ( aggregateEvents == true )
		{
			// Restarting by name pushes the send back, so the delay counts from the latest
			// trigger.
			StopCoroutine( "QueueEventSubmit" );
			StartCoroutine( "QueueEventSubmit" );
		}
		else
		{
			SubmitEvent();
		}
	}
	
	IEnumerator QueueEventSubmit()
	{
		yield return new WaitForSeconds( aggregateDelay );
		SubmitEvent();
	}
	
	void IncrementEventCount()
	{
		if ( aggregateEvents == true )
		{
			queueCount += eventValue;
		}
		else
		{
			queueCount = eventValue;
		}
	}
	
	int totalEventValue
	{
		get
		{
			// The value sent is queueCount. For example, 3 aggregated presses with a value of 2
			// give a queueCount of 6 and send 6.
			return queueCount;
		}
	}
	
	void SubmitEvent()
	{
		// Uses real time, so time scale changes do not affect the gap; a skipped aggregated count
		// is kept for the next send.
		if ( Time.realtimeSinceStartup < lastTrigger + reTriggerDelay )
		{
			return;
		}
		
		if ( AnalyticsManager.instance )
		{
			AnalyticsManager.category1 = category1;
			AnalyticsManager.category2 = category2;
			AnalyticsManager.category3 = category3;
			AnalyticsManager.eventValue = totalEventValue;
			AnalyticsManager.instance.logEvent( eventName );
		}
		// The count resets even when no AnalyticsManager exists, so that event is lost.
		ResetState();
	}
	
	void ResetState()
	{
		lastTrigger = Time.realtimeSinceStartup;
		queueCount = 0;
	}
	
	
	void OnDestroy()
	{
		if ( queueCount > 0 )
		{
			StopCoroutine( "QueueEventSubmit" );
			SubmitEvent();
		}
	}	
}
