/*
 * Adds a lagging sway to GunHandsParent, driven by the look delta that GameLooking publishes. Each
 * frame the static axis is added at half strength, divided by smoothMoving, then clamped and
 * damped back toward zero. The hands swing with movement and settle once input stops.
 */
using UnityEngine;

[RequireComponent (typeof (GameLooking))]
public class GameLookingWeaponHands : MonoBehaviour
{

    [System.Serializable]
    public class LimitAngles
    {
        public Vector2 min;
        public Vector2 max;
    }

    public Transform GunHandsParent;
    public LimitAngles limitAngles;
    public Vector2 smoothMoving;

    private Quaternion defaultGunHandsParentRotation;
    private Vector2 rotation;
    /// <summary>
    /// Holds the SmoothDamp velocities for x and y.
    /// </summary>
    private float[] velo = new float[2];

    void Start()
    {
        defaultGunHandsParentRotation = GunHandsParent.localRotation;
    }

    void Update()
    {
        // For example, axis.x 2 with smoothMoving.x 4 adds 0.25 degrees. If GameLooking's Update
        // has already run in this frame, the axis reads zero.
        rotation.x += GameLooking.GetAxis().x / smoothMoving.x / 2.0f;
        rotation.y += GameLooking.GetAxis().y / smoothMoving.y / 2.0f;

        if (rotation.x < limitAngles.min.x)   rotation.x = limitAngles.min.x;
        if (rotation.x > limitAngles.max.x)   rotation.x = limitAngles.max.x;

        if (rotation.y < limitAngles.min.y)   rotation.y = limitAngles.min.y;
        if (rotation.y > limitAngles.max.y)   rotation.y = limitAngles.max.y;

        // The smooth time is smoothMoving × deltaTime, so the return to rest follows the frame
        // time.
        rotation.x = Mathf.SmoothDamp(rotation.x, 0, ref velo[0], smoothMoving.x * Time.deltaTime);
        rotation.y = Mathf.SmoothDamp(rotation.y, 0, ref velo[1], smoothMoving.y * Time.deltaTime);

        GunHandsParent.transform.localRotation = defaultGunHandsParentRotation
            * Quaternion.AngleAxis(rotation.x, Vector3.up)
                * Quaternion.AngleAxis(rotation.y, Vector3.left);
    }

}
