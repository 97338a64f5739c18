/*
 * Animates a sprite by moving its material's texture offset and scale across frames of a sheet.
 * Start reads the texture size and derives the grid cell size; SetAnimation or SetFrame then
 * choose the frame range, and Update steps currentFrame on a timer. Frame numbers with an entry in
 * frames use that entry's pixel rectangle and also shift and rescale the transform, while numbers
 * past that array use a uniform grid read left to right from the top. A non-looping animation
 * resting on its end frame calls the completion callback each frame period instead of advancing.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SpriteSheet : MonoBehaviour 
{
	private System.Action<UnityEngine.Object,int> onAnimationComplete;
	private UnityEngine.Object onAnimationCompleteContext;
	
	private int currentAnimation;
	private int currentStartFrame;
	private int currentEndFrame;
	private int currentFrameChange;
	private bool loop;
	private float secondsPerFrame;
	private int currentFrame;
	private float currentFrameTime;
	
	private float texturePixelWidth;
	private float texturePixelHeight;
	/// <summary>
	/// Recomputed in Start as texture width over cell width, e.g. 512 / 128 = 4.
	/// </summary>
	private int framesPerRow = 4;
	
	public float framePixelWidth;
	public float framePixelHeight;
	private float frameWidth;
	private float frameHeight;
	
	private Vector3 originalPosition;
	private Vector3 originalScale;
	
	[Serializable]
	public class AnimationDetails
	{
		public int startFrame;
		public int endFrame = 16;
		public int frameChange = 1;
		public int framesPerSecond = 12;
		public bool loop;
	}
	
	[Serializable]
	public class FrameDetails
	{
		public int texX;
		public int texY;
		public int texWidth;
		public int texHeight;
		public Vector3 offset;
	}
	
	public AnimationDetails[] animations;
	public FrameDetails[] frames;
	
	protected bool initialized = false;
	protected bool paused = false;
	
	public bool debug = false;
	
	public bool Paused
	{
		get
		{
			return paused;
		}
		set
		{
			paused = value;
		}
	}
	
	private Material material
	{
		get
		{
			// renderer.material gives this renderer its own material instance, so offsets set here
			// do not move other sprites.
			return renderer.material;
		}
	}
		
	void Start () 
	{
		texturePixelWidth = material.mainTexture.width;
		texturePixelHeight = material.mainTexture.height;
		// Example: a 512 by 256 texture with 128 pixel cells gives 4 per row, frameWidth 0.25 and
		// frameHeight 0.5.
		framesPerRow = (int)( texturePixelWidth / framePixelWidth );
		frameWidth = framePixelWidth / texturePixelWidth;
		frameHeight = framePixelHeight / texturePixelHeight;
		material.mainTextureScale = new Vector2( frameWidth, frameHeight );
		// Per-frame offsets and scale factors are applied to these base values.
		originalPosition = transform.localPosition;
		originalScale = transform.localScale;
		// SetFrame does nothing until this is set, so a frame chosen before Start is only drawn at
		// the next step in Update.
		initialized = true;
	}
	
	/// <summary>
	/// Holds one frame: start, end and current are equal and the huge frame time keeps Update from
	/// stepping in practice.
	/// </summary>
	public void SetFrame( int index )
	{
		currentAnimation = -1;
		secondsPerFrame = 10000000;
		currentStartFrame = index;
		currentEndFrame = index;
		currentFrame = index;
		currentFrameChange = 0;
		loop = true;
		
		SetFrame();
	}
	
	public void SetAnimation( int index, int startFrameOffset = 0  )
	{
		if ( debug )
		{
			Debug.Log("SetAnimation " + index);
		}
		
		currentAnimation = index;
		// A framesPerSecond of 0 gives infinite seconds per frame, so the animation never
		// advances.
		secondsPerFrame = 1f / animations[ index ].framesPerSecond;
		currentStartFrame = animations[ index ].startFrame;
		currentEndFrame = animations[ index ].endFrame;
		currentFrameChange = animations[ index ].frameChange;
		currentFrame = currentStartFrame + startFrameOffset;
		loop = animations[ index ].loop;
		
		SetFrame();
	}
	
	void Update () 
	{
		if ( paused == true )
		{
			return;
		}
		
		currentFrameTime += Time.deltaTime;
		
		if( currentFrameTime > secondsPerFrame )
		{
			// Leftover time past secondsPerFrame is dropped rather than carried into the next
			// frame.
			currentFrameTime = 0;
			
			// End detection uses equality, so frameChange must land exactly on endFrame: start 0
			// with step 2 reaches 16 but never 15.
			if( currentFrame == currentEndFrame )
			{
				if( loop == true )
				{
					currentFrame = currentStartFrame;
				}
				else if ( onAnimationComplete != null )
				{
					// Returning here skips SetFrame; without a callback a finished non-looping
					// animation just redraws its end frame.
					onAnimationComplete( onAnimationCompleteContext, currentAnimation );
					return;
				}
			}
			else
			{
				currentFrame += currentFrameChange;
			}
	
			
			SetFrame();
		}
	}
	
	void SetFrame()
	{	
		if ( initialized == false )
			return;
		
		if ( currentFrame < frames.Length )
		{	
			// Texture v runs up from the bottom while texY counts down from the top: on a 256
			// pixel tall sheet, texY 64 with height 64 gives v = 1 - 0.25 - 0.25 = 0.5.
			float frameTexHeight = frames[ currentFrame ].texHeight / texturePixelHeight;
			material.mainTextureOffset = new Vector2( 
				frames[ currentFrame ].texX / texturePixelWidth, 
				1 - frameTexHeight - ( frames[ currentFrame ].texY / texturePixelHeight ) 
			);
			material.mainTextureScale = new Vector2( 
				frames[ currentFrame ].texWidth / texturePixelWidth, 
				frameTexHeight
			);
			
			transform.localPosition = originalPosition + frames[ currentFrame ].offset;
			// x and z are scaled by the frame's pixel size relative to the cell; a 64 pixel wide
			// frame in 128 pixel cells halves x.
			transform.localScale = new Vector3(
				originalScale.x * frames[ currentFrame ].texWidth / framePixelWidth,
				originalScale.y,
				originalScale.z * frames[ currentFrame ].texHeight / framePixelHeight
			);
		}
		else
		{
			// Example: frame 5 with 4 per row, frameWidth 0.25 and frameHeight 0.5 is column 1,
			// row 1, giving offset (0.25, 0).
			material.mainTextureOffset = new Vector2( 
				( currentFrame % framesPerRow ) * frameWidth, 
				1 - ( ( currentFrame / framesPerRow ) + 1 ) * frameHeight 
			);
			material.mainTextureScale = new Vector2( frameWidth, frameHeight );
			transform.localPosition = originalPosition;
			transform.localScale = originalScale;
		}
		
		if ( debug )
		{
			Debug.Log( "Frame " + currentFrame + " " + Time.time + " (" + material.mainTextureOffset.x + "," + material.mainTextureOffset.y
				+ ") (" + material.mainTextureScale.x + "," + material.mainTextureScale.y + ")" );
			Debug.Log( "Frame Height " + ( currentFrame / framesPerRow ) + " " + frameHeight + " " + ( ( currentFrame / framesPerRow ) + 1 ) * frameHeight );
		}
	}
	
	/// <summary>
	/// The current animation then runs to its end frame and stays there, firing the completion
	/// callback if one is set.
	/// </summary>
	public void StopLooping()
	{
		loop = false;
	}
	
	/// <summary>
	/// The callback receives the context and the animation index, which is -1 after SetFrame with
	/// an index.
	/// </summary>
	public void SetAnimationCompleteCallback( Action<UnityEngine.Object,int> animationCompleteCallback, 
		UnityEngine.Object context )
	{
		onAnimationComplete = animationCompleteCallback;
		onAnimationCompleteContext = context;
	}
}
