using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The settings screen's part that the rest of the game calls: applying the saved resolution.
/// </summary>
public class SettingsScript : MonoBehaviour
{
	/// <summary>
	/// The saved choice is one of the keys of SaveData.Resolutions, or the text of a resolution itself; the
	/// first two numbers of that text are the width and the height. Anything else changes nothing.
	/// </summary>
	public static void SetResolution(string resolution)
	{
		string resolutionText;
		if (string.IsNullOrEmpty(resolution) || !SaveData.Resolutions.TryGetValue(resolution, out resolutionText)) {
			resolutionText = resolution;
		}
		MatchCollection numbers = Regex.Matches(resolutionText ?? string.Empty, "[0-9]+");
		if (numbers.Count >= 2) {
			Screen.SetResolution(int.Parse(numbers[0].Value), int.Parse(numbers[1].Value), Screen.fullScreen);
		}
	}
}
