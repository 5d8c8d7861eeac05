/// <summary>
/// A global debug switch that starts false and any script may set.
/// </summary>
public static class SevenDebug
{
	public static bool DEBUG = false;
}
