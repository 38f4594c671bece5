/*
 * Pulses the alpha of a glow sprite at random intervals, then moves the pulse to the next sprite
 * in a cycle: glow1 to glow3, or glow1 to glow4 when glow4 is set. Update runs a timer and then a
 * fade-in/fade-out state machine over one shared glowColor. Pressing or releasing the attached
 * tk2dUIItem sets the alpha directly and restarts the timer.
 */
using UnityEngine;

public class ArrowGlow : MonoBehaviour
{
    enum States
    {
        idle,
        animateIn,
        animateOut,
    }
    public tk2dSprite glow1;
    public tk2dSprite glow2;
    public tk2dSprite glow3;
    public tk2dSprite glow4;
    public tk2dBaseSprite spriteglow;
    public float speed;
    public float timeOffset;
    public bool animate;
    public float minglow;
    tk2dUIItem button;
    public int valum;

    public float intervalMin = 4f;
    public float intervalMax = 10f;
    public float maxglow = 1f;

    States state;
    /// <summary>
    /// One color is shared by all glows. Its RGB comes from the first sprite in Start, so every
    /// sprite switched to later is tinted with that RGB.
    /// </summary>
    Color glowColor;
    float oldTime;
    float eventInterval;

    /// <summary>
    /// Separate SmoothDamp velocities for fading in and fading out; Reset does not clear them.
    /// </summary>
    float[] velo = new float[2];

    void Start()
    {
        if (glow1 != null)
        {
            spriteglow = glow1;
        }
        valum = 0;
        button = GetComponent<tk2dUIItem>();
        if (button != null)
        {
            button.OnDown += OnDown;
            button.OnUp += OnUp;
        }
        glowColor = spriteglow.color;
        oldTime = Time.time + timeOffset;
        SetEventInterval();
    }

    void SetEventInterval()
    {
        eventInterval = Random.Range(intervalMin, intervalMax);
    }

    void Reset()
    {
        state = States.idle;
        oldTime = Time.time;
        SetEventInterval();
    }

    void OnDown()
    {
        glowColor.a = maxglow;
        spriteglow.color = glowColor;
        Reset();
    }

    void OnUp()
    {
        glowColor.a = minglow;
        spriteglow.color = glowColor;
        Reset();
    }

    void Update()
    {
        if (Time.time - oldTime > eventInterval)
        {
            // Pushes the interval far out so the trigger fires only once; Reset draws a new
            // interval.
            eventInterval = 999999;
            animate = true;
        }

        if (animate && state == States.idle)
        {
           
            state = States.animateIn;
            animate = false;
        }

        if (state == States.animateIn)
        {
            // Damps toward 1 rather than toward maxglow, then snaps to maxglow once alpha is
            // within 0.05 of it. With maxglow 1, the fade ends when alpha reaches 0.95 and jumps
            // to 1.
            glowColor.a = Mathf.SmoothDamp(glowColor.a, 1f, ref velo[0], speed * Time.deltaTime);
            if (glowColor.a >= maxglow - 0.05f)
            {
                glowColor.a = maxglow;
                state = States.animateOut;
            }

            spriteglow.color = glowColor;
        }

        if (state == States.animateOut)
        {
            glowColor.a = Mathf.SmoothDamp(glowColor.a, minglow, ref velo[1], speed * Time.deltaTime);
            if (glowColor.a <= minglow + 0.05f && glow4 == null)
            {
                glowColor.a = minglow;
                Reset();
                // valum is the index of the current sprite in the cycle, so 0 moves on to glow2
                // and 2 wraps back to glow1.
                if (valum == 0)
                {
                    spriteglow = glow2;
                }
                if (valum == 1)
                {
                    spriteglow = glow3;
                }
                if (valum == 2)
                {
                    spriteglow = glow1;
                }
                valum += 1;
                if (valum == 3)
                {
                    valum = 0;
                }
            }
            else if (glowColor.a <= minglow + 0.05f)
            {
                glowColor.a = minglow;
                Reset();
                
				if (valum == 0)
                {
                    spriteglow = glow2;
                }
                if (valum == 1)
                {
                    spriteglow = glow3;
                }
                if (valum == 2)
                {
                    spriteglow = glow4;
                }
                if (valum == 3)
                {
                    spriteglow = glow1;
                }
                valum += 1;
                if (valum == 4)
                {
                    valum = 0;
                }
            }

            // After a switch, this applies the minglow alpha to the newly chosen sprite. The
            // sprite that just faded keeps its last damped value.
            spriteglow.color = glowColor;
        }
    }
}
