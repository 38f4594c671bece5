using UnityEngine;

public class FriendInviteButton : MonoBehaviour {
    tk2dUIItem button = null;
	// Use this for initialization
	void Start () {
        button = this.GetComponent<tk2dUIItem>();
        button.OnClick += HandleOnClick;
	}

    void HandleOnClick()
    {
        SocketServerLink.Instance.FriendAdd(PlayerProfile.Instance.user_id);
        this.button.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update () {
	    
	}
}
