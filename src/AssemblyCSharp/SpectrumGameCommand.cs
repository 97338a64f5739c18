using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// A piece of game logic run over frames: begin once, execute every update until complete, then
	/// end.
	/// </summary>
	public class SpectrumGameCommand {
		protected Spectrum _game;
		protected bool _complete = false;

		public void initializeWith(Spectrum game) {
			_game = game;
		}

		public virtual void begin() {
			_complete = false;
		}

		public virtual void execute() {
		}

		public virtual void end() {
		}

		/// <summary>
		/// Another boost of the given type was fired while this one runs; returns whether this one
		/// stays in use.
		/// </summary>
		public virtual bool shelf(BoostTypes type) {
			return false;
		}

		public bool isComplete() {
			return _complete;
		}
	}

}
