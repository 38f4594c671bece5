/*
 * Keeps a global aim sensitivity both as a 0..1 slider value and as its in-game counterpart in
 * 0.5..5, and binds an optional scrollbar to it.
 */
using UnityEngine;


public class SensitivityController : MonoBehaviour
{
    public tk2dUIScrollbar bar;

    /// <summary>
    /// The RangeAttribute only holds the in-game bounds, 0.5 and 5.
    /// </summary>
    private static RangeAttribute right = new RangeAttribute(0.5f, 5);
    private static float defaultSensitivity = 0.5f;

    private static float m_sensitivity = defaultSensitivity;
    private static float sensitivity
    {
        get
        {
            return m_sensitivity;
        }
        // Every write recomputes inGameSensitivity, which keeps the two values in step.
        set
        {
            m_sensitivity = value;
            inGameSensitivity = RecalculateInGameSensitivity();
        }
    }

    private static float inGameSensitivity = 1f;

    private static float Normalize(float val, float min, float max)
    {
        return ((val - min) / (max - min));
    }

    /// <summary>
    /// Maps the slider value linearly, so 0 gives 0.5, 0.5 gives 2.75 and 1 gives 5. Mathf.Lerp
    /// clamps its factor, so values outside 0..1 stop at the bounds.
    /// </summary>
    private static float RecalculateInGameSensitivity()
    {
        return Mathf.Lerp(right.min, right.max, Normalize(sensitivity, 0, 1));
    }

    /// <summary>
    /// This is the inverse mapping: 2.75 normalizes to (2.75-0.5)/4.5 = 0.5, and inputs outside
    /// 0.5..5 are clamped to 0 or 1.
    /// </summary>
    public static void SetInGameSensitivity(float val)
    {
        SetSensitivity(Mathf.Lerp(0, 1, Normalize(val, right.min, right.max)));
    }

    public static float GetSensitivity()
    {
        return sensitivity;
    }

    public static float GetInGameSensitivity()
    {
        return inGameSensitivity;
    }

    public static void SetSensitivity(float val)
    {
        sensitivity = val;
    }

    private void Start()
    {
        if (bar != null)
        {
            bar.Value = GetSensitivity();

            // Scrolling sets AimUpdater.valueChanged and stores the bar's new value.
            bar.OnScroll += obj =>
            {
                AimUpdater.valueChanged = true;
                SetSensitivity(obj.Value);
            };
        }

    }

    private void Update()
    {
    }
}
