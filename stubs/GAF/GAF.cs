// Stand-in for GAF (Flash animation player for Unity): clips keep their frame, sequence and tint; nothing is drawn.
using UnityEngine;

namespace GAFInternal.Assets
{
    public class GAFAnimationAssetInternal : ScriptableObject { }

    public class GAFTexturesResourceInternal : ScriptableObject { }
}

namespace GAFInternal.Utils
{
    public static class GAFUtils
    {
        public static void Assert(bool condition, string message)
        {
            if (!condition) Debug.LogError(message);
        }
    }
}

namespace GAFInternal.Textures { internal static class NamespaceMarker { } }

namespace GAF.Core
{
    public class GAFMovieClip : MonoBehaviour
    {
        public GAFInternal.Assets.GAFAnimationAssetInternal asset;
        /// <summary>How many frames the clip has (set by the start; 1 unless set).</summary>
        public uint framesCount = 1;

        public uint CurrentFrame { get; private set; } = 1;
        public bool IsPlaying { get; private set; }
        public string Sequence { get; private set; }
        public Color Tint { get; private set; } = new Color(1f, 1f, 1f, 1f);
        public Vector4 TintOffset { get; private set; }

        public uint getFramesCount() { return framesCount; }

        public void gotoAndPlay(uint frame) { CurrentFrame = frame; IsPlaying = true; }

        public void gotoAndStop(uint frame) { CurrentFrame = frame; IsPlaying = false; }

        public void play() { IsPlaying = true; }

        public void setSequence(string sequenceName, bool playImmediately)
        {
            Sequence = sequenceName;
            // Every sequence restarts at frame 1 here, while GAF jumps to the first frame of the
            // named sequence's frame range.
            CurrentFrame = 1;
            IsPlaying = playImmediately;
        }

        public void setColorAndOffset(Color color, Vector4 offset) { Tint = color; TintOffset = offset; }
    }
}
