using UnityEngine;

/// <summary>
/// Game-wide rules and match figures kept across scene loads: the boosts for sale, the ultra-boost
/// flags and the falling-tile tuning. The first instance survives; later copies remove themselves.
/// </summary>
public class SpectrumGlobalRules : MonoBehaviour
{
	public Boost[] boosts;
	
	public float matchTime = 60f;
	public int coinReward = 1;
	public int timeTileReward = 5;
	public int pointsPerTile = 1000;
	
	public float fallRate = 2f;
	public float fallRateBomb = 3f;
	public float fallAcceleration = 4f;
	public float maxFallRate = 10f;
	
	public bool firstTimeUser;
	public bool activeUberBomb;
	public bool activeFireFruit;
	public bool activeMegaBomb;
	public bool activeRainbowChains;
	
	public int lastScore;
	public float averageScore;
	
	private static SpectrumGlobalRules _instance;
	
	void Awake()
	{
		if(_instance != null && _instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	public int highScore
	{
		get { return FacebookHighscores.allTimeHighScore; }
	}
	
	public static SpectrumGlobalRules instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(SpectrumGlobalRules)) as SpectrumGlobalRules;
			}
			return _instance;
		}
	}
}
