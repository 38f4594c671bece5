/*
 * Drives the logo intro's side effects from Animator events: a decaying random shake of a camera
 * anchor, a loading bar that grows from zero to full width, and then a short coroutine that drains
 * the progress bar value to zero while fading in the label before firing OnReady. The animation
 * events only raise the public flags twitch and showLoading. Update notices each flag, does
 * one-time setup guarded by the private mirror flag (twitch_, showLoading_), runs the effect every
 * frame and clears both flags when it ends. The background tint is applied to every listed sprite
 * on Awake and again on every frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class LogoAnimation : MonoBehaviour {

    public delegate void OnReadyDeligate();
    /// <summary>
    /// Invoked once, at the end of ProgressDegreesAnimation; it may be left null.
    /// </summary>
    public OnReadyDeligate OnReady;

    public MotionBlur               motionBlur;
    public Transform                loading;
    /// <summary>
    /// Reapplied to loading on every frame, so anything else that moves loading is overridden.
    /// </summary>
    public Vector3                  loadingLocalPosition;
    /// <summary>
    /// Multiplied by Time.deltaTime to form SmoothDamp's smooth time, so a larger value makes the
    /// bar grow more slowly.
    /// </summary>
    public float                    showSpeed = 3.0f;
    public bool                     showLoading;
    public tk2dSlicedSprite         loadingBg;
    public tk2dSlicedSprite         loadingBar;
    public tk2dTextMesh             loadingLabel;
    public GUItk2dSpriteColor[]     bgColorComponents;
    public Color                    bgColor;
    public tk2dCameraAnchor         anchor;
    
    [Range(0.0f, 5.0f)]
    public float twitchTime     = 1.0f;
    [Range(0.0f, 100.0f)]
    public float twitchValue    = 100f;
    [Range(0.0f, 2.0f)]
    public float twitchDamping  = 1.05f;
    public bool twitch;

    /// <summary>
    /// Current shrinking shake amplitude; it is reset from twitchValue when each shake starts.
    /// </summary>
    private float twitchValue_;
    private float time_;
    /// <summary>
    /// twitch_ and showLoading_ record that the one-time setup for their effect has run.
    /// </summary>
    private bool twitch_;
    private bool showLoading_;
    private Vector2 twitchVector;
    /// <summary>
    /// SmoothDamp velocity slots: 0 and 1 hold the bg and bar widths, 2 the label alpha and 3 the
    /// progress value; each must keep its own slot across frames.
    /// </summary>
    private float[] velo = new float[4];
    /// <summary>
    /// Looked up only when the bar reaches full width, so it is null before that.
    /// </summary>
    private tk2dUIProgressBar progressBar;
    
    void Awake()
    {
        SetBackgroundColors();
        time_ = Time.realtimeSinceStartup;
        loading.localPosition = loadingLocalPosition;
        // Both loading sprites start fully transparent; Update's setup raises their alpha when the
        // loading bar is shown.
        loadingBg.color =
            new Color(
                loadingBg.color.r,
                loadingBg.color.g,
                loadingBg.color.b,
                0
            );
        loadingBar.color =
            new Color(
                loadingBar.color.r,
                loadingBar.color.g,
                loadingBar.color.b,
                0
            );
    }

    public void TwitchEvent(AnimationEvent evt)
    {
        // The Animator event handlers only raise a flag or toggle a component, and the real work
        // then happens in Update.
        twitch = true;
    }

    public void AnimationEndEvent(AnimationEvent evt)
    {
        motionBlur.enabled = false;
    }
    
    public void ShowLoadingBar(AnimationEvent evt)
    {
        showLoading = true;
    }

    private void SetBackgroundColors()
    {
        foreach (GUItk2dSpriteColor c in bgColorComponents)
        {
            c.color = bgColor;
        }
    }
    
    void Update()
    {
        loading.localPosition = loadingLocalPosition;
        // Because this runs on every frame, a change to bgColor at runtime shows on the next
        // frame.
        SetBackgroundColors();

        if (twitch)
        {
            // First frame of a shake: reset the amplitude, pick the first offset and restart the
            // clock.
            if (!twitch_)
            {
                twitchValue_ = twitchValue;
                twitchVector = 
                    new Vector2(
                        Random.Range(twitchValue_ * -1.0f, twitchValue_),
                        Random.Range(twitchValue_ * -1.0f, twitchValue_)
                    );
                twitch_ = true;
                time_ = Time.realtimeSinceStartup;
            }

            // The offset applied now is the one chosen on the previous frame; the next one is
            // drawn from a range shrunk by twitchDamping, so the shake fades out.
            anchor.AnchorOffsetPixels = twitchVector;
            twitchValue_ /= twitchDamping;
            twitchVector = 
                new Vector2(
                    Random.Range(twitchValue_ * -1.0f, twitchValue_),
                    Random.Range(twitchValue_ * -1.0f, twitchValue_)
                );
            
            // realtimeSinceStartup ignores Time.timeScale, so the shake lasts twitchTime real
            // seconds; at the end the anchor returns to zero offset.
            if (time_ + twitchTime <= Time.realtimeSinceStartup)
            {
                anchor.AnchorOffsetPixels = Vector2.zero;
                twitch_ = false;
                twitch = false;
            }
        }

        if (showLoading)
        {
            // One-time setup: the bg goes to 33% alpha and the bar to fully opaque, both collapse
            // to zero width at x 0, and the label is hidden until the coroutine fades it in.
            if(!showLoading_)
            {
                loadingBg.color = 
                    new Color(
                        loadingBg.color.r,
                        loadingBg.color.g,
                        loadingBg.color.b,
                        0.33f
                    );
                loadingBar.color =
                    new Color(
                        loadingBar.color.r,
                        loadingBar.color.g,
                        loadingBar.color.b,
                        1.0f
                    );

                loadingBg.dimensions =
                    new Vector2(
                        0,
                        loadingBg.dimensions.y
                    );
                loadingBar.dimensions =
                    new Vector2(
                        0,
                        loadingBar.dimensions.y
                    );

                loadingBg.transform.localPosition =
                    new Vector3(
                        0,
                        loadingBg.transform.localPosition.y,
                        loadingBg.transform.localPosition.z
                    );

                loadingBar.transform.localPosition =
                    new Vector3(
                        0,
                        loadingBar.transform.localPosition.y,
                        loadingBar.transform.localPosition.z
                    );

                loadingLabel.color = 
                    new Color(
                        loadingLabel.color.r,
                        loadingLabel.color.g,
                        loadingLabel.color.b,
                        0
                    );
                
                showLoading_ = true;
            }

            // Both widths ease toward 1000 while each sprite's x is held at minus half its width;
            // e.g. width 400 gives x -200, and full width ends at -500.
            loadingBg.dimensions = 
                new Vector2(
                    Mathf.SmoothDamp(
                        loadingBg.dimensions.x, 
                        1000,
                        ref velo[0],
                        showSpeed * Time.deltaTime
                    ),
                    loadingBg.dimensions.y
                );
            loadingBg.transform.localPosition =
                new Vector3(
                    (loadingBg.dimensions.x * 0.5f) * -1.0f,
                    loadingBg.transform.localPosition.y,
                    loadingBg.transform.localPosition.z
                );

            loadingBar.dimensions =
                new Vector2(
                    Mathf.SmoothDamp(
                        loadingBar.dimensions.x, 
                        1000,
                        ref velo[1],
                        showSpeed * Time.deltaTime
                    ),
                    loadingBar.dimensions.y
                );
            loadingBar.transform.localPosition =
                new Vector3(
                    (loadingBar.dimensions.x * 0.5f) * -1.0f,
                    loadingBar.transform.localPosition.y,
                    loadingBar.transform.localPosition.z
                );

            // SmoothDamp only approaches 1000, so once the bg width passes 998 both sprites snap
            // to their final size and position, both flags clear and the progress animation
            // starts.
            if (loadingBg.dimensions.x >= 998f)
            {
                loadingBg.dimensions =
                    new Vector2(
                        1000,
                        loadingBg.dimensions.y
                    );
                loadingBar.dimensions =
                    new Vector2(
                        1000,
                        loadingBar.dimensions.y
                    );
                loadingBg.transform.localPosition =
                    new Vector3(
                        -500,
                        loadingBg.transform.localPosition.y,
                        loadingBg.transform.localPosition.z
                    );

                loadingBar.transform.localPosition =
                    new Vector3(
                        -500,
                        loadingBar.transform.localPosition.y,
                        loadingBar.transform.localPosition.z
                    );

                showLoading_ = false;
                showLoading = false;
                // A tk2dUIProgressBar must sit on the bar's parent; its dimensions are
                // recalculated after the resize.
                progressBar = loadingBar.transform.parent.GetComponent<tk2dUIProgressBar>();
                progressBar.RecalculateDimensions();

                // The coroutine is started by name, so it must keep the name
                // ProgressDegreesAnimation.
                StartCoroutine("ProgressDegreesAnimation");
            }
        }
    }

    /// <summary>
    /// Over about half a second it moves progressBar.Value from 1 to 0 and the label alpha toward
    /// 1, then sets both to their end values and calls OnReady.
    /// </summary>
    IEnumerator ProgressDegreesAnimation()
    {
        progressBar.Value = 1.0f;

        float speed = 0.5f;
        float t = 0.0f;

        // t grows by Time.deltaTime after each yielded frame, so the smooth time speed - t shrinks
        // toward zero and the approach speeds up as the half second runs out.
        while (t <= speed)
        {
            loadingLabel.color =
            new Color(
                loadingLabel.color.r, 
                loadingLabel.color.g,  
                loadingLabel.color.b, 
                Mathf.SmoothDamp(loadingLabel.color.a, 1.0f, ref velo[2], speed - t)
            );
            progressBar.Value =             
                Mathf.SmoothDamp(
                    progressBar.Value, 
                    0,
                    ref velo[3],
                    speed - t
                );

            yield return 0;
            t += Time.deltaTime;
        }

        // The end values are set explicitly because the loop can stop short of them.
        loadingLabel.color =
        new Color(
            loadingLabel.color.r, 
            loadingLabel.color.g,  
            loadingLabel.color.b, 
            1.0f
        );
        progressBar.Value =             
            0;

        if (OnReady != null) OnReady();
    }
}
