// Stands in for the EZ GUI framework: a text label.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
