/*
 * Publishes this scene's name to SniperArena in Awake, before any Start runs.
 */
using UnityEngine;

public class SceneNameControl : MonoBehaviour {
    public SniperArena.SceneNames sceneName;

	void Awake () {
        SniperArena.currentSceneName = sceneName;
	}
}
