using UnityEngine;
using System.Collections;

/// <summary>
/// The camera flash: a pulse shows the object fully lit and fades it out over pulseTime.
/// </summary>
public class Pulses : MonoBehaviour
{
	public float pulseTime = 0.5f;
	
	public void Pulse()
	{
		StopCoroutine("Fade");
		StartCoroutine("Fade");
	}
	
	IEnumerator Fade()
	{
		for(float time = 0f; time < pulseTime; time += Time.deltaTime)
		{
			SetAlpha(1f - time / pulseTime);
			yield return null;
		}
		SetAlpha(0f);
	}
	
	void SetAlpha(float alpha)
	{
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}
}
