using UnityEngine;

/**
 * A trigger that hides or shows the target game object
 * basted upon the player's match count.
 */
public class UIMatchCountModifier : MonoBehaviour
{
	// Trigger the change type at the following match number.
	public int playCountTrigger = 0;
	
	// You can use the remote properties to set the playCountTrigger instead.
	public string playCountConfigSection;
	public string playCountConfigProperty;
	
	public enum Action { Show, Hide };
	
	// Whether to show or hide the target object given the conditions.
	public Action onTriggerAction = Action.Hide;
	
	// Update the values in the inspector when they change.
	public bool updateContinuously = false;
	
	// Or apply it at Start only.
	public bool updateOnStart = true;
	
	private bool _isShowing = true;
		
	void Start ()
	{
		// read config props and replace values
		if ( playCountConfigSection != string.Empty && playCountConfigProperty != string.Empty )
		{
			playCountTrigger = RemoteConfig.config.GetProperties( playCountConfigSection ).GetInt( playCountConfigProperty, playCountTrigger );
		}
		
		if ( updateOnStart == true )
		{
			ApplyChanges();
		}
	}
	
	void Update ()
	{
		if ( updateContinuously == true )
		{
			ApplyChanges();
		}
	}
	
	public void ApplyChanges()
	{
		// The trigger fires once the play count reaches playCountTrigger. With the default of 0 it
		// always fires.
		bool shouldTrigger = PlayerData.instance.playCount >= playCountTrigger;
		switch( onTriggerAction ) 
		{
			case Action.Show:
				if ( shouldTrigger == true )
				{
					Show();
				}
				else
				{
					Hide();
				}
				break;
			
			case Action.Hide:
				if ( shouldTrigger == true )
				{
					Hide();
				}
				else
				{
					Show();
				}
				break;
		}
	}
	
	void Show()
	{
		// Only set visibility if we toggle it.
		if ( _isShowing == false )
		{
			Rendering.ShowObject( transform );
		}
		_isShowing = true;
	}
	
	void Hide()
	{
		// Only set visibility if we toggle it.
		if ( _isShowing == true )
		{
			Rendering.HideObject( transform );
		}
		_isShowing = false;
	}

}
