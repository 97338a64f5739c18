// The screen helpers and analytics senders where the host's scenes place them, and the
// boost screen's coins label.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test here starts its own game with TestGame.StartToMainMenu, and AssertNoExceptions fails
/// on any Debug line starting with [Exception].
/// </summary>
public class ScreenHelperTests
{
	static GameObject Find( string name ) => GameObject.Find( name );
	/// <summary>
	/// Counts every Debug line that contains the text, so a shorter substring also matches longer
	/// event names containing it.
	/// </summary>
	static int Count( string text ) => Debug.lines.Count( l => l.Contains( text ) );

	/// <summary>
	/// Unlike TestGame.Press, finds the button by name across the whole scene through
	/// GameObject.Find, which only returns active objects.
	/// </summary>
	static void Press( string button )
	{
		Find( button ).GetComponent<EZUIButton>().Press();
		EngineHost.Frame();
	}

	[Fact]
	public void CameraAndTopBarFitANarrowScreen()
	{
		// 600 x 960 is narrower than 2:3: the screen is 320 x 512 units, the camera shows them all.
		Screen.width = 600;
		try
		{
			TestGame.StartToMainMenu();
		}
		finally
		{
			Screen.width = 640;
		}
		// At 320 units wide, the 600 x 960 screen is 320 * 960 / 600 = 512 units tall, and the
		// orthographic size is half of that.
		Assert.Equal( 256f, Camera.main.orthographicSize, 3 );
		GameObject bar = Find( "Top Bar" );
		// A y of 256 puts the bar at the top edge, and it spans 10% more than the 320-unit width,
		// which is 352 units.
		Assert.Equal( 256f, bar.transform.localPosition.y, 3 );
		Assert.Equal( 1.1f * 320f, bar.GetComponent<AutoSpriteBase>().width, 3 );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void PlayScreenShowsTheAndroidLogoOneMascotPoseAndTheNewPlayerHintUntilThreeGames()
	{
		TestGame.StartToMainMenu();
		GameObject logo = Find( "Title Logo" );
		Assert.Equal( 20f, logo.transform.localPosition.y );
		Assert.Equal( Color.red, logo.renderer.sharedMaterial.color );
		Assert.Single( Find( "Mascot" ).GetComponent<MascotManager>().poses, p => p.renderer.enabled );
		Assert.True( Find( "New Player Hint" ).renderer.enabled );
		Assert.Equal( "0", Find( "Games Played" ).GetComponent<SpriteText>().Text );

		// Reloading only Main Menu keeps this PlayerData instance, so the menu reads three games
		// played and hides the hint.
		PlayerData.instance.playCount = 3;
		TestGame.MainMenu();
		Assert.False( Find( "New Player Hint" ).renderer.enabled );
		Assert.Equal( "3", Find( "Games Played" ).GetComponent<SpriteText>().Text );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void HelperButtonsOpenAndConfirmWithTheirNoiseAndEvents()
	{
		TestGame.StartToMainMenu();
		EngineHost.RunSeconds( 1f );
		Press( "Website Button" );
		Assert.True( TestGame.Logged( "web view '': http://www.gamestudio.example/" ) );
		Assert.Equal( 1, Count( "AudioManager: play ui_click" ) );
		Assert.Equal( 1, Count( "logEvent 'website_opened'" ) );
		Assert.Equal( 1, Count( "logEvent 'website_clicked'" ) );

		ConfirmationDialog dialog = Find( "Confirmation Dialog" ).GetComponent<ConfirmationDialog>();
		bool yes = false;
		dialog.show();
		// The handler is attached after show() and still fires, because userHitYes is raised by
		// the OK press, not by showing.
		dialog.userHitYes += () => yes = true;
		Press( "OK Button" );
		Assert.True( yes );
		Assert.False( dialog.isVisible() );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void AnalyticsSendersKeepTheirLaunchReplayAndRetriggerRules()
	{
		TestGame.StartToMainMenu();
		Assert.True( TestGame.Logged( "logEvent 'first_launch_menu'" ) );
		Assert.False( TestGame.Logged( "second_launch_menu" ) );

		// The second launch, after a session that ended: its own event only, and no replayed ones.
		PlayerPrefs.SetInt( "FTUE_replay", 1 );
		// Relaunch saves PlayerPrefs and boots on the same data, so the launch count and the
		// FTUE_replay key carry over.
		TestGame.Relaunch();
		Assert.Equal( 2, PlayerPrefs.GetInt( "TimesLaunched" ) );
		Assert.True( TestGame.Logged( "logEvent 'second_launch_menu'" ) );
		Assert.False( TestGame.Logged( "first_launch_menu" ) );
		// A funnel sender set for clicks sends on each click only.
		Analytics2Sender clicks = Find( "Website Button" ).AddComponent<Analytics2Sender>();
		clicks.eventName = "second_launch_click";
		clicks.eventTrigger = EventTrigger.OnClick;

		// A second click within a second of the first sends no UI event.
		EngineHost.RunSeconds( 1f );
		Press( "Website Button" );
		Press( "Website Button" );
		Assert.False( TestGame.Logged( "website_opened" ) );
		// Of two presses made back to back, only the first logs website_clicked; the press a
		// second later makes it two, while the funnel sender logs all three.
		Assert.Equal( 1, Count( "'website_clicked'" ) );
		EngineHost.RunSeconds( 1f );
		Press( "Website Button" );
		Assert.Equal( 2, Count( "'website_clicked'" ) );
		Assert.Equal( 3, Count( "'second_launch_click'" ) );
	}

	[Fact]
	public void TheAdRelayPassesTheNativeCloseOn()
	{
		TestGame.StartToMainMenu();
		int closed = 0;
		Action close = () => closed++;
		FacebookAudienceNetworkManager.didCloseInterstitial += close;
		Find( "FacebookAudienceNetworkManager" ).SendMessage( "interstitialAdDidClose", "closed" );
		// Removed before asserting, because TestGame resets static fields between tests but skips
		// delegate fields, so a leftover handler would stay on the static event.
		FacebookAudienceNetworkManager.didCloseInterstitial -= close;
		Assert.Equal( 1, closed );
	}

	[Fact]
	public void OpeningTheBoostCoconutPlaysItsAnimationToTheLastFrame()
	{
		TestGame.StartToMainMenu();
		TestGame.PlayMatch( 2 );
		EngineHost.RunSeconds( 5f );
		Material sheet = Find( "Bonus boost" ).GetComponentInChildren<SpriteSheet>().renderer.material;

		// A first-time player's coconuts all hold the boost; sixteen frames of 32 in a 128 texture.
		TestGame.Press( "Coconut 1", "Completion Screen" );
		// Sixteen frames of 32 in a 128 texture form a 4 x 4 grid with a step of 0.25, so the
		// first frame sits at offset (0, 0.75) and the last at (0.75, 0).
		Assert.Equal( new Vector3( 0f, 0.75f, 0f ), (Vector3)sheet.mainTextureOffset );
		EngineHost.RunSeconds( 2f );
		Assert.Equal( new Vector3( 0.75f, 0f, 0f ), (Vector3)sheet.mainTextureOffset );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void TheBoostScreenCoinsLabelCountsToTheBalanceAndFollowsAPlay()
	{
		TestGame.StartToMainMenu();
		FlowManager.instance.pushBoostScreen();
		SpriteText label = Find( "Coins Text" ).GetComponent<SpriteText>();
		EngineHost.RunSeconds( 0.5f );
		// Half a second in, the label is still counting up toward the 20,000 balance; commas are
		// stripped before parsing.
		Assert.InRange( int.Parse( label.Text.Replace( ",", "" ) ), 1, 19999 );
		EngineHost.RunSeconds( 3f );
		Assert.Equal( "20,000", label.Text );

		BoostManager b = BoostManager.instance;
		b.itemScrollList.GetComponentsInChildren<BoostTableCell>().First( c => c.type == BoostTypes.START_BOMB ).button.GetComponent<EZUIButton>().Press();
		TestGame.Press( "Play Button", "Equip Screen" );
		// The bomb and the starting boost cost 5,500; the match loads a second later.
		EngineHost.RunSeconds( 0.8f );
		// 20,000 minus 5,500 is 14,500, and the range lets the label still be counting down from
		// above that before the match loads.
		Assert.InRange( int.Parse( label.Text.Replace( ",", "" ) ), 14500, 14999 );
		TestGame.AssertNoExceptions();
	}
}
