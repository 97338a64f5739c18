// The screen helpers of issue 8 that the flow tests leave out, on GameObjects as a menu scene holds them.
using UnityEngine;
using Xunit;

public class ScreenHelperTests
{
	[Fact]
	public void SpriteSheetStepsThroughItsRowsAndReportsTheEndOfAnAnimation()
	{
		TestGame.StartToMainMenu();
		GameObject go = Build.Node( "Mascot Sheet" );
		Build.Sprite( go ).sharedMaterial.mainTexture = new Texture2D( 256, 256 );
		SpriteSheet sheet = go.AddComponent<SpriteSheet>();
		sheet.framePixelWidth = sheet.framePixelHeight = 64f;
		sheet.frames = new SpriteSheet.FrameDetails[0];
		sheet.animations = new[] { new SpriteSheet.AnimationDetails { startFrame = 2, endFrame = 4, framesPerSecond = 10 } };
		EngineHost.Frame();
		Material material = go.renderer.material;
		int ended = -1;
		sheet.SetAnimationCompleteCallback( ( context, animation ) => ended = animation, go );

		sheet.SetAnimation( 0 );
		Assert.Equal( new Vector3( 0.5f, 0.75f, 0f ), (Vector3)material.mainTextureOffset );
		EngineHost.RunFrames( 8 );
		// Frame 4 starts the second row of four.
		Assert.Equal( new Vector3( 0f, 0.5f, 0f ), (Vector3)material.mainTextureOffset );
		Assert.Equal( -1, ended );
		EngineHost.RunFrames( 4 );
		Assert.Equal( 0, ended );
		TestGame.AssertNoExceptions();
	}

	[Fact]
	public void ButtonsMascotsCameraAndPlatformHelpersDoTheirWork()
	{
		TestGame.StartToMainMenu();
		GameObject button = Build.Node( "Noisy Button" );
		button.AddComponent<ParticleSystem>();
		UIButtonNoise noise = button.AddComponent<UIButtonNoise>();
		noise.particlesEffect = true;
		noise.OnButtonPress();
		Assert.Equal( Vector3.one * 0.95f, button.transform.localScale );
		noise.OnButtonClick();
		Assert.Equal( Vector3.one, button.transform.localScale );
		Assert.Equal( 5, button.particleSystem.emitted );

		EZUIPanel options = FlowManager.instance.optionsScreenPanel;
		FlowManager.instance.pushOptionsScreen();
		button.AddComponent<UIPanelHack>().panel = options;
		button.SendMessage( "OnButtonClick" );
		Assert.False( options.Showing );

		MascotManager mascot = Build.Node( "Mascot" ).AddComponent<MascotManager>();
		mascot.poses = new EZUIButton[3];
		for( int i = 0; i < 3; i++ )
		{
			mascot.poses[i] = Build.Child<EZUIButton>( mascot.transform, "Pose " + i );
			Build.Sprite( mascot.poses[i].gameObject );
		}
		// A narrower screen than 2:3 scales the camera up by the aspect difference.
		Screen.width = 600;
		Camera camera = Build.Node( "Camera" ).AddComponent<Camera>();
		camera.orthographicSize = 480f;
		camera.gameObject.AddComponent<CameraAutoSizer>();
		Screen.width = 640;
		Assert.Equal( 480f * 960f / 900f, camera.orthographicSize, 3 );

		UIPlatformModifier moved = Build.Node( "Android Offset" ).AddComponent<UIPlatformModifier>();
		moved.targetPlatform = DevicePlatform.ANDROID;
		moved.offset = new Vector3( 0f, 20f, 0f );
		UIPlatformModifier hidden = Build.Node( "Android Hidden" ).AddComponent<UIPlatformModifier>();
		hidden.targetPlatform = DevicePlatform.ANDROID;
		hidden.hide = true;
		Build.Sprite( hidden.gameObject );
		GameObject tinted = Build.Node( "Tinted" );
		Build.Sprite( tinted );
		tinted.SetActive( false );
		PlatformShaderModifier shader = tinted.AddComponent<PlatformShaderModifier>();
		shader.targetPlatform = DevicePlatform.ANDROID;
		shader.setColor = true;
		shader.newColor = Color.red;
		tinted.SetActive( true );
		EngineHost.Frame();

		Assert.Single( mascot.poses, p => p.renderer.enabled );
		Assert.Equal( new Vector3( 0f, 20f, 0f ), moved.transform.localPosition );
		Assert.False( hidden.renderer.enabled );
		Assert.Equal( Color.red, tinted.renderer.sharedMaterial.color );
		TestGame.AssertNoExceptions();
	}
}
