// Stand-in for the Spine animation runtime (namespace Spine) and its Unity components (Spine.Unity):
// no meshes, no drawing. The skeleton data the host gives (animation name -> duration and named events
// at times; bone name -> position) drives tracks that advance each frame, raise events and complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();
        internal Animation(string name, float duration) { Name = name; Duration = Math.Max(0f, duration); }
        public string Name { get; }
        public float Duration { get; }
    }

    public class EventData
    {
        internal EventData(string name) { this.name = name; }
        public string name { get; }
    }

    public class Event
    {
        internal Event(EventData data, float time) { Data = data; Time = time; }
        public EventData Data { get; }
        public float Time { get; }
    }

    public class TrackEntry
    {
        internal int completions;      // complete loops (a non-looping entry: 0 or 1)
        internal bool ended;           // interrupted, replaced or cleared: no longer on its track
        internal float delay;          // queued: starts once the previous entry's TrackTime reaches it
        internal TrackEntry next;
        internal TrackEntry(Animation animation, bool loop) { Animation = animation; Loop = loop; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float TrackTime { get; internal set; }
        public float MixDuration { get; set; }
        public float AttachmentThreshold { get; set; }
    }

    /// <summary>Tracks of one skeleton instance. Update(delta) advances every track by delta * TimeScale.</summary>
    public class AnimationState
    {
        static readonly Animation Empty = new Animation("<empty>", 0f);
        readonly Spine.Unity.SkeletonDataAsset data;
        readonly string owner;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        internal AnimationState(Spine.Unity.SkeletonDataAsset data, string owner) { this.data = data; this.owner = owner; }

        public float TimeScale { get; set; } = 1f;
        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data == null ? null : data.FindAnimation(animationName);
            if (animation == null)
                throw new ArgumentException("Animation not found: " + animationName + " (skeleton of " + owner + ")", nameof(animationName));
            while (tracks.Count <= trackIndex) tracks.Add(null);
            End(tracks[trackIndex]);
            return tracks[trackIndex] = new TrackEntry(animation, loop);
        }

        /// <summary>Queues an empty animation: it replaces the current entry once that entry's TrackTime reaches
        /// delay (delay &lt;= 0: its duration - mixDuration + delay), then leaves the track after mixDuration.</summary>
        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            var entry = new TrackEntry(Empty, false) { MixDuration = mixDuration };
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                while (tracks.Count <= trackIndex) tracks.Add(null);
                return tracks[trackIndex] = entry;
            }
            while (last.next != null) last = last.next;
            entry.delay = delay > 0 ? delay : Math.Max(0f, last.Animation.Duration - mixDuration + delay);
            last.next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            foreach (TrackEntry entry in tracks) End(entry);
            tracks.Clear();
        }

        static void End(TrackEntry entry)
        {
            for (; entry != null; entry = entry.next) entry.ended = true;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                float step = delta;
                while (entry != null)
                {
                    if (!Advance(entry, step) || tracks[i] != entry) break;
                    TrackEntry next = entry.next;
                    if (next != null && entry.TrackTime >= next.delay)
                    {
                        step = entry.TrackTime - next.delay;
                        entry.next = null;
                        End(entry);
                        tracks[i] = entry = next;
                        continue;
                    }
                    if (entry.Animation == Empty && entry.TrackTime >= entry.MixDuration)
                    {
                        End(entry);
                        tracks[i] = null;
                    }
                    break;
                }
            }
        }

        // Moves the entry on by step and raises the events whose time it passed: [from, to) of each loop;
        // a non-looping entry also raises those at its end once it gets there. False if a handler removed it.
        bool Advance(TrackEntry entry, float step)
        {
            float from = entry.TrackTime, to = from + step, d = entry.Animation.Duration;
            entry.TrackTime = to;
            if (!entry.Loop)
            {
                bool reached = to >= d && entry.completions == 0;
                if (reached) entry.completions = 1;
                return Raise(entry, from, reached ? float.PositiveInfinity : to, d);
            }
            if (d <= 0f) { entry.completions++; return Raise(entry, 0f, float.PositiveInfinity, 0f); }
            int loops = (int)(to / d);
            for (int k = (int)(from / d); k <= loops; k++)
                if (!Raise(entry, Math.Max(from - k * d, 0f), Math.Min(to - k * d, d), d)) return false;
            entry.completions = loops;
            return true;
        }

        bool Raise(TrackEntry entry, float from, float to, float end)
        {
            foreach (Event e in entry.Animation.events)
            {
                float t = Math.Min(e.Time, end);
                if (t < from || t >= to) continue;
                Event?.Invoke(entry, e);
                if (entry.ended) return false;
            }
            return true;
        }
    }

    public class Bone
    {
        internal Bone(float x, float y) { WorldX = x; WorldY = y; }
        /// <summary>Position in skeleton space (relative to the object); the scripts turn it into world
        /// coordinates with the skeleton's transform.TransformPoint.</summary>
        public float WorldX { get; }
        public float WorldY { get; }
    }

    public class Skeleton
    {
        readonly Spine.Unity.SkeletonDataAsset data;
        readonly string owner;
        internal Skeleton(Spine.Unity.SkeletonDataAsset data, string owner) { this.data = data; this.owner = owner; }

        public Bone FindBone(string boneName)
        {
            if (data != null && boneName != null && data.bones.TryGetValue(boneName, out var p)) return new Bone(p.x, p.y);
            throw new ArgumentException("Bone not found: " + boneName + " (skeleton of " + owner + ")", nameof(boneName));
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Skeleton data, an asset shared by every clone. The host describes it:
    /// new SkeletonDataAsset("rabbit").Anim("walk", 1f).Anim("attack", 0.6f, ("hit", 0.3f)).Bone("gun", 0.4f, 0.5f)</summary>
    public class SkeletonDataAsset : UnityEngine.Object
    {
        readonly Dictionary<string, Spine.Animation> animations = new Dictionary<string, Spine.Animation>();
        internal readonly Dictionary<string, (float x, float y)> bones = new Dictionary<string, (float x, float y)>();

        public SkeletonDataAsset(string name) { this.name = name; }

        public SkeletonDataAsset Anim(string name, float duration, params (string name, float time)[] events)
        {
            var animation = new Spine.Animation(name, duration);
            foreach (var (eventName, time) in events) animation.events.Add(new Spine.Event(new Spine.EventData(eventName), time));
            animation.events.Sort((a, b) => a.Time.CompareTo(b.Time));
            animations[name] = animation;
            return this;
        }

        public SkeletonDataAsset Bone(string name, float x, float y)
        {
            bones[name] = (x, y);
            return this;
        }

        internal Spine.Animation FindAnimation(string name) => name != null && animations.TryGetValue(name, out var a) ? a : null;
    }

    /// <summary>What SkeletonAnimation and SkeletonGraphic share: the host's data, and a state and skeleton of
    /// their own, made when first asked for (never copied by Instantiate), the state advancing every frame.</summary>
    public abstract class SkeletonComponent : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Spine.AnimationState state;
        [NonSerialized] Spine.Skeleton skeleton;
        public Spine.AnimationState AnimationState => state ??= new Spine.AnimationState(skeletonDataAsset, name);
        public Spine.Skeleton Skeleton => skeleton ??= new Spine.Skeleton(skeletonDataAsset, name);
        void Update() { state?.Update(Time.deltaTime); }
    }

    public class SkeletonAnimation : SkeletonComponent { }

    public class SkeletonGraphic : SkeletonComponent { }

    /// <summary>Waits until the entry itself completes (a looping one: its current loop; a replaced one never does);
    /// a null entry does not wait.</summary>
    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        readonly TrackEntry entry;
        readonly int target;
        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            entry = trackEntry;
            if (entry != null) target = entry.Loop ? entry.completions + 1 : 1;
        }
        public override bool keepWaiting => entry != null && entry.completions < target;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SpineAnimationAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpineBoneAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpineEventAttribute : Attribute { }
}
