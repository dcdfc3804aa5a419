// Stands in for the audio toolkit's AudioController: no sound; remembers what plays (the latest object per audio id) and the category volumes.
using System.Collections.Generic;

public static class AudioController
{
	static readonly Dictionary<string, AudioObject> playing = new Dictionary<string, AudioObject>();
	static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

	static string CategoryOf(string audioID) { return audioID.StartsWith("Crowd_") || audioID.EndsWith("_Amb") ? "Env" : "SFX"; }

	static AudioObject Start(string audioID, string category)
	{
		AudioObject o = new AudioObject(audioID, category);
		playing[audioID] = o;
		return o;
	}

	public static AudioObject Play(string audioID) { return Play(audioID, 1f, 0f, 0f); }
	public static AudioObject Play(string audioID, float volume) { return Play(audioID, volume, 0f, 0f); }
	/// <summary>
	/// Volume, delay and start time are ignored in this stub; the toolkit's Play applies them.
	/// </summary>
	public static AudioObject Play(string audioID, float volume, float delay, float startTime) { return Start(audioID, CategoryOf(audioID)); }
	public static AudioObject PlayWithPitchShiftAdditive(string audioID, float pitchSemiTones) { return Play(audioID); }
	public static AudioObject PlayMusic(string audioID)
	{
		foreach (AudioObject o in new List<AudioObject>(playing.Values)) if (o.category == "Music") o.Stop();
		return Start(audioID, "Music");
	}

	public static bool IsPlaying(string audioID) { return playing.ContainsKey(audioID); }
	public static bool Stop(string audioID) { return playing.Remove(audioID); }
	/// <summary>
	/// The fade length is ignored and the entry goes at once, where the toolkit fades the sound out
	/// first.
	/// </summary>
	public static bool Stop(string audioID, float fadeOutLength) { return Stop(audioID); }
	internal static void Remove(AudioObject o) { AudioObject cur; if (playing.TryGetValue(o.audioID, out cur) && cur == o) playing.Remove(o.audioID); }

	public static AudioObject[] GetPlayingAudioObjectsInCategory(string category, bool includePausedAudio)
	{
		List<AudioObject> list = new List<AudioObject>();
		foreach (AudioObject o in playing.Values) if (o.category == category) list.Add(o);
		return list.ToArray();
	}

	public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = volume; }
	public static float GetCategoryVolume(string category) { float v; return categoryVolumes.TryGetValue(category, out v) ? v : 1f; }
}
