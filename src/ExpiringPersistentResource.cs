/// <summary>
/// An integer in PlayerPrefs that reverts to its initial value after expireSeconds. Each write
/// stamps an expiry time, and a read after it deletes the stored value. The base getter then stores
/// initialValue through this setter, which starts a new expiry period.
/// </summary>
public class ExpiringPersistentResource : PersistentResource
{
	public float expireSeconds = 0f;
	
	override public int currentValue
	{
		get
		{
			if(isExpired)
			{
				UnityEngine.PlayerPrefs.DeleteKey(valuePersistenceKey);
			}
			
			return base.currentValue;
		}
		
		set
		{
			// Rounded up, e.g. untrustedTime 100.2 with expireSeconds 60 gives 161; a read at 162
			// resets the value.
			expireTime = (int)System.Math.Ceiling(TimeManager.untrustedTime + expireSeconds);
			base.currentValue = value;
		}
	}
	
	public int expireTime
	{
		get
		{
			if(UnityEngine.PlayerPrefs.HasKey(expireTimePersistenceKey))
			{
				return UnityEngine.PlayerPrefs.GetInt(expireTimePersistenceKey);
			}
			else
			{
				return 0;
			}
		}
		
		set
		{
			UnityEngine.PlayerPrefs.SetInt(expireTimePersistenceKey, value);
		}
	}
	
	private bool isExpired
	{
		get
		{
			return TimeManager.untrustedTime > expireTime;
		}
	}
	
	private string expireTimePersistenceKey
	{
		get
		{
			return "pResExpireTime_" + _persistenceKey;
		}
	}
}
