/// <summary>
/// The game server's answer to a NetworkManager call.
/// </summary>
public class NetworkReply
{
	public bool success;
}
