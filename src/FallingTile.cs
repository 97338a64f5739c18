/*
 * Tracks one tile falling toward a destination cell. The constructor switches the tile to fall
 * behavior and fixes its start time, starting speed, acceleration and cap, each multiplied by the
 * game's tileFallRate, with a separate starting rate when an explosion lies below.
 */
using UnityEngine;

public class FallingTile
{
	public Tile tile;
	public Coord destination;
	public bool explosionBelow = false;

	private float _startTime;
	private float _initialSpeed;
	private float _fallAcceleration;
	private float _maxFallRate;

	public FallingTile(Tile tile_, Coord destination_, bool explosionBelow_)
	{
		tile = tile_;
		tile.currentBehavior = IdleBehavior.Fall;
		destination = destination_;
		explosionBelow = explosionBelow_;
		
		float fallRateGlobal = Spectrum.instance.tileFallRate;
		_startTime = Time.time;
		// The bomb starting rate is used when explosionBelow is set.
		_initialSpeed = fallRateGlobal * (explosionBelow ? SpectrumGlobalRules.instance.fallRateBomb : SpectrumGlobalRules.instance.fallRate);
		_fallAcceleration = fallRateGlobal * SpectrumGlobalRules.instance.fallAcceleration;
		_maxFallRate = fallRateGlobal * SpectrumGlobalRules.instance.maxFallRate;
	}
	
	public float fallVelocity
	{
		get {
			float elapsedTime = Time.time - _startTime;
			// Speed grows linearly with elapsed time and is capped, e.g. initial 2,
			// acceleration 4, 0.5s gives 2 + 4·0.5 = 4.
			float speed = _initialSpeed + _fallAcceleration * elapsedTime;
			// The cap holds once reached; with a maximum of 3 the example above returns 3.
			return (speed > _maxFallRate ? _maxFallRate : speed);
		}
	}
}
