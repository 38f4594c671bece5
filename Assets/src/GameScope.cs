/*
 * Drives a scope HUD. At Start it stretches four corner shadow sprites to the GUI camera's
 * extents, and every frame it copies enemyHealth into a progress bar. It also plays hit-marker
 * animations. The reload and next-shot indicators are coroutines, started by name, that fade a row
 * of sprites one at a time across reloadTime or nextShootTime. SetEnemyHealthVisiblity shows or
 * hides the health display and updates the vision controllers. It only shows or hides the enemy
 * object when Start decided the red aim applies.
 */
using UnityEngine;
using System.Collections;

public class GameScope : MonoBehaviour
{

    /// <summary>
    /// Rotor is an alias of Radial, with the same underlying value, so the two compare equal.
    /// </summary>
    public enum ZoomType  { Radial, Linear, Rotor = Radial };

    [System.Serializable]
    public class ScopeShadow
    {
        public tk2dSlicedSprite UpLeft;
        public tk2dSlicedSprite UpRight;
        public tk2dSlicedSprite DownLeft;
        public tk2dSlicedSprite DownRight;
    }

    [System.Serializable]
    public class ZoomLimits
    {
        public float min;
        public float max;
    }

    public GameObject    content;
    public ScopeShadow   scopeShadow;

    public GameObject    freeScope;
    public GameObject    zoomScope;
    public GameObject    crosshair;

    public GameObject    enemyHealthObj;
    public GameObject    enemyObj;

    public GameObject    reloadIndicator;
    public GameObject    nextShootIndicator;
    public tk2dSprite[]  reloadParts;
    public tk2dSprite[]  nextShootParts;
    public tk2dTextMesh  reloadText;
    public float         reloadTime;
    public float         nextShootTime;

    [Range(0, 1)]
    public float        enemyHealth;
    public tk2dUIProgressBar healthProgressBar;
    public GameObject revenge;

    public tk2dTextMesh  squadnameMesh;
    public tk2dTextMesh  nicknameMesh;
    public tk2dSprite    flag;
    public tk2dSprite    rankIcon;

    private tk2dCamera    guicamera;
    private Animator     hitMarkerAnimator;
    /// <summary>
    /// Both fade coroutines share this velocity. Each sets it to 0 at the start of every sprite
    /// part.
    /// </summary>
    private float[] velo = new float[1];

    public tk2dTextMesh bulletCountMesh;
    public tk2dTextMesh zoomValueMesh;

    public Transform  zoomBar;

    public tk2dUIItem zoomButton;

    public ZoomType zoomType;

    public SerialMessages serialMessages;
    /// <summary>
    /// Defaults to an empty array, so SetEnemyHealthVisiblity loops safely when nothing is
    /// assigned.
    /// </summary>
    public VisionColorControlWithHL[] vcc = new VisionColorControlWithHL[] { };

    public ZoomLimits zoomLimits;

    private bool show_red_aim;

    /// <summary>
    /// OnEnable can run before Start, so the animator is fetched here if it is still missing, and
    /// then the hit marker is set back to its Wait state.
    /// </summary>
    void OnEnable()
    {
        if (hitMarkerAnimator == null)
        {
            hitMarkerAnimator = HudBridge.instance.hitMarker.GetComponent<Animator>();
        }
        ResetHitMarker();
    }

    public void ShowReloadIndicator()
    {
        // Unity can't start a coroutine on an inactive object, so in that case only a warning is
        // logged.
        if (gameObject.activeSelf)
        {
            freeScope.SetActive(false);
            reloadIndicator.SetActive(true);
            StartCoroutine("StartReloadIndicator");
        }
        else
        {
            Debug.LogWarning("Scope inactive, cant show reload");
        }
    }

    public void ShowNextShootIndicator()
    {
        StartCoroutine("ShowShootIndicator");
    }

    /// <summary>
    /// Stops a fade that is already running, waits one frame, then starts it again. Repeated calls
    /// therefore restart the fade instead of stacking copies.
    /// </summary>
    IEnumerator ShowShootIndicator()
    {
        StopCoroutine("StartNextShootIndicator");
        yield return 0;
        nextShootIndicator.SetActive(true);
        StartCoroutine("StartNextShootIndicator");
    }

    IEnumerator StartReloadIndicator()
    {
        // Each of the N sprite parts gets reloadTime/N seconds. For example, 3 seconds over 6
        // parts gives 0.5 seconds per part.
        float reloadStepForPart = reloadTime / reloadParts.Length;
        int i = 0;

        foreach (tk2dSprite s in reloadParts)
        {
            s.color = new Color(s.color.r, s.color.g, s.color.b, 1.0f);
        }

        float timeText = reloadTime;
        // Shows the starting value in whole seconds: 3 becomes "03". Inside the loop the value is
        // multiplied by ten: 2.5 seconds left shows "25".
        reloadText.text = string.Format("{0:00}", timeText);
        reloadText.Commit();

        while (i < reloadParts.Length)
        {
            Color c = reloadParts[i].color;
            velo[0] = 0;
            float t = 0;

            while (t < reloadStepForPart)
            {
                // The smooth time equals the time left in this part, so alpha heads toward 0 by
                // the part's end. This loop never sets it to exactly 0.
                c.a = Mathf.SmoothDamp(c.a, 0, ref velo[0], reloadStepForPart - t);
                reloadParts[i].color = c;

                timeText -= Time.deltaTime;
                if (timeText < 0.0f)
                {
                    timeText = 0.0f;
                }
                reloadText.text = string.Format("{0:00}", timeText * 10.0f);
                reloadText.Commit();

                yield return 0;
                // t moves on after the yield, by that frame's deltaTime.
                t = t + Time.deltaTime;
            }
            i++;

        }

        // Once all parts have faded, the reload view closes and the free scope comes back.
        OffReloadIndicator();
    }

    IEnumerator StartNextShootIndicator()
    {
        // Shortened by 0.05 seconds and floored at 0. With 0, the inner loop never runs and each
        // part drops straight to alpha 0.
        float nextShootTime_ = nextShootTime - 0.05f;
        if (nextShootTime_ < 0.0f)
        {
            nextShootTime_ = 0.0f;
        }
        float reloadStepForPart = nextShootTime_ / nextShootParts.Length;
        int i = 0;

        foreach (tk2dSprite s in nextShootParts)
        {
            s.color = new Color(s.color.r, s.color.g, s.color.b, 1.0f);
        }

        while (i < nextShootParts.Length)
        {
            Color c = nextShootParts[i].color;
            velo[0] = 0;
            float t = 0;

            while (t < reloadStepForPart)
            {
                c.a = Mathf.SmoothDamp(c.a, 0, ref velo[0], reloadStepForPart - t);
                nextShootParts[i].color = c;
                yield return 0;
                t = t + Time.deltaTime;
            }
            // Forces each part to alpha exactly 0, because SmoothDamp only comes near it.
            c.a = 0;
            nextShootParts[i].color = c;
            i++;
        }

        OffNextShootIndicator();
    }

    /// <summary>
    /// Sets the text to "00", hides the reload view and shows freeScope again. It is also the last
    /// step of StartReloadIndicator.
    /// </summary>
    public void OffReloadIndicator()
    {
        reloadText.text = string.Format("{0:00}", 0.0f);
        reloadText.Commit();
        reloadIndicator.SetActive(false);
        freeScope.SetActive(true);
    }

    public void OffNextShootIndicator()
    {
        nextShootIndicator.SetActive(false);
    }

    void Update()
    {
        healthProgressBar.Value = enemyHealth;
    }

    // Use this for initialization
    void Start()
    {
        guicamera = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        hitMarkerAnimator = HudBridge.instance.hitMarker.GetComponent<Animator>();
        SetupScopeShadows();

        // Red aim needs three things, all fixed once at Start: an active sight at stage 5 or
        // higher, the server flag, and an assigned enemyObj. A missing sight counts as false.
        WeaponPartStage current_sight = Weapons.GetActiveWeapon().GetActiveStage(WeaponPart.WeaponPartType.sight);
        bool is_elite = (current_sight != null) ? (current_sight.stage >= 5) : false;

        show_red_aim  = is_elite && ServerData.SCOPE_RED_AIM && (enemyObj != null);
    }

    public void ShowHitMarker()
    {
        hitMarkerAnimator.Play("HitMarker");
    }

    public void ResetHitMarker()
    {
        hitMarkerAnimator.Play("Wait");
    }

    private void SetupScopeShadows()
    {
        // Floor and Ceil round the extents outward to whole units. For example, an xMin of -512.3
        // becomes -513.
        float xMin = Mathf.Floor(guicamera.ScreenExtents.xMin);
        float xMax = Mathf.Ceil(guicamera.ScreenExtents.xMax);
        float yMin = Mathf.Floor(guicamera.ScreenExtents.yMin);
        float yMax = Mathf.Ceil(guicamera.ScreenExtents.yMax);
        // Each corner sprite sits at its screen corner, and its dimensions are that corner's
        // coordinates. All four sprites take their z from UpLeft.
        scopeShadow.UpLeft.transform.localPosition = new Vector3(xMin, yMax, scopeShadow.UpLeft.transform.localPosition.z);
        scopeShadow.UpLeft.dimensions = new Vector2(xMin, yMax);
        scopeShadow.UpRight.transform.localPosition = new Vector3(xMax, yMax, scopeShadow.UpLeft.transform.localPosition.z);
        scopeShadow.UpRight.dimensions = new Vector2(xMax, yMax);
        scopeShadow.DownLeft.transform.localPosition = new Vector3(xMin, yMin, scopeShadow.UpLeft.transform.localPosition.z);
        scopeShadow.DownLeft.dimensions = new Vector2(xMin, yMin);
        scopeShadow.DownRight.transform.localPosition = new Vector3(xMax, yMin, scopeShadow.UpLeft.transform.localPosition.z);
        scopeShadow.DownRight.dimensions = new Vector2(xMax, yMin);
    }

    /// <summary>
    /// Sets spot on every vision controller, and only changes an object's active state when it
    /// differs from flag.
    /// </summary>
    public void SetEnemyHealthVisiblity(bool flag)
    {
        for (int i = 0; i < vcc.Length; i++)
        {
            vcc[i].spot = flag;
        }

        if (enemyHealthObj.activeSelf != flag)
        {
            enemyHealthObj.SetActive(flag);
        }

        // show_red_aim is checked first and implies an assigned enemyObj, so enemyObj is only read
        // when it exists.
        if (show_red_aim && (enemyObj.activeSelf != flag))
        {
            enemyObj.SetActive(flag);
        }
    }
}
