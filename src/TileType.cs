/// <summary>
/// Kinds a tile may hold; Null is 0, the rest run 11 to 24.
/// </summary>
public enum TileType
{
	Null = 0,
	Red = 11,
	Orange,
	Yellow,
	Green,
	Blue,
	Purple,
	GoldChain,
	CoinSmall,
	DestroyColumn,
	DestroyFourWay,
	DestroyNeighbors,
	DestroyRow,
	ExtraTime,
	SlowTime
}
