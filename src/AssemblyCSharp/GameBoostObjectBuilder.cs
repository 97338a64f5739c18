/*
 * Builds a GameBoostObject for a GameBoostTypes value and pairs it with a new command tied to the
 * game: slow motion gets time scale 0.5 for 10 seconds, pause gets an idle command, color bomb
 * gets a color bomb command, and every other type is paired with a null command.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class GameBoostObjectBuilder
	{
		public GameBoostObjectBuilder ()
		{

		}

		public GameBoostObject buildObjectForType(GameBoostTypes type, BoostTypes boostTypeTODODELETEME,Spectrum game) {
			GameBoostObject obj = new GameBoostObject();
			SpectrumGameCommand command = null;
			switch(type) {
			case GameBoostTypes.kGAMEBOOST_SLOWMOTION: 
				command = new SlowTimeSpectrumGameCommand(); 
				command.initializeWith(game);
				SlowTimeSpectrumGameCommand slowTime = (SlowTimeSpectrumGameCommand) command;
				slowTime.setTimeScale(0.5f);
				slowTime.setTimeLimit(10f);
				break;
			case GameBoostTypes.kGAMEBOOST_PAUSE: 
				command = new IdleSpectrumGameCommand(); 
				command.initializeWith(game);
				break;
			case GameBoostTypes.KGAMEBOOST_COLORBOMB:
				command = new ColorBombSpectrumGameCommand();
				command.initializeWith(game);
				break;
			case GameBoostTypes.kGAMEBOOST_EXTRATIME:
				break;
			case GameBoostTypes.kGAMEBOOST_SHUFFLE:
				break;
			default:
				break;
			}
			obj.initializeWith(boostTypeTODODELETEME,command);

		return obj;
		}

	}

}
