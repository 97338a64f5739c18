/// <summary>
/// Names the kinds of Facebook highscore call, along with None and Unknown.
/// </summary>
public enum FacebookHighscoreMethods
{
	None,
	CurrentUserInfo,
	AppAuthToken,
	PostScore,
	RequestScore,
	Unknown
}
