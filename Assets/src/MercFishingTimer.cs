using UnityEngine;

// Hiring by fishing is open in the last MERC_FISHING_TIME minutes of each hour (as MercHireDialog checks);
// shows the time until the window opens, or until it ends.
public class MercFishingTimer : MonoBehaviour {
    public bool timeToFish;
    public tk2dTextMesh label;

    void Update() {
        // open is the second of the hour at which the window starts: a MERC_FISHING_TIME of 15
        // gives 2700, which is minute 45.
        int s = Util.GetUTCUnixTimeSecsLikeInt() % 3600, open = (60 - ServerData.MERC_FISHING_TIME) * 60;
        timeToFish = s >= open;
        if (label != null) label.text = Util.TimeToString(timeToFish ? 3600 - s : open - s);
    }
}
