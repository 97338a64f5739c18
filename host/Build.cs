// Small builders the scene code shares: GameObjects under a parent, components on new children, sprites.
using UnityEngine;

public static class Build
{
	public static GameObject Node( string name, Transform parent = null )
	{
		GameObject go = new GameObject( name );
		go.transform.parent = parent;
		return go;
	}

	public static T Child<T>( Transform parent, string name ) where T : Component
	{
		return Node( name, parent ).AddComponent<T>();
	}

	/// <summary>A renderer with its own material, for objects whose scripts set a texture or colour.</summary>
	public static Renderer Sprite( GameObject go )
	{
		Renderer r = go.AddComponent<Renderer>();
		r.sharedMaterial = new Material();
		return r;
	}
}
