/*
 * Rotates the transform about local z in steps of zAngle degrees, turning at speed degrees per
 * second. When automatic rotation is allowed, it starts a new step after waittime idle seconds.
 * Setting rotateflag or calling Rotate starts a step, and iterations sets each step's target
 * angle.
 */
using UnityEngine;

public class TransformTimerRotate : MonoBehaviour {

    public float speed = 360f;
    public float waittime = 1f;
    public float zAngle = 90f;
    public bool allowautomaticrotate = true;

    private Vector3 rotate;
    public States state;
    public bool rotateflag = false;

    public enum States {
        idle,
        rotate
    }

    private float _oldtime;
    private int iterations = 0;

    void Start() {
        _oldtime = Time.time;
	}
	
	void Update() {
        if (rotateflag) {
            rotateflag = false;
            Rotate();
        }

        if (state == States.idle && allowautomaticrotate && Mathf.Abs(_oldtime - Time.time) >= waittime) {
            Rotate();
        }

        if (state == States.rotate) {
            rotate.z += speed * Time.deltaTime;
            // Example: with zAngle 90, the second Rotate call sets the target to 180. Once z
            // reaches it, z is clamped there, the idle timer restarts and the state returns to
            // idle.
            if (rotate.z >= iterations * zAngle) {
                rotate.z = zAngle * iterations;
                _oldtime = Time.time;
                state = States.idle;
            }
        }
        transform.localRotation = Quaternion.Euler(rotate);
	}

    public void Rotate() {
        state = States.rotate;
        iterations++;
    }
}
