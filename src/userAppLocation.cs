/// <summary>
/// Two places the user can be: kUserIn_FrontEnd (0) or kUserIn_Game (1).
/// </summary>
public enum userAppLocation
{
	kUserIn_FrontEnd,
	kUserIn_Game
}
