using UnityEngine;

// Marks a music source; keeps its volume while the game is paused and restores it after.
public class MusicObj : MonoBehaviour
{
    private float volume;
    private bool muted;

    void OnApplicationPause(bool paused)
    {
        // Requires an AudioSource on the same object.
        AudioSource audio = GetComponent<AudioSource>();
        if (paused)
        {
            // muted keeps a second pause from saving 0 over the stored volume.
            if (!muted)
            {
                volume = audio.volume;
                audio.volume = 0f;
                muted = true;
            }
        }
        else if (muted)
        {
            audio.volume = volume;
            muted = false;
        }
    }
}
