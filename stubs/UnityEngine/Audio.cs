// Stand-in for the Unity engine (absent): audio, animation and particles. Sources, listeners, animators,
// animations and particle systems hold their values (clip, volume, parameters, the state last played) and
// play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }
    public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationCurve
    {
        /// <summary>
        /// Returns an empty curve whatever the arguments, whereas Unity's builds a curve with keys
        /// at the two given points.
        /// </summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float spatialBlend { get; set; }
        public float maxDistance { get; set; } = 500;
        public AudioRolloffMode rolloffMode { get; set; }
        public void Play() { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
        public void Stop() { }
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }
    }

    public class AudioListener : Behaviour { }

    public class RuntimeAnimatorController : Object { }
    public class AnimationEvent { }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools;
        int owner;
        Dictionary<string, bool> Bools { get { if (owner != GetInstanceID()) { bools = bools == null ? new Dictionary<string, bool>() : new Dictionary<string, bool>(bools); owner = GetInstanceID(); } return bools; } }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1;
        /// <summary>The state last played or the trigger last set.</summary>
        public string State { get; private set; } = "";
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { State = stateName; }
        public void StopPlayback() { }
        public void SetTrigger(string name) { State = name; }
        public void SetBool(string name, bool value) { Bools[name] = value; }
        public bool GetBool(string name) { return Bools.TryGetValue(name, out var v) && v; }
    }

    public class Animation : Behaviour
    {
        public string State { get; private set; } = "";
        /// <summary>
        /// Always true here; Unity's Animation.Play returns false when the named clip cannot be
        /// played.
        /// </summary>
        public bool Play(string animation) { State = animation; return true; }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5;
        public void Emit(int count) { }
    }
}
