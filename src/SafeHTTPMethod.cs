/// <summary>
/// The HTTP verb a SafeHTTPRequest is sent with.
/// </summary>
public enum SafeHTTPMethod
{
	GET,
	POST,
	PUT,
	DELETE,
	OPTIONS
}
