// Stands in for Spine and Spine.Unity: a skeleton renderer whose animation tracks complete, and whose skin is set.
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class Animation
    {
        public string Name { get; internal set; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        internal bool Loop { get; set; }
        internal bool completed;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Any name is accepted here, unlike Spine, which throws when the skeleton data has no
            // animation of that name.
            return tracks[trackIndex] = new TrackEntry { Animation = new Animation { Name = animationName }, Loop = loop };
        }

        // No timeline here: a non-looping animation completes on the next update after it was set.
        internal void Update()
        {
            foreach (var entry in tracks.Values.ToArray())
            {
                if (entry.Loop || entry.completed) continue;
                entry.completed = true;
                Complete?.Invoke(entry);
            }
        }
    }

    public class Skin
    {
        public string Name { get; internal set; }
    }

    public class Skeleton
    {
        public Skin Skin { get; private set; }

        public void SetSkin(string skinName)
        {
            // Any skin name is accepted here too, while Spine throws for a skin it cannot find.
            Skin = new Skin { Name = skinName };
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        Spine.AnimationState _state;
        Skeleton _skeleton;

        public Spine.AnimationState state => _state ?? (_state = new Spine.AnimationState());
        public Spine.AnimationState AnimationState => state;
        public Skeleton skeleton => _skeleton ?? (_skeleton = new Skeleton());

        void Update()
        {
            state.Update();
        }
    }
}
