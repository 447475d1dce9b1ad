/// <summary>
/// The game's wrapper of the Twitter plug-in: posts a tweet and tells the listeners of Changed how
/// the request ended.
/// </summary>
public class TwitterManagerScript
{
	public enum RequestState
	{
		RS_FAILED,
		RS_DONE,
		RS_NOT_LOGGED_IN,
	}

	public delegate void StateChanged(RequestState state);

	public event StateChanged Changed;

	private static TwitterManagerScript instance;

	public static TwitterManagerScript GetInstance()
	{
		if (instance == null)
		{
			instance = new TwitterManagerScript();
		}
		return instance;
	}

	public static void Post(string status, byte[] image)
	{
		SocialAnswer answer = Twitter.Post(status, image);
		TwitterManagerScript manager = GetInstance();
		if (manager.Changed != null)
		{
			manager.Changed(answer == SocialAnswer.Posted ? RequestState.RS_DONE : answer == SocialAnswer.NotLoggedIn ? RequestState.RS_NOT_LOGGED_IN : RequestState.RS_FAILED);
		}
	}
}
