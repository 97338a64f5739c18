// The screen helpers, analytics senders and ad relay, each once where a scene holds it (helpers), and
// the boost screen's coins label.
using UnityEngine;

public static partial class Scenes
{
	static partial void BuildLoadingHelpers()
	{
		AnalyticsManager analytics = GameObject.Find( "AnalyticsManager" ).GetComponent<AnalyticsManager>();
		analytics.enable = analytics.verbose = true;
	}

	static partial void BuildMenuHelpers( MainMenu m )
	{
		Build.Node( "FacebookAudienceNetworkManager" ).AddComponent<FacebookAudienceNetworkManager>();
		Camera camera = Build.Node( "Main Camera" ).AddComponent<Camera>();
		camera.orthographicSize = 240f;
		camera.gameObject.AddComponent<CameraAutoSizer>();

		// The play screen: a bar across its top, a logo, a hint for new players and the mascot.
		Transform play = m.Panel( "Play Screen" ).transform;
		GameObject bar = Build.Node( "Top Bar", play );
		bar.AddComponent<AutoSpriteBase>();
		bar.AddComponent<UIScreenPosition>().position = UIScreenPositions.TopCenter;
		bar.AddComponent<UIScreenSize>().stretchHeight = false;
		GameObject logo = SpriteNode( play, "Title Logo" );
		logo.AddComponent<UIPlatformModifier>().offset = new Vector3( 0f, 20f, 0f );
		PlatformShaderModifier tint = logo.AddComponent<PlatformShaderModifier>();
		tint.setColor = true;
		tint.newColor = Color.red;
		UIMatchCountModifier hint = SpriteNode( play, "New Player Hint" ).AddComponent<UIMatchCountModifier>();
		hint.playCountTrigger = 3;
		hint.playCountConfigSection = hint.playCountConfigProperty = "";
		MascotManager mascot = Build.Child<MascotManager>( play, "Mascot" );
		mascot.poses = new EZUIButton[3];
		for( int i = 0; i < 3; i++ )
		{
			mascot.poses[i] = Build.Child<EZUIButton>( mascot.transform, "Pose " + ( i + 1 ) );
			Build.Sprite( mascot.poses[i].gameObject );
		}
		play.gameObject.AddComponent<AnalyticsSender>().eventName = "first_launch_menu";
		play.gameObject.AddComponent<Analytics2Sender>().eventName = "second_launch_menu";

		// The stats screen, pushed on the flow, closes back to the screen below it.
		EZUIPanel stats = m.Panel( "Stats Screen" );
		Label( stats.transform, "Games Played" ).gameObject.AddComponent<GamesPlayed>();
		Button( stats.transform, "Stats Close Button", m.flowManager, "popPanel" );

		// The website button clicks with its noise and sends a game event and a UI one.
		ButtonLoadUrl site = Build.Child<ButtonLoadUrl>( m.Panel( "Support Screen" ).transform, "Website Button" );
		Wire( site.gameObject, site, "OnButtonClick" );
		site.gameObject.AddComponent<UIButtonNoise>();
		AnalyticsGameSender opened = site.gameObject.AddComponent<AnalyticsGameSender>();
		opened.eventName = "website_opened";
		opened.eventTrigger = EventTrigger.OnClick;
		UIAnalyticsSender clicked = site.gameObject.AddComponent<UIAnalyticsSender>();
		clicked.eventName = "website_clicked";
		clicked.eventTrigger = EventTrigger.OnClick;

		ConfirmationDialog dialog = Build.Child<ConfirmationDialog>( m.ui.transform, "Confirmation Dialog" );
		Wire( Build.Node( "OK Button", dialog.transform ), dialog, "userPressedOK" );

		// The boost bonus item's animation, which opening its coconut plays.
		BonusItem bonus = GameObject.Find( "Bonus boost" ).GetComponent<BonusItem>();
		GameObject animation = SpriteNode( bonus.transform, "Animation" );
		animation.renderer.sharedMaterial.mainTexture = new Texture2D( 128, 128 );
		SpriteSheet sheet = animation.AddComponent<SpriteSheet>();
		sheet.framePixelWidth = sheet.framePixelHeight = 32f;
		sheet.frames = new SpriteSheet.FrameDetails[0];
		sheet.animations = new SpriteSheet.AnimationDetails[] { new SpriteSheet.AnimationDetails { endFrame = 15 } };
		bonus.animationsToPlay = new BonusItem.AnimationToPlay[] { new BonusItem.AnimationToPlay { spriteSheet = sheet } };

		Label( m.Panel( "Equip Screen" ).transform, "Coins Text" ).gameObject.AddComponent<CoinsDisplay>().boostManager = m.flowManager.equipScreen;
	}
}
