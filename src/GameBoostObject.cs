/*
 * Wraps one boost command with its type and a count of in-game uses. fire spends a use and begins
 * the command unless it is already running; update executes it, ends it on completion and returns
 * whether it is still in use; stop ends it without condition.
 */
using UnityEngine;


public class GameBoostObject {
	protected AssemblyCSharp.SpectrumGameCommand _command;
	protected bool _inUse = false;
	private BoostTypes _type;
	private int _inGameUsesRemaining = 1;
	public GameBoostObject() {
	}

	public void initializeWith(BoostTypes type, AssemblyCSharp.SpectrumGameCommand command) {
		_type = type;
		_command = command;
		_inUse = false;
	}

	public AssemblyCSharp.SpectrumGameCommand getCommand() {
		return _command;
	}

	public int inGameUsesRemaining {
		get { return _inGameUsesRemaining; }
		set { _inGameUsesRemaining = value; }
	}
	
	public bool isInUse() {
		return _inUse;
	}

	public BoostTypes getType() {
		return _type;
	}

	public virtual bool update() {
		_command.execute();
		if (_command.isComplete()) {
			_inUse = false;
			_command.end();
		}
		return _inUse;
	}

	public bool finishedAllExecutions() {
		// With the default of 1, a single fire uses it up.
		return _inGameUsesRemaining <= 0;
	}

	public void fire() {
		if (_inUse)
			return;
	
		_inGameUsesRemaining--;
		_inUse = true;
		_command.begin ();
	}

	public void pause(BoostTypes type) {
		// The command's shelf result decides whether the boost stays in use.
		_inUse = _command.shelf(type);
	}

	public void stop() {
		_inUse = false;
		_command.end();
	}
}
