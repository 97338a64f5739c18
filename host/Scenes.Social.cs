// The tournament, Facebeg and stats screens of "Main Menu" (social).
using UnityEngine;

public static partial class Scenes
{
	static partial void BuildTournamentScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Tournament Screen" );
		FacebookTournament t = panel.gameObject.AddComponent<FacebookTournament>();
		t.fbScreenPanel = panel;

		SinglePlayerTournamentListBuilder builder = Build.Child<SinglePlayerTournamentListBuilder>( panel.transform, "Solo Tournament Builder" );
		// The player's face is 50 by 50, with three more faces at that size and three 32 by 32
		// badges.
		builder.face_player = new Texture2D( 50, 50 );
		builder.faces = new Texture2D[] { new Texture2D( 50, 50 ), new Texture2D( 50, 50 ), new Texture2D( 50, 50 ) };
		builder.badges = new Texture2D[] { new Texture2D( 32, 32 ), new Texture2D( 32, 32 ), new Texture2D( 32, 32 ) };
		t.singleTournamentBuilder = builder;

		// A row: its taunt button nudges the row's player, its background shows the stats screen.
		t.soloFBTournamentPrefab = EngineHost.Prefab( "Solo Tournament Row", root =>
		{
			root.AddComponent<UIListItemContainer>();
			SoloTournamentListItem row = root.AddComponent<SoloTournamentListItem>();
			row.scoreText = Build.Child<SpriteText>( root.transform, "Score" );
			row.userName = Build.Child<SpriteText>( root.transform, "Name" );
			row.position = Build.Child<SpriteText>( root.transform, "Position" );
			row.icon = Build.Node( "Icon", root.transform );
			Build.Sprite( row.icon );
			row.badge = Build.Node( "Badge", root.transform );
			Build.Sprite( row.badge );
			row.tauntButton = Button( root.transform, "Taunt Button", row, "OnTauntButtonPressed" ).gameObject;
			// The background is wired to the tournament screen script, not to the row, while the
			// taunt button calls the row itself.
			row.backgroundButton = Button( root.transform, "Background", t, "showStatsScreenWithRemoteUserId" );
		} );

		t.fbTournamentScrollList = Build.Child<UIScrollList>( panel.transform, "Tournament List" );
		// The connect and challenge buttons are heard by the menu manager, by their names.
		t.soloFBConnectButton = Button( panel.transform, "Facebook" );
		t.fbButtonContainer = Build.Node( "Buttons", panel.transform );
		// The two-argument Button returns a GameObject, so the EZUIButton is fetched from it for
		// this field.
		t.challengeFBButton = Button( t.fbButtonContainer.transform, "FB Invite Button" ).GetComponent<EZUIButton>();
		t.countdownText = Build.Child<SpriteText>( panel.transform, "Countdown" );
		t.loadingText = Build.Child<SpriteText>( panel.transform, "Loading" );
		// Both managers get the same tournament script.
		m.flowManager.tournamentScreen = t;
		m.mainMenuManager.facebookTournament = t;
	}

	static partial void BuildFacebegScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Facebeg Screen" );
		FacebegManager f = panel.gameObject.AddComponent<FacebegManager>();
		f.fbScreenPanel = panel;
		f.cancelFBButton = Button( panel.transform, "Skip Button", f, "skip" );
		f.yesFBConnectButton = Button( panel.transform, "Connect Button", f, "FBconnect" );
		m.flowManager.facebegScreen = f;
	}

	static partial void BuildStatsScreen( MainMenu m )
	{
		PlayerStatsScreen stats = m.Panel( "Stats Screen" ).gameObject.AddComponent<PlayerStatsScreen>();
		// The stats script goes on the panel's own object; BuildMenuHelpers adds the close button
		// and the games played label to that same panel.
		stats.playerName = Build.Child<SpriteText>( stats.transform, "Player Name" );
	}
}
