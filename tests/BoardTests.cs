// The match board and the in-match boosts (board): the "Match" scene as the host builds it.
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class BoardTests
{
	[Fact]
	public void StartBoostsEquippedOnTheBoostScreenTakeEffectOnTheMatchBoard()
	{
		TestGame.StartToMainMenu();
		FlowManager.instance.pushBoostScreen();
		EngineHost.Frame();
		float extraTime = PlayerData.instance.currentExtraGameTime;
		BoostManager b = BoostManager.instance;
		foreach( BoostTableCell cell in b.itemScrollList.GetComponentsInChildren<BoostTableCell>().Where( c => c.type == BoostTypes.START_BOMB || c.type == BoostTypes.START_EXTRA_TIME ) )
			cell.SendMessage( "userSelectedButton" );
		Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.START_BOMB, BoostTypes.START_EXTRA_TIME }, b.activeBoostsManager.slots.Select( s => s.type ) );
		b.OnPlayButtonPressed();
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match" ) );
		EngineHost.Frame();

		Tile[] tiles = Spectrum.instance.grid.GetAllTiles();
		Assert.Single( tiles, t => t.type == TileType.DestroyNeighbors );
		Assert.True( tiles.GroupBy( t => t.type ).Max( g => g.Count() ) >= 30 );
		Assert.Equal( extraTime + 30f, PlayerData.instance.currentExtraGameTime );
		TestGame.AssertNoExceptions();
	}
}
