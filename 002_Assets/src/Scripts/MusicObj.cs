using UnityEngine;

// Marks a music source; keeps its volume while the game is paused and restores it after.
public class MusicObj : MonoBehaviour
{
    private float volume;

    void OnApplicationPause(bool paused)
    {
        AudioSource audio = GetComponent<AudioSource>();
        if (paused)
        {
            volume = audio.volume;
            audio.volume = 0f;
        }
        else
        {
            audio.volume = volume;
        }
    }
}
