// Stands in for the EZ GUI framework: a sprite sized in world units.
using UnityEngine;

public class AutoSpriteBase : MonoBehaviour
{
	public float width;
	public float height;

	public void UpdateCamera()
	{
		// Nothing is drawn here, so the size stays as width and height hold it.
	}
}
