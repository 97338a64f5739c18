/*
 * Receives named native callbacks, most carrying a string payload, and re-publishes each one
 * through Messenger under a matching "Etcetera…" event name, so other components such as
 * LoginManager subscribe to messages instead of holding a reference to this object. Every
 * broadcast passes DONT_REQUIRE_LISTENER, so each is sent in the mode that does not demand a
 * subscriber.
 */
using UnityEngine;


[AddComponentMenu( "Rallafen/Etcetera Broadcaster" )]
public class EtceteraBroadcaster : MonoBehaviour
{
	void Awake()
	{
		// Renames the GameObject to the class name, so a sender that addresses this receiver by
		// object name finds it whatever it was called in the scene.
		gameObject.name = GetType().ToString();
		// Kept across scene loads, so listeners in later scenes still receive these events.
		DontDestroyOnLoad( this );
	}


    void OnEnable()
    {}


    void OnDisable()
    {}

	
	void dismissingViewControllerEvent()
	{
		Messenger.Broadcast( "EtceteraDismissingViewController", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void imagePickerCancelled()
	{
		Messenger.Broadcast( "EtceteraImagePickerCancelled", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void imagePickerChoseImage( string imagePath )
	{
		Messenger<string>.Broadcast( "EtceteraImagePickerChoseImage", imagePath, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void alertButtonClicked( string text )
	{
		Messenger<string>.Broadcast( "EtceteraAlertButtonClicked", text, MessengerMode.DONT_REQUIRE_LISTENER );	
	}
	
	
	void promptCancelled()
	{
		Messenger.Broadcast( "EtceteraPromptCancelled", MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void singleFieldPromptTextEntered( string text )
	{
		Messenger<string>.Broadcast( "EtceteraSingleFieldPromptTextEntered", text, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void twoFieldPromptTextEntered( string textOne, string textTwo )
	{
		// Both prompt fields travel in one two-argument broadcast, in the order they were
		// received.
		Messenger<string,string>.Broadcast( "EtceteraTwoFieldPromptTextEntered", textOne, textTwo, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	void remoteRegistrationSucceeded( string deviceToken )
	{
		Messenger<string>.Broadcast( "EtceteraRemoteRegistrationSucceeded", deviceToken, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void remoteRegistrationFailed( string error )
	{
		Messenger<string>.Broadcast( "EtceteraRemoteRegistrationFailed", error, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void mailComposerFinished( string result )
	{
		Messenger<string>.Broadcast( "EtceteraMailComposerFinished", result, MessengerMode.DONT_REQUIRE_LISTENER );
	}
	
	
	void smsComposerFinished( string result )
	{
		Messenger<string>.Broadcast( "EtceteraSmsComposerFinished", result, MessengerMode.DONT_REQUIRE_LISTENER );
	}	
}
