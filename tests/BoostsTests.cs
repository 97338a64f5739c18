/*
 * Drives the boost screen, the store and the match completion screen through a booted game,
 * checking what the player sees and what is saved. Every test starts from TestGame.Boot through
 * these helpers. The helpers optionally seed Persistence, load the "Loading" scene and run to the
 * main menu, then push the boost screen and read BoostManager.instance after one frame. Tap
 * presses the EZUIButton wired to a given component and method, then runs a frame, so each
 * assertion sees the handler's effect. Tests that turn on the static GoogleIAB.payForTesting turn
 * it off in a finally block, so the next test does not inherit it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostsTests
{
	static void MainMenu( Action before = null )
	{
		TestGame.Boot();
		// The callback runs after the boot and before the Loading scene, so anything it writes to
		// Persistence is already there when the game starts up.
		if( before != null )
			before();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
	}

	static BoostManager EquipScreen( Action before = null )
	{
		MainMenu( before );
		return PushBoostScreen();
	}

	static BoostManager PushBoostScreen()
	{
		FlowManager.instance.pushBoostScreen();
		// The frame lets the push be processed before BoostManager.instance is read. Each call
		// reads the instance anew rather than keeping one from an earlier visit.
		EngineHost.Frame();
		return BoostManager.instance;
	}

	// A first launch whose install the server records, then the launch of a returning player.
	static BoostManager ReturningEquipScreen( Action before )
	{
		MainMenu();
		// One second of running gives the first launch time for its install to reach the server.
		EngineHost.RunSeconds( 1f );
		PlayerData.instance.playCount = 5;
		// The callback runs between the two launches, so the relaunch is the one that starts with
		// what it writes.
		before();
		TestGame.Relaunch();
		return PushBoostScreen();
	}

	// A finger on the button the scene wires to c's method.
	static void Tap( Component c, string method )
	{
		// Both the target script and the method name must match, so a component with several
		// buttons gets the one wired to that handler. Inactive children are searched too. First
		// throws when nothing matches, which fails the test.
		c.GetComponentsInChildren<EZUIButton>( true ).First( b => b.scriptWithMethodToInvoke == c && b.methodToInvoke == method ).Press();
		EngineHost.Frame();
	}

	static BoostTableCell Cell( BoostManager b, BoostTypes type )
	{
		// Only active cells are searched here, and First throws if no cell of that type is listed.
		return b.itemScrollList.GetComponentsInChildren<BoostTableCell>().First( c => c.type == type );
	}

	static BoostTypes[] Slots( BoostManager b )
	{
		// Types in slot order; BoostTypes.NULL marks an empty slot.
		return b.activeBoostsManager.slots.Select( s => s.type ).ToArray();
	}

	static int coins { get { return PlayerData.instance.coins; } }

	[Fact]
	public void ListEquipsUnequipsAndShowsLockAndInUsePopups()
	{
		// The used count of 2 is seeded before the game loads and comes back as "2 uses left" in
		// the popup below.
		BoostManager b = EquipScreen( () => Persistence.SetInt( "usedcountSTART_LONG_CHAINS", 2 ) );
		Assert.Equal( 12, b.itemScrollList.GetComponentsInChildren<BoostTableCell>().Length );
		Assert.Equal( "Bomb", Cell( b, BoostTypes.START_BOMB ).boostName.Text );
		// Costs are shown with a thousands separator.
		Assert.Equal( "2,500", Cell( b, BoostTypes.START_BOMB ).cost.Text );

		// The starting boost has uses left: it is armed, free and can't be taken off.
		Tap( b.activeBoostsManager.slots[0], "userSelectedButton" );
		Assert.Equal( "Already armed! 2 uses left.", b.boostUsePopup.messageText.Text );
		Assert.Equal( BoostTypes.START_LONG_CHAINS, Slots( b )[0] );
		// The armed starting boost adds nothing to the total.
		Assert.Equal( 0, b.totalCost );

		Tap( Cell( b, BoostTypes.START_FOUR_WAY ), "userSelectedButton" );
		// With a best of 0, the four-way boost stays locked behind 100,000 points and slot 1 stays
		// empty.
		Assert.Equal( "Locked! Score 100,000 points to unlock this boost. Your best is 0.", b.boostUsePopup.messageText.Text );
		Assert.Equal( BoostTypes.NULL, Slots( b )[1] );

		// A tap on an unequipped cell puts it in the first empty slot, slot 1 here because slot 0
		// holds the starting boost. A second tap on the same cell takes it off again.
		Tap( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.START_BOMB, BoostTypes.NULL }, Slots( b ) );
		Tap( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		Assert.Equal( BoostTypes.NULL, Slots( b )[1] );

		PlayerData.instance.setCoinsWithoutMultiplier( 3000 );
		Tap( Cell( b, BoostTypes.START_EXTRA_TIME ), "userSelectedButton" );
		// The 4,000 total is above the 3,000 coins, so the color changes right after the tap. The
		// text is read only after three seconds of running.
		Assert.Equal( b.notEnoughCoinsColor, b.totalText.color );
		EngineHost.RunSeconds( 3f );
		Assert.Equal( "4,000", b.totalText.Text );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void NewPlayerGetsStartingBoostAndReturningPlayerHisSavedSlots()
	{
		// A new player has START_LONG_CHAINS in slot 0 and the other two slots empty.
		Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.NULL, BoostTypes.NULL }, Slots( EquipScreen() ) );

		BoostManager b = ReturningEquipScreen( () =>
		{
			Persistence.SetString( "boostSlot0", "START_ROW" );
			Persistence.SetString( "boostSlot1", "NULL" );
			Persistence.SetString( "boostSlot2", "ACTIVE_SHUFFLE" );
		} );
		// The saved empty middle slot is dropped on load: START_ROW, NULL, ACTIVE_SHUFFLE comes
		// back as START_ROW, ACTIVE_SHUFFLE, NULL.
		Assert.Equal( new[] { BoostTypes.START_ROW, BoostTypes.ACTIVE_SHUFFLE, BoostTypes.NULL }, Slots( b ) );
	}

	[Fact]
	public void PlayChargesOncePerThreeMatchesAndSavesTheSlots()
	{
		BoostManager b = EquipScreen();
		Tap( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		// From the first launch's 20,000 coins, plays 0 and 3 each take 5,500 and plays 1 and 2
		// take nothing, so one charge covers three plays.
		int[] expectedCoins = { 14500, 14500, 14500, 9000 };
		// The saved use count runs 2, then 1, then 3 on the third play while the slot shows 0. The
		// fourth play starts from that 3 and leaves 2.
		int[] expectedUses = { 2, 1, 3, 2 };
		for( int play = 0; play < 4; play++ )
		{
			// The slot shows the uses left, one fewer once played.
			int usesLeft = play == 0 ? 3 : expectedUses[play - 1];
			Assert.Equal( usesLeft.ToString(), b.activeBoostsManager.slots[1].useCounter.Text );
			Tap( b, "OnPlayButtonPressed" );
			Assert.Equal( ( usesLeft - 1 ).ToString(), b.activeBoostsManager.slots[1].useCounter.Text );
			Assert.Equal( expectedCoins[play], coins );
			Assert.Equal( expectedUses[play], Persistence.GetInt( "usedcountSTART_BOMB" ) );
			// A bounded wait: it returns false, failing the test, if the Match level is not loaded
			// within the limit.
			Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
			TestGame.MainMenu();
			FlowManager.instance.pushBoostScreen();
			EngineHost.Frame();
			// b is read again after each new push instead of keeping the instance from the last
			// visit.
			b = BoostManager.instance;
			// Each return to the boost screen brings back both equipped boosts from the saved
			// slots.
			Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.START_BOMB, BoostTypes.NULL }, Slots( b ) );
		}
		// The empty third slot is saved as the text "NULL".
		Assert.Equal( "NULL", Persistence.GetString( "boostSlot2" ) );
	}

	[Fact]
	public void PlayWithoutEnoughCoinsSuggestsAPackAndNoClearsTheSlots()
	{
		BoostManager b = EquipScreen();
		PlayerData.instance.setCoinsWithoutMultiplier( 1000 );
		// With the starting boost equipped and only 1,000 coins, Play moves the suggestion screen
		// to y 0 instead of starting a match.
		Tap( b, "OnPlayButtonPressed" );
		Assert.Equal( 0f, b._suggestIAPScreen.transform.localPosition.y );
		Assert.Equal( "Get 20,000 coins and play now?", b._suggestIAPScreen._description.Text );
		// Declining clears every slot, the starting boost included, and spends nothing.
		Tap( b._suggestIAPScreen, "userHitNo" );
		Assert.Equal( new[] { BoostTypes.NULL, BoostTypes.NULL, BoostTypes.NULL }, Slots( b ) );
		Assert.Equal( 1000, coins );

		// No pack covers the difference: the largest.
		Assert.Equal( "coinpack_20", StoreManager.instance.SuggestSkuForCoinDifference( 900000 ).GetString( "sku" ) );
	}

	[Fact]
	public void TheSuggestionShowsEachDifferenceAndAPurchaseAfterAFailedOneIsHandledOnce()
	{
		// Past a million points, without the starting boost: every boost can be armed.
		BoostManager b = EquipScreen();
		Tap( b.activeBoostsManager.slots[0], "userSelectedButton" );
		// Twenty-one whole-board chains at 48,000 points each make 1,008,000, past the million.
		TestGame.PlayMatch( 21 );
		b = PushBoostScreen();
		SuggestIAPScreen suggest = b._suggestIAPScreen;
		// Coins are set after the match, so the suggestions below are worked out from a balance of
		// 1,000.
		PlayerData.instance.setCoinsWithoutMultiplier( 1000 );
		foreach( BoostTypes type in new[] { BoostTypes.CHAIN_BOMBS, BoostTypes.FIRE_ORANGE, BoostTypes.START_BOMB } )
			Tap( Cell( b, type ), "userSelectedButton" );
		Tap( b, "OnPlayButtonPressed" );
		Assert.Equal( "Get 75,000 coins and play now?", suggest._description.Text );
		Tap( suggest, "userHitNo" );
		// Taking START_BOMB (2,500) off shrinks the shortfall enough for the suggested pack to
		// drop from 75,000 to 20,000 coins.
		Tap( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		Tap( b, "OnPlayButtonPressed" );
		Assert.Equal( "Get 20,000 coins and play now?", suggest._description.Text );

		Tap( suggest, "userHitYes" );
		EngineHost.RunSeconds( 1f );
		// With payForTesting off, the purchase fails and an error alert is logged.
		Assert.True( TestGame.Logged( "[Etcetera] alert 'Error'" ) );
		// Play reopens the suggestion for the second, paid attempt.
		Tap( b, "OnPlayButtonPressed" );
		GoogleIAB.payForTesting = true;
		try
		{
			Tap( suggest, "userHitYes" );
			Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
		}
		finally
		{
			GoogleIAB.payForTesting = false;
		}
		// Exactly one PURCHASED line: the paid attempt that follows the failed one is handled
		// once.
		Assert.Single( Debug.lines, l => l.Contains( "PURCHASED: " ) );
		// By the time the match has loaded, the 20,000 pack has been added to the 1,000 and 2,500
		// has been charged, leaving 18,500.
		Assert.Equal( 1000 + 20000 - 2500, coins );
	}

	[Fact]
	public void AddTimeCostsMoreEachStepUpToTheMaximumAndOpensTheStoreWhenShort()
	{
		EquipScreen();
		BoostsAddTimeButton add = UnityEngine.Object.FindObjectOfType<BoostsAddTimeButton>();
		PlayerData.instance.setCoinsWithoutMultiplier( 5000 );
		Tap( add, "OnButtonClick" );
		Tap( add, "OnButtonClick" );
		// Two steps from 5,000 coins spend 4,500 between them.
		Assert.Equal( 500, coins );
		Tap( add, "OnButtonClick" );
		Assert.Equal( "IAP Screen", FlowManager.instance.currentPanelName );
		// The third step costs more than the 500 left, so it opens the store and charges nothing.
		Assert.Equal( 500, coins );

		PlayerData.instance.setCoinsWithoutMultiplier( 20000 );
		for( int i = 0; i < 3; i++ )
			Tap( add, "OnButtonClick" );
		// Three taps from 20,000 spend only 10,500, in two charges of 4,500 and 6,000, so one of
		// the taps buys nothing and the extra time ends at 60.
		Assert.Equal( 20000 - 4500 - 6000, coins );
		Assert.Equal( 60f, PlayerData.instance.currentExtraGameTime );
	}

	static float SavedChance()
	{
		// The stored value is converted through its text, so it parses whatever numeric type the
		// popup data holds.
		return float.Parse( PlayerData.instance.uberBoostPopupData["UBERBOOST_CHAINBOMBS"].ToString() );
	}

	[Fact]
	public void UltraBoostPopupAppearsOverVisitsAndClaimPassAndGetCoins()
	{
		// A saved chance makes the chain bomb ultra boost (15,000) the one offered; a first launch's 20,000 coins cover it.
		BoostManager b = EquipScreen( () => Persistence.SetString( "PlayerData-uberBoostPopupData", "{\"UBERBOOST_CHAINBOMBS\":1}" ) );
		Assert.True( b.uberBoostScreen.isAffordable() );
		// Each visit without the popup raises its chance by 7; from 100 it is sure to appear.
		for( float chance = 8f; b.uberBoostScreen.transform.localPosition.y != 0f; chance += 7f )
		{
			// The saved chance runs 8, 15, up to 99 and then 106, that is 1 plus 7 per visit.
			// Allowing up to 106 leaves one visit after the chance passes 100; a later value fails
			// the test.
			Assert.True( chance <= 106f );
			Assert.Equal( chance, SavedChance() );
			TestGame.MainMenu();
			b = PushBoostScreen();
		}
		UberBoostPopupScreen uber = b.uberBoostScreen;
		Tap( uber, "claim" );
		// The claim takes 15,000 of the 20,000 coins and moves the popup away.
		Assert.Equal( 20000 - 15000, coins );
		Assert.NotEqual( 0f, uber.transform.localPosition.y );
		// Claiming arms the ultra boost both in the global rules and on the active boosts bar.
		Assert.True( SpectrumGlobalRules.instance.activeUberBomb && b.activeBoostsManager.ultraBoostActive );
		Assert.Equal( "Cocoa La Bomba is active!", b.activeBoostsManager.ultraBoostGameObject.text.Text );

		// A claim makes the next visit's popup certain, at the next price.
		TestGame.MainMenu();
		uber = PushBoostScreen().uberBoostScreen;
		// A y of 0 means the popup is showing.
		Assert.Equal( 0f, uber.transform.localPosition.y );
		Assert.Equal( "Buy more Ultra Boosts: 12,000 coins", uber._priceText.Text );
		// The 5,000 coins left are short of the 12,000 price.
		Assert.False( uber.isAffordable() );
		Tap( uber, "getCoins" );
		Assert.Equal( "IAP Screen", FlowManager.instance.currentPanelName );
		// Popping the store panel returns to the popup, so the pass can be tapped.
		FlowManager.instance.popPanel();
		Tap( uber, "pass" );
		Assert.NotEqual( 0f, uber.transform.localPosition.y );
		Assert.Equal( 0, Persistence.GetInt( "currentuberboostprice" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void TwoCoconutsBoostsFillTheBonusSlotsCentredAndGoOffInTheNextMatch()
	{
		// Eleven chains score 528,000, which opens two coconuts.
		CompletionMenu c = Completion( 11 );
		// Five seconds let the score count up before the coconuts are tapped, as the score test
		// shows.
		EngineHost.RunSeconds( 5f );
		Tap( c.coconuts[0], "OnButtonPressed" );
		Tap( c.coconuts[1], "OnButtonPressed" );
		Tap( c.continueButton.GetComponent<CompletionOkayButton>(), "OnButtonPressed" );
		SelectedBoostSlot[] slots = BonusBoostsManager.instance.slots;
		Assert.Equal( BoostTypes.START_BOMB, slots[0].type );
		// The second bonus slot shows the bomb texture.
		Assert.Equal( "bomb", slots[1].button.renderer.material.mainTexture.name );
		// The two filled slots sit at plus and minus 47.5 around the centre, and the third slot's
		// button is hidden.
		Assert.Equal( -47.5f, slots[0].transform.localPosition.x );
		Assert.Equal( 47.5f, slots[1].transform.localPosition.x );
		Assert.False( slots[2].button.renderer.enabled );

		Tap( BoostManager.instance, "OnPlayButtonPressed" );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
		EngineHost.Frame();
		// Each bonus bomb appears as one DestroyNeighbors tile in the next match.
		Assert.Equal( 2, Spectrum.instance.grid.GetAllTiles().Count( t => t.type == TileType.DestroyNeighbors ) );
		// The bonus boost keys are removed once the match has used them.
		Assert.False( Persistence.HasKey( "bonusBoost0" ) || Persistence.HasKey( "bonusBoost1" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void StoreListsPacksStaysOpenAfterPaidPurchasesAndClosesBackToTheBoostScreen()
	{
		EquipScreen();
		TestGame.Press( "Store Button", "Equip Screen" );
		IAPListItem[] items = StoreManager.instance.itemList.GetComponentsInChildren<IAPListItem>();
		// The store lists five packs; the first sells 20,000 coins for 0.99.
		Assert.Equal( 5, items.Length );
		Assert.Equal( "0.99", items[0].priceText.Text );
		Assert.Equal( "20,000 coins", items[0].descriptionText.Text );

		Tap( items[1], "purchaseItem" );
		EngineHost.RunSeconds( 1f );
		// An unpaid purchase logs an error alert and leaves the balance at 20,000.
		Assert.True( TestGame.Logged( "[Etcetera] alert 'Error'" ) );
		Assert.Equal( 20000, coins );

		GoogleIAB.payForTesting = true;
		try
		{
			Tap( items[1], "purchaseItem" );
			// Bounded waits: the paid purchases credit 75,000 and then 20,000.
			Assert.True( EngineHost.RunUntil( () => coins == 20000 + 75000, 200 ) );
			Tap( items[0], "purchaseItem" );
			Assert.True( EngineHost.RunUntil( () => coins == 20000 + 75000 + 20000, 200 ) );
		}
		finally
		{
			GoogleIAB.payForTesting = false;
		}
		// Past the store's 25 s timeout: a completed purchase unlocked the screen.
		EngineHost.RunSeconds( 30f );
		Assert.Equal( "IAP Screen", FlowManager.instance.currentPanelName );
		TestGame.Press( "Close Button", "IAP Screen" );
		// Close returns to the equip screen and shows it.
		Assert.Equal( "Equip Screen", FlowManager.instance.currentPanelName );
		Assert.True( FlowManager.instance.equipScreenPanel.Showing );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void SpecialOfferShowsOnceAllowedAndPaysWhatItShows()
	{
		// The offer's last time is set 25 hours before now, in milliseconds, before the second
		// launch reads it.
		ReturningEquipScreen( () => Persistence.SetDouble( "TimedEvent_IAPSpecialOffer_default", TimeHelper.timeStampMilliseconds - 25 * 3600000.0 ) );
		IAPOfferDialog dialog = UnityEngine.Object.FindObjectOfType<IAPOfferDialog>();
		Assert.Equal( "50,000 coins for only $0.99!", dialog._description.Text );
		GoogleIAB.payForTesting = true;
		try
		{
			Tap( dialog, "buttonPressed" );
			// Waits for the purchase to move the balance off the first launch's 20,000.
			Assert.True( EngineHost.RunUntil( () => coins != 20000, 200 ) );
		}
		finally
		{
			GoogleIAB.payForTesting = false;
		}
		// The dialog pays the 50,000 it shows.
		Assert.Equal( 20000 + 50000, coins );

		// The wait starts again: a new visit shows no second dialog.
		TestGame.MainMenu();
		PushBoostScreen();
		Assert.Null( UnityEngine.Object.FindObjectOfType<IAPOfferDialog>() );
	}

	// A match of that many whole-board chains (48,000 points each), played from the start, ends on this screen.
	static CompletionMenu Completion( int chains )
	{
		MainMenu();
		TestGame.PlayMatch( chains );
		// FindObjectOfType gives null if no completion screen is in the scene after the match.
		return UnityEngine.Object.FindObjectOfType<CompletionMenu>();
	}

	[Fact]
	public void ScoreCountsUpEachCoconutOpensOnceForItsBonusAndContinueCleansUpIntoTheBoostScreen()
	{
		CompletionMenu c = Completion( 11 );
		Assert.Equal( "Completion Screen", FlowManager.instance.currentPanelName );
		EngineHost.RunSeconds( 2f );
		// Two seconds in, the shown score is still counting: above 0 and below the final 528,000,
		// which is 11 × 48,000.
		Assert.InRange( int.Parse( c.detailValueText.Text.Replace( ",", "" ) ), 1, 527999 );
		EngineHost.RunSeconds( 3f );
		Assert.Equal( "528,000", c.detailValueText.Text );
		// A score of 528,000 opens two of the three coconuts, and Continue stays hidden until both
		// are opened.
		Assert.Equal( new[] { true, true, false }, c.coconuts.Select( k => k.gameObject.activeSelf ).ToArray() );
		Assert.False( c.continueButton.activeSelf );

		// A first-time player gets the first-time item (a bonus boost) from every coconut.
		Tap( c.coconuts[0], "OnButtonPressed" );
		// A second tap on the same coconut adds nothing: bonusBoost1 stays unset and Continue
		// stays hidden.
		Tap( c.coconuts[0], "OnButtonPressed" );
		Assert.Equal( "START_BOMB", Persistence.GetString( "bonusBoost0" ) );
		Assert.False( Persistence.HasKey( "bonusBoost1" ) || c.continueButton.activeSelf );
		Tap( c.coconuts[1], "OnButtonPressed" );
		Assert.Equal( "START_BOMB", Persistence.GetString( "bonusBoost1" ) );
		// Continue shows once both opened coconuts have paid out.
		Assert.True( c.continueButton.activeSelf );

		Assert.NotNull( GameObject.Find( "Bonus boost(Clone)" ) );
		Tap( c.continueButton.GetComponent<CompletionOkayButton>(), "OnButtonPressed" );
		Assert.Equal( "Equip Screen", FlowManager.instance.currentPanelName );
		// After 1.5 seconds the bonus boost object is gone and three BonusItem objects are in the
		// scene.
		EngineHost.RunSeconds( 1.5f );
		Assert.Equal( 3, UnityEngine.Object.FindObjectsOfType( typeof( BonusItem ) ).Length );
		Assert.Null( GameObject.Find( "Bonus boost(Clone)" ) );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void WithoutFacebookTheMatchKeepsTheBestScoreWhichUnlocksABoost()
	{
		Completion( 3 );
		// Three chains score 144,000 (3 × 48,000), which is kept as the best without a Facebook
		// login.
		Assert.Equal( 144000, FacebookHighscores.allTimeHighScore );
		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.RunFrames( 10 );
		Assert.Equal( "Tournament Screen", FlowManager.instance.currentPanelName );
		// The player's row in the tournament list, named YOU, shows that score.
		Assert.Equal( "144,000", FacebookTournament.instance.fbTournamentScrollList.GetComponentsInChildren<SoloTournamentListItem>().Single( r => r.userName.Text == "YOU" ).scoreText.Text );

		EngineHost.PressKey( KeyCode.Escape );
		EngineHost.Frame();
		TestGame.Press( "Boosts Button", "Play Screen" );
		BoostManager b = BoostManager.instance;
		// The 144,000 best passes the 100,000 unlock, so four-way now goes into slot 1.
		Tap( Cell( b, BoostTypes.START_FOUR_WAY ), "userSelectedButton" );
		Assert.Equal( BoostTypes.START_FOUR_WAY, Slots( b )[1] );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void BoostsUsedInTheMatchShowAndTheUltraFlagsAreCleared()
	{
		BoostManager b = EquipScreen( () => Persistence.SetInt( "currentuberboostprice", 1 ) );
		Tap( b.uberBoostScreen, "claim" );
		// A match with no chains is enough to reach the completion screen.
		TestGame.PlayMatch( 0 );

		CompletionMenu c = UnityEngine.Object.FindObjectOfType<CompletionMenu>();
		// The completion screen lists the starting boost and the claimed ultra boost by texture
		// name, and the ultra flag is cleared afterwards.
		Assert.Equal( new[] { "longChains" }, c.usedBoosts.GetComponentsInChildren<Renderer>().Select( r => r.material.mainTexture.name ).ToArray() );
		Assert.Equal( new[] { "uberbomb" }, c.usedUberBoosts.GetComponentsInChildren<Renderer>().Select( r => r.material.mainTexture.name ).ToArray() );
		Assert.False( SpectrumGlobalRules.instance.activeUberBomb );
	}

	[Fact]
	public void BragBySmsCameraRollTwitterAndFacebookAndShareOnFacebook()
	{
		// One chain scores 48,000, the figure the brag texts carry.
		BragScreen brag = Completion( 1 ).bragScreen;
		Transform flash = brag.cameraFlash.transform;
		Tap( brag, "selectSMS" );
		Assert.True( TestGame.Logged( "[Etcetera] SMS composer body: 'I just scored 48,000 points!" ) );
		// The logo is moved far off screen during the SMS brag.
		Assert.Equal( -100000f, brag.logo.transform.localPosition.y );

		Tap( brag, "selectCameraRoll" );
		string shot = Application.persistentDataPath + "/score_screenshot.png";
		Assert.True( TestGame.Logged( "[Etcetera] save to gallery: " + shot ) && System.IO.File.Exists( shot ) );
		// Saving to the gallery hides the objects listed for hiding while the shot is taken, and
		// shows them again after the flash.
		Assert.False( brag.screenshotObjectsToHide[0].gameObject.activeSelf );
		EngineHost.RunSeconds( 0.7f );
		// The flash is at -550 in z 0.7 seconds in, and back at 100 after 1.5 more seconds.
		Assert.Equal( -550f, flash.localPosition.z );
		EngineHost.RunSeconds( 1.5f );
		Assert.Equal( 100f, flash.localPosition.z );
		Assert.True( brag.screenshotObjectsToHide[0].gameObject.activeSelf );

		Tap( brag, "selectTwitter" );
		EngineHost.RunSeconds( 3f );
		Assert.True( TestGame.Logged( "[TwitterAndroid] post" ) );
		// Posting to Twitter leaves the screenshot file in place.
		Assert.True( System.IO.File.Exists( shot ) );

		Tap( brag, "selectFacebook" );
		EngineHost.RunSeconds( 3f );
		// Logged in, then asked for publishing: one post.
		Assert.Single( Debug.lines, l => l.Contains( "[Facebook] post image" ) );
		// The flash stays at 100 through the Facebook post.
		Assert.Equal( 100f, flash.localPosition.z );

		FBShareButton share = FBShareButton.instance;
		Tap( share, "OnButtonPressed" );
		// The share button's caption carries the same score text.
		Assert.True( TestGame.Logged( "caption: 'I just scored 48,000 points!" ) );
		TestGame.AssertNoExceptions();
	}
}
