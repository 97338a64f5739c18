using UnityEngine;

/**
 * An auto/manual update loader. It sends a message to a target object
 * that it's ready to display the progress as a normalized float 0..1.
 * 
 * In order for the wrapping version to work correctly, you need to do
 * a show and hide transition for every new scene so the progress bar will
 * actually exist during the Awake calls of the new scene.
 */
public class LoadingUpdater : MonoBehaviour
{
	// The GameObject to send messages to.
	public GameObject target;
	
	// The ID of this loading bar. This is used to auto-update progress.
	public string id = "loading";
	
	// The time, in seconds, at which the game loads slow for this device.
	public float slowLoadTime = 12f;
	
	// The time, in seconds, at which the game loads fast for this device.
	public float fastLoadTime = 6f;
	
	public bool wrapProgress = false;
	public bool automaticUpdate = true;
	public bool verbose = false;
	
	float _progress;
	float _startTime;

	void Awake () 
	{
		// The time scale is reset so a paused game cannot stall the Time.time based progress.
		Time.timeScale = 1;
		_startTime = Time.time;
	}
	
	void OnDestroy()
	{
		// The length of this load is saved on destroy and becomes the expected duration for the
		// next load with the same id.
		lastLoadTime = Time.time - _startTime;
	}

	void Update () 
	{
		if ( automaticUpdate )
		{
			// Progress is the time since Awake divided by the length of the last load, so it can
			// pass 1 when this load is slower.
			progress = elapsedTime / lastLoadTime;
			UpdateVisual();
		}
	}
	
	float progress 
	{
		get
		{
			return _progress;
		}
		set
		{
			_progress = value;
		}
	}
	
	float lastLoadTime 
	{
		get
		{
			float loadTime = 1f; // self-defense against old version that auto-calculated progress
			
			loadTime = PlayerPrefs.HasKey( loadTimeKey ) ? PlayerPrefs.GetFloat( loadTimeKey ) : defaultLoadTime;
			
			// Stored times outside 0.1 to 30 seconds are replaced with fastLoadTime. That value is
			// also written back to PlayerPrefs.
			if ( loadTime < 0.1f ||
				 loadTime > 30 )
			{
				loadTime = lastLoadTime = fastLoadTime; // override the setter and set it to the defaults
			}
			
			return loadTime;
		}
		set
		{
			PlayerPrefs.SetFloat( loadTimeKey, value );
		}
	}
	
	string loadTimeKey 
	{
		get
		{
			// Each id gets its own PlayerPrefs key, so separate loading bars keep separate
			// timings.
			return "lastload_" + id;
		}
	}
	
	float defaultLoadTime 
	{
		get
		{
			if ( Device.isSlowLoading() )
			{
				return slowLoadTime;
			}
			
			return fastLoadTime;
		}
	}
	
	float elapsedTime 
	{
		get
		{
			return Time.time - _startTime;
		}
	}
	
	float visualProgress 
	{
		get
		{
			if ( wrapProgress )
			{
				// With wrapping, the bar restarts at zero each time the expected time passes. For
				// example, 1.3 shows as 0.3.
				return _progress % 1f;
			}
			else
			{
				// The progress can go above 1 for some reason, but just clamp it here since it's kind of a one-shot
				if ( _progress > 1f )
				{
					return 1f;
				}
				
				return _progress;
			}

		}
	}
	
	void UpdateVisual() 
	{
		if ( target )
		{
			target.SendMessage( "OnProgressUpdate", visualProgress, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	void Log( string msg )
	{
		if ( verbose )
			Debug.Log( "[LoadingBar]" + msg );
	}
}
