/*
 * Base for full-screen boost overlays: on Awake it collects the object's direct children and hides
 * their renderers, and show and hide switch all of those renderers together; subclasses extend
 * setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullScreenBoostEffect : MonoBehaviour {
	protected List<GameObject> _objects = new List<GameObject>();

	private void Awake() {
		setup ();
	}

	protected virtual void setup() {
		for (int i = 0; i < gameObject.transform.childCount; ++i) {
			GameObject child = gameObject.transform.GetChild(i).gameObject;
			child.renderer.enabled = false;
			_objects.Add(child);
		}
	}

	public virtual void show() {
		foreach(GameObject obj in _objects) {
			obj.renderer.enabled = true;
		}
	}

	public virtual void hide() {
		foreach(GameObject obj in _objects) {
			obj.renderer.enabled = false;
		}
	}
}
