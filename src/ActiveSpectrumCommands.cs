/*
 * Keeps a list of running game commands: each is begun when added, executed on every update call,
 * and ended and dropped once it reports completion; the finalizer ends any still held.
 */
using System.Collections.Generic;

public class ActiveSpectrumCommands {
	List<AssemblyCSharp.SpectrumGameCommand> _commands;
	public ActiveSpectrumCommands() {
		_commands = new List<AssemblyCSharp.SpectrumGameCommand>();
	}

	~ActiveSpectrumCommands() {
		foreach(AssemblyCSharp.SpectrumGameCommand command in _commands) {
			command.end();
		}
		_commands = null;
	}

	public void addCommand(AssemblyCSharp.SpectrumGameCommand cmd) {
		_commands.Add(cmd);
		cmd.begin();
	}

	public void update() {
		if (_commands.Count == 0)
			return;

		// Finished commands are gathered here and removed after the loop, because removing from a
		// List while enumerating it throws.
		List<AssemblyCSharp.SpectrumGameCommand> toRemove = new List<AssemblyCSharp.SpectrumGameCommand>();
		foreach(AssemblyCSharp.SpectrumGameCommand command in _commands) {
			command.execute();
			if (command.isComplete()) {
				command.end();
				toRemove.Add(command);
			}
		}

		foreach(AssemblyCSharp.SpectrumGameCommand command in toRemove) {
			_commands.Remove(command);
		}
	}
}
