/*
 * Tracks a single finger from TouchManager's per-frame touch list and reports it through the
 * inherited OnGesture callback as Began, Changed and Ended. A touch that begins over a tk2d UI
 * item, found by raycasting from cam, is skipped. The captured touch is matched in later frames by
 * fingerId and released on Ended or Canceled.
 */
using UnityEngine;

public class MoveGesture : Gesture {
    private UITouch? current;

    void Update() {
        foreach (UITouch touch in TouchManager.Instance.touches) {
            if (touch.phase == TouchPhase.Began && current == null) {
                if (cam != null) {
                    tk2dUIItem hit = RaycastForUIItem(cam, touch.position);
                    if (hit != null) {
                        continue;
                    }
                }
                current = touch;
                if (OnGesture != null) {
                    OnGesture(touch, GestureState.Began, this);
                }
            } else if (current != null && touch.fingerId == current.Value.fingerId) {
                // Stationary also reports Changed, so listeners get a callback on every frame the
                // finger stays down.
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                    if (OnGesture != null) {
                        OnGesture(touch, GestureState.Changed, this);
                    }
                } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                    if (OnGesture != null) {
                        OnGesture(touch, GestureState.Ended, this);
                    }
                    current = null;
                }
            }
        }
    }
}
