// Plain stand-in for the Facebook and Twitter plug-ins behind the game's SocialLayerManagerScript
// and TwitterManagerScript: no one is logged in here, so every post is answered NotLoggedIn and
// nothing is sent.
public enum SocialAnswer { Posted, Failed, NotLoggedIn }

public static class Facebook
{
    public static SocialAnswer PostToWall(string message, string name, string caption, string linkName, string link)
    {
        return SocialAnswer.NotLoggedIn;
    }

    public static SocialAnswer ShareDialog(string caption, string description, string link, string name, string picture)
    {
        return SocialAnswer.NotLoggedIn;
    }
}

public static class Twitter
{
    public static SocialAnswer Post(string status, byte[] image)
    {
        return SocialAnswer.NotLoggedIn;
    }
}
