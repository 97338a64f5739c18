/*
 * Each trigger either submits at once or, with aggregateEvents on, restarts a delayed coroutine so
 * that only the last trigger in a burst submits. SubmitEvent copies the three categories and
 * eventValue into AnalyticsManager's static fields just before logEvent, because every sender
 * shares those fields. When firstTime is set, events stop once the stored launch count reaches 2.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Logs an event with three categories on the start, click or press that eventTrigger picks.
/// </summary>
public class AnalyticsSender : MonoBehaviour
{
	public EventTrigger eventTrigger;
	public string category1 = "";
	public string category2 = "";
	public string category3 = "";
	public string eventName = "";
	public int eventValue = 1;
	public bool firstTime = true;
	
	private bool aggregateEvents = false;
	private float aggregateDelay = 1f;
	/// <summary>
	/// Holds the pending value from triggers; OnDestroy flushes a submit only while it is above
	/// zero.
	/// </summary>
	private int queueCount = 0;
	
	// first launch determination
	private string launchKey = "TimesLaunched";
	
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
			// Restarting the named coroutine resets the wait; for example, triggers at 0.0s and
			// 0.6s give one submit near 1.6s.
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
			queueCount = queueCount + eventValue;
		}
		else
		{
			queueCount = eventValue;
		}
	}
	
	private void SubmitEvent()
	{
		int launchCount = 0;
		if(PlayerPrefs.HasKey(launchKey))
		{
			launchCount = PlayerPrefs.GetInt(launchKey, 0);
		}
		
		// Launch counts 0 and 1 still send. From 2 on, a first-time-only sender returns early
		// without resetting the pending count.
		if(firstTime && launchCount >= 2)
		{
			return;
		}
		if(AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = category1;
			AnalyticsManager.category2 = category2;
			AnalyticsManager.category3 = category3;
			AnalyticsManager.eventValue = eventValue;
			AnalyticsManager.instance.logEvent(eventName);
		}
		ResetState();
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
