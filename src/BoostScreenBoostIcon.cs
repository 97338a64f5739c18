/*
 * Holds the icon, boost and equipped flag that BoostManager moves around.
 */
using UnityEngine;

public class BoostScreenBoostIcon : MonoBehaviour {
	public GameObject icon;
	public Boost boost;
	public bool equipped;
	
	void Update () {
	}
}
