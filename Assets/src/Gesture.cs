using UnityEngine;

// Base of the touch gestures: reports a gesture's touches to OnGesture; touches on a UI item are not its own.
public abstract class Gesture : MonoBehaviour {
    public enum GestureState { Began, Changed, Ended }

    public delegate void OnGestureDgt(UITouch touch, GestureState state, Gesture gesture);
    public OnGestureDgt OnGesture;

    protected tk2dUICamera cam;

    public void SetCamera(tk2dUICamera camera) {
        cam = camera;
    }

    /// <summary>
    /// Returns the tk2dUIItem on the first collider the ray through the screen point hits, or null
    /// when nothing is hit or that collider has none.
    /// </summary>
    protected tk2dUIItem RaycastForUIItem(tk2dUICamera camera, Vector2 position) {
        RaycastHit hit;
        if (Physics.Raycast(camera.HostCamera.ScreenPointToRay(position), out hit)) {
            return hit.collider.GetComponent<tk2dUIItem>();
        }
        return null;
    }
}
