// Stand-in for the Unity engine: legacy Animation and ParticleSystem.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        public string name;
        public float length;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> clips = new List<AnimationState>();

        public bool isPlaying { get; private set; }

        public bool Play(string animation)
        {
            isPlaying = true;
            return true;
        }

        public IEnumerator GetEnumerator() { return clips.GetEnumerator(); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
