// Stands in for the EZ GUI framework: a button. A press is a SendMessage to its target by the host.
using UnityEngine;

public class EZUIButton : AutoSpriteControlBase
{
	public Color Color = new Color(1f, 1f, 1f, 1f);
}
