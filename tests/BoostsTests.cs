using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostsTests
{
	static BoostManager EquipScreen( Action before = null )
	{
		TestGame.Boot();
		if( before != null )
			before();
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		FlowManager.instance.pushBoostScreen();
		EngineHost.Frame();
		System.IO.File.WriteAllLines("/tmp/boosts-dbg-" + Guid.NewGuid().ToString("N").Substring(0,6) + ".txt", Debug.lines.Concat(new[]{"COINS " + PlayerData.instance.coins}));
		return BoostManager.instance;
	}

	static void ReturningPlayer()
	{
		PlayerPrefs.SetInt( "ReturnUser", 1 );
		PlayerData.instance.playCount = 5;
	}

	static void Press( Component c, string method )
	{
		c.SendMessage( method );
		EngineHost.Frame();
	}

	static BoostTableCell Cell( BoostManager b, BoostTypes type )
	{
		return b.itemScrollList.GetComponentsInChildren<BoostTableCell>().First( c => c.type == type );
	}

	static BoostTypes[] Slots( BoostManager b )
	{
		return b.activeBoostsManager.slots.Select( s => s.type ).ToArray();
	}

	static int coins { get { return PlayerData.instance.coins; } }

	[Fact]
	public void ListEquipsUnequipsAndShowsLockAndInUsePopups()
	{
		BoostManager b = EquipScreen( () => Persistence.SetInt( "usedcountSTART_LONG_CHAINS", 2 ) );
		Assert.Equal( 12, b.itemScrollList.GetComponentsInChildren<BoostTableCell>().Length );
		Assert.Equal( "Bomb", Cell( b, BoostTypes.START_BOMB ).boostName.Text );
		Assert.Equal( "2,500", Cell( b, BoostTypes.START_BOMB ).cost.Text );

		// The starting boost has uses left: it is armed, free and can't be taken off.
		Press( b.activeBoostsManager.slots[0], "userSelectedButton" );
		Assert.Equal( "Already armed! 2 uses left.", b.boostUsePopup.messageText.Text );
		Assert.Equal( BoostTypes.START_LONG_CHAINS, Slots( b )[0] );
		Assert.Equal( 0, b.totalCost );

		Press( Cell( b, BoostTypes.START_FOUR_WAY ), "userSelectedButton" );
		Assert.Equal( "Locked! Score 100,000 points to unlock this boost. Your best is 0.", b.boostUsePopup.messageText.Text );
		Assert.Equal( BoostTypes.NULL, Slots( b )[1] );

		Press( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.START_BOMB, BoostTypes.NULL }, Slots( b ) );
		Press( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		Assert.Equal( BoostTypes.NULL, Slots( b )[1] );

		PlayerData.instance.setCoinsWithoutMultiplier( 3000 );
		Press( Cell( b, BoostTypes.START_EXTRA_TIME ), "userSelectedButton" );
		Assert.Equal( b.notEnoughCoinsColor, b.totalText.color );
		EngineHost.RunSeconds( 3f );
		Assert.Equal( "4,000", b.totalText.Text );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void NewPlayerGetsStartingBoostAndReturningPlayerHisSavedSlots()
	{
		var bb = EquipScreen(); System.IO.File.WriteAllLines("/tmp/boosts-dbg.txt", Debug.lines);
		Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.NULL, BoostTypes.NULL }, Slots( bb ) );

		BoostManager b = EquipScreen( () =>
		{
			ReturningPlayer();
			Persistence.SetString( "boostSlot0", "START_ROW" );
			Persistence.SetString( "boostSlot1", "NULL" );
			Persistence.SetString( "boostSlot2", "ACTIVE_SHUFFLE" );
		} );
		Assert.Equal( new[] { BoostTypes.START_ROW, BoostTypes.ACTIVE_SHUFFLE, BoostTypes.NULL }, Slots( b ) );
	}

	[Fact]
	public void PlayChargesOncePerThreeMatchesAndSavesTheSlots()
	{
		BoostManager b = EquipScreen();
		Press( Cell( b, BoostTypes.START_BOMB ), "userSelectedButton" );
		int[] expectedCoins = { 14500, 14500, 14500, 9000 };
		int[] expectedUses = { 2, 1, 3, 2 };
		for( int play = 0; play < 4; play++ )
		{
			b.OnPlayButtonPressed();
			Assert.Equal( expectedCoins[play], coins );
			Assert.Equal( expectedUses[play], Persistence.GetInt( "usedcountSTART_BOMB" ) );
			Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
			TestGame.MainMenu();
			FlowManager.instance.pushBoostScreen();
			EngineHost.Frame();
			b = BoostManager.instance;
			Assert.Equal( new[] { BoostTypes.START_LONG_CHAINS, BoostTypes.START_BOMB, BoostTypes.NULL }, Slots( b ) );
		}
		Assert.Equal( "NULL", Persistence.GetString( "boostSlot2" ) );
	}

	[Fact]
	public void PlayWithoutEnoughCoinsSuggestsAPackAndNoClearsTheSlots()
	{
		BoostManager b = EquipScreen();
		PlayerData.instance.setCoinsWithoutMultiplier( 1000 );
		b.OnPlayButtonPressed();
		Assert.Equal( 0f, b._suggestIAPScreen.transform.localPosition.y );
		Assert.Equal( "Get 20,000 coins and play now?", b._suggestIAPScreen._description.Text );
		Press( b._suggestIAPScreen, "userHitNo" );
		Assert.Equal( new[] { BoostTypes.NULL, BoostTypes.NULL, BoostTypes.NULL }, Slots( b ) );
		Assert.Equal( 1000, coins );

		// The smallest pack that covers the difference, else the largest.
		Assert.Equal( "coinpack_5", StoreManager.instance.SuggestSkuForCoinDifference( 75001 ).GetString( "sku" ) );
		Assert.Equal( "coinpack_3", StoreManager.instance.SuggestSkuForCoinDifference( 75000 ).GetString( "sku" ) );
		Assert.Equal( "coinpack_20", StoreManager.instance.SuggestSkuForCoinDifference( 900000 ).GetString( "sku" ) );
	}

	[Fact]
	public void AddTimeCostsMoreEachStepUpToTheMaximumAndOpensTheStoreWhenShort()
	{
		EquipScreen();
		BoostsAddTimeButton add = UnityEngine.Object.FindObjectOfType<BoostsAddTimeButton>();
		PlayerData.instance.setCoinsWithoutMultiplier( 5000 );
		Press( add, "OnButtonClick" );
		Press( add, "OnButtonClick" );
		Assert.Equal( 500, coins );
		Press( add, "OnButtonClick" );
		Assert.Equal( "IAP Screen", FlowManager.instance.currentPanelName );
		Assert.Equal( 500, coins );

		PlayerData.instance.setCoinsWithoutMultiplier( 20000 );
		for( int i = 0; i < 3; i++ )
			Press( add, "OnButtonClick" );
		Assert.Equal( 20000 - 4500 - 6000, coins );
		Assert.Equal( 60f, PlayerData.instance.currentExtraGameTime );
	}

	[Fact]
	public void UltraBoostClaimPassAndGetCoins()
	{
		// A saved price step makes the chain bomb ultra boost the one offered.
		BoostManager b = EquipScreen( () => Persistence.SetInt( "currentuberboostprice", 1 ) );
		UberBoostPopupScreen uber = b.uberBoostScreen;
		Press( uber, "claim" );
		Assert.Equal( 20000 - 12000, coins );
		Assert.True( SpectrumGlobalRules.instance.activeUberBomb );
		Assert.True( b.activeBoostsManager.ultraBoostActive );
		Assert.Equal( "Cocoa La Bomba is active!", b.activeBoostsManager.ultraBoostGameObject.text.Text );
		Assert.Equal( 2, Persistence.GetInt( "currentuberboostprice" ) );
		Assert.Contains( "10,000", uber._priceText.Text );

		Press( uber, "pass" );
		Assert.Equal( 0, Persistence.GetInt( "currentuberboostprice" ) );
		Press( uber, "getCoins" );
		Assert.Equal( "IAP Screen", FlowManager.instance.currentPanelName );
	}

	[Fact]
	public void BonusBoostsFillTheBonusSlotsCentred()
	{
		EquipScreen( () =>
		{
			Persistence.SetString( "bonusBoost0", "START_BOMB" );
			Persistence.SetString( "bonusBoost1", "START_ROW" );
		} );
		SelectedBoostSlot[] slots = BonusBoostsManager.instance.slots;
		Assert.Equal( BoostTypes.START_BOMB, slots[0].type );
		Assert.Equal( "row", slots[1].button.renderer.material.mainTexture.name );
		Assert.Equal( -47.5f, slots[0].transform.localPosition.x );
		Assert.Equal( 47.5f, slots[1].transform.localPosition.x );
		Assert.False( slots[2].button.renderer.enabled );
	}

	[Fact]
	public void StoreListsPacksAndAddsCoinsOnlyForAPaidPurchase()
	{
		TestGame.StartToMainMenu();
		FlowManager.instance.pushStoreScreen();
		EngineHost.Frame();
		IAPListItem[] items = StoreManager.instance.itemList.GetComponentsInChildren<IAPListItem>();
		Assert.Equal( 5, items.Length );
		Assert.Equal( "0.99", items[0].priceText.Text );
		Assert.Equal( "20,000 coins", items[0].descriptionText.Text );

		Press( items[1], "purchaseItem" );
		EngineHost.RunSeconds( 1f );
		Assert.True( TestGame.Logged( "[Etcetera] alert 'Error'" ) );
		Assert.Equal( 20000, coins );

		GoogleIAB.payForTesting = true;
		try
		{
			Press( items[1], "purchaseItem" );
			Assert.True( EngineHost.RunUntil( () => coins != 20000, 200 ) );
		}
		finally
		{
			GoogleIAB.payForTesting = false;
		}
		Assert.Equal( 20000 + 75000, coins );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void SpecialOfferShowsOnceAllowedAndQueuesItsPurchase()
	{
		EquipScreen( () =>
		{
			ReturningPlayer();
			Persistence.SetDouble( "TimedEvent_IAPSpecialOffer_default", TimeHelper.timeStampMilliseconds - 25 * 3600000.0 );
		} );
		IAPOfferDialog dialog = UnityEngine.Object.FindObjectOfType<IAPOfferDialog>();
		Assert.NotNull( dialog );
		Press( dialog, "buttonPressed" );
		EngineHost.Frame();
		Assert.True( TestGame.Logged( "[GoogleIAB] purchase aquapop.consumable.coinpack_1 (unpaid)" ) );

		// The wait starts again: a new visit shows no second dialog.
		Assert.False( new IAPSpecialOfferChecker( "default" ).specialOfferAvailable( false ) );
	}
}
