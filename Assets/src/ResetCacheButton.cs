/*
 * Counts clicks on this object's button and clears Unity's cache on the sixth click and on every
 * click after it.
 */
using UnityEngine;

public class ResetCacheButton : MonoBehaviour {
    private int clicks = 0;

    private void Start ()
    {
        GetComponent<tk2dUIItem>().OnClick += OnClick;
    }
	
    private void OnClick()
    {
        if (clicks >= 5)
        {
            Caching.CleanCache();
            Debug.Log("Cleaning cache");
        }

        clicks += 1;
    }
}
