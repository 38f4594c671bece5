using UnityEngine;

// A touch as TouchManager hands it on: a finger's or the mouse's, with its move since the last frame.
public struct UITouch {
    public TouchPhase phase;
    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;

    public UITouch(TouchPhase phase, int fingerId, Vector2 position, Vector2 deltaPosition, float deltaTime) {
        this.phase = phase;
        this.fingerId = fingerId;
        this.position = position;
        this.deltaPosition = deltaPosition;
        this.deltaTime = deltaTime;
    }

    /// <summary>
    /// Copies a Unity touch field by field, so real touches and mouse-made touches can flow through
    /// the same type.
    /// </summary>
    public UITouch(Touch touch) : this(touch.phase, touch.fingerId, touch.position, touch.deltaPosition, touch.deltaTime) {
    }
}
