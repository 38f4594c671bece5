/*
 * Settings panel for the active helmet's smart part. Settings converts between a Helmet's
 * adrenaline, scope zoom and packed sh_settings bit field and separate bool flags, and writes them
 * into an SFSObject. On enable, each auto checkbox is enabled only when the smart part's active
 * stage reaches its threshold (1 IR, 2 location, 3 bullet, 4 adrenaline), and it is checked only
 * if the flag is also set on the helmet. The zoom bar maps the range from 2 to the active weapon's
 * zoom onto 0..1, and OnSave writes flags and zoom back to the helmet, sends them through
 * SocketServer and closes the panel.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class SmartHelmet : MonoBehaviour
{
    /// <summary>
    /// The zoom range; min stays 2, and UpdateZoom replaces max with the active weapon's zoom.
    /// </summary>
    private RangeAttribute right = new RangeAttribute(2, 32);
    public enum Slot { BASE = 1 }
    public enum Property { scope_zoom = 1 }

    public class Settings
    {
        /// <summary>
        /// Bit values combined into sh_settings, each flag owning one bit; e.g. IR plus bullet
        /// gives 1 + 4 = 5.
        /// </summary>
        public static int SH_AUTO_IR = 1;
        public static int SH_AUTO_LOCATION = 2;
        public static int SH_AUTO_BULLET = 4;
        public static int SH_AUTO_ADRENALINE = 8;

        public int adrenaline = 0;
        public int scope_zoom = 0;
        public bool auto_ir = false;
        public bool auto_bullet = false;
        public bool auto_location = false;
        public bool auto_adrenaline = false;

        /// <summary>
        /// Decodes the helmet's bit field into the four bools.
        /// </summary>
        public Settings(Helmet helmet)
        {
            adrenaline = helmet.adrenaline;
            scope_zoom = helmet.scope_zoom;
            auto_ir = helmet.sh_settings.HasFlag(SH_AUTO_IR);
            auto_bullet = helmet.sh_settings.HasFlag(SH_AUTO_BULLET);
            auto_location = helmet.sh_settings.HasFlag(SH_AUTO_LOCATION);
            auto_adrenaline = helmet.sh_settings.HasFlag(SH_AUTO_ADRENALINE);
        }
        public Settings()
        { }

        /// <summary>
        /// Packs the four bools back into one int, the reverse of the Helmet constructor.
        /// </summary>
        public int GetSHSettings()
        {
            int settings = 0;
            settings = settings.SetFlag(auto_ir, SH_AUTO_IR);
            settings = settings.SetFlag(auto_bullet, SH_AUTO_BULLET);
            settings = settings.SetFlag(auto_location, SH_AUTO_LOCATION);
            settings = settings.SetFlag(auto_adrenaline, SH_AUTO_ADRENALINE);
            return settings;
        }
        public ISFSObject Get()
        {
            ISFSObject res = new SFSObject();
            res.PutInt("adrenaline", adrenaline);
            res.PutInt("scope_zoom", scope_zoom);
            res.PutInt("sh_settings", GetSHSettings());
            return res;
        }
    }
    public CheckBox auto_ir;
    public CheckBox auto_bullet;
    public CheckBox auto_location;
    public CheckBox auto_adrenaline;

    public tk2dUIScrollbar bar;
    public tk2dTextMesh zoomVal;

    /// <summary>
    /// Builds a new Settings from the active helmet on each read, so changes to the returned object
    /// do not reach the helmet.
    /// </summary>
    public static Settings settings
    {
        get
        {
            Helmet helmet = Helmets.GetActiveHelmet();
            return new Settings(helmet);
        }
    }

    public static bool CanUse(Helmet helmet, int stage)
    {
        HelmetPartStage level = helmet.GetActiveStage(HelmetPart.HelmetPartType.smart);

        // With no active smart stage, every feature is unavailable.
        return level != null && level.stage >= stage;
    }
    /// <summary>
    /// Converts the enum to its underlying integer value and uses that as the stage.
    /// </summary>
    public static bool CanUse(Helmet helmet, System.Enum stage) { return CanUse(helmet, System.Convert.ToInt32(stage)); }

    private float Normalize(float min, float max, float val)
    {
        // Maps val into 0..1 relative to min and max; e.g. zoom 6 in the range 2..10 gives 0.5,
        // and values outside the range fall below 0 or above 1.
        return (val - min) / (max - min);
    }

    private void UpdateZoom()
    {
        Weapon w = Weapons.GetActiveWeapon();
        Helmet h = Helmets.GetActiveHelmet();
        Settings settings = new Settings(h);

        right = new RangeAttribute(2, (float)w.attributes.zoom);

        // Mathf.Lerp clamps its third argument, so an out-of-range saved zoom pins the bar to one
        // end, while the label below shows it clamped into the range.
        bar.Value = Mathf.Lerp(0, 1, Normalize(right.min, right.max, settings.scope_zoom));
        zoomVal.text = "x" + Mathf.Max(Mathf.Min(settings.scope_zoom, right.max), right.min);
    }

    void Start()
    {
        UpdateZoom();

        bar.OnScroll += (obj) =>
        {
            // While dragging, the label shows the zoom this bar position would save, truncated to
            // int; e.g. 0.5 in 2..10 gives x6.
            zoomVal.text = "x" + (int)Mathf.Lerp(right.min, right.max, obj.Value);
        };
    }


    void OnEnable()
    {
        // The back handler is attached only while the panel is enabled, and OnDisable detaches it.
        MenuNavigator.Instance().OnGoBack += OnGoBack;

        Helmet helmet = Helmets.GetActiveHelmet();
        Settings settings = new Settings(helmet);

        bool check = CanUse(helmet, 1);
        auto_ir.SetEnabled(check);
        auto_ir.SetCheck(check && settings.auto_ir);

        check = CanUse(helmet, 2);
        auto_location.SetEnabled(check);
        auto_location.SetCheck(check && settings.auto_location);

        check = CanUse(helmet, 3);
        auto_bullet.SetEnabled(check);
        auto_bullet.SetCheck(check && settings.auto_bullet);

        check = CanUse(helmet, 4);
        auto_adrenaline.SetEnabled(check);
        auto_adrenaline.SetCheck(check && settings.auto_adrenaline);

        // Refreshes the bar and label from the helmet and weapon on every opening.
        UpdateZoom();
    }

    void OnDisable()
    {
        MenuNavigator.Instance().OnGoBack -= OnGoBack;
    }
    
    bool OnGoBack(MenuElements e)
    {
        // Going back hides the panel without OnSave, so unsaved changes are dropped and the next
        // OnEnable reads the helmet again.
        gameObject.SetActive(false);
        return false;
    }

    /// <summary>
    /// The saved zoom is the bar position mapped back into the range and truncated, and adrenaline
    /// is copied unchanged from the helmet.
    /// </summary>
    void OnSave()
    {
        Helmet h = Helmets.GetActiveHelmet();
        Settings settings = new Settings();
        settings.auto_ir = auto_ir.IsChecked;
        settings.auto_bullet = auto_bullet.IsChecked;
        settings.auto_location = auto_location.IsChecked;
        settings.auto_adrenaline = auto_adrenaline.IsChecked;
        settings.scope_zoom = (int)Mathf.Lerp(right.min, right.max, bar.Value);
        settings.adrenaline = h.adrenaline;

        // The helmet is updated locally before the settings are sent to the server.
        h.sh_settings = settings.GetSHSettings();
        h.scope_zoom = settings.scope_zoom;

        SocketServer.Instance.SmartHelmetSetup(settings);
        gameObject.SetActive(false);
    }
}
