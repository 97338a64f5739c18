using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What SafeHTTP hands back to a caller once its request has finished or timed out.
/// </summary>
public class SafeHTTPResult
{
	public string url;
	public string text;
	public byte[] bytes;
	public string error;
	public Dictionary<string, string> headers;
	public Texture2D texture;
	public bool timeout;
}
