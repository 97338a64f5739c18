/*
 * Fades a GameObject's material alpha from 1 to 0 while scaling it uniformly from a start scale to
 * an end scale over fadeTime, advanced by update with a time step supplied by the caller.
 */
using UnityEngine;

public class GameObjectFadeAndScaleCommand {
	GameObject _object;
	float _fadeTime, _startScale, _endScale;
	float _timeElapsed;
	bool _completed;
	public GameObjectFadeAndScaleCommand(GameObject obj, float fadeTime, float startScale, float endScale) {
		_object = obj;
		_fadeTime = fadeTime;
		_startScale = startScale;
		_endScale = endScale;
		_timeElapsed = 0f;
		_completed = false;

		_object.renderer.transform.localScale = new Vector3(_startScale,_startScale,_startScale);
	}

	public void update(float dt) {
		_timeElapsed += dt;
		_completed = _timeElapsed >= _fadeTime;

		// With fadeTime 2 and elapsed 0.5, lerp is 0.25, alpha 0.75 and the scale is a quarter of
		// the way to the end; once elapsed reaches fadeTime, lerp stays at 1.
		float lerp = _completed ? 1.0f : _timeElapsed / _fadeTime;
		// update alpha
		Color newAlpha = _object.renderer.material.color;
		newAlpha.a = 1.0f - lerp;
		_object.renderer.material.color = newAlpha;

		// update scale
		float scale = _startScale + (_endScale - _startScale) * lerp;
		_object.renderer.transform.localScale = new Vector3(scale,scale,scale);
	}

	public bool isCompleted() {
		return _completed;
	}
}
