/*
 * Plays, stops and unloads audio clips for several named clip sets, scaled by two global volume
 * levels. Each BundleOptions looks clips up by name in its sounds list. One-shot sounds go through
 * two shared objects found or created by name. Looping, delayed and pitched sounds each get their
 * own object named "Audio: " plus the clip name, carrying SoundsObj or MusicObj. StopSound(string)
 * searches for that name, and the Refresh methods find those components to reapply volumeSound or
 * volumeMusic.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Sounds
{
    /// <summary>
    /// One set of clips. sounds must be assigned before any lookup, and version is only stored
    /// here.
    /// </summary>
    public class BundleOptions
    {
        public int version;
        public List<AudioClip> sounds;

        public BundleOptions(int _version)
        {
            version = _version;
        }

        public AudioClip GetSound(string clipName)
        {
            try
            {
                // Linear search by clip name; the first match wins.
                AudioClip clip = sounds.Find(x => x.name == clipName);
                if (clip == null)
                {
                    if (SniperArena.APP_DEBUGMODE)
                        Debug.LogWarning("sound " + clipName + " not found");
                    // A missing name yields an empty new clip rather than null, so callers' null
                    // checks let it through.
                    clip = new AudioClip();
                }
                return clip;
            }
            catch
            {
                if (SniperArena.APP_DEBUGMODE)
                    Debug.LogError("Clip name " + clipName + "not found in sounds");
                return null;
            }
        }

        public void PlaySound(string clipName)
        {
            // Vector3.zero sends the clip to the non-spatial shared source.
            PlaySound(clipName, 1, Vector3.zero);
        }

        public void PlaySound(string clipName, float volume, Vector3 position = default(Vector3))
        {
            AudioClip clip = GetSound(clipName);
            if (clip != null)
            {
                // Any non-zero position selects the 3D source, so a sound exactly at the origin
                // plays non-spatially.
                if (position != Vector3.zero)
                {
                    GameObject go = GameObject.Find("PlaySound3DInBattle");
                    if (go == null)
                    {
                        go = new GameObject("PlaySound3DInBattle");
                        AudioSource audio = go.AddComponent<AudioSource>();
                        // The source is fully 3D, with a flat custom rolloff of 1 at every
                        // distance and no maximum-distance cut-off.
                        audio.spatialBlend = 1;
                        audio.maxDistance = float.PositiveInfinity;
                        audio.SetCustomCurve(AudioSourceCurveType.CustomRolloff, AnimationCurve.Linear(0, 1, 1, 1));
                        audio.rolloffMode = AudioRolloffMode.Custom;
                    }
                    AudioSource curAudio = go.GetComponent<AudioSource>();
                    // PlayOneShot lets overlapping calls mix on one source. The effective volume
                    // is the product of the two factors, so 0.5 with volumeSound 0.8 plays at 0.4.
                    curAudio.PlayOneShot(clip, volume * Sounds.volumeSound);
                }
                else
                {
                    GameObject go = GameObject.Find("PlaySoundInBattle");
                    if (go == null)
                    {
                        go = new GameObject("PlaySoundInBattle");
                        AudioSource audio = go.AddComponent<AudioSource>();
                    }
                    AudioSource curAudio = go.GetComponent<AudioSource>();
                    curAudio.PlayOneShot(clip, volume * Sounds.volumeSound);
                }
            }
        }

        public void PlaySound(AudioClip sound)
        {
            // Plays a clip object directly on the non-spatial shared source at volumeSound.
            if (sound != null)
            {
                GameObject go = GameObject.Find("PlaySoundInBattle");
                if (go == null)
                {
                    go = new GameObject("PlaySoundInBattle");
                    AudioSource audio = go.AddComponent<AudioSource>();
                }
                AudioSource curAudio = go.GetComponent<AudioSource>();
                curAudio.PlayOneShot(sound, Sounds.volumeSound);
            }
        }

        public void PlayMusic(string clipName, float volume)
        {
            AudioClip clip = GetSound(clipName);
            if (clip != null)
            {
                // Each call creates a new object, so two calls with the same name play two copies.
                // StopSound(string) removes only the first one it finds.
                GameObject audioObject = new GameObject("Audio: " + clipName);
                AudioSource audio = audioObject.AddComponent<AudioSource>();
                audio.clip = clip;
                audio.loop = true;
                // RefreshMusicVolume later overwrites this with volumeMusic alone, without the
                // volume factor.
                audio.volume = volume * Sounds.volumeMusic;
                audio.Play();

                audioObject.AddComponent<MusicObj>(); // we need script MusicObj to temporary save current music volume and restore music after pause
            }
        }

        public void PlaySoundLoop(string clipName, float volume)
        {
            AudioClip clip = GetSound(clipName);
            if (clip != null)
            {
                GameObject audioObject = new GameObject("Audio: " + clipName);
                AudioSource audio = audioObject.AddComponent<AudioSource>();
                audio.clip = clip;
                audio.loop = true;
                // RefreshSoundsVolume later overwrites this with volumeSound alone, without the
                // volume factor.
                audio.volume = volume * Sounds.volumeSound;
                audio.Play();

                audioObject.AddComponent<SoundsObj>();
            }
        }

        public void StopSound(string clipName)
        {
            AudioClip clip = GetSound(clipName);
            // GetSound returns a clip even for unknown names, so the object search runs whenever
            // sounds is assigned.
            if (clip != null)
            {
                GameObject go = GameObject.Find("Audio: " + clipName);
                if (go != null)
                {
                    AudioSource audio = go.GetComponent<AudioSource>();
                    audio.Stop();
                    GameObject.Destroy(go);
                }
            }
        }

        public void StopSound(GameObject go)
        {
            // Accepts the object returned by PlaySoundDelayedGO or any other "Audio: " object.
            if (go != null)
            {
                AudioSource audio = go.GetComponent<AudioSource>();
                audio.Stop();
                GameObject.Destroy(go);
            }
        }

        public void PlaySoundDelayed(string clipName, float waitTime)
        {
            AudioClip clip = GetSound(clipName);
            if (clip != null)
            {
                GameObject audioObject = new GameObject("Audio: " + clipName);
                AudioSource audio = audioObject.AddComponent<AudioSource>();
                audio.clip = clip;
                audio.volume = Sounds.volumeSound;
                audio.PlayDelayed(waitTime);

                audioObject.AddComponent<SoundsObj>();
            }
        }

        public GameObject PlaySoundDelayedGO(string clipName, float waitTime)
        {
            AudioClip clip = GetSound(clipName);
            // The object is created before the clip check, so the caller always gets an object to
            // keep and later pass to StopSound(GameObject).
            GameObject audioObject = new GameObject("Audio: " + clipName);
            if (clip != null)
            {
                AudioSource audio = audioObject.AddComponent<AudioSource>();
                audio.clip = clip;
                audio.volume = Sounds.volumeSound;
                audio.PlayDelayed(waitTime);

                audioObject.AddComponent<SoundsObj>();
            }
            return audioObject;
        }

        public void PlaySoundRandom(params string[] clipsName)
        {
            // play random clip
            int random = Random.Range(0, clipsName.Length);
            // Random.Range with int arguments excludes the maximum, so the index lies in
            // 0..Length-1.
            PlaySound(clipsName[random]);
        }

        public void PlaySoundRandom(string[] clipsName, float volume, Vector3 position = default(Vector3))
        {
            // play random clip
            int random = Random.Range(0, clipsName.Length);
            PlaySound(clipsName[random], volume, position);
        }
        public int PlaySoundRandom(string[] clipsName, float volume, float waitTime)
        {
            // play random clip
            int random = Random.Range(0, clipsName.Length);
            PlaySoundDelayed(clipsName[random], waitTime);
            // Returns the chosen index so the caller knows which clip was queued.
            return random;
        }
        public void PlaySoundRandom(AudioClip[] clips)
        {
            if (clips.Length <= 0)
            {
                LogCallback.Instance.Trace("clips.Length <= 0", "clips.Length <= 0");
            }

            // play random clip
            int random = Random.Range(0, clips.Length);
            // An empty array is only traced, and nothing plays.
            if (clips.Length > 0)
            {
                PlaySound(clips[random]);
            }
        }

        public void PlaySoundPitch(AudioClip sound, float pitch, float waitTime)
        {
            // sound is used without a null check, so it must be non-null.
            GameObject audioObject = new GameObject("Audio: " + sound.name);
            AudioSource audio = audioObject.AddComponent<AudioSource>();
            audio.clip = sound;
            audio.pitch = pitch;
            audio.volume = Sounds.volumeSound;
            audio.PlayDelayed(waitTime);

            audioObject.AddComponent<SoundsObj>();
        }

        public void UnloadSounds()
        {
            for (int i = 0, length = sounds.Count; i < length; i++)
            {
                if (sounds[i] != null)
                    Object.DestroyImmediate(sounds[i], true);
            }
            sounds.Clear();
        }
    }

    /// <summary>
    /// Four static clip sets shared by the whole game.
    /// </summary>
    public static BundleOptions menu = new BundleOptions(1000002);
    public static BundleOptions gameMenu = new BundleOptions(1000306);
    public static BundleOptions game = new BundleOptions(1000105);
    public static BundleOptions weapon = new BundleOptions(1000203);

    public enum SoundTypes { music, sound }

    public static float volumeSound = 1f;
    public static float volumeMusic = 1f;


    private static Vector3 vector3 = new Vector3();

    public static void SetupFromPrefsVolume()
    {
        // Either volume keeps its default of 1 when its PlayerPrefs key is absent.
        if (PlayerPrefs.HasKey("sound"))
            volumeSound = PlayerPrefs.GetFloat("sound");

        if (PlayerPrefs.HasKey("music"))
            volumeMusic = PlayerPrefs.GetFloat("music");
    }

    public static void RefreshSoundsVolume()
    {
        // Finds every active SoundsObj and sets its source to volumeSound, replacing any per-call
        // volume factor.
        SoundsObj[] sounds = (SoundsObj[])Object.FindObjectsOfType(typeof(SoundsObj));
        foreach (SoundsObj sound in sounds)
        {
            sound.GetComponent<AudioSource>().volume = volumeSound;
        }
    }

    public static void RefreshMusicVolume()
    {
        // Finds every active MusicObj and sets its source to volumeMusic, replacing any per-call
        // volume factor.
        MusicObj[] sounds = (MusicObj[])Object.FindObjectsOfType(typeof(MusicObj));
        foreach (MusicObj sound in sounds)
        {
            sound.GetComponent<AudioSource>().volume = volumeMusic;
        }
    }
}
