/*
 * Replaces Time.timeScale for the life of a boost and ends after a limit measured with
 * realtimeSinceStartup, so the timer itself ignores the scale it sets. begin saves the old scale
 * and shows an optional effect; end restores that scale and hides the effect.
 */
using UnityEngine;
namespace AssemblyCSharp
{
	public class PauseSpectrumGameCommand : SpectrumGameCommand {
		protected float _initialTime = 0;
		/// <summary>
		/// Left at 0 unless setTimeScale is called, so begin freezes game time by default.
		/// </summary>
		protected float _timeScale = 0;
		protected float _oldTimeScale;
		protected FullScreenBoostEffect _boostEffect = null;
		protected bool _isGamePaused = false;
		/// <summary>
		/// Time limit in real seconds, 5 unless setTimeLimit changes it.
		/// </summary>
		public float _timeCounter = 5;
		protected float _prevTime = 0;

		public PauseSpectrumGameCommand() {
		}

		public void setTimeScale(float scale) {
			_timeScale = scale;
		}

		public void setTimeLimit(float time) {
			_timeCounter = time;
		}

		public void setBoostEffect(FullScreenBoostEffect effect) {
			_boostEffect = effect;
		}

		public override void begin ()
		{
			AudioManager.Play("boost_freeze_time");
			_game._turnStartedAt = Time.time;
			_initialTime = Time.realtimeSinceStartup;
			_oldTimeScale = Time.timeScale;
			Time.timeScale = _timeScale;
			_complete = false;
			if (_boostEffect)
				_boostEffect.show();

			_isGamePaused = false;
		}

		public override void execute ()
		{
			// update the game
			_isGamePaused = _game.isPaused();
			if (_isGamePaused) {
				// While paused the start time moves forward so elapsed time stays at its last
				// value: elapsed 2, start 7, now 10 gives diff 3 minus 2 = 1, start 8, elapsed
				// back to 2.
				float diff = Time.realtimeSinceStartup - _initialTime;
				// remove amount of time left to play until we're finished paused
				diff -= (_prevTime);
				_initialTime += diff;
			} else if (_isGamePaused == false && (Time.realtimeSinceStartup - _initialTime) >= _timeCounter) {
				_complete = true;
			}
			_prevTime = Time.realtimeSinceStartup - _initialTime;
		}

		public override void end ()
		{
			base.end ();
			AudioManager.Play("boost_freeze_time_resume");
			Time.timeScale = _oldTimeScale;
			if (_boostEffect)
				_boostEffect.hide();
		}

		/// <summary>
		/// A color bomb zeroes the start time, so the next unpaused execute measures from app
		/// startup and completes once that exceeds the limit; it returns true to stay in use, and
		/// other types return false.
		/// </summary>
		public override bool shelf (BoostTypes type)
		{
			switch(type) {
			case BoostTypes.ACTIVE_COLORBOMB: 
				_initialTime = 0;
				return true;
			default: break;
			}

			return false;
		}
	}

}
