// Plain stand-in for the Ouya SDK (the Ouya console's controller and store plug-in): only the types
// and members the game's scripts call. No Ouya hardware is present here.

/// <summary>The Ouya controller's analog axes.</summary>
public enum OuyaAxis
{
	AXIS_LS_X,
	AXIS_LS_Y,
	AXIS_RS_X,
	AXIS_RS_Y,
}

public class OuyaSDK
{
	/// <summary>The controller's player slot.</summary>
	public enum OuyaPlayer
	{
		player1,
	}
}
