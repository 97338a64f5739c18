/*
 * Makes a new copy of the prefab at the given position and rotation on every call; nothing is kept
 * for reuse.
 */
using UnityEngine;

public static class ObjectPoolController
{
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(prefab, position, rotation) as GameObject;
	}
}
