// Stand-in for Audio Toolkit (ClockStone): AudioController plays no sound, it only keeps track of what plays.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    static readonly List<string> playing = new List<string>();
    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    /// <summary>The audio items playing now, in the order they started.</summary>
    public static IReadOnlyList<string> Playing { get { return playing; } }

    public static AudioObject Play(string audioID, float volume = 1f, float delay = 0f, float startTime = 0f)
    {
        if (!playing.Contains(audioID)) playing.Add(audioID);
        return new AudioObject { volume = volume };
    }

    public static bool IsPlaying(string audioID) { return playing.Contains(audioID); }

    public static bool Stop(string audioID, float fadeOut = 0f) { return playing.Remove(audioID); }

    public static float GetCategoryVolume(string category)
    {
        float volume;
        return categoryVolumes.TryGetValue(category, out volume) ? volume : 1f;
    }

    public static void SetCategoryVolume(string category, float volume) { categoryVolumes[category] = volume; }
}

public class AudioObject
{
    public float pitch = 1f;
    public float volume = 1f;

    public void FadeIn(float fadeInTime) { }
}
