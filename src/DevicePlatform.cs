/// <summary>
/// Lists the platforms the game can report; only Android is defined.
/// </summary>
public enum DevicePlatform
{
	ANDROID
}
