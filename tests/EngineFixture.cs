using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the example's scenes registered and a save folder
/// of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Debug.Quiet = true;
		Engine.Reset();
		AdMobAndroid.destroyBanner();
		Engine.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Scenes.Register();
	}

	/// <summary>Presses the key for one frame.</summary>
	protected static void Press(KeyCode key)
	{
		Input.TapKey(key);
		Engine.RunFrame();
	}

	public void Dispose()
	{
		Engine.Reset();
		Localization.instance.texts.Clear();
		if (System.IO.Directory.Exists(Engine.PersistentDataPath))
			System.IO.Directory.Delete(Engine.PersistentDataPath, true);
	}
}
