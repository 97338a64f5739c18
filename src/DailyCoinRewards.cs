using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Daily coin reward: due once the cooldown (hours) has passed since the last claim. The local clock
/// decides whether to ask; the server's time confirms it. Each claim pays the next amount of the
/// reward list, staying on the last one.
/// </summary>
public class DailyCoinRewards
{
	public event System.Action<bool> rewardNotification;
	
	private DailyCoinRewardsBuilder _builder = new DailyCoinRewardsBuilder();
	private TimedEvent _timer;
	
	private string dayKey = "DailyCoinRewards-Day";
	
	public DailyCoinRewards()
	{
		// TimedEvent counts milliseconds.
		_timer = new TimedEvent("DailyCoinRewards", _builder.createCoolDown() * 3600f * 1000f);
	}
	
	public bool rewardReadyWithLocalClock()
	{
		return _timer.count > 0;
	}
	
	public void rewardReady()
	{
		Hashtable form = new Hashtable();
		form.Add("action", "get_time");
		AnalyticsManager.AddDeviceIdentifiersToHashable(form);
		form.Add("rand", UnityEngine.Random.Range(111111, 999999).ToString());
		string query = SafeHTTP.QueryFromHashtable(form) + "&hash=" + SafeHTTP.GenerateHash(form, TimeManager.hashSalt, TimeManager.hashOffset);
		
		SafeHTTP.instance.request(SafeHTTPMethod.GET, AppSettings.Instance.ApiHostUrl + "?" + query, 10f, OnSafeHTTP);
	}
	
	void OnSafeHTTP(SafeHTTPResult result)
	{
		bool ready = false;
		if(!result.timeout && result.error == null)
		{
			Hashtable jsonObject = (Hashtable)FruitPop.MiniJSON.jsonDecode(result.text);
			if(jsonObject != null && jsonObject.ContainsKey("timestamp"))
			{
				double serverTime = (double)jsonObject["timestamp"] * 1000.0;
				ready = serverTime - _timer.lastTriggeredAt >= _timer.duration;
			}
		}
		
		if(rewardNotification != null)
		{
			rewardNotification(ready);
		}
	}
	
	public void claimReward()
	{
		List<int> rewards = _builder.createPriceList();
		int day = Mathf.Min(Persistence.GetInt(dayKey), rewards.Count - 1);
		
		PlayerData.instance.addCoins(rewards[day]);
		Persistence.SetInt(dayKey, day + 1);
		_timer.ResetTimer();
	}
}
