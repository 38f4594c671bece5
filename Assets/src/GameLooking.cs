/*
 * Turns mouse movement or touch drags into a per-frame look rotation for the object it sits on.
 * Input lands in the static axis, written either by the touch gesture handler registered in Start
 * or by mouse polling in Update. Update adds axis into tempRotation, clamps it to limitAngles,
 * adds an optional elliptical noise offset, eases rotation toward that target, and applies it on
 * top of the rotation captured at Start. axis is cleared at the end of every Update, and GetAxis
 * exposes it to other components, such as the weapon-hands sway.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameLooking : MonoBehaviour
{

    /// <summary>
    /// Clamp bounds in degrees, per axis: x for yaw, y for pitch and z for the roll tilt.
    /// </summary>
    [System.Serializable]
    public class LimitAngles
    {
        public Vector3 min;
        public Vector3 max;
    }

    /// <summary>
    /// speed and rotateSpeed are the seconds one full 360-degree cycle of angle and rotateAngle
    /// takes, and radius gives the half-axes, in degrees, of the noise ellipse.
    /// </summary>
    [System.Serializable]
    public class NoiseParams
    {
        public float speed;
        public float rotateSpeed;
        public Vector2 radius = Vector2.zero;
        [HideInInspector]
        public float angle;
        [HideInInspector]
        public float rotateAngle;
    }

    public tk2dUIItem GameLookingGUIButton;
    public bool lockCursor;
    public Vector2 sensitivity;
    public LimitAngles limitAngles;
    public bool allowLooking = true;
    /// <summary>
    /// One-element array that holds the SmoothDamp velocity for the roll.
    /// </summary>
    private float[] velo = new float[1];
    /// <summary>
    /// Static, so every instance shares this value. It holds the look delta for the current frame
    /// only.
    /// </summary>
    private static Vector2 axis;
    public Vector3 smoothMoving;
    /// <summary>
    /// A screen size at or below minScreenSize gives the full screen factor in
    /// SetAddSensetivityViaScreen, and one at maxScreenSize gives the lowest.
    /// </summary>
    private Vector2 minScreenSize = new Vector2(800, 400);
    private Vector2 maxScreenSize = new Vector2(2560, 1600);
    [HideInInspector]
    public tk2dCamera guicamera;

    private Quaternion defaultLocalRotation;
    private Vector3 tempRotation;
    private Vector2 tempRotationWithNoise;
    private Vector3 rotation;
    private float stun;

    private bool noise;
    private NoiseParams noiseParams;
    private Vector2 screenSize;
    [HideInInspector]
    public Vector2 addSensitivityViaScreen;
    [HideInInspector]
    public Vector2 addSensitivity;
    private Vector2 addToAddSensitivityViaScreen;
    [HideInInspector]
    public float addToAddSensitivityViaZoom;
    [HideInInspector]
    public float addSensitivityViaZoom;
    private float inGameSensitivity;

    /// <summary>
    /// Clears the accumulated, noisy and eased angles, but not defaultLocalRotation, so the next
    /// Update turns the object back to its starting pose, plus any noise offset.
    /// </summary>
    public void ResetLook()
    {
        tempRotation = Vector3.zero;
        rotation = Vector3.zero;
        tempRotationWithNoise = Vector2.zero;
        axis = Vector2.zero;
    }

    void Start()
    {
        inGameSensitivity = SensitivityController.GetInGameSensitivity();
        addToAddSensitivityViaZoom = 0.07f;
        addSensitivity = new Vector2(0.2f, 0.2f);
        addToAddSensitivityViaScreen = new Vector2(0.39f, 0.39f);
        addSensitivityViaScreen = Vector2.one;
        addSensitivityViaZoom = 1.0f;
        axis = Vector2.zero;
        guicamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        // Captured once. Every look offset is composed on top of this rotation.
        defaultLocalRotation = transform.localRotation;
        noise = false;
        // A fresh NoiseParams has a zero radius, so noise adds nothing until SetNoise is given
        // real parameters.
        noiseParams = new NoiseParams();
        tempRotation = Vector3.zero;
        rotation = Vector3.zero;
        tempRotationWithNoise = Vector2.zero;
        // Uses the GUI camera's target resolution, not the physical screen size, for the screen
        // sensitivity factor.
        screenSize = tk2dCamera.Instance.TargetResolution;
        MoveGesture moveGesture = this.gameObject.AddComponent<MoveGesture>();
        tk2dUICamera camera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dUICamera>();
        moveGesture.SetCamera(camera);
        // Touch look is the product of all the multipliers. For example, delta.x 10 × sensitivity
        // 1 × 0.2 × screen 1 × zoom 1 × in-game 1 gives 2 degrees of yaw. Drags are ignored while
        // a zoom gesture is active.
        moveGesture.OnGesture += (touch, state, gesture) =>
        {
            if (allowLooking && !GameScopeControl.ZoomTouchControl.ZoomGestureActive)
            {
                SetAddSensetivityViaScreen();
                Vector2 delta = touch.deltaPosition;
                axis.x = delta.x * sensitivity.x * addSensitivity.x * addSensitivityViaScreen.x * addSensitivityViaZoom * inGameSensitivity;
                axis.y = delta.y * sensitivity.y * addSensitivity.y * addSensitivityViaScreen.y * addSensitivityViaZoom * inGameSensitivity;
                // Any nonzero look input records the current time as the last move time.
                if (Vector2.Distance(Vector2.zero, axis) != 0)
                    BulletBoosterButton.LastMoveTime = Util.GetUTCUnixTimeSecsLikeInt();
            }
        };
    }

    void Update()
    {
        if (allowLooking)
        {
            if (lockCursor)
            {
                Cursor.lockState = lockCursor ? CursorLockMode.Locked : CursorLockMode.None;
            }

            // Depend on input type it doing setup for camera
            // mouse/keyboard or touch screen GUI button
            if (SniperArena.inputType == SniperArena.InputType.mouse && tk2dUIManager.Instance.InputEnabled)
            {
                // In mouse mode this overwrites whatever the gesture handler wrote to axis for
                // this frame.
                Vector2 mouse = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                axis.x = mouse.x * sensitivity.x * inGameSensitivity;
                axis.y = mouse.y * sensitivity.y * inGameSensitivity;
                if (Vector2.Distance(Vector2.zero, axis) != 0)
                    BulletBoosterButton.LastMoveTime = Util.GetUTCUnixTimeSecsLikeInt();
            }
            // Yaw and pitch add the raw axis. Roll gets a tilt against the yaw input of axis.x /
            // (smoothMoving.z × 1.75). For example, axis.x 2 with smoothMoving.z 4 changes z by
            // about -0.29 degrees.
            tempRotation.x += axis.x;
            tempRotation.y += axis.y;
            // Auto rotation
            tempRotation.z += axis.x * -1f / smoothMoving.z / 1.75f;
            // Check Limits
            if (tempRotation.x < limitAngles.min.x)   tempRotation.x = limitAngles.min.x;
            if (tempRotation.x > limitAngles.max.x)   tempRotation.x = limitAngles.max.x;

            if (tempRotation.y < limitAngles.min.y)   tempRotation.y = limitAngles.min.y;
            if (tempRotation.y > limitAngles.max.y)   tempRotation.y = limitAngles.max.y;

            if (tempRotation.z < limitAngles.min.z)   tempRotation.z = limitAngles.min.z;
            if (tempRotation.z > limitAngles.max.z)   tempRotation.z = limitAngles.max.z;
            //Noise
            float cos = Mathf.Cos(noiseParams.rotateAngle * Mathf.PI / 180);
            // cos and sin of rotateAngle turn the whole noise ellipse around its centre.
            float sin = Mathf.Sin(noiseParams.rotateAngle * Mathf.PI / 180);

            // The offset is a point on an ellipse with half-axes radius.x and radius.y at
            // parameter angle, rotated by rotateAngle. It is added every frame, so when noise is
            // off the angles stop moving and the offset stays at its last value instead of
            // vanishing.
            tempRotationWithNoise.x = tempRotation.x + (noiseParams.radius.x * Mathf.Cos(Mathf.Deg2Rad * noiseParams.angle) * cos - noiseParams.radius.y * Mathf.Sin(Mathf.Deg2Rad * noiseParams.angle) * sin);
            tempRotationWithNoise.y = tempRotation.y + (noiseParams.radius.y * Mathf.Sin(Mathf.Deg2Rad * noiseParams.angle) * cos + noiseParams.radius.x * Mathf.Cos(Mathf.Deg2Rad * noiseParams.angle) * sin);
            // The noise angles only move on frames with no look input.
            if (noise && axis.x == 0 && axis.y == 0)
            {
                // Each frame adds 360/speed × deltaTime degrees. For example, speed 2 at 60 fps
                // adds 3 degrees per frame.
                noiseParams.angle += 360 / noiseParams.speed * Time.deltaTime;
                // Sets the angle back to 0 once it reaches 1e7, so the float never grows without
                // limit.
                if (noiseParams.angle >= 10000000)
                {
                    noiseParams.angle = 0;
                }
                noiseParams.rotateAngle += 360 / noiseParams.rotateSpeed * Time.deltaTime;
                if (noiseParams.rotateAngle >= 10000000)
                {
                    noiseParams.rotateAngle = 0;
                }
            }
            // Roll always eases back toward 0. Because the smooth time is smoothMoving.z ×
            // deltaTime, it follows the frame time.
            tempRotation.z = Mathf.SmoothDamp(tempRotation.z, 0, ref velo[0], smoothMoving.z * Time.deltaTime);
            // Smoothing when we go or back
            rotation.x += (tempRotationWithNoise.x - rotation.x) / smoothMoving.x;
            // Each frame x and y close 1/smoothMoving of the gap to the target. For example,
            // smoothMoving.y 5 with a 10-degree gap moves 2 degrees. A constant stun settles pitch
            // at target + stun × smoothMoving.y.
            rotation.y += (tempRotationWithNoise.y - rotation.y) / smoothMoving.y + stun;
            // Roll is not eased a second time here, because the SmoothDamp above already eased it.
            rotation.z = tempRotation.z;
            // Apply changes
            transform.localRotation = defaultLocalRotation
                * Quaternion.AngleAxis(rotation.x, Vector3.up)
                        * Quaternion.AngleAxis(rotation.y, Vector3.left)
                            * Quaternion.AngleAxis(rotation.z, Vector3.forward);
        }
        // Cleared every frame, even when looking is disabled. Components that read GetAxis after
        // this Update, within the same frame, get zero.
        axis = Vector2.zero;
    }

    /// <summary>
    /// Maps the screen size linearly so that maxScreenSize gives 0 and minScreenSize gives 1, then
    /// clamps the result to [0.39, 1]. For example, a width of 1680 gives (1680-2560)/(800-2560) =
    /// 0.5, and a height of 1600 gives 0, which is raised to 0.39.
    /// </summary>
    public void SetAddSensetivityViaScreen()
    {
        addSensitivityViaScreen.x = (screenSize.x - maxScreenSize.x) / (minScreenSize.x - maxScreenSize.x);
        addSensitivityViaScreen.y = (screenSize.y - maxScreenSize.y) / (minScreenSize.y - maxScreenSize.y);

        if (addSensitivityViaScreen.x > 1.0f)
            addSensitivityViaScreen.x = 1.0f;
        if (addSensitivityViaScreen.y > 1.0f)
            addSensitivityViaScreen.y = 1.0f;
        if (addSensitivityViaScreen.x < addToAddSensitivityViaScreen.x)
            addSensitivityViaScreen.x = addToAddSensitivityViaScreen.x;
        if (addSensitivityViaScreen.y < addToAddSensitivityViaScreen.y)
            addSensitivityViaScreen.y = addToAddSensitivityViaScreen.y;

    }

    public static Vector2 GetAxis()
    {
        return axis;
    }

    public void SetStun(float value)
    {
        stun = value;
    }

    public float GetStun()
    {
        return stun;
    }

    /// <summary>
    /// Turns noise on or off but keeps the current parameters, which have a zero radius unless the
    /// other overload was called.
    /// </summary>
    public void SetNoise(bool flag)
    {
        noise = flag;
        if (flag)
            Debug.LogWarning("Need setup params for noise");
    }

    /// <summary>
    /// Keeps a reference to nParams, not a copy. The caller's object therefore has its angle and
    /// rotateAngle advanced by Update, and any later changes the caller makes show up here.
    /// </summary>
    public void SetNoise(bool flag, NoiseParams nParams)
    {
        noise = flag;
        noiseParams = nParams;
    }
}
