/// <summary>
/// Calls a screen receives: escape pressed, app back in the foreground, and panel served or
/// unserved.
/// </summary>
public interface GameScreen
{
	void userPressedEscape();
	void appEnteredForeground();
	void servePanel();
	void unservePanel();
}
