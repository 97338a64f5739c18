/// <summary>
/// Handles Techical support UI Code
/// </summary>

using UnityEngine;
using P31RestKit;


public class SupportManager : MonoBehaviour,GameScreen
{
	public string 			webSupportAddress;		//market address for web support
	public string			emailSupportAddress;	//market address for email support
	public SpriteText		tokenText;				//textMesh for support token
	public SpriteText		versionText;			//textMesh for version
	public bool 			verbose = false;		//if we should log debug information

	/// <summary>
	/// Marks that the info was refreshed for the current visit to the support screen; Update clears
	/// it when the player leaves, so each visit refreshes once.
	/// </summary>
	private bool _updated = false;
	/// <summary>
	/// Never reset, so the live config download is asked for at most once in this component's
	/// lifetime, and only when the device reports internet and RemoteConfig exists.
	/// </summary>
	private bool _downloaded = false;

	void Start()
	{
		UpdateInfo();
	}

	void Update()
	{
		if( !_updated && isOnSupportScreen ) {
			_updated = true;
			UpdateInfo();

			if( !_downloaded && Device.isInternetCapable() && RemoteConfig.instance ) {
				RemoteConfig.instance.DownloadNewConfig();
				_downloaded = true;
				Log( "Downloading live config" );
			}
			
			Log( "Updating Support Info" );
		} else if( _updated && !isOnSupportScreen ) {
			_updated = false;
		}
	}

	private bool isOnSupportScreen {
		get {
			// False when there is no FlowManager, so Update does nothing then.
			return FlowManager.instance && FlowManager.instance.currentPanelName == "Support Screen";
		}
	}

	void UpdateInfo()
	{
		var identifier = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		// Shows only the first eight characters; Substring needs an identifier at least that long.
		tokenText.Text = "token: " + identifier.Substring(0,8);
		versionText.Text = "version: " + fullVersionInfo;
	}

	private string fullVersionInfo {
		get {
			if ( RemoteConfig.instance ) {
				// Joins base name and version with a hyphen, so a base name "live" with version 12
				// gives "live-12".
				return RemoteConfig.instance.remoteConfigBaseName + "-" + RemoteConfig.instance.version;
			} else {
				return "version: invalid";
			}
		}
	}

	void OnWebPressed()
	{
		Log( "OnWebClicked: opening address => " + webSupportAddress );
		WebPageView.instance.showWebPage( webSupportAddress );
	}

	void OnEmailPressed ()
	{
		Log( "OnEmailClicked: opening address => " + emailSupportAddress );
		TellAFriendMessage message = new TellAFriendMessage();
		message.to = emailSupportAddress;
		message.subject = "FruitPop! Support Request";
		// The email carries the full identifier, while the screen shows only its first eight
		// characters.
		message.body = "\n---\nsupport token: " + UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		
		//get version information
		message.body += "\n---\nversion: " + fullVersionInfo;
		
		//email file using : TellAFriend.cs
		TellAFriend.sendMessage( TellAFriendMethods.EMail, message );
	}

	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
	}
	
	public void appEnteredForeground(){}
	
	public void servePanel(){}
	
	public void unservePanel(){}

	void Log( string text )
	{
		// Logs only when verbose is on, prefixed with the game object's name in brackets.
		if( verbose ) Debug.Log( "[" + gameObject.name + "]: " + text );
	}
}
