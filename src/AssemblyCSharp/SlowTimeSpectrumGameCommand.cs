using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// Slow motion: game time runs at the set scale until the time limit has passed.
	/// </summary>
	public class SlowTimeSpectrumGameCommand : PauseSpectrumGameCommand {
		public SlowTimeSpectrumGameCommand() {
		}
	}

}
