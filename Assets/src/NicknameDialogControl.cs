/*
 * Shows the player's flag and name, and runs the flow for naming a player who still has the
 * default name. Start wires the button, refreshes the label, and simulates a click for
 * default-named users. It also subscribes to three server events that refresh the label; OnDestroy
 * unsubscribes them. A click either applies the server's default flag directly (mode 2) or spawns
 * a NicknameDialog whose save button leads to OnSaveNickname. Both paths update the user's flag,
 * refresh the label and send the name and flag to the server.
 */
using UnityEngine;
using System.Collections;
using Sfs2X.Entities.Data;

public class NicknameDialogControl : MonoBehaviour
{
    public tk2dUIItem btn;
    private NicknameDialog nicknameDialog;
    public GameObject nicknamedialogprefab;

    public tk2dSprite flagSprite;
    public tk2dTextMesh nickMesh;

    void Start()
    {
        btn.OnClick += this.OnClick;
        SetupNickData();
        // SimulateClick goes through OnClick, so a default-named user is prompted immediately.
        if (SAUser.IsDefaultName) btn.SimulateClick();
        SocketServerLink.Instance.OnTerritoryOwnedOk += SetupNickData;
        SocketServerLink.Instance.OnJoinSquadOk += SetupNickData;
        SocketServerLink.Instance.OnSquadKicked += SetupNickData;
    }

    void OnDestroy()
    {
        SocketServerLink.Instance.OnTerritoryOwnedOk -= SetupNickData;
        SocketServerLink.Instance.OnJoinSquadOk -= SetupNickData;
        SocketServerLink.Instance.OnSquadKicked -= SetupNickData;
    }

    public void OnClick()
    {
        if (!SAUser.IsDefaultName) return;
        if (ServerData.START_ENTER_NAME_MODE == 2)
        {
            // In mode 2 no dialog opens and the name is left unchanged; only the flag is applied.
            OnSaveFlag(ServerData.GetDefaultFlag());
            return;
        }
        else
        {
            this.CreateNicknamegDialog();
            StartCoroutine("WaitForInitDialog");
        }
    }

    IEnumerator WaitForInitDialog()
    {
        yield return new WaitForEndOfFrame();
        // This prefills the field under the same condition NicknameDialog.Start uses for its
        // placeholder, and is run at end of frame rather than directly after instantiation.
        if (!SAUser.IsDefaultName || ServerData.START_ENTER_NAME_MODE != 0)
            nicknameDialog.nameinput.Text = SAUser.PLAYER_NAME;
    }

    void OnSaveNickname()
    {
        // The flag is assigned before validation, so even a rejected name leaves the dialog's
        // default flag applied.
        SAUser.flag_id = nicknameDialog.defflag;
        SAUser.flag_region_id = SAUser.flag_id;
        if (!nicknameDialog.CheckEnteredName()) return;
        // Stored in upper case, so "Bob" becomes "BOB".
        SAUser.PLAYER_NAME = nicknameDialog.nameinput.Text.ToUpper();
        SetupNickData();
        nicknameDialog.Hide();
        SocketServerLink.GetServer().SetupNicknameAndFlag(SAUser.PLAYER_NAME, SAUser.flag_id, true);
        SAUser.ResetChatRegion();
    }

    public void OnSaveFlag(int flag)
    {
        SAUser.flag_id = flag;
        SAUser.flag_region_id = SAUser.flag_id;
        SetupNickData();
        SocketServerLink.GetServer().SetupNicknameAndFlag(SAUser.PLAYER_NAME, SAUser.flag_id, true);
        SAUser.ResetChatRegion();
    }

    public void SetupNickData()
    {
        // flag_id is used directly as the index into flagInfo and must be valid there.
        flagSprite.SetSprite(ServerData.flagInfo[SAUser.flag_id].name);
        nickMesh.text = SAUser.GetFullName();
        nickMesh.Commit();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void CreateNicknamegDialog()
    {
        GameObject newcontrol = (GameObject)Instantiate(nicknamedialogprefab);
        // This requires an object tagged DialogCamera. The dialog is parented to its
        // centerPosition and its local position is zeroed to sit at that point.
        newcontrol.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        newcontrol.transform.localPosition = Vector3.zero;
        nicknameDialog = newcontrol.GetComponent<NicknameDialog>();
        nicknameDialog.SetDefaultFlag(SAUser.flag_id);
        nicknameDialog.Show();
        // Subscribed on each new dialog instance, so each dialog's save button drives
        // OnSaveNickname.
        nicknameDialog.button.OnClick += OnSaveNickname;
    }

}
