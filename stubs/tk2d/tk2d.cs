// Stand-in for 2D Toolkit (vendor UI toolkit, absent): the members the game calls. Text meshes, sprites,
// sliced sprites, masks, cameras, anchors, scroll areas, bars and inputs hold their values; nothing is
// drawn. tk2dUIItem raises its events on SimulateClick (the game's call) and Click (the host's press).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))] // as in 2D Toolkit: drawn by the object's renderer
public class tk2dTextMesh : MonoBehaviour
{
    string txt = "";
    Color col = Color.white;
    public string text { get { return txt; } set { value = value ?? ""; if (txt == value) return; txt = value; OnTextChange?.Invoke(); } }
    public Color color { get { return col; } set { if (col == value) return; col = value; OnColorChange?.Invoke(); } }
    public Vector3 scale { get; set; } = Vector3.one;
    public int maxChars { get; set; } = 16;
    public TextAnchor anchor { get; set; }
    public bool formatting { get; set; }
    public bool inlineStyling { get; set; }
    public float wordWrapWidth { get; set; }
    public event Action OnTextChange, OnColorChange;
    public void Commit() { }
    /// <summary>No font metrics: a fixed 20x32 cell a character.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string s) { return new Bounds(Vector3.zero, new Vector3((s ?? "").Length * 20 * scale.x, 32 * scale.y, 0)); }
}

public class tk2dSpriteDefinition { public string name; }

/// <summary>Sprite names by id; a name not known yet gets the next id (its art is a blank placeholder).</summary>
public class tk2dSpriteCollectionData : UnityEngine.Object
{
    internal static readonly tk2dSpriteCollectionData Default = new tk2dSpriteCollectionData();
    readonly List<string> names = new List<string> { "" }; // id 0: a sprite not named
    public int GetSpriteIdByName(string n) { int i = names.IndexOf(n ?? ""); if (i < 0) { i = names.Count; names.Add(n ?? ""); } return i; }
    internal string Name(int id) { return id >= 0 && id < names.Count ? names[id] : ""; }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { MiddleCenter }
    tk2dSpriteCollectionData coll;
    public tk2dSpriteCollectionData Collection { get { return coll ?? tk2dSpriteCollectionData.Default; } set { coll = value; } }
    public int spriteId { get; set; }
    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = Collection.Name(spriteId) }; } }
    public int GetSpriteIdByName(string name) { return Collection.GetSpriteIdByName(name); }
    public void SetSprite(string name) { spriteId = GetSpriteIdByName(name); }
    public void SetSprite(tk2dSpriteCollectionData collection, int id) { Collection = collection; spriteId = id; }
    public Bounds GetBounds() { var d = this is tk2dSlicedSprite s ? s.dimensions : Vector2.zero; return new Bounds(Vector3.zero, new Vector3(d.x * scale.x, d.y * scale.y, 0)); }
    public void Build() { }
}

public class tk2dSprite : tk2dBaseSprite
{
    public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
    {
        var go = new GameObject(texture ? texture.name : "Sprite");
        go.AddComponent<tk2dSprite>().SetSprite(go.name);
        return go;
    }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions { get; set; } = new Vector2(50, 50);
    public float borderLeft, borderRight, borderTop, borderBottom;
    public void SetBorder(float left, float bottom, float right, float top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }
}

public class tk2dSpriteCollectionSize { public static tk2dSpriteCollectionSize ForTk2dCamera() { return new tk2dSpriteCollectionSize(); } }

public class tk2dSpriteFromTexture : MonoBehaviour
{
    public void Create(tk2dSpriteCollectionSize size, Texture2D texture, tk2dBaseSprite.Anchor anchor)
    {
        var s = GetComponent<tk2dBaseSprite>() ?? gameObject.AddComponent<tk2dSprite>();
        s.SetSprite(texture ? texture.name : "");
    }
}

public class tk2dFontData : MonoBehaviour { }

public static class tk2dSystem { public static string CurrentPlatform { get; set; } = ""; }

public static class tk2dUITime { public static float deltaTime { get { return Time.unscaledDeltaTime; } } }

public struct tk2dUITouch { public int fingerId; public Vector2 position; }

public class tk2dCamera : MonoBehaviour
{
    static tk2dCamera inst;
    /// <summary>The scene's tk2dCamera (set in Awake; found if asked before).</summary>
    public static tk2dCamera Instance { get { return inst ? inst : inst = FindObjectOfType<tk2dCamera>(); } }
    void Awake() { inst = this; }
    public Vector2 TargetResolution { get; set; } = new Vector2(1280, 720);
    public Rect ScreenExtents { get { var r = TargetResolution; return new Rect(-r.x / 2, -r.y / 2, r.x, r.y); } }
    public Camera ScreenCamera { get { return tk2dUICamera.Host(this); } }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
    public Vector2 AnchorOffsetPixels { get; set; }
}

public class tk2dUICamera : MonoBehaviour
{
    internal static Camera Host(Component c) { return c.GetComponent<Camera>() ?? c.gameObject.AddComponent<Camera>(); }
    public Camera HostCamera { get { return Host(this); } }
    void OnEnable() { tk2dUIManager.allCameras.Add(this); }
    void OnDisable() { tk2dUIManager.allCameras.Remove(this); }
}

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager inst;
    /// <summary>The scene's manager, made if there is none (as tk2d does).</summary>
    public static tk2dUIManager Instance { get { return inst ? inst : inst = FindObjectOfType<tk2dUIManager>() ?? new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>(); } }
    public static readonly List<tk2dUICamera> allCameras = new List<tk2dUICamera>();
    public bool InputEnabled { get; set; } = true;
    public tk2dUIItem PressedUIItem { get; private set; }
    public tk2dUIItem[] PressedUIItems { get; private set; } = new tk2dUIItem[0];
    public event Action OnAnyPress;
    public event Action<float> OnScrollWheelChange;
    /// <summary>A press begins on the item (null: it ended).</summary>
    internal void Press(tk2dUIItem item)
    {
        PressedUIItem = item; PressedUIItems = item ? new[] { item } : new tk2dUIItem[0];
        if (item) OnAnyPress?.Invoke();
    }
    /// <summary>Host: the mouse wheel turned.</summary>
    public void SimulateScrollWheel(float change) { OnScrollWheelChange?.Invoke(change); }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick, OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "", SendMessageOnReleaseMethodName = "";
    public tk2dUITouch Touch { get; private set; }

    /// <summary>A press and release on the item: down, up, click, release, each with its SendMessage.</summary>
    public void SimulateClick()
    {
        Touch = new tk2dUITouch { fingerId = 9999, position = Input.mousePosition };
        OnDown?.Invoke(); OnDownUIItem?.Invoke(this); Send(SendMessageOnDownMethodName);
        OnUp?.Invoke(); OnUpUIItem?.Invoke(this); Send(SendMessageOnUpMethodName);
        OnClick?.Invoke(); OnClickUIItem?.Invoke(this); Send(SendMessageOnClickMethodName);
        OnRelease?.Invoke(); OnReleaseUIItem?.Invoke(this); Send(SendMessageOnReleaseMethodName);
    }
    void Send(string method) { if (sendMessageTarget && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver); }

    /// <summary>Host: the player taps the item. Only an active, enabled item with input on takes it; an exception is logged.</summary>
    public bool Click()
    {
        var ui = tk2dUIManager.Instance;
        if (!isActiveAndEnabled || !ui.InputEnabled || GetComponent<Collider>() is Collider c && !c.enabled) return false; // a switched-off collider takes no touch
        try { ui.Press(this); SimulateClick(); }
        catch (Exception e) { Debug.LogException(e); }
        finally { ui.Press(null); }
        return true;
    }
}

static class tk2dPart
{
    /// <summary>A part the scene would have set: a blank child made on first use.</summary>
    internal static GameObject Child(Component owner, string name) { var g = new GameObject(name); g.transform.SetParent(owner.transform, false); return g; }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    GameObject content;
    tk2dUIItem background;
    float val;
    public GameObject contentContainer { get { return content ? content : content = tk2dPart.Child(this, "Content"); } set { content = value; } }
    public tk2dUIItem backgroundUIItem { get { return background ? background : background = tk2dPart.Child(this, "Background").AddComponent<tk2dUIItem>(); } set { background = value; } }
    public float ContentLength { get; set; }
    public float VisibleAreaLength { get; set; }
    public float Value { get { return val; } set { value = Mathf.Clamp01(value); if (val == value) return; val = value; OnScroll?.Invoke(this); } }
    public event Action<tk2dUIScrollableArea> OnScroll, OnScrollEnd;
    public void SetScrollPercentWithoutEvent(float v) { val = Mathf.Clamp01(v); }
    /// <summary>No meshes: the span of the content's children along y.</summary>
    public float MeasureContentLength()
    {
        var ys = contentContainer.transform.Cast<Transform>().Select(t => t.localPosition.y).ToList();
        return ys.Count == 0 ? 0 : ys.Max() - ys.Min();
    }
    /// <summary>Host: the player drags the area to a value and lets go.</summary>
    public void ScrollTo(float value) { Value = value; OnScrollEnd?.Invoke(this); }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public float scrollBarLength;
    /// <summary>Host: the player drags the thumb along the bar by that many pixels. False if it is not on screen.</summary>
    public bool SimulateDrag(float pixels)
    {
        if (!isActiveAndEnabled || scrollBarLength <= 0) return false;
        Value += pixels / scrollBarLength;
        return true;
    }
    float val;
    public float Value { get { return val; } set { value = Mathf.Clamp01(value); if (val == value) return; val = value; OnScroll?.Invoke(this); } }
    public event Action<tk2dUIScrollbar> OnScroll;
    /// <summary>Its up and down buttons: a press moves the value by buttonUpDownScrollDistance of scrollBarLength (down, or up).</summary>
    public tk2dUIItem upButton, downButton;
    public float buttonUpDownScrollDistance = 1;
    void OnEnable() { if (upButton) upButton.OnDown += ScrollUp; if (downButton) downButton.OnDown += ScrollDown; }
    void OnDisable() { if (upButton) upButton.OnDown -= ScrollUp; if (downButton) downButton.OnDown -= ScrollDown; }
    void ScrollUp() { Step(-1); }
    void ScrollDown() { Step(1); }
    void Step(int dir) { SimulateDrag(buttonUpDownScrollDistance * dir); }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    float val;
    tk2dSlicedSprite bar;
    public float Value { get { return val; } set { val = Mathf.Clamp01(value); } }
    public tk2dSlicedSprite slicedSpriteBar { get { return bar ? bar : bar = tk2dPart.Child(this, "Bar").AddComponent<tk2dSlicedSprite>(); } set { bar = value; } }
    public void RecalculateDimensions() { }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1, 1);
    public float depth;
    public tk2dBaseSprite.Anchor anchor;
    public bool createBoxCollider;
    public event Action OnMaskBuild;
    public void Build() { OnMaskBuild?.Invoke(); }
}

public class tk2dUITextInput : MonoBehaviour
{
    string txt = "";
    public int maxCharacterLength = 30;
    public string emptyDisplayText = "";
    public string Text { get { return txt; } set { txt = value ?? ""; if (txt.Length > maxCharacterLength) txt = txt.Substring(0, maxCharacterLength); } }
    public bool IsFocus { get; private set; }
    /// <summary>Host: the player types into the field (it has the focus meanwhile). False if it is not on screen.</summary>
    public bool SimulateTyping(string text)
    {
        if (!isActiveAndEnabled) return false;
        IsFocus = true; Text = text; IsFocus = false;
        return true;
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    bool on;
    tk2dUIItem item;
    public tk2dUIItem uiItem { get { return item ? item : item = GetComponent<tk2dUIItem>() ?? gameObject.AddComponent<tk2dUIItem>(); } set { item = value; } }
    public bool IsOn { get { return on; } set { if (on == value) return; on = value; OnToggle?.Invoke(this); } }
    public event Action<tk2dUIToggleButton> OnToggle;
    void OnEnable() { uiItem.OnClick += Toggle; }
    void OnDisable() { if (item) item.OnClick -= Toggle; }
    void Toggle() { IsOn = !IsOn; }
}

public class tk2dUILayout : MonoBehaviour
{
    Vector3 min, max;
    public void SetBounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
}
