/*
 * Shows a network-lag indicator when no game-timer tick has come from SocketServer for longer than
 * ServerData.BAD_PING milliseconds, but only while the last timer value received is positive. Once
 * shown, it stays up for at least indicator_show_time seconds. Ticks come through a subscription
 * added in OnEnable and removed in OnDisable. A static helper instantiates components from
 * Resources under Prefabs/GUI/.
 */
using UnityEngine;

public class GameNetworkIndicator : MonoBehaviour
{
    private const float indicator_show_time = 2.0f;

    private const string PREFABS_PATH = "Prefabs/GUI/";

    public Transform indicator;
    private long     current;
    private float    delay;
    private int      timer;

    private int bad_ping = ServerData.BAD_PING;

    // Use this for initialization
    void Start()
    {
        indicator.gameObject.SetActive(false);
        current = Util.GetUTCUnixTimeMSecs();
        timer      = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The indicator is wanted when ticks are late, or while the show delay is still running.
        // Either way it also needs a positive timer.
        bool flag = ((Util.GetUTCUnixTimeMSecs() - current) > bad_ping) || (delay > 0.0f);
        flag      = flag && (timer > 0);

        if (indicator.gameObject.activeSelf != flag)
        {
            indicator.gameObject.SetActive(flag);
            // Each time the indicator appears, the 2-second minimum display restarts.
            if (flag)
            {
                delay = indicator_show_time;
            }
        }

        // Uses unscaled time, so the countdown keeps running when Time.timeScale is 0.
        if (delay >= 0.0f)
        {
            delay -= Time.unscaledDeltaTime;
        }
    }

    private void OnGameTimerTick(int timer)
    {
        this.timer = timer;
        // Each tick resets the lateness clock that Update measures against.
        current    = Util.GetUTCUnixTimeMSecs();
    }

    void OnEnable()
    {
        SocketServer.Instance.OnGameTimerTick += OnGameTimerTick;
    }

    void OnDisable()
    {
        SocketServer.Instance.OnGameTimerTick -= OnGameTimerTick;
    }

    public static T LoadPrefab<T>(string name) where T : Component
    {
        string path = PREFABS_PATH + name;
        var prefab = Resources.Load<T>(path);
        if(prefab != null)
        {
            // Instantiate with no parent, so a localPosition of zero places the object at the
            // world origin.
            var obj = Instantiate(prefab);
            obj.transform.localPosition = Vector3.zero;
            return obj;
        }

        Debug.LogWarning("Cant find prefab: " + path);
        return null;
    }
}
