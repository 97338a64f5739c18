using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The match board: a grid of tiles one unit apart, tiles destroyed and the ones above falling into
/// their place while new tiles drop in from the top, and the game boosts of the match.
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

	public GameBoostObjectManager gameBoosts = new GameBoostObjectManager();
	private List<GameBoostObject> _gameBoostObjects = new List<GameBoostObject>();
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
	/// The boosts equipped on the boost screen take effect on the new board.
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
	}

	void Update()
	{
		gameBoosts.update();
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
	/// An explosion marks the tile's column, so the tiles falling into it know a bomb went off
	/// below, and holds the falls until it has played.
	/// </summary>
	public void DestroyTile(Tile tile, bool explosion)
	{
		Coord coord = grid.CoordOf(tile);
		if (coord == null)
			return;

		grid.SetTile(coord, null);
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
		FallingTile fallingTile = new FallingTile(tile, destination);
		fallingTile.explosionBelow = explosionColumns[destination.x];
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

	public void reportBoostToAchievementSystem(BoostTypes type)
	{
		Debug.Log("Spectrum: boost [" + type + "] reported to the achievement system");
	}

	public void playActionButtonEffect(Vector3 position)
	{
		ObjectPoolController.Instantiate(_actionButtonEffectPrefab, position, Quaternion.identity);
	}
}
