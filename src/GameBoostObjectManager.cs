/*
 * Keeps the boosts equipped for a game, indexed by slot, plus the subset currently running. Firing
 * begins a boost's command and runs one update at once; only boosts still active after that join
 * the executing list, which update advances on every call and prunes. The last-hurrah helpers fire
 * the first available boost of one type.
 */
using System.Collections.Generic;

public class GameBoostObjectManager {
	private List<GameBoostObject> _boostObjects = new List<GameBoostObject>();
	private List<GameBoostObject> _executingBoostObjects = new List<GameBoostObject>();
	public GameBoostObjectManager() {
	}

	/// <summary>
	/// The finalizer ends any running boosts before emptying both lists.
	/// </summary>
	~GameBoostObjectManager() {
		clearActiveBoosts();
		_boostObjects.RemoveRange(0, _boostObjects.Count);
		_executingBoostObjects.RemoveRange(0, _executingBoostObjects.Count);
	}

	public void addObject(GameBoostObject obj) {
		_boostObjects.Add (obj);
	}

	public void removeObject(GameBoostObject obj) {
		_boostObjects.Remove (obj);
	}

	public void addAndFireTemporaryBoost(GameBoostObject obj) {
		obj.fire ();
		bool active = obj.update ();
		if (active) {
			_executingBoostObjects.Add (obj);
		}
	}

	public void update() {
		// Finished boosts are removed after the loop, because a List cannot change while it is
		// being enumerated.
		List<GameBoostObject> objectsToRemove = new List<GameBoostObject>();
		foreach(GameBoostObject obj in _executingBoostObjects) {
			bool isActive = obj.update();
			if (!isActive) {
				objectsToRemove.Add (obj);
			}
		}
		foreach(GameBoostObject obj in objectsToRemove) {
			_executingBoostObjects.Remove(obj);
		}
	}

	/// <summary>
	/// An index past the list counts as finished, so an empty slot reads as used up.
	/// </summary>
	public bool didBoostFinishAllExecutions(int i) {
		if (_boostObjects.Count <= i) {
			return true;
		}
		GameBoostObject obj = _boostObjects[i];
		return obj.finishedAllExecutions ();
	}

	/// <summary>
	/// i must be a valid index, since the list indexer throws otherwise; NULL is returned when no
	/// uses remain or the boost is already running.
	/// </summary>
	public BoostTypes fireBoost(int i) {
		GameBoostObject boostObject = _boostObjects[i];
		if (boostObject.finishedAllExecutions())
			return BoostTypes.NULL;
		if (boostObject.isInUse())
			return BoostTypes.NULL;

		boostObject.fire();
		bool active = boostObject.update();
		if (active) {
			_executingBoostObjects.Add(boostObject);
		}

		return boostObject.getType();
    }

	/// <summary>
	/// Tries each ACTIVE_PAUSE boost in slot order and returns true on the first one that fires.
	/// </summary>
	public bool fireNextPreLastHurrahBoost()
	{
		for (int i=0; i <_boostObjects.Count; i++)
		{
			BoostTypes theBoost = _boostObjects[i].getType();
			if (theBoost != BoostTypes.ACTIVE_PAUSE)
			{
				continue;
			}
		
			if (fireBoost(i) != BoostTypes.NULL)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Same search as above, but for ACTIVE_COLORBOMB boosts.
	/// </summary>
	public bool fireNextLastHurrahBoost()
	{
		for (int i=0; i <_boostObjects.Count; i++)
		{
			BoostTypes theBoost = _boostObjects[i].getType();
			if (theBoost != BoostTypes.ACTIVE_COLORBOMB)
			{
				continue;
			}
			
			if (fireBoost(i) != BoostTypes.NULL)
			{
				return true;
			}
		}
		
		return false;
	}

	public void clearActiveBoosts() {
		foreach (GameBoostObject active in _executingBoostObjects) {
			active.stop ();
		}
		_executingBoostObjects.Clear ();
	}

	/// <summary>
	/// Returns the command of the first boost with that type, or null if none matches.
	/// </summary>
	public AssemblyCSharp.SpectrumGameCommand getCommandByType(BoostTypes type) {
		foreach (GameBoostObject obj in _boostObjects) {
			if (obj.getType() == type) {
				return obj.getCommand ();
			}
		}
		
		return null;
	}
}
