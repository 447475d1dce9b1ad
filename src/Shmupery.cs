namespace Sg.Shmupery.Assets
{
	/// <summary>
	/// Name of the object MusicManagerScript creates when no scene holds one.
	/// </summary>
	public static class Strings
	{
		public const string MusicManagerObjectName = "MusicManager";
	}
}

namespace Sg.Shmupery.Memorandum
{
	/// <summary>
	/// MusicManagerScript's coroutine names, which StartCoroutine and StopCoroutine take by name,
	/// and its log text.
	/// </summary>
	public static class MusicManagerStrings
	{
		public const string MusicManagerScript_WaitingForEnd = "WaitForEnd";
		public const string MusicManagerScript_CrossFading = "DoCrossFade";
		public const string MusicManagerScript_SourceErrorMessage = "MusicManagerScript needs two AudioSources on its object, found {0}.";
	}
}
