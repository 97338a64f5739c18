/// <summary>
/// Names four patterns of tiles to destroy: neighbors, row, column, four-way.
/// </summary>
public enum DestroyTileType
{
	Neighbors,
	Row,
	Column,
	FourWay
}
