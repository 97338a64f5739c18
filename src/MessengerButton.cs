/*
 * Broadcasts the attached AutoSpriteControlBase under the "ButtonPressed" message, and wraps
 * listener registration so CompletionMenu and others receive every press.
 */
using UnityEngine;

public class MessengerButton : MonoBehaviour
{
	public const string MESSAGE = "ButtonPressed";
	AutoSpriteControlBase _control; 

	void Awake () 
	{
		_control = GetComponent<AutoSpriteControlBase>();
	}

	public void ButtonPressed()
	{
		// Nothing is sent if Awake found no control on this object.
		if ( _control )
		{
			Messenger<AutoSpriteControlBase>.Broadcast( MESSAGE, _control, MessengerMode.DONT_REQUIRE_LISTENER );
		}
	}
	
	static public void AddListener( Callback<AutoSpriteControlBase> handler )
	{
		Messenger<AutoSpriteControlBase>.AddListener( MESSAGE, handler );
	}
	
	static public void RemoveListener( Callback<AutoSpriteControlBase> handler )
	{
		Messenger<AutoSpriteControlBase>.RemoveListener( MESSAGE, handler );
	}
}
