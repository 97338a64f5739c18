using System.Collections;

/// <summary>
/// One request waiting in or running through SafeHTTP.
/// </summary>
public class SafeHTTPRequest
{
	public SafeHTTPMethod method;
	public string url;
	public Hashtable postData;
	//  Seconds to wait for an answer before giving up
	public float timeout = 10f;
	public Callback<SafeHTTPResult> callback;
}
