/*
 * Shows one platoon panel, for sizes 2x2 to 6x6, and keeps the tab strip in step with it. OnEnable
 * reads "platoon_id" and then "type" from the parent MenuElements args to set the static
 * currentSection, and then calls ShowCurrentSection. A tab click only shows the tab mask; once the
 * mask covers, the section is read from that button's PlatoonMenuTab and shown. ShowCurrentSection
 * decides whether the tabs are visible, activates only the matching section object, and sets the
 * platoon id on the child MenuPlatoon.
 */
using UnityEngine;

public class MenuPlatoons : MonoBehaviour {

    public enum Sections {
        platoon2х2 = 0,
        platoon3х3,
        platoon4х4,
        platoon5х5,
        platoon6х6,
        settings,
        none
    }

    public MenuTabsControl tabs;
    public GameObject settingsBtn;
    public tk2dUIItem[] buttons1;
    public tk2dUIItem[] buttons2;

    public GameObject externalHeader;

    [System.Serializable]
    public class Section
    {
        public Sections type;
        public GameObject obj;
    }

    public Section[] sections;

    public static Sections section;
    public static Sections currentSection = Sections.platoon2х2;

    Sections TypeToSection(int type) {
        // Maps a platoon size to its enum value by offset: type 4 gives (Sections)2, which is
        // platoon4х4. Anything outside 2..6, such as 0 or 7, gives none.
        return type >= 2 && type <= 6 ? (Sections)(type - 2) : Sections.none;
    }

    /// <summary>
    /// Inverse of TypeToSection; settings and none map to 0.
    /// </summary>
    public static int SectionToType(Sections section) {
        switch (section) {
            case Sections.platoon2х2:
                return 2;

            case Sections.platoon3х3:
                return 3;

            case Sections.platoon4х4:
                return 4;

            case Sections.platoon5х5:
                return 5;

            case Sections.platoon6х6:
                return 6;

            default:
                return 0;
        }
    }

    void OnDisable() {
        foreach (var s in sections)
            s.obj.gameObject.SetActive(false);
    }

    void OnEnable() {
        var args = GetComponentInParent<MenuElements>().args;
        if (args.ContainsKey("platoon_id")) {
            var platoon = SAUser.MemberOfPlatoon(System.Convert.ToInt32(args["platoon_id"]));
            if (platoon != null) {
                // If the player is not a member of that platoon, currentSection keeps its previous
                // static value.
                currentSection = TypeToSection(platoon.type);
            }
        }
        // Checked after platoon_id, so an explicit "type" wins when both args are present.
        if (args.ContainsKey("type")) {
            currentSection = TypeToSection(System.Convert.ToInt32(args["type"]));
        }
        ShowCurrentSection();
    }

    void Start() {
        tabs.OnSelect += OnTabSelect;
        tabs.OnMaskCover += OnMaskCover;
    }

    void OnTabSelect(int index) {
        tabs.ShowMask();
    }

    void OnMaskCover(int index) {
        currentSection = tabs.buttons[index].GetComponent<PlatoonMenuTab>().section;
        ShowCurrentSection();
    }

    public void ShowCurrentSection() {
        tabs.gameObject.SetActive(true);
        bool isPlayerMemberOfPlatoon = false;
        var args = GetComponentInParent<MenuElements>().args;
        // Without a platoon_id arg the default id is used, which counts as "own platoons" below.
        int platoon_id = args.ContainsKey("platoon_id") ? System.Convert.ToInt32(args["platoon_id"]) : Platoon.default_id;
        isPlayerMemberOfPlatoon = SAUser.MemberOfPlatoon(platoon_id) != null;

        // When viewing a platoon the player is not in, the tabs are hidden. Otherwise buttons2 is
        // swapped in and the tabs are initialised, but only when the array is not already
        // buttons2, so Init runs once per swap.
        if (!isPlayerMemberOfPlatoon && platoon_id != Platoon.default_id) {
            tabs.gameObject.SetActive(false);
        } else if (tabs.buttons != buttons2) {
            tabs.buttons = buttons2;
            settingsBtn.SetActive(false);
            tabs.Init();
        }

        // The external header is shown exactly when the tab strip is hidden.
        externalHeader.SetActive(!tabs.gameObject.activeSelf);


        foreach (var s in sections)
            s.obj.gameObject.SetActive(false);

        // platoon
        foreach (var s in sections)
            if (s.type == currentSection) {
                // The true argument lets this find the MenuPlatoon even while its object is
                // inactive.
                MenuPlatoon mp = GetComponentInChildren<MenuPlatoon>(true);
                mp.section = currentSection;
                if (!isPlayerMemberOfPlatoon && platoon_id != Platoon.default_id) {
                    // Someone else's platoon is shown by its own id.
                    mp.platoon_id = platoon_id;
                } else {

                    // Otherwise the player's own platoon of this size is shown, or the default id
                    // if the player has none of that size.
                    int type = SectionToType(s.type);
                    var platoon = SAUser.MemberOfPlatoonType(type);
                    mp.platoon_id = platoon != null ? platoon.id : Platoon.default_id;
                }
                s.obj.gameObject.SetActive(true);
            }

        // Buttons without a PlatoonMenuTab are skipped; the one whose section matches is set as
        // the selected tab.
        for (int i = 0; i < tabs.buttons.Length; i++) {
            if (tabs.buttons[i].GetComponent<PlatoonMenuTab>() != null &&
                tabs.buttons[i].GetComponent<PlatoonMenuTab>().section == currentSection) {
                tabs.SetTabPermament(i);
            }
        }
    }

}
