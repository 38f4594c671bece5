using UnityEngine;

public class FlagElement : MonoBehaviour {
    public tk2dSprite flagSprite;
    public tk2dTextMesh flagText;
    public Button btn2;
    public tk2dUIItem btn;
    public ProfileOptionsMenuFlagController flagcontroll;
    public int flagId;
    public string cameraName;

    void Start(){
        btn2.cameraName = this.cameraName;
    }

    public void Init(int flag)
    {
        btn2.OnPressed += this.Click;
        btn2.OnPressed += flagcontroll.openBtnClick;
        flagId = flag;
    }
    public void Click() {
        flagcontroll.RefreshFlag(flagId);
    }
}
