/*
 * Logs eventName with eventValue when the configured trigger fires. It logs at once, or, when
 * aggregateEvents is true, after a timer that each new trigger restarts so that a burst submits
 * once. No event is sent while the FTUE_replay preference key exists. In that case the pending
 * count is not cleared, so OnDestroy tries one more submit.
 */
using UnityEngine;
using System.Collections;


public class AnalyticsGameSender : MonoBehaviour
{
	public EventTrigger eventTrigger;
	public string eventName = "";
	public int eventValue = 1;
	
	private bool aggregateEvents = false;
	private float aggregateDelay = 1f;
	private int queueCount = 0;
	
	private void Start()
	{
		if(eventTrigger == EventTrigger.OnStart)
		{
			LogEvent();
		}
	}
	
	private void OnButtonClick()
	{
		if(eventTrigger == EventTrigger.OnClick)
		{
			LogEvent();
		}
	}
	
	private void OnButtonPress()
	{
		if(eventTrigger == EventTrigger.OnPress)
		{
			LogEvent();
		}
	}
	
	private void LogEvent()
	{
		IncrementEventCount();
		if(aggregateEvents)
		{
			// Stopping by name before starting resets the wait instead of stacking a second timer.
			StopCoroutine("QueueEventSubmit");
			StartCoroutine("QueueEventSubmit");
		}
		else
		{
			SubmitEvent();
		}
	}
	
	private IEnumerator QueueEventSubmit()
	{
		yield return new WaitForSeconds(aggregateDelay);
		SubmitEvent();
	}
	
	private void IncrementEventCount()
	{
		if(aggregateEvents)
		{
			// Aggregation adds values across triggers; for example, three triggers with eventValue
			// 1 give 3. Otherwise the count is just the latest value.
			queueCount = queueCount + eventValue;
		}
		else
		{
			queueCount = eventValue;
		}
	}
	
	private void SubmitEvent()
	{
		if(PlayerPrefs.HasKey("FTUE_replay"))
		{
			// intercept analytics, replay
		}
		else
		{
			if(AnalyticsManager.instance)
			{
				AnalyticsManager.eventValue = eventValue;
				AnalyticsManager.instance.logEvent(eventName);
			}
			ResetState();
		}
	}
	
	private void ResetState()
	{
		queueCount = 0;
	}
	
	private void OnDestroy()
	{
		if(queueCount > 0)
		{
			 StopCoroutine("QueueEventSubmit");
			 SubmitEvent();
		}
	}
}
