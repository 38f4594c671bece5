/*
 * Builds a requirement-help dialog. Callers set the header texts and turn on any of the cup,
 * rank-point and weapon requirement blocks, then call Show. Show stacks the visible blocks
 * vertically and resizes the border to fit them. Awake hides every block and the details button,
 * so only the setters a caller invokes make blocks visible. The setters must run before Show,
 * because Show measures whatever text the blocks hold at that moment. Clicking details closes the
 * dialog and opens the ranks menu.
 */
using UnityEngine;
using System.Linq;

public class HelpDialog : DialogBasic
{
    public tk2dTextMesh header;
    public tk2dTextMesh subheader;
    public tk2dUIItem getButton;
    public tk2dTextMesh getButtonLabel;

    public GameObject cup;
    public tk2dSprite cupIcon;
    public tk2dTextMesh cupText;

    public GameObject rank;
    public tk2dSprite rankIcon;
    public tk2dTextMesh rankText;

    public GameObject details;

    public GameObject hw;
    public tk2dSprite hwIcon;
    public tk2dTextMesh hwText;

    public bool platoon = false;

    void Awake()
    {
        cup.SetActive(false);
        rank.SetActive(false);
        hw.SetActive(false);
        details.SetActive(false);

        details.GetComponent<tk2dUIItem>().OnClick += () =>
        {
            Hide();
            MenuNavigateRequest.ShowMenu("RanksMenu");
        };
    }

    public void SetHeader(string text)
    {
        // maxChars is set to the string's length before the text is assigned, so the tk2d mesh has
        // room for the whole string and does not cut it short.
        this.header.maxChars = text.Length;
        this.header.text = text;
        this.header.Commit();
    }

    public void SetSubHeader(string text)
    {
        this.subheader.maxChars = text.Length;
        this.subheader.text = text;
        this.subheader.Commit();
    }

    public void SetGetButtonText(string text)
    {
        this.getButtonLabel.maxChars = text.Length;
        this.getButtonLabel.text = text;
        this.getButtonLabel.Commit();
    }

    public void SetCup(int requiredCup)
    {
        this.cup.SetActive(true);
        // requiredCup indexes ProfileStatisticMenu.CupName to get the localisation key for the cup
        // name. It also forms the sprite name, so 2 gives "Cup_2". An index outside CupName
        // throws.
        this.cupText.text = string.Format(Localization.GetTranslationForWordIndex("REQUIRED_CUP_HELP"), Localization.GetTranslationForWordIndex(ProfileStatisticMenu.CupName[requiredCup]));
        this.cupIcon.SetSprite("Cup_" + requiredCup);
    }

    public void SetRankpoints(long currentRankpoints, long requiredRankpoints)
    {
        // Rank requirements are the only ones that also reveal the details button, which leads to
        // the ranks menu.
        this.details.SetActive(true);
        this.rank.SetActive(true);
        this.rankIcon.SetSprite(Title.GetImageName(requiredRankpoints));

        // platoon only chooses the localisation template. Both branches fill {0} with the current
        // title and {1} with the required title, each upper-cased.
        if (platoon)
        {
            this.rankText.text = string.Format(Localization.GetTranslationForWordIndex("PLATOON_REQUIRED_RANKPOINTS_HELP"),
            Localization.GetTranslationForWordIndex(Title.GetName(currentRankpoints)).ToUpper(),
            Localization.GetTranslationForWordIndex(Title.GetName(requiredRankpoints)).ToUpper());
        }
        else
        {
            this.rankText.text = string.Format(Localization.GetTranslationForWordIndex("REQUIRED_RANKPOINTS_HELP"),
            Localization.GetTranslationForWordIndex(Title.GetName(currentRankpoints)).ToUpper(),
            Localization.GetTranslationForWordIndex(Title.GetName(requiredRankpoints)).ToUpper());
        }
    }

    public void SetWeapon(int[] weapons)
    {
        this.hw.SetActive(true);
        this.hwIcon.gameObject.SetActive(true);
        // Each weapon id is resolved to its default name and the names are joined with commas, so
        // two ids give "<label> A, B". An empty array leaves the label followed by a trailing
        // space.
        this.hwText.text = Localization.GetTranslationForWordIndex("REQUIRED_WEAPON_HELP") + " " + string.Join(", ", weapons.Select(id => Weapons.GetWeaponViaType(id).DefaultName).ToArray());
    }

    /// <summary>
    /// Places an active item at y = -offset and then advances offset by its text height plus a
    /// 48-unit gap. Inactive items are skipped and take up no space.
    /// </summary>
    private void RePos(GameObject item, ref float offset, float h)
    {
        if (item.activeSelf)
        {
            item.transform.localPosition = new Vector3(item.transform.localPosition.x, -offset, item.transform.localPosition.z);
            offset += h + 48;
        }
    }

    public override void Show()
    {
        // Blocks stack in the order weapon, cup, rank. Starting offset at -130 puts the first
        // active block at y = 130. If that block is 40 high, offset becomes -130 + 40 + 48 = -42.
        float offset = -130f;
        var b = this.hwText.GetEstimatedMeshBoundsForString(this.hwText.text);
        RePos(hw, ref offset, b.size.y);

        b = this.cupText.GetEstimatedMeshBoundsForString(this.cupText.text);
        RePos(cup, ref offset, b.size.y);

        b = this.rankText.GetEstimatedMeshBoundsForString(this.rankText.text);
        RePos(rank, ref offset, b.size.y);

        var bh = this.subheader.GetEstimatedMeshBoundsForString(this.subheader.text);

        // The border grows by offset plus the subheader height minus 192. With no active blocks
        // and a 30-high subheader this is -130 + 30 - 192 = -292, a shrink. The change is added to
        // the border's current dimensions rather than replacing them.
        this.dialogBorder.dimensions += new Vector2(0, offset + bh.size.y - 192f);

        base.Show();
    }
}
