using UnityEngine;

public class FrameRateSetup : MonoBehaviour {

    void Start()
    {
        Application.targetFrameRate = 30;
    }

	// Update is called once per frame
	void Update () {
	    
	}
}
