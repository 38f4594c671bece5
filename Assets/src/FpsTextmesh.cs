using UnityEngine;

public class FpsTextmesh : MonoBehaviour {
    float accum = 0; // FPS accumulated over the interval
    int frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    public float fps = 0;
    public tk2dTextMesh textMesh;

    float oldTime = 0;

    void Update() { 
        oldTime += Time.deltaTime;
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0){
            fps = accum / frames;
        }
        if (oldTime >= 1) {
            textMesh.text = " " + fps.ToString("F0"); ;
            textMesh.Commit();
            oldTime = 0;
        }
	}
}
