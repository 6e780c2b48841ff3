// Plain stand-in for the Spine skeleton runtime (Spine, Spine.Unity): nothing is drawn; the
// animation state keeps the current animation per track and clears a non-looping one when it ends.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        /// <summary>
        /// Every animation of the stand-in lasts this long.
        /// </summary>
        public const float Duration = 0.5f;

        public string animationName;
        public bool loop;
        internal float time;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out TrackEntry entry) ? entry : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { animationName = animationName, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        internal void Update(float delta)
        {
            foreach (KeyValuePair<int, TrackEntry> pair in new List<KeyValuePair<int, TrackEntry>>(tracks))
            {
                pair.Value.time += delta;
                if (!pair.Value.loop && pair.Value.time >= TrackEntry.Duration) tracks.Remove(pair.Key);
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>
    /// The part that holds the skeleton's data; SkeletonAnimation adds the animation state.
    /// </summary>
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
    }
}

public class SkeletonDataAsset : UnityEngine.Object
{
    public SkeletonDataAsset(string name)
    {
        this.name = name;
    }
}

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
    public Spine.AnimationState state = new Spine.AnimationState();

    /// <summary>
    /// Rebuilds the skeleton from skeletonDataAsset, with no animation set.
    /// </summary>
    public void Reset()
    {
        state = new Spine.AnimationState();
    }

    void Update()
    {
        state.Update(Time.deltaTime);
    }
}
