/*
 * Base for custom turn logic: subclasses override UpdateTurnState, and beginState by default
 * builds the grid and ignores BuildGrid's result.
 */
using UnityEngine;

public class CustomTurnState : MonoBehaviour
{
	public virtual void UpdateTurnState()
	{
		Debug.LogWarning("Must override this function!");
	}

	public virtual bool BuildGrid()
	{
		return true;
	}
			
	public virtual TurnState getStartTurnState()
	{
		return Spectrum.instance.turnState;
	}

	public virtual void beginState()
	{
		BuildGrid();
	}

}
