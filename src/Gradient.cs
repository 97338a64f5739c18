using UnityEngine;

/// <summary>
/// Full-screen overlay whose colour the menu fades to black before loading a scene.
/// </summary>
public class Gradient : MonoBehaviour
{
	public void SetColors(Color[] colors)
	{
		renderer.material.color = colors[0];
	}
}
