/*
 * On click, accepts an invite to platoon_id when one is recorded, and then hides the button. While
 * it is enabled it listens for the server's join event and shows a message dialog when that event
 * arrives.
 */
using UnityEngine;

public class PlatoonJoinButton : MonoBehaviour {

    tk2dUIItem button;
    public int platoon_id;

    // Use this for initialization
    void Start () {
        button = GetComponent<tk2dUIItem>();
        button.OnClick += OnJoin;
	}

    void OnEnable()
    {
        // Subscribed only while enabled, so no dialog appears for joins that happen while the
        // button is inactive.
        SocketServer.Instance.OnJoinPlatoon += OnJoinPlatoon;
    }

    void OnDisable()
    {
        SocketServer.Instance.OnJoinPlatoon -= OnJoinPlatoon;
    }

    void OnJoinPlatoon(Platoon platoon) {

        MessageGirl02Dialog dlg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dlg.SetHeader(Localization.GetTranslationForWordIndex("JOIN_PLATOON_HEADER"));
        dlg.SetMessage(Localization.GetTranslationForWordIndex("JOIN_PLATOON_TEXT"));
        dlg.Show();
    }

    void OnJoin()
    {
        if (PlatoonTournament.HasInvite(platoon_id)) {
            SocketServer.Instance.PlatoonAcceptInvite(platoon_id);
        }

        // The button is hidden even when no invite was found and nothing was sent.
        button.gameObject.SetActive(false);

    }


}
