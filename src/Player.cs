/*
 * A scene object that carries a free-form Hashtable of properties.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
	public Hashtable properties = new Hashtable();
}
