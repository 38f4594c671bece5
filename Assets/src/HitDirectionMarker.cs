using UnityEngine;

// Shows on the HUD from which side the player was hit: the marker turns toward the shooter, then fades.
public class HitDirectionMarker : MonoBehaviour
{
    public Camera mainCamera;
    public tk2dSprite marker;
    public float showTime = 2f;

    private float timer;

    public void ShowMarker(Vector3 position)
    {
        Vector3 local = mainCamera.transform.InverseTransformPoint(position);
        // Angle in the camera's horizontal plane: a shooter straight ahead (x 0, z > 0) gives 0°,
        // and one to the right turns the marker -90°.
        marker.transform.localRotation = Quaternion.AngleAxis(-Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg, Vector3.forward);
        timer = showTime;
    }

    void Update()
    {
        timer = Mathf.Max(0, timer - Time.deltaTime);
        Color c = marker.color;
        // Alpha runs from 1 at a hit to 0 after showTime seconds. showTime must not be 0.
        c.a = timer / showTime;
        marker.color = c;
    }
}
