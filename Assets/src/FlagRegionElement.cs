/*
 * Binds a labelled button to a region id: pressing it sets that id on the flag controller and
 * calls its openFlagBtnClick.
 */
using UnityEngine;

public class FlagRegionElement : MonoBehaviour {
    public tk2dTextMesh flagText;
    public int region;
    public ProfileOptionsMenuFlagController flagcontr;
    public Button btn;
    public string cameraName;

    void Start(){
        // Removing before adding keeps Check subscribed once when both Start and Init run.
        btn.OnPressed -= this.Check;
        btn.OnPressed += this.Check;
        btn.cameraName = this.cameraName;
    }
    public void Init(string text, int reg)
    {
        flagText.text = text;
        flagText.Commit();
        region = reg;
        btn.OnPressed -= this.Check;
        btn.OnPressed += this.Check;
    }

    void Check() {
        flagcontr.flag_region_id = region;
        flagcontr.openFlagBtnClick();
    }
}
