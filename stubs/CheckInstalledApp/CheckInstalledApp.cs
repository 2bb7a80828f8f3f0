// Stand-in for the native installed-app check plugin, written for this project to run the game under
// .NET: there is no device to look on, so no app counts as installed.
public static class CheckInstalledApp
{
	public static bool Check(string appName)
	{
		return false;
	}
}
