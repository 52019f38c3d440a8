// Stand-in for the background music helper: keeps what plays and whether music is on (stored).
using UnityEngine;

public static class BMSoundHelper
{
	public static string playing;

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt("BMSoundHelper.bgm", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("BMSoundHelper.bgm", value ? 1 : 0);
			if (!value) StopBGM();
		}
	}

	public static void PlayBGM(string name, int channel = 0, bool loop = true, bool fade = false)
	{
		if (EnableBGM) playing = name;
	}

	public static void StopBGM() { playing = null; }
}
