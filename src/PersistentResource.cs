/// <summary>
/// An integer stored in PlayerPrefs under pResVal_ plus the persistence key. A read with nothing
/// stored writes initialValue through the virtual setter and returns it.
/// </summary>
public class PersistentResource : UnityEngine.ScriptableObject
{
	public int initialValue = 0;
	public string _persistenceKey;
	
	virtual public int currentValue
	{
		get
		{
			if(UnityEngine.PlayerPrefs.HasKey(valuePersistenceKey))
			{
				return UnityEngine.PlayerPrefs.GetInt(valuePersistenceKey);
			}
			else
			{
				currentValue = initialValue;
				return initialValue;
			}
		}
		
		set
		{
			UnityEngine.PlayerPrefs.SetInt(valuePersistenceKey, value);
		}
	}
	
	protected string valuePersistenceKey
	{
		get
		{
			return "pResVal_" + _persistenceKey;
		}
	}
}
