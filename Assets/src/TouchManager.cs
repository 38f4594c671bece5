/*
 * Rebuilds a dictionary of UITouch values keyed by fingerId once per frame, from real touches or
 * else from the left mouse button. Other components read it through the touches array. Each Update
 * snapshots the previous frame's touches and clears the dictionary, then refills it, deriving move
 * deltas from the snapshot. Finally it adds a Canceled entry for any earlier touch that was not
 * finished and is not present now. The Instance getter finds an existing TouchManager in the
 * scene, or else creates a GameObject carrying one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TouchManager : MonoBehaviour {
    private static TouchManager instance = null;
    public static TouchManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(TouchManager)) as TouchManager;
                if (instance == null) {
                    GameObject TouchManagerObject = new GameObject("TouchManager");
                    instance = TouchManagerObject.AddComponent<TouchManager>();
                }
            }
            return instance;
        }
    }

    private Dictionary<int, UITouch> _touches = new Dictionary<int, UITouch>();
    private UITouch? primaryTouch = null;

    /// <summary>
    /// Builds a new array from the current frame's values on each read.
    /// </summary>
    public UITouch[] touches {
        get {
            return _touches.Values.ToArray();
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // The snapshot must be taken before Clear, because the delta computation and the cancel
        // pass below both read last frame's entries.
        List<UITouch> lasttouches = new List<UITouch>(touches);
        _touches.Clear();

        if (Input.touchCount > 0) {
            foreach (Touch touch in Input.touches) {
                UITouch lasttouch = lasttouches.Find(delegate(UITouch t) {
                    return (t.fingerId == touch.fingerId);
                });

                bool lastExists = lasttouches.Exists(delegate(UITouch t) {
                    return (t.fingerId == touch.fingerId);
                });

                // For a continuing finger, the delta is recomputed against last frame's stored
                // position. New fingers, or ones not seen last frame, use Unity's Touch as is.
                // Find returns a default UITouch when nothing matches, hence the separate Exists
                // check.
                if (touch.phase != TouchPhase.Began && lastExists) {
                    _touches.Add(touch.fingerId, new UITouch(touch.phase, touch.fingerId, touch.position, touch.position - lasttouch.position, touch.deltaTime));
                } else {
                    _touches.Add(touch.fingerId, new UITouch(touch));
                }
            }
        } else if (Input.GetMouseButtonDown(0)) {
            // Mouse input is reported under the fixed fingerId 9999, and primaryTouch keeps its
            // latest position for the next delta.
            primaryTouch = new UITouch(TouchPhase.Began, 9999, Input.mousePosition, Vector2.zero, 0f);
            _touches.Add(9999, primaryTouch.Value);
        } else if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
            if (primaryTouch != null) {
                Vector2 move = Vector2.zero;
                TouchPhase phase = TouchPhase.Moved;
                // Example: with the last position at (100,50) and the mouse now at (110,50), move
                // is (10,0) and the phase is Moved. No change gives Stationary, and release gives
                // Ended with the delta still computed.
                move = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - primaryTouch.Value.position;
                if (Input.GetMouseButtonUp(0)) {
                    phase = TouchPhase.Ended;
                    primaryTouch = null;
                } else if (move == Vector2.zero) {
                    phase = TouchPhase.Stationary;
                }
                UITouch mouseTouch = new UITouch(phase, 9999, Input.mousePosition, move, tk2dUITime.deltaTime);
                _touches.Add(9999, mouseTouch);
                // primaryTouch was cleared on release, so only a held button stores the new
                // position.
                if (primaryTouch != null) {
                    primaryTouch = mouseTouch;
                }
            }
        }

        // Example: a finger that was Moved last frame and is absent now is reported once as
        // Canceled at its old position. On the next frame it is skipped, because that entry's
        // phase is Canceled.
        foreach (var lasttouch in lasttouches) {
            if (lasttouch.phase == TouchPhase.Ended || lasttouch.phase == TouchPhase.Canceled)
                continue;
            if (!_touches.ContainsKey(lasttouch.fingerId)) {
                UITouch touch = new UITouch(TouchPhase.Canceled, lasttouch.fingerId, lasttouch.position, Vector2.zero, 0);
                _touches.Add(touch.fingerId, touch);
            }
        }
    }
}
