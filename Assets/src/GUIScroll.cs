/*
 * Drags a content transform along one axis with the mouse or a touch that started on a scroll
 * area, then lets it coast and spring back. The press and release callbacks set or clear the
 * tracked finger id. Each frame, Update checks that id, turns the pointer's per-frame movement
 * into a velocity and moves the content. After release it decays that velocity and eases the
 * content back inside the min/max local bounds. Sensitivity is scaled by a factor taken from the
 * camera's target resolution.
 */
using UnityEngine;

public class GUIScroll : MonoBehaviour
{
    public enum Axies
    {
        horizontal,
        vertical
    }

    public Axies axis;

    public tk2dUIItem scrollarea;
    public Transform content;

    public Vector2 sensitivity = Vector2.one;

    /// <summary>
    /// Holds the last per-frame displacement from the pointer, already multiplied by every
    /// sensitivity factor; it is zeroed whenever no press is tracked.
    /// </summary>
    public Vector2 input = Vector2.zero;

    public float fadeoutspeed = 3f;

    /// <summary>
    /// The allowed local position range for the content. While a press is held the content may
    /// leave this range; it is eased back only after release.
    /// </summary>
    public Vector2 minLocalPositions;
    public Vector2 maxLocalPositions;

    /// <summary>
    /// -1 means no press is being tracked.
    /// </summary>
    private int scrollFingerId = -1;

    private Vector2 deltaPosition;
    private tk2dUITouch scrollTouch;
    private Touch scrollTouchUnity;
    private Vector2 velo;

    /// <summary>
    /// The resolution range for the screen factor: the minimum size maps to 1 and the maximum to 0,
    /// before clamping.
    /// </summary>
    private Vector2 minScreenSize = new Vector2 (800f ,400f);
    private Vector2 maxScreenSize = new Vector2 (2560f ,1600f);

    void Start ()
    {
        scrollarea.OnDownUIItem += OnScrollAreaDown;
        scrollarea.OnUp += OnScrollAreaUp;

        addSensitivity = new Vector2(2.2f, 2.2f);
        addToAddSensitivityViaScreen = new Vector2(0.39f, 0.39f);
        addSensitivityViaScreen = Vector2.one;
        screenSize = tk2dCamera.Instance.TargetResolution;

        // Starts with a leftward velocity of 80 units per frame, so a horizontal list slides left
        // after start and decays to rest.
        velo.x = -80f;

    }
    /// <summary>
    /// Pointer position from the previous frame. Zero means there is no sample yet, so the first
    /// frame of a drag produces no movement.
    /// </summary>
    private Vector2 positionTouchOnScreen;
    private Vector2 screenSize;
    private Vector2 addSensitivityViaScreen;
    private Vector2 addSensitivity;
    private Vector2 addToAddSensitivityViaScreen;

    void OnScrollAreaDown (tk2dUIItem item)
    {
        scrollTouch = item.Touch;
        scrollFingerId = scrollTouch.fingerId;
        // Clears the fade-out SmoothDamp velocity, so coasting after the next release starts from
        // rest rather than carrying an earlier fling.
        velospd = Vector2.zero;
    }

    void OnScrollAreaUp ()
    {
        scrollFingerId = -1;
    }

    void Update ()
    {
        if(scrollFingerId != -1)
        {
            if(SniperArena.inputType == SniperArena.InputType.mouse)
            {
                var m_position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                SetAddSensetivityViaScreen();
                if(positionTouchOnScreen != Vector2.zero)
                {
                    // The two negations make this current minus previous, so the content follows
                    // the pointer's direction.
                    deltaPosition = positionTouchOnScreen - m_position;
                    deltaPosition.x *= -1;
                    deltaPosition.y *= -1;
                    input.x = (deltaPosition.x) * (sensitivity.x * addSensitivity.x * addSensitivityViaScreen.x);
                    input.y = (deltaPosition.y) * (sensitivity.y * addSensitivity.y * addSensitivityViaScreen.y);
                }
                positionTouchOnScreen = m_position;
            }
            else if(SniperArena.inputType == SniperArena.InputType.touch)
            {
                // If the tracked finger is not found this frame, the touch from the last match is
                // reused.
                foreach(Touch position in Input.touches)
                    if(scrollFingerId == position.fingerId)
                    {
                        scrollTouchUnity = position;
                        break;
                    }
                SetAddSensetivityViaScreen();
                if(positionTouchOnScreen != Vector2.zero)
                {
                    deltaPosition = positionTouchOnScreen - scrollTouchUnity.position;
                    deltaPosition.x *= -1;
                    deltaPosition.y *= -1;
                    input.x = (deltaPosition.x) * (sensitivity.x * addSensitivity.x * addSensitivityViaScreen.x);
                    input.y = (deltaPosition.y) * (sensitivity.y * addSensitivity.y * addSensitivityViaScreen.y);
                }
                positionTouchOnScreen = scrollTouchUnity.position;
            }

            // While held, the velocity is exactly the scaled pointer delta, so the content moves
            // with the finger and has no inertia.
            velo.x = input.x;
            velo.y = input.y;
        }
        else
        {
            positionTouchOnScreen = Vector2.zero;
            input.x = 0f;
            input.y = 0f;
            // With fadeoutspeed 3 at 60 frames per second the smooth time is 0.05 s, so the coast
            // ends within a few frames.
            velo.x = Mathf.SmoothDamp(velo.x, 0f, ref velospd.x, fadeoutspeed * Time.deltaTime);
            velo.y = Mathf.SmoothDamp(velo.y, 0f, ref velospd.y, fadeoutspeed * Time.deltaTime);
        }

            // Only the component that matches axis is applied; the other component of velo has no
            // effect.
            content.localPosition = new Vector3( (axis==Axies.horizontal) ? content.localPosition.x + velo.x : content.localPosition.x, (axis==Axies.vertical) ? content.localPosition.y + velo.y : content.localPosition.y, content.localPosition.z );

        if(axis == Axies.horizontal)
        {
            if(minLocalPositions.x <= content.localPosition.x && content.localPosition.x <= maxLocalPositions.x)
            {
                // Inside the bounds the spring-back velocity is reset, so the next overshoot eases
                // back from rest.
                velospdtonormal = Vector2.zero;
            }
            else
            {
                if(scrollFingerId == -1)
                {
                    if(content.localPosition.x < minLocalPositions.x)
                    {
                        // Spring-back uses half the fade-out smooth time and runs alongside
                        // whatever coast velocity was added above.
                        content.localPosition = new Vector3( Mathf.SmoothDamp(content.localPosition.x, minLocalPositions.x, ref velospdtonormal.x, (fadeoutspeed/2f) * Time.deltaTime), content.localPosition.y, content.localPosition.z );
                    }
                    else if(content.localPosition.x > maxLocalPositions.x)
                    {
                        content.localPosition = new Vector3( Mathf.SmoothDamp(content.localPosition.x, maxLocalPositions.x, ref velospdtonormal.x, (fadeoutspeed/2f) * Time.deltaTime), content.localPosition.y, content.localPosition.z );
                    }
                }
            }
        }

        if(axis == Axies.vertical)
        {
            if(minLocalPositions.y <= content.localPosition.y && content.localPosition.y <= maxLocalPositions.y)
            {
                velospdtonormal = Vector2.zero;
            }
            else
            {
                if(scrollFingerId == -1)
                {
                    if(content.localPosition.y < minLocalPositions.y)
                    {
                        content.localPosition = new Vector3( content.localPosition.x, Mathf.SmoothDamp(content.localPosition.y, minLocalPositions.y, ref velospdtonormal.y, (fadeoutspeed/2f) * Time.deltaTime), content.localPosition.z );
                    }
                    else if(content.localPosition.y > maxLocalPositions.y)
                    {
                        content.localPosition = new Vector3( content.localPosition.x, Mathf.SmoothDamp(content.localPosition.y, maxLocalPositions.y, ref velospdtonormal.y, (fadeoutspeed/2f) * Time.deltaTime), content.localPosition.z );
                    }
                }
            }
        }

    }

    private Vector2 velospd = Vector2.zero;
    private Vector2 velospdtonormal = Vector2.zero;

    /// <summary>
    /// Maps the target resolution linearly so that smaller screens get a larger multiplier, clamped
    /// between 0.39 and 1. For example, width 1680 gives (1680-2560)/(800-2560) = 0.5, and width
    /// 2560 gives 0, which is raised to the 0.39 floor. screenSize is read once in Start, so the
    /// result stays the same from frame to frame.
    /// </summary>
    public void SetAddSensetivityViaScreen()
    {
        addSensitivityViaScreen.x = (screenSize.x - maxScreenSize.x) / (minScreenSize.x - maxScreenSize.x);
        addSensitivityViaScreen.y = (screenSize.y - maxScreenSize.y) / (minScreenSize.y - maxScreenSize.y);

        if(addSensitivityViaScreen.x > 1f)
            addSensitivityViaScreen.x = 1f;
        if(addSensitivityViaScreen.y > 1f)
            addSensitivityViaScreen.y = 1f;

        if(addSensitivityViaScreen.x < addToAddSensitivityViaScreen.x)
            addSensitivityViaScreen.x = addToAddSensitivityViaScreen.x;
        if(addSensitivityViaScreen.y < addToAddSensitivityViaScreen.y)
            addSensitivityViaScreen.y = addToAddSensitivityViaScreen.y;
    }

}
