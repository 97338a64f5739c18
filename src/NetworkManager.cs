/*
 * Every request goes through Send. Send adds the device identifiers and a random value to the
 * action's fields, signs the query with the shared salt and offset, and sends a GET to the
 * configured host. The JSON reply becomes a NetworkReply whose success is true only when the
 * server says so.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Reports installs, visits and session starts to the game server and has it validate purchases.
/// Every call is signed like the other server requests.
/// </summary>
public class NetworkManager
{
	private static NetworkManager _instance;

	private string serverUrl { get { return AppSettings.Instance.ApiHostUrl; } }

	public static NetworkManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new NetworkManager();
			return _instance;
		}
	}

	public void SendInstall()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", "install");
		// Once the server has the install, the next launch is a returning one.
		Send(hashtable, delegate(NetworkReply reply)
		{
			if (reply.success)
				PlayerPrefs.SetInt("ReturnUser", 1);
		});
	}

	public void SendVisit(bool daily)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", "visit");
		hashtable.Add("daily", daily ? "1" : "0");
		Send(hashtable, null);
	}

	public void SendInitCall(Callback<NetworkReply> callback)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("action", "init");
		hashtable.Add("pn_token", PlayerData.instance.pnToken);
		hashtable.Add("gcm_token", PlayerData.instance.gcmToken);
		Send(hashtable, callback);
	}

	public void ValidateIAP(Hashtable purchase, Callback<NetworkReply> callback)
	{
		// The caller's table is changed in place: it gets action here, then udid, ugdid and rand
		// in Send.
		purchase["action"] = "validate_iap";
		Send(purchase, callback);
	}

	private void Send(Hashtable hashtable, Callback<NetworkReply> callback)
	{
		string action = (string)hashtable["action"];
		hashtable["udid"] = UniqueDeviceIdentifier.instance.deviceIdentifier;
		hashtable["ugdid"] = UniqueDeviceIdentifier.instance.globalDeviceIdentifier;
		// rand is a six-digit number from 111111 to 999998, because the int version of Range
		// leaves out its upper bound. It varies, so identical calls usually differ in both query
		// and hash.
		hashtable["rand"] = UnityEngine.Random.Range(111111, 999999).ToString();
		string query = SafeHTTP.QueryFromHashtable(hashtable) + "&hash=" + SafeHTTP.GenerateHash(hashtable, TimeManager.hashSalt, TimeManager.hashOffset);

		SafeHTTP.instance.request(SafeHTTPMethod.GET, serverUrl + "?" + query, delegate(SafeHTTPResult result)
		{
			NetworkReply reply = new NetworkReply();
			if (!result.timeout && result.error == null)
			{
				Hashtable response = (Hashtable)FruitPop.MiniJSON.jsonDecode(result.text);
				// A timeout, an HTTP error, unparsable text, a missing key or a false value all
				// leave success false.
				reply.success = response != null && response.ContainsKey("success") && (bool)response["success"];
			}

			if (!reply.success)
				Debug.Log("NetworkManager: '" + action + "' was not accepted by the server");

			// The callback also runs on failure, so callers must check reply.success.
			if (callback != null)
				callback(reply);
		});
	}
}
