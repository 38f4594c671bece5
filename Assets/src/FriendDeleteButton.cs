using UnityEngine;

public class FriendDeleteButton : MonoBehaviour {
    tk2dUIItem button = null;
	// Use this for initialization
	void Start () {
        button = this.GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
	}

    void HandleOnClick()
    {
        YesNoDialog todeleteDialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        todeleteDialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),Localization.GetTranslationForWord(Localization.GetWord("FRIEND_DELETE_DIALOG")),delegate { FriendRemove(); }, null);
        todeleteDialog.Show();
    }

    void FriendRemove()
    {
        SocketServerLink.Instance.FriendRemove(PlayerProfile.Instance.user_id);
        this.button.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update () {
	    
	}
}
