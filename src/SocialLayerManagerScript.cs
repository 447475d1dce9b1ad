/// <summary>
/// The game's wrapper of the Facebook plug-in: posts to the wall or opens the share dialog and
/// tells the listeners of Changed how the request ended.
/// </summary>
public class SocialLayerManagerScript
{
	public enum RequestState
	{
		RS_FAILED,
		RS_DONE,
		RS_NOT_LOGGED_IN,
	}

	public delegate void StateChanged(RequestState state);

	public event StateChanged Changed;

	private static SocialLayerManagerScript instance;

	public static SocialLayerManagerScript GetInstance()
	{
		if (instance == null)
		{
			instance = new SocialLayerManagerScript();
		}
		return instance;
	}

	public static void PostToWall(string message, string name, string caption, string linkName, string link)
	{
		GetInstance().Report(Facebook.PostToWall(message, name, caption, linkName, link));
	}

	public static void OpenDialog(string caption, string description, string link, string name, string picture)
	{
		GetInstance().Report(Facebook.ShareDialog(caption, description, link, name, picture));
	}

	private void Report(SocialAnswer answer)
	{
		if (Changed != null)
		{
			Changed(answer == SocialAnswer.Posted ? RequestState.RS_DONE : answer == SocialAnswer.NotLoggedIn ? RequestState.RS_NOT_LOGGED_IN : RequestState.RS_FAILED);
		}
	}
}
