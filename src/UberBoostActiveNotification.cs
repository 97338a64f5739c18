/*
 * Shows an active uber boost by swapping the icon's texture and setting its message.
 */
using UnityEngine;

public class UberBoostActiveNotification : MonoBehaviour
{
	public GameObject icon;
	public SpriteText text;

	public void updateWith(Texture2D iconTex, string msg) {
		icon.renderer.material.mainTexture = iconTex;
		text.Text = msg;
	}
}
