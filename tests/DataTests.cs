// Player data, persistence, remote config and translations, run through the scripts that read them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : IDisposable
{
	/// <summary>
	/// Saved here and restored in Dispose. xUnit makes a new instance for each test, so a change
	/// one test makes to the shared Game.server does not reach the next test.
	/// </summary>
	string config;
	int configVersion;

	public DataTests()
	{
		TestGame.Boot();
		config = Game.server.config;
		configVersion = Game.server.configVersion;
	}

	public void Dispose()
	{
		Game.server.config = config;
		Game.server.configVersion = configVersion;
	}

	static void RunUntilConfigVersion( int version )
	{
		// A bounded wait for the config version; the test fails if the version never arrives.
		Assert.True( EngineHost.RunUntil( () => RemoteConfig.instance.version == version, 300 ) );
	}

	static void RunUntilMenuReloaded( MainMenuManager old )
	{
		// The old instance is passed in before the reload, so the wait ends only on a newly
		// created menu. One more frame lets that menu start up.
		Assert.True( EngineHost.RunUntil( () => MainMenuManager.instance != null && MainMenuManager.instance != old ) );
		EngineHost.Frame();
	}

	[Fact]
	public void StartingCurrencyIsGrantedOnceAndANegativeBalanceIsClampedAndSaved()
	{
		TestGame.StartToMainMenu();
		int granted = PlayerData.instance.coins;
		PlayerData.instance.subtractCoins( 500 );
		TestGame.Relaunch();
		// The 500 spent is still missing after a relaunch, so the balance was saved.
		Assert.Equal( granted - 500, PlayerData.instance.coins );

		PlayerData.instance.setCoinsWithoutMultiplier( -300 );
		TestGame.Relaunch();
		// A saved balance of -300 comes back as 0.
		Assert.Equal( 0, PlayerData.instance.coins );
		// Boot again without saving: the clamp was saved by the main menu itself.
		Game.Boot();
		Assert.Equal( 0, PlayerData.instance.coins );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void FrenchIsSavedAndTheMenuReloadsWithEnglishForMissingTextsAndMissingForUnknownKeys()
	{
		TestGame.StartToMainMenu();
		Assert.Equal( "Share", Translations.Xlat( "sharepop" ) );

		MainMenuManager.instance.OnFrench();
		// The current menu is captured before OnFrench replaces it.
		RunUntilMenuReloaded( MainMenuManager.instance );
		Assert.Equal( "fr", PlayerPrefs.GetString( "language" ) );
		Assert.Equal( "Partager", Translations.Xlat( "sharepop" ) );
		// "uploading" has no French text, so the English one comes back; an unknown key gives
		// "missing".
		Assert.Equal( "Uploading...", Translations.Xlat( "uploading" ) );
		Assert.Equal( "missing", Translations.Xlat( "no-such-key" ) );

		TestGame.Relaunch();
		// The language choice is saved and comes back on relaunch.
		Assert.Equal( LanguageId.fr, Translations.Language );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void BundledConfigOverridesTheInspectorAndAbsentKeysKeepTheFallback()
	{
		TestGame.StartToMainMenu();
		Boost bomb = new GameObject( "bomb" ).AddComponent<Boost>();
		bomb.type = BoostTypes.START_BOMB;
		bomb.cost = 1;
		bomb.InitializePrefab();
		// The config's coin cost for start_bomb replaces the cost of 1 set on the component.
		Assert.Equal( RemoteConfig.config.GetProperties( "boost_data" ).GetProperties( "start_bomb" ).GetInt( "coin_cost" ), bomb.cost );
		Assert.NotEqual( 1, bomb.cost );

		Boost coin = new GameObject( "coin" ).AddComponent<Boost>();
		coin.type = BoostTypes.START_COIN;
		coin.cost = 7;
		coin.unlockHighScore = 3;
		coin.InitializePrefab();
		// START_COIN keeps its values of 7 and 3 from the component.
		Assert.Equal( 7, coin.cost );
		Assert.Equal( 3, coin.unlockHighScore );
	}

	[Fact]
	public void ANewerServerConfigIsKeptAcrossLaunchesAndAnOlderOneOnlyByADownload()
	{
		Game.server.config = "{\"coin_score_reward_increment\": 9, \"coin_score_rewards\": [10]}";
		Game.server.configVersion = 5;
		EngineHost.LoadScene( "Loading" );
		Assert.True( Game.RunToMainMenu() );
		RunUntilConfigVersion( 5 );
		int score = 60000;
		// score is passed by ref and reused in the later calls, so any change a call makes to it
		// carries into the next one.
		Assert.Equal( 9, new ScoreCoinRewarder().coinsForScore( ref score ) );

		// No answer: the kept copy stays in use.
		Game.server.config = null;
		TestGame.Relaunch();
		EngineHost.RunSeconds( 2f );
		// With no config from the server, the relaunch keeps version 5 and its reward of 9.
		Assert.Equal( 5, RemoteConfig.instance.version );
		Assert.Equal( 9, new ScoreCoinRewarder().coinsForScore( ref score ) );

		// An older version is ignored by the check but taken by a download; a table without the
		// lists falls back to the built-in thresholds.
		Game.server.config = "{}";
		Game.server.configVersion = 4;
		RemoteConfig.instance.CheckForNewConfig();
		EngineHost.RunSeconds( 2f );
		// The check leaves version 5 in place because 4 is older. DownloadNewConfig then takes
		// version 4 anyway.
		Assert.Equal( 5, RemoteConfig.instance.version );
		RemoteConfig.instance.DownloadNewConfig();
		RunUntilConfigVersion( 4 );
		// The empty config has no reward lists, so the built-in thresholds give 200 and the daily
		// price list has 5 entries.
		Assert.Equal( 200, new ScoreCoinRewarder().coinsForScore( ref score ) );
		Assert.Equal( 5, new DailyCoinRewardsBuilder().createPriceList().Count );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void TheCoinMultiplierBoostDoublesAddedCoinsButNotTheWithoutMultiplierForms()
	{
		TestGame.StartToMainMenu();
		int coins = PlayerData.instance.coins;
		Boost doubler = new GameObject( "doubler" ).AddComponent<Boost>();
		doubler.type = BoostTypes.COIN_MULTIPLIER;
		// Activating the COIN_MULTIPLIER boost doubles addCoins, so 100 adds 200.
		// addCoinsWithoutMultiplier still adds 100.
		doubler.Activate( null );

		PlayerData.instance.addCoins( 100 );
		Assert.Equal( coins + 200, PlayerData.instance.coins );
		PlayerData.instance.addCoinsWithoutMultiplier( 100 );
		Assert.Equal( coins + 300, PlayerData.instance.coins );
	}

	static int PlayFromTheBoostScreen( BoostTypes equip )
	{
		TestGame.MainMenu();
		FlowManager.instance.pushBoostScreen();
		EngineHost.Frame();
		// Presses the cell's button directly to equip the boost.
		BoostManager.instance.itemScrollList.GetComponentsInChildren<BoostTableCell>().First( c => c.type == equip ).button.GetComponent<EZUIButton>().Press();
		EngineHost.Frame();
		int coins = PlayerData.instance.coins;
		TestGame.Press( "Play Button", "Equip Screen" );
		// The coins Play took: the balance before the press minus the balance after it.
		return coins - PlayerData.instance.coins;
	}

	static void PressAndRunToMatch( string button )
	{
		TestGame.Press( button, "Play Screen" );
		Assert.True( EngineHost.RunUntil( () => Application.loadedLevelName == "Match", 300 ) );
	}

	[Fact]
	public void TutorialModesSpendNoCoinsOnBoosts()
	{
		TestGame.StartToMainMenu();
		PressAndRunToMatch( "Tutorial Button" );
		// After a tutorial match, equipping START_BOMB and pressing Play takes no coins.
		Assert.Equal( 0, PlayFromTheBoostScreen( BoostTypes.START_BOMB ) );
		TestGame.AssertNoExceptions();
	}
}
