/// <summary>
/// Separators of the call-stack text that Utility.GetCallStackInfo builds.
/// </summary>
public static class Util
{
	public const string DELIM_METHOD = "method ";
	public const string DELIM_CALLER = ", called by ";
	public const string DELIM_CALLER_PARENT = ", called by ";
	public const string DELIM_DOT = ".";
}
