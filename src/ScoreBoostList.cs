using UnityEngine;

/// <summary>
/// A row of boost icons on the completion screen, laid out left to right in the order added.
/// </summary>
public class ScoreBoostList : MonoBehaviour
{
	public GameObject iconPrefab;
	public float iconSpacing = 60f;
	public float uberIconScale = 1.25f;
	
	private int _count;
	
	public void addBoost(Texture2D texture, bool isUberBoost)
	{
		GameObject icon = Instantiate(iconPrefab) as GameObject;
		icon.renderer.material.mainTexture = texture;
		
		float scale = isUberBoost ? uberIconScale : 1f;
		icon.transform.parent = transform;
		icon.transform.localPosition = new Vector3(_count * iconSpacing, 0f, -1f);
		icon.transform.localScale = new Vector3(scale, scale, scale);
		
		_count++;
	}
}
