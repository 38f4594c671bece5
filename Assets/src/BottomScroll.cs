/*
 * Drives a horizontal strip of menu buttons along the bottom of the screen, either as fixed cells
 * or as an endless carousel read through a central selector. Init gathers the template buttons
 * once and hides them. Reload then clones the ones that pass the ownership filters, lays them out
 * in equal cells and, in selector mode, wraps them in one copy before and one after. Update turns
 * mouse or touch drags into a horizontal offset, snaps it to whole cells, wraps the offset when it
 * drifts a full set away, and raises OnPoseChange for the element under the selector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BottomScroll : MonoBehaviour
{
    /// <summary>
    /// Receives the element that is now under the selector; it is not raised for placeholder
    /// elements whose name contains "EmptyBtn".
    /// </summary>
    public delegate void OnPoseChangeDelegate(Transform element);

    /// <summary>
    /// Update reads this state each frame: idle waits for a drag, touching follows the pointer,
    /// gotopose eases toward the cell for pose, and setpose jumps straight to it.
    /// </summary>
    private enum States
    {
        idle = 0,
        touching = 1,
        gotopose = 2,
        setpose = 3
    }

    public BottomScroll.OnPoseChangeDelegate OnPoseChange;

    [HideInInspector]
    public float offset;

    public bool useSelector;

    public GameObject separator;

    public tk2dSlicedSprite border;

    public GameObject selector;

    public float switchSpeed;

    public string selectorSound;

    private tk2dCamera guicamera;

    private float sectorWidth;

    private GameObject[] separators;

    /// <summary>
    /// Live clones laid out by Reload. In selector mode this holds three equal sets, and the middle
    /// set is the starting one.
    /// </summary>
    public Transform[] elements;

    /// <summary>
    /// Inactive template buttons collected by Init. Reload clones these and never destroys them
    /// itself.
    /// </summary>
    public Transform[] original;

    private float oldoffset;

    private Animator selectorAnimator;

    private tk2dUITouch scrollTouch;

    private Touch scrollTouchUnity;

    /// <summary>
    /// Index into elements of the cell under the selector. The selector sits two cells in from the
    /// left, which is why every offset/pose conversion uses "+ 2".
    /// </summary>
    private int pose;

    /// <summary>
    /// Pose the wrap check in Update measures against. It is set in Reload and otherwise only
    /// written back to itself, so it stays at the pose of the starting layout.
    /// </summary>
    private int oldPose;

    private BottomScroll.States state;

    private int elemetnsLength;

    private Vector3 clickPosition;

    /// <summary>
    /// Pose last reported through OnPoseChange. The sentinel -99999 forces a report on the next
    /// Update.
    /// </summary>
    private float changePose;

    /// <summary>
    /// Set while a programmatic jump is running. It blocks drags, clicks and ChangePose steps until
    /// gotopose settles.
    /// </summary>
    private bool goToElementFlag;

    private bool isInited;

    private Vector2 positionTouchOnScreen;

    private Vector2 screenSize;

    [HideInInspector]
    public Vector2 addSensitivityViaScreen;

    [HideInInspector]
    public Vector2 addSensitivity;

    private Vector2 addToAddSensitivityViaScreen;

    private Vector2 deltaPosition;

    public float leftOffset;

    public int visibleCells = 5;

    /// <summary>
    /// Finger or pointer id of the press that started on the selector, or -1 when nothing is
    /// pressed.
    /// </summary>
    private int scrollFingerId = -1;

    /// <summary>
    /// Velocity storage for Mathf.SmoothDamp; only slot 1 is used.
    /// </summary>
    private float[] velo = new float[10];

    [SerializeField]
    private bool m_SearchElementsInHierarchy = true;

    private Vector2 minScreenSize = new Vector2(800f, 400f);

    private Vector2 maxScreenSize = new Vector2(2560f, 1600f);

    public Vector2 sensitivity = Vector2.one;

    /// <summary>
    /// Disabling the selector's tk2dUIItem stops the down, up and click callbacks, so no drag or
    /// click can start. This has no effect when the selector is not used.
    /// </summary>
    public void LockScroll()
    {
        if (this.useSelector)
        {
            this.selector.GetComponent<tk2dUIItem>().enabled = false;
        }
    }

    public void UnLockScroll()
    {
        if (this.useSelector)
        {
            this.selector.GetComponent<tk2dUIItem>().enabled = true;
        }
    }

    /// <summary>
    /// Mouse axis deltas are small per frame, so on Windows the drag multiplier is raised to 30.
    /// Awake requires selector to carry an Animator and a tk2dCamera instance to exist.
    /// </summary>
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            this.sensitivity = new Vector2(30f, 30f);
        }
        this.selectorAnimator = this.selector.GetComponent<Animator>();
        this.selectorAnimator.StopPlayback();
        this.addSensitivity = new Vector2(2.2f, 2.2f);
        this.addToAddSensitivityViaScreen = new Vector2(0.39f, 0.39f);
        this.addSensitivityViaScreen = Vector2.one;
        this.screenSize = tk2dCamera.Instance.TargetResolution;
    }

    /// <summary>
    /// Records the pressing touch so Update starts reading drag deltas. The press is ignored while
    /// a programmatic jump is still settling.
    /// </summary>
    private void OnSelectorDown(tk2dUIItem btn)
    {
        if (!this.goToElementFlag)
        {
            this.scrollTouch = btn.Touch;
            this.scrollFingerId = this.scrollTouch.fingerId;
        }
    }

    /// <summary>
    /// Releasing ends any drag. A strip left between cells switches to gotopose so Update snaps it
    /// to the nearest cell, and the configured sound is played.
    /// </summary>
    private void OnSelectorUp(tk2dUIItem btn)
    {
        this.scrollFingerId = -1;
        if (this.state == BottomScroll.States.touching)
        {
            this.state = BottomScroll.States.gotopose;
        }
        if (!string.IsNullOrEmpty(this.selectorSound))
        {
            if (this.selectorSound == "click_button")
            {
                Sounds.gameMenu.PlaySound(this.selectorSound);
            }
            else
            {
                Sounds.menu.PlaySound(this.selectorSound);
            }
        }
    }

    /// <summary>
    /// A tap without a drag steps the carousel by the part of the screen that was hit. With xMax =
    /// 10, nearEdge is 2 and farEdge is 6. A tap at x 2..6 moves one cell forward, 6..10 moves two,
    /// and the mirrored negative ranges move back. A tap inside (-2, 2) moves nothing, and gotopose
    /// just re-snaps the current cell.
    /// </summary>
    private void OnSelectorClick(tk2dUIItem btn)
    {
        if (this.state != BottomScroll.States.idle || this.goToElementFlag)
        {
            return;
        }
        this.state = BottomScroll.States.gotopose;
        if (SniperArena.inputType == SniperArena.InputType.mouse)
        {
            this.clickPosition = Input.mousePosition;
        }
        if (SniperArena.inputType == SniperArena.InputType.touch)
        {
            this.clickPosition = new Vector3(this.scrollTouch.position.x, this.scrollTouch.position.y, 0f);
        }
        // Converts the screen point to GUI world space so it can be compared with ScreenExtents.
        this.clickPosition = this.guicamera.GetComponent<Camera>().ScreenToWorldPoint(this.clickPosition);
        float xMax = this.guicamera.ScreenExtents.xMax;
        float nearEdge = xMax - xMax * 80f / 100f;
        float farEdge = xMax - xMax * 40f / 100f;
        if (this.clickPosition.x >= nearEdge && this.clickPosition.x <= farEdge)
        {
            base.StartCoroutine(this.ChangePose(1, true));
        }
        if (this.clickPosition.x >= farEdge && this.clickPosition.x <= xMax)
        {
            base.StartCoroutine(this.ChangePose(2, true));
        }
        if (this.clickPosition.x >= -farEdge && this.clickPosition.x <= -nearEdge)
        {
            base.StartCoroutine(this.ChangePose(1, false));
        }
        if (this.clickPosition.x >= -xMax && this.clickPosition.x <= -farEdge)
        {
            base.StartCoroutine(this.ChangePose(2, false));
        }
    }

    /// <summary>
    /// Changes pose one step per frame, for value frames; mode true counts up and false counts
    /// down. A step is skipped if a programmatic jump is running. Update's gotopose state then
    /// eases the offset toward whatever pose ends up being.
    /// </summary>
    private IEnumerator ChangePose(int value, bool mode)
    {
        for (int i = 0; i < value; i++)
        {
            if (!this.goToElementFlag)
            {
                if (mode)
                {
                    this.pose++;
                }
                else
                {
                    this.pose--;
                }
            }
            yield return 0;
        }
    }

    private void Start()
    {
        this.Init(false);
    }

    /// <summary>
    /// Rebuilds the strip from original. It destroys the previous clones and separators, filters
    /// the templates, clones the survivors under the same parent, and sizes and positions every
    /// cell against the GUI camera.
    /// </summary>
    private void Reload()
    {
        this.elemetnsLength = 0;
        if (this.separators != null)
        {
            foreach (GameObject oldSeparator in this.separators)
            {
                UnityEngine.Object.DestroyImmediate(oldSeparator);
            }
        }
        if (this.elements != null)
        {
            foreach (Transform oldElement in this.elements)
            {
                UnityEngine.Object.DestroyImmediate(oldElement.gameObject);
            }
        }
        Transform empty = null;
        // Hides upgrade entries for items the player does not own, and hides the entries those
        // upgrades replace when they are owned. The helmet and weapon part buttons also drop
        // "smart" parts that do not apply to the active item. Placeholder "EmptyBtn" entries are
        // held back in empty instead of being kept.
        List<Transform> visible = this.original.Where(delegate (Transform t)
        {
            MenuArmoryWeaponButton weaponButton = t.GetComponent<MenuArmoryWeaponButton>();
            if (weaponButton != null)
            {
                if (weaponButton.weaponType == 17 && Weapons.GetOwnedWeaponViaType(17) == null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 18 && Weapons.GetOwnedWeaponViaType(18) == null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 20 && Weapons.GetOwnedWeaponViaType(20) == null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 19 && Weapons.GetOwnedWeaponViaType(19) == null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 11 && Weapons.GetOwnedWeaponViaType(17) != null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 12 && Weapons.GetOwnedWeaponViaType(18) != null)
                {
                    return false;
                }
                if (weaponButton.weaponType == 16 && Weapons.GetOwnedWeaponViaType(20) != null)
                {
                    return false;
                }
            }
            MenuArmoryHelmetsButton helmetButton = t.GetComponent<MenuArmoryHelmetsButton>();
            if (helmetButton != null)
            {
                if (helmetButton.helmetType == 13 && Helmets.GetOwnedHelmetViaType(13) == null)
                {
                    return false;
                }
                if (helmetButton.helmetType == 14 && Helmets.GetOwnedHelmetViaType(14) == null)
                {
                    return false;
                }
                if (helmetButton.helmetType == 10 && Helmets.GetOwnedHelmetViaType(13) != null)
                {
                    return false;
                }
                if (helmetButton.helmetType == 11 && Helmets.GetOwnedHelmetViaType(14) != null)
                {
                    return false;
                }
            }
            MenuUpdHelmetButton updHelmetButton = t.GetComponent<MenuUpdHelmetButton>();
            if (updHelmetButton != null)
            {
                if (updHelmetButton.name.Contains("EmptyBtn"))
                {
                    empty = t;
                    return false;
                }
                Helmet activeHelmet = Helmets.GetActiveHelmet();
                if (updHelmetButton.helmetPart == HelmetPart.HelmetPartType.smart && activeHelmet.GetPart(HelmetPart.HelmetPartType.smart).GetStagesCount() <= 1)
                {
                    return false;
                }
            }
            MenuUpdWeaponButton updWeaponButton = t.GetComponent<MenuUpdWeaponButton>();
            if (updWeaponButton != null)
            {
                if (updWeaponButton.name.Contains("EmptyBtn"))
                {
                    empty = t;
                    return false;
                }
                Weapon activeWeapon = Weapons.GetActiveWeapon();
                if (updWeaponButton.weaponPart == WeaponPart.WeaponPartType.smart && !activeWeapon.IsSmart)
                {
                    return false;
                }
            }
            return true;
        }).ToList();
        // The placeholder is appended only when the real entries cannot fill visibleCells; with 3
        // real entries and 5 visible cells it becomes the 4th.
        if (visible.Count < this.visibleCells && empty != null)
        {
            visible.Add(empty);
        }
        this.elements = new Transform[visible.Count];
        this.elemetnsLength = this.elements.Length;
        for (int i = 0; i < visible.Count; i++)
        {
            Transform source = visible[i];
            this.elements[i] = (Transform)UnityEngine.Object.Instantiate(source, source.position, source.rotation);
            this.elements[i].parent = source.parent;
            this.elements[i].gameObject.SetActive(true);
        }
        this.separator.SetActive(true);
        // Fewer than two cells leaves no layout at all, and the separator template stays active.
        if (this.elemetnsLength < 2)
        {
            Debug.LogWarning("Bottom elements less than 2!");
            return;
        }
        // Builds an endless carousel by surrounding the real clones with two more copies. With 6
        // entries, indices 0..5 and 12..17 are new copies and 6..11 are the clones made above.
        if (this.useSelector)
        {
            Transform[] middle = (Transform[])this.elements.Clone();
            this.elements = new Transform[middle.Length * 3];
            for (int copy = 0; copy < 3; copy++)
            {
                for (int j = 0; j < middle.Length; j++)
                {
                    int index = middle.Length * copy + j;
                    if (copy != 1)
                    {
                        this.elements[index] = (Transform)UnityEngine.Object.Instantiate(middle[j], middle[j].position, middle[j].rotation);
                        this.elements[index].parent = middle[j].parent;
                    }
                    else
                    {
                        this.elements[index] = middle[j];
                    }
                }
            }
            this.elemetnsLength = this.elements.Length;
        }
        this.separators = new GameObject[this.elemetnsLength];
        this.guicamera = tk2dCamera.Instance;
        int cellsOnScreen = this.elemetnsLength;
        if (cellsOnScreen > this.visibleCells)
        {
            cellsOnScreen = this.visibleCells;
        }
        // Cell width splits the usable screen width among the cells that fit at once. With xMax
        // 10, leftOffset 1 and 5 visible cells, it is (20 - 2) / 5 = 3.6.
        this.sectorWidth = (this.guicamera.ScreenExtents.xMax * 2f - this.leftOffset * 2f) / (float)cellsOnScreen;
        // The strip's origin is pinned to the screen's left edge; cells are then placed at local x
        // = leftOffset + i * sectorWidth.
        base.transform.position = new Vector3(this.guicamera.ScreenExtents.xMin, base.transform.position.y, base.transform.position.z);
        if (this.elemetnsLength <= this.visibleCells)
        {
            this.border.dimensions = new Vector2((float)this.elemetnsLength * this.sectorWidth, this.border.dimensions.y);
        }
        else
        {
            this.border.dimensions = new Vector2((float)this.visibleCells * this.sectorWidth, this.border.dimensions.y);
        }
        float borderWidth = this.border.borderTop * 24f;
        // Puts the selector on the third visible cell, index 2, which matches the "+ 2" in every
        // pose formula.
        this.selector.transform.localPosition = new Vector3(this.sectorWidth * 2f - borderWidth, this.selector.transform.localPosition.y, this.selector.transform.localPosition.z);
        foreach (Transform child in this.selector.transform)
        {
            if (child.name == "Pointer")
            {
                foreach (Transform part in child)
                {
                    if (part.name == "Arrow")
                    {
                        part.localPosition = new Vector3((this.sectorWidth + borderWidth) / 2f, part.localPosition.y, part.localPosition.z);
                    }
                    if (part.name == "Line")
                    {
                        tk2dSlicedSprite line = part.GetComponent<tk2dSlicedSprite>();
                        line.dimensions = new Vector2(this.sectorWidth + borderWidth, line.dimensions.y);
                    }
                }
            }
            if (child.name == "Background")
            {
                tk2dSlicedSprite background = child.GetComponent<tk2dSlicedSprite>();
                background.dimensions = new Vector2(this.sectorWidth + borderWidth, background.dimensions.y);
            }
        }
        BoxCollider selectorCollider = this.selector.GetComponent<BoxCollider>();
        selectorCollider.center = new Vector3(this.sectorWidth / 2f, selectorCollider.center.y, selectorCollider.center.z);
        // In selector mode this full-screen-wide collider takes every press on the strip, which is
        // why the per-element colliders are removed below.
        selectorCollider.size = new Vector3(this.guicamera.ScreenExtents.xMax * 2f, selectorCollider.size.y, selectorCollider.size.z);
        for (int i = 0; i < this.elemetnsLength; i++)
        {
            Transform element = this.elements[i];
            element.localPosition = new Vector3(this.leftOffset + this.sectorWidth * (float)i, element.localPosition.y, element.localPosition.z);
            foreach (Transform child in element)
            {
                if (child.name == "Fill")
                {
                    tk2dSlicedSprite fill = child.GetComponent<tk2dSlicedSprite>();
                    Vector3 fillPosition = fill.transform.localPosition;
                    fill.transform.localPosition = new Vector3(fillPosition.x - borderWidth, fillPosition.y, fillPosition.z);
                    fill.dimensions = new Vector2(this.sectorWidth + borderWidth, fill.dimensions.y);
                }
                else
                {
                    child.localPosition = new Vector3(this.sectorWidth / 2f, child.localPosition.y, child.localPosition.z);
                }
            }
            BoxCollider elementCollider = element.GetComponent<BoxCollider>();
            if (!this.useSelector)
            {
                elementCollider.center = new Vector3(this.sectorWidth / 2f, elementCollider.center.y, elementCollider.center.z);
                elementCollider.size = new Vector3(this.sectorWidth, elementCollider.size.y, elementCollider.size.z);
            }
            else if (elementCollider)
            {
                UnityEngine.Object.Destroy(elementCollider);
            }
            // Each separator is placed at the right edge of its cell in the strip's space. It is
            // then reparented to the element, so it moves with that element, and it is kept in
            // separators so the next Reload can destroy it.
            GameObject newSeparator = (GameObject)UnityEngine.Object.Instantiate(this.separator, this.separator.transform.position, this.separator.transform.rotation);
            this.separators[i] = newSeparator;
            newSeparator.transform.parent = base.transform;
            newSeparator.transform.localPosition = new Vector3(newSeparator.transform.localPosition.x, this.border.borderBottom * 24f, newSeparator.transform.localPosition.z);
            newSeparator.transform.localPosition = new Vector3(this.leftOffset + this.sectorWidth * (float)(i + 1), newSeparator.transform.localPosition.y, newSeparator.transform.localPosition.z);
            newSeparator.transform.parent = element;
        }
        // The template separator is only active while it is being cloned.
        this.separator.SetActive(false);
        if (this.useSelector)
        {
            // The carousel needs at least visibleCells real entries per set, or the wrapped copies
            // would show gaps on screen.
            if (this.elemetnsLength / 3 < this.visibleCells)
            {
                Debug.LogError("Useselector but elements less than " + this.visibleCells);
                return;
            }
            // Starts on the middle set. With 6 entries and width 3.6 the offset is -21.6, and pose
            // = 6 + 2 = 8, the middle set's first entry under the selector.
            this.offset = (float)(this.elemetnsLength / 3) * this.sectorWidth * -1f;
            this.oldoffset = 0f;
            this.pose = Mathf.RoundToInt(this.offset / this.sectorWidth) * -1 + 2;
            this.oldPose = this.pose;
            // Forces OnPoseChange to fire for the starting element on the first Update.
            this.changePose = -99999f;
            tk2dUIItem selectorItem = this.selector.GetComponent<tk2dUIItem>();
            // Removing before adding keeps exactly one subscription per handler when Reload runs
            // again; removing a handler that was never added does nothing.
            selectorItem.OnDownUIItem -= this.OnSelectorDown;
            selectorItem.OnUpUIItem -= this.OnSelectorUp;
            selectorItem.OnClickUIItem -= this.OnSelectorClick;
            selectorItem.OnDownUIItem += this.OnSelectorDown;
            selectorItem.OnUpUIItem += this.OnSelectorUp;
            selectorItem.OnClickUIItem += this.OnSelectorClick;
            this.selector.SetActive(false);
        }
        else
        {
            this.selector.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the collection step only on the first call, or on a reload when a BottomItemsController
    /// is attached. It then always rebuilds through Reload. A second call without reload does
    /// nothing.
    /// </summary>
    public void Init(bool reload = false)
    {
        if (this.isInited && !reload)
        {
            return;
        }
        if (!this.isInited || base.GetComponent<BottomItemsController>() != null)
        {
            this.elemetnsLength = 0;
            foreach (Transform child in base.transform)
            {
                if (child.tag == "BottomBtn")
                {
                    this.elemetnsLength++;
                }
            }
            // Collects direct children tagged "BottomBtn" in hierarchy order. When the search is
            // off, elements must already hold the templates.
            if (this.m_SearchElementsInHierarchy && this.elemetnsLength > 0)
            {
                this.elements = new Transform[this.elemetnsLength];
                int count = 0;
                foreach (Transform child in base.transform)
                {
                    if (child.tag == "BottomBtn")
                    {
                        this.elements[count] = child;
                        count++;
                    }
                }
            }
            BottomItemsController controller = base.GetComponent<BottomItemsController>();
            // With a controller, the scene's buttons and any previous templates are destroyed, and
            // the controller supplies the template list instead.
            if (controller != null)
            {
                foreach (Transform item in this.original)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
                foreach (Transform item in this.elements)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
                this.elements = controller.GetElements();
            }
            this.original = (Transform[])this.elements.Clone();
            foreach (Transform item in this.original)
            {
                item.gameObject.SetActive(false);
            }
            this.isInited = true;
            // Clearing elements keeps Reload from destroying the templates that were just stored
            // in original.
            this.elements = null;
        }
        this.Reload();
    }

    /// <summary>
    /// Each time the strip is shown, the selector's show animation is started after a short delay.
    /// </summary>
    private void OnEnable()
    {
        if (this.useSelector)
        {
            base.StartCoroutine(this.StopAnimator());
        }
    }

    /// <summary>
    /// Hides the selector and resets changePose, so the element under the selector is reported
    /// again after re-enabling. Any exception thrown here is caught and ignored.
    /// </summary>
    private void OnDisable()
    {
        try
        {
            this.selectorAnimator.Play("Stop");
            base.StopCoroutine("StopAnimator");
            this.changePose = -99999f;
            this.selectorAnimator.enabled = false;
            this.selector.SetActive(false);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Waits 0.175 s, then shows the selector and plays "Show". After 0.5 s it plays "Stop" and
    /// disables the animator again.
    /// </summary>
    private IEnumerator StopAnimator()
    {
        yield return new WaitForSeconds(0.175f);
        this.selector.SetActive(true);
        this.selectorAnimator.enabled = true;
        this.selectorAnimator.Play("Show");
        yield return new WaitForSeconds(0.5f);
        this.selectorAnimator.Play("Stop");
        this.selectorAnimator.enabled = false;
    }

    /// <summary>
    /// In selector mode this may return a copy from the outer sets rather than a middle-set clone.
    /// </summary>
    public Transform GetSelectedElement()
    {
        return this.elements[this.pose];
    }

    /// <summary>
    /// The index is taken across all three sets, and Update then eases there in gotopose. An
    /// element that is not in elements gives -1.
    /// </summary>
    public void GoToElement(Transform ele)
    {
        this.pose = Array.IndexOf<Transform>(this.elements, ele);
        this.state = BottomScroll.States.gotopose;
        this.goToElementFlag = true;
    }

    /// <summary>
    /// Maps an index within one set onto the middle set. With 18 elements, index 2 becomes pose 8.
    /// </summary>
    public void GoToElement(int index)
    {
        this.pose = index + this.elements.Length / 3;
        this.state = BottomScroll.States.gotopose;
        this.goToElementFlag = true;
    }

    /// <summary>
    /// Rebuilds first, so ownership changes are reflected. The first match is always in the first
    /// set, and adding one set's length moves it to the middle. If nothing matches, the first entry
    /// is used. Every element must carry MenuArmoryWeaponButton.
    /// </summary>
    public void GoToWeaponElement(int weaponType)
    {
        this.Init(true);
        int index = 0;
        foreach (Transform element in this.elements)
        {
            if (element.GetComponent<MenuArmoryWeaponButton>().weaponType == weaponType)
            {
                index = Array.IndexOf<Transform>(this.elements, element);
                break;
            }
        }
        this.pose = index + this.elements.Length / 3;
        this.state = BottomScroll.States.gotopose;
        this.goToElementFlag = true;
    }

    /// <summary>
    /// Same lookup as the weapon version, but it does not rebuild and it matches on
    /// MenuTuningBtn.tuningType.
    /// </summary>
    public void GoToCamoElement(int weaponCamoType)
    {
        this.Init(false);
        int index = 0;
        foreach (Transform element in this.elements)
        {
            if (element.GetComponent<MenuTuningBtn>().tuningType == weaponCamoType)
            {
                index = Array.IndexOf<Transform>(this.elements, element);
                break;
            }
        }
        this.pose = index + this.elements.Length / 3;
        this.state = BottomScroll.States.gotopose;
        this.goToElementFlag = true;
    }

    public void GoToHelmetElement(int helmetType)
    {
        this.Init(true);
        int index = 0;
        foreach (Transform element in this.elements)
        {
            if (element.GetComponent<MenuArmoryHelmetsButton>().helmetType == helmetType)
            {
                index = Array.IndexOf<Transform>(this.elements, element);
                break;
            }
        }
        this.pose = index + this.elements.Length / 3;
        if (helmetType == 0)
        {
            if (SniperArena.APP_DEBUGMODE)
            {
                Debug.LogWarning("Somthing in bottom scroll");
            }
            this.pose = 8;
        }
        this.state = BottomScroll.States.gotopose;
        this.goToElementFlag = true;
    }

    /// <summary>
    /// Maps the target resolution linearly from the largest size (0) to the smallest (1), clamped
    /// to [0.39, 1]. Width 1680 gives (1680 - 2560) / (800 - 2560) = 0.5, width 2560 gives 0 and is
    /// raised to 0.39, and width 640 gives 1.09 and is capped at 1.
    /// </summary>
    public void SetAddSensetivityViaScreen()
    {
        this.addSensitivityViaScreen.x = (this.screenSize.x - this.maxScreenSize.x) / (this.minScreenSize.x - this.maxScreenSize.x);
        this.addSensitivityViaScreen.y = (this.screenSize.y - this.maxScreenSize.y) / (this.minScreenSize.y - this.maxScreenSize.y);
        if (this.addSensitivityViaScreen.x > 1f)
        {
            this.addSensitivityViaScreen.x = 1f;
        }
        if (this.addSensitivityViaScreen.y > 1f)
        {
            this.addSensitivityViaScreen.y = 1f;
        }
        if (this.addSensitivityViaScreen.x < this.addToAddSensitivityViaScreen.x)
        {
            this.addSensitivityViaScreen.x = this.addToAddSensitivityViaScreen.x;
        }
        if (this.addSensitivityViaScreen.y < this.addToAddSensitivityViaScreen.y)
        {
            this.addSensitivityViaScreen.y = this.addToAddSensitivityViaScreen.y;
        }
    }

    /// <summary>
    /// Runs only in selector mode. Drag input updates offset and pose, then the gotopose and
    /// setpose states settle on a cell. Next come the wrap check and the pose report, and last the
    /// offset change is applied to the transforms.
    /// </summary>
    private void Update()
    {
        if (!this.useSelector)
        {
            return;
        }
        if (this.scrollFingerId != -1 && !this.goToElementFlag)
        {
            float delta = 0f;
            if (SniperArena.inputType == SniperArena.InputType.mouse)
            {
                if (tk2dUIManager.Instance.InputEnabled)
                {
                    delta = Input.GetAxis("Mouse X") * this.sensitivity.x;
                }
            }
            else if (SniperArena.inputType == SniperArena.InputType.touch)
            {
                // Touch delta is the finger's x movement since the previous frame, scaled by
                // sensitivity, the fixed 2.2 boost and the screen-size factor. The first frame of
                // a drag has no previous position and contributes 0.
                if (this.scrollFingerId != -1)
                {
                    foreach (Touch touch in Input.touches)
                    {
                        if (this.scrollFingerId == touch.fingerId)
                        {
                            this.scrollTouchUnity = touch;
                            break;
                        }
                    }
                    this.SetAddSensetivityViaScreen();
                    if (this.positionTouchOnScreen != Vector2.zero)
                    {
                        this.deltaPosition = this.positionTouchOnScreen - this.scrollTouchUnity.position;
                        this.deltaPosition.x *= -1f;
                        this.deltaPosition.y *= -1f;
                        delta = this.deltaPosition.x * this.sensitivity.x * this.addSensitivity.x * this.addSensitivityViaScreen.x;
                    }
                    this.positionTouchOnScreen = this.scrollTouchUnity.position;
                }
                else
                {
                    this.positionTouchOnScreen = Vector2.zero;
                    delta = 0f;
                }
            }
            // A press only becomes a drag after real movement: more than 0.2 units of mouse
            // motion, or a Moved touch phase. Until then a release is treated as a click.
            if (this.state == BottomScroll.States.idle)
            {
                if (SniperArena.inputType == SniperArena.InputType.mouse && Mathf.Abs(delta) > 0.2f)
                {
                    this.state = BottomScroll.States.touching;
                }
                if (SniperArena.inputType == SniperArena.InputType.touch && this.scrollTouchUnity.phase == TouchPhase.Moved)
                {
                    this.state = BottomScroll.States.touching;
                }
            }
            if (this.state == BottomScroll.States.touching)
            {
                this.offset += delta;
                // Converts offset to the nearest cell. With offset -21.6 and width 3.6 this gives
                // round(-6) * -1 + 2 = 8.
                this.pose = Mathf.RoundToInt(this.offset / this.sectorWidth) * -1 + 2;
            }
        }
        if (this.state == BottomScroll.States.gotopose)
        {
            float target = this.sectorWidth * ((float)(this.pose - 2) * -1f);
            this.offset = Mathf.SmoothDamp(this.offset, target, ref this.velo[1], this.switchSpeed * Time.deltaTime);
            // The comparison uses magnitudes, so the strip settles once it is within 1 unit of the
            // target.
            if (Mathf.Abs(Mathf.Abs(this.offset) - Mathf.Abs(target)) <= 1f)
            {
                this.offset = target;
                this.state = BottomScroll.States.idle;
                this.goToElementFlag = false;
            }
        }
        if (this.state == BottomScroll.States.setpose)
        {
            this.offset = this.sectorWidth * ((float)(this.pose - 2) * -1f);
            this.state = BottomScroll.States.idle;
            this.goToElementFlag = false;
        }
        // Once pose is a whole set away from oldPose, the offset is moved back by one set. The
        // copies are identical, so the view does not change. With 6 per set and oldPose 8,
        // reaching pose 14 adds 21.6 to the offset and restores pose 8.
        if (Mathf.Abs(this.pose - this.oldPose) >= this.elemetnsLength / 3)
        {
            if (this.pose - this.oldPose < 0)
            {
                this.offset -= (float)(this.elemetnsLength / 3) * this.sectorWidth;
                this.pose = this.oldPose;
            }
            if (this.pose - this.oldPose > 0)
            {
                this.offset += (float)(this.elemetnsLength / 3) * this.sectorWidth;
                this.pose = this.oldPose;
            }
            this.oldPose = this.pose;
        }
        // Reports each change of cell once. On a placeholder the report is skipped and the strip
        // steps one more cell in the direction it was moving. changePose is left unchanged, so the
        // check runs again on the next frame.
        if (Mathf.Abs((float)this.pose - this.changePose) >= 1f)
        {
            bool isEmpty = this.elements[this.pose].name.Contains("EmptyBtn");
            if (!isEmpty && this.OnPoseChange != null)
            {
                this.OnPoseChange(this.elements[this.pose]);
            }
            if (isEmpty)
            {
                this.state = BottomScroll.States.gotopose;
                base.StartCoroutine(this.ChangePose(1, (float)this.pose - this.changePose > 0f));
            }
            else
            {
                this.changePose = (float)this.pose;
            }
        }
        // Moves the strip by the change in offset. The border and selector are shifted the
        // opposite way in their own local space.
        if (this.offset != this.oldoffset)
        {
            float shift = this.offset - this.oldoffset;
            base.transform.localPosition = new Vector3(base.transform.localPosition.x + shift, base.transform.localPosition.y, base.transform.localPosition.z);
            this.border.transform.localPosition = new Vector3(this.border.transform.localPosition.x - shift, this.border.transform.localPosition.y, this.border.transform.localPosition.z);
            this.selector.transform.localPosition = new Vector3(this.selector.transform.localPosition.x - shift, this.selector.transform.localPosition.y, this.selector.transform.localPosition.z);
        }
        this.oldoffset = this.offset;
    }

    /// <summary>
    /// Asks each NewOpenItemLabel under the strip in turn and stops at the first one whose
    /// CheckAndGo returns true. Nothing happens while the strip is inactive.
    /// </summary>
    public void FindNewItemAndGo()
    {
        if (base.isActiveAndEnabled)
        {
            NewOpenItemLabel[] labels = base.GetComponentsInChildren<NewOpenItemLabel>();
            foreach (NewOpenItemLabel label in labels)
            {
                if (label.CheckAndGo())
                {
                    break;
                }
            }
        }
    }
}

/// <summary>
/// Registers this transform as the bullet spawn point on the GameEnemy at the root of its
/// hierarchy. The root must have that component.
/// </summary>
public class BulletSpawn : MonoBehaviour
{
    private void Start()
    {
        base.transform.root.GetComponent<GameEnemy>().bulletSpawn = base.transform;
    }
}
