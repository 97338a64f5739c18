// Stands in for the EZ GUI framework: a button. Press does what a finger's tap does: it sends the
// inspector's methodToInvoke to the object of scriptWithMethodToInvoke.
using UnityEngine;

public class EZUIButton : AutoSpriteControlBase
{
	public Color Color = new Color(1f, 1f, 1f, 1f);
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public void Press()
	{
		scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke);
	}
}
