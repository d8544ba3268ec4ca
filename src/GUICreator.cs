
/// <summary>
/// MainScript.Awake calls Init once. Nothing in the game reads any GUI state, so there is nothing
/// to set up.
/// </summary>
public static class GUICreator
{
	public static void Init()
	{
	}
}
