/*
 * Mutable grid position compared and hashed by value, with x as column and y as row. The row and
 * rows aliases map to y and column and columns to x, so the type also serves as a grid size.
 */
using UnityEngine;

[System.Serializable]
public class Coord {
	public int x;
	public int y;

	public Coord(int x_, int y_) {
		x = x_;
		y = y_;
	}

	public Coord(Coord coord) {
		x = coord.x;
		y = coord.y;
	}

	/// <summary>
	/// zero and one return shared instances, so writing to their public fields changes them for
	/// every user.
	/// </summary>
	private static Coord _zero = new Coord(0,0);
	public static Coord zero
	{
		get { return _zero; }
	}

	private static Coord _one = new Coord(1,1);
	public static Coord one
	{
		get { return _one; }
	}

	public int row
	{
		get { return y; }
		set { y = value; }
	}

	public int column
	{
		get { return x; }
		set { x = value; }
	}

	public int rows {
		get { return y; }
		set { y = value; }
	}
	
	public int columns {
		get { return x; }
		set { x = value; }
	}
	
	public override string ToString() {
		return "(" + x + "," + y + ")";
	}
	
	public override bool Equals(object obj) {
		Coord coord = obj as Coord;
		return coord != null && (x == coord.x) && (y == coord.y);
	}
	
	/// <summary>
	/// Hashes by value like Equals, so a coord must not change while it is a key.
	/// </summary>
	public override int GetHashCode() {
		// (2,3) hashes to 131072 XOR 3 = 131075.
		return (x << 16) ^ y;
	}
}
