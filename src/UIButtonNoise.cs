using UnityEngine;

/**
 * Adds UI noise and effects to the UI button which should include this.
 */
public class UIButtonNoise : MonoBehaviour
{
	// Apply these effects to this target instead of the local transform.
	public Transform targetTransform;
	
	public bool particlesEffect = false;
	public bool compressEffect = true;
	
	public void OnButtonPress()
	{
		AudioManager.Play( "ui_hover" );
		if ( compressEffect == true )
		{
			// The button shrinks to 95% while pressed. Release, leaving the button and clicking
			// all restore it to full size.
			_target.localScale = Vector3.one * 0.95f;
		}
	}
	
	public void OnButtonOut()
	{
		OnButtonOff();
	}
	
	public void OnButtonOff()
	{
		if ( compressEffect == true )
		{
			_target.localScale = Vector3.one;
		}
	}	
	
	public void OnButtonClick()
	{
		OnButtonOff();
		AudioManager.Play( "ui_click" );
		if ( particlesEffect == true )
		{
			// This assumes a ParticleSystem sits on the same object whenever particlesEffect is
			// set.
			particleSystem.Emit( 5 );
		}
	}
	
	private Transform _target
	{
		get
		{
			if ( targetTransform != null )
			{
				return targetTransform;
			}
			
			return transform;
		}
	}
}
