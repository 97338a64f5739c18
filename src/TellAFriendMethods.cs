/// <summary>
/// Four sharing channels: e-mail, SMS, and a Facebook post or message.
/// </summary>
public enum TellAFriendMethods
{
	EMail,
	SMS,
	FacebookPost,
	FacebookMessage
}
