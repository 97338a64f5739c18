// The match board and the in-match boosts (board): the "Match" scene as the host builds it.
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class BoardTests
{
	/// <summary>
	/// Starts from the main menu and fixes UnityEngine.Random's seed before the "Match" scene
	/// loads, so random draws while the board is built repeat from run to run; the one frame lets
	/// the scene's objects start before Spectrum.instance is read.
	/// </summary>
	static Spectrum Match()
	{
		TestGame.StartToMainMenu();
		Random.seed = 7;
		EngineHost.LoadScene( "Match" );
		EngineHost.Frame();
		return Spectrum.instance;
	}

	static void Activate( Spectrum s, BoostTypes type, int uses = 1 )
	{
		Boost boost = new GameObject( type.ToString() ).AddComponent<Boost>();
		boost.type = type;
		boost.inGameUseCount = uses;
		boost.Activate( s );
	}

	static int Count( Spectrum s, TileType type ) { return s.grid.GetAllTiles().Count( t => t.type == type ); }

	/// <summary>
	/// Cells are (x, y) with y counting upward: the falling test below expects the tile from (0, 1)
	/// to take cell (0, 0) once that cell is destroyed.
	/// </summary>
	static Tile At( Spectrum s, int x, int y ) { return s.grid.GetTile( new Coord( x, y ) ); }

	/// <summary>
	/// Reads the arguments as x, y pairs (an odd last value is ignored), recolours the tiles
	/// already in those cells and returns them in argument order, ready to swipe as one chain;
	/// Typed(s, Red, 0, 0, 0, 1, 0, 2) gives three red tiles up column 0.
	/// </summary>
	static Tile[] Typed( Spectrum s, TileType type, params int[] xy )
	{
		Tile[] tiles = new Tile[xy.Length / 2];
		for( int i = 0; i < tiles.Length; i++ )
			( tiles[i] = At( s, xy[2 * i], xy[2 * i + 1] ) ).type = type;
		return tiles;
	}

	static void Swipe( params Tile[] tiles ) { TestGame.Swipe( tiles ); }

	[Fact]
	public void AMatchPlayedByTouchWithStartBoostsEndsOnTheCompletionScreenWithItsScore()
	{
		TestGame.StartToMainMenu();
		FacebookFacade.instance.LoginWithReadPermissions();
		// The final score is also checked against FacebookHighscores, so the login must give a
		// user id before play starts.
		Assert.True( EngineHost.RunUntil( () => FacebookHighscores.instance.currentUserID != string.Empty ) );
		EngineHost.RunSeconds( 2f );
		TestGame.Press( "Boosts Button", "Play Screen" );
		BoostManager b = BoostManager.instance;
		// Pressing these two cells equips only START_BOMB and START_EXTRA_TIME; the asserts below
		// look for their effects, one bomb tile and a 90 s clock.
		foreach( BoostTableCell cell in b.itemScrollList.GetComponentsInChildren<BoostTableCell>().Where( c => c.type == BoostTypes.START_BOMB || c.type == BoostTypes.START_EXTRA_TIME ) )
			cell.button.GetComponent<EZUIButton>().Press();
		TestGame.Press( "Play Button", "Equip Screen" );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match" ) );
		EngineHost.Frame();
		Spectrum s = Spectrum.instance;
		int coins = PlayerData.instance.coins;
		Assert.Equal( 90f, s.timeLeft, 0 );
		Assert.Equal( 0f, PlayerData.instance.currentExtraGameTime );

		Tile bomb = Assert.Single( s.grid.GetAllTiles(), t => t.type == TileType.DestroyNeighbors );
		Coord c = s.grid.CoordOf( bomb );
		// The block is the bomb's cell and its neighbours one step away, diagonals included: 9
		// tiles in the middle of the board, 6 on an edge, 4 in a corner, each scoring 1000.
		Tile[] around = s.grid.GetAllTiles().Where( t => Mathf.Abs( s.grid.CoordOf( t ).x - c.x ) <= 1 && Mathf.Abs( s.grid.CoordOf( t ).y - c.y ) <= 1 ).ToArray();
		// Two other tiles of the block are made purple so purple, bomb, purple is a chain of three
		// with the bomb joining as a special; both touch the bomb, so the chain is connected.
		Tile[] pair = around.Where( t => t != bomb ).Take( 2 ).ToArray();
		pair[0].type = pair[1].type = TileType.Purple;
		Swipe( pair[0], bomb, pair[1] );
		// Comparing with == uses Unity's null check, which is true for destroyed objects too.
		Assert.All( around, t => Assert.True( t == null ) );
		int score = 1000 * around.Length;
		Assert.Equal( score, s.score );

		Swipe( Typed( s, TileType.Red, 0, 0, 0, 1, 0, 2 ) );
		Swipe( Typed( s, TileType.Blue, 2, 0, 2, 1, 2, 2, 2, 3, 2, 4 ) );
		Swipe( Typed( s, TileType.Green, 4, 0, 4, 1 ) );
		// The red 3 and blue 5 tiles score 8 × 1000 = 8000; the two green tiles fall short of the
		// three a chain needs and score nothing.
		score += 8000;
		Assert.Equal( score, s.score );

		// The match runs out its own clock; RunUntil hands its result to Assert.True, so the test
		// fails if the menu never loads.
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Main Menu" ) );
		Assert.Equal( coins + 100, PlayerData.instance.coins );
		Assert.Equal( userAppLocation.kUserIn_FrontEnd, ApplicationState.currentUserLocationInApplication );
		EngineHost.RunSeconds( 5f );
		Assert.Equal( "Completion Screen", FlowManager.instance.currentPanelName );
		Assert.Equal( score.ToString( "n0" ), UnityEngine.Object.FindObjectOfType<CompletionMenu>().detailValueText.Text );
		Assert.Equal( score, SpectrumGlobalRules.instance.lastScore );
		Assert.Equal( score, FacebookHighscores.allTimeHighScore );
		// The server logs each request's query fields; the score arrives there as plain digits,
		// while the completion screen shows it with group separators ("n0").
		Assert.Contains( Game.server.log, q => q["action"] == "post_score" && q["score"] == score.ToString() );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void AChainJoinsNeighboursOfItsColourAndSpecialsAndNeedsThree()
	{
		Spectrum s = Match();
		Tile[] red = Typed( s, TileType.Red, 0, 0, 1, 1, 3, 1, 3, 2 );
		Tile blue = Typed( s, TileType.Blue, 2, 2 )[0];
		Tile special = Typed( s, TileType.CoinSmall, 2, 1 )[0];
		// The chain is driven by the tiles' own mouse messages: down on (0, 0), entering six
		// tiles, then up.
		red[0].SendMessage( "OnMouseDown" );
		foreach( Tile tile in new[] { red[1], red[2], blue, red[0], special, red[3] } )
			tile.SendMessage( "OnMouseEnter" );
		// Traced: (1, 1) joins as a diagonal red neighbour; (3, 1) is two columns away and is
		// passed over; blue (2, 2) is the wrong colour; (0, 0) is already in; the coin at (2, 1)
		// joins whatever its colour; (3, 2) touches the coin and joins, while (3, 1) touched it
		// too but came before it.
		Assert.Equal( new[] { red[0], red[1], special, red[3] }, s.currentSelection.tiles );
		red[0].SendMessage( "OnMouseUp" );
		Assert.Equal( SelectionState.Selected, s.selectionState );
		EngineHost.Frame();
		// Four tiles at 1000 each, scored once a frame has run after the release.
		Assert.Equal( 4000, s.score );

		Tile[] two = Typed( s, TileType.Green, 5, 5, 5, 6 );
		// A chain of two is dropped: the selection empties, the score stays and both tiles live on
		// (Assert.True(t) uses Unity's bool conversion, false for destroyed objects).
		Swipe( two );
		Assert.Equal( 0, s.currentSelection.length );
		Assert.Equal( 4000, s.score );
		Assert.All( two, t => Assert.True( t ) );
	}

	[Fact]
	public void SpecialTilesInAChainAddTimeCoinsAndSlowTheClock()
	{
		Spectrum s = Match();
		int coins = PlayerData.instance.coins;
		float time = s.timeLeft;
		// A chain made only of special tiles still counts as three: 3000 points, one coin, half
		// speed and five more seconds.
		Swipe( Typed( s, TileType.ExtraTime, 0, 0 )[0], Typed( s, TileType.CoinSmall, 0, 1 )[0], Typed( s, TileType.SlowTime, 0, 2 )[0] );
		Assert.Equal( 3000, s.score );
		Assert.Equal( coins + 1, PlayerData.instance.coins );
		Assert.Equal( 0.5f, Time.timeScale );
		// The clock gains 5 s less one 1/30 s frame.
		Assert.Equal( time + 5f - 1f / 30, s.timeLeft, 2 );
		EngineHost.RunSeconds( 2f );
		// At half speed two seconds cost the clock only one.
		Assert.Equal( time + 4f - 1f / 30, s.timeLeft, 2 );
		TestGame.AssertNoExceptions();
		// Time.timeScale is global state that the slow-time tile changed, so the active boosts are
		// cleared before the test returns.
		s.gameBoosts.clearActiveBoosts();
	}

	[Fact]
	public void BoostButtonsFireTheirChargesAndTheRestGoOffWhenTimeRunsOut()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.ACTIVE_PAUSE, 2 );
		Activate( s, BoostTypes.ACTIVE_COLORBOMB, 2 );
		GameObject.Find( "ColorBomb Button" ).GetComponent<EZUIButton>().Press();
		// Read before the frame that scores the colour bomb's selection, at 1000 per tile.
		int score = 1000 * s.currentSelection.length;
		EngineHost.Frame();
		Assert.Equal( score, s.score );
		GameObject.Find( "Pause Button" ).GetComponent<EZUIButton>().Press();
		Assert.Equal( 0f, Time.timeScale );
		// The pause lasts five real seconds, so six seconds end it.
		EngineHost.RunSeconds( 6f );
		Assert.Equal( 1f, Time.timeScale );

		SpectrumGlobalRules.instance.activeMegaBomb = true;
		// With the mega bomb rule on and the clock at 0, the end of the match is expected to fire
		// the remaining charges; the pause's second charge is why the scale reads 0 on the next
		// frame.
		s.timeLeft = 0f;
		EngineHost.Frame();
		Assert.Equal( 0f, Time.timeScale );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Main Menu", 300 ) );
		Assert.True( s.gameBoosts.didBoostFinishAllExecutions( 0 ) && s.gameBoosts.didBoostFinishAllExecutions( 1 ) );
		Assert.InRange( SpectrumGlobalRules.instance.lastScore, score + 49000, score + 96000 );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void EachBoostInjectsItsTileKeepingTheOthersOrSetsItsRule()
	{
		Spectrum s = Match();
		var injected = new Dictionary<BoostTypes, TileType>
		{
			{ BoostTypes.START_BOMB, TileType.DestroyNeighbors }, { BoostTypes.START_ROW, TileType.DestroyRow },
			{ BoostTypes.START_COLUMN, TileType.DestroyColumn }, { BoostTypes.START_FOUR_WAY, TileType.DestroyFourWay },
			{ BoostTypes.START_TIME_TILE, TileType.ExtraTime }, { BoostTypes.ACTIVE_SLOWMOTION, TileType.SlowTime },
			{ BoostTypes.START_COIN, TileType.CoinSmall }
		};
		// Each START boost and slow motion puts one of its tile on the board; a count of exactly 1
		// each after all are in means none replaced another's tile.
		foreach( BoostTypes type in injected.Keys )
			Activate( s, type );
		Activate( s, BoostTypes.START_LONG_CHAINS );
		foreach( TileType tile in injected.Values )
			Assert.Equal( 1, Count( s, tile ) );
		// Colours are the tile types up to GoldChain in enum order; START_LONG_CHAINS is expected
		// to leave one of them covering at least 30 cells.
		Assert.Contains( s.grid.GetAllTiles().GroupBy( t => t.type ), g => g.Key <= TileType.GoldChain && g.Count() >= 30 );

		foreach( BoostTypes type in new[] { BoostTypes.CHAIN_BOMBS, BoostTypes.FIRE_ORANGE, BoostTypes.COIN_MULTIPLIER, BoostTypes.TIME_MULTIPLIER, BoostTypes.RANDOM } )
			Activate( s, type );
		SpectrumGlobalRules rules = SpectrumGlobalRules.instance;
		Assert.True( rules.activeUberBomb && rules.activeFireFruit );
		Assert.Equal( 2, rules.coinReward );
		Assert.Equal( 15, rules.timeTileReward );
		// RANDOM sets no rule and only logs a warning.
		Assert.True( TestGame.Logged( "[Warning] Boost with unhandled type [RANDOM]" ) );
	}

	[Fact]
	public void PauseFreezesTheBoardWithItsEffectForFiveRealSecondsNotCountingAppPauses()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.ACTIVE_PAUSE, 2 );
		FreezeFullScreenBoostEffect effect = EngineHost.Find<FreezeFullScreenBoostEffect>();
		Assert.False( effect._top.renderer.enabled );

		// FireGameBoost returns the type it fired, or NULL when nothing fires.
		Assert.Equal( BoostTypes.ACTIVE_PAUSE, s.FireGameBoost( 0 ) );
		Assert.Equal( 0f, Time.timeScale );
		Assert.True( effect._left.renderer.enabled && effect._top.renderer.enabled );
		Tile above = At( s, 0, 1 );
		s.DestroyTileAt( new Coord( 0, 0 ) );
		EngineHost.RunFrames( 60 );
		// After 60 frames the tile above the destroyed cell is still drawn one cell up, so nothing
		// falls while frozen.
		Assert.Equal( 1f, above.transform.localPosition.y );
		// The second charge is refused while the first freeze holds.
		Assert.Equal( BoostTypes.NULL, s.FireGameBoost( 0 ) );

		EngineHost.Pause( true );
		EngineHost.RunFrames( 90 );
		EngineHost.Pause( false );
		// Counting frames at 1/30 s: 60 + 88 = 148 frames leave it frozen, the 90 frames of app
		// pause not counted, and 151 free it, so the freeze lasts 150 frames, five seconds.
		EngineHost.RunFrames( 88 );
		Assert.Equal( 0f, Time.timeScale );
		EngineHost.RunFrames( 3 );
		Assert.Equal( 1f, Time.timeScale );
		EngineHost.RunFrames( 30 );
		// Thirty frames later the effect has faded and the tile above has fallen to y 0.
		Assert.False( effect._top.renderer.enabled );
		Assert.Equal( 0f, above.transform.localPosition.y );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void TheFreezeEffectHiddenWhileTheBoardIsStillFrozenFadesOutOnRealTime()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.ACTIVE_PAUSE );
		s.FireGameBoost( 0 );
		FreezeFullScreenBoostEffect effect = EngineHost.Find<FreezeFullScreenBoostEffect>();
		effect.hide();
		// Time.timeScale is still 0 here, so the fade that hides the effect within 15 frames must
		// run on unscaled time.
		EngineHost.RunFrames( 15 );
		Assert.Equal( 0f, Time.timeScale );
		Assert.False( effect._top.renderer.enabled );
		s.gameBoosts.clearActiveBoosts();
	}

	[Fact]
	public void PauseEndsOnceASelectionOfThreeIsFinished()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.ACTIVE_PAUSE );
		s.FireGameBoost( 0 );
		// The selection is built by setting isBuildingSelection and adding tiles directly, not by
		// touch; releasing it with two tiles leaves the freeze on.
		s.isBuildingSelection = true;
		s.currentSelection.FastAddTile( At( s, 0, 0 ) );
		s.currentSelection.FastAddTile( At( s, 0, 1 ) );
		EngineHost.Frame();
		s.isBuildingSelection = false;
		EngineHost.Frame();
		Assert.Equal( 0f, Time.timeScale );

		s.isBuildingSelection = true;
		s.currentSelection.FastAddTile( At( s, 0, 2 ) );
		EngineHost.Frame();
		// A third tile alone does not end the freeze; finishing the selection of three does.
		Assert.Equal( 0f, Time.timeScale );
		s.isBuildingSelection = false;
		EngineHost.Frame();
		Assert.Equal( 1f, Time.timeScale );
	}

	[Fact]
	public void ColourBombSelectsTheCommonestColourLowestOnATieAndEndsAFreeze()
	{
		Spectrum s = Match();
		Tile[] tiles = s.grid.GetAllTiles();
		TileType[] colours = { TileType.Red, TileType.Orange, TileType.Yellow, TileType.Green, TileType.Blue, TileType.Purple };
		int[] counts = { 9, 10, 10, 9, 5, 5 };
		// Fills the tiles in grid order with runs of 9, 10, 10, 9, 5, 5 (48 in all): tiles 0-8
		// red, 9-18 orange, 19-28 yellow and so on; n counts within a run and c moves to the next
		// colour when n reaches the run's length.
		for( int i = 0, c = 0, n = 0; i < tiles.Length; i++, n++ )
		{
			if( n == counts[c] ) { c++; n = 0; }
			tiles[i].type = colours[c];
		}
		Activate( s, BoostTypes.ACTIVE_PAUSE );
		Activate( s, BoostTypes.ACTIVE_COLORBOMB );
		// The bomb ends the freeze by moving its start to time 0, so the app must have run 5 s.
		EngineHost.RunSeconds( 5f );
		s.FireGameBoost( 0 );
		Assert.Equal( BoostTypes.ACTIVE_COLORBOMB, s.FireGameBoost( 1 ) );

		// Orange and yellow tie at 10 and orange, earlier in the list, wins; its whole run is
		// auto-selected.
		Assert.Equal( tiles.Where( t => t.type == TileType.Orange ), s.currentSelection.tiles );
		Assert.True( s.currentSelection.isAutoSelected );
		Assert.Equal( SelectionState.Selected, s.selectionState );
		EngineHost.Frame();
		// Scoring the selection on the next frame also ends the freeze.
		Assert.Equal( 1f, Time.timeScale );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void ShuffleSettlesTheFallsThenGroupsTheColoursAndMovesTilesToTheirCells()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.START_ROW );
		Activate( s, BoostTypes.START_COLUMN );
		s.DestroyTileAt( new Coord( 2, 2 ) );
		EngineHost.Frame();
		// The destroyed cell leaves tiles still falling when the shuffle fires.
		Assert.NotEmpty( s.fallingTiles );
		Activate( s, BoostTypes.ACTIVE_SHUFFLE );
		s.FireGameBoost( 0 );

		Coord d = s.grid.dimensions;
		TileType[] snake = new TileType[d.x * d.y];
		// Lists the board in snake order, column by column with odd columns read top-down, so
		// consecutive entries are always neighbouring cells; with 8 rows, (1, 0) lands at index
		// 15.
		for( int x = 0; x < d.x; x++ )
			for( int y = 0; y < d.y; y++ )
				snake[x * d.y + ( x % 2 == 1 ? d.y - 1 - y : y )] = At( s, x, y ).type;
		TileType[] colourRuns = snake.Where( t => t <= TileType.GoldChain ).ToArray();
		// Counts colour changes along the snake: one fewer than the number of colours means each
		// colour forms a single run.
		Assert.Equal( colourRuns.Distinct().Count() - 1, colourRuns.Skip( 1 ).Where( ( t, i ) => t != colourRuns[i] ).Count() );
		Assert.Equal( 1, Count( s, TileType.DestroyRow ) );

		// Once the falls settle, every tile sits at its own cell's position.
		Assert.True( EngineHost.RunUntil( () => s.fallingTiles.Count == 0, 300 ) );
		for( int x = 0; x < d.x; x++ )
			for( int y = 0; y < d.y; y++ )
				Assert.Equal( new Vector3( x, y, 0 ), At( s, x, y ).transform.localPosition );
	}

	[Fact]
	public void BoardBombThroughActiveCommandsDestroysEveryTileRefillingBetweenHalves()
	{
		Spectrum s = Match();
		Tile[] before = s.grid.GetAllTiles().ToArray();
		ActiveSpectrumCommands commands = new ActiveSpectrumCommands();
		commands.addCommand( new BoardBombSpectrumGameCommand() );
		commands.update();

		// One update swaps every cell for a new tile: none empty, none from before, each with a
		// falling entry marked as exploded below.
		Tile[] after = s.grid.GetAllTiles();
		Assert.DoesNotContain( null, after );
		Assert.Empty( after.Intersect( before ) );
		Assert.Equal( after.Length, s.fallingTiles.Count( f => f.explosionBelow ) );
		EngineHost.Frame();
		// The old tiles compare equal to null only after a frame has run.
		Assert.All( before, t => Assert.True( t == null ) );
	}

	[Fact]
	public void SlowMotionRunsThroughActiveCommandsAtHalfSpeedForTenSeconds()
	{
		Spectrum s = Match();
		GameBoostObject slow = new GameBoostObjectBuilder().buildObjectForType( GameBoostTypes.kGAMEBOOST_SLOWMOTION, BoostTypes.ACTIVE_SLOWMOTION, s );
		ActiveSpectrumCommands commands = new ActiveSpectrumCommands();
		commands.addCommand( slow.getCommand() );
		// At 1/30 s a frame, 300 frames are ten real seconds, not scaled ones (that would take 600
		// at half speed); slow motion still holds at 299 and is over by 301.
		for( int i = 0; i < 299; i++ )
		{
			EngineHost.Frame();
			commands.update();
		}
		Assert.Equal( 0.5f, Time.timeScale );
		for( int i = 0; i < 2; i++ )
		{
			EngineHost.Frame();
			commands.update();
		}
		Assert.Equal( 1f, Time.timeScale );
	}

	[Fact]
	public void DestroyCommandsClearTheirPatternSparingTheBombCellAndTheBoardRefills()
	{
		Spectrum s = Match();
		// The board is 6 by 8; the Neighbors case sits on the right edge at (5, 3), so its block
		// is cut to 2 × 3 cells and 5 tiles go, against 5 for the row, 7 for the column and 12 for
		// the four-way.
		var cases = new (DestroyTileType type, int x, int y, System.Func<int, int, bool> hit)[]
		{
			( DestroyTileType.Neighbors, 5, 3, ( x, y ) => System.Math.Abs( x - 5 ) <= 1 && System.Math.Abs( y - 3 ) <= 1 ),
			( DestroyTileType.Row, 2, 3, ( x, y ) => y == 3 ),
			( DestroyTileType.Column, 2, 3, ( x, y ) => x == 2 ),
			( DestroyTileType.FourWay, 2, 3, ( x, y ) => x == 2 || y == 3 )
		};
		ActiveSpectrumCommands commands = new ActiveSpectrumCommands();
		foreach( var c in cases )
		{
			DestroyTilesSpectrumGameCommand command = new DestroyTilesSpectrumGameCommand( c.type, new Coord( c.x, c.y ) );
			command.initializeWith( s );
			commands.addCommand( command );
			for( int x = 0; x < 6; x++ )
				for( int y = 0; y < 8; y++ )
					Assert.Equal( c.hit( x, y ) && !( x == c.x && y == c.y ), At( s, x, y ) == null );
			commands.update();
			EngineHost.Frame();
			// After an update and a frame every cell is filled again, ready for the next case.
			Assert.DoesNotContain( null, s.grid.GetAllTiles() );
		}
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void GameBoostChargesRunOutAndLastHurrahBoostsFireInOrder()
	{
		Spectrum s = Match();
		Activate( s, BoostTypes.ACTIVE_COLORBOMB );
		Activate( s, BoostTypes.ACTIVE_PAUSE, 2 );
		GameBoostObjectManager m = s.gameBoosts;

		// The pause fires as a pre-last-hurrah boost and a second is refused while it holds; the
		// colour bomb then fires as the only last-hurrah boost.
		Assert.True( m.fireNextPreLastHurrahBoost() );
		Assert.Equal( 0f, Time.timeScale );
		Assert.False( m.fireNextPreLastHurrahBoost() );
		Assert.True( m.fireNextLastHurrahBoost() );
		Assert.False( m.fireNextLastHurrahBoost() );
		Assert.Equal( BoostTypes.NULL, m.fireBoost( 0 ) );
		// Slot 0 is the colour bomb, now spent; slot 1 is the pause with one charge left.
		Assert.True( m.didBoostFinishAllExecutions( 0 ) && m.didBoostFinishAllExecutions( 2 ) );
		Assert.False( m.didBoostFinishAllExecutions( 1 ) );

		// 151 frames outlast the 150-frame freeze, so the second charge can fire; after another
		// 151 both charges are spent.
		EngineHost.RunFrames( 151 );
		Assert.Equal( 1f, Time.timeScale );
		Assert.True( m.fireNextPreLastHurrahBoost() );
		EngineHost.RunFrames( 151 );
		Assert.False( m.fireNextPreLastHurrahBoost() );
		Assert.Equal( 1f, Time.timeScale );
	}

	[Fact]
	public void DestroyedTilesAreReplacedByTheOnesAboveFallingFasterUpToTheCap()
	{
		Spectrum s = Match();
		Tile above = At( s, 0, 1 );
		// Destroys (0, 0) with the flag set; after one frame the grid already holds the tile from
		// (0, 1) in that cell, though it is still drawn at y 1 five frames later.
		s.DestroyTile( At( s, 0, 0 ), true );
		EngineHost.Frame();
		Assert.Same( above, At( s, 0, 0 ) );
		FallingTile falling = s.fallingTiles.Single( f => f.tile == above );
		Assert.True( falling.explosionBelow );
		Assert.Equal( IdleBehavior.Fall, above.currentBehavior );
		float start = falling.fallVelocity;
		EngineHost.RunFrames( 5 );
		Assert.Equal( 1f, above.transform.localPosition.y );

		EngineHost.RunFrames( 10 );
		// Ten frames later its fall speed has grown by 2 (4 × 0.5) from where it started.
		Assert.Equal( start + 4f * 0.5f, falling.fallVelocity, 3 );
		Assert.True( EngineHost.RunUntil( () => s.fallingTiles.Count == 0, 60 ) );
		Assert.Equal( IdleBehavior.None, above.currentBehavior );
		// The cell emptied at the top of column 0 is refilled and the new tile ends in place.
		Assert.Equal( new Vector3( 0, 7, 0 ), At( s, 0, 7 ).transform.localPosition );
		EngineHost.RunFrames( 45 );
		// The entry is still read after the fall ends and is expected to hold maxFallRate by then.
		Assert.Equal( SpectrumGlobalRules.instance.maxFallRate, falling.fallVelocity );
	}
}
