/// <summary>
/// Holds the user's current location in the application, which starts at kUserIn_FrontEnd.
/// </summary>
public static class ApplicationState
{
	public static userAppLocation currentUserLocationInApplication = userAppLocation.kUserIn_FrontEnd;
}
