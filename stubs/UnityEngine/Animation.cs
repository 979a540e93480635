// Stand-in for Unity's Animation, AnimationClip, Animator, AudioSource, AudioClip and ParticleSystem: values only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public sealed class AnimationCurve { }

    // Holds the clips the scene gives it; Play records the clip, which plays for its length.
    public sealed class Animation : Behaviour
    {
        List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip playing;
        float playStart;
        public AnimationClip clip;

        public void AddClip(AnimationClip c, string newName)
        {
            if (c.name != newName) c = new AnimationClip { name = newName, length = c.length };
            clips.RemoveAll(x => x.name == newName);
            clips.Add(c);
            if (clip == null) clip = c;
        }

        public AnimationClip GetClip(string name) { return clips.FirstOrDefault(c => c.name == name); }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationClip c = GetClip(animation);
            if (c == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = c;
            playStart = Time.time;
            return true;
        }

        public void Stop() { playing = null; }
        public bool isPlaying { get { return playing != null && Time.time < playStart + playing.length; } }
        internal override string Describe() { return isPlaying ? "playing: " + playing.name : null; }
    }

    public sealed class Animator : Behaviour { }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Stop() { isPlaying = false; }
    }
}
