/// <summary>
/// Holds one global DEBUG flag, which starts switched off.
/// </summary>
public static class Development
{
	public static bool DEBUG = false;
}
