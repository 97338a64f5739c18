using UnityEngine;

using System.Runtime.InteropServices;
 
public class FacebookAudienceNetworkBinding
{
#if !UNITY_EDITOR && UNITY_IOS
    [DllImport ("__Internal")]
    public static extern void SetGameObjectName(string goName);

    [DllImport ("__Internal")]
    public static extern void setTestMode();

    [DllImport ("__Internal")]
    public static extern void setTestDevices(string testDeviceIds);

    [DllImport ("__Internal")]
    public static extern void loadInterstitial(string placementId);

    [DllImport ("__Internal")]
    public static extern void showInterstitial();
#endif
}
