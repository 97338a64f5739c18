using UnityEngine;
namespace AssemblyCSharp
{
	/// <summary>
	/// Freeze that also ends early once a selection of three or more tiles is finished.
	/// </summary>
	public class IdleSpectrumGameCommand : PauseSpectrumGameCommand {
		bool _isSelecting;
		public IdleSpectrumGameCommand() {
		}

		public override void begin ()
		{
			base.begin ();
			_isSelecting = false;
		}

		public override void execute ()
		{
			base.execute ();
			// if we're selecting, we'll wait for the selection to finish
			if (_game.isBuildingSelection && _game.currentSelection.length >= 3) {
				_isSelecting = true;
			} else if (_isSelecting) { // selection is completed and we were selecting
				_complete = true;
			}
		}
	}

}
