/*
 * Opens one of the Android share screens, the email composer, the SMS composer, the Facebook share
 * dialog or the Facebook apprequests dialog, for a TellAFriendMessage. Message fields left null
 * are replaced by empty strings, or for the app-request dialog simply left out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain holder; which fields are read depends on the method: to, subject, body and isHTML for
/// email, body for SMS, the link fields and caption for a post, and to, body, frictionless and
/// options for an app request.
/// </summary>
public class TellAFriendMessage
{
	public string to = null;
	public string subject = null;
	public string body = null;
	public bool? isHTML = null;

	public string link = null;
	public string linkName = null;
	public string linkToImage = null;
	public string caption = null;

	public bool? frictionless = null;
	/// <summary>
	/// Only the app-request dialog reads options, and its entries replace any to, message or
	/// frictionless value under the same key.
	/// </summary>
	public Dictionary<string, string> options = new Dictionary<string, string>();
}

[AddComponentMenu("Rallafen/Tell-a-Friend")]
public static class TellAFriend {
	public static void sendMessage(TellAFriendMethods method, TellAFriendMessage message)
	{
		// methodIsAvailable returns true for every method, so this guard does not stop any call.
		if (!methodIsAvailable(method))
			return;

		switch (method)
		{
		case TellAFriendMethods.EMail:
			// isHTML counts as false when it is unset.
			EtceteraAndroid.showEmailComposer(
					(message.to != null) ? message.to : "",
					(message.subject != null) ? message.subject : "",
					(message.body != null) ? message.body : "",
					(message.isHTML != null) ? (message.isHTML ?? false) : false);
			break;

		case TellAFriendMethods.SMS:
			EtceteraAndroid.showSMSComposer((message.body != null) ? message.body : "");
			break;
		
		case TellAFriendMethods.FacebookPost:
			Dictionary<string,System.Object> fbOptions = new Dictionary<string,System.Object>();
			fbOptions.Add("link", (message.link != null) ? message.link : "");
			fbOptions.Add("name", (message.linkName != null) ? message.linkName : "");
			fbOptions.Add("picture", (message.linkToImage != null) ? message.linkToImage : "");
			fbOptions.Add("caption", (message.caption != null) ? message.caption : "");
			FacebookAndroid.showFacebookShareDialog(fbOptions);
			break;

		case TellAFriendMethods.FacebookMessage:
			
			// Prepare values map
			Dictionary<string, string> values = new Dictionary<string, string>();
			if (message.to != null)
			{
				values.Add("to", message.to);
			}
			if (message.body != null)
			{
				values.Add("message", message.body);
			}
			if (message.frictionless != null)
			{
				// A nullable bool with a value turns into the text "True" or "False".
				values.Add("frictionless", message.frictionless.ToString());
			}

			// Add in custom options (overwrites the options above)
			foreach(KeyValuePair<string,string> entry in message.options)
			{
				values[entry.Key] = entry.Value;
			}

			// Send the dialog!
			FacebookAndroid.showDialog("apprequests", values);
			break;
		}
	
	}

	public static bool methodIsAvailable(TellAFriendMethods method)
	{
		return true;
	}
}
