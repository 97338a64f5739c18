/*
 * Describes one boost the player can equip: cost and unlock score may be overridden from the
 * remote config section for its type, and a remaining use count is persisted per type. Activate
 * applies the boost to a running game by injecting a special tile, setting a global rule, or
 * registering a GameBoostObject whose command runs when fired. UseBoost counts the saved number
 * down and wraps it back to maxUseCount.
 */
using UnityEngine;
using AssemblyCSharp;

public class Boost : MonoBehaviour
{
	/// <summary>
	/// Set on the first Translates call so title and description are not translated twice.
	/// </summary>
	public bool xlated = false;
	public BoostTypes type;
	public string title;
	public string description;
	public GameObject icon;
	public int cost;
	public bool isTimedRefill;

	private bool _equipped;
	/// <summary>
	/// -1 means no slot has been assigned.
	/// </summary>
	private int _slotId = -1;
	private int _usedCount = 0;

	/// <summary>
	/// Copied into inGameUsesRemaining for the boosts that register a GameBoostObject.
	/// </summary>
	public int inGameUseCount = 1;
	
	/// <summary>
	/// With -1 the boost counts as unlocked for any high score of 0 or more.
	/// </summary>
	public int unlockHighScore = -1;
	public float refillTime = 60f;
	public int refillMax = 5;
	public int maxUseCount = 3;


	/// <summary>
	/// Must run before usedCount is read, otherwise the count stays 0.
	/// </summary>
	public void InitializePrefab()
	{
		ApplyConfigValues();
		FetchUsedCount();
	}

	public bool isLocked
	{ 
        get
        { 
			return FacebookHighscores.allTimeHighScore < unlockHighScore;
        }
    }

	/// <summary>
	/// Fields keep their inspector values unless the config section holds the key.
	/// </summary>
	private void ApplyConfigValues() {
		Properties props = GetBoostConfigProperties ();

		if (props.ContainsKey ("coin_cost")) {
			cost = props.GetInt ("coin_cost", 5000);
		}
		if (props.ContainsKey ("highscore_unlock")) {
			unlockHighScore = props.GetInt ("highscore_unlock", 1000000);
		}
	}

	private Properties GetBoostConfigProperties() {
		Properties boosts = RemoteConfig.config.GetProperties ("boost_data");
		switch (type) {
		case BoostTypes.START_BOMB:
			return boosts.GetProperties("start_bomb");
		case BoostTypes.START_COLUMN:
			return boosts.GetProperties("start_column");
		case BoostTypes.START_ROW:
			return boosts.GetProperties("start_row");
		case BoostTypes.START_EXTRA_TIME:
			return boosts.GetProperties("start_extra_time");
		case BoostTypes.START_LONG_CHAINS:
			return boosts.GetProperties("start_long_chains");
		case BoostTypes.START_FOUR_WAY:
			return boosts.GetProperties("start_four_way");
		case BoostTypes.START_TIME_TILE:
			return boosts.GetProperties("start_time_tile");
		case BoostTypes.ACTIVE_SLOWMOTION:
			return boosts.GetProperties("active_slowmotion");
		case BoostTypes.ACTIVE_SHUFFLE:
			return boosts.GetProperties("active_shuffle");
		case BoostTypes.ACTIVE_COLORBOMB:
			return boosts.GetProperties("active_colorbomb");
		case BoostTypes.CHAIN_BOMBS:
			return boosts.GetProperties("chain_bombs");
		case BoostTypes.FIRE_ORANGE:
			return boosts.GetProperties("fire_orange");
		// Types with no config section get empty Properties, so nothing is overridden.
		default:
			return new Properties();
		}
	}
	
	public int slotId {
		get { return _slotId; }
		set { _slotId = value; }
	}
	
	public int usedCount {
		get { return _usedCount; }
	}
	
	public bool equipped {
		get { return _equipped; }
		set { _equipped = value; }
	}
	
	/// <summary>
	/// True whenever the count is below its maximum; it returns to false when UseBoost wraps to
	/// maxUseCount.
	/// </summary>
	public bool inUse {
		get { return usedCount != maxUseCount; }
	}

	/// <summary>
	/// Always false; isLocked is the score-based check.
	/// </summary>
	public bool locked {
		get { return false; }
	}

	/// <summary>
	/// Each text is replaced only when the translation table has it as a key.
	/// </summary>
	private void Translates() {
		if (xlated) {
			return;
		}
		xlated = true;
		
		if (Translations.messages.ContainsKey(title))
		{
			title = Translations.Xlat(title);
		}
		if (Translations.messages.ContainsKey(description))
		{
			description = Translations.Xlat(description);
		}
	}

	/// <summary>
	/// A stored 0 is read as a full count of maxUseCount.
	/// </summary>
	private void FetchUsedCount() {
		_usedCount = Persistence.GetInt("usedcount" + type);
		if (_usedCount == 0) {
			_usedCount = maxUseCount;
		}
	}

	public void Activate(Spectrum game) {
		switch(type) {
		// ===================
		// Start of Level Boosts
		// ===================
		case BoostTypes.START_BOMB 		: game.InjectRandomTile(TileType.DestroyNeighbors); break;
		case BoostTypes.START_ROW 		: game.InjectRandomTile(TileType.DestroyRow); break;
		case BoostTypes.START_COLUMN 	: game.InjectRandomTile(TileType.DestroyColumn); break;
		case BoostTypes.START_EXTRA_TIME: float extraGameTime = 30f;
										PlayerData.instance.currentExtraGameTime += extraGameTime; break;
		case BoostTypes.START_COIN		: game.InjectRandomTile(TileType.CoinSmall); break;
		case BoostTypes.COIN_MULTIPLIER : int coinMultiplier = 2;
										SpectrumGlobalRules.instance.coinReward = coinMultiplier; break;
		case BoostTypes.TIME_MULTIPLIER : int timeMultiplier = 15;
										SpectrumGlobalRules.instance.timeTileReward = timeMultiplier; break;
		// The int Random.Range excludes 17, so the injected type is one numbered 11 to 16.
		case BoostTypes.START_LONG_CHAINS : game.InjectRandomTile((TileType)Random.Range(11,17), 30);
											game.reportBoostToAchievementSystem(type);
											break;
		case BoostTypes.START_FOUR_WAY	: game.InjectRandomTile(TileType.DestroyFourWay); break;
		case BoostTypes.START_TIME_TILE	: game.InjectRandomTile(TileType.ExtraTime); break;
		// ===================
		// Active Boosts
		// ===================
		case BoostTypes.ACTIVE_SLOWMOTION	:  game.InjectRandomTile(TileType.SlowTime); break;
		// The freeze effect is loaded and instantiated from Resources and handed to the command,
		// which shows it in begin and hides it in end.
		case BoostTypes.ACTIVE_PAUSE	:
			IdleSpectrumGameCommand idleCommand = new IdleSpectrumGameCommand();
			idleCommand.initializeWith(game);
			GameObject freezeTimeEffect = GameObject.Instantiate(Resources.Load("FreezeTimeEffect")) as GameObject;
			idleCommand.setBoostEffect(freezeTimeEffect.GetComponent("FreezeFullScreenBoostEffect") as FreezeFullScreenBoostEffect);
			GameBoostObject idleData = new GameBoostObject();
			idleData.inGameUsesRemaining = inGameUseCount;
			idleData.initializeWith(type, idleCommand);
			game.AddGameBoost(idleData);

			break;
		case BoostTypes.ACTIVE_SHUFFLE	: 
			GameBoostObject shuffleData = new GameBoostObject();
			shuffleData.inGameUsesRemaining = inGameUseCount;
			// This command is not given the game; its begin works on Spectrum.instance.
			ShuffleSpectrumGameCommand command = new ShuffleSpectrumGameCommand();
			shuffleData.initializeWith(type, command);
			game.AddGameBoost(shuffleData);

			break;
		case BoostTypes.ACTIVE_COLORBOMB :
			ColorBombSpectrumGameCommand colorCommand = new ColorBombSpectrumGameCommand();
			colorCommand.initializeWith(game);
			GameBoostObject colorBombData = new GameBoostObject();
			colorBombData.inGameUsesRemaining = inGameUseCount;
			colorBombData.initializeWith(type, colorCommand);
			game.AddGameBoost(colorBombData);
			break;
		//==========================
		// Passive Boosts
		//==========================
		case BoostTypes.CHAIN_BOMBS	: 	SpectrumGlobalRules.instance.activeUberBomb = true; 
										break;
		case BoostTypes.FIRE_ORANGE	:   SpectrumGlobalRules.instance.activeFireFruit = true;
										break;
		
		default: Debug.LogWarning("Boost with unhandled type [" + type + "] was activated"); break;
		}
	}

	/// <summary>
	/// With maxUseCount 3 the saved count goes 3, 2, 1 and then 3 again, since reaching 0 wraps;
	/// every call saves at once.
	/// </summary>
	public void UseBoost() 
	{
		_usedCount--;
		if (_usedCount == 0) {
			_usedCount = maxUseCount;
		}
		Persistence.SetInt ("usedcount" + type, usedCount);
		Persistence.Save();
		Debug.Log("Boost [" + type + "] was activated and is at use [" + usedCount + "]");
	}

	/// <summary>
	/// Empty hook that subclasses may override.
	/// </summary>
	public virtual void TurnStarted() {
	}

}
