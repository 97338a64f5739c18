/*
 * Keeps one integer per boost type in a public dictionary that starts empty.
 */
using System.Collections.Generic;

public class PlayerStatistics
{
	public Dictionary<BoostTypes, int> _boostsUsed = new Dictionary<BoostTypes, int>();
}
