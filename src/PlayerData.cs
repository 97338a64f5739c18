using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's lasting figures, kept in Persistence so they survive launches, and the choices of
/// this launch (game mode, session properties) kept in memory.
/// </summary>
public class PlayerData : MonoBehaviour
{
	private const string prefix = "PlayerData-";
	
	private SpectrumMode _gameMode = SpectrumMode.Arcade;
	private bool _firstMainMenuLoad = true;
	private Properties _sessionProperties = new Properties();
	
	private static PlayerData _instance;
	
	public static PlayerData instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(PlayerData)) as PlayerData;
			}
			if(_instance == null)
			{
				GameObject obj = new GameObject("PlayerData");
				_instance = obj.AddComponent<PlayerData>();
				DontDestroyOnLoad(obj);
			}
			return _instance;
		}
	}
	
	public int coins
	{
		get { return Persistence.GetInt(prefix + "coins"); }
	}
	
	/// <summary>
	/// Multiplied by the rules' coin reward, which the coin multiplier boost raises.
	/// </summary>
	public void addCoins(int amount)
	{
		addCoinsWithoutMultiplier(amount * SpectrumGlobalRules.instance.coinReward);
	}
	
	public void addCoinsWithoutMultiplier(int amount)
	{
		setCoinsWithoutMultiplier(coins + amount);
	}
	
	public void subtractCoins(int amount)
	{
		setCoinsWithoutMultiplier(coins - amount);
	}
	
	public void setCoinsWithoutMultiplier(int amount)
	{
		Persistence.SetInt(prefix + "coins", amount);
	}
	
	/// <summary>
	/// Plays added here also count towards the plays since the last daily reset.
	/// </summary>
	public int playCount
	{
		get { return Persistence.GetInt(prefix + "playCount"); }
		set
		{
			Persistence.SetInt("playsThisTime", Persistence.GetInt("playsThisTime") + Math.Max(0, value - playCount));
			Persistence.SetInt(prefix + "playCount", value);
		}
	}
	
	public int lives
	{
		get { return Persistence.GetInt(prefix + "lives"); }
		set { Persistence.SetInt(prefix + "lives", value); }
	}
	
	public int FacebookConnectCount
	{
		get { return Persistence.GetInt(prefix + "FacebookConnectCount"); }
		set { Persistence.SetInt(prefix + "FacebookConnectCount", value); }
	}
	
	public bool hasFacebookConnected
	{
		get { return Persistence.GetBool(prefix + "hasFacebookConnected"); }
		set { Persistence.SetBool(prefix + "hasFacebookConnected", value); }
	}
	
	public bool alwaysShowFakeTournamentUsers
	{
		get { return Persistence.GetBool(prefix + "alwaysShowFakeTournamentUsers"); }
		set { Persistence.SetBool(prefix + "alwaysShowFakeTournamentUsers", value); }
	}
	
	/// <summary>
	/// Match time bought before the match starts.
	/// </summary>
	public float currentExtraGameTime
	{
		get { return Persistence.GetFloat(prefix + "currentExtraGameTime"); }
		set { Persistence.SetFloat(prefix + "currentExtraGameTime", value); }
	}
	
	public string pnToken
	{
		get { return Persistence.GetString(prefix + "pnToken"); }
		set { Persistence.SetString(prefix + "pnToken", value); }
	}
	
	public string gcmToken
	{
		get { return Persistence.GetString(prefix + "gcmToken"); }
		set { Persistence.SetString(prefix + "gcmToken", value); }
	}
	
	/// <summary>
	/// The ultra boost popup chances by boost type; null until first saved.
	/// </summary>
	public Hashtable uberBoostPopupData
	{
		get { return FruitPop.MiniJSON.jsonDecode(Persistence.GetString(prefix + "uberBoostPopupData")) as Hashtable; }
		set { Persistence.SetString(prefix + "uberBoostPopupData", System.Text.Json.JsonSerializer.Serialize(value)); }
	}
	
	/// <summary>
	/// The play count grouped as the session analytics group it: 0, 1, 2-10, 11-50, 51 or more.
	/// </summary>
	public int levelBucket
	{
		get
		{
			int plays = playCount;
			return plays <= 1 ? plays : plays <= 10 ? 2 : plays <= 50 ? 3 : 4;
		}
	}
	
	/// <summary>
	/// True for the first main menu load of a launch only: reading it uses it up.
	/// </summary>
	public bool isFirstMainMenuLoad
	{
		get
		{
			bool first = _firstMainMenuLoad;
			_firstMainMenuLoad = false;
			return first;
		}
	}
	
	public Properties sessionProperties
	{
		get { return _sessionProperties; }
	}
	
	public void SetGameMode(SpectrumMode mode)
	{
		_gameMode = mode;
	}
	
	public SpectrumMode GetGameMode()
	{
		return _gameMode;
	}
	
	public void InitInstallDate()
	{
		if(!Persistence.HasKey(prefix + "installDate"))
		{
			Persistence.SetString(prefix + "installDate", DateTime.Now.ToString("G"));
		}
	}
	
	public void Reset24HourCounts()
	{
		Persistence.SetInt("playsThisTime", 0);
	}
	
	public void Save()
	{
		Persistence.Save();
	}
}
