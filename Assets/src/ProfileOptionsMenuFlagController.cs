using UnityEngine;

// The nickname dialog's flag picker: the login's flag regions (FlagRegionElement) open the region's flags (FlagElement),
// those not sold in the shop; the flag picked becomes the dialog's flag and the picker closes.
public class ProfileOptionsMenuFlagController : MonoBehaviour
{
    public int flag_region_id;
    public NicknameDialog dialog;
    public tk2dSprite flagSprite;
    public GameObject picker;
    public Transform regionsList;
    public FlagRegionElement regionPrefab;
    public Transform flagsList;
    public FlagElement flagPrefab;
    public float step = 100f;

    void Start()
    {
        flagSprite.SetSprite(ServerData.flagInfo[dialog.defflag].name);
        dialog.OnDialogOpened += () => RefreshFlag(dialog.defflag); // the flag its opener sets then (the player's own)
        int n = 0;
        foreach (var region in ServerData.flag_regions)
        {
            FlagRegionElement element = Instantiate(regionPrefab);
            element.transform.parent = regionsList;
            // n++ applies after use: with the default step of 100, rows sit at 0, -100, -200 and
            // so on.
            element.transform.localPosition = new Vector3(0f, -step * n++, 0f);
            element.flagcontr = this;
            // region.Value is a word index, and region.Key is the region id.
            element.Init(Localization.GetTranslationForWordIndex(region.Value), region.Key);
        }
    }

    public void RefreshFlag(int flag)
    {
        // defflag is the value the dialog keeps.
        dialog.defflag = flag;
        flagSprite.SetSprite(ServerData.flagInfo[flag].name);
    }

    public void openBtnClick()
    {
        picker.SetActive(!picker.activeSelf);
    }

    public void openFlagBtnClick()
    {
        // Old rows go at the end of the frame, and new rows start again from the top.
        foreach (Transform child in flagsList)
            Destroy(child.gameObject);
        int n = 0;
        foreach (Flag flag in ServerData.flags_non_shop)
        {
            // Only flags of the currently picked region are listed.
            if (flag.region != flag_region_id)
                continue;
            FlagElement element = Instantiate(flagPrefab);
            element.transform.parent = flagsList;
            element.transform.localPosition = new Vector3(0f, -step * n++, 0f);
            element.flagcontroll = this;
            element.flagSprite.SetSprite(flag.name);
            element.flagText.text = Localization.GetTranslationForWordIndex(flag.name);
            element.Init(flag.id);
        }
    }
}
