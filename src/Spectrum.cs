using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;

/// <summary>
/// The match board: a grid of tiles one unit apart, tiles destroyed and the ones above falling into
/// their place while new tiles drop in from the top, the player's chains, the clock and the game
/// boosts of the match, and its end.
/// </summary>
public class Spectrum : MonoBehaviour
{
	private static Spectrum _instance;

	public GameObject _tileColorBoostPrefab;
	public GameObject _actionButtonEffectPrefab;
	public float tileFallRate = 1f;
	/// <summary>
	/// Seconds an explosion plays before the tiles above it start to fall.
	/// </summary>
	public float explosionTime = 0.25f;

	public TileGrid grid;
	public List<FallingTile> fallingTiles = new List<FallingTile>();
	public float fallAt = 0;
	public bool[] explosionColumns;
	public TurnState turnState = TurnState.Idle;
	public float _turnStartedAt;

	public Selection currentSelection = new Selection();
	public SelectionState selectionState = SelectionState.None;
	public bool isBuildingSelection = false;

	public float timeLeft;
	public int score;

	public GameBoostObjectManager gameBoosts = new GameBoostObjectManager();
	private List<GameBoostObject> _gameBoostObjects = new List<GameBoostObject>();
	private ActiveSpectrumCommands _commands = new ActiveSpectrumCommands();
	private bool _paused = false;

	public static Spectrum instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Spectrum)) as Spectrum;
			}
			return _instance;
		}
	}

	void Awake()
	{
		grid = new TileGrid(new Coord(6, 8));
		explosionColumns = new bool[grid.dimensions.x];
		for (int x = 0; x < grid.dimensions.x; ++x)
		{
			for (int y = 0; y < grid.dimensions.y; ++y)
			{
				Coord coord = new Coord(x, y);
				grid.SetTile(coord, CreateTile(RandomColor(), coord));
			}
		}
	}

	/// <summary>
	/// The boosts equipped on the boost screen take effect on the new board, then the bonus boosts
	/// won on the completion screen, which are used up; the extra time bought is spent on the clock.
	/// </summary>
	void Start()
	{
		_turnStartedAt = Time.time;
		foreach (Boost boost in SpectrumGlobalRules.instance.boosts)
		{
			if (boost.equipped)
			{
				boost.Activate(this);
			}
		}
		for (int i = 0; Persistence.HasKey("bonusBoost" + i); ++i)
		{
			string bonus = Persistence.GetString("bonusBoost" + i);
			System.Array.Find(SpectrumGlobalRules.instance.boosts, boost => boost.type.ToString() == bonus).Activate(this);
			Persistence.DeleteKey("bonusBoost" + i);
		}
		timeLeft = SpectrumGlobalRules.instance.matchTime + PlayerData.instance.currentExtraGameTime;
		PlayerData.instance.currentExtraGameTime = 0;
		StartCoroutine(Clock());
	}

	/// <summary>
	/// The clock runs in game time. When it is out, the unused pause charges and then the colour
	/// bombs fire one at a time, each run to its end, the mega bomb goes off, the boosts still running
	/// are stopped, and the score is taken back to the completion screen.
	/// </summary>
	IEnumerator Clock()
	{
		while (timeLeft > 0)
		{
			yield return null;
			timeLeft -= Time.deltaTime;
		}
		while (gameBoosts.fireNextPreLastHurrahBoost() || gameBoosts.fireNextLastHurrahBoost())
		{
			do
			{
				yield return null;
			} while (_gameBoostObjects.Exists(boost => boost.isInUse()) || selectionState == SelectionState.Selected);
		}
		if (SpectrumGlobalRules.instance.activeMegaBomb)
		{
			_commands.addCommand(new BoardBombSpectrumGameCommand());
			yield return null;
		}

		gameBoosts.clearActiveBoosts();
		SpectrumGlobalRules.instance.lastScore = score;
		Persistence.SetInt("LastScore", score);
		FacebookHighscores.instance.saveScore(score);
		FacebookHighscores.instance.postScore(score);
		PlayerData.instance.addCoins(new ScoreCoinRewarder().coinsForScore(ref score));
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
		PlayerPrefs.SetString("FlowManager-DefaultPanel", "Completion Screen");
		Persistence.Save();
		Application.LoadLevel("Main Menu");
	}

	void Update()
	{
		gameBoosts.update();
		_commands.update();
		if (selectionState == SelectionState.Selected)
		{
			ClearSelection();
		}
		FallTiles();
		HandleFallingTiles(false);
		turnState = (fallingTiles.Count == 0 ? TurnState.Idle : TurnState.Falling);
	}

	void OnApplicationPause(bool pause)
	{
		_paused = pause;
	}

	public bool isPaused()
	{
		return _paused;
	}

	Vector3 TilePosition(Coord coord)
	{
		return new Vector3(coord.x, coord.y, 0f);
	}

	TileType RandomColor()
	{
		return (TileType)Random.Range((int)TileType.Red, (int)TileType.GoldChain);
	}

	Tile CreateTile(TileType type, Coord position)
	{
		Tile tile = new GameObject("Tile").AddComponent<Tile>();
		tile.transform.parent = transform;
		tile.transform.localPosition = TilePosition(position);
		tile.type = type;
		return tile;
	}

	/// <summary>
	/// A finger lands on a tile: a new chain starts there.
	/// </summary>
	public void StartSelection(Tile tile)
	{
		currentSelection.Clear();
		currentSelection.FastAddTile(tile);
		isBuildingSelection = true;
	}

	/// <summary>
	/// The finger slides onto a tile: it joins when it is around the last one, not yet chained, and
	/// of the chain's colour; a special tile joins any chain.
	/// </summary>
	public void AddToSelection(Tile tile)
	{
		if (!isBuildingSelection || currentSelection.tiles.Contains(tile))
			return;

		Coord last = grid.CoordOf(currentSelection.tiles[currentSelection.length - 1]);
		Coord next = grid.CoordOf(tile);
		Tile colour = currentSelection.tiles.Find(chained => chained.type <= TileType.GoldChain);
		if (Mathf.Abs(next.x - last.x) <= 1 && Mathf.Abs(next.y - last.y) <= 1 &&
			(tile.type > TileType.GoldChain || colour == null || colour.type == tile.type))
		{
			currentSelection.FastAddTile(tile);
		}
	}

	/// <summary>
	/// The finger lifts: a chain of three or more is selected, a shorter one dropped.
	/// </summary>
	public void EndSelection()
	{
		isBuildingSelection = false;
		if (currentSelection.length >= 3)
		{
			selectionState = SelectionState.Selected;
		}
		else
		{
			currentSelection.Clear();
		}
	}

	/// <summary>
	/// The selected chain's tiles are destroyed, then the special tiles in it go off at their cells.
	/// </summary>
	void ClearSelection()
	{
		List<Tile> tiles = currentSelection.tiles;
		Coord[] cells = new Coord[tiles.Count];
		for (int i = 0; i < tiles.Count; ++i)
		{
			cells[i] = grid.CoordOf(tiles[i]);
			DestroyTile(tiles[i], false);
		}
		for (int i = 0; i < tiles.Count; ++i)
		{
			switch (tiles[i].type)
			{
			case TileType.DestroyNeighbors: DestroyTiles(DestroyTileType.Neighbors, cells[i]); break;
			case TileType.DestroyRow: DestroyTiles(DestroyTileType.Row, cells[i]); break;
			case TileType.DestroyColumn: DestroyTiles(DestroyTileType.Column, cells[i]); break;
			case TileType.DestroyFourWay: DestroyTiles(DestroyTileType.FourWay, cells[i]); break;
			case TileType.ExtraTime: timeLeft += SpectrumGlobalRules.instance.timeTileReward; break;
			case TileType.CoinSmall: PlayerData.instance.addCoins(1); break;
			case TileType.SlowTime:
				gameBoosts.addAndFireTemporaryBoost(new GameBoostObjectBuilder().buildObjectForType(GameBoostTypes.kGAMEBOOST_SLOWMOTION, BoostTypes.ACTIVE_SLOWMOTION, this));
				break;
			}
		}
		currentSelection.Clear();
		selectionState = SelectionState.None;
	}

	void DestroyTiles(DestroyTileType type, Coord coord)
	{
		DestroyTilesSpectrumGameCommand command = new DestroyTilesSpectrumGameCommand(type, coord);
		command.initializeWith(this);
		_commands.addCommand(command);
	}

	/// <summary>
	/// Turns count random colour tiles of another type into the given type; specials already on the
	/// board are kept.
	/// </summary>
	public void InjectRandomTile(TileType type, int count = 1)
	{
		List<Tile> candidates = new List<Tile>();
		foreach (Tile tile in grid.GetAllTiles())
		{
			if (tile != null && tile.type <= TileType.GoldChain && tile.type != type)
			{
				candidates.Add(tile);
			}
		}
		for (int i = 0; i < count && candidates.Count != 0; ++i)
		{
			int pick = Random.Range(0, candidates.Count);
			candidates[pick].type = type;
			candidates.RemoveAt(pick);
		}
	}

	/// <summary>
	/// Each tile destroyed scores. An explosion marks the tile's column, so the tiles falling into it
	/// know a bomb went off below, and holds the falls until it has played.
	/// </summary>
	public void DestroyTile(Tile tile, bool explosion)
	{
		Coord coord = grid.CoordOf(tile);
		if (coord == null)
			return;

		grid.SetTile(coord, null);
		score += SpectrumGlobalRules.instance.pointsPerTile;
		fallingTiles.RemoveAll(falling => falling.tile == tile);
		if (explosion)
		{
			explosionColumns[coord.x] = true;
			fallAt = Time.time + explosionTime;
		}
		Destroy(tile.gameObject);
	}

	/// <summary>
	/// Cells off the board or already empty are ignored.
	/// </summary>
	public void DestroyTileAt(Coord coord)
	{
		if (grid.Contains(coord) && grid.GetTile(coord) != null)
		{
			DestroyTile(grid.GetTile(coord), false);
		}
	}

	/// <summary>
	/// Puts the tile in the cell at once and lets it travel there from where it is.
	/// </summary>
	public void FallTile(Tile tile, Coord destination)
	{
		grid.SetTile(destination, tile);
		fallingTiles.RemoveAll(falling => falling.tile == tile);
		FallingTile fallingTile = new FallingTile(tile, destination, explosionColumns[destination.x]);
		fallingTiles.Add(fallingTile);
	}

	/// <summary>
	/// Closes the gaps in every column from the bottom and fills the cells left at the top with new
	/// tiles dropping in from above the board.
	/// </summary>
	public void FallTiles()
	{
		for (int x = 0; x < grid.dimensions.x; ++x)
		{
			int row = 0;
			for (int y = 0; y < grid.dimensions.y; ++y)
			{
				Tile tile = grid.GetTile(new Coord(x, y));
				if (tile == null)
					continue;
				if (y != row)
				{
					grid.SetTile(new Coord(x, y), null);
					FallTile(tile, new Coord(x, row));
				}
				row++;
			}
			for (int y = row; y < grid.dimensions.y; ++y)
			{
				FallTile(CreateTile(RandomColor(), new Coord(x, grid.dimensions.y + y - row)), new Coord(x, y));
			}
			explosionColumns[x] = false;
		}
	}

	/// <summary>
	/// Moves the falling tiles on by their speed, or lands them all at once; nothing moves before
	/// fallAt.
	/// </summary>
	public void HandleFallingTiles(bool landAll)
	{
		if (Time.time < fallAt)
			return;

		for (int i = fallingTiles.Count - 1; i >= 0; --i)
		{
			FallingTile falling = fallingTiles[i];
			Transform tileTransform = falling.tile.transform;
			Vector3 toGo = TilePosition(falling.destination) - tileTransform.localPosition;
			float step = falling.fallVelocity * Time.deltaTime;
			if (landAll || toGo.magnitude <= step)
			{
				tileTransform.localPosition = TilePosition(falling.destination);
				falling.tile.currentBehavior = IdleBehavior.None;
				fallingTiles.RemoveAt(i);
			}
			else
			{
				tileTransform.localPosition += toGo * (step / toGo.magnitude);
			}
		}
	}

	public void AddGameBoost(GameBoostObject boost)
	{
		gameBoosts.addObject(boost);
		_gameBoostObjects.Add(boost);
	}

	/// <summary>
	/// Fires the game boost at index; the boosts still running are told which type went off.
	/// </summary>
	public BoostTypes FireGameBoost(int index)
	{
		BoostTypes type = gameBoosts.fireBoost(index);
		if (type != BoostTypes.NULL)
		{
			for (int i = 0; i < _gameBoostObjects.Count; ++i)
			{
				if (i != index && _gameBoostObjects[i].isInUse())
				{
					_gameBoostObjects[i].pause(type);
				}
			}
		}
		return type;
	}

	void OnPauseButton()
	{
		FireGameBoostOfType(BoostTypes.ACTIVE_PAUSE);
	}

	void OnShuffleButton()
	{
		FireGameBoostOfType(BoostTypes.ACTIVE_SHUFFLE);
	}

	void OnColorBombButton()
	{
		FireGameBoostOfType(BoostTypes.ACTIVE_COLORBOMB);
	}

	void FireGameBoostOfType(BoostTypes type)
	{
		for (int i = 0; i < _gameBoostObjects.Count; ++i)
		{
			if (_gameBoostObjects[i].getType() == type && FireGameBoost(i) != BoostTypes.NULL)
				return;
		}
	}

	public void reportBoostToAchievementSystem(BoostTypes type)
	{
		Debug.Log("Spectrum: boost [" + type + "] reported to the achievement system");
	}

	public void playActionButtonEffect(Vector3 position)
	{
		ObjectPoolController.Instantiate(_actionButtonEffectPrefab, position, Quaternion.identity);
	}
}
