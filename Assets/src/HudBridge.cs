/*
 * Acts as the single access point for the in-game HUD. Awake registers the instance and finds the
 * timer background. Start replaces the placeholder scope with a prefab chosen from the active
 * weapon and its installed parts. Other game code then pushes timer, vision, bullet and zoom
 * values through the public update methods, which read the current scope on every call. Any scope
 * reference taken before Start goes stale once the scope is replaced. The game UI is hidden by
 * moving it far off-screen instead of deactivating it.
 */
using UnityEngine;
using System;

public class HudBridge : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so instance is null outside that lifetime. If several
    /// HudBridge objects exist, the last one to run Awake wins.
    /// </summary>
    private static HudBridge _instance = null;

    public GameObject areaMarkerNumber;

    [SerializeField]
    private tk2dTextMesh visionCountMesh;

    [SerializeField]
    private tk2dTextMesh bulletCountMeshCustom;

    [SerializeField]
    private tk2dTextMesh timerMesh;

    private Animator timerAnimator;

    [HideInInspector]
    public tk2dSlicedSprite timerBack;

    [SerializeField]
    private GameObject gameUI;

    private GameObject warNodes;
    public GameScope scope;

    public GameObject hitMarker;

    public bool scopeActive;


    public static HudBridge instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // singleton
        _instance = this;


        // The timer background is the first sliced sprite found under the timer mesh's parent.
        timerBack = ((GameObject)timerMesh.transform.parent.gameObject).GetComponentInChildren<tk2dSlicedSprite>();
    }

    void OnDestroy()
    {
        _instance = null;
    }

    // Use this for initialization
    void Start()
    {

        // Searching inactive children too means a disabled placeholder scope is still found.
        // LoadScope needs it for its parent and local position.
        scope = GetComponentInChildren<GameScope>(true);

        timerAnimator = timerMesh.GetComponent<Animator>();

        var weapon = Weapons.GetActiveWeapon();

        // The CheckInstall callback sets smart when a reported installed part is of the smart
        // type. The prefab choice below reads smart only after CheckInstall returns.
        bool smart = false;
        weapon.CheckInstall((part, stage) =>
        {
            if (part.part == WeaponPart.WeaponPartType.smart)
            {
                smart = true;
            }
        });

        // Weapons with a smart part map to dedicated prefabs, and FT92, TAC50 and SR25H share the
        // TRAC300 scope. Any other weapon type falls back to the plain Scope prefab.
        if (smart)
        {
            switch (weapon.type)
            {
                case Weapon.TYPE.ORSIS_2:
                    LoadScope("Scope_ORSIS2");
                    break;
                case Weapon.TYPE.SR502:
                    LoadScope("Scope_DSR502");
                    break;
                case Weapon.TYPE.FT92:
                case Weapon.TYPE.TAC50:
                case Weapon.TYPE.SR25H:
                    LoadScope("Scope_TRAC300");
                    break;
                default:
                    LoadScope("Scope");
                    break;
            }
        }
        else
        {
            switch (weapon.type)
            {
                case Weapon.TYPE.PSG1:
                    LoadScope("Scope_PSG1");
                    break;
                default:
                    LoadScope("Scope");
                    break;
            }
        }
    }

    private void LoadScope(string name)
    {
        // The parent and local position are captured before the old scope is destroyed, so the new
        // prefab takes the old one's place in the hierarchy.
        Transform parantScope = scope.transform.parent;
        Vector3 localPosScope = scope.transform.localPosition;

        // DestroyImmediate removes the old scope at once, so the parent never holds two scopes at
        // the same time.
        DestroyImmediate(scope.gameObject);

        scope = GameNetworkIndicator.LoadPrefab<GameScope>(name);

        // Inline styling lets the nickname text use tk2d inline colour codes.
        scope.nicknameMesh.inlineStyling = true;

        scope.transform.parent = parantScope;
        scope.transform.localPosition = localPosScope;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateTimerMesh(DateTime dateTime)
    {
        // Only minutes and seconds are shown, each padded to two digits. Hours are dropped, so
        // 1:05:07 displays as 05:07.
        timerMesh.text = string.Format("{0:00}", dateTime.Minute) + ":" + string.Format("{0:00}", dateTime.Second);
    }

    public void AnimateTimerMesh(string color)
    {
        // The tick animation fires for every colour. "yellow" and "red" recolour the timer, and
        // "red_sound" also plays the sniper-detected sound. Any other string only ticks and keeps
        // the current colour.
        timerAnimator.SetTrigger("tick");

        if (color == "yellow")
        {
            timerMesh.color = new Color32(255, 180, 0, 255);
        }
        else if (color == "red")
        {
            timerMesh.color = new Color32(255, 0, 0, 255);
        }
        else if (color == "red_sound")
        {
            Sounds.game.PlaySound("sniper_detected");

            timerMesh.color = new Color32(255, 0, 0, 255);
        }
    }

    public void StopAnimateTimerMesh()
    {
        // Resets the timer to white. The custom skin uses alpha 154, matching HudSkinText.
        if (HudSkin.current == HudSkin.Skin.standart)
        {
            timerMesh.color = new Color32(255, 255, 255, 255);
        }
        else
        {
            timerMesh.color = new Color32(255, 255, 255, 154);
        }
    }

    public void UpdateVisionMesh(int count)
    {
        visionCountMesh.text = count.ToString();
    }

    public void UpdateBulletsMesh(int bulletCount)
    {
        // Pads to two digits, so 7 becomes "07". The scope's counter copies the same string.
        bulletCountMeshCustom.text = string.Format("{0:00}", bulletCount);
        scope.bulletCountMesh.text = this.bulletCountMeshCustom.text;
    }

    public void UpdateZoom(float value, float textValue)
    {
        // Mathf.Lerp clamps value to 0–1 and maps it into zoomLimits. Rotor scopes rotate the bar
        // by that many degrees about Z; other scopes slide the button vertically. With limits
        // 0..90, a value of 0.5 gives 45.
        switch (scope.zoomType)
        {
            case GameScope.ZoomType.Rotor:
                scope.zoomBar.localRotation = Quaternion.AngleAxis(Mathf.Lerp(scope.zoomLimits.min, scope.zoomLimits.max, value), Vector3.forward);
                break;

            default:
                scope.zoomButton.transform.localPosition = new Vector3(0, Mathf.Lerp(scope.zoomLimits.min, scope.zoomLimits.max, value), 0);
                break;
        }

        // The "00" format rounds the float to a whole number with at least two digits, so 4.6 is
        // shown as X05.
        scope.zoomValueMesh.text = "X" + string.Format("{0:00}", textValue);
    }

    public void OnScopeSwitch(bool isOn)
    {
        scopeActive = isOn;

        // Switching the scope on or off also resets ScopeButton's ShootOutZoomCount.
        ScopeButton.ShootOutZoomCount = 0;
    }

    public void HideGameUI()
    {
        // The game UI is moved 30000 units along x rather than deactivated, so its components keep
        // running. ShowGameUI moves it back to the origin.
        gameUI.transform.localPosition = new Vector3(30000, 0, 0);
    }

    public void ShowGameUI()
    {
        gameUI.transform.localPosition = new Vector3(0, 0, 0);
    }

}
