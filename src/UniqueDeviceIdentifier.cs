using System.Runtime.InteropServices;
using UnityEngine;
using System.Net.Sockets;

/// <summary>
/// This class manages computed system identifiers, like mac addresses. 
/// </summary>
public class UniqueDeviceIdentifier : MonoBehaviour
{
    private static UniqueDeviceIdentifier _instance;

    #region External DLLs

    [DllImport("__Internal")]
    private static extern string _getOpenUDID();

    #endregion
    
	#region Members
	
	//  Used as an internal cache of the host mac address
	private string deviceMacAddr = string.Empty;
	
    #endregion
	
	#region Monobehaviour Lifecycle Methods
	
	void Start () 
    {
        // Persistence begins at Start, so the object can still be destroyed by a scene load that
        // happens before its first frame.
        DontDestroyOnLoad(this);
	}
	#endregion
	
	#region Public API

    /// <summary>
    /// Singleton instance
    /// </summary>
    public static UniqueDeviceIdentifier instance
    {
        get
        {
            if(_instance == null)
                _instance = FindObjectOfType(typeof(UniqueDeviceIdentifier)) as UniqueDeviceIdentifier;
            
            return _instance;
        }
    }

	/// <summary>
	/// The device identifier
	/// </summary>
	public string deviceIdentifier
	{
		// All three identifiers return the same value, SystemInfo.deviceUniqueIdentifier.
		get { return SystemInfo.deviceUniqueIdentifier; }
    }

	public string globalDeviceIdentifier
	{
		get {
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	/// <summary>
	/// Gets the device's mac address (a fixed placeholder value)
	/// </summary>
	/// <value>The mac address.</value>
	public string macAddress
    {
		get 
		{
			//  If we have a cached address, return it...
			if(deviceMacAddr.Length > 0)
				return deviceMacAddr;

			// The cache is always filled with a fixed value here, so the warning below never
			// fires.
			deviceMacAddr = "dummy-mac-address";

			if(deviceMacAddr.Length <= 0)
			{
				Debug.LogWarning("Failed to lookup mac address for device!");
			}
			
			return deviceMacAddr;
		}
    }

	public string deviceUDID{

		get {
			return SystemInfo.deviceUniqueIdentifier;
		}

	}

	#endregion
}
