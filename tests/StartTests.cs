/*
 * Boots a fresh game through Loading into Main Menu and checks the first-time coins match the
 * remote config's starting currency.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoadingStartsMainMenuWithTheFirstTimeCoins()
	{
		TestGame.StartToMainMenu();

		Assert.NotNull( Object.FindObjectOfType<MainMenuManager>() );
		Assert.Equal( RemoteConfig.config.GetProperties( "options" ).GetInt( "starting-currency", 20000 ), PlayerData.instance.coins );
		Assert.True( PlayerPrefs.HasKey( "FirstTimeCoinReward" ) );
		TestGame.AssertNoExceptions();
	}
}
