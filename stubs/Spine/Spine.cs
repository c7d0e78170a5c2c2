// Stand-in for the Spine runtime (namespace Spine): animation tracks that keep what is set or queued on them,
// animations of a set length, no events fired, a skeleton that keeps its flip.
using System.Collections.Generic;

namespace Spine
{
    public enum Format { }

    public enum TextureFilter { }

    public enum TextureWrap { }

    public class Animation
    {
        internal string name;

        /// <summary>No animation data is read here: every animation lasts one second.</summary>
        public float Duration { get; set; } = 1f;
    }

    public class EventData
    {
        public string Name { get; }
    }

    public class Event
    {
        public EventData Data { get; }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal float delay;
        internal float time;
    }

    public class Skeleton
    {
        string skin = "default";

        public bool FlipX { get; set; }

        public void SetSkin(string skinName)
        {
            skin = skinName;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>Subscribers are kept; the stand-in's animations carry no events, so it never fires.</summary>
        public event TrackEntryEventDelegate Event;

        readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue(trackIndex).Clear();
            TrackEntry entry = new TrackEntry { animation = new Animation { name = animationName } };
            current[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues after the last entry of the track; a delay of 0 or less counts from that entry's end.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Queue<TrackEntry> queue = Queue(trackIndex);
            TrackEntry last = null;
            foreach (TrackEntry e in queue) last = e;
            if (last == null) current.TryGetValue(trackIndex, out last);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            if (delay <= 0f) delay += last.animation.Duration;
            TrackEntry entry = new TrackEntry { animation = new Animation { name = animationName }, delay = delay };
            queue.Enqueue(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            current.TryGetValue(trackIndex, out entry);
            return entry;
        }

        /// <summary>Moves every track on by the game time passed: a queued entry starts once its delay has run.</summary>
        internal void Update(float delta)
        {
            foreach (int track in new List<int>(current.Keys))
            {
                TrackEntry entry = current[track];
                entry.time += delta * TimeScale;
                Queue<TrackEntry> queue = Queue(track);
                while (queue.Count > 0 && entry.time >= queue.Peek().delay)
                {
                    TrackEntry next = queue.Dequeue();
                    next.time = entry.time - next.delay;
                    current[track] = entry = next;
                }
            }
        }

        Queue<TrackEntry> Queue(int trackIndex)
        {
            Queue<TrackEntry> queue;
            if (!queued.TryGetValue(trackIndex, out queue)) queued[trackIndex] = queue = new Queue<TrackEntry>();
            return queue;
        }
    }
}
