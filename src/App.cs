/// <summary>
/// Holds two global values: a version string set to "1.0" and a start-pressed flag that starts
/// false.
/// </summary>
public static class App
{
	public static string bundleVersion = "1.0";
	public static bool startButtonPressed = false;
}
