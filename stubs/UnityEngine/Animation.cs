// Stand-in for the Unity engine: legacy Animation and ParticleSystem. The clips and their events,
// which assets would give, are set by the host's part; a playing clip advances with the frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A clip of an Animation, by name.</summary>
    public class AnimationState
    {
        internal class Event
        {
            public string Function;
            public object Argument;
            public float Time;
        }

        internal readonly List<Event> events = new List<Event>();
        internal bool playing;
        internal float time;

        public string name;
        public float length;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private static readonly List<Animation> playingAnimations = new List<Animation>();

        private readonly List<AnimationState> clips = new List<AnimationState>();

        public bool isPlaying { get { return clips.Exists(c => c.playing); } }

        /// <summary>Host driver, no engine API: adds a clip that lasts length seconds.</summary>
        public void AddClip(string name, float length)
        {
            clips.Add(new AnimationState { name = name, length = length });
        }

        /// <summary>
        /// Host driver, no engine API: when the clip reaches time, the scripts of the GameObject that
        /// have the function get it called, with the argument where the function takes one.
        /// </summary>
        public void AddEvent(string clip, string function, object argument, float time)
        {
            clips.Find(c => c.name == clip).events.Add(new AnimationState.Event { Function = function, Argument = argument, Time = time });
        }

        /// <summary>Plays the clip from its start, stopping the others; false when there is none.</summary>
        public bool Play(string animation)
        {
            AnimationState clip = clips.Find(c => c.name == animation);
            if (clip == null) return false;
            foreach (AnimationState c in clips) c.playing = false;
            clip.playing = true;
            clip.time = 0f;
            if (!playingAnimations.Contains(this)) playingAnimations.Add(this);
            EngineHost.FrameStarted -= Advance;
            EngineHost.FrameStarted += Advance;
            return true;
        }

        public IEnumerator GetEnumerator() { return clips.GetEnumerator(); }

        /// <summary>Moves each playing clip on by the frame's time, calling the events passed.</summary>
        private static void Advance()
        {
            playingAnimations.RemoveAll(a => a.isDestroyed || !a.isPlaying);
            foreach (Animation a in new List<Animation>(playingAnimations))
            {
                if (!a.isActiveAndEnabled) continue;
                AnimationState clip = a.clips.Find(c => c.playing);
                float from = clip.time;
                clip.time += Time.deltaTime;
                bool ended = clip.time >= clip.length;
                if (ended) clip.playing = false;
                foreach (AnimationState.Event e in clip.events)
                {
                    if (e.Time >= from && (e.Time < clip.time || ended)) a.Fire(e);
                }
            }
        }

        private void Fire(AnimationState.Event e)
        {
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (EngineHost.FindMethod(mb.GetType(), e.Function, 1) != null) EngineHost.Call(mb, e.Function, e.Argument);
                else EngineHost.Call(mb, e.Function);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
