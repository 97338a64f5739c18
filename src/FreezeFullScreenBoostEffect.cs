/*
 * Full-screen freeze overlay made of left, right and top pieces. setup places the side pieces at
 * the screen edges and makes all three transparent, show makes them opaque at once, and hide fades
 * them to transparent before the base hide disables every child renderer. Fade steps reschedule
 * themselves through Invoke and measure progress against realtimeSinceStartup.
 */
using UnityEngine;

public class FreezeFullScreenBoostEffect : FullScreenBoostEffect {
	public GameObject _left;
	public GameObject _right;
	public GameObject _top;
	
	private Material _leftMaterial;
	private Material _rightMaterial;
	private Material _topMaterial;

	private float _fadeTime;
	private float _progress;

	/// <summary>
	/// Fade lasts a quarter of a second, stepped every 0.05 real seconds (every frame while
	/// Time.timeScale is 0).
	/// </summary>
	private static float _fadeDuration = 0.25f;
	
	void setAlphaForMat(Material mat, float alpha) {
		Color c = mat.color;
		c.a = alpha;
		mat.color = c;
	}
	
	void updateAlphaLerpWithMaterial(float alpha, float beginAlpha, Material mat) {
		Color c = mat.color;
		// Progress is clamped to the duration; at progress 0.125 of 0.25, a fade from 1 to 0 gives
		// alpha 0.5.
		c.a = beginAlpha + (Mathf.Clamp01(_progress / _fadeDuration) * (alpha - beginAlpha));
		mat.color = c;		
	}
	
	void updateAlphaLerp(float alpha, float beginAlpha) {
		// Each step also advances the fade start reference by the frame's deltaTime.
		_fadeTime += Time.deltaTime;
		updateAlphaLerpWithMaterial(alpha, beginAlpha, _leftMaterial);
		updateAlphaLerpWithMaterial(alpha, beginAlpha, _rightMaterial);
		updateAlphaLerpWithMaterial(alpha, beginAlpha, _topMaterial);
	}
	
	void fadeIn() {
		_progress = Time.realtimeSinceStartup - _fadeTime;
		updateAlphaLerp(1f, 0f);
		if (_progress <= _fadeDuration) 
			Invoke("fadeIn", 0.05f * Time.timeScale);
	}

	void fadeOut() {
		_progress = Time.realtimeSinceStartup - _fadeTime;
		updateAlphaLerp(0f, 1f);
		// The last step runs past the duration with alpha clamped to its end value, then base.hide
		// disables the renderers.
		if (_progress <= _fadeDuration) 
			Invoke("fadeOut", 0.05f * Time.timeScale);
		else
			base.hide();
	}

	protected override void setup ()
	{
		// Left
		base.setup();
		{
			Vector3 bounds = _left.renderer.bounds.size;
			// The left piece sits at the left screen edge, moved inward by 35 percent of its
			// width; the right piece is moved inward by 10 percent.
			_left.transform.localPosition = new Vector3(-Rendering.screenWidth / 2f + (bounds.x * 0.35f), _left.transform.localPosition.y, _left.transform.localPosition.z);
		}
		{
			Vector3 bounds = _right.renderer.bounds.size;
			_right.transform.localPosition = new Vector3(Rendering.screenWidth / 2f - (bounds.x * 0.1f), _right.transform.localPosition.y, _right.transform.localPosition.z);
		}
		// Renderer.material gives each piece its own material instance, so alpha changes affect
		// only that piece.
		_leftMaterial = _left.renderer.material;
		_rightMaterial = _right.renderer.material;
		_topMaterial = _top.renderer.material;
		setAlphaForMat(_leftMaterial, 0f);
		setAlphaForMat(_rightMaterial, 0f);
		setAlphaForMat(_topMaterial, 0f);
	}

	public override void show ()
	{
		base.show ();
		// show sets full opacity at once with no fade-in.
		setAlphaForMat(_leftMaterial, 1f);
		setAlphaForMat(_rightMaterial, 1f);
		setAlphaForMat(_topMaterial, 1f);
	}

	public override void hide ()
	{
		// The start time is recorded before the first step, so fadeOut starts at progress 0.
		_fadeTime = Time.realtimeSinceStartup;
		fadeOut();
	}
}
