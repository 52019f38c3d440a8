// Stand-in for the sound-effect player: keeps the last effect played.
public static class Sound
{
	public static string last;

	public static void Play(string name, float volume = 1f, float pitch = 1f, bool loop = false) { last = name; }
}
